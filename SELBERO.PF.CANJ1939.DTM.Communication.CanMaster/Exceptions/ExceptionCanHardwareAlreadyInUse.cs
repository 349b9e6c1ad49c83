/*
 * Exception with a fixed message, raised when the shared CAN hardware is already open in this
 * process.
 */
using System;

namespace SELBERO.PF.CANJ1939.DTM.Communication.CanMaster.Exceptions
{
    public class ExceptionCanHardwareAlreadyInUse : Exception
    {
        public ExceptionCanHardwareAlreadyInUse()
            : base("Can hardware is already in use")
        {
        }
    }
}
