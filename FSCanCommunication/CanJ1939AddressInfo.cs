/*
 * Holds one device's J1939 NAME fields and bus address, and converts them to and from a
 * "|"-separated line. The string constructor splits the line and passes each piece with its
 * position to the virtual DeserializeItem. SerializeToCSVLine writes the same ten positions back
 * in that order, so a derived class that overrides both can add its own positions from 10 on.
 */
using SELBERO.DTM.General;

namespace FSCanCommunication
{
    /// <summary>
    /// The J1939 NAME fields of one device and its bus address, kept as one "|"-separated line
    /// (positions 0 to 9) so derived classes can append their own fields.
    /// </summary>
    public class CanJ1939AddressInfo
    {
        #region construct

        /// <summary>
        /// Address is not a parameter, so it stays 0 until a derived class sets it.
        /// </summary>
        public CanJ1939AddressInfo(byte arbitraryaddresscapable, byte industrygroup, byte vehiclesysteminstance, byte vehiclesystem, byte function,
            byte functioninstance, byte ecuinstance, ushort manufacturercode, uint identitynumber)
        {
            ArbitraryAddressCapable = arbitraryaddresscapable;
            IndustryGroup = industrygroup;
            VehicleSystemInstance = vehiclesysteminstance;
            VehicleSystem = vehiclesystem;
            Function = function;
            FunctionInstance = functioninstance;
            ECUInstance = ecuinstance;
            ManufacturerCode = manufacturercode;
            IdentityNumber = identitynumber;
        }

        /// <summary>
        /// A line with fewer than ten pieces leaves the missing properties at 0. Pieces past
        /// position 9 still reach DeserializeItem, but the base switch ignores them. Because the
        /// virtual call runs inside the base constructor, a derived override runs before the
        /// derived constructor's body.
        /// </summary>
        public CanJ1939AddressInfo(string csvline)
        {
            string[] items = csvline.Split('|');
            for (int i = 0; i < items.Length; i++)
            {
                DeserializeItem(i, items[i]);
            }
        }

        #endregion

        #region properties

        public byte ArbitraryAddressCapable { get; protected set; }
        public byte IndustryGroup { get; protected set; }
        public byte VehicleSystemInstance { get; protected set; }
        public byte VehicleSystem { get; protected set; }
        public byte Function { get; protected set; }
        public byte FunctionInstance { get; protected set; }
        public byte ECUInstance { get; protected set; }
        public ushort ManufacturerCode { get; protected set; }
        public uint IdentityNumber { get; protected set; }
        public byte Address { get; protected set; }

        /// <summary>
        /// Devices are told apart by their identity number, in decimal.
        /// </summary>
        public string Hashkey
        {
            // Two devices with the same identity number get the same key.
            get { return IdentityNumber.ToString(); }
        }

        #endregion

        #region serialization

        /// <summary>
        /// The position numbers must match the order SerializeToCSVLine writes. The manufacturer
        /// code is read as an unsigned int and then cast down to ushort.
        /// </summary>
        protected virtual void DeserializeItem(int pos, string item)
        {
            switch (pos)
            {
                case 0: ArbitraryAddressCapable = ToolFunctions.ToByte(item); break;
                case 1: IndustryGroup = ToolFunctions.ToByte(item); break;
                case 2: VehicleSystemInstance = ToolFunctions.ToByte(item); break;
                case 3: VehicleSystem = ToolFunctions.ToByte(item); break;
                case 4: Function = ToolFunctions.ToByte(item); break;
                case 5: FunctionInstance = ToolFunctions.ToByte(item); break;
                case 6: ECUInstance = ToolFunctions.ToByte(item); break;
                case 7: ManufacturerCode = (ushort)ToolFunctions.ToUInt(item); break;
                case 8: IdentityNumber = ToolFunctions.ToUInt(item); break;
                case 9: Address = ToolFunctions.ToByte(item); break;
            }
        }

        public virtual string SerializeToCSVLine()
        {
            // For example, the values 1,0,0,0,0,0,0,100,12345 with address 128 give
            // "1|0|0|0|0|0|0|100|12345|128", which the string constructor reads back into the same
            // ten properties.
            return ArbitraryAddressCapable + "|" + IndustryGroup + "|" + VehicleSystemInstance + "|" + VehicleSystem + "|" + Function + "|" +
                FunctionInstance + "|" + ECUInstance + "|" + ManufacturerCode + "|" + IdentityNumber + "|" + Address;
        }

        #endregion
    }
}
