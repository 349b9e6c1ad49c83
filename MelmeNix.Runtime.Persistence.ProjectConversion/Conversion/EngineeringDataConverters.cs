/*
 * Converts serialized 3.0.0 and 3.2.0 engineering data of DTMs, topology nodes and projects into
 * 4.0.0 bytes. Each public method of the base class passes its bytes to the subclass step through
 * Convert. That step deserializes the old version, builds the 4.0.0 object and serializes it. Any
 * exception comes out as an EngineeringDataReadException with the message for that kind of data.
 * The 3.0.0 converter reads with the binding policy and converts device types and node types. The
 * 3.2.0 converter copies those values across.
 */
using System;
using System.Linq;
using MelmeNix.DtmRuntime.Data;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.Exceptions;
using Version300 = MelmeNix.Runtime.Persistence.Version300;
using Version320 = MelmeNix.Runtime.Persistence.Version320;
using Version400 = MelmeNix.Runtime.Persistence.Version400;

/// <summary>
/// An engineering data converter to 4.0.0 that reports every failure as a read error of the data kind.
/// </summary>
internal abstract class EngineeringDataConverterBase : IEngineeringDataConverter
{
    protected EngineeringDataConverterBase(IRuntimeFrame runtimeFrame, TypeBindingPolicy bindingPolicy)
    {
        RuntimeFrame = runtimeFrame;
        BindingPolicy = bindingPolicy;
    }

    /// <summary>
    /// In these converters the policy is used only when 3.0.0 data is deserialized.
    /// </summary>
    protected TypeBindingPolicy BindingPolicy { get; }

    protected IRuntimeFrame RuntimeFrame { get; }

    public byte[] ConvertDtmEngineeringData(byte[] encodedEngineeringData)
    {
        return Convert(DoConvertDtmEngineeringData, encodedEngineeringData, Internal.StaticStringConverter.String_EngineeringDataReadException_DTM);
    }

    public byte[] ConvertTopologyNodeEngineeringData(byte[] encodedEngineeringData)
    {
        return Convert(DoConvertTopologyNodeEngineeringData, encodedEngineeringData, Internal.StaticStringConverter.String_EngineeringDataReadException_TopologyNode);
    }

    public byte[] ConvertProjectEngineeringData(byte[] encodedEngineeringData)
    {
        return Convert(DoConvertProjectEngineeringData, encodedEngineeringData, Internal.StaticStringConverter.String_EngineeringDataReadException_ProjectSystem);
    }

    protected abstract byte[] DoConvertDtmEngineeringData(byte[] encodedEngineeringData);

    protected abstract byte[] DoConvertTopologyNodeEngineeringData(byte[] encodedEngineeringData);

    protected abstract byte[] DoConvertProjectEngineeringData(byte[] encodedEngineeringData);

    /// <summary>
    /// Deserializing and serializing both run inside the try, so a failure at either stage becomes
    /// the same read error, with the original exception as the inner exception.
    /// </summary>
    private static byte[] Convert(Func<byte[], byte[]> convert, byte[] encodedEngineeringData, string message)
    {
        try
        {
            return convert(encodedEngineeringData);
        }
        catch (Exception ex)
        {
            throw new EngineeringDataReadException(null, message, ex);
        }
    }
}

/// <summary>
/// Converts 3.0.0 engineering data to 4.0.0.
/// </summary>
internal sealed class EngineeringDataConverter300 : EngineeringDataConverterBase
{
    public EngineeringDataConverter300(IRuntimeFrame runtimeFrame, TypeBindingPolicy bindingPolicy) : base(runtimeFrame, bindingPolicy)
    {
    }

    protected override byte[] DoConvertDtmEngineeringData(byte[] encodedEngineeringData)
    {
        var v300EngData = new Version300.DtmEngineeringData();
        // The binding policy controls which types the 3.0.0 data may bind to while it is
        // deserialized.
        v300EngData.Deserialize(encodedEngineeringData, BindingPolicy);
        // The old DeviceBusAddress becomes BusAddressesFdt1. The device type goes through a new
        // DeviceTypeInfoConverter, so FDT 1.2.x types need a frame that implements
        // IRuntimeFrameFdt1.
        return new Version400.DtmEngineeringData
        {
            DtmId = v300EngData.DtmId,
            XmlParameterTag = v300EngData.XmlParameterTag,
            BusAddressesFdt1 = v300EngData.DeviceBusAddress,
            DeviceTypeInfo = new DeviceTypeInfoConverter(RuntimeFrame).ToVersion400DeviceTypeInfo(v300EngData.DeviceTypeInfo)
        }.Serialize();
    }

    protected override byte[] DoConvertTopologyNodeEngineeringData(byte[] encodedEngineeringData)
    {
        var v300EngData = new Version300.TopologyNodeEngineeringData();
        v300EngData.Deserialize(encodedEngineeringData, BindingPolicy);
        var nodeType = EngineeringTypeMapper.ToTopologyNodeType(v300EngData.Type);
        // In 4.0.0 a channel node gets a new GUID as its node id, and its old NodeId moves to
        // ChannelId. For example, a 3.0.0 channel with NodeId "ch1" becomes a node with a fresh
        // GUID id and ChannelId "ch1". Other nodes keep their NodeId.
        var v400EngData = nodeType == TopologyNodeType.Channel
            ? new Version400.TopologyNodeEngineeringData(GuidConverter.GuidToString(Guid.NewGuid())) { ChannelId = v300EngData.NodeId, ChannelCaption = v300EngData.ChannelCaption }
            : new Version400.TopologyNodeEngineeringData(v300EngData.NodeId);
        v400EngData.Type = nodeType;
        v400EngData.ChannelIDs.AddRange(v300EngData.ChannelIDs);
        v400EngData.ChannelLabels.AddRange(v300EngData.ChannelIDs);
        v400EngData.ChildNodes.AddRange(v300EngData.ChildNodes);
        v400EngData.ParentNodes.AddRange(v300EngData.ParentNodes);
        // Each stored protocol is mapped to its 4.0.0 bus protocol, in the same order.
        v400EngData.SupportedProtocols = v300EngData.SupportedProtocols.Select(EngineeringTypeMapper.ToBusProtocol).ToArray();
        return v400EngData.Serialize();
    }

    protected override byte[] DoConvertProjectEngineeringData(byte[] encodedEngineeringData)
    {
        var v300EngData = new Version300.ProjectEngineeringData();
        v300EngData.Deserialize(encodedEngineeringData, BindingPolicy);
        var v400EngData = new Version400.ProjectEngineeringData();
        // 4.0.0 project data is filled through SetData from the old device icons and root nodes.
        v400EngData.SetData(v300EngData.DeviceIcons, v300EngData.RootNodes);
        return v400EngData.Serialize();
    }
}

/// <summary>
/// Converts 3.2.0 engineering data to 4.0.0.
/// </summary>
internal sealed class EngineeringDataConverter320 : EngineeringDataConverterBase
{
    public EngineeringDataConverter320(IRuntimeFrame runtimeFrame, TypeBindingPolicy bindingPolicy) : base(runtimeFrame, bindingPolicy)
    {
    }

    protected override byte[] DoConvertDtmEngineeringData(byte[] encodedEngineeringData)
    {
        // The 3.2.0 format has its own static Deserialize and takes no binding policy.
        var v320EngData = Version320.DtmEngineeringData.Deserialize(encodedEngineeringData);
        // Unlike the 3.0.0 path, the device type info is assigned directly without going through
        // DeviceTypeInfoConverter.
        return new Version400.DtmEngineeringData
        {
            DtmId = v320EngData.DtmId,
            XmlParameterTag = v320EngData.XmlParameterTag,
            BusAddressesFdt1 = v320EngData.DeviceBusAddress,
            DeviceTypeInfo = v320EngData.DeviceTypeInfo
        }.Serialize();
    }

    protected override byte[] DoConvertTopologyNodeEngineeringData(byte[] encodedEngineeringData)
    {
        var v320EngData = Version320.TopologyNodeEngineeringData.Deserialize(encodedEngineeringData);
        // 3.2.0 nodes already carry their type, channel id and 4.0.0 protocols, so every node
        // keeps its NodeId and no new GUID is made.
        var v400EngData = new Version400.TopologyNodeEngineeringData(v320EngData.NodeId)
        {
            Type = v320EngData.Type,
            ChannelId = v320EngData.ChannelId,
            ChannelCaption = v320EngData.ChannelCaption,
            SupportedProtocols = v320EngData.SupportedProtocols
        };
        v400EngData.ChannelIDs.AddRange(v320EngData.ChannelIDs);
        v400EngData.ChannelLabels.AddRange(v320EngData.ChannelIDs);
        v400EngData.ChildNodes.AddRange(v320EngData.ChildNodes);
        v400EngData.ParentNodes.AddRange(v320EngData.ParentNodes);
        return v400EngData.Serialize();
    }

    protected override byte[] DoConvertProjectEngineeringData(byte[] encodedEngineeringData)
    {
        // Same project rebuild as for 3.0.0, from the 3.2.0 icons and root nodes.
        var v320EngData = Version320.ProjectEngineeringData.Deserialize(encodedEngineeringData);
        var v400EngData = new Version400.ProjectEngineeringData();
        v400EngData.SetData(v320EngData.DeviceIcons, v320EngData.RootNodes);
        return v400EngData.Serialize();
    }
}
