/*
 * Target types that DataParseBase.ParseMedia deserializes media callback JSON into: a media_file
 * array with a size, each entry giving paths and type codes.
 */
namespace ICareFone.ViewModel.VMJsonData
{
    public class MediaCallBackJsonInfo
    {
        public Media_File[] media_file { get; set; }

        public int size { get; set; }
    }

    public class Media_File
    {
        public string backup_path { get; set; }

        public int media_type { get; set; }

        public string relative_path { get; set; }

        public string type { get; set; }
    }
}
