/*
 * A WPF modal window collects an email and a registration code, submits them through the
 * application's register manager, and reacts to the validation result that later arrives as a
 * CheckRegisterValidMessage. The window is its own DataContext, so the XAML binds to TipMessage,
 * EmailText, CodeText and the command properties, and each setter raises PropertyChanged.
 * RegisterCommand disables the inputs, calls Register, requests a validity check and then blocks
 * on a nested "registering" dialog. Handle, reached through the event aggregator subscription made
 * in the constructor, closes that nested dialog, acts on the reported state and re-enables the
 * controls. OnClosed removes the subscription.
 */
using GA;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using TS.Framework.Core;
using TS.Framework.Helper;
using TS.Service;
using TS.Service.UtilFunc;
using TS.UI.Controls;
using TS.UI.Presentations;
using SystemRepair.WebSites;

namespace SystemRepair.Dialogs
{
    /// <summary>
    /// RegisterDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterDialog : ModernWindow, INotifyPropertyChanged, IHandle<CheckRegisterValidMessage>
    {
        /// <summary>
        /// Written as the string "-1" into each trial counter key of Trail.config once activation
        /// is reported valid.
        /// </summary>
        private const int _Reserved = -1;

        private string _EmailText = string.Empty;
        private string _CodeText = string.Empty;

        /// <summary>
        /// Holds the nested progress dialog only while RegisterCommand is blocked in its ShowDialog
        /// call, so Handle can close it; it is null at every other time.
        /// </summary>
        private Window _RegisteringDialog;

        // 记录是否显示错误提示消息
        private bool _TipMessage;
        /// <summary>
        /// Set to true when the input is empty or Register fails, and reset to false by Handle
        /// after any validation result.
        /// </summary>
        public bool TipMessage
        {
            get { return _TipMessage; }
            set { _TipMessage = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TipMessage")); }
        }

        public string EmailText
        {
            get
            {
                return _EmailText;
            }
            set
            {
                _EmailText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("EmailText"));
            }
        }

        public string CodeText
        {
            get
            {
                return _CodeText;
            }
            set
            {
                _CodeText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CodeText"));
            }
        }

        /// <summary>
        /// Register Command
        /// </summary>
        public RelayCommand RegisterCommand
        {
            get
            {
                // The getter builds a new RelayCommand on each access, and the lambda reads
                // EmailText and CodeText when it runs, not when the command is created.
                return new RelayCommand((p) =>
                {
                    // 不要记录用户输入的邮箱、注册码等个人信息
                    WebLogService.GetInstance().GAReport(Category.Event, Event_Action.Register_Btn_Regist, "");

                    // Check the email and the code
                    if (string.IsNullOrEmpty(EmailText) || string.IsNullOrEmpty(CodeText))
                    {
                        // Shows the tip when either bound value is null or empty, before any
                        // trimming happens.
                        this.TipMessage = true;
                        return;
                    }

                    string email = EmailText.TrimStart(" ".ToCharArray()).TrimEnd(" ".ToCharArray());
                    string code = CodeText.TrimStart(" ".ToCharArray()).TrimEnd(" ".ToCharArray());

                    // A value made only of spaces passes the first check but becomes empty here,
                    // so it is caught in this second check.
                    if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(code))
                    {
                        this.TipMessage = true;
                        return;
                    }

                    // 禁用对话框中的所有按钮，避免注册过程中用户进行重复操作
                    this.m_Btn_Buy.IsEnabled = false;
                    this.m_Btn_Later.IsEnabled = false;
                    this.m_Btn_Register.IsEnabled = false;
                    this.m_TB_Email.IsEnabled = false;
                    this.m_TB_Code.IsEnabled = false;

                    // 显示验证对话框
                    if (IoC.Get<ApplicationContext>().GetRegisterManager().Register(email, code))
                    {
                        // Asks the register manager to check the stored registration; Handle is
                        // where a CheckRegisterValidMessage result is processed, and it closes the
                        // dialog shown below.
                        IoC.Get<ApplicationContext>().GetRegisterManager().CheckRegisterInfoValid(true);

                        // The nested dialog is owned by the main window, and ShowDialog blocks
                        // this command until Handle or the user closes it.
                        _RegisteringDialog = new BlandDialog();
                        (_RegisteringDialog as BlandDialog).ShowMinimize = false;
                        _RegisteringDialog.ContentTemplate = this.TryFindResource("RegisteringDialogTemplate") as DataTemplate;
                        _RegisteringDialog.Width = 500;
                        _RegisteringDialog.Height = 200;
                        _RegisteringDialog.Owner = Application.Current.MainWindow;
                        _RegisteringDialog.ShowDialog();

                        // Clearing the reference after ShowDialog returns stops a later Handle
                        // call from closing a window that is already gone.
                        _RegisteringDialog = null;
                    }
                    else
                    {
                        // Register returned false, so the nested dialog path was skipped and the
                        // five controls disabled above are restored here instead.
                        this.TipMessage = true;
                        this.m_Btn_Buy.IsEnabled = true;
                        this.m_Btn_Later.IsEnabled = true;
                        this.m_Btn_Register.IsEnabled = true;
                        this.m_TB_Email.IsEnabled = true;
                        this.m_TB_Code.IsEnabled = true;
                    }
                });
            }
        }

        /// <summary>
        /// 提示主界面稍后处理
        /// </summary>
        public RelayCommand RemaindLaterCommand
        {
            // Closes the window, which makes ShowDialog in ShowRegisterDialog return.
            get { return new RelayCommand((p) => { this.Close(); }); }
        }

        /// <summary>
        /// 去购买软件
        /// </summary>
        public RelayCommand BuyNowCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Reports the purchase page event, then opens the "link_purchase" link for the
                    // current language flag.
                    WebLogService.GetInstance().GAReport(Category.Page, Page_Action.Register_Start, "Register");
                    UtilFunc.OpenWebSite(WebHelp.ReadLink(IoC.Get<ILanguageService>().GetCurrentLanguageFlag(), "link_purchase"));
                });
            }
        }

        public RelayCommand GotoSupportCommand
        {
            get
            {
                return new RelayCommand((p) =>
                {
                    // Opens the "link_support" link that matches the current language flag.
                    UtilFunc.OpenWebSite(WebHelp.ReadLink(IoC.Get<ILanguageService>().GetCurrentLanguageFlag(), "link_support"));
                });
            }
        }

        /// <summary>
        /// Subscribes to the event aggregator before InitializeComponent, if the aggregator exists,
        /// so this window can receive CheckRegisterValidMessage through Handle, and sets itself as
        /// DataContext so the XAML bindings resolve to its own properties.
        /// </summary>
        public RegisterDialog()
        {
            var appContext = IoC.Get<ApplicationContext>();

            var subscriber = appContext.GetEventAggregator();
            if (subscriber != null)
                subscriber.Subscribe(this);

            this.Title = appContext.AppName;

            this.DataContext = this;

            InitializeComponent();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Unsubscribing on close stops the aggregator from delivering later validation
            // messages to a window that has been closed.
            var subscriber = IoC.Get<ApplicationContext>().GetEventAggregator();
            if (subscriber != null)
                subscriber.Unsubscribe(this);

            base.OnClosed(e);
        }

        #region Event Handle

        /// <summary>
        /// Property changed event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Load tip content
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextHeader_Loaded(object sender, RoutedEventArgs e)
        {
            // The localized header string is used as a format string, and its {0} placeholder is
            // replaced by the application name.
            var textBlock = sender as TextBlock;
            if (textBlock != null)
            {
                var text = IoC.Get<ILanguageService>().GetString("register_view_tip_header");
                text = string.Format(text, IoC.Get<ApplicationContext>().AppName);
                textBlock.Text = text;
            }
        }

        #endregion

        #region IHandle<CheckRegisterValidMessage>

        private void Input_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Gives the email or code box a soft cyan glow on any text change by replacing the
            // Effect of the matching shadow element; this handler never removes the effect.
            var editText = sender as TextBox;
            if ((sender as TextBox).Name == "m_TB_Email")
            {
                email_shdow.Effect = new DropShadowEffect()
                {
                    Color = (Color)ColorConverter.ConvertFromString("#0AB3CB"),
                    BlurRadius = 10,
                    Opacity = 0.25,
                    ShadowDepth = 0
                };
            }
            if (editText.Name == "m_TB_Code")
            {
                code_shdow.Effect = new DropShadowEffect()
                {
                    Color = (Color)ColorConverter.ConvertFromString("#0AB3CB"),
                    BlurRadius = 10,
                    Opacity = 0.25,
                    ShadowDepth = 0
                };
            }
        }

        // 被推送状态变化时触发，处理显示状态
        public void Handle(CheckRegisterValidMessage message)
        {
            // 直接关闭正在验证的对话框，如果不需要关闭对话框，就不需要我发消息了
            Execute.OnUIThread(() =>
            {
                // The work runs on the UI thread because it touches windows and controls; closing
                // the nested dialog lets RegisterCommand's blocked ShowDialog return.
                if (_RegisteringDialog != null)
                    _RegisteringDialog.Close();

                // Every state except Valid, including the default branch, removes the stored
                // register info and keeps this window open for another attempt; only Valid shows
                // the success message and closes the window.
                switch (message.State)
                {
                    case CheckRegisterInfoState.Trail:
                        {
                            IoC.Get<ApplicationContext>().GetRegisterManager().RemoveRegisterInfo();
                            break;
                        }
                    case CheckRegisterInfoState.Valid: // 注册成功才需要关闭本窗体
                        {
                            // A background task rewrites the four trial counters in Trail.config,
                            // but only if that file exists next to the executable; any exception
                            // is logged and not rethrown. It runs alongside the success message
                            // box below.
                            Task.Factory.StartNew(() => 
                            {
                                // 成功激活后，将试用状态的remaind文件去除
                                if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Trail.config")))
                                {
                                    var configHelper = new AppConfigHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Trail.config"));
                                    try
                                    {
                                        // 写入-1，为了防止读取时错误，无法读到
                                        configHelper.WriteConfig(new KeyValuePair<string, string>("ManagerRemaindFiles", _Reserved.ToString()));
                                        configHelper.WriteConfig(new KeyValuePair<string, string>("ExportPhotosRemaindFiles", _Reserved.ToString()));
                                        configHelper.WriteConfig(new KeyValuePair<string, string>("TransportToiTunesRemaindFiles", _Reserved.ToString()));
                                        configHelper.WriteConfig(new KeyValuePair<string, string>("UseBackupModuleTimes", _Reserved.ToString()));
                                    }
                                    catch (Exception ex)
                                    {
                                        IoC.Get<ApplicationContext>().WriteLog("{0}: Failed to rewrited the trail reminded files, \r\n {1}", this.GetType().ToString(), ex.Message);
                                    }
                                }
                            });
                            // Shows a modal success message; this window closes only after the
                            // user dismisses it.
                            MessageDialog.ShowMessage(IoC.Get<ILanguageService>().GetString("register_view_tip_register_succeed"), IoC.Get<ApplicationContext>().AppName, TS.UI.Controls.MessageBoxButton.OK, MessageBoxImage.None, null); // 注册消息提示
                            this.Close();
                            break;
                        }
                    case CheckRegisterInfoState.ExpiredCode:
                        {
                            IoC.Get<ApplicationContext>().GetRegisterManager().RemoveRegisterInfo();
                            break;
                        }
                    case CheckRegisterInfoState.InValidKey:
                        {
                            IoC.Get<ApplicationContext>().GetRegisterManager().RemoveRegisterInfo();
                            break;
                        }
                    case CheckRegisterInfoState.NoNetwork:
                        {
                            IoC.Get<ApplicationContext>().GetRegisterManager().RemoveRegisterInfo();
                            break;
                        }
                    case CheckRegisterInfoState.NotInCache:
                        {
                            IoC.Get<ApplicationContext>().GetRegisterManager().RemoveRegisterInfo();
                            break;
                        }
                    case CheckRegisterInfoState.RegisterOverLimited:
                        {
                            IoC.Get<ApplicationContext>().GetRegisterManager().RemoveRegisterInfo();
                            break;
                        }
                    case CheckRegisterInfoState.TimeConflic: // 被推送验证，如果出现了时间验证不合法的情况，要从注册界面进入，让他先连网，验证时间
                        {
                            IoC.Get<ApplicationContext>().GetRegisterManager().RemoveRegisterInfo();
                            break;
                        }
                    case CheckRegisterInfoState.UnKnowError:
                        {
                            IoC.Get<ApplicationContext>().GetRegisterManager().RemoveRegisterInfo();
                            break;
                        }
                    default:
                        {
                            IoC.Get<ApplicationContext>().GetRegisterManager().RemoveRegisterInfo();
                            break;
                        }
                }


                // 如果走到这一步，不管什么样的验证结果，都需要还原对话框中的所有按钮
                this.TipMessage = false;
                // These lines also run in the Valid case, after Close has already been called.
                this.m_Btn_Buy.IsEnabled = true;
                this.m_Btn_Later.IsEnabled = true;
                this.m_Btn_Register.IsEnabled = true;
                this.m_TB_Email.IsEnabled = true;
                this.m_TB_Code.IsEnabled = true;
            });
        }

        #endregion

        /// <summary>
        /// Creates the dialog, centres it over the main window and returns ShowDialog's result,
        /// blocking the caller until the window closes.
        /// </summary>
        public static bool? ShowRegisterDialog()
        {
            var dialog = new RegisterDialog();
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            return dialog.ShowDialog();
        }
    }
}
