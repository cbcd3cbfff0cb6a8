/*
 * Holds application settings in one shared instance that the static constructor loads from
 * Settings.Json. If loading returns null, a default object is used and written out at once, so the
 * file exists afterward. Callers change InStance and call SaveSettings to persist it.
 */
using System;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Helpers
{
    public class Settings
    {
        public const string JSONFILENAME = "Settings.Json";
        public static Settings InStance { get; private set; }
        public bool IsEnableLogTest { get; set; } = false;
        public bool IsBugCollected { get; set; } = true;
        static Settings()
        {
            var settings = ObjSerializer.JsonFileToObject<Settings>(JSONFILENAME);
            if (settings == null)
            {
                settings = new Settings();
                ObjSerializer.WriteObjectToJsonFile(settings, JSONFILENAME);
            }
            InStance = settings;
        }
        public string Proxy { get; set; } = null;
        public void GetIPPort(out string ip,out string port)
        {
            ip = "";
            port = "";
            if(!string.IsNullOrWhiteSpace(Proxy))
            {
                var data = Proxy.Split(':');
                if(data.Length==2)
                {
                    ip = data[0];
                    port = data[1];
                }
            }
        }
        public static void SaveSettings()
        {
            ObjSerializer.WriteObjectToJsonFile(InStance, JSONFILENAME);
        }
    }
}
