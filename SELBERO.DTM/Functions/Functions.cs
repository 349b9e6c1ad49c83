using System;
using SELBERO.DTM.BusinessObject;

namespace SELBERO.DTM.Functions
{
    /// <summary>
    /// Standard function ids.
    /// </summary>
    public enum enumFunctionTypes
    {
        UIStandard = 100,
        ActionShowHelp = 190,
        UIUser = 200
    }

    public enum enumUIStandardType
    {
        Dynamic,
        TopMenu = Dynamic
    }

    /// <summary>
    /// A function the DTM offers to the frame (FDT function id, menu label, GUI ProgId).
    /// </summary>
    public abstract class BaseFunction
    {
        protected BaseFunction(int id, string guiProgId, Enum menuLabel)
        {
            Id = id;
            GuiProgId = guiProgId;
            MenuLabel = menuLabel;
            IsVisible = true;
        }

        public int Id { get; private set; }

        public string GuiProgId { get; private set; }

        public Enum MenuLabel { get; private set; }

        public bool IsVisible { get; set; }

        /// <summary>The print menu the function prints.</summary>
        public Enum PrintVariable { get; set; }
    }

    /// <summary>
    /// The DTM's main GUI (its configuration window).
    /// </summary>
    public class UIStandardFunction : BaseFunction
    {
        public UIStandardFunction(int id, string guiProgId, enumUIStandardType type)
            : base(id, guiProgId, null)
        {
        }
    }

    /// <summary>
    /// A further GUI of the DTM with its own menu entry.
    /// </summary>
    public class UIUserFunction : BaseFunction
    {
        public UIUserFunction(int id, string guiProgId, Enum menuLabel)
            : base(id, guiProgId, menuLabel)
        {
        }
    }

    /// <summary>
    /// Shows the help file held by a data item.
    /// </summary>
    public class ActionShowHelp : BaseFunction
    {
        private readonly BaseBo m_Bo;
        private readonly Enum m_HelpFileVariable;

        public ActionShowHelp(int id, BaseBo bo, Enum menuLabel, Enum helpFileVariable)
            : base(id, null, menuLabel)
        {
            m_Bo = bo;
            m_HelpFileVariable = helpFileVariable;
        }

        public string HelpFile
        {
            get { return m_Bo.GetDataItem(m_HelpFileVariable).ValueString; }
        }
    }
}
