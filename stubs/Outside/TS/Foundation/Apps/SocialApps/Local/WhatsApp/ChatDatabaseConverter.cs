// Stand-in for the maker's native chat-database conversion SDK (not published): a chat database here holds one
// message a line. Convert writes the source's messages into a database of the other platform's app (replacing
// it); Merge adds to the target database the source's messages it does not hold yet, after its own. Both answer
// 100012 when the source database is missing and 19 when the progress callback asks to stop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TS.Foundation.Apps.SocialApps.Local.WhatsApp
{
    public class ChatDatabaseConverter
    {
        public int Convert(string sourceDatabase, string targetDatabase, Func<int, int, bool> progress)
        {
            return Write(sourceDatabase, targetDatabase, new List<string>(), progress);
        }

        public int Merge(string sourceDatabase, string targetDatabase, Func<int, int, bool> progress)
        {
            return Write(sourceDatabase, targetDatabase, File.Exists(targetDatabase) ? Messages(targetDatabase) : new List<string>(), progress);
        }

        private static int Write(string sourceDatabase, string targetDatabase, List<string> messages, Func<int, int, bool> progress)
        {
            if (!File.Exists(sourceDatabase))
            {
                return 100012;
            }
            List<string> source = Messages(sourceDatabase);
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

        private static List<string> Messages(string database)
        {
            return File.ReadAllLines(database).Where(o => o.Length > 0).ToList();
        }
    }
}
