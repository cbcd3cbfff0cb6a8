/*
 * Holds one load's input points and its progress. Out-of-range points go to UnknownPoints, and
 * valid distinct ones start in NotOperatePoints and leave it as they are matched.
 * DictPointLocationIds maps each matched point to a location id, and DictLocations maps ids to
 * locations.
 */
using System.Collections.Generic;
using System.Drawing;

namespace iCareFone.Logic.MapLocate.Base
{
    public class MapLoadResult
    {
        public MapOperateStatus Status { get; set; }
        public List<PointF> SourcePoints { get; set; }
        public List<PointF> NotOperatePoints { get; set; }
        public List<PointF> UnknownPoints { get; set; }

        public Dictionary<PointF, long> DictPointLocationIds;

        public Dictionary<long, MapLocationInfo> DictLocations;


        public MapLoadResult(List<PointF> points)
        {
            this.Status = MapOperateStatus.Success;
            this.SourcePoints = points != null && points.Count > 0 ? new List<PointF>(points) : new List<PointF>();

            List<PointF> unknownPoints;

            this.NotOperatePoints = this.SourcePoints.GetValidPoints(out unknownPoints);
            this.UnknownPoints = unknownPoints;

            DictPointLocationIds = new Dictionary<PointF, long>();
            DictLocations = new Dictionary<long, MapLocationInfo>();
        }
    }
}
