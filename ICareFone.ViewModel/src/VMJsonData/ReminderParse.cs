/*
 * Turns a JSON array of reminder records into BackupReminderInfo entries added to a list the
 * caller supplies, then orders that whole list by date, latest first. ParseJsonInfo deserializes
 * the array and passes each record to ConvertJsonItem, which builds a ReminderInfoWrapper. Each
 * non-null result is wrapped and appended.
 */
using ICareFone.ViewModel.VMDataModels;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using System;
using System.Collections.Generic;
using TS.Foundation.Data;
using TS.Foundation.Data.Reminder;
using TS.Foundation.Helper;
using ICareFone.ViewModel.Helpers;

namespace ICareFone.ViewModel.VMJsonData
{
    /// <summary>
    /// Reminder数据对象JSON解析
    /// </summary>
    public class ReminderParse : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info))
                return;

            ReminderInfo[] reminderInfo = null;
            try
            {
                // If deserialization throws, the exception and the raw JSON are both logged and
                // reminderInfo stays null, so the check below returns before anything is added or
                // sorted.
                reminderInfo = SerializableHelper.JsonDerialize<ReminderInfo[]>(info);
            }
            catch (Exception ex)
            {
                LoggerHelper.Error("ReminderParse.ParseJsonInfo, Exeception info:", ex);
                LoggerHelper.Info("ReminderParse.ParseJsonInfo, json info = " + info);
            }
            if (reminderInfo == null)
                return;
            foreach (var reminder in reminderInfo)
            {
                var item = this.ConvertJsonItem(reminder);
                if(item!=null)
                {
                    var reminderInfo1 = new BackupReminderInfo();
                    reminderInfo1.Info = item;
                    items.Add(reminderInfo1);
                }
                
            }
            // The sort covers the whole list, including entries that were there before this call.
            // Negating CompareTo gives descending order, so the latest Date comes first and
            // records without a start date (DateTime.MinValue) end up last.
            if(items.Count>1)
            {
                items.Sort((x, y) => -(x as BackupReminderInfo).Date.CompareTo((y as BackupReminderInfo).Date));
            }
        }

        private ReminderInfoWrapper ConvertJsonItem(ReminderInfo reminder)
        {
            if (reminder == null)
                return null;
            ReminderInfoWrapper item = new ReminderInfoWrapper();
            // Only status 1 counts as completed; every other value, 0 included, gives false.
            item.Completed = reminder.status == 1;

            if (!string.IsNullOrEmpty(reminder.start_date))
            {
                item.Date = TimeHelper.FormatStrToDateTime(reminder.start_date);
            }
            else
            {
                // MinValue stands for a reminder with no start date, and ParseJsonInfo's sort
                // places it after all dated ones.
                item.Date = DateTime.MinValue;
            }
            var mlist= reminder.utf_List;
            // The placeholder name of the default list is shown as "Reminders"; any other list
            // name passes through unchanged, null included.
            if(mlist== "DEFAULT_TASK_CALENDAR_NAME")
            {
                mlist = "Reminders";
            }
            item.List = mlist;
            item.Title = reminder.utf_Title;
            return item;
        }

        #region Json info
        public class ReminderCallBackJsonInfo
        {
            public ReminderInfo[] Reminders { get; set; }
        }

        public class ReminderInfo
        {
            public int priority { get; set; }

            public string start_date { get; set; }

            public int status { get; set; }

            public string unique_identifier { get; set; }

            public string utf_Address { get; set; }

            public string utf_Description { get; set; }

            public string utf_List { get; set; }

            public string utf_Title { get; set; }
        }
        #endregion
    }
}
