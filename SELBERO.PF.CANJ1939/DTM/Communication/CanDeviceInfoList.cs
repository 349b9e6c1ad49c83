/*
 * Holds the results of one device scan: the invoke and protocol ids, the callback to report to,
 * and the collected node list. The list is filled only once. SetNodeList copies the nodes in only
 * while State is Init and then moves State to Active, so later calls change nothing. NodeList
 * hands out the internal list itself, not a copy.
 */
using System;
using System.Collections.Generic;

namespace SELBERO.PF.CANJ1939.DTM.Communication
{
    internal class CanDeviceInfoList
    {
        private List<J1939NodeInfo> m_NodeList=new List<J1939NodeInfo>();

        public CanDeviceInfoList(string invokeid, string protid, Action<CanDeviceInfoList> callback)
        {
            InvokeId=invokeid;
            ProtocolId=protid;
            Callback=callback;
            State = enumDeviceInfoListState.Init;
        }

        public void SetNodeList(List<J1939NodeInfo> nodelist)
        {
            // Locking on the list keeps two concurrent callers from both passing the Init check.
            lock (m_NodeList)
            {
                if (this.State == enumDeviceInfoListState.Init)
                {
                    m_NodeList.AddRange(nodelist);
                    this.State = enumDeviceInfoListState.Active;
                }
            }
        }

        public string InvokeId { get; private set; }
        public string ProtocolId { get; private set; }
        public enumDeviceInfoListState State { get; private set; }
        public List<J1939NodeInfo> NodeList { get { return m_NodeList; } }
        public Action<CanDeviceInfoList> Callback { get; private set; }
    }
}
