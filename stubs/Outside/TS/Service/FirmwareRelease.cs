// Stand-in for the maker's firmware server answer (not published): one signed system release.
namespace TS.Service
{
    public class FirmwareRelease
    {
        public string BuildVersion { get; set; }
        public string ProductVersion { get; set; }
        public string Url { get; set; }
        public string Sha1 { get; set; }
    }
}
