using System.Diagnostics.CodeAnalysis;

namespace QuaneVel
{
	/// <summary>
	/// Version and product name constants for this assembly.
	/// </summary>
	internal static class PWVersion
	{
		[SuppressMessage("ReSharper", "StringLiteralTypo")]
		public const string CVERSION = "6.1.0.15";

		public const string CCOMPANY = "QuaneVel Consortium e.V.";

		public const string CPRODUCT = "QuaneVel";

		public const string CCOPYRIGHT = "Copyright © QuaneVel Consortium e.V.";
	}
}
