/*
 * Keeps a readable port name in step with the selected USB port serial. On a user change, but not
 * when loading persisted data, an empty value clears the name. Otherwise the cached adapter list
 * is searched by serial, giving either the adapter's display name or "USB Port (serial)" when no
 * adapter matches.
 */
using System.Collections.Generic;
using SELBERO.DTM.DataItems;
using System.Windows.Forms;
using SELBERO.PF.CanOpen.DTM;
using SELBERO.PF.CanOpen.Dtm.Communication;
using SELBERO.PF.CANJ1939.DTM.Communication.CanMaster;

namespace SELBERO.PF.CanOpen.Dtm.DataItems
{
    internal class DataItemUSBPort : DataItem<string>
    {
        private DataItem<string> m_PortName;

        public DataItemUSBPort(VAR variable, DataItem<string> portname)
            :base(variable,"",true)
        { 
            m_PortName = portname;
        }

        public override void OnItemChanged(bool frompersistentdata)
        {
            if (!frompersistentdata)
            {
                string pv = this.Value;
                if (string.IsNullOrEmpty(pv)) { m_PortName.Value = ""; return; }

                // Called without refresh, so the hardware is scanned only if no list has been
                // cached yet.
                List<CanUSBDeviceInfo> lista = DataItemRefreshUSBPortItemList.FactoryGetList();
                string portname = "USB Port (" + pv + ")";
                foreach (var x in lista)
                {
                    if (x.Serial == pv)
                    {
                        portname = DataItemRefreshUSBPortItemList.GetDisplayName(x);
                        break;
                    }
                }
                m_PortName.Value = portname;
            }
        }
    }
}
