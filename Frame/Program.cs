/*
 * Runs the frame as a line-oriented console: each line is split into words, and the first word
 * selects a static Program method marked with CommandAttribute, found by reflection once when
 * Program initializes. The remaining words are passed to that method as its args array. The loop
 * ends on "quit" or end of input, and all projects are then released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Frame
{
    /// <summary>
    /// Marks a static method (string[] args) of the frame as a typed command.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandAttribute : Attribute
    {
        public CommandAttribute(string name, string usage)
        {
            Name = name;
            Usage = usage;
        }

        public string Name { get; }

        public string Usage { get; }
    }

    /// <summary>
    /// The frame application's start: reads one typed command per line and calls the project's classes.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// Sorted by name, so help lists the commands alphabetically.
        /// </summary>
        private static readonly SortedDictionary<string, KeyValuePair<CommandAttribute, MethodInfo>> s_Commands = FindCommands();

        public static int Main(string[] args)
        {
            Console.WriteLine("FDT frame. Type 'help' for the commands.");
            string line;
            // ReadLine returns null at end of input, so piped input ends the frame just as "quit"
            // does.
            while ((line = Console.ReadLine()) != null)
            {
                if (!Execute(line))
                {
                    break;
                }
            }
            // Runs on both exits, quit and end of input; Main returns 0 in either case.
            FdtProject.ReleaseAll();
            return 0;
        }

        /// <summary>
        /// Runs one command line; false when the frame is to end.
        /// </summary>
        public static bool Execute(string line)
        {
            // A double-quoted run becomes one word without its quotes, otherwise words are runs of
            // non-space characters: `match "my scans.xml"` gives ["match", "my scans.xml"].
            string[] words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value).ToArray();
            if (words.Length == 0)
            {
                return true;
            }
            // Checked before the lookup, so quit needs no registered method.
            if (words[0] == "quit")
            {
                return false;
            }
            if (!s_Commands.TryGetValue(words[0], out KeyValuePair<CommandAttribute, MethodInfo> command))
            {
                Console.WriteLine("unknown command '{0}'; type 'help'", words[0]);
                return true;
            }
            try
            {
                // Commands index args directly, so a command given too few words throws
                // IndexOutOfRangeException, which is reported below while the frame keeps running.
                command.Value.Invoke(null, new object[] { words.Skip(1).ToArray() });
            }
            catch (TargetInvocationException ex)
            {
                // Reflection wraps exceptions thrown inside the command, so the inner one carries
                // the real message.
                Console.WriteLine("error: {0}", ex.InnerException.Message);
            }
            return true;
        }

        [Command("help", "lists the commands")]
        private static void Help(string[] args)
        {
            foreach (KeyValuePair<CommandAttribute, MethodInfo> command in s_Commands.Values)
            {
                Console.WriteLine("  {0} {1}", command.Key.Name, command.Key.Usage);
            }
            Console.WriteLine("  quit ends the frame");
        }

        private static SortedDictionary<string, KeyValuePair<CommandAttribute, MethodInfo>> FindCommands()
        {
            var commands = new SortedDictionary<string, KeyValuePair<CommandAttribute, MethodInfo>>();
            foreach (MethodInfo method in typeof(Program).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                CommandAttribute attribute = method.GetCustomAttribute<CommandAttribute>();
                if (attribute != null)
                {
                    // A later method with the same name replaces an earlier one, and GetMethods
                    // returns methods in no set order.
                    commands[attribute.Name] = new KeyValuePair<CommandAttribute, MethodInfo>(attribute, method);
                }
            }
            return commands;
        }
    }
}
