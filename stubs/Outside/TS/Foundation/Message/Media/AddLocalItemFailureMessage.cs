// Stand-in for the maker's TS.Foundation.Message.Media.AddLocalItemFailureMessage (not published): a file could not be added to the local media library.

namespace TS.Foundation.Message.Media
{
    public class AddLocalItemFailureMessage : ErrorMessage
    {
    }
}
