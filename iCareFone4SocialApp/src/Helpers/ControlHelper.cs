/*
 * Walks the WPF visual tree under a given element and collects the elements of type T, in
 * depth-first order, each child coming before its own descendants.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace iCareFone4SocialApp.Helpers
{
    public static class ControlHelper
    {
        /// <summary>
        /// 根据Obj, 获取当前控件下的所有控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static List<T> GetChildObjects<T>(DependencyObject obj, bool isAll = false) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);
                if (child is T)
                    childList.Add(child as T);

                // With isAll false the search recurses through every level; with isAll true only
                // direct children are checked.
                if (!isAll)
                    childList.AddRange(GetChildObjects<T>(child));
            }
            return childList;
        }
    }
}
