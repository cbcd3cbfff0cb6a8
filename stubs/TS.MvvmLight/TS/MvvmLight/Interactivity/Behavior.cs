// Stand-in for the maker's TS.MvvmLight.Interactivity.Behavior<T> (not published): a behaviour attached
// to one element; OnAttached/OnDetaching run on Attach/Detach.
using System.Windows;

namespace TS.MvvmLight.Interactivity
{
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public void Attach(T element)
        {
            AssociatedObject = element;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
