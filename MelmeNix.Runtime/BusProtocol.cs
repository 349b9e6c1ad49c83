using System;

namespace MelmeNix.Runtime
{
	/// <summary>
	/// A bus protocol by id and name; two protocols are equal when id and name are equal.
	/// </summary>
	[Serializable]
	public sealed class BusProtocol : IEquatable<BusProtocol>
	{
		public BusProtocol(Guid protocolId, string protocolName)
		{
			ProtocolId = protocolId;
			ProtocolName = protocolName;
		}

		public Guid ProtocolId { get; }

		public string ProtocolName { get; }

		public bool Equals(BusProtocol other)
		{
			return other != null && ProtocolId == other.ProtocolId && ProtocolName == other.ProtocolName;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as BusProtocol);
		}

		public override int GetHashCode()
		{
			return ProtocolId.GetHashCode() ^ (ProtocolName?.GetHashCode() ?? 0);
		}

		public override string ToString()
		{
			return ProtocolName + " {" + ProtocolId + "}";
		}
	}
}
