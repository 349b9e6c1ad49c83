/*
 * Turns a DTM's stored device type, either a 3.1.0 record or a 3.0.0 type info provider, into a
 * 4.0.0 type info provider. Types that support FDT 1.2.x are made by the frame's FDT 1.x runtime
 * factory from their ProgId and XML. All other types become a Version400.Fdt2TypeInfoProvider,
 * built from a type name and a serialized type info.
 */
using MelmeNix.Runtime;
using MelmeNix.Runtime.Persistence.Version300.TypeInfoProviders;
using MelmeNix.Runtime.Utilities;
using DeviceTypeInfo310 = MelmeNix.Runtime.Persistence.Version310.DeviceTypeInfo;
using Version400 = MelmeNix.Runtime.Persistence.Version400;

/// <summary>
/// Turns the stored device type of a DTM into the 4.0.0 type info; FDT 1.2 device types are made by the
/// frame's FDT 1.x runtime factory.
/// </summary>
internal sealed class DeviceTypeInfoConverter
{
    private readonly IRuntimeFrame m_runtimeFrame;

    public DeviceTypeInfoConverter(IRuntimeFrame runtimeFrame)
    {
        m_runtimeFrame = runtimeFrame;
    }

    public ITypeInfoProvider ToVersion400DeviceTypeInfo(DeviceTypeInfo310 deviceTypeInfo)
    {
        // The supported FDT version decides the branch; a 1.2.x DTM keeps its ProgId and XML
        // device type info.
        if (deviceTypeInfo.SupportedFdtVersion.IsFdt12X)
        {
            return CreateFdt1TypeInfo(deviceTypeInfo.DtmType, deviceTypeInfo.ProgId, deviceTypeInfo.XmlDeviceTypeInfo, deviceTypeInfo.SupportedFdtVersion);
        }
        return new Version400.Fdt2TypeInfoProvider(deviceTypeInfo.DtmType, deviceTypeInfo.TypeInfoTypeName, deviceTypeInfo.TypeInfoXml, deviceTypeInfo.SupportedFdtVersion);
    }

    public ITypeInfoProvider ToVersion400DeviceTypeInfo(TypeInfoProvider deviceTypeInfo)
    {
        // Anything that is not an FDT 1.2.x provider is cast to Fdt2TypeInfoProvider; any other
        // provider type throws InvalidCastException.
        var fdt12X = deviceTypeInfo as Fdt12XTypeInfoProvider;
        if (fdt12X != null)
        {
            return CreateFdt1TypeInfo(fdt12X.DtmType, fdt12X.DtmProgId, fdt12X.XmlDeviceTypeInfo, fdt12X.SupportedFdtVersion);
        }
        var typeInfo = ((Fdt2TypeInfoProvider)deviceTypeInfo).TypeInfo;
        // The type info is stored as its assembly-qualified type name together with its
        // DataContractHelper serialization.
        return new Version400.Fdt2TypeInfoProvider(deviceTypeInfo.DtmType, typeInfo.GetType().AssemblyQualifiedName, DataContractHelper.Serialize(typeInfo), deviceTypeInfo.SupportedFdtVersion);
    }

    private ITypeInfoProvider CreateFdt1TypeInfo(Fdt.Dtm.DtmCategory dtmType, string progId, string xmlDeviceTypeInfo, FDTVersion version)
    {
        // The runtime frame must implement IRuntimeFrameFdt1. The stored DtmCategory is mapped to
        // the runtime's DTM type first.
        return ((IRuntimeFrameFdt1)m_runtimeFrame).RuntimeFactoryFdt1.CreateTypeInfoProvider(EngineeringTypeMapper.ToDtmType(dtmType), progId, xmlDeviceTypeInfo, version);
    }
}
