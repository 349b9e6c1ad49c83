/*
 * Event data asking to show one DTM's unconfirmed messages, identified by tag.
 */
using System;

namespace WELMELOR.WebUIHost.Messages
{
	public class ShowUnconfirmedMessagesEventArgs : EventArgs
	{
		public ShowUnconfirmedMessagesEventArgs(string dtmId)
		{
			DtmId = dtmId;
		}

		public string DtmId { get; }
	}
}
