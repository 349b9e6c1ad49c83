/*
 * A serialization binder that maps assembly names found in stored data onto assemblies registered
 * by a subclass. It hands the chosen assembly name and the type name to the subclass's
 * ResolveType. Subclasses register matchers through the AddAssemblySupport overloads before
 * binding. Every matcher shares the binder's binding policy.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

using MelmeNix.Runtime.BackwardCompatible;

internal abstract partial class AssemblyNameBinder : SerializationBinder
{
    private readonly TypeBindingPolicy bindingPolicy;
    /// <summary>
    /// Matchers are tried in the order they were added, and the first one that accepts a name wins.
    /// </summary>
    private readonly List<AssemblyMatcherBase> matchers = new List<AssemblyMatcherBase>();

    protected AssemblyNameBinder(TypeBindingPolicy bindingPolicy)
    {
        this.bindingPolicy = bindingPolicy;
    }

    protected void AddAssemblySupport(Assembly assembly, bool matchSimpleName, bool checkPublicKeyToken)
    {
        this.matchers.Add(new FullNameAssemblyMatcher(assembly.GetName(), matchSimpleName, checkPublicKeyToken, this.bindingPolicy));
    }

    protected void AddAssemblySupport(string assemblyName, string publicKeyToken, bool checkPublicKeyToken)
    {
        this.matchers.Add(new SimpleNameAssemblyMatcher(assemblyName, publicKeyToken, checkPublicKeyToken, this.bindingPolicy));
    }

    protected abstract Type ResolveType(string assemblyName, string typeName);

    public override Type BindToType(string assemblyName, string typeName)
    {
        // The stored string is parsed once and handed to each matcher in turn. A matcher may throw
        // InvalidOperationException for an unsigned name under a token-checking policy, which ends
        // binding.
        var storedName = new AssemblyName(assemblyName);
        foreach (AssemblyMatcherBase matcher in this.matchers)
        {
            if (matcher.Matches(storedName))
            {
                return this.ResolveType(matcher.GetMatchName(), typeName);
            }
        }
        // No matcher accepted the name, so the stored string is passed through unchanged.
        return this.ResolveType(assemblyName, typeName);
    }

    private abstract class AssemblyMatcherBase
    {
        private readonly bool checkPublicKeyToken;
        protected byte[] publicKeyToken;

        protected AssemblyMatcherBase(bool checkPublicKeyToken, TypeBindingPolicy bindingPolicy)
        {
            this.checkPublicKeyToken = checkPublicKeyToken;
            this.BindingPolicy = bindingPolicy;
        }

        public TypeBindingPolicy BindingPolicy { get; }

        public abstract String GetMatchName();

        public bool Matches(AssemblyName assemblyName)
        {
            return this.MatchesInternal(assemblyName);
        }

        protected abstract bool MatchesInternal(AssemblyName assemblyName);

        protected bool CompareArrays(byte[] otherPublicKeyToken)
        {
            if (!this.checkPublicKeyToken)
            {
                return true;
            }
            // A null own token, as for an unsigned supported assembly, or a length difference
            // fails the match; otherwise every byte must be equal.
            if (this.publicKeyToken == null || this.publicKeyToken.Length != otherPublicKeyToken.Length)
            {
                return false;
            }
            for (int i = 0; i < otherPublicKeyToken.Length; i++)
            {
                if (this.publicKeyToken[i] != otherPublicKeyToken[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
