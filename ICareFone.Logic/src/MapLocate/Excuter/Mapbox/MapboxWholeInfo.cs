using Newtonsoft.Json;
using System.Collections.Generic;

namespace iCareFone.Logic.MapLocate.Excuter.Mapbox
{
    /// <summary>
    /// Top-level geocoding response. Only Features is read by the executor, and Query echoes the
    /// coordinate pair that was sent.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class MapboxWholeInfo
    {
        [JsonProperty(PropertyName = "type")]
        public MapboxFeatureType FeatureType { get; set; }

        /// <summary>
        /// The input to the Geocoding API is an unprojected latitude and longitude coordinate pair
        /// </summary>
        [JsonProperty(PropertyName = "query")]
        public List<string> Query { get; set; }

        [JsonProperty(PropertyName = "features")]
        public List<MapboxFeature> Features { get; set; }

        /// <summary>
        /// Attribution information is returned in the attribution property of the response.
        /// This contains the basic copyright information.
        /// The value of the attribution property should be copied verbatim to the application code after retrieval.
        /// </summary>
        [JsonProperty(PropertyName = "attribution")]
        public string Attribution { get; set; }
    }
}
