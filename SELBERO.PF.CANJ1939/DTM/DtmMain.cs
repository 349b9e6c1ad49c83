/*
 * COM-visible main object of the DTM, registered under DtmConsts.CCLASSID. Its constructor wires a
 * DtmComm and a DtmBo into the base, shows a message box but carries on if that fails, and adds an
 * SDK manager component. One channel named by CCHANNEL_NAME is created, and the IDtm2 and
 * IDtmInformation2 members forward unchanged to the base implementations.
 */
using System;
using SELBERO.DTM;
using SELBERO.DTM.Dtm;

using XPComponent.CustomSDK1Manager;
using System.Runtime.InteropServices;
using CWGenericBase;

using Jigfdt;
using Jigfdt.Fdt100;

namespace SELBERO.PF.CANJ1939.DTM
{
    [ComVisible(true)]
    [Guid(DtmConsts.CCLASSID)]
    [ProgId(DtmConsts.CPROGID + ".DtmMain")]
    public class DtmMain : CommDTM, IDtm2, IDtmInformation2
    {
        /// <summary>
        /// Called during COM registration and unregistration, and both functions delegate to
        /// CWBaseDTM with the class id.
        /// </summary>
        [ComRegisterFunction]
        public static void RegisterClass(string key)
        {
            CWBaseDTM.RegisterAll(key, DtmConsts.CCLASSID);
        }

        [ComUnregisterFunction]
        private static void UnregisterClass(string key)
        {
            CWBaseDTM.UnregisterAll(key, DtmConsts.CCLASSID);
        }

        public DtmMain()
            : base()
        {
            Tracer.TraceIn();
            if (!InitializeComponents(new DtmComm(), new DtmBo(DtmDataPath)))
            {
                System.Windows.Forms.MessageBox.Show("Environment could not be initialized!");
            }

            Components.AddComponent("SDKManager", new XPCustomManager());

            Tracer.TraceOut();
        }

        protected override bool InitializeChannels(string deviceName)
        {
            // The device name is ignored, so every device gets the same single channel.
            AddChannel(new DtmChannel(DtmConsts.CCHANNEL_NAME, this));
            return true;
        }

        #region IDtm2 Members

        bool IDtm2.Environment2(string systemTag, IFdtContainer container, string frameInfo)
        {
            return base.Environment2(systemTag, container, frameInfo);
        }

        bool IDtm2.SetSystemGuiLabel(string systemGuiLabel)
        {
            return base.SetSystemGuiLabel(systemGuiLabel);
        }

        #endregion

        #region IDtmInformation2 Members

        string IDtmInformation2.GetDeviceIdentificationInformation(string request, string protocolId)
        {
            return base.GetDeviceIdentificationInformation(request, protocolId);
        }

        #endregion
    }
}
