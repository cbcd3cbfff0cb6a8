/*
 * Hosts the page that analyses the selected chat backup and lets the user browse it by content
 * type, export items or move on to a restore. OnViewLoad sets up buttons from SocialAppsHelper and
 * picks an analysis view model through GetViewModel. It starts analysis only when the backup path
 * or app type has changed since the last load. Radio buttons map to BackupAnalysisType through
 * _dicTypeButton, and checking one runs Btn_Checked, which builds a fresh sub-view and loads it
 * from the shared view model. Base-class progress and result callbacks move the bar, report events
 * and reload the current sub-view when analysis ends.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewModels.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using TS.Foundation;
using System.Windows.Media.Animation;
using TS.ControlLib.Enums;
using ICareFone.ViewModel.Data;
using iCareFone4SocialApp.Helpers;
using TS.Foundation.Data;
using TS.Common.Helper;
using ICareFone.ViewModel.Helpers;
using TS.ControlLib.Dialogs;

namespace iCareFone4SocialApp.Views.Analysis
{
    /// <summary>
    /// ViewPage1.xaml 的交互逻辑
    /// </summary>
    public partial class ViewBackupNavigation : ViewsBase
    {
        /// <summary>
        /// Replaced in OnViewLoad only when a new analysis is needed, then handed to every sub-view
        /// through LoadViewData.
        /// </summary>
        AnalysisBackupViewModel<AnalysisViewData> _viewModel;        
        /// <summary>
        /// Maps each content type to its radio button; ChangeAnalysisType looks it up by type, and
        /// Btn_Checked searches it in reverse by button.
        /// </summary>
        Dictionary<BackupAnalysisType, RadioButton> _dicTypeButton = new Dictionary<BackupAnalysisType, RadioButton>();
        /// <summary>
        /// The sub-view shown in cp; it is replaced on each type change and reloaded when analysis
        /// finishes.
        /// </summary>
        AnalysisViewBase _currentAnalysisView;                
        /// <summary>
        /// Copied from the selected backup on each load; it drives the view-model choice, the
        /// progress scaling and the event labels.
        /// </summary>
        bool IsiOSBackup = false;
        /// <summary>
        /// _lastBackup and _lastApptype remember what was last analysed. _lastApptype starts as -1
        /// cast to the enum, so the first load always counts as a change.
        /// </summary>
        private string _lastBackup = "";
        private RestoreAppType _lastApptype = (RestoreAppType)(-1);

        public ViewBackupNavigation()
        {
            InitializeComponent();
                      
            // Every selectable type needs an entry here, because ChangeAnalysisType indexes this
            // map and a missing key is swallowed there with no view change.
            _dicTypeButton.Add(BackupAnalysisType.Audio, btnAudio);
            _dicTypeButton.Add(BackupAnalysisType.Document, btnDocument);
            _dicTypeButton.Add(BackupAnalysisType.Link, btnLink);
            _dicTypeButton.Add(BackupAnalysisType.Message, btnMessage);
            _dicTypeButton.Add(BackupAnalysisType.File, btnFile);
            _dicTypeButton.Add(BackupAnalysisType.Photo, btnPhoto);
            _dicTypeButton.Add(BackupAnalysisType.Sticker, btnStickers);
            _dicTypeButton.Add(BackupAnalysisType.Video, btnVideo);
            _dicTypeButton.Add(BackupAnalysisType.Contact, btnContact);
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();

            // Default labels are set on every load, before any analysis starts.
            AnalysisHelper.DefaultGroupName = AppViewHelper.GetAppResourceStr("view_backup_message_group_title");
            AnalysisHelper.DefaultUserName = AppViewHelper.GetAppResourceStr(CONST.IsLINETransferApp ? "Unknown_contact" : "Contacts");
            AnalysisHelper.DefaultGroupNoMember = AppViewHelper.GetAppResourceStr("No_members");

            progressBar.Value = 0;

            // Must be read before GetViewModel, which branches on it.
            IsiOSBackup = SocialAppsHelper.CurrentSelectedBackup.IsIOSBackup;
            if (!SocialAppsHelper.IsSupportAndroid)
            {
                //Android禁用
                restoreToAndroid.Visibility = Visibility.Collapsed;
                btnStickers.Visibility = Visibility.Collapsed;
                btnLink.Visibility = Visibility.Collapsed;
            }
            else
            {
                restoreToAndroid.Visibility = Visibility.Visible;
                btnStickers.Visibility = Visibility.Visible;
                btnLink.Visibility = Visibility.Visible;
            }

            // The contact button appears only for iOS backups when IsWhatsApp is set; when it is
            // shown, all type buttons drop their top margin of 8.
            if (IsiOSBackup && SocialAppsHelper.IsWhatsApp)
            {
                //聊天记录中应该增加：Contacts
                btnContact.Visibility = Visibility.Visible;
                foreach (var radio in _dicTypeButton.Values)
                {

                    radio.Margin = new Thickness(0, 0, 0, 0);
                }

            }
            else
            {
                btnContact.Visibility = Visibility.Collapsed;
                foreach (var radio in _dicTypeButton.Values)
                {

                    radio.Margin = new Thickness(0, 8, 0, 0);
                }
            }

            if (SocialAppsHelper.IsGBWhatsApp)
            {
                restoreToIosBtn.Content = AppViewHelper.GetAppResourceStr("restore_to_WhatsApp");
                restoreToAndroid.Content = AppViewHelper.GetAppResourceStr("restore_to_GBWhatsApp");
            }
            else
            {
                restoreToIosBtn.Content = AppViewHelper.GetAppResourceStr("restore_to_IOS");
                restoreToAndroid.Content = AppViewHelper.GetAppResourceStr("restore_to_Android");
            }
          
            //如果路径一致，不重新Analysis
            var curPath = SocialAppsHelper.CurrentSelectedBackup.Path;
            // Re-analyse only when the backup path or app type differs from the last run. Example:
            // reopening the same backup for the same app skips to ResetSelected on the existing
            // view model and keeps its results.
            if (curPath != _lastBackup || SocialAppsHelper.CurrentAppType!=_lastApptype)
            {
                _lastApptype = SocialAppsHelper.CurrentAppType;
                _lastBackup = curPath;

                // DataContext is rebound to the new view model's data before analysis starts, so
                // bindings follow the new run.
                _viewModel = GetViewModel();
                this.DataContext = _viewModel.ViewData;

                MessageListView.Reset();
                MainWindow.CurrentMain.ChangeTitle("view");                
                //GA
                var appName = SocialAppsHelper.GetAppName();
                // The event label is the app name plus _iOS or _Android; StartAnalysis receives
                // the path captured above.
                CheckDeviceRunViewModel(() =>
                {
                    if (IsiOSBackup)
                    {
                        GAHelper.ReportGA(GAHelper.BP109002, appName + "_iOS");
                    }
                    else
                    {
                        GAHelper.ReportGA(GAHelper.BP109002, appName + "_Android");
                    }
                    _viewModel.StartAnalysis(curPath);
                }, true);
            }
            else
            { //同一个备份文件
                CheckDeviceRunViewModel(() =>
                {
                    _viewModel.ResetSelected();
                }, true);
            }
            // Reselects the last chosen type, which builds and loads its sub-view through
            // Btn_Checked.
            ChangeAnalysisType(SocialAppsHelper.CurrentAnalysisType);

        }
        /// <summary>
        /// Repeats the restore-button labelling from OnViewLoad, so the text follows IsGBWhatsApp
        /// and the current resource strings on each UI update.
        /// </summary>
        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            if (SocialAppsHelper.IsGBWhatsApp)
            {
                restoreToIosBtn.Content = AppViewHelper.GetAppResourceStr("restore_to_WhatsApp");
                restoreToAndroid.Content = AppViewHelper.GetAppResourceStr("restore_to_GBWhatsApp");
            }
            else
            {
                restoreToIosBtn.Content = AppViewHelper.GetAppResourceStr("restore_to_IOS");
                restoreToAndroid.Content = AppViewHelper.GetAppResourceStr("restore_to_Android");
            }
        }

        /// <summary>
        /// Chooses by app type and, for three of the types, also by IsiOSBackup; the other listed
        /// types ignore the platform, and one of them always gets the Android view model. Returns
        /// null for any unlisted type, while OnViewLoad reads ViewData from the result straight
        /// away.
        /// </summary>
        AnalysisBackupViewModel<AnalysisViewData> GetViewModel()
        {
            switch (SocialAppsHelper.CurrentAppType)
            {
                case RestoreAppType.WhatsApp:
                    if (IsiOSBackup)
                    {
                        return new AnalysisWhatsAppViewModel<AnalysisViewData>();
                    }
                    else
                    {
                        return new AnalysisWA_AndroidViewModel<AnalysisViewData>();
                    }
                case RestoreAppType.WhatsAppBusiness:
                    if (IsiOSBackup)
                    {
                        return new AnalysisWhatsAppBusinessViewModel<AnalysisViewData>();
                    }
                    else
                    {
                        return new AnalysisWAB_AndroidViewModel<AnalysisViewData>();
                    }
                case RestoreAppType.Line:
                    if (IsiOSBackup)
                    {
                        return new AnalysisLineViewModel<AnalysisViewData>();
                    }
                    else
                    {
                        return new AnalysisLine_AndroidViewModel<AnalysisViewData>();
                    }
                case RestoreAppType.Kik:
                    return new AnalysisKikViewModel<AnalysisViewData>();
                case RestoreAppType.Viber:
                    return new AnalysisViberViewModel<AnalysisViewData>();
                case RestoreAppType.WeChat:
                    return new AnalysisWechatViewModel<AnalysisViewData>();
                case RestoreAppType.WhatsAppPlus:
                    return new AnalysisWA_AndroidViewModel<AnalysisViewData>();                
                default:
                    break;
            }
            return null;
        }

        public override void OnClickMainWindowGoBackButton(System.Windows.Input.ExecutedRoutedEventArgs obj)
        {
            // While analysis runs, Back only stops it. Clearing _lastBackup makes the next
            // OnViewLoad start a fresh analysis instead of reusing the stopped one, and
            // OnViewShowResult navigates back when it receives the stop code.
            if (_viewModel.ViewData.IsRunning)
            {
                _viewModel.StopAnalysis();
                _lastBackup = "";
            }
            else
            {
                GoBack();
            }
        }
        private void GoBack()
        {
            MainWindow.CurrentMain.ChangeToNavigationView();
            SocialAppsHelper.CurrentFunType = FunctionTypes.ViewChatHistory;
            MainWindow.CurrentNavigation.ChangeContent();
        }

        protected override void OnViewStartOperate(EnumOperateType_Transfer arg1, VMArg<object, bool> arg2)
        {
        }

        /// <summary>
        /// iOS backups map percent straight onto the bar. Other backups split the bar: before the
        /// POST stage, 0–100 maps to 0–40, and during POST it maps to 40–100. Example: 50 before
        /// POST gives 20, and 50 during POST gives 40 + 50 × 0.6 = 70.
        /// </summary>
        protected override void OnViewUpdateProgress(double percent, RunInfo arg)
        {
            if (IsiOSBackup)
            {
                progressBar.Value = percent;
            }
            else
            {
                double we = 0.4;
                if (EnumOperateType_Transfer.POST.Equals(arg.Obj))
                {
                    progressBar.Value = we * 100 + percent * (1 - we);
                }
                else
                {
                    progressBar.Value = percent * we;
                }
            }
        }

        protected override void OnViewShowResult(int iresult, RunInfo arg2)
        {
            var appName = SocialAppsHelper.GetAppName();
            string platform;
            if (IsiOSBackup)
            {
                platform = "_iOS_";
            }
            else
            {
                platform = "_Android_";
            }
            // The event label is the app name, the platform and the outcome, for example appName +
            // "_Android_Success"; any other failure appends the numeric result code.
            platform = appName + platform;
            // A stop result returns to navigation without loading results; success and error
            // results alike reload the current sub-view.
            if (iresult == ConstMsgCode.CoreTransfer_OperationStop)
            {
                GAHelper.ReportGA(GAHelper.BP109003, platform + "Stop");
                GoBack();
            }
            else
            {
                if (iresult == ConstMsgCode.OK)
                {                    
                    GAHelper.ReportGA(GAHelper.BP109003, platform + "Success");
                }
                else
                {
                    GAHelper.ReportGA(GAHelper.BP109003, platform + iresult);
                }

                if (_currentAnalysisView != null)
                    _currentAnalysisView.LoadViewData(_viewModel);
            }
        }
        public void ChangeAnalysisType(BackupAnalysisType type)
        {
            try
            {
                // Throws when the type has no button, and the empty catch ignores it.
                var btn = _dicTypeButton[type];
                //坑 单击效率高于触发，再次点击时不能触发 ，用2次赋值好一些
                btn.IsChecked = false;
                btn.IsChecked = true;
            }
            catch
            {                
            }
        }

        /// <summary>
        /// Each call creates a new sub-view instance. A type with no case leaves the previous view
        /// in place, or null on the first call; that null then throws on LoadViewData and is
        /// logged.
        /// </summary>
        private void ChangeAnalysisTypeView(BackupAnalysisType type)
        {
            try
            {
                // Stored first, so OnViewLoad can reselect the same type on the next visit.
                SocialAppsHelper.CurrentAnalysisType = type;

                switch (SocialAppsHelper.CurrentAnalysisType)
                {
                    case BackupAnalysisType.Audio:
                    case BackupAnalysisType.Document:
                    case BackupAnalysisType.File:
                        _currentAnalysisView = new DocumentsAudioOtherListView();
                        break;
                    case BackupAnalysisType.Message:
                        _currentAnalysisView = new MessageListView();
                        break;
                    case BackupAnalysisType.Photo:
                    case BackupAnalysisType.Video:
                    case BackupAnalysisType.Sticker:
                        _currentAnalysisView = new PhotoAndStickersListView();
                        break;
                    case BackupAnalysisType.Link:
                        _currentAnalysisView = new LinksListView();
                        break;
                    case BackupAnalysisType.Contact:
                        _currentAnalysisView = new ContactListView();
                        break;
                }
                _currentAnalysisView.LoadViewData(_viewModel);
                cp.Content = _currentAnalysisView;

                LogHelper.WriteLog(string.Format("Change Analysis Data Type:{0}", type));
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ChangeAnalysisTypeView exception:{0},type={1}", ex.Message, this.GetType());
            }
        }

        private void Btn_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reverse lookup by button; if sender is not in the map, Key is the enum's default
                // value.
                var type = _dicTypeButton.FirstOrDefault(x => x.Value == sender).Key;
                ChangeAnalysisTypeView(type);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("Btn_Checked exception:{0},type={1}", ex.Message, this.GetType());
            }
        }

        private void ExportBtn_Click(object sender, RoutedEventArgs e)
        {
            // Export goes ahead only when CheckRegister returns true. The two callbacks only
            // report events, and the second also records the purchase source.
            if (!AppViewHelper.CheckRegister(() =>
            {                
                GAHelper.ReportGA(GAHelper.BP109005, "");

                var appResFunName = SocialAppsHelper.GetAppCoreFuncName();
                if (appResFunName != EnumCoreFuncNameType.Unknow)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>()
                    {
                        { "Label1", "Premium" },
                        { "Label2", "Pre_Export" }
                    };
                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.Premium_Exporting_Shown, appResFunName, EnumActionType.PictureViewer, dic);
                }
            }, () =>
            {                
                var appResFunName1 = SocialAppsHelper.GetAppCoreFuncName();
                if (appResFunName1 != EnumCoreFuncNameType.Unknow)
                {
                    Dictionary<string, string> dic = new Dictionary<string, string>()
                    {
                        { "Label1", "Premium" },
                        { "Label2", "Pre_Export" }
                    };
                    LicenseAttributionCache.SaveLastBuySource("Pre_Export");
                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.Premium_Exporting_Shown, appResFunName1, EnumActionType.BuyOK, dic);
                }

                GAHelper.ReportGA(GAHelper.BP108011, ""); //导出购买页
            }))
            {
                return;
            }

            // The event label is empty when IsLINETransferApp is set, otherwise the app name.
            GAHelper.ReportGA(GAHelper.BP109004, CONST.IsLINETransferApp ? "" : SocialAppsHelper.GetAppName()); //导出
            try
            {
                // Delegates to the current sub-view; a null view or an export failure is caught
                // and logged.
                _currentAnalysisView.ExportItems();
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ExportBtn_Click exception:{0},type={1}", ex.Message, this.GetType());
            }
        }
      
        /// <summary>
        /// Reports a different event when IsGBWhatsApp is set. After the confirmation returns
        /// RightButton, that case opens its own restore view and skips ChangeToRetore, so
        /// IsAnalysis is not set on that path.
        /// </summary>
        private void RestoreToIosBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SocialAppsHelper.IsGBWhatsApp)
            {
                GAHelper.ReportGA(GAHelper.BP109013, "");
            }
            else
            {
                GAHelper.ReportGA(GAHelper.BP109008, "");
            }
            
            string message = AppViewHelper.GetAppResourceStr("are_you_sure_to_restore_all_data");
            string yes = AppViewHelper.GetAppResourceStr("yes_button");
            string no = AppViewHelper.GetAppResourceStr("no_button");
            EnumMessageButton result = TSMessageBox.ShowTwoButtonMessageBox(message, yes, no, EnumMessageImage.Warning);
            if (EnumMessageButton.RightButton == result)
            {
                if (SocialAppsHelper.IsGBWhatsApp)
                {
                    MainWindow.CurrentMain.ChangeToRestoreGBToWAView();
                }
                else
                {
                    ChangeToRetore(true);
                }
            }
        }

        /// <summary>
        /// Same confirmation flow, but both variants go through ChangeToRetore with IsToIos false.
        /// </summary>
        private void RestoreToAndroid_Click(object sender, RoutedEventArgs e)
        {
            if (SocialAppsHelper.IsGBWhatsApp)
            {
                GAHelper.ReportGA(GAHelper.BP109014, "");
            }
            else
            {
                GAHelper.ReportGA(GAHelper.BP109009, "");
            }
            
            string message = AppViewHelper.GetAppResourceStr("are_you_sure_to_restore_all_data");
            string yes = AppViewHelper.GetAppResourceStr("yes_button");
            string no = AppViewHelper.GetAppResourceStr("no_button");
            EnumMessageButton result = TSMessageBox.ShowTwoButtonMessageBox(message, yes, no, EnumMessageImage.Warning);
            if (EnumMessageButton.RightButton == result)
            {
                ChangeToRetore(false);
            }
        }
        /// <summary>
        /// Flags the restore as coming from analysis and sets the function type before
        /// ChangeToRestoreView runs.
        /// </summary>
        private void ChangeToRetore(bool IsToIos)
        {
            SocialAppsHelper.IsAnalysis = true;
            SocialAppsHelper.CurrentFunType = FunctionTypes.ViewChatHistory;
            MainWindow.CurrentMain.ChangeToRestoreView(IsToIos);
        }

    }
}
