/*
 * Loads status bar and about-dialog images from PNG files under the install folder. Each image is
 * cached by its full path in a shared, locked dictionary, so every later request for the same file
 * returns the same Bitmap instance. A missing file is cached as null and is not looked for again.
 * It also turns a comma-separated text of numbers into the list of status bar buttons to show.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using CSharpShareCode;

namespace Go9Resources
{
    /// <summary>
    /// The status bar's images, from installDir\Skin\&lt;skin&gt;\&lt;name&gt;.png, and the about
    /// dialog's images, from installDir\Images.
    /// </summary>
    public class IconProvider
    {
        /// <summary>
        /// Each member's name plus ".png" is the image file name, so renaming a member changes
        /// which file is looked for.
        /// </summary>
        public enum StatusBarIconInfo
        {
            InputMethod_BPMF,
            InputMethod_Note_BPMF,
            StatusArea_chasew,
            StatusArea_ChineseMode,
            StatusArea_ChineseDraggingMode,
            StatusArea_EnglishMode,
            StatusArea_SwitchToC,
            StatusArea_Note_SwitchToC,
            StatusArea_SwitchToE,
            StatusArea_Note_SwitchToE,
            StatusArea_SwitchToHW,
            StatusArea_Note_SwitchToHW,
            StatusArea_SwitchToFW,
            StatusArea_Note_SwitchToFW,
            StatusArea_SymbolTable,
            StatusArea_Note_SymbolTable,
            StatusArea_Preferences,
            StatusArea_Note_Preferences
        }

        /// <summary>
        /// The status bar's buttons, each a bit.
        /// </summary>
        public enum StatusItem
        {
            /// <summary>
            /// ZHEN is 0, so it has no bit of its own; every other value is a distinct power of
            /// two.
            /// </summary>
            ZHEN = 0,
            HALF_OR_FULL = 1,
            INPUTMETHODTYPE = 2,
            SYMBOL = 4,
            PREF = 8,
            SHORTCODE = 16
        }

        private static Dictionary<string, Bitmap> m_images = new Dictionary<string, Bitmap>();
        private static object m_imagesLock = new object();

        /// <summary>
        /// Each image is read once and kept; a missing file gives null.
        /// </summary>
        private static Bitmap LoadImage(string path)
        {
            // The lock keeps two threads from reading the same file twice or writing to the
            // dictionary at the same moment.
            lock (m_imagesLock)
            {
                Bitmap image;
                if (!m_images.TryGetValue(path, out image))
                {
                    image = File.Exists(path) ? new Bitmap(path) : null;
                    m_images[path] = image;
                }
                return image;
            }
        }

        /// <summary>
        /// "0,1,2,4,8" gives ZHEN, HALF_OR_FULL, INPUTMETHODTYPE, SYMBOL and PREF, in that order;
        /// a number that names no item is skipped.
        /// </summary>
        public static List<StatusItem> GetStatusItemList(string items)
        {
            List<StatusItem> result = new List<StatusItem>();
            foreach (string item in items.Split(','))
            {
                int value;
                // Trim lets " 4" parse; IsDefined rejects values such as 3 or 32, which name no
                // single item.
                if (int.TryParse(item.Trim(), out value) && Enum.IsDefined(typeof(StatusItem), value))
                    result.Add((StatusItem)value);
            }
            return result;
        }

        public static Bitmap GetStatusBarIcon(string skinName, string installDir, StatusBarIconInfo info)
        {
            // For skin "Blue" and StatusArea_SwitchToC, the path is
            // installDir\Skin\Blue\StatusArea_SwitchToC.png.
            return LoadImage(Path.Combine(installDir, "Skin", skinName, info + ".png"));
        }

        public static Bitmap GetCopyRightImage
        {
            // Unlike GetStatusBarIcon, takes the folder from this assembly's location rather than
            // from the caller.
            get { return LoadImage(Path.Combine(Go9Folder.GetGoing9InstallDir(), "Images", "CopyRight.png")); }
        }

        public static Bitmap getRegisterImage(bool isMouseOver)
        {
            return LoadImage(Path.Combine(Go9Folder.GetGoing9InstallDir(), "Images", isMouseOver ? "Register_MouseOver.png" : "Register.png"));
        }
    }
}
