/*
 * Plain data holder for one photo or video record, with no logic in any property. Fields that may
 * be absent are nullable, but CloudState and Kind are plain longs. A missing value for either must
 * be converted before assignment, and either reads back as zero when left unset.
 */
using System;

namespace ICareFone.ViewModel.ViewModels.Backup
{
    public class PhotoSqliteInfo
    {
        // 对应UUID字段（键名）
        public string UUID { get; set; }
        // 对应LocalPath字段（本地存储路径/标识）
        public string LocalPath { get; set; }
        // 对应FileName字段（文件名）
        public string FileName { get; set; }
        // 对应Directory字段（文件所在目录）
        public string Directory { get; set; }
        // 对应TakenTime字段（拍摄时间，需处理为DateTime类型）
        public DateTime? TakenTime { get; set; }
        // 对应ExifTime字段（图片EXIF中的时间信息）
        public string ExifTime { get; set; }
        // 对应CloudState字段（云同步状态）
        public long CloudState { get; set; }
        // 对应Kind字段（文件类型：0照片/1视频，需做类型转换）
        public long Kind { get; set; }
        // 对应Width字段（图片宽度）
        public int? Width { get; set; }
        // 对应Height字段（图片高度）
        public int? Height { get; set; }
        // 对应Latitude字段（纬度）
        public double? Latitude { get; set; }
        // 对应Longitude字段（经度）
        public double? Longitude { get; set; }
        // 对应OriginalFileName字段（原始文件名）
        public string OriginalFileName { get; set; }
        // 对应FileSize字段（文件大小）
        public long? FileSize { get; set; }
    }
}
