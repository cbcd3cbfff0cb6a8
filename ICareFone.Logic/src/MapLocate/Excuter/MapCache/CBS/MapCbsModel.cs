/*
 * Request and response bodies for a region query, serialized with short JSON names. The request
 * carries a place type, a language and a list of feature ids; the response wraps a status, a
 * message and a MapCacheRegions body.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace iCareFone.Logic.MapLocate.Excuter.MapCache.CBS
{
	#region request

	public class MapCbsRequest 
	{
        [JsonProperty(PropertyName = "plt")]
        public short PlaceType { get; set; }

        [JsonProperty(PropertyName = "lang")]
        public string LanguageType { get; set; }

        [JsonProperty(PropertyName = "ft")]
        public List<long> Features { get; set; }
	}
	#endregion

    #region response

    public class MapCbsResponse
    {
        [JsonProperty(PropertyName = "status")]
        public int Status { get; set; }

        [JsonProperty(PropertyName = "msg")]
        public string Message { get; set; }


        [JsonProperty(PropertyName = "body")]
        public MapCacheRegions Body { get; set; }
    }

    #endregion
}
