/*
 * Declares Win32 entry points from user32 and advapi32 for reparenting and showing windows, and
 * for opening, watching and closing registry keys.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace GOING
{
    /// <summary>
    /// The Win32 functions that the windows and the registry watcher call.
    /// </summary>
    public class Win32
    {
        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        public static extern int RegOpenKeyEx(IntPtr hKey, string subKey, int options, int samDesired, out IntPtr phkResult);

        /// <summary>
        /// With asynchronous set, the call returns at once and signals hEvent on the next change
        /// that matches notifyFilter; it reports only one change per call, so a watcher must call
        /// it again after each signal.
        /// </summary>
        [DllImport("advapi32.dll")]
        public static extern int RegNotifyChangeKeyValue(IntPtr hKey, bool watchSubtree, int notifyFilter,
            SafeWaitHandle hEvent, bool asynchronous);

        [DllImport("advapi32.dll")]
        public static extern int RegCloseKey(IntPtr hKey);
    }
}
