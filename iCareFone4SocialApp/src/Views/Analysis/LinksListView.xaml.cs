/*
 * Lists the link messages from a parsed backup in a checkable list box and exports the checked
 * links to an HTML file. The view model's MediaFiles entry for links supplies the items, and clb
 * holds both the rows and the current selection. ExportItems only blocks export when the
 * select-all checkbox is fully unchecked, then opens the folder dialog. ExportItemsInTask then
 * turns each selected message into a link row and writes all the rows with WriteLinkToHTML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ICareFone.ViewModel;
using ICareFone.ViewModel.ViewDataItemModels;
using TS.ControlLib.Controls;
using TS.Common.Helper;
using iCareFone4SocialApp.Helpers;
using TS.Foundation.Data;
using System.ComponentModel;
using TS.ControlLib.Helpers;
using TS.ControlLib;
using System.IO;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataModels;

namespace iCareFone4SocialApp.Views.Analysis
{
    /// <summary>
    /// Interaction logic for LinksListView.xaml
    /// </summary>
    public partial class LinksListView : AnalysisViewBase
    {        
        public LinksListView()
        {
            InitializeComponent();
            SetControls(txtSearch, clb, gridHeader, cbAll, loadingAndNoData);
            // Gives the list box its styles and the dtLinks row template before any data is
            // loaded.
            clb.SetStyels(VerticalListBoxStyle, DocumentItemsStyle, (DataTemplate)this.FindResource("dtLinks"), null);                       
        }

        protected override void ShowItems()
        {
            // An empty or null list disables the UI, shows the no-data panel and puts the header
            // checkbox in its indeterminate state. Otherwise the data is loaded and the header
            // starts checked.
            List<ChatMessageBase> _itemsSource = _viewModel.ViewData.MediaFiles[BackupAnalysisType.LinksType];
            if (_itemsSource == null || _itemsSource.Count == 0)
            {
                EnabledUI(false);
                this.loadingAndNoData.Visibility = System.Windows.Visibility.Visible;
                this.headerName.IsChecked = null;
            }
            else
            {
                this.loadingAndNoData.Visibility = System.Windows.Visibility.Collapsed;
                this.clb.LoadData(_itemsSource);
                this.headerName.IsChecked = true;
            }
        }

        public override void ExportItems()
        {
            // Only an explicit false blocks export. A partly checked (null) state still lets the
            // folder dialog open.
            if (this.cbAll.IsChecked == false)
            {
                AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("please_select_the_files_you_need_to_export"));
                return;
            }

            OpenBrowserDialog("Link");
        }

        public override void ExportItemsInTask(string selectPath, Action<double> updateprogress)
        {
            List<LinksInfo> linksInfo = new List<LinksInfo>();
            var u = this.clb.SelectedItems;

            int count = 0;
            int listCount = u.Count();
            // Each selected item is treated as a ChatMessageBase.
            foreach (ISelectableItem item in u)
            {
                var message = item as ChatMessageBase;
                string MsgDescription = message.Description;
                // When a link has no description, whether empty or null, its text becomes the
                // displayed name as well.
                if (message.Description == "" || message.Description == null)
                {
                    MsgDescription = message.MessageText;
                }
                linksInfo.Add(new LinksInfo() { Links = message.MessageText, Name = MsgDescription });
                count = count + 1;

                // As with contacts, only intermediate percentages are reported here. For example,
                // 2 links give 50, and 100 follows only after a successful, uncancelled write.
                double progress = (double)count / listCount;
                if (progress < 1)
                {
                    if (updateprogress != null)
                    {
                        updateprogress((double)(progress * 100));
                    }
                }


                // Breaking out keeps the links gathered so far, and they are still written below.
                if (_isCancelled)
                {
                    break;
                }

            }

            try
            {

                WriteLinkToHTML(selectPath, linksInfo);
            }
            catch (System.IO.IOException)
            {
                if (selectPath != "")
                {
                    exportDialog.Close();
                    string drive = selectPath.ToString().Substring(0, 1);
                    AppViewHelper.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("no_enough_space_on_disk"), drive));
                }
                return;
            }
            if (_isCancelled)
            {
                return;
            }

            if (updateprogress != null)
            {
                updateprogress(100);
            }
        }
    }
}
