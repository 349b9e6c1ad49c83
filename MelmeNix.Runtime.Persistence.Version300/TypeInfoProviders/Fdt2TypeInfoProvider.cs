/*
 * Reads the type information of an FDT 2.x device type manager and does not support writing it.
 * The stored data holds a category, a TypeInfo object whose concrete type name is stored beside
 * its data-contract payload, and an optional device icon.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;

using Fdt.Dtm;

namespace MelmeNix.Runtime.Persistence.Version300.TypeInfoProviders
{
    public sealed class Fdt2TypeInfoProvider : TypeInfoProvider
    {
        private Icon deviceIcon;
        private TypeInfo typeInfo;

        public Fdt2TypeInfoProvider()
        {
        }

        public TypeInfo TypeInfo
        {
            get { return this.typeInfo; }
            private set { this.typeInfo = value; }
        }

        public Icon DeviceIcon
        {
            get { return this.deviceIcon; }
        }

        public override void Serialize(IFormatter formatter, Stream stream)
        {
            throw new InvalidOperationException();
        }

        public override void Deserialize(FDTVersion fdtVersion, IFormatter formatter, Stream stream)
        {
            this.DtmType = (DtmCategory)formatter.Deserialize(stream);

            // With throwOnError set to true, Type.GetType throws if the stored name cannot be
            // resolved.
            Type typeInfoType = Type.GetType((String)formatter.Deserialize(stream), true);
            byte[] serializedValue = (byte[])formatter.Deserialize(stream);

            // The named type must be TypeInfo or derive from it before a serializer is built for
            // it; otherwise InvalidCastException is thrown.
            if (!typeof(TypeInfo).IsAssignableFrom(typeInfoType))
            {
                throw new InvalidCastException();
            }

            DataContractSerializer ser = new DataContractSerializer(typeInfoType);
            using (MemoryStream s = new MemoryStream(serializedValue, false))
            {
                this.TypeInfo = (TypeInfo)ser.ReadObject(s);
            }

            // A stored flag says whether an icon follows; when it is false, nothing more is read
            // and DeviceIcon stays null.
            bool hasValue = (bool)formatter.Deserialize(stream);
            if (hasValue)
            {
                this.deviceIcon = (Icon)formatter.Deserialize(stream);
            }

            // This layout stores no supported version, so it is taken from the caller.
            this.SupportedFdtVersion = fdtVersion;
        }
    }
}
