// Stand-in for the maker's TS.Foundation.WAModel (not published): result codes of its WhatsApp backup reader
// (a backup type it cannot read; a backup that needs no decrypting). The values only need to differ from the
// other result codes.
namespace TS.Foundation
{
    public static class WAModel
    {
        public enum ConstDefine
        {
            Result_WA_No_Support_This_Type = 300001,
            Result_WA_Backup_No_Need_Decrypt = 300002
        }
    }
}
