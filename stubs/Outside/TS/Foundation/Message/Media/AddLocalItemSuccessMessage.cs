// Stand-in for the maker's TS.Foundation.Message.Media.AddLocalItemSuccessMessage (not published): a file was added to the local media library.

namespace TS.Foundation.Message.Media
{
    public class AddLocalItemSuccessMessage
    {
    }
}
