using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace MelmeNix.Runtime
{
	public interface IDeviceMatchingManager
	{
		/// <summary>The catalogue DTMs that fit the scanned device, best first within each generation.</summary>
		List<MatchingDeviceResult> MatchDeviceScanInfo(DeviceScanInfo deviceScanInfo);
	}

	/// <summary>The DTMs the frame knows, with the device identifications they declare.</summary>
	public interface IDTMCatalog
	{
		/// <summary>query holds conditions att-name='value'; an entry is returned when all of them hold.</summary>
		IEnumerable<IDeviceIdentificationEntry> DeviceIdentificationQuery(string query, string protocolId);
	}

	public interface IDeviceIdentificationEntry
	{
		string DtmProgId { get; }

		bool SupportsFdt1Versions { get; }

		SimpleIdentAttribute ManufacturerId { get; }

		SimpleIdentAttribute DeviceTypeId { get; }

		SimpleIdentAttribute SoftwareRevision { get; }

		SimpleIdentAttribute HardwareRevision { get; }

		SimpleIdentAttribute SupportLevel { get; }
	}

	public static class Constant
	{
		public const string RegexMatchAllZeroOrMore = ".*";
	}

	/// <summary>A value and the pattern a compared value must fit; without a pattern the values must be equal.</summary>
	public sealed class SimpleIdentAttribute
	{
		public SimpleIdentAttribute(string value, string pattern)
		{
			Value = value ?? String.Empty;
			Pattern = pattern;
		}

		public string Value { get; }

		public string Pattern { get; }

		public bool Match(SimpleIdentAttribute other)
		{
			if (String.IsNullOrEmpty(Pattern))
			{
				return String.Equals(Value, other.Value, StringComparison.OrdinalIgnoreCase);
			}
			return Regex.IsMatch(other.Value, "^(?:" + Pattern + ")$", RegexOptions.IgnoreCase);
		}
	}

	public enum MatchLevel
	{
		None,
		Good,
		Perfect
	}

	public sealed class DeviceIdentMatchResult
	{
		public DeviceIdentMatchResult(MatchLevel matchLevel)
		{
			MatchLevel = matchLevel;
		}

		public MatchLevel MatchLevel { get; }
	}

	public sealed class MatchingDeviceResultFdt1 : MatchingDeviceResult
	{
		public MatchingDeviceResultFdt1(DeviceIdentMatchResult matchResult, DeviceScanInfo scanInfo, IDeviceIdentificationEntry catalogEntry) : base(matchResult)
		{
			CatalogEntry = catalogEntry;
		}

		public IDeviceIdentificationEntry CatalogEntry { get; }
	}

	public sealed class MatchingDeviceResultFdt2 : MatchingDeviceResult
	{
		public MatchingDeviceResultFdt2(DeviceIdentMatchResult matchResult, DeviceScanInfo scanInfo) : base(matchResult)
		{
		}
	}

	public sealed class MatchingDeviceResultFdt3 : MatchingDeviceResult
	{
		public MatchingDeviceResultFdt3(DeviceIdentMatchResult matchResult, DeviceScanInfo scanInfo) : base(matchResult)
		{
		}
	}
}
