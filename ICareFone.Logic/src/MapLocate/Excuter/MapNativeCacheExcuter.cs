using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iCareFone.Logic.MapLocate.Base;
using iCareFone.Logic.MapLocate.Excuter.MapCache;

namespace iCareFone.Logic.MapLocate.Excuter
{
    /// <summary>
    /// Local region cache: one JSON file (MapCacheRegions) per language and place type in CacheFolder,
    /// read when points are searched and merged with new regions when they are saved.
    /// </summary>
    public class MapNativeCacheExcuter : MapCacheExcuterBase
    {
        private static readonly MapNativeCacheExcuter _instance = new MapNativeCacheExcuter();

        public static MapNativeCacheExcuter Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Folder of the cache files.
        /// </summary>
        public static string CacheFolder { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MapCache");

        private readonly object _fileLock = new object();

        private MapNativeCacheExcuter() { }

        public override MapExcuterType ExcuterType
        {
            get { return MapExcuterType.NativeCache; }
        }

        /// <summary>
        /// The local cache holds no token.
        /// </summary>
        public override string GetToken()
        {
            return string.Empty;
        }

        private string GetCacheFile(MapLanguageType mapLanguage, short placeType)
        {
            return Path.Combine(CacheFolder, (mapLanguage + "_" + placeType).GetMd5() + ".json");
        }

        /// <summary>
        /// A missing file finds nothing; a file that does not parse gives LoadCacheFailure.
        /// </summary>
        protected override MapGetResult GetMapCacheFun(MapLanguageType mapLanguage, MapCachePlaceType placeType, List<long> parentIds)
        {
            MapGetResult result = new MapGetResult();
            lock (_fileLock)
            {
                string file = GetCacheFile(mapLanguage, (short)placeType);
                if (!File.Exists(file))
                {
                    return result;
                }

                MapCacheRegions regions = File.ReadAllText(file).GetJsonObject<MapCacheRegions>();
                if (regions == null)
                {
                    result.Status = MapOperateStatus.LoadCacheFailure;
                    return result;
                }
                result.LocationInfos = regions.ToLocation().Where(o => parentIds.Contains(o.ParentId)).ToList();
            }
            return result;
        }

        /// <summary>
        /// Writes one file per place type; a region saved again replaces the cached one.
        /// </summary>
        protected override MapOperateStatus UpdateMapCache(MapLanguageType mapLanguage, List<MapLocationInfo> mapLocations)
        {
            lock (_fileLock)
            {
                Directory.CreateDirectory(CacheFolder);
                foreach (var group in mapLocations.GroupBy(o => o.PlaceType))
                {
                    string file = GetCacheFile(mapLanguage, group.Key);
                    List<MapLocationInfo> cached = File.Exists(file) ? File.ReadAllText(file).GetJsonObject<MapCacheRegions>().ToLocation() : new List<MapLocationInfo>();
                    File.WriteAllText(file, group.Concat(cached).ToList().ToCache(mapLanguage, group.Key).GetJsonText());
                }
            }
            return MapOperateStatus.Success;
        }
    }
}
