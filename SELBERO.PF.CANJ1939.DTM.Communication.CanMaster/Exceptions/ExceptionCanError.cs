/*
 * Base CAN exception that puts a fixed CANOpen error label in front of every message.
 */
using System;

namespace SELBERO.PF.CANJ1939.DTM.Communication.CanMaster.Exceptions
{
    public class ExceptionCanError : Exception
    {
        public ExceptionCanError(string message)
            : base("CANOpen Error: " + message)
        {
        }
    }
}
