/*
 * Exception for a failed CAN connection step; it keeps the enumCanConnectError value and puts its
 * name into the message.
 */
using System;

namespace SELBERO.PF.CANJ1939.DTM.Communication.CanMaster.Exceptions
{
    public class ExceptionCanConnectError : Exception
    {
        public ExceptionCanConnectError(enumCanConnectError error)
            : base("Can connect error: " + error.ToString())
        {
            Error = error;
        }
        public enumCanConnectError Error { get; private set; }
    }
}
