using System;
using Fdt.Fits;

namespace MelmeNix.Runtime.Callbacks
{
	/// <summary>
	/// A loaded DTM web UI: the UI function to init and close, and the events the frame passes to the page.
	/// </summary>
	public interface IDtmWebUiHost
	{
		IDtmWebUiFunction DtmWebUiFunction { get; }

		IDtmWebUiMessageEvents DtmWebUiMessageEvents { get; }
	}

	public interface IDtmWebUiHostFactory
	{
		IDtmWebUiHost LoadDtmWebUi(string webUiPackagePath, string startPage, string dtmSystemTag, Guid dtmTypeId);
	}
}
