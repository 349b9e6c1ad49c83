/*
 * Declares the contract for a container that hosts one FDT1 DTM object, combining the generic
 * container, lifetime, progress, protocol and logging interfaces. Its members cover starting or
 * loading from IDtmData, tag, bus address and language access, saving, switching online and
 * offline, opening channel user interfaces and staged disposal.
 */
using Jigfdt.Fdt100;
using MelmeNix.DtmRuntime.Data;
using MelmeNix.Runtime;
using System;
using System.Globalization;
using System.Xml;

namespace MelmeNix.DtmRuntime
{
    public interface IDtmContainerFdt1 : IDtmContainer, IDtmLifeTime, IDtmProgressOperationWatcher, IDtmActiveProtocolsService, IBaseAspects, ILoggingAspectProvider
    {
        DTMStateMachineEnum DtmState { get; }

        DTMStateEnum ExternalDtmState { get; }

        string DtmParameterXml { get; set; }

        IDtm Fdt12XDtmObject { get; }

        void StartNewDtm(IDtmData dtmData);

        /// <summary>
        /// This overload also takes an explicit state-machine state and FDT version, and LoadDtm
        /// below mirrors the same pair of overloads.
        /// </summary>
        void StartNewDtm(IDtmData dtmData, DTMStateMachineEnum dtmState, FDTVersion fdtVersion);

        void LoadDtm(IDtmData dtmData);

        void LoadDtm(IDtmData dtmData, DTMStateMachineEnum dtmState, FDTVersion fdtVersion);

        string GetDtmTag();

        void SetDtmTag(string newTag, bool informDtm);

        /// <summary>
        /// Returns an array, so several addresses are possible; the flags choose a cached result
        /// and whether DTM parameters are updated first.
        /// </summary>
        BusAddress[] GetBusAddress(bool returnCachedAddress, bool updateDtmParametersFirst);

        void SetBusAddress(BusAddress busAddress);

        void SetDtmLanguage(CultureInfo culture);

        bool IsDirty();

        void SaveDtm();

        bool SaveRequest(string systemTag);

        void SetDtmOnline(ICommChannelContainer commChannelContainer);

        void SetDtmOffline(bool forced);

        void StartChannelActiveX(string functionId, XmlElement xmlData, IFdtChannel channel, bool modal, bool noInitialize, string optionalInvokeId);

        XmlDocument ValidateXmlData(string xml, out XmlNamespaceManager namespaceManager);

        Guid StartDelaySaveRequests(object obj, string description = null);

        void StopDelaySaveRequests(Guid refId);

        void CloseAllOpenedUserInterfaces(bool forced);

        void DisposeRequest(bool forced, bool callPrepareToRelease);

        void CheckAndFinalizeContainer();

        void WaitWhileDisposing();
    }
}
