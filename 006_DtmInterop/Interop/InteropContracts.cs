using System;
using Fdt;
using Fdt.Dtm;
using Fdt.Frame;
using Fdt.Transformers;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;

namespace MelmeNix.DtmInterop
{
	public interface IDtmInteropManager
	{
		bool ValidateReplaceOnDatasetFormat(ITypeInfoProvider TypeInfoProviderOld, ITypeInfoProvider TypeInfoProviderNew, out string strInfo);
	}

	public interface IDtmInteropManagerFdt1
	{
		Jigfdt.Fdt100.IDtm GetFdt1Dtm(IDtmContainer host, Guid iid);

		Jigfdt.Fdt100.IFdtCommunication GetFdt1Channel(ICommChannelContainer host, Guid iid);
	}

	public interface IDtmInteropManagerFdt2
	{
		IDtmProxy GetFdt2Dtm(IDtmContainer host, Guid iid);

		ICommunicationChannelProxy GetFdt2Channel(ICommChannelContainer host, Guid iid);

		TypeInfo GetFdt2TypeInfo(Guid CommunicationChannelIID);
	}

	public interface IDtmInteropManagerFdt3
	{
		IDtmProxy GetFdt3Dtm(IDtmContainer host, Guid iid);

		ICommunicationChannelProxy GetFdt3Channel(ICommChannelContainer host, Guid iid);

		TypeInfo GetFdt3TypeInfo(Guid CommunicationChannelIID);
	}

	public interface IInteropLogger
	{
		void LogXml(string title, string xml);

		void LogDataType<T>(string title, FdtDatatype<T> data) where T : FdtDatatype<T>;

		void LogDataType3<T>(string title, FdtDatatype<T> data) where T : FdtDatatype<T>;

		void LogInfo(string message);

		void LogException(Exception exception);
	}

	/// <summary>The scan schema transformers by the id of the identification schema they read.</summary>
	public interface IFdtTransformerManager
	{
		FdtScanSchemaTransformer2 GetFdtScanSchemaTransformer2(Guid idOfSchema);
	}
}
