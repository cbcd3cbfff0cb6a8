/*
 * Backs the page shown after an advanced repair fails: one command reports a contact event and
 * opens a feedback dialog, the other goes back.
 */
namespace SystemRepair.ViewModel
{
    using System;
    using System.ComponentModel.Composition;

    using TS.Framework.Core;
    using TS.UI.Presentations;
    using System.Windows.Input;
    using TS.UI.Navigations;
    using System.Windows;
    using GA;
    using System.ComponentModel;
    using TS.Service;
    using SystemRepair.Dialogs;
    using SystemRepair.Views;

    [Export(typeof(AdvanceRepairFailedViewModel))]
    public class AdvanceRepairFailedViewModel : Screen
    {
        public AdvanceRepairFailedViewModel()
        {

        }
        #region command
        /// <summary>
        /// 点击联系按钮
        /// </summary>
        public RelayCommand ContactCommand
        {
            get
            {
                // Each get builds a new command; the parameter p is expected to be an element on
                // the page, so that its window can own the dialog.
                return new RelayCommand(p =>
                {
                    WebLogService.GetInstance().GAReport(Category.DRCompany, GA.Action.DRContact2019, "");
                    var dialog = new FeedbackDialog();
                    // The window containing p owns the dialog, and ShowDialog blocks until the
                    // dialog closes.
                    dialog.Owner = VisualTreeHelperEx.GetParentObject<Window>(p as FrameworkElement);
                    dialog.ShowDialog();
                });
            }
        }

        /// <summary>
        /// 点击完成按钮
        /// </summary>
        public RelayCommand CompleteCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Passes the normal start page URI as the command parameter.
                    NavigationCommands.BrowseBack.Execute(NormalStartView.Uri, null);
                });
            }
        }
        #endregion
    }
}
