/*
 * Extension helpers that check map points against longitude and latitude limits, reading X as
 * longitude and Y as latitude; the limits are inclusive, so (180,-90) is valid.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace iCareFone.Logic.MapLocate.Base
{
    public static class MapExcuterEx
    {
        #region constants

        private static readonly float _maxLongitudeAbs = 180;
        private static readonly float _maxLatitudeAbs = 90;

        #endregion

        public static bool IsValidMapPoint(this PointF point)
        {
            return (Math.Abs(point.X) <= _maxLongitudeAbs) && (Math.Abs(point.Y) <= _maxLatitudeAbs);
        }

        public static List<PointF> GetValidPoints(this List<PointF> srcPoints, out List<PointF> invalidPoints)
        {
            // Null or empty input yields empty lists, and duplicates are removed first, so each
            // point appears once. Example: [(200,10),(1,1),(1,1)] gives valid [(1,1)] and invalid
            // [(200,10)].
            List<PointF> points = new List<PointF>(srcPoints != null && srcPoints.Count > 0 ? srcPoints : new List<PointF>()).Distinct().ToList();

            List<PointF> validPoints = points.FindAll(o =>
            {
                return o.IsValidMapPoint();
            });

            invalidPoints = points.Except(validPoints).ToList();

            return validPoints;
        }
    }
}
