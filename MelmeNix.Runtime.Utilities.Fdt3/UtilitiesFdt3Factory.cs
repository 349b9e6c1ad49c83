using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;

namespace MelmeNix.Runtime.Utilities.Fdt3
{
	/// <summary>
	/// Factory for Utilities.Fdt3 dll object creation
	/// </summary>
	public static class UtilitiesFdt3Factory
	{
		/// <summary>
		/// Create type resolver
		/// </summary>
		/// <returns>Type resolver</returns>
		public static ITypeResolver CreateTypeResolver(ILoggingAspectProvider loggingAspectProvider)
		{
			// A new resolver is created on every call; nothing is cached.
			return new TypeResolver(loggingAspectProvider);
		}
	}
}
