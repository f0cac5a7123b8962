using System;
using System.Collections.Generic;

namespace SolnoVel
{
    public class InputMethodInfo
    {
        public bool IsEnglishInputMethod = false;
        /// <summary>
        /// Set by the engine for an input method that offers the short-code modes.
        /// </summary>
        public bool EnableShortCodeIcon = false;

        /// <summary>
        /// For example, OVIMTobacco-bpmf, OVIMEnglishTyping, OVIMFalcon etc.
        /// </summary>
        public string Identifier = "";
        /// <summary>
        /// For example, 玉山注音, 英打, 肥狼 etc.
        /// </summary>
        public string DisplayName = "";
        /// <summary>
        /// The key combination to ctrl + something that needs to be pressed to active this input method. For example "Ctrl + \".
        /// </summary>
        public string DisplayCtrlHotKey = "";
        /// <summary>
        /// The key when activated you need to press to active this input method, for exmaple "B" for 玉山注音.
        /// </summary>
        public string MenuHotKey = "";

        public InputMethodInfo(string identifier)
        {
            Identifier = identifier;
        }

        /// <summary>
        /// Reports whether the menu must be rebuilt: true when exactly one list is null, when the
        /// counts differ, or when any position holds a different Identifier. Only identifiers and
        /// their order are compared, so changed display names or hot keys alone return false.
        /// </summary>
        public static bool needToUpdate(List<InputMethodInfo> oldOne, List<InputMethodInfo> newOne)
        {
            if (oldOne == null && newOne == null) return false;
            if (oldOne != null && newOne == null) return true;
            if (oldOne == null) return true;
            
            // not null both

            if (object.ReferenceEquals(oldOne, newOne))
            {
                return false;
            }
            
            if (oldOne.Count != newOne.Count)
            {
                return true;
            }

            for (int c = 0; c < oldOne.Count; c++)
            {
                // Order matters: the same methods in a swapped order count as a change.
                if (oldOne[c].Identifier != newOne[c].Identifier)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Overwrites DisplayCtrlHotKey, MenuHotKey and IsEnglishInputMethod for known identifiers;
        /// unknown identifiers keep whatever values they already hold.
        /// </summary>
        public void FillInMissingValues()
        {
            switch (Identifier)
            {
                // Unknown identifiers return without touching any field.
                default:
                    return;
                case "OVIMTobacco-bpmf_punctuation":
                    // Several methods share one Ctrl shortcut, so the shortcut alone does not pick
                    // a single method.
                    DisplayCtrlHotKey = "Ctrl + =";
                    MenuHotKey = "B";
                    break;
                case "OVIMTobacco-hsu":
                    DisplayCtrlHotKey = "Ctrl + =";
                    MenuHotKey = "H";
                    break;
                case "OVIMTobacco-cj":
                    DisplayCtrlHotKey = "Ctrl + \\";
                    MenuHotKey = "C";
                    break;
                case "OVIMSearchTyping":
                    DisplayCtrlHotKey = "Ctrl + ]";
                    // The only method here flagged as English-style.
                    IsEnglishInputMethod = true;
                    MenuHotKey = "S";
                    break;
                case "OVIMTobacco-eten":
                    DisplayCtrlHotKey = "Ctrl + =";
                    MenuHotKey = "E";
                    break;
                case "OVIMTobacco-eten26":
                    DisplayCtrlHotKey = "Ctrl + =";
                    MenuHotKey = "2";
                    break;
                case "OVIMTobacco-pinyin_gcin":
                    DisplayCtrlHotKey = "Ctrl + -";
                    MenuHotKey = "P";
                    break;
                case "OVIMTobacco-tongyong_gcin":
                    DisplayCtrlHotKey = "Ctrl + -";
                    MenuHotKey = "T";
                    break;
                case "OVIMTobacco-simplex":
                    DisplayCtrlHotKey = "Ctrl + \\";
                    MenuHotKey = "I";
                    break;
                // Only a menu key is set; DisplayCtrlHotKey keeps its current value.
                case "OVIMTobacco-chasew":
                    MenuHotKey = "A";
                    break;
            }
        }
    }
}
