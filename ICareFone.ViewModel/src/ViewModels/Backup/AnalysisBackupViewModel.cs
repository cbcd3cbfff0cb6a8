/*
 * Analyses a device backup folder through NamedPipeDataRecovery and gathers the results into
 * per-RestoreOptionType lists held in ViewData, then saves those lists to cache files and loads
 * them back. A caller picks the scan types in one of three ways: from a UserDataType bit mask,
 * from a list of RestoreOptionType, or by asking for all of them. Start then clears the previous
 * state and runs the recovery process. That process hands JSON payloads to analysisCallback, which
 * passes each one to a matching parser; the parser appends into the shared lists that GetItems
 * returns. After the process returns, Start adds contacts and bookmarks parsed straight from the
 * backup path and reports item counts. SaveCache writes the lists to '<type>.RestoreOptionType'
 * files ('_Sort' for the sort store) and empties memory, so only GetCache brings the data back,
 * and IsValidMessageCache and IsValidPhotoCache check those files' text first.
 */
namespace ICareFone.ViewModel.ViewModels.Backup
{
    using ICareFone.ViewModel.Enums;
    using ICareFone.ViewModel.Helpers;
    using ICareFone.ViewModel.VMDatas;
    using ICareFone.ViewModel.VMDataModels.BackupDataModels;
    using ICareFone.ViewModel.VMJsonData;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using TS.Common.Helper;
    using TS.Foundation.Data;
    using TS.Foundation.Data.Photo;
    using TS.Foundation.Data.Restore;
    using TS.Foundation.Enums;
    using TS.Foundation.Helper;
    using TS.Service.NamedPipes;

    /// <summary>
    /// Keeps state across one analysis run and across the save and load cycle.
    /// ViewData.ISelectableDatas is the main store, keyed by RestoreOptionType, and
    /// ViewData.ISelectableSortDatas holds the secondary lists that some parsers also fill.
    /// ISelectableDatas is emptied at the start of each run, by SaveCache and by GetCache.
    /// </summary>
    public class AnalysisBackupViewModel : ViewModelBase<AnalysisVMData>
    {
        /// <summary>
        /// Static, so the mask set by the last InitDatas call is shared by every instance. The
        /// BackupAnalysis overloads that skip InitDatas leave it unchanged, and analysisCallback
        /// reads it only to decide whether ChatContacts payloads are parsed.
        /// </summary>
        private static UInt32 checkOptions;
        /// <summary>
        /// Backup path given to the contact, bookmark and photo parsers; every BackupAnalysis
        /// overload sets it before Start runs.
        /// </summary>
        private string curBackupFolder = string.Empty;
        /// <summary>
        /// Temp folder shared with the recovery process. It stays empty until the first run sets it
        /// inside Start's worker, and ClearCacheFiles and IsExistCacheFolder read it.
        /// </summary>
        private string temppath = "";
        /// <summary>
        /// Callback types already seen in the current run, so each type other than RestoreInfo is
        /// logged once per run; Start clears it.
        /// </summary>
        private List<EnumCallbackType> _AnalysisingCallbackType = new List<EnumCallbackType>();

        /// <summary>
        /// Called with false when a run begins and with true from Start's finally block when it
        /// ends, so the caller can lock its buttons for the run's length.
        /// </summary>
        public Action<bool> SetFunctionButtonsIsEnableAction;

        /// <summary>
        /// Set to true only when the recovery process returned 0 and the user did not stop the run;
        /// Start resets it to false first.
        /// </summary>
        public bool DataAnalysiSuccess { get; set; }
        /// <summary>
        /// False while a run is in progress; Start's finally block sets it back to true even when
        /// the run throws.
        /// </summary>
        public bool CurrentAnalysisCompleted { get; set; }

        /// <summary>
        /// Suffix of every cache file. SaveCache writes '&lt;type&gt;.RestoreOptionType', e.g.
        /// 'Contacts.RestoreOptionType', and GetCache and the IsValid checks list files by this
        /// ending.
        /// </summary>
        private string fileExtent = ".RestoreOptionType";
        /// <summary>
        /// Placed before fileExtent for the sort store, e.g. 'Photos_Sort.RestoreOptionType'.
        /// GetCache strips it to tell the two stores apart.
        /// </summary>
        private string sortFileExtent = "_Sort";

        public AnalysisBackupViewModel()
        {
            // Marked complete up front, so a caller polling this flag sees no run in progress
            // before the first Start.
            CurrentAnalysisCompleted = true;
        }

        /// <summary>
        /// Stores the mask and the backup path, then turns the mask into scan types in
        /// AnalysisOptions' fixed order. Example: Contacts | Messages gives [Contacts, SMS], and
        /// Photos alone gives [Photos, PhotoAlbum].
        /// </summary>
        public List<EnumScanType> InitDatas(string backupFolder, UInt32 uiOptions)
        {
            checkOptions = uiOptions;
            this.curBackupFolder = backupFolder;
            List<EnumScanType> scanTypes = new List<EnumScanType>();

            this.AnalysisOptions(uiOptions, ref scanTypes);
            // A zero mask, or a mask with no recognised UserDataType bit, leaves the list empty,
            // and the list is then replaced by All, so everything is scanned.
            if(scanTypes.Count < 1)
            {
                scanTypes.Add(EnumScanType.All);
            }
            return scanTypes;
        }

        /// <summary>
        /// Scan driven by a UserDataType mask; this is the only overload that updates checkOptions.
        /// </summary>
        public virtual void BackupAnalysis(string backupFolder, UInt32 uiOptions)
        {
            List<EnumScanType> scanTypes = this.InitDatas(backupFolder, uiOptions);
            this.Start(backupFolder, scanTypes);
        }

        /// <summary>
        /// Scans everything. checkOptions keeps its previous value, so ChatContacts payloads are
        /// parsed only if an earlier InitDatas call set the Contacts bit.
        /// </summary>
        public virtual void BackupAnalysis(string backupFolder)
        {
            this.curBackupFolder = backupFolder;
            List<EnumScanType> scanTypes = new List<EnumScanType>();
            scanTypes.Add(EnumScanType.All);

            this.Start(backupFolder, scanTypes);
        }

        /// <summary>
        /// Builds scan types from restore options. Attachment options map to the same scan type as
        /// their parent, so [Messages, SMSAttachment] gives [SMS, SMS] with the duplicate kept. An
        /// empty input reaches Start empty, without the All fallback that InitDatas applies.
        /// </summary>
        public void BackupAnalysis(string path, List<RestoreOptionType> itemTypes)
        {
            this.curBackupFolder = path;
            List<EnumScanType> scanTypes = new List<EnumScanType>();
            foreach (RestoreOptionType restoreOptionType in itemTypes)
            {
                scanTypes.Add(this.SwitchToScanType(restoreOptionType));
            }
            this.Start(path, scanTypes);
        }

        /// <summary>
        /// Maps one restore option to the scan type that produces it. Each attachment option shares
        /// its parent's scan type, and AppDocuments maps to AppFiles. Any option not listed, such
        /// as SafariHistory or eBooks, falls back to All, which also makes Start parse contacts and
        /// bookmarks.
        /// </summary>
        protected EnumScanType SwitchToScanType(RestoreOptionType restoreOptionType)
        {
            var scanType = EnumScanType.All;
            switch (restoreOptionType)
            {
                case RestoreOptionType.Contacts:
                    scanType = EnumScanType.Contacts;
                    break;
                case RestoreOptionType.Messages:
                    scanType = EnumScanType.SMS;
                    break;
                case RestoreOptionType.SMSAttachment:
                    scanType = EnumScanType.SMS;
                    break;
                case RestoreOptionType.Notes:
                    scanType = EnumScanType.Note;
                    break;
                case RestoreOptionType.NoteAttachments:
                    scanType = EnumScanType.Note;
                    break;
                case RestoreOptionType.CallHistory:
                    scanType = EnumScanType.CallHistory;
                    break;
                case RestoreOptionType.VoiceMails:
                    scanType = EnumScanType.Voicemail;
                    break;
                case RestoreOptionType.Voicememo:
                    scanType = EnumScanType.Voicememo;
                    break;
                case RestoreOptionType.Calendar:
                    scanType = EnumScanType.Calendar;
                    break;
                case RestoreOptionType.Reminder:
                    scanType = EnumScanType.Reminder;
                    break;
                case RestoreOptionType.Photos:
                    scanType = EnumScanType.Photos;
                    break;
                case RestoreOptionType.VideoAndMusic:
                    scanType = EnumScanType.VideoMusic;
                    break;
                case RestoreOptionType.WhatsApp:
                    scanType = EnumScanType.WhatsApp;
                    break;
                case RestoreOptionType.WhatsAppAttachment:
                    scanType = EnumScanType.WhatsApp;
                    break;
                case RestoreOptionType.Line:
                    scanType = EnumScanType.Line;
                    break;
                case RestoreOptionType.LineAttachment:
                    scanType = EnumScanType.Line;
                    break;
                case RestoreOptionType.Bookmark:
                    scanType = EnumScanType.Bookmark;
                    break;
                case RestoreOptionType.AppPhotos:
                    scanType = EnumScanType.AppPhotos;
                    break;
                case RestoreOptionType.AudioBooks:
                    scanType = EnumScanType.AudioBooks;
                    break;
                case RestoreOptionType.AppDocuments:
                    scanType = EnumScanType.AppFiles;
                    break;
                case RestoreOptionType.AppApplications:
                    scanType = EnumScanType.AppApplications;
                    break;
                case RestoreOptionType.AppData:
                    scanType = EnumScanType.AppData;
                    break;
                case RestoreOptionType.Viber:
                    scanType = EnumScanType.Viber;
                    break;
                case RestoreOptionType.ViberAttachment:
                    scanType = EnumScanType.Viber;
                    break;
                case RestoreOptionType.KIK:
                    scanType = EnumScanType.KIK;
                    break;
                case RestoreOptionType.KIKAttachment:
                    scanType = EnumScanType.KIK;
                    break;
                default:
                    scanType = EnumScanType.All;
                    break;
            }
            return scanType;
        }

        /// <summary>
        /// Tests each UserDataType bit in turn and appends that bit's scan types in this fixed
        /// order. The list passed in is only added to, never cleared.
        /// </summary>
        private void AnalysisOptions(UInt32 ulOptions, ref List<EnumScanType> listTypes)
        {
            if ((ulOptions & (UInt32)UserDataType.Contacts) != 0)
                listTypes.Add(EnumScanType.Contacts);
            if ((ulOptions & (UInt32)UserDataType.Messages) != 0)
            {
                // Message scans also need contacts, so Contacts is added here unless the Contacts
                // bit already added it. With both bits set, the list holds Contacts once.
                if (!listTypes.Contains(EnumScanType.Contacts))
                    listTypes.Add(EnumScanType.Contacts);
                listTypes.Add(EnumScanType.SMS);
            }
            if ((ulOptions & (UInt32)UserDataType.CallHistory) != 0)
            {
                listTypes.Add(EnumScanType.CallHistory);
            }
            if ((ulOptions & (UInt32)UserDataType.Notes) != 0)
            {
                listTypes.Add(EnumScanType.Note);
            }
            if ((ulOptions & (UInt32)UserDataType.Calendar) != 0)
            {
                listTypes.Add(EnumScanType.Calendar);
            }
            if ((ulOptions & (UInt32)UserDataType.Reminders) != 0)
            {
                listTypes.Add(EnumScanType.Reminder);
            }
            if ((ulOptions & (UInt32)UserDataType.Bookmarks) != 0)
            {
                listTypes.Add(EnumScanType.Bookmark);
            }
            if ((ulOptions & (UInt32)UserDataType.VoiceMails) != 0)
            {
                listTypes.Add(EnumScanType.Voicemail);
            }
            if ((ulOptions & (UInt32)UserDataType.Photos) != 0)
            {
                // One photo bit requests two scans: photos and albums.
                listTypes.Add(EnumScanType.Photos);
                listTypes.Add(EnumScanType.PhotoAlbum);
            }
            if ((ulOptions & (UInt32)UserDataType.VideoAndMusic) != 0)
            {
                listTypes.Add(EnumScanType.VideoMusic);
            }
            if ((ulOptions & (UInt32)UserDataType.AppMedias) != 0)
            {
                listTypes.Add(EnumScanType.AppPhotos);
            }
            if ((ulOptions & (UInt32)UserDataType.VoiceMemos) != 0)
            {
                listTypes.Add(EnumScanType.Voicememo);
            }
            if ((ulOptions & (UInt32)UserDataType.AppApplications) != 0)
            {
                listTypes.Add(EnumScanType.AppApplications);
            }
            if ((ulOptions & (UInt32)UserDataType.AppDocuments) != 0)
            {
                listTypes.Add(EnumScanType.AppFiles);
            }
            if ((ulOptions & (UInt32)UserDataType.AppData) != 0)
            {
                listTypes.Add(EnumScanType.AppData);
            }
            if ((ulOptions & (UInt32)UserDataType.WhatsApp) != 0)
            {
                listTypes.Add(EnumScanType.WhatsApp);
            }
            if ((ulOptions & (UInt32)UserDataType.Line) != 0)
            {
                listTypes.Add(EnumScanType.Line);
            }
            if ((ulOptions & (UInt32)UserDataType.KIK) != 0)
            {
                listTypes.Add(EnumScanType.KIK);
            }
            if ((ulOptions & (UInt32)UserDataType.ViberDownload) != 0)
            {
                listTypes.Add(EnumScanType.Viber);
            }
            if ((ulOptions & (UInt32)UserDataType.SafariHistory) != 0)
            {
                listTypes.Add(EnumScanType.SafariHistory);
            }
            if ((ulOptions & (UInt32)UserDataType.eBooks) != 0)
            {
                listTypes.Add(EnumScanType.eBooks);
            }
            if ((ulOptions & (UInt32)UserDataType.AudioBooks) != 0)
            {
                listTypes.Add(EnumScanType.AudioBooks);
            }
        }

        /// <summary>
        /// Runs one analysis. The outer step resets the run's state, and the inner operation works
        /// with the recovery process and always restores the completion flag and the buttons. The
        /// previous results and temp files must be cleared before the process starts, because its
        /// callbacks append into the very lists that GetItems returns.
        /// </summary>
        protected void Start(string backupFolder, List<EnumScanType> scanTypes)
        {
            this.RunMultiStepMethod(() =>
            {
                this.SetFunctionButtonsIsEnableAction?.Invoke(false);
                // Resets the per-run log deduplication, so types seen in an earlier run are logged
                // again.
                this._AnalysisingCallbackType?.Clear();
                this.DataAnalysiSuccess = false;
                this.CurrentAnalysisCompleted = false;
                // Empties ISelectableDatas and deletes every file in the temp folder. temppath
                // here still names the previous run's folder, because it is set only inside the
                // worker below. Errors are ignored inside ClearCacheFiles.
                this.ClearCacheFiles("*.*");
                ViewData.InitSortDatas();
                return this.SyncRunWithEvents(EnumViewModelOperateType.AnalysisBackup, () =>
                {
                    // Holds the process's return code, or -1 when Init fails. If an exception is
                    // thrown before the process returns, result stays 0, but DataAnalysiSuccess
                    // stays false because the line that sets it is skipped.
                    int result = 0;
                    try
                    {

                        bool userClickStop = false;

                        // A stop request kills the recovery process so that StartAnalysis returns.
                        // The flag keeps DataAnalysiSuccess false even when that return code is 0.
                        this.StopAction = () =>
                        {
                            userClickStop = true;
                            NamedPipeDataRecovery.Instance.KillProcess();
                        };

                        // The logs and config folders sit under the startup path and are passed to
                        // the recovery process together with the temp folder.
                        string _LogsPath = Path.Combine(DirectoryHelper.StartupPath, "logs");
                        string _ConfigPath = Path.Combine(DirectoryHelper.StartupPath, "config");
                        // temppath is recorded before Init, so that ClearCacheFiles and
                        // IsExistCacheFolder can find the folder after this run.
                        temppath = DirectoryHelper.CreateFolder(DirectoryHelper.TempFolder, "AnalysisTemp");

                        DowmloadHelper.SetTempPath(temppath);

                        if (NamedPipeDataRecovery.Instance.Init(_LogsPath, _ConfigPath, temppath))
                        {
                            // analysisCallback is passed in, so each payload is parsed into the
                            // shared lists when it arrives; result is the process's return code.
                            result = NamedPipeDataRecovery.Instance.StartAnalysis(backupFolder, scanTypes, this.analysisCallback);
                        }
                        else
                        {
                            // A failed Init skips the analysis, but the contact, bookmark and
                            // count steps below still run.
                            result = -1;
                        }

                        // Contacts and bookmarks are also parsed straight from the backup folder:
                        // these parsers get no JSON, only the path. This happens after the process
                        // returns, whether it succeeded, failed or was stopped, and only for All
                        // or an explicit Contacts or Bookmark scan.
                        if (scanTypes.Contains(EnumScanType.All) || scanTypes.Contains(EnumScanType.Contacts))
                        {
                            TSContactParse _TSContactParse = new TSContactParse();
                            if (_TSContactParse != null)
                            {
                                var _contactSelects = this.GetItems(RestoreOptionType.Contacts);
                                _TSContactParse.SetiTunesBackupPath(curBackupFolder);
                                _TSContactParse.ParseJsonInfo(null, _contactSelects);
                                // The list's size is passed as both done and total, so this type
                                // shows as finished with its full count.
                                OnVMProgressUpdated(EnumViewModelOperateType.AnalysisBackupDataType, new RunInfo(0, RestoreOptionType.Contacts, _contactSelects.Count, _contactSelects.Count));
                            }
                        }

                        if (scanTypes.Contains(EnumScanType.All) || scanTypes.Contains(EnumScanType.Bookmark))
                        {
                            TSBookmarkParse bmParse = new TSBookmarkParse();
                            if (bmParse != null)
                            {
                                var bmSelects = this.GetItems(RestoreOptionType.Bookmark);
                                bmParse.SetiTunesBackupPath(curBackupFolder);
                                bmParse.ParseJsonInfo(null, bmSelects);
                                OnVMProgressUpdated(EnumViewModelOperateType.AnalysisBackupDataType, new RunInfo(0, RestoreOptionType.Bookmark, bmSelects.Count, bmSelects.Count));
                            }
                        }
                        // These four types are not parsed here: ParseMediaData filled their lists
                        // during the callbacks, and only their totals are reported. They are
                        // reported only when named explicitly; a scan of All skips them.
                        if (scanTypes.Contains(EnumScanType.eBooks))
                        {
                            var optionType = RestoreOptionType.eBooks;
                            var selects = this.GetItems(optionType);
                            OnVMProgressUpdated(EnumViewModelOperateType.AnalysisBackupDataType, new RunInfo(0, optionType, selects.Count, selects.Count));
                        }
                        if (scanTypes.Contains(EnumScanType.AppPhotos))
                        {
                            var optionType = RestoreOptionType.AppPhotos;
                            var selects = this.GetItems(optionType);
                            OnVMProgressUpdated(EnumViewModelOperateType.AnalysisBackupDataType, new RunInfo(0, optionType, selects.Count, selects.Count));
                        }
                        if (scanTypes.Contains(EnumScanType.VideoMusic))
                        {
                            var optionType = RestoreOptionType.VideoAndMusic;
                            var selects = this.GetItems(optionType);
                            OnVMProgressUpdated(EnumViewModelOperateType.AnalysisBackupDataType, new RunInfo(0, optionType, selects.Count, selects.Count));
                        }
                        if (scanTypes.Contains(EnumScanType.AudioBooks))
                        {
                            var optionType = RestoreOptionType.AudioBooks;
                            var selects = this.GetItems(optionType);
                            OnVMProgressUpdated(EnumViewModelOperateType.AnalysisBackupDataType, new RunInfo(0, optionType, selects.Count, selects.Count));
                        }
                        // Final 100 of 100. The progress reported by analysisCallback uses Total +
                        // 1, so it stays below full until this point.
                        OnVMProgressUpdated(EnumViewModelOperateType.AnalysisBackupProgress, new RunInfo(0, null, 100, 100));
                        if (result == 0 && !userClickStop)
                        {
                            this.DataAnalysiSuccess = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and swallowed; the operation returns whatever value
                        // result held when the exception was thrown.
                        LoggerHelper.Error("AnalysisBackupViewModel.Start:", ex);
                    }
                    finally
                    {
                        // Runs after success, failure, a stop or an exception, and re-enables the
                        // buttons that were disabled at the start.
                        this.CurrentAnalysisCompleted = true;
                        this.SetFunctionButtonsIsEnableAction?.Invoke(true);
                    }
                    return result;
                });
            });
        }

        /// <summary>
        /// Receives each callback from the recovery process together with its JSON payload.
        /// RestoreInfo carries progress; each other type either picks a parser and a target restore
        /// option, goes to a helper that fills two or four lists at once, or is ignored. Any
        /// exception is logged here rather than thrown back to whatever invoked the callback.
        /// </summary>
        private void analysisCallback(EnumCallbackType callbackType, string info)
        {
            try
            {
                RestoreOptionType optionType = RestoreOptionType.None;
                DataParseBase targetinfo = null;
                // Logs each non-progress callback type the first time it appears in the run.
                if (callbackType != EnumCallbackType.RestoreInfo
                    && this._AnalysisingCallbackType != null
                    && this._AnalysisingCallbackType.Contains(callbackType) == false)
                {
                    this._AnalysisingCallbackType.Add(callbackType);
                    LoggerHelper.Info(string.Format("AnalysisBackupViewModel.analysisCallback, callbackType is {0}", callbackType));
                }
                switch (callbackType)
                {
                    case EnumCallbackType.RestoreInfo:
                        var analysisProgressInfo = SerializableHelper.JsonDerialize<AnalysisProgressInfo>(info);
                        if (analysisProgressInfo != null)
                        {
                            var progressInfo = new RunInfo();
                            progressInfo.SucceedOrDoneCount = analysisProgressInfo.Current;
                            // Total + 1 keeps progress below full until Start reports 100 of 100;
                            // e.g. Current 40 with Total 40 reports 40 of 41.
                            progressInfo.TotalCount = analysisProgressInfo.Total + 1;
                            this.OnVMProgressUpdated(EnumViewModelOperateType.AnalysisBackupProgress, progressInfo);
                        }
                        break;
                    case EnumCallbackType.ChatContacts:
                        // Contact payloads are parsed only when the last InitDatas mask had the
                        // Contacts bit. Otherwise contacts come only from TSContactParse at the
                        // end of Start, when that scan was requested.
                        if ((checkOptions & (UInt32)UserDataType.Contacts) != 0)
                        {
                            optionType = RestoreOptionType.Contacts;
                            targetinfo = new ContactParse();
                        }
                        break;
                    case EnumCallbackType.ChatCarrierWifi:
                        optionType = RestoreOptionType.AppData;
                        targetinfo = new AppMediaParse();
                        break;
                    case EnumCallbackType.ChatAppGrp:
                        optionType = RestoreOptionType.AppApplications;
                        targetinfo = new AppMediaParse();
                        break;
                    case EnumCallbackType.ChatAppDoc:
                        optionType = RestoreOptionType.AppDocuments;
                        targetinfo = new AppMediaParse();
                        break;
                    // ChatCookie and ChatSafari both feed SafariHistory, so both kinds of payload
                    // append into the same list.
                    case EnumCallbackType.ChatCookie:
                        optionType = RestoreOptionType.SafariHistory;
                        targetinfo = new SafariHistoryParser();
                        break;
                    case EnumCallbackType.ChatBookmarks:
                        optionType = RestoreOptionType.Bookmark;
                        targetinfo = new BookmarkParse();
                        break;
                    case EnumCallbackType.ChatCalendar:
                        optionType = RestoreOptionType.Calendar;
                        targetinfo = new CalendarParse();
                        break;
                    case EnumCallbackType.ChatCallHistory:
                        optionType = RestoreOptionType.CallHistory;
                        targetinfo = new CallHistoryParse();
                        break;
                    case EnumCallbackType.ChatMessages:
                        // ChatMessages payloads are read as KIK data: the messages go to KIK and
                        // their attachments to KIKAttachment.
                        ParseContainAttachesData<KikParse>(info, RestoreOptionType.KIK, RestoreOptionType.KIKAttachment);
                        break;
                    case EnumCallbackType.ChatCurMusic422:
                        optionType = RestoreOptionType.VideoAndMusic;
                        targetinfo = new MusiParse();
                        break;

                    case EnumCallbackType.ChatNotes:
                        ParseContainAttachesData<NoteParse>(info, RestoreOptionType.Notes, RestoreOptionType.NoteAttachments);
                        break;
                    case EnumCallbackType.ChatSMS:
                        ParseContainAttachesData<MessageParse>(info, RestoreOptionType.Messages, RestoreOptionType.SMSAttachment);
                        break;
                    case EnumCallbackType.ChatSafari:
                        optionType = RestoreOptionType.SafariHistory;
                        targetinfo = new SafariHistoryParser();
                        break;
                    // ChatSMSFull and ChatPhotos both append into the Photos list, each through a
                    // different parser; PhotoParse also needs the backup path.
                    case EnumCallbackType.ChatSMSFull:
                        optionType = RestoreOptionType.Photos;
                        targetinfo = new TSPhotoParse();
                        break;
                    case EnumCallbackType.ChatPhotos:
                        optionType = RestoreOptionType.Photos;
                        targetinfo = new PhotoParse(curBackupFolder);
                        break;
                    case EnumCallbackType.ChatReminder:
                        optionType = RestoreOptionType.Reminder;
                        targetinfo = new ReminderParse();
                        break;
                    case EnumCallbackType.ChatVoicemail:
                        optionType = RestoreOptionType.VoiceMails;
                        targetinfo = new VoiceEmailParse();
                        break;
                    case EnumCallbackType.ChatViberContacts:
                        optionType = RestoreOptionType.Viber;
                        targetinfo = new ViberParse();
                        break;
                    case EnumCallbackType.ChatViberMessages:
                        optionType = RestoreOptionType.ViberAttachment;
                        targetinfo = new ViberAttachmentParse();
                        break;
                    // Both video payload types go to the AppPhotos list.
                    case EnumCallbackType.ChatVideo:
                    case EnumCallbackType.ChatVideoMessage:
                        optionType = RestoreOptionType.AppPhotos;
                        targetinfo = new VideoParse();
                        break;
                    case EnumCallbackType.ChatVoicememos:
                        optionType = RestoreOptionType.Voicememo;
                        targetinfo = new VoicememoParse();
                        break;
                    case EnumCallbackType.ChatWhatsAppContacts:
                        optionType = RestoreOptionType.WhatsApp;
                        targetinfo = new WhatsAppParse();
                        break;
                    case EnumCallbackType.ChatWhatsAppMessages:
                        optionType = RestoreOptionType.WhatsAppAttachment;
                        targetinfo = new WhatsappAttachmentParse();
                        break;
                    // Album and music info fills four lists at once through ParseMediaData, and
                    // sends no progress update of its own.
                    case EnumCallbackType.ChatCurAlbumMusicInfo:
                        ParseMediaData(info, RestoreOptionType.VideoAndMusic);
                        break;
                    case EnumCallbackType.ChatBook:
                        optionType = RestoreOptionType.eBooks;
                        targetinfo = new BooksParser();
                        break;
                    case EnumCallbackType.ChatLineContacts:
                        optionType = RestoreOptionType.Line;
                        targetinfo = new LineParse();
                        break;
                    case EnumCallbackType.ChatLineMessages:
                        optionType = RestoreOptionType.LineAttachment;
                        targetinfo = new LineAttachmentParse();
                        break;
                    // These callback types are recognised but not parsed during backup analysis;
                    // they only reach the first-seen log above.
                    case EnumCallbackType.ChatKIKContactWithExtraDatas:
                    case EnumCallbackType.ChatKIKMessages:
                    case EnumCallbackType.ChatSIGNALAlbumMusicInfo:
                    case EnumCallbackType.ChatSIGNALMessages:
                    case EnumCallbackType.ChatSIGNALMessagesExtraDatas:
                    case EnumCallbackType.ChatTangoContactWithExtraDatas:
                    case EnumCallbackType.ChatTangoMessages:
                    case EnumCallbackType.ChatTencentContactList:
                    case EnumCallbackType.ChatTencentMessages:
                    case EnumCallbackType.ChatViberContacts424:
                    case EnumCallbackType.ChatViberMessages422:
                    case EnumCallbackType.ChatViberMessages424:
                    case EnumCallbackType.ChatViberMessagesExtraDatas:
                    case EnumCallbackType.ChatWhatsAppContactWithExtraDatas:
                    case EnumCallbackType.ChatWhatsAppMessages422:
                    case EnumCallbackType.ChatWhatsAppMessages424:
                    case EnumCallbackType.ChatWhatsAppMessagesExtraDatas:
                    case EnumCallbackType.ChatApp:
                    case EnumCallbackType.ChatAppGrpV2:
                    case EnumCallbackType.ChatAppDocBin:
                    case EnumCallbackType.ChatMessageDonePrivateChatDB:
                    case EnumCallbackType.WechatHardDiskInfo:
                    case EnumCallbackType.ChatGoogleDuoMessages424:
                    case EnumCallbackType.ChatGoogleDuoAttachMessages424:
                    case EnumCallbackType.ChatGoogleDuoMessages:
                    case EnumCallbackType.ChatGoogleDuoMessagesFull:
                    case EnumCallbackType.ChatGoogleDuoMessagesExtraDatas:
                    case EnumCallbackType.ChatGoogleDuoContactWithExtraDatas:
                    case EnumCallbackType.SendLogFile:
                    case EnumCallbackType.ChatViberAppContacts:
                    case EnumCallbackType.ChatViberAppMessages:
                    case EnumCallbackType.ChatViberAppMessagesFull:
                    case EnumCallbackType.ChatSkypeContacts:
                    case EnumCallbackType.ChatSkypeMessages:
                    case EnumCallbackType.ChatSkypeMessagesFull:
                    case EnumCallbackType.ChatCallHistory422:
                    case EnumCallbackType.ChatWhatsApp422ForAnalysis:
                        break;
                    default:
                        break;
                }
                // Shared parse step for the single-parser cases. GetItems creates the list if it
                // is missing. The three-argument ParseJsonInfo is used only when ViewData already
                // holds a sort list for this option.
                if (targetinfo != null)
                {
                    var selects = this.GetItems(optionType);
                    var sortSelects = this.GetSortItems(optionType);
                    if (sortSelects == null)
                    {
                        targetinfo.ParseJsonInfo(info, selects);
                    }
                    else
                    {
                        targetinfo.ParseJsonInfo(info, selects, sortSelects);
                    }
                    // The size of the whole list is reported, not the size of this payload, so
                    // repeated payloads of one type show a growing total.
                    OnVMProgressUpdated(EnumViewModelOperateType.AnalysisBackupDataType, new RunInfo(0, optionType, selects.Count, selects.Count));
                }
            }
            catch (Exception e)
            {
                LoggerHelper.Error("AnalysisBackupViewModel.analysisCallback", e);
            }
        }

        /// <summary>
        /// Parses one album and music payload four times, each time into a different list tagged
        /// with its restore option, so a single payload can yield music, app media, eBook and
        /// audiobook items. Start reports their counts at the end, and only for scan types named
        /// explicitly.
        /// </summary>
        private void ParseMediaData(string info, RestoreOptionType optionType)
        {
            var musicVideo = new MusicAndVideo();
            var musicSelects = this.GetItems(RestoreOptionType.VideoAndMusic);
            musicVideo.ParseJsonInfo(info, musicSelects, RestoreOptionType.VideoAndMusic);
            var appMediaSelects = this.GetItems(RestoreOptionType.AppPhotos);
            musicVideo.ParseJsonInfo(info, appMediaSelects, RestoreOptionType.AppPhotos);
            var booksSelects = this.GetItems(RestoreOptionType.eBooks);
            musicVideo.ParseJsonInfo(info, booksSelects, RestoreOptionType.eBooks);
            var audioBooksSelects = this.GetItems(RestoreOptionType.AudioBooks);
            musicVideo.ParseJsonInfo(info, audioBooksSelects, RestoreOptionType.AudioBooks);

        }

        /// <summary>
        /// Parses a payload that carries both records and their attachments, using one parser of
        /// type T to fill two lists. Each list's count is reported only when the list is not empty,
        /// so a payload that yields nothing sends no progress update.
        /// </summary>
        private void ParseContainAttachesData<T>(string info, RestoreOptionType optionType, RestoreOptionType attachmentsType) where T : DataParseBase,new()
        {
            T attachmentParse = new T();
            var selects =this.GetItems(optionType);
            var attachmentSelects = this.GetItems(attachmentsType);
            attachmentParse.ParseJsonInfo(info, selects, attachmentSelects);
            if (selects != null && selects.Count > 0)
            {
                OnVMProgressUpdated(EnumViewModelOperateType.AnalysisBackupDataType, new RunInfo(0, optionType, selects.Count, selects.Count));
            }
            if (attachmentSelects != null && attachmentSelects.Count > 0)
            {
                OnVMProgressUpdated(EnumViewModelOperateType.AnalysisBackupDataType, new RunInfo(0, attachmentsType, attachmentSelects.Count, attachmentSelects.Count));
            }
        }

        /// <summary>
        /// Get-or-create: the list is added to ViewData on first request, and the same instance is
        /// returned afterwards. Parsers therefore append in place, and callers never receive null.
        /// </summary>
        public List<ISelectableItem> GetItems(RestoreOptionType type)
        {
            var datas = this.ViewData.ISelectableDatas;

            if (!datas.ContainsKey(type))
            {
                datas.Add(type, new List<ISelectableItem>());
            }
            return datas[type];
        }

        /// <summary>
        /// Looks up the option's list in the sort store; analysisCallback treats a null result as
        /// having no sort list.
        /// </summary>
        public List<ISelectableItem> GetSortItems(RestoreOptionType type)
        {
            return ViewData.ISelectableSortDatas.GetValue(type);
        }

        /// <summary>
        /// Clears the in-memory lists, then deletes the files in temppath that match the pattern; a
        /// blank pattern or '*.*' means every file. Any error, such as a missing or unset folder,
        /// is ignored, so the lists are cleared even when no file is deleted. The sort store is
        /// left untouched.
        /// </summary>
        private void ClearCacheFiles(string pattern = "*.json")
        {
            this.ViewData.ISelectableDatas.Clear();

            try
            {
                string[] files;
                if (string.IsNullOrWhiteSpace(pattern) || pattern == "*.*")
                {
                    files = Directory.GetFiles(temppath);
                }
                else
                {
                    files = Directory.GetFiles(temppath, pattern);
                }

                foreach(var f in files)
                {
                    DiskHelper.DeleteFile(f);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the lists in both stores to cachePath and then empties memory, so the data comes
        /// back only through GetCache. Lists under the eBooks key are split by item type, and each
        /// part is written only when it has items; every other list is written even when empty.
        /// cachePath is passed by ref but is not changed.
        /// </summary>
        public void SaveCache(ref string cachePath)
        {
            try
            {
                foreach (var selectableData in this.ViewData.ISelectableDatas)
                {
                    if (selectableData.Key == RestoreOptionType.eBooks)
                    {
                        // BackupBooksInfo items go to 'eBooks.RestoreOptionType' and
                        // BackupMediaInfo items to 'AudioBooks.RestoreOptionType', both taken from
                        // the one eBooks list.
                        var bookName = RestoreOptionType.eBooks.ToString() + fileExtent;
                        var bookSaveDatas = selectableData.Value.FindAll(p => (p is BackupBooksInfo));
                        if (bookSaveDatas.Count > 0)
                        {
                            SerializableHelper.JsonSerializeToFile(bookSaveDatas, Path.Combine(cachePath, bookName));
                        }

                        var booMediakName= RestoreOptionType.AudioBooks.ToString() + fileExtent;
                        var bookMediaSaveDatas = selectableData.Value.FindAll(p => (p is BackupMediaInfo));
                        if (bookMediaSaveDatas.Count > 0)
                        {
                            SerializableHelper.JsonSerializeToFile(bookMediaSaveDatas, Path.Combine(cachePath, booMediakName));
                        }
                    }
                    else
                    {
                        // The key's enum name plus the suffix; e.g. Photos gives
                        // 'Photos.RestoreOptionType'.
                        var name = selectableData.Key + fileExtent;
                        SerializableHelper.JsonSerializeToFile(selectableData.Value, Path.Combine(cachePath, name));
                    }
                }
                // Same layout for the sort store, with '_Sort' placed before the suffix.
                foreach (var selectableData in this.ViewData.ISelectableSortDatas)
                {
                    if (selectableData.Key == RestoreOptionType.eBooks)
                    {
                        var bookName = RestoreOptionType.eBooks.ToString() +sortFileExtent+ fileExtent;
                        var bookSaveDatas = selectableData.Value.FindAll(p => (p is BackupBooksInfo));
                        if (bookSaveDatas.Count > 0)
                        {
                            SerializableHelper.JsonSerializeToFile(bookSaveDatas, Path.Combine(cachePath, bookName));
                        }
                        var booMediakName = RestoreOptionType.AudioBooks.ToString() + sortFileExtent + fileExtent;
                        var bookMediaSaveDatas = selectableData.Value.FindAll(p => (p is BackupMediaInfo));
                        if (bookMediaSaveDatas.Count > 0)
                        {
                            SerializableHelper.JsonSerializeToFile(bookMediaSaveDatas, Path.Combine(cachePath, booMediakName));
                        }
                    }
                    else
                    {
                        // e.g. AppData gives 'AppData_Sort.RestoreOptionType'.
                        var name = selectableData.Key + sortFileExtent + fileExtent;
                        SerializableHelper.JsonSerializeToFile(selectableData.Value, Path.Combine(cachePath, name));
                    }
                }

            }
            catch (Exception exp)
            {
                // A write failure ends both loops, so the remaining lists are not written, but the
                // cleanup below still runs.
                LoggerHelper.Error("AnalysisBackupViewModel SaveCache exception:{0}", exp.Message);
            }
            // Deletes the '*.json' files in the temp folder and then both in-memory stores,
            // whether or not the saving succeeded.
            ClearCacheFiles();
            this.ViewData.ISelectableSortDatas.Clear();
            this.ViewData.ISelectableDatas.Clear();
        }

        /// <summary>
        /// Rebuilds both stores from the cache files in the folder, choosing the item type to
        /// deserialize from each file's name. It then links album photos back to the items in the
        /// photo list.
        /// </summary>
        public void GetCache(string cacheFilePath)
        {
            this.ViewData.ISelectableSortDatas.Clear();
            this.ViewData.ISelectableDatas.Clear();
            // Only files with the cache suffix are read. Nothing in this method catches errors
            // from listing the folder, so they reach the caller.
            var files = Directory.GetFiles(cacheFilePath, "*" + fileExtent);
            foreach (var file in files)
            {
                // Trace: 'Photos_Sort.RestoreOptionType' gives 'Photos_Sort', which ends with the
                // sort suffix; it becomes 'Photos' and is loaded as BackupAlbumInfo into the sort
                // store.
                var fileName = Path.GetFileNameWithoutExtension(file);
                if (fileName.EndsWith(sortFileExtent))
                {
                    fileName = fileName.Replace(sortFileExtent, "");
                    // Only the Photos sort list and the three App sort lists are restored; other
                    // sort files are skipped.
                    if (RestoreOptionType.TryParse(fileName, out RestoreOptionType curOptionType))
                    {
                        switch (curOptionType)
                        {
                            case RestoreOptionType.Photos:
                                this.AddItemsFromFile<BackupAlbumInfo>(this.ViewData.ISelectableSortDatas, curOptionType, file);
                                break;
                            case RestoreOptionType.AppApplications:
                            case RestoreOptionType.AppDocuments:
                            case RestoreOptionType.AppData:
                                this.AddItemsFromFile<BackupAppInfo>(this.ViewData.ISelectableSortDatas, curOptionType, file);
                                break;
                            default:
                                break;
                        }
                    }
                }
                else if (fileName == "AudioBooks")
                {
                    // Undoes SaveCache's split: the AudioBooks file returns to the eBooks key as
                    // BackupMediaInfo, alongside the BackupBooksInfo items from 'eBooks', in
                    // whichever order the files are listed.
                    this.AddItemsFromFile<BackupMediaInfo>(this.ViewData.ISelectableDatas, RestoreOptionType.eBooks, file);
                }
                else if (fileName == "eBooks")
                {
                    this.AddItemsFromFile<BackupBooksInfo>(this.ViewData.ISelectableDatas, RestoreOptionType.eBooks, file);
                }
                else
                {
                    // File names that don't parse as a RestoreOptionType, and types not listed
                    // below, are skipped.
                    if (RestoreOptionType.TryParse(fileName, out RestoreOptionType r))
                    {
                        switch (r)
                        {
                            case RestoreOptionType.VideoAndMusic:
                            case RestoreOptionType.AppPhotos:
                            case RestoreOptionType.AudioBooks:
                                this.AddItemsFromFile<BackupMediaInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.Bookmark:
                                this.AddItemsFromFile<BackupBookmarkInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.Calendar:
                                this.AddItemsFromFile<BackupCalendarInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.CallHistory:
                                this.AddItemsFromFile<BackupCallHistoryInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.Contacts:
                                this.AddItemsFromFile<BackupContactInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.Notes:
                                this.AddItemsFromFile<BackupNoteInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.Photos:
                                this.AddItemsFromFile<BackupPhotoInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.Reminder:
                                this.AddItemsFromFile<BackupReminderInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.VoiceMails:
                                this.AddItemsFromFile<BackupVoicemailInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.Voicememo:
                                this.AddItemsFromFile<BackupVoicememoInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.SafariHistory:
                                this.AddItemsFromFile<BackupSafariHistoryInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.AppApplications:
                            case RestoreOptionType.AppDocuments:
                            case RestoreOptionType.AppData:
                            // ViberAttachment is stored as app file entries, unlike the other
                            // attachment lists.
                            case RestoreOptionType.ViberAttachment:
                                this.AddItemsFromFile<BackupAppFileInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.SMSAttachment:
                            case RestoreOptionType.NoteAttachments:
                            case RestoreOptionType.WhatsAppAttachment:
                            case RestoreOptionType.KIKAttachment:
                            case RestoreOptionType.LineAttachment:
                                this.AddItemsFromFile<BackupAttachmentInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            case RestoreOptionType.Messages:
                            case RestoreOptionType.Line:
                            case RestoreOptionType.KIK:
                            case RestoreOptionType.Viber:
                            case RestoreOptionType.WhatsApp:
                                this.AddItemsFromFile<BackupMessageInfo>(this.ViewData.ISelectableDatas, r, file);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            // Deserializing gives album photos and the Photos list separate objects. This step
            // puts the Photos list's objects into every album each photo belongs to, matched by
            // Uuid. It needs both a Photos sort list and a Photos list; without either it returns.
            List<ISelectableItem> list;
            List<ISelectableItem> photoItems;
            if (!this.ViewData.ISelectableSortDatas.TryGetValue(RestoreOptionType.Photos, out list)
                || !this.ViewData.ISelectableDatas.TryGetValue(RestoreOptionType.Photos, out photoItems))
            {
                return;
            }
            foreach (BackupPhotoInfo item in photoItems)
            {
                if (item != null && item.Photo != null && item.Photo.AlbumUuids != null)
                {
                    list.ForEach(x =>
                    {
                        try
                        {
                            var y = x as BackupAlbumInfo;
                            // A photo matches an album when the photo's AlbumUuids has that
                            // album's AlbumUUID as a key. Within that album, every entry with the
                            // photo's Uuid is replaced.
                            if (y != null && y.Album != null && item.Photo.AlbumUuids.ContainsKey(y.Album.AlbumUUID))
                            {
                                var albumPhotos = y.Album.Photos;
                                for (int i = 0; i < albumPhotos.Count; i++)
                                {
                                    if (albumPhotos[i].Uuid == item.Photo.Uuid)
                                        albumPhotos[i] = item.Photo;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error on one album is logged, and the pass moves on to the next
                            // album.
                            LoggerHelper.Info("AnalysisBackupViewModel.GetCache, Ex:{0}", ex.Message.ToString());
                        }
                    });
                }
            }
        }

        /// <summary>
        /// True only after a run has set temppath and that folder exists.
        /// </summary>
        public bool IsExistCacheFolder()
        {
            return (!string.IsNullOrEmpty(temppath) && Directory.Exists(temppath));
        }

        /// <summary>
        /// Reads a JSON list of T and falls back to ObjSerializer when the first reader returns
        /// null. It appends the items under optionType and creates the entry if it is missing.
        /// Appending instead of replacing lets the eBooks and AudioBooks files share one key. When
        /// both readers return null, the dictionary is left as it was. GetCache passes either store
        /// here, whatever the parameter's name says.
        /// </summary>
        private void AddItemsFromFile<T>(Dictionary<RestoreOptionType, List<ISelectableItem>> selectableSortDatas, RestoreOptionType optionType, string file) where T : ISelectableItem
        {
            var infos = SerializableHelper.JsonFileDerialize<List<T>>(file);
            if (infos == null)
                infos = ObjSerializer.JsonFileToObject<List<T>>(file);
            var list = new List<ISelectableItem>();
            if (infos != null)
            {
                foreach (var p in infos)
                {
                    if (p is BackupMessageInfo)
                    {
                        var msg = p as BackupMessageInfo;
                        // SrcJsonData comes back in whatever form the generic reader left it. It
                        // is turned into text and parsed again as Chat_Sessions, so each message
                        // item holds the typed object.
                        if (msg.Info.SrcJsonData != null)
                        {
                            var jsonList = SerializableHelper.JsonDerialize<Chat_Sessions>(msg.Info.SrcJsonData.ToString());
                            msg.Info.SrcJsonData = jsonList;
                        }
                    }
                    list.Add(p);
                }
                // Adds to an existing entry, so the order in which files are read does not drop
                // items.
                if (selectableSortDatas.ContainsKey(optionType))
                {
                    selectableSortDatas[optionType].AddRange(list);
                }
                else
                {
                    selectableSortDatas.Add(optionType, list);
                }
            }
        }

        /// <summary>
        /// Decides whether a saved Messages cache can be used. It is valid when there is no
        /// Messages file, when the file is blank or at most two characters long (an empty list such
        /// as '[]'), or when its text contains a SrcJsonData key. When several paths match, the
        /// last one read decides.
        /// </summary>
        public bool IsValidMessageCache(string cacheFilePath)
        {
            bool result = false;
            var files = Directory.GetFiles(cacheFilePath, "*" + fileExtent);
            var isExistMessages = false;
            foreach (var file in files)
            {
                // Matches 'Messages.RestoreOptionType' but not 'Messages_Sort.RestoreOptionType',
                // because the sort suffix sits between the two parts.
                if (file.Contains("Messages.RestoreOptionType"))
                {
                    isExistMessages = true;
                    using (StreamReader reader = new StreamReader(file))
                    {
                        String sLine = reader.ReadToEnd();
                        if (string.IsNullOrWhiteSpace(sLine) || sLine.Length <= 2)
                        {
                            result = true;
                        }
                        else
                        {
                            result = sLine.Contains("\"SrcJsonData\":");
                        }
                    }
                }
            }
            if (!isExistMessages)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Decides whether a saved Photos cache holds data. It is valid when there is no Photos
        /// file, when the file is blank or at most two characters long, or when at least one
        /// "Data": value in it is not null.
        /// </summary>
        public bool IsValidPhotoCache(string cacheFilePath)
        {
            bool result = false;
            var files = Directory.GetFiles(cacheFilePath, "*" + fileExtent);
            var isExistPhotos = false;
            foreach (var file in files)
            {
                // AppPhotos file names also contain 'Photos.RestoreOptionType', so they are
                // excluded here.
                if (file.Contains("Photos.RestoreOptionType")
                    && !file.Contains("AppPhotos.RestoreOptionType"))
                {
                    isExistPhotos = true;
                    using (StreamReader reader = new StreamReader(file))
                    {
                        String sLine = reader.ReadToEnd();
                        if (string.IsNullOrWhiteSpace(sLine) || sLine.Length <= 2)
                        {
                            result = true;
                        }
                        else
                        {
                            string[] split1 = new string[] { "\"Data\":null," };
                            string[] split2 = new string[] { "\"Data\":" };
                            string[] content1 = sLine.Split(split1, StringSplitOptions.RemoveEmptyEntries);
                            string[] content2 = sLine.Split(split2, StringSplitOptions.RemoveEmptyEntries);
                            // Compares the piece counts of the two splits. Text
                            // A"Data":null,B"Data":{…}C gives 2 pieces on the first split and 3 on
                            // the second; the counts differ, so the cache is valid. If every Data
                            // value is null, or there is no Data key at all, the counts match and
                            // the cache is not valid.
                            result = content1.Count() != content2.Count();
                        }
                    }
                }
            }
            if (!isExistPhotos)
            {
                result = true;
            }
            return result;
        }
    }
}
