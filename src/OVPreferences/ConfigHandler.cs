/*
 * Holds the user's settings as named sections of string pairs, reads them from config.xml and
 * writes them back, and offers typed reads with defaults. Readers go through GetValue, which falls
 * back to the caller's default when a section or key is missing; the int and bool forms also fall
 * back when the stored text does not parse. Setters change only the in-memory map, and nothing
 * reaches the file until Save rewrites it whole. Named properties wrap keys of the GlobalSetting
 * section.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using SolnoVel;
using XmlConfigHandlerFactory;

namespace OVPreferences
{
    /// <summary>
    /// The user's settings: sections of key -> string, kept in config.xml as
    /// &lt;config&gt;&lt;section name=".."&gt;&lt;item key=".." value=".." /&gt;...
    /// </summary>
    public class ConfigHandler : IConfig
    {
        /// <summary>
        /// Maps section name to key to value; a later duplicate section or key in the file replaces
        /// an earlier one.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_sections;

        /// <summary>
        /// Reads config.xml; a missing file gives no settings, so every reader gets its default.
        /// </summary>
        public ConfigHandler() : this(ReadSections(PreferenceShareLibrary<Control>.ConfigPath))
        {
        }

        public ConfigHandler(Dictionary<string, Dictionary<string, string>> sections)
        {
            // A null map, as GoingKernel passes before Init, becomes empty, so every read gives
            // its default.
            m_sections = sections ?? new Dictionary<string, Dictionary<string, string>>();
        }

        public static Dictionary<string, Dictionary<string, string>> ReadSections(string path)
        {
            Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();
            if (!File.Exists(path))
                return sections;

            XmlDocument xml = new XmlDocument();
            xml.Load(path);
            // GetElementsByTagName searches the whole subtree, so elements need not be direct
            // children; a missing name, key or value attribute becomes an empty string.
            foreach (XmlElement section in xml.GetElementsByTagName("section"))
            {
                Dictionary<string, string> items = new Dictionary<string, string>();
                foreach (XmlElement item in section.GetElementsByTagName("item"))
                    items[item.GetAttribute("key")] = item.GetAttribute("value");
                sections[section.GetAttribute("name")] = items;
            }
            return sections;
        }

        public void Save()
        {
            // Builds a fresh document from the map alone, so any other XML in the old file is lost
            // when the file is overwritten.
            XmlDocument xml = new XmlDocument();
            xml.AppendChild(xml.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = xml.CreateElement("config");
            xml.AppendChild(root);
            foreach (KeyValuePair<string, Dictionary<string, string>> section in m_sections)
            {
                XmlElement sectionElement = xml.CreateElement("section");
                sectionElement.SetAttribute("name", section.Key);
                foreach (KeyValuePair<string, string> item in section.Value)
                {
                    XmlElement itemElement = xml.CreateElement("item");
                    itemElement.SetAttribute("key", item.Key);
                    itemElement.SetAttribute("value", item.Value);
                    sectionElement.AppendChild(itemElement);
                }
                root.AppendChild(sectionElement);
            }
            xml.Save(PreferenceShareLibrary<Control>.ConfigPath);
        }

        private void SetValue(string module, string key, string value)
        {
            // Creates the section on first write, so setters never need it to exist beforehand.
            if (!m_sections.ContainsKey(module))
                m_sections[module] = new Dictionary<string, string>();
            m_sections[module][key] = value;
        }

        #region IConfig
        public string GetValue(string module, string key, string defaultString)
        {
            Dictionary<string, string> section;
            string value;
            if (m_sections.TryGetValue(module, out section) && section.TryGetValue(key, out value))
                return value;
            return defaultString;
        }

        public int GetValue(string module, string key, int defaultInt)
        {
            int result;
            // Reads the text with an empty default, which never parses as a number, so a missing
            // key and a bad value both give defaultInt: "12" gives 12, while "12px" gives
            // defaultInt.
            return int.TryParse(GetValue(module, key, ""), out result) ? result : defaultInt;
        }

        public bool GetValue(string module, string key, bool defaultBool)
        {
            bool result;
            // bool.TryParse accepts "True" or "false" in any letter case, which matches the text
            // the setters write with ToString.
            return bool.TryParse(GetValue(module, key, ""), out result) ? result : defaultBool;
        }

        /// <summary>
        /// The value, or defaultSet when there is none, is a comma-separated list: "a, b,,a" gives
        /// {a, b}.
        /// </summary>
        public Set<string> GetStringSet(string module, string key, string defaultSet)
        {
            Set<string> result = new Set<string>();
            foreach (string item in GetValue(module, key, defaultSet).Split(','))
            {
                if (item.Trim() != "")
                    result.Add(item.Trim());
            }
            return result;
        }
        #endregion

        #region GlobalSetting
        public string defaultInputMethod
        {
            get { return GetValue(ModuleNames.GlobalSetting, "defaultInputMethod", ""); }
            set { SetValue(ModuleNames.GlobalSetting, "defaultInputMethod", value); }
        }

        public bool replaceReturnKeyToF9
        {
            get { return GetValue(ModuleNames.GlobalSetting, "replaceReturnKeyToF9", false); }
            // Stored as bool.ToString, "True" or "False", which the bool GetValue reads back.
            set { SetValue(ModuleNames.GlobalSetting, "replaceReturnKeyToF9", value.ToString()); }
        }

        public bool customCompBackgroundColorDiabled
        {
            get { return GetValue(ModuleNames.GlobalSetting, "customCompBackgroundColorDiabled", false); }
            set { SetValue(ModuleNames.GlobalSetting, "customCompBackgroundColorDiabled", value.ToString()); }
        }

        public string candidateColor
        {
            // The default is the name of the White scheme, so an unset colour reads as White.
            get { return GetValue(ModuleNames.GlobalSetting, "CandidateColor", UtilFuncs.CandidateDisplayColor.White.ToString()); }
            set { SetValue(ModuleNames.GlobalSetting, "CandidateColor", value); }
        }

        public int customCompDisplayFontSize
        {
            // The default here is 0, while the candidate font size below defaults to 12.
            get { return GetValue(ModuleNames.GlobalSetting, "customCompDisplayFontSize", 0); }
            set { SetValue(ModuleNames.GlobalSetting, "customCompDisplayFontSize", value.ToString()); }
        }

        public int customCandiDisplayFontSize
        {
            get { return GetValue(ModuleNames.GlobalSetting, "customCandiDisplayFontSize", 12); }
            set { SetValue(ModuleNames.GlobalSetting, "customCandiDisplayFontSize", value.ToString()); }
        }

        /// <summary>
        /// A skip list of PreferenceShareLibrary.QuickKeyType, stored under the type's name.
        /// </summary>
        public string getQuickKeyIMInfo(string quickKeyType)
        {
            // The quick key type's name is itself the key in GlobalSetting, so each type has its
            // own entry; an unset type gives an empty skip list.
            return GetValue(ModuleNames.GlobalSetting, quickKeyType, "");
        }

        public void setQuickKeyIMInfo(string quickKeyType, string skipList)
        {
            SetValue(ModuleNames.GlobalSetting, quickKeyType, skipList);
        }
        #endregion
    }
}
