using Microsoft.Win32;

namespace PWUtil5
{
    /// <summary>
    /// Reads the frame's settings from the registry.
    /// </summary>
    public static class clsRegistry
    {
        /// <summary>
        /// The value under hive\keyPath\subKey as text; defaultValue where the key or the value is missing.
        /// </summary>
        public static string GetRegValueString(RegistryKey hive, string keyPath, string subKey, string valueName, string defaultValue)
        {
            string path = string.IsNullOrEmpty(subKey) ? keyPath : keyPath + "\\" + subKey;
            using (RegistryKey key = hive.OpenSubKey(path))
            {
                object value = key?.GetValue(valueName);
                return value == null ? defaultValue : value.ToString();
            }
        }
    }
}
