/*
 * Drives the DataRecoveryApi scanner and blocks the caller until the scan finishes. Both public
 * Start overloads register scan types, clear the shared event and _result, start the scan and
 * wait. The scan callback releases the wait on OK, uninitialises the API on End and forwards every
 * other callback to the caller. Stop writes a cancel code into _result before releasing the same
 * event, so a waiting Start returns that code.
 */
using System;
using System.Collections.Generic;
using DataRecoveryApi;
using System.Threading;
using TS.Common.Helper;
using TS.Foundation.Enums;

namespace ICareFone.Logic.BackupAndRestore
{
    /// <summary>
    /// Wraps the recovery API as a blocking scan: Start waits until the API reports OK or Stop is
    /// called, and returns at once with the error when the scan does not start.
    /// </summary>
    public class BackupDataAnalysis
    {
        #region 数据融合
        DataRecoveryApi.DataRecoveryApi api = DataRecoveryApi.DataRecoveryApi.Instance();

        /// <summary>
        /// Auto-reset: one Set releases a single WaitOne and the event closes again.
        /// </summary>
        AutoResetEvent _resetEvent = new AutoResetEvent(false);
        #endregion
        /// <summary>
        /// Shared between Start and Stop; Start returns whatever it holds when the wait ends.
        /// </summary>
        int _result;

        public void Init(string logFolder, string configFolder, string tempFolder)
        {
            LogHelper.WriteLog("Call Basement Method api.Init("+logFolder+", "+configFolder+", "+tempFolder+")");
            api.Init(logFolder, configFolder, tempFolder);
        }

        private int AddScanType(EnumScanType scanType)
        {
            LogHelper.WriteLog(string.Format("Call Basement Method DataRecoveryApi.AddScanType({0})", scanType));
            int result = api.AddScanType(scanType);
            LogHelper.WriteLog(string.Format("Basement Method DataRecoveryApi.AddScanType return:{0}", result));
            return result;
        }
        private int Start(string backupFolder, Action<EnumCallbackType, string, int> analysisCallback)
        {
            LogHelper.WriteLog("Call Basement Method DataRecoveryApi.StartScan(" + backupFolder + ")");
            int result = api.StartScan(backupFolder, delegate(EnumCallbackType type, string info, int size)
            {
                switch (type)
                {
                    // End and OK are consumed here and never reach analysisCallback.
                    case EnumCallbackType.End:
                        api.Uninit();

                        break;
                    case EnumCallbackType.OK:
                        _resetEvent.Set();
                        break;
                    default:
                        // Forwarding is skipped when no callback was given, but the scan itself
                        // still runs.
                        if (analysisCallback != null)
                            analysisCallback(type, info, size);
                        break;
                }
            });
            LogHelper.WriteLog(string.Format("Basement Method DataRecoveryApi.StartScan return:{0}", result));
            return result;
        }

        public int Start(string backupFolder, EnumScanType scanType, Action<EnumCallbackType, string, int> analysisCallback)
        {
            if (string.IsNullOrWhiteSpace(backupFolder))
                return (int)ICareFone.Logic.Enums.EnumDeviceErrorType.NullReference;

            AddScanType(scanType);

            // Clears a signal left by an earlier OK or Stop so WaitOne does not return at once.
            _resetEvent.Reset();
            _result = 0;
            _result = Start(backupFolder, analysisCallback);
            // A nonzero StartScan result is returned without waiting.
            if (_result != 0)
                return _result;
            _resetEvent.WaitOne();
            // This is 0 after OK, or 19 when Stop ran first.
            return _result;
        }

        public int Start(string backupFolder, List<EnumScanType> scanTypes, Action<EnumCallbackType, string, int> analysisCallback)
        {
            if (string.IsNullOrWhiteSpace(backupFolder))
                return (int)ICareFone.Logic.Enums.EnumDeviceErrorType.NullReference;

            // A null scanTypes throws here; an empty list registers no type before the scan
            // starts.
            foreach (EnumScanType t in scanTypes)
            {
                AddScanType(t);
            }

            _resetEvent.Reset();
            _result = 0;
            _result = Start(backupFolder, analysisCallback);
            if (_result != 0)
                return _result;
            _resetEvent.WaitOne();
            return _result;
        }

        public int Stop()
        {
            // 19 equals EnumDeviceErrorType.Cancelled; it is set before the event so the released
            // Start reads it, and a Stop between StartScan and WaitOne lets the wait pass at once.
            _result = 19; // cancel
            _resetEvent.Set();
            LogHelper.WriteLog("Call Basement Method DataRecoveryApi.StopScan( )");
            int result = api.StopScan();
            LogHelper.WriteLog(string.Format("Basement Method DataRecoveryApi.StopScan return:{0}", result));
            return result;
        }
    }
}
