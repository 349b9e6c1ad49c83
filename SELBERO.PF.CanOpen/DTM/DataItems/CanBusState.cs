namespace SELBERO.PF.CanOpen.Dtm.DataItems
{
    /// <summary>
    /// Values of the bus state variable.
    /// </summary>
    internal enum CanBusState
    {
        Unknown,
        On,
        Off,
        Passive,
        Unchanged
    }
}
