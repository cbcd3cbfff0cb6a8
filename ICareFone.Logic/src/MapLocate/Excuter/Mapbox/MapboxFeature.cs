/*
 * Json.NET model of one geocoding feature; ToLocation drops the Id text up to its first dot and
 * parses the rest as a long, and takes PlaceType's first element as the level. Bbox holds the
 * bounding box.
 */
using Newtonsoft.Json;
using System;

namespace iCareFone.Logic.MapLocate.Excuter.Mapbox
{
    [JsonObject(MemberSerialization.OptOut)]
    public class MapboxFeature
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "type")]
        public MapboxFeatureType Type { get; set; }

        [JsonProperty(PropertyName = "place_type")]
        public MapboxPlaceType[] PlaceType { get; set; }

        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }

        [JsonProperty(PropertyName = "language")]
        public string Language { get; set; }

        [JsonProperty(PropertyName = "bbox")]
        public float[] Bbox { get; set; }

    }
}
