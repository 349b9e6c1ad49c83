using System;
using Fdt.Frame.ImportExport;
using MelmeNix.DtmInterop;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.DtmRuntime;
using MelmeNix.DtmRuntime.Data;



namespace MelmeNix.DtmInterop
{
	#region Public impl

	/// <summary>Factory für alle weiteren DtmInterop(-Management)-Schnittstellen.
	/// <para>Mit dieser statischen Schnittstelle (anhand derer alle anderen erzeugt werden können)
	/// sind Verwender und Consumer dieses Namespaces/Moduls nicht von der Implementierung
	/// abhängig: Sie müssen die Methoden hier lediglich aufrufen, falls sie dann die jeweils
	/// angebotenen Dienste nutzen wollen.</para>
	/// </summary>
	public static class DtmInteropFactory
	{
		/// <summary>
		/// The constructor registers the new manager in the container, so the instance is not kept
		/// here; calling this again registers a further manager.
		/// </summary>
		public static void RegisterTypeInModule(IBaseAspects baseAspects)
		{
			// Checked here because the manager constructor uses the aspects container right away.
			if (baseAspects == null) throw new ArgumentNullException("baseAspects");
			new InteropManager(baseAspects);
		}

		/// <summary>Erzeugt einen neuen Device Matching Manager.</summary>
		public static IDeviceMatchingManager CreateDeviceMatchingManager(IBaseAspects baseAspects, IDTMCatalog dtmCatalog)
		{
			// Arguments are passed through unchecked.
			return new DeviceMatchingManager(baseAspects, dtmCatalog);
		}
	}



	#endregion
}
