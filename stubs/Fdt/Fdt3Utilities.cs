// Stand-in for the FDT 2/3 common types (Fdt.*) of the FDT group's frame libraries: data types, deployment
// records, communication and DTM UI messaging types, FITS records and the container's assembly caches.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Fdt.Dtm;
using Fdt.Frame.Storage;

namespace Fdt
{
    public partial class FdtList<T>
    {
        public FdtList()
        {
        }

        public FdtList(params T[] items) : base(items)
        {
        }
    }

    [Serializable]
    public abstract class FdtDatatype<T> where T : FdtDatatype<T>
    {
    }

    [Serializable]
    public class BusCategory : FdtDatatype<BusCategory>
    {
        public enum CategoryType
        {
            Required,
            Supported,
            Reference
        }

        public BusCategory(Guid protocolId, string protocolName, CategoryType category)
        {
            ProtocolId = protocolId;
            ProtocolName = protocolName;
            Category = category;
        }

        public Guid ProtocolId { get; set; }

        public string ProtocolName { get; set; }

        public CategoryType Category { get; set; }

        public BusCategory Transform(CategoryType category)
        {
            return new BusCategory(ProtocolId, ProtocolName, category);
        }
    }

    public class IdReference : FdtDatatype<IdReference>
    {
        public IdReference(string id)
        {
            Id = id;
        }

        public string Id { get; set; }
    }

    public delegate void ProgressCallback<T>(T progress);

    public class FdtOperationFailedException : Exception
    {
        public FdtOperationFailedException(string message) : base(message)
        {
        }
    }

    public class FdtOperationCancelledException : Exception
    {
        public FdtOperationCancelledException() : base("The operation was cancelled.")
        {
        }
    }
}

namespace Fdt.Deployment
{
    public enum TargetPlatform
    {
        RF_X86
    }

    public enum HardwarePlatform
    {
        Fpga
    }

    public class TargetCLR
    {
        public TargetCLR(Version version)
        {
            Version = version;
        }

        public Version Version { get; set; }
    }

    public class TargetNetStandard
    {
        public TargetNetStandard(Version version)
        {
            Version = version;
        }

        public Version Version { get; set; }
    }

    [DataContract]
    public class AssemblyInfo
    {
        public AssemblyInfo(string name, Version version, string publicKeyToken, FdtList<TargetCLR> targetClrs, TargetPlatform targetPlatform, HardwarePlatform hardwarePlatform)
            : this(name, version, publicKeyToken)
        {
            TargetCLRs = targetClrs;
            TargetPlatform = targetPlatform;
            HardwarePlatform = hardwarePlatform;
        }

        public AssemblyInfo(string name, Version version, string publicKeyToken, FdtList<TargetNetStandard> targetNetStandards)
            : this(name, version, publicKeyToken)
        {
            TargetNetStandards = targetNetStandards;
        }

        private AssemblyInfo(string name, Version version, string publicKeyToken)
        {
            Name = name;
            Version = version;
            PublicKeyToken = publicKeyToken;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Version Version { get; set; }

        [DataMember]
        public string PublicKeyToken { get; set; }

        [DataMember]
        public Uri Path { get; set; }

        public FdtList<TargetCLR> TargetCLRs { get; set; }

        public FdtList<TargetNetStandard> TargetNetStandards { get; set; }

        public TargetPlatform TargetPlatform { get; set; }

        public HardwarePlatform HardwarePlatform { get; set; }
    }

    [DataContract]
    public class ProtocolManifest
    {
        [DataMember]
        public Guid ProtocolId { get; set; }

        [DataMember]
        public string ProtocolName { get; set; }

        [DataMember]
        public AssemblyInfo AssemblyInfo { get; set; }
    }

    [DataContract]
    public class DtmManifest
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Realization { get; set; }

        [DataMember]
        public Version Version { get; set; }
    }
}

namespace Fdt.Communication
{
    public class ConnectResponse
    {
        public Guid CommunicationReference { get; set; }
    }

    public class DisconnectRequest
    {
        public bool AbortPendingTransactions { get; set; }

        public Guid CommunicationReference { get; set; }
    }
}

namespace Fdt.Dtm
{
    public enum DtmCategory
    {
        None,
        Protocol,
        Device,
        Gateway,
        Module,
        Topology
    }

    public class MessageType
    {
        public string MsgType { get; set; }
    }

    public class DtmMessageTypes
    {
        public FdtList<MessageType> RequestMessageTypes { get; set; }

        public FdtList<MessageType> ResponseMessageTypes { get; set; }

        public FdtList<MessageType> EventMessageTypes { get; set; }
    }

    public abstract class DtmRequestMessage : FdtDatatype<DtmRequestMessage>
    {
    }

    public abstract class DtmResponseMessage : FdtDatatype<DtmResponseMessage>
    {
    }

    public abstract class DtmEventMessage : FdtDatatype<DtmEventMessage>
    {
    }

    public delegate void TransactionStartedEventHandler();

    public delegate void TransactionCommittedEventHandler(FdtList<DataSubsetInfo> subsetsChanged);

    public delegate void TransactionClosedEventHandler();

    public delegate void DtmUiEventOccuredEventHandler(FdtList<DtmEventMessage> events);

    public interface IDtmUiMessaging
    {
        DtmMessageTypes UiMessageTypes { get; }

        event TransactionStartedEventHandler TransactionStarted;

        event TransactionCommittedEventHandler TransactionCommitted;

        event TransactionClosedEventHandler TransactionClosed;

        event DtmUiEventOccuredEventHandler DtmSpecificEventOccured;

        IAsyncResult BeginSendMessages(FdtList<DtmRequestMessage> requests, ProgressCallback<FdtList<DtmResponseMessage>> progress, AsyncCallback callback, object asyncState);

        void CancelSendMessages(IAsyncResult asyncResult);

        FdtList<DtmResponseMessage> EndSendMessages(IAsyncResult asyncResult);
    }
}

namespace Fdt.Frame.Storage
{
    public enum ModificationAction
    {
        Modified
    }

    public class DataSubsetInfo
    {
        public string Dictionary { get; set; }

        public string Key { get; set; }

        public ModificationAction ModificationAction { get; set; }
    }
}

namespace Fdt.Fits
{
    public class DtmWebUiMessage
    {
        public int messageIndex;
        public string messageType;
        public string messageData;
    }

    public class FdtFitsRequest
    {
        public string id;
        public string functionInvokeId;
        public string systemTag;
        public DtmWebUiMessage[] serviceData;
    }

    public enum FdtFitsResponseCode
    {
        FDT_OK,
        FDT_OPERATION_FAILED,
        FDT_OPERATION_CANCELLED
    }

    public class FdtFitsError
    {
        public FdtFitsResponseCode responseCode;
        public string message;
    }

    public class FdtFitsResponse
    {
        public string id;
        public DtmWebUiMessage[] responseData;
        public FdtFitsError error;
    }

    public class FdtFitsDataSubSetInfo
    {
        public string dictionary;
        public string key;
        public ModificationAction modificationAction;
    }
}

namespace Fdt.Utilities
{
    /// <summary>
    /// The container's own copy of an assembly, found by name only.
    /// </summary>
    public static class VersionNeutralAssemblyCache
    {
        public static Assembly TryGetAssembly(AssemblyName assemblyName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName.Name);
        }
    }

    /// <summary>
    /// The container's own copy of an assembly, found by name and exact version.
    /// </summary>
    public static class VersionSensitiveAssemblyCache
    {
        public static Assembly TryGetAssembly(AssemblyName assemblyName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName.Name
                && (assemblyName.Version == null || a.GetName().Version == assemblyName.Version));
        }
    }
}
