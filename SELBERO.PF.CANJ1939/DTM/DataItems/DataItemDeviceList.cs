/*
 * Turns a list of J1939 nodes into the item's string value, with one SerializeToCSVLine per node.
 */
using System.Collections.Generic;
using SELBERO.DTM.DataItems;
using SELBERO.PF.CANJ1939.DTM.Communication;

namespace SELBERO.PF.CANJ1939.DTM.DataItems
{
    internal class DataItemDeviceList : DataItem<string>
    {
        DtmMain m_Dtm;

        public DataItemDeviceList(DtmMain dtm, VAR variable)
            : base(variable, "", false)
        {
            m_Dtm = dtm;
        }

        public void RefreshVariable(List<J1939NodeInfo> list)
        {
            string currentViewTabString = "";
            foreach (J1939NodeInfo item in list)
            {
                // The separator goes only between lines. Two nodes give line one, a newline, then
                // line two, with no trailing newline, and an empty list gives an empty string.
                if (currentViewTabString != "")
                {
                    currentViewTabString += "\n";
                }
                currentViewTabString += item.SerializeToCSVLine();
            }
            this.Value = currentViewTabString;
        }

    }
}
