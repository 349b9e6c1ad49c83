using System;
using System.Collections.Generic;

namespace SELBERO.BaseUI.Classes
{
    /// <summary>
    /// One entry of a variable's enumeration: its key as written, its number and its text.
    /// </summary>
    public class EnumItem
    {
        public EnumItem(string key, string text, int id)
        {
            Key = key;
            Text = text;
            Id = id;
        }

        public string Key { get; }

        public string Text { get; }

        public int Id { get; }

        /// <summary>
        /// Reads an item list written as "key=text|key=text|"; an item without '=' is its own text.
        /// </summary>
        public static List<EnumItem> Parse(string items)
        {
            var list = new List<EnumItem>();
            foreach (string entry in (items ?? "").Split('|'))
            {
                if (entry.Length == 0)
                {
                    continue;
                }
                int pos = entry.IndexOf('=');
                string key = pos < 0 ? entry : entry.Substring(0, pos);
                string text = pos < 0 ? entry : entry.Substring(pos + 1);
                list.Add(new EnumItem(key, text, int.TryParse(key, out int id) ? id : list.Count));
            }
            return list;
        }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// A display's view of one DTM variable: its value, label and enumeration items as last read.
    /// </summary>
    public class UIDataItem
    {
        internal UIDataItem(string variableName)
        {
            VariableName = variableName;
        }

        public string VariableName { get; }

        public object Value { get; internal set; }

        public string Label { get; internal set; }

        public List<EnumItem> EnumItemList { get; internal set; } = new List<EnumItem>();
    }
}

namespace SELBERO.Language
{
    /// <summary>
    /// The label lookup of the dialogs: a text for a name in a language, else the given default.
    /// </summary>
    public class DianavLoc
    {
        private readonly Func<string, string> m_Lookup;

        public DianavLoc(Func<string, string> lookup)
        {
            m_Lookup = lookup;
        }

        public string GetLabel(string name, string languageId, string defaultText, string context)
        {
            string text = m_Lookup(name);
            return string.IsNullOrEmpty(text) ? defaultText : text;
        }
    }
}
