/*
 * Shows the chat accounts, sessions and messages of the analysed social app, with text search and
 * check-box selection, and exports the selected messages as JSON files plus copied media. Picking
 * an account or typing in txtSearch starts a background search that filters and orders sessions.
 * The result fills lbChatSessions, and selecting a session loads its messages into clb. Session
 * check boxes and the header box cbAll keep each session's IsAllSelected and each message's
 * IsSelected in step, and the export methods read those flags. ExportItemsInTask copies avatars
 * and attachments into a media folder, writes each session's messages in pages of up to 100 under
 * Json, and writes the session list last. The static _lastAccountIndex keeps the chosen account
 * across instances until Reset is called.
 */
using log4net;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Views.Dialogs;
using ICareFone.ViewModel;
using ICareFone.ViewModel.ViewDataItemModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.ControlLib.Converters;
using TS.ControlLib.Helpers;
using TS.Foundation;
using TS.Foundation.Data;
using System.Windows.Media;
using System.Windows.Threading;
using System.IO;
using System.Threading.Tasks;
using TS.Common.Helper;
using iCareFone4SocialApp.Converters;
using DurationConverter = iCareFone4SocialApp.Converters.DurationConverter;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using static iCareFone4SocialApp.Helpers.MessagesContent;
using TS.ControlLib;
using System.Threading;

namespace iCareFone4SocialApp.Views.Analysis
{
    public partial class MessageListView : AnalysisViewBase
    {
        /// <summary>
        /// Static, so every instance shares it and a new view reopens the account chosen last. The
        /// value -1 means nothing has been chosen yet, and ShowItems then selects the first
        /// account.
        /// </summary>
        private static int _lastAccountIndex = -1;
        /// <summary>
        /// While this is true, new requests from ShowSessionsWithSearch are only recorded in
        /// newSearchText and newSearchSource and are not started.
        /// </summary>
        private bool isSearching = false;
        /// <summary>
        /// Latest requested search text. SearchChatSessions compares it with the text it just used
        /// to decide whether to run again.
        /// </summary>
        private string newSearchText = "";
        /// <summary>
        /// Latest requested session source, compared by reference after each search.
        /// </summary>
        private IEnumerable<ChatSessionBase> newSearchSource = null;
        public MessageListView()
        {
            InitializeComponent();
            this._searchTextBox = this.txtSearch;
            // Only these four app types show the account selector. For the others it stays
            // collapsed, though ShowItems still fills it.
            if (SocialAppsHelper.CurrentAppType == TS.Foundation.RestoreAppType.Facebook || SocialAppsHelper.CurrentAppType == TS.Foundation.RestoreAppType.WhatsApp || SocialAppsHelper.CurrentAppType == TS.Foundation.RestoreAppType.Kik || SocialAppsHelper.CurrentAppType == TS.Foundation.RestoreAppType.LINE)
            {
                this.msgAccountList.Visibility = Visibility.Visible;
            }
            else
            {
                this.msgAccountList.Visibility = Visibility.Collapsed;
            }
            // LINE messages get their own template selector, and every other app uses the base
            // selector.
            MessageTemplateSelector templateSelector = SocialAppsHelper.CurrentAppType == TS.Foundation.RestoreAppType.LINE ? new LineMessageTemplateSelector() : new MessageTemplateSelector();
            this.clb.SetStyels(AnalysisViewBase.VerticalListBoxStyle, this.FindResource("ListBoxItemStyle_ChatMessage") as Style, null, templateSelector);
            // When clb finishes loading a message list, UpdateListCompleted scrolls it to the
            // right place.
            this.clb.ActionUpdateListCompleted += this.UpdateListCompleted;
        }
        public static void Reset()
        {
            // The next ShowItems then falls back to the first account.
            _lastAccountIndex = -1;
        }
        protected override void ShowLoading()
        {
            this.msgAccountList.Items.Clear();
        }
        /// <summary>
        /// Binding the accounts and then setting SelectedIndex raises
        /// MsgAccountList_SelectionChanged. That handler stores the index and starts the session
        /// search, so this method only has to pick the index.
        /// </summary>
        protected override void ShowItems()
        {
            this.noData.Visibility = Visibility.Collapsed;
            
            this.msgAccountList.ItemsSource = _viewData.Accounts;
            if (_viewData.Accounts.Count == 0)
            {
                // With no accounts, the selector is disabled and the no-data panel stays visible.
                this.noData.Visibility = Visibility.Visible;
                this.msgAccountList.IsEnabled = false;
            }
            else
            {
                this.msgAccountList.IsEnabled = true;
                if (_lastAccountIndex == -1)
                {
                    this.msgAccountList.SelectedIndex = 0;
                }
                else
                {
                    // Restores the account picked in an earlier view, because the index is kept in
                    // the static field.
                    this.msgAccountList.SelectedIndex = _lastAccountIndex;
                }
            }
        }
        protected override void UpdateListCompleted()
        {
            // Marshalled to the UI thread because it reads txtSearch and lbChatSessions and
            // scrolls clb.
            DispatcherHelper.OnUIThread((Action)(() =>
            {
                string searchText = this.txtSearch.Text;
                if (!string.IsNullOrWhiteSpace(searchText))
                {
                    // With search text, scrolls to the first message whose IsContains matches, so
                    // the hit is visible. The text is used here without trimming.
                    this.clb.ScrollToFirstItem(x => (x as ChatMessageBase).IsContains(searchText));
                }
                else
                {
                    // Without a search, shows the selected session's last message. If there is no
                    // session or no last message, it scrolls to the top instead.
                    ChatSessionBase chatSession = this.lbChatSessions.SelectedItem as ChatSessionBase;
                    if (chatSession != null && chatSession.LastMessage != null)
                    {
                        this.clb.ScrollIntoView(chatSession.LastMessage);
                    }
                    else
                    {
                        this.clb.ScrollToFirst();
                    }
                }
                LogHelper.WriteLog("MessageListView.UpdateListCompleted!");
            }));
        }

        private void MsgAccountList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stored in the static field, so the choice carries over to the next instance of this
            // view.
            _lastAccountIndex = this.msgAccountList.SelectedIndex;
            ShowSessionsWithSearch();
        }

        private void TxtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every text change requests a search. While one is running, only the newest text is
            // kept for the follow-up run.
            ShowSessionsWithSearch();
        }

        private void ShowSessionsWithSearch()
        {
            try
            {
                ChatAccount account = this.msgAccountList.SelectedItem as ChatAccount;
                if (account != null)
                {
                    // Trimmed, so " abc " and "abc" search the same way. Text that is only
                    // whitespace lists every session unfiltered.
                    string searchText = this.txtSearch.Text.Trim();
                    IEnumerable<ChatSessionBase> sourceChatsessions = account.Sessions;
                    // A null Sessions returns without searching, so lbChatSessions keeps whatever
                    // it showed before.
                    if(sourceChatsessions == null)
                    {
                        this.noData.Visibility = Visibility.Visible;
                        this.spHead.IsEnabled = false;
                        return;
                    }
                    this.spHead.IsEnabled = true;

                    // Remembers the latest text and sessions so that a search already running can
                    // start again with them when it finishes.
                    newSearchText = searchText;
                    newSearchSource = sourceChatsessions;
                    // can't handle search items while isSearching now
                    if (isSearching == false)
                    {
                        SearchChatSessions(searchText, sourceChatsessions);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("ShowSessionsWithSearch exception", ex);
            }
        }

        /// <summary>
        /// Filters on a thread-pool task and applies the result on the UI thread. When it finishes,
        /// it compares its own arguments with the latest recorded ones and calls itself again if
        /// they differ. Rapid typing of "a", "ab", "abc" can therefore run "a" and then "abc" and
        /// skip "ab".
        /// </summary>
        private void SearchChatSessions(string searchText, IEnumerable<ChatSessionBase> sourceChatsessions)
        {
            isSearching = true;
            Task.Factory.StartNew(() =>
            {
                IEnumerable<ChatSessionBase> chatsessions = null;
                // Whitespace-only text means no filter, so the whole source is only sorted.
                if (!string.IsNullOrWhiteSpace(searchText))
                {
                    List<ChatSessionBase> results = new List<ChatSessionBase>();
                    foreach (ChatSessionBase chatSession in sourceChatsessions)
                    {
                        // A session whose check throws is silently left out of the results and
                        // does not stop the search.
                        try
                        {
                            var item = chatSession;
                            if (item != null)
                            {
                                // A session matches if the session itself contains the text.
                                // Otherwise its messages are scanned, stopping at the first hit,
                                // so each session is added at most once.
                                if (item.IsContains(searchText))
                                {
                                    results.Add(item);
                                    continue;
                                }
                                foreach (ChatMessageBase message in item.Messages)
                                {
                                    if (message.IsContains(searchText))
                                    {
                                        results.Add(item);
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    // Newest first, by the last message's SendTime. Sessions without a last
                    // message get DateTime.MinValue and sink to the end. OrderByDescending is
                    // deferred, so the ordering runs again each time the result is enumerated.
                    chatsessions = results.OrderByDescending(x => x.LastMessage != null ? x.LastMessage.SendTime : DateTime.MinValue);
                }
                else
                {
                    chatsessions = sourceChatsessions.OrderByDescending(x => x.LastMessage != null ? x.LastMessage.SendTime : DateTime.MinValue);
                }
                // Enumerates the deferred query once here on the background thread. The list box
                // enumerates it again after binding.
                bool? isAllChecked = CheckAllSelected(chatsessions);
                DispatcherHelper.OnUIThread((Action)(() =>
                {
                    AppViewHelper.SetHighlightText(searchText);
                    // Replacing ItemsSource and then selecting index 0 raises
                    // LbChatSessions_SelectionChanged, which loads the first session's messages.
                    this.lbChatSessions.ItemsSource = chatsessions;
                    if (this.lbChatSessions.Items == null || this.lbChatSessions.Items.Count == 0)
                    {
                        this.noData.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.noData.Visibility = Visibility.Collapsed;
                        // force reload 
                        this.lbChatSessions.SelectedIndex = -1;
                        // default select first item
                        this.lbChatSessions.SelectedIndex = 0;
                        // The header box takes the combined state of the listed sessions: true
                        // when all are checked, false when none are, and null for a mix.
                        this.cbAll.IsChecked = isAllChecked;
                    }
                }));
                // Cleared after posting to the UI thread but before that update runs. A re-run
                // then searches the latest recorded sessions.
                isSearching = false;
                // The text is compared by value and the source by reference. Switching to another
                // account supplies a different Sessions object and triggers a re-run even with the
                // same text.
                if(searchText != newSearchText || sourceChatsessions != newSearchSource)
                {
                    SearchChatSessions(newSearchText, newSearchSource);
                }
            });
        }

        private void LbChatSessions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Clearing clb with LoadData(null) before loading means a deselection, index -1,
                // leaves an empty message list.
                this.clb.ScrollToFirst();
                this.clb.LoadData(null);
                var item = this.lbChatSessions.SelectedItem as ChatSessionBase;
                if (item != null && item.Messages != null)
                {
                    this.clb.LoadData(item.Messages);
                    // A session with an empty message list still binds its header but shows the
                    // no-data panel.
                    if (item.Messages.Count() > 0)
                    {
                        this.noData.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        this.noData.Visibility = Visibility.Visible;
                    }
                    // Setting null first makes the bindings in gridChatSession refresh even when
                    // the same session object is assigned again.
                    this.gridChatSession.DataContext = null;
                    this.gridChatSession.DataContext = item;
                    // Logs the session's message file list joined with newlines.
                    string json = CommonHelper.CombineArrayString(item.Msg_file_list, "\n");
                    LogHelper.WriteLog("Session Messages json:"+json);
                }
                else
                {
                    this.noData.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("LbChatSessions_SelectionChanged exception", ex);
            }

        }

        /// <summary>
        /// Handles a session row's check box, whose DataContext is the session. Copies the box's
        /// state to every message of that session. It then recomputes cbAll only when its value
        /// differs, e.g. unchecking one of three fully checked sessions turns cbAll from true to
        /// null.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            bool isChecked = (bool)chk.IsChecked;
            ChatSessionBase cb = chk.DataContext as ChatSessionBase;
            if (cb != null && cb.Messages != null)
            {
                foreach (ChatMessageBase type in cb.Messages)
                {
                    type.IsSelected = isChecked;
                }
            }
            if (this.cbAll.IsChecked != isChecked)
            {
                this.cbAll.IsChecked = CheckAllSelected(this.lbChatSessions.ItemsSource);
            }
        }
        /// <summary>
        /// A session box that becomes mixed always makes the header recompute, which gives null
        /// unless every other condition says otherwise.
        /// </summary>
        private void CheckBox_Indeterminate(object sender, RoutedEventArgs e)
        {
            this.cbAll.IsChecked = CheckAllSelected(this.lbChatSessions.ItemsSource);
        }
        /// <summary>
        /// Returns false when nothing is checked, true when every session's IsAllSelected is true,
        /// and null otherwise. Example with states true, false, true: checkCount ends at 2, result
        /// is null, and 2 ≠ 3 keeps it null. One null state stops the loop with null. An empty list
        /// gives checkCount 0 == 0, so true. A source that is not an IEnumerable of ChatSessionBase
        /// gives false.
        /// </summary>
        private bool? CheckAllSelected(IEnumerable chatSessions)
        {
            bool? resault = false;
            IEnumerable<ChatSessionBase> dataList = chatSessions as IEnumerable<ChatSessionBase>;
            if (dataList != null)
            {
                var checkCount = 0;
                foreach (var item in dataList)
                {
                    if (item.IsAllSelected == null)
                    {
                        resault = null;
                        break;
                    }
                    else if (item.IsAllSelected == true)
                    {
                        // Any checked session makes the result mixed until the final count shows
                        // that all sessions are checked.
                        checkCount++;
                        resault = null;
                    }
                }
                if (checkCount == dataList.Count())
                {
                    resault = true;
                }
            }
            return resault;
        }
        /// <summary>
        /// Pushes the header state down to every listed session's IsAllSelected and to each of its
        /// messages' IsSelected.
        /// </summary>
        private void CbAll_Checked(object sender, RoutedEventArgs e)
        {
            IEnumerable<ChatSessionBase> dataList = this.lbChatSessions.ItemsSource as IEnumerable<ChatSessionBase>;
            if (dataList != null)
            {
                foreach (var i in dataList)
                {
                    i.IsAllSelected = this.cbAll.IsChecked;
                    if (i.Messages != null)
                    {
                        foreach (var j in i.Messages)
                        {
                            j.IsSelected = (bool)this.cbAll.IsChecked;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// clb reports the selected session's combined message state, which is written back to that
        /// session's IsAllSelected.
        /// </summary>
        private void clb_SelectItem(bool? obj)
        {
            (this.lbChatSessions.SelectedItem as ChatSessionBase).IsAllSelected = obj;
        }
        /// <summary>
        /// Export is refused only when the header is fully unchecked. A mixed (null) or true header
        /// opens the folder dialog through the base class.
        /// </summary>
        public override void ExportItems()
        {
            if (this.cbAll.IsChecked == false)
            {
                AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("please_select_the_files_you_need_to_export"));
            }
            else
            {
                base.OpenBrowserDialog("Message");
            }
        }

        /// <summary>
        /// Exports like ExportItemsInTask but writes each 100-entry page to disk as soon as it
        /// fills. It catches IOException around each copy separately and counts every selected
        /// message, including empty system messages.
        /// </summary>
        public void ExportItemsInTask2(string htmlpath, Action<double> updateprogress)
        {
            GroupMessageConverter converter = new GroupMessageConverter();
            converter.IsUseHighLightConverter = false;
            LastMessageTextConverter lastMessageCvt = new LastMessageTextConverter();
            lastMessageCvt.IsUseHighLightConverter = false;

            IEnumerable<ChatSessionBase> dataList = this.lbChatSessions.ItemsSource as IEnumerable<ChatSessionBase>;
            List<MessagesList> MessagesLstList = new List<MessagesList>();
            List<MessageDetailInfo> messDetailPerList = new List<MessageDetailInfo>();
            
            int allmsgcount = 0;
            // chatSessionId numbers only exported sessions. countPege is the page size, and
            // countPege2 counts pages written so far.
            int chatSessionId = 0;
            int msgpers = 0;
            int countPege = 100;
            int countPege2 = 0;
            bool diskOut = false;

            string mediaPath = Path.Combine(htmlpath, "media");

            //获取所有要导出的消息数
            foreach (var item in dataList)
            {
                // Counts selected messages in sessions that are not fully unchecked (true or
                // null). The count is the progress denominator.
                if (item.IsAllSelected != false && item.Messages != null)
                {
                    foreach (var msg in item.Messages)
                    {
                        if (msg.IsSelected)
                        {
                            allmsgcount += 1;
                        }
                    }
                }
            }

            foreach (var item in dataList)
            {
                // Waits on _autoResetEvent before each session, and again before each message, so
                // whoever signals it controls how the export proceeds.
                _autoResetEvent.WaitOne();
                //初始化msgfilelist 参数
                int tmpcount = 0;
                string tmptime = "";
                string tmpavatar = "";
                string tmpJsonName = "";
                string tmpJsonPath = "";
                string chatType = "personal";
                string tmpthumbnailPath = "";
                string tmpposition = "left";
                string tmpmembersWithPerson = "";
                if (item.IsGroup)
                {
                    chatType = "group";
                    string[] membersList = item.MemberInfos.ToArray();
                    string memstr = string.Join("\",\"", membersList.Select(EscapeJsString));
                    tmpmembersWithPerson = "\"" + memstr + "\"";
                }

                //合并自定义头像
                if (!item.HeadImage.StartsWith("/"))
                {
                    // The media folder is created only when the first file has to be copied.
                    if (!Directory.Exists(mediaPath))
                    {
                        Directory.CreateDirectory(mediaPath);
                    }
                    try
                    {
                        DirectoryHelper.CopyFileToFloder(item.HeadImage, mediaPath, "", true);
                        LogHelper.WriteLog("HeadImage to " + mediaPath);
                    }
                    catch (IOException ex)
                    {
                        LogHelper.WriteExceptionLog("HeadImage error"+ex.Message, ex);
                        // Any IOException during a copy is reported through
                        // NoEnoughSpaceException. diskOut is set and the loops are left, so no
                        // session list file is written.
                        NoEnoughSpaceException(mediaPath);
                        diskOut = true;
                        break;
                    }
                    
                    // Avatars whose path starts with "/" are not copied and keep an empty avatar.
                    // Others are referenced relative to the export folder under media.
                    tmpavatar = Path.Combine("media", DiskHelper.GetFileName(item.HeadImage, '_'));
                }
                if (diskOut)
                {
                    break;
                }

                if (item.Messages != null)
                {
                    // tmpcount is every message of the session, selected or not, and feeds total
                    // and the page count.
                    tmpcount = item.Messages.Count();
                }
                if (item.LastMessage != null)
                {
                    tmptime = item.LastMessage.SendTime.ToString("yyyy/MM/dd HH:mm:ss");
                    tmpthumbnailPath = lastMessageCvt.GetMessageText(item.LastMessage);
                }
                else
                {
                    tmpthumbnailPath = "";
                }
                if (item.IsAllSelected != false)
                {
                    //MessagesList:name avatar id msg type time total
                    MessagesLstList.Add(new MessagesList()
                    {
                        name = item.DisplayName,
                        avatar = tmpavatar,
                        id = chatSessionId,
                        msg = tmpthumbnailPath,
                        type = chatType,
                        time = tmptime,
                        total = tmpcount,
                    });
                    // Number of 100-message pages for tmpcount, rounded up: 250 gives 2 + 1 = 3,
                    // and 200 gives 2 + 0 = 2.
                    int filenaemarker = tmpcount / countPege + (tmpcount % countPege == 0 ? 0 : 1);
                    if (item.Messages != null)
                    {
                        foreach (var msg in item.Messages)
                        {
                            _autoResetEvent.WaitOne();
                            //初始化MessageDetailInfo
                            //MessageDetailInfo:identifier position time avatar type msg localPath mediaName mediaTime thumbPath mediaSize delete(adHTML)
                            string MsgmediaName = "";
                            // System messages are centred with position "conter" and an empty
                            // type. Messages sent by the owner go right, and all others go left.
                            string tmpmsgtype = GetMsgJsonType(msg.MessageType);
                            if (msg.IsSystemMessage)//系统消息 靠中
                            {
                                tmpposition = "conter";
                                tmpmsgtype = "";
                            }
                            else if (msg.IsFromMe)
                            {
                                tmpposition = "right";
                            }
                            else
                            {
                                tmpposition = "left";
                            }
                            // Unselected messages add nothing but still pass through the page and
                            // progress checks below.
                            if (msg.IsSelected)
                            {
                                string avtar = "";
                                //合并成员自定义头像
                                if (!msg.FromUserHeader.StartsWith("/"))
                                {
                                    if (!Directory.Exists(mediaPath))
                                    {
                                        Directory.CreateDirectory(mediaPath);
                                    }
                                    try
                                    {
                                        DirectoryHelper.CopyFileToFloder(msg.FromUserHeader, mediaPath, "", true);
                                    }
                                    catch (IOException ex)
                                    {
                                        LogHelper.WriteExceptionLog("UserHeader error"+ex.Message, ex);
                                        NoEnoughSpaceException(mediaPath);
                                        diskOut = true;
                                        break;
                                    }
                                    
                                    avtar = Path.Combine("media", DiskHelper.GetFileName(msg.FromUserHeader, '_'));
                                }
                                if (diskOut)
                                {
                                    break;
                                }
                                //合并语音 视频 附件 图片 文档
                                if (msg.MessageType == EnumMsgContentType.Video || msg.MessageType == EnumMsgContentType.Picture || msg.MessageType == EnumMsgContentType.Audio || msg.MessageType == EnumMsgContentType.GifImage || msg.MessageType == EnumMsgContentType.Document || msg.MessageType == EnumMsgContentType.Location)
                                {
                                    if (!Directory.Exists(mediaPath))
                                    {
                                        Directory.CreateDirectory(mediaPath);
                                    }
                                    if (msg.FilePath != null && msg.FilePath != "")
                                    {
                                        MsgmediaName = DiskHelper.GetFileName(msg.FilePath, '_');
                                        tmpJsonName = Path.Combine("media", MsgmediaName);
                                        try
                                        {
                                            DirectoryHelper.CopyFileToFloder(msg.FilePath, mediaPath, "", true);
                                        }
                                        catch (IOException ex)
                                        {
                                            LogHelper.WriteExceptionLog("Attachement error"+ex.Message, ex);
                                            NoEnoughSpaceException(mediaPath);
                                            diskOut = true;
                                            break;
                                        }
                                        
                                    }
                                }
                                if (diskOut)
                                {
                                    break;
                                }
                                // Documents keep no localPath, and mediaName carries the message
                                // text instead of the file name.
                                if(tmpmsgtype == "document")
                                {
                                    tmpJsonName = "";
                                    MsgmediaName = msg.MessageText;
                                }

                                //合并信息
                                MessageDetailInfo mem = new MessageDetailInfo()
                                {
                                    avatar = avtar,
                                    time = msg.SendTime.ToString("yyyy/MM/dd HH:mm:ss"),
                                    type = tmpmsgtype,
                                    msg = msg.MessageText,
                                    position = tmpposition,
                                    delete = "false",
                                    identifier = msg.FromUserID,
                                    mediaSize = ConvertFileSize(msg.FileSize),
                                    localPath = tmpJsonName,
                                    mediaName = MsgmediaName,
                                    thumbPath = tmpJsonName,
                                    mediaTime = ConvertToTime(msg.SecondDuration)
                                };
                                // msgpers counts exported entries for the progress rate.
                                msgpers++;
                                // For group messages of NoGroupMessageBase type, the text is
                                // replaced by GroupMessageConverter's output with highlighting
                                // turned off.
                                if (msg.IsGroupMessage && msg is NoGroupMessageBase)
                                {
                                    mem.msg = converter.Convert(msg, null, null, null).ToString();
                                }
                                messDetailPerList.Add(mem);
                            }
                            //超过100换一个文件
                            //MessagesList 100-1.ison..
                            if (tmpcount > 100 && filenaemarker > countPege2)
                            {
                                // For the first exported session with all 250 messages selected,
                                // the full pages go to "0-0" and "0-1". The last 50 are written
                                // after the loop as "0-2", which is filenaemarker - 1.
                                tmpJsonPath = string.Format("{0}-{1}", chatSessionId, countPege2);
                            }
                            if (messDetailPerList.Count == countPege)
                            {
                                WriteMsgDatailFile(DetailToJSON(item.DisplayName, tmpmembersWithPerson, messDetailPerList), Path.Combine(htmlpath, "Json"), tmpJsonPath);
                                messDetailPerList.Clear();
                                countPege2++;
                            }

                            // Rates of 1 or more are not reported. The final 100 is sent only
                            // after the list file has been written.
                            double rate = (double)msgpers / allmsgcount;
                            if (rate < 1 && updateprogress != null)
                            {
                                updateprogress(rate * 100);
                            }
                        }
                        if (diskOut)
                        {
                            break;
                        }
                        // Flushes the last, partly filled page of the session.
                        if (messDetailPerList.Count() != 0)
                        {
                            if (tmpcount > 100)
                            {
                                tmpJsonPath = string.Format("{0}-{1}", chatSessionId, filenaemarker - 1);
                            }
                            else
                            {
                                tmpJsonPath = chatSessionId + "";
                            }
                            WriteMsgDatailFile(DetailToJSON(item.DisplayName, tmpmembersWithPerson, messDetailPerList), Path.Combine(htmlpath, "Json"), tmpJsonPath);
                        }
                        chatSessionId++;
                        messDetailPerList.Clear();
                    }
                    // Cancellation is checked only after a whole session has been processed.
                    if (_isCancelled)
                    {
                        break;
                    }
                }
            }
            if (diskOut || _isCancelled)
            {
                return;
            }
            // The session list is written last, into htmlpath, and only when the export was
            // neither cancelled nor stopped by a disk error.
            WriteToMsgListFile(ListToJSON(MessagesLstList), htmlpath, ".json");
            if (updateprogress != null)
            {
                updateprogress(100);
            }
        }

        /// <summary>
        /// Reuses the WPF value converter outside a binding, passing null for target type,
        /// parameter and culture.
        /// </summary>
        private string ConvertFileSize(object value)
        {
            return new StorageConverter().Convert(value, null, null, null).ToString();
        }
        /// <summary>
        /// Same pattern with DurationConverter, turning the duration in seconds into display text.
        /// </summary>
        private string ConvertToTime(object value)
        {
            DurationConverter dcv = new DurationConverter();
            return dcv.Convert(value, null, null, null).ToString();
        }
        /// <summary>
        /// Maps a content type to the type string used in the JSON. Sticker shares "photo",
        /// WhatsAppSticker shares "video", and any type not listed becomes "text".
        /// </summary>
        private string GetMsgJsonType(EnumMsgContentType type)
        {
            string resault;
            switch (type)
            {
                case EnumMsgContentType.Picture:
                case EnumMsgContentType.GifImage:
                case EnumMsgContentType.Sticker:
                    resault = "photo";
                    break;
                case EnumMsgContentType.Video:
                case EnumMsgContentType.ShortVideo:
                case EnumMsgContentType.WhatsAppSticker:
                    resault = "video";
                    break;
                case EnumMsgContentType.Audio:
                    resault = "audio";
                    break;
                case EnumMsgContentType.Document:
                    resault = "document";
                    break;
                case EnumMsgContentType.WeChatRedPacket:
                case EnumMsgContentType.QQRedPacket:
                    resault = "red packet";
                    break;
                case EnumMsgContentType.VideoVoip:
                    resault = "videoCall";
                    break;
                case EnumMsgContentType.VoipCall:
                    resault = "voiceCall";
                    break;
                case EnumMsgContentType.Location:
                    resault = "location";
                    break;
                case EnumMsgContentType.VCard:
                    resault = "contact";
                    break;
                default:
                    resault = "text";
                    break;
            }
            return resault;
        }
        private void TSButtonMember_Click(object sender, RoutedEventArgs e)
        {
            var datacontext = (sender as FrameworkElement).DataContext as ChatSessionBase;
            // Opens GroupAccountView for the clicked session's display name and group members.
            WinDialog.ShowDialog(new GroupAccountView(datacontext.DisplayName, datacontext.GroupMemberList), 560);
        }

        private void Bd_MouseEnter(object sender, MouseEventArgs e)
        {
            // Looks only at the second visual child of the hovered element, and shows it only when
            // it is named bdCopy.
            FrameworkElement fe = VisualTreeHelper.GetChild(sender as DependencyObject, 1) as FrameworkElement;
            if (fe != null && fe.Name == "bdCopy")
            {
                fe.Visibility = Visibility.Visible;
            }
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hides the same bdCopy child again when the pointer leaves.
            FrameworkElement fe = VisualTreeHelper.GetChild(sender as DependencyObject, 1) as FrameworkElement;
            if (fe != null && fe.Name == "bdCopy")
            {
                fe.Visibility = Visibility.Collapsed;
            }
        }

        private void BdCopy_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ChatMessageBase datacontext = (sender as FrameworkElement).DataContext as ChatMessageBase;
                if(datacontext != null)
                {
                    // Copies the message text, or an empty string when it is null. A COMException
                    // from the clipboard is swallowed.
                    Clipboard.SetText(datacontext.MessageText ?? "");
                }
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
            }
            finally
            {
                // Marked handled in every case, so the click does not also reach the message row.
                e.Handled = true;
            }
        }


        /// <summary>
        /// Exports the checked sessions. Each session's entry comes from GetChatSessionJsonData and
        /// each message entry from GetMsgJsonData, which also copy the files. A session's pages are
        /// collected in memory and written once the session is complete. Any IOException from those
        /// copies or writes ends the whole export as out of space. The session list file is written
        /// only when nothing failed and nothing was cancelled.
        /// </summary>
        public override void ExportItemsInTask(string htmlpath, Action<double> updateprogress)
        {
            GroupMessageConverter converter = new GroupMessageConverter();
            converter.IsUseHighLightConverter = false;
            LastMessageTextConverter lastMessageCvt = new LastMessageTextConverter();
            lastMessageCvt.IsUseHighLightConverter = false;

            IEnumerable<ChatSessionBase> dataList = this.lbChatSessions.ItemsSource as IEnumerable<ChatSessionBase>;
            List<MessagesList> MessagesLstList = new List<MessagesList>();
            List<MessageDetailInfo> messDetailPerList = new List<MessageDetailInfo>();

            // Floored to 1 when nothing qualifies, so the progress rate never divides by zero.
            int allmsgcount = GetALLSelectedMessageCount(dataList);
            int chatSessionId = 0;
            int msgpers = 0;
            int countPege = 100;
            bool diskOut = false;

            string mediaPath = Path.Combine(htmlpath, "media");
            string jsonPath = Path.Combine(htmlpath, "Json");

            foreach (var item in dataList)
            {
                // Waits for the signal, then stops before the next session if the export was
                // cancelled.
                _autoResetEvent.WaitOne();
                if (_isCancelled)
                {
                    break;
                }
                // This try covers the copies inside the helper methods and the page writes, so a
                // full disk anywhere in a session lands in the IOException catch below.
                try
                {
                    //初始化msgfilelist 参数
                    if (item.IsAllSelected != false)
                    {
                        // Also copies the session avatar. The id comes from the counter here,
                        // because the helper does not set it.
                        MessagesList chatSessionDataItem = GetChatSessionJsonData(item, lastMessageCvt, mediaPath);
                        chatSessionDataItem.id = chatSessionId;
                        MessagesLstList.Add(chatSessionDataItem);

                        string tmpmembersWithPerson = "";
                        if (item.IsGroup)
                        {
                            // The helper always produces "personal", so groups are retyped here.
                            chatSessionDataItem.type = "group";
                            // Builds the member names as a quoted, comma-separated JSON fragment.
                            // For example, a and b become "a","b"; quotes in names are escaped.
                            string[] membersList = item.MemberInfos.ToArray();
                            string memstr = string.Join("\",\"", membersList.Select(EscapeJsString));
                            tmpmembersWithPerson = "\"" + memstr + "\"";
                        }

                        //获取消息列表
                        if (item.Messages != null)
                        {
                            // Holds this session's pages as JSON strings. Nothing is written until
                            // all its messages have been read.
                            List<string> MesJson = new List<string>();
                            //初始化单定单个对象数组
                            foreach (var msg in item.Messages)
                            {
                                // A cancel breaks out of the message loop, and the check after the
                                // loop then leaves the session loop too.
                                _autoResetEvent.WaitOne();
                                if (_isCancelled)
                                {
                                    break;
                                }
                                //准备每个聊天对象
                                if (msg.IsSelected)
                                {
                                    // Empty system messages come back as null and are neither
                                    // exported nor counted, which matches
                                    // GetALLSelectedMessageCount and GetSingleMessageCount.
                                    MessageDetailInfo detailItem = GetMsgJsonData(msg, mediaPath);
                                    if (detailItem != null)
                                    {
                                        msgpers++;
                                        if (msg.IsGroupMessage && msg is NoGroupMessageBase)
                                        {
                                            detailItem.msg = converter.Convert(msg, null, null, null).ToString();
                                        }
                                        messDetailPerList.Add(detailItem);
                                    }
                                }
                                //超过100就写入文件//这步是限制每个文件大小
                                if (messDetailPerList.Count == countPege)
                                {
                                    // A full page of 100 entries is closed off as one JSON string.
                                    MesJson.Add(DetailToJSON(item.DisplayName, tmpmembersWithPerson, messDetailPerList));
                                    messDetailPerList.Clear();
                                }
                                // For example, 40 exported out of 200 reports 20.
                                double rate = (double)msgpers / allmsgcount;
                                if (rate < 1 && updateprogress != null)
                                {
                                    updateprogress(rate * 100);
                                }
                            }
                            // Leaves the whole export, so no session list file is written.
                            if (diskOut || _isCancelled)
                            {
                                break;
                            }
                            if (messDetailPerList.Count > 0)
                            {
                                MesJson.Add(DetailToJSON(item.DisplayName, tmpmembersWithPerson, messDetailPerList));
                                messDetailPerList.Clear();
                            }
                            // One page is written as "3"; three pages as "3-0", "3-1" and "3-2".
                            // With no selected messages there are no pages, and nothing is
                            // written.
                            if (MesJson.Count == 1)
                            {
                                WriteMsgDatailFile(MesJson[0], jsonPath, chatSessionId + "");
                            }
                            else
                            {
                                for (int i = 0; i < MesJson.Count; i++)
                                {
                                    WriteMsgDatailFile(MesJson[i], jsonPath, string.Format("{0}-{1}", chatSessionId, i));
                                }
                            }
                            // Ids count only the sessions that get exported, so the id assigned at
                            // 865 must match the page file names. A selected session with null
                            // Messages still gets a list entry with this id but no page file.
                        }
                        chatSessionId++;
                    }
                }
                catch (IOException ex)
                {
                    // Logged with the export folder, and the user is notified through
                    // NoEnoughSpaceException.
                    LogHelper.WriteLog("Export Message no EnoughSpace"+ htmlpath);
                    NoEnoughSpaceException(htmlpath);
                    diskOut = true;
                    break;
                }
            }
            if (diskOut || _isCancelled)
            {
                return;
            }
            WriteToMsgListFile(ListToJSON(MessagesLstList), htmlpath, ".json");
            Thread.Sleep(100);
            if (updateprogress != null)
            {
                updateprogress(100);
            }
        }

        private MessageDetailInfo GetMsgJsonData(ChatMessageBase msgdata, string mediaPath)
        {
            // A system message with empty text yields no entry.
            if (msgdata.IsSystemMessage && msgdata.MessageText == "")
            {
                return null;
            }
            else
            {
                MessageDetailInfo messageItem = new MessageDetailInfo()
                {
                    time = msgdata.SendTime.ToString("yyyy/MM/dd HH:mm:ss"),
                    msg = msgdata.MessageText,
                    delete = "false",
                    identifier = msgdata.FromUserID,
                    mediaSize = ConvertFileSize(msgdata.FileSize),
                    mediaTime = ConvertToTime(msgdata.SecondDuration)
                };
                string tmpmsgtype = GetMsgJsonType(msgdata.MessageType);
                if (msgdata.IsSystemMessage)//系统消息 靠中
                {
                    messageItem.position = "conter";
                    tmpmsgtype = "";
                }
                else if (msgdata.IsFromMe)
                {
                    messageItem.position = "right";
                }
                else
                {
                    messageItem.position = "left";
                }

                // Header paths starting with "/" are not copied and give an empty avatar. Other
                // paths are copied into media and referenced as media/<name>.
                if (!msgdata.FromUserHeader.StartsWith("/"))
                {
                    DirectoryHelper.CopyFileToFloder(msgdata.FromUserHeader, mediaPath, "", false);
                    messageItem.avatar = Path.Combine("media", DiskHelper.GetFileName(msgdata.FromUserHeader,'_'));
                }
                else
                {
                    messageItem.avatar = "";
                }
                string tmpJsonName = "";
                string tmpthumbnailPath = "";
                string tmpmediaName = "";
                string tmpthumbFileName = "";
                // For these six types, the file and its thumbnail are copied separately, each only
                // when its path is non-empty.
                if (msgdata.MessageType == EnumMsgContentType.Video || msgdata.MessageType == EnumMsgContentType.Picture || msgdata.MessageType == EnumMsgContentType.Audio || msgdata.MessageType == EnumMsgContentType.GifImage || msgdata.MessageType == EnumMsgContentType.Document || msgdata.MessageType == EnumMsgContentType.Location)
                {
                    if (msgdata.FilePath != null && msgdata.FilePath != "")
                    {
                        tmpmediaName = DiskHelper.GetFileName(msgdata.FilePath, '_');
                        tmpJsonName = Path.Combine("media", tmpmediaName);
                        DirectoryHelper.CopyFileToFloder(msgdata.FilePath, mediaPath, "", false);
                    }
                    if (msgdata.ThumbPath != null && msgdata.ThumbPath != "")
                    {
                        tmpthumbFileName =DiskHelper.GetFileName(msgdata.ThumbPath, '_');
                        tmpthumbnailPath = Path.Combine("media", tmpthumbFileName);
                        DirectoryHelper.CopyFileToFloder(msgdata.ThumbPath, mediaPath, "", false);
                    }
                }
                // Documents drop localPath and use the message text as mediaName, while the copied
                // file stays in media.
                if (tmpmsgtype == "document")
                {
                    tmpJsonName = "";
                    tmpmediaName = msgdata.MessageText;
                }
                messageItem.type = tmpmsgtype;
                messageItem.localPath = tmpJsonName;
                messageItem.thumbPath = tmpthumbnailPath;
                messageItem.mediaName = tmpmediaName;

                return messageItem;
            }
        }

        /// <summary>
        /// Builds one session's list entry: its name, avatar copied into media, selected message
        /// count, last message time and preview text. The caller fills in id and the group type.
        /// </summary>
        private MessagesList GetChatSessionJsonData(ChatSessionBase chatSession, LastMessageTextConverter lastMessageCvt, string mediaPath)
        {
            MessagesList chatSessionDataItem = new MessagesList()
            {
                name = chatSession.DisplayName,
                type = "personal",
            };

            if (!chatSession.HeadImage.StartsWith("/"))
            {
                if (!Directory.Exists(mediaPath))
                {
                    Directory.CreateDirectory(mediaPath);
                }
                DirectoryHelper.CopyFileToFloder(chatSession.HeadImage, mediaPath, "", false);
                chatSessionDataItem.avatar = Path.Combine("media", DiskHelper.GetFileName(chatSession.HeadImage,'_'));
            }
            else
            {
                chatSessionDataItem.avatar = "";
            }
            if (chatSession.Messages != null)
            {
                // Counts only selected messages that are not empty system messages, so total
                // equals the number of entries written to that session's pages.
                chatSessionDataItem.total = GetSingleMessageCount(chatSession);
            }
            if (chatSession.LastMessage != null)
            {
                chatSessionDataItem.time = chatSession.LastMessage.SendTime.ToString("yyyy/MM/dd HH:mm:ss");
                chatSessionDataItem.msg = lastMessageCvt.GetMessageText(chatSession.LastMessage);
            }
            return chatSessionDataItem;
        }

        /// <summary>
        /// Counts the session's selected messages, leaving out empty system messages. Exceptions
        /// are swallowed, and the count reached so far is returned.
        /// </summary>
        private int GetSingleMessageCount(ChatSessionBase dataList)
        {
            int msgcount = 0;
            try
            {
                if (dataList.Messages != null)
                {
                    foreach (var item in dataList.Messages)
                    {
                        if (item.IsSelected)
                        {
                            if (!(item.IsSystemMessage && item.MessageText == ""))
                                msgcount++;
                        }
                    }
                }
            }
            catch
            {
            }
            return msgcount;
        }
        /// <summary>
        /// Counts, across sessions not fully unchecked, the selected messages that GetMsgJsonData
        /// will export. Exceptions during enumeration are swallowed, keeping the partial count.
        /// </summary>
        private int GetALLSelectedMessageCount(IEnumerable<ChatSessionBase> dataList)
        {
            int msgcount = 0;
            try
            {
                foreach (var item in dataList)
                {
                    if (item.IsAllSelected != false && item.Messages != null)
                    {
                        foreach (var msg in item.Messages)
                        {
                            if (msg.IsSelected)
                            {
                                if (!(msg.IsSystemMessage && msg.MessageText == ""))
                                    msgcount++;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            if(msgcount == 0)
            {
                // Zero becomes 1 because the result is used as a divisor for the progress rate.
                msgcount = 1;
            }
            return msgcount;
        }
    }
}
