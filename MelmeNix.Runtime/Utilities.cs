using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using MelmeNix.DtmRuntime;

namespace MelmeNix.Runtime.Utilities
{
	public static class Utility
	{
		/// <summary>
		/// Writes the bytes as lower-case hex digits, two per byte.
		/// </summary>
		public static string ByteArrayToBinHex(byte[] bytes)
		{
			if (bytes == null)
			{
				return null;
			}

			var builder = new StringBuilder(bytes.Length * 2);
			foreach (var b in bytes)
			{
				builder.Append(b.ToString("x2"));
			}

			return builder.ToString();
		}
	}

	/// <summary>
	/// Names of the FDT common types assembly: references written against FDT 1.x versions are rewritten to the
	/// FDT 2.0 one of the same length.
	/// </summary>
	public static class Constants
	{
		public const string ProductAssemblyName = "Fdt, Version=2.0.0.0";
		public const string ProductAssemblyNamePattern = @"\bFdt, Version=1\.\d\.\d\.\d\b";
		public const string ProductReferenceAssembly = ProductAssemblyName;
	}

	public static class DataContractHelper
	{
		public static string Serialize<T>(T value)
		{
			var serializer = new DataContractSerializer(value.GetType());
			var builder = new StringBuilder();
			using (var writer = XmlWriter.Create(builder, new XmlWriterSettings { Indent = true }))
			{
				serializer.WriteObject(writer, value);
			}

			return builder.ToString();
		}

		public static T Deserialize<T>(string xml)
		{
			var serializer = new DataContractSerializer(typeof(T));
			using (var reader = XmlReader.Create(new StringReader(xml)))
			{
				return (T)serializer.ReadObject(reader);
			}
		}
	}

	public interface IHashCalculator
	{
		void AppendContent(byte[] content);

		byte[] Hash { get; }
	}

	/// <summary>
	/// SHA-256 over all content appended since the last read of Hash; reading Hash starts a new hash.
	/// </summary>
	public sealed class Sha256HashCalculator : IHashCalculator
	{
		private readonly MemoryStream content = new MemoryStream();

		public void AppendContent(byte[] bytes)
		{
			content.Write(bytes, 0, bytes.Length);
		}

		public byte[] Hash
		{
			get
			{
				using (var sha = SHA256.Create())
				{
					var hash = sha.ComputeHash(content.ToArray());
					content.SetLength(0);
					return hash;
				}
			}
		}
	}

	public static class UtilitiesFactory
	{
		public static ITypeResolver CreateTypeResolver()
		{
			return new TypeResolver();
		}

		private sealed class TypeResolver : ITypeResolver
		{
			public Type GetType(string typeName)
			{
				return Type.GetType(typeName, true);
			}
		}
	}

	/// <summary>
	/// The assemblies and namespaces whose types may be read back from stored data.
	/// </summary>
	public static class SafeKnownTypes
	{
		public static readonly List<SafeKnownTypeEntry> WhiteListEntries = new List<SafeKnownTypeEntry>();
	}

	public sealed class SafeKnownTypeEntry
	{
		private readonly string assemblyName;
		private readonly string typeNamespace;

		public SafeKnownTypeEntry(string assemblyName, string typeNamespace)
		{
			this.assemblyName = assemblyName;
			this.typeNamespace = typeNamespace;
		}

		public bool Compare(string assemblyFullName, string typeFullName)
		{
			return new AssemblyName(assemblyFullName).Name == assemblyName && typeFullName.StartsWith(typeNamespace + ".", StringComparison.Ordinal);
		}
	}
}

namespace MelmeNix.Runtime.Utilities.AsyncCall
{
	/// <summary>
	/// Wraps the result of an inner asynchronous call and carries the outer caller's state.
	/// </summary>
	public class MiddleAsyncResult : IAsyncResult
	{
		public MiddleAsyncResult(IAsyncResult innerAsyncResult, object asyncState)
		{
			InnerAsyncResult = innerAsyncResult;
			AsyncState = asyncState;
		}

		public IAsyncResult InnerAsyncResult { get; }

		public object AsyncState { get; }

		public bool IsCompleted
		{
			get { return InnerAsyncResult.IsCompleted; }
		}

		public System.Threading.WaitHandle AsyncWaitHandle
		{
			get { return InnerAsyncResult.AsyncWaitHandle; }
		}

		public bool CompletedSynchronously
		{
			get { return InnerAsyncResult.CompletedSynchronously; }
		}
	}
}
