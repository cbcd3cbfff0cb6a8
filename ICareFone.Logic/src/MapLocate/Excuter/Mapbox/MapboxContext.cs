/*
 * Json.NET model with five string properties, each bound by its JsonProperty attribute to a
 * lowercase or snake_case key; under OptOut every public member is serialized.
 */
using Newtonsoft.Json;

namespace iCareFone.Logic.MapLocate.Excuter.Mapbox
{
    [JsonObject(MemberSerialization.OptOut)]
    public class MapboxContext
    {
        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        [JsonProperty(PropertyName = "short_code")]
        public string ShortCode { get; set; }

        [JsonProperty(PropertyName = "wikidata")]
        public string Wikidata { get; set; }

        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }

        [JsonProperty(PropertyName = "language")]
        public string Language { get; set; }


    }
}
