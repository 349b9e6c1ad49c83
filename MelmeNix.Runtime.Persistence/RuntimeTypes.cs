using System;

namespace MelmeNix.Runtime
{
	/// <summary>
	/// Writes and checks GUIDs in the braced form the stored data uses.
	/// </summary>
	public static class GuidConverter
	{
		public static string GuidToString(Guid guid)
		{
			return guid.ToString("B");
		}

		public static bool CheckGuidFormat(string text)
		{
			Guid guid;
			return Guid.TryParse(text, out guid);
		}
	}
}

namespace MelmeNix.Runtime.Exceptions
{
	/// <summary>
	/// Stored engineering data could not be read.
	/// </summary>
	public class EngineeringDataReadException : Exception
	{
		public EngineeringDataReadException(ILoggingAspectProvider loggingAspectProvider, string message, Exception innerException = null)
			: base(message, innerException)
		{
		}
	}
}

namespace MelmeNix.DtmRuntime.Data
{
	public enum TopologyNodeType
	{
		Dtm,
		Channel
	}
}

namespace MelmeNix.Runtime.Persistence.Version2x.Internal
{
	/// <summary>
	/// A bus protocol as FDT 2.x stored it: its FDT UUID, its name and its physical layers.
	/// </summary>
	[Serializable]
	public sealed class BusProtocolInfo
	{
		public BusProtocolInfo(string fdtUuid, string humanReadableName, PhysicalLayerInfo[] physicalLayerInfos)
		{
			FdtUuid = fdtUuid;
			HumanReadableName = humanReadableName;
			PhysicalLayerInfos = physicalLayerInfos;
		}

		public string FdtUuid { get; }

		public string HumanReadableName { get; }

		public PhysicalLayerInfo[] PhysicalLayerInfos { get; }

		[Serializable]
		public sealed class PhysicalLayerInfo
		{
		}
	}
}
