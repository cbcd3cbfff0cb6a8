/*
 * Fills a list of document, audio or other files from the view model's media collection for the
 * current analysis type, and exports the selected entries. The constructor registers the search
 * box, list, header, select-all box and empty-state panel with the base view, which the base
 * helpers then work with. ShowItems loads the list or shows the empty state, OnViewUpdateUI sets
 * the title, and ExportItems opens a folder dialog whose export is carried out through
 * ExportItemsInTask.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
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
    /// DocumentsAudioOtherListView.xaml 的交互逻辑
    /// </summary>
    public partial class DocumentsAudioOtherListView : AnalysisViewBase
    {
        public DocumentsAudioOtherListView()
        {
            InitializeComponent();

            // The controls must be registered before the list styles are applied or any items are
            // loaded, since the base view's helpers act on them.
            SetControls(txtSearch, clb, gridHeader, cbAll, loadingAndNoData);
            clb.SetStyels(VerticalListBoxStyle, DocumentItemsStyle, FindResource("dtDocuments") as DataTemplate, null);
        }
        protected override void ShowItems()
        {
            // The media collection is keyed by the current analysis type, so the same view shows
            // documents, audio or other files depending on that value.
            IEnumerable<ISelectableItem> items = this._viewModel.ViewData.MediaFiles[SocialAppsHelper.CurrentAnalysisType];
            // Count() runs through the whole sequence just to tell whether it is empty.
            if (items == null || items.Count() == 0)
            {
                loadingAndNoData.Visibility = Visibility.Visible;
                EnabledUI(false);
                // With no items the header box is set to null (indeterminate) rather than
                // unchecked, and it becomes true once items are loaded.
                headerName.IsChecked = null;
            }
            else
            {
                loadingAndNoData.Visibility = Visibility.Collapsed;
                clb.LoadData(items);
                headerName.IsChecked = true;
            }
        }
        
        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            // There is no else branch, so the title stays unchanged for any analysis type other
            // than Document, Audio or File.
            if(SocialAppsHelper.CurrentAnalysisType == BackupAnalysisType.Document)
                title.Text = AppViewHelper.GetAppResourceStr("view_backup_type_docment");
            else if (SocialAppsHelper.CurrentAnalysisType == BackupAnalysisType.Audio)
                title.Text = AppViewHelper.GetAppResourceStr("view_backup_type_audment");
            else if (SocialAppsHelper.CurrentAnalysisType == BackupAnalysisType.File)
                title.Text = AppViewHelper.GetAppResourceStr("view_backup_type_othment");
        }

        public override void ExportItems()
        {
            // Only an explicit false stops the export; a null (indeterminate) select-all state
            // still goes on to the dialog.
            if (cbAll.IsChecked == false)
            {
                AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("please_select_the_files_you_need_to_export"));
            }
            else
            {
                // Defaults to Documents for any type other than Audio or File (other).
                string exportFilesType = "Documents";
                if (SocialAppsHelper.CurrentAnalysisType == BackupAnalysisType.Audio)
                {
                    exportFilesType = "Audio";
                }
                else if (SocialAppsHelper.CurrentAnalysisType == BackupAnalysisType.File)
                {
                    exportFilesType = "Other";
                }

                base.OpenBrowserDialog(exportFilesType);
            }
        }

        public override void ExportItemsInTask(string selectPath, Action<double> updateprogress)
        {
            // The list's current selection is read at the moment of export and handed to the base
            // attachment export, along with the progress callback.
            var items = this.clb.SelectedItems;
            base.ExportAttachment(items, selectPath, updateprogress);
        }
    }
}
