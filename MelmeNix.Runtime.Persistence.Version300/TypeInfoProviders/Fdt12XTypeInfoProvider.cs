/*
 * Carries the type information of an FDT 1.2.x device type manager: its category, ProgID, device
 * type info as an XML string, and the FDT version it supports. Serialize and Deserialize write and
 * read these four values in the same order.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

using Fdt.Dtm;

namespace MelmeNix.Runtime.Persistence.Version300.TypeInfoProviders
{
    public sealed class Fdt12XTypeInfoProvider : TypeInfoProvider
    {
        private String dtmProgId;
        private String xmlDeviceTypeInfo;

        public Fdt12XTypeInfoProvider()
        {
        }

        public String DtmProgId
        {
            get { return this.dtmProgId; }
            private set { this.dtmProgId = value; }
        }

        public String XmlDeviceTypeInfo
        {
            get { return this.xmlDeviceTypeInfo; }
            private set { this.xmlDeviceTypeInfo = value; }
        }

        public override void Serialize(IFormatter formatter, Stream stream)
        {
            formatter.Serialize(stream, this.DtmType);
            formatter.Serialize(stream, this.DtmProgId);
            formatter.Serialize(stream, this.XmlDeviceTypeInfo);
            formatter.Serialize(stream, this.SupportedFdtVersion);
        }

        public override void Deserialize(FDTVersion fdtVersion, IFormatter formatter, Stream stream)
        {
            this.DtmType = (DtmCategory)formatter.Deserialize(stream);
            this.DtmProgId = (String)formatter.Deserialize(stream);
            this.XmlDeviceTypeInfo = (String)formatter.Deserialize(stream);

            // If reading the stored version raises TargetInvocationException, the version passed
            // in by the caller is used instead.
            try
            {
                FDTVersion supportedVersion = (FDTVersion)formatter.Deserialize(stream);
                this.SupportedFdtVersion = this.GetValidVersion(supportedVersion);
            }
            catch (System.Reflection.TargetInvocationException)
            {
                this.SupportedFdtVersion = fdtVersion;
            }
        }

        /// <summary>
        /// A missing version, or one with major 0 such as 0.0, is replaced by FdtVersion12; any
        /// other version, such as 2.0, is returned unchanged.
        /// </summary>
        private FDTVersion GetValidVersion(FDTVersion umfVersion)
        {
            // Devnote: null is a valid umf-version here as well!!!
            //			otherwise the caller might have to check if null or experimental version (0.0) is returned
            if (umfVersion == null || umfVersion.Major == 0)
            {
                return FDTVersion.FdtVersion12;
            }

            return umfVersion;
        }
    }
}
