/*
 * Checks the GetValidPoints extension on a point list: duplicate points are kept once, and each
 * distinct point goes to the valid or invalid list by its X and Y bounds.
 */
using System.Collections.Generic;
using System.Drawing;
using iCareFone.Logic.MapLocate.Base;
using Xunit;

namespace Tests.Logic
{
    public class MapExcuterExTests
    {
        [Fact]
        public void GetValidPoints_SplitsDistinctPointsByTheirBounds()
        {
            // (180, -90) lies exactly on the limits and appears twice but is kept once; 180.5 is
            // past 180 on X, and 91 is past 90 on Y.
            var points = new List<PointF>
            {
                new PointF(180, -90), new PointF(180, -90), new PointF(180.5f, 0), new PointF(10, 91)
            };

            List<PointF> valid = points.GetValidPoints(out List<PointF> invalid);

            Assert.Equal(new[] { new PointF(180, -90) }, valid);
            Assert.Equal(new[] { new PointF(180.5f, 0), new PointF(10, 91) }, invalid);
        }
    }
}
