/*
 * Watches one registry subkey and its subtree for value changes, calling a delegate with the key's
 * full path on each change. ThreadProc runs the watch loop on its own thread; AbortNotify, called
 * from another thread, ends the loop. Both share m_abort and eventNotify, which the registry
 * signals on changes and AbortNotify signals on stop.
 */
namespace CSharpShareCode {
    using System;
    using System.Security.AccessControl;
    using System.Threading;
    using Microsoft.Win32;

    public class RegNotifyState {

        private const int INFINITE = -1;
        private const int WAIT_OBJECT_0 = 0;

        /// <summary>
        /// Win32 notify filter for changes to a value of the key.
        /// </summary>
        private const long REG_NOTIFY_CHANGE_LAST_SET = 4;

        private bool m_abort;

        private RegistryStorage.RegistryChangeNotify m_notify;
        private RegistryKey m_hKey;
        private string m_subKey;

        public void AbortNotify() {
            // The flag is set before signalling, so the woken loop sees it and exits.
            this.m_abort = true;
            this.eventNotify.Set();
        }

        /// <summary>
        /// Auto-reset, so each wait consumes exactly one signal.
        /// </summary>
        private AutoResetEvent eventNotify = new AutoResetEvent(false);

        public RegNotifyState(RegistryKey hkey, RegistryStorage.RegistryChangeNotify notify, string subKey) {
            this.m_notify = notify;
            this.m_hKey = hkey;
            this.m_subKey = subKey;
        }


        public void ThreadProc() {
            IntPtr hKey = IntPtr.Zero;
            try {
                WaitHandle[] eventHandles = { eventNotify };

                // Opens the subkey relative to the predefined root named by m_hKey; only the four
                // roots in RegistryHKEY are accepted, any other key throws and ends the thread
                // with the error logged.
                GOING.Win32.RegOpenKeyEx(new IntPtr((int)this.Convert2RegistryHKEY(this.m_hKey)), this.m_subKey, 0, (int)(RegistryRights.ReadPermissions | RegistryRights.QueryValues | RegistryRights.Notify), out hKey);
                while (!this.m_abort) {
                    // A registration fires only once, so it is renewed each pass; asynchronous
                    // mode returns at once and later signals eventNotify.
                    GOING.Win32.RegNotifyChangeKeyValue(hKey, true, (int)REG_NOTIFY_CHANGE_LAST_SET, this.eventNotify.SafeWaitHandle, true);
                    if (WaitHandle.WaitAny(eventHandles) == WAIT_OBJECT_0) {
                        // E.g. HKEY_CURRENT_USER with subKey "Software\App" reports
                        // "HKEY_CURRENT_USER\Software\App".
                        if (this.m_notify!=null && this.m_notify.GetInvocationList().Length > 0)
                            this.m_notify(this.m_hKey.Name + "\\" + this.m_subKey);
                    }
                }
            }
            catch (Exception exp) {
                // Errors are logged, not rethrown, so the thread simply ends.
                FileLogController.WriteToErrLog("RegNotifyState.ThreadProc", exp);
            }
            finally {
                if (!hKey.Equals(IntPtr.Zero))
                    GOING.Win32.RegCloseKey(hKey);
            }
        }

        /// <summary>
        /// Predefined root handles, keyed by the names RegistryKey reports for the base keys.
        /// </summary>
        public enum RegistryHKEY : long {
            HKEY_CLASSES_ROOT = 0x80000000,
            HKEY_CURRENT_USER = 0x80000001,
            HKEY_LOCAL_MACHINE = 0x80000002L,
            HKEY_USERS = 0x80000003L
        }

        private RegNotifyState.RegistryHKEY Convert2RegistryHKEY(RegistryKey key) {
            // Only a root key's name matches; an opened subkey's name such as
            // "HKEY_CURRENT_USER\Software" does not, and throws.
            if (Enum.IsDefined(typeof(RegNotifyState.RegistryHKEY),key.Name))
                return (RegNotifyState.RegistryHKEY)Enum.Parse(typeof(RegNotifyState.RegistryHKEY), key.Name);
            else
                throw new Exception("Unknow RegistryHKey");
        }
    }
}
