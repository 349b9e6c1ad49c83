/*
 * Two matchers decide whether an assembly name read from stored data belongs to a known assembly,
 * and which name a type should be bound under instead. One is built from a plain name and a hex
 * token string, the other from a loaded assembly's AssemblyName. Both compare simple names
 * ignoring case. A stored name without a token is treated as a match or as an error, depending on
 * the binding policy. Otherwise the byte comparison is left to the base class, which reads the
 * token array each constructor fills in.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;

using MelmeNix.Runtime.BackwardCompatible;

internal abstract partial class AssemblyNameBinder : SerializationBinder
{
    private sealed class SimpleNameAssemblyMatcher : AssemblyMatcherBase
    {
        /// <summary>
        /// GetMatchName returns this unchanged, so a matched type is resolved against this plain
        /// name rather than the stored full name.
        /// </summary>
        private readonly string name;

        public SimpleNameAssemblyMatcher(string assemblyName, string publicKeyToken, bool checkPublicKeyToken, TypeBindingPolicy bindingPolicy)
            : base(checkPublicKeyToken, bindingPolicy)
        {
            this.name = assemblyName;
            // Any parse failure is reported as the same ArgumentException naming the parameter,
            // whether from a null string or from a pair such as "zz" that is not hex.
            try
            {
                this.publicKeyToken = GetBytes(publicKeyToken);
            }
            catch (Exception)
            {
                throw new ArgumentException(Resources.EXCEPTION_SERIALIZATION_BINDER_BUILDER_INVALID_PUBLIC_KEY_TOKEN, "publicKeyToken");
            }

            // A token must come out as exactly 8 bytes; for example, 14 hex characters give 7
            // bytes and are rejected here.
            if (this.publicKeyToken.Length != 8)
            {
                throw new ArgumentException(Resources.EXCEPTION_SERIALIZATION_BINDER_BUILDER_INVALID_PUBLIC_KEY_TOKEN, "publicKeyToken");
            }
        }

        public override String GetMatchName()
        {
            return this.name;
        }

        protected override bool MatchesInternal(AssemblyName assemblyName)
        {
            if (!String.Equals(this.name, assemblyName.Name, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            var publicKeyToken = assemblyName.GetPublicKeyToken();
            // Stored names from unsigned assemblies carry no token; the policy's
            // CheckPublicKeyToken flag then turns this case into an InvalidOperationException
            // rather than a match.
            if (publicKeyToken == null)
            {
                if (this.BindingPolicy.CheckPublicKeyToken)
                {
                    throw new InvalidOperationException(AppResources.EXCEPTION_PUBLIC_KEY_TOKEN_CHECK + assemblyName.FullName + AppResources.EXCEPTION_PUBLIC_KEY_TOKEN_CHECK_WHERE);
                }
                else
                {
                    return true;
                }
            }

            // The flag passed to this matcher's constructor decides whether the bytes are compared
            // at all; the policy does not.
            return this.CompareArrays(publicKeyToken);
        }

        private static byte[] GetBytes(string publicKeyToken)
        {
            // Spaces are stripped, so "00 11 22 33 44 55 66 77" parses the same as
            // "0011223344556677"; each following pair of characters becomes one byte.
            publicKeyToken = publicKeyToken.Replace(" ", String.Empty);

            byte[] bytes = new byte[publicKeyToken.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                string s = publicKeyToken.Substring(i * 2, 2);
                bytes[i] = Byte.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return bytes;
        }
    }

    private sealed class FullNameAssemblyMatcher : AssemblyMatcherBase
    {
        private readonly AssemblyName assemblyName;
        private readonly bool matchSimpleName;

        public FullNameAssemblyMatcher(AssemblyName assemblyName, bool matchSimpleName, bool checkPublicKeyToken, TypeBindingPolicy bindingPolicy)
            : base(checkPublicKeyToken, bindingPolicy)
        {
            this.assemblyName = assemblyName;
            this.matchSimpleName = matchSimpleName;
            // This is null when the supported assembly is unsigned, in which case CompareArrays
            // returns false whenever token checking is on.
            this.publicKeyToken = this.assemblyName.GetPublicKeyToken();
        }

        public override String GetMatchName()
        {
            return this.assemblyName.FullName;
        }

        protected override bool MatchesInternal(AssemblyName assemblyName)
        {
            // Without simple-name matching, the stored full name, including version, culture and
            // token, must equal this assembly's full name apart from letter case.
            if (!this.matchSimpleName)
            {
                return String.Equals(this.assemblyName.FullName, assemblyName.FullName, StringComparison.OrdinalIgnoreCase);
            }

            if (!String.Equals(this.assemblyName.Name, assemblyName.Name, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            var publicKeyToken = assemblyName.GetPublicKeyToken();
            if (publicKeyToken == null)
            {
                if (this.BindingPolicy.CheckPublicKeyToken)
                {
                    throw new InvalidOperationException(AppResources.EXCEPTION_PUBLIC_KEY_TOKEN_CHECK + assemblyName.FullName + AppResources.EXCEPTION_PUBLIC_KEY_TOKEN_CHECK_WHERE);
                }
                else
                {
                    return true;
                }
            }

            return this.CompareArrays(publicKeyToken);
        }
    }
}
