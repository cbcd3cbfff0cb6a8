// Stand-in for the maker's TS.MvvmLight.Interactivity.Behavior<T> (not published): a behaviour for one
// element, whose subclasses override OnAttached/OnDetaching. No XAML here attaches a behaviour.
using System.Windows;

namespace TS.MvvmLight.Interactivity
{
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
