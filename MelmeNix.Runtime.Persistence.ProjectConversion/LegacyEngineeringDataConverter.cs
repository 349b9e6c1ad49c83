using System;
using System.Linq;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Runtime.Persistence.Version400;
using DtmEngineeringData2x = MelmeNix.Runtime.Persistence.Version2x.DtmEngineeringData;
using TopologyNodeEngineeringData2x = MelmeNix.Runtime.Persistence.Version2x.TopologyNodeEngineeringData;
using ProjectEngineeringData300 = MelmeNix.Runtime.Persistence.Version300.ProjectEngineeringData;


/// <summary>
/// Implements an engineering data converter for FDT 1.x/2.x persistence/project data format.
/// </summary>
internal sealed class LegacyEngineeringDataConverter : IEngineeringDataConverter
{
    #region Private Fields

    private readonly IRuntimeFrame _runtimeFrame;

    private readonly TypeBindingPolicy _bindingPolicy;

    #endregion


    #region Constructor

    /// <summary>
    /// Stored unchecked; the frame is later cast to IRuntimeFrameFdt1 for DTM conversion only.
    /// </summary>
    public LegacyEngineeringDataConverter( IRuntimeFrame runtimeFrame, TypeBindingPolicy bindingPolicy )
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
            // Any failure, including the frame cast, is rethrown as a read error with the DTM
            // message and the cause kept as inner exception.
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


    #region FDT 1.x/2.x -> 4.0.0 Conversion Methods

    private byte[] DoConvertDtmEngineeringData( byte[] encodedEngineeringData )
    {
        // Decode the FDT 1.x/2.x data
        DtmEngineeringData2x fdtEngData = new DtmEngineeringData2x();
        fdtEngData.Deserialize( encodedEngineeringData, BindingPolicy );

        // Clone DTM meta data
        var dtmTypeInfo = ( (IRuntimeFrameFdt1)_runtimeFrame ).RuntimeFactoryFdt1.CreateTypeInfoProvider(
            fdtEngData.DtmType, fdtEngData.ProgId, fdtEngData.FdtDtmXmlInfo, fdtEngData.SupportedFdtVersion );

        // Create FDT 4.0.0 engineering data from FDT 1.x/2.x engineering data
        DtmEngineeringData v400EngData = new DtmEngineeringData()
        {
            DtmId = fdtEngData.DtmId,
            XmlParameterTag = fdtEngData.XmlParameterTag,
            BusAddressesFdt1 = fdtEngData.DeviceBusAddress,
            DeviceTypeInfo = dtmTypeInfo
        };

        // Encode and return the FDT 4.0.0 data
        return v400EngData.Serialize();
    }


    private byte[] DoConvertTopologyNodeEngineeringData( byte[] encodedEngineeringData )
    {
        // Decode the FDT 1.x/2.x data
        TopologyNodeEngineeringData2x fdtEngData = new TopologyNodeEngineeringData2x();
        fdtEngData.Deserialize( encodedEngineeringData, BindingPolicy );

        // Clone topology node meta data
        var newNodeType = EngineeringTypeMapper.ToTopologyNodeType( fdtEngData.NodeType );

        var v400EngDataBase = newNodeType == MelmeNix.DtmRuntime.Data.TopologyNodeType.Channel ?
            new TopologyNodeEngineeringData( MelmeNix.Runtime.GuidConverter.GuidToString( Guid.NewGuid() ) )
            {
                // Channel nodes get a fresh GUID as node id, so the old node id survives only as
                // ChannelId and the result differs on every conversion.
                ChannelId = fdtEngData.NodeId,      // Use original nodeId as channelId since in FDT 400 data node id and channel id have to be unique within the same DTM
                ChannelCaption = fdtEngData.NodeId, // Use original nodeId, since 'full qualified string' nodeId in FDT 1.x/2.x is often defined with label/description    
            }
            :
            new TopologyNodeEngineeringData( fdtEngData.NodeId );

        v400EngDataBase.Type = newNodeType;
        // Runs after the initializer, so a stored ChannelCaption that is not empty replaces the caption
        // taken from NodeId; keep this order to preserve which value wins.
        v400EngDataBase.ChannelCaption = fdtEngData.ChannelCaption;

        // FDT 1.x/2.x: ChannelIDs is a list.
        // FDT 400 data: ChannelsLabels and ChannelId are runtime object properties
        //      -> For compatibility use one value in list for both properties
        if( fdtEngData.ChannelIDs != null )
        {
            foreach( var channelId in fdtEngData.ChannelIDs )
            {
                // One stored value fills both lists at the same index so ids and labels stay
                // paired.
                v400EngDataBase.ChannelIDs.Add( channelId );
                v400EngDataBase.ChannelLabels.Add( channelId );
            }
        }

        // FDT 1.x/2.x data: NodeId is defined by TopologyNode.AddChildNode( ... )
        // FDT 400: ChildNodes based on TopologyNode.Nodes collection of node in/during TopologyNodeCreator.NodeCreatorCallback
        if( fdtEngData.ChildNodes != null )
        {
            // Child and parent links are copied as node id strings in stored order; a null list
            // leaves the new collection empty.
            foreach( var childNode in fdtEngData.ChildNodes )
            {
                v400EngDataBase.ChildNodes.Add( childNode );
            }
        }

        // FDT 1.x/2.x data: NodeId is defined by TopologyNode.AddParentNode( ... )
        // FDT 400: ParentNodes based on TopologyNode.Nodes collection of node in/during TopologyNodeCreator.NodeCreatorCallback
        if( fdtEngData.ParentNodes != null )
        {
            foreach( var parentNode in fdtEngData.ParentNodes )
            {
                v400EngDataBase.ParentNodes.Add( parentNode );
            }
        }

        if( fdtEngData.SupportedProtocols != null )
        {
            // Old categories are first transformed to reference form, since ToBusProtocol is also
            // fed by the 3.1.0 path with categories used as stored.
            v400EngDataBase.SupportedProtocols = fdtEngData.SupportedProtocols.Select( s => s.Transform( Fdt.BusCategory.CategoryType.Reference ) )
                .Select<Fdt.BusCategory, BusProtocol>( EngineeringTypeMapper.ToBusProtocol ).ToArray();
        }

        // Encode and return the FDT 4.0.0 data
        return v400EngDataBase.Serialize();
    }


    private byte[] DoConvertProjectEngineeringData( byte[] encodedEngineeringData )
    {
        // Decode the FDT 3.0.0 data
        ProjectEngineeringData300 v300EngData = new ProjectEngineeringData300();
        v300EngData.Deserialize( encodedEngineeringData, BindingPolicy );

        // FDT 3.0.0 -> FDT 400 data
        var v400EngData = new ProjectEngineeringData();
        // Icons and root nodes pass through unchanged into the 4.0.0 project.
        v400EngData.SetData( v300EngData.DeviceIcons, v300EngData.RootNodes );

        // Encode and return the FDT 4.0.0 data
        return v400EngData.Serialize();
    }
    #endregion
}
