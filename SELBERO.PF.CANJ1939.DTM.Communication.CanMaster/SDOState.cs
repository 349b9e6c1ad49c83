/*
 * Immutable record of an SDO number, an index and subindex, a size and an error value. The
 * constructor sets every property, and none can change afterwards.
 */
using System;

namespace SELBERO.PF.CANJ1939.DTM.Communication.CanMaster
{
    public class SDOState
    {

        public SDOState(byte sdonr, UInt16 index, byte subindex, uint size, uint errorval)
        {
            SdoNr = sdonr;
            Index = index;
            SubIndex = subindex;
            Size = size;
            ErrorVal = errorval;
        }

        public byte SdoNr { get; private set; }
        public UInt16 Index { get; private set; }
        public byte SubIndex { get; private set; }
        public UInt32 Size { get; private set; }
        public UInt32 ErrorVal { get; private set; }
    }
}
