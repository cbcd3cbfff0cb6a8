/*
 * Resolves GPS points to place records by trying three sources in turn, then builds a tree of
 * places from the results. LoadLocations asks the native cache excuter first. It passes only the
 * points still unresolved to the CBS cache excuter, and what is left after that to MapboxExcuter,
 * using a token chosen by GetToken. New finds are saved back to both caches, and all stages are
 * merged into one MapLoadResult. The merged maps stay in _findPoints and _findLocationInfos, which
 * GetLastCache and ConstructTree read. StopLoad raises a flag that the load checks between stages,
 * and waits on an event the load signals when it ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using TS.Common.Helper;
using iCareFone.Logic.MapLocate.Base;
using iCareFone.Logic.MapLocate.Excuter.Base;
using iCareFone.Logic.MapLocate.Excuter;

namespace iCareFone.Logic.MapLocate
{
    /// <summary>
    /// A single shared instance is created in the static constructor and the constructor is
    /// private, so every caller shares the same in-memory maps, flags and event.
    /// </summary>
    public class MapLocate
    {
        #region 实例
        private static readonly MapLocate _instance;
        public static MapLocate Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Set by StopLoad and read between load stages. Once it is true, later stages and cache
        /// saves are skipped. It is cleared only when the next LoadLocations starts.
        /// </summary>
        private bool _isStopLoad;
        /// <summary>
        /// False from the start of a full load until its finally block, and set to true again there
        /// on every path, including the cache-only return. It allows the cache-only path and lets
        /// StopLoad return early.
        /// </summary>
        private bool _isLastLoadFinished;
        /// <summary>
        /// True only while LoadLocations is running. StopLoad returns true at once when it is
        /// false.
        /// </summary>
        private bool _isStart;
        /// <summary>
        /// Language of the last load. A cached answer is given only for a call in this same
        /// language.
        /// </summary>
        private MapLanguageType _lastLoadMapLanguage;

        #region NativeCache
        private MapNativeCacheExcuter NativeExcuter
        {
            get { return MapNativeCacheExcuter.Instance; }
        }
        #endregion

        #region CbsCache
        private MapcbsCacheExcuter CbsExcuter
        {
            get { return MapcbsCacheExcuter.Instance; }
        }
        #endregion

        #region Mapbox
        private MapboxExcuter MapboxExcuter
        {
            get { return MapboxExcuter.Instance; }
        }
        #endregion

        static MapLocate()
        {
            _instance = new MapLocate();
        }
        #endregion

        /// <summary>
        /// Order matters to StopLoad: All stops at the first excuter that returns false, so
        /// excuters later in the list are then not asked to stop.
        /// </summary>
        private List<IMapExcuter> _allMapExcuters = new List<IMapExcuter>() { MapboxExcuter.Instance, MapcbsCacheExcuter.Instance, MapNativeCacheExcuter.Instance };
        /// <summary>
        /// Point to place id, copied from the last merged load and used to answer repeat calls and
        /// to build trees.
        /// </summary>
        private Dictionary<PointF, long> _findPoints = new Dictionary<PointF, long>();
        /// <summary>
        /// Place id to place info, copied from the merged DictLocations of the last load.
        /// </summary>
        private Dictionary<long, MapLocationInfo> _findLocationInfos = new Dictionary<long, MapLocationInfo>();

        /// <summary>
        /// Reset when a load starts and set in its finally block. StopLoad waits on it with a
        /// timeout, and being auto-reset it releases one waiter per Set.
        /// </summary>
        private AutoResetEvent _loadResetEvent = new AutoResetEvent(false);

        private MapLocate() { }

        #region 方法
        /// <summary>
        /// With powerRefreshCache false, the same language and a finished previous load, the answer
        /// comes from memory alone. Otherwise the three sources are queried in turn.
        /// </summary>
        public MapLoadResult LoadLocations(MapLanguageType mapLanguage, List<PointF> points, bool powerRefreshCache = true)
        {
            // Clearing the stop flag and the event first keeps a stop aimed at an earlier load
            // from cancelling this one, and makes a later StopLoad block until this run ends.
            _isStopLoad = false;
            _loadResetEvent.Reset();
            _isStart = true;

            MapLoadResult result = new MapLoadResult(points);

            try
            {
                #region 开始下载
                LogHelper.WriteLog("MapLocate.LoadLocations start.");
                // Example: a finished zhcn load followed by a zhcn call with powerRefreshCache
                // false returns GetLastCache(points) without calling any excuter. The finally
                // block still runs.
                if (!powerRefreshCache && _isLastLoadFinished && _lastLoadMapLanguage == mapLanguage)
                {
                    _isLastLoadFinished = false;
                    return GetLastCache(points);
                }
                    

                _isLastLoadFinished = false;
                // The in-memory maps are emptied when the language changes or a refresh is forced.
                // The merge near the end replaces them anyway once a load gets that far.
                if (_lastLoadMapLanguage != mapLanguage || powerRefreshCache)
                {
                    _findPoints.Clear();
                    _findLocationInfos.Clear();
                    _lastLoadMapLanguage = mapLanguage;
                }

                #region 声明各种结果对象
                // nativeLoadResult receives the CBS cache stage and cbsLoadResult receives the web
                // stage. The names are used as they stand below.
                MapLoadResult nativeLoadResult = null, cbsLoadResult = null, webLoadResult = null;
                #endregion

                #region 从本地缓存获取
                LogHelper.WriteLog("MapLocate.LoadLocations: Load native cache.");
                // The native cache gets the full point list and an empty token.
                MapLoadResult localResult = NativeExcuter.LoadData(mapLanguage, points, "");
                LogResult(localResult, "Native Cache");
                // Each stage runs only if no stop was requested and the previous stage returned a
                // NotOperatePoints list. Each stage overwrites Status and NotOperatePoints, so the
                // last stage reached decides them.
                if (!_isStopLoad 
                    && localResult != null && localResult.NotOperatePoints != null)
                {
                    result.Status = localResult.Status;
                    result.NotOperatePoints = localResult.NotOperatePoints;
                    if (localResult.NotOperatePoints.Count > 0)
                    {
                        #region 从云端获取
                        LogHelper.WriteLog("MapLocate.LoadLocations: Load cbs cache.");
                        // Only the points the native cache could not resolve are sent on.
                        nativeLoadResult = CbsExcuter.LoadData(mapLanguage, localResult.NotOperatePoints, "");
                        LogResult(nativeLoadResult, "CBS Cache");
                        if (!_isStopLoad 
                            && nativeLoadResult != null && nativeLoadResult.NotOperatePoints != null)
                        {
                            result.Status = nativeLoadResult.Status;
                            result.NotOperatePoints = nativeLoadResult.NotOperatePoints;
                            if (nativeLoadResult.NotOperatePoints.Count > 0)
                            {
                                #region 从网页获取
                                // GetToken may call CheckToken up to three times before the stop
                                // flag is checked again.
                                string token = GetToken();
                                if (!_isStopLoad && !String.IsNullOrEmpty(token))
                                {
                                    LogHelper.WriteLog("MapLocate.LoadLocations: Query from web online.");
                                    cbsLoadResult = MapboxExcuter.LoadData(mapLanguage, nativeLoadResult.NotOperatePoints, token);
                                    result.NotOperatePoints = cbsLoadResult.NotOperatePoints;
                                    result.Status = cbsLoadResult.Status;
                                   
                                    LogResult(cbsLoadResult, "Web Online");
                                    
                                }
                                else if (String.IsNullOrEmpty(token))
                                {
                                    // No valid token from any source gives ConnectFailure. If a
                                    // stop was requested but a token exists, the status stays the
                                    // one from the CBS stage.
                                    result.Status = MapOperateStatus.ConnectFailure;
                                }
                                #endregion
                            }
                        }
                        #endregion
                    }
                }
                #endregion

                #region Save
                // Web finds are deduplicated with MapLocationInfoEqualityComparer and written to
                // the CBS cache only.
                List<MapLocationInfo> cbsLocations = new List<MapLocationInfo>();
                if (cbsLoadResult != null && cbsLoadResult.DictLocations != null && cbsLoadResult.DictLocations.Count > 0)
                {
                    cbsLocations = cbsLoadResult.DictLocations.Values.Distinct(MapLocationInfoEqualityComparer.Instance).ToList();
                }

                if (!_isStopLoad && cbsLocations.Count > 0)
                {
                    CbsExcuter.SaveData(mapLanguage, cbsLocations);
                }

                if (nativeLoadResult != null && nativeLoadResult.DictLocations != null && nativeLoadResult.DictLocations.Count > 0)
                {
                    // CBS finds are added before saving to the native cache. Example: the web
                    // finds A and B, CBS finds B and C, so the CBS cache receives A and B and the
                    // native cache receives A, B and C.
                    cbsLocations.AddRange(nativeLoadResult.DictLocations.Values);
                    cbsLocations = cbsLocations.Distinct(MapLocationInfoEqualityComparer.Instance).ToList();
                }

                
                if (!_isStopLoad && cbsLocations.Count > 0)
                {
                    NativeExcuter.SaveData(mapLanguage, cbsLocations);
                }
                #endregion

                #region Merge
                // With no native result the method returns UnknowException early. The finally
                // block still runs, but the in-memory maps are not replaced.
                if (localResult == null)
                {
                    result.Status = MapOperateStatus.UnknowException;
                    return result;
                }

                // Merging starts from a copy of the native map and adds CBS entries, then web
                // entries, only for points not yet present. For a point P mapped to 5 by an
                // earlier source and to 7 by a later one, 5 is kept.
                Dictionary<PointF, long> allFindPoints = new Dictionary<PointF, long>(localResult.DictPointLocationIds);
                List<KeyValuePair<PointF, long>> allNewFindedPoints = new List<KeyValuePair<PointF, long>>();
                if ( nativeLoadResult != null && nativeLoadResult.DictPointLocationIds != null && nativeLoadResult.DictPointLocationIds.Count > 0)
                {
                    allNewFindedPoints = nativeLoadResult.DictPointLocationIds.ToList();
                }
                if (cbsLoadResult != null && cbsLoadResult.DictPointLocationIds != null && cbsLoadResult.DictPointLocationIds.Count > 0)
                {
                    List<KeyValuePair<PointF, long>> findedPoints = cbsLoadResult.DictPointLocationIds.ToList();
                    if (findedPoints != null && findedPoints.Count > 0)
                    {
                        allNewFindedPoints.AddRange(findedPoints);
                    }
                }
                if (allNewFindedPoints.Count > 0)
                {
                    allNewFindedPoints.ForEach(o =>
                    {
                        if (!allFindPoints.ContainsKey(o.Key))
                        {
                            allFindPoints.Add(o.Key, o.Value);
                        }
                    });
                }

                // Native places go last. Distinct keeps the first equal item, so a web or CBS copy
                // wins over a native copy of the same place.
                if (localResult.DictLocations != null && localResult.DictLocations.Count > 0)
                {
                    cbsLocations.AddRange(localResult.DictLocations.Values);
                }
                cbsLocations = cbsLocations.Distinct(MapLocationInfoEqualityComparer.Instance).ToList();

                result.DictPointLocationIds = allFindPoints;
                // If two items the comparer treats as different share an Id, ToDictionary throws
                // and the catch below reports UnknowException.
                result.DictLocations = cbsLocations.ToDictionary(o => o.Id, o => o);
                // Unknown points come only from the native stage, which is the only stage that saw
                // the full list.
                result.UnknownPoints = localResult.UnknownPoints;
                #endregion

                #region Cache
                // Copies, so later changes to the returned dictionaries do not alter the in-memory
                // cache.
                _findPoints = new Dictionary<PointF, long>(allFindPoints);
                _findLocationInfos = new Dictionary<long, MapLocationInfo>(result.DictLocations);
                #endregion
                #endregion
            }
            catch(Exception ex)
            {
                // The result keeps whatever fields were set before the failure. Only Status is
                // overwritten.
                LogHelper.WriteErrorLog("MapLocate.LoadData Exception:", ex);
                result.Status = MapOperateStatus.UnknowException;
            }
            finally
            {
                // Marks the run as ended and releases a StopLoad that may be waiting in WaitOne.
                _isLastLoadFinished = true;
                _isStart = false;
                _loadResetEvent.Set();
            }

            // The two early returns above leave the method before this log line.
            LogHelper.WriteLog("MapLocate.LoadLocations end.");
            return result;
        }

        /// <summary>
        /// Returns true when no load is running or the run has already ended. With msTimeout 0, it
        /// asks the excuters to stop and returns true without waiting. With a positive msTimeout,
        /// it waits up to that long and returns whether every excuter reported stopped. Whether the
        /// wait timed out is not part of the result.
        /// </summary>
        public bool StopLoad(int msTimeout = 0)
        {
            if (!_isStart)
            {
                return true;
            }

            _isStopLoad = true;  

            // While a load runs this is false, so true here means that run has already reached its
            // finally block.
            if (_isLastLoadFinished)
            {
                return true;
            }

            bool resultStopLoadedStatus = _allMapExcuters.All(o => o.StopLoad(msTimeout) && o.StopSave());

            if (msTimeout > 0)
            {
                _loadResetEvent.WaitOne(msTimeout);
            }
            else
            {
                return true;
            }

            return resultStopLoadedStatus;
        }

        /// <summary>
        /// Tries the CBS token, then the native token, then the built-in public token, and returns
        /// the first one that CheckToken reports as Success. Any exception or no valid token gives
        /// an empty string.
        /// </summary>
        private string GetToken()
        {
            try
            {
                string publicToken = "YOUR_MAPBOX_PUBLIC_TOKEN";

                // A null token becomes an empty string, which is still passed to CheckToken.
                string cbsToken = MapcbsCacheExcuter.Instance.GetToken() ?? "";
                string nativeToken = MapNativeCacheExcuter.Instance.GetToken() ?? "";
                List<string> allTokens = new List<string>();
                allTokens.Add(cbsToken);
                allTokens.Add(nativeToken);
                allTokens.Add(publicToken);
                foreach (var tempToken in allTokens)
                {
                    bool valetdTempToken = MapboxExcuter.Instance.CheckToken(tempToken) == MapOperateStatus.Success;
                    // The label comes from comparing strings, so equal tokens take the first
                    // matching label. For example, CBS and native both empty are both logged as
                    // CBS.
                    string tokenSource = tempToken == cbsToken ? "CBS" : ((tempToken == nativeToken) ? "Native" : "Default");
                    LogHelper.WriteLog("[" + tokenSource + "] token is " + (valetdTempToken ? "valid" : "invalid!!") + "!");
                    if (valetdTempToken)
                    {
                        return tempToken;
                    }
                }
            }
            catch
            {
                
            }
            return string.Empty;
        }

        #region 最新表现的点都是缓存过的
        /// <summary>
        /// Answers from memory only. A point matches if it was resolved before, or if it lies
        /// inside the Rect of a cached place whose Final is True.
        /// </summary>
        private MapLoadResult GetLastCache(List<PointF> points)
        {
            List<PointF> validPoints = points != null && points.Count > 0 ? new List<PointF>(points) : new List<PointF>();
            List<PointF> unknownPoints;
            // GetValidPoints splits out points it rejects. Those are returned as UnknownPoints and
            // are never looked up.
            validPoints = validPoints.GetValidPoints(out unknownPoints);

            MapLoadResult result = new MapLoadResult(points) { UnknownPoints = unknownPoints };
            #region Points Info
            Dictionary<PointF, long> findPoints = new Dictionary<PointF, long>();
            if (_findPoints.Count > 0)
            {
                // Keeps only cached points that appear in this call.
                findPoints = _findPoints.Where(o => validPoints.Contains(o.Key)).ToDictionary(o => o.Key, o => o.Value);
            }

            List<PointF> notOperatePoints = validPoints;
            if (findPoints.Count > 0)
            {
                notOperatePoints = validPoints.Except(findPoints.Keys).ToList();
            }
            #endregion

            #region Other points
            // Each unmatched point takes the first final place, in dictionary order, whose
            // non-empty Rect contains it. Example: P1 cached with id 3 and P2 inside final place 9
            // give {P1:3, P2:9} and no NotOperatePoints.
            if (_findLocationInfos.Count > 0)
            {
                List<KeyValuePair<long, MapLocationInfo>> finalLocations = _findLocationInfos.Where(o => o.Value != null && o.Value.Final == (int)MapLocationFinalType.True).ToList();
                notOperatePoints.ForEach(o =>
                {
                    foreach (var tempLocation in finalLocations)
                    {
                        MapLocationInfo tempValue = tempLocation.Value;
                        if (tempValue != null)
                        {
                            if (!tempValue.Rect.IsEmpty && tempValue.Contains(o) && !findPoints.ContainsKey(o))
                            {
                                findPoints.Add(o, tempValue.Id);
                                break;
                            }
                        }
                    }
                });
            }
            #endregion

            result.DictPointLocationIds = findPoints;
            // Every cached place is returned, not only the ones matched by these points.
            result.DictLocations = new Dictionary<long, MapLocationInfo>(_findLocationInfos);
            result.UnknownPoints = unknownPoints;
            result.NotOperatePoints = validPoints.Except(findPoints.Keys).ToList();

            return result;
        }

        #endregion

        /// <summary>
        /// A null result logs Failed. On success it also logs Complete when no points are left and
        /// Partial otherwise.
        /// </summary>
        private void LogResult(MapLoadResult result, string loadMode)
        {
            bool operateSuccessfully = result != null && result.Status == MapOperateStatus.Success;
            string operateStatus = operateSuccessfully ? "Successed" : "Failed";
            LogHelper.WriteLog("Map locations load from [" + loadMode + "] " + operateStatus + "!!!");
            if (operateSuccessfully)
            {
                string loadStatus = result.NotOperatePoints.Count == 0 ? "Complete" : "Partial";
                LogHelper.WriteLog("[" + loadMode + "] load " + loadStatus + "!");
            }
        }
        #endregion

        /// <summary>
        /// Runs a full zhcn load with refresh forced, then reads the in-memory maps. Albums whose
        /// Gps was not resolved are left out. Each resolved album's GpsAlbumId becomes the parent
        /// id for OtherWithinCluster places and the place's own id otherwise.
        /// </summary>
        private MapTreeNode ConstructTree(List<IGpsAlbum> points)
        {
            #region Load locations
            MapTreeNode root = new MapTreeNode() { Id = 0, Text = "root", ParentId = -1, PlaceType = 0, Final = (int)MapLocationFinalType.False, ChildrenCount = 0, Childrens = new List<MapTreeNode>() };
            List<PointF> originPoints = points.ConvertAll(o => o.Gps);
            this.LoadLocations(MapLanguageType.zhcn, originPoints, true);
            Dictionary<IGpsAlbum, MapLocationInfo> dictPoints = points.Where(o => _findPoints.ContainsKey(o.Gps)).ToDictionary(o => o, o => _findLocationInfos[_findPoints[o.Gps]]);
            dictPoints.ToList().ForEach(o => o.Key.GpsAlbumId = o.Value.PlaceType == (int)MapLocationPlaceType.OtherWithinCluster ? o.Value.ParentId : o.Value.Id);
            List<KeyValuePair<IGpsAlbum, MapLocationInfo>> allPoints = dictPoints.ToList();
            #endregion

            // City and AdminArea places become final children of the root. Distinct here uses the
            // default equality of MapLocationInfo, not MapLocationInfoEqualityComparer.
            foreach (MapLocationInfo tempLocation in dictPoints.Values.Distinct().Where(o => o.PlaceType == (int)MapLocationPlaceType.City || o.PlaceType == (int)MapLocationPlaceType.AdminArea).ToList())
            {
                MapTreeNode tempModel = GetNode(tempLocation);
                tempModel.Final = (int)MapLocationFinalType.True;
                root.Childrens.Add(tempModel);
            }
            // OtherWithinCluster albums are grouped by parent id, and each parent place is queued
            // as a child to be attached below its own parent.
            var groupOthers = allPoints.Where(o => o.Value.PlaceType == (int)MapLocationPlaceType.OtherWithinCluster).GroupBy(o => o.Value.ParentId).ToDictionary(o => o.Key, o => o.ToList());
            #region NodeChildrens
            List<MapLocationInfo> childrens = new List<MapLocationInfo>();
            foreach (var group in groupOthers)
            {
                group.Value.ForEach(o => o.Key.GpsAlbumId = group.Key);
                childrens.Add(_findLocationInfos[group.Key]);
            }
            #endregion
            #region CityNodes
            // SubLocality places whose Final is 1 are queued as well.
            List<MapLocationInfo> cityNodeLoctions = dictPoints.Values.Where(o => o.PlaceType == (int)MapLocationPlaceType.SubLocality && o.Final == 1).ToList();
            if (cityNodeLoctions != null && cityNodeLoctions.Count > 0)
            {
                childrens.AddRange(cityNodeLoctions);
            }
            childrens = childrens.Distinct().ToList();

            // Each group hangs under its parent's node. An existing root child is reused,
            // otherwise a node made from the parent place is added to the root. A parent with
            // children is marked non-final.
            foreach (var parentGroup in childrens.GroupBy(o => o.ParentId))
            {
                MapLocationInfo parent = _findLocationInfos[parentGroup.Key];

                MapTreeNode parentNode = root.Childrens.Find(o => o.Id == parentGroup.Key);
                bool hasParent = parentNode != null;
                parentNode = parentNode ?? GetNode(parent);
                parentNode.Final = 0;
                foreach (var child in parentGroup)
                {
                    parentNode.Childrens.Add(GetNode(child));
                }
                parentNode.ChildrenCount = parentNode.Childrens.Count;
                if (!hasParent)
                {
                    root.Childrens.Add(parentNode);
                }
            }
            #endregion

            // A node with exactly one child is collapsed. Example: city 10 with only sublocality
            // 25 becomes a final leaf with Id 25, keeping the city's Text.
            foreach (var nodeItem in root.Childrens)
            {
                if (nodeItem.ChildrenCount == 1)
                {
                    nodeItem.Final = (int)MapLocationFinalType.True;
                    nodeItem.Id = nodeItem.Childrens.First().Id;
                    nodeItem.Childrens = new List<MapTreeNode>();
                    nodeItem.ChildrenCount = 0;
                }
            }
            return root;
        }
        /// <summary>
        /// Builds a tree from every given place, starting at a root with Id 0, so top-level places
        /// must have ParentId 0.
        /// </summary>
        public MapTreeNode ConstructTree(Dictionary<long, MapLocationInfo> locations)
        {
            MapTreeNode root = new MapTreeNode() { Id = 0, PlaceType = -1, ParentId = -1, Text = "root", Final = (int)MapLocationFinalType.False, Childrens = new List<MapTreeNode>(), ChildrenCount = 0 };
            ConstructNode(root, locations.Values.ToList());
            return root;
        }

        /// <summary>
        /// Children are the places whose ParentId equals this node's Id. They are built
        /// recursively, and each node's ChildrenCount becomes the sum of its children's counts. The
        /// ParentId links must form a tree; a cycle among non-final places would keep this
        /// recursion from ending.
        /// </summary>
        private void ConstructNode(MapTreeNode node, List<MapLocationInfo> locations)
        {
            if (node == null || locations == null || locations.Count == 0)
            {
                return;
            }

            // OtherWithinCluster or final nodes stop the descent and count as 1. Example: a root
            // with two final children and one non-final child that has three final children ends
            // with ChildrenCount 5.
            if (node.PlaceType == (int)MapLocationPlaceType.OtherWithinCluster || node.Final == (int)MapLocationFinalType.True)
            {
                node.Final = (int)MapLocationFinalType.True;
                node.ChildrenCount = 1;
                return;
            }

            // Child nodes get ParentId 0 whatever their real parent is.
            List<MapTreeNode> childTreeNodes = locations.Where(o => o.ParentId == node.Id).ToList().ConvertAll(o => new MapTreeNode() { Id = o.Id, ParentId = 0, PlaceType = o.PlaceType, Final = o.Final, Text = o.Text, Childrens = new List<MapTreeNode>(), ChildrenCount = 0 });
            if (childTreeNodes.Count > 0)
            {
                foreach (MapTreeNode tempTreeNode in childTreeNodes)
                {
                    ConstructNode(tempTreeNode, locations);
                    node.ChildrenCount += tempTreeNode.ChildrenCount;
                }
                node.Childrens = new List<MapTreeNode>(childTreeNodes);
            }
        }

        /// <summary>
        /// Copies id, parent id, text and Final. PlaceType is left at 0.
        /// </summary>
        private MapTreeNode GetNode(MapLocationInfo mapLocation)
        {
            return new MapTreeNode()
            {
                Id = mapLocation.Id,
                ParentId = mapLocation.ParentId,
                Text = mapLocation.Text,
                Final = mapLocation.Final,
                ChildrenCount = 0,
                Childrens = new List<MapTreeNode>()
            };
        }

        /// <summary>
        /// ChildrenCount counts direct children in the album-based builder and leaves below the
        /// node in the dictionary-based builder.
        /// </summary>
        public class MapTreeNode
        {
            public long Id { get; set; }
            public long ParentId { get; set; }
            public short PlaceType { get; set; }
            public short Final { get; set; }
            public string Text { get; set; }
            public int ChildrenCount { get; set; }
            public List<MapTreeNode> Childrens { get; set; }
        }

        #region 内部对象
        public class GpsAlbum : IGpsAlbum
        {
            public PointF Gps { get; set; }
            public long GpsAlbumId { get; set; }
        }

        /// <summary>
        /// GpsAlbumId is written by ConstructTree from the resolved place or its parent.
        /// </summary>
        public interface IGpsAlbum
        {
            PointF Gps { get; set; }
            long GpsAlbumId { get; set; }
        }
        #endregion

        #region Test
        /// <summary>
        /// Calls GetToken, which makes live token checks, then builds a tree from fixed points. Any
        /// exception is swallowed.
        /// </summary>
        public void Test()
        {
            try
            {
                GetToken();
                #region 生成点

                List<PointF> points1 = new List<PointF>();
                points1.Add(new PointF(113.52f, 22.33f));
                points1.Add(new PointF(113.52f, 23.33f));
                points1.Add(new PointF(113.52f, 24.33f));
                points1.Add(new PointF(113.52f, 25.33f));
                points1.Add(new PointF(113.52f, 26.33f));
                points1.Add(new PointF(113.52f, 27.33f));
                points1.Add(new PointF(113.52001f, 27.33001f));
                points1.Add(new PointF(113.52001f, 27.33002f));
                points1.Add(new PointF(113.52002f, 27.33001f));
                points1.Add(new PointF(113.52002f, 27.33002f));

                points1.Add(new PointF(2.224224f, 48.815605f));
                points1.Add(new PointF(2.224224f, 49.815605f));
                points1.Add(new PointF(2.224224f, 50.815605f));

                points1.Add(new PointF(-73.96355f, 40.77932f));
                points1.Add(new PointF(-73.96355f, 41.77932f));
                points1.Add(new PointF(-73.96355f, 42.77932f));
                points1.Add(new PointF(-73.96355f, 43.77932f));

                points1.Add(new PointF(76.942055f, 28.404263f));
                points1.Add(new PointF(76.942055f, 28.504263f));
                points1.Add(new PointF(76.942055f, 28.604263f));

                points1.Add(new PointF(45.512f, 23.1231f));
                points1.Add(new PointF(45.512f, 23.2231f));

                points1.Add(new PointF(0, -72.822044f));

                points1.Add(new PointF(65, 25));
                points1.Add(new PointF(66, 26));
                points1.Add(new PointF(67, 27));
                points1.Add(new PointF(68, 28));
                points1.Add(new PointF(69, 29));

                List<PointF> points2 = new List<PointF>();
                points2.Add(new PointF(-73.96355f, 40.77932f));
                points2.Add(new PointF(-73.96355f, 41.77932f));
                points2.Add(new PointF(-73.96355f, 42.77932f));
                points2.Add(new PointF(-73.96355f, 43.77932f));

                List<PointF> points3 = new List<PointF>();
                points3.Add(new PointF(76.942055f, 28.404263f));
                points3.Add(new PointF(76.942055f, 28.504263f));
                points3.Add(new PointF(76.942055f, 28.604263f));
                #endregion

                // Each point is wrapped with GpsAlbumId 0. The tree is thrown away, but the call
                // still replaces the in-memory maps and writes to both caches.
                List<IGpsAlbum> TestGpsAlbumList = points1.ConvertAll<IGpsAlbum>(o => new GpsAlbum() { Gps = o, GpsAlbumId = 0 }).ToList();
                Instance.ConstructTree(TestGpsAlbumList);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
