/*
 * Shows the contacts of a single parsed chat account in a searchable list, with a details pane for
 * the selected contact and export of the checked contacts to an Excel file. Once parsing succeeds,
 * the view model's ParseDataSuccessUpdateAction binds the first account's users to the list. The
 * search box filters the list's default collection view, and the same text picks which contact is
 * selected. Export runs in two steps: ExportItems checks that something is selected and opens the
 * folder dialog, then ExportItemsInTask writes the checked users. The header checkbox is kept in
 * step with the per-user IsSelected flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ICareFone.ViewModel;
using ICareFone.ViewModel.ViewDataItemModels;
using TS.Common.Helper;
using TS.ControlLib.Controls;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using iCareFone4SocialApp.Helpers;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataModels;

namespace iCareFone4SocialApp.Views.Analysis
{
    /// <summary>
    /// Interaction logic for ContactListView.xaml
    /// </summary>
    public partial class ContactListView : AnalysisViewBase
    {
        public ContactListView()
        {
            this.InitializeComponent();
            SetControls(txtSearch, null, null, null,loadingAndNoData);
        }

        /// <summary>
        /// Binds the list only when exactly one account exists, and marshals the work to the UI
        /// thread because the view model may raise this callback from another thread.
        /// </summary>
        private void ParseDataSuccessUpdate()
        {
            if (_viewModel.ViewData.Accounts.Count == 1)
            {
                DispatcherHelper.OnUIThread(() =>
                {
                    ChatAccount account = _viewModel.ViewData.Accounts.First();
                    this.lbList.ItemsSource = account.Users;
                    // Selecting the first user fills the details pane through the selection
                    // handler; with no users nothing is selected.
                    this.lbList.SelectedItem = account.Users.FirstOrDefault();
                });
            };
        }

        /// <summary>
        /// Subscribes after the base work, so a later successful parse rebinds the list through
        /// ParseDataSuccessUpdate.
        /// </summary>
        protected override void UpdateUsers()
        {
            base.UpdateUsers();

            _viewModel.ParseDataSuccessUpdateAction += ParseDataSuccessUpdate;
        }

        /// <summary>
        /// Does nothing unless exactly one account exists. With an empty user list, the UI is
        /// disabled and the no-data panel is shown. Otherwise, selecting the first user fills the
        /// details pane.
        /// </summary>
        protected override void ShowItems()
        {
            if (_viewModel.ViewData.Accounts.Count == 1)
            {
                var users = _viewModel.ViewData.Accounts.First().Users;
                this.lbList.ItemsSource = users;
                // Syncs the header checkbox with the new source before the empty check, so an
                // empty list leaves it unchecked.
                SetAllCheckedOrNot();
                if (users == null || users.Count() == 0)
                {
                    EnabledUI(false);
                    this.noData.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.noData.Visibility = System.Windows.Visibility.Collapsed;
                    this.lbList.SelectedItem = users.First();                
                }
            }
        }

        /// <summary>
        /// Both the no-selection case and any account count other than one show the same prompt, so
        /// the folder dialog opens only when the single account has at least one checked user.
        /// </summary>
        public override void ExportItems()
        {
            if (_viewModel.ViewData.Accounts.Count == 1)
            {
                var account = _viewModel.ViewData.Accounts.First().Users.Where(x => x.IsSelected);
                if (account.Count() == 0)
                {
                    AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("please_select_the_files_you_need_to_export"));
                    return;
                }
            }
            else
            {
                AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("please_select_the_files_you_need_to_export"));
                return;
            }
           
            OpenBrowserDialog("Contact");
        }

        /// <summary>
        /// Collects the checked users into name and phone rows, reporting progress per row, then
        /// saves them as an .xlsx file in the chosen folder.
        /// </summary>
        public override void ExportItemsInTask(string selectPath, Action<double> updateprogress)
        {
            List<ContactsInfo> ExportContactsInfo = new List<ContactsInfo>();

            var contactsinfo = _viewModel.ViewData.Accounts.First().Users.Where(x => x.IsSelected);
            int count = 0;
            int listCount = contactsinfo.Count();
            foreach (ContactinfoData item in contactsinfo)
            {
                ExportContactsInfo.Add(new ContactsInfo()
                {
                    Name = item.name,
                    PhoneNumber = item.phone_number,
                });


                count = count + 1;

                // Progress below 100 is reported only while rows remain. For example, with 4 users
                // the calls are 25, 50 and 75, and 100 is sent only after the file is saved and
                // the export was not cancelled.
                double progress = (double)count / listCount;
                if (progress < 1)
                {
                    if (updateprogress != null)
                    {
                        updateprogress((double)(progress * 100));
                    }
                }


                // Cancelling stops collecting rows, but the rows gathered so far still go to the
                // save below.
                if (_isCancelled)
                {
                    break;
                }

            }

            try
            {
                string json = ObjSerializer.ObjectToJsonStr(ExportContactsInfo);
                DataTable dt = ExcelHelper.ToDataTable(json);
                // The file name is the fixed prefix followed by a 14-digit local timestamp, so
                // exports made in different seconds do not collide.
                string path = selectPath+"/iCareFone Backup" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx";
                ExcelHelper.SaveToExcel(dt, path);
            }
            catch (System.IO.IOException)
            {
                if (selectPath != "")
                {
                    DispatcherHelper.OnUIThread(() =>
                    {
                        exportDialog.Close();                        
                        string drive = selectPath.ToString().Substring(0,1);
                        AppViewHelper.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("no_enough_space_on_disk"), drive));
                    });                    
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

        /// <summary>
        /// Uses the same case-insensitive name-or-phone match as UserFilter to choose the first
        /// matching contact. Empty search text reselects the first user.
        /// </summary>
        private void SetSelectedItem(string searchStr)
        {
            var users = _viewModel.ViewData.Accounts.First().Users;
            string searchText = searchStr.ToLower();
            if (users != null && users.Count() > 0)
            {
                if (string.IsNullOrEmpty(searchText))
                {
                    lbList.SelectedItem = users.First();
                    return;
                }
                else
                {
                    var selectedItem = from x in users
                                       where (x.phone_number.ToLower().Contains(searchText) || x.name.ToLower().Contains(searchText))
                                       select x;
                    if (selectedItem != null && selectedItem.Count() > 0)
                    {
                        lbList.SelectedItem = selectedItem.First();
                        this.noData.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        this.noData.Visibility = System.Windows.Visibility.Visible;
                    }
                    return;
                }
            }
            else
            {
                this.noData.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            string txt = ((sender as TSTextBox) as TextBox).Text;
            AppViewHelper.SetHighlightText(txt);

            // Filtering the default view leaves the bound user collection itself unchanged.
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(lbList.ItemsSource);

            if (collectionView != null)
            {
                if (collectionView.CanFilter)
                {
                    // The filter is applied and the view refreshed before SetSelectedItem, so the
                    // selection lands on a contact that is still visible.
                    collectionView.Filter = new Predicate<object>(UserFilter);
                    collectionView.Refresh();
                    SetSelectedItem(txt);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Treats every item as visible when the search box is missing or empty. Otherwise it keeps
        /// items whose phone number or name contains the text, ignoring case.
        /// </summary>
        private bool UserFilter(object item)
        {
            if (this.txtSearch != null)
            {
                if (string.IsNullOrEmpty(this.txtSearch.Text))
                {
                    return true;
                }
                else
                {
                    ContactinfoData bi = (ContactinfoData)item;
                    string requesttxt = this.txtSearch.Text.ToLower();
                    return (bi.phone_number.ToLower().Contains(requesttxt) || bi.name.ToLower().Contains(requesttxt));
                }
            }
            return true;
        }

        private void lbList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ContactinfoData contactInfo = lbList.SelectedItem as ContactinfoData;
                if (contactInfo != null)
                {
                    this.noData.Visibility = System.Windows.Visibility.Collapsed;
                    // Clearing the DataContext first makes the details bindings update even when
                    // the same contact is assigned again.
                    this.gridDetails.DataContext = null;
                    this.gridDetails.DataContext = contactInfo;
                }
                else
                {
                    this.noData.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("LbChatSessions_SelectionChanged exception", ex);
            }
        }

        /// <summary>
        /// Returns true only for a non-empty sequence of ContactinfoData in which every item is
        /// selected. An empty sequence, or any other type, gives false.
        /// </summary>
        private bool CheckAllSelected(IEnumerable users)
        {
            var usrs = users as IEnumerable<ContactinfoData>;
            if (usrs != null)
            {
                int userCount = usrs.Count();
                int selectedCount = usrs.Count(x => x.IsSelected);
                return userCount > 0 && selectedCount == userCount;
            }
            return false;
        }

        private void SetAllCheckedOrNot()
        {
            var users = _viewModel.ViewData.Accounts.First().Users;
            this.cbAll.IsChecked = CheckAllSelected(users);
        }
        /// <summary>
        /// Re-evaluates the header checkbox whenever a checkbox is checked or unchecked.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            SetAllCheckedOrNot();
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            SetAllCheckedOrNot();
        }

        private void cbAll_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel.ViewData.Accounts != null && _viewModel.ViewData.Accounts.Count > 0)
            {
                var users = _viewModel.ViewData.Accounts.First().Users;
                var item = (sender as CheckBox);
                // An indeterminate header state is treated as unchecked, so every user is cleared.
                bool value = item.IsChecked.HasValue ? (item.IsChecked.Value) : false;

                Parallel.ForEach(users, (x) =>
                {
                    x.IsSelected = value;
                });
            }
        }
    }
}
