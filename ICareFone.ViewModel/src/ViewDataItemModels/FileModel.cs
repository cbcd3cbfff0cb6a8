using System;

namespace ICareFone.ViewModel.ViewDataItemModels
{
    /// <summary>
    /// A backup file found on a device or in a cloud account.
    /// </summary>
    public class FileModel
    {
        public string FilePath { get; set; }

        public string FileName { get; set; }

        public DateTime FileTime { get; set; }

        public long FileTimeStamp { get; set; }

        public long FileSize { get; set; }

        public string PhoneNumber { get; set; }
    }
}
