// Stand-in for the maker's DllWrapper.FeedBack.FeedBack (not published): the feedback mail client. No
// network: a mail with an attachment that does not exist is refused, any other is taken.
using System.IO;

namespace DllWrapper.FeedBack
{
    public static class FeedBack
    {
        public static bool SendMail(int pid, string email, string content, string filePath)
        {
            if (!string.IsNullOrEmpty(filePath) && !File.Exists(filePath))
            {
                return false;
            }
            return true;
        }
    }
}
