using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using TS.Common.Helper;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Analysis
{
    /// <summary>
    /// Reads one chat app's data out of a backup folder into the accounts, chats, contacts and media
    /// lists of the backup viewer. Each app's view model reads its own database in ParseBackup; an
    /// iOS backup's files are found through its Manifest.db, those of any other folder by the end
    /// of their path.
    /// </summary>
    public abstract class AnalysisBackupViewModel<T> : ProcessViewModelBase<T>
        where T : AnalysisViewData, new()
    {
        /// <summary>
        /// Result code of a run that found no data of the app in the backup.
        /// </summary>
        public const int NoDataCode = 1;

        private static readonly BackupAnalysisType[] MediaTypes = { BackupAnalysisType.Photo, BackupAnalysisType.Video, BackupAnalysisType.Sticker, BackupAnalysisType.Audio, BackupAnalysisType.Document, BackupAnalysisType.File, BackupAnalysisType.LinksType };

        private static readonly Regex UrlRegex = new Regex(@"(https?://|www\.)[^\s""'<>]+", RegexOptions.IgnoreCase);

        private static readonly DateTime AppleEpoch = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly Dictionary<string, List<KeyValuePair<string, string>>> _files = new Dictionary<string, List<KeyValuePair<string, string>>>();

        public AnalysisBackupViewModel()
        {
            foreach (BackupAnalysisType type in MediaTypes)
            {
                ViewData.MediaFiles[type] = new List<ChatMessageBase>();
            }
        }

        /// <summary>
        /// Raised after a run that read the backup completely.
        /// </summary>
        public event Action ParseDataSuccessUpdateAction;

        /// <summary>
        /// The backup folder of the current run.
        /// </summary>
        protected string BackupPath { get; private set; }

        /// <summary>
        /// Reads the backup on a worker thread; the result goes to the hub (0, NoDataCode, or
        /// CoreTransfer_OperationStop after StopAnalysis).
        /// </summary>
        public void StartAnalysis(string path)
        {
            RunInBackground(() => RunAnalysis(path));
        }

        public void StopAnalysis()
        {
            Stop();
        }

        /// <summary>
        /// Clears every selection, so the viewer starts unselected when it shows the same backup again.
        /// </summary>
        public void ResetSelected()
        {
            foreach (ChatAccount account in ViewData.Accounts)
            {
                account.Users.ForEach(u => u.IsSelected = false);
                account.Sessions.ForEach(s => s.IsAllSelected = false);
            }
            foreach (List<ChatMessageBase> items in ViewData.MediaFiles.Values)
            {
                items.ForEach(m => m.IsSelected = false);
            }
        }

        /// <summary>
        /// Reads the app's data of the backup into ViewData.Accounts; false when the backup holds none.
        /// </summary>
        protected abstract bool ParseBackup(string path);

        private int RunAnalysis(string path)
        {
            ViewData.Accounts.Clear();
            _files.Clear();
            foreach (List<ChatMessageBase> items in ViewData.MediaFiles.Values)
            {
                items.Clear();
            }
            try
            {
                BackupPath = path;
                if (!ParseBackup(path))
                {
                    return NoDataCode;
                }
                ReportProgress(100, false);
                SortOutItems();
            }
            catch (OperationCanceledException)
            {
                return ConstMsgCode.CoreTransfer_OperationStop;
            }
            ParseDataSuccessUpdateAction?.Invoke();
            return ConstMsgCode.OK;
        }

        /// <summary>
        /// Orders the chats by their last message, gives chats without a name or picture the viewer's
        /// defaults (AnalysisHelper), and files the attachments and links of every message under the
        /// viewer's categories (the second phase of the progress).
        /// </summary>
        private void SortOutItems()
        {
            List<ChatSessionBase> sessions = ViewData.Accounts.SelectMany(a => a.Sessions).ToList();
            int done = 0;
            foreach (ChatAccount account in ViewData.Accounts)
            {
                account.Sessions = account.Sessions.OrderByDescending(s => s.LastMessage == null ? DateTime.MinValue : s.LastMessage.SendTime).ToList();
            }
            foreach (ChatSessionBase session in sessions)
            {
                CheckStopped();
                session.HeadImage = session.HeadImage ?? (session.IsGroup ? AnalysisHelper.DefaultGroupImage : AnalysisHelper.DefaultUserImage) ?? string.Empty;
                session.DisplayName = session.DisplayName ?? (session.IsGroup ? AnalysisHelper.DefaultGroupName : AnalysisHelper.DefaultUserName);
                if (session.IsGroup)
                {
                    session.GroupMemberList = session.MemberInfos.Count == 0 ? AnalysisHelper.DefaultGroupNoMember : string.Join(", ", session.MemberInfos);
                }
                session.Messages = session.Messages.OrderBy(m => m.SendTime).ToList();
                foreach (ChatMessageBase msg in session.Messages)
                {
                    msg.FromUserHeader = msg.FromUserHeader ?? AnalysisHelper.DefaultUserImage ?? string.Empty;
                    msg.IsGroupMessage = session.IsGroup;
                    BackupAnalysisType? type = GetMediaType(msg.MessageType);
                    if (type.HasValue && !string.IsNullOrEmpty(msg.FilePath))
                    {
                        ViewData.MediaFiles[type.Value].Add(msg);
                    }
                    else if (msg.MessageType == EnumMsgContentType.Text && !string.IsNullOrEmpty(msg.MessageText))
                    {
                        foreach (Match link in UrlRegex.Matches(msg.MessageText))
                        {
                            ViewData.MediaFiles[BackupAnalysisType.LinksType].Add(new ChatMessageBase { MessageText = link.Value, Description = msg.MessageText, SendTime = msg.SendTime, FromUserID = msg.FromUserID, IsFromMe = msg.IsFromMe, FromUserHeader = string.Empty });
                        }
                    }
                }
                done++;
                ReportProgress(100.0 * done / sessions.Count, true);
            }
        }

        private static BackupAnalysisType? GetMediaType(EnumMsgContentType type)
        {
            switch (type)
            {
                case EnumMsgContentType.Picture:
                case EnumMsgContentType.GifImage:
                    return BackupAnalysisType.Photo;
                case EnumMsgContentType.Video:
                case EnumMsgContentType.ShortVideo:
                    return BackupAnalysisType.Video;
                case EnumMsgContentType.Sticker:
                case EnumMsgContentType.WhatsAppSticker:
                    return BackupAnalysisType.Sticker;
                case EnumMsgContentType.Audio:
                case EnumMsgContentType.Voice:
                    return BackupAnalysisType.Audio;
                case EnumMsgContentType.Document:
                    return BackupAnalysisType.Document;
                case EnumMsgContentType.File:
                    return BackupAnalysisType.File;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds an account with those of its chats that hold messages; accounts are numbered from 1.
        /// </summary>
        protected ChatAccount AddAccount(IEnumerable<ChatSessionBase> sessions, string name = null)
        {
            ChatAccount account = new ChatAccount { Account_name = name, Account_Index = ViewData.Accounts.Count + 1, Sessions = sessions.Where(s => s.Messages.Count > 0).ToList() };
            ViewData.Accounts.Add(account);
            return account;
        }

        /// <summary>
        /// Reports the run's progress; the second phase is marked POST.
        /// </summary>
        protected void ReportProgress(double percent, bool isPost)
        {
            VMActionProgressUpdated?.Invoke(percent, new RunInfo(0, isPost ? (object)EnumOperateType_Transfer.POST : null, (int)percent, 100));
        }

        /// <summary>
        /// Stops the parser of a run the user stopped.
        /// </summary>
        protected void CheckStopped()
        {
            if (ViewData.IsStopping)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// A file of the app in the backup whose path ends with the relative path: through the
        /// Manifest.db of an iOS backup (files stored under their hashed id), else in the folder;
        /// null when the backup lacks it.
        /// </summary>
        protected string FindBackupFile(string domain, string relativePath)
        {
            return FindBackupFiles(domain, relativePath).Select(f => f.Value).FirstOrDefault();
        }

        /// <summary>
        /// The app's files whose relative path ends with the pattern ('%' for any text), as relative
        /// path → file on disk, the shortest path first.
        /// </summary>
        protected List<KeyValuePair<string, string>> FindBackupFiles(string domain, string relativePathPattern)
        {
            Regex pattern = new Regex("(^|/)" + Regex.Escape(relativePathPattern).Replace("%", ".*") + "$", RegexOptions.IgnoreCase);
            return DomainFiles(domain).Where(f => pattern.IsMatch(f.Key)).OrderBy(f => f.Key.Length).ToList();
        }

        /// <summary>
        /// The files of the domain (an iOS backup's Manifest.db lists them, stored under their hashed
        /// id), or of the whole folder when the backup has no Manifest.db; read once a run.
        /// </summary>
        private List<KeyValuePair<string, string>> DomainFiles(string domain)
        {
            List<KeyValuePair<string, string>> files;
            string manifest = Path.Combine(BackupPath, "Manifest.db");
            string key = File.Exists(manifest) ? domain ?? string.Empty : string.Empty;
            if (_files.TryGetValue(key, out files))
            {
                return files;
            }
            files = File.Exists(manifest) ? BackupFolderHelper.IOSBackupFiles(BackupPath, domain)
                : Directory.GetFiles(BackupPath, "*", SearchOption.AllDirectories).Select(file => new KeyValuePair<string, string>(Path.GetRelativePath(BackupPath, file).Replace('\\', '/'), file)).ToList();
            files.RemoveAll(f => !File.Exists(f.Value));
            _files[key] = files;
            return files;
        }

        protected static DataTable Query(string database, string sql)
        {
            using (SQLiteHelper helper = new SQLiteHelper(database))
            {
                return helper.ExecuteDataTable(sql);
            }
        }

        protected static bool HasTable(string database, string table)
        {
            using (SQLiteHelper helper = new SQLiteHelper(database))
            {
                return helper.TableExists(table);
            }
        }

        protected static string Text(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? Convert.ToString(row[column]) : null;
        }

        protected static long Number(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? Convert.ToInt64(row[column]) : 0;
        }

        /// <summary>
        /// The kind of a message from the app's own type number; text when the number is unknown.
        /// </summary>
        protected static EnumMsgContentType MessageType(Dictionary<long, EnumMsgContentType> types, long value)
        {
            EnumMsgContentType type;
            return types.TryGetValue(value, out type) ? type : EnumMsgContentType.Text;
        }

        /// <summary>
        /// A Core Data date (seconds since 2001-01-01 UTC) in local time.
        /// </summary>
        protected static DateTime FromAppleTime(DataRow row, string column)
        {
            return row[column] == DBNull.Value ? DateTime.MinValue : AppleEpoch.AddSeconds(Convert.ToDouble(row[column])).ToLocalTime();
        }

        /// <summary>
        /// A Unix time in milliseconds in local time.
        /// </summary>
        protected static DateTime FromUnixMilliseconds(DataRow row, string column)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(Number(row, column)).LocalDateTime;
        }

        /// <summary>
        /// Points a message at its attachment; the name shown is the attachment's own unless the
        /// message has a caption.
        /// </summary>
        protected static void SetAttachment(ChatMessageBase msg, string file, string name)
        {
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                return;
            }
            msg.FilePath = file;
            msg.FileSize = new FileInfo(file).Length;
            msg.FileExtention = Path.GetExtension(name ?? string.Empty).TrimStart('.').ToLowerInvariant();
            if (string.IsNullOrEmpty(msg.MessageText))
            {
                msg.MessageText = name;
            }
        }
    }
}
