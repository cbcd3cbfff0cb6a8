// Stand-in for the 7-Zip command line (7z.exe, shipped beside the program in 7z\; not on a package registry) as
// LogFileHelper.Compress runs it: `7z a -t<type> <archive> <folder>\<mask>` adds the matching files of the folder
// to the archive (relative paths against the working folder). It writes a zip archive whatever the type. Exit
// code 0 when done, 2 (7-Zip's fatal error) when the command cannot be carried out.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

internal static class Program
{
    private static int Main(string[] args)
    {
        var operands = args.Where(a => !a.StartsWith("-")).ToArray();
        if (operands.Length < 3 || operands[0] != "a")
        {
            Console.Error.WriteLine("usage: 7z a [-t<type>] <archive> <files>");
            return 2;
        }
        try
        {
            string archive = Path.GetFullPath(operands[1]);
            using (ZipArchive zip = ZipFile.Open(archive, File.Exists(archive) ? ZipArchiveMode.Update : ZipArchiveMode.Create))
            {
                foreach (string pattern in operands.Skip(2).Select(p => p.Replace('\\', Path.DirectorySeparatorChar)))
                {
                    string folder = Path.GetFullPath(Path.GetDirectoryName(pattern) is string d && d.Length > 0 ? d : ".");
                    foreach (string file in Directory.GetFiles(folder, Path.GetFileName(pattern)))
                    {
                        zip.CreateEntryFromFile(file, Path.GetFileName(file));
                    }
                }
            }
            return 0;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex.Message);
            return 2;
        }
    }
}
