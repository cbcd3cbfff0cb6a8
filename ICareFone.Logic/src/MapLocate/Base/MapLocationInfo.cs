/*
 * Describes one region by id, place type, parent and bounding box, and caches the box's rectangle
 * and center so containment and distance checks do not rebuild them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Newtonsoft.Json;

namespace iCareFone.Logic.MapLocate.Base
{
    public class MapLocationInfo
    {
        #region cache

        private RectangleF _rect;
        private PointF _center;

        #endregion

        #region base

        public long Id { get; set; }

        public short PlaceType { get; set; }

        public long ParentId { get; set; }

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
                // Null becomes an empty list, and each assignment recomputes the cache; changing
                // the list in place does not.
                _bbox = value ?? new List<float>();
                UpdateBbox();
            }
        }

        [JsonProperty(PropertyName = "final")]
        public short Final { get; set; }

        #endregion

        #region promote
        [JsonIgnore]
        public RectangleF Rect 
        {
            get
            {
                return _rect;
            } 
        }

        [JsonIgnore]
        public PointF Center
        { 
            get
            {
                return _center;
            } 
        }

        [JsonIgnore]
        public List<long> AllParentIds { get; set; }

        #endregion

        #region methodz

        public bool Contains(float longitude, float latitude)
        {                      
            return RectContains(_rect, longitude, latitude);
        }

        /// <summary>
        /// Half-open test: the left and top edges are inside, the right and bottom edges are not.
        /// Example: bbox [10,20,30,40] contains (10,20) but not (30,25).
        /// </summary>
        public bool RectContains(RectangleF _rect, float x, float y)
        {
            return (_rect.Left <= x && x < _rect.Right) && (_rect.Top <= y && y < _rect.Bottom);
        }

        public bool Contains(PointF point)
        {
            return Contains(point.X, point.Y);
        }

        /// <summary>
        /// Euclidean distance from the cached center, taking the first argument as X and the second
        /// as Y.
        /// </summary>
        public float DistanceToCenter(float latitude, float longitude)
        {
            float dx = this._center.X - latitude;
            float dy = this._center.Y - longitude;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        public float DistanceToCenter(PointF point)
        {
            return DistanceToCenter(point.X, point.Y);
        } 

        #endregion

        #region updateCache

        /// <summary>
        /// Reads bbox as left, top, right, bottom. Example: [10,20,30,40] gives a 20 by 20 rect
        /// centered at (20,30). With fewer than four values, the cached rect and center keep their
        /// previous values, which are empty for a new instance.
        /// </summary>
        protected virtual void UpdateBbox()
        {
            if (_bbox.Count >= 4)
            {
                _rect = RectangleF.FromLTRB(_bbox[0], _bbox[1], _bbox[2], _bbox[3]);
                _center = new PointF((_bbox[0] + _bbox[2]) / 2, (_bbox[1] + _bbox[3]) / 2);
            }
        }

        #endregion
    }
}
