/*
 * Works out the register state and the per-feature trial allowances for unregistered use.
 * GetFunctionRegisterState caches the current state in RegisterState. GetTrialCount turns a state
 * and a feature type into a count, where -1 means unlimited, 0 means none and a positive value
 * means remaining uses; unless the register state settles it, the count is read from an app config
 * entry named by GetConfigKey. IsEnableTrial, GetTrailItems, SubtractTrialCount and AddTrialCount
 * all build on GetTrialCount, and the last two write the adjusted count back to config.
 * Subscribers to unregisterMessageEvent are notified through SendUnregisterMessage.
 */
using ICareFone.Logic;
using TS.Common.Helper;
using TS.Foundation.Helper;
using TS.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using CommonRegister.Helpers;

namespace ICareFone.ViewModel.Helpers
{
    public class RegisterHelper
    {
        private static ApplicationContext _AppContext = IoC.Get<ApplicationContext>();
        /// <summary>
        /// Starts as None until GetFunctionRegisterState runs; because IsEnableTrial passes this
        /// cached value, None makes GetTrialCount recompute the state.
        /// </summary>
        public static FunctionRegisterState RegisterState { get; private set; } = FunctionRegisterState.None;

        /// <summary>
        /// Produces only RegistedAll, when NewRegisterBuyHelper.IsRegisted is true, or NoRegisted
        /// otherwise, and stores the result in RegisterState.
        /// </summary>
        public static FunctionRegisterState GetFunctionRegisterState()
        {
            var state = FunctionRegisterState.NoRegisted;
            if (NewRegisterBuyHelper.IsRegisted)
            {
                state = FunctionRegisterState.RegistedAll;
            }

            RegisterState = state;
            return state;
        }

        private static AppConfigHelper _trailConfigHelper;
        /// <summary>
        /// Each access runs the lazy initialisation; if CommonHelper returns null, the next access
        /// tries again.
        /// </summary>
        public static AppConfigHelper TrailConfigHelper
        {
            get
            {
                InitConfigHelper();
                return _trailConfigHelper;
            }
        }

        /// <summary>
        /// Passing None, or omitting the state, forces a fresh check of the register state first;
        /// -2 is an internal marker meaning the register state did not decide the count, so it must
        /// be read from config.
        /// </summary>
        public static int GetTrialCount(TrailDialogCallerType type, FunctionRegisterState registerState = FunctionRegisterState.None)
        {
            if (registerState == FunctionRegisterState.None)
            {
                registerState = GetFunctionRegisterState();
            }

            int trialCount = -2;

            if (registerState == FunctionRegisterState.RegistedAll)
            {
                trialCount = -1;
            }
            else if (registerState == FunctionRegisterState.RegistedOnlyManager)
            {
                if (type != TrailDialogCallerType.BackupRestore)
                {
                    trialCount = -1;
                }
                else
                {
                    trialCount = 0;
                }
            }
            else if ((registerState == FunctionRegisterState.RegistedOnlyTransfer) && (type == TrailDialogCallerType.BackupRestore))
            {
                trialCount = -1;
            }

            if (trialCount == -2)
            {
                // Without a config helper there is nothing to read, so the trial is treated as
                // used up.
                if (TrailConfigHelper == null)
                {
                    trialCount = 0;
                }
                else
                {
                    try
                    {
                        string key = GetConfigKey(type);
                        if (string.IsNullOrWhiteSpace(key))
                        {
                            trialCount = 0;
                        }
                        else
                        {
                            // A missing or non-numeric value throws and is caught below as 0; a
                            // stored "3" gives 3, and a stored "-5" is clamped to 0.
                            trialCount = int.Parse(TrailConfigHelper.ReadConfig(key));
                            if (trialCount < 0)
                            {
                                trialCount = 0;
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        LoggerHelper.Info("RegisterHelper : Failed to Read Trail File. Exception : {0}", ex.Message);
                        trialCount = 0;
                    }
                }
            }

            return trialCount;
        }

        /// <summary>
        /// Allowed when the count is unlimited or lies between 1 and the cap, which is 10, or 15
        /// for Manager; a count of 12 passes for Manager but fails for PhotoManager. Manager has no
        /// case in GetConfigKey, so without registration its count reads as 0.
        /// </summary>
        public static bool IsEnableTrial(TrailDialogCallerType type)
        {
            int trialCount = GetTrialCount(type, RegisterState);
            int maxTrialCount = 10;
            if (type == TrailDialogCallerType.Manager)
            {
                maxTrialCount = 15;
            }

            return trialCount == -1 || (trialCount > 0 && trialCount <= maxTrialCount);
        }

        /// <summary>
        /// Maps each feature to the config entry that holds its remaining count; unmatched types
        /// get an empty key, which GetTrialCount treats as zero trials.
        /// </summary>
        public static string GetConfigKey(TrailDialogCallerType type)
        {
            switch (type)
            {
                case TrailDialogCallerType.OneClickExportPhotos:
                    {
                        return "OneClickExportPhotosRemaindFiles";
                    }
                case TrailDialogCallerType.MediaToiDevice:
                    {
                        return "TransprotToiDeviceRemaindFiles";
                    }
                case TrailDialogCallerType.MediaToiTunes:
                    {
                        return "TransportToiTunesRemaindFiles";
                    }
                case TrailDialogCallerType.SpaceCleanup:
                    {
                        return "SpaceCleanupRemaindFiles";
                    }
                case TrailDialogCallerType.PhotoManager:
                    {
                        return "PhotoManagerRemaindFiles";
                    }
                case TrailDialogCallerType.AppManager:
                    {
                        return "AppManagerRemaindFiles";
                    }
                case TrailDialogCallerType.MusicsManager:
                    {
                        return "MusicsManagerRemaindFiles";
                    }
                case TrailDialogCallerType.VideosManager:
                    {
                        return "VideosManagerRemaindFiles";
                    }
                case TrailDialogCallerType.PodcastManager:
                    {
                        return "PodcastManagerRemaindFiles";
                    }
                case TrailDialogCallerType.ContactsManager:
                    {
                        return "ContactsManagerRemaindFiles";
                    }
                case TrailDialogCallerType.BooksManager:
                    {
                        return "BooksManagerRemaindFiles";
                    }
                case TrailDialogCallerType.BookmarksManager:
                    {
                        return "BookmarksManagerRemaindFiles";
                    }
                case TrailDialogCallerType.FileManager:
                    {
                        return "FileManagerRemaindFiles";
                    }
                case TrailDialogCallerType.Backup:
                    {
                        return "BackupRemaindFiles";
                    }
                case TrailDialogCallerType.BackupExportToPC:
                    {
                        return "BackupExportToPCFiles";
                    }
                case TrailDialogCallerType.BackupRestore:
                    {
                        return "RestoreRemaindFiles";
                    }
                case TrailDialogCallerType.Heic2Jpg:
                    {
                        return "ToolPhotosHeic2Jpg";
                    }
                case TrailDialogCallerType.DeviceSwitch:
                    {
                        return "DeviceSwitchDegree";
                    }
                case TrailDialogCallerType.LiveScreen:
                    {
                        return "LiveScreenDegree";
                    }
                case TrailDialogCallerType.ShieldIOSUpdates:
                    {
                        return "ShieldIOSUpdatesDegree";
                    }
                case TrailDialogCallerType.MirrorPhone:
                    {
                        return "MirrorPhoneDegree";
                    }
                case TrailDialogCallerType.SimilarPhotosClear:
                    {
                        return "SimilarPhotosClearRemaindFiles";
                    }
                case TrailDialogCallerType.RecommendDownloadApps:
                    {
                        return "RecommendDownloadAppsFiles";
                    }
                case TrailDialogCallerType.ExitRecoveryModel:
                    {
                        return "ExitRecoveryModel";
                    }
                case TrailDialogCallerType.AppleMusicToMp3:
                    {
                        return "AppleMusicToMp3";
                    }
            }

            return "";
        }

        private static void InitConfigHelper()
        {
            if (_trailConfigHelper == null)
            {
                _trailConfigHelper = CommonHelper.GetAppConfigHelper();
            }
        }

        /// <summary>
        /// Does nothing when registered, when subtrahend is not positive, or when the count is -1
        /// (unlimited) or 0 (used up); for example, 5 minus 2 stores 3, and 5 minus 7 is clamped to
        /// 0. It writes through a newly fetched config helper rather than TrailConfigHelper.
        /// </summary>
        public static void SubtractTrialCount(int subtrahend, TrailDialogCallerType type)
        {
            if (NewRegisterBuyHelper.IsRegisted)
            {
                return;
            }

            if (subtrahend <= 0)
            {
                return;
            }

            int count = GetTrialCount(type);
            if (count > 0)
            {
                try
                {
                    var configHelper = CommonHelper.GetAppConfigHelper();
                    if (configHelper == null)
                    {
                        return;
                    }

                    int newCount = count - subtrahend;
                    if (newCount < 0)
                    {
                        newCount = 0;
                    }

                    // 推荐下载应用减几次，都是全部清零
                    if (type == TrailDialogCallerType.RecommendDownloadApps)
                    {
                        newCount = 0;
                    }

                    configHelper.WriteConfig(new KeyValuePair<string, string>(GetConfigKey(type), newCount.ToString()));

                    LoggerHelper.Info("RegisterHelper : Trail File Updated.Type={0}, remained times={1}", type, newCount);
                }
                catch (Exception ex)
                {
                    LoggerHelper.Info("RegisterHelper : Failed to Write Trail File. Exception : {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Has the same guards as SubtractTrialCount, so only a count already above 0 can grow, for
        /// example 3 plus 2 stores 5; a used-up count of 0 is never raised here.
        /// </summary>
        public static void AddTrialCount(int subtrahend, TrailDialogCallerType type)
        {
            if (NewRegisterBuyHelper.IsRegisted)
            {
                return;
            }

            if (subtrahend <= 0)
            {
                return;
            }

            int count = GetTrialCount(type);
            if (count > 0)
            {
                try
                {
                    var configHelper = CommonHelper.GetAppConfigHelper();
                    if (configHelper == null)
                    {
                        return;
                    }

                    int newCount = count + subtrahend;
                    if (newCount < 0)
                    {
                        newCount = 0;
                    }

                    // 推荐下载应用加几次，都是全部清零
                    if (type == TrailDialogCallerType.RecommendDownloadApps)
                    {
                        newCount = 0;
                    }

                    configHelper.WriteConfig(new KeyValuePair<string, string>(GetConfigKey(type), newCount.ToString()));

                    LoggerHelper.Info("RegisterHelper : Trail File Updated.Type={0}, remained times={1}", type, newCount);
                }
                catch (Exception ex)
                {
                    LoggerHelper.Info("RegisterHelper : Failed to Write Trail File. Exception : {0}", ex.Message);
                }
            }
        }

        /// <summary>
        /// Trims the collection in place to the first trailCount items in enumeration order; an
        /// unlimited count, or one at least as large as the collection, leaves it untouched, and 0
        /// empties it.
        /// </summary>
        public static void GetTrailItems<T>(ICollection<T> source, TrailDialogCallerType type)
        {
            try
            {
                int trailCount = GetTrialCount(type);
                if (trailCount == -1 || trailCount >= source.Count)
                {
                    return;
                }

                if (trailCount <= 0)
                {
                    source.Clear();
                }
                else
                {
                    // Walks from the last index down so that lower positions stay valid; with 10
                    // items and a count of 3, indices 9 to 3 are removed and 3 items remain.
                    for (int i = source.Count - 1; i >= trailCount; i--)
                    {
                        source.Remove(source.ElementAt(i));
                    }
                }
            }
            catch (Exception ex)
            {
                // If an exception occurs, such as on a read-only collection, it is only logged,
                // and the collection may be left partly trimmed.
                LoggerHelper.Error("GetTrailItems exception", ex);
            }
        }

        public delegate void UnregisterMessageEvent(object obj);
        /// <summary>
        /// Handlers receive a null argument; the event starts with no subscribers.
        /// </summary>
        public static event UnregisterMessageEvent unregisterMessageEvent = null;
        public static void SendUnregisterMessage()
        {
            // The null check skips raising the event when nobody has subscribed.
            if (unregisterMessageEvent != null)
            {
                unregisterMessageEvent(null);
            }
        }
    }
}
