namespace MelmeNix.Runtime
{
	/// <summary>Type of an FDT 1.x DTM: its ProgId and the DTM information XML it declares.</summary>
	public interface ITypeInfoProviderFdt1 : ITypeInfoProvider
	{
		string ProgId { get; }

		string FdtDtmXmlInfo { get; }
	}
}
