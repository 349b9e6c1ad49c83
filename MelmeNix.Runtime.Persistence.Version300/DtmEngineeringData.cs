/*
 * Holds the engineering data of one device and rebuilds it from a binary stream, while writing it
 * back is refused. Most setters raise OnDataChanged with a property name when the value changes,
 * and assigning a non-null DeviceTypeInfo also copies its DtmType and SupportedFdtVersion into
 * Type and FdtVersion. Deserialize reads values in a fixed order: class version, id, tag,
 * category, bus addresses, a count-prefixed list of address infos, the FDT version and finally the
 * type info provider. While reading, it swaps the formatter's surrogate selector and binder so
 * that BusAddress and FDTVersion pass through FdtSerializationSurrogate.
 */
namespace MelmeNix.Runtime.Persistence.Version300
{
    using Fdt.Dtm;
    using Fdt.Dtm.Network;
    using MelmeNix.Runtime;
    using MelmeNix.Runtime.BackwardCompatible;
    using MelmeNix.Runtime.Exceptions;
    using MelmeNix.Runtime.Persistence.Version300.TypeInfoProviders;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization;

    using Version = MelmeNix.Runtime.FDTVersion;

    public sealed class DtmEngineeringData : EngineeringDataBase
    {
        private string dtmId;
        private string xmlParameterTag;
        private BusAddress[] deviceBusAddress;
        private DtmCategory dtmType;
        private Version fdtVersion;
        private TypeInfoProvider deviceTypeInfo;
        private List<AddressInfo> addressInfoList;

        /// <summary>
        /// A new instance starts with an empty list rather than null, so callers can add to
        /// AddressInfoList at once.
        /// </summary>
        public DtmEngineeringData()
        {
            this.AddressInfoList = new List<AddressInfo>();
        }

        public string DtmId
        {
            get => 
                this.dtmId;
            set
            {
                // Assigning the current value raises no change notification.
                if (this.dtmId != value)
                {
                    this.dtmId = value;
                    base.OnDataChanged(StringDecoder.GetString(-511916572));
                }
            }
        }

        public string XmlParameterTag
        {
            get => 
                this.xmlParameterTag;
            set
            {
                if (this.xmlParameterTag != value)
                {
                    this.xmlParameterTag = value;
                    base.OnDataChanged(StringDecoder.GetString(-511916563));
                }
            }
        }

        public BusAddress[] DeviceBusAddress
        {
            get => 
                this.deviceBusAddress;
            set
            {
                // There is no equality check here, so every assignment, even of the same array,
                // raises a notification.
                this.deviceBusAddress = value;
                base.OnDataChanged(StringDecoder.GetString(-511916605));
            }
        }

        public List<AddressInfo> AddressInfoList
        {
            get => 
                this.addressInfoList;
            // Unlike the other setters, replacing the list raises no change notification.
            set => 
                this.addressInfoList = value;
        }

        public DtmCategory Type
        {
            get => 
                this.dtmType;
            set
            {
                if (this.dtmType != value)
                {
                    this.dtmType = value;
                    base.OnDataChanged(StringDecoder.GetString(-511916582));
                }
            }
        }

        public Version FdtVersion
        {
            get => 
                this.fdtVersion;
            set
            {
                if (this.fdtVersion != value)
                {
                    this.fdtVersion = value;
                    base.OnDataChanged(StringDecoder.GetString(-511916635));
                }
            }
        }

        public TypeInfoProvider DeviceTypeInfo
        {
            get => 
                this.deviceTypeInfo;
            set
            {
                // Compared by reference; setting null leaves Type and FdtVersion as they were but
                // still raises the notification.
                if (!object.ReferenceEquals(this.deviceTypeInfo, value))
                {
                    this.deviceTypeInfo = value;
                    if (this.deviceTypeInfo != null)
                    {
                        // Type and FdtVersion are updated before DeviceTypeInfo's own
                        // notification, and each may raise its own notification first.
                        this.Type = this.deviceTypeInfo.DtmType;
                        this.FdtVersion = this.deviceTypeInfo.SupportedFdtVersion;
                    }
                    base.OnDataChanged(StringDecoder.GetString(-511916618));
                }
            }
        }

        /// <summary>
        /// Reads two consecutive objects from the stream: the list of known types for the graph,
        /// then a byte array holding the DataContractSerializer payload of one AddressInfo.
        /// </summary>
        private static AddressInfo ReadAddressInfo(IFormatter formatter, Stream stream)
        {
            IEnumerable<Type> graphKnownTypes = (IEnumerable<Type>) formatter.Deserialize(stream);
            using (MemoryStream serializationStream = new MemoryStream((byte[]) formatter.Deserialize(stream)))
            {
                return (AddressInfo) new DataContractSerializer(typeof(AddressInfo), graphKnownTypes).ReadObject(serializationStream);
            }
        }

        private Version NormalizeFdtVersion(Version version)
        {
            if ((version == null) || (version.Major == 0))
            {
                return Version.FdtVersion12;
            }
            return version;
        }

        protected override void Serialize(IFormatter formatter, Stream stream)
        {
            // Data of this kind can only be read; any attempt to write it throws.
            throw new InvalidOperationException(StringDecoder.GetString(-511916661));
        }

        protected override void Deserialize(IFormatter formatter, Stream stream, TypeBindingPolicy bindingPolicy)
        {
            int classVersion = (int) formatter.Deserialize(stream);
            // Any class version above 5 stops the read with EngineeringDataReadException before
            // any other field is consumed.
            if (classVersion > 5)
            {
                string message = string.Format(CultureInfo.InvariantCulture, ResourceStrings.GetUnsupportedVersionMessage(), 2, classVersion);
                throw new EngineeringDataReadException(null, message);
            }
            this.DtmId = (string) formatter.Deserialize(stream);
            this.XmlParameterTag = (string) formatter.Deserialize(stream);
            this.Type = (DtmCategory) formatter.Deserialize(stream);
            // A fresh selector with a BusAddress surrogate is installed, and the caller's selector
            // is kept so it can be put back later.
            SurrogateSelector selector = new SurrogateSelector();
            selector.AddSurrogate(typeof(BusAddress), formatter.Context, new FdtSerializationSurrogate());
            ISurrogateSelector surrogateSelector = formatter.SurrogateSelector;
            formatter.SurrogateSelector = selector;
            this.DeviceBusAddress = (BusAddress[]) formatter.Deserialize(stream);
            // A new binder built from the same policy is set before the address infos, whose
            // known-type lists are read through it.
            formatter.Binder = new BackwardCompatibleBinder(bindingPolicy);
            int addressInfoCount = (int) formatter.Deserialize(stream);
            // The count sets the initial capacity; a count of zero yields an empty list and no
            // further reads.
            this.AddressInfoList = new List<AddressInfo>(addressInfoCount);
            for (int i = 0; i < addressInfoCount; i++)
            {
                this.AddressInfoList.Add(ReadAddressInfo(formatter, stream));
            }
            // The original selector is restored, but the same local selector then gains a
            // FDTVersion surrogate, so both surrogates are active for the version read.
            formatter.SurrogateSelector = surrogateSelector;
            selector.AddSurrogate(typeof(Version), formatter.Context, new FdtSerializationSurrogate());
            // The just-restored original selector is saved again so the assignment below can put
            // it back once the version has been read.
            surrogateSelector = formatter.SurrogateSelector;
            formatter.SurrogateSelector = selector;
            Version storedVersion = (Version) formatter.Deserialize(stream);
            this.FdtVersion = this.NormalizeFdtVersion(storedVersion);
            formatter.Binder = new BackwardCompatibleBinder(bindingPolicy);
            formatter.SurrogateSelector = surrogateSelector;
            // This must follow the FdtVersion assignment, because Create receives the normalized
            // version; a non-null provider then overwrites Type and FdtVersion through the
            // DeviceTypeInfo setter.
            this.DeviceTypeInfo = TypeInfoProvider.Create(this.FdtVersion, formatter, stream);
        }
    }
}
