using System;
using MelmeNix.Runtime;

namespace MelmeNix.DtmRuntime.Data
{
    /// <summary>
    /// Provides FDT1 specific data members.
    /// </summary>
    public interface IDtmDataFdt1 : IDtmData, ILockable, IFlushable, ICustomizable, IDisposable
    {
        /// <summary>
        /// Buas addresses of the DTM.
        /// </summary>
        BusAddress[] BusAddressFdt1 {get;set;}
    }
}
