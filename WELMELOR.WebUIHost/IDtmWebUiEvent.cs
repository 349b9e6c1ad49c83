/*
 * Generic publish/subscribe contract whose handlers register per event-argument type.
 */
using System;

namespace WELMELOR.WebUIHost
{
	public interface IDtmWebUiEvent
	{
		void Subscribe<TEventArg>(Action<TEventArg> eventHandler);

		void Unsubscribe<TEventArg>(Action<TEventArg> eventHandler);

		void Publish<TEventArg>(TEventArg eventArg);
	}
}
