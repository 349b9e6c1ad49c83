/*
 * Console commands on the frame's Program that inspect the FDT3 deployment and drive FDT3 runtime
 * helpers by hand. fdt3-dtms walks the DTM manifests and then the protocol manifests, printing
 * paths resolved through DeploymentAndRegistryFdt3. resolve-assembly sets up the NuGet assembly
 * cache and then loads an assembly by name. ui-json reads a JSON request from a file, sends it
 * through one DtmUiMessagingJson that is kept across calls, and blocks until the asynchronous
 * reply arrives before printing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Fdt.Deployment;
using Fdt.Fits;
using Fdt3Dtm;
using MelmeNix.Runtime.Utilities.Fdt3;
using MelmeNix.Runtime.Utilities.Fdt3.Ui;
using Newtonsoft.Json;

namespace Frame
{
    public static partial class Program
    {
        /// <summary>
        /// Created on the first ui-json call and reused after that, so the event handlers are
        /// attached only once and a second request does not print each event twice.
        /// </summary>
        private static DtmUiMessagingJson s_UiMessaging;

        [Command("fdt3-dtms", "lists the DTM and protocol manifests under the FDT3 folder and their relative paths (D3)")]
        private static void Fdt3Dtms(string[] args)
        {
            Console.WriteLine("FDT3 root {0}", DeploymentAndRegistryFdt3.FDT3_Root);
            foreach (string manifest in DeploymentAndRegistryFdt3.GetDtmManifestFileNames(Aspects, false))
            {
                string relative = DeploymentAndRegistryFdt3.DtmFilePathToRelative(manifest);
                string root = DeploymentAndRegistryFdt3.GetDtmRootFolder(manifest);
                // Prints four things per manifest: the manifest path made relative to the FDT3
                // root, that relative path turned back into an absolute assembly path, and the
                // manifest's lib and gui folders, also in relative form.
                Console.WriteLine("dtm {0} -> {1}  lib {2}  gui {3}", relative, DeploymentAndRegistryFdt3.AssemblyPathToAbsolute(relative),
                    DeploymentAndRegistryFdt3.DtmFilePathToRelative(DeploymentAndRegistryFdt3.GetDtmLibFolder(root)),
                    DeploymentAndRegistryFdt3.DtmFilePathToRelative(DeploymentAndRegistryFdt3.GetDtmGuiFolder(root)));
            }
            foreach (ProtocolManifest protocol in DeploymentAndRegistryFdt3.GetProtocolManifests(Aspects))
            {
                // A protocol whose assembly file cannot be found prints "(none)" because
                // GetProtocolAssemblyFile returned null.
                Console.WriteLine("protocol '{0}' {1} assembly {2} file {3}", protocol.ProtocolName, protocol.ProtocolId, protocol.AssemblyInfo.Name,
                    DeploymentAndRegistryFdt3.GetProtocolAssemblyFile(protocol) ?? "(none)");
            }
        }

        [Command("resolve-assembly", "<name>  loads an assembly, any version at or above the asked one, from the FDT3 protocol packages (D4)")]
        private static void ResolveAssembly(string[] args)
        {
            // The cache is initialized before Assembly.Load, so whatever it sets up is in place
            // when the runtime resolves the requested name.
            Fdt3NugetAssemblyCache.Initialize();
            // args[0] may be a simple or a full assembly name; running the command without an
            // argument throws IndexOutOfRangeException.
            Assembly assembly = Assembly.Load(args[0]);
            Console.WriteLine("{0}  {1}", assembly.FullName, assembly.Location);
        }

        [Command("ui-json", "<request.json>  sends a web UI's JSON request to the FDT3 parameter DTM and prints its JSON response (D6)")]
        private static void UiJson(string[] args)
        {
            // Lazy setup: the messaging object wraps a ParameterDtm built from an empty
            // dictionary, together with the program's Aspects.
            if (s_UiMessaging == null)
            {
                s_UiMessaging = new DtmUiMessagingJson(new ParameterDtm(new Dictionary<string, string>()), Aspects);
                // DTM-specific events and committed transactions can arrive at any time while
                // requests run, so they are printed as JSON as soon as they come in.
                s_UiMessaging.DtmSpecificEventOccuredJson += messages => Console.WriteLine("event {0}", JsonConvert.SerializeObject(messages));
                s_UiMessaging.TransactionCommittedJson += subsets => Console.WriteLine("committed {0}", JsonConvert.SerializeObject(subsets));
            }
            var request = JsonConvert.DeserializeObject<FdtFitsRequest>(File.ReadAllText(args[0]));
            var done = new ManualResetEvent(false);
            // The completion callback only signals the event. The next line then blocks this
            // thread until the send finishes, which turns the Begin/End pair into a synchronous
            // call.
            IAsyncResult result = s_UiMessaging.BeginSendMessagesJson(request, _ => done.Set(), null);
            done.WaitOne();
            // EndSendMessagesJson is called only after the wait, so the response is complete
            // before it is printed as indented JSON.
            FdtFitsResponse response = s_UiMessaging.EndSendMessagesJson(result);
            Console.WriteLine(JsonConvert.SerializeObject(response, Formatting.Indented));
        }
    }
}
