// Stand-in for the maker's TS.Service.NamedPipes.NamedPipeDataRecovery (not published): the client of
// the backup-scan process. It hands on to the scanner stand-in DataRecoveryApi in this process and
// passes each of its reports (data kind, text) to the caller.
using System;
using System.Collections.Generic;
using TS.Foundation.Enums;

namespace TS.Service.NamedPipes
{
    public class NamedPipeDataRecovery
    {
        public static NamedPipeDataRecovery Instance { get; } = new NamedPipeDataRecovery();

        public bool Init(string logFolder, string configFolder, string tempFolder)
        {
            return DataRecoveryApi.DataRecoveryApi.Instance().Init(logFolder, configFolder, tempFolder) == 0;
        }

        /// <summary>
        /// Scans the backup folder for the kinds and returns the scanner's result (0 = done).
        /// </summary>
        public int StartAnalysis(string backupFolder, List<EnumScanType> scanTypes, Action<EnumCallbackType, string> callback)
        {
            DataRecoveryApi.DataRecoveryApi api = DataRecoveryApi.DataRecoveryApi.Instance();
            foreach (EnumScanType type in scanTypes)
            {
                api.AddScanType(type);
            }
            return api.StartScan(backupFolder, (type, info, size) => callback?.Invoke(type, info));
        }

        public void KillProcess()
        {
            DataRecoveryApi.DataRecoveryApi.Instance().StopScan();
        }
    }
}
