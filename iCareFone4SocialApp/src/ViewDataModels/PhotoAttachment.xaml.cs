/*
 * Defines bindable item models whose property setters raise change notification through
 * NotifyModelBase, plus a static table of image counts per manufacturer and device type.
 * MTPImagesInfo's static constructor fills MTPImageInfos once, before the type is first used. It
 * does this by calling AddManufactureImages for each manufacturer, and that helper pairs each
 * device type with the image count at the same index. ImageItemModel also carries an untyped
 * ImageData that raises no notification.
 */
using iCareFone4SocialApp.ViewDataModels;
using System.Collections.Generic;

namespace iCareFone4SocialApp.ViewDataModels
{
    /// <summary>
    /// Each setter stores the value and then calls OnPropertyChanged unconditionally, with no check
    /// against the old value.
    /// </summary>
    class EndToEndImageItemModel : ICareFone.ViewModel.NotifyModelBase
    {
        string _number;
        string _title;
        string _imageSource;
        public string Number
        {
            get
            {
                return _number;
            }

            set
            {
                _number = value;
                OnPropertyChanged(p => Number);
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
                OnPropertyChanged(p => Title);
            }
        }

        public string ImageSource
        {
            get
            {
                return _imageSource;
            }

            set
            {
                _imageSource = value;
                OnPropertyChanged(p => ImageSource);
            }
        }
    }
}

namespace iCareFone4SocialApp.ViewDataModels
{
    public class ImageItemModel : ICareFone.ViewModel.NotifyModelBase
    {
        /// <summary>
        /// Backing fields for the notifying properties below; ImageData has none and is a plain
        /// auto-property.
        /// </summary>
        string _iconPath;
        string _description;
        string _linkText;
        string _linkAdress;
        /// <summary>
        /// 传入的源数据
        /// </summary>
        public object ImageData
        {
            // Unlike the other members, setting ImageData raises no change notification, so
            // bindings do not see later changes to it.
            get;
            set;
        }


        public string IconPath
        {
            get
            {
                return _iconPath;
            }

            set
            {
                _iconPath = value;
                OnPropertyChanged(p => IconPath);
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                _description = value;
                OnPropertyChanged(p => Description);
            }
        }

        public string LinkText
        {
            get
            {
                return _linkText;
            }

            set
            {
                _linkText = value;
                OnPropertyChanged(p => LinkText);
            }
        }

        public string LinkAdress
        {
            get
            {
                return _linkAdress;
            }

            set
            {
                _linkAdress = value;
                OnPropertyChanged(p => LinkAdress);
            }
        }
    }

    public class MTPImagesInfo
    {
        /// <summary>
        /// Runs once, before the type is first accessed; the call order here is the order of
        /// MTPImageInfos. Example: the entry with three device types becomes one MTPImagesInfo
        /// holding three DeviceTypeInfos with counts 8, 6 and 7.
        /// </summary>
        static MTPImagesInfo()
        {
            MTPImageInfos = new List<MTPImagesInfo>();
            AddManufactureImages("Asus", new[] { "" }, new[] { 7 });
            AddManufactureImages("Google", new[] { "" }, new[] { 7 });
            AddManufactureImages("HTC", new[] { "" }, new[] { 7 });
            AddManufactureImages("Huawei", new[] { "Huawei Honor", "Huawei Mate", "Huawei P" }, new[] { 8, 6, 7 });
            AddManufactureImages("Lenovo", new[] { "" }, new[] { 7 });
            AddManufactureImages("LG", new[] { "" }, new[] { 8 });
            AddManufactureImages("Meizu", new[] { "" }, new[] { 5 });
            AddManufactureImages("Motorola", new[] { "" }, new[] { 7 });
            AddManufactureImages("Oneplus", new[] { "" }, new[] { 7 });
            AddManufactureImages("OPPO", new[] { "" }, new[] { 7 });
            AddManufactureImages("Samsung", new[] { "GalaxyJ", "GalaxyS5", "GalaxyS8" }, new[] { 7, 7, 7 });
            AddManufactureImages("Sony", new[] { "" }, new[] { 7 });
            AddManufactureImages("Vivo", new[] { "" }, new[] { 7 });
            AddManufactureImages("XiaoMi", new[] { "XIAOMI", "RedMI" }, new[] { 9, 9 });
        }

        /// <summary>
        /// Pairs deviceTypeList[i] with deivceTypeImageCountList[i], so the count array must be at
        /// least as long as the type array or indexing throws; extra counts are ignored. The
        /// finished object is appended to the shared static list.
        /// </summary>
        private static void AddManufactureImages(string manufacture,string[] deviceTypeList, int[] deivceTypeImageCountList)
        {
            var mImagesInfo = new MTPImagesInfo() { Manufacture = manufacture };
            for (int i = 0; i < deviceTypeList.Length; i++)
            {
                mImagesInfo.DeviceTypeInfos.Add(new DeviceTypeImagesInfo() { DeviceType = deviceTypeList[i], ImageCount = deivceTypeImageCountList[i] });
            }
            MTPImageInfos.Add(mImagesInfo);
        }

        public string Manufacture { get; set; }
        /// <summary>
        /// Created per instance and get-only, so callers add to this list rather than replace it.
        /// </summary>
        public List<DeviceTypeImagesInfo> DeviceTypeInfos { get; } = new List<DeviceTypeImagesInfo>();
        /// <summary>
        /// Assigned only in the static constructor; the list itself stays mutable through this
        /// getter.
        /// </summary>
        public static List<MTPImagesInfo> MTPImageInfos { get; }
    }

    public class DeviceTypeImagesInfo
    {
        public string DeviceType { get; set; }
        public int ImageCount { get; set; }
    }
}
