/*
 * Backs the page shown after a successful repair. One command returns toward the standard start
 * page; the other opens the feedback dialog, owned by the window that contains the command's
 * parameter element.
 */
using System.Windows;
using System.Windows.Input;
using TS.Framework.Core;
using TS.UI.Presentations;


namespace SystemRepair.ViewModel
{
    #region RepairCompleteViewModel
    [System.ComponentModel.Composition.Export(typeof(RepairCompleteViewModel))]
    public class RepairCompleteViewModel : Screen
    {
        #region Constructors
        public RepairCompleteViewModel()
        {
        }
        #endregion

        #region Commands
        /// <summary>
        /// Called when [CompleteCommand ].
        /// </summary>
        public RelayCommand CompleteCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Finishing goes back toward the standard start page.
                    NavigationCommands.BrowseBack.Execute("/SystemRepair;component/Views/NormalStartView.xaml", null);
                });
            }
        }

        /// <summary>
        /// Called when [FeedbackCommand ].
        /// </summary>
        public RelayCommand FeedbackCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    SystemRepair.Dialogs.FeedbackDialog feedback = new SystemRepair.Dialogs.FeedbackDialog();
                    // The parameter should be an element inside the window; that parent Window
                    // becomes the owner of the modal dialog.
                    feedback.Owner = TS.UI.Presentations.VisualTreeHelperEx.GetParentObject<Window>(p as FrameworkElement);
                    feedback.ShowDialog();
                });
            }
        }
        #endregion
    }
    #endregion
}
