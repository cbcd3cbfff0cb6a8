// Stand-in for the maker's TS.Common.Helper.ObjSerializer (not published): objects to and from files.
using System;
using System.IO;
using System.Xml.Serialization;

namespace TS.Common.Helper
{
    public static class ObjSerializer
    {
        /// <summary>
        /// The object in a JSON file; default when the file is missing.
        /// </summary>
        public static T JsonFileToObject<T>(string path)
        {
            return File.Exists(path) ? Newtonsoft.Json.JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : default(T);
        }

        /// <summary>
        /// The object of the given type in an XML file (XmlSerializer).
        /// </summary>
        public static object LoadXml(string path, Type type)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return new XmlSerializer(type).Deserialize(stream);
            }
        }
    }
}
