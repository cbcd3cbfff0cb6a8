/*
 * Moves media of one type between a connected device and the iTunes library, and keeps playlist
 * membership in step on the receiving side. ViewData holds the shared state: the device ID and
 * media type set at construction, the device and iTunes item lists, the playlists known on each
 * side, and the counters and sizes reported as progress. QueryDeviceMedias fills the device list
 * and GetNewDeviceMedias drops device items that already have an iTunes match. ExportToItunes
 * walks the device list, while ImportToDevice and ImportToDeviceNew walk the iTunes list, skip
 * items already on the device, group the rest by media type and pass them to one device import
 * call. Playlist names are then attached one item at a time or through the batch path. Trial
 * limits and the shared counters are read and changed under one static lock.
 */
using ICareFone.Logic;
using ICareFone.Logic.Manager;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.VMDatas;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading;
using TS.Common.Helper;
using TS.Foundation.Data.Media;
using TS.Foundation.Helper;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.iTunes
{
    /// <summary>
    /// The constraint on T lets every member reach the device and iTunes lists, the playlist caches
    /// and the progress counters through ViewData.
    /// </summary>
    public class MediaTypeTransferViewModel<T> : ViewModelBase<T> where T : MediaTypeTransferVMData
    {           
        /// <summary>
        /// Shared by every ExportToLocal call to copy a file from the device to the local disk.
        /// </summary>
        FileGet fileGetter = new FileGet();
        
        /// <summary>
        /// Every query and transfer below reads the device ID and media type from ViewData, so they
        /// are set here before any other member can run.
        /// </summary>
        public MediaTypeTransferViewModel(string deviceid, MediaType type)
        {
            ViewData.DeviceID = deviceid;
            ViewData.MediaType = type;
        }

        /// <summary>
        /// Reloads ViewData.DeviceMedias with the device items of the current media type and
        /// returns the query's result code; callers get that code even when nothing was added.
        /// </summary>
        protected int QueryDeviceMedias()
        {
             MediaGet mediaGetter = new MediaGet();
			
			// Clearing first means a failed query, or one with no entry for this type, leaves an
			// empty list rather than items from an earlier query.
			ViewData.DeviceMedias.Clear();
            int result = mediaGetter.QueryMediaItem(ViewData.DeviceID, this.ViewData.MediaType);
            if (result == ResultCode.Succeed)
            {
                // TypedMedias is indexed only after this check, so a missing media type skips the
                // copy instead of throwing.
                if (mediaGetter.TypedMedias.ContainsKey(this.ViewData.MediaType))
                {
					List<DeviceMediaItem> mediaitem = mediaGetter.TypedMedias[this.ViewData.MediaType];
					if (mediaitem != null && mediaitem.Count > 0)
					{                    
						ViewData.DeviceMedias.AddRange(mediaitem);
					}
                 }
             }
            
            return result;
        }
		
		/// <summary>
		/// Runs the comparison as a CompareMediaType step. It removes from ViewData.DeviceMedias
		/// every item for which an iTunes item exists that ConvertHelper.IsEqual matches and for
		/// which HasExtraName returns false; the rest stay as the items to offer for export.
		/// </summary>
		internal void GetNewDeviceMedias()
		{
			RunMultiStepMethod(new Func<int>(
                () => 
                {
                      return SyncRunWithEvents(EnumViewModelOperateType.CompareMediaType, 
						     new Func<int>(
						     ()=>
						     {
							    // This local names the same list as ViewData.DeviceMedias, so the
							    // removals below change the view data itself.
							    List<DeviceMediaItem> DeviceMedias = ViewData.DeviceMedias;
								// Walking from the end keeps RemoveAt from shifting items not yet
								// visited: with 3 items, removing index 2 and then index 1 leaves
								// index 0 untouched and still checked.
								for(int i = DeviceMedias.Count - 1; i >= 0; i--)
								{
								    if(ViewData.iTunesMedias.Exists(
									    x => ConvertHelper.IsEqual(DeviceMedias[i], x)  && !ConvertHelper.HasExtraName(DeviceMedias[i].Playlists, x.Playlists)) )
								    {
									     DeviceMedias.RemoveAt(i);
								    }
								}
						        return ResultCode.Succeed;
                             }),
                             ViewData.MediaType, false);                                             
            }));
		}
		
		/// <summary>
		/// Copies one device file into folder and returns the GetFile result code. The local name
		/// comes from DiskHelper.GetFileName of the device path with '_', joined to folder, then
		/// passed through GenerateLoadFileName.
		/// </summary>
		internal int ExportToLocal(DeviceMediaItem media,  string folder, out string localPath)
        {
			string filePath = media.FilePath;
			string fileName = DiskHelper.GetFileName(filePath, '_');
			// localPath is assigned before the copy, so the out value is set even when GetFile
			// fails; callers must check the return code before using the file.
			localPath = DiskHelper.Combined(folder, fileName);
			localPath = DiskHelper.GenerateLoadFileName(localPath, 0);
			return fileGetter.GetFile(ViewData.DeviceID, filePath, localPath);
        }
		
		/// <summary>
		/// Static in a generic class, so one lock object is shared by all instances with the same
		/// T, not across different T. It serialises trial checks, trial count changes and the
		/// success counters.
		/// </summary>
		private static Object syncObject = new Object();
		
		/// <summary>
		/// Copies each device item into iTunes as one ExportToItunes step. Items iTunes already
		/// holds are reused without copying; others are written to ITunesFilesFolder and added to
		/// the library. For audio, each device playlist name is then found or created in iTunes and
		/// the item is added to it. Returns GetResult of successes against ViewData.TotalCount.
		/// </summary>
		internal void ExportToItunes()
        {
			RunSingleStepMethod(EnumViewModelOperateType.ExportToItunes, new Func<int>(                                           
                    () =>
                    {                                            
                        List<DeviceMediaItem> allMedias = ViewData.DeviceMedias; 
						LocalMediaImport modeiaImporter = new LocalMediaImport();
                        // Counters start at zero each run because the progress callbacks and the
                        // final result are read from them.
                        ViewData.SuccessCount = 0;
                        ViewData.DoneSize = 0;
                        int count = 0;                        
                        foreach (DeviceMediaItem media in allMedias)
                        {
                            try
                            {
                                if (ViewData.IsStopping)
                                {
                                    break;
                                }
                                 // The trial check runs before any copy; a false result breaks out
                                 // of the whole loop, so later items are neither tried nor
                                 // reported as progress.
                                 lock (syncObject)
                                 {
                                     if(!RegisterHelper.IsEnableTrial(TrailDialogCallerType.MediaToiTunes))
                                     {
                                         break;
                                     }  
                                 }
								
								int result = -1;
								LocalMediaItem item = null;
								// A match means the file is already in the library, so the
								// existing iTunes item is taken and counted as a success without
								// copying anything.
								if(ViewData.iTunesMedias.Exists(
									  x => ConvertHelper.IsEqual(media, x)))
								{
								    foreach(LocalMediaItem tunesitem in ViewData.iTunesMedias)
									{
									    // If a stop arrives during this search, item stays null
									    // and result stays -1, so the item is not counted.
									    if(ViewData.IsStopping)
										{
										    break;
										}
									    if(ConvertHelper.IsEqual(media, tunesitem))
										{
										    item = tunesitem;
										    result = ResultCode.Succeed;
										    break;
										}
									}
								}
								else
								{								
									string localpath;
									// Only a successful local copy is converted and added to
									// iTunes; the converted item points at the new local file
									// rather than the device path.
									if(ExportToLocal(media, DirectoryHelper.ITunesFilesFolder, out localpath) == ResultCode.Succeed)
									{
										item = ConvertHelper.ConvertDeviceMediaItem(media);
										item.FilePath = localpath;
										result = modeiaImporter.AddMediaItemToiTunes(ConvertHelper.TunesItemToPlaylistType(item.MediaType), item);
									}
								}
								
                                if (result == ResultCode.Succeed)
                                {
                                    // The trial count is reduced by one for reused items as well
                                    // as newly added ones, since both reach this branch with
                                    // result set to Succeed.
                                    lock (syncObject)
                                    {
                                        ViewData.SuccessCount++;
										// item can be null here only if a success was set without
										// an item; the guard keeps DoneSize from throwing in that
										// case.
										ViewData.DoneSize += item == null ? 0 : item.FileSize;
                                        RegisterHelper.SubtractTrialCount(1, TrailDialogCallerType.MediaToiTunes);
									}
									
									//add play list to iTunes
									if(ViewData.MediaType == MediaType.Audio)
									{
									    // Each device playlist name is matched against
									    // ViewData.ItunesPlaylists without regard to case; a
									    // missing one is created once and cached in that list, so
									    // later items with the same name reuse its id.
									    foreach(DeviceMediaPlaylist playlist in media.Playlists)
										{
										    string playlistname = playlist.Name;
										    //check if the play list exists.
										    long playListid = 0;
								            LocalMediaPlaylist find = ViewData.ItunesPlaylists.FirstOrDefault(
										        x => x.Name.Equals(playlistname, StringComparison.CurrentCultureIgnoreCase));
										    if(find == null)
										    {
											    playListid = modeiaImporter.AddMediaPlaylist(MediaType.Audio, playlistname);
									            find = new LocalMediaPlaylist();
									            find.Id = playListid;
									            find.Name = playlistname;
									            ViewData.ItunesPlaylists.Add(find);
										    }
										    else
										    {
											    playListid = find.Id;
										    }
										   
										    // This check compares the item's own iTunes playlist
										    // names with == (case-sensitive), and the item is
										    // added to the playlist only when the name is not
										    // already there.
										    bool exist = false;
										    if(item != null && item.Playlists != null)
										    {
										        foreach(LocalMediaPlaylist pl in item.Playlists)
										        {
										            if(pl.Name == playlistname)
										            {
										                exist = true;
										                break;
										            }
										        }										    
										    }
										    if(!exist && item != null)
										    {
										        result = modeiaImporter.AddMediaItemToPlaylist(playListid, item.Id, item.Pid);
										    }
										  
									      }
									  }
                                   }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one item is logged and the loop carries on, so one
                                // bad file does not end the export.
                                LoggerHelper.Error("ExportToItunes", ex);
                            }
                            // Progress is sent once per item that gets past the stop and trial
                            // checks, with count rising by one each time up to TotalCount.
                            OnVMProgressUpdated(EnumViewModelOperateType.ExportToItunes,
                               new RunInfo(0, ViewData, ++count, ViewData.TotalCount));                            
                        }
                        return GetResult(ViewData.SuccessCount, ViewData.TotalCount);
                    }));
			}
        
        /// <summary>
        /// Imports iTunes items to the device as one ImportToDevice step. Items already on the
        /// device count as successes and only get their missing playlists added; the rest are
        /// converted, grouped by media type in itemCache and sent in one AddMediaItem call, then
        /// audio playlists are attached in a batch.
        /// </summary>
        internal void ImportToDevice()
        {
           RunSingleStepMethod(EnumViewModelOperateType.ImportToDevice, new Func<int>(                                           
                    () =>
                    {                                            
                        List<LocalMediaItem> allMedias = ViewData.iTunesMedias;
						MediaImport deviceMediaImporter = new MediaImport();
                        ViewData.SuccessCount = 0;
                        ViewData.DoneSize = 0;
						ViewData.DuplicateCount = 0;
                        List<DeviceMediaItem> mutipleresult = new List<DeviceMediaItem>();
                        MediaType type = MediaType.Unknown;
                        Dictionary<MediaType, List<DeviceMediaItem>> itemCache = new Dictionary<MediaType, List<DeviceMediaItem>>();
						FunctionRegisterState state = RegisterHelper.GetFunctionRegisterState();
						// -1 stands for no item limit; only unregistered or no-state users get a
						// real trial count, which is lowered per queued item and stops queuing at
						// 0.
						int itmCountToiTunes = -1;
						if(state == FunctionRegisterState.NoRegisted
						   || state == FunctionRegisterState.None)
						{
						   itmCountToiTunes = RegisterHelper.GetTrialCount(TrailDialogCallerType.MediaToiDevice, state);
						   
						}
						
                        foreach (LocalMediaItem media in allMedias)
                        {
							// Spreads about one second over the run with integer division:
							// TotalCount 4 gives 250 ms per item, while TotalCount above 1000
							// gives 0 ms.
							Thread.Sleep(1000 / ViewData.TotalCount);
                            try
                            {
                                bool bDuplicated = false;
                                // A linear scan of the device list; the first IsEqual match marks
                                // the item as a duplicate, and its device file size is added to
                                // DoneSize so the progress reflects it.
                                foreach (DeviceMediaItem deviceitem in ViewData.DeviceMedias)
                                {
                                    if(ViewData.IsStopping)
								    {
								        break;
								    }
                                    if (ConvertHelper.IsEqual(deviceitem, media))
                                    {
                                        bDuplicated = true;
                                        ViewData.DuplicateCount++;
										ViewData.SuccessCount++;
										ViewData.DoneSize += deviceitem.FileSize;
                                        // Collects the iTunes playlist names that the device item
                                        // does not already have, compared without regard to case;
                                        // a device item with no playlist list gets every name.
                                        List<string> playlistnames = new List<string>();
                                        foreach(LocalMediaPlaylist playlist in media.Playlists)
                                        {
                                           if (deviceitem.Playlists == null
                                               || deviceitem.Playlists.FirstOrDefault(
                                               x => x.Name.Equals(playlist.Name, StringComparison.CurrentCultureIgnoreCase)) == null)
                                           {
                                                playlistnames.Add(playlist.Name);
                                           }
                                        }
                                        this.AddToDevicePlayList(deviceitem, playlistnames, deviceMediaImporter);

                                        OnVMProgressUpdated(EnumViewModelOperateType.ImportToDevice,
                                            new RunDoubleInfo() { DoneSize = ViewData.DoneSize, TotalSize = ViewData.TotalSize });

                                        break;
                                    }
                                }

                                // Checked after the inner scan so a stop raised during it ends the
                                // outer loop before anything is queued.
                                if(ViewData.IsStopping)
								{
								    break;
								}
                                
                                if (!bDuplicated)
                                {
                                    string localpath = media.FilePath;
                                    type = ConvertHelper.FromiTunesMediaType(media.MediaType);
                                    lock (syncObject)
                                    {
										// Either limit reached breaks out of the loop for all
										// remaining items, though items already queued are still
										// imported below.
										if(!RegisterHelper.IsEnableTrial(TrailDialogCallerType.MediaToiTunes))
										{
											break;
										}
										
										if(itmCountToiTunes == 0)
										{
										   break;
										}
                                        DeviceMediaItem trasferedItem = ConvertHelper.ConvertLocalMediaItem(media);
                                        trasferedItem.FilePath = localpath;
                                        // Only playlist names are carried over, since device
                                        // playlist ids are found or created later by name.
                                        trasferedItem.Playlists = new List<DeviceMediaPlaylist>();
                                        foreach (LocalMediaPlaylist pl in media.Playlists)
                                        {
                                            trasferedItem.Playlists.Add(new DeviceMediaPlaylist() { Name = pl.Name });
                                        }

                                        // Items are grouped by media type because AddMediaItem
                                        // takes the whole dictionary in one call.
                                        if (itemCache.ContainsKey(type))
                                        {
                                            itemCache[type].Add(trasferedItem);
                                        }
                                        else
                                        {
                                            itemCache.Add(type, new List<DeviceMediaItem>() { trasferedItem });
                                        }
										
										if(itmCountToiTunes > 0)
										{
										    itmCountToiTunes--;
										}
                                    }                                  
                                }                                
                            }
                            catch
                            {
                                continue;
                            }
                        }
						
						if(ViewData.IsStopping)
						{
						   // A stop ends the step before the device import starts, so nothing
						   // queued is sent.
						   return 200001;
						}
                        // Holds the size already counted for duplicates so the callback can add
                        // the importer's own progress to it: 30 MB of duplicates and an importer
                        // DoneSize of 10 MB give 40 MB.
                        double duplicateSize = ViewData.DoneSize;
						if (itemCache.Count > 0)
                         {
                            // A stop requested during AddMediaItem is forwarded to the importer
                            // through StopAction; it is cleared once the import and playlist work
                            // end.
                            this.StopAction = () =>
                            {
                                deviceMediaImporter.Stop();
                            };
                            deviceMediaImporter.ActionProgressUpdated = (d, o) =>
                                {
									// Duplicates were counted as successes before the import, so
									// they are added to the importer's count on each update and
									// again after the call.
									ViewData.SuccessCount = deviceMediaImporter.SuccedCount + ViewData.DuplicateCount;
                                    RunDoubleInfo info = o as RunDoubleInfo;
                                    ViewData.DoneSize = duplicateSize + info.DoneSize;
                                    OnVMProgressUpdated(EnumViewModelOperateType.ImportToDevice, info);
                                };

                            deviceMediaImporter.AddMediaItem(ViewData.DeviceID, itemCache, ViewData.TotalSize);
						    ViewData.SuccessCount = deviceMediaImporter.SuccedCount + ViewData.DuplicateCount;
                                                       
                            lock (syncObject)
                            {
                                // Lowers the trial count by the size of the group keyed by type,
                                // the media type last assigned in the loop.
                                RegisterHelper.SubtractTrialCount(itemCache[type].Count, TrailDialogCallerType.MediaToiDevice);
                            }
                            foreach (KeyValuePair<MediaType, List<DeviceMediaItem>> kvp in itemCache)
                            {
                                // Only the audio group has its playlist names attached to the
                                // device.
                                if (kvp.Key == MediaType.Audio)
                                {
                                    mutipleresult = kvp.Value;
                                    this.TransferPlayListInfoToDevByDuplicateRemoval(mutipleresult, deviceMediaImporter);
                                }
                            }
                            OnVMProgressUpdated(EnumViewModelOperateType.ImportToDevice,
                                  new RunInfo(0, ViewData, ViewData.TotalCount, ViewData.TotalCount));                                                                       

                            this.StopAction = null;
                         }
	                     return GetResult(ViewData.SuccessCount, ViewData.TotalCount);
                   }));
		   }
		   
		   /// <summary>
		   /// Adds one device item to each named playlist, audio only. A name is looked up in
		   /// ViewData.DevicePlaylists without regard to case; an unknown name is created on the
		   /// device and cached on success. A failed creation leaves the id at 0, so the item is
		   /// not added to that playlist.
		   /// </summary>
		   private void AddToDevicePlayList(DeviceMediaItem devicemedia, List<string> playlists, MediaImport deviceMediaImporter)
            {
                if(ViewData.MediaType == MediaType.Audio)
                {
                    foreach(string playlistname in playlists)
					{
					    //check if the play list exists.
					    long playListid = 0;
					    var playlist = ViewData.DevicePlaylists.FirstOrDefault(x =>x.Name.Equals(playlistname, StringComparison.CurrentCultureIgnoreCase)); 
						if(playlist == null)
						{
						    // The 100 ms pauses bracket each playlist creation on the device.
						    Thread.Sleep(100);
							if(deviceMediaImporter.AddMediaPlaylist(ViewData.DeviceID, MediaType.Audio, playlistname, ref playListid) == ResultCode.Succeed)
							{
								//add to device play list
								playlist = new DeviceMediaPlaylist();
								playlist.Id = playListid;
								playlist.Name= playlistname;
								ViewData.DevicePlaylists.Add(playlist);
							    Thread.Sleep(100);
							}
						}
						else
						{
							playListid = playlist.Id;
						}
						
						if(playListid != 0)
						{
							deviceMediaImporter.AddMediaItemToPlaylist(ViewData.DeviceID, this.ViewData.MediaType, playListid, 
								       new List<long>(){devicemedia.Id}, string.Empty);
						}
					}
                }
            }

		/// <summary>
		/// Adds groups of device items to playlists keyed by name, audio only: each name is found
		/// in or created and cached into ViewData.DevicePlaylists, and its items go in one call per
		/// playlist. A name whose creation fails is left out.
		/// </summary>
		private void AddToDevicePlayList(Dictionary<string, List<DeviceMediaItem>> playlist_mediafiles, MediaImport deviceMediaImporter)
        {
            if(ViewData.MediaType == MediaType.Audio && playlist_mediafiles != null && playlist_mediafiles.Count > 0)
            {
				foreach(var item in playlist_mediafiles)
				{
					string playlistname = item.Key;
					long playListid = 0;
					var playlist = ViewData.DevicePlaylists.FirstOrDefault(x =>x.Name.Equals(playlistname, StringComparison.CurrentCultureIgnoreCase)); 
					if(playlist == null)
					{
					    Thread.Sleep(200);
						if(deviceMediaImporter.AddMediaPlaylist(ViewData.DeviceID, MediaType.Audio, playlistname, ref playListid) == ResultCode.Succeed)
						{
						    //add to device play list
						    playlist = new DeviceMediaPlaylist();
						    playlist.Id = playListid;
						    playlist.Name = playlistname;
						    ViewData.DevicePlaylists.Add(playlist);
                            Thread.Sleep(100);
						}
					}
					else
					{
					    playListid = playlist.Id;
					}
					if(playListid != 0)
					{
						// Items sharing an Id are sent once, so a playlist gets each device id
						// only one time.
						List<long> ids = new List<long>();
						foreach(DeviceMediaItem media in item.Value)
						{
						    if(!ids.Contains(media.Id))
							{
							    ids.Add(media.Id);
							}
						}
                        Thread.Sleep(200);
						deviceMediaImporter.AddMediaItemToPlaylist(ViewData.DeviceID, this.ViewData.MediaType, playListid, ids, string.Empty);
					    Thread.Sleep(100);
					}
				}
                
            }
        }

        /// <summary>
        /// Batch form of the playlist step, audio only. Unknown names are created in one
        /// AddMultiMediaPlaylist call, then every playlist gets its items in one
        /// AddMediaItemToMultiplePlaylist call. If the creation call fails, nothing is added, not
        /// even to playlists that already exist.
        /// </summary>
        private void AddToDevicePlayListBatch(Dictionary<string, List<DeviceMediaItem>> playlist_mediafiles, MediaImport deviceMediaImporter)
        {
            if (ViewData.MediaType == MediaType.Audio && playlist_mediafiles != null && playlist_mediafiles.Count > 0)
            {
                Dictionary<string, long> playlistdic = new Dictionary<string, long>();
                List<string> newPlayListNames = new List<string>();
                List<long> newPlayListIds = new List<long>();
                foreach (var item in playlist_mediafiles)
                {
                    string playlistname = item.Key;
                    var playlist = ViewData.DevicePlaylists.FirstOrDefault(x => x.Name.Equals(playlistname, StringComparison.CurrentCultureIgnoreCase));
                    if (playlist == null)
                    {
                        newPlayListNames.Add(playlistname);
                        // -1 marks a name that still needs a device id; it is replaced by the id
                        // returned for that name below.
                        playlistdic.Add(playlistname, -1);
                    }
                    else
                    {
                        playlistdic.Add(playlistname, playlist.Id);
                    }
                }
				if(deviceMediaImporter.AddMultiMediaPlaylist(ViewData.DeviceID, MediaType.Audio, newPlayListNames, ref newPlayListIds) == ResultCode.Succeed)
				{
				    if(newPlayListIds != null)
					{
					    // Returned ids are paired with the requested names by position, so
					    // newPlayListIds[i] belongs to newPlayListNames[i]. A slot that no longer
					    // holds -1 is only logged.
					    for(int i = 0; i < newPlayListNames.Count; i++)
						{
						    if(playlistdic[newPlayListNames[i]] == -1)
							    playlistdic[newPlayListNames[i]] = newPlayListIds[i];
                            else
                                LoggerHelper.Info("AddToDevicePlayListBatch, playlistName {0} matched error.", newPlayListNames[i]);
						    DeviceMediaPlaylist playlist = new DeviceMediaPlaylist();
						    playlist.Id = newPlayListIds[i];
						    playlist.Name = newPlayListNames[i];
						    ViewData.DevicePlaylists.Add(playlist);
						}
				
						// allplaylistids and mutiple are paired by position, so playlistdic must
						// enumerate in the order it was filled from playlist_mediafiles, which is
						// also the order mutiple is built in.
						List<long> allplaylistids = new List<long>();
						foreach(var kvp in playlistdic)
						{
							allplaylistids.Add(kvp.Value);
						}
						List<List<long>> mutiple = new List<List<long>>();                
						foreach (var item in playlist_mediafiles)
						{					
							// Duplicate Ids inside one playlist's group are dropped before the
							// call.
							List<long> ids = new List<long>();
							foreach(DeviceMediaItem media in item.Value)
							{
								if(!ids.Contains(media.Id))
								{
									ids.Add(media.Id);
								}
							}
							mutiple.Add(ids);
						}
				
						deviceMediaImporter.AddMediaItemToMultiplePlaylist(ViewData.DeviceID, this.ViewData.MediaType, allplaylistids, mutiple);
					}
				}
            }
        }

        /// <summary>
        /// Builds a map from playlist name to the items that should join it, then passes it to
        /// AddToDevicePlayListBatch. Empty or null input returns at once.
        /// </summary>
        private void TransferPlayListInfoToDevByDuplicateRemoval(List<DeviceMediaItem> addedDeviceMedia, MediaImport deviceMediaImporter)
        {
            if (addedDeviceMedia == null || addedDeviceMedia.Count < 1)
            {
                return;
            }
            else
            {
                // Keys use the default string comparison, so names differing only in case become
                // separate entries.
                Dictionary<string, List<DeviceMediaItem>> singlePlayListAittcahedMedia = new Dictionary<string, List<DeviceMediaItem>>();
                foreach (DeviceMediaItem deviceMedia in addedDeviceMedia)
                {
                    // Items with Id 0 or without playlist names are skipped, since there is no
                    // device id to add or nothing to add.
                    if (deviceMedia.Id != 0 && deviceMedia.Playlists != null && deviceMedia.Playlists.Count > 0)
                    {
                        bool bDuplicated = false;
                        // An item matching an existing device item needs only the names that
                        // device item lacks; one with no match gets all its names.
                        if (ViewData.DeviceMedias.Exists(
                            x => ConvertHelper.IsEqual(deviceMedia, x)))
                        {
                            bDuplicated = true;
                        }
                        if (bDuplicated)
                        {
                            DeviceMediaItem item = null;
                            foreach (DeviceMediaItem existingItem in ViewData.DeviceMedias)
                            {
                                if (ConvertHelper.IsEqual(deviceMedia, existingItem))
                                {
                                    item = existingItem;
                                    break;
                                }
                            }
                            // Names are compared without regard to case against the existing
                            // item's playlists, and only missing ones are queued.
                            if (item != null && item.Playlists != null && item.Playlists.Count > 0)
                            {
                                foreach (DeviceMediaPlaylist pl in deviceMedia.Playlists)
                                {
                                    if (item.Playlists.FirstOrDefault(x => x.Name.Equals(pl.Name, StringComparison.CurrentCultureIgnoreCase)) == null)
                                    {
                                        if (!singlePlayListAittcahedMedia.ContainsKey(pl.Name))
                                        {
                                            singlePlayListAittcahedMedia.Add(pl.Name, new List<DeviceMediaItem>() { deviceMedia });
                                        }
                                        else if (!DictionaryUtil.GetValue(singlePlayListAittcahedMedia, pl.Name).Exists(x => ConvertHelper.IsEqual(x, deviceMedia)))
                                        {
                                            DictionaryUtil.GetValue(singlePlayListAittcahedMedia, pl.Name).Add(deviceMedia);
                                        }
                                    }
                                }
                            }
                            else if(deviceMedia.Playlists != null && deviceMedia.Playlists.Count > 0)
                            {
                                foreach (DeviceMediaPlaylist pl in deviceMedia.Playlists)
                                {
                                    if (!singlePlayListAittcahedMedia.ContainsKey(pl.Name))
                                    {
                                        singlePlayListAittcahedMedia.Add(pl.Name, new List<DeviceMediaItem>() { deviceMedia });
                                    }
                                    else if (!DictionaryUtil.GetValue(singlePlayListAittcahedMedia, pl.Name).Exists(x => ConvertHelper.IsEqual(x, deviceMedia)))
                                    {
                                        DictionaryUtil.GetValue(singlePlayListAittcahedMedia, pl.Name).Add(deviceMedia);
                                    }
                               }
                            }
                        }
                        else
                        {
                            if (deviceMedia.Playlists != null && deviceMedia.Playlists.Count > 0)
                            {
                                foreach (DeviceMediaPlaylist pl in deviceMedia.Playlists)
                                {
                                    if (!singlePlayListAittcahedMedia.ContainsKey(pl.Name))
                                    {
                                        singlePlayListAittcahedMedia.Add(pl.Name, new List<DeviceMediaItem>() { deviceMedia });
                                    }
                                    else if (!DictionaryUtil.GetValue(singlePlayListAittcahedMedia, pl.Name).Exists(x => ConvertHelper.IsEqual(x, deviceMedia)))
                                    {
                                        DictionaryUtil.GetValue(singlePlayListAittcahedMedia, pl.Name).Add(deviceMedia);
                                    }
                                }
                            }
                        }
                    }
                }
                this.AddToDevicePlayListBatch(singlePlayListAittcahedMedia, deviceMediaImporter);
            } 
        }

        
        /// <summary>
        /// Same flow as ImportToDevice, but for audio duplicates the missing playlist names are not
        /// added one item at a time. Each becomes a copy carrying the device item's Id and only
        /// those names, stored in mutipleresult, and is sent with the new audio items through the
        /// batch path. When nothing new is queued, the duplicates' playlists are still sent.
        /// </summary>
        internal void ImportToDeviceNew()
        {
            RunSingleStepMethod(EnumViewModelOperateType.ImportToDevice, new Func<int>(                                           
                    () =>
                    {
                        List<LocalMediaItem> allMedias = ViewData.iTunesMedias;
                        MediaImport deviceMediaImporter = new MediaImport();
                        ViewData.SuccessCount = 0;
                        ViewData.DoneSize = 0;
                        ViewData.DuplicateCount = 0;
                        List<DeviceMediaItem> mutipleresult = new List<DeviceMediaItem>();
                        MediaType type = MediaType.Unknown;
                        Dictionary<MediaType, List<DeviceMediaItem>> itemCache = new Dictionary<MediaType, List<DeviceMediaItem>>();
                        FunctionRegisterState state = RegisterHelper.GetFunctionRegisterState();
                        int itmCountToiTunes = -1;
                        if (state == FunctionRegisterState.NoRegisted
                           || state == FunctionRegisterState.None)
                        {
                            itmCountToiTunes = RegisterHelper.GetTrialCount(TrailDialogCallerType.MediaToiDevice, state);
                        }

                        foreach (LocalMediaItem media in allMedias)
                        {
                            Thread.Sleep(1000 / ViewData.TotalCount);
                            try
                            {
                                bool bDuplicated = false;
                                foreach (DeviceMediaItem deviceitem in ViewData.DeviceMedias)
                                {
                                    if (ViewData.IsStopping)
                                    {
                                        break;
                                    }
                                    if (ConvertHelper.IsEqual(deviceitem, media))
                                    {
                                        bDuplicated = true;
                                        ViewData.DuplicateCount++;
                                        ViewData.SuccessCount++;
                                        ViewData.DoneSize += deviceitem.FileSize;
                                        // type is also set for duplicates here, so it holds
                                        // whatever the loop last assigned, from a duplicate or a
                                        // queued item.
                                        type = ConvertHelper.FromiTunesMediaType(media.MediaType);
                                        if(type == MediaType.Audio)
                                        {
                                            DeviceMediaItem itemtoadd = null;
                                            foreach (LocalMediaPlaylist playlist in media.Playlists)
                                            {
                                                if (deviceitem.Playlists == null || deviceitem.Playlists.FirstOrDefault(
                                                       x => x.Name.Equals(playlist.Name, StringComparison.CurrentCultureIgnoreCase)) == null)
                                                {
                                                    if (itemtoadd == null)
                                                    {
                                                        // A single converted copy is made for each
                                                        // duplicate, holding only the missing playlist
                                                        // names. The device item's Id is copied onto it,
                                                        // and that Id is what the playlist batch uses as the
                                                        // media id.
                                                        itemtoadd = ConvertHelper.ConvertLocalMediaItem(media);
                                                    }
                                                    if (itemtoadd.Playlists == null)
                                                    {
                                                        itemtoadd.Playlists = new List<DeviceMediaPlaylist>();
                                                    }
                                                    itemtoadd.FilePath = media.FilePath;
                                                    itemtoadd.Id = deviceitem.Id;
                                                    itemtoadd.Playlists.Add(new DeviceMediaPlaylist(){ Name = playlist.Name});
                                                 }
                                            }

                                            // A duplicate that already has every playlist adds
                                            // nothing to the batch.
                                            if (itemtoadd != null)
                                            {
                                                mutipleresult.Add(itemtoadd);
                                            }
                                            
                                        }
                                        
                                        OnVMProgressUpdated(EnumViewModelOperateType.ImportToDevice,
                                            new RunDoubleInfo() { DoneSize = ViewData.DoneSize, TotalSize = ViewData.TotalSize });

                                        break;
                                    }
                                }

                                if (ViewData.IsStopping)
                                {
                                    break;
                                }

                                if (!bDuplicated)
                                {
                                    string localpath = media.FilePath;
                                    type = ConvertHelper.FromiTunesMediaType(media.MediaType);
                                    lock (syncObject)
                                    {
                                        if (!RegisterHelper.IsEnableTrial(TrailDialogCallerType.MediaToiTunes))
                                        {
                                            break;
                                        }

                                        if (itmCountToiTunes == 0)
                                        {
                                            break;
                                        }
                                        DeviceMediaItem trasferedItem = ConvertHelper.ConvertLocalMediaItem(media);
                                        trasferedItem.FilePath = localpath;
                                        trasferedItem.Playlists = new List<DeviceMediaPlaylist>();
                                        foreach (LocalMediaPlaylist pl in media.Playlists)
                                        {
                                            trasferedItem.Playlists.Add(new DeviceMediaPlaylist() { Name = pl.Name });
                                        }

                                        if (itemCache.ContainsKey(type))
                                        {
                                            itemCache[type].Add(trasferedItem);
                                        }
                                        else
                                        {
                                            itemCache.Add(type, new List<DeviceMediaItem>() { trasferedItem });
                                        }

                                        if (itmCountToiTunes > 0)
                                        {
                                            itmCountToiTunes--;
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                continue;
                            }
                        }

                        if (ViewData.IsStopping)
                        {
                            return 200001;
                        }
                        double duplicateSize = ViewData.DoneSize;
                        if (itemCache.Count > 0)
                        {
                            this.StopAction = () =>
                            {
                                deviceMediaImporter.Stop();
                            };
                            deviceMediaImporter.ActionProgressUpdated = (d, o) =>
                            {
                                ViewData.SuccessCount = deviceMediaImporter.SuccedCount + ViewData.DuplicateCount;
                                RunDoubleInfo info = o as RunDoubleInfo;
                                ViewData.DoneSize = duplicateSize + info.DoneSize;
                                OnVMProgressUpdated(EnumViewModelOperateType.ImportToDevice, info);
                            };

                            deviceMediaImporter.AddMediaItem(ViewData.DeviceID, itemCache, ViewData.TotalSize);
                            ViewData.SuccessCount = deviceMediaImporter.SuccedCount + ViewData.DuplicateCount;

                            lock (syncObject)
                            {
                                // Lowers the trial count by the size of the group keyed by type;
                                // that key comes from the last assignment in the loop.
                                RegisterHelper.SubtractTrialCount(itemCache[type].Count, TrailDialogCallerType.MediaToiDevice);
                            }
                            foreach (KeyValuePair<MediaType, List<DeviceMediaItem>> kvp in itemCache)
                            {
                                if (kvp.Key == MediaType.Audio)
                                {
                                    // New audio items are appended after the duplicate copies so
                                    // one batch covers both.
                                    foreach(DeviceMediaItem item in kvp.Value)
                                    { 
                                         mutipleresult.Add(item); 
                                    }
                                    this.TransferPlayListInfoToDevByDuplicateRemoval(mutipleresult, deviceMediaImporter);
                                }
                            }
                            OnVMProgressUpdated(EnumViewModelOperateType.ImportToDevice,
                                  new RunInfo(0, ViewData, ViewData.TotalCount, ViewData.TotalCount));

                            this.StopAction = null;
                        }
                        else
                        {
                            // With nothing queued for import, only the playlist names gathered
                            // from duplicates are sent to the device.
                            this.TransferPlayListInfoToDevByDuplicateRemoval(mutipleresult, deviceMediaImporter);
                        }
                        return GetResult(ViewData.SuccessCount, ViewData.TotalCount);
                    }));
        }
		
    }
}
