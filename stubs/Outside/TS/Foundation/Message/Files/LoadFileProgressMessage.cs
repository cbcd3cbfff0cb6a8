// Stand-in for the maker's TS.Foundation.Message.Files.LoadFileProgressMessage (not published): progress of a file transfer from a device.

namespace TS.Foundation.Message.Files
{
    public class LoadFileProgressMessage
    {
        public double Percent { get; set; }
    }
}
