// Stand-in for the maker's TS.Common.Helper.AnalysisHelper (not published): the backup viewer sets the
// texts and images of chats and contacts without their own (in the current language); the analysis view
// models give them to such chats. GetWhatsAppID shows a WhatsApp address (123@s.whatsapp.net) as its number.
namespace TS.Common.Helper
{
    public static class AnalysisHelper
    {
        public static string DefaultGroupImage { get; set; }

        public static string DefaultUserImage { get; set; }

        public static string DefaultGroupName { get; set; }

        public static string DefaultUserName { get; set; }

        public static string DefaultGroupNoMember { get; set; }

        public static string GetWhatsAppID(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return string.Empty;
            }
            int at = address.IndexOf('@');
            return at > 0 ? address.Substring(0, at) : address;
        }
    }
}
