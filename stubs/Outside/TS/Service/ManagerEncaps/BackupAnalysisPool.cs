// Stand-in for the maker's TS.Service.ManagerEncaps.BackupAnalysisPool (not published): parses a backup folder one
// category at a time through the backup scanner stand-in and keeps, per category, the files it found. Parses before
// it returns, raising Begin, Progress or Error, End per category and AllFinished at the end.
using System;
using System.Collections.Generic;
using TS.Foundation.Data;
using TS.Foundation.Data.Restore;
using TS.Foundation.Enums;

namespace TS.Service.ManagerEncaps
{
    public class BackupAnalysisPool
    {
        private static readonly Dictionary<RestoreOptionType, EnumScanType> _renamed = new Dictionary<RestoreOptionType, EnumScanType>
        {
            { RestoreOptionType.Messages, EnumScanType.SMS },
            { RestoreOptionType.Notes, EnumScanType.Note },
            { RestoreOptionType.VoiceMails, EnumScanType.Voicemail }
        };

        private readonly Dictionary<RestoreOptionType, IBackupData> _data = new Dictionary<RestoreOptionType, IBackupData>();
        private volatile bool _stop;

        public event Action ActAllFinished;
        public event Action<RestoreOptionType> ActBegin;
        public event Action<RestoreOptionType> ActEnd;
        public event Action<RestoreOptionType, string> ActError;
        public event Action<object, int, int, double> ActProgress;

        public void AsynParseData(string backupPath, RestoreOptionType[] types, BackupAnalysisPool pool)
        {
            _stop = false;
            var api = DataRecoveryApi.DataRecoveryApi.Instance();
            for (int i = 0; i < types.Length && !_stop; i++)
            {
                RestoreOptionType type = types[i];
                ActBegin?.Invoke(type);
                var files = new List<string>();
                if (_renamed.TryGetValue(type, out EnumScanType scanType) || Enum.TryParse(type.ToString(), out scanType))
                {
                    api.AddScanType(scanType);
                    api.StartScan(backupPath, (callbackType, info, size) =>
                    {
                        if (callbackType != EnumCallbackType.End && callbackType != EnumCallbackType.OK)
                        {
                            files.Add(info);
                        }
                    });
                }
                if (files.Count == 0)
                {
                    ActError?.Invoke(type, "No " + type + " data in " + backupPath);
                }
                else
                {
                    _data[type] = new BackupData(files);
                    ActProgress?.Invoke(files, i + 1, types.Length, (i + 1) / (double)types.Length);
                }
                ActEnd?.Invoke(type);
            }
            ActAllFinished?.Invoke();
        }

        public IBackupData GetBackupDataMgr(RestoreOptionType type)
        {
            return _data.TryGetValue(type, out IBackupData data) ? data : null;
        }

        public void StopParse()
        {
            _stop = true;
            DataRecoveryApi.DataRecoveryApi.Instance().StopScan();
        }

        private class BackupData : IBackupData
        {
            public BackupData(List<string> files)
            {
                Files = files;
            }

            public List<string> Files { get; }
        }
    }
}
