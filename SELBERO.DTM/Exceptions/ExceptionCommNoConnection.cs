using System;

namespace SELBERO.DTM.Exceptions
{
    /// <summary>
    /// Raised when a transfer is asked for while no connection is open.
    /// </summary>
    public class ExceptionCommNoConnection : Exception
    {
        public ExceptionCommNoConnection()
            : base("No connection")
        {
        }
    }
}
