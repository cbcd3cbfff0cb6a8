// Stand-in for the maker's TS.Foundation.Data.File.FileInfo (not published): an entry of a device file system.

namespace TS.Foundation.Data.File
{
    public class FileInfo
    {
        public string Path { get; set; }
        public bool IsDirectory { get; set; }
        public long Size { get; set; }
        public System.DateTime ModifyTime { get; set; }
    }
}
