/*
 * Takes a command word from the arguments and runs the matching runtime utility on the rest,
 * printing the results to the console. For fdt2 and fdt3 a second word picks the operation. Main
 * does the dispatch and returns 0 for a handled command and 1 for an unknown one. Track replays
 * list operations, Protocols turns guid/name pairs into bus protocols, and PrintBus and
 * PrintDisconnect format what the helpers return. Each fdt2 case has an fdt3 twin with the same
 * input, so both helper versions can be run on one call.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Fdt;
using Fdt.Communication;
using Fdt.Deployment;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Persistence.Utilities;
using MelmeNix.Runtime.Utilities;
using Fdt2 = MelmeNix.Runtime.Utilities.Fdt2.Fdt2DatatypeHelper;
using Fdt3 = MelmeNix.Runtime.Utilities.Fdt3.Fdt3DatatypeHelper;
using MelmeNix.Runtime.Utilities.Fdt3;

namespace RuntimeUtilitiesExample
{
    /// <summary>
    /// Calls the runtime utility helpers on the command line's arguments and prints the results:
    ///   serialize &lt;word&gt;...                  S1: envelope of the words, twice (same data, same hash)
    ///   track add:x insert:0=x set:0=x remove:x replace:old=new clear   S2: list and its Changed events
    ///   fdt2|fdt3 ids &lt;id&gt;...                 D1/D2: id references and back
    ///   fdt2|fdt3 bus &lt;guid&gt; &lt;name&gt;...      D1/D2: bus categories, protocols and their matches
    ///   fdt2|fdt3 assembly &lt;file&gt;             D1/D2: assembly info of an assembly file
    ///   fdt2|fdt3 disconnect &lt;guid&gt;           D1/D2: disconnect request for a connect response
    ///   type &lt;assembly-qualified name&gt;       D5: type name split and resolved
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // At least one argument is needed, and two when the first is fdt2 or fdt3, since
            // args[0] and args[1] are read unchecked. The command words are dropped: "fdt2 ids a
            // b" leaves rest = a b.
            string[] rest = args.Skip(args[0].StartsWith("fdt") ? 2 : 1).ToArray();
            // For fdt2 and fdt3 the first two words are joined into one key, such as "fdt3 bus".
            // All other commands are keyed by the first word alone.
            switch (args[0] == "fdt2" || args[0] == "fdt3" ? args[0] + " " + args[1] : args[0])
            {
                case "serialize":
                    var serializer = new StandardSerializer(new Sha256HashCalculator());
                    // The same words are serialized twice so the two printed outputs can be
                    // compared.
                    Console.WriteLine(Encoding.UTF8.GetString(serializer.Serialize(rest)));
                    Console.WriteLine(Encoding.UTF8.GetString(serializer.Serialize(rest)));
                    break;
                case "track":
                    Track(rest);
                    break;
                case "fdt2 ids":
                    Console.WriteLine(string.Join(" ", Fdt2.ToStringArray(Fdt2.ToIdReferenceList(rest))));
                    break;
                case "fdt3 ids":
                    Console.WriteLine(string.Join(" ", Fdt3.ToStringArray(Fdt3.ToIdReferenceList(rest))));
                    break;
                case "fdt2 bus":
                    FdtList<BusCategory> categories2 = Fdt2.ToBusCategoryList(Protocols(rest), BusCategory.CategoryType.Required);
                    // The second list is every guid/name pair but the first: with g1 A g2 B g3 C
                    // it holds g2 B and g3 C.
                    PrintBus(categories2, Fdt2.ToBusProtocolCollection(categories2), Fdt2.GetMatches(Protocols(rest), Protocols(rest.Skip(2).ToArray())));
                    break;
                case "fdt3 bus":
                    FdtList<BusCategory> categories3 = Fdt3.ToBusCategoryList(Protocols(rest), BusCategory.CategoryType.Required);
                    PrintBus(categories3, Fdt3.ToBusProtocolCollection(categories3), Fdt3.GetMatches(Protocols(rest), Protocols(rest.Skip(2).ToArray())));
                    break;
                case "fdt2 assembly":
                    // The file is loaded and described twice so the second description can be
                    // compared with the first. The output shows the first target CLR entry.
                    AssemblyInfo info2 = Fdt2.CreateAssemblyInfo(Assembly.LoadFrom(rest[0]));
                    Console.WriteLine("{0} {1} token '{2}' path {3} clr {4} {5} {6} equals itself {7}", info2.Name, info2.Version, info2.PublicKeyToken, info2.Path,
                        info2.TargetCLRs[0].Version, info2.TargetPlatform, info2.HardwarePlatform, Fdt2.EqualsTo(info2, Fdt2.CreateAssemblyInfo(Assembly.LoadFrom(rest[0]))));
                    break;
                case "fdt3 assembly":
                    AssemblyInfo info3 = Fdt3.CreateAssemblyInfo(Assembly.LoadFrom(rest[0]));
                    Console.WriteLine("{0} {1} token '{2}' path {3} netstandard {4}", info3.Name, info3.Version, info3.PublicKeyToken, info3.Path, info3.TargetNetStandards[0].Version);
                    break;
                case "fdt2 disconnect":
                    // The connect response carries only the communication reference parsed from
                    // the argument. new Guid throws FormatException on text that is not a guid.
                    PrintDisconnect(Fdt2.CreateDisconnectRequest(new ConnectResponse { CommunicationReference = new Guid(rest[0]) }));
                    break;
                case "fdt3 disconnect":
                    PrintDisconnect(Fdt3.CreateDisconnectRequest(new ConnectResponse { CommunicationReference = new Guid(rest[0]) }));
                    break;
                case "type":
                    Type type = TypeParser.GetType(rest[0]);
                    Console.WriteLine(type == null ? "not resolved" : type.AssemblyQualifiedName);
                    break;
                // An unknown command prints every argument and gives exit code 1. Each handled
                // command falls through to return 0.
                default:
                    Console.WriteLine("unknown: {0}", string.Join(" ", args));
                    return 1;
            }
            return 0;
        }

        private static void Track(string[] operations)
        {
            var list = new TrackingChangeList<string>();
            // The handler prints the whole list each time it is raised, so each output line shows
            // the list's state after that change.
            list.Changed += () => Console.WriteLine("changed: [{0}]", string.Join(", ", list));
            foreach (string operation in operations)
            {
                // Appending ':' makes sure parts[1] exists: "clear" gives clear and an empty
                // argument. Text after a second colon is dropped: "add:a:b" adds only a.
                string[] parts = (operation + ":").Split(':');
                // Appending '=' gives pair two entries at least: "insert:0=x" gives 0 and x, and
                // "add:x" gives x and an empty text.
                string[] pair = (parts[1] + "=").Split('=');
                // The operation is printed before it runs, so any changed lines follow the
                // operation that caused them.
                Console.WriteLine(operation);
                // Unknown operation names are only printed and change nothing.
                switch (parts[0])
                {
                    case "add": list.Add(parts[1]); break;
                    case "insert": list.Insert(int.Parse(pair[0]), pair[1]); break;
                    case "set": list[int.Parse(pair[0])] = pair[1]; break;
                    case "remove": list.Remove(parts[1]); break;
                    case "replace": list.ReplaceOrAddItem(s => s == pair[0], pair[1]); break;
                    case "clear": list.Clear(); break;
                }
            }
        }

        private static BusProtocol[] Protocols(string[] args)
        {
            // Consecutive arguments form guid/name pairs, and a trailing odd argument is ignored:
            // five arguments give two protocols.
            return Enumerable.Range(0, args.Length / 2).Select(i => new BusProtocol(new Guid(args[2 * i]), args[2 * i + 1])).ToArray();
        }

        private static void PrintBus(FdtList<BusCategory> categories, System.Collections.Generic.IEnumerable<BusProtocol> protocols, System.Collections.Generic.IEnumerable<BusProtocol> matches)
        {
            // A null category list prints no category lines.
            foreach (BusCategory category in categories ?? new FdtList<BusCategory>())
            {
                Console.WriteLine("category {0} {1} {2}", category.ProtocolName, category.ProtocolId, category.Category);
            }
            Console.WriteLine("protocols {0}", protocols == null ? "none" : string.Join("; ", protocols));
            Console.WriteLine("first also in the others {0}", matches == null ? "none" : string.Join("; ", matches));
        }

        private static void PrintDisconnect(DisconnectRequest request)
        {
            // The runtime type's full name shows which request type the chosen helper version
            // made.
            Console.WriteLine("{0} reference {1} abort pending {2}", request.GetType().FullName, request.CommunicationReference, request.AbortPendingTransactions);
        }
    }
}
