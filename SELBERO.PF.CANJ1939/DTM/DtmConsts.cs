/*
 * Fixed values for the J1939 communication DTM: the range of selectable identity numbers, COM ids,
 * function ids with their GUI prog ids, the registry path, version strings, colors and the channel
 * name. Several strings are built from CPROGID, so changing it also changes the GUI prog ids, the
 * registry path and the DtmMain prog id.
 */
using System;
using System.Drawing;

namespace SELBERO.PF.CANJ1939.DTM
{
    [System.Runtime.InteropServices.ComVisible(false)]    
    internal class DtmConsts
    {
        /// <summary>
        /// Inclusive bounds of the numbers offered by DataItemSetChildIdentityNumber, where 128 to
        /// 247 gives 120 values.
        /// </summary>
        public const byte CMIN_ADDRESS = 128;
        public const byte CMAX_ADDRESS = 247;

        public const int CUSB_VENDORID = 0x23A1; //'USB Vendor ID
        public const int CUSB_PRODUCTID = 0x0102; //'USB Device ID

        /// <summary>
        /// DtmMain uses this as its COM Guid and passes it to registration and unregistration.
        /// </summary>
        public const string CCLASSID = "D84B7E99-2B7E-4F7B-B28D-13B1C40F81C7";
        public const string CPROGID = "PFJ1939Dtm";

        public const int CFUNCID_CONFIGURATION = 100;
        public const string CGUI_PROGID_CONFIGURATION = CPROGID + ".ConfigurationControl";
        public const string CGUI_CLASSID_CONFIGURATION = "808BD132-79CF-4500-A415-CF95E909A119";
        public const int CFUNCID_HELP = 190;


        public const int CFUNCID_MONITOR = 200;
        public const string CGUI_PROGID_MONITOR = CPROGID + ".MonitorControl";
        public const string CGUI_CLASSID_MONITOR = "80A51E9B-C159-427B-9B13-A7C77BE764D0";

        /// <summary>
        /// Passed to OpenModalDialog when the address dialog opens.
        /// </summary>
        public const int CFUNCID_SETADDRESS = 400;
        public const string CGUI_PROGID_SETADDRESS = CPROGID + ".SetAddressControl";
        public const string CGUI_CLASSID_SETADDRESS = "67BBD1C6-29EE-4382-A88B-34A8F901B92D";

        public const string CDEV_MODULE = "J1939 Communication"; //'DTM type
        public const string CREGBASE = @"SOFTWARE\SELBERO\DORDEVEL+QUADALIO\DTMS\" + CPROGID;
        public static readonly string CDEV_ICON = @"PF.ICO";

        public const string CDEV_DTMVERSION = "0.1.0"; //'General version of the whole DTM (without build)
        public const string CDEV_VERSION = "0.1.0.3"; //'Version of plugin
        public static readonly DateTime CDEV_DATE = new DateTime(2024,09, 01);
        public const string CDEV_COMPANY = "Dordevel+Quadalio";
        public const string CDEV_COPYRIGHT = "© 2024 Dordevel+Quadalio";


        public static readonly Color CCOLOR_DEFBACKCOLOR = System.Drawing.Color.FromArgb(255, 255, 255);
        public static readonly Color CCOLOR_PFCOLOR = System.Drawing.Color.FromArgb(70, 167, 150);

        /// <summary>
        /// Name of the single channel that DtmMain adds.
        /// </summary>
        public const string CCHANNEL_NAME = "CANJ1939";
    }
}
