/*
 * Picks the one DTM manifest of a package folder, deserializes it and exposes the values a caller
 * needs to group and rank DTM versions. TryFromDirectory is the only way to get an instance. When
 * the folder has zero or several manifests, or the file cannot be read or deserialized, it logs a
 * warning or an error and returns false instead of throwing. Logging goes through the optional
 * provider and is skipped when the provider or its event logging aspect is null.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Fdt.Deployment;

namespace MelmeNix.Runtime.Utilities.Fdt3
{
	/// <summary>
	/// The DTM manifest of one DTM package folder: the one *.manifest file in the folder that is no CLR extension
	/// manifest, with the DTM's name, realization and version read from it.
	/// </summary>
	internal sealed class ManifestCandidate
	{
		private readonly DirectoryInfo dtmVersionFolder;
		private readonly string manifestFilePath;
		private readonly DtmManifest manifest;

		private ManifestCandidate(DirectoryInfo dtmVersionFolder, string manifestFilePath, DtmManifest manifest)
		{
			this.dtmVersionFolder = dtmVersionFolder;
			this.manifestFilePath = manifestFilePath;
			this.manifest = manifest;
		}

		public static bool TryFromDirectory(ILoggingAspectProvider? loggingAspectProvider, DirectoryInfo directory, out ManifestCandidate? candidate)
		{
			candidate = null;
			var clrExtensionManifests = directory.GetFiles(DeploymentAndRegistryFdt3.ClrExtensionManifestPattern).Select(f => f.FullName);
			// Files matching the CLR extension pattern are removed by full path, so a folder with
			// one DTM manifest and any number of extension manifests still counts as one manifest.
			var manifestFiles = directory.GetFiles("*.manifest").Where(f => !clrExtensionManifests.Contains(f.FullName)).ToArray();
			if (manifestFiles.Length != 1)
			{
				LogEvent(loggingAspectProvider, LogEventTypeEnum.Warning, string.Format(CultureInfo.InvariantCulture, LogMessageFormats.DtmFolder0Holds1DtmManifests(), directory.FullName, manifestFiles.Length));
				return false;
			}

			try
			{
				// Reading and deserializing share one try, so a failure of either is logged as an
				// invalid manifest file with the exception attached as data.
				var manifest = DataContractHelper.Deserialize<DtmManifest>(File.ReadAllText(manifestFiles[0].FullName));
				candidate = new ManifestCandidate(directory, manifestFiles[0].FullName, manifest);
				return true;
			}
			catch (Exception e)
			{
				LogEvent(loggingAspectProvider, LogEventTypeEnum.Error, string.Format(CultureInfo.InvariantCulture, LogMessageFormats.File0IsNotAValidManifestFile(), manifestFiles[0].FullName), e);
				return false;
			}
		}

		public string GetSortKey()
		{
			// Name and realization are joined by a bar, so "A" and "B" give "A|B", and versions of
			// the same realization share one key.
			return manifest.Name + "|" + manifest.Realization;
		}

		public Version GetVersion()
		{
			// A manifest without a version counts as 0.0, which sorts below 0.1 or 1.0.
			return manifest.Version ?? new Version(0, 0);
		}

		public string GetDtmVersionFolderName()
		{
			return dtmVersionFolder.Name;
		}

		public string GetManifestFilePath()
		{
			return manifestFilePath;
		}

		private static void LogEvent(ILoggingAspectProvider? loggingAspectProvider, LogEventTypeEnum type, string message, params object[] data)
		{
			loggingAspectProvider?.EventLoggingAspect?.LogEvent(new LogEvent { Type = type, Source = LogSource.Name, Message = message, Data = data });
		}
	}
}
