/*
 * Pairs a node id with a baud rate, and both properties can still be set after construction.
 */
namespace SELBERO.PF.CANJ1939.DTM.DataItems
{
    internal class AddressInfo
    {
        public AddressInfo(byte nodeid, int baudrate)
        {
            this.NodeId=nodeid;
            this.Baudrate=baudrate;
        }

        public byte NodeId { get; set; }
        public int Baudrate { get; set; }
    }

}
