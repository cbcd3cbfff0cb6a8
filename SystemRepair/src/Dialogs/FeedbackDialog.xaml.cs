/*
 * Collects a user's e-mail address and message, checks them, and sends them as feedback, with the
 * application's log file attached if the user chooses. The window is its own data context, so its
 * notifying properties drive the XAML: the two Marked flags show input errors, and WorkStep shows
 * the current stage. Submitting runs on a background task. The feedback service's completion event
 * then sets WorkStep to Succeed or Failed.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using TS.Framework.Core;
using TS.Service;
using TS.UI.Controls;
using TS.UI.Controls.Buttons;
using SystemRepair.WebSites;

namespace SystemRepair.Dialogs
{
    /// <summary>
    /// FeedbackDialog.xaml 的交互逻辑
    /// </summary>
    public partial class FeedbackDialog : ModernWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Set in the constructor to the application base folder's logs subfolder plus AppName and
        /// ".log".
        /// </summary>
        private string LOG_FILE;
        /// <summary>
        /// This default is replaced in the constructor by the id that WebHelp.GetPid returns for
        /// the current language flag.
        /// </summary>
        private int PRODUCT_ID = 1101;
        private IFeedbackService _FeedbackService;
        private string _TextEmail;
        private string _TextContent;
        private bool _IsEmailMarked;
        private bool _IsContentMarked;
        private bool _IsLogAttached = true;
        private FeedbackStep workStep;

        public FeedbackDialog()
        {
            // Bindings in the XAML resolve against this window's own properties below.
            this.DataContext = this;

            _FeedbackService = new FeedbackService();
            // Removing the handler before adding it keeps it from being registered twice. Removing
            // a handler that was never added does nothing.
            _FeedbackService.FeedbackCompletedEvent -= new FeedbackCompletedEventHandler(FeedbackCompleted_EventHandler);
            _FeedbackService.FeedbackCompletedEvent += new FeedbackCompletedEventHandler(FeedbackCompleted_EventHandler);

            var appContext = IoC.Get<ApplicationContext>();
            this.Title = appContext.AppName;
            var languageService = IoC.Get<ILanguageService>();
            string languageKey = languageService.GetCurrentLanguageFlag();
            PRODUCT_ID = WebHelp.GetPid(languageKey);
            LOG_FILE = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", appContext.AppName + ".log");

            // Runs after the fields are set, so bindings created here read the title and the
            // initial values.
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string TextEmail
        {
            get
            {
                return _TextEmail;
            }
            set
            {
                _TextEmail = value;
                // Raising the event with the property name makes bound controls read the new
                // value. The null check covers the case where nothing has subscribed yet.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("TextEmail"));
            }
        }

        public string TextContent
        {
            get
            {
                return _TextContent;
            }
            set
            {
                _TextContent = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("TextContent"));
            }
        }

        public bool IsEmailMarked
        {
            get
            {
                return _IsEmailMarked;
            }
            set
            {
                _IsEmailMarked = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsEmailMarked"));
            }
        }

        public bool IsContentMarked
        {
            get
            {
                return _IsContentMarked;
            }
            set
            {
                _IsContentMarked = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsContentMarked"));
            }
        }

        public bool IsLogAttached
        {
            get
            {
                return _IsLogAttached;
            }
            set
            {
                _IsLogAttached = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsLogAttached"));
            }
        }

        public FeedbackStep WorkStep
        {
            get
            {
                return workStep;
            }
            set
            {
                workStep = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("WorkStep"));
            }
        }

        /// <summary>
        /// The error mark clears on the first edit, so a corrected field stops showing as invalid
        /// before the next submit.
        /// </summary>
        private void Email_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (IsEmailMarked)
            {
                IsEmailMarked = false;
            }
        }

        private void Content_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (IsContentMarked)
            {
                IsContentMarked = false;
            }
        }

        private void ButtonSubmit_Click(object sender, RoutedEventArgs e)
        {
            Regex mailRegex = new Regex(@"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
            if (string.IsNullOrEmpty(TextEmail) || !mailRegex.IsMatch(TextEmail.Trim()))
            {
                IsEmailMarked = true;
            }
            // Only null or empty content is rejected, so content made only of whitespace passes.
            if (string.IsNullOrEmpty(TextContent))
            {
                IsContentMarked = true;
            }

            // Both checks run before this return, so one click can mark both fields at once.
            if (IsEmailMarked || IsContentMarked)
                return;

            // The Sending step is set on the UI thread. The service calls then run on a
            // thread-pool task so they don't block the window.
            WorkStep = FeedbackStep.Sending;
            Task.Factory.StartNew(() =>
            {
                submit();
            });
        }

        /// <summary>
        /// No validation is done here. The values already checked by the first submit are sent
        /// again.
        /// </summary>
        private void ButtonResubmit_Click(object sender, RoutedEventArgs e)
        {
            WorkStep = FeedbackStep.Sending;
            Task.Factory.StartNew(() =>
            {
                submit();
            });
        }

        private void ButtonQuit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void FeedbackCompleted_EventHandler(bool succeed)
        {
            if (succeed)
            {
                WorkStep = FeedbackStep.Succeed;
            }
            else
            {
                WorkStep = FeedbackStep.Failed;
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The first layout, where the previous height is 0, is skipped. After that, the window
            // moves up by half its growth to keep its vertical centre. For example, going from 400
            // to 500 in height lowers Top by 50.
            if (e.PreviousSize.Height > 0)
            {
                this.Top = this.Top - (e.NewSize.Height - e.PreviousSize.Height) / 2;
            }
        }

        private void submit()
        {
            // The log is uploaded only if the user left the option on and the file exists. The
            // text feedback is sent either way.
            if (IsLogAttached && File.Exists(LOG_FILE))
            {
                string strZipFile = null;
                _FeedbackService.ReportFile(PRODUCT_ID.ToString(), LOG_FILE, ref strZipFile);
            }
            _FeedbackService.Feedback(PRODUCT_ID, TextEmail, TextContent, null);
        }
    }
}
