/*
 * Builds a list of ElveLin.*.dll files when the type is initialized, taking them from subfolders
 * of the Protocols folder that match two name patterns and keeping the highest version per
 * assembly name. Initialize hooks the AppDomain's normal and reflection-only resolve events. Their
 * shared handler consults the version-sensitive cache and then loads the first entry with the same
 * name and at least the requested version. ResolveAssembly serves direct lookups: it asks the
 * version-neutral cache first, then matches entries by name alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using Fdt.Communication;
using Fdt.Utilities;

namespace MelmeNix.Runtime.Utilities.Fdt3
{
    /// <summary>
    /// Resolves assemblies named ElveLin.* from the protocol folders and keeps the highest version
    /// found for each name.
    /// </summary>
    public class Fdt3NugetAssemblyCache
    {
        /// <summary>
        /// Filled once from disk; assemblies added later are not seen.
        /// </summary>
        private static readonly IReadOnlyCollection<NugetAssemblyEntry> FdtAssemblies = CreateFdtAssemblyCache();
        private static bool _initialized;

        public static void Initialize()
        {
            // The flag stops repeated calls from subscribing twice. Each handler passes its own
            // loader, LoadFrom or ReflectionOnlyLoadFrom.
            if (!_initialized)
            {
                AppDomain.CurrentDomain.AssemblyResolve += (sender, args) => CurrentDomainOnAssemblyResolve(args, Assembly.LoadFrom);
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += (sender, args) => CurrentDomainOnAssemblyResolve(args, Assembly.ReflectionOnlyLoadFrom);
                _initialized = true;
            }
        }

        public static Assembly? ResolveAssembly(AssemblyName assemblyName)
        {
            var assembly = VersionNeutralAssemblyCache.TryGetAssembly(assemblyName);
            if (assembly != null)
            {
                return assembly;
            }

            // Exact, case-sensitive name match that ignores version.
            var entry = FdtAssemblies.FirstOrDefault(a => a.GetAssemblyName().Name == assemblyName.Name);
            if (entry is null)
            {
                return null;
            }

            return Assembly.LoadFrom(entry.GetAssemblyPath());
        }

        private static Assembly? CurrentDomainOnAssemblyResolve(ResolveEventArgs args, Func<string, Assembly> load)
        {
            var argsName = new AssemblyName(args.Name);

            var cachedAssembly = VersionSensitiveAssemblyCache.TryGetAssembly(argsName);
            if (cachedAssembly != null)
            {
                return null;
            }

            var ourAssemblyName = new AssemblyName(args.Name);
            var matchingEntry = FdtAssemblies.FirstOrDefault(a => IsFitForRequirement(a, ourAssemblyName));
            if (matchingEntry is not null)
            {
                return load(matchingEntry.GetAssemblyPath());
            }

            return null;
        }

        /// <summary>
        /// Names compare case-insensitively. A request without a version accepts any entry;
        /// otherwise the entry version must be at least the requested one. Example: an entry at 2.1
        /// serves a request for 2.0 but not one for 3.0.
        /// </summary>
        private static bool IsFitForRequirement(NugetAssemblyEntry entry, AssemblyName requiredName)
        {
            if (!String.Equals(entry.GetAssemblyName().Name, requiredName.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            if (requiredName.Version == null)
            {
                return true;
            }

            if (entry.GetAssemblyName().Version >= requiredName.Version)
            {
                return true;
            }

            return false;
        }

        private static IReadOnlyCollection<NugetAssemblyEntry> CreateFdtAssemblyCache()
        {
            var list = new List<NugetAssemblyEntry>();
            var containerVersion = typeof(Fdt.FdtDatatype<>).Assembly.FullName;
            // The patterns overlap: a folder named ElveLin.Interfaces.Fdt3.x matches both, so some
            // files are visited twice. This does no harm because an entry is replaced only by a
            // strictly higher version.
            AddAssemblyToList(containerVersion, ("ElveLin.Interfaces.Fdt3.*"), list);
            AddAssemblyToList(containerVersion, ("ElveLin.*.Fdt3.*"), list);
            return list.AsReadOnly();
        }

        private static void AddAssemblyToList(string? containerVersion, string directoryPattern, List<NugetAssemblyEntry> list)
        {
            // Any exception, such as a missing Protocols folder, ends the scan quietly and keeps
            // the entries already added.
            try
            {
                var directories = Directory.GetDirectories(DeploymentAndRegistryFdt3.FDT_Protocols,
                                                           directoryPattern,
                                                           SearchOption.AllDirectories);

                foreach (var dir in directories)
                {
                    var files = Directory.GetFiles(dir, "ElveLin.*.dll", SearchOption.TopDirectoryOnly);
                    foreach (var file in files)
                    {
                        PossiblyAddAssemblyToList(file, containerVersion, list);
                    }
                }
            }
            catch
            {
            }
        }

        private static void PossiblyAddAssemblyToList(string file, string? containerVersion, List<NugetAssemblyEntry> list)
        {
            try
            {
                // The name is read from the file's metadata without loading it. Any file that
                // fails to read is skipped.
                var assemblyName = AssemblyName.GetAssemblyName(file);
                // The match is on the full name, so version, culture and token must all equal
                // those of the assembly that defines FdtDatatype<>.
                if (assemblyName.FullName == containerVersion)
                {
                    // We don't want to override protocols in the container GAC
                    return;
                }

                var index = list.FindIndex(a => String.Equals(a.GetAssemblyName().Name,
                                                              assemblyName.Name,
                                                              StringComparison.InvariantCultureIgnoreCase));
                if (index == -1)
                {
                    list.Add(new NugetAssemblyEntry(file, assemblyName));
                }
                else
                {
                    var latestAssemblyName = list[index].GetAssemblyName();
                    // On equal versions the first file found stays.
                    if (latestAssemblyName.Version < assemblyName.Version)
                    {
                        list[index] = new NugetAssemblyEntry(file, assemblyName);
                    }
                }
            }
            catch
            {
            }
        }

        private class NugetAssemblyEntry
        {
            private readonly string _location;
            private readonly AssemblyName _assemblyName;


            public NugetAssemblyEntry(string location, AssemblyName assemblyName)
            {
                _location = location ?? throw new ArgumentNullException(nameof(location));
                _assemblyName = assemblyName ?? throw new ArgumentNullException(nameof(assemblyName));
            }

            public string GetAssemblyPath()
            {
                return _location;
            }

            public AssemblyName GetAssemblyName()
            {
                return _assemblyName;
            }

            public override string ToString()
            {
                return GetAssemblyName().FullName + "; " + GetAssemblyPath();
            }
        }
    }
}
