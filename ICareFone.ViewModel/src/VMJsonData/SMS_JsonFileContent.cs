/*
 * Data shapes for one message-backup session file: an array of chat sessions, each holding its
 * members and messages, and each message carrying optional attachment records. MessageParse reads
 * only some of these fields: the session deletion flag; member names and phone; message direction,
 * status, date, text, tag and owning number; and attachment path, name, type and date.
 */
using System;

namespace ICareFone.ViewModel.VMJsonData
{
    public class SMS_JsonFileContent
    {
        public Chat_Sessions[] chat_sessions { get; set; }
    }

    public class Chat_Sessions
    {
        public Int32 chat_id { get; set; }
        public string chat_identifier
        {
            get;
            set;
        }
        public string display_name
        {
            get;
            set;
        }
        /// <summary>
        /// A value of 1 makes ConvertMessages drop the whole session.
        /// </summary>
        public Int32 is_deleted
        {
            get;
            set;
        }
        /// <summary>
        /// first, last and phone_number are the only member fields read when building the
        /// conversation name.
        /// </summary>
        public Member[] members
        {
            get;
            set;
        }
        public Message[] messages
        {
            get;
            set;
        }

        public Int32 is_group
        {
            get;
            set;
        }

        public string room_name
        {
            get;
            set;
        }

        /// <summary>
        /// Left as read from JSON until ConvertMessages sets it to the same filtered array it
        /// stores in messages.
        /// </summary>
        public Message[] content
        {
            get;
            set;
        }
    }

    public class Member
    {
        public string first
        {
            get;
            set;
        }
        public Int32 handle_id
        {
            get;
            set;
        }
        public string phone_number
        {
            get;
            set;
        }
        public string service
        {
            get;
            set;
        }
        public string last
        {
            get;
            set;
        }
        public String image_path
        {
            get;
            set;
        }
        public String thumb_path
        {
            get;
            set;
        }
    }

    public class Message
    {
        public Int32 ROWID
        {
            get;
            set;
        }
        public string attributedBody
        {
            get;
            set;
        }
        public long date
        {
            get;
            set;
        }
        public long date_read
        {
            get;
            set;
        }
        public String guid
        {
            get;
            set;
        }
        public Int32 handle_id
        {
            get;
            set;
        }
        public Int32 is_deleted
        {
            get;
            set;
        }
        /// <summary>
        /// A value of 1 marks an outgoing message; together with send_status it picks ready, send,
        /// unread or readed.
        /// </summary>
        public Int32 is_from_me
        {
            get;
            set;
        }
        /// <summary>
        /// Parsed with invariant rules into the content date; the last message's value also feeds
        /// LastDate through TimeHelper.
        /// </summary>
        public String send_date
        {
            get;
            set;
        }
        public Int32 send_status
        {
            get;
            set;
        }
        public String service
        {
            get;
            set;
        }
        public String text
        {
            get;
            set;
        }
        public Media_Info[] media_info
        {
            get;
            set;
        }
        public string subject
        {
            get;
            set;
        }

        /// <summary>
        /// Non-blank values set the conversation's LocalAccount.
        /// </summary>
        public string belong_number
        {
            get;
            set;
        }

        public string sender_name
        {
            get;
            set;
        }

        /// <summary>
        /// Messages whose tag is deleted, in any letter case, are filtered out.
        /// </summary>
        public string tag
        {
            get;
            set;
        }
    }

    public class Media_Info
    {
        public String attach_guid
        {
            get;
            set;
        }
        /// <summary>
        /// Passed to TimeHelper.DoubleTimeStampToDateTime for the attachment date.
        /// </summary>
        public Int32 created_date
        {
            get;
            set;
        }
        public String filename
        {
            get;
            set;
        }
        public Int32 hide_attachment
        {
            get;
            set;
        }
        public Int32 is_deleted
        {
            get;
            set;
        }
        public Int32 is_outgoing
        {
            get;
            set;
        }
        public Int32 is_sticker
        {
            get;
            set;
        }
        /// <summary>
        /// The attachment is used only when a file exists at this path, which then becomes both the
        /// content value and the attachment path.
        /// </summary>
        public String media_backup_path
        {
            get;
            set;
        }
        public String media_path
        {
            get;
            set;
        }
        /// <summary>
        /// Mapped to a content type by substring checks in GetMediaTypeForMessage.
        /// </summary>
        public String mime_type
        {
            get;
            set;
        }
        public Int32 start_date
        {
            get;
            set;
        }
        public Int32 total_bytes
        {
            get;
            set;
        }
        public String transfer_name
        {
            get;
            set;
        }
        public Int32 transfer_state
        {
            get;
            set;
        }
        public Int32 type
        {
            get;
            set;
        }
        public string uti
        {
            get;
            set;
        }
        public string user_info
        {
            get;
            set;
        }
        public string attribution_info
        {
            get;
            set;
        }
        public string sticker_user_info
        {
            get;
            set;
        }
    }
}
