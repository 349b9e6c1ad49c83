/*
 * Registers an add-in with the host under Consts.CADDIN_ID and adds an "Update Manager" entry to
 * the Tools menu. That entry is tagged KernelUIReserved0, which GetUserInterfaceControlName maps
 * to the ctrlUpdateManager dialog, and UpdateManagerAddin maps to that same dialog.
 * OnStartApplication opens a modal window only for UpdateManagerAddin and returns a new id,
 * otherwise an empty string.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;
using PWID;

namespace PWUpdateManager
{
    public class clsPWAddin : PWBaseAddin.BaseClasses.clsPWBaseAddin
    {
        /// <summary>
        /// The base class receives the add-in id, and the constructor then sets the display name,
        /// description and vendor text, passing null for the other two values.
        /// </summary>
        public clsPWAddin() : base(Consts.CADDIN_ID)
        {
            SetQuaneVelInformation("PWUpdateManager", "QuaneVel UpdateManager Addin", null, "Example Tools Association", null);
        }
        protected override void SetMenu(List<QuaneVelMenuItem> menu, QuaneVelEnumMenuTyp typ, IQuaneVelProjectNode node)
        {
            if (typ == QuaneVelEnumMenuTyp.Tools)
            {
                // The item's UI type lets the host resolve it through GetUserInterfaceControlName
                // below.
                menu.Add(new QuaneVelMenuItem(true, "Update Manager", false, true, null, null, QuaneVelEnumUserinterfaceType.KernelUIReserved0, ""));
            }
        }
        protected override QuaneVelUserInterfaceInformation GetUserInterfaceControlName(QuaneVelEnumUserinterfaceType typ, string typinfo)
        {
            QuaneVelUserInterfaceInformation retval = default;
            switch (typ)
            {
                case QuaneVelEnumUserinterfaceType.KernelUIReserved0:
                    retval = new QuaneVelUserInterfaceInformation("PWUpdateManager.ctrlUpdateManager", QuaneVelEnumWindowDisplayTyp.Dialog);
                    break;
                case QuaneVelEnumUserinterfaceType.UpdateManagerAddin:
                    retval = new QuaneVelUserInterfaceInformation("PWUpdateManager.ctrlUpdateManager", QuaneVelEnumWindowDisplayTyp.Dialog);
                    break;

                // Any other UI type falls back to the base class's mapping.
                default:
                    retval = base.GetUserInterfaceControlName(typ, typinfo);
                    break;
            }
            return retval;
        }
        protected override string OnStartApplication(QuaneVelEnumUserinterfaceType typ, string typinfo)
        {
            string retval = "";
            try
            {
                PWUtil5.PWDebug.TraceIn();
                if (typ == QuaneVelEnumUserinterfaceType.UpdateManagerAddin)
                {
                    // A new id is made for each launch and serves both as the window id and as the
                    // return value.
                    retval = PWUtil5.clsGuid.GetGuid(false);
                    this.UIKernel.BeginShowModalWindow(retval, this.UIKernel, QuaneVelEnumUserinterfaceType.UpdateManagerAddin, "", null, null, null);
                }

                PWUtil5.PWDebug.TraceOut();
            }
            catch (Exception exc)
            {
                // Errors are shown rather than thrown, and TraceOut is skipped; if the failure
                // comes after GetGuid, the id is still returned.
                PWUtil5.PWDebug.ShowException(exc);
            }
            return retval;
        }
    }
}
