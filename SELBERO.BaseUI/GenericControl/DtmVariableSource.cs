using System;
using System.Collections.Generic;
using System.Globalization;
using CWBaseDefinitions;
using SELBERO.BaseUI.Classes;
using SELBERO.DTM.BusinessObject;
using SELBERO.DTM.Communication;
using SELBERO.DTM.DataItems;

namespace SELBERO.BaseUI.GenericControl.BaseData
{
    /// <summary>
    /// The data items of a DTM's business object as the displays see them: labels and enumeration items
    /// from the DTM's language table ("&lt;name&gt;.EnumItems" = "key=text|..."), writes through WriteGUIValue.
    /// </summary>
    public class DtmVariableSource : IDisposable
    {
        private readonly BaseBo m_Bo;
        private readonly EventHandler m_ItemChanged;

        /// <summary>
        /// Raised (on any thread) when a variable's value or state changed.
        /// </summary>
        public event Action<string> VariableChanged;

        /// <summary>
        /// Raised when the DTM goes online (true) or offline.
        /// </summary>
        public event Action<bool> ConnectionChanged;

        public DtmVariableSource(BaseBo bo)
        {
            m_Bo = bo;
            m_ItemChanged = (s, e) => VariableChanged?.Invoke(((DataItem)s).Name);
            foreach (DataItem item in bo.DataItems)
            {
                item.ValueChanged += m_ItemChanged;
                item.AttributeChanged += m_ItemChanged;
            }
            bo.CommModule.OnlineStateChanged += CommModule_OnlineStateChanged;
        }

        /// <summary>
        /// Stops following the DTM once its GUI is closed.
        /// </summary>
        public void Dispose()
        {
            foreach (DataItem item in m_Bo.DataItems)
            {
                item.ValueChanged -= m_ItemChanged;
                item.AttributeChanged -= m_ItemChanged;
            }
            m_Bo.CommModule.OnlineStateChanged -= CommModule_OnlineStateChanged;
        }

        private void CommModule_OnlineStateChanged(enumOnlineState state)
        {
            if (state == enumOnlineState.DeviceReady || state == enumOnlineState.DeviceOffline)
            {
                ConnectionChanged?.Invoke(state == enumOnlineState.DeviceReady);
            }
        }

        public bool Connected => m_Bo.IsCommunicationSet;

        public string LanguageId => m_Bo.DTMModule.LanguageId.ToString(CultureInfo.InvariantCulture);

        public bool Exists(string name)
        {
            return !string.IsNullOrEmpty(name) && m_Bo.GetDataItem(name) != null;
        }

        public object GetValue(string name)
        {
            return m_Bo.GetDataItem(name).ObjectValue;
        }

        public void SetValue(string name, object value)
        {
            DataItem item = m_Bo.GetDataItem(name);
            if (item != null)
            {
                m_Bo.WriteGUIValue(DATASET.Offline, item.ObjectId, value);
            }
        }

        /// <summary>
        /// The label text of a variable, or null when the language table has none.
        /// </summary>
        public string GetLabel(string name)
        {
            string text = m_Bo.GetLangString(name, "");
            return text.Length == 0 ? null : text;
        }

        public List<EnumItem> GetEnumItems(string name)
        {
            return EnumItem.Parse(m_Bo.GetLangString(name + ".EnumItems", ""));
        }

        public bool IsVisible(string name)
        {
            return m_Bo.GetDataItem(name).IsVisible;
        }

        /// <summary>
        /// Settings of the offline dataset are read-only while connected; bus actions only work connected.
        /// </summary>
        public bool IsReadOnly(string name)
        {
            DataItem item = m_Bo.GetDataItem(name);
            switch (item.ReadOnlyOffline)
            {
                case enumReadOnlyHandling.ReadOnlyWhenOffline:
                    return Connected;
                case enumReadOnlyHandling.ReadOnlyWhenNoCommDtm:
                    return !Connected;
                default:
                    return !item.IsEnabledOffline;
            }
        }

        public string GetUnit(string name)
        {
            return m_Bo.GetDataItem(name).Unit;
        }
    }
}
