/*
 * Hands out the fixed composite format texts for log messages about finding DTM and protocol
 * manifests and resolving their assemblies and types. Each method returns the same literal every
 * time, and its {0} and {1} slots take a folder, file, assembly or type name.
 */
namespace MelmeNix.Runtime.Utilities.Fdt3
{
	internal static class LogMessageFormats
	{
		public static string RetrieveDtmManifestPathsInFolder0()
		{
			return "Retrieve DTM manifest paths in folder {0}.";
		}

		public static string DtmManifestFile0IsValid()
		{
			return "DTM manifest file {0} is valid.";
		}

		public static string RetrieveProtocolManifestsInFolder0()
		{
			return "Retrieve protocol manifests in folder {0}.";
		}

		public static string LoadProtocolManifestFile0()
		{
			return "Load protocol manifest file {0}.";
		}

		public static string File0IsNotAValidManifestFile()
		{
			return "File {0} is not a valid manifest file.";
		}

		public static string ProtocolAssembly0IsNotAvailable()
		{
			return "Protocol assembly {0} is not available.";
		}

		/// <summary>
		/// Two slots: {0} is the folder and {1} the count, as in "DTM folder X holds 2 DTM manifest
		/// files instead of one."
		/// </summary>
		public static string DtmFolder0Holds1DtmManifests()
		{
			return "DTM folder {0} holds {1} DTM manifest files instead of one.";
		}

		public static string Type0CannotBeResolved()
		{
			return "Type {0} cannot be resolved.";
		}
	}
}
