/*
 * Base class for interop components that writes log events tagged with the Interop source through
 * the inherited EventLoggingAspect, and silently skips logging when that aspect is null.
 */
using MelmeNix.Runtime;



/// <summary>Basisklasse der Interop-Komponenten mit Zugriff auf das Event-Logging.</summary>
internal class InteropAspectsBase : BaseAspects
{
	protected InteropAspectsBase()
	{
	}

	protected InteropAspectsBase(IBaseAspects baseAspects) : base(baseAspects)
	{
	}

	protected virtual void WriteLog(LogEventTypeEnum type, string message, object[] data)
	{
		if (EventLoggingAspect == null)
			return;

		LogEvent logEvent = new LogEvent() { Type = type, Source = LogSources.Interop, Message = message, Data = data };
		EventLoggingAspect.LogEvent(logEvent);
	}
}
