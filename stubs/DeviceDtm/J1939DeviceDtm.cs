// Stands in for another vendor's J1939 device DTM that the frame adds under the J1939 channel: its FDT
// parameters carry the J1939 NAME fields (identity number, manufacturer code, ...) that the channel reads and
// assigns, and it talks to its node at the bus address it was given when added.
using System.Runtime.InteropServices;

namespace DeviceDtm
{
    [ProgId("J1939Device.DeviceDtm")]
    public class J1939DeviceDtm : CanOpenDeviceDtm
    {
        private byte m_Address;

        public override bool InitNew(string deviceType)
        {
            return SetParameters("", "<FDT xmlns=\"x-schema:FDTParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:cop=\"x-schema:FDTPFJ1939ParameterSchema.xml\">"
                + "<fdt:DtmDeviceType><fdt:VersionInformation name=\"J1939 device\" vendor=\"Device vendor\" version=\"1.0\"/></fdt:DtmDeviceType>"
                + "<DtmDevice fdt:tag=\"" + m_Tag + "\"><BusInformation><UserDefinedBus><cop:DeviceList><cop:NetworkManagement arbitraryAddressCapable=\"0\" industryGroup=\"0\" "
                + "vehicleSystemInstance=\"0\" vehicleSystem=\"0\" function=\"0\" functionInstance=\"0\" eCUInstance=\"0\" manufacturerCode=\"0\" identityNumber=\"0\"/>"
                + "</cop:DeviceList></UserDefinedBus></BusInformation></DtmDevice></FDT>");
        }

        /// <summary>The bus address the device talks to.</summary>
        public override byte NodeId
        {
            get { return m_Address; }
            set { m_Address = value; }
        }

        protected override string ProtocolId
        {
            get { return "DFD23F87-1FFD-445E-90E0-E0BDB6E480D2"; }
        }
    }
}
