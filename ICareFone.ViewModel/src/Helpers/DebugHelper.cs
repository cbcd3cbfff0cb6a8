/*
 * Writes an object to an XML file for inspection, using XmlSerializer and choosing a file name
 * that does not overwrite earlier dumps.
 */
using System.IO;
using System.Xml.Serialization;
using TS.Common.Helper;

namespace ICareFone.ViewModel.Helpers
{
    public class DebugHelper
    {

        private static void ExcuteSerializeObj(object obj, string fileName)
        {
            FileStream fs = null;
            try
            {
                // FileMode.Create replaces an existing file of that name; every error, here and in
                // the wrapper, ends in the wrapper's empty catch.
                fs = new FileStream(fileName, FileMode.Create);

                var xMachine = new XmlSerializer(obj.GetType());

                xMachine.Serialize(fs, obj);
                fs.Close();
            }
            catch (System.Exception)
            {
                fs.Close();
            }
        }

        public static void ExcuteSerializeObjWrap(object obj, string firstName)
        {
            if (string.IsNullOrWhiteSpace(firstName))
                return;
            try
            {
                // Files go under a DestTemp folder on the drive with the most free space, which is
                // created if absent.
                string baseDir = Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(false), "DestTemp\\");
                var baseDirInfo = new DirectoryInfo(baseDir);
                if (!baseDirInfo.Exists)
                {
                    baseDirInfo.Create();
                }

                var fileName = baseDir + firstName + ".xml";

                // Picks the first unused name: name.xml, then name1.xml, name2.xml and so on.
                int i = 0;
                while (new FileInfo(fileName).Exists)
                {
                    fileName = baseDir + firstName + (++i) + ".xml";
                }
                ExcuteSerializeObj(obj, fileName);
            }
            catch
            {
            }
        }

    }
}
