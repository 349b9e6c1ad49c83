/*
 * Bundles a node id, a communication reference and the delegate that receives the TransactionInfo
 * response. All three are set once in the constructor and are read-only afterwards.
 */
using System;

using SELBERO.DTM;
using SELBERO.DTM.Communication;

namespace SELBERO.PF.CANJ1939.DTM.Communication
{
    internal class CanEMCYInfo
    {
        public CanEMCYInfo(byte nodeid, string commref, Action<TransactionInfo> responsedelegate)
        {
            NodeId = nodeid;
            CommRef = commref;
            ResponseDelegate = responsedelegate;
        }

        public byte NodeId { get; private set; }
        public string CommRef { get; private set; }
        public Action<TransactionInfo> ResponseDelegate { get; private set; }

    }
}
