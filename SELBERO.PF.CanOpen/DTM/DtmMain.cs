using System;

using SELBERO.PF.CanOpen.Dtm;

namespace SELBERO.PF.CanOpen.DTM
{
    using FSCanCommunication;
    using SELBERO.DTM.Dtm;
    using SELBERO.PF.GUI.DTM;

    /// <summary>
    /// Implementation of a sample base class 
    /// Should be adapted to the device specific DTM
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid(DtmConsts.CCLASSID)]
    [System.Runtime.InteropServices.ProgId(DtmConsts.CPROGID + ".DtmMain")]
    public class DtmMain : CommDTM, Jigfdt.Fdt100.IDtm2, Jigfdt.Fdt100.IDtmInformation2
    {
        #region COM Registration

        /// <summary>
        /// Method which is called during the device registration
        /// </summary>
        /// <param name="key">root registry key to store informations</param>
        [System.Runtime.InteropServices.ComRegisterFunction()]
        public static void RegisterClass(string key)
        {
            CWGenericBase.CWBaseDTM.RegisterAll(key, DtmConsts.CCLASSID);
        }

        /// <summary>
        /// Method which is called to remove all registry keys created  
        /// during the device registration
        /// </summary>
        /// <param name="key">root registry key to store informations</param>
        [System.Runtime.InteropServices.ComUnregisterFunction()]
        private static void UnregisterClass(string key)
        {
            CWGenericBase.CWBaseDTM.UnregisterAll(key, DtmConsts.CCLASSID);
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the Dtm class. 
        /// </summary>
        public DtmMain()
        {
            try
            {
                this.Tracer.TraceIn();

                // A failed initialization only shows a message; construction goes on and still
                // adds the SDK component.
                if (!InitializeComponents(new DtmComm(), new DtmBo(this.DtmDataPath)))
                {
                    System.Windows.Forms.MessageBox.Show("Environment could not be initialized!");
                }

                this.Components.AddComponent("SDKManager", new XPComponent.CustomSDK1Manager.XPCustomManager());

                this.Tracer.TraceOut();
            }
            catch (Exception exception)
            {
                // Exceptions here are traced and swallowed, because a throwing constructor would
                // fail COM activation in the frame.
                this.Tracer.Exception(CWGenericBase.TRACE_MODULE.BASE_DTM, exception);
            }
        }


        /// <summary>
        /// register all specific communication channels
        /// </summary>
        /// <param name="deviceName">name of the target device</param>
        /// <returns></returns>
        protected override bool InitializeChannels(string deviceName)
        {
            // Exactly one channel is registered; the child device list iterates these channels.
            this.AddChannel(new DtmChannel(DtmConsts.CCHANNEL_NAME, this));
            return true;
        }

        /// <summary>
        /// The explicit interface members forward to the base class methods of the same name.
        /// </summary>
        bool Jigfdt.Fdt100.IDtm2.Environment2(string systemTag, Jigfdt.Fdt100.IFdtContainer container, string frameInfo)
        {
            return this.Environment2(systemTag, container, frameInfo);
        }

        bool Jigfdt.Fdt100.IDtm2.SetSystemGuiLabel(string systemGuiLabel)
        {
            return this.SetSystemGuiLabel(systemGuiLabel);
        }

        string Jigfdt.Fdt100.IDtmInformation2.GetDeviceIdentificationInformation(string request, string protocolId)
        {
            return this.GetDeviceIdentificationInformation(request, protocolId);
        }
    }
}
