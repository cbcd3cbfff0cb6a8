/*
 * Loads one XAML resource dictionary per language from a folder, picks a starting language and
 * copies that dictionary's entries into the application-wide resources. InitializeLanguage builds
 * a LanguageInfo for each file, then picks one using the installer language value in HKLM, the
 * current UI culture, or en-US, in that order, and hands it to ChangeLanguage. ChangeLanguage sets
 * the thread UI culture, records the choice, can write a short flag back to the registry, merges
 * the strings and raises LanguageChangedEvent. String values are rewritten to name the social app
 * held in the static AppName, which ChangeSocialApp changes before re-applying the current
 * language.
 */
using ICareFone.ViewModel.Helpers;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.Common.Helper;
using iCareFone4SocialApp.Helpers;

namespace iCareFone4SocialApp
{
    public class LanguageService
    {
        /// <summary>
        /// Static, so every instance shares it. While it equals "WhatsApp", ChangeResourceDictionry
        /// leaves strings untouched.
        /// </summary>
        public static string AppName = "WhatsApp";
        public List<LanguageInfo> LanguageInfos { get; } = new List<LanguageInfo>();
        public List<LanguageFlagMap> languageFlagMaps = new List<LanguageFlagMap>();
        /// <summary>
        /// The doubled braces put literal braces around the product key, so the path ends in
        /// "{&lt;key&gt;}_is1".
        /// </summary>
        readonly string subkey = string.Format("SoftWare\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{{{0}}}_is1", CONST.ProductRegistryKey);
        readonly string keyName = "Inno Setup: Language";

        LanguageInfo _CurrentLanguage = null;
        ResourceDictionary _DefaultRD = null;
        /// <summary>
        /// Entries are merged into Application.Current.Resources, so the application object must
        /// exist before construction.
        /// </summary>
        public LanguageService(ResourceDictionary rd)
        {
            _DefaultRD = Application.Current.Resources;
        }

        public void InitializeLanguage(string localFolder)
        {
            try
            {

                string langFlagFromReg = RegistryHelper.GetRegistryData(Registry.LocalMachine, subkey, keyName);

                // A value without a hyphen is taken as a short flag and mapped to a culture name
                // through DicLangFlagToFileName. Unknown flags map to en-US.
                if (!langFlagFromReg.Contains("-"))
                {
                    langFlagFromReg = LanguageInfo.DicLangFlagToFileName.ContainsKey(langFlagFromReg) ? LanguageInfo.DicLangFlagToFileName[langFlagFromReg] : "en-US";
                }
                LanguageInfo langInfo = null;


                // Only specific cultures are listed, so each file name is matched against full
                // names such as "fr-FR".
                var actualCultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures).ToList();
                foreach (var file in Directory.GetFiles(localFolder))
                {
                    try
                    {
                        //read .xaml file
                        LanguageInfo info = new LanguageInfo();
                        // The file name is the culture name, e.g. "fr-FR.xaml" gives "fr-FR".
                        string flag = Path.GetFileNameWithoutExtension(file);//en-US
                        info.Resource = file;

                        //get CultureInfo for the language, compatible with variant language files
                        info.Info = actualCultures.FirstOrDefault(x => x.Name.Equals(flag, StringComparison.CurrentCultureIgnoreCase));
                        if (info.Info == null)
                        {
                            LogHelper.WriteErrorLog("There is not exist the " + flag + " language in this system.");
                            string flagHeader = flag.Split('-')[0];
                            // Fallback for names the system lacks: the first culture whose name
                            // starts with the part before the hyphen is used. For "ab-CD" that is
                            // the first culture starting with "ab".
                            info.Info = actualCultures.FirstOrDefault(x => x.Name.StartsWith(flagHeader, StringComparison.CurrentCultureIgnoreCase));
                            if (info.Info == null)
                            {
                                LogHelper.WriteErrorLog("There is not exist the " + flagHeader + " language in this system.");
                            }
                            else
                            {
                                LogHelper.WriteLog("The actual " + flag + " is " + info.Info.Name);
                            }
                        }
                        // If neither lookup found a culture, Info is null and this line throws.
                        // The inner catch then skips the file, so it never reaches LanguageInfos.
                        info.Flag = info.Info.Name;
                        // These four cultures get fixed headers instead of a NativeName-based one.
                        // Three of them are also selected by an exact match with the registry
                        // value.
                        if (flag.Equals("ru-RU"))
                        {
                            info.Header = "Русский";
                        }
                        else if (flag.Equals("zh-CN"))
                        {
                            info.Header = "简体中文";
                            if (langFlagFromReg == "zh-CN")
                            {
                                langInfo = info;
                            }
                        }
                        else if (flag.Equals("zh-TW"))
                        {
                            info.Header = "繁体中文";
                            if (langFlagFromReg == "zh-TW")
                            {
                                langInfo = info;
                            }
                        }
                        else if (flag.Equals("ms-MY"))
                        {
                            info.Header = "Bahasa Melayu";
                            if (langFlagFromReg == "ms-MY")
                            {
                                langInfo = info;
                            }
                        }
                        else
                        {
                            // The header is the native name up to the first parenthesis, so
                            // "español (España)" keeps "español " before FirstCharToUpper is
                            // applied.
                            info.Header = info.Info.NativeName.Split('(')[0].FirstCharToUpper();
                        }
                        if (flag.Equals("en-US"))
                        {
                            // English is applied as soon as its file is met, without touching the
                            // registry. Any key the finally chosen language lacks then keeps its
                            // English value. This call also raises LanguageChangedEvent.
                            ChangeLanguage(info, false);
                        }
                        LanguageInfos.Add(info);

                        // This is a substring test, and it runs after the exact checks above. Any
                        // later file whose name contains the registry flag replaces the earlier
                        // pick, so directory order decides ties.
                        if (flag.IndexOf(langFlagFromReg) >= 0)
                        {
                            langInfo = info;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteErrorLog("InitializeLanguage Get each language info exception:{0},type={1}", ex.Message, GetType());
                    }
                }
                LogHelper.WriteLog(string.Format("Language Count:{0}", LanguageInfos.Count));
                // No file matched the registry value. The UI culture is tried next, then en-US. If
                // neither file exists, langInfo stays null and no language is applied.
                if (langInfo == null)
                {
                    CultureInfo systemCulture = CultureInfo.CurrentUICulture;
                    string sysLanguage = systemCulture.Name;
                    LanguageInfo curCultureLangInfo = LanguageInfos.Find(p => p.Flag.Equals(sysLanguage, StringComparison.CurrentCultureIgnoreCase));
                    if (curCultureLangInfo != null)
                    {
                        langInfo = curCultureLangInfo;
                    }
                    else
                    {
                        langInfo = LanguageInfos.Find(p => p.Flag.Equals("en-US", StringComparison.CurrentCultureIgnoreCase)); //默认使用英语
                    }
                }
                if (langInfo != null)
                {
                    // Passing true writes the resolved choice back to the registry.
                    ChangeLanguage(langInfo, true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("InitializeLanguage exception:{0},type={1}", ex.Message, GetType());
            }
        }
        public void ChangeLanguage(LanguageInfo info, bool changeRegistry = true)
        {
            if (info == null) { return; }
            CultureInfo culture = info.Info;
            // Only the calling thread's UI culture is changed.
            System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
            _CurrentLanguage = info;
            // The culture name is mapped back to the short registry flag. Names not in the map
            // store "en".
            string flag = LanguageInfo.DicLangFileNameToFlags.ContainsKey(info.Flag) ? LanguageInfo.DicLangFileNameToFlags[info.Flag] : "en";
            if (changeRegistry)
            {
                try
                {
                    RegistryHelper.SetRegistryData(Registry.LocalMachine, subkey, keyName, flag);
                }
                catch (UnauthorizedAccessException)
                {

                }
            }
            ChangeResourceDictionry(info.Resource);
            OnLanguageChanged();
        }


        /// <summary>
        /// This re-runs ChangeLanguage with a registry write. If no language has been applied yet,
        /// _CurrentLanguage is null and ChangeLanguage returns at once, leaving AppName changed but
        /// no strings rebuilt.
        /// </summary>
        public void ChangeSocialApp(string appName)
        {
            AppName = appName;
            ChangeLanguage(_CurrentLanguage);
        }
        public event EventHandler LanguageChangedEvent;
        private void ChangeResourceDictionry(string resourcePath)
        {
            try
            {
                ResourceDictionary rd = new ResourceDictionary();
                rd.Source = new Uri(resourcePath);
                // _CurrentLanguage is read here, so ChangeLanguage must assign it before calling
                // this method.
                LogHelper.WriteLog(string.Format("The resouce count of {0} is {1}", _CurrentLanguage.Flag, rd.Count));

                // Strings under these keys keep the word "WhatsApp" even when another app is
                // selected.
                List<string> keylist = new List<string>();
                keylist.Add("between_ios_and_android_devices");
                keylist.Add("backup_data_on_ios_device");
                keylist.Add("backup_data_on_android_device");
                keylist.Add("restore_backup_to_ios_device");
                keylist.Add("restore_backup_to_android_device");
                keylist.Add("backup_many_app_data_on_ios_device");
                keylist.Add("restore_many_app_backup_file_to_ios");
                keylist.Add("Transfer_GB_Whatsapp_to_Whatsapp");
                keylist.Add("Transfer_GB_WhatsApp_to_GB_WhatsApp");
                keylist.Add("Transfer_and_merge_data_Android_to_iOS_from_the_sa");
                keylist.Add("restore_to_WhatsApp");
                keylist.Add("restore_to_GBWhatsApp");
                keylist.Add("restore_Data_to_WhatsApp");
                keylist.Add("backup_many_app_data_on_ios_device_one");
                keylist.Add("restore_many_app_backup_file_to_ios_one");

                // Each entry is replaced inside a single BeginInit/EndInit pair.
                _DefaultRD.BeginInit();
                foreach (DictionaryEntry kv in rd)
                {
                    try
                    {
                        if (kv.Value is string)
                        {
                            // 所有的都扫一遍，做替换
                            string s = kv.Value.ToString();


                            if (AppName != "WhatsApp")
                            {
                                if (AppName == "WhatsAppBusiness")
                                {
                                    // This rewrites the shared static AppName itself, so after the
                                    // first pass it holds the display form with a space.
                                    AppName = "WhatsApp Business";
                                }
                                if (!keylist.Contains(kv.Key as string))
                                {
                                    if (SocialAppsHelper.CurrentAppType == TS.Foundation.RestoreAppType.WeChat)
                                    {
                                        // For WeChat, the replacement text comes from the app
                                        // resource "socialapp_wechat" rather than AppName.
                                        s = s.Replace("WhatsApp", AppViewHelper.GetAppResourceStr("socialapp_wechat"));
                                    }
                                    else
                                    {
                                        // For example, with AppName "WhatsApp Business", the text
                                        // "Back up WhatsApp" becomes "Back up WhatsApp Business".
                                        s = s.Replace("WhatsApp", AppName);
                                    }
                                }
                            }

                            // Empty strings are skipped, so the value already in the application
                            // resources, such as the English one, stays.
                            if (!string.IsNullOrEmpty(s))
                            {
                                Replace(kv.Key, s);
                            }
                        }
                        else
                        {
                            // Non-string resources such as brushes or styles are copied as they
                            // are.
                            Replace(kv.Key, kv.Value);
                        }
                    }
                    catch
                    {
                    }
                }
                _DefaultRD.EndInit();
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("ChangeResourceDictionry exception", ex);
            }
        }
        private void Replace(object key, object rvalue)
        {
            // Removing first avoids the duplicate-key exception Add would throw, and makes the key
            // point at the new value.
            if (_DefaultRD.Contains(key))
            {
                _DefaultRD.Remove(key);
            }
            _DefaultRD.Add(key, rvalue);
        }

        public CultureInfo CurrentCultureInfo
        {
            get
            {
                // Before any language is applied, this falls back to the thread's UI culture.
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (_CurrentLanguage != null)
                {
                    culture = _CurrentLanguage.Info;
                }
                return culture;
            }
        }

        public bool IsArab
        {
            get
            {
                // Only the exact name "ar-AE" counts. Other Arabic cultures return false.
                return GetCurrentLanguageFlag == "ar-AE";
            }
        }

        public string GetCurrentLanguageFlag
        {
            get
            {
                return this.CurrentCultureInfo.Name;
            }
        }

        #region 使用C#代码获取资源
        /// <summary>
        /// 获取单个值，如果没有则返回key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetString(string key)
        {
            // A missing key returns the key itself. A value that is not a string yields null.
            if (!_DefaultRD.Contains(key)) { return key; }
            var value = _DefaultRD[key] as string;
            if (!string.IsNullOrEmpty(value))
            {
                // A literal backslash followed by n in the XAML text becomes a real newline.
                value = value.Replace("\\n", "\n");
            }
            return value;
        }
        #endregion

        private void OnLanguageChanged()
        {
            // The sender passed is the culture name string, not this service, so handlers must
            // cast it to string.
            LanguageChangedEvent?.Invoke(GetCurrentLanguageFlag, new EventArgs());
        }


    }
}
