/*
 * JSON shapes for cached region data, nested three deep: regions for one language and place type,
 * grouped by parent id, with each group holding feature regions that carry an id, text, bounding
 * box and final flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace iCareFone.Logic.MapLocate.Excuter.MapCache
{
    public class MapCacheRegions
    {
        [JsonProperty(PropertyName = "lang")]
        public string LanguageType { get; set; }

        [JsonProperty(PropertyName = "plt")]
        public short PlaceType { get; set; }

        [JsonProperty(PropertyName = "ft")]
        public List<MapCacheParentRegion> Features { get; set; }
    }

    public class MapCacheParentRegion
    {
        [JsonProperty(PropertyName = "pid")]
        public long ParentId { get; set; }

        [JsonProperty(PropertyName = "ft")]
        public List<MapCacheFeatureRegion> Features { get; set; }
    }

    public class MapCacheFeatureRegion
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "t")]
        public string Text { get; set; }

        private List<float> _bbox = new List<float>();
        [JsonProperty(PropertyName = "b")]
        public List<float> Bbox
        {
            get
            {
                return _bbox;
            }
            set
            {
                // A null bbox becomes an empty list; unlike MapLocationInfo, no rectangle or
                // center is derived here.
                _bbox = value ?? new List<float>();
            }
        }

        [JsonProperty(PropertyName = "f")]
        public short Final { get; set; }
    }
}
