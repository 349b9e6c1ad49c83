using FSCanCommunication;

namespace SELBERO.PF.CANJ1939.DTM.Communication
{
    /// <summary>
    /// One node seen on the bus through its address claim: its address and NAME fields, plus the
    /// product code and revision shown in the device list (positions 10 and 11 of the line).
    /// </summary>
    public class J1939NodeInfo : CanJ1939AddressInfo
    {
        public J1939NodeInfo(byte address, byte arbitraryaddresscapable, byte industrygroup, byte vehiclesystem, byte vehicleinstance, byte function,
            byte functioninstance, byte ecuinstance, ushort manufacturercode, uint identitynumber)
            : base(arbitraryaddresscapable, industrygroup, vehicleinstance, vehiclesystem, function, functioninstance, ecuinstance, manufacturercode, identitynumber)
        {
            Address = address;
            ProductCode = "";
            RevisionNumber = "";
        }

        public J1939NodeInfo(string csvline) : base(csvline)
        {
        }

        public string ProductCode { get; set; }
        public string RevisionNumber { get; set; }

        protected override void DeserializeItem(int pos, string item)
        {
            switch (pos)
            {
                case 10:
                    ProductCode = item;
                    break;
                case 11:
                    RevisionNumber = item;
                    break;
                default:
                    base.DeserializeItem(pos, item);
                    break;
            }
        }

        public override string SerializeToCSVLine()
        {
            return base.SerializeToCSVLine() + "|" + ProductCode + "|" + RevisionNumber;
        }
    }
}
