/*
 * Backs WPF list screens that show analysed backup items. A derived view passes in its search box,
 * list view, header grid, select-all checkbox and loading/no-data element through SetControls; the
 * base then wires list-view callbacks that turn input on and off, filters the list from the search
 * text, and sorts it from header radio buttons. Search text is kept per analysis type in a static
 * dictionary, so it is restored when a view loads again. Export asks for a folder, makes a
 * timestamped folder, shows a progress dialog and runs the virtual ExportItemsInTask on a
 * background task, with a ManualResetEvent gate and a cancelled flag for cancelling. Helpers build
 * JSONP-style strings and HTML link pages and write them to disk.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Analysis;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TS.Common.Helper;
using TS.ControlLib.Controls;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using DirectoryHelper = ICareFone.ViewModel.Helpers.DirectoryHelper;

namespace iCareFone4SocialApp.Views.Analysis
{
    /// <summary>
    /// Shared base for analysis views. Most members work on the control fields, which stay null
    /// until a derived view calls SetControls.
    /// </summary>
    public class AnalysisViewBase : ViewsBase
    {
        /// <summary>
        /// Styles read once from application resources in the static constructor. They stay null if
        /// that lookup fails.
        /// </summary>
        protected static Style VerticalListBoxStyle;
        protected static Style HorizontalListBoxStyle;
        protected static Style DocumentItemsStyle;
        /// <summary>
        /// Static, so one dictionary serves every instance and every derived view. It is keyed by
        /// analysis type, so each type keeps its own last search text across unload and reload
        /// until ClearSearchText empties it.
        /// </summary>
        protected static Dictionary<BackupAnalysisType, string> DicSearchText = new Dictionary<BackupAnalysisType, string>();
        protected TextBox _searchTextBox;
        protected TSListBoxView _listBoxView;
        protected Grid _gridHeader;
        protected TSCheckBox _checkBoxAll;
        protected FrameworkElement _loadingAndNoData;
        protected AnalysisViewData _viewData;
        protected AnalysisBackupViewModel<AnalysisViewData> _viewModel;
        protected string appname;
        protected bool IsiOSBakcup;
        /// <summary>
        /// Key into DicSearchText. It stays Message until LoadViewData copies
        /// SocialAppsHelper.CurrentAnalysisType into it.
        /// </summary>
        private BackupAnalysisType _analysisType = BackupAnalysisType.Message;
        /// <summary>
        /// Sets the default group and user images and caches the list styles. Any failure, such as
        /// a missing resource key, is swallowed, so the styles can stay null.
        /// </summary>
        static AnalysisViewBase()
        {
            try
            {
                AnalysisHelper.DefaultGroupImage = "pack://application:,,,/iCareFone.View.Common;component/Assets/images/AnalysisImg/users1.png";
                AnalysisHelper.DefaultUserImage = "pack://application:,,,/iCareFone.View.Common;component/Assets/images/AnalysisImg/user1.png";
                VerticalListBoxStyle = (Style)AppBase.Current.Resources["App.ListBoxStyle.Normal"];
                HorizontalListBoxStyle = (Style)(AppBase.Current.Resources["Lib.Style.ListBox.WrapPannel"]);
                DocumentItemsStyle = (Style)AppBase.Current.Resources["App.ListBoxItemStyle.Attachment"];
            }
            catch
            { }
        }
        public static void ClearSearchText()
        {
            DicSearchText.Clear();
        }

        /// <summary>
        /// Needs to run before the view loads. SubscribeEvents, OnViewLoad and the handlers skip or
        /// fail on null controls.
        /// </summary>
        protected void SetControls(TSTextBox txtSearch, TSListBoxView clb, Grid gridHeader, TSCheckBox cbAll, FrameworkElement loadingAndNoData)
        {
            _searchTextBox = txtSearch;
            _listBoxView = clb;
            _gridHeader = gridHeader;
            _checkBoxAll = cbAll;
            _loadingAndNoData = loadingAndNoData;
        }
        /// <summary>
        /// Subscribes first, then reads the app name and backup platform that the export event
        /// reports use. It puts back the saved search text for this analysis type and re-checks the
        /// list selection. Any exception, such as no selected backup, is swallowed, which leaves
        /// appname and IsiOSBakcup unchanged.
        /// </summary>
        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            SubscribeEvents();
            try
            {
                appname = ICareFone.ViewModel.Helpers.SocialAppsHelper.GetAppName();
                IsiOSBakcup = ICareFone.ViewModel.Helpers.SocialAppsHelper.CurrentSelectedBackup.IsIOSBackup;

                if (_searchTextBox != null)
                {
                    var txt = DictionaryUtil.GetValue(DicSearchText, _analysisType);
                    _searchTextBox.Text = txt;
                    _listBoxView?.CheckSelected();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Saves the current search text under the analysis type so the next load can restore it.
        /// It then detaches the list handlers and clears the list by loading null.
        /// </summary>
        protected override void OnviewUnloaded()
        {
            base.OnviewUnloaded();
            DictionaryUtil.AddOrReplace(DicSearchText, _analysisType, _searchTextBox.Text);
            UnSubscribeEvents();
            if (_listBoxView != null)
            {
                _listBoxView.LoadData(null);
            }
        }

        protected void UnSubscribeEvents()
        {
            try
            {
                if (_listBoxView != null)
                {
                    _listBoxView.ActionUpdateListStarted -= ShowLoading;
                    _listBoxView.ActionSearchCompleted -= SearchCompleted;
                    _listBoxView.ActionUpdateListCompleted -= UpdateListCompleted;
                    _listBoxView.ActionItemsSelectionChanged -= ItemsSelectionChanged;
                }
            }
            catch { }
        }
        /// <summary>
        /// Unsubscribing first means repeated loads never attach the same handler twice, so each
        /// list event runs each handler once.
        /// </summary>
        protected void SubscribeEvents()
        {
            UnSubscribeEvents();
            try
            {
                if (_listBoxView != null)
                {
                    _listBoxView.ActionUpdateListStarted += ShowLoading;
                    _listBoxView.ActionSearchCompleted += SearchCompleted;
                    _listBoxView.ActionUpdateListCompleted += UpdateListCompleted;
                    _listBoxView.ActionItemsSelectionChanged += ItemsSelectionChanged;
                }

            }
            catch { }
        }
        /// <summary>
        /// Raised by the list view, possibly off the UI thread, so the work is sent to the
        /// dispatcher. It turns input back on after ShowLoading turned it off.
        /// </summary>
        protected virtual void UpdateListCompleted()
        {
            DispatcherHelper.OnUIThread(() =>
            {
                EnabledUI(true);
                LogHelper.WriteLog(string.Format("UpdateListCompleted!AttachmentType={0}", ICareFone.ViewModel.Helpers.SocialAppsHelper.CurrentAnalysisType));
            });
        }

        /// <summary>
        /// Runs after the list view applies a filter. When items remain, OrderBy re-applies the
        /// active header sort, the no-data element is hidden and the list is shown. When nothing
        /// matches, only the no-data element is made visible.
        /// </summary>
        protected void SearchCompleted()
        {
            var cnt = _listBoxView.ShowItems.Count();
            if (cnt > 0)
            {
                OrderBy(_gridHeader);
                _loadingAndNoData.Visibility = Visibility.Collapsed;
                _listBoxView.Visibility = Visibility.Visible;
            }
            else
            {
                _loadingAndNoData.Visibility = Visibility.Visible;
            }
            LogHelper.WriteLog(string.Format("Items Count:{0}", cnt));

        }

        protected void EnabledUI(bool isenabled)
        {
            if (_searchTextBox != null)
            {
                _searchTextBox.IsEnabled = isenabled;
            }

            if (_gridHeader != null)
            {
                _gridHeader.IsEnabled = isenabled;

            }
        }

        protected virtual void ShowLoading()
        {
            DispatcherHelper.OnUIThread(() =>
            {
                EnabledUI(false);
            });
        }
        protected virtual void ShowItems()
        {

        }
        /// <summary>
        /// Finds the first TSRadioButton in the header whose IsChecked is not null. It sets
        /// IsChecked to null and then back, so the change to true or false raises Checked or
        /// Unchecked again and that header's sort runs on the current items. Example: a size header
        /// at true goes to null, then back to true, and HeaderSize_Checked sorts ascending again.
        /// </summary>
        protected void OrderBy(Grid gridHeader)
        {
            foreach (var item in gridHeader.Children)
            {
                var r = item as TSRadioButton;
                if (r != null && r.IsChecked != null)
                {
                    var k = r.IsChecked;
                    r.IsChecked = null;
                    r.IsChecked = k;
                    break;
                }
            }
        }
        /// <summary>
        /// The list reports a tri-state selection: true for all, false for none, null for some.
        /// Copying it keeps the select-all box in step.
        /// </summary>
        protected void ItemsSelectionChanged(bool? obj)
        {
            _checkBoxAll.IsChecked = obj;
        }

        /// <summary>
        /// Only a true state selects everything. False and null both clear the selection.
        /// </summary>
        protected void CbAll_Checked(object sender, RoutedEventArgs e)
        {
            _listBoxView.SelectAll(_checkBoxAll.IsChecked == true);
        }

        /// <summary>
        /// Trims the text and sets it as the highlight text, then filters. For contacts, the phone
        /// number must contain the text as typed, while the name is matched case-insensitively by
        /// lowering both sides; "ann" matches a contact named "Anna". Every other analysis type
        /// leaves the matching to ChatMessageBase.IsContains.
        /// </summary>
        protected void TxtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            var searchText = _searchTextBox.Text.Trim();
            LogHelper.WriteLog("Search Text:" + searchText);
            AppViewHelper.SetHighlightText(searchText);
            Func<ContactinfoData, bool> fun;
            switch (SocialAppsHelper.CurrentAnalysisType)
            {
                case BackupAnalysisType.Contact:
                    {
                        fun = (x) =>
                        {
                            if (x.phone_number.Contains(searchText) || x.name.ToLower().Contains(searchText.ToLower()))
                            {
                                return true;
                            }

                            return false;
                        };
                        _listBoxView.Where((x) =>
                        {
                            return fun(x as ContactinfoData);
                        });
                        break;
                    }

                default:
                    {
                        _listBoxView.Where((x) =>
                        {
                            return (x as ChatMessageBase).IsContains(searchText);
                        });
                        break;

                    }
            }




        }


        /// <summary>
        /// Each header has a pair of handlers: Checked sorts ascending and Unchecked sorts
        /// descending. This pair sorts by MessageText. The pairs below sort by FileExtention,
        /// FileSize and Description in the same way.
        /// </summary>
        protected void HeaderName_Checked(object sender, RoutedEventArgs e)
        {
            _listBoxView.Sort<string>((x) =>
            {
                return (x as ChatMessageBase).MessageText;
            }, ListSortDirection.Ascending);
        }

        protected void HeaderName_Unchecked(object sender, RoutedEventArgs e)
        {
            _listBoxView.Sort<string>((x) =>
            {
                return (x as ChatMessageBase).MessageText;
            }, ListSortDirection.Descending);
        }

        protected void HeaderType_Checked(object sender, RoutedEventArgs e)
        {
            _listBoxView.Sort<string>((x) =>
            {
                return (x as ChatMessageBase).FileExtention;
            }, ListSortDirection.Ascending);
        }

        protected void HeaderType_Unchecked(object sender, RoutedEventArgs e)
        {
            _listBoxView.Sort<string>((x) =>
            {
                return (x as ChatMessageBase).FileExtention;
            }, ListSortDirection.Descending);
        }

        /// <summary>
        /// Sorts by FileSize as a long, so sizes compare by number, not as text.
        /// </summary>
        protected void HeaderSize_Checked(object sender, RoutedEventArgs e)
        {
            _listBoxView.Sort<long>((x) =>
            {
                return (x as ChatMessageBase).FileSize;
            }, ListSortDirection.Ascending);
        }

        protected void HeaderSize_Unchecked(object sender, RoutedEventArgs e)
        {
            _listBoxView.Sort<long>((x) =>
            {
                return (x as ChatMessageBase).FileSize;
            }, ListSortDirection.Descending);
        }

        protected void HeaderContent_Checked(object sender, RoutedEventArgs e)
        {
            _listBoxView.Sort<string>((x) =>
            {
                return (x as ChatMessageBase).Description;
            }, ListSortDirection.Ascending);
        }

        protected void HeaderContent_Unchecked(object sender, RoutedEventArgs e)
        {
            _listBoxView.Sort<string>((x) =>
            {
                return (x as ChatMessageBase).Description;
            }, ListSortDirection.Descending);
        }

        protected virtual void UpdateUsers()
        {

        }

        /// <summary>
        /// Does nothing for a null view model. Otherwise it records the current analysis type,
        /// restores the highlight from the saved search text and binds the view data as
        /// DataContext. When no analysis is running and saved search text exists, the list stays
        /// collapsed until SearchCompleted shows it, so unfiltered items are not shown first; then
        /// ShowItems runs. While an analysis is running, ShowLoading turns input off.
        /// </summary>
        public void LoadViewData(AnalysisBackupViewModel<AnalysisViewData> viewModel)
        {
            if (viewModel == null)
            {
                return;
            }
            this._analysisType = SocialAppsHelper.CurrentAnalysisType;
            AppViewHelper.SetHighlightText(DictionaryUtil.GetValue(DicSearchText, _analysisType));
            _viewModel = viewModel;
            _viewData = viewModel.ViewData;
            this.DataContext = _viewData;
            UpdateUsers();
            if (!_viewData.IsRunning)
            {
                if (_listBoxView != null)
                {
                    if (!string.IsNullOrEmpty(DictionaryUtil.GetValue(DicSearchText, _analysisType)))
                    {
                        _listBoxView.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else
                    {
                        _listBoxView.Visibility = Visibility.Visible;
                    }
                }

                ShowItems();
            }
            else
            {
                ShowLoading();
            }
        }


        /// <summary>
        /// OpenBrowserDialog replaces this with a new dialog for each export. The close calls in
        /// the error and cancel paths act on the current instance.
        /// </summary>
        public CtlExportBackup exportDialog = new CtlExportBackup();
        public virtual void ExportItems()
        {

        }

        /// <summary>
        /// HTML-encodes both the link target and its name, and puts two line breaks after each
        /// anchor. The page is saved through WriteToMsgListFile as .html.
        /// </summary>
        public void WriteLinkToHTML(string path, List<LinksInfo> linksInfos)
        {
            string head = @"<head><meta charset='UTF-8'><meta name='viewport' content='width=device-width, initial-scale=1.0'><title>links</title></head>";
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < linksInfos.Count; i++)
            {
                string a = @"<a href=""" + WebUtility.HtmlEncode(linksInfos[i].Links) + @""" >" + WebUtility.HtmlEncode(linksInfos[i].Name) + @"</a><br /><br />";
                builder.Append(a);
            }
            string constent = builder.ToString();

            string body = @"<body>" + constent + "</body>";

            string backup = "<!DOCTYPE html><html lang='en'>" + head + body + "</html>";

            WriteToMsgListFile(backup, path, ".html");
        }


        /// <summary>
        /// For OtherApp the file name carries a yyyyMMddHHmmss timestamp, so each export makes a
        /// new file. Other types write a fixed chatContent name that FileMode.Create truncates and
        /// overwrites. Any exception is swallowed, so callers get no sign of failure.
        /// </summary>
        public void WriteToMsgListFile(string content, string path, string fileType)
        {
            try
            {
                FileStream aFile;
                if (SocialAppsHelper.CurrentAnalysisType == BackupAnalysisType.OtherApp)
                {
                    aFile = new FileStream(path + @"/iCareFone Backup" + DateTime.Now.ToString("yyyyMMddHHmmss") + fileType, FileMode.Create, FileAccess.Write);
                }
                else
                {
                    aFile = new FileStream(path + @"/chatContent" + fileType, FileMode.Create, FileAccess.Write);
                }

                StreamWriter sw = new StreamWriter(aFile);
                sw.WriteLine(content);
                sw.Close();
                aFile.Close();
            }
            catch (Exception) { }

        }
        /// <summary>
        /// Builds a JSONP-style call: contentCallbackFunc({"head":{...},"body" : [...]}). With an
        /// empty member, member is written as an empty escaped string. Otherwise member is put in
        /// unescaped as the contents of a JSON array, so the caller passes ready-made elements: the
        /// input "a","b" (quotes included) becomes "member":["a","b"].
        /// </summary>
        public string DetailToJSON(string name, string member, List<MessagesContent.MessageDetailInfo> objlist)
        {

            string head = "contentCallbackFunc({\"head\" : { \"name\":\"" + EscapeJsString(name) + "\",\"member\":\"" + EscapeJsString(member) + "\"},";

            if (member != "")
            {
                head = "contentCallbackFunc({\"head\" : { \"name\":\"" + EscapeJsString(name) + "\",\"member\":[" + member + "]},";
            }
            string body = DetailMsgToJSON(objlist);
            string tail = "})";

            return head + body + tail;
        }

        protected static string EscapeJsString(string s)
        {
            if (s == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == '\\' || c == '"')
                {
                    sb.Append('\\').Append(c);
                }
                else if (c < 0x20 || c == '\u2028' || c == '\u2029')
                {
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Creates the folder if it is missing, then writes &lt;filename&gt;.json and overwrites
        /// any existing file. Only IOException is swallowed; other errors, such as access denied,
        /// go up to the caller.
        /// </summary>
        public void WriteMsgDatailFile(string content, string path, string filename)
        {

            try
            {
                if (!Directory.Exists(path))
                {
                    DiskHelper.CreateFolder(path);
                }
                FileStream aFile = new FileStream(path + @"/" + filename + ".json", FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(aFile);
                sw.WriteLine(content);
                sw.Close();
                aFile.Close();
            }
            catch (IOException) { }

        }

        /// <summary>
        /// Wraps the serialized list as listCallbackFunc({ "list": ... }) with CRLF line breaks,
        /// the list counterpart of DetailToJSON.
        /// </summary>
        public string ListToJSON(List<MessagesList> objlist)
        {

            string head = "listCallbackFunc({" + "\r\n" + "  \"list\":";
            string tail = "\r\n" + "})";
            string body = ObjSerializer.ObjectToJsonStr(objlist);

            return head + body + tail;
        }

        /// <summary>
        /// Returns a "body" key fragment with a trailing CRLF, meant to be placed between
        /// DetailToJSON's head and closing "})".
        /// </summary>
        public string DetailMsgToJSON(List<MessagesContent.MessageDetailInfo> objlist)
        {
            string head = "\"body\" : ";
            string tail = "\r\n";
            string body = ObjSerializer.ObjectToJsonStr(objlist);

            return head + body + tail;
        }

        /// <summary>
        /// The main folder is "Export Backup" plus a yyyyMMddHHmmss timestamp, so exports in
        /// different seconds get separate folders. With the default empty type, Path.Combine
        /// returns the main folder itself. The result is whatever path DiskHelper.CreateFolder
        /// returns.
        /// </summary>
        public string CreateExportFloders(string path, string type = "")
        {
            string mainFloderPath = Path.Combine(path, "Export Backup" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            string floderPath = Path.Combine(mainFloderPath, type);
            return DiskHelper.CreateFolder(floderPath);

        }

        /// <summary>
        /// Last folder chosen in this instance. While null, the picker opens at the user's
        /// Documents folder.
        /// </summary>
        private string defaultFloder = null;

        /// <summary>
        /// Export entry point. If the picker throws, the result stays Abort and nothing is
        /// exported. An IOException while making the export folder is reported as a lack of disk
        /// space. For "Message", the app's Resource folder is copied into the type folder and items
        /// are exported into its Html subfolder.
        /// </summary>
        public void OpenBrowserDialog(string floderType)
        {
            string selectPath = "";
            string typePath = "";
            try
            {
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.Abort;
                dialog.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (defaultFloder != null)
                {
                    dialog.SelectedPath = defaultFloder;
                }
                try
                {
                    result = dialog.ShowDialog();
                }
                catch
                {

                }
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    GAHelper.ReportGA(GAHelper.BP109006, "");
                    selectPath = dialog.SelectedPath;
                    defaultFloder = selectPath;
                    try
                    {
                        typePath = CreateExportFloders(selectPath, floderType);
                    }
                    catch (IOException)
                    {
                        NoEnoughSpaceException(selectPath);
                        return;
                    }

                    if (floderType.Equals("Message"))
                    {
                        DiskHelper.CopyDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resource"), Path.Combine(typePath));
                    }
                    exportDialog = new CtlExportBackup();
                    _isCancelled = false;
                    // Queued with BeginInvoke, so the background export below may start before the
                    // dialog appears. The dialog's close request goes through ClickCancelResult.
                    DispatcherHelper.UIThreadBeginInvoke(() =>
                    {
                        WinDialog.ShowDialog(exportDialog, 560, "", true, ResizeMode.NoResize, ClickCancelResult);
                        LogHelper.WriteLog("Export Doucument path:" + selectPath);
                    });
                    // A new event that starts signalled, so export loops pass WaitOne until a
                    // cancel prompt resets it.
                    _autoResetEvent = new ManualResetEvent(true);
                    exportDialog.CancelClick = ClickCancel;
                    Task.Factory.StartNew(() =>
                    {

                        try
                        {
                            string expath = typePath;
                            if (floderType == "Message")
                            {
                                expath = Path.Combine(typePath, "Html");
                            }
                            // At progress 100 this reports success with the platform suffix,
                            // unless CONST.IsLINETransferApp sends an empty label. It closes the
                            // dialog, opens Explorer with the export folder selected if that
                            // folder exists, and shows the success message. Exceptions from the
                            // export show their message instead.
                            ExportItemsInTask(expath, (progress) =>
                            {
                                exportDialog.UpdateProgress(progress);
                                if (progress == 100)
                                {
                                    string vpn;
                                    if (IsiOSBakcup)
                                    {
                                        vpn = "_iOS_";
                                    }
                                    else
                                    {
                                        vpn = "_Andorid_";
                                    }
                                    Thread.Sleep(100);
                                    GAHelper.ReportGA(GAHelper.BP109007, CONST.IsLINETransferApp ? "" : appname + vpn + "Success");
                                    DispatcherHelper.OnUIThread(() =>
                                    {
                                        (exportDialog).Close();
                                        if (Directory.Exists(typePath))
                                        {
                                            System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + typePath + "\"");
                                        }
                                        TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("view_export_success"), AppViewHelper.GetAppResourceStr("ok_button"));
                                    });
                                }
                            });
                        }
                        catch (Exception ex)
                        {

                            (exportDialog).Close();
                            DispatcherHelper.OnUIThread(() =>
                            {
                                AppViewHelper.ShowOneButtonMessageBox(ex.Message);
                            });
                        }
                    });

                }

            }
            catch (UnauthorizedAccessException)
            {
                NoPermissioException();
            }
            catch (Exception ex)
            {
                AppViewHelper.ShowOneButtonMessageBox(ex.Message);
            }
        }


        #region CancelControl
        /// <summary>
        /// Gate shared with background exports. ClickCancelResult resets it while the confirmation
        /// box is open, so ExportAttachment blocks at WaitOne, and sets it again after any answer.
        /// </summary>
        protected ManualResetEvent _autoResetEvent = new ManualResetEvent(false);
        protected bool _isCancelled;

        private void ClickCancel()
        {
            ClickCancelResult();
        }

        /// <summary>
        /// Returns true only when the user confirms with Yes. In that case the dialog is closed and
        /// _isCancelled is set, which loops read after their current item.
        /// </summary>
        private bool ClickCancelResult()
        {
            bool result = false;
            _autoResetEvent.Reset();
            if (EnumMessageButton.Yes == TSMessageBox.ShowTwoButtonMessageBox(AppViewHelper.GetAppResourceStr("running_now_sure_cancel"), AppViewHelper.GetAppResourceStr("yes_button"), AppViewHelper.GetAppResourceStr("no_button"), EnumMessageImage.Info))
            {
                LogHelper.WriteLog(string.Format(" Backup Exporting close window,Type={0}", this.GetType()));
                (exportDialog).Close();
                _isCancelled = true;
                result = true;
            }
            _autoResetEvent.Set();
            return result;
        }
        #endregion
        /// <summary>
        /// Called on a background thread by OpenBrowserDialog. Overrides report progress from 0 to
        /// 100 through updateprogress, and reaching 100 finishes the export.
        /// </summary>
        public virtual void ExportItemsInTask(string typePath, Action<double> updateprogress)
        {

        }
        /// <summary>
        /// Returns false after showing the no-space message when the copy throws IOException. Other
        /// exceptions go up to the caller.
        /// </summary>
        public bool CopyAttachmentToLocal(string filepath, string localpath, string suffix)
        {
            try
            {
                DirectoryHelper.CopyFileToFloder(filepath, localpath, suffix, true);
            }
            catch (IOException)
            {
                NoEnoughSpaceException(localpath);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Waits at the gate before each item and stops at the first failed copy. A cancel is
        /// checked only after the current item is copied, so that item still finishes. Progress is
        /// i/count scaled to percent: with 4 items the callback gets 25, 50, 75 and 100. With no
        /// items it is never called.
        /// </summary>
        public void ExportAttachment(IEnumerable<ISelectableItem> attachs, string selectPath, Action<double> updateprogress)
        {
            int i = 0;
            var itemslength = attachs.Count();
            foreach (var item in attachs)
            {
                _autoResetEvent.WaitOne();
                var itemobj = item as ChatMessageBase;
                if (!CopyAttachmentToLocal(itemobj.FilePath, selectPath, itemobj.MessageText))
                {
                    break;
                }
                if (_isCancelled)
                {
                    return;
                }
                i++;
                var progress = (double)i / itemslength;
                updateprogress?.Invoke(progress * 100);
            }
        }
        /// <summary>
        /// Reports a no-space event labelled with the app name and platform, then closes the dialog
        /// on the UI thread. The first character of the path is shown as the drive, so "D:\Exports"
        /// gives "D". With an empty path only the dialog is closed.
        /// </summary>
        public void NoEnoughSpaceException(String path)
        {
            if (IsiOSBakcup)
            {

                GAHelper.ReportGA(GAHelper.BP109007, CONST.IsLINETransferApp ? "" : appname + "_iOS_NoSpace");
            }
            else
            {
                GAHelper.ReportGA(GAHelper.BP109007, CONST.IsLINETransferApp ? "" : appname + "_Android_NoSpace");
            }
            DispatcherHelper.OnUIThread(() =>
            {
                exportDialog.Close();
                if (path != "")
                {
                    var directoryPath = path.ToString().Substring(0, 1);
                    AppViewHelper.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("no_enough_space_on_disk"), directoryPath));
                }

            });
        }

        /// <summary>
        /// Same pattern as NoEnoughSpaceException for folders that cannot be written: it reports a
        /// platform-labelled event, closes the dialog and shows the no-permission message.
        /// </summary>
        public void NoPermissioException()
        {
            if (IsiOSBakcup)
            {
                GAHelper.ReportGA(GAHelper.BP109007, CONST.IsLINETransferApp ? "" : appname + "_iOS_NoWrite");
            }
            else
            {
                GAHelper.ReportGA(GAHelper.BP109007, CONST.IsLINETransferApp ? "" : appname + "_Android_NoWrite");
            }
            DispatcherHelper.OnUIThread(() =>
            {
                exportDialog.Close();
                AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("this_directory_has_no_permissio"));
            });
        }

    }
}
