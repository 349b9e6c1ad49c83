/*
 * Variable control that fixes its write and validation variable names to the DTM's own and turns
 * off the to-be-written marker and status display. The new properties re-expose both names
 * read-only and hide them from the designer, so designer code cannot overwrite them.
 */
using System.ComponentModel;

using SELBERO.BaseUI.GenericControl;

using SELBERO.PF.CANJ1939.DTM;

namespace SELBERO.PF.CANJ1939.UI.Controls
{
    internal class ctrlDTMVariableControl : ctrlVariableControl
    {
        public ctrlDTMVariableControl()
        {
            base.WriteVariableName = VAR.VarWriteValue.ToString();
            base.ValidationVariableName = VAR.VarValidateVariable.ToString();
            ShowToBeWrittenState = false;
            StatusVisible = enumStatusVisibilty.Never;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string ValidationVariableName
        {
            get { return base.ValidationVariableName; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string WriteVariableName
        {
            get { return base.WriteVariableName; }
        }
    }
}
