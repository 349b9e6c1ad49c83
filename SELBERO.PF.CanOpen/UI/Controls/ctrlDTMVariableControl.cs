/*
 * A variable control fixed to the DTM's own write and validation variables, with status display
 * and pending-write state turned off.
 */
using System.ComponentModel;
using SELBERO.BaseUI.GenericControl;
using SELBERO.PF.CanOpen.DTM;

namespace SELBERO.PF.CanOpen.UI.Controls
{
    internal class ctrlDTMVariableControl : ctrlVariableControl
    {
        public ctrlDTMVariableControl()
        {
            base.WriteVariableName = VAR.VarWriteValue.ToString();
            base.ValidationVariableName = VAR.VarValidateVariable.ToString();
            ShowToBeWrittenState = false;
            StatusVisible = enumStatusVisibilty.NOSTATUS;
        }

        /// <summary>
        /// Redeclaring the name with only a getter stops code that uses this type from setting it;
        /// the attributes keep it out of the property grid and designer code.
        /// </summary>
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
