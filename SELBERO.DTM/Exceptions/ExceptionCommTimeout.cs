using System;

namespace SELBERO.DTM.Exceptions
{
    /// <summary>
    /// Raised when a device or the bus does not answer in time.
    /// </summary>
    public class ExceptionCommTimeout : Exception
    {
        public ExceptionCommTimeout(string message)
            : base(message)
        {
        }
    }
}
