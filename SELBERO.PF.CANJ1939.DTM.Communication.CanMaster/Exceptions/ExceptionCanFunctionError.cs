/*
 * Exception for a failed CAN stack call. It keeps the returned status as an Enum, and the longer
 * constructor also keeps the calling function and detail text. Both constructors build the message
 * from the enum's name.
 */
using System;

namespace SELBERO.PF.CANJ1939.DTM.Communication.CanMaster.Exceptions
{
    public class ExceptionCanFunctionError : ExceptionCanError
    {
        public ExceptionCanFunctionError(Enum error)
            : base(error.ToString())
        {
            Error = error;
        }
        public ExceptionCanFunctionError(string function, string detailfunction, Enum error)
            : base(error.ToString() + " function " + function + "->" + detailfunction)
        {
            Function = function;
            DetailFunction = detailfunction;
            Error = error;
        }
        public Enum Error { get; private set; }
        public string Function { get; private set; }
        public string DetailFunction { get; private set; }
    }
}
