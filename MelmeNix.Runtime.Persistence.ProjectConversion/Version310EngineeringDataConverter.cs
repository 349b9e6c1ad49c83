using System;
using System.Collections.Generic;
using System.Linq;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Runtime.Persistence.Version400;
using TopologyNodeEngineeringData310 = MelmeNix.Runtime.Persistence.Version310.TopologyNodeEngineeringData;
using DtmEngineeringData310 = MelmeNix.Runtime.Persistence.Version310.DtmEngineeringData;
using ProjectEngineeringData310 = MelmeNix.Runtime.Persistence.Version310.ProjectEngineeringData;


/// <summary>
/// Implements an engineering data converter for 3.1.0 persistence/project data format.
/// </summary>
internal sealed class Version310EngineeringDataConverter : IEngineeringDataConverter
{
    #region Private Fields

    private readonly IRuntimeFrame _runtimeFrame;

    private readonly TypeBindingPolicy _bindingPolicy;

    #endregion


    #region Constructor

    /// <summary>
    /// Both arguments are stored unchecked; the binding policy governs every Deserialize call and
    /// the frame is used for device type info conversion.
    /// </summary>
    public Version310EngineeringDataConverter( IRuntimeFrame runtimeFrame, TypeBindingPolicy bindingPolicy )
    {
        _runtimeFrame = runtimeFrame;
        _bindingPolicy = bindingPolicy;
    }

    #endregion


    #region IEngineeringDataConverter Interface Members

    public TypeBindingPolicy BindingPolicy
    {
        get
        {
            return _bindingPolicy;
        }
    }

    public byte[] ConvertDtmEngineeringData( byte[] encodedEngineeringData )
    {
        try
        {
            return DoConvertDtmEngineeringData( encodedEngineeringData );
        }
        catch( Exception ex )
        {
            // Every exception is wrapped with a DTM-specific message and kept as the inner
            // exception, so callers handle one exception type per data kind.
            throw new EngineeringDataReadException( null,
                Internal.StaticStringConverter.String_EngineeringDataReadException_DTM, ex );
        }
    }

    public byte[] ConvertTopologyNodeEngineeringData( byte[] encodedEngineeringData )
    {
        try
        {
            return DoConvertTopologyNodeEngineeringData( encodedEngineeringData );
        }
        catch( Exception ex )
        {
            throw new EngineeringDataReadException( null,
                Internal.StaticStringConverter.String_EngineeringDataReadException_TopologyNode, ex );
        }
    }

    public byte[] ConvertProjectEngineeringData( byte[] encodedEngineeringData )
    {
        try
        {
            return DoConvertProjectEngineeringData( encodedEngineeringData );
        }
        catch( Exception ex )
        {
            throw new EngineeringDataReadException( null,
                Internal.StaticStringConverter.String_EngineeringDataReadException_ProjectSystem, ex );
        }
    }

    #endregion


    #region FDT 3.1.0 -> 4.0.0 Conversion Methods

    private byte[] DoConvertDtmEngineeringData( byte[] encodedEngineeringData )
    {
        // Decode the FDT 3.1.0 data
        DtmEngineeringData310 v310EngData = new DtmEngineeringData310();
        // Any failure while decoding or mapping propagates to the public wrapper, which reports it
        // as an engineering data read error.
        v310EngData.Deserialize( encodedEngineeringData, BindingPolicy );

        DtmEngineeringData v400EngData = new DtmEngineeringData()
        {
            DtmId = v310EngData.DtmId,
            XmlParameterTag = v310EngData.XmlParameterTag,
            BusAddressesFdt1 = v310EngData.DeviceBusAddress,
            DeviceTypeInfo = new DeviceTypeInfoConverter( _runtimeFrame )
                .ToVersion400DeviceTypeInfo( v310EngData.DeviceTypeInfo )
        };

        // Encode and return the FDT 4.0.0 data
        return v400EngData.Serialize();
    }

    private byte[] DoConvertTopologyNodeEngineeringData( byte[] encodedEngineeringData )
    {
        // Decode the FDT 3.1.0 data
        TopologyNodeEngineeringData310 v310EngData = new TopologyNodeEngineeringData310();
        v310EngData.Deserialize( encodedEngineeringData, BindingPolicy );

        // The mapped type decides below whether the node gets a new GUID id (channel) or keeps its
        // stored id.
        var newNodeType = EngineeringTypeMapper.ToTopologyNodeType( v310EngData.Type );

        // Don't directly use setters for children, parent, channels etc. since they exist two times:
        //  - in V310 data directly as List<string>
        //  - in V400 data via TopologyNodeCollection.Nodes/Channels
        var v400EngDataBase = newNodeType == MelmeNix.DtmRuntime.Data.TopologyNodeType.Channel ?
            new TopologyNodeEngineeringData( MelmeNix.Runtime.GuidConverter.GuidToString( Guid.NewGuid() ) )
            {
                // For a channel the node id is a fresh GUID string, so the old node id moves to
                // ChannelId; two conversions of the same data therefore never produce the same
                // node id.
                ChannelId = v310EngData.NodeId,        // Use original nodeId as channelId since in V400 node id and channel id have to be unique within the same DTM
                ChannelCaption = v310EngData.NodeId,   // Use original nodeId, since V310 has no caption and V400 has
            }
            :
            new TopologyNodeEngineeringData( v310EngData.NodeId );

        v400EngDataBase.Type = newNodeType;
        // This overwrites the caption set from NodeId above, so a channel keeps the node id as
        // caption only if the stored ChannelCaption is discarded by the setter; keep this order,
        // as swapping the lines would change which value wins.
        v400EngDataBase.ChannelCaption = v310EngData.ChannelCaption;

        // V310: ChannelIDs is a List<string> to be used as input for a creation function
        // V400: ChannelsLabels and ChannelId are runtime object properties
        //      -> For compatibility use one value in list for both properties
        if( v310EngData.ChannelIDs != null )
        {
            foreach( var channelId in v310EngData.ChannelIDs )
            {
                // Each stored channel id fills both lists at the same index, so ChannelIDs[i] and
                // ChannelLabels[i] always match.
                v400EngDataBase.ChannelIDs.Add( channelId );
                v400EngDataBase.ChannelLabels.Add( channelId );
            }
        }

        // V310: NodeId is defined by TopologyNode.AddChildNode( ... )
        // V400: ChildNodes based on TopologyNode.Nodes collection of node in/during TopologyNodeCreator.NodeCreatorCallback
        if( v310EngData.ChildNodes != null )
        {
            // Links are copied as plain node id strings in stored order; null lists are skipped
            // and leave the new collections empty.
            foreach( var childNode in v310EngData.ChildNodes )
            {
                v400EngDataBase.ChildNodes.Add( childNode );
            }
        }

        // V310: NodeId is defined by TopologyNode.AddParentNode( ... )
        // V400: ParentNodes based on TopologyNode.Nodes collection of node in/during TopologyNodeCreator.NodeCreatorCallback
        if( v310EngData.ParentNodes != null )
        {
            foreach( var parentNode in v310EngData.ParentNodes )
            {
                v400EngDataBase.ParentNodes.Add( parentNode );
            }
        }

        if( v310EngData.SupportedProtocols != null )
        {
            // Each bus category maps one to one, so the protocol array keeps the stored count and
            // order.
            v400EngDataBase.SupportedProtocols = v310EngData.SupportedProtocols.Select<Fdt.BusCategory, BusProtocol>
                ( EngineeringTypeMapper.ToBusProtocol ).ToArray<BusProtocol>();
        }

        // Encode and return the FDT 4.0.0 data
        return v400EngDataBase.Serialize();
    }

    private byte[] DoConvertProjectEngineeringData( byte[] encodedEngineeringData )
    {
        // Decode the FDT 3.1.0 data
        ProjectEngineeringData310 v310EngData = new ProjectEngineeringData310();
        v310EngData.Deserialize( encodedEngineeringData, BindingPolicy );

        var v400EngData = new ProjectEngineeringData();
        // Icons and root nodes are handed over as read; no per-node conversion happens at project
        // level.
        v400EngData.SetData( v310EngData.DeviceIcons, v310EngData.RootNodes );

        // Encode and return the FDT 4.0.0 data
        return v400EngData.Serialize();
    }
    #endregion
}
