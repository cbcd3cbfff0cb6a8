/*
 * The static constructor fills MTPInfos once with a fixed catalog of master brands, each paired
 * with SubBrands that carry an MTPImageDetailInfos built from an image count. The paging setters
 * for Total, IsPrevious and IsNext ignore the assigned value and recompute from other properties.
 * Callers must therefore set ImageCount and MaxSinglePage first, then CurPage, then Total, then
 * both flags.
 */
using ICareFone.ViewModel;
using System.Collections.Generic;
namespace iCareFone4SocialApp.ViewDataModels
{
    public class DeviceMTPInfos : NotifyModelBase
    {
        /// <summary>
        /// Shared by every caller and filled before the type's first use; it is a plain List, so
        /// anything added later is visible everywhere.
        /// </summary>
        public static List<DeviceMTPInfos> MTPInfos { get; } = new List<DeviceMTPInfos>();
        private string masterBrand;
        private List<SubBrands> subrands;
        /// <summary>
        /// Runs once per application domain. Entries keep this order, and each number given to
        /// MTPImageDetailInfos becomes that sub-brand's ImageCount.
        /// </summary>
        static DeviceMTPInfos()
        {
            AddMasterBrandInfo("Asus", new List<SubBrands>() { new SubBrands("Asus", new MTPImageDetailInfos(7)) });
            AddMasterBrandInfo("Google", new List<SubBrands>() { new SubBrands("Google", new MTPImageDetailInfos(7)) });
            AddMasterBrandInfo("HTC", new List<SubBrands>() { new SubBrands("HTC", new MTPImageDetailInfos(7)) });
            AddMasterBrandInfo("Huawei", new List<SubBrands>()
                { new SubBrands("Huawei Honor",new MTPImageDetailInfos(8)),
                  new SubBrands("Huawei Mate",new MTPImageDetailInfos(6)) ,
                  new SubBrands("Huawei P",new MTPImageDetailInfos(7)),
                });

            AddMasterBrandInfo("Lenovo", new List<SubBrands>() { new SubBrands("Lenovo", new MTPImageDetailInfos(7)) });
            AddMasterBrandInfo("LG", new List<SubBrands>() { new SubBrands("LG", new MTPImageDetailInfos(8)) });
            AddMasterBrandInfo("Meizu", new List<SubBrands>() { new SubBrands("Meizu", new MTPImageDetailInfos(5)) });
            AddMasterBrandInfo("Motorola", new List<SubBrands>() { new SubBrands("Motorola", new MTPImageDetailInfos(7)) });
            AddMasterBrandInfo("Oneplus", new List<SubBrands>() { new SubBrands("Oneplus", new MTPImageDetailInfos(7)) });
            AddMasterBrandInfo("OPPO", new List<SubBrands>() { new SubBrands("OPPO", new MTPImageDetailInfos(7)) });
            AddMasterBrandInfo("Samsung", new List<SubBrands>()
                { new SubBrands("GalaxyJ", new MTPImageDetailInfos(7)),
                  new SubBrands("GalaxyS5", new MTPImageDetailInfos(7)),
                  new SubBrands("GalaxyS8", new MTPImageDetailInfos(7)),
                });

            AddMasterBrandInfo("Sony", new List<SubBrands>() { new SubBrands("Sony", new MTPImageDetailInfos(7)) });
            AddMasterBrandInfo("Vivo", new List<SubBrands>() { new SubBrands("Vivo", new MTPImageDetailInfos(7)) });
            AddMasterBrandInfo("XiaoMi", new List<SubBrands>() { new SubBrands("XIAOMI",new MTPImageDetailInfos(9)),
                                                                new SubBrands("RedMI",new MTPImageDetailInfos(9))
                                                                });
        }
        public string MasterBrand
        {
            get { return masterBrand; }
            set
            {
                masterBrand = value;
                this.OnPropertyChanged(p => p.MasterBrand);
            }
        }
        public List<SubBrands> Subrands
        {
            get { return subrands; }
            set
            {
                subrands = value;
                this.OnPropertyChanged(p => p.Subrands);
            }
        }
        /// <summary>
        /// The object initializer runs the setters, so PropertyChanged fires, but no handler can be
        /// subscribed to the brand-new object yet.
        /// </summary>
        static void AddMasterBrandInfo(string masterBrand, List<SubBrands> subBrands)
        {
            MTPInfos.Add(new DeviceMTPInfos() { MasterBrand = masterBrand, Subrands = subBrands });
        }

    }
    public class SubBrands : NotifyModelBase
    {
        private string subBrandName;
        private MTPImageDetailInfos mTPImageDetailInfos;
        /// <summary>
        /// Assigns the fields directly, so construction raises no PropertyChanged.
        /// </summary>
        public SubBrands(string subBrandName, MTPImageDetailInfos mTPImageDetailInfos)
        {
            this.subBrandName = subBrandName;
            this.mTPImageDetailInfos = mTPImageDetailInfos;
        }
        public string SubBrandName
        {
            set
            {
                subBrandName = value;
                OnPropertyChanged(p => p.SubBrandName);
            }
            get { return subBrandName; }
        }

        public MTPImageDetailInfos MTPImageDetailInfos
        {
            set
            {
                mTPImageDetailInfos = value;
                OnPropertyChanged(p => p.MTPImageDetailInfos);
            }
            get { return mTPImageDetailInfos; }
        }
    }
    public class MTPImageDetailInfos : NotifyModelBase
    {
        private int imageCount;
        private int curPage;

        private int maxSinglePage;
        private int total;

        private bool isPrevious;
        private bool isNext;
        /// <summary>
        /// Only imageCount is set here. CurPage, MaxSinglePage and Total start at 0 and both flags
        /// at false, so assigning Total before MaxSinglePage throws DivideByZeroException.
        /// </summary>
        public MTPImageDetailInfos(int imageCount)
        {
            this.imageCount = imageCount;
        }
        public int ImageCount
        {
            set
            {
                imageCount = value;
                // Changing ImageCount does not refresh Total; assign Total again afterwards.
                OnPropertyChanged(p => p.ImageCount);
            }
            get { return imageCount; }
        }

        public int CurPage
        {
            set
            {
                // Values below 1 are raised to 1, so 0 or -3 becomes 1; there is no upper clamp
                // against Total.
                curPage = value >= 1 ? value : 1;
                OnPropertyChanged(p => p.CurPage);
            }
            get { return curPage; }
        }

        public int MaxSinglePage
        {
            set
            {
                // Values below 1 fall back to 4, not 1: assigning 0 stores 4.
                maxSinglePage = value >= 1 ? value : 4;
                OnPropertyChanged(p => p.MaxSinglePage);
            }
            get { return maxSinglePage; }
        }

        public int Total
        {
            set
            {
                // The assigned value is ignored, and the page count comes from ceiling division.
                // With ImageCount 7 and MaxSinglePage 4 it is (7 + 3) / 4 = 2; with 9 images it is
                // 12 / 4 = 3; with 0 images it is 0.
                total = (ImageCount + MaxSinglePage - 1) / MaxSinglePage;
                OnPropertyChanged(p => p.Total);
            }
            get { return total; }
        }

        public bool IsPrevious
        {
            set
            {
                // Ignores the assigned value and takes the flag from CurPage at that moment, so it
                // must be assigned again after each page change; CurPage 2 gives true.
                isPrevious = CurPage > 1 ? true : false;
                OnPropertyChanged(p => p.IsPrevious);
            }
            get { return isPrevious; }
        }
        public bool IsNext
        {
            set
            {
                // Also ignores the value. With Total 2, CurPage 1 gives true and CurPage 2 gives
                // false, so Total must be current first.
                isNext = CurPage < Total ? true : false;
                OnPropertyChanged(p => p.IsNext);
            }
            get { return isNext; }
        }
    }
}
