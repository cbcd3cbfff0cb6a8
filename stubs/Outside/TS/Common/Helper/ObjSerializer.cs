// Stand-in for the maker's TS.Common.Helper.ObjSerializer (not published): objects to and from JSON
// files and strings (TS.Foundation.Helper.SerializableHelper does the work), list files edited item by item,
// and XML files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;
using TS.Foundation.Helper;

namespace TS.Common.Helper
{
    public static class ObjSerializer
    {
        /// <summary>
        /// The object the JSON file holds; default when the file is missing or not valid JSON of T.
        /// </summary>
        public static T JsonFileToObject<T>(string path)
        {
            try
            {
                return File.Exists(path) ? JsonStrToObject<T>(File.ReadAllText(path)) : default(T);
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("JsonFileToObject " + path, ex);
                return default(T);
            }
        }

        public static T JsonStrToObject<T>(string json)
        {
            return json.JsonDerialize<T>();
        }

        public static string ObjectToJsonStr(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static void WriteObjectToJsonFile(object obj, string path)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            SerializableHelper.JsonSerializeToFile(obj, path);
        }

        /// <summary>
        /// The list the JSON file holds; an empty list when the file is missing or unreadable.
        /// </summary>
        public static List<T> GetJsonList<T>(string path)
        {
            return JsonFileToObject<List<T>>(path) ?? new List<T>();
        }

        /// <summary>
        /// Puts the item in place of the first one the match finds, or at the end, and writes the list back.
        /// </summary>
        public static void AddorReplaceItem<T>(T item, string path, Func<T, bool> match)
        {
            List<T> list = GetJsonList<T>(path);
            int index = list.FindIndex(x => match(x));
            if (index >= 0)
            {
                list[index] = item;
            }
            else
            {
                list.Add(item);
            }
            WriteObjectToJsonFile(list, path);
        }

        public static void RemoveItem<T>(string path, Func<T, bool> match)
        {
            List<T> list = GetJsonList<T>(path);
            list.RemoveAll(x => match(x));
            WriteObjectToJsonFile(list, path);
        }

        public static object LoadXml(string path, Type type)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return new XmlSerializer(type).Deserialize(stream);
            }
        }
    }
}
