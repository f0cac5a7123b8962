/*
 * Persists window sizes, positions, integers and strings as named values of one subkey of
 * HKEY_CURRENT_USER. Every load opens the subkey read-only and falls back to the caller's default
 * when the subkey or the value is absent. Every save creates the subkey if needed, writes one
 * value and flushes it. Sizes and points are split into two values with suffixed names, and they
 * load only when both halves parse as integers.
 */
using System.Drawing;
using Microsoft.Win32;

namespace CSharpShareCode
{
    /// <summary>
    /// IStorage kept as values of one registry subkey under HKEY_CURRENT_USER. A point and a size
    /// stored under the same key, such as "Go9Stat", live in separate values.
    /// </summary>
    public class RegistryStorage : IStorage
    {
        public delegate void RegistryChangeNotify(string keyName);

        private string m_subKey;

        public RegistryStorage(string subKey)
        {
            m_subKey = subKey;
        }

        /// <summary>
        /// Returns null both when the subkey does not exist and when the value is missing, so
        /// callers treat the two cases alike.
        /// </summary>
        private object Load(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_subKey, false))
            {
                return (key == null) ? null : key.GetValue(name);
            }
        }

        /// <summary>
        /// CreateSubKey opens the subkey for writing and creates it on the first save; Flush writes
        /// the value out at once rather than leaving it to the system.
        /// </summary>
        private void Save(string name, object value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(m_subKey))
            {
                key.SetValue(name, value);
                key.Flush();
            }
        }

        /// <summary>
        /// Parses the stored value's text, so a DWORD 42 and the string "42" both read as 42; any
        /// other text gives null.
        /// </summary>
        private int? LoadInt(string name)
        {
            int result;
            object value = Load(name);
            if (value != null && int.TryParse(value.ToString(), out result))
                return result;
            return null;
        }

        public void SaveSize(string key, int width, int height)
        {
            Save(key + ".Width", width);
            Save(key + ".Height", height);
        }

        public Size LoadSize(string key, DefaultSizeDelegate defaultSize)
        {
            // With key "Go9Stat", reads Go9Stat.Width and Go9Stat.Height; if either is missing or
            // not a number, the whole size comes from defaultSize.
            int? width = LoadInt(key + ".Width"), height = LoadInt(key + ".Height");
            return (width.HasValue && height.HasValue) ? new Size(width.Value, height.Value) : defaultSize();
        }

        public void SavePoint(string key, int x, int y)
        {
            Save(key + ".X", x);
            Save(key + ".Y", y);
        }

        public Point LoadPoint(string key, DefaultPointDelegate defaultPoint)
        {
            int? x = LoadInt(key + ".X"), y = LoadInt(key + ".Y");
            return (x.HasValue && y.HasValue) ? new Point(x.Value, y.Value) : defaultPoint();
        }

        public void SaveInteger(string key, int value)
        {
            Save(key, value);
        }

        public int LoadInteger(string key, int defaultInt)
        {
            return LoadInt(key) ?? defaultInt;
        }

        public string LoadString(string key, string defaultString)
        {
            object value = Load(key);
            return (value == null) ? defaultString : value.ToString();
        }

        public void SaveString(string key, string value)
        {
            Save(key, value);
        }
    }
}
