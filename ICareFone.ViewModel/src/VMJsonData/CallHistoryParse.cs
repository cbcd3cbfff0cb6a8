/*
 * Deserializes a JSON object holding an array of call records and adds one BackupCallHistoryInfo
 * per record, skipping null records and those marked deleted. It then sorts the item list by call
 * date, newest first. ConvertCallHistory builds the name from first and last name, parses the date
 * with invariant culture and scales the duration.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ICareFone.ViewModel.Helpers;
using TSFoundHelper = TS.Foundation.Helper;
using TSFoundData = TS.Foundation.Data;
using TSFoundCallHistory = TS.Foundation.Data.CallHistory;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;

namespace ICareFone.ViewModel.VMJsonData
{
    /// <summary>
    /// Top-level JSON shape: the records array plus a size count, which the parser does not read.
    /// </summary>
    public class CallHis_JsonInfo
    {
        public Call_Records[] call_records { get; set; }
        public int size { get; set; }
    }

    public class Call_Records
    {
        public int answered { get; set; }

        public string address { get; set; }

        public int call_type { get; set; }

        public int connect_type { get; set; }

        public string datetime { get; set; }

        public float duration { get; set; }

        public string first { get; set; }

        public int flags { get; set; }

        public int is_deleted { get; set; }

        public string last { get; set; }

        public string location { get; set; }

        public string image_path { get; set; }

        public string thumb_path { get; set; }

        public string service_provider { get; set; }

        public string uuid { get; set; }
    }

    public class CallHistoryParse : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<TSFoundData.ISelectableItem> items)
        {
            // Unlike the other parsers here, there is no empty-string check first, so a null or
            // empty info string goes straight to deserialization and any exception is caught and
            // logged.
            CallHis_JsonInfo callbackinfo = null;
            try
            {
                callbackinfo = TSFoundHelper.SerializableHelper.JsonDerialize<CallHis_JsonInfo>(info);
            }
            catch (Exception ex)
            {
                TSFoundHelper.LoggerHelper.Error("CallHistoryParse.ParseJsonInfo, Exeception info:", ex);
                TSFoundHelper.LoggerHelper.Info("CallHistoryParse.ParseJsonInfo, json info = " + info);
            }

            if (callbackinfo == null || callbackinfo.call_records == null)
            {
                return;
            }

            foreach (var cH in callbackinfo.call_records)
            {
                // Records flagged is_deleted == 1 are left out; any other value, including 0 or 2,
                // is kept.
                if (cH == null || cH.is_deleted == 1)
                {
                    continue;
                }
                TSFoundCallHistory.CallHistoryInfoWrapper callHistoryInfo = this.ConvertCallHistory(cH);
                if (callHistoryInfo != null)
                {
                    BackupCallHistoryInfo itme = new BackupCallHistoryInfo() { Info = callHistoryInfo };
                    items.Add(itme);
                }
            }

            if (items.Count > 1)
            {
                // Sorts the whole list, including earlier items, by Date descending, so the most
                // recent call comes first.
                items.Sort(delegate (TSFoundData.ISelectableItem x, TSFoundData.ISelectableItem y) { return -(x as BackupCallHistoryInfo).Date.CompareTo((y as BackupCallHistoryInfo).Date); });
            }
        }

        private TSFoundCallHistory.CallHistoryInfoWrapper ConvertCallHistory(Call_Records data)
        {
            if (data == null)
            {
                return null;
            }

            TSFoundCallHistory.CallHistoryInfoWrapper info = new TSFoundCallHistory.CallHistoryInfoWrapper();

            // Joins first and last name with one space; missing parts become empty strings, so
            // first "Ann" with last null gives "Ann ".
            info.Name = data.first + " " + data.last;
            info.Number = data.address;
            try
            {
                // Parsed with the invariant culture so the result does not depend on the machine's
                // locale; a failed parse is swallowed, and Date keeps whatever value the new
                // wrapper already had.
                info.Date = DateTime.Parse(data.datetime, DateTimeFormatInfo.InvariantInfo);
            }
            catch { }

            // connect_type is cast directly to CallHistoryType, so its numeric values must match
            // that enum; call_type is not used.
            info.Type = (TSFoundCallHistory.CallHistoryType)data.connect_type;
            // Multiplied by 1000 and truncated toward zero by the cast: 12.5 becomes 12500, and
            // 0.0004 becomes 0.
            info.Duration = (long)(data.duration * 1000);

            return info;
        }
    }
}
