/*
 * Resolves geographic points to chains of nested locations through the Mapbox reverse-geocoding
 * web API, as a MapExcuterBase. LoadDataImp pops pending points off a stack and asks
 * GetMapBoxFeatures about each one. That method formats the request URL, calls the base
 * ExcuteGetWebApi, deserializes the JSON, and hands the usable features to GetOrderLocations,
 * which trims and orders them into a parent-to-child chain. Each resolved point is mapped to the
 * Id of its deepest location, and the remaining stack is passed through QueryPoints after every
 * success. CheckToken reuses the same lookup on one fixed point.
 */
using iCareFone.Logic.MapLocate.Base;
using iCareFone.Logic.MapLocate.Excuter.Base;
using iCareFone.Logic.MapLocate.Excuter.Mapbox;
using iCareFone.Logic.MapLocate.Excuter.MapCache;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace iCareFone.Logic.MapLocate.Excuter
{
    public class MapboxExcuter : MapExcuterBase
    {
        /*
         * 注册，获取Token可参见：https://docs.mapbox.com/help/glossary/access-token/
         * 
         * https://docs.mapbox.com/api/search/geocoding/#stile
         * https://docs.mapbox.com/help/glossary/geocoder/
         */

        private static readonly MapboxExcuter _instance = null;

        public static MapboxExcuter Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Fixed point, X as longitude and Y as latitude, that CheckToken sends to test a token.
        /// </summary>
        private static readonly System.Drawing.PointF _defPoint = new System.Drawing.PointF(-73.96355f, 40.77932f);
        /// <summary>
        /// LoadDataImp leaves its loop once more than this many token, connection or other web
        /// failures have been counted, and reports ConnectFailure at this count or more.
        /// </summary>
        private static readonly int _maxFailedTimes = 5;

        // {0}-longitude {1}-latitude {2}-Lang flag {3}-Access Token
        private static readonly string _mapboxWebApiUrl = @"https://api.mapbox.com/geocoding/v5/mapbox.places/{0},{1}.json?language={2}&limite=1&access_token={3}";

        /// <summary>
        /// Runs once before the type is first used, so Instance is set before any caller reads it;
        /// the private constructor allows no second instance.
        /// </summary>
        static MapboxExcuter()
        {
            _instance = new MapboxExcuter();
        }

        private MapboxExcuter() { }

        public override MapExcuterType ExcuterType
        {
            get
            {
                return MapExcuterType.Mapbox;
            }
        }

        /// <summary>
        /// 关于Token可以参见：https://docs.mapbox.com/help/glossary/access-token/
        /// </summary>
        public override string GetToken()
        {
            // No token is stored here; requests use only the token passed to LoadDataImp or
            // CheckToken.
            return string.Empty;
        }

        protected override MapLoadResult LoadDataImp(MapLanguageType mapLanguage, List<System.Drawing.PointF> points, string token = "")
        {
            // Only the points in the result's NotOperatePoints are looked up here; if there are
            // none, the result is returned as built.
            MapLoadResult __mResult = new MapLoadResult(points);
            try
            {
                // A CheckParams failure ends the load with that status before any web request.
                __mResult.Status = this.CheckParams(token, points);
                if (MapOperateStatus.Success != __mResult.Status)
                {
                    return __mResult;
                }

                List<System.Drawing.PointF> __notOperatePoints = __mResult.NotOperatePoints;
                if (__notOperatePoints.Count == 0)
                {
                    return __mResult;
                }

                // These map a point to the Id of its deepest location, and an Id to its location.
                // Both are attached to the result only after the loop, so an exception inside the
                // loop returns the result without them.
                Dictionary<System.Drawing.PointF, long> __dictFindPointLocationId = new Dictionary<System.Drawing.PointF, long>();
                Dictionary<long, MapLocationInfo> __dictFindLocations = new Dictionary<long, MapLocationInfo>();
                int __acceptFailedTimes = 0;

                // A stack built from a list pops the last point first: [A, B, C] is served C, B,
                // A.
                Stack<System.Drawing.PointF> __workStackPoints = new Stack<System.Drawing.PointF>(__notOperatePoints);
                while (__workStackPoints.Count > 0)
                {
                    System.Drawing.PointF __currPoint = __workStackPoints.Pop();
                    // The check runs after Pop, so the point taken at a stop is neither resolved
                    // nor unknown, and it stays in NotOperatePoints below. With the limit at 5,
                    // the loop quits on the iteration after the sixth counted failure.
                    if (this._isLoadStoping || __acceptFailedTimes > _maxFailedTimes)
                    {
                        break;
                    }

                    MapboxLoadResult __mapboxResult = this.GetMapBoxFeatures(__currPoint.X, __currPoint.Y, token, mapLanguage);
                    if (null == __mapboxResult)
                    {
                        __mResult.UnknownPoints.Add(__currPoint);
                        continue;
                    }
                    else
                    {
                        if (MapOperateStatus.Success != __mapboxResult.Status)
                        {
                            // Token无效、连接失败、其他Web Exception情况下强制断开数据获取过程
                            // 不可知数据需要单独处理
                            if (__mapboxResult.Status == MapOperateStatus.TokenInvalid ||
                                __mapboxResult.Status == MapOperateStatus.ConnectFailure ||
                                __mapboxResult.Status == MapOperateStatus.OtherWebException)
                            {
                                // Only token, connection and other web failures count toward the
                                // limit. PlaceInvalid, JsonParseException and other statuses just
                                // mark the point unknown.
                                __acceptFailedTimes++;
                            }
                            __mResult.UnknownPoints.Add(__currPoint);
                            continue;
                        }
                        else
                        {
                            List<MapLocationInfo> __validLocations = __mapboxResult.Locations;
                            if (null != __validLocations && __validLocations.Count > 0)
                            {
                                // GetOrderLocations puts the deepest level last with Final set, so
                                // the point is recorded against that location's Id.
                                MapLocationInfo __lastLocation = __validLocations.Last();

                                this.UpdateFindLocations(__validLocations, __dictFindLocations);
                                this.UpdateFindPoints(__dictFindPointLocationId, new Dictionary<System.Drawing.PointF, long>() { { __currPoint, __lastLocation.Id } });

                                List<System.Drawing.PointF> __workPoints = __workStackPoints.ToList();
                                // The rest of the stack is replaced by what QueryPoints returns,
                                // given the known point Ids and the newest location. Stack.ToList
                                // lists the top first and the new stack pushes in that order, so
                                // if QueryPoints keeps order, the next pop is the point that was
                                // at the bottom.
                                __workStackPoints = new Stack<System.Drawing.PointF>(QueryPoints(__workPoints, __dictFindPointLocationId, __lastLocation, true));
                            }
                        }
                    }
                }

                // Cancellation outranks the failure limit. Otherwise the status from CheckParams
                // stays Success, even when some points ended up unknown.
                if (this._isLoadStoping)
                {
                    __mResult.Status = MapOperateStatus.Canceled;
                }
                else if (__acceptFailedTimes >= _maxFailedTimes)
                {
                    __mResult.Status = MapOperateStatus.ConnectFailure;
                }
                __mResult.DictPointLocationIds = __dictFindPointLocationId;
                __mResult.DictLocations = __dictFindLocations;
                // Points neither resolved nor unknown, such as those still stacked when the loop
                // broke off, stay listed as not operated.
                __mResult.NotOperatePoints = __notOperatePoints.Except(__mResult.DictPointLocationIds.Keys).Except(__mResult.UnknownPoints).ToList();
            }
            catch
            { }

            // After a swallowed exception, the partly filled result is returned with whatever
            // status it held.
            return __mResult;
        }

        protected override MapOperateStatus SaveDataImp(MapLanguageType mapLanguage, List<MapLocationInfo> mapLocations)
        {
            // Saving does nothing and always reports Success.
            return MapOperateStatus.Success;
        }

        /// <summary>
        /// Probes the API at _defPoint in English. A CheckParams failure comes back unchanged,
        /// while any failed lookup, including PlaceInvalid, or any exception reports TokenInvalid.
        /// </summary>
        public MapOperateStatus CheckToken(string token)
        {
            MapOperateStatus __status = MapOperateStatus.Success;
            try
            {
                List<System.Drawing.PointF> __points = new List<System.Drawing.PointF>() { _defPoint };
                __status = this.CheckParams(token, __points);
                if (MapOperateStatus.Success != __status)
                {
                    return __status;
                }

                System.Drawing.PointF __pt = __points.First();
                MapboxLoadResult __result = Instance.GetMapBoxFeatures(__pt.X, __pt.Y, token, MapLanguageType.en);
                if (MapOperateStatus.Success != __result.Status)
                {
                    return MapOperateStatus.TokenInvalid;
                }
            }
            catch
            {
                return MapOperateStatus.TokenInvalid;
            }

            return MapOperateStatus.Success;
        }

        /// <summary>
        /// Status is reset to PlaceInvalid when the body holds no features. A failed web call
        /// keeps its web error status.
        /// </summary>
        private MapboxLoadResult GetMapBoxFeatures(float longitude, float latitude, string mapboxToken, MapLanguageType languageType)
        {
            // Starting at Success with an empty list means Locations is never null for the caller.
            // The URL is formatted with the invariant culture so coordinates always use a decimal
            // point: longitude 113.8753 and latitude 22.5555 give "113.8753,22.5555.json".
            MapboxLoadResult __mResult = new MapboxLoadResult();
            __mResult.Status = MapOperateStatus.Success;
            __mResult.Locations = new List<MapLocationInfo>();

            try
            {
                // 网络访问获取反馈
                string __dataRetStr = string.Format(System.Globalization.CultureInfo.InvariantCulture, _mapboxWebApiUrl, longitude, latitude, this.GetLangFlag(languageType), mapboxToken);
                // A failed web call returns its own status before the JSON is read.
                __mResult.Status = this.ExcuteGetWebApi(__dataRetStr, out string __outStr);
                if (MapOperateStatus.Success != __mResult.Status)
                {
                    return __mResult;
                }

                MapboxWholeInfo __result = JsonConvert.DeserializeObject<MapboxWholeInfo>(__outStr ?? "");
                if (null == __result || null == __result.Features || __result.Features.Count == 0)
                {
                    __mResult.Status = MapOperateStatus.PlaceInvalid;
                    return __mResult;
                }

                List<MapboxFeature> __validFeatures = new List<MapboxFeature>();
                foreach (MapboxFeature __feature in __result.Features)
                {
                    // Features without a place type or a bounding box are dropped, because
                    // ToLocation reads PlaceType[0] and the cache keeps Bbox.
                    if (null != __feature.PlaceType && __feature.PlaceType.Length >= 1 &&
                        null != __feature.Bbox && __feature.Bbox.Length >= 1)
                    {
                        __validFeatures.Add(__feature);
                    }
                }

                List<MapLocationInfo> __validLocations;
                MapOperateStatus __status = this.GetOrderLocations(__validFeatures, out __validLocations);
                if (MapOperateStatus.Success != __status)
                {
                    __mResult.Status = __status;
                    return __mResult;
                }
                __mResult.Locations = __validLocations;
            }
            catch (Exception)
            {
                // Any exception in the try, including one from deserialization, is reported as
                // JsonParseException.
                __mResult.Status = MapOperateStatus.JsonParseException;
            }

            return __mResult;
        }

        /// <summary>
        /// Maps the two Chinese variants to the script tags zh-Hans and zh-Hant. Any other language
        /// is sent as its enum name, so en becomes "en".
        /// </summary>
        private string GetLangFlag(MapLanguageType languageType)
        {
            if (languageType == MapLanguageType.zhcn)
            {
                return "zh-Hans";
            }
            else if (languageType == MapLanguageType.zhtw)
            {
                return "zh-Hant";
            }

            return languageType.ToString();
        }

        private MapOperateStatus GetOrderLocations(List<MapboxFeature> validFeatures, out List<MapLocationInfo> locations)
        {
            locations = new List<MapLocationInfo>();
            if (null == validFeatures || validFeatures.Count < 1)
            {
                return MapOperateStatus.PlaceInvalid;
            }

            // Each feature becomes a location under parent 0, and the list is sorted ascending by
            // the numeric value of its first place type, which fixes the parent-to-child order
            // below. List.Sort is unstable, so equal types may swap.
            List<MapLocationInfo> mapLocations = validFeatures.ConvertAll(o => o.ToLocation(0));
            mapLocations.Sort((a, b) => a.PlaceType.CompareTo(b.PlaceType));

            long parentId = 0;
            short placeType = 1;

            // While more than four locations remain, each key type is dropped if every type in its
            // list is present. Postcode lists itself, so any postcode goes; district goes when
            // region is present, and neighborhood when locality is. For example, region, postcode,
            // district, locality, neighborhood and two others (7) lose all three and end with
            // four.
            Dictionary<MapboxPlaceType, List<MapboxPlaceType>> dictPlaceTypesFilters = new Dictionary<MapboxPlaceType, List<MapboxPlaceType>>()
            {
                { MapboxPlaceType.postcode, new List<MapboxPlaceType>(){ MapboxPlaceType.postcode} },
                { MapboxPlaceType.district , new List<MapboxPlaceType>() {MapboxPlaceType.region, MapboxPlaceType.district } },
                { MapboxPlaceType.neighborhood, new List<MapboxPlaceType>() {MapboxPlaceType.locality, MapboxPlaceType.neighborhood} }
            };
            foreach (var filter in dictPlaceTypesFilters)
            {
                // The count is read again for each filter, so with exactly five locations only the
                // first filter that matches takes effect.
                if (mapLocations.Count > 4)
                {
                    if (filter.Value.All(o => mapLocations.Exists(k => k.PlaceType == (short)o)))
                    {
                        mapLocations = mapLocations.Where(o => o.PlaceType != (short)filter.Key).ToList();
                    }
                }
            }
            locations = mapLocations;

            if (locations.Count >= 1)
            {
                // Mapbox types are replaced by depth. The first location gets ParentId 0 and
                // PlaceType 1, and each next one gets the previous Id and the next number, so Ids
                // 10, 20, 30 get parents 0, 10, 20 and types 1, 2, 3.
                foreach (MapLocationInfo mapLocation in locations)
                {
                    mapLocation.ParentId = parentId;
                    mapLocation.PlaceType = placeType;

                    placeType++;
                    parentId = mapLocation.Id;
                }

                // Only the deepest location is marked Final. When others exist, it also gets
                // AllParentIds, the Ids of every other entry, e.g. [10, 20].
                MapLocationInfo maxMapLoaction = locations.Last();
                maxMapLoaction.Final = 1;

                if (locations.Count > 1)
                {
                    maxMapLoaction.AllParentIds = mapLocations.Where(o => o.Id != maxMapLoaction.Id).Select(o => o.Id).ToList();
                }

                return MapOperateStatus.Success;
            }

            // Reached only when filtering removed every location.
            return MapOperateStatus.FindNoneFromService;
        }

        /// <summary>
        /// Sends one direct lookup, then runs LoadData on five points about 0.0001 degrees of
        /// longitude apart, where the third and fifth points are equal; both results are discarded.
        /// </summary>
        public void Test()
        {
            string token = "YOUR_MAPBOX_ACCESS_TOKEN";
            Instance.GetMapBoxFeatures(113.8753f, 22.5555f, token, MapLanguageType.zhcn);


             List<System.Drawing.PointF> pts = new List<System.Drawing.PointF>();
             pts.Add(new System.Drawing.PointF(113.8751f, 22.5555f));
             pts.Add(new System.Drawing.PointF(113.8752f, 22.5555f));
             pts.Add(new System.Drawing.PointF(113.875305f, 22.5555f));
             pts.Add(new System.Drawing.PointF(113.875404f, 22.5555f));
             pts.Add(new System.Drawing.PointF(113.875305f, 22.5555f));
             Instance.LoadData(MapLanguageType.zhcn, pts, token);
        }
    }
}
