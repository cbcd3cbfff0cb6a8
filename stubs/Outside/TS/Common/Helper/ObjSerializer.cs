// Stand-in for the maker's TS.Common.Helper.ObjSerializer (not published): objects to and from files.
using System;
using System.IO;
using System.Xml.Serialization;

namespace TS.Common.Helper
{
    public static class ObjSerializer
    {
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
