/*
 * Shared base for both iTunes transfer directions. It owns one sub view model per media type and
 * fills their iTunesMedias and DeviceMedias lists from the local iTunes library and the connected
 * device. It totals the selected types and runs an action on several sub view models while
 * limiting how many are in flight. Derived classes call the query methods from Scan and
 * MultiThreadRunSubViewModels from Transfer. Results and progress from the sub view models arrive
 * through this object's VMActionResult and VMActionProgressUpdated events, which the runner
 * handles for the length of a run to count completions and aggregate sizes and remaining time.
 */
using ICareFone.Logic;
using ICareFone.Logic.Manager;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TS.Foundation.Data;
using TS.Foundation.Data.Media;
using TS.Foundation.Helper;
using TS.Service;

namespace ICareFone.ViewModel.ViewModels.iTunes
{
    using VMDatas;
    public class DeviceiTunesViewModelBase<T> : ViewModelBase<DeviceITunesVMData>
        where T : MediaTypeTransferVMData
    {
        private string _currentdeviceid;
        /// <summary>
        /// The constructor fills this list once with five entries in a fixed order. Lookups
        /// elsewhere find an entry by ViewData.MediaType, so media whose type has no entry is
        /// dropped.
        /// </summary>
        public List<MediaTypeTransferViewModel<T>> MediaTypeTransferViewModels { get; private set; } = new List<MediaTypeTransferViewModel<T>>();
        protected MediaGet deviceMediaGet = new MediaGet();
        protected LocalMediaGet localMediaGet = new LocalMediaGet();
        /// <summary>
        /// Guards the pending-count check and the progress aggregation, because result and progress
        /// events from several sub view models may arrive close together.
        /// </summary>
        private object syncLock = new object();

        public DeviceiTunesViewModelBase(string deviceid, EnumTransferType transferType)
        {
            _currentdeviceid = deviceid;
            // There is one sub view model per MediaType value listed here, and the transfer
            // direction is copied into this object's data and into each entry.
            this.MediaTypeTransferViewModels.Add(new MediaTypeTransferViewModel<T>(deviceid, MediaType.媒体资料库));
            this.MediaTypeTransferViewModels.Add(new MediaTypeTransferViewModel<T>(deviceid, MediaType.照片视频));
            this.MediaTypeTransferViewModels.Add(new MediaTypeTransferViewModel<T>(deviceid, MediaType.铃声));
            this.MediaTypeTransferViewModels.Add(new MediaTypeTransferViewModel<T>(deviceid, MediaType.音乐));
            this.MediaTypeTransferViewModels.Add(new MediaTypeTransferViewModel<T>(deviceid, MediaType.书籍));

            this.ViewData.TransferType = transferType;
            foreach (var vm in this.MediaTypeTransferViewModels)
            {
                vm.ViewData.TransferType = transferType;
            }
        }

        /// <summary>
        /// Loads the iTunes playlists, and loads each playlist's items only when that query returns
        /// 0. It then rebuilds every entry's iTunesMedias and assigns each playlist's items to a
        /// type. It returns the playlist query's result.
        /// </summary>
        protected int QueryiTunesMedias()
        {
            WebLogService.GetInstance().GAReport(GA.Category.iTunes, GA.Action.iTunes_start, "", true);
            int result = localMediaGet.QueryMediaPlaylist(1);
            if (result == 0)
            {
                foreach (var pl in this.localMediaGet.Playlists)
                {
                    localMediaGet.QueryMediaItem(pl.Key);
                }
            }

            foreach (var typeVM in this.MediaTypeTransferViewModels)
            {
                typeVM.ViewData.iTunesMedias.Clear();
                // Only the MediaType.媒体资料库 entry keeps a playlist list. That list holds NotBelong
                // playlists that are empty or whose first item has that type's iTunes media type.
                if (typeVM.ViewData.MediaType == MediaType.媒体资料库)
                {
                    typeVM.ViewData.ItunesPlaylists.Clear();
                    foreach (var pl in this.localMediaGet.Playlists)
                    {
                        LocalMediaPlaylist itunesPlaylist = pl.Value;
                        if (itunesPlaylist.PlaylistType == ITunesPlaylistType.NotBelong)
                        {
                            if (itunesPlaylist.Medias.Count == 0 || itunesPlaylist.Medias[0].MediaType == ConvertHelper.ToiTunesMediaType(MediaType.媒体资料库))
                                typeVM.ViewData.ItunesPlaylists.Add(itunesPlaylist);
                        }
                    }
                }
            }

            foreach (LocalMediaPlaylist playlist in this.localMediaGet.Playlists.Values)
            {
                // The playlist's own type decides the entry. When it maps to None, the first
                // item's type decides for the whole playlist, so an untyped playlist whose first
                // item maps to MediaType.音乐 has all its items added to the 音乐 entry. Empty untyped
                // playlists are skipped.
                MediaType mt = ConvertHelper.CombinMediaType(ConvertHelper.FromiTunesPlaylist(playlist.PlaylistType));
                if (mt != MediaType.None)
                {
                    this.AddITunesMedias(mt, playlist);
                }
                else if (playlist.Medias.Count > 0)
                {
                    mt = ConvertHelper.FromiTunesMediaType(playlist.Medias[0].MediaType);
                    this.AddITunesMedias(mt, playlist);
                }
            }

            return result;
        }

        /// <summary>
        /// Adds a playlist's items to the entry for mediaType, keeping one object per Id. Items
        /// that are null or have a FileSize of 0 or less are skipped. An exception on one item is
        /// logged and the remaining items are still processed. If no entry matches mediaType,
        /// nothing is added.
        /// </summary>
        private void AddITunesMedias(MediaType mediaType, LocalMediaPlaylist playlist)
        {
            var vmType = this.MediaTypeTransferViewModels.FirstOrDefault(x => x.ViewData.MediaType == mediaType);
            if (vmType != null)
            {
                foreach (var media in playlist.Medias)
                {
                    try
                    {
                        if (media != null && media.FileSize > 0)
                        {
                            LocalMediaItem dup = vmType.ViewData.iTunesMedias.FirstOrDefault(x => x.Id == media.Id);
                            if (dup == null)
                            {
                                dup = media;
                                // The first occurrence of an Id is stored as-is with a fresh
                                // Playlists list. NotBelong playlists are then appended to it, so
                                // an item found in two such playlists appears once and lists both.
                                dup.Playlists = new List<LocalMediaPlaylist>();
                                vmType.ViewData.iTunesMedias.Add(dup);
                            }
                            if (playlist.PlaylistType == ITunesPlaylistType.NotBelong)
                                dup.Playlists.Add(playlist);
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggerHelper.Error("AddITunesMedias", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes DeviceMedias for every entry, and DevicePlaylists for the 媒体资料库 entry, from
        /// the device. Only items with a FileSize above 0 are kept. The method returns the item
        /// query's result, and the playlist query's return value is not used.
        /// </summary>
        protected int QueryAllDeviceMedias()
        {
            deviceMediaGet.QueryMediaPlaylist(_currentdeviceid, MediaType.媒体资料库);
            foreach (var typeVM in this.MediaTypeTransferViewModels)
            {
                typeVM.ViewData.DeviceMedias.Clear();
                if (typeVM.ViewData.MediaType == MediaType.媒体资料库)
                {
                    typeVM.ViewData.DevicePlaylists.Clear();
                    foreach (var pl in deviceMediaGet.Playlists)
                    {
                        typeVM.ViewData.DevicePlaylists.Add(pl.Value);
                    }
                }
            }

            int result = deviceMediaGet.QueryMediaItem(_currentdeviceid, MediaType.视频音乐照片铃声书籍);
            foreach (var item in deviceMediaGet.TypedMedias)
            {
                // Device groups are merged into the five entries by CombinMediaType, and groups
                // whose combined type has no entry are dropped.
                MediaType mediaType = ConvertHelper.CombinMediaType(item.Key);
                MediaTypeTransferViewModel<T> mediaTypeVM = this.MediaTypeTransferViewModels.FirstOrDefault(x => x.ViewData.MediaType == mediaType);
                if (mediaTypeVM != null)
                {
                    if (item.Value != null && item.Value.Count > 0)
                    {
                        var medias = item.Value.FindAll(x => x.FileSize > 0);
                        if (medias != null && medias.Count > 0)
                        {
                            mediaTypeVM.ViewData.DeviceMedias.AddRange(medias);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs func on each selected sub view model from the calling thread, waiting on a
        /// semaphore before each start so that at most semaphoreCount items sit between start and
        /// result. A VMActionResult event carrying a selected ViewData frees a slot and lowers the
        /// pending count. The call blocks until that count reaches zero, so every selected item
        /// must produce such an event, including items skipped while stopping. For example, five
        /// types with the default of 4 start four at once, and the fifth starts when any of those
        /// reports.
        /// </summary>
        protected int MultiThreadRunSubViewModels(EnumViewModelOperateType operType, IEnumerable<MediaTypeTransferViewModel<T>> srcSelectedTypes, Action<MediaTypeTransferViewModel<T>> func, int semaphoreCount = 4)
        {
            // A null or empty selection returns 0 without subscribing to the events or waiting.
            if (srcSelectedTypes == null || srcSelectedTypes.Count() < 1)
                return 0;
            List<MediaTypeTransferViewModel<T>> selectedTypes = srcSelectedTypes.ToList();
            AutoResetEvent resetEvent = new AutoResetEvent(false);
            DateTime dtStart = DateTime.Now;
            // This is the number of pending results, and reaching zero releases the final wait.
            int vmCount = selectedTypes.Count();
            int processCount = 0;
            
            Semaphore semaphore = new Semaphore(semaphoreCount, semaphoreCount);

            //VMActionResult的结果
            Action<EnumResultType, VMDataBase> vmTypeResult = new Action<EnumResultType, VMDataBase>((r, d) =>
              {
                  foreach (var x in selectedTypes)
                  {
                      if (x.ViewData == d)
                      {
                          semaphore.Release();
                          Interlocked.Decrement(ref vmCount);

                        lock(syncLock)
                        {
                            // The event is set only when the last pending result has been counted.
                            if (vmCount <= 0)
                            {
                                resetEvent.Set();
                            }
                        }

                          break;
                      }
                  }
              }
            );

            //进度条的更新
            Action<EnumViewModelOperateType, RunInfo, VMDataBase> vmProgressUpdated = new Action<EnumViewModelOperateType, RunInfo, VMDataBase>((o, r, d) =>
               {
                   foreach (var x in selectedTypes)
                   {
                       if (x.ViewData == d)
                       {
                        lock (syncLock)
                        {
                            // processCount counts progress events, not finished items, and it is
                            // reported against SelectedFileCount.
                            processCount++;
                            int totalSuccessCount = 0;
                            double doneSize = 0;
                            foreach (var m in selectedTypes)
                            {
                                totalSuccessCount += m.ViewData.SuccessCount;
                                doneSize += m.ViewData.DoneSize;
                            }
                            TimeSpan ts = DateTime.Now - dtStart;
                            var seconds = ts.TotalSeconds;
                            if (seconds > 0)
                            {
                                // Speed is the size done across all selected types divided by the
                                // seconds since start. For example, 250 of 1000 done after 5 s
                                // gives 50 per second and 15 s remaining. The update is skipped
                                // while no time has elapsed.
                                double speed = doneSize / seconds;
                                this.ViewData.SuccessCount = totalSuccessCount;
                                this.ViewData.DoneSize = doneSize;
                                this.ViewData.RemainSeconds = (this.ViewData.SelectedFileSize - doneSize) / speed;
                            }

                            OnVMProgressUpdated(operType, new RunInfo(0, this.ViewData, processCount, this.ViewData.SelectedFileCount));
                        }
                        break;
                    }
                   }
               }
            );

            VMActionResult += vmTypeResult;
            VMActionProgressUpdated += vmProgressUpdated;

            foreach (MediaTypeTransferViewModel<T> vm in selectedTypes)
            {
                // Blocks while semaphoreCount items are running until a result releases a slot.
                semaphore.WaitOne();
                if (!this.ViewData.IsStopping)
                {
                    if (func != null)
                    {
                        func(vm);
                    }
                }
                else
                {
                    // Once stopping, the remaining items are not started, and OnVMReturnResult is
                    // called on each of them instead.
                    vm.OnVMReturnResult();
                }
            }

            resetEvent.WaitOne();
            Thread.Sleep(100);

            // The handlers are removed so that later events on this view model are not counted
            // toward this run.
            VMActionResult -= vmTypeResult;
            VMActionProgressUpdated -= vmProgressUpdated;
            int successCount = 0;
            foreach (var vm in selectedTypes)
            {
                if (vm.ViewData.ResultValue == 0)
                    successCount++;
            }

            // The success count is the number of selected entries whose ResultValue is 0.
            return GetResult(successCount, selectedTypes.Count());
        }

        public virtual void Scan() { }

        public virtual void Transfer() { }

        /// <summary>
        /// Recomputes the selection totals from every selected entry, reading DeviceMedias for
        /// DeviceToITunes and iTunesMedias otherwise, and resets each selected entry's TotalSize
        /// before summing. For example, two selected types with 3 items of size 10 and 2 items of
        /// size 5 give 5 files, a size of 40 and a type count of 2. Unselected entries keep their
        /// old TotalSize. If one entry throws, its partial sums are kept and the loop continues.
        /// </summary>
        public virtual void GetSelectedInfo()
        {
            int selectedTypeCount = 0;
            int selectedFileCount = 0;
            long selectedFileSize = 0;
            foreach (MediaTypeTransferViewModel<T> vm in this.MediaTypeTransferViewModels)
            {
                try
                {
                    T viewData = vm.ViewData;
                    if (viewData.IsSelected)
                    {
                        viewData.TotalSize = 0;
                        selectedTypeCount++;
                        if (this.ViewData.TransferType == EnumTransferType.DeviceToITunes)
                        {
                            selectedFileCount += viewData.DeviceMedias.Count;
                            foreach (var media in viewData.DeviceMedias)
                            {
                                selectedFileSize += media.FileSize;
                                viewData.TotalSize = viewData.TotalSize + media.FileSize;
                            }
                        }
                        else
                        {
                            selectedFileCount += viewData.iTunesMedias.Count;
                            foreach (var media in viewData.iTunesMedias)
                            {
                                selectedFileSize += media.FileSize;
                                viewData.TotalSize = viewData.TotalSize + media.FileSize;
                            }
                        }
                    }
                }
                catch
                {

                }
            }

            this.ViewData.SelectedFileCount = selectedFileCount;
            this.ViewData.SelectedFileSize = selectedFileSize;
            this.ViewData.SelectedTypeCount = selectedTypeCount;
        }

        /// <summary>
        /// Stops every sub view model first, then this view model.
        /// </summary>
        public override void Stop(bool isShowStopping = true)
        {
            foreach (var vm in this.MediaTypeTransferViewModels)
            {
                vm.Stop(isShowStopping);
            }
            base.Stop(isShowStopping);
        }
    }
}
