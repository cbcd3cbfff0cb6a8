// Stand-in for the maker's DllWrapper.FeedBack.FeedBack (not published): the feedback mail client. No
// network: each mail is kept in Mails, and a mail with an attachment that does not exist is refused.
using System.Collections.Generic;
using System.IO;

namespace DllWrapper.FeedBack
{
    public static class FeedBack
    {
        public static List<string[]> Mails { get; } = new List<string[]>();

        public static bool SendMail(int pid, string email, string content, string filePath)
        {
            if (!string.IsNullOrEmpty(filePath) && !File.Exists(filePath))
            {
                return false;
            }
            lock (Mails)
            {
                Mails.Add(new[] { pid.ToString(), email, content, filePath });
            }
            return true;
        }
    }
}
