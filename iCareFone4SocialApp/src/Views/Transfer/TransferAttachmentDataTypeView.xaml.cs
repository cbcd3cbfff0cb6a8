/*
 * A WPF view where the user picks which attachment kinds go into a transfer. It binds a fixed list
 * of checkable entries as its data context. The "all" box and the entry boxes stay in step: an
 * entry change recomputes the "all" box through StartChecked, and checking the "all" box pushes
 * its state to every entry except Message, which stays checked. On confirm, the unchecked types
 * are written to the view model and the supplied callback runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using TS.ControlLib.Controls;

namespace iCareFone4SocialApp.Views.Transfer
{
    public partial class TransferAttachmentDataTypeView : ViewsBase
    {
        /// <summary>
        /// Callback run after the selection is stored; it may be null, since it is only called
        /// through a null-conditional invoke.
        /// </summary>
        private Action _act;
        private List<ListCheckedViewData> _listCheckDatas = new List<ListCheckedViewData>
        {
            new ListCheckedViewData
            {
                // Message is disabled and checked, so the user cannot clear it, and CbAll_Checked
                // forces it back to checked.
                IsEnabled = false,
                IsChecked = true,
                Name = AppViewHelper.GetAppResourceStr("Message"),
                Key = "Message",
                Type = AttachmentDataType.Message
            },
            new ListCheckedViewData
            {
                IsChecked = true,
                Name = AppViewHelper.GetAppResourceStr("Animated_Gifs"),
                Key = "Animated_Gifs",
                Type = AttachmentDataType.AnimatedGifs
            },
            new ListCheckedViewData
            {
                IsChecked = true,
                Name = AppViewHelper.GetAppResourceStr("view_backup_type_audment"),
                Key = "view_backup_type_audment",
                Type = AttachmentDataType.Audio
            },
            new ListCheckedViewData
            {
                IsChecked = true,
                Name = AppViewHelper.GetAppResourceStr("view_backup_type_docment"),
                Key = "view_backup_type_docment",
                Type = AttachmentDataType.Document
            },
            new ListCheckedViewData
            {
                IsChecked = true,
                Name = AppViewHelper.GetAppResourceStr("Images"),
                Key = "Images",
                Type = AttachmentDataType.Images
            },
            new ListCheckedViewData
            {
                IsChecked = true,
                Name = AppViewHelper.GetAppResourceStr("Stickers"),
                Key = "Stickers",
                Type = AttachmentDataType.Stickers
            },
            new ListCheckedViewData
            {
                IsChecked = true,
                Name = AppViewHelper.GetAppResourceStr("Video"),
                Key = "Video",
                Type = AttachmentDataType.Video
            },
            new ListCheckedViewData
            {
                IsChecked = true,
                Name = AppViewHelper.GetAppResourceStr("Voice_Notes"),
                Key = "Voice_Notes",
                Type = AttachmentDataType.VoiceNotes
            }
        };
        private AppBaseViewModel<TransferViewData> _viewModel;

        public TransferAttachmentDataTypeView(AppBaseViewModel<TransferViewData> viewModel, Action action)
        {
            InitializeComponent();
            _viewModel = viewModel;
            _act = action;
            // The list itself is the data context, so bound controls edit these same objects that
            // BtnGo_Click later reads.
            DataContext = _listCheckDatas;
        }

        private void ViewsBase_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reading the first item throws when the list box is empty, which skips
                // StartChecked; the catch swallows that and any other error.
                lbAttach.Items[0].GetType().ToString();
                this.StartChecked();
            }
            catch (Exception)
            {
            }

        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            foreach (var item in _listCheckDatas)
            {
                // Each stored Key is a resource key, so names are re-read from the current
                // resource strings whenever the view refreshes its UI.
                item.Name = AppViewHelper.GetAppResourceStr(item.Key);
            }
        }

        private void CbAll_Checked(object sender, RoutedEventArgs e)
        {
            foreach (var p in _listCheckDatas)
            {
                if (p.Type == AttachmentDataType.Message)
                {
                    p.IsChecked = true;
                }
                else
                {
                    // IsChecked is nullable, so only an explicit true checks an entry; false or an
                    // indeterminate state unchecks it.
                    p.IsChecked = cbAll.IsChecked == true;
                }
            }
        }

        private void BtnGo_Click(object sender, RoutedEventArgs e)
        {
            AppViewHelper.TSButtonClicked(btnGo, () =>
            {
                // Stores the excluded types rather than the chosen ones, in list order. For
                // example, clearing Video and then Stickers yields [Stickers, Video].
                _viewModel.ViewData.AttachmentTypeItems = _listCheckDatas.Where(p => !p.IsChecked).Select(p => p.Type).ToList();
                _act?.Invoke();
            }, 300);
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            this.StartChecked();
        }

        public void StartChecked()
        {
            // The "all" box is true only when every entry, including the fixed Message entry, is
            // checked. With 7 of 8 entries checked it becomes false.
            if (_listCheckDatas.Count(o => o.IsChecked) == _listCheckDatas.Count)
            {
                cbAll.IsChecked = true;
            }
            else
            {
                cbAll.IsChecked = false;
            }
        }
    }
}
