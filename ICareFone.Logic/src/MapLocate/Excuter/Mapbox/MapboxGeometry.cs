/*
 * Json.NET model pairing a coordinates float array with a type read from the "type" key.
 */
using Newtonsoft.Json;

namespace iCareFone.Logic.MapLocate.Excuter.Mapbox
{
    [JsonObject(MemberSerialization.OptOut)]
    public class MapboxGeometry
    {
        [JsonProperty(PropertyName = "coordinates")]
        public float[] Coordinates { get; set; }

        [JsonProperty(PropertyName = "type")]
        public MapboxFeatureType FeatureType { get; set; }

    }
}
