/*
 * Gathers log files and packs them with the 7-Zip executable shipped in the application folder.
 * CopyLogFile copies the top-level files of one folder into another. Compress archives every .log
 * file in a folder into one .7z archive and waits for 7z.exe to finish.
 */
using ICareFone.ViewModel;
using System;
using System.Diagnostics;
using System.IO;

namespace iCareFone4SocialApp.Helpers
{
    public class LogFileHelper
    {
        public static void CopyLogFile(string src, string saveFilePath)
        {
            DirectoryInfo LogsDir = new DirectoryInfo(src);
            // Creates a logFile subfolder inside the source; if it already exists, this does
            // nothing.
            LogsDir.CreateSubdirectory("logFile");

            // Only top-level files are copied. A file whose name already exists in the target is
            // skipped, not replaced, and the target folder must already exist.
            foreach (string str in Directory.GetFiles(src))
            {
                string path = Path.Combine(saveFilePath, Path.GetFileName(str));
                if (!File.Exists(path))
                    File.Copy(str, path, true);
            }
        }

        public static void Compress(string fileName, string saveFilePath)
        {
            // Double quotes are removed so each path stays inside its own quoted argument on the
            // 7z command line.
            string safeFileName = (fileName ?? string.Empty).Replace("\"", string.Empty);
            string safeSaveFilePath = (saveFilePath ?? string.Empty).Replace("\"", string.Empty);

            Process proc = new Process();
            // The a command adds files to an archive and -t7z selects the 7z format; the wildcard
            // takes only .log files directly inside saveFilePath.
            proc.StartInfo.Arguments = " a -t7z \"" + safeFileName + "\" \"" + safeSaveFilePath + "\\*.log\"";
            proc.StartInfo.CreateNoWindow = true;// 不创建cmd窗口
            proc.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "7z", "7z.exe");
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden; //不显示cmd窗口
            // A relative archive name is resolved against this logs folder.
            proc.StartInfo.WorkingDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");

            bool staus = proc.Start();
            if (!staus)
            {
                return;
            }

            // Blocks the calling thread until 7z exits.
            proc.WaitForExit();
        }
    }
}
