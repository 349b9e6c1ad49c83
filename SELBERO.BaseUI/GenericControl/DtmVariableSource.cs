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
    public class DtmVariableSource : VariableSource, IDisposable
    {
        private readonly BaseBo m_Bo;
        private readonly EventHandler m_ItemChanged;

        public DtmVariableSource(BaseBo bo)
        {
            m_Bo = bo;
            m_ItemChanged = (s, e) => OnVariableChanged(((DataItem)s).Name);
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
                OnConnectionChanged(state == enumOnlineState.DeviceReady);
            }
        }

        public override bool Connected => m_Bo.IsCommunicationSet;

        public override string LanguageId => m_Bo.DTMModule.LanguageId.ToString(CultureInfo.InvariantCulture);

        public override bool Exists(string name)
        {
            return !string.IsNullOrEmpty(name) && m_Bo.GetDataItem(name) != null;
        }

        public override object GetValue(string name)
        {
            return m_Bo.GetDataItem(name).ObjectValue;
        }

        public override void SetValue(enumDataset dataset, string name, object value)
        {
            DataItem item = m_Bo.GetDataItem(name);
            if (item != null)
            {
                m_Bo.WriteGUIValue(DATASET.Offline, item.ObjectId, value);
            }
        }

        public override string GetLabel(string name)
        {
            string text = m_Bo.GetLangString(name, "");
            return text.Length == 0 ? null : text;
        }

        public override List<EnumItem> GetEnumItems(string name)
        {
            return EnumItem.Parse(m_Bo.GetLangString(name + ".EnumItems", ""));
        }

        public override bool IsVisible(string name)
        {
            return m_Bo.GetDataItem(name).IsVisible;
        }

        /// <summary>
        /// Settings of the offline dataset are read-only while connected; bus actions only work connected.
        /// </summary>
        public override bool IsReadOnly(string name)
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

        public override string GetUnit(string name)
        {
            return m_Bo.GetDataItem(name).Unit;
        }
    }
}
