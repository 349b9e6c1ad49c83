/*
 * Holds the log source name and this assembly's simple name.
 */
namespace MelmeNix.Runtime.Utilities.Fdt3
{
	internal static class LogSource
	{
		public static readonly string AssemblyName = typeof(LogSource).Assembly.GetName().Name;

		public const string Name = "Utilities.Fdt3";
	}
}
