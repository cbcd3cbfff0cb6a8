// Stand-in for the maker's native chat-data conversion SDK (not published): turns a WhatsApp app-data folder
// of one platform into the other's layout. The chat database (iPhone ChatStorage.sqlite, Android
// databases/msgstore.db) and the media (iPhone Message/Media/…, Android Media/…) keep their content; the
// other files stay behind. A chat database holds one message a line: Merge adds to a target database the source's
// messages it does not hold yet, after its own (100012 when the source database is missing). Both answer 19 when
// the progress callback asks to stop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TS.Foundation.Apps.SocialApps.Local
{
    public class AppDataConverter
    {
        private const string IOSDatabase = "ChatStorage.sqlite", AndroidDatabase = "databases/msgstore.db";
        private const string IOSMedia = "Message/Media/", AndroidMedia = "Media/";

        public int Convert(string source, bool sourceIsIOS, string target, Func<int, int, bool> progress)
        {
            string[] files = Directory.GetFiles(source, "*", SearchOption.AllDirectories);
            Directory.CreateDirectory(target);
            for (int i = 0; i < files.Length; i++)
            {
                string relative = Path.GetRelativePath(source, files[i]).Replace(Path.DirectorySeparatorChar, '/');
                string converted = sourceIsIOS ? Map(relative, IOSDatabase, AndroidDatabase, IOSMedia, AndroidMedia) : Map(relative, AndroidDatabase, IOSDatabase, AndroidMedia, IOSMedia);
                if (converted != null)
                {
                    string path = Path.Combine(target, converted.Replace('/', Path.DirectorySeparatorChar));
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.Copy(files[i], path, true);
                }
                if (!progress(i + 1, files.Length))
                {
                    return 19;
                }
            }
            return 0;
        }

        public int Merge(string sourceDatabase, string targetDatabase, Func<int, int, bool> progress)
        {
            if (!File.Exists(sourceDatabase))
            {
                return 100012;
            }
            List<string> messages = File.Exists(targetDatabase) ? File.ReadAllLines(targetDatabase).Where(o => o.Length > 0).ToList() : new List<string>();
            List<string> source = File.ReadAllLines(sourceDatabase).Where(o => o.Length > 0).ToList();
            for (int i = 0; i < source.Count; i++)
            {
                if (!messages.Contains(source[i]))
                {
                    messages.Add(source[i]);
                }
                if (!progress(i + 1, source.Count))
                {
                    return 19;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(targetDatabase));
            File.WriteAllLines(targetDatabase, messages);
            return 0;
        }

        private static string Map(string relative, string database, string toDatabase, string media, string toMedia)
        {
            if (relative == database)
            {
                return toDatabase;
            }
            return relative.StartsWith(media, StringComparison.Ordinal) ? toMedia + relative.Substring(media.Length) : null;
        }
    }
}
