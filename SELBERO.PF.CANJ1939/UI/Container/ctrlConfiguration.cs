/*
 * Builds the tree-based configuration container for the J1939 DTM. The constructor sets colours
 * and write behaviour, reads a per-user registry switch for device-state icons, and then registers
 * every tree entry, each tied to a display control type and, for the two information entries, to a
 * tile description. Static COM hooks register and unregister the control as an FDT GUI through
 * FDTGuiContainerControl. Dispose releases designer components before handing off to the base
 * class.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

using SELBERO.BaseUI.Container;
using SELBERO.DTM.General;
using SELBERO.PF.BaseUi.UI.Container;
using SELBERO.PF.CANJ1939.DTM;
using SELBERO.PF.CANJ1939.UI.Display;
using ctrlDisplayDeviceInformation = SELBERO.PF.CanOpen.UI.Display.ctrlDisplayDeviceInformation;
using ctrlDisplayConfiguration = SELBERO.PF.CanOpen.UI.Display.ctrlDisplayConfiguration;

using Microsoft.Win32;

namespace SELBERO.PF.CANJ1939.UI.Container
{
    [ComVisible(true)]
    [Guid("808BD132-79CF-4500-A415-CF95E909A119")]
    [ProgId("PFJ1939Dtm.ConfigurationControl")]
    public class ctrlConfiguration : ctrlBaseContainerWithTree
    {
        private System.ComponentModel.Container components = null;
        private Dictionary<string, SELBERO.PF.BaseUi.UI.Display.ctrlBaseDisplayControl> m_ControlList;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ctrlConfiguration"/> class.
        /// </summary>
        public ctrlConfiguration() : base("", true, true)
        {
            InitializeComponent();
            BackColor = DtmConsts.CCOLOR_DEFBACKCOLOR;

            // By default, edited values are written when an input loses focus.
            DefaultWriteValueMode = SELBERO.BaseUI.enumWriteValueMode.WriteOnLostFocus;

            // Icon support is on only when the DeviceStateIcon value reads YES after ToUpper, so
            // "yes" or "Yes" also enable it; any other text, including the NO passed with the key,
            // leaves it off.
            SupportDifferentStateIcon = ToolFunctions.GetRegValue(Registry.CurrentUser,
                                                                  "SOFTWARE\\SELBERO\\DORDEVEL+QUADALIO\\DTMS\\PFJ1939Dtm",
                                                                  "DeviceStateIcon", "NO").ToUpper() == "YES";
            VariableHelpfile = VAR.VarHelpFile.ToString();
            SetWriteMenu(VAR.DisplayConfiguration.ToString());
            m_ControlList = new Dictionary<string, SELBERO.PF.BaseUi.UI.Display.ctrlBaseDisplayControl>();

            SetHeaderVariables(VAR.VarDeviceName.ToString(), VAR.LabelDeviceDescription.ToString());

            // This entry has level 0 and no display control type, unlike the entries below; the
            // next two entries use level 1 and are added directly after it.
            AddTreeItem(VAR.DisplayInformation.ToString(), 0, VAR.DisplayInformation.ToString(), enumTreeSymbol.Device);

            // Each information entry pairs a control type with a tile description that names the
            // DeviceInformation dataset and the variable to show, here the tag.
            AddTreeItem(VAR.DisplayInformationDevice.ToString(),
                        1,
                        VAR.DisplayInformationDevice.ToString(),
                        enumTreeSymbol.DisplayDevice,
                        "",
                        typeof(ctrlDisplayDeviceInformation),
                        new SELBERO.PF.BaseUi.Classes.clsTileDescriptionItem(SELBERO.BaseUI.enumDataset.DeviceInformation,
                                                                            VAR.VarTag.ToString()));
            AddTreeItem(VAR.DisplayInformationDtm.ToString(),
                        1,
                        VAR.DisplayInformationDtm.ToString(),
                        enumTreeSymbol.DisplayDevice,
                        "",
                        typeof(ctrlDisplayInformationDTM),
                        new SELBERO.PF.BaseUi.Classes.clsTileDescriptionItem(SELBERO.BaseUI.enumDataset.DeviceInformation,
                                                                            VAR.VarDtmVersion.ToString()));
            // The remaining three entries are level 0 and carry only a display control type, with
            // no tile description.
            AddTreeItem(VAR.DisplayConfiguration.ToString(),
                        0,
                        VAR.DisplayConfiguration.ToString(), enumTreeSymbol.DisplayLibrary,
                        "",
                        typeof(ctrlDisplayConfiguration));
            AddTreeItem(VAR.MenuDTMList.ToString(),
                        0,
                        VAR.MenuDTMList.ToString(),
                        enumTreeSymbol.DisplayPower,
                        "",
                        typeof(ctrlDisplayDtmList));
            AddTreeItem(VAR.MenuDeviceList.ToString(),
                        0,
                        VAR.MenuDeviceList.ToString(),
                        enumTreeSymbol.DisplayPower,
                        "",
                        typeof(ctrlDisplayDeviceList));
        }
        #endregion

        #region COM registration

        /// <summary>
        /// .NET COM registration (for example regasm) calls this when the assembly is registered;
        /// the work is delegated to FDTGuiContainerControl with this type.
        /// </summary>
        [ComRegisterFunction]
        private static void ComRegister(System.Type t)
        {
            FDTGuiContainerControl.ComRegisterGui(t);
        }

        /// <summary>
        /// Counterpart to ComRegister, run on unregistration.
        /// </summary>
        [ComUnregisterFunction]
        private static void ComUnregister(System.Type t)
        {
            FDTGuiContainerControl.ComUnregisterGui(t);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose call, not from a
            // finalizer, and only if the designer created it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ctrlConfiguration
            // 
            this.Name = "ctrlConfiguration";
            this.Size = new System.Drawing.Size(832, 488);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
