using System;
using System.ComponentModel;

namespace SELBERO.DTM.General.ExtensionMethods
{
    /// <summary>
    /// Extension forms of the general helpers.
    /// </summary>
    public static class ExtensionMethods
    {
        public static string ByteToHexString(this byte[] data)
        {
            return ToolFunctions.ByteToHexString(data);
        }

        /// <summary>
        /// The text of the value's [Description], or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0)
                    return attributes[0].Description;
            }

            return value.ToString();
        }
    }
}
