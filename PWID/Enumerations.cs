namespace PWID.Enumerations
{
    /// <summary>
    /// The frame menus an add-in can put entries into.
    /// </summary>
    public enum QuaneVelEnumMenuTyp
    {
        Tools
    }

    /// <summary>
    /// The user interfaces the frame's UI kernel asks add-ins for.
    /// </summary>
    public enum QuaneVelEnumUserinterfaceType
    {
        KernelUIReserved0,
        UpdateManagerAddin
    }

    /// <summary>
    /// How the UI kernel shows a user interface.
    /// </summary>
    public enum QuaneVelEnumWindowDisplayTyp
    {
        Dialog
    }
}
