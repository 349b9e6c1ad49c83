/*
 * Keeps the list of CAN USB interfaces and turns it into the enum string a port selector shows.
 * FactoryGetList caches the device list in a static field shared by every instance and by
 * DataItemUSBPort, and rebuilds it only on request or on first use. RefreshList combines that list
 * with the stored serial and its saved name into value=label pairs separated by '|' and writes
 * them to the port-list item. It rescans hardware on construction and on item changes, but only
 * relabels on language changes.
 */
using System.Collections.Generic;
using SELBERO.DTM.General;
using SELBERO.DTM.DataItems;
using SELBERO.PF.CANJ1939.DTM.Communication;

using SELBERO.PF.CANJ1939.DTM.Communication.CanMaster;

namespace SELBERO.PF.CANJ1939.DTM.DataItems
{
    internal class DataItemRefreshUSBPortItemList : DataItem<int>
    {
        static List<CanUSBDeviceInfo> m_CanDeviceList = null;
        DataItem<string> m_PortItem;
        DataItem<string> m_PortItemName;
        DataItem<string> m_PortListItem;
        DtmBo m_Bo;

        static public List<CanUSBDeviceInfo> FactoryGetList(bool refresh = false)
        {
            // A rebuild replaces the cached list even when the driver call fails, and in that case
            // the new list is empty.
            if (refresh || m_CanDeviceList == null)
            {
                string[] hardwareids = null;
                try
                {
                    SELBERO.PF.CANJ1939.DTM.Communication.CanMaster.Can drv = new SELBERO.PF.CANJ1939.DTM.Communication.CanMaster.Can();
                    drv.GetHardwareIds(out hardwareids);
                }
                catch { }
                m_CanDeviceList = new List<CanUSBDeviceInfo>();
                List<USBDeviceInfo> usblist = USBDeviceInfo.FactoryGetList();
                if (hardwareids != null)
                {
                    foreach (string serial in hardwareids)
                    {
                        CanUSBDeviceInfo info = null;
                        if (usblist!=null) {
                            foreach (var item in usblist)
                            {
                                // A USB entry with this vendor id and the same serial supplies the
                                // display name, and when none matches a fixed default name is
                                // used.
                                if (item.VendorId == "08D8" && item.Serial == serial)
                                {
                                    info = new CanUSBDeviceInfo(item.Name, item.Serial);
                                    break;
                                }
                            }
                        }
                        if (info == null)
                        {
                            //VCI4 USB-to-CAN
                            info = new CanUSBDeviceInfo("VCI4 USB-to-CAN" ,serial);
                        }
                        m_CanDeviceList.Add(info);
                    }
                }
            }

            return m_CanDeviceList;
        }

        static public string GetDisplayName(CanUSBDeviceInfo info)
        {
            // Gives Name (Serial), so a device named X with serial 123 shows as X (123).
            return info.Name+" ("+info.Serial+")";
        }

        public DataItemRefreshUSBPortItemList(VAR variable, DtmBo bo, DataItem<string> portitem, DataItem<string> portitemname, DataItem<string> portlistitem)
            : base(variable, 0, false)
        {
            m_PortItem = portitem;
            m_PortItemName = portitemname;
            m_PortListItem = portlistitem;
            m_Bo = bo;
            // Fills the list once at construction, with a hardware rescan, before the language
            // handler is attached.
            OnItemChanged(true);
            m_Bo.DTMModule.Delegates.DelegateLanguageChanged += OnLanguageChanged;
        }

        private void OnLanguageChanged(int languageid)
        {
            // Labels depend on the language, so the list is rebuilt from the cached devices
            // without asking the driver again.
            RefreshList(false);
        }

        public override void OnItemChanged(bool frompersistentdata)
        {
            RefreshList();
        }

        public void RefreshList(bool refresh=true)
        {
            var list = FactoryGetList(refresh);
            bool portavailable = false;

            string serial = m_PortItem.Value;

            // The first entry has an empty value and means no fixed port, and an empty stored
            // serial always counts as available.
            string valuestring = "=" + m_Bo.GetLangString(VAR.LabelUseFirstPort.ToString(),"use first available port") + "|";
            if (serial=="") {
                portavailable = true;
            }
            else
            {
                foreach (var item in list)
                {
                    if (item.Serial == serial)
                    {
                        portavailable = true;
                        break;
                    }
                }
            }
            // A stored serial that is no longer present stays selectable, shown with its saved
            // name and a not-available label. For example, stored A1 with one device B2 named X
            // gives '=use first available port|A1=(saved name) not available|B2=X (B2)|'.
            if (!portavailable)
            {
                valuestring += serial + "=" + m_PortItemName.Value + " " + m_Bo.GetLangString(VAR.LabelPortNotAvailable.ToString(), "not available") + "|";
            }

            foreach (var item in list)
            {
                valuestring += item.Serial + "=" + GetDisplayName(item) + "|";
            }
            m_PortListItem.Value = valuestring;
        }

    }
}
