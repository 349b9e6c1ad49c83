namespace SELBERO.PF.CANJ1939.DTM {
    
    
    /// <summary>
    /// Device String Resource Table.
    /// </summary>
    internal enum VAR {
        
        /// <summary>
        /// Text: (invalid)
        /// </summary>
        Invalid = 1,
        
        /// <summary>
        /// Text: VarDeviceName
        /// </summary>
        VarDeviceName = 2,
        
        /// <summary>
        /// Text: VarDevicePicture
        /// </summary>
        VarDevicePicture = 3,
        
        /// <summary>
        /// Text: LabelDeviceDescription
        /// </summary>
        LabelDeviceDescription = 4,
        
        /// <summary>
        /// Text: VarHelpFile
        /// </summary>
        VarHelpFile = 5,
        
        /// <summary>
        /// Text: VarWriteValue
        /// </summary>
        VarWriteValue = 6,
        
        /// <summary>
        /// Text: VarValidateVariable
        /// </summary>
        VarValidateVariable = 7,
        
        /// <summary>
        /// Text: VarLastValidationFailVariable
        /// </summary>
        VarLastValidationFailVariable = 8,
        
        /// <summary>
        /// Text: ButtonClose
        /// </summary>
        ButtonClose = 9,
        
        /// <summary>
        /// Text: ButtonApply
        /// </summary>
        ButtonApply = 10,
        
        /// <summary>
        /// Text: ButtonDiscard
        /// </summary>
        ButtonDiscard = 11,
        
        /// <summary>
        /// Text: ButtonDefault
        /// </summary>
        ButtonDefault = 12,
        
        /// <summary>
        /// Text: ButtonContextHelp
        /// </summary>
        ButtonContextHelp = 13,
        
        /// <summary>
        /// Text: DisplayParameter
        /// </summary>
        DisplayParameter = 14,
        
        /// <summary>
        /// Text: DisplayInformationDevice
        /// </summary>
        DisplayInformationDevice = 15,
        
        /// <summary>
        /// Text: DisplayInformation
        /// </summary>
        DisplayInformation = 16,
        
        /// <summary>
        /// Text: VarDeviceType
        /// </summary>
        VarDeviceType = 17,
        
        /// <summary>
        /// Text: VarDeviceFunction
        /// </summary>
        VarDeviceFunction = 18,
        
        /// <summary>
        /// Text: VarDeviceManufacturer
        /// </summary>
        VarDeviceManufacturer = 19,
        
        /// <summary>
        /// Text: VarTag
        /// </summary>
        VarTag = 20,
        
        /// <summary>
        /// Text: DisplayConfiguration
        /// </summary>
        DisplayConfiguration = 21,
        
        /// <summary>
        /// Text: LabelUseFirstPort
        /// </summary>
        LabelUseFirstPort = 22,
        
        /// <summary>
        /// Text: LabelPortNotAvailable
        /// </summary>
        LabelPortNotAvailable = 23,
        
        /// <summary>
        /// Text: VarUSBPort
        /// </summary>
        VarUSBPort = 24,
        
        /// <summary>
        /// Text: VarUSBPortName
        /// </summary>
        VarUSBPortName = 25,
        
        /// <summary>
        /// Text: VarUSBPortItems
        /// </summary>
        VarUSBPortItems = 26,
        
        /// <summary>
        /// Text: ButtonRefreshUSBPorts
        /// </summary>
        ButtonRefreshUSBPorts = 27,
        
        /// <summary>
        /// Text: VarCanBaudrate
        /// </summary>
        VarCanBaudrate = 28,
        
        /// <summary>
        /// Text: VarCanTimeOut
        /// </summary>
        VarCanTimeOut = 29,
        
        /// <summary>
        /// Text: VarCanBusState
        /// </summary>
        VarCanBusState = 30,
        
        /// <summary>
        /// Text: DisplayInformationDtm
        /// </summary>
        DisplayInformationDtm = 31,
        
        /// <summary>
        /// Text: LabelAbout
        /// </summary>
        LabelAbout = 32,
        
        /// <summary>
        /// Text: VarDeviceGroup
        /// </summary>
        VarDeviceGroup = 33,
        
        /// <summary>
        /// Text: VarDtmVersion
        /// </summary>
        VarDtmVersion = 34,
        
        /// <summary>
        /// Text: VarDtmBuildDate
        /// </summary>
        VarDtmBuildDate = 35,
        
        /// <summary>
        /// Text: MenuMonitor
        /// </summary>
        MenuMonitor = 36,
        
        /// <summary>
        /// Text: ButtonClear
        /// </summary>
        ButtonClear = 37,
        
        /// <summary>
        /// Text: ButtonSaveLog
        /// </summary>
        ButtonSaveLog = 38,
        
        /// <summary>
        /// Text: VarLogLine
        /// </summary>
        VarLogLine = 39,
        
        /// <summary>
        /// Text: MenuSetDTMAddress
        /// </summary>
        MenuSetDTMAddress = 40,
        
        /// <summary>
        /// Text: VarChildSystemTag
        /// </summary>
        VarChildSystemTag = 41,
        
        /// <summary>
        /// Text: VarChildName
        /// </summary>
        VarChildName = 42,
        
        /// <summary>
        /// Text: VarChildIdentityNumber
        /// </summary>
        VarChildIdentityNumber = 43,
        
        /// <summary>
        /// Text: MenuDTMList
        /// </summary>
        MenuDTMList = 44,
        
        /// <summary>
        /// Text: VarDtmList
        /// </summary>
        VarDtmList = 45,
        
        /// <summary>
        /// Text: ButtonSetDtmNodeId
        /// </summary>
        ButtonSetDtmNodeId = 46,
        
        /// <summary>
        /// Text: VarScanLog
        /// </summary>
        VarScanLog = 47,
        
        /// <summary>
        /// Text: VarScanState
        /// </summary>
        VarScanState = 48,
        
        /// <summary>
        /// Text: ButtonStartScan
        /// </summary>
        ButtonStartScan = 49,
        
        /// <summary>
        /// Text: LabelIdentityNumber
        /// </summary>
        LabelIdentityNumber = 50,
        
        /// <summary>
        /// Text: LabelManufacturerCode
        /// </summary>
        LabelManufacturerCode = 51,
        
        /// <summary>
        /// Text: LabelArbitraryAddressCapable
        /// </summary>
        LabelArbitraryAddressCapable = 52,
        
        /// <summary>
        /// Text: LabelIndustryGroup
        /// </summary>
        LabelIndustryGroup = 53,
        
        /// <summary>
        /// Text: LabelVehicleSystemInstance
        /// </summary>
        LabelVehicleSystemInstance = 54,
        
        /// <summary>
        /// Text: LabelVehicleSystem
        /// </summary>
        LabelVehicleSystem = 55,
        
        /// <summary>
        /// Text: LabelFunction
        /// </summary>
        LabelFunction = 56,
        
        /// <summary>
        /// Text: LabelFunctionInstance
        /// </summary>
        LabelFunctionInstance = 57,
        
        /// <summary>
        /// Text: LabelECUInstance
        /// </summary>
        LabelECUInstance = 58,
        
        /// <summary>
        /// Text: LabelAddress
        /// </summary>
        LabelAddress = 59,
        
        /// <summary>
        /// Text: LabelProductCode
        /// </summary>
        LabelProductCode = 60,
        
        /// <summary>
        /// Text: LabelRevisionNumber
        /// </summary>
        LabelRevisionNumber = 61,
        
        /// <summary>
        /// Text: LabelDevice
        /// </summary>
        LabelDevice = 62,
        
        /// <summary>
        /// Text: LabelTag
        /// </summary>
        LabelTag = 63,
        
        /// <summary>
        /// Text: LabelVendor
        /// </summary>
        LabelVendor = 64,
        
        /// <summary>
        /// Text: MenuDeviceList
        /// </summary>
        MenuDeviceList = 65,
        
        /// <summary>
        /// Text: VarDeviceList
        /// </summary>
        VarDeviceList = 66,
        
        /// <summary>
        /// Text: ButtonSetDeviceAddress
        /// </summary>
        ButtonSetDeviceAddress = 67,
        
        /// <summary>
        /// Text: ButtonSetDeviceBaudrate
        /// </summary>
        ButtonSetDeviceBaudrate = 68,
        
        /// <summary>
        /// Text: MenuHelp
        /// </summary>
        MenuHelp = 69,
        
        /// <summary>
        /// Text: MsgCommunicatonDeviceNotFound
        /// </summary>
        MsgCommunicatonDeviceNotFound = 70,
        
        /// <summary>
        /// Text: MsgNoCommunicatonDeviceAvailable
        /// </summary>
        MsgNoCommunicatonDeviceAvailable = 71,
        
        /// <summary>
        /// Text: MsgOpenPortError
        /// </summary>
        MsgOpenPortError = 72,
        
        /// <summary>
        /// Text: MsgResetDtmToDefaults
        /// </summary>
        MsgResetDtmToDefaults = 73,
        
        /// <summary>
        /// Text: VarChildNodeEnumItems
        /// </summary>
        VarChildNodeEnumItems = 74,
    }
}
