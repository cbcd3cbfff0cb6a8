/*
 * Converts a JSON array of browser history records into BackupSafariHistoryInfo entries appended
 * to the caller's list. It skips records tagged "deleted" and records without a title.
 */
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using ICareFone.ViewModel.VMJsonData;
using System;
using System.Collections.Generic;
using TS.Foundation.Data;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMJsonData
{
    public class SafariHistoryParser : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info))
                return;

            SafariHistoryInfo[] callLogInfo = null;
            try
            {
                // On a deserialization failure, the error and the raw JSON are logged and
                // callLogInfo stays null, which ends the call with nothing added.
                callLogInfo = SerializableHelper.JsonDerialize<SafariHistoryInfo[]>(info);
            }
            catch (Exception ex)
            {
                LoggerHelper.Error("ReminderParse.ParseJsonInfo, Exeception info:", ex);
                LoggerHelper.Info("ReminderParse.ParseJsonInfo, json info = " + info);
            }
            if (callLogInfo == null)
                return;
            foreach (var callLog in callLogInfo)
            {
                // This test is true exactly when Tag is anything other than "deleted", so untagged
                // records are kept. The title test then drops entries that would show nothing.
                if (string.IsNullOrEmpty(callLog.Tag)||callLog.Tag!= "deleted")
                {
                    if (!string.IsNullOrEmpty(callLog.Title))
                    {
                        var items1 = new BackupSafariHistoryInfo();
                        items1.Domain = callLog.Domain;
                        items1.Tag = callLog.Tag;
                        items1.Title = callLog.Title;
                        items1.Type = callLog.Type;
                        items1.Url = callLog.Url;
                        items.Add(items1);
                    }
                }
                
               
            }
        }
    }

    #region Json info

    public class SafariHistoryCallBackJsonInfo
    {
        public SafariHistoryInfo[] SafariHistorys { get; set; }
    }

    /// <summary>
    /// Shape of one history record in the JSON array. Tag is copied onto the backup entry, and the
    /// value "deleted" keeps the record out of the list.
    /// </summary>
    public class SafariHistoryInfo
    {
        public string Url { get; set; }
        public string Domain { get; set; }
        public string Title { get; set; }

        public int Type { get; set; }

        public string Tag { get; set; }
    }
    #endregion
}
