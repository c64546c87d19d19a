using System;
using System.IO;
using System.Xml;

namespace DrariFen.Utility
{
    /// <summary>
    /// A settings file of named sections holding named keys:
    /// &lt;settings&gt;&lt;section name="Paths"&gt;&lt;key name="App Data" value="..." /&gt;&lt;/section&gt;&lt;/settings&gt;.
    /// Every read loads the file and every save writes it back at once, so several Settings
    /// objects (and processes) over one file see each other's changes. A missing or empty file
    /// reads as having no sections; the first save creates it and its folder.
    /// </summary>
    [Serializable]
    public class Settings
    {
        private static readonly object sLock = new object();
        private string mName;
        private string mXMLFileName;

        /// <summary>
        /// The name tells who uses the file (the engine passes "BackupController"); it does not
        /// change which sections are read.
        /// </summary>
        public Settings(string name, string xmlFileName)
        {
            mName = name;
            mXMLFileName = xmlFileName;
        }

        public string XMLFileName
        {
            get { return mXMLFileName; }
        }

        public string GetSettingStr(string section, string key, string defaultValue)
        {
            lock (sLock)
            {
                XmlElement entry = FindKey(Load(), section, key, false);
                return entry == null ? defaultValue : entry.GetAttribute("value");
            }
        }

        public int GetSettingInt(string section, string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetSettingStr(section, key, null), out value) ? value : defaultValue;
        }

        /// <summary>
        /// Rows of [name, value] in file order, or null when the section is missing.
        /// </summary>
        public string[,] GetSettingAll(string section)
        {
            lock (sLock)
            {
                XmlElement sectionNode = FindSection(Load(), section, false);
                if (sectionNode == null)
                    return null;
                XmlNodeList keys = sectionNode.SelectNodes("key");
                string[,] result = new string[keys.Count, 2];
                for (int i = 0; i < keys.Count; i++)
                {
                    result[i, 0] = ((XmlElement)keys[i]).GetAttribute("name");
                    result[i, 1] = ((XmlElement)keys[i]).GetAttribute("value");
                }
                return result;
            }
        }

        public void SaveSettingStr(string section, string key, string value)
        {
            lock (sLock)
            {
                XmlDocument doc = Load();
                FindKey(doc, section, key, true).SetAttribute("value", value == null ? string.Empty : value);
                Save(doc);
            }
        }

        public void SaveSettingInt(string section, string key, int value)
        {
            SaveSettingStr(section, key, value.ToString());
        }

        public void DeleteKey(string section, string key)
        {
            lock (sLock)
            {
                XmlDocument doc = Load();
                XmlElement entry = FindKey(doc, section, key, false);
                if (entry == null)
                    return;
                entry.ParentNode.RemoveChild(entry);
                Save(doc);
            }
        }

        private XmlDocument Load()
        {
            XmlDocument doc = new XmlDocument();
            if (File.Exists(mXMLFileName) && new FileInfo(mXMLFileName).Length > 0)
                doc.Load(mXMLFileName);
            if (doc.DocumentElement == null)
                doc.AppendChild(doc.CreateElement("settings"));
            return doc;
        }

        private void Save(XmlDocument doc)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(mXMLFileName));
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            doc.Save(mXMLFileName);
        }

        private static XmlElement FindSection(XmlDocument doc, string section, bool create)
        {
            foreach (XmlElement node in doc.DocumentElement.SelectNodes("section"))
            {
                if (node.GetAttribute("name") == section)
                    return node;
            }
            if (!create)
                return null;
            XmlElement added = doc.CreateElement("section");
            added.SetAttribute("name", section);
            return (XmlElement)doc.DocumentElement.AppendChild(added);
        }

        private static XmlElement FindKey(XmlDocument doc, string section, string key, bool create)
        {
            XmlElement sectionNode = FindSection(doc, section, create);
            if (sectionNode == null)
                return null;
            foreach (XmlElement node in sectionNode.SelectNodes("key"))
            {
                if (node.GetAttribute("name") == key)
                    return node;
            }
            if (!create)
                return null;
            XmlElement added = doc.CreateElement("key");
            added.SetAttribute("name", key);
            return (XmlElement)sectionNode.AppendChild(added);
        }
    }
}
