// Stand-in for the maker's whole-phone data transfer layer (not published): keeps each phone's own data in memory
// (device id → kind, e.g. "Contacts", "Messages", "Calender", "IntelligentTransferPhotoLibrary" → item name → bytes).
// ExportItems copies a kind's items from a connected phone into a folder of this computer, ImportItems adds a
// folder's files to a connected phone. On an Android phone the companion app reads and writes a kind only once
// the user has allowed it on the phone (Grant); iPhones need no such permission. Codes: 20 not connected,
// 100005 not allowed, 19 the progress callback asked to stop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TS.Common.Helper;
using TS.Foundation.Apps.SocialApps.Local;
using TS.Foundation.Data.AndroidDevice;
using TS.Foundation.Data.Device;

namespace TS.Service.ManagerEncaps
{
    public class PhoneDataManager
    {
        public const int NotAllowed = 100005;

        private class Phone
        {
            public Dictionary<string, SortedDictionary<string, byte[]>> Kinds = new Dictionary<string, SortedDictionary<string, byte[]>>();
            public HashSet<string> Allowed = new HashSet<string>();
        }

        private static readonly Dictionary<string, Phone> _phones = new Dictionary<string, Phone>();

        private static SortedDictionary<string, byte[]> Items(string deviceId, string kind)
        {
            Phone phone = DeviceStore.Of(_phones, deviceId);
            lock (phone)
            {
                if (!phone.Kinds.TryGetValue(kind, out SortedDictionary<string, byte[]> items))
                {
                    phone.Kinds[kind] = items = new SortedDictionary<string, byte[]>();
                }
                return items;
            }
        }

        /// <summary>Puts one item on the phone (the user's own data).</summary>
        public void WriteItem(string deviceId, string kind, string name, byte[] data)
        {
            SortedDictionary<string, byte[]> items = Items(deviceId, kind);
            lock (items)
            {
                items[name] = data;
            }
        }

        /// <summary>One item of the phone; null when it is missing.</summary>
        public byte[] ReadItem(string deviceId, string kind, string name)
        {
            SortedDictionary<string, byte[]> items = Items(deviceId, kind);
            lock (items)
            {
                return items.TryGetValue(name, out byte[] data) ? data : null;
            }
        }

        /// <summary>The user allows the companion app on the Android phone to read and write the kind.</summary>
        public void Grant(string deviceId, string kind)
        {
            Phone phone = DeviceStore.Of(_phones, deviceId);
            lock (phone)
            {
                phone.Allowed.Add(kind);
            }
        }

        public bool IsAllowed(string deviceId, string kind)
        {
            IDeviceContextBase device = IoC.Get<ApplicationContext>().GetDeviceService().GetDeviceContext(deviceId);
            if (!(device is IAndroidContext))
            {
                return device != null;
            }
            Phone phone = DeviceStore.Of(_phones, deviceId);
            lock (phone)
            {
                return phone.Allowed.Contains(kind);
            }
        }

        public int ExportItems(string deviceId, string kind, string folder, Func<int, int, bool> progress)
        {
            int check = Check(deviceId, kind);
            if (check != 0)
            {
                return check;
            }
            List<KeyValuePair<string, byte[]>> items;
            SortedDictionary<string, byte[]> source = Items(deviceId, kind);
            lock (source)
            {
                items = source.ToList();
            }
            return AppDataBackup.WriteFiles(items, folder, progress);
        }

        public int ImportItems(string deviceId, string kind, string folder, Func<int, int, bool> progress)
        {
            int check = Check(deviceId, kind);
            if (check != 0)
            {
                return check;
            }
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
            for (int i = 0; i < files.Length; i++)
            {
                WriteItem(deviceId, kind, Path.GetFileName(files[i]), File.ReadAllBytes(files[i]));
                if (!progress(i + 1, files.Length))
                {
                    return 19;
                }
            }
            return 0;
        }

        private int Check(string deviceId, string kind)
        {
            if (!IoC.Get<ApplicationContext>().GetDeviceService().IsDeviceConnected(deviceId))
            {
                return 20;
            }
            return IsAllowed(deviceId, kind) ? 0 : NotAllowed;
        }
    }
}
