/*
 * Adapts type lookup to ITypeResolver. The name goes to TypeParser, and a null result is logged as
 * an error through the optional provider and is still returned as null, so callers must check for
 * it.
 */
using System;
using System.Globalization;
using MelmeNix.DtmRuntime;

namespace MelmeNix.Runtime.Utilities.Fdt3
{
	internal sealed class TypeResolver : ITypeResolver
	{
		private readonly ILoggingAspectProvider loggingAspectProvider;

		public TypeResolver(ILoggingAspectProvider loggingAspectProvider)
		{
			this.loggingAspectProvider = loggingAspectProvider;
		}

		public Type GetType(string typeName)
		{
			var type = TypeParser.GetType(typeName);
			if (type == null)
			{
				loggingAspectProvider?.EventLoggingAspect?.LogEvent(new LogEvent { Type = LogEventTypeEnum.Error, Source = LogSource.Name, Message = string.Format(CultureInfo.InvariantCulture, LogMessageFormats.Type0CannotBeResolved(), typeName) });
			}

			return type;
		}
	}
}
