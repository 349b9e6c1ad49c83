/*
 * Display for setting a child device's name and identity number, where the number is picked from a
 * combo box. Clicking Close writes a node-ID change request and then closes the UI.
 */
using System.Runtime.InteropServices;

using SELBERO.BaseUI;

using SELBERO.PF.CANJ1939.DTM;

namespace SELBERO.PF.CANJ1939.UI.Display
{
    [ComVisible(false)]
    public partial class ctrlDisplaySetDTMAddress : SELBERO.PF.BaseUi.UI.Display.ctrlBaseDisplayControl
    {
        public ctrlDisplaySetDTMAddress()
            : base(VAR.DisplayConfiguration.ToString())
        {
            InitializeComponent();
            ctrlVarChildIdentityNumber.VariableName = VAR.VarChildIdentityNumber.ToString();
            // The combo box items come from a separate enum-items variable, not from the identity
            // number variable itself.
            ctrlVarChildIdentityNumber.ComboBoxItemVariable = VAR.VarChildNodeEnumItems.ToString();
            ctrlVarChildName.VariableName = VAR.VarChildName.ToString();
            btClose.VariableName = VAR.ButtonClose.ToString();
            btClose.Click += new System.EventHandler(this.btClose_Click);
        }

        private void btClose_Click(object sender, System.EventArgs e)
        {
            // The fixed command CHANGENODEID_UPDATENODEID goes to the set-node-ID button variable
            // before CloseUI, so the write is issued while the display still exists.
            WriteVariable(BaseUI.enumDataset.DeviceInformation, VAR.DisplayConfiguration.ToString(), VAR.ButtonSetDtmNodeId.ToString(), "CHANGENODEID_UPDATENODEID");
            DisplayManager.CloseUI();
        }
    }
}
