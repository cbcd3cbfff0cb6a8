/*
 * Looks up and uploads map regions for the map-locate cache by posting JSON to a configured region
 * server. GetMapCacheFun asks for the children of parent ids, and UpdateMapCache stores regions.
 * Both go through Post, which checks ServerAddress, sends the body with the shared JSON header,
 * parses the reply and turns a nonzero reply Status into CbsExcuteError. The private constructor
 * and the static field make Instance the only object, and ServerAddress is static, so a change to
 * it affects every caller.
 */
using System.Collections.Generic;
using System.Linq;
using iCareFone.Logic.MapLocate.Base;
using iCareFone.Logic.MapLocate.Excuter.MapCache;
using iCareFone.Logic.MapLocate.Excuter.MapCache.CBS;

namespace iCareFone.Logic.MapLocate.Excuter
{
    /// <summary>
    /// Region cache on the company server: POST {ServerAddress}/regions/query with a MapCbsRequest
    /// answers a MapCbsResponse with the children of the parent ids; POST {ServerAddress}/regions/update
    /// with a MapCacheRegions stores regions of one place type.
    /// </summary>
    public class MapcbsCacheExcuter : MapCacheExcuterBase
    {
        /// <summary>
        /// Created during type initialization; the private constructor keeps this the only
        /// instance.
        /// </summary>
        private static readonly MapcbsCacheExcuter _instance = new MapcbsCacheExcuter();

        /// <summary>
        /// One header set, reused for every post, because every body is JSON text from GetJsonText.
        /// </summary>
        private static readonly Dictionary<string, string> _headers = new Dictionary<string, string>() { { "Content-Type", "application/json" } };

        public static MapcbsCacheExcuter Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Base address of the region server ("http://host:port/"). Empty means no server:
        /// every query and update answers ConnectFailure without a request.
        /// </summary>
        public static string ServerAddress { get; set; } = string.Empty;

        private MapcbsCacheExcuter() { }

        public override MapExcuterType ExcuterType
        {
            get { return MapExcuterType.CbsCache; }
        }

        /// <summary>
        /// The server hands out no token.
        /// </summary>
        public override string GetToken()
        {
            return string.Empty;
        }

        /// <summary>
        /// Checks run in order: connection or transport result, then JSON parse, then the reply's
        /// own Status. Response stays null on any failure before parsing, so callers read it only
        /// after Success.
        /// </summary>
        private MapOperateStatus Post(string path, object request, out MapCbsResponse response)
        {
            response = null;
            if (string.IsNullOrWhiteSpace(ServerAddress))
            {
                return MapOperateStatus.ConnectFailure;
            }

            MapOperateStatus status = ExcutePostWebApi(ServerAddress.TrimEnd('/') + path, _headers, request.GetJsonText(), out string responseText);
            if (status != MapOperateStatus.Success)
            {
                return status;
            }
            // A null parse result maps to JsonParseException, and response is left null for the
            // caller.
            response = responseText.GetJsonObject<MapCbsResponse>();
            if (response == null)
            {
                return MapOperateStatus.JsonParseException;
            }
            // Only Status 0 counts as success. Any other value, such as 1 or -1, becomes
            // CbsExcuteError while response still holds the parsed reply.
            return response.Status == 0 ? MapOperateStatus.Success : MapOperateStatus.CbsExcuteError;
        }

        protected override MapGetResult GetMapCacheFun(MapLanguageType mapLanguage, MapCachePlaceType placeType, List<long> parentIds)
        {
            MapGetResult result = new MapGetResult();
            // The place type is narrowed to short, the language is sent as its enum name, and the
            // parent ids travel as Features.
            MapCbsRequest request = new MapCbsRequest() { PlaceType = (short)placeType, LanguageType = mapLanguage.ToString(), Features = parentIds };
            result.Status = Post("/regions/query", request, out MapCbsResponse response);
            if (result.Status == MapOperateStatus.Success)
            {
                // Body is read only on Success, so on any failure LocationInfos is left unset.
                result.LocationInfos = response.Body.ToLocation();
            }
            return result;
        }

        protected override MapOperateStatus UpdateMapCache(MapLanguageType mapLanguage, List<MapLocationInfo> mapLocations)
        {
            // One upload per place type, because each cache payload carries a single type; three
            // locations of two types make two posts. An empty list makes no post and returns
            // Success.
            foreach (var group in mapLocations.GroupBy(o => o.PlaceType))
            {
                // Only the status matters here; the parsed reply is discarded.
                MapOperateStatus status = Post("/regions/update", group.ToList().ToCache(mapLanguage, group.Key), out MapCbsResponse response);
                if (status != MapOperateStatus.Success)
                {
                    // Stops at the first failed group, so groups already posted stay stored. A
                    // server-side error passes through, while connection, transport and parse
                    // failures are all reported as CbsUploadFailure.
                    return status == MapOperateStatus.CbsExcuteError ? status : MapOperateStatus.CbsUploadFailure;
                }
            }
            return MapOperateStatus.Success;
        }
    }
}
