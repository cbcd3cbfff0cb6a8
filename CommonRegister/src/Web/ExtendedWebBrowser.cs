/*
 * Extends the WinForms browser with its own COM sink on the control's DWebBrowserEvents2. The sink
 * is connected after the base creates its sink and disconnected before the base detaches. A
 * navigation error sets hasError and raises NavigateError, and OnDocumentCompleted raises
 * NavigateSuccess only while hasError is false. The flag stays set until Reset, so callers must
 * call Reset before each new navigation, or later pages never report success.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CommonRegister.Web
{
    /// <summary>
    /// The WinForms browser with a navigation-error event (from the control's DWebBrowserEvents2)
    /// and a success event for a page that loaded without one.
    /// </summary>
    public class ExtendedWebBrowser : WebBrowser
    {
        private AxHost.ConnectionPointCookie cookie;
        private bool hasError;

        public event EventHandler<DocumentCompleteEventArgs> NavigateSuccess;

        public event EventHandler<WebBrowserNavigateErrorEventArgs> NavigateError;

        /// <summary>
        /// Lets this program's browser controls render as the installed IE 11 does.
        /// </summary>
        public static void SetBrowserEmulation()
        {
            // The value is keyed by the executable's file name alone, not its full path.
            string exe = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION"))
            {
                // Written under CurrentUser, so browser controls created after this call read it.
                key.SetValue(exe, 11001, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Forgets an error of the last navigation before a new one.
        /// </summary>
        public void Reset()
        {
            hasError = false;
        }

        protected override void CreateSink()
        {
            base.CreateSink();
            // The sink holds this browser so its handler can set hasError and raise NavigateError
            // on it.
            cookie = new AxHost.ConnectionPointCookie(ActiveXInstance, new EventSink(this), typeof(DWebBrowserEvents2));
        }

        protected override void DetachSink()
        {
            // Null-checked because the sink may never have been connected.
            cookie?.Disconnect();
            cookie = null;
            base.DetachSink();
        }

        protected override void OnDocumentCompleted(WebBrowserDocumentCompletedEventArgs e)
        {
            base.OnDocumentCompleted(e);
            if (!hasError)
            {
                NavigateSuccess?.Invoke(this, new DocumentCompleteEventArgs(e.Url));
            }
        }

        [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        public interface DWebBrowserEvents2
        {
            /// <summary>
            /// Only this member is declared, so it is the one event the sink handles.
            /// </summary>
            [DispId(271)]
            void NavigateError([MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object url, [In] ref object frame, [In] ref object statusCode, [In, Out] ref bool cancel);
        }

        private class EventSink : StandardOleMarshalObject, DWebBrowserEvents2
        {
            private readonly ExtendedWebBrowser browser;

            public EventSink(ExtendedWebBrowser browser)
            {
                this.browser = browser;
            }

            public void NavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel)
            {
                browser.hasError = true;
                // A URL that is not a string becomes null, and a status code that is not a boxed
                // int becomes 0.
                browser.NavigateError?.Invoke(browser, new WebBrowserNavigateErrorEventArgs(url as string, statusCode is int code ? code : 0));
            }
        }
    }
}
