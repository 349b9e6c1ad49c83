namespace SELBERO.DTM.CommModules
{
    /// <summary>
    /// How a communication module reaches its hardware.
    /// </summary>
    public class CommConfiguration
    {
        /// <summary>
        /// The module drives its own hardware: a child's connect request brings the DTM online.
        /// </summary>
        public bool DirectConnect { get; set; }
    }
}
