// Stand-in for System.Web.Script.Serialization.JavaScriptSerializer (.NET Framework only, not on .NET 10):
// Newtonsoft.Json reads the text; objects come back as Dictionary<string, object>, arrays as ArrayList,
// numbers as int, long or decimal.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace System.Web.Script.Serialization
{
    public class JavaScriptSerializer
    {
        public int MaxJsonLength { get; set; } = 2097152;

        public T Deserialize<T>(string input)
        {
            // For null input, .NET Framework's serializer throws ArgumentNullException, while this
            // stub throws NullReferenceException from input.Length.
            if (input.Length > MaxJsonLength)
            {
                throw new ArgumentException("The JSON text is longer than MaxJsonLength.");
            }
            JToken token = JToken.Parse(input);
            return Plain(token) is T value ? value : token.ToObject<T>();
        }

        private static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Array:
                    return new ArrayList(token.Select(Plain).ToList());
                case JTokenType.Integer:
                    long number = token.Value<long>();
                    return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
                case JTokenType.Float:
                    return token.Value<decimal>();
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
