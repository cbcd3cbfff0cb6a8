// Stand-in for the maker's TS.Service.ManagerEncaps.AppManager (not published): keeps the apps installed on each device
// in memory. InstallApp reads the bundle id and version from the Info.plist (XML) inside the .ipa (a zip) given.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using TS.Foundation.Data.App;

namespace TS.Service.ManagerEncaps
{
    public class AppManager
    {
        private readonly Dictionary<string, List<AppInfoWrapper>> _apps = new Dictionary<string, List<AppInfoWrapper>>();

        public int GetApplications(string deviceId, ref List<AppInfoWrapper> apps, bool withDetails)
        {
            apps = DeviceStore.Of(_apps, deviceId).Select(o => new AppInfoWrapper { Identifier = o.Identifier, Version = o.Version }).ToList();
            return 0;
        }

        public int GetApplicationsSize(string deviceId, ref List<AppInfoWrapper> apps)
        {
            foreach (AppInfoWrapper app in apps)
            {
                app.Size = DeviceStore.Of(_apps, deviceId).FirstOrDefault(o => o.Identifier == app.Identifier)?.Size ?? 0;
            }
            return 0;
        }

        /// <summary>No icons are kept; the list is left as it is.</summary>
        public int GetApplicationsIcon(string deviceId, ref List<AppInfoWrapper> apps)
        {
            return 0;
        }

        /// <summary>Returns 0, or 100010 when the package is missing and 100000 when it holds no readable Info.plist.</summary>
        public int InstallApp(string deviceId, string pkg)
        {
            if (!File.Exists(pkg))
            {
                return 100010;
            }
            Dictionary<string, string> plist;
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(pkg))
                {
                    ZipArchiveEntry entry = zip.Entries.FirstOrDefault(o => o.FullName.StartsWith("Payload/") && o.FullName.EndsWith(".app/Info.plist"));
                    if (entry == null)
                    {
                        return 100000;
                    }
                    using (Stream stream = entry.Open())
                    {
                        XElement dict = XDocument.Load(stream).Root.Element("dict");
                        plist = dict.Elements("key").ToDictionary(o => o.Value, o => ((XElement)o.NextNode).Value);
                    }
                }
            }
            catch (System.Exception)
            {
                return 100000;
            }
            plist.TryGetValue("CFBundleIdentifier", out string id);
            plist.TryGetValue("CFBundleShortVersionString", out string version);
            List<AppInfoWrapper> apps = DeviceStore.Of(_apps, deviceId);
            apps.RemoveAll(o => o.Identifier == id);
            apps.Add(new AppInfoWrapper { Identifier = id, Version = version, Size = new FileInfo(pkg).Length });
            return 0;
        }

        /// <summary>Returns 0, or 100000 when the app is not installed.</summary>
        public int UninstallApp(string deviceId, string appid)
        {
            return DeviceStore.Of(_apps, deviceId).RemoveAll(o => o.Identifier == appid) > 0 ? 0 : 100000;
        }
    }
}
