using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Fdt;
using Fdt.Communication;
using Fdt.Deployment;
using MelmeNix.Runtime.Utilities;

namespace MelmeNix.Runtime.Utilities.Fdt2
{
    /// <summary>
    /// Provides helpers for assembly handling and FDT 2.0 datatype conversions
    /// </summary> 
    public static class Fdt2DatatypeHelper
    {
        private static readonly byte[] NewProductReferenceAssemblyName = Encoding.ASCII.GetBytes(Constants.ProductAssemblyName);
        private static readonly Regex FdtOldProductReferenceAssemblyNamePattern = new Regex(Constants.ProductAssemblyNamePattern);

        //The lazy way to not break binary compatibility for every assembly, 
        //just because of a change in a third party dll;
        private static readonly Regex FdtReferenceAssemblyNamePattern = new Regex(Constants.ProductAssemblyNamePattern, RegexOptions.Compiled);
        private static readonly string FdtReplacementString = Constants.ProductReferenceAssembly;

        public static FdtList<T> GetValidList<T>(FdtList<T> fdtList) where T : FdtDatatype<T>
        {
            // Null and empty lists both come back as null, so callers only have to test for null.
            return (fdtList == null || fdtList.Count <= 0) ? null : fdtList;
        }

        //--------------------------
        // <summary>
        // Helpers for Version 2.0 AssemblyNames
        // </summary>
        public static string GetFdtAssemblyQualifiedName(Type t)
        {
            if (t == null)
            {
                throw new ArgumentNullException("t");
            }
            return FixFdtAssemblyNameToFdt20(t.AssemblyQualifiedName);
        }
        // <summary>
        // Fixes the fw code if it was build against FDT1 by string surgery!
        // must be ascii buffer!
        // </summary>
        // <param name="buffer">Buffer containing IL code, must be ascii</param>
        public static void FixFdtAssemblyNameToFdt20(byte[] buffer)
        {
            // The buffer is decoded byte for byte as ASCII so a match index in the string is also
            // the byte offset in the buffer.
            var bufferText = Encoding.ASCII.GetString(buffer);

            // Matches are collected before any write, and each write only changes bytes inside its
            // own match, so later indexes stay valid.
            var matches = FdtOldProductReferenceAssemblyNamePattern.Matches(bufferText);
            foreach (Match match in matches)
            {
                //equal length strings so lucky us, just do a overwrite at pos x
                ReplaceProductReferenceAssemblyName(buffer, match.Index);
            }
        }
        /// <summary>
        /// Build the assembly info from a loaded assembly.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <returns>The assembly info.</returns>
        public static AssemblyInfo CreateAssemblyInfo(Assembly assembly)
        {
            var assemblyName = assembly.GetName();
            // Only the major runtime version is kept, so a 4.x runtime becomes 4.0.0.0.
            var version = new Version(Environment.Version.Major, 0, 0, 0);
            AssemblyInfo assemblyInfo= new AssemblyInfo(assemblyName.Name, assemblyName.Version, Utility.ByteArrayToBinHex(assemblyName.GetPublicKeyToken()),
                                                        new FdtList<TargetCLR> {new TargetCLR(version)}, TargetPlatform.RF_X86, HardwarePlatform.Fpga);
            // Path.GetDirectoryName returns null for a root path, and then no Path is set.
            var localPath = Path.GetDirectoryName(assembly.Location);
            if (localPath != null)
            {
                assemblyInfo.Path = new Uri(localPath);
            }
            return assemblyInfo;
        }
        // <summary>
        // Fixes Assembly and Version
        // </summary>
        private static void ReplaceProductReferenceAssemblyName(byte[] byteArray, int index)
        {
            // Overwrites in place, so this only keeps the buffer layout when the new name has
            // exactly the length of the matched old name; a longer name would overrun into
            // following bytes or past the end.
            Array.Copy(NewProductReferenceAssemblyName, 0, byteArray, index, NewProductReferenceAssemblyName.Length);
        }
        // <summary>
        // Fixes the fw code if it was build against FDT1!
        // </summary>
        // <param name="name">Name of the assembly with version and ... so on ... </param>
        public static string FixFdtAssemblyNameToFdt20(string name)
        {
            // A null name passes through as null; every match of the old pattern is replaced, not
            // only the first.
            return name == null
                ? null
                : FdtOldProductReferenceAssemblyNamePattern.Replace(name, Constants.ProductAssemblyName);
        }
        
        /// <summary>
        /// Comparison helper for assembly info
        /// </summary>
        /// <param name="assemblyInfoA"></param>
        /// <param name="assemblyInfoB"></param>
        /// <returns></returns>
        public static bool EqualsTo(this AssemblyInfo assemblyInfoA, AssemblyInfo assemblyInfoB)
        {
            // Names, public key tokens and versions are compared with ==, so names and tokens must
            // match exactly including case; other fields are ignored.
            if (assemblyInfoA.Name != assemblyInfoB.Name)
            {
                return false;
            }

            if (assemblyInfoA.PublicKeyToken != assemblyInfoB.PublicKeyToken)
            {
                return false;
            }

            if(assemblyInfoA.Version != assemblyInfoB.Version)
            {
                return false;
            }

            return true;
        }

        public static BusProtocol ToBusProtocol(this BusCategory busCategory)
        {
            return new BusProtocol(busCategory.ProtocolId, busCategory.ProtocolName);
        }

        public static BusCategory ToBusCategory(this BusProtocol busProtocol, BusCategory.CategoryType categoryType)
        {
            return new BusCategory(busProtocol.ProtocolId, busProtocol.ProtocolName, categoryType);
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<BusProtocol> ToBusProtocolCollection(this IEnumerable<BusCategory> busCategories)
        {
            var busProtocolList = busCategories == null
                ? null
                : from busCat in busCategories
                       select busCat.ToBusProtocol();
            var result = busProtocolList != null ? busProtocolList.ToList() : null;
            // An empty or null input gives null, never an empty collection.
            return (result?.Count ?? 0) > 0 ? result.AsReadOnly() : null;
        }

        public static FdtList<BusCategory> ToBusCategoryList(this IEnumerable<BusProtocol> busProtocols, BusCategory.CategoryType categoryType)
        {
            if (busProtocols == null)
            {
                return null;
            }

            var result = new FdtList<BusCategory>();
            result.AddRange(busProtocols.Select(a => a.ToBusCategory(categoryType)));
            return GetValidList(result);
        }

        public static IReadOnlyCollection<BusProtocol> GetMatches(this IEnumerable<BusProtocol> a, IEnumerable<BusProtocol> b)
        {
            // Returns null if either side is null; otherwise the distinct common protocols in the
            // order of a, which may be empty.
            return a == null || b == null ? null : a.Intersect(b).ToList().AsReadOnly();
        }

        public static FdtList<IdReference> ToIdReferenceList(this IEnumerable<string> ids)
        {
            if (ids == null)
            {
                return null;
            }

            var result = new FdtList<IdReference>();
            result.AddRange(ids.Select(a => new IdReference(a)));
            return GetValidList(result);
        }

        public static string[] ToStringArray(this FdtList<IdReference> idRefs)
        {

            // Unlike the list conversions, a null input here gives an empty array rather than
            // null.
            return idRefs != null ? idRefs.Select(a => a.Id).ToArray() : new String[] { };
        }

        // creates a DisconnectRequest which belongs to the given connectResponse
        public static DisconnectRequest CreateDisconnectRequest(ConnectResponse connectResponse)
        {
            // The request type is looked up from the response's own assembly-qualified name with
            // the product assembly part and the type name rewritten, so the request comes from the assembly set that
            // matches the connection; the cast fails if that type is not a DisconnectRequest.
            DisconnectRequest disRequest = (DisconnectRequest)Activator.CreateInstance(GetRequestType(connectResponse));
            // Pending transactions are aborted so the disconnect does not wait on open work for
            // this connection.
            disRequest.AbortPendingTransactions = true;
            disRequest.CommunicationReference = connectResponse.CommunicationReference;
            return disRequest;
        }

        // we do this to stay able to be legacy conform to the assemblys we know
        private static Type GetRequestType(ConnectResponse connectResponse)
        {
            string fullName = connectResponse.GetType().AssemblyQualifiedName.Replace("ConnectResponse", "DisconnectRequest");
            // Passing true makes Type.GetType throw instead of returning null when the rewritten
            // name cannot be resolved.
            return Type.GetType(FdtReferenceAssemblyNamePattern.Replace(fullName, FdtReplacementString), true);
        }
    }
}
