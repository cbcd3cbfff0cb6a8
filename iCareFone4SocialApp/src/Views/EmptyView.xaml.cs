/*
 * Drives the screen shown while the device-connection driver is downloaded and installed, then
 * decides where to go when that work ends. The base class calls the overrides. The start handler
 * stores title and description resource keys and picks an animation, and progress callbacks store
 * a percentage that OnViewUpdateUI appends to the title. The end and communicate handlers send
 * GAHelper reports. The show-result handler either starts device listening and opens the home
 * page, or swaps in a reused ResultView that offers a retry. The percentage field is static, so
 * every EmptyView instance reads and writes the same value.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels;
using iCareFone4SocialApp.Helpers;
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using TS.Common.Helper;
using TS.Foundation;
using TS.Foundation.Data;
using TS.Foundation.Data.iTunes;
using TSCommon;

namespace iCareFone4SocialApp.Views
{
    /// <summary>
    /// EmptyView.xaml 的交互逻辑
    /// </summary>
    public partial class EmptyView : ViewsBase
    {
        /// <summary>
        /// One failure view kept for the life of this instance. Its retry and dialog-model
        /// delegates start null and are replaced each time a failure is shown, so the latest
        /// failure's handlers are the ones used.
        /// </summary>
        private ResultView _resultView = ResultView.NewResultView(null, null);

        /// <summary>
        /// Last accepted progress, in the range (0, 100]; zero means no percentage is shown. Being
        /// static it outlives any single EmptyView and is only reset at install start or after a
        /// successful update.
        /// </summary>
        private static double _percent = 0;

        /// <summary>
        /// Set when the update step starts and read when it ends, to report the elapsed minutes on
        /// success.
        /// </summary>
        public DateTime startTime;

        /// <summary>
        /// Holds a resource key, not display text; OnViewUpdateUI turns it into the localized
        /// title.
        /// </summary>
        private string source_Title;

        /// <summary>
        /// Resource key for the detail line, translated again on every UI refresh.
        /// </summary>
        private string source_Description;

        public EmptyView()
        {
            InitializeComponent();
            // The same failure view is reused for every failure, so its margin is set once here.
            _resultView.Margin = new Thickness(56);
        }

        public void CheckReigisterAndiTunes()
        {
            try
            {
                RunViewModelMethod<PackageITunesViewModel<ViewDataBase>>(vm =>
                {
                });
            }
            catch
            {
            }
        }

        public void UpdateiTunes()
        {
            RunViewModelMethod<PackageITunesViewModel<ViewDataBase>>(vm =>
            {
                vm.DownloadAndInstall(true);
            });
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            // Builds the title from the stored key. With _percent at 42.5 the suffix is "42.50%"
            // in the given color; 0 or anything above 100 leaves the plain title.
            string updateTitle = AppViewHelper.GetAppResourceStr(source_Title);
            if (_percent > 0 && _percent <= 100)
            {
                string colorStr = AppViewHelper.GetColorText(_percent.ToString("f2") + "%", "#06CFC8");
                updateTitle = $"{updateTitle} {colorStr}";
            }
            // Both text blocks take BBCode markup, which is what carries the colored percentage.
            tsBBInfo.BBCode = updateTitle;
            tsBBDetailInfo.BBCode = AppViewHelper.GetAppResourceStr(source_Description);
        }

        protected override void OnViewStartOperate(EnumOperateType_Transfer arg1, ICareFone.ViewModel.Data.VMArg<object, bool> arg2)
        {
            base.OnViewStartOperate(arg1, arg2);
            // Switches on the inherited _currentOperate, not arg1; operation types other than
            // these two change nothing here.
            switch (_currentOperate)
            {
                case EnumOperateType_Transfer.UpdateIOSSupportTool:
                    GAHelper.ReportGA(GAHelper.BP100007, "");
                    startTime = DateTime.Now;
                    ChangeResultViewInfo("downloading_driver", "install_latest_device_connection_driver", ResultViewType.Downloading);
                    break;
                case EnumOperateType_Transfer.InstallIOSSupportTool:
                    GAHelper.ReportGA(GAHelper.BP100010, "");
                    // Clears the percentage left over from the download, so the installing title
                    // starts without one.
                    _percent = 0;
                    ChangeResultViewInfo("installing_driver", "install_latest_device_connection_driver", ResultViewType.Installing);
                    break;
            }
        }

        //重置View
        private void ChangeResultViewInfo(string title, string description, ResultViewType type)
        {
            // The keys are stored before OnViewUpdateUI reads them, and all of it, image controls
            // included, runs through DispatcherHelper.OnUIThread.
            TS.ControlLib.Helpers.DispatcherHelper.OnUIThread(() =>
            {
                source_Title = title;
                source_Description = description;
                OnViewUpdateUI();
                // Both types share the same background image and differ only in the animation
                // file; any other type leaves the images as they were.
                switch (type)
                {
                    case ResultViewType.Downloading:
                        imgBack.Source = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/itunes-dow.png"));
                        imgGif.FilePath = "Assets/images/Animation/1.gif";
                        break;
                    case ResultViewType.Installing:
                        imgBack.Source = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/itunes-dow.png"));
                        imgGif.FilePath = "Assets/images/Animation/3.gif";
                        break;
                }
            });
        }

        protected override void OnViewCommunicate(EventArgs obj)
        {
            // The two pattern checks are independent, so an argument matching neither only reaches
            // the base call. An iTunesStatus other than the three listed sends no report.
            if (obj is ICareFone.ViewModel.Data.VMArg<iTunesStatus, bool> arg1)
            {
                if (arg1.ParaObj == iTunesStatus.Apple)
                {
                    string type = "Official";
                    GAHelper.ReportGA(GAHelper.BP100004, type);
                }
                else if (arg1.ParaObj == iTunesStatus.Microsoft)
                {
                    string type = "Microsoft";
                    GAHelper.ReportGA(GAHelper.BP100004, type);
                }
                else if (arg1.ParaObj == iTunesStatus.None)
                {
                    string type = "None";
                    GAHelper.ReportGA(GAHelper.BP100004, type);
                }
            }
            if (obj is ICareFone.ViewModel.Data.VMArg<string, bool> arg2)
            {
                // The string payload is reported unchanged as the error code.
                string errCode = arg2.ParaObj;
                GAHelper.ReportGA(GAHelper.BP100006, errCode);
            }
            base.OnViewCommunicate(obj);
        }

        protected override void OnViewUpdateProgress(double percent, RunInfo arg)
        {
            // Values outside (0, 100] are dropped, leaving the previous percentage and title text
            // in place.
            if (percent > 0 && percent <= 100)
            {
                _percent = percent;
                OnViewUpdateUI();
            }
        }

        protected override void OnViewProcessEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            base.OnViewProcessEnded(arg1, arg2);
            // Code 0 is reported as "Success" and any other code as its number, so code 5 gives
            // "5".
            var code = arg2.Code;
            string errCode = "Success";
            if (code != 0)
            {
                errCode = code.ToString();
            }

            // Unlike the start handler, this one switches on the operation passed in as arg1.
            switch (arg1)
            {
                case EnumOperateType_Transfer.UpdateIOSSupportTool:
                    {
                        if (code == 0)
                        {
                            _percent = 0;
                            // Minutes is only the minutes part of the span, so 1 minute 50 seconds
                            // reports "1".
                            var span = DateTime.Now - startTime;
                            string timeStr = span.Minutes.ToString();
                            GAHelper.ReportGA(GAHelper.BP100009, timeStr);
                        }
                        // The outcome report is sent for success and failure alike; the duration
                        // report above is sent only on success.
                        GAHelper.ReportGA(GAHelper.BP100008, errCode);
                        break;
                    }
                case EnumOperateType_Transfer.InstallIOSSupportTool:
                    {
                        GAHelper.ReportGA(GAHelper.BP100011, errCode);
                        break;
                    }
                case EnumOperateType_Transfer.PackageITunes:
                    {
                        GAHelper.ReportGA(GAHelper.BP102001, errCode);
                        break;
                    }
            }
        }

        protected override void OnViewShowResult(int iresult, RunInfo arg2)
        {
            // Only the driver and iTunes operations lead anywhere; this view ignores the results
            // of other operations.
            switch (_currentOperate)
            {
                case EnumOperateType_Transfer.UpdateIOSSupportTool:
                case EnumOperateType_Transfer.InstallIOSSupportTool:
                case EnumOperateType_Transfer.UpdateiTunesForDevice:
                case EnumOperateType_Transfer.InstallItunes:
                    //检查注册和iTunes是否成功
                    StartListenOrRetryCheck(iresult, arg2);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 启动监听或重试
        /// </summary>
        /// <param name="iresult"></param>
        /// <param name="param"></param>
        private void StartListenOrRetryCheck(int iresult, object param)
        {
            // Both 0 and 100029 count as success here; any other value shows the failure screen.
            if (iresult == 0 || iresult == 100029)
            {
                RunViewModelMethod<StartupViewModel>(vm =>
                {
                    // Listening for iOS connections is switched on before this view is left.
                    vm.StartListenIOSConnect(true);
                });

                // The LINE build opens the home page's left navigation for LINE; other builds swap
                // in a fresh HomePageView.
                if (CONST.IsLINETransferApp)
                {
                    Menu.HomePageView.OpenleftNavigationBar(RestoreAppType.LINE);
                }
                else
                {
                    MainWindow.ChangeView(new Menu.HomePageView());
                }
            }
            else
            {
                // Retry sends the user back through the iTunes update view instead of rerunning
                // the failed operation directly.
                _resultView.ActionTryAgain = new Action<object>((rv) =>
                {
                    MainWindow.CurrentMain.LoadiTunesUpdateView();
                });
                // Built lazily: ResultView calls this inside UpdateUI, so the text follows
                // _currentOperate at that moment. UpdateIOSSupportTool gets the download-failed
                // text; every other operation that reaches here gets the install-failed text.
                _resultView.FuncUpdateViewModel = () =>
                {
                    var vm = new TS.ControlLib.ViewData.Model.DialogModel
                    {
                        BtnYesVisibility = Visibility.Visible,
                        YesContent = AppViewHelper.GetAppResourceStr("try_again_button"),
                    };

                    if (_currentOperate == EnumOperateType_Transfer.UpdateIOSSupportTool)
                    {
                        vm.Title = AppViewHelper.GetAppResourceStr("downloading_failed");
                        vm.DescriptionMain = AppViewHelper.GetAppResourceStr("driver_download_failed");
                    }
                    else
                    {
                        vm.Title = AppViewHelper.GetAppResourceStr("install_failed");
                        vm.DescriptionMain = AppViewHelper.GetAppResourceStr("driver_install_failed");
                    }
                    return vm;
                };
                // Only InstallIOSSupportTool picks the install-failure image.
                // UpdateIOSSupportTool, UpdateiTunesForDevice and InstallItunes all pick the
                // download-failure image.
                var restype = _currentOperate == EnumOperateType_Transfer.InstallIOSSupportTool ? ResultViewType.InstallFailed : ResultViewType.DownloadFailed;
                // UpdateUI is called before ChangeView, so the dialog model and images are already
                // set when the view appears.
                _resultView.UpdateUI(restype);
                MainWindow.ChangeView(_resultView, true);
            }
        }
    }
}
