/*
 * Fills a list of photos, stickers or videos from the view model's media collection for the
 * current analysis type, sorts them by send time, and exports the selected entries. Its control
 * registration and title handling follow the same pattern as the document list, but it uses a
 * horizontal item style. ShowItems loads or shows the empty state, and ExportItems picks an export
 * type before opening the folder dialog.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using iCareFone4SocialApp.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Views.Analysis
{
    /// <summary>
    /// PhotoAndStickersListView.xaml 的交互逻辑
    /// </summary>
    public partial class PhotoAndStickersListView : AnalysisViewBase
    {
        public PhotoAndStickersListView()
        {
            InitializeComponent();

            SetControls(txtSearch, clb, gridHeader, cbAll, loadingAndNoData);
            clb.SetStyels(HorizontalListBoxStyle, FindResource("ListBoxItemStyle_PhotoVideoSticker") as Style, null, null);
        }
        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            // The horizontal styles are applied again each time the view loads, as well as in the
            // constructor.
            clb.SetStyels(HorizontalListBoxStyle, FindResource("ListBoxItemStyle_PhotoVideoSticker") as Style, null, null);
        }

        protected override void ShowItems()
        {
            IEnumerable<ISelectableItem> items = this._viewModel.ViewData.MediaFiles[SocialAppsHelper.CurrentAnalysisType];
            // The header box is cleared to null before either branch runs, and is not set to true
            // when items load.
            headerName.IsChecked = null;
            if (items == null || items.Count() == 0)
            {
                loadingAndNoData.Visibility = Visibility.Visible;
                EnabledUI(false);
            }
            else
            {
                loadingAndNoData.Visibility = Visibility.Collapsed;
                clb.LoadData(items);
                // Each item is cast to ChatMessageBase to read SendTime, so the newest items come
                // first.
                clb.Sort(x => (x as ChatMessageBase).SendTime, System.ComponentModel.ListSortDirection.Descending);
                // The selection state is checked again after loading and sorting.
                clb.CheckSelected();
            }
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            if (SocialAppsHelper.CurrentAnalysisType == BackupAnalysisType.Photo)
                title.Text = AppViewHelper.GetAppResourceStr("view_backup_type_phoment");
            else if(SocialAppsHelper.CurrentAnalysisType == BackupAnalysisType.Sticker)
                title.Text = AppViewHelper.GetAppResourceStr("view_backup_type_stiment");
            else
                title.Text = AppViewHelper.GetAppResourceStr("view_backup_type_vidment");
        }

        public override void ExportItems()
        {
            if (cbAll.IsChecked == false)
            {
                AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("please_select_the_files_you_need_to_export"));
            }
            else
            {
                // Types other than Sticker or Video are exported under "Image", including Photo.
                string exportFilesType = "Image";
                if(SocialAppsHelper.CurrentAnalysisType == BackupAnalysisType.Sticker)
                {
                    exportFilesType = "Sticker";
                }
                else if (SocialAppsHelper.CurrentAnalysisType == BackupAnalysisType.Video)
                {
                    exportFilesType = "Video";
                }
                    base.OpenBrowserDialog(exportFilesType);
            }
        }

        public override void ExportItemsInTask(string selectPath, Action<double> updateprogress)
        {
            // The current selection is exported to the chosen path through the base attachment
            // export, which reports progress through the callback.
            var items = this.clb.SelectedItems;
            base.ExportAttachment(items, selectPath, updateprogress);
        }

    }
}
