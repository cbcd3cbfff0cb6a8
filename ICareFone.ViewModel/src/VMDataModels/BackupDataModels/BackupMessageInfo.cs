/*
 * A selectable conversation item that summarises a wrapped message thread. Title picks the first
 * non-blank of name, phone and email. Date formats the last activity time. Content and ContentType
 * come from the last entry of Contents. Every getter tolerates a null Info, and the setters only
 * raise change notifications.
 */
using TS.Foundation.Data.Message;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupMessageInfo : SelectableItemBase
    {
        private MessageInfoWrapper _Info;
        public MessageInfoWrapper Info
        {
            get { return _Info; }
            set { _Info = value; OnPropertyChanged("Info"); }
        }

        public string Title
        {
            get
            {
                if (Info == null)
                    return string.Empty;

                if (!string.IsNullOrWhiteSpace(Info.Name))
                    return Info.Name;
                else if (!string.IsNullOrWhiteSpace(Info.Phone))
                    return Info.Phone;
                else if (!string.IsNullOrWhiteSpace(Info.Email))
                    return Info.Email;
                else
                    return string.Empty;
            }
            set
            {
                OnPropertyChanged("Title");
            }
        }

        public string Date
        {
            get
            {
                string str = null;
                if (Info != null)
                    str = Info.LastDate.ToString();
                return str;
            }
            set
            {
                OnPropertyChanged("Date");
            }
        }
        public string Content
        {
            get
            {
                string str = null;
                // The final element of Contents is the preview, so the list's order decides which
                // message is shown. A missing or empty list gives null.
                if (Info != null && Info.Contents != null && Info.Contents.Count > 0)
                {
                    str = Info.Contents[Info.Contents.Count - 1].Content;
                }
                return str;
            }
        }
        public MessageContentType ContentType
        {
            get
            {
                // MessageTypeAll is returned when there is no content to read a type from.
                MessageContentType str = MessageContentType.MessageTypeAll;
                if (Info != null && Info.Contents != null && Info.Contents.Count > 0)
                {
                    str = Info.Contents[Info.Contents.Count - 1].ContentTypeFlag;
                }
                return str;
            }
        }
    }
}
