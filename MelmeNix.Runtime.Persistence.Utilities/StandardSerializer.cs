/*
 * Serializes a value with DataContractJsonSerializer and wraps that JSON in a DataInfo envelope,
 * which is then serialized to JSON bytes. The envelope holds the value's runtime type name, the
 * Base64 of the inner JSON, the assembly-qualified names of the known types and, when a hash
 * calculator is given, a Base64 hash over those strings. Reading back reverses this. The hash is
 * recomputed and compared, the requested type is checked against SafeKnownTypes.WhiteListEntries,
 * and the known types are resolved through an ITypeResolver before the inner content is
 * deserialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Runtime.Utilities;

namespace MelmeNix.Runtime.Persistence.Utilities
{
    public sealed class StandardSerializer
    {
        /// <summary>
        /// Optional. When it is null, envelopes get an empty hash and ValidateIntegrity accepts
        /// whatever hash is stored.
        /// </summary>
        private readonly IHashCalculator _hashCalculator;

        public StandardSerializer(IHashCalculator hashCalculator = null)
        {
            _hashCalculator = hashCalculator;
        }

        /// <summary>
        /// Serializes an object to a byte array. knownTypes used for serialization - all types must have the same namespace.
        /// </summary>
        public byte[] Serialize<T>(T value, IEnumerable<Type> knownTypes = null)
        {
            var dataInfo = new DataInfo(value, typeof(T), _hashCalculator, knownTypes);

            var serializer = new DataContractJsonSerializer(typeof(DataInfo));

            using (var memoryStream = new MemoryStream())
            {
                serializer.WriteObject(memoryStream, dataInfo);

                // The bytes are the JSON of the envelope, not of the value itself, so they must be
                // read back through DataInfo.
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Deserializes the content of a data info into an object.
        /// </summary>
        private T Deserialize<T>(DataInfo dataInfo, ITypeResolver typeResolver)
        {
            // Integrity is checked before any type resolution or content deserialization, so a
            // hash mismatch throws DataCorruptionException before any stored type name is used.
            dataInfo.ValidateIntegrity(_hashCalculator);

            // The whitelist check is made on the requested T, matched by assembly full name and
            // type full name. A miss throws InvalidOperationException.
            dataInfo.CheckKnownTypes(typeof(T));

            // Stored known-type names are resolved with the given resolver, or with one from
            // UtilitiesFactory when none is passed.
            var serializer = new DataContractJsonSerializer(typeof(T),dataInfo.GetKnownTypes(typeResolver ?? UtilitiesFactory.CreateTypeResolver()));

            using (var memoryStream = new MemoryStream(dataInfo.Content))
            {
                return (T)serializer.ReadObject(memoryStream);
            }
        }

        private static bool CompareTypeName(string assemblyQualifiedName, Type type)
        {
            return Type.GetType(assemblyQualifiedName) == type;
        }

        /// <summary>
        /// The JSON keys k, A, c and h are the stored format. Renaming them would stop existing
        /// data from deserializing.
        /// </summary>
        [DataContract]
        private class DataInfo
        {
            [DataMember(Name = "k")]
            private string[] _knownTypes;
            [DataMember(Name = "A")]
            public string SourceType { get; private set; }
            [DataMember(Name = "c")]
            private string _content;

            [DataMember(Name = "h")]
            private string _hash;

            public DataInfo(object value, Type type, IHashCalculator hashCalculator, IEnumerable<Type> knownTypes = null)
            {
                var serializer = new DataContractJsonSerializer(type, knownTypes);

                using (var memoryStream = new MemoryStream())
                {
                    serializer.WriteObject(memoryStream, value);

                    // The runtime type is recorded, so value must not be null. A derived instance
                    // stores its own name rather than the name of T.
                    SourceType = value.GetType().AssemblyQualifiedName;
                    _knownTypes =
                        serializer.KnownTypes.Select(t => t.AssemblyQualifiedName).ToArray();
                    _content = Convert.ToBase64String(memoryStream.ToArray());

                    // Computed last, because CalcHash reads SourceType, _content and _knownTypes.
                    _hash = CalcHash(hashCalculator);
                    
                }
            }

            public byte[] Content
            {
                get { return Convert.FromBase64String(_content); }
            }

            /// <summary>
            /// Gets the known types.
            /// </summary>
            /// <returns>IReadOnlyCollection&lt;Type&gt;.</returns>
            public IReadOnlyCollection<Type> GetKnownTypes(ITypeResolver typeResolver)
            {
                return _knownTypes.Select(typeResolver.GetType).ToList().AsReadOnly();
            }

            public void CheckKnownTypes(Type type)
            {
                // Checks the assembly and namespace of the type

                if (!SafeKnownTypes.WhiteListEntries.Any(t => t.Compare(type.Assembly.FullName, type.FullName)))
                {
                    throw new InvalidOperationException("Source Type is not White Listed.");
                }
            }

            /// <summary>
            /// Skips the check only when no calculator is present here.
            /// </summary>
            public void ValidateIntegrity(IHashCalculator hashCalculator)
            {
                string calcHash = CalcHash(hashCalculator);

                // An empty result means no calculator was supplied, so the stored hash is not
                // compared.
                if (calcHash == string.Empty)
                {
                    return;
                }

                if (calcHash != _hash)
                {
                    throw new DataCorruptionException(null, "Object hash doesn't match: " + SourceType);
                }
            }
            
            private string CalcHash(IHashCalculator hashCalculator)
            {
                if (hashCalculator == null)
                {
                    return string.Empty;
                }

                // Hash input order is SourceType, then the Base64 content, then each known type
                // name, all as UTF-8. Writing and validating must feed the same order to produce
                // equal hashes.
                hashCalculator.AppendContent(Encoding.UTF8.GetBytes(SourceType));
                hashCalculator.AppendContent(Encoding.UTF8.GetBytes(_content));

                foreach (var knownType in _knownTypes)
                {
                    hashCalculator.AppendContent(Encoding.UTF8.GetBytes(knownType));
                }

                return Convert.ToBase64String(hashCalculator.Hash);
            }
        }
    }
}
