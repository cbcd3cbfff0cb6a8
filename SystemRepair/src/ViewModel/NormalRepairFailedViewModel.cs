/*
 * Backs the page shown when a standard repair fails, with three ways on: switch to the advanced
 * repair, finish, or contact support. It keeps no state of its own, and each command, built anew
 * every time its property is read, only navigates or opens a dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TS.Framework.Core;
using TS.Service;
using TS.UI.Presentations;


namespace SystemRepair.ViewModel
{
    #region NormalRepairFailedViewModel
    [System.ComponentModel.Composition.Export(typeof(NormalRepairFailedViewModel))]
    public class NormalRepairFailedViewModel : Screen
    {
        #region Constructors
        public NormalRepairFailedViewModel()
        {
        }
        #endregion

        #region Commands

        /// <summary>
        /// Called when [ Advance Repair Command].
        /// </summary>
        public RelayCommand AdvanceRepairCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Reports the failed-detection event before leaving the page.
                    WebLogService.GetInstance().GAReport(GA.Category.SYSREPAIR, GA.Action.SYSREPAIR_FAILED_DETECTION, "");

                    // The back step runs before the forward step. Swapping them would navigate
                    // back from the advanced page instead.
                    NavigationCommands.BrowseBack.Execute("/SystemRepair;component/Views/NormalStartView.xaml", null);
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/AdvanceStartView.xaml", null);
                });
            }
        }

        /// <summary>
        /// Called when [CompleteCommand ].
        /// </summary>
        public RelayCommand CompleteCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Finishing returns toward the standard start page.
                    NavigationCommands.BrowseBack.Execute("/SystemRepair;component/Views/NormalStartView.xaml", null);
                });
            }
        }

        /// <summary>
        /// Called when [ContactCommand ].
        /// </summary>
        public RelayCommand ContactCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    SystemRepair.Dialogs.FeedbackDialog feedback = new SystemRepair.Dialogs.FeedbackDialog();
                    // The command parameter should be an element inside a window; that parent
                    // Window owns the feedback dialog. Any other parameter leaves nothing to
                    // search from.
                    feedback.Owner = TS.UI.Presentations.VisualTreeHelperEx.GetParentObject<Window>(p as FrameworkElement);
                    // ShowDialog blocks until the feedback dialog closes.
                    feedback.ShowDialog();
                });
            }
        }
        #endregion
    }
    #endregion
}
