/*
 * Drives a dialog that types a transfer key into a connected Android device over ADB. On confirm
 * it checks the device's connection mode. It then resolves the device serial on a worker thread
 * and sends _viewData.AndroidWAEndToEnd64Key as input text. The outcome is stored in
 * _InputStrResult, the parent window closes, and the caller reads the outcome through
 * GetInputStrResult. Each step also reports an analytics event, choosing the WhatsApp or the
 * WhatsApp Business event by the active app and reporting nothing when neither flag is true.
 */
using System.Threading.Tasks;
using System.Windows;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using ICareFone.ViewModel.Helpers;
using TS.ControlLib.Controls;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlFillBootstrapView.xaml 的交互逻辑
    /// </summary>
    public partial class CtlFillBootstrapView : ViewsBase
    {
        private TransferViewData _viewData;
        /// <summary>
        /// Outcome of the last confirm click. It keeps the enum default until a click completes or
        /// SetInputStrResullt assigns it.
        /// </summary>
        private InputStrError _InputStrResult;
        /// <summary>
        /// Used only for its ADB input call; one is created per dialog instance.
        /// </summary>
        private AppBaseViewModel<TransferViewData> _appBaseVm = new AppBaseViewModel<TransferViewData>();

        public CtlFillBootstrapView(TransferViewData viewData)
        {
            this._viewData = viewData;
            InitializeComponent();
        }

        /// <summary>
        /// Reports the show event on each load for the active app.
        /// </summary>
        protected override void OnViewLoad()
        {
            if (SocialAppsHelper.IsWhatsApp == true)
            {
                // D_WhatsApp_General_Transfer_FillProtocol-WhatsApp_Show
                GAHelper.ReportGAAsyn(GAHelper.BP104128.Category, GAHelper.BP104128.Action);
            }
            else if (SocialAppsHelper.IsWhatsAppBusiness == true)
            {
                // D_WhatsApp_Business_General_Transfer_FillProtocol-Whatsapp business_Show
                GAHelper.ReportGAAsyn(GAHelper.BP104131.Category, GAHelper.BP104131.Action);
            }
        }

        public InputStrError GetInputStrResult()
        {
            return _InputStrResult;
        }

        public void SetInputStrResullt(InputStrError inputStrError)
        {
            this._InputStrResult = inputStrError;
        }

        private async void TSButton_Click(object sender, RoutedEventArgs e)
        {
            // start feature GA
            // 按钮点击量 会话量
            if (SocialAppsHelper.IsWhatsApp == true)
            {
                // D_WhatsApp_General_Transfer_FillProtocol-ConfirmButton_Click-WhatsApp_Show
                GAHelper.ReportGAAsyn(GAHelper.BP104129.Category, GAHelper.BP104129.Action);
            }
            else if (SocialAppsHelper.IsWhatsAppBusiness == true)
            {
                // D_WhatsApp_Business_General_Transfer_FillProtocol-ConfirmButton_Click-WhatsApp_Show
                GAHelper.ReportGAAsyn(GAHelper.BP104132.Category, GAHelper.BP104132.Action);
            }

            // Disabled while the click is handled so a second click can't start another ADB input
            // while one is pending.
            var button = sender as TSButton;
            button.IsEnabled = false;

            // The same identifier feeds both the connection-mode check and the serial lookup.
            string _deviceId = _viewData.DeviceID2;

            //检查安卓连接模式
            if (AndroidDeviceViewHelper.CheckConnectMode(_deviceId) == false)
            {
                // 会话 且 连接模式调出no show时, 还是会调到GA 存在异常统计数字
                if (SocialAppsHelper.IsWhatsApp == true)
                {
                    // D_WhatsApp_General_Transfer_FillProtocol-Response_Abnormal-Connection_Status
                    GAHelper.ReportGAAsyn(GAHelper.BP104127.Category, GAHelper.BP104127.Action, "Connection");
                }
                else if (SocialAppsHelper.IsWhatsAppBusiness == true)
                {
                    // D_WhatsApp_Business_General_Transfer_FillProtocol-Response_Abnormal-Connection_Status
                    GAHelper.ReportGAAsyn(GAHelper.BP104134.Category, GAHelper.BP104134.Action, "Connection");
                }

                // A connection failure is recorded without attempting any input.
                _InputStrResult = InputStrError.AndroidConnectedFail;
            }
            else if (await Task.Run(() =>
            {
                //输入字符串
                string serialNum = DeviceHelper.GetAndroidSerialNum(_deviceId);
                // Runs off the UI thread because resolving the serial and sending ADB input block.
                // Any nonzero Code counts as failure.
                return _appBaseVm.AdbInputStringToDevice(serialNum, _viewData.AndroidWAEndToEnd64Key).Code;
            }) != 0)
            {
                // 会话 且 连接模式调出no show时, 还是会调到GA 存在异常统计数字
                if (SocialAppsHelper.IsWhatsApp == true)
                {
                    // D_WhatsApp_General_Transfer_FillProtocol-Response_Abnormal-Response_Timeout
                    GAHelper.ReportGAAsyn(GAHelper.BP104127.Category, GAHelper.BP104127.Action, "Response");
                }
                else if (SocialAppsHelper.IsWhatsAppBusiness == true)
                {
                    // D_WhatsApp_Business_General_Transfer_FillProtocol-Response_Abnormal-Response_Timeout
                    GAHelper.ReportGAAsyn(GAHelper.BP104134.Category, GAHelper.BP104134.Action, "Response");
                }
                _InputStrResult = InputStrError.InputStrFail;
            }
            else
            {
                // 传输协议已输入
                if (SocialAppsHelper.IsWhatsApp == true)
                {
                    // D_WhatsApp_General_Transfer_FillProtocol-Done_Display_Success
                    GAHelper.ReportGAAsyn(GAHelper.BP104126.Category, GAHelper.BP104126.Action);
                }
                else if (SocialAppsHelper.IsWhatsAppBusiness == true)
                {
                    // D_WhatsApp_Business_General_Transfer_FillProtocol-Done_Display_Success
                    GAHelper.ReportGAAsyn(GAHelper.BP104133.Category, GAHelper.BP104133.Action);
                }
                _InputStrResult = InputStrError.InputStrSucceed;
            }
            // Re-enabled on every branch, after the result has been set.
            button.IsEnabled = true;

            // Closes in all three outcomes; the caller tells them apart through GetInputStrResult.
            CloseParentWindow();
        }
    }
}
