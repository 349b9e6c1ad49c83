namespace FSCanCommunication
{
    /// <summary>
    /// Communication XML of a J1939 channel: the same requests as CAN, where the node id is the
    /// J1939 address and SDO upload and download are cam21 read and write.
    /// </summary>
    public class CanJ1939XMLConverter : CanXMLConverter
    {
        public CanJ1939XMLConverter(string systemTag)
            : base(systemTag)
        {
        }
    }
}
