/*
 * Console commands that drive the FDT 1.x DTMs held in FdtProject. They cover COM registration in
 * the current user's hive, loading a DTM, going online and offline, adding and removing device
 * DTMs under a channel, passing bus addresses, reading parameters, talking to a device through its
 * parent, scanning and changing language. Each command finds its DTMs by tag through FdtProject
 * and prints what they return. Registration works by reflection: RegistrationTypes picks the types
 * carrying a static COM (un)registration method, Invoke calls that method, and PrintKey shows what
 * ended up under the class key.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using DeviceDtm;
using Jigfdt.Fdt100;
using Microsoft.Win32;

namespace Frame
{
    public static partial class Program
    {
        private const string CDEVICE_DTM = "CanOpenDevice.DeviceDtm";
        private const string CJ1939_DEVICE_DTM = "J1939Device.DeviceDtm";
        /// <summary>
        /// Protocol id compared against the parent channel's supported protocols to choose the
        /// J1939 device DTM.
        /// </summary>
        private const string CJ1939 = "DFD23F87-1FFD-445E-90E0-E0BDB6E480D2";

        [Command("register", "<ProgId>  runs the COM registration functions of the DTM's assembly on HKCU\\Software\\Classes\\CLSID (C1)")]
        private static void Register(string[] args)
        {
            // Every type in the DTM's assembly that has a registration method is registered, not
            // only the DTM class itself.
            foreach (Type type in RegistrationTypes(args[0], typeof(ComRegisterFunctionAttribute)))
            {
                string key = ClassKey(type);
                Invoke(type, typeof(ComRegisterFunctionAttribute), key);
                // Substring(18) drops "HKEY_CURRENT_USER\" (18 characters), leaving
                // "Software\Classes\CLSID\{...}" to open below Registry.CurrentUser; a key that
                // cannot be opened is reported as not written.
                using (RegistryKey written = Registry.CurrentUser.OpenSubKey(key.Substring(18)))
                {
                    PrintKey(written, key);
                }
            }
        }

        [Command("unregister", "<ProgId>  runs the COM unregistration functions of the DTM's assembly (C1)")]
        private static void Unregister(string[] args)
        {
            foreach (Type type in RegistrationTypes(args[0], typeof(ComUnregisterFunctionAttribute)))
            {
                string key = ClassKey(type);
                Invoke(type, typeof(ComUnregisterFunctionAttribute), key);
                // After unregistering, a key that can no longer be opened counts as removed.
                using (RegistryKey left = Registry.CurrentUser.OpenSubKey(key.Substring(18)))
                {
                    Console.WriteLine("{0} {1}", key, left == null ? "removed" : "still there");
                }
            }
        }

        [Command("load", "<ProgId> <tag>  loads a DTM: environment, data set, information, functions, channels (C2)")]
        private static void Load(string[] args)
        {
            var container = new FdtContainer(args[0], args[1]);
            // The container joins the project before the DTM gets its environment, so lookups by
            // its system tag during StartNewDtm already find it.
            FdtProject.Add(container);
            container.StartNewDtm(null);
            // The DTM is later cast to IDtmInformation and IDtmChannel, so a DTM lacking either
            // interface throws InvalidCastException.
            IDtm dtm = container.Fdt12XDtmObject;
            Console.WriteLine(((IDtmInformation)dtm).GetInformation(""));
            Console.WriteLine(dtm.GetFunctions(""));
            foreach (IFdtChannel channel in ((IDtmChannel)dtm).GetChannels())
            {
                Console.WriteLine(channel.GetChannelParameters(""));
            }
        }

        [Command("online", "<tag>  connects a communication DTM to its adapter; prints log lines and bus state (C3)")]
        private static void Online(string[] args)
        {
            FdtContainer container = FdtProject.Find(args[0]);
            // SetDtmOnline casts the DTM to CommDTM, so only communication DTMs can go online
            // here.
            container.SetDtmOnline(null);
            // Returns once 500 ms pass without a printed message from the DTM, or after 5 s at
            // most, so late log lines still appear before the next command runs.
            container.WaitQuiet(500, 5000);
        }

        [Command("offline", "<tag>  disconnects a communication DTM (C3)")]
        private static void Offline(string[] args)
        {
            FdtContainer container = FdtProject.Find(args[0]);
            container.SetDtmOffline(false);
            // Same wait as for going online, with 200 ms of quiet and 2 s at most.
            container.WaitQuiet(200, 2000);
        }

        [Command("addchild", "<parentTag> <childTag> <nodeId>  adds a CANopen device DTM under the parent's channel (C6)")]
        private static void AddChild(string[] args)
        {
            FdtContainer parent = FdtProject.Find(args[0]);
            // If the parent's first channel lists the J1939 protocol id, the J1939 device DTM is
            // created; otherwise the CANopen one is.
            var child = new FdtContainer(((IFdtCommunication)parent.Channel).GetSupportedProtocols().Contains(CJ1939) ? CJ1939_DEVICE_DTM : CDEVICE_DTM, args[1]);
            FdtProject.Add(child);
            child.StartNewDtm(null);
            ((CanOpenDeviceDtm)child.Fdt12XDtmObject).NodeId = byte.Parse(args[2]);
            // The node id is already set when the channel is asked, and the channel must accept
            // the child's system tag before the child is linked.
            var topology = (IFdtChannelSubTopology)parent.Channel;
            if (!topology.ValidateAddChild(child.SystemTag))
            {
                // A refused child leaves the project again, so no unlinked container stays behind.
                FdtProject.Remove(child);
                Console.WriteLine("the channel refused the child");
                return;
            }
            // Parent and channel path are set before OnAddChild, so GetChildNodes already lists
            // the child while the channel handles it. SetCommunication then gives the device DTM
            // the channel it talks through.
            child.Parent = parent;
            child.ChannelPath = parent.Channel.GetChannelPath();
            topology.OnAddChild(child.SystemTag);
            child.Fdt12XDtmObject.SetCommunication((IFdtCommunication)parent.Channel);
            Console.WriteLine("{0} added, node id {1}", args[1], ((CanOpenDeviceDtm)child.Fdt12XDtmObject).NodeId);
        }

        [Command("removechild", "<childTag>  removes a device DTM from its parent's channel (C6)")]
        private static void RemoveChild(string[] args)
        {
            FdtContainer child = FdtProject.Find(args[0]);
            var topology = (IFdtChannelSubTopology)child.Parent.Channel;
            if (!topology.ValidateRemoveChild(child.SystemTag))
            {
                Console.WriteLine("the channel refused to remove the child");
                return;
            }
            // Parent is cleared before OnRemoveChild, so the child no longer counts among the
            // parent's children. DisposeRequest then calls PrepareToRelease and removes it from
            // the project.
            child.Parent = null;
            topology.OnRemoveChild(child.SystemTag);
            child.DisposeRequest(false, true);
            Console.WriteLine("{0} removed", args[0]);
        }

        [Command("setaddresses", "<parentTag> <file>  passes an FDT device list with bus addresses to the channel (SetChildrenAdresses) (C6)")]
        private static void SetAddresses(string[] args)
        {
            FdtContainer parent = FdtProject.Find(args[0]);
            // The file content is passed unchanged, and an empty result string is taken to mean
            // that no address was applied.
            string result = ((IFdtChannelSubTopology2)parent.Channel).SetChildrenAdresses(File.ReadAllText(args[1]));
            Console.WriteLine(result == "" ? "no address applied" : "addresses applied");
            // Each child's node id is printed afterwards, so the effect on the device DTMs can be
            // seen.
            foreach (FdtContainer child in FdtProject.Children(parent))
            {
                Console.WriteLine("{0} node id {1}", child.GetDtmTag(), ((CanOpenDeviceDtm)child.Fdt12XDtmObject).NodeId);
            }
        }

        [Command("params", "<tag>  prints the DTM's FDT parameter XML (C6)")]
        private static void Params(string[] args)
        {
            Console.WriteLine(((IDtmParameter)FdtProject.Find(args[0]).Fdt12XDtmObject).GetParameters("FDT"));
        }

        [Command("child", "<childTag> connect|read <index> <sub>|write <index> <sub> <hex>|disconnect  device DTM talks through the parent channel (C4)")]
        private static void Child(string[] args)
        {
            var device = (CanOpenDeviceDtm)FdtProject.Find(args[0]).Fdt12XDtmObject;
            switch (args[1])
            {
                case "connect":
                    Console.WriteLine(device.Connect());
                    break;
                case "read":
                    Console.WriteLine(device.Read(args[2], args[3]));
                    break;
                case "write":
                    Console.WriteLine(device.Write(args[2], args[3], args[4]));
                    break;
                case "disconnect":
                    Console.WriteLine(device.Disconnect());
                    break;
                default:
                    Console.WriteLine("unknown child request '{0}'", args[1]);
                    break;
            }
        }

        [Command("scan", "<tag> [busCategory]  FDT channel scan; prints the scan response XML (C5)")]
        private static void Scan(string[] args)
        {
            FdtContainer container = FdtProject.Find(args[0]);
            // A fresh invoke id for each scan keeps its responses apart from those of earlier
            // scans in the container.
            string invokeId = Guid.NewGuid().ToString();
            // Without a bus category the request is an empty string. With one, the category is
            // inserted as typed into the busCategory attribute of the FDT data types namespace.
            string request = args.Length > 1 ? "<FDT xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><ScanRequest fdt:busCategory=\"" + args[1] + "\"/></FDT>" : "";
            if (!((IFdtChannelScan)container.Channel).ScanRequest(invokeId, request))
            {
                Console.WriteLine("the scan did not start");
                return;
            }
            int provisional;
            // Waits up to 15 s for a response marked final, counting the provisional ones that
            // arrive meanwhile.
            string response = container.WaitScanResponse(invokeId, 15000, out provisional);
            Console.WriteLine(response ?? "no final scan response");
            Console.WriteLine("{0} provisional responses", provisional);
        }

        [Command("language", "<tag> <lcid>  changes the DTM's language (decimal or 0x..) (C13)")]
        private static void Language(string[] args)
        {
            FdtContainer container = FdtProject.Find(args[0]);
            string lcid = args[1];
            // "0x409" is read as hex 1033 and "1033" as decimal, both giving en-US. Only a
            // lower-case "0x" prefix is recognized.
            container.SetDtmLanguage(CultureInfo.GetCultureInfo(lcid.StartsWith("0x") ? int.Parse(lcid.Substring(2), NumberStyles.HexNumber) : int.Parse(lcid)));
            // The functions are printed again, so the text in the new language shows.
            Console.WriteLine(container.Fdt12XDtmObject.GetFunctions(""));
        }

        private static Type[] RegistrationTypes(string progId, Type attribute)
        {
            Type dtm = FdtProject.FindProgId(progId);
            if (dtm == null)
            {
                throw new ArgumentException("no DTM with ProgId '" + progId + "'");
            }
            // A type counts when it has any static method, public or not, carrying the attribute.
            return dtm.Assembly.GetTypes().Where(t => RegistrationMethod(t, attribute) != null).ToArray();
        }

        private static MethodInfo RegistrationMethod(Type type, Type attribute)
        {
            return type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.IsDefined(attribute));
        }

        private static string ClassKey(Type type)
        {
            // The GUID is upper-cased and wrapped in braces to form the CLSID key name.
            return "HKEY_CURRENT_USER\\Software\\Classes\\CLSID\\{" + type.GUID.ToString().ToUpperInvariant() + "}";
        }

        private static void Invoke(Type type, Type attribute, string key)
        {
            MethodInfo method = RegistrationMethod(type, attribute);
            // The registration method gets the Type when its first parameter is a Type, and the
            // full key name string otherwise.
            method.Invoke(null, method.GetParameters()[0].ParameterType == typeof(Type) ? new object[] { type } : new object[] { key });
        }

        private static void PrintKey(RegistryKey key, string name)
        {
            if (key == null)
            {
                Console.WriteLine("{0} not written", name);
                return;
            }
            Console.WriteLine(name);
            foreach (string value in key.GetValueNames())
            {
                // The unnamed default value is shown as "(default)", and sub keys are printed
                // recursively with their full path.
                Console.WriteLine("  {0} = {1}", value == "" ? "(default)" : value, key.GetValue(value));
            }
            foreach (string sub in key.GetSubKeyNames())
            {
                using (RegistryKey subKey = key.OpenSubKey(sub))
                {
                    PrintKey(subKey, name + "\\" + sub);
                }
            }
        }
    }
}
