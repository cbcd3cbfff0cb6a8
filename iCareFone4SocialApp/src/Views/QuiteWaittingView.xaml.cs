using System;
using System.Threading.Tasks;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Views
{
    /// <summary>
    /// A waiting dialog: runs the work given on a worker thread once shown, then closes itself, so
    /// the modal ShowDialog that opened it returns after the work.
    /// </summary>
    public partial class QuiteWaittingView : ViewsBase
    {
        private readonly Action _work;

        public QuiteWaittingView(Action work)
        {
            InitializeComponent();
            _work = work;
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            Task.Run(() =>
            {
                try
                {
                    _work?.Invoke();
                }
                catch (Exception ex)
                {
                    LogHelper.Error("QuiteWaittingView work", ex);
                }
                CloseParentWindow();
            });
        }
    }
}
