// Stand-in for the maker's TS.Service.AppConfigHelper (not published): reads and writes the
// appSettings of a .NET-style config file (<configuration><appSettings><add key value/>).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TS.Service
{
    public class AppConfigHelper
    {
        private readonly string _path;

        public AppConfigHelper(string path, string section = null, string group = null)
        {
            _path = path;
        }

        /// <summary>
        /// The value stored under the key, or null when the key is missing.
        /// </summary>
        public string ReadConfig(string key)
        {
            XElement add = Load().Root.Element("appSettings")?.Elements("add").FirstOrDefault(e => (string)e.Attribute("key") == key);
            return (string)add?.Attribute("value");
        }

        public void WriteConfig(KeyValuePair<string, string> item)
        {
            XDocument doc = Load();
            XElement settings = doc.Root.Element("appSettings");
            if (settings == null)
            {
                doc.Root.Add(settings = new XElement("appSettings"));
            }
            XElement add = settings.Elements("add").FirstOrDefault(e => (string)e.Attribute("key") == item.Key);
            if (add == null)
            {
                settings.Add(add = new XElement("add", new XAttribute("key", item.Key)));
            }
            add.SetAttributeValue("value", item.Value);
            doc.Save(_path);
        }

        private XDocument Load()
        {
            return System.IO.File.Exists(_path) ? XDocument.Load(_path) : new XDocument(new XElement("configuration"));
        }
    }
}
