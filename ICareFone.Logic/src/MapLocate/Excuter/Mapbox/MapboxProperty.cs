/*
 * Json.NET model with four string properties and a Landmark flag bound to their JSON keys; a key
 * missing from the JSON leaves that property at its default.
 */
using Newtonsoft.Json;

namespace iCareFone.Logic.MapLocate.Excuter.Mapbox
{
    [JsonObject(MemberSerialization.OptOut)]
    public class MapboxProperty
    {
        [JsonProperty(PropertyName = "wikidata")]
        public string Wikidata { get; set; }

        [JsonProperty(PropertyName = "category")]
        public string Category { get; set; }

        [JsonProperty(PropertyName = "landmark")]
        public bool Landmark { get; set; }

        [JsonProperty(PropertyName = "address")]
        public string Address { get; set; }

        [JsonProperty(PropertyName = "foursquare")]
        public string Foursquare { get; set; }
    }
}
