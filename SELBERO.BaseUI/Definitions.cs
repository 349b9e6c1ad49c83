namespace SELBERO.BaseUI
{
    /// <summary>
    /// The dataset a display reads and writes. The names the two DTMs use for one dataset are aliases.
    /// </summary>
    public enum enumDataset
    {
        DefaultDataSet = 0,
        UserDataset = 0,
        DeviceInformation = 1,
        MAIN = 1,
        DEVICE = 1,
        Process = 2,
        LocalParameter_SettingUI = 2
    }

    /// <summary>
    /// When an edited value is written: on leaving the field (or Enter), or on every change.
    /// </summary>
    public enum enumWriteValueMode
    {
        WriteOnLostFocus = 0,
        WriteOnFocusLost = 0,
        FSDTM = 0,
        WRITE_AND_HIGHLIGHT = 0,
        enumOnEnterOrLeave = 0,
        OnValueChanged = 1
    }

    public enum enumLabelUsage
    {
        LABEL = 0,
        enumleft = 0
    }
}

namespace SELBERO.BaseUI.General
{
    /// <summary>
    /// Callback of a display for a changed attribute of a data item.
    /// </summary>
    public delegate void Action<T1, T2>(T1 item, T2 attribute);
}

namespace SELBERO.BaseUI.Classes
{
    /// <summary>
    /// The attribute of a data item that changed: its value, its label or its enumeration items.
    /// </summary>
    public enum enumVarAttribute
    {
        Value = 0,
        Varin = 0,
        enValue = 0,
        value = 0,
        Label = 1,
        enEvent = 1,
        Variant = 2,
        Enumvar = 2
    }
}

namespace SELBERO.BaseUI.GenericControl
{
    public enum enumStatusVisibilty
    {
        Never = 0,
        NOSTATUS = 0,
        LABEL = 0,
        VarLabel = 1,
        ReadOnly = 1
    }

    public enum enumSDKShowEnumItems
    {
        TextOnly = 0,
        ShowTextOnly = 0,
        ValueAndTag = 1,
        VALUE = 1,
        NAME = 2
    }

    /// <summary>
    /// The editor of a variable control. AUTO and ComboBox take a combo box when the variable has
    /// enumeration items, else a text box.
    /// </summary>
    public enum enumVariableControlType
    {
        AUTO = 0,
        ComboBox = 1,
        EDIT = 1,
        TextBox = 2,
        READONLY_LABEL = 2,
        Label = 3,
        enumLabelWValue = 3,
        BUTTON = 4
    }

    public enum EnumBaseLabelType
    {
        Output = 0,
        WarningFatal = 0,
        LABEL_LEFTALIGN_BOLD = 1
    }
}

namespace SELBERO.PF.BaseUi.UI.Container
{
    public enum enumTreeSymbol
    {
        Device = 0,
        GROUP = 0,
        DisplayDevice = 1,
        INFORMATION = 1,
        DisplayLibrary = 2,
        CONFIGURATION = 2,
        DisplayPower = 3,
        TUNE = 3
    }
}

namespace SELBERO.PF.BaseUi.Classes
{
    public enum enumTileItemValueType
    {
        DISPLAY
    }

    /// <summary>
    /// A value shown with a tree entry of the configuration container.
    /// </summary>
    public class clsTileDescriptionItem
    {
        public clsTileDescriptionItem(SELBERO.BaseUI.enumDataset dataset, string variableName)
            : this(dataset, variableName, enumTileItemValueType.DISPLAY, true)
        {
        }

        public clsTileDescriptionItem(SELBERO.BaseUI.enumDataset dataset, string variableName, enumTileItemValueType valueType, bool visible)
        {
            VariableName = variableName;
            Visible = visible;
        }

        public string VariableName { get; }

        public bool Visible { get; }
    }
}
