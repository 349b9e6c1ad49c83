/*
 * Builds the reads of a node's identity and stores their answers in this node's properties.
 * GetTransactionList pairs each read with Identity_Callback. The callback keeps each successful
 * answer and, when the 0x1008 answer arrives, sets Valid from the vendor id read so far. So sub 1
 * has to be answered before the 0x1008 read, or the node stays invalid.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CWBaseDefinitions;
using SELBERO.DTM.Communication;
using SELBERO.PROTOCOL.CAN.Cmds;

namespace SELBERO.PF.CanOpen.Dtm.Communication
{
    public partial class CanDeviceInfo
    {
        /// <summary>
        /// The reads of a new node's identity (0x1018 sub 1..4) and device name (0x1008); the node is
        /// valid once the last read answered and the vendor id is known.
        /// </summary>
        internal IEnumerable<TransactionItem> GetTransactionList()
        {
            ushort[] indexes = { 0x1018, 0x1018, 0x1018, 0x1018, 0x1008 };
            byte[] subindexes = { 1, 2, 3, 4, 0 };
            // Each index is paired with the sub-index at the same position. ToList makes the five
            // transactions once, here, and not again on every enumeration.
            return indexes.Select((index, i) => new TransactionItem(CanInternalUploadTransactionInfo.MakeTransaction(NodeId, index, subindexes[i]), Identity_Callback)).ToList();
        }

        private void Identity_Callback(TransactionInfo info)
        {
            CanInternalUploadTransactionInfo upload = (CanInternalUploadTransactionInfo)info;
            byte[] data = upload.DataResponse;
            // A failed or empty answer stores nothing, but the validity check below still runs.
            if (info.CommError == COMMUNICATION_ERROR.NONE && data != null)
            {
                // The first four bytes are read little-endian and shown in decimal: 78 56 34 12
                // gives 305419896. Answers shorter than four bytes give an empty text.
                string value = data.Length >= 4 ? CanCmdULong.GetResponseValue(data).ToString() : "";
                switch (upload.Index == 0x1008 ? 0 : upload.SubIndex)
                {
                    case 0:
                        // The device name uses all the bytes whatever their count, with trailing
                        // NULs cut off.
                        DeviceName = Encoding.ASCII.GetString(data).TrimEnd('\0');
                        break;
                    case 1:
                        VendorId = value;
                        break;
                    case 2:
                        Productcode = value;
                        break;
                    case 3:
                        RevisionId = value;
                        break;
                    case 4:
                        Serial = value;
                        break;
                }
            }
            if (upload.Index == 0x1008)
            {
                // Valid stays false when the sub 1 read failed or was short. Valid raises
                // StateChanged only when its value changes.
                Valid = VendorId != "";
            }
        }
    }
}
