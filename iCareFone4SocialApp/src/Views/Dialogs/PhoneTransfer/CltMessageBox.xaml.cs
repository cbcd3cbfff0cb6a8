/*
 * Modal message box shown through one shared static instance. The static Show methods build a
 * DialogModel from their arguments, bind it as DataContext, run ShowDialog on the UI thread and
 * return the button the user clicked. The buttons flag set picks which of Yes, No and Cancel are
 * visible, and InitView restyles them once the window loads. If a box is already open, a second
 * call only swaps the model of the visible window and returns default. The one- and two-button
 * helpers forward to ShowMessageBox.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.Common.Helper;
using TS.ControlLib.Controls;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;
using TS.ControlLib.ViewData.Model;
using iCareFone4SocialApp.Helpers;
using System.Windows.Interop;
using iCareFone4SocialApp.Views;

namespace iCareFone4SocialApp.Views.Dialogs.PhoneTransfer
{
    public partial class CltMessageBox
    {
        /// <summary>
        /// Shared by all Show calls; it is non-null while a box exists and is reset to null after
        /// ShowDialog returns, so the next call creates a fresh window.
        /// </summary>
        private static CltMessageBox _staticWin;

        /// <summary>
        /// Set by the Yes and No handlers just before closing; it stays default if the window
        /// closes without them.
        /// </summary>
        public EnumMessageButton ClickedButton { get; protected set; }

        /// <summary>
        /// Callback run after the hyperlink opens; ShowMessageBox assigns it on every call,
        /// replacing any earlier one.
        /// </summary>
        public Action LinkClick;

        public CltMessageBox()
        {
            InitializeComponent();
            Loaded += CltMessageBox_Loaded;
        }

        /// <summary>
        /// Clicking the rich text opens the model's HyperlinkAddress and then runs LinkClick;
        /// nothing happens when the DataContext is not a DialogModel.
        /// </summary>
        private void TSRichText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var model = DataContext as DialogModel;
            if (model != null)
            {
                WebSiteHelper.OpenWebSite(model.HyperlinkAddress);
                LinkClick?.Invoke();
            }
        }

        private void CltMessageBox_Loaded(object sender, RoutedEventArgs e)
        {
            InitView();
        }

        private void InitView()
        {
            // When Yes is visible together with No or Cancel (as with OK|Cancel), Yes gets the
            // plain style and the others the coloured one; a lone Yes button is coloured instead.
            if (BtnYes.Visibility == Visibility.Visible && (BtnNo.Visibility == Visibility.Visible || BtnCancel.Visibility == Visibility.Visible))
            {
                BtnYes.Style = (Style)Application.Current.Resources["MessageBoxNoColorButton"];
                BtnNo.Style = (Style)Application.Current.Resources["MessageBoxColorButton"];
                BtnCancel.Style = (Style)Application.Current.Resources["MessageBoxColorButton"];
            }
            else
            {
                BtnYes.Style = (Style)Application.Current.Resources["MessageBoxColorButton"];
            }
        }

        /// <summary>
        /// Returns the button that closed the box; for a reused, already open box the caller gets
        /// default(EnumMessageButton).
        /// </summary>
        public static EnumMessageButton ShowContentMessageBox(string description, Window owner, object detailContent = null, string yesButtonContent = "Yes", string noButtonContent = "No",
            string cancelButtonContent = "cancel", EnumMessageButton buttons = EnumMessageButton.OK, EnumMessageImage image = EnumMessageImage.PlainText)
        {
            var result = default(EnumMessageButton);
            DispatcherHelper.OnUIThread(() =>
            {
                // A new window is created only when none exists; otherwise the existing one is
                // reused and the owner argument is ignored.
                if (_staticWin == null)
                {
                    _staticWin = new CltMessageBox();
                    if (owner != null)
                    {
                        _staticWin.Owner = owner;

                    }
                    else if (_staticWin != Application.Current.MainWindow)
                    {
                        // Without an explicit owner, the main window becomes the owner only once
                        // it has loaded, because WPF rejects an owner that has not been shown.
                        if (Application.Current.MainWindow.IsLoaded)
                            _staticWin.Owner = Application.Current.MainWindow;
                    }
                }

				// Each requested flag maps to one visible button: OK to Yes, No to No, Cancel to
				// Cancel; for example, the default OK shows only Yes.
				DialogModel model = new DialogModel()
				{
					BtnYesVisibility = ((buttons & EnumMessageButton.OK) == EnumMessageButton.OK) ? Visibility.Visible : Visibility.Collapsed,
					BtnNoVisibility = ((buttons & EnumMessageButton.No) == EnumMessageButton.No) ? Visibility.Visible : Visibility.Collapsed,
					BtnCancelVisibility = ((buttons & EnumMessageButton.Cancel) == EnumMessageButton.Cancel) ? Visibility.Visible : Visibility.Collapsed,
					DescriptionMain = description,
					NoContent = noButtonContent,
					YesContent = yesButtonContent,
					CancelContent = cancelButtonContent,
					ControlContent = detailContent,
					MessageIcon =  image
				};

				// Turned off for content boxes; ShowMessageBox leaves this setting unchanged.
				_staticWin.ShowCloseWindow = false;
				_staticWin.DataContext = model;
				// IsLoaded is true when a box is already on screen; in that case the new model
				// just replaces the displayed one, and this call returns default without waiting.
				if (!_staticWin.IsLoaded)
				{
					_staticWin.ShowDialog();
					result = _staticWin.ClickedButton;
					// Cleared so that the next call builds a new window rather than reusing a
					// closed one.
					_staticWin = null;
				}
            });
            return result;
        }

        /// <summary>
        /// Like ShowContentMessageBox, but it adds a title, detail text and a hyperlink, and sets
        /// LinkClick; both share the same reuse and owner rules.
        /// </summary>
        public static EnumMessageButton ShowMessageBox(string description, Window owner, EnumMessageButton buttons, EnumMessageImage image,
           string title = "", string detailDescription = "", string hyperlinkTip = "", string hyperlinkRichText = "", string hyperlinkAddress = "", Action actlinkClick = null,
            string buttonContent1= "Yes", string buttonContent2 = "No", string buttonContent3 = "Cancel", object detailContent = null)
        {
            EnumMessageButton clickedButton = default(EnumMessageButton);
            DispatcherHelper.OnUIThread(() =>
            {
                if (_staticWin == null)
                {
                    _staticWin = new CltMessageBox();
                    if (owner != null)
                    {
                        _staticWin.Owner = owner;

                    }
                    else if (_staticWin != Application.Current.MainWindow)
                    {
                        if (Application.Current.MainWindow.IsLoaded)
                            _staticWin.Owner = Application.Current.MainWindow;
                    }
                }

                DialogModel model = new DialogModel()
                {
                    BtnYesVisibility = ((buttons & EnumMessageButton.OK) == EnumMessageButton.OK) ? Visibility.Visible : Visibility.Collapsed,
                    BtnNoVisibility = ((buttons & EnumMessageButton.No) == EnumMessageButton.No) ? Visibility.Visible : Visibility.Collapsed,
                    BtnCancelVisibility = ((buttons & EnumMessageButton.Cancel) == EnumMessageButton.Cancel) ? Visibility.Visible : Visibility.Collapsed,
                    DescriptionMain = description,
                    Title = title,
                    MessageIcon = image,
                    CancelContent = buttonContent3,
                    NoContent = buttonContent2,
                    YesContent = buttonContent1,
                    DescriptionDetail = detailDescription,
                    HyperlinkTips = hyperlinkTip,
                    ControlContent = detailContent,
                };
                // Empty or whitespace rich text falls back to the plain hyperlink tip, so both
                // show the same text.
                if (string.IsNullOrWhiteSpace(hyperlinkRichText))
                {
                    hyperlinkRichText = hyperlinkTip;
                }
                model.HyperlinkRichText = hyperlinkRichText;
                model.HyperlinkAddress = hyperlinkAddress;

                _staticWin.DataContext = model;
                // Assigned on every call, so a null argument clears a callback left over from an
                // earlier box.
                _staticWin.LinkClick = actlinkClick;
                if (!_staticWin.IsLoaded)
                {
                    _staticWin.ShowDialog();
                    clickedButton = _staticWin.ClickedButton;
                    _staticWin = null;
                }
            });
            return clickedButton;
        }

        /// <summary>
        /// show a message dialog only have one Button.
        /// </summary>
        public static EnumMessageButton ShowOneButtonMessageBox(string description
            ,string buttonContent ,string title = "", string detailDescription = "", string hyperlinkTip = "", string hyperlinkRichText = ""
            , string hyperlinkAddress = "", Action actlinkClick = null,EnumMessageImage image = EnumMessageImage.PlainText)
        {
            // Passes no owner, so the main window owns the box once it has loaded; the No and
            // Cancel labels go unused because only OK is requested.
            return ShowMessageBox(description, null, EnumMessageButton.OK, image, title, detailDescription, hyperlinkTip, hyperlinkRichText, hyperlinkAddress, actlinkClick, buttonContent,"No","Cancel");
        }

         /// <summary>
        /// show a message dialog only have two Button.
        /// </summary>
        public static EnumMessageButton ShowTwoButtonMessageBox(string description
            , string btnOKContent, string btnCancelContent
            , EnumMessageImage messageImage = EnumMessageImage.PlainText
            , string title = "", string detailDescription = "", string hyperlinkTip = "", string hyperlinkRichText = ""
            , string hyperlinkAddress = "", Action actlinkClick = null)
        {
            // OK|Cancel shows Yes and Cancel; the empty No label is never displayed.
            return ShowMessageBox(description, null, EnumMessageButton.OK|EnumMessageButton.Cancel, messageImage, title, detailDescription, hyperlinkTip
                , hyperlinkRichText, hyperlinkAddress, actlinkClick, btnOKContent, "", btnCancelContent);
        }


        private void BtnYes_OnClick(object sender, RoutedEventArgs e)
        {
            ClickedButton = EnumMessageButton.OK;
            Close();
        }

        private void BtnNo_OnClick(object sender, RoutedEventArgs e)
        {
            ClickedButton = EnumMessageButton.No;
            Close();
        }
    }
}
