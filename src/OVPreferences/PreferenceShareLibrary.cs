/*
 * Static helpers link preference controls to names and move their state to and from a
 * ConfigHandler. Callers first build name-to-control dictionaries with the Add helpers. The Load
 * methods then push stored settings into those controls, and SaveDefaultIM and
 * SetQuickKeyIMSetting read the controls back. The default input method is shown by a checked
 * RadioButton, while each quick-key skip list is a comma-separated string of names whose
 * CheckBoxes are unchecked. Controls of any other type in a mapping are ignored by every load and
 * save.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Text;

using System.IO;
using CSharpShareCode;

namespace OVPreferences
{
    class PreferenceShareLibrary<T> where T :  Control
    {
        /// <summary>
        /// Built once for each closed generic type when it is first used, so each T has its own
        /// copy of this static, all with the same path.
        /// </summary>
        private static string m_configPath = Path.Combine(
                Go9Folder.GetAppDataGoing32Dir(),
                "config.xml");

        public static string ConfigPath
        {
            get
            {
                return m_configPath;
            }
        }

        /// <summary>
        /// Creates a dictionary when source is null, otherwise adds to and returns that same
        /// instance, so calls can be chained starting from null. Dictionary.Add throws on a
        /// duplicate or null name.
        /// </summary>
        public static Dictionary<String, T> AddCtrlStringMapping(Dictionary<String, T> source,
               String mapName, T ctrlObject)
        {
            Dictionary<String, T> returnValue;
            if (source == null)
                returnValue = new Dictionary<String, T>();
            else
                returnValue = source;
            returnValue.Add(mapName, ctrlObject);
            return returnValue;
        }

        /// <summary>
        /// Works like AddCtrlStringMapping: null starts a new dictionary, and a duplicate name
        /// throws.
        /// </summary>
        public static Dictionary<String, T> AddQuickKeySkipMapping(
            Dictionary<String, T> skipList,
            String mapName, T ctrlObject)
        {
            Dictionary<String, T> returnValue;
            if (skipList == null)
                returnValue = new Dictionary<String, T>();
            else
                returnValue = skipList;
            returnValue.Add(mapName, ctrlObject);
            return returnValue;
        }

        public static void LoadDefaultIM(ConfigHandler configHandler,
            Dictionary<string, T> imMapping)
        {
            string defaultIMName = configHandler.defaultInputMethod;
            if (defaultIMName == "" || defaultIMName == null)
                return;
            T defaultIMCtrl;
            // An unknown or empty name leaves every control as it is; only a RadioButton target
            // gets checked.
            if (!imMapping.TryGetValue(defaultIMName, out defaultIMCtrl))
                return;
            if (defaultIMCtrl is RadioButton)
                (defaultIMCtrl as RadioButton).Checked = true;
        }

        public static void SaveDefaultIM(ConfigHandler configHandler,
            Dictionary<string, T> imMapping)
        {
            string defaultIMName = "";
            bool checker = false;
            // Takes the first checked RadioButton in dictionary enumeration order. If none is
            // checked, defaultIMName stays empty and the stored default is left unchanged.
            foreach (KeyValuePair<string, T> imController in imMapping)
            {
                checker = false;
                if (imController.Value is RadioButton)
                {
                    checker = (imController.Value as RadioButton).Checked;
                    if (checker)
                    {
                        defaultIMName = imController.Key;
                        break;
                    }
                }
                else
                    continue;
            }

            if (defaultIMName != "")
                configHandler.defaultInputMethod = defaultIMName;
            return;
        }

        public static void LoadQuickKeyIMSetting(QuickKeyType qkType, ConfigHandler configHandler,
           Dictionary<string, T> imMapping)
        {
            string quickKeyIMs =
                configHandler.getQuickKeyIMInfo(qkType.ToString());
            if (quickKeyIMs == "" || quickKeyIMs == null)
                return;

            // Each listed name has its CheckBox unchecked, and controls not listed keep their
            // current state. The loop stops at the first name missing from the mapping, so "A,X,B"
            // with X unmapped unchecks only A. Names must match exactly, so " B" with a space does
            // not match B.
            foreach (String imItem in quickKeyIMs.Split(','))
            {
                T ctrlObj;
                if (!imMapping.TryGetValue(imItem, out ctrlObj))
                    break;
                if (ctrlObj is CheckBox)
                    (ctrlObj as CheckBox).Checked = false;
            }
        }




        public enum QuickKeyType
        {
            InputMethodNextBPMFSkipList, InputMethodNextRadicalBasedSkipList,
            InputMethodNextPinyinSkipList,
            NextOutputFilterSkipList
        }

        /// <summary>
        /// Does the inverse of LoadQuickKeyIMSetting: every unchecked CheckBox name joins the list,
        /// separated by commas with no spaces. For example, A and C unchecked gives "A,C", and none
        /// unchecked stores an empty string. The key is the enum member's name, as in the load
        /// method.
        /// </summary>
        public static void SetQuickKeyIMSetting(QuickKeyType qkType, ConfigHandler configHandler,
    Dictionary<string, T> imMapping)
        {
            StringBuilder sbSkipList = new StringBuilder();
            foreach (KeyValuePair<string, T> item in imMapping)
            {
                if (item.Value is CheckBox)
                    if (!(item.Value as CheckBox).Checked)
                    {
                        if (sbSkipList.Length > 0)
                            sbSkipList.Append(",");
                        sbSkipList.Append(item.Key);
                    }
            }

            configHandler.setQuickKeyIMInfo(qkType.ToString(), sbSkipList.ToString());
        }
    }
}
