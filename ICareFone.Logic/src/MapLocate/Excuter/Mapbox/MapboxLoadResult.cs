/*
 * Outcome of one Mapbox lookup: a status plus ordered locations, deepest last.
 */
using iCareFone.Logic.MapLocate.Base;
using System.Collections.Generic;

namespace iCareFone.Logic.MapLocate.Excuter.Mapbox
{
    public class MapboxLoadResult
    {
        public MapOperateStatus Status { get; set; }

        public List<MapLocationInfo> Locations;
    }
}
