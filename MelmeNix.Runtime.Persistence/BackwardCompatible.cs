/*
 * Declares the contracts for carrying old project databases and engineering data blobs into the
 * current format. A factory detects a blob's version and creates converters. A database converter
 * copies projects asynchronously from an FDT 1.x adapter or a callback adapter. Binder bases map
 * stored type names under a policy that can demand public key tokens.
 */
using System;
using System.Collections.Generic;
using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Runtime.BackwardCompatible
{
	/// <summary>
	/// How strictly stored type references are bound to the loaded assemblies.
	/// </summary>
	public class TypeBindingPolicy
	{
		public bool CheckPublicKeyToken { get; set; }
	}

	/// <summary>
	/// FDT200 is a second name for VostEdit_200, and both are 0. VostEdit_300 is therefore 1,
	/// VostEdit_310 is 2 and VostEdit_320 is 3. Formatting 0 as text may give either name.
	/// </summary>
	public enum EngineeringDataVersions
	{
		VostEdit_200,
		FDT200 = VostEdit_200,
		VostEdit_300,
		VostEdit_310,
		VostEdit_320
	}

	public interface IEngineeringDataConverter
	{
		byte[] ConvertDtmEngineeringData(byte[] encodedEngineeringData);

		byte[] ConvertTopologyNodeEngineeringData(byte[] encodedEngineeringData);

		byte[] ConvertProjectEngineeringData(byte[] encodedEngineeringData);
	}

	public interface IDbAdapterConverter
	{
		TypeBindingPolicy BindingPolicy { get; }

		void Initialize(string destinationProjectId, IDBAdapter2 destinationCallbackAdapter);

		/// <summary>
		/// Both conversions follow the Begin/End pattern and hand back the IAsyncResult that
		/// CancelConvert and EndConvert take. The FDT 1.x form reads one project id, and the
		/// callback form reads a list of ids.
		/// </summary>
		IAsyncResult BeginConvertFdt1DbAdapter(string orgProjectId, IDBAdapter orgNoCallbackAdapter, Fdt.ProgressCallback progressCallback, AsyncCallback callback, object wait);

		IAsyncResult BeginConvertFdt2DbAdapter(IReadOnlyList<string> orgProjectIds, IDBAdapter2 orgCallbackAdapter, Fdt.ProgressCallback progressCallback, AsyncCallback callback, object wait);

		void CancelConvert(IAsyncResult asyncResult);

		bool EndConvert(IAsyncResult asyncResult);
	}

	public interface IDbAdapterConverterFactory
	{
		IDbAdapterConverter CreateDbAdapterConverter(IRuntimeFrame runtimeFrame);

		IEngineeringDataConverter CreateEngineeringDataConverter(IRuntimeFrame runtimeFrame, EngineeringDataVersions sourceVersion);

		EngineeringDataVersions GetProjectEngineeringDataVersion(byte[] projectEngineeringData);

		EngineeringDataVersions GetTopologyNodeEngineeringDataVersion(byte[] topologyNodeEngineeringData);

		EngineeringDataVersions GetDtmEngineeringDataVersion(byte[] dtmEngineeringData);
	}

	/// <summary>
	/// Binds one serialized type name to the type it is read as.
	/// </summary>
	public abstract class NamedTypeBinding
	{
		protected NamedTypeBinding(string serializedTypeName, Type boundType, TypeBindingPolicy bindingPolicy)
		{
		}
	}

	/// <summary>
	/// Base of the binders that map stored assembly and type names to loaded types.
	/// </summary>
	public abstract class TypeBinderBase
	{
		protected TypeBinderBase(TypeBindingPolicy bindingPolicy)
		{
		}

		protected abstract Type BindToType(string assemblyName, string typeName);
	}
}
