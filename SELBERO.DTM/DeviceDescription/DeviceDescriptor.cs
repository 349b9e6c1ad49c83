namespace SELBERO.DTM.DeviceDescription
{
    /// <summary>
    /// Describes the device a DTM stands for; help file names may hold $(LCID) for the language id.
    /// </summary>
    public class DeviceDescriptor
    {
        public DeviceDescriptor(string deviceName, string devicePicture, string helpFilename, string defHelpFilename)
        {
            DeviceName = deviceName;
            DevicePicture = devicePicture;
            HelpFilename = helpFilename;
            DefHelpFilename = defHelpFilename;
        }

        public string DeviceName { get; set; }

        public string DevicePicture { get; set; }

        public string HelpFilename { get; set; }

        public string DefHelpFilename { get; set; }

        /// <summary>The help file chosen for the current language.</summary>
        public string LanguageHelpFilename { get; set; }
    }
}
