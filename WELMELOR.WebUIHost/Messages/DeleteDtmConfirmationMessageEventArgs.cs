/*
 * Event data naming a DTM by system tag and the confirmation message id to remove.
 */
using System;

namespace WELMELOR.WebUIHost.Messages
{
	public class DeleteDtmConfirmationMessageEventArgs : EventArgs
	{
		public DeleteDtmConfirmationMessageEventArgs(string dtmId, string messageId)
		{
			DtmId = dtmId;
			MessageId = messageId;
		}

		public string DtmId { get; }

		public string MessageId { get; }
	}
}
