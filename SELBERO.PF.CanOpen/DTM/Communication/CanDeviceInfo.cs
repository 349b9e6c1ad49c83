using System;
using static nCANopen.CANopen;

namespace SELBERO.PF.CanOpen.Dtm.Communication
{
    /// <summary>
    /// One node on the bus: its node id (255 while unconfigured), its identity as decimal texts and
    /// its last reported error-control and NMT states.
    /// </summary>
    public partial class CanDeviceInfo
    {
        private bool m_Valid;

        public CanDeviceInfo(byte nodeid)
        {
            NodeId = nodeid;
            VendorId = "";
            Productcode = "";
            RevisionId = "";
            Serial = "";
            DeviceName = "";
        }

        public CanDeviceInfo(byte nodeid, string vendorid, string productcode, string revision, string serial)
            : this(nodeid)
        {
            VendorId = vendorid;
            Productcode = productcode;
            RevisionId = revision;
            Serial = serial;
            m_Valid = true;
        }

        /// <summary>
        /// Raised when the node's identity becomes known.
        /// </summary>
        public event EventHandler StateChanged;

        public byte NodeId { get; set; }
        public string VendorId { get; set; }
        public string Productcode { get; set; }
        public string RevisionId { get; set; }
        public string Serial { get; set; }
        public string DeviceName { get; set; }
        public CO_ERRCTRL_T NodeState { get; set; }
        public CO_NMT_STATE_T NMTState { get; set; }

        /// <summary>
        /// True while the node sends heartbeats in a known NMT state.
        /// </summary>
        public bool Heartbeat
        {
            get { return NodeState != CO_ERRCTRL_T.CO_ERRCTRL_HB_FAILED && NMTState != CO_NMT_STATE_T.CO_NMT_STATE_UNKNOWN; }
        }

        /// <summary>
        /// True once the identity has been read.
        /// </summary>
        public bool Valid
        {
            get { return m_Valid; }
            set
            {
                if (m_Valid == value)
                    return;
                m_Valid = value;
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
