// Stand-in for the maker's TS.Foundation.WAModel.ConstDefine (not published): results of reading a WhatsApp
// backup that the backup view names (a kind not supported, a backup that needs no decryption).
namespace TS.Foundation.WAModel
{
    public enum ConstDefine
    {
        Result_WA_No_Support_This_Type = 100035,
        Result_WA_Backup_No_Need_Decrypt = 100036
    }
}
