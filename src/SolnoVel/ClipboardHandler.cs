using System;
using System.Windows.Forms;

namespace SolnoVel
{
    public class ClipboardHandler
    {
        /// <summary>
        /// The text on the clipboard, or "" when it holds none. The window handle is the caller's.
        /// </summary>
        public static string GetClipboardText(IntPtr owner)
        {
            return Clipboard.ContainsText() ? Clipboard.GetText() : "";
        }
    }
}
