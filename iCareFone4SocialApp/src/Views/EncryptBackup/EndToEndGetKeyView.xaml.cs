/*
 * Collects a country calling code and phone number and passes them to the transfer view model's
 * "Verify" step. On load, the view fills a list box with every country code and preselects the
 * country that matches the machine's current region. The user can type a code, which is given a
 * "+" prefix and matched against the list, or pick a country from a searchable popup. The
 * `_selectedCountry` field carries that choice between the text boxes, the popup and the verify
 * button. `FinishVerify` reports the step once per pending attempt, so the verify, back and close
 * paths cannot report it twice.
 */
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewModels.Apps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Threading;
using TS.ControlLib.Helpers;
using System.Text.RegularExpressions;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Views.EncryptBackup
{
    public partial class EndToEndGetKeyView : ViewsBase
    {
        /// <summary>
        /// Its `ViewData` is the `DataContext`, receives the entered phone details and is the lock
        /// object in `FinishVerify`.
        /// </summary>
        private AppBaseViewModel<TransferViewData> _transferVM;

        /// <summary>
        /// Null means no country is chosen, or the typed code matched none.
        /// </summary>
        private CountryCode _selectedCountry = null;

        public EndToEndGetKeyView(ICareFone.ViewModel.ViewModels.Apps.AppBaseViewModel<TransferViewData> viewModel)
        {
            InitializeComponent();
            _transferVM = viewModel;
            this.DataContext = _transferVM.ViewData;
        }

        private void ViewsBase_Loaded(object sender, RoutedEventArgs e)
        {
            var view = new ListCollectionView(CountryCode.AllCountryCodes);
            lb.ItemsSource = view;

            List<string> allCodes = new List<string>();
            foreach (CountryCode cc in CountryCode.AllCountryCodes)
            {
                if (!allCodes.Contains(cc.Code))
                {
                    allCodes.Add(cc.Code);
                }
            }
            
            System.Globalization.RegionInfo region = System.Globalization.RegionInfo.CurrentRegion;
            if (region != null)
            {
                string name = region.Name;
                string nativename =region.NativeName;
                string englishName = region.EnglishName;
                string displayName = region.DisplayName;
                TS.Common.Helper.LogHelper.WriteLog(string.Format("CurrentRegion:name={0},nativename={1},englishName={2},displayName={3}", name, nativename, englishName, displayName));
                // Takes the first country whose `Name` equals the region name in upper case, or
                // whose English or local name matches any of the region's names, ignoring case.
                // For example, region name "us" compares as "US". The result is null when nothing
                // matches.
                _selectedCountry = CountryCode.AllCountryCodes.FirstOrDefault(x => x.Name == name.ToUpper() || x.EnglishName.Equals(englishName, StringComparison.CurrentCultureIgnoreCase) || x.EnglishName.Equals(nativename, StringComparison.CurrentCultureIgnoreCase)
                    || x.EnglishName.Equals(displayName, StringComparison.CurrentCultureIgnoreCase) || x.LocalName.Equals(displayName, StringComparison.CurrentCultureIgnoreCase) 
                    || x.LocalName.Equals(nativename, StringComparison.CurrentCultureIgnoreCase) || x.LocalName.Equals(englishName, StringComparison.CurrentCultureIgnoreCase)
                    );
            }
            // With a null country and `isInvalid` false, this clears the country text rather than
            // showing an error.
            SetSelectedCountry(_selectedCountry);
            if (_selectedCountry != null)
            {
                // Moves focus to the phone number when a country was found, otherwise to the
                // country field.
                AppViewHelper.SetFocus(txtPhoneNum, 1500);
            }
            else
            {
                AppViewHelper.SetFocus(txtCountry, 1500);
            }
        }

        protected override void OnViewUpdateUI()
        {
            if (!string.IsNullOrEmpty(_transferVM.ViewData.LastTwoDigits))
            {
                AttachedHelper.SetText(this.txtPhoneNum, string.Format(AppViewHelper.GetAppResourceStr("last_two_digits"),_transferVM.ViewData.LastTwoDigits));
            }
            // Passing true makes a null country show the invalid-code text in orange instead of an
            // empty field.
            SetSelectedCountry(_selectedCountry, true);
            if (_selectedCountry != null)
            {
                this.phoneNum.BBCode = string.Format(AppViewHelper.GetAppResourceStr("phone_number_not_legal"), _selectedCountry.LocalName);
            }
            else
            {
                this.phoneNum.BBCode = string.Format(AppViewHelper.GetAppResourceStr("Please_enter_country_code_and_phone_number"));
            }
        }

        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            Popup p = popup;
            if (p != null)
            {
                
                // Clearing the search makes its `TextChanged` handler restore the full country
                // list before the popup shows.
                this.txtSearch.Text = "";
                p.IsOpen = true;
            }
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            // Highlights and scrolls to the current choice. When it is null, nothing is selected.
            this.lb.SelectedItem = _selectedCountry;
            this.lb.ScrollIntoView(_selectedCountry);
          
        }

        private void StackPanel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Closes the popup only for clicks that land outside `gridPop`.
            if (!ApplicationHelper.IsMouseDownAtElement(gridPop, e))
            {
                popup.IsOpen = false;
            }
        }

        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Blocks any input containing a non-digit, so "5" passes but "a" or "+" is rejected.
            // The "+" prefix is therefore added in code.
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        private void tb_CountryCodePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        private void SetSelectedCountry(CountryCode cc, bool isInvalid = false)
        {
            _selectedCountry = cc;
            // The colour is reset on every call so an earlier error colour does not remain.
            this.txtCountry.Foreground = new SolidColorBrush(Color.FromArgb(255, 107, 124, 147));
            if (cc != null)
            {
                this.txtCountry.Text = cc.LocalName;
                // Setting the flag stops `TxtCountryCode_TextChanged` from rerunning the matching
                // logic and reopening the popup for this assignment.
                isSettingCode = true;
                this.txtCountryCode.Text = cc.Code;
                isSettingCode = false;
            }
            else if (isInvalid)
            {
                this.txtCountry.Text = AppViewHelper.GetAppResourceStr("error_invalid_country_code");
                this.txtCountry.Foreground = new SolidColorBrush(Color.FromArgb(255,255, 132, 27));
            }
            else
            {
                this.txtCountry.Text = "";
            }
        }

        private void TxtCountryCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (isSettingCode)
            {
                return;
            }
            this.popup.IsOpen = false;

            string code = this.txtCountryCode.Text.Trim();
            // Writing the prefixed text raises `TextChanged` again, and that second pass does the
            // matching. Returning here avoids matching twice. Typing "44" becomes "+44", which is
            // then matched.
            if (code != "" && !code.StartsWith("+"))
            {
                code = "+" + code;
                txtCountryCode.Text = code;
                this.txtCountryCode.SelectionStart = code.Length;
                return;
            }

            if (code.Length > 0)
            {
                if (code[0] != '+')
                {
                    code = "+" + code;
                }
            }

            // This is a substring test, so a partial code such as "+4" still counts as a possible
            // match. An empty field also passes, because every code contains "". It then finds no
            // exact match and clears the country.
            var selectAllResult = CountryCode.AllCountryCodes.FirstOrDefault(x => x.Code.Contains(code));
            if (selectAllResult == null)
            {
                SetSelectedCountry(null, true);
                return;
            }

            // Several countries can share one code. The first is chosen, and the popup opens
            // filtered by that code so the user can pick another.
            var result = CountryCode.AllCountryCodes.Where(x => x.Code == code).ToList();
            if (result.Count > 0)
            {
                SetSelectedCountry(result[0]);
                if (result.Count > 1)
                {
                    this.txtSearch.Text = code;
                    popup.IsOpen = true;
                }
            
            }
            else
            {
                SetSelectedCountry(null);
            }

        }

        private bool isSettingCode = false;

        private void TSTextBox_Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            IEnumerable<CountryCode> allData = CountryCode.AllCountryCodes;
            // Matching ignores case through `ToLower` and checks local names and codes. Results
            // are sorted by local name only while a filter is active.
            string searchText = txtSearch.Text.Trim().ToLower();
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                allData = allData.Where(x => x.LocalName.ToLower().Contains(searchText)
                || x.Code.Contains(searchText));

                allData = allData.OrderBy(x => x.LocalName);
            }
            // Replaces the `ListCollectionView` set at load with the plain filtered sequence.
            lb.ItemsSource = allData;
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CountryCode cc;
            // Each list item's `DataContext` is its country. The popup closes whether or not one
            // was found.
            if ((cc = (sender as FrameworkElement).DataContext as CountryCode) != null)
            {
                SetSelectedCountry(cc);
            }
            popup.IsOpen = false;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Clicks are ignored while the view model reports a run in progress.
            if(_transferVM.ViewData.IsRunning)
            {
                return;
            }

            AppViewHelper.TSButtonClicked(btnVertify, () =>
            {
                // Marks a verify as pending so that `FinishVerify` will report it, and resets the
                // previous result.
                _transferVM.ViewData.IsVerifyPending = true;
                _transferVM.ViewData.ResultValue = 0;
                if (_selectedCountry == null || string.IsNullOrWhiteSpace(txtPhoneNum.Text))
                {
                     // A missing country or phone number ends the attempt at once with result
                     // 100003.
                     _transferVM.ViewData.ResultValue = 100003;
                    FinishVerify(new RunInfo(_transferVM.ViewData.ResultValue));
                    return;
                }

                // Drops the first character of the code, so "+44" is stored as "44".
                _transferVM.ViewData.PhoneCountryCode = _selectedCountry.Code.Substring(1);
                _transferVM.ViewData.PhoneNumber = txtPhoneNum.Text.Trim();
                CryptAndRestroe();
            }, 300);
        }

        void CryptAndRestroe()
        {
           
            // Reports the step first, which clears the pending flag, and then asks
            // `CheckDeviceRunViewModel` to start the data conversion.
            FinishVerify(new RunInfo());
            CheckDeviceRunViewModel(() =>
                { (_transferVM as INeedConvertViewModel<TransferViewData>).StartConvertData();
                
                }, true);
            
        }

        protected override void OnMainWindowCloseConfirmed()
        {
            // Closing the main window follows the same path as the back button.
            OnClickMainWindowGoBackButton(null);
        }

        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            // Reports the step with `RunInfo(19)` only if a verify is still pending. Otherwise
            // this does nothing.
            FinishVerify(new RunInfo(19));
        }

        private void FinishVerify(RunInfo ri)
        {
            // The check and clear of `IsVerifyPending` happen under one lock, so only the first
            // caller reports the step.
            lock (_transferVM.ViewData)
            {
                if (!_transferVM.ViewData.IsVerifyPending)
                {
                    return;
                }
                _transferVM.ViewData.IsVerifyPending = false;
                _transferVM.OnStepCompleted("Verify", ri);
            }
        }
    }
}
