/*
 * Lists USB Plug and Play devices through WMI and exposes each device's name, manufacturer and PnP
 * device ID, all read once at construction. Vendor ID, product ID and serial are parsed from the
 * PnP device ID the first time any of them is read. The parsed values are then cached for later
 * reads.
 */
using System.Collections.Generic;
using System.Management;
using System;

namespace SELBERO.PF.CANJ1939.DTM.Communication
{
    public class USBDeviceInfo
    {
        private string m_VendorId;
        private string m_ProductId;
        private string m_Serial;
        /// <summary>
        /// Queries Win32_PnPEntity for device IDs starting with USB and builds one entry per
        /// result; each management object is disposed once its properties are copied. Any exception
        /// ends the scan silently, so the caller gets the entries gathered so far, possibly none.
        /// </summary>
        public static List<USBDeviceInfo> FactoryGetList()
        {
            List<USBDeviceInfo> infolist = new List<USBDeviceInfo>();
            try
            {
                
                using (ManagementObjectSearcher objSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE DEVICEID LIKE 'USB%'"))
                using (ManagementObjectCollection devices = objSearcher.Get())
                foreach (ManagementObject device in devices)
                {
                    using (device) infolist.Add(new USBDeviceInfo(device));
                }
            }
            catch (Exception)
            {
            }
            return infolist;
        }
        /// <summary>
        /// Walks the property set once and keeps only Name, Manufacturer and PNPDeviceID, storing
        /// null values as empty strings. It stops as soon as all three have been seen, and a
        /// property that never appears leaves its field null.
        /// </summary>
        private USBDeviceInfo(ManagementObject obj)
        {
            int i = 0;
            foreach (PropertyData data in obj.Properties)
            {
                string strVal = "";
                if (data.Value != null)
                    strVal = data.Value.ToString();
                switch (data.Name)
                {
                    case "Name":
                        Name = strVal;
                        ++i;
                        break;
                    case "Manufacturer":
                        Manufacturer = strVal;
                        ++i;
                        break;
                    case "PNPDeviceID":
                        PNPDeviceID = strVal;
                        ++i;
                        break;
                }
                // Only continue until we get all the information we want
                if (i >= 3)
                    break;
            }
        }
        public string Manufacturer { get; private set; }
        public string PNPDeviceID { get; private set; }
        public string Name { get; private set; }
        public string ProductId
        {
            get
            {
                FillIds();
                return m_ProductId;
            }
        }
        public string Serial
        {
            get
            {
                FillIds();
                return m_Serial;
            }
        }
        public string VendorId
        {
            get
            {
                FillIds();
                return m_VendorId;
            }
        }

        /// <summary>
        /// A null m_VendorId marks the IDs as unparsed. Setting all three to empty first means
        /// parsing runs only once, even when nothing matches. For USB\VID_1234&amp;PID_5678\ABC123
        /// the segments give serial ABC123, vendor 1234 and product 5678. A third segment
        /// containing &amp; leaves the serial empty. An ID without exactly three segments, or whose
        /// first segment isn't USB, leaves all three empty.
        /// </summary>
        private void FillIds()
        {
            if (m_VendorId == null)
            {
                m_VendorId = "";
                m_ProductId = "";
                m_Serial = "";

                string[] parts = PNPDeviceID.Split('\\');

                if ((parts.Length == 3) && (parts[0] == "USB"))
                {
                    if (!parts[2].Contains("&"))
                    {
                        m_Serial = parts[2];
                    }
                    string[] parts2 = parts[1].Split('&');
                    int i = 0;
                    foreach (string part2 in parts2)
                    {
                        string[] vidpid = part2.Split('_');
                        if (vidpid.Length >= 2)
                        {
                            switch (vidpid[0])
                            {
                                case "VID":
                                    m_VendorId = vidpid[1];
                                    ++i;
                                    break;
                                case "PID":
                                    m_ProductId = vidpid[1];
                                    ++i;
                                    break;
                            }
                        }
                        if (i >= 2)
                            break;
                    }
                }
            }
        }
    }
}
