/*
 * Translates the node types, bus categories and DTM categories read from older stored engineering
 * data into the types the 4.0.0 classes hold; each method is a stateless mapping.
 */
using Fdt;
using Fdt.Dtm;
using MelmeNix.DtmRuntime.Data;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Utilities.Fdt2;

/// <summary>
/// Maps the types of stored engineering data to those of the 4.0.0 data.
/// </summary>
internal static class EngineeringTypeMapper
{
    /// <summary>
    /// CommChannelNode becomes Channel; any other value, DTMNode or an undefined number alike,
    /// becomes Dtm. The two overloads below apply the same rule to their own version's enum.
    /// </summary>
    public static TopologyNodeType ToTopologyNodeType(MelmeNix.Runtime.Persistence.Version2x.TopologyNodeType nodeType)
    {
        return nodeType == MelmeNix.Runtime.Persistence.Version2x.TopologyNodeType.CommChannelNode ? TopologyNodeType.Channel : TopologyNodeType.Dtm;
    }

    public static TopologyNodeType ToTopologyNodeType(MelmeNix.Runtime.Persistence.Version300.TopologyNodeType nodeType)
    {
        return nodeType == MelmeNix.Runtime.Persistence.Version300.TopologyNodeType.CommChannelNode ? TopologyNodeType.Channel : TopologyNodeType.Dtm;
    }

    public static TopologyNodeType ToTopologyNodeType(MelmeNix.Runtime.Persistence.Version310.TopologyNodeType nodeType)
    {
        return nodeType == MelmeNix.Runtime.Persistence.Version310.TopologyNodeType.CommChannelNode ? TopologyNodeType.Channel : TopologyNodeType.Dtm;
    }

    public static BusProtocol ToBusProtocol(BusCategory busCategory)
    {
        return busCategory.ToBusProtocol();
    }

    public static DTMType ToDtmType(DtmCategory category)
    {
        // Protocol maps to Communication and Gateway maps to Gateway; every other category,
        // including values outside the named ones, falls to Device.
        switch (category)
        {
            case DtmCategory.Protocol:
                return DTMType.Communication;
            case DtmCategory.Gateway:
                return DTMType.Gateway;
            default:
                return DTMType.Device;
        }
    }
}
