// Stand-in for the maker's TS.Foundation.Data.iCloud.iCloudType (not published): an iCloud service of a device.
namespace TS.Foundation.Data.iCloud
{
    public enum iCloudType
    {
        Account,
        Calendar,
        Contacts,
        Drive,
        Find_My_iPhone,
        Photo
    }
}
