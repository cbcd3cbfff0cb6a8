/*
 * Result of one location fetch: a status that defaults to Success, and a location list that starts
 * empty rather than null.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using iCareFone.Logic.MapLocate.Base;

namespace iCareFone.Logic.MapLocate.Base
{
    public class MapGetResult
    {
        public MapOperateStatus Status { get; set; }

        public List<MapLocationInfo> LocationInfos { get; set; }

        public MapGetResult()
        {
            this.Status = MapOperateStatus.Success;
            this.LocationInfos = new List<MapLocationInfo>();
        }
    }
}
