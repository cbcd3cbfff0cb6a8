// Stand-in for the maker's TSCommon.ProductLinkType (not published): which product web page a link opens.
namespace TSCommon
{
    public enum ProductLinkType
    {
        Home,
        Download,
        Register,
        RegisterSuccess,
        BuyNow,
        BuyFullVersion,
        PerfectIOSBuyLink,
        Support,
        ContactUs,
        FeedBack,
        Feedback,
        Guide,
        TransferLINE5,
        WhatsApp_EnableEndToEnd,
        backup_viewer,
        UserDefine,
    }
}
