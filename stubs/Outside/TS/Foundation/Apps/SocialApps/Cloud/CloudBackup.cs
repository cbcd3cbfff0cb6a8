// Stand-in for the maker's cloud backup entry (not published): one chat-app backup an account holds in
// Google Drive or iCloud, with its files (relative path → bytes).
using System;
using System.Collections.Generic;

namespace TS.Foundation.Apps.SocialApps.Cloud
{
    public class CloudBackup
    {
        public string Name { get; set; }

        public string PhoneNumber { get; set; }

        public DateTime Time { get; set; }

        public Dictionary<string, byte[]> Files { get; set; } = new Dictionary<string, byte[]>();
    }
}
