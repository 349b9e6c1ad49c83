/*
 * Builds and caches the list of USB-to-CAN adapters and turns it into a pipe-separated
 * "value=label" option string for a port selection item. FactoryGetList asks the CAN master for
 * hardware ids, then names each id by matching it to a USB device with vendor id 08D8 and the same
 * serial. If there is no match, it falls back to a fixed default name. The list lives in a static
 * field and is rebuilt only on request or while it is null. RefreshList runs on construction, on
 * item change and on language change, and writes the options to the port list item.
 */
using System.Collections.Generic;
using SELBERO.DTM.DataItems;
using CodeWrights.CanOpenMaster;
using SELBERO.PF.CanOpen.DTM;
using SELBERO.PF.CanOpen.Dtm.Communication;
using System.Windows.Forms;
using SELBERO.PF.CANJ1939.DTM.Communication.CanMaster;

namespace SELBERO.PF.CanOpen.Dtm.DataItems
{
    internal class DataItemRefreshUSBPortItemList : DataItem<int>
    {
        private static List<CanUSBDeviceInfo> m_CanDeviceList = null;
        /// <summary>
        /// The static cache is shared by all instances, and refresh forces a rebuild. A rebuild
        /// always replaces the list, so a failed hardware query leaves it empty rather than stale.
        /// </summary>
        public static List<CanUSBDeviceInfo> FactoryGetList(bool refresh = false)
        {
            if (refresh || m_CanDeviceList == null)
            {//Vendor ID 08D8 es el de peak
                string[] sHardwares;
                try
                {//solo si hay puertos USB instalados
                    // Any exception from creating the CAN master or reading ids is swallowed and
                    // treated as no hardware present.
                    CanMaster.Can cm = new CanMaster.Can();
                    cm.GetHardwareIds(out sHardwares);
                }
                catch { sHardwares = null; }

                m_CanDeviceList = new List<CanUSBDeviceInfo>();
                // This list is only used to look up display names. An id with no matching USB
                // entry is still added, under the default name.
                List<SELBERO.DTM.USB.USBDeviceInfo> lista = SELBERO.DTM.USB.USBDeviceInfo.FactoryGetList();
                if (sHardwares != null)
                {
                    foreach (var x in sHardwares)
                    {
                        CanUSBDeviceInfo cudi = null;
                        //saco el nombre del dispositivo, si ya no esta conectado el nombre será el de por defecto si esta instalado
                        if (lista != null)
                        {
                            foreach (var y in lista)
                            {
                                if (y.VendorId == "08D8" && y.Serial == x)
                                {
                                    cudi = new CanUSBDeviceInfo(y.Name, y.Serial);
                                    break;
                                }
                            }
                        }
                        if (cudi == null)
                        {
                            cudi = new CanUSBDeviceInfo("VCI4 USB-to-CAN", x);
                        }
                        m_CanDeviceList.Add(cudi);
                    }
                }
            }
            return m_CanDeviceList;
        }

        public static string GetDisplayName(CanUSBDeviceInfo info)
        {
            // For example, name "VCI4 USB-to-CAN" and serial "X1" give "VCI4 USB-to-CAN (X1)".
            return info.Name + " (" + info.Serial + ")";
        }

        private DataItem<string> m_PortItem;
        private DataItem<string> m_PortItemName;
        private DataItem<string> m_PortListItem;
        private DtmBo m_Bo;
        public DataItemRefreshUSBPortItemList(VAR variable, DtmBo bo, DataItem<string> portitem, DataItem<string> portitemname, DataItem<string> portlistitem)
            : base(variable, 0, false)
        {
            m_PortItem = portitem;
            m_PortItemName = portitemname;
            m_PortListItem = portlistitem;

            m_Bo = bo;
            // Fills the port list item immediately, so it has options before any change or
            // language event. This call rescans the hardware.
            OnItemChanged(true);
            m_Bo.DTMModule.Delegates.DelegateLanguageChanged += new CWGenericBase.DelegateLanguageChanged(OnLanguageChanged);
        }

        void OnLanguageChanged(int languageid)
        {
            // Passes false so the cached adapters are reused and only the translated labels are
            // rebuilt.
            RefreshList(false);
        }

        public override void OnItemChanged(bool frompersistentdata)
        {
            RefreshList();
        }

        /// <summary>
        /// With the default refresh=true, the hardware is rescanned. The result always starts with
        /// an entry whose value is empty, meaning "first available port", followed by
        /// "serial=label|" entries.
        /// </summary>
        public void RefreshList(bool refresh = true)
        {
            List<CanUSBDeviceInfo> lista = FactoryGetList(refresh);
            bool found = false;
            string pv = m_PortItem.Value;
            string portlist = "=" + m_Bo.GetLangString(VAR.LabelUseFirstPort.ToString(), "use first available port") + "|";
            // An empty value is the first-port option, which is always present, so no extra entry
            // is needed.
            if (pv == "") { found = true; }//use first availabe port
            else
            {//mira a ver si esta en la lista de puertos disponibles, si no hay que añadirlo
                foreach (var x in lista)
                {
                    if (x.Serial == pv)
                    {
                        found = true; break;
                    }
                }
            }
            //añado el dispositivo en uso por si está desconectado
            if (!found)
            {
                // If the stored port "X1" is not among the adapters, this adds "X1=<stored name>
                // not available|". The current choice therefore stays selectable.
                portlist += pv + "=" + m_PortItemName.Value + " " + m_Bo.GetLangString(VAR.LabelPortNotAvailable.ToString(), "not available") + "|";
            }
            //añado los dispositivos disponibles
            foreach (var x in lista)
            {
                portlist += x.Serial + "=" + GetDisplayName(x) + "|";
            }
            m_PortListItem.Value = portlist;
        }
    }
}
