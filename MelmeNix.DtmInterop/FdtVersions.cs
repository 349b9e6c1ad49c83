/*
 * Maps FDT runtime objects to their FDT major version, 1, 2 or 3, so that callers such as
 * InteropManager can pick a version-specific interop factory. Most overloads test the object's
 * runtime type against version-specific subtypes or interfaces. The device type info entry and DTM
 * data overloads instead read the major from their FdtVersion property. The type-testing overloads
 * reject null with ArgumentNullException and throw NotSupportedException for a type that matches
 * none of the three versions.
 */
using System;
using MelmeNix.DtmRuntime.Data;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime;
using Fdt.Frame.ImportExport;



namespace MelmeNix.DtmInterop
{
    /// <summary>Helper um anhand von diversen Objekten die favorisierte (d.h. kompletteste)
    /// FDT Version zu finden anhand der Interfaces, die sie implementieren.
    /// </summary>
    public static class FdtVersions
    {
        #region Public impl

        public static int GetMajor(DtmNode dtmNode)
        {
            if (dtmNode == null)
                throw new ArgumentNullException("dtmNode");

            if (dtmNode is Fdt1DtmNode)
                return 1;
            if (dtmNode is Fdt2DtmNode)
                return 2;
            if (dtmNode is Fdt3DtmNode)
                return 3;

            // The message names the concrete runtime type, so the unmatched subclass can be
            // identified from the exception text alone.
            throw new NotSupportedException(String.Format(
                "Unknown DtmNode type '{0}' -- unable to detect Fdt major version",
                dtmNode.GetType()));
        }

        public static int GetMajor(IDtmRuntimeListItem listItem)
        {
            if (listItem == null)
                throw new ArgumentNullException("listItem");

            // Checks run from 1 up to 3 and the first match wins, so an item implementing both the
            // Fdt2 and the Fdt3 interface reports 2.
            if (listItem is IDtmRuntimeListItemFdt1)
                return 1;
            if (listItem is IDtmRuntimeListItemFdt2)
                return 2;
            if (listItem is IDtmRuntimeListItemFdt3)
                return 3;

            throw new NotSupportedException(String.Format(
                "Unknown IDtmRuntimeListItem type '{0}' -- unable to detect Fdt version.",
                listItem.GetType()));
        }

        public static int GetMajor(IDtmContainer dtmContainer)
        {
            if (dtmContainer == null)
                throw new ArgumentNullException("dtmContainer");

            if (dtmContainer is IDtmContainerFdt1)
                return 1;
            if (dtmContainer is IDtmContainerFdt2)
                return 2;
            if (dtmContainer is IDtmContainerFdt3)
                return 3;

            throw new NotSupportedException(String.Format(
                "Unknown IDtmContainer type '{0}' -- unable to detect Fdt major version",
                dtmContainer.GetType()));
        }


        /// <summary>
        /// InteropManager's channel getters return null for a null host before they call this
        /// overload, so they never reach the ArgumentNullException here.
        /// </summary>
        public static int GetMajor(ICommChannelContainer commChannelContainer)
        {
            if (commChannelContainer == null)
                throw new ArgumentNullException("commChannelContainer");

            if (commChannelContainer is ICommChannelContainerFdt1)
                return 1;
            if (commChannelContainer is ICommChannelContainerFdt2)
                return 2;
            if (commChannelContainer is ICommChannelContainerFdt3)
                return 3;

            throw new NotSupportedException(String.Format(
                "Unknown ICommChannelContainer type '{0}' -- unable to detect Fdt major version",
                commChannelContainer.GetType()));
        }

        public static int GetMajor(IEnvironmentCommChannels environmentCommChannels)
        {
            if (environmentCommChannels == null)
                throw new ArgumentNullException("environmentCommChannels");

            if (environmentCommChannels is IEnvironmentCommChannelsFdt1)
                return 1;
            if (environmentCommChannels is IEnvironmentCommChannelsFdt2)
                return 2;
            if (environmentCommChannels is IEnvironmentCommChannelsFdt3)
                return 3;

            throw new NotSupportedException(String.Format(
                "Unknown IEnvironmentCommChannels type '{0}' -- unable to detect Fdt major version",
                environmentCommChannels.GetType()));
        }

        /// <summary>
        /// The version comes from data rather than from the type, so whatever FdtVersion.Major
        /// holds is returned as is, with no NotSupportedException path.
        /// </summary>
        public static int GetMajor(IDeviceTypeInfoEntry deviceTypeInfoEntry)
        {
            if (deviceTypeInfoEntry == null)
                throw new ArgumentNullException("deviceTypeInfoEntry");
            return deviceTypeInfoEntry.FdtVersion.Major;
        }

        /// <summary>
        /// ValidateReplaceOnDatasetFormat in InteropManager calls this for both the old and the new
        /// provider before looking up a factory.
        /// </summary>
        public static int GetMajor(ITypeInfoProvider typeInfoProvider)
        {
            if (typeInfoProvider == null)
                throw new ArgumentNullException("typeInfoProvider");
            if (typeInfoProvider is ITypeInfoProviderFdt1)
                return 1;
            if (typeInfoProvider is ITypeInfoProviderFdt2)
                return 2;
            if (typeInfoProvider is ITypeInfoProviderFdt3)
                return 3;

            throw new NotSupportedException(String.Format(
                "Unknown ITypeInfoProvider type '{0}' -- unable to detect Fdt major version",
                typeInfoProvider.GetType()));
        }

        /// <summary>
        /// Like the entry overload, this returns whatever major the data's FdtVersion holds.
        /// </summary>
        public static int GetMajor(IDtmData dtmData)
        {
            return dtmData.FdtVersion.Major;
        }


        #endregion
    }

}
