/*
 * Keeps string values under keys in a file in the app's private folder. The file is read on the
 * first use and read again by InitLocalSettings; every change is written through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Lordator.Models
{
    public static class LocalSettings
    {
        private static Dictionary<string, string> _values;

        private static string FilePath
        {
            get
            {
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                                                       Environment.SpecialFolderOption.Create);
                return Path.Combine(folder, "FunnyAnimals.settings.xml");
            }
        }

        public static void InitLocalSettings()
        {
            _values = File.Exists(FilePath)
                          ? XDocument.Load(FilePath).Root.Elements("Setting")
                                     .ToDictionary(e => e.Attribute("Key").Value, e => e.Attribute("Value").Value)
                          : new Dictionary<string, string>();
        }

        /// <summary>
        /// Null when nothing is stored under the key.
        /// </summary>
        public static string GetValue(string key)
        {
            if (_values == null) InitLocalSettings();
            string value;
            return _values.TryGetValue(key, out value) ? value : null;
        }

        public static void SetValue(string key, object value)
        {
            if (_values == null) InitLocalSettings();
            _values[key] = value.ToString();
            new XDocument(new XElement("Settings",
                                       _values.Select(v => new XElement("Setting", new XAttribute("Key", v.Key),
                                                                        new XAttribute("Value", v.Value)))))
                .Save(FilePath);
        }
    }
}
