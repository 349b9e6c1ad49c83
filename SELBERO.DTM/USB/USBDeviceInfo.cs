/*
 * Lists the machine's USB devices by querying WMI for Win32_PnPEntity entries whose device ID
 * starts with "USB", and builds one object per entry. The constructor copies Name, Manufacturer
 * and PNPDeviceID from the WMI properties. VendorId, ProductId and Serial are parsed from
 * PNPDeviceID only when one of them is first read, and the parsed values are cached for later
 * reads.
 */
using System.Management;
using System.Collections.Generic;
using System;
namespace SELBERO.DTM.USB {
  public class USBDeviceInfo {
    private string m_VendorId;
    private string m_ProductId;
    private string m_Serial;

    /// <summary>
    /// Any exception during the query or enumeration is swallowed, so the caller gets a partial or
    /// empty list instead of an error.
    /// </summary>
    public static List<USBDeviceInfo> FactoryGetList() {
      List<USBDeviceInfo> result = new List<USBDeviceInfo>();
      try {
        using ( ManagementObjectSearcher searcher =
          new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity WHERE DEVICEID LIKE 'USB%'") )
        using ( ManagementObjectCollection objs = searcher.Get() )
        foreach ( ManagementObject obj in objs ) {
          // Each ManagementObject is disposed as soon as its three properties have been copied
          // into the new instance.
          using ( obj ) result.Add(new USBDeviceInfo(obj));
        }
      }
      catch ( Exception ) { }
      return result;
    }

    private USBDeviceInfo(ManagementObject obj) {
      int countset = 0;
      foreach ( PropertyData property in obj.Properties ) {
        string value = "";
        // A null property value becomes an empty string, so the copied properties are never null
        // once seen.
        if ( property.Value != null ) value = property.Value.ToString();
        switch ( property.Name ) {
          case "Name" :
            Name = value;
            countset++;
            break;
          case "Manufacturer" :
            Manufacturer = value;
            countset++;
            break;
          case "PNPDeviceID" :
            PNPDeviceID = value;
            countset++;
            break;
        }
        // Property scanning stops as soon as all three wanted properties have been found.
        if ( countset >= 3 ) break;
      }
    }
    public string Manufacturer { get; private set; }
    public string PNPDeviceID { get; private set; }
    public string Name { get; private set; }
    public string ProductId { get {
      FillIds();
      return m_ProductId;
    } }
    public string Serial { get {
      FillIds();
      return m_Serial;
    } }

    public string VendorId { get {
      FillIds();
      return m_VendorId;
    } }

    private void FillIds() {
      // A null m_VendorId means "not parsed yet". Setting all three fields to "" first makes the
      // parse run only once, even when it finds nothing.
      if ( m_VendorId == null ) {
        m_VendorId = "";
        m_ProductId = "";
        m_Serial = "";
        string[] splitID = PNPDeviceID.Split('\\');
        // Example: "USB\VID_1234&PID_ABCD\SN001" splits into three parts, so Serial becomes
        // "SN001". The middle part splits at '&' into "VID_1234" and "PID_ABCD", which gives
        // VendorId "1234" and ProductId "ABCD". A third part containing '&' is not taken as a
        // serial, so Serial stays "".
        if ( splitID.Length == 3 && splitID[0] == "USB" ) {
          if ( !splitID[2].Contains("&") ) {
            m_Serial = splitID[2];
          }
          string[] splitIDData = splitID[1].Split('&');
          int countset = 0;
          foreach ( string idData in splitIDData ) {
            string[] splitData = idData.Split('_');
            if ( splitData.Length >= 2 ) {
              switch ( splitData[0] ) {
                case "VID" :
                  m_VendorId = splitData[1];
                  countset++;
                  break;
                case "PID" :
                  m_ProductId = splitData[1];
                  countset++;
                  break;
              }
              if ( countset >= 2 ) break;
            }
          }
        }
      }
    }
  }
}
