namespace CanMaster
{
    /// <summary>
    /// Base of the items a Collection holds: data received from one node.
    /// </summary>
    public class Data
    {
        public byte NodeId { get; set; }
    }
}
