using System.Drawing;
using PWID.Enumerations;
using PWID.Interfaces;

namespace PWID.Classes
{
    /// <summary>
    /// An entry an add-in puts into a frame menu; choosing it asks the add-in for the user interface
    /// of <see cref="UserinterfaceType"/> and <see cref="Typinfo"/>.
    /// </summary>
    public class QuaneVelMenuItem
    {
        public QuaneVelMenuItem(bool enabled, string caption, bool isChecked, bool visible, Image image, IQuaneVelProjectNode node,
            QuaneVelEnumUserinterfaceType userinterfaceType, string typinfo)
        {
            Caption = caption;
            UserinterfaceType = userinterfaceType;
            Typinfo = typinfo;
        }

        public string Caption { get; }

        public QuaneVelEnumUserinterfaceType UserinterfaceType { get; }

        public string Typinfo { get; }
    }
}

namespace PWID
{
    /// <summary>
    /// Names the control type an add-in shows for a user interface, and how it is shown; empty when the
    /// add-in has none.
    /// </summary>
    public struct QuaneVelUserInterfaceInformation
    {
        public QuaneVelUserInterfaceInformation(string controlTypeName, QuaneVelEnumWindowDisplayTyp displayTyp)
        {
            ControlTypeName = controlTypeName;
            DisplayTyp = displayTyp;
        }

        public string ControlTypeName { get; }

        public QuaneVelEnumWindowDisplayTyp DisplayTyp { get; }
    }
}
