// Stand-in for the maker's analytics categories GA.Category (not published).
namespace GA
{
    public enum Category
    {
        DRCompany,
        Event,
        iTunes,
        Page,
        Repair,
        SYSREPAIR,
        System,
        System_Repair,
        trial,
    }
}
