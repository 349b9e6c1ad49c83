using System;
using Jigfdt.Fdt100;


namespace MelmeNix.DtmRuntime.Surrogate
{
    /// <summary>
    /// Interface used for FDT1.2 Dtms which are not availabale as c# assemblies.
    /// This is intended to run the native Dtm operatoion called DtmCreate in a separate
    /// process to not block to main thread of a container if the dtm should not return from
    /// this operation.
    /// You see this if you do not have the right .Net drivers installed to run a dtm.
    /// </summary>
    public interface IFdt1SurrogateManager : IDisposable
    {
        /// <summary>
        /// Create a new instance of a COM component in the surrogat process and return an adapted IDtm interface.
        /// The instance is idetified by its Guid so it can be easilty destroyed in case of an api timeout.
        /// </summary>
        /// <param name="progId"></param>
        /// <param name="systemTag"></param>
        /// <param name="surrogateProcess"></param>
        IDtm CreateDtm(string progId, Guid systemTag, out MelmeNix.DtmRuntime.Surrogate.IFdt1SurrogateProcess surrogateProcess);

        /// <summary>
        /// Identify the instance by its Guid, release COM object and cleanup all resources.
        /// </summary>
        /// <param name="systemTag"></param>
        void CleanupDtm(Guid systemTag);
    }

    /// <summary>
    /// One helper process that hosts drivers outside the frame, so a driver that hangs blocks only
    /// this process.
    /// </summary>
    public interface IFdt1SurrogateProcess
    {
        /// <summary>
        /// Access to the Process object of the surrogate proecess.
        /// </summary>
        System.Diagnostics.Process SurrogateProcess { get; }

        /// <summary>
        /// With waitAsync the shutdown may finish after the call returns.
        /// </summary>
        void Shutdown(bool waitAsync = false);

        MelmeNix.Interop.NativeUtilities.IFdt1SurrogateController SurrogateController { get; }
    }
}
