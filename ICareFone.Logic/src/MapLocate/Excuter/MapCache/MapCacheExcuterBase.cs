/*
 * Resolves points by walking a region hierarchy level by level, starting from countries under
 * parent id 0. Each level's regions come from the abstract GetMapCacheFun. Final regions that
 * contain points claim them, and non-final regions that contain the remaining points become the
 * parents for the next level's fetch. Saving is delegated to the abstract UpdateMapCache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using DataRecoveryApi;
using iCareFone.Logic.MapLocate.Excuter.Base;
using iCareFone.Logic.MapLocate.Base;

using TS.Common.Helper;

namespace iCareFone.Logic.MapLocate.Excuter.MapCache
{
    public abstract class MapCacheExcuterBase : MapExcuterBase
    {
        #region override

        /// <summary>
        /// The token is unused here. Status ends as Success, a fetch's failure status, Canceled, or
        /// UnknowException if anything throws.
        /// </summary>
        protected override MapLoadResult LoadDataImp(MapLanguageType mapLanguage, List<PointF> points, string token = "")
        {
            MapLoadResult loadResult = new MapLoadResult(points);

			try
			{
                SearchRegions(loadResult, mapLanguage
                    , MapCachePlaceType.country
                    , new List<long> { 0 }
                    , GetMapCacheFun, true);
			}
			catch (Exception ex)
			{
                LogHelper.WriteErrorLog("MapCacheExcuterBase.LoadDataImp Exception:", ex);
                loadResult.Status = MapOperateStatus.UnknowException;
			}

            LogHelper.WriteLog("MapCacheExcuterBase.LoadDataImp Status:", loadResult.Status);

            return loadResult;
        }

        protected override MapOperateStatus SaveDataImp(MapLanguageType mapLanguage, List<MapLocationInfo> mapLocations)
        {
            MapOperateStatus status = MapOperateStatus.Success;

            try
            {
                // Null or empty input is rejected before any cache update.
                if (mapLocations == null || mapLocations.Count == 0)
                {
                    return MapOperateStatus.ParamsError;
                }

                status = UpdateMapCache(mapLanguage, mapLocations);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("MapCacheExcuterBase.SaveDataImp Exception:", ex);
                status = MapOperateStatus.UnknowException;
            }

            return status;
        }

        #endregion

        /// <summary>
        /// Returns early when no points remain, when no fetch function is given, or when a stop is
        /// pending (Status Canceled). It also returns when a fetch fails or finds nothing; Status
        /// is then copied from the fetch and stays Success for an empty list.
        /// </summary>
        protected void SearchRegions(MapLoadResult result, MapLanguageType mapLanguage
            , MapCachePlaceType placeType, List<long> parentIds
            , Func<MapLanguageType, MapCachePlaceType, List<long>, MapGetResult> funGetMapLocations
            , bool recursive = false
            )
        {
            if (result == null || result.NotOperatePoints == null || result.NotOperatePoints.Count == 0)
            {
                return;
            }

            if (funGetMapLocations == null)
            {
                return;
            }

            if (_isLoadStoping)
            {
                result.Status = MapOperateStatus.Canceled;
                return;
            }

            var getResult = funGetMapLocations(mapLanguage, placeType, parentIds);

            if (getResult.Status != MapOperateStatus.Success || getResult.LocationInfos == null || getResult.LocationInfos.Count == 0)
            {
                result.Status = getResult.Status;
                return;
            }

            var findLocations = getResult.LocationInfos;

            UpdateFindLocations(findLocations, result.DictLocations);

            Dictionary<PointF, long> newFindPointIds = new Dictionary<PointF, long>();
            List<MapLocationInfo> fitMapLocations;

            // First pass, with isFinal true: only final regions claim points.
            result.NotOperatePoints = QueryPoints(result.NotOperatePoints, newFindPointIds, findLocations, out fitMapLocations, true);

            UpdateFindPoints(result.DictPointLocationIds, newFindPointIds);

            if (!recursive || (result.NotOperatePoints.Count == 0))
            {
                return;
            }

            if (placeType == MapCachePlaceType.locality)
            {
                return;
            }

            // The second pass considers all regions and collects those containing unresolved
            // points. Its return value is discarded, since final regions already claimed what they
            // could.
            QueryPoints(result.NotOperatePoints, newFindPointIds, findLocations, out fitMapLocations, false);

            if (fitMapLocations == null || fitMapLocations.Count == 0)
            {
                return;
            }

            // Example: a point inside country 7 (Final 0) with no final country containing it
            // gives childParentIds [7], and the next call fetches the next level under parent 7.
            List<long> childParentIds = fitMapLocations.Where(o => o.Final != 1).Select(o => o.Id).ToList();

            // Steps to the next enum value numerically; the recursion ends at locality.
            MapCachePlaceType childrenPlaceType = (MapCachePlaceType)((short)placeType + 1);

            SearchRegions(result, mapLanguage, childrenPlaceType, childParentIds, funGetMapLocations, true);
        }


        protected abstract MapGetResult GetMapCacheFun(MapLanguageType mapLanguage, MapCachePlaceType placeType, List<long> parentIds);
        protected abstract MapOperateStatus UpdateMapCache(MapLanguageType mapLanguage, List<MapLocationInfo> mapLocations);
    }
}
