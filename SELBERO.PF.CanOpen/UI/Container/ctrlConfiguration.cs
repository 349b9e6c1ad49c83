/*
 * Provides the COM-visible configuration container, built on a tree-based base container. The
 * constructor sets colour, write mode, the state-icon option, help and header variables, then
 * fills the navigation tree with information, configuration, DTM list and device list entries,
 * each bound to a display control type. Two static hooks pass COM registration and unregistration
 * to the shared GUI container helper.
 */
using System.Collections.Generic;
using SELBERO.BaseUI;
using SELBERO.PF.BaseUi.Classes;
using SELBERO.PF.BaseUi.UI.Container;
using System.Runtime.InteropServices;
using System;
using Microsoft.Win32;

using SELBERO.PF.CanOpen;

using SELBERO.PF.BaseUi.UI.Display;
using SELBERO.PF.CanOpen.UI.Display;
using SELBERO.PF.CanOpen.DTM;
using SELBERO.DTM.General;
using Fdt;


namespace SELBERO.PF.CanOpen.UI.Container
{
    /// <summary>
    /// The fixed Guid and ProgId are the identity COM clients use to create this control, so
    /// changing either makes it a different COM class.
    /// </summary>
    [Guid("1C3F333F-99D8-4F94-A18A-F52A3C962AB1"), ComVisible(true), ProgId("PFCanOpenDtm.ConfigurationControl")]
    public class ctrlConfiguration : ctrlBaseContainerWithTree
    {
        #region Constructor/Destructor

        /// <summary>
        /// Runs when the assembly is registered for COM and hands the type to the shared GUI
        /// container helper; the unregister hook below mirrors it.
        /// </summary>
        [System.Runtime.InteropServices.ComRegisterFunction]
        static void ComRegister(Type t)
        {
            SELBERO.BaseUI.Container.FDTGuiContainerControl.ComRegisterGui(t);
        }

        [System.Runtime.InteropServices.ComUnregisterFunction]
        static void ComUnregister(Type t)
        {
            SELBERO.BaseUI.Container.FDTGuiContainerControl.ComUnregisterGui(t);
        }

        public ctrlConfiguration()
            : base("", true, true)
        {
            InitializeComponent();

            BackColor = DtmConsts.CCOLOR_DEFBACKCOLOR;

            DefaultWriteValueMode = enumWriteValueMode.WRITE_AND_HIGHLIGHT;

            // Only a value reading "YES" in any letter case enables different state icons, with
            // "NO" passed as the fallback, so the option stays off unless the current-user
            // registry value is set.
            SupportDifferentStateIcon = ToolFunctions.GetRegValue(Registry.CurrentUser, "SOFTWARE\\SELBERO\\DORDEVEL+QUADALIO\\DTMS\\PFCanOpenDtm",
                                       "DeviceStateIcon", "NO").ToUpper() == "YES";

            VariableHelpfile = VAR.VarHelpFile.ToString();

            SetWriteMenu(VAR.DisplayConfiguration.ToString());

            m_ControlList = new Dictionary<string, ctrlBaseDisplayControl>();

            SetHeaderVariables(VAR.VarDeviceName.ToString(), VAR.LabelDeviceDescription.ToString());

            // This group entry has no display type or tiles; the two level-1 entries right after
            // it are the information pages.
            AddTreeItem(VAR.DisplayInformation.ToString(), 0,
                               VAR.DisplayInformation.ToString(),
                               enumTreeSymbol.GROUP);

            // Each tile item shows one MAIN-dataset value for display only: the device tag here,
            // the DTM version in the next entry.
            AddTreeItem(VAR.DisplayInformationDevice.ToString(), 1,
                               VAR.DisplayInformationDevice.ToString(),
                               enumTreeSymbol.INFORMATION, "", typeof(ctrlDisplayDeviceInformation),
                                new clsTileDescriptionItem[]{
                                new clsTileDescriptionItem(enumDataset.MAIN, VAR.VarTag.ToString(), enumTileItemValueType.DISPLAY, true)});


            AddTreeItem(VAR.DisplayInformationDtm.ToString(), 1,
                               VAR.DisplayInformationDtm.ToString(),
                               enumTreeSymbol.INFORMATION, "", typeof(ctrlDisplayInformationDTM),
                                new clsTileDescriptionItem[]{
                                new clsTileDescriptionItem(enumDataset.MAIN, VAR.VarDtmVersion.ToString(), enumTileItemValueType.DISPLAY, true)});


            // The remaining top-level entries pass empty tile arrays, so they open a display
            // control but show no tile values.
            AddTreeItem(VAR.DisplayConfiguration.ToString(), 0,
                               VAR.DisplayConfiguration.ToString(),
                               enumTreeSymbol.CONFIGURATION, "", typeof(ctrlDisplayConfiguration),
                               new clsTileDescriptionItem[0]);

            AddTreeItem(VAR.MenuDTMList.ToString(), 0,
                   VAR.MenuDTMList.ToString(),
                   enumTreeSymbol.TUNE, "",typeof(ctrlDisplayDtmList),
                   new clsTileDescriptionItem[0]);


            AddTreeItem(VAR.MenuDeviceList.ToString(), 0,
                   VAR.MenuDeviceList.ToString(),
                   enumTreeSymbol.TUNE, "", typeof(ctrlDisplayDeviceList),
                   new clsTileDescriptionItem[0]);
        }

        #endregion

        #region Protected overrides

        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not from a finalizer; the
            // base call runs in both cases.
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        #region align_Properties

        /// <summary>
        /// Sets only the control name and its default 832 by 488 size, between a suspend and resume
        /// of layout.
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

        #region align_Variables

        private System.ComponentModel.Container components = null;
     
        #endregion

        #region align_Attributes

        Dictionary<string, ctrlBaseDisplayControl> m_ControlList;

        #endregion
        #endregion
    }
}
