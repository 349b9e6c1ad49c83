using System.Drawing;

namespace SELBERO.PF.CanOpen.DTM
{
    /// <summary>
    /// Contains all constants for the sample DTM
    /// </summary>
    /// <remarks>
    /// When implementing you own device DTM
    /// all constants below should be adapted
    /// </remarks>
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class DtmConsts
    {
        /// <summary>
        /// USB vendor id
        /// </summary>
        public const int CUSB_VENDORID = 0x2381;

        /// <summary>
        /// USB product id
        /// </summary>
        public const int CUSB_PRODUCTID = 0x0102;

        /// <summary>
        /// Unique id for the DTM COM object
        /// </summary>
        public const string CCLASSID = "336835D4-D00B-45ED-B624-403185777ACA";

        /// <summary>
        /// ProgId for the DTM COM object
        /// </summary>
        public const string CPROGID = "PFCanOpenDtm";


        /// <summary>
        /// functionid for the Configuration AUC tab
        /// </summary>
        public const int CFUNCID_CONFIGURATION = 100;

        /// <summary>
        /// progid for the Configuration AUC tab
        /// </summary>
        public const string CGUI_PROGID_CONFIGURATION = "PFCanOpenDtm.ConfigurationControl";

        /// <summary>
        /// classid for the Configuration AUC tab
        /// </summary>
        public const string CGUI_CLASSID_CONFIGURATION = "1C3F333F-99D8-4F94-A18A-F52A3C962AB1";


        /// <summary>
        /// functionid for the Help AUC tab
        /// </summary>
        public const int CFUNCID_HELP = 190;


        /// <summary>
        /// functionid for the Monitor AUC tab
        /// </summary>
        public const int CFUNCID_MONITOR = 200;

        /// <summary>
        /// progid for the Monitor AUC tab
        /// </summary>
        public const string CGUI_PROGID_MONITOR = "PFCanOpenDtm.MonitorControl";

        /// <summary>
        /// classid for the Monitor AUC tab
        /// </summary>
        public const string CGUI_CLASSID_MONITOR = "CE40F69A-2D72-47D4-A85F-EE6162DFC2FF";


        /// <summary>
        /// functionid for the About AUC tab
        /// </summary>
        public const int CFUNCID_ABOUT = 300;

        /// <summary>
        /// progid for the About AUC tab
        /// </summary>
        public const string CGUI_PROGID_ABOUT = "PFCanOpenDtm.AboutControl";

        /// <summary>
        /// classid for the About AUC tab
        /// </summary>
        public const string CGUI_CLASSID_ABOUT = "49C87E3B-59AF-47B7-9849-05D4517AD5D3";

        /// <summary>
        /// functionid for the SetAddress AUC tab
        /// </summary>
        public const int CFUNCID_SETADDRESS = 400;

        /// <summary>
        /// progid for the SetAddress AUC tab
        /// </summary>
        public const string CGUI_PROGID_SETADDRESS = "PFCanOpenDtm.SetAddressControl";

        /// <summary>
        /// classid for the SetAddress AUC tab
        /// </summary>
        public const string CGUI_CLASSID_SETADDRESS = "784FCC9B-1BE0-4A37-ADEC-F0033EB2C688";

        /// <summary>
        /// name of the icon file for the device
        /// </summary>
        public static readonly string CDEV_ICON = "PF.ICO";



        /// <summary>
        /// device name
        /// </summary>
        public const string CDEV_MODULE = "CANopen Communication";

        /// <summary>
        /// registry base for the device( registration stuff)
        /// </summary>
        public const string CREGBASE = @"SOFTWARE\SELBERO\OBNEREL\DTMS\PFCanOpenDtm";

        /// <summary>
        /// DTM version
        /// </summary>
        public const string CDEV_DTMVERSION = "1.1.0";

        /// <summary>
        /// version (major, minor, revision, buildnumber)
        /// </summary>
        public const string CDEV_VERSION = "1.1.0.3";

        /// <summary>
        /// Release date for this version
        /// </summary>
        public static readonly System.DateTime CDEV_DATE = new System.DateTime(2023, 11, 29);

        /// <summary>
        /// name of the vendor
        /// </summary>
        public const string CDEV_COMPANY = "ObneRel";

        /// <summary>
        /// Copyright information
        /// </summary>
        public const string CDEV_COPYRIGHT = "© 2023 ObneRel";

        /// <summary>
        /// default background color of a control element
        /// </summary>
        public static readonly Color CCOLOR_DEFBACKCOLOR = Color.FromArgb(0xFF, 0xFF, 0xFF);

        /// <summary>
        /// PF Color of a control element
        /// </summary>
        public static readonly Color CCOLOR_PFCOLOR = Color.FromArgb(0x46, 0xA7, 0x96);

        /// <summary>
        /// communications channell name
        /// </summary>
        public const string CCHANNEL_NAME = @"CANOPEN";
    }
}
