/*
 * Publishes the scanned CAN devices as one string value. RefreshVariable turns each CanDeviceInfo
 * into a quoted CSV line with DeviceInfo.ConvertToCSVLine, joins the lines with newlines and
 * assigns the result to Value in one step.
 */
namespace SELBERO.PF.CanOpen.Dtm.DataItems
{
    using System;
    using System.Collections.Generic;

    using SELBERO.DTM.General;
    using SELBERO.DTM.General.ExtensionMethods;

    using SELBERO.DTM.DataItems;
    using SELBERO.DTM.Dtm;
    using SELBERO.PF.CanOpen.DTM;
    using Jigfdt.Fdt100;
    using SELBERO.PF.CanOpen.Dtm.Communication;

    internal class DataItemDeviceList : DataItem<String>
    {
        private DtmMain m_Dtm;

        public DataItemDeviceList(DtmMain dtm, VAR variable)
            : base(variable, "", false)
        {
            m_Dtm = dtm;
        }
        public void RefreshVariable(List<SELBERO.PF.CanOpen.Dtm.Communication.CanDeviceInfo> list)
        {
            String value = "";

            foreach (SELBERO.PF.CanOpen.Dtm.Communication.CanDeviceInfo item in list)
            {
                 // A newline is added only between lines, so two devices give "line1\nline2" with
                 // no trailing newline, and an empty list sets Value to an empty string.
                 if (value != "")
                 {
                     value += "\n";
                 }
                 value += DeviceInfo.ConvertToCSVLine(item);
            }
            Value = value;
        }
    }    
}
