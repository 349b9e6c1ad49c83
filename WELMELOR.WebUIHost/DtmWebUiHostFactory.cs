/*
 * Builds a WebUiHostControl, initializes it with the package path, start page, system tag and type
 * ID, and returns it as the host.
 */
using MelmeNix.Runtime.Callbacks;
using System;

namespace WELMELOR.WebUIHost
{
    public class DtmWebUiHostFactory : IDtmWebUiHostFactory
    {
        public IDtmWebUiHost LoadDtmWebUi(string webUiPackagePath, string startPage, string dtmSystemTag, Guid dtmTypeId)
		{
			WebUiHostControl webUiHostControl = new WebUiHostControl();
			webUiHostControl.Initialize(webUiPackagePath, startPage, dtmSystemTag, dtmTypeId);
			return webUiHostControl;
		}
    }
}
