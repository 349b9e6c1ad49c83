/*
 * Resolves the type to load from the assembly and type names recorded in a serialized stream,
 * choosing the route by an assembly-name prefix compared case-insensitively. Names outside that
 * prefix are resolved normally through Type.GetType. Names under it are redirected into the
 * assembly holding this binder, with two type names mapped directly to BusProtocolInfo and its
 * nested PhysicalLayerInfo.
 */
using System;
using System.Reflection;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.Persistence.Version2x.Internal;

internal sealed class VersionTypeBinder : TypeBinderBase
{
    /// <summary>
    /// Set once by the static constructor to the assembly containing this binder, and used for the
    /// lookups on the redirected branch.
    /// </summary>
    private static readonly Assembly executingAssembly;

    static VersionTypeBinder()
    {
        executingAssembly = Assembly.GetExecutingAssembly();
    }

    public VersionTypeBinder(TypeBindingPolicy policy)
        : base(policy)
    {
    }

    protected override Type BindToType(string assemblyName, string typeName)
    {
        Type type;
        if (!assemblyName.StartsWith(StringDecoder.cx(-2036764961), StringComparison.OrdinalIgnoreCase))
        {
            // Type.GetType returns null rather than throwing when the joined name cannot be
            // resolved, so this branch can return null.
            type = Type.GetType(typeName + StringDecoder.cx(-2036764923) + assemblyName);
        }
        else if (typeName == StringDecoder.cx(-2036764910))
        {
            type = typeof(BusProtocolInfo);
        }
        else if (typeName == StringDecoder.cx(-2036764804))
        {
            type = typeof(BusProtocolInfo.PhysicalLayerInfo);
        }
        else
        {
            // Looks up the typeName unchanged in this assembly, and Assembly.GetType returns null
            // when no type of that name exists there.
            type = executingAssembly.GetType(typeName);
        }
        return type;
    }
}
