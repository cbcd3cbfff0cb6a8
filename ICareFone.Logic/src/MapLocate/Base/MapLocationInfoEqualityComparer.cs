/*
 * Singleton comparer that treats location infos as equal when Id and PlaceType match; two nulls
 * compare as unequal.
 */
using System.Collections;
using System.Collections.Generic;

namespace iCareFone.Logic.MapLocate.Base
{
    public class MapLocationInfoEqualityComparer : IEqualityComparer<MapLocationInfo>
    {
        private static readonly MapLocationInfoEqualityComparer _instance = new MapLocationInfoEqualityComparer();

        public static MapLocationInfoEqualityComparer Instance { get { return _instance; } }

        private MapLocationInfoEqualityComparer() { }
        #region IEqualityComparer<MapLocationInfo> 成员

        /// <summary>
        /// 两个地址信息相等就是它们的【id和addressLevel】是同一个
        /// </summary>
        public bool Equals(MapLocationInfo x, MapLocationInfo y)
        {
            return x != null
                && y != null
                && x.Id == y.Id
                && x.PlaceType == y.PlaceType;
        }

        public int GetHashCode(MapLocationInfo obj)
        {
            if (obj == null)
            {
                return 0;
            }

            long hashCode = obj.Id;
            // Puts PlaceType into the top four bits of the id, so only its low four bits affect
            // the hash. Example: Id 5 with PlaceType 2 gives 0x2000000000000005.
            hashCode |= (long)obj.PlaceType << 60;

            return hashCode.GetHashCode();
        }

        #endregion
    }
}
