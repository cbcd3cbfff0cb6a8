// Stand-in for the maker's TS.Service.AppConfigHelper (not published): reads and writes the
// appSettings entries of a .config file.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TS.Service
{
    public class AppConfigHelper
    {
        private readonly string _Path;

        public AppConfigHelper(string path)
        {
            _Path = path;
        }

        /// <summary>
        /// The value of the key, or null when the file or the key is missing.
        /// </summary>
        public string ReadConfig(string key)
        {
            var entry = Find(Load(), key);
            return entry == null ? null : (string)entry.Attribute("value");
        }

        public void WriteConfig(KeyValuePair<string, string> setting)
        {
            var doc = Load();
            var entry = Find(doc, setting.Key);
            if (entry == null)
            {
                entry = new XElement("add", new XAttribute("key", setting.Key));
                doc.Root.Element("appSettings").Add(entry);
            }
            entry.SetAttributeValue("value", setting.Value);
            doc.Save(_Path);
        }

        private XDocument Load()
        {
            var doc = File.Exists(_Path) ? XDocument.Load(_Path) : new XDocument(new XElement("configuration"));
            if (doc.Root.Element("appSettings") == null)
            {
                doc.Root.Add(new XElement("appSettings"));
            }
            return doc;
        }

        private static XElement Find(XDocument doc, string key)
        {
            return doc.Root.Element("appSettings").Elements("add").FirstOrDefault(e => (string)e.Attribute("key") == key);
        }
    }
}
