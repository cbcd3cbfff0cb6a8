// Stand-in for the maker's TS.Foundation.Helper.SerializableHelper (not published): JSON text and
// files, handed on to Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;

namespace TS.Foundation.Helper
{
    public static class SerializableHelper
    {
        public static T JsonDerialize<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// The object in a JSON file; default when the file is missing.
        /// </summary>
        public static T JsonFileDerialize<T>(this string path)
        {
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : default(T);
        }

        public static void JsonSerializeToFile(object value, string path)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(value));
        }
    }
}
