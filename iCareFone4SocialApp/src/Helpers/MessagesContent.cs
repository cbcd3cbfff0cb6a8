/*
 * Defines two string-only shapes for a message view: a conversation header with name and member,
 * and one message's details with media fields, file paths and text.
 */
namespace iCareFone4SocialApp.Helpers

{
    public class MessagesContent
    {
        public class MessageContentHead
        {
            public string name { get; set; }
            public string member { get; set; }
        }
        public class MessageDetailInfo
        {
            public string avatar { get; set; }
            public string position { get; set; }
            public string time { get; set; }
            /// <summary>
            /// Media size and times are held as strings, not numbers.
            /// </summary>
            public string mediaSize { get; set; }
            public string mediaName { get; set; }
            public string mediaTime { get; set; }
            public string localPath { get; set; }
            public string thumbPath { get; set; }
            public string delete { get; set; }
            public string type { get; set; }
            public string identifier { get; set; }
            public string msg { get; set; }

        }
    }
   
}
