// Stand-in for the maker's TS.Common.Helper.AnalysisHelper (not published): the defaults the backup
// viewer shows for a chat without picture or name, and the phone number in a WhatsApp id.
namespace TS.Common.Helper
{
    public static class AnalysisHelper
    {
        public static string DefaultGroupImage { get; set; }
        public static string DefaultUserImage { get; set; }
        public static string DefaultGroupName { get; set; }
        public static string DefaultUserName { get; set; }
        public static string DefaultGroupNoMember { get; set; }

        /// <summary>
        /// The part of a WhatsApp id before "@" ("491701234567@s.whatsapp.net" gives "491701234567").
        /// </summary>
        public static string GetWhatsAppID(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return id;
            }
            int at = id.IndexOf('@');
            return at < 0 ? id : id.Substring(0, at);
        }
    }
}
