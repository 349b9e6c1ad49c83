/*
 * Holds a USB adapter's name and serial; SetPort finds the adapter to use by comparing Serial.
 */
namespace SELBERO.PF.CANJ1939.DTM.Communication.CanMaster
{
    public class CanUSBDeviceInfo
    {
        public CanUSBDeviceInfo(string name, string serial)
        {
            Name = name;
            Serial = serial;
        }

        public string Name { get; private set; }
        public string Serial { get; private set; }
    }
}
