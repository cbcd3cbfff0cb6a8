/*
 * Lazily builds and caches the views shown for the end-to-end key steps, one field per view, so
 * switching back to a step reuses the same view instance for as long as this helper lives. Each
 * getter creates its view through DispatcherHelper.OnUIThread, and only when ViewModel is an
 * AppBaseViewModel<TransferViewData>. With any other view model the field stays null and null is
 * returned, and the next call tries again.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.EncryptBackup;
using iCareFone4SocialApp.Views.Transfer;
using TS.Foundation;
using TS.ControlLib.Helpers;
using System.Windows;
using System.Windows.Controls;
using ICareFone.ViewModel.IViewModel;
using TS.ControlLib.Controls;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.Foundation.Data;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    public class EndToEndKeyViewHelper : KeyViewerHelperBase
    {
        protected EndToEndCheckBackupView _endToEndCheckBackupView;

        protected EndToEndOffEncryptBackupView _endToEndOffEncryptBackupView;

        protected EndToEndOCRKeyView _endToEndOCRKeyView;

        protected EndToEndOnEncryptBackupView _endToEndOnEncryptBackupView;

        protected EndToEndDecryptView _endToEndDecryptView;

        protected EndToEndGetKeyView _endToEndGetKeyView;

        /// <summary>
        /// Check-backup view for step 0. The null check means construction happens once, on the UI
        /// thread, and later calls return the cached instance.
        /// </summary>
        protected EndToEndCheckBackupView GetEndToEndCheckBackupView()
        {
            if (_endToEndCheckBackupView == null)
            {
                DispatcherHelper.OnUIThread(() => 
                {
                    if (ViewModel is AppBaseViewModel<TransferViewData> viewModel)
                    {
                        _endToEndCheckBackupView = new EndToEndCheckBackupView(viewModel);
                    }
                    
                });
            }
            return _endToEndCheckBackupView;
        }

        protected EndToEndOffEncryptBackupView GetEndToEndOffEncryptBackupView()
        {
            if (_endToEndOffEncryptBackupView == null)
            {

                DispatcherHelper.OnUIThread(() =>
                {
                    if (ViewModel is AppBaseViewModel<TransferViewData> viewModel)
                    {
                        _endToEndOffEncryptBackupView = new EndToEndOffEncryptBackupView(viewModel);
                    }
                });
            }
            return _endToEndOffEncryptBackupView;
        }

        /// <summary>
        /// Encrypted-backup view. The subclass attaches its file-chosen callback to this same
        /// instance, so the view must stay cached for that callback to fire.
        /// </summary>
        protected EndToEndOnEncryptBackupView GetEndToEndOnEncryptBackupView()
        {
            if (_endToEndOnEncryptBackupView == null)
            {

                DispatcherHelper.OnUIThread(() =>
                {
                    if (ViewModel is AppBaseViewModel<TransferViewData> viewModel)
                    {
                        _endToEndOnEncryptBackupView = new EndToEndOnEncryptBackupView(viewModel);
                    }
                });
            }
            return _endToEndOnEncryptBackupView;
        }

        /// <summary>
        /// Key view, reached from several backup-update steps and from -100 backup results, all
        /// sharing one instance.
        /// </summary>
        protected EndToEndOCRKeyView GetEndToEndOCRKeyView()
        {
            if (_endToEndOCRKeyView == null)
            {

                DispatcherHelper.OnUIThread(() =>
                {
                    if (ViewModel is AppBaseViewModel<TransferViewData> viewModel)
                    {
                        _endToEndOCRKeyView = new EndToEndOCRKeyView(viewModel);
                    }
                });
            }
            return _endToEndOCRKeyView;
        }

        /// <summary>
        /// Decrypt view, shown when decryption starts and again when the user chooses to re-enter
        /// the key after a failure.
        /// </summary>
        protected EndToEndDecryptView GetEndToEndDecryptView()
        {
            if (_endToEndDecryptView == null)
            {

                DispatcherHelper.OnUIThread(() =>
                {
                    if (ViewModel is AppBaseViewModel<TransferViewData> viewModel)
                    {
                        _endToEndDecryptView = new EndToEndDecryptView(viewModel);
                    }
                });
            }
            return _endToEndDecryptView;
        }

        protected EndToEndGetKeyView GetEndToEndGetKeyView()
        {
            if (_endToEndGetKeyView == null)
            {

                DispatcherHelper.OnUIThread(() =>
                {
                    if (ViewModel is AppBaseViewModel<TransferViewData> viewModel)
                    {
                        _endToEndGetKeyView = new EndToEndGetKeyView(viewModel);
                    }
                });
            }
            return _endToEndGetKeyView;
        } 
    }
}
