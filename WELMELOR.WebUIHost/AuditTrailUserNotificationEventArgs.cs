using System;

namespace WELMELOR.WebUIHost
{
    /// <summary>
    /// Event argument class for audit trail user notifications.
    /// </summary>
    public class AuditTrailUserNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="needsConfirmation">indicates whether the message needs confirmation or not.</param>
        public AuditTrailUserNotificationEventArgs(string message, bool needsConfirmation)
        {
            // A fresh GUID string per instance, so two notifications with identical text and flag
            // still carry distinct IDs.
            MessageId = Guid.NewGuid().ToString();
            Message = message;
            NeedsConfirmation = needsConfirmation;
        }

        /// <summary>
        /// Gets the unique identifier for the message.
        /// </summary>
        public string MessageId { get; }

        /// <summary>
        /// Gets the message.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Gets whether the message needs confirmation or not.
        /// </summary>
        public bool NeedsConfirmation { get; }
    }
}
