/*
 * Bindable registration summary holding the email, version, expiry date and the device and PC
 * limit texts; each setter raises a change notification through BaseModel. Device-limit visibility
 * is read live from ResourceDictionaryHelper, and EmailMaxWidth picks a display width from the
 * current UI language.
 */
using CommonRegister.Helpers;
using CommonRegister.Models;
using System.Globalization;
using System.Windows;

namespace CommonRegister.ViewModels
{
    public class RegisterInfoModel : BaseModel
    {
        private string _registerEmail;
        public string RegisterEmail
        {
            get
            {
                return _registerEmail;
            }
            set
            {
                _registerEmail = value;
                OnPropertyChanged("RegisterEmail");
            }
        }

        private string _registerVersion;
        public string RegisterVersion
        {
            get
            {
                return _registerVersion;
            }
            set
            {
                _registerVersion = value;
                OnPropertyChanged("RegisterVersion");
            }
        }

        private string _registerExpDate;
        public string RegisterExpDate
        {
            get
            {
                return _registerExpDate;
            }
            set
            {
                _registerExpDate = value;
                OnPropertyChanged("RegisterExpDate");
            }
        }
        /// <summary>
        /// Computed on every read with no change notification, so a later change to
        /// IsShowDeviceLimit reaches the view only when the view reads the property again.
        /// </summary>
        public bool IsRegisterDeviceInfoVisible
        {
            get { return ResourceDictionaryHelper.IsShowDeviceLimit; }
        }

        /// <summary>
        /// Visible by default, until a caller clears it.
        /// </summary>
        private bool _isRegisterPCInfoVisible = true;
        public bool IsRegisterPCInfoVisible
        {
            get
            {
                return _isRegisterPCInfoVisible;
                }
            set
            {
                _isRegisterPCInfoVisible = value;
                OnPropertyChanged("IsRegisterPCInfoVisible");
            }
        }

        private string _registerDeviceLimitInfo;
        public string RegisterDeviceLimitInfo
        {
            get
            {
                return _registerDeviceLimitInfo;
            }
            set
            {
                _registerDeviceLimitInfo = value;
                OnPropertyChanged("RegisterDeviceLimitInfo");
            }
        }
        private string _registerPCLimitInfo;
        public string RegisterPCLimitInfo
        {
            get
            {
                return _registerPCLimitInfo;
            }
            set
            {
                _registerPCLimitInfo = value;
                OnPropertyChanged("RegisterPCLimitInfo");
            }
        }

        /// <summary>
        /// Width of the email field, chosen from MainViewModel's current language: 300 for
        /// Simplified or Traditional Chinese, 130 for Russian, and 200 for any other language.
        /// </summary>
        public int EmailMaxWidth
        {
            get
            {
                int width = 200;
                var lang = MainViewModel.Instance.CurrentLanguage;
                var zh_C = new CultureInfo("zh-Hans");
                var zh_t = new CultureInfo("zh-TW");
                // Chinese is matched by the three-letter Windows language name, so any culture
                // that shares that name with zh-Hans or zh-TW also gets 300.
                if (zh_C.ThreeLetterWindowsLanguageName == lang.ThreeLetterWindowsLanguageName)
                {
                    width = 300;
                }
                else if (zh_t.ThreeLetterWindowsLanguageName == lang.ThreeLetterWindowsLanguageName)
                {
                    width = 300;
                }
                else if ("ru"==lang.TwoLetterISOLanguageName)
                {
                    width = 130;
                }
               
                return width;
            }
        }
    }
}
