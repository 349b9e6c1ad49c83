/*
 * Holds the selected USB port serial and keeps a companion port-name item in step with it. Only
 * changes that do not come from persistent data rename the port, so a stored name survives
 * loading.
 */
using System;

using SELBERO.DTM;
using SELBERO.DTM.DataItems;
using CWGenericBase;
using SELBERO.PF.CANJ1939.DTM.Communication;
using SELBERO.PF.CANJ1939.DTM.Communication.CanMaster;
using Jigfdt.Fdt100;

namespace SELBERO.PF.CANJ1939.DTM.DataItems
{
    internal class DataItemUSBPort : DataItem<string>
    {
        DataItem<string> m_PortName;

        public DataItemUSBPort(VAR variable, DataItem<string> portname)
            : base(variable, "", true)
        {
            m_PortName=portname;
        }


        public override void OnItemChanged(bool frompersistentdata)
        {
            if (!frompersistentdata)
            {
                string serial=Value;
                if (String.IsNullOrEmpty(serial))
                {
                    m_PortName.Value = "";
                    return;
                }

                // Uses the cached device list without rescanning. An unknown serial gets the name
                // USB Port (serial), for example USB Port (123).
                var list = DataItemRefreshUSBPortItemList.FactoryGetList();

                string devname = "USB Port (" + serial + ")";
                foreach (var item in list)
                {
                    if (item.Serial == serial)
                    {
                        devname = DataItemRefreshUSBPortItemList.GetDisplayName(item);
                        break;
                    }
                }
                m_PortName.Value = devname;
            }
        }
    }
}
