/*
 * Placeholder shown when a list has no data. Its button runs whatever refresh action the owning
 * view assigns.
 */
using System;
using System.Windows;

namespace CommonRegister.Views.ViewControls
{
    /// <summary>
    /// CtlNoData.xaml 的交互逻辑
    /// </summary>
    public partial class CtlNoData : ViewControlBase
    {
        /// <summary>
        /// The owner assigns this, for example AccountOrders.Refresh. If it is unset, clicking does
        /// nothing.
        /// </summary>
        public Action ActionRefresh;

        public CtlNoData()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.ActionRefresh?.Invoke();
        }
    }
}
