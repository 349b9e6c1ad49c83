/*
 * Maps the type and assembly names found in serialized engineering data to runtime types, building
 * on AssemblyNameBinder with a fixed set of registered assemblies. ResolveType tries three sources
 * in turn: a static table of three known types keyed by name, then (for assembly names with a
 * particular prefix) an assembly already loaded in the current AppDomain, and finally Type.GetType
 * on a composed assembly-qualified name. Both lookup tables are static, so every binder instance
 * shares them, and each is guarded by its own lock.
 */
using MelmeNix.Runtime;
using MelmeNix.Runtime.Persistence.Version300;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;

internal sealed class BackwardCompatibleBinder : AssemblyNameBinder
{
    public BackwardCompatibleBinder(MelmeNix.Runtime.BackwardCompatible.TypeBindingPolicy policy) : base(policy)
    {
        base.AddAssemblySupport(typeof(object).Assembly, true, false);
        base.AddAssemblySupport(typeof(System.Collections.Specialized.StringCollection).Assembly, true, false);
        base.AddAssemblySupport(typeof(Point).Assembly, true, false);
        // Unlike the three calls above, this registration passes true as its last argument.
        base.AddAssemblySupport(typeof(Fdt.FdtDatatype<>).Assembly, true, true);
        base.AddAssemblySupport(StringDecoder.GetString(-511916352), StringDecoder.GetString(-511916333), true);
    }

    /// <summary>
    /// The known-type table wins even when the stream names a different assembly, so those three
    /// types resolve to the local types regardless of where they were written from.
    /// </summary>
    protected override Type ResolveType(string assemblyName, string typeName)
    {
        Type type;
        if (KnownTypeTable.TryGetKnownType(typeName, out type))
        {
            return type;
        }
        // The prefix test ignores case, so assembly names differing only in letter case take the
        // same path.
        if (assemblyName.StartsWith(StringDecoder.GetString(-511916374), StringComparison.OrdinalIgnoreCase))
        {
            Assembly assembly = AssemblyLocator.FindLoadedAssembly(new AssemblyName(assemblyName));
            if (assembly != null)
            {
                // Assembly.GetType returns null for a name it does not contain, and that null is
                // returned as is without trying Type.GetType.
                return assembly.GetType(typeName);
            }
        }
        // Type.GetType returns null rather than throwing when the composed name cannot be
        // resolved.
        return Type.GetType(typeName + StringDecoder.GetString(-511916354) + assemblyName);
    }

    /// <summary>
    /// The dictionary is filled once in the static constructor and never changed afterwards;
    /// lookups still take the lock.
    /// </summary>
    private static class KnownTypeTable
    {
        private static readonly Dictionary<string, Type> knownTypes;
        private static readonly object syncRoot;

        static KnownTypeTable()
        {
            syncRoot = new object();
            Dictionary<string, Type> dictionary = new Dictionary<string, Type>();
            dictionary.Add(StringDecoder.GetString(-511916166), typeof(TopologyNodeType));
            dictionary.Add(StringDecoder.GetString(-511916242), typeof(BusAddress));
            dictionary.Add(StringDecoder.GetString(-511916265), typeof(FDTVersion));
            knownTypes = dictionary;
        }

        public static bool TryGetKnownType(string typeName, out Type type)
        {
            lock (syncRoot)
            {
                return knownTypes.TryGetValue(typeName, out type);
            }
        }
    }

    /// <summary>
    /// Caches assemblies by simple name; only successful lookups are stored, so a name that is not
    /// loaded rescans the AppDomain on every call.
    /// </summary>
    private static class AssemblyLocator
    {
        private static readonly Dictionary<string, Assembly> loadedAssemblies = new Dictionary<string, Assembly>();
        private static readonly object syncRoot = new object();

        public static Assembly FindLoadedAssembly(AssemblyName assemblyName)
        {
            AssemblyName requested = assemblyName;
            string name = requested.Name;
            lock (syncRoot)
            {
                Assembly assembly;
                if (loadedAssemblies.TryGetValue(name, out assembly))
                {
                    return assembly;
                }
                // Only the simple name is compared, so version, culture and public key token are
                // ignored, and the first match in GetAssemblies order is used.
                Assembly found = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault<Assembly>(candidate => candidate.GetName().Name == requested.Name);
                if (found != null)
                {
                    loadedAssemblies[name] = found;
                }
                return found;
            }
        }
    }
}
