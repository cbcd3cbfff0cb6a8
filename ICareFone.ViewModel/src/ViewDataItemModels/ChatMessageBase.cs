/*
 * Holds a message's sender flags, send time and attached file details. Derived flags group several
 * content types, and IsContains matches search text against the message text or the attachment's
 * file name.
 */
using System;
using ICareFone.ViewModel.Enums;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewDataItemModels
{
    /// <summary>
    /// One message of an analysed chat.
    /// </summary>
    public class ChatMessageBase : ISelectableItem
    {
        /// <summary>
        /// ChatSessionBase.IsAllSelected reads this flag and sets it on every message at once.
        /// </summary>
        public bool IsSelected { get; set; }

        public EnumMsgContentType MessageType { get; set; }

        public string MessageText { get; set; }

        public string Description { get; set; }

        public string FromUserID { get; set; }

        public string FromUserHeader { get; set; }

        public bool IsFromMe { get; set; }

        public bool IsGroupMessage { get; set; }

        public bool IsSendFail { get; set; }

        public bool IsSystemMessage { get; set; }

        /// <summary>
        /// Picture, GifImage and Sticker all count as picture messages.
        /// </summary>
        public bool IsPicMessage
        {
            get { return MessageType == EnumMsgContentType.Picture || MessageType == EnumMsgContentType.GifImage || MessageType == EnumMsgContentType.Sticker; }
        }

        /// <summary>
        /// Video and ShortVideo both count as video messages.
        /// </summary>
        public bool IsVideoMessage
        {
            get { return MessageType == EnumMsgContentType.Video || MessageType == EnumMsgContentType.ShortVideo; }
        }

        public DateTime SendTime { get; set; }

        public string FilePath { get; set; }

        public string ThumbPath { get; set; }

        public string FileExtention { get; set; }

        public long FileSize { get; set; }

        /// <summary>
        /// Length of an audio or video message in seconds.
        /// </summary>
        public object SecondDuration { get; set; }

        /// <summary>
        /// Whether the text or the attachment's file name holds the search text (case ignored).
        /// </summary>
        public virtual bool IsContains(string searchText)
        {
            // A null or empty search matches every message.
            if (string.IsNullOrEmpty(searchText))
            {
                return true;
            }
            // Only the file name part of FilePath is searched. For "C:\backup\x.jpg", "backup"
            // does not match but "x.j" does.
            return (MessageText != null && MessageText.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
                || (FilePath != null && System.IO.Path.GetFileName(FilePath).IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
