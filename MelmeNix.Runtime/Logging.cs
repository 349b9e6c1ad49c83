namespace MelmeNix.Runtime
{
	public enum LogEventTypeEnum
	{
		Debug,
		Info,
		Information = Info,
		Warning,
		Error,
		Fatal
	}

	public class LogEvent
	{
		public LogEventTypeEnum Type { get; set; }

		public string Source { get; set; }

		public string Message { get; set; }

		public object[] Data { get; set; }
	}

	public interface IEventLoggingAspect
	{
		void LogEvent(LogEvent logEvent);
	}

	public interface ILoggingAspectProvider
	{
		IEventLoggingAspect EventLoggingAspect { get; }
	}

	public interface IBaseAspects : ILoggingAspectProvider
	{
	}
}
