using System;
using System.Globalization;
using System.Text;

namespace SELBERO.DTM.General
{
    /// <summary>
    /// Conversions between bytes, numbers and their texts; numbers may be written decimal or with
    /// a 0x prefix, and text that does not parse gives the default value.
    /// </summary>
    public static class ToolFunctions
    {
        #region Conversions
        public static string ByteToHexString(byte[] data)
        {
            if (data == null)
                return "";

            var text = new StringBuilder(data.Length * 3);
            foreach (var b in data)
            {
                if (text.Length > 0) text.Append(' ');
                text.Append(b.ToString("X2"));
            }

            return text.ToString();
        }

        public static uint ToUInt(string value, uint defaultvalue = 0)
        {
            ulong result;
            return ParseNumber(value, out result) && result <= uint.MaxValue ? (uint)result : defaultvalue;
        }

        public static int ToInt(string value, int defaultvalue = 0)
        {
            ulong result;
            return ParseNumber(value, out result) && result <= int.MaxValue ? (int)result : defaultvalue;
        }

        public static ushort ToUShort(string value, ushort defaultvalue = 0)
        {
            ulong result;
            return ParseNumber(value, out result) && result <= ushort.MaxValue ? (ushort)result : defaultvalue;
        }

        /// <summary>
        /// The enum member named by the text (case ignored), or the default when no member has that name.
        /// </summary>
        public static T ParseEnum<T>(string value, T defaultvalue) where T : struct
        {
            T result;
            return Enum.TryParse(value, true, out result) && Enum.IsDefined(typeof(T), result) ? result : defaultvalue;
        }

        public static byte ToByte(string value, byte defaultvalue = 0)
        {
            ulong result;
            return ParseNumber(value, out result) && result <= byte.MaxValue ? (byte)result : defaultvalue;
        }

        private static bool ParseNumber(string value, out ulong result)
        {
            result = 0;
            if (value == null)
                return false;

            value = value.Trim();
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return ulong.TryParse(value.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out result);

            return ulong.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out result);
        }
        #endregion

        #region Registry
        /// <summary>
        /// The text value under the key path below root, or the default when the key or value is missing.
        /// </summary>
        public static string GetRegValue(Microsoft.Win32.RegistryKey root, string path, string name, string defaultvalue)
        {
            using (Microsoft.Win32.RegistryKey key = root.OpenSubKey(path))
            {
                return key == null ? defaultvalue : Convert.ToString(key.GetValue(name, defaultvalue), CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Stores the text value under the key path below root, creating the key when missing.
        /// </summary>
        public static void SetRegValue(Microsoft.Win32.RegistryKey root, string path, string name, string value)
        {
            using (Microsoft.Win32.RegistryKey key = root.CreateSubKey(path))
            {
                key.SetValue(name, value);
            }
        }
        #endregion
    }
}
