// Stand-in for the maker's TS.Framework.Core.Screen (not published): a Caliburn-style screen with
// synchronous activation hooks, handing on to Caliburn.Micro.Screen for the activation life cycle.
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace TS.Framework.Core
{
    public class Screen : Caliburn.Micro.Screen, IActivate, IDeactivate
    {
        public void Activate()
        {
            ((Caliburn.Micro.IActivate)this).ActivateAsync(CancellationToken.None).GetAwaiter().GetResult();
        }

        public void Deactivate(bool close)
        {
            ((Caliburn.Micro.IDeactivate)this).DeactivateAsync(close, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Reports whether the screen may close; the base asks Caliburn's CanCloseAsync.
        /// </summary>
        public virtual void TryClose(out bool canClose)
        {
            canClose = CanCloseAsync(CancellationToken.None).GetAwaiter().GetResult();
        }

        protected virtual void OnActivate()
        {
        }

        protected virtual void OnDeactivate(bool close)
        {
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            OnActivate();
            return base.OnActivateAsync(cancellationToken);
        }

        protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            OnDeactivate(close);
            return base.OnDeactivateAsync(close, cancellationToken);
        }

        /// <summary>
        /// Raises PropertyChanged on the calling thread.
        /// </summary>
        public void RaisePropertyChangedEventImmediately(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }
    }
}
