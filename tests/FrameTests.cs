/*
 * Runs frame command lines with Console.Out swapped for a string writer, returning what they
 * printed. It also checks the help text, the quit result and the unknown-command message.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs frame command lines and returns what the frame printed.
    /// </summary>
    internal static class FrameRun
    {
        private static readonly object s_Lock = new object();

        public static string Commands(params string[] lines)
        {
            // Console.Out is process-wide, so the lock keeps concurrent callers, such as tests
            // running in parallel, from writing into each other's capture.
            lock (s_Lock)
            {
                TextWriter saved = Console.Out;
                var output = new StringWriter();
                Console.SetOut(output);
                try
                {
                    foreach (string line in lines)
                    {
                        Frame.Program.Execute(line);
                    }
                }
                finally
                {
                    // Restored in finally, so a throwing command does not leave later output
                    // captured.
                    Console.SetOut(saved);
                }
                return output.ToString();
            }
        }
    }

    public class FrameTests
    {
        [Fact]
        public void F0_HelpListsCommandsAndQuitEnds()
        {
            string help = FrameRun.Commands("help");
            Assert.Contains("convert-export", help);
            Assert.Contains("quit", help);
            // The test expects Execute to return false for quit.
            Assert.False(Frame.Program.Execute("quit"));
            Assert.Contains("unknown command", FrameRun.Commands("nosuchcommand"));
        }
    }
}
