/*
 * Lets a component receive the event bus it subscribes handlers on.
 */
namespace WELMELOR.WebUIHost
{
	public interface IUserNotification
	{
		void SubscribeEvent(IDtmWebUiEvent dtmWebUiEvent);
	}
}
