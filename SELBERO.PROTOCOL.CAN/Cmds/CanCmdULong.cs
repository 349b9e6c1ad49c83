using System;

namespace SELBERO.PROTOCOL.CAN.Cmds
{
    /// <summary>
    /// Unsigned 32-bit value of a CAN response, stored little-endian.
    /// </summary>
    public static class CanCmdULong
    {
        /// <summary>
        /// The four bytes at offset; 0 when the data is shorter.
        /// </summary>
        public static uint GetResponseValue(byte[] data, int offset = 0)
        {
            if (data == null || data.Length < offset + 4)
                return 0;

            return BitConverter.ToUInt32(data, offset);
        }
    }
}
