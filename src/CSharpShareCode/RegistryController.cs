using Microsoft.Win32;

namespace CSharpShareCode
{
    /// <summary>
    /// Reads values under one registry root. A key is "subKey:valueName"; a leading '*' makes the
    /// subkey absolute from the root, otherwise it is taken under baseSubKey.
    /// </summary>
    public class RegistryController
    {
        private RegistryKey m_root;

        public RegistryController(RegistryKey root)
        {
            m_root = root;
        }

        public string LoadString(string key, string baseSubKey, string defaultValue)
        {
            string path = key.StartsWith("*") ? key.Substring(1) : baseSubKey + "\\" + key;
            int colon = path.LastIndexOf(':');
            using (RegistryKey subKey = m_root.OpenSubKey(path.Substring(0, colon), false))
            {
                object value = (subKey == null) ? null : subKey.GetValue(path.Substring(colon + 1));
                return (value == null) ? defaultValue : value.ToString();
            }
        }
    }
}
