/*
 * Shared machinery for executors that assign coordinate points to location regions. LoadData and
 * SaveData wrap the abstract LoadDataImp and SaveDataImp: each run is bracketed by Begin and End
 * calls that reset and then set the stop flags and wait handles, and any exception becomes
 * UnknowException. StopLoad and StopSave use those flags and handles to request a stop and wait
 * for it, and _isLoadStoping is also polled by QueryPoints and subclasses. QueryPoints matches
 * points to location rectangles, and the two web helpers turn WebClient failures into
 * MapOperateStatus values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Net;

using TS.Common.Helper;

using iCareFone.Logic.MapLocate.Base;

namespace iCareFone.Logic.MapLocate.Excuter.Base
{
    public abstract class MapExcuterBase : IMapExcuter
    {
        #region private

        /// <summary>
        /// Guards the stop flags and the event resets and sets, so Stop and Begin/End calls do not
        /// interleave their updates.
        /// </summary>
        private object _lockObj = new object();
        private static readonly string _postMethod = "POST";

        /// <summary>
        /// The Stoping flags mean a stop was requested for the running operation. The Stoped flags
        /// mean no operation of that kind is running; End sets them and Begin clears them. Both
        /// start false, so a StopLoad issued before any load waits out its whole timeout and
        /// returns false.
        /// </summary>
        protected bool _isLoadStoping;
        protected bool _isLoadStoped;
        protected bool _isSaveStoping;
        protected bool _isSaveStoped;

        protected AutoResetEvent _loadResetEvent = new AutoResetEvent(false);
        protected AutoResetEvent _saveResetEvent = new AutoResetEvent(false);

        #endregion

        #region public methodz

        public abstract MapExcuterType ExcuterType
        {
            get ;
        }

        public abstract string GetToken();

        /// <summary>
        /// Requests a stop and can wait for it. If the load has already ended, it returns true. If
        /// msTimeout is zero or less, it also returns true at once, without waiting. Otherwise it
        /// waits up to msTimeout for EndLoad's signal and returns whether the load has ended, so
        /// false means it is still running.
        /// </summary>
        public virtual bool StopLoad(int msTimeout = 0)
        {
            lock (_lockObj)
            {
                if (!_isLoadStoped)
                {
                    _isLoadStoping = true;
                }
            }

            if (!_isLoadStoped)
            {
                if (msTimeout <= 0)
                {
                    return true;
                }

                // EndLoad sets the event. BeginLoad clears any signal left over from an
                // earlier load.
                _loadResetEvent.WaitOne(msTimeout);
            }

            return _isLoadStoped;
        }

        /// <summary>
        /// Same protocol as StopLoad, applied to the save flags and _saveResetEvent.
        /// </summary>
        public virtual bool StopSave(int msTimeout = 0)
        {
            lock (_lockObj)
            {
                if (!_isSaveStoped)
                {
                    _isSaveStoping = true;
                }
            }

            if (!_isSaveStoped)
            {
                if (msTimeout <= 0)
                {
                    return true;
                }

                _saveResetEvent.WaitOne(msTimeout);
            }

            return _isSaveStoped;
        }

        /// <summary>
        /// The result built here from points is what the caller gets if LoadDataImp throws, with
        /// Status UnknowException. On success, the implementation's own result replaces it. EndLoad
        /// runs in finally, so StopLoad waiters are released even after an exception.
        /// </summary>
        public MapLoadResult LoadData(MapLanguageType mapLanguage, List<PointF> points,string token="")
        {
            MapLoadResult loadResult = new MapLoadResult(points);

            try
            {
                BeginLoad();
                loadResult = LoadDataImp(mapLanguage, points,token);
                return loadResult;
            }
            catch (Exception ex)
            {
                loadResult.Status = MapOperateStatus.UnknowException;
                LogHelper.WriteErrorLog(string.Format("MapExcuterBase.LoadData Exception: ExcuterType[{0}]", this.ExcuterType), ex);
            }
            finally
            {
                EndLoad();
            }

            return loadResult;
        }

        /// <summary>
        /// Mirrors LoadData for saving: an exception yields UnknowException, and EndSave always
        /// runs.
        /// </summary>
        public MapOperateStatus SaveData(MapLanguageType mapLanguage, List<MapLocationInfo> mapLocations)
        {
            MapOperateStatus status = MapOperateStatus.Success;

            try
            {
                BeginSave();
                status = SaveDataImp(mapLanguage, mapLocations);
                return status;
            }
            catch (Exception ex)
            {
                status = MapOperateStatus.UnknowException;
                LogHelper.WriteErrorLog(string.Format("MapExcuterBase.SaveData Exception: ExcuterType[{0}]", this.ExcuterType), ex);
            }
            finally
            {
                EndSave();
            }

            return status;
        }

        #endregion

        #region protected methodz

        /// <summary>
        /// Marks a load as running and clears any stop request and leftover signal, so a stop
        /// requested before this call is discarded.
        /// </summary>
        protected virtual void BeginLoad()
        {
            lock (_lockObj)
            {
                this._isLoadStoped = false;
                this._isLoadStoping = false;
                this._loadResetEvent.Reset();
            }
        }

        protected virtual void EndLoad()
        {
            lock (_lockObj)
            {
                this._isLoadStoped = true;
                this._isLoadStoping = false;
                this._loadResetEvent.Set();
            }
        }

        protected virtual void BeginSave()
        {
            lock (_lockObj)
            {
                this._isSaveStoped = false;
                this._isSaveStoping = false;
                this._saveResetEvent.Reset();
            }
        }

        protected virtual void EndSave()
        {
            lock (_lockObj)
            {
                this._isSaveStoped = true;
                this._isSaveStoping = false;
                this._saveResetEvent.Set();
            }
        }

        protected abstract MapLoadResult LoadDataImp(MapLanguageType mapLanguage, List<PointF> points,string token="");
        protected abstract MapOperateStatus SaveDataImp(MapLanguageType mapLanguage, List<MapLocationInfo> mapLocations);

        /// <summary>
        /// The token is checked before the points, so an empty token with empty points reports
        /// TokenIsEmpty; a whitespace-only token counts as empty.
        /// </summary>
        protected MapOperateStatus CheckParams(string token, List<PointF> points)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return MapOperateStatus.TokenIsEmpty;
            }

            if (points == null || points.Count == 0)
            {
                return MapOperateStatus.ParamsError;
            }

            return MapOperateStatus.Success;
        }

        /// <summary>
        /// The first location seen for an id wins, and later duplicates are dropped. findLocations
        /// must be non-null whenever newLocations has items.
        /// </summary>
        protected void UpdateFindLocations(List<MapLocationInfo> newLocations, Dictionary<long, MapLocationInfo> findLocations)
        {
            if (newLocations == null || newLocations.Count == 0)
            {
                return;
            }

            newLocations.ForEach(o =>
            {
                if (!findLocations.ContainsKey(o.Id))
                {
                    findLocations.Add(o.Id, o);
                }
            });
        }

        /// <summary>
        /// Merges new point-to-id pairs but keeps any existing mapping for a point; does nothing if
        /// either map is null.
        /// </summary>
        protected void UpdateFindPoints(Dictionary<PointF, long> dictPointLocationIds, Dictionary<PointF, long> newFindPointIds)
        {
            if (dictPointLocationIds == null || newFindPointIds == null)
            {
                return;
            }

            newFindPointIds.ToList().ForEach(o =>
            {
                if (!dictPointLocationIds.ContainsKey(o.Key))
                {
                    dictPointLocationIds.Add(o.Key, o.Value);
                }
            });
        }

        /// <summary>
        /// Assigns the points inside one location's rectangle to its Id and returns those still
        /// unassigned. An empty point list, or an empty Rect (for example when no bbox was set),
        /// returns the input list itself. With isFinal true, a location whose Final is not 1
        /// assigns nothing. Points already in findPointIds are skipped and stay in the result.
        /// </summary>
        protected List<PointF> QueryPoints(List<PointF> unOperatePoints
            , Dictionary<PointF, long> findPointIds
            , MapLocationInfo newFindLocation, bool isFinal)
        {
            if (unOperatePoints.Count == 0 || newFindLocation.Rect.IsEmpty)
            {
                return unOperatePoints;
            }

            List<PointF> needOperatePoints = unOperatePoints.ToList();

            if (isFinal && (newFindLocation.Final != 1))
            {
                return needOperatePoints;
            }

            // Iterates over a snapshot because needOperatePoints shrinks inside the loop.
            List<PointF> tempPoints = new List<PointF>(needOperatePoints);

            tempPoints.ForEach(k =>
            {
                if (!findPointIds.ContainsKey(k))
                {
                    if (newFindLocation.Contains(k))
                    {
                        findPointIds.Add(k, newFindLocation.Id);
                        needOperatePoints.Remove(k);
                    }
                }
            });

            return needOperatePoints;
        }

        /// <summary>
        /// Matches points against many locations at once. fitMapLocations collects, once each,
        /// every location whose non-empty Rect contains a still-unassigned point. Only Final == 1
        /// locations assign a point and remove it from the returned list. With isFinal true,
        /// non-final locations are filtered out first.
        /// </summary>
        protected List<PointF> QueryPoints(List<PointF> unOperatePoints
            , Dictionary<PointF, long> findPointIds
            , List<MapLocationInfo> newFindLocations
            , out List<MapLocationInfo> fitMapLocations
            , bool isFinal)
        {
            fitMapLocations = new List<MapLocationInfo>();

            if (unOperatePoints.Count == 0 || newFindLocations == null || newFindLocations.Count == 0)
            {
                return unOperatePoints;
            }

            // A pending StopLoad returns the points unmatched, with fitMapLocations left empty.
            if (_isLoadStoping)
            {
                return unOperatePoints;
            }

            List<PointF> needOperatePoints = unOperatePoints.ToList();

            List<MapLocationInfo> validNewPoints = isFinal ? newFindLocations.Where(o => o.Final == 1).ToList() : newFindLocations.ToList();

            if (validNewPoints.Count == 0)
            {
                return needOperatePoints;
            }

            List<PointF> tempPoints = new List<PointF>(needOperatePoints);

            List<MapLocationInfo> tempFitMapLocations = new List<MapLocationInfo>();

            // Points form the outer loop, so a point goes to the first final location in list
            // order that contains it, and the ContainsKey check then stops it matching later ones.
            // Example: point (5,5) inside non-final A, then final B, then final C: A and B become
            // fits, B claims the point, and C is never tested for it.
            tempPoints.ForEach(k =>
            {
                validNewPoints.ForEach(o =>
                {
                    if (!findPointIds.ContainsKey(k))
                    {
                        if (!o.Rect.IsEmpty && o.Contains(k))
                        {
                            // 因为是多个点判断，是一个循环操作，需要去掉找到所有符合条件的区域
                            if(!tempFitMapLocations.Contains(o))
                            {
                                tempFitMapLocations.Add(o);
                            }

                            if (o.Final == 1)
                            {
                                findPointIds.Add(k, o.Id);
                                needOperatePoints.Remove(k);
                            }
                        }
                    }
                });
            });

            fitMapLocations = tempFitMapLocations;

            return needOperatePoints;
        }

        /// <summary>
        /// Only WebException is caught. ConnectFailure maps to ConnectFailure, ProtocolError (an
        /// HTTP error status) maps to TokenInvalid, and anything else maps to OtherWebException;
        /// responseText stays empty on failure, and other exceptions reach the caller.
        /// </summary>
        protected MapOperateStatus ExcuteGetWebApi(string url, out string responseText)
        {
            MapOperateStatus status = MapOperateStatus.Success;
            responseText = string.Empty;

            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = System.Text.Encoding.UTF8;
                    responseText = wc.DownloadString(url);
                }
            }
            catch (WebException webEx)
            {
                switch (webEx.Status)
                {
                    case WebExceptionStatus.ConnectFailure:
                        {
                            status = MapOperateStatus.ConnectFailure;
                            break;
                        }
                    case WebExceptionStatus.ProtocolError:
                        {
                            status = MapOperateStatus.TokenInvalid;
                            break;
                        }
                    default:
                        {
                            status = MapOperateStatus.OtherWebException;
                            break;
                        }
                }
            }

            return status;
        }

        /// <summary>
        /// Header pairs with a null key or value are skipped. Unlike the GET path, an HTTP error
        /// status falls into OtherWebException, and a null response becomes empty.
        /// </summary>
        protected MapOperateStatus ExcutePostWebApi(string url, Dictionary<string, string> dictHeaders, string requestText, out string responseText)
        {
            MapOperateStatus status = MapOperateStatus.Success;
            responseText = string.Empty;

            try
            {
                using (WebClient wc = new WebClient())
                {
                    if ((dictHeaders != null) && (dictHeaders.Count > 0))
                    {
                        foreach (var item in dictHeaders)
                        {
                            if (item.Key != null && item.Value != null)
                            {
                                wc.Headers.Add(item.Key, item.Value);
                            }
                        }
                    }

                    wc.Encoding = System.Text.Encoding.UTF8;
                    responseText = wc.UploadString(url, _postMethod, requestText) ?? string.Empty;
                }
            }
            catch (WebException webEx)
            {
                switch (webEx.Status)
                {
                    case WebExceptionStatus.ConnectFailure:
                        {
                            status = MapOperateStatus.ConnectFailure;
                            break;
                        }
                    default:
                        {
                            status = MapOperateStatus.OtherWebException;
                            break;
                        }
                }
            }

            return status;
        }
        #endregion
    }
}
