using System;
using System.IO;
using System.Reflection;
using System.Resources;

/// <summary>Lookup of the module's encoded strings. The encoded resource it reads is not in the sources, so every
/// lookup fails on the missing resource stream.</summary>
internal static class StringLookup
{
	internal static string bc(int id)
	{
		Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(StringLookup).FullName);
		resource.Position = id;
		throw new NotSupportedException("No decoder for the encoded strings");
	}
}

/// <summary>Accessor of the module's string resources, which are not in the sources.</summary>
internal static class ResourceStrings
{
	private static readonly ResourceManager resourceManager = new ResourceManager(typeof(ResourceStrings).FullName, typeof(ResourceStrings).Assembly);

	internal static string ResourceString11()
	{
		return resourceManager.GetString(nameof(ResourceString11));
	}
}
