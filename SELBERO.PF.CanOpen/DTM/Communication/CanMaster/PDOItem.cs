namespace SELBERO.PF.CanOpen.Dtm.Communication.CanMaster
{
    /// <summary>
    /// One local receive-PDO slot: the node mapped to it (0 = free), the mapped byte count and the
    /// bytes last received.
    /// </summary>
    public class PDOItem
    {
        public PDOItem(int pdoindex)
        {
            PDOIndex = pdoindex;
        }

        public int PDOIndex { get; private set; }
        public byte NodeId { get; set; }
        public int ByteLength { get; set; }
        public byte[] Data { get; set; }
    }
}
