/*
 * Extension methods that move map locations between three shapes: Mapbox features, flat
 * MapLocationInfo lists, and the MapCacheRegions cache. The cache groups features under their
 * ParentId and keeps a single PlaceType for the whole set. ToCache builds that cache, and the
 * region overload of ToLocation flattens it back, stamping the shared PlaceType on each entry.
 * JSON and MD5 helpers sit beside them. Most methods here swallow exceptions and return null,
 * empty or default instead of throwing.
 */
using iCareFone.Logic.MapLocate.Base;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace iCareFone.Logic.MapLocate.Excuter.MapCache
{
    public static class MapCacheEx
    {
        /// <summary>
        /// Builds a location from one feature under the given parent, leaving Final and
        /// AllParentIds unset. Any exception, such as from a null Id, an empty PlaceType array or a
        /// suffix that is not a long, returns null.
        /// </summary>
        public static MapLocationInfo ToLocation(this Mapbox.MapboxFeature mapboxFeature, long parentId)
        {
            if (null == mapboxFeature)
            {
                return null;
            }

            try
            {
                string idInfo = mapboxFeature.Id ?? "";
                var idIndex = mapboxFeature.Id.IndexOf(".");
                // Only the first place type is kept, cast to its numeric value.
                short placeType = (short)mapboxFeature.PlaceType[0];

                long id = 0L;
                // Id stays 0 when there is no dot or nothing follows it. For example,
                // "place.12345" has its dot at index 5, so the substring from 6 is "12345" and id
                // becomes 12345.
                if (idIndex >= 0 && idInfo.Length > (idIndex + 1))
                {
                    idInfo = idInfo.Substring(idIndex + 1, idInfo.Length - idIndex - 1);
                    id = long.Parse(idInfo);
                }

                return new MapLocationInfo()
                {
                    Id = id,
                    ParentId = parentId,
                    PlaceType = placeType,
                    Text = mapboxFeature.Text,
                    Bbox = (mapboxFeature.Bbox ?? new float[] { }).ToList()
                };
            }
            catch
            { }
            return null;
        }

        /// <summary>
        /// Every entry gets the cache-wide PlaceType and the ParentId of its group, so per-entry
        /// place types from before caching are not restored. Groups with null or empty Features are
        /// skipped, and an exception ends the walk, returning what was gathered so far.
        /// </summary>
        public static List<MapLocationInfo> ToLocation(this MapCacheRegions cbsRegions)
        {
            List<MapLocationInfo> locations = new List<MapLocationInfo>();
            if (null == cbsRegions || null == cbsRegions.Features)
            {
                return locations;
            }

            try
            {
                short placeType = cbsRegions.PlaceType;

                cbsRegions.Features.ForEach(o =>
                {
                    if (null != o.Features && o.Features.Count > 0)
                    {
                        List<MapLocationInfo> locationInfos = o.Features.ConvertAll(k => new MapLocationInfo()
                        {
                            Id = k.Id,
                            Text = k.Text,
                            Bbox = k.Bbox,
                            Final = k.Final,
                            PlaceType = placeType,
                            ParentId = o.ParentId
                        }).ToList();

                        if (null != locationInfos && locationInfos.Count > 0)
                        {
                            locations.AddRange(locationInfos);
                        }
                    }
                });
            }
            catch
            { }

            return locations;
        }

        /*
         * Mapbox在基于经纬度获取查询数据时，返回的PlaceType是一系列Array，笔者的缓存中只需单一的PlaceType是为了确认父子级菜单的关系，缓存UI结构。
         * 由于这层关系是精确统一的，且完全依赖于经纬度查询，所以在构建缓存时只取最高优先级的PlaceType即可
         */
        public static MapCacheRegions ToCache(this List<MapLocationInfo> mapLocations, MapLanguageType languageType, MapCachePlaceType placeType)
        {
            // Null or empty input yields null rather than an empty cache.
            if (null == mapLocations || mapLocations.Count == 0)
            {
                return null;
            }

            // Null entries are dropped and duplicates removed with MapLocationInfoEqualityComparer
            // before grouping by ParentId, so each parent appears once, with groups in the order
            // their keys first occur.
            List<MapCacheParentRegion> mapRegionCaches = mapLocations.Where(o => o != null).ToList().Distinct(MapLocationInfoEqualityComparer.Instance).
                GroupBy(o => o.ParentId).ToList().ConvertAll(o => new MapCacheParentRegion()
                {
                    ParentId = o.Key,
                    Features = o.ToList().ConvertAll(k => new MapCacheFeatureRegion()
                    {
                        Id = k.Id,
                        Text = k.Text,
                        Final = k.Final,
                        Bbox = k.Bbox
                    })
                });

            // PlaceType is stored once for the cache, not per feature, and the language is stored
            // as its enum name, e.g. zhcn.
            return new MapCacheRegions()
            {
                LanguageType = languageType.ToString(),
                PlaceType = (short)placeType,
                Features = mapRegionCaches
            };
        }

        public static MapCacheRegions ToCache(this List<MapLocationInfo> mapLocations, MapLanguageType languageType, int placeType)
        {
            // The int is cast without a range check, so an undefined value passes through as its
            // number.
            return ToCache(mapLocations, languageType, (MapCachePlaceType)placeType);
        }

        /// <summary>
        /// Serializes with default Json.NET settings; a serialization error gives an empty string.
        /// </summary>
        public static string GetJsonText(this object obj)
        {
            try
            {
                return JsonConvert.SerializeObject(obj);
            }
            catch
            { }

            return string.Empty;
        }

        public static T GetJsonObject<T>(this string jsonText)
        {
            try
            {
                // Null text is read as an empty string, and any exception gives default(T).
                return JsonConvert.DeserializeObject<T>(jsonText ?? "");
            }
            catch
            { }

            return default(T);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with MD5 and writes each of the 16 bytes as two uppercase hex
        /// digits, giving 32 characters. Null or empty text, or any exception, gives an empty
        /// string.
        /// </summary>
        public static string GetMd5(this string text)
        {
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    return string.Empty;
                }

                byte[] data = Encoding.UTF8.GetBytes(text);
                MD5CryptoServiceProvider mD5 = new MD5CryptoServiceProvider();

                byte[] retVal = mD5.ComputeHash(data);
                return string.Join("", retVal.ToList().ConvertAll(o => o.ToString("X2")));
            }
            catch
            { }

            return string.Empty;
        }

    }
}
