/*
 * Parses a backup for a set of restore option types through a BackupAnalysisPool and turns the
 * pool's per-type events into ProcessBase notifications and counts. AsynParseData attaches its
 * five handlers only around the pool call, so only events raised before that call returns are
 * counted. Begin, Error and End then run per type, and AllFinished settles the success count that
 * picks the return code.
 */
using System.Collections.Generic;
using System.Linq;
using TS.Common.Helper;
using TS.Foundation;
using TS.Foundation.Data;
using TS.Foundation.Data.Restore;
using TS.Service.ManagerEncaps;

namespace ICareFone.Logic.BackupAndRestore
{
    public class BackupAnalysis : ProcessBase
    {
        public RestoreOptionType CurrentType { get; private set; }
        private BackupAnalysisPool _iBackupAnalysisPool = IoC.GetOrNewSigton<BackupAnalysisPool>(true);
        public int AsynParseData(string backupPath, ICollection<RestoreOptionType> itemTypes)
        {
            if (string.IsNullOrWhiteSpace(backupPath) || null == itemTypes)
            {
                // 100009 equals EnumDeviceErrorType.NullReference (Default 100000 plus nine).
                return 100009;
            }

            ResetResultCount(itemTypes.Count);
            _iBackupAnalysisPool.ActAllFinished += AllFinished;
            _iBackupAnalysisPool.ActBegin += Begin;
            _iBackupAnalysisPool.ActEnd += End;
            _iBackupAnalysisPool.ActError += Error;
            _iBackupAnalysisPool.ActProgress += Progres;
            _iBackupAnalysisPool.AsynParseData(backupPath, itemTypes.ToArray(), _iBackupAnalysisPool);
            _iBackupAnalysisPool.ActAllFinished -= AllFinished;
            _iBackupAnalysisPool.ActBegin -= Begin;
            _iBackupAnalysisPool.ActEnd -= End;
            _iBackupAnalysisPool.ActError -= Error;
            _iBackupAnalysisPool.ActProgress -= Progres;

            // 100019 equals EnumDeviceErrorType.AllFailed and is returned when no type succeeded.
            return 0 >= SuccedCount ? 100019 : 0;

        }

        public void StopParse()
        {
            _iBackupAnalysisPool.StopParse();
        }

        public IBackupData GetBackupDataMgr(RestoreOptionType type)
        {
            return _iBackupAnalysisPool.GetBackupDataMgr(type);
        }

        private void Begin(RestoreOptionType obj)
        {
            CurrentType = obj;
            errors = new List<string>();
            OnProcessStarted(obj);
        }

        private void Progres(object data, int current, int totol, double progress)
        {
            OnProgressUpdated(progress, new RunInfo(0, data, current, totol));
        }

        List<string> errors = new List<string>(); 

        private void Error(RestoreOptionType type, string msg)
        {
            errors.Add(msg);
            // Only a type's first message raises the failed count, so a type with three errors
            // counts as one failure.
            if (1 == errors.Count)
                IncreaseFailedCount();
        }

        private void End(RestoreOptionType obj)
        {
            UpdateProgress(new KeyValuePair<RestoreOptionType, List<string>>(obj,errors));
        }

        private void AllFinished()
        {
            // For example, five types with two failed gives three.
            SuccedCount = TotalCount - FailedCount;
        }
    }
}
