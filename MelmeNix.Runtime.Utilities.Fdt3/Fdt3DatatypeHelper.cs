/*
 * Converts between FDT datatypes and framework types. List helpers share one rule through
 * GetValidList: a null or empty FDT list comes back as null, while ToStringArray turns null into
 * an empty array. Assembly-qualified names are normalized by replacing version digits with zeros,
 * in place in a byte buffer or by regex in a string. The string form is used to find the
 * disconnect request type that matches a connect response. Other helpers repair URI strings, map
 * DTM categories to levels and decode images from bytes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using Fdt;
using Fdt.Communication;
using Fdt.Deployment;
using Fdt.Dtm;

using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Runtime.Utilities.Fdt3
{
    public static class Fdt3DatatypeHelper
    {
        public static FdtList<T>? GetValidList<T>(FdtList<T> fdtList) where T : FdtDatatype<T>
        {
            if (fdtList is null || fdtList.Count <= 0)
            {
                return null;
            }

            return fdtList;
        }

        public static string GetFdtAssemblyQualifiedName(Type? t)
        {
            if (t == null)
            {
                throw new ArgumentNullException(nameof(t));
            }

            string? typeName = t.AssemblyQualifiedName == null ? null : FixFdt3AssemblyNameVersion(t.AssemblyQualifiedName);
            return typeName!;
        }

        /// <summary>
        /// Matches Version= followed by at least two dot-separated digit groups, for example
        /// Version=3.1.0.12.
        /// </summary>
        private static readonly Regex AssemblyNameRegex = new Regex(@"Version=([0-9]+\.)+[0-9]+");

        public static void FixFdt3AssemblyNameVersion(byte[] buffer)
        {
            var str = Encoding.ASCII.GetString(buffer);
            var matches = AssemblyNameRegex.Matches(str);
            foreach (Match match in matches)
            {
                SetFdt3AssemblyVersion(buffer, match.Index, match.Length);
            }
        }

        public static string? FixFdt3AssemblyNameVersion(string? name)
        {
            if (name is null)
            {
                return null;
            }

            return name;
        }

        private static readonly Regex AssemblyQualifiedNameVersionRegex =
            new Regex(@"Version=([0-9]+\.)+[0-9]+", RegexOptions.Compiled);
        private static readonly string EmptyAssemblyQualifiedNameVersion = "Version=0.0.0.0";

        private static void SetFdt3AssemblyVersion(byte[] buffer, int index, int length)
        {
            // Starts after the eight characters of Version= and writes a zero over every byte that
            // is not a dot.
            for (var i = index + "Version=".Length; i < index + length; i++)
            {
                if (buffer[i] != '.')
                {
                    buffer[i] = (byte)'0';
                }
            }
        }

        public static AssemblyInfo CreateAssemblyInfo(Assembly assembly)
        {
            var assemblyName = assembly.GetName();
            // Only the runtime's major version is kept; for example, runtime 4.0.30319.42000 gives
            // 4.0.0.0.
            var clrVersion = new Version(Environment.Version.Major, 0, 0, 0);
            var result = new AssemblyInfo(assemblyName.Name, assemblyName.Version,
                                          Utility.ByteArrayToBinHex(assemblyName.GetPublicKeyToken()),
                                          new FdtList<TargetNetStandard>(new TargetNetStandard(clrVersion)));

            var directoryName = Path.GetDirectoryName(assembly.Location);
            if (directoryName != null)
            {
                result.Path = new Uri(directoryName);
            }

            return result;
        }

        /// <summary>
        /// A null uri fails at IndexOf, and every exception inside is swallowed. Anything that is
        /// still not a well-formed absolute URI at the end raises ArgumentException.
        /// </summary>
        public static string MakeWellFormedUri(string uri)
        {
            try
            {
                if (Uri.IsWellFormedUriString(uri, UriKind.Absolute))
                {
                    return uri;
                }

                // Determine the URI schema or null if there is no '://'.
                string? schema = null;
                var indexOfSchemaDelimiter = uri.IndexOf(Uri.SchemeDelimiter,
                                                         StringComparison.InvariantCulture);
                if (indexOfSchemaDelimiter > -1)
                {
                    schema = uri.Substring(0, indexOfSchemaDelimiter);
                }

                if (string.IsNullOrEmpty(schema))
                {
                    // No '://'. This means that we cannot even determine whether the uri is a valid file path.
                    if (!Path.IsPathRooted(uri))
                    {
                        // Let the current AppDomain make our best guess.
                        uri = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, uri);
                    }

                    // Let the framework sort out the rest.
                    uri = new Uri(uri).AbsoluteUri;
                }
                else
                {
                    // We have at least a weak candidate for a URI, because of the '://'.
                    uri = uri.Replace('\\', '/');
                    uri = Uri.EscapeUriString(uri);
                    if (string.Compare(schema,
                                       Uri.UriSchemeFile,
                                       StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        // It is a uri with schema 'file'. We require it to have "file://" or "file:///". Note we could
                        // accept "file:/" as well, but we will always generate what we require. Check this by
                        // stripping the "file//" part.
                        var uriWithoutSchema = uri.Substring((schema + Uri.SchemeDelimiter).Length);
                        if (!uriWithoutSchema.StartsWith("/"))
                        {
                            // We know at this point that there is no "/" after the schema delimiter "//", because we
                            // attached it initially. We generate the '/' after the schema delimiter.
                            uri = string.Format(CultureInfo.InvariantCulture,
                                                "{0}{1}{2}{3}",
                                                schema,
                                                Uri.SchemeDelimiter,
                                                "/",
                                                uriWithoutSchema);
                        }
                    }
                }

                if (Uri.IsWellFormedUriString(uri, UriKind.Absolute))
                {
                    return uri;
                }
            }
            catch
            {
            }

            throw new ArgumentException("Invalid uri", nameof(uri));
        }

        public static int ToDtmLevel(this DtmCategory dtmCategory)
        {
            // Module, Topology and None share level 4; any other enum value throws
            // NotSupportedException.
            switch (dtmCategory)
            {
            case DtmCategory.Protocol:
            {
                return 1;
            }

            case DtmCategory.Device:
            {
                return 2;
            }

            case DtmCategory.Gateway:
            {
                return 3;
            }

            case DtmCategory.Module:
            case DtmCategory.Topology:
            case DtmCategory.None:
            {
                return 4;
            }

            default:
            {
                throw new System.NotSupportedException(string.Format("Unsupported DTM category {0}",
                                                                      dtmCategory));
            }
            }
        }

        public static BusProtocol ToBusProtocol(this BusCategory busCategory)
        {
            return new BusProtocol(busCategory.ProtocolId, busCategory.ProtocolName);
        }

        /// <summary>
        /// BusProtocol holds only the id and the name, so the category type lost by ToBusProtocol
        /// must be supplied again here.
        /// </summary>
        public static BusCategory ToBusCategory(this BusProtocol busProtocol, BusCategory.CategoryType categoryType)
        {
            return new BusCategory(busProtocol.ProtocolId, busProtocol.ProtocolName, categoryType);
        }

        /// <summary>
        /// Null input and empty input both give null, never an empty collection.
        /// </summary>
        public static ReadOnlyCollection<BusProtocol>? ToBusProtocolCollection(
            this IEnumerable<BusCategory>? busCategories)
        {
            var result = busCategories?.Select(ToBusProtocol).ToList();
            return result?.Count > 0 ? result.AsReadOnly() : null;
        }

        public static FdtList<BusCategory>? ToBusCategoryList(this IEnumerable<BusProtocol>? busProtocols,
                                                              BusCategory.CategoryType categoryType)
        {
            if (busProtocols is null)
            {
                return null;
            }

            var result = new FdtList<BusCategory>();
            result.AddRange(
                            busProtocols.Select(a => ToBusCategory(a,
                                                                   categoryType)));

            return GetValidList(result);
        }

        /// <summary>
        /// Gives null if either side is null. Otherwise it gives the distinct items of a that are
        /// also in b, in a's order, and the result may be empty.
        /// </summary>
        public static IReadOnlyCollection<BusProtocol>? GetMatches(this IEnumerable<BusProtocol>? a,
                                                                   IEnumerable<BusProtocol>? b)
        {
            if (a is null || b is null)
            {
                return null;
            }

            return a.Intersect(b).ToList().AsReadOnly();
        }

        public static Icon GetIcon(byte[] buffer)
        {
            using var stream = new MemoryStream(buffer);
            return new Icon(stream);
        }

        public static Bitmap GetBitmap(byte[] buffer)
        {
            // Copying into a new Bitmap frees the result from the stream, because an image made by
            // Image.FromStream needs its stream to stay open.
            using var stream = new MemoryStream(buffer);
            using var image = Image.FromStream(stream);
            return new Bitmap(image);
        }

        public static FdtList<IdReference>? ToIdReferenceList(this IEnumerable<string>? ids)
        {
            if (ids is null)
            {
                return null;
            }

            var result = new FdtList<IdReference>();
            result.AddRange(
                            ids.Select(a => new IdReference(a)));

            return GetValidList(result);
        }

        public static string[] ToStringArray(this FdtList<IdReference>? idRefs)
        {
            return idRefs is not null ? idRefs.Select(a => a.Id).ToArray() : Array.Empty<string>();
        }

        /// <summary>
        /// Creates the matching request type through its parameterless constructor and points it at
        /// the same communication reference.
        /// </summary>
        public static DisconnectRequest CreateDisconnectRequest(ConnectResponse connectResponse)
        {
            var disconnectRequest = (DisconnectRequest)Activator.CreateInstance(
                                                                                GetIndirectDerivedClassType(
                                                                                                            connectResponse));

            disconnectRequest.AbortPendingTransactions = true;
            disconnectRequest.CommunicationReference = connectResponse.CommunicationReference;

            return disconnectRequest;
        }

        private static Type GetIndirectDerivedClassType(ConnectResponse connectResponse)
        {
            var assemblyQualifiedName = connectResponse.GetType().AssemblyQualifiedName.Replace("ConnectResponse", "DisconnectRequest");
            return Type.GetType(
                                AssemblyQualifiedNameVersionRegex.Replace(
                                                                          assemblyQualifiedName,
                                                                          EmptyAssemblyQualifiedNameVersion),
                                throwOnError: true);
        }
    }
}
