/*
 * Adds a lazily created key view to the transfer helper base, along with the handler that restarts
 * the flow when the user asks from that view to back up again.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.IViewModel;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Transfer;
using TS.ControlLib.Helpers;

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    public class KeyViewerHelperBase : TransferViewHelperBase
    {
        private GetKeyView keyview;

        protected GetKeyView GetKeyView()
        {
            
            // Created once on the UI thread, and only for a view model implementing
            // IWhatsappKeyViewModel<TransferViewData>; otherwise null is returned. The
            // back-up-again action is wired at creation, so it is set once per instance.
            if (keyview == null)
            {
                DispatcherHelper.OnUIThread(() =>
                {
                    if (ViewModel is IWhatsappKeyViewModel<TransferViewData> viewModel)
                    {
                        keyview = new GetKeyView(viewModel);
                        keyview.ActionOCRBackupAgaine = OCRBackupAgaineEvent;
                    }
                    
                });
                

            }
            return keyview;


        }

        protected void OCRBackupAgaineEvent()
        {
            // Clears the stored key and image path before InitViewData, UpdateUI and StartRun
            // rebuild the steps and reopen step 0; ViewModel.Reset runs last.
            ViewModel.ViewData.AndroidWAEndToEnd64Key = string.Empty;
            ViewModel.ViewData.AndroidWAEndToEndImagePath = string.Empty;
            InitViewData(ViewModel);
            UpdateUI();
            StartRun();
            ViewModel.Reset();
        }


    }
}
