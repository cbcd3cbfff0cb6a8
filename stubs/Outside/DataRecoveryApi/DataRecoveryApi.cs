// Stand-in for the native backup scanner DataRecoveryApi.DataRecoveryApi (not published): looks for the database of each
// requested category in an iTunes-style iOS backup folder (files stored under the SHA-1 of "domain-relativePath",
// directly or in a two-letter subfolder) and reports every one it finds as (category, full path, size).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using TS.Foundation.Enums;

namespace DataRecoveryApi
{
    public class DataRecoveryApi
    {
        private static readonly DataRecoveryApi _instance = new DataRecoveryApi();

        private static readonly Dictionary<EnumScanType, (EnumCallbackType Type, string Domain, string Path)> _files =
            new Dictionary<EnumScanType, (EnumCallbackType, string, string)>
            {
                { EnumScanType.Contacts, (EnumCallbackType.ChatContacts, "HomeDomain", "Library/AddressBook/AddressBook.sqlitedb") },
                { EnumScanType.SMS, (EnumCallbackType.ChatSMS, "HomeDomain", "Library/SMS/sms.db") },
                { EnumScanType.CallHistory, (EnumCallbackType.ChatCallHistory, "HomeDomain", "Library/CallHistoryDB/CallHistory.storedata") },
                { EnumScanType.Note, (EnumCallbackType.ChatNotes, "HomeDomain", "Library/Notes/notes.sqlite") },
                { EnumScanType.Calendar, (EnumCallbackType.ChatCalendar, "HomeDomain", "Library/Calendar/Calendar.sqlitedb") },
                { EnumScanType.Reminder, (EnumCallbackType.ChatReminder, "HomeDomain", "Library/Calendar/Calendar.sqlitedb") },
                { EnumScanType.Bookmark, (EnumCallbackType.ChatBookmarks, "HomeDomain", "Library/Safari/Bookmarks.db") },
                { EnumScanType.SafariHistory, (EnumCallbackType.ChatSafari, "HomeDomain", "Library/Safari/History.db") },
                { EnumScanType.Photos, (EnumCallbackType.ChatPhotos, "CameraRollDomain", "Media/PhotoData/Photos.sqlite") },
                { EnumScanType.Voicemail, (EnumCallbackType.ChatVoicemail, "HomeDomain", "Library/Voicemail/voicemail.db") },
                { EnumScanType.Voicememo, (EnumCallbackType.ChatVoicememos, "MediaDomain", "Media/Recordings/Recordings.db") },
                { EnumScanType.WhatsApp, (EnumCallbackType.ChatWhatsAppMessages, "AppDomainGroup-group.net.whatsapp.WhatsApp.shared", "ChatStorage.sqlite") }
            };

        private readonly List<EnumScanType> _scanTypes = new List<EnumScanType>();
        private volatile bool _stop;

        public static DataRecoveryApi Instance()
        {
            return _instance;
        }

        public int Init(string logFolder, string configFolder, string tempFolder)
        {
            return 0;
        }

        public int AddScanType(EnumScanType scanType)
        {
            lock (_scanTypes)
            {
                if (!_scanTypes.Contains(scanType))
                {
                    _scanTypes.Add(scanType);
                }
            }
            return 0;
        }

        /// <summary>
        /// Scans before it returns: one callback per file found, then End and OK (also when the folder does not
        /// exist). Returns 0, or 1 when the folder does not exist. The scan types added are used up by the scan.
        /// </summary>
        public int StartScan(string backupFolder, Action<EnumCallbackType, string, int> callback)
        {
            _stop = false;
            List<EnumScanType> types;
            lock (_scanTypes)
            {
                types = _scanTypes.Contains(EnumScanType.All) ? _files.Keys.ToList() : _scanTypes.ToList();
                _scanTypes.Clear();
            }
            bool missing = !Directory.Exists(backupFolder);
            foreach (EnumScanType type in types)
            {
                if (_stop || missing)
                {
                    break;
                }
                if (_files.TryGetValue(type, out var file))
                {
                    string path = FindFile(backupFolder, file.Domain, file.Path);
                    if (path != null)
                    {
                        callback?.Invoke(file.Type, path, (int)new FileInfo(path).Length);
                    }
                }
            }
            callback?.Invoke(EnumCallbackType.End, string.Empty, 0);
            callback?.Invoke(EnumCallbackType.OK, string.Empty, 0);
            return missing ? 1 : 0;
        }

        public int StopScan()
        {
            _stop = true;
            return 0;
        }

        public int Uninit()
        {
            return 0;
        }

        private static string FindFile(string backupFolder, string domain, string relativePath)
        {
            string id = string.Concat(SHA1.HashData(Encoding.UTF8.GetBytes(domain + "-" + relativePath)).Select(b => b.ToString("x2")));
            return new[] { Path.Combine(backupFolder, id.Substring(0, 2), id), Path.Combine(backupFolder, id) }.FirstOrDefault(File.Exists);
        }
    }
}
