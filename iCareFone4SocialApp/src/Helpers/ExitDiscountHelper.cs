/*
 * Reads a JSON discount config from the application folder and, for unregistered copies, uses it
 * to start a background price fetch. GetConfig is the single gate: it hands back a config only
 * when all four ids are positive, and it logs read or parse exceptions instead of throwing.
 * PreloadPricesAsync builds on it. It skips registered installs, then passes the config, PID,
 * current culture name and "Net" to the price service.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using Newtonsoft.Json;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Helpers
{
    /// <summary>
    /// Loads exit-intent discount product configuration from ExitDiscountConfig.json.
    /// Returns null when the config is missing or invalid.
    /// </summary>
    public class ExitDiscountHelper
    {
        public static ExitDiscountConfig GetConfig()
        {
            try
            {
                // Resolved against the application base directory rather than the working
                // directory, so the folder the app is launched from does not change which file is
                // read.
                string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExitDiscountConfig.json");
                if (!File.Exists(filePath))
                {
                    return null;
                }

                ExitDiscountConfig cfg = JsonConvert.DeserializeObject<ExitDiscountConfig>(File.ReadAllText(filePath));
                // All four ids must be positive; a single non-positive id rejects the whole
                // config.
                if (cfg == null || cfg.ActivityId <= 0 || cfg.MonthGoodsId <= 0 || cfg.YearGoodsId <= 0 || cfg.LifetimeGoodsId <= 0)
                {
                    return null;
                }

                return cfg;
            }
            catch (Exception ex)
            {
                // Malformed JSON and an unreadable file end up the same way: logged, with null
                // returned.
                LogHelper.WriteExceptionLog("Load exit discount configuration failed", ex);
                return null;
            }
        }

        /// <summary>
        /// Preloads exit-intent discount prices in the background for unregistered users.
        /// Fails silently.
        /// </summary>
        public static async Task PreloadPricesAsync()
        {
            try
            {
                // Returns before reading the config or making any request.
                if (ComRegisterHelper.IsRegisted)
                {
                    return;
                }

                ExitDiscountConfig cfg = GetConfig();
                if (cfg == null)
                {
                    return;
                }

                int pid = TSCommon.CommonHelperRef.Instance().GetPID();

                // ConfigureAwait(false) stops the rest of the method from resuming on the caller's
                // synchronization context; the returned prices are discarded here.
                await ICareFone.ViewModel.Helpers.ExitDiscountPriceService
                    .GetPricesAsync(cfg, pid, AppViewHelper.LanguageService.CurrentCultureInfo.Name, "Net")
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("Preload exit discount prices failed", ex);
            }
        }
    }
}
