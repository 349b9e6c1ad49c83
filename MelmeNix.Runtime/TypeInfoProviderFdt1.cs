namespace MelmeNix.Runtime
{
	/// <summary>Type of an FDT 1.x DTM: its ProgId.</summary>
	public interface ITypeInfoProviderFdt1 : ITypeInfoProvider
	{
		string ProgId { get; }
	}
}
