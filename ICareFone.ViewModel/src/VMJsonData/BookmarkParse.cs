/*
 * Holds two bookmark sources that fill the same item list with BackupBookmarkInfo entries.
 * BookmarkParse deserializes a JSON array of Bookmark_Element records and keeps only those with
 * both a URL and a title. TSBookmarkParse ignores its string argument and instead loads a list of
 * bookmark wrappers from an XML file under a backup folder. SetiTunesBackupPath must be called on
 * TSBookmarkParse before parsing, or the file is looked up under a relative path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICareFone.ViewModel.Helpers;
using TSFoundHelper = TS.Foundation.Helper;
using TSFoundData = TS.Foundation.Data;
using TSFoundBookmark = TS.Foundation.Data.Bookmark;
using TSCommonHelper = TS.Common.Helper;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;

namespace ICareFone.ViewModel.VMJsonData
{
    public class BookmarkParse : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<TSFoundData.ISelectableItem> items)
        {
            if (string.IsNullOrEmpty(info))
            {
                return;
            }

            Bookmark_Element[] callBackInfo = null;
            // A deserialization failure is logged together with the raw JSON and then treated as
            // no data, so the method returns without adding anything.
            try
            {
                callBackInfo = TSFoundHelper.SerializableHelper.JsonDerialize<Bookmark_Element[]>(info);
            }
            catch (Exception ex)
            {
                TSFoundHelper.LoggerHelper.Error("BookmarkParse.ParseJsonInfo, Exeception info:", ex);
                TSFoundHelper.LoggerHelper.Info("BookmarkParse.ParseJsonInfo, json info = " + info);
            }

            if (callBackInfo == null)
            {
                return;
            }

            foreach (var book in callBackInfo)
            {
                // Entries whose URL or title is null, empty or whitespace are dropped, e.g. a
                // folder record with no Url adds nothing.
                if (book != null && !string.IsNullOrWhiteSpace(book.Url) && !string.IsNullOrWhiteSpace(book.utf_Title))
                {
                    TSFoundBookmark.BookmarkInfoWrapper itme = ConvertBookmark(book);
                    if (itme != null)
                    {
                        items.Add(new BackupBookmarkInfo { Info = itme });
                    }
                }
            }
        }

        /// <summary>
        /// Only utf_Title, Url and folder are carried over to the wrapper, as Name, Url and
        /// Location.
        /// </summary>
        private TSFoundBookmark.BookmarkInfoWrapper ConvertBookmark(Bookmark_Element data)
        {
            if (data == null)
            {
                return null;
            }

            TSFoundBookmark.BookmarkInfoWrapper info = new TSFoundBookmark.BookmarkInfoWrapper();
            info.Name = data.utf_Title;
            info.Url = data.Url;
            info.Location = data.folder;
            return info;
        }
    }

    public class TSBookmarkParse : DataParseBase
    {
        /// <summary>
        /// Stays empty until SetiTunesBackupPath stores a non-empty value; Path.Combine with an
        /// empty first part gives just the relative path, which resolves against the current
        /// directory.
        /// </summary>
        private string backupPath = string.Empty;
        private string relativePath = @"Bookmarks\Bookmarks.xml";
        public override void ParseJsonInfo(string info, List<TSFoundData.ISelectableItem> contacts)
        {
            // The info argument is not read here; the XML file is the only source, and a missing
            // file adds nothing.
            string outputFilePath = Path.Combine(backupPath, relativePath);
            if (!File.Exists(outputFilePath))
            {
                return;
            }

            List<TSFoundBookmark.BookmarkInfoWrapper> bookmarks = new List<TSFoundBookmark.BookmarkInfoWrapper>();
            // The deserialized object is cast straight to the wrapper list; a null result is
            // handled just below.
            bookmarks = (List<TSFoundBookmark.BookmarkInfoWrapper>)TSCommonHelper.ObjSerializer.LoadXml(outputFilePath, bookmarks.GetType());

            if (bookmarks == null)
            {
                return;
            }

            foreach (TSFoundBookmark.BookmarkInfoWrapper one in bookmarks)
            {
                if (one != null)
                {
                    contacts.Add(new BackupBookmarkInfo { Info = one });
                }
            }
        }

        /// <summary>
        /// Returns true only for a non-empty path that names an existing directory; a non-empty
        /// path is stored even when the directory does not exist, so later parsing still uses it.
        /// </summary>
        public bool SetiTunesBackupPath(string backupPath)
        {
            bool ret = false;
            if (string.IsNullOrEmpty(backupPath))
            {
                return ret;
            }

            this.backupPath = backupPath;
            if (Directory.Exists(this.backupPath))
            {
                ret = true;
            }

            return ret;
        }
    }

    /// <summary>
    /// Shape of one bookmark record in the JSON array; property names match the JSON keys, so
    /// renaming one stops it from being filled.
    /// </summary>
    public class Bookmark_Element
    {
        public int type { get; set; }
        public string utf_Title { get; set; }
        public string folder { get; set; }
        public string[] folders { get; set; }
        public string Url { get; set; }
    }
}
