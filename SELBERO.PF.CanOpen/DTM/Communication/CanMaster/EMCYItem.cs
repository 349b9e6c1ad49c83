/*
 * Holds one emergency message as it was received: the sending node, its error code, its error
 * register and any additional bytes. The constructor sets all four values, and they are read-only
 * from outside.
 */
namespace SELBERO.PF.CanOpen.Dtm.Communication.CanMaster
{
    /// <summary>
    /// One emergency message received from a node.
    /// </summary>
    public class EMCYItem
    {
        public EMCYItem(byte nodeid, ushort errorcode, byte errorregister, byte[] additionalerrorbytes)
        {
            NodeId = nodeid;
            ErrorCode = errorcode;
            ErrorRegister = errorregister;
            // The array passed in is kept as is, so later changes to it by the caller show here.
            AdditionalErrorBytes = additionalerrorbytes;
        }

        public byte NodeId { get; private set; }
        public ushort ErrorCode { get; private set; }
        public byte ErrorRegister { get; private set; }
        public byte[] AdditionalErrorBytes { get; private set; }
    }
}
