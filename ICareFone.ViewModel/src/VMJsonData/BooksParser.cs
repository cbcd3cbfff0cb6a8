/*
 * Deserializes a JSON callback holding a list of book entries and adds one BackupBooksInfo per
 * entry to the item list. Name and file path always come from the JSON. Size, type and timestamp
 * are read from the file on disk, and only when that file exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICareFone.ViewModel.VMDataModels;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using System.Runtime.Serialization;
using ICareFone.ViewModel.Helpers;
using TSFoundHelper = TS.Foundation.Helper;
using TSFoundData = TS.Foundation.Data;
using TSFoundBook = TS.Foundation.Data.Book;

namespace ICareFone.ViewModel.VMJsonData
{
    /// <summary>
    /// DataMember names map the JSON keys book_items and size onto these properties.
    /// </summary>
    [DataContract]
    public class BookCallBackJsonInfo
    {
        [DataMember(Name = "book_items")]
        public BookInfo[] BookInfos { get; set; }
        [DataMember(Name = "size")]
        public int Size { get; set; }
    }

    [DataContract]
    public class BookInfo
    {
        [DataMember(Name = "book_file_path")]
        public string BookFilePath { get; set; }
        [DataMember(Name = "book_name")]
        public string BookName { get; set; }
    }

    public class BooksParser : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<TSFoundData.ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            // A deserialization failure is logged along with the raw JSON and treated as no data.
            BookCallBackJsonInfo callBackInfo = null;
            try
            {
                callBackInfo = TSFoundHelper.SerializableHelper.JsonDerialize<BookCallBackJsonInfo>(info);
            }
            catch (Exception ex)
            {
                TSFoundHelper.LoggerHelper.Error("ReminderParse.ParseJsonInfo, Exeception info:", ex);
                TSFoundHelper.LoggerHelper.Info("ReminderParse.ParseJsonInfo, json info = " + info);
            }

            if (callBackInfo == null || callBackInfo.BookInfos == null)
            {
                return;
            }

            // Every entry yields an item, even when its file is missing; such items keep the
            // wrapper's initial size, type and timestamp.
            foreach (var book in callBackInfo.BookInfos)
            {
                BackupBooksInfo item = new BackupBooksInfo();
                item.Info = new TSFoundBook.BookInfoWrapper();
                item.Info.Name = book.BookName;
                item.Info.File = book.BookFilePath;
                if (File.Exists(book.BookFilePath))
                {
                    FileInfo fileInfo = new FileInfo(book.BookFilePath);
                    item.Info.Size = fileInfo.Length;

                    // The extension is lowered before comparing, so "Guide.PDF" gives ".pdf" and
                    // becomes PDF; any other extension leaves Type as the wrapper set it.
                    if (fileInfo.Extension.ToLower() == ".pdf")
                    {
                        item.Info.Type = TSFoundBook.BookType.PDF;
                    }

                    if (fileInfo.Extension.ToLower() == ".epub")
                    {
                        item.Info.Type = TSFoundBook.BookType.EPUB;
                    }

                    // The timestamp is taken from the file's UTC creation time on this machine,
                    // not from the JSON.
                    item.Info.Timestamp = TimeHelper.DateTimeToTimeStamp(fileInfo.CreationTimeUtc, true);
                }

                items.Add(item);
            }
        }
    }
}
