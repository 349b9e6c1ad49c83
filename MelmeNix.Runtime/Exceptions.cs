using System;

namespace MelmeNix.Runtime.Exceptions
{
	/// <summary>
	/// An exception of the runtime that is written to the event log of the given provider when it is created.
	/// </summary>
	public abstract class RuntimeLoggedException : Exception
	{
		protected RuntimeLoggedException(ILoggingAspectProvider loggingAspectProvider, string message) : base(message)
		{
			loggingAspectProvider?.EventLoggingAspect?.LogEvent(new LogEvent { Type = LogEventTypeEnum.Error, Source = GetType().Name, Message = message, Data = new object[] { this } });
		}
	}

	public class FdtInteropException : RuntimeLoggedException
	{
		public FdtInteropException(ILoggingAspectProvider loggingAspectProvider, string message) : base(loggingAspectProvider, message)
		{
		}
	}

	public class DataCorruptionException : RuntimeLoggedException
	{
		public DataCorruptionException(ILoggingAspectProvider loggingAspectProvider, string message) : base(loggingAspectProvider, message)
		{
		}
	}
}
