/*
 * Exercises the FDT 2 and FDT 3 helper layers. It covers datatype conversions and DTM and protocol
 * discovery in the deployment folders. It also covers the protocol assembly cache, generic
 * type-name parsing, the JSON UI messaging bridge and in-place version blanking in a byte buffer.
 * Tests that touch disk record the topmost folder each CreateFolder call made and delete the
 * recorded folders in reverse order in finally. Emitted assemblies are built and saved inside
 * short-lived AppDomains. Those domains get "folder" and "version" through SetData and hand back
 * "result" through GetData before being unloaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using Fdt;
using Fdt.Communication;
using Fdt.Deployment;
using Fdt.Fits;
using Fdt3Dtm;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Utilities;
using MelmeNix.Runtime.Utilities.Fdt2;
using MelmeNix.Runtime.Utilities.Fdt3;
using MelmeNix.Runtime.Utilities.Fdt3.Ui;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class UtilitiesFdtTests
    {
        /// <summary>
        /// Fixed GUIDs keep the protocol ids the same on every run, so printed lines and value
        /// comparisons stay predictable.
        /// </summary>
        private static readonly BusProtocol s_CanOpen = new BusProtocol(new Guid("11111111-1111-1111-1111-111111111111"), "CANopen");
        private static readonly BusProtocol s_J1939 = new BusProtocol(new Guid("22222222-2222-2222-2222-222222222222"), "J1939");

        [Fact]
        public void D1_Fdt2HelpersConvertListsBusIdsAssemblyInfoAndDisconnect()
        {
            // A list round-trips through IdReference; an empty array gives null from the FDT 2
            // helper.
            Assert.Equal(new[] { "a", "b" }, Fdt2DatatypeHelper.ToStringArray(Fdt2DatatypeHelper.ToIdReferenceList(new[] { "a", "b" })));
            Assert.Null(Fdt2DatatypeHelper.ToIdReferenceList(new string[0]));
            FdtList<BusCategory> categories = Fdt2DatatypeHelper.ToBusCategoryList(new[] { s_CanOpen, s_J1939 }, BusCategory.CategoryType.Required);
            Assert.Equal(new[] { s_CanOpen, s_J1939 }, Fdt2DatatypeHelper.ToBusProtocolCollection(categories));
            // The wanted protocol is a new instance with equal id and name, and the duplicate
            // J1939 input collapses to a single match.
            Assert.Equal(new[] { s_J1939 }, Fdt2DatatypeHelper.GetMatches(new[] { s_CanOpen, s_J1939, s_J1939 }, new[] { new BusProtocol(s_J1939.ProtocolId, "J1939") }));

            AssemblyInfo info = Fdt2DatatypeHelper.CreateAssemblyInfo(typeof(IdReference).Assembly);
            Assert.Equal("Fdt", info.Name);
            // AssemblyInfo.Path is a URI whose local path is the assembly's folder, not its file.
            Assert.Equal(Path.GetDirectoryName(typeof(IdReference).Assembly.Location), info.Path.LocalPath);
            // EqualsTo holds for two infos built from the same assembly and fails for a different
            // assembly.
            Assert.True(info.EqualsTo(Fdt2DatatypeHelper.CreateAssemblyInfo(typeof(IdReference).Assembly)));
            Assert.False(info.EqualsTo(Fdt2DatatypeHelper.CreateAssemblyInfo(typeof(JObject).Assembly)));

            var reference = Guid.NewGuid();
            DisconnectRequest request = Fdt2DatatypeHelper.CreateDisconnectRequest(new ConnectResponse { CommunicationReference = reference });
            Assert.Equal(reference, request.CommunicationReference);
            // The disconnect request carries the connection's reference and asks for pending
            // transactions to be aborted.
            Assert.True(request.AbortPendingTransactions);
        }

        [Fact]
        public void D2_Fdt3HelpersConvertListsBusIdsAssemblyInfoAndDisconnect()
        {
            Assert.Equal(new[] { "a" }, Fdt3DatatypeHelper.ToStringArray(Fdt3DatatypeHelper.ToIdReferenceList(new[] { "a" })));
            // Unlike the FDT 2 case above, a null list gives an empty string array here.
            Assert.Empty(Fdt3DatatypeHelper.ToStringArray(null));
            FdtList<BusCategory> categories = Fdt3DatatypeHelper.ToBusCategoryList(new[] { s_CanOpen }, BusCategory.CategoryType.Supported);
            Assert.Equal(BusCategory.CategoryType.Supported, categories.Single().Category);
            Assert.Equal(new[] { s_CanOpen }, Fdt3DatatypeHelper.ToBusProtocolCollection(categories));
            // A null offered list gives null rather than an empty result.
            Assert.Null(Fdt3DatatypeHelper.GetMatches(null, new[] { s_CanOpen }));

            AssemblyInfo info = Fdt3DatatypeHelper.CreateAssemblyInfo(typeof(JObject).Assembly);
            Assert.Equal("30ad4fe6b2a6aeed", info.PublicKeyToken);
            // One target standard whose version is the running CLR's major with zeros, e.g.
            // runtime 4.0.30319 gives 4.0.0.0.
            Assert.Equal(new Version(Environment.Version.Major, 0, 0, 0), info.TargetNetStandards.Single().Version);

            var reference = Guid.NewGuid();
            DisconnectRequest request = Fdt3DatatypeHelper.CreateDisconnectRequest(new ConnectResponse { CommunicationReference = reference });
            Assert.Equal(reference, request.CommunicationReference);
            Assert.True(request.AbortPendingTransactions);
        }

        [Fact]
        public void D3_Fdt3DtmsListsLatestDtmManifestsProtocolsAndRelativePaths()
        {
            var created = new List<string>();
            try
            {
                // Two versions of Vendor.Dtm and one Other.Dtm; only the 2.0 folder of Vendor.Dtm
                // should be listed.
                WriteManifest(created, "Vendor.Dtm_1.0", "Vendor.Dtm", new Version(1, 0));
                string latest = WriteManifest(created, "Vendor.Dtm_2.0", "Vendor.Dtm", new Version(2, 0));
                string other = WriteManifest(created, "Other.Dtm_1.0", "Other.Dtm", new Version(1, 0));
                // A folder without a manifest, which must not produce a dtm line.
                CreateFolder(created, Path.Combine(DeploymentAndRegistryFdt3.DtmsFolder, "Empty"));
                string protocolFolder = CreateFolder(created, Path.Combine(DeploymentAndRegistryFdt3.FDT_Protocols, "TestProtocol", "Lib"));
                // The protocol manifest sits one level above Lib, in the TestProtocol folder,
                // reached with "..".
                File.WriteAllText(Path.Combine(protocolFolder, "..", "TestProtocol.manifest"), DataContractHelper.Serialize(new ProtocolManifest
                {
                    ProtocolId = s_CanOpen.ProtocolId,
                    ProtocolName = "CANopen",
                    AssemblyInfo = new AssemblyInfo("TestProtocol", new Version(1, 0), "", new FdtList<TargetNetStandard>())
                }));
                // Text that is not XML, reported as an invalid manifest instead of stopping the
                // listing.
                File.WriteAllText(Path.Combine(protocolFolder, "..", "Broken.manifest"), "no xml");
                // An empty file is enough, since only its path is printed.
                File.WriteAllText(Path.Combine(protocolFolder, "TestProtocol.dll"), "");

                string output = FrameRun.Commands("fdt3-dtms");

                string relative = Path.Combine("Vendor.Dtm_2.0", "Vendor.Dtm.manifest");
                // A dtm line shows the manifest path relative to the DTMs folder, then the
                // absolute path, then the Lib folder relative again.
                Assert.Contains("dtm " + relative + " -> " + latest + "  lib " + Path.Combine("Vendor.Dtm_2.0", "Lib"), output);
                Assert.Contains("dtm " + Path.Combine("Other.Dtm_1.0", "Other.Dtm.manifest") + " -> " + other, output);
                Assert.DoesNotContain("dtm " + Path.Combine("Vendor.Dtm_1.0", "Vendor.Dtm.manifest"), output);
                Assert.Contains("Ignoring outdated DTM at item folder Vendor.Dtm_1.0.", output);
                Assert.Contains("protocol 'CANopen' " + s_CanOpen.ProtocolId + " assembly TestProtocol file " + Path.Combine(protocolFolder, "TestProtocol.dll"), output);
                Assert.Contains("is not a valid manifest file", output);
                // A folder outside the DTM deployment tree is rejected with ArgumentException.
                Assert.Throws<ArgumentException>(() => DeploymentAndRegistryFdt3.GetDtmRootFolder(Path.GetTempPath()));
            }
            finally
            {
                // Reverse order deletes later-recorded folders first; each recorded folder is the
                // topmost one created, so a recursive delete clears its whole chain.
                created.Reverse();
                created.ForEach(folder => Directory.Delete(folder, true));
            }
        }

        [Fact]
        public void D4_AssemblyCacheResolvesProtocolAssemblyOfVersionAtOrAboveAsked()
        {
            var created = new List<string>();
            try
            {
                foreach (string version in new[] { "1.0.0.0", "1.2.0.0" })
                {
                    AppDomain domain = AppDomain.CreateDomain("emit", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(UtilitiesFdtTests).Assembly.Location) });
                    domain.SetData("folder", CreateFolder(created, Path.Combine(DeploymentAndRegistryFdt3.FDT_Protocols, "Test", "ElveLin.Interfaces.Fdt3.Test." + version)));
                    domain.SetData("version", version);
                    domain.DoCallBack(EmitTestAssembly);
                    AppDomain.Unload(domain);
                }

                string output = FrameRun.Commands("resolve-assembly \"ElveLin.TestInterfaces, Version=1.3.0.0\"",
                    "resolve-assembly \"ElveLin.TestInterfaces, Version=1.1.0.0\"");

                Assert.Contains("error: ", output);
                Assert.Contains("ElveLin.TestInterfaces, Version=1.2.0.0, Culture=neutral, PublicKeyToken=null  "
                    + Path.Combine(DeploymentAndRegistryFdt3.FDT_Protocols, "Test", "ElveLin.Interfaces.Fdt3.Test.1.2.0.0", "ElveLin.TestInterfaces.dll"), output);
            }
            finally
            {
                created.Reverse();
                created.ForEach(folder => Directory.Delete(folder, true));
            }
        }

        [Fact]
        public void D5_TypeParserResolvesGenericAssemblyQualifiedNameFromLoadedAssemblies()
        {
            AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("D5Types"), AssemblyBuilderAccess.Run);
            Type message = builder.DefineDynamicModule("D5Types").DefineType("D5Types.Message", TypeAttributes.Public).CreateType();
            string name = "System.Collections.Generic.Dictionary`2[[System.String, mscorlib],[D5Types.Message, D5Types, Version=2.0.0.0, Culture=neutral, PublicKeyToken=null]], mscorlib";

            // Type.GetType returns null for this name, while TypeParser finds the dynamic type
            // among loaded assemblies and builds the closed generic.
            Assert.Null(Type.GetType(name, false));
            Assert.Equal(typeof(Dictionary<,>).MakeGenericType(typeof(string), message), TypeParser.GetType(name));
            // A generic argument given without an assembly resolves too, here to Int32.
            Assert.Equal(typeof(List<int>), TypeParser.GetType("System.Collections.Generic.List`1[System.Int32]"));
            // An unknown type gives null rather than an exception.
            Assert.Null(TypeParser.GetType("No.Such.Type, NoSuchAssembly"));
        }

        [Fact]
        public void D6_UiJsonRequestReachesDtmAndResponseComesBackAsJson()
        {
            string file = Path.GetTempFileName();
            try
            {
                // Two messages: index 7 writes Baud as 250, index 8 reads it back under a
                // namespace-qualified type name; each messageData is itself JSON in a string.
                File.WriteAllText(file, "{\"id\":\"r1\",\"serviceData\":[{\"messageIndex\":7,\"messageType\":\"WriteParameterRequest\",\"messageData\":\"{\\\"Name\\\":\\\"Baud\\\",\\\"Value\\\":\\\"250\\\"}\"},"
                    + "{\"messageIndex\":8,\"messageType\":\"Fdt3Dtm.ReadParameterRequest\",\"messageData\":\"{\\\"Name\\\":\\\"Baud\\\"}\"}]}");
                string output = FrameRun.Commands("ui-json " + file);
                // The command output has other lines first, so the response is parsed from the
                // first line that opens with "{".
                JObject response = JObject.Parse(output.Substring(output.IndexOf("\n{", StringComparison.Ordinal)));
                Assert.Equal("r1", (string)response["id"]);
                // Responses keep the request's indexes and order, and the read returns the value
                // written earlier in the same request.
                Assert.Equal(new[] { 7, 8 }, response["responseData"].Select(m => (int)m["messageIndex"]));
                Assert.All(response["responseData"], m => Assert.Equal("ParameterResponse", (string)m["messageType"]));
                Assert.Equal("250", (string)JObject.Parse((string)response["responseData"][1]["messageData"])["Value"]);
                Assert.Contains("event [{\"messageIndex\":0,\"messageType\":\"ParameterChangedEvent\"", output);
                Assert.Contains("log Debug MelmeNix.Runtime.Utilities.Fdt3: Send messages async operation completed", output);

                File.WriteAllText(file, "{\"id\":\"r2\",\"serviceData\":[{\"messageIndex\":1,\"messageType\":\"ReadParameterRequest\",\"messageData\":\"{\\\"Name\\\":\\\"Unknown\\\"}\"}]}");
                output = FrameRun.Commands("ui-json " + file);
                response = JObject.Parse(output.Substring(output.IndexOf("\n{", StringComparison.Ordinal)));
                // An unknown parameter gives an error object with responseCode 1, whose message
                // field is itself JSON holding the text.
                Assert.Equal(1, (int)response["error"]["responseCode"]);
                Assert.Equal("unknown parameter 'Unknown'", (string)JObject.Parse((string)response["error"]["message"])["message"]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void F20_DtmAnsweringBeforeBeginReturnsStillCallsBack()
        {
            // The DTM is set to answer at once, and the test checks that the callback still
            // receives the very async result that Begin returns.
            var json = new DtmUiMessagingJson(new ParameterDtm(new Dictionary<string, string> { { "Baud", "250" } }) { AnswersAtOnce = true });
            var request = new FdtFitsRequest { id = "r1", serviceData = new[] { new DtmWebUiMessage { messageType = "ReadParameterRequest", messageData = "{\"Name\":\"Baud\"}" } } };
            IAsyncResult called = null;
            IAsyncResult result = json.BeginSendMessagesJson(request, r => called = r, null);
            Assert.Same(result, called);
        }

        [Fact]
        public void F28_ReflectionOnlyLoadGetsItsProtocolDependencyReflectionOnly()
        {
            var created = new List<string>();
            try
            {
                string lib = CreateFolder(created, Path.Combine(DeploymentAndRegistryFdt3.FDT_Protocols, "Test", "ElveLin.Interfaces.Fdt3.Test.1.0.0.0"));
                string user = CreateFolder(created, Path.Combine(Path.GetTempPath(), "F28_" + Guid.NewGuid().ToString("N")));
                InDomain(EmitTestAssembly, lib, "1.0.0.0");
                InDomain(EmitUserAssembly, user, null);
                // The third domain sets up the cache, loads the user assembly reflection-only and
                // reports whether the interface's assembly came in reflection-only as well.
                Assert.Equal(true, InDomain(LoadUserAssemblyReflectionOnly, user, null));
            }
            finally
            {
                created.Reverse();
                created.ForEach(folder => Directory.Delete(folder, true));
            }
        }

        [Fact]
        public void F31_VersionsInABufferBecomeZeroInPlace()
        {
            byte[] buffer = Encoding.ASCII.GetBytes("Foo, Version=1.12.3.4, Culture=neutral; Bar, Version=2.0");
            Fdt3DatatypeHelper.FixFdt3AssemblyNameVersion(buffer);
            Assert.Equal("Foo, Version=0.00.0.0, Culture=neutral; Bar, Version=0.0", Encoding.ASCII.GetString(buffer));
        }

        /// <summary>
        /// The new domain uses the test assembly's folder as its base so the callback's type can
        /// load there; result is null when the callback sets none.
        /// </summary>
        private static object InDomain(CrossAppDomainDelegate callBack, string folder, string version)
        {
            AppDomain domain = AppDomain.CreateDomain("F28", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(UtilitiesFdtTests).Assembly.Location) });
            domain.SetData("folder", folder);
            domain.SetData("version", version);
            domain.DoCallBack(callBack);
            object result = domain.GetData("result");
            AppDomain.Unload(domain);
            return result;
        }

        private static void EmitUserAssembly()
        {
            string lib = Path.Combine(DeploymentAndRegistryFdt3.FDT_Protocols, "Test", "ElveLin.Interfaces.Fdt3.Test.1.0.0.0", "ElveLin.TestInterfaces.dll");
            Type protocol = Assembly.LoadFrom(lib).GetType("ElveLin.TestInterfaces.IProtocol");
            // The user assembly is saved into the folder passed through domain data, with one
            // public type implementing the loaded interface.
            AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("F28User"), AssemblyBuilderAccess.Save, (string)AppDomain.CurrentDomain.GetData("folder"));
            builder.DefineDynamicModule("F28User", "F28User.dll").DefineType("F28User.Protocol", TypeAttributes.Public, typeof(object), new[] { protocol }).CreateType();
            builder.Save("F28User.dll");
        }

        private static void LoadUserAssemblyReflectionOnly()
        {
            // The cache is set up before the load, because the interface's assembly is found only
            // under the protocol folder.
            Fdt3NugetAssemblyCache.Initialize();
            Assembly user = Assembly.ReflectionOnlyLoadFrom(Path.Combine((string)AppDomain.CurrentDomain.GetData("folder"), "F28User.dll"));
            AppDomain.CurrentDomain.SetData("result", user.GetType("F28User.Protocol").GetInterfaces().Single().Assembly.ReflectionOnly);
        }

        private static void EmitTestAssembly()
        {
            // Name and version come from domain data, and the file is saved as
            // ElveLin.TestInterfaces.dll in the given folder.
            var name = new AssemblyName("ElveLin.TestInterfaces") { Version = new Version((string)AppDomain.CurrentDomain.GetData("version")) };
            AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, (string)AppDomain.CurrentDomain.GetData("folder"));
            builder.DefineDynamicModule(name.Name, name.Name + ".dll").DefineType("ElveLin.TestInterfaces.IProtocol", TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract).CreateType();
            builder.Save(name.Name + ".dll");
        }

        private static string WriteManifest(List<string> created, string folder, string name, Version version)
        {
            // The manifest lands at DtmsFolder/folder/name.manifest, with an empty ClrExtension
            // manifest written next to it.
            string path = Path.Combine(CreateFolder(created, Path.Combine(DeploymentAndRegistryFdt3.DtmsFolder, folder)), name + ".manifest");
            File.WriteAllText(path, DataContractHelper.Serialize(new DtmManifest { Name = name, Realization = "Standard", Version = version }));
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(path), name + ".ClrExtension.manifest"), "");
            return path;
        }

        private static string CreateFolder(List<string> created, string folder)
        {
            // Walks up to the highest ancestor that does not exist yet; e.g. for A/B/C where only
            // A exists, missing ends as A/B.
            string missing = folder;
            while (!Directory.Exists(Path.GetDirectoryName(missing)))
            {
                missing = Path.GetDirectoryName(missing);
            }
            // Nothing is recorded when the folder already exists, so cleanup never deletes folders
            // the test did not create.
            if (!Directory.Exists(missing))
            {
                created.Add(missing);
            }
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
