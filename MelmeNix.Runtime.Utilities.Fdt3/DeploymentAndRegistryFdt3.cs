/*
 * Works out the FDT3 folder layout under the common application data folder and uses it to find,
 * filter and read DTM and protocol deployment data. The static constructor sets the FDT3, DTMs and
 * Protocols paths once. The path helpers convert between absolute paths and paths relative to
 * DTMs, and check that a DTM root sits directly under a folder named DTMs. GetDtmManifestFileNames
 * scans the top-level DTM folders, turns each into a candidate, can keep only the highest version
 * per sort key, and then logs and returns the manifest paths. Protocol manifests are read
 * recursively and deserialized file by file, and each failure is logged and skipped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

using Fdt.Deployment;

using MelmeNix.Runtime.Exceptions;
using MelmeNix.Runtime.Utilities.Fdt3;

namespace MelmeNix.Runtime.Utilities.Fdt3
{
    public static class DeploymentAndRegistryFdt3
    {
        /// <summary>
        /// The readonly fields below have no initializers, so this constructor is their only
        /// assignment. DtmsFolder must be set before FDT_DTMs_PathLength, which is derived from it.
        /// </summary>
        static DeploymentAndRegistryFdt3()
        {
            FDT3_Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                     "FDT3");
            DtmsFolder = Path.Combine(FDT3_Root, "DTMs");
            // One more than the DTMs path length, so a substring starting here also skips the
            // separator after DTMs.
            FDT_DTMs_PathLength = DtmsFolder.Length + 1;
            FDT_Protocols = Path.Combine(FDT3_Root, "Protocols");
        }

        public static readonly string FDT3_Root;
        public static readonly string FDT_Protocols;
        public static readonly string DtmsFolder;
        public static readonly int FDT_DTMs_PathLength;

        // ReSharper disable once MemberCanBePrivate.Global
        public const string ClrExtensionManifestPattern = "*.ClrExtension.manifest";

        /// <summary>
        /// Climbs from dtmFolder toward the drive root and returns the first folder whose parent is
        /// named DTMs, which may be dtmFolder itself. Example: for ...\FDT3\DTMs\VendorDtm\1.0\Bin
        /// it tests Bin (parent 1.0), then 1.0 (parent VendorDtm), then VendorDtm, whose parent is
        /// DTMs, and returns ...\DTMs\VendorDtm. The name test is an exact, case-sensitive match
        /// and accepts any folder named DTMs, not only DtmsFolder.
        /// </summary>
        public static string GetDtmRootFolder(string dtmFolder)
        {
            if (string.IsNullOrEmpty(dtmFolder))
            {
                throw new ArgumentException("dtmFolder is null or empty.");
            }

            if (!Path.IsPathRooted(dtmFolder))
            {
                throw new ArgumentException("dtmFolder is a relative path.");
            }

            // The caller gets fed FDT_Root before "DTM" from the manifest file path. So we search for the parent
            // folder "DTM" and return its parent: the DTM package folder. Why parsing the file name does not work:
            // imagine starting the container from %ProgramFiles%\QuaneVel5\Quanevel5.exe. The "Quanevel5" part makes
            // FindDtmXXX fail, because it is mistaken for the root folder's name.
            var directoryInfo = new DirectoryInfo(dtmFolder);
            // NOTE: after climbing one level the first time,
            // we need to work with the parent of the parent,
            // hence the reassignment of "directoryInfo".
            // Also, we know we have work to do if we find
            // a parent to start climbing.
            for (; directoryInfo != null; directoryInfo = directoryInfo.Parent)
            {
                // At the drive root Parent is null, so the test is false, and the next step sets
                // directoryInfo to null, which ends the loop.
                if (directoryInfo.Parent?.Name == "DTMs")
                {
                    return directoryInfo.FullName;
                }
            }

            // Reached when no ancestor lies directly under a DTMs folder, for example when
            // dtmFolder is the DTMs folder itself.
            throw new ArgumentException("The DTM manifest file is located in directory " + dtmFolder +
                                        ".");
        }

        /// <summary>
        /// The folder must pass ValidateDtmRootFolder. The Lib path returned is not checked for
        /// existence, and GetDtmGuiFolder works the same way for Gui.
        /// </summary>
        public static string GetDtmLibFolder(string dtmRootFolder)
        {
            ValidateDtmRootFolder(dtmRootFolder);
            return Path.Combine(dtmRootFolder, "Lib");
        }

        /// <summary>
        /// Null, empty and relative input comes back unchanged, and so does any rooted path outside
        /// DtmsFolder. Example: with DtmsFolder at C:\ProgramData\FDT3\DTMs, the path
        /// C:\ProgramData\FDT3\DTMs\VendorDtm\dtm.manifest becomes VendorDtm\dtm.manifest.
        /// </summary>
        public static string DtmFilePathToRelative(string dtmFilePath)
        {
            if (string.IsNullOrEmpty(dtmFilePath) || !Path.IsPathRooted(dtmFilePath))
            {
                return dtmFilePath;
            }

            // The prefix test uses the current culture and ignores case.
            if (dtmFilePath.StartsWith(DtmsFolder + Path.DirectorySeparatorChar, StringComparison.CurrentCultureIgnoreCase))
            {
                // Adding the separator to the prefix keeps a sibling such as DTMsOld from
                // matching.
                return dtmFilePath.Substring(FDT_DTMs_PathLength, dtmFilePath.Length - FDT_DTMs_PathLength);
            }

            return dtmFilePath;
        }

        /// <summary>
        /// Rooted input is rejected because Path.Combine returns a rooted second argument as it is,
        /// which would drop DtmsFolder.
        /// </summary>
        public static string AssemblyPathToAbsolute(string assemblyPath)
        {
            if (string.IsNullOrEmpty(assemblyPath))
            {
                throw new ArgumentException("assemblyPath is null or empty.", nameof(assemblyPath));
            }

            if (Path.IsPathRooted(assemblyPath))
            {
                throw new ArgumentException("assemblyPath must be a relative path.", nameof(assemblyPath));
            }

            return Path.Combine(DtmsFolder, assemblyPath);
        }

        public static string GetDtmGuiFolder(string dtmRootFolder)
        {
            ValidateDtmRootFolder(dtmRootFolder);
            return Path.Combine(dtmRootFolder, "Gui");
        }

        /// <summary>
        /// Returns an empty array when DtmsFolder does not exist. With versionSensitive true every
        /// candidate is kept; with false, candidates that share a sort key are reduced to one.
        /// </summary>
        public static string[] GetDtmManifestFileNames(ILoggingAspectProvider? loggingAspectProvider,
                                                       bool versionSensitive)
        {
            var directoryInfo = new DirectoryInfo(DtmsFolder);
            var message = string.Format(CultureInfo.InvariantCulture, LogMessageFormats.RetrieveDtmManifestPathsInFolder0(), directoryInfo.FullName);
            LogEvent(loggingAspectProvider, LogEventTypeEnum.Info, message);
            if (!directoryInfo.Exists)
            {
                return Array.Empty<string>();
            }

            // Discover all potential SDK DTM candidates, including possibly invalid manifests.
            var dirInfos = directoryInfo.GetDirectories("*", SearchOption.TopDirectoryOnly);
            var allManifestPathsCandidates = GetAllManifestPathsCandidates(loggingAspectProvider, dirInfos);

            // Reduce the set of candidates to only one item for each DTM type, always choosing the one with the higher version.
            var manifestPathsCandidates =
                versionSensitive
                    ? allManifestPathsCandidates
                    : GetOnlyLatestDtmManifestPathsCandidates(loggingAspectProvider, allManifestPathsCandidates);

            var validDtmManifestFilePaths = GetValidDtmManifestFilePaths(loggingAspectProvider, manifestPathsCandidates);

            return validDtmManifestFilePaths;
        }

        private static List<ManifestCandidate> GetAllManifestPathsCandidates(
            ILoggingAspectProvider? loggingAspectProvider,
            IEnumerable<DirectoryInfo> allDirectoryInfos)
        {
            var allManifestPathsCandidates = new List<ManifestCandidate>();
            foreach (var directoryInfo in allDirectoryInfos)
            {
                // Subfolders for which TryFromDirectory returns false are dropped, and the
                // null-forgiving operator relies on the out value being set whenever it returns
                // true.
                if (ManifestCandidate.TryFromDirectory(loggingAspectProvider, directoryInfo, out var manifestPathsCandidate))
                {
                    allManifestPathsCandidates.Add(manifestPathsCandidate!);
                }
            }

            return allManifestPathsCandidates;
        }

        /// <summary>
        /// A later candidate replaces the stored one only when its version is strictly greater, so
        /// on equal versions the first one seen stays. Example: with the same key and versions 1
        /// then 2, version 2 is stored and the version 1 folder is logged as ignored.
        /// </summary>
        private static List<ManifestCandidate> GetOnlyLatestDtmManifestPathsCandidates(ILoggingAspectProvider? loggingAspectProvider,
                                                                                       IReadOnlyCollection<ManifestCandidate> allManifestPathsCandidates)
        {
            var nameAndRealizationToCandidate = new Dictionary<string, ManifestCandidate>(allManifestPathsCandidates.Count);
            foreach (var manifestPathsCandidate in allManifestPathsCandidates)
            {
                var key = manifestPathsCandidate.GetSortKey();
                if (nameAndRealizationToCandidate.TryGetValue(key, out var candidate))
                {
                    // Both branches log whichever candidate loses, so each dropped folder is
                    // reported once.
                    if (manifestPathsCandidate.GetVersion() > candidate.GetVersion())
                    {
                        nameAndRealizationToCandidate[key] = manifestPathsCandidate;
                        LogEvent(loggingAspectProvider, LogEventTypeEnum.Warning,
                                 "Ignoring outdated DTM at item folder " + candidate.GetDtmVersionFolderName() +
                                 ".");
                    }
                    else
                    {
                        LogEvent(loggingAspectProvider, LogEventTypeEnum.Warning,
                                 "Ignoring outdated DTM at item folder " + manifestPathsCandidate.GetDtmVersionFolderName() +
                                 ".");
                    }
                }
                else
                {
                    nameAndRealizationToCandidate[key] = manifestPathsCandidate;
                }
            }

            return nameAndRealizationToCandidate.Values.ToList();
        }

        /// <summary>
        /// Logs each candidate's manifest path, shortened by DtmFilePathToRelative, with the
        /// valid-manifest message, and returns the full paths in the given order.
        /// </summary>
        private static string[] GetValidDtmManifestFilePaths(
            ILoggingAspectProvider? loggingAspectProvider,
            IEnumerable<ManifestCandidate> manifestPathsCandidates)
        {
            var result = new List<string>();
            foreach (var manifestPathsCandidate in manifestPathsCandidates)
            {
                var message = string.Format(CultureInfo.InvariantCulture, LogMessageFormats.DtmManifestFile0IsValid(), DtmFilePathToRelative(manifestPathsCandidate.GetManifestFilePath()));
                LogEvent(loggingAspectProvider, LogEventTypeEnum.Info, message);
                result.Add(manifestPathsCandidate.GetManifestFilePath());
            }

            return result.ToArray();
        }

        /// <summary>
        /// A missing Protocols folder gives an empty collection. A file that fails to read or
        /// deserialize is logged twice, as an error with the exception message and as info with the
        /// exception attached, and is then skipped, so the remaining files are still read.
        /// </summary>
        public static ReadOnlyCollection<ProtocolManifest> GetProtocolManifests(ILoggingAspectProvider? loggingAspectProvider)
        {
            var protocolManifests = new List<ProtocolManifest>();
            var directoryInfo = new DirectoryInfo(FDT_Protocols);
            var message = string.Format(CultureInfo.InvariantCulture,
                                        LogMessageFormats.RetrieveProtocolManifestsInFolder0(),
                                        directoryInfo.FullName);
            LogEvent(loggingAspectProvider, LogEventTypeEnum.Info, message);
            if (directoryInfo.Exists)
            {
                var fileInfos = directoryInfo.GetFiles("*.manifest", SearchOption.AllDirectories);
                foreach (var fileInfo in fileInfos)
                {
                    message = string.Format(CultureInfo.InvariantCulture, LogMessageFormats.LoadProtocolManifestFile0(),
                                            fileInfo.Name);
                    LogEvent(loggingAspectProvider, LogEventTypeEnum.Info, message);
                    try
                    {
                        using var streamReader = new StreamReader(fileInfo.FullName);
                        var manifestString = streamReader.ReadToEnd();
                        var protocolManifest = DataContractHelper.Deserialize<ProtocolManifest>(manifestString);
                        protocolManifests.Add(protocolManifest);
                    }
                    catch (Exception e)
                    {
                        LogEvent(loggingAspectProvider, LogEventTypeEnum.Error, e.Message);
                        message = string.Format(CultureInfo.InvariantCulture,
                                                LogMessageFormats.File0IsNotAValidManifestFile(),
                                                fileInfo.FullName);
                        LogEvent(loggingAspectProvider, LogEventTypeEnum.Info, message, e);
                    }
                }
            }

            return new ReadOnlyCollection<ProtocolManifest>(protocolManifests);
        }

        /// <summary>
        /// Looks for the manifest's assembly name plus .dll anywhere under FDT_Protocols and takes
        /// the first match, which depends on enumeration order; no match gives null. Unlike
        /// GetProtocolManifests, this does not check that the folder exists, and GetFiles throws
        /// DirectoryNotFoundException if it is missing.
        /// </summary>
        public static string? GetProtocolAssemblyFile(ProtocolManifest protocolManifest)
        {
            // Need to include subdirectories because protocol manifest does not have assembly path.
            var directoryInfo = new DirectoryInfo(FDT_Protocols);
            var assemblyFiles = directoryInfo.GetFiles(protocolManifest.AssemblyInfo.Name + ".dll",
                                                       SearchOption.AllDirectories);
            if (assemblyFiles is null)
            {
                return null;
            }

            var protocolAssemblyFile = assemblyFiles.FirstOrDefault();

            return protocolAssemblyFile?.FullName;
        }

        public static AssemblyName ConvertToAssemblyName(AssemblyInfo assemblyInfo)
        {
            var assemblyName = new AssemblyName(assemblyInfo.Name) { CodeBase = assemblyInfo.Path.ToString() };

            // A null or empty token leaves the public key token unset.
            if (!string.IsNullOrEmpty(assemblyInfo.PublicKeyToken))
            {
                assemblyName.SetPublicKeyToken(PublicKeyTokenStringToByteArray(assemblyInfo.PublicKeyToken));
            }

            assemblyName.Version = assemblyInfo.Version;

            return assemblyName;
        }

        /// <summary>
        /// Appends .dll unless the extension already is .dll in any case. Example: Vendor.Protocol
        /// has extension .Protocol and becomes Vendor.Protocol.dll, while Vendor.Protocol.DLL stays
        /// as it is. A missing file raises FdtInteropException.
        /// </summary>
        public static string GetAssemblyPath(AssemblyInfo protocolAssemblyInfo,
                                             ILoggingAspectProvider? loggingAspectProvider)
        {
            var path = protocolAssemblyInfo.Path.LocalPath;
            var name = protocolAssemblyInfo.Name;
            var assemblyPath = Path.Combine(path, name);
            if (String.Compare(Path.GetExtension(assemblyPath), ".dll", StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                assemblyPath += ".dll";
            }

            if (!File.Exists(assemblyPath))
            {
                var message =
                    string.Format(CultureInfo.InvariantCulture,
                                  LogMessageFormats.ProtocolAssembly0IsNotAvailable(),
                                  assemblyPath);
                throw new FdtInteropException(loggingAspectProvider, message);
            }

            return assemblyPath;
        }

        /// <summary>
        /// A null provider, or a provider without an event logging aspect, turns every call into a
        /// no-op, so callers here may pass null.
        /// </summary>
        private static void LogEvent(ILoggingAspectProvider? loggingAspectProvider, LogEventTypeEnum type,
                                     string message, params object[] data)
        {
            var eventLoggingAspect = loggingAspectProvider?.EventLoggingAspect;
            if (eventLoggingAspect is null)
            {
                return;
            }

            var logEvent = new LogEvent
            {
                Type = type,
                Source = LogSource.Name,
                Message = message,
                Data = data
            };

            eventLoggingAspect.LogEvent(logEvent);
        }

        /// <summary>
        /// Reads two hex characters per byte. Example: 0a1B gives 0x0A and 0x1B. An odd length
        /// throws FormatException, and a pair that is not hex throws ArgumentException.
        /// </summary>
        private static byte[] PublicKeyTokenStringToByteArray(string hex)
        {
            var keyLength = hex.Length;
            if (keyLength % 2 != 0)
            {
                throw new FormatException("Invalid public key length.");
            }

            var result = new byte[keyLength / 2];

            for (var i = 0; i < result.Length; ++i)
            {
                if (!byte.TryParse(hex.Substring(i * 2, 2),
                                   NumberStyles.HexNumber,
                                   CultureInfo.InvariantCulture,
                                   out result[i]))
                {
                    throw new ArgumentException("Invalid format of public key token.", nameof(hex));
                }
            }

            return result;
        }

        /// <summary>
        /// Accepts only a non-empty absolute path whose direct parent is named DTMs, matched
        /// case-sensitively; the folder need not exist. Paths returned by GetDtmRootFolder meet
        /// this check.
        /// </summary>
        private static void ValidateDtmRootFolder(string dtmRootFolder)
        {
            if (string.IsNullOrEmpty(dtmRootFolder))
            {
                throw new ArgumentException("dtmRootFolder is null or empty.");
            }

            if (!Path.IsPathRooted(dtmRootFolder))
            {
                throw new ArgumentException("dtmRootFolder must be an absolute path.");
            }

            var directoryInfo = new DirectoryInfo(dtmRootFolder);
            if (directoryInfo.Parent?.Name != "DTMs")
            {
                throw new ArgumentException("Parameter dtmRootFolder must specify a subfolder of folder DTMs.");
            }
        }
    }
}
