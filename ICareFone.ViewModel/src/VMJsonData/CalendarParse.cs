/*
 * Deserializes a JSON array of calendar events into CalendarInfoWrapper objects. Each event is
 * wrapped in a BackupCalendarInfo and appended to the item list, which is then sorted by start
 * date, newest first. The nested CalendarInfo type gives the JSON field layout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ICareFone.ViewModel.Helpers;
using TSFoundHelper = TS.Foundation.Helper;
using TSFoundData = TS.Foundation.Data;
using TSFoundCalendar = TS.Foundation.Data.Calendar;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;

namespace ICareFone.ViewModel.VMJsonData
{
    public class CalendarParse : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<TSFoundData.ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }
            CalendarInfo[] callbackinfo = null;

            try
            {
                callbackinfo = TSFoundHelper.SerializableHelper.JsonDerialize<CalendarInfo[]>(info);
            }
            catch (Exception ex)
            {
                TSFoundHelper.LoggerHelper.Error("CalendarParse.ParseJsonInfo, Exeception info:", ex);
                TSFoundHelper.LoggerHelper.Info("CalendarParse.ParseJsonInfo, json info = " + info);
            }

            if (callbackinfo == null)
            {
                return;
            }

            foreach (var calendar in callbackinfo)
            {
                TSFoundCalendar.CalendarInfoWrapper calendarInfo = this.ConvertJsonItem(calendar);
                if (calendarInfo != null)
                {
                    BackupCalendarInfo itme = new BackupCalendarInfo() { Info = calendarInfo };
                    items.Add(itme);
                }
            }

            // The whole list is sorted, including items it held before this call; the negated
            // CompareTo orders descending, so an event starting 5 March comes before one starting
            // 1 March.
            if (items.Count > 1)
            {
                items.Sort(delegate (TSFoundData.ISelectableItem x, TSFoundData.ISelectableItem y) { return -(x as BackupCalendarInfo).DateStarted.CompareTo((y as BackupCalendarInfo).DateStarted); });
            }
        }

        private TSFoundCalendar.CalendarInfoWrapper ConvertJsonItem(CalendarInfo calendar)
        {
            if (calendar == null)
            {
                return null;
            }

            // Both date strings go through TimeHelper.FormatStrToDateTime; the JSON
            // unique_identifier becomes the wrapper's Key.
            TSFoundCalendar.CalendarInfoWrapper info = new TSFoundCalendar.CalendarInfoWrapper
            {
                DateEnded = TimeHelper.FormatStrToDateTime(calendar.end_date),
                DateStarted = TimeHelper.FormatStrToDateTime(calendar.start_date),
                Key = calendar.unique_identifier,
                Title = calendar.utf_Title,
                Note = calendar.utf_Description,
                Location = calendar.utf_Address
            };

            return info;
        }

        public class CalendarCallBackJsonInfo
        {
            public CalendarInfo[] Calendars { get; set; }
        }

        /// <summary>
        /// Property names match the JSON keys; all_day, status, calendar and utf_Url are read from
        /// the JSON but not copied to the wrapper.
        /// </summary>
        public class CalendarInfo
        {
            public int all_day { get; set; }

            public string calendar { get; set; }

            public string end_date { get; set; }

            public string start_date { get; set; }

            public int status { get; set; }

            public string unique_identifier { get; set; }

            public string utf_Address { get; set; }

            public string utf_Description { get; set; }

            public string utf_Title { get; set; }

            public string utf_Url { get; set; }
        }
    }
}
