// Stand-in for the maker's TS.UI.Presentations.VisualTreeHelperEx (not published): the nearest
// ancestor of a type, through the visual tree and, where it ends, the logical tree.
using System.Windows;
using System.Windows.Media;

namespace TS.UI.Presentations
{
    public static class VisualTreeHelperEx
    {
        public static T GetParentObject<T>(DependencyObject child) where T : DependencyObject
        {
            var parent = child == null ? null : GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }
            return parent as T;
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            var parent = child is Visual ? VisualTreeHelper.GetParent(child) : null;
            return parent ?? LogicalTreeHelper.GetParent(child);
        }
    }
}
