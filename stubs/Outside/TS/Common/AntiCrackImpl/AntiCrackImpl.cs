// Stand-in for the maker's TS.Common.AntiCrackImpl.AntiCrackImpl (not published): the tamper check.
// The build writes "filehash.txt" beside the program: one "<file> <SHA-256>" line per shipped
// assembly. The check answers true (files modified) when that list is missing or empty, or when a
// listed file is missing or its hash differs.
using System;
using System.IO;
using System.Security.Cryptography;

namespace TS.Common.AntiCrackImpl
{
    public static class AntiCrackImpl
    {
        public const string HashListName = "filehash.txt";

        public static bool CheckFilesBeModified()
        {
            string folder = AppContext.BaseDirectory;
            string listPath = Path.Combine(folder, HashListName);
            if (!File.Exists(listPath))
            {
                return true;
            }
            int checkedCount = 0;
            foreach (string line in File.ReadAllLines(listPath))
            {
                int space = line.LastIndexOf(' ');
                if (space <= 0)
                {
                    continue;
                }
                string file = Path.Combine(folder, line.Substring(0, space));
                if (!File.Exists(file))
                {
                    return true;
                }
                using (FileStream stream = File.OpenRead(file))
                {
                    if (!string.Equals(Convert.ToHexString(SHA256.HashData(stream)), line.Substring(space + 1).Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                checkedCount++;
            }
            return checkedCount == 0;
        }
    }
}
