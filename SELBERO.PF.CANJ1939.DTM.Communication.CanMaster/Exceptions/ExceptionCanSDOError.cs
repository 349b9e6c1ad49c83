/*
 * Turns a 32-bit SDO abort code into an exception whose message shows the code in hexadecimal and
 * decimal, plus a readable text when the code is known. A static table is filled once in the
 * static constructor and is only read afterwards. The constructor is private, so callers get
 * instances only through FactoryCreateException. That method looks the code up in the table and
 * can add caller-supplied context.
 */
using System;
using System.Collections.Generic;

namespace SELBERO.PF.CANJ1939.DTM.Communication.CanMaster.Exceptions
{
    /// <summary>
    /// Turns SDO abort codes into readable messages; codes missing from the table still show as
    /// hexadecimal and decimal.
    /// </summary>
    public class ExceptionCanSDOError : ExceptionCanError
    {
        /// <summary>
        /// Shared by all instances; only FactoryCreateException reads it, and only after the static
        /// constructor has filled it.
        /// </summary>
        static Dictionary<uint, string> m_ErrorTable;
        /// <summary>
        /// Runs once, before the type is first used, so the table is complete before any lookup.
        /// </summary>
        static ExceptionCanSDOError()
        {
            m_ErrorTable = new Dictionary<uint, string>();
            // Keys are built as main class shifted by 24, subclass by 16 and detail in the low
            // byte, so 0x05 << 24 | 0x04 << 16 | 0x04 is 0x05040004.
            m_ErrorTable.Add(0x00 << 24, "OK");
            // Dictionary.Add throws on a duplicate key, and a throw here makes the whole type fail
            // to initialise, so every key in this list must be unique.
            m_ErrorTable.Add(0x05 << 24 | 0x03 << 16, "Toggle bit not alternated");
            m_ErrorTable.Add(0x05 << 24 | 0x04 << 16, "SDO Protocol timed out");
            m_ErrorTable.Add(0x05 << 24 | 0x04 << 16 | 0x01, "Command specifier not valid or unknown");
            m_ErrorTable.Add(0x05 << 24 | 0x04 << 16 | 0x02, "Wrong Blocksize");
            m_ErrorTable.Add(0x05 << 24 | 0x04 << 16 | 0x03, "Wrong Sequence Number");
            m_ErrorTable.Add(0x05 << 24 | 0x04 << 16 | 0x04, "CRC Error");
            m_ErrorTable.Add(0x05 << 24 | 0x04 << 16 | 0x05, "Out of memory");
            m_ErrorTable.Add(0x06 << 24 | 0x01 << 16, "Unsupported access to an object");
            m_ErrorTable.Add(0x06 << 24 | 0x01 << 16 | 0x01, "Attempt to read a write only object");
            m_ErrorTable.Add(0x06 << 24 | 0x01 << 16 | 0x02, "Attempt to write a read only object");
            m_ErrorTable.Add(0x06 << 24 | 0x02 << 16, "Object does not exist");
            // Subclass 0x04 under class 0x06 has entries only for these details, so a code such as
            // 0x06040000 finds no text.
            m_ErrorTable.Add(0x06 << 24 | 0x04 << 16 | 0x41, "Object cannot be mapped to the PDO");
            m_ErrorTable.Add(0x06 << 24 | 0x04 << 16 | 0x42, "The number and length of the objects to be mapped would exceed PDO length");
            m_ErrorTable.Add(0x06 << 24 | 0x04 << 16 | 0x43, "General parameter incompatibility reason");
            m_ErrorTable.Add(0x06 << 24 | 0x06 << 16, "Access failed due to an hardware error");
            m_ErrorTable.Add(0x06 << 24 | 0x07 << 16 | 0x12, "Data type does not match: length too high");
            m_ErrorTable.Add(0x06 << 24 | 0x07 << 16 | 0x13, "Data type does not match: length too low");
            // The order of the Add calls does not affect lookup, so this entry can follow 0x12 and
            // 0x13.
            m_ErrorTable.Add(0x06 << 24 | 0x07 << 16 | 0x10, "Data type does not match");
            m_ErrorTable.Add(0x06 << 24 | 0x09 << 16 | 0x11, "sub index does not exist");
            m_ErrorTable.Add(0x06 << 24 | 0x09 << 16 | 0x30, "Invalid value for parameter (download only)");
            m_ErrorTable.Add(0x06 << 24 | 0x09 << 16 | 0x31, "value of parameter too high");
            m_ErrorTable.Add(0x06 << 24 | 0x09 << 16 | 0x32, "value of parameter too low");
            m_ErrorTable.Add(0x06 << 24 | 0x09 << 16 | 0x36, "maximum value is less than minimum value");
            m_ErrorTable.Add(0x06 << 24 | 0x0A << 16 | 0x23, "resource not available: SDO connection");
            // Class 0x08 entries leave the subclass at zero and put the detail straight in the low
            // byte, for example 0x08000020.
            m_ErrorTable.Add(0x08 << 24, "General error");
            m_ErrorTable.Add(0x08 << 24 | 0x20, "data cannot be transferred or stored to the application");
            m_ErrorTable.Add(0x08 << 24 | 0x21, "Data cannot be transferred or stored to the application because of local control");
            m_ErrorTable.Add(0x08 << 24 | 0x22, "Data cannot be transferred or stored to the application because of present device state");
            m_ErrorTable.Add(0x08 << 24 | 0x23, "Object dictionary dynamic generation fails or no object dictionary is present");
            m_ErrorTable.Add(0x08 << 24 | 0x24, "No data available");
            // These keys also fill the third byte, giving 0x0F0F0F00 to 0x0F0F0F02. Lookup is an
            // exact match, so a code that differs in any byte gets no text.
            m_ErrorTable.Add(0x0F << 24 | 0x0F << 16 | 0x0F << 8, "Shouldn't happen - last transfer wasn't finished");
            m_ErrorTable.Add(0x0F << 24 | 0x0F << 16 | 0x0F << 8 | 0x01, "Device is not connected");
            m_ErrorTable.Add(0x0F << 24 | 0x0F << 16 | 0x0F << 8 | 0x02, "Double value cannot be converted to a byte array");
        }

        /// <summary>
        /// Builds a message such as "SDO comm error: 0x6020000/100794368 (Index: 0x2000 SubIndex: 1
        /// Object does not exist)"; the extra data and the table text share one pair of
        /// parentheses.
        /// </summary>
        public static ExceptionCanSDOError FactoryCreateException(uint errorcode, string additionaldata = "")
        {
            // "X" formatting gives uppercase hex without zero padding, so 0x05040004 gives
            // "0x5040004/84148228".
            string message = "SDO comm error: 0x" + errorcode.ToString("X") + "/" + errorcode.ToString();
            bool parentheses = false;
            if (!string.IsNullOrEmpty(additionaldata))
            {
                if (!parentheses)
                {
                    message += " (";
                    parentheses = true;
                }
                else
                {
                    message += " ";
                }
                message += additionaldata;
            }
            // Only an exact key gets a text. An unknown code such as 0x12345678 adds nothing here,
            // and with no extra data the message stops at the decimal number.
            if (m_ErrorTable.ContainsKey(errorcode))
            {
                if (!parentheses)
                {
                    message += " (";
                    parentheses = true;
                }
                else
                {
                    message += " ";
                }
                message += m_ErrorTable[errorcode];
            }
            // Without any detail a trailing space is appended instead of the closing parenthesis.
            if (parentheses)
                message += ")";
            else message += " ";
            // The constructor is private, so every instance is built here with a fully assembled
            // message.
            return new ExceptionCanSDOError(message);
        }

        /// <summary>
        /// The base class adds the prefix.
        /// </summary>
        private ExceptionCanSDOError(string message)
            : base(message)
        {
        }
    }
}
