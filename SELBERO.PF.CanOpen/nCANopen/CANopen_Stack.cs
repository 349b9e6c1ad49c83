using System;
using System.Runtime.InteropServices;

namespace nCANopen
{
    public partial class CANopen
    {
        /// <summary>
        /// set function pointer for ei-event.
        /// 
        /// param pLoadFunction control objects function pointer for default values.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibCanOpenStackInit")]
        public static extern RET_T coCanOpenStackInit(CO_EVENT_STORE_T pLoadFunction);


        /// <summary>
        /// set function pointer for ei-event.
        /// 
        /// param pLoadFunction  control objects function pointer for default values.
        /// param pCoOptions     init options for CAN.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibCanOpenStackInitPara")]
        public static extern RET_T coCanOpenStackInitPara(CO_EVENT_STORE_T pLoadFunction, CO_INIT_OPTION_T pCoOptions);

        /// <summary>
        /// After deinit, every delegate registered earlier may be released.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibCanOpenStackDeInit")]
        public static extern void coCanOpenStackDeInit();

        /// <summary>
        /// The init struct is passed by value.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibCanOpenStackVarInit")]
        public static extern RET_T coCanOpenStackVarInit(CO_SERVICE_INIT_VAL_T pServiceInitVals);

        [DllImport("canopen", EntryPoint = "coLibCanDebugPrint")]
        public static extern RET_T coCanDebugPrint(UInt32 canId, Byte dataLen, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pData);


        /// <summary> 
        /// @defgroup   nCANopen.Config Configuration service
        /// @ingroup	COMM
        /// @brief		Configuration service
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibCfgStart")]
        public static extern RET_T coCfgStart(Byte sdoNr, Byte srvNodeId, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pBuf, UInt32 bufLen, UInt32 sdoTimeOut);

        /// <summary>
        /// Both buffers are fixed-size out arrays; pConsBufLen receives the length of the converted
        /// data.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibCfgConvToConsice")]
        public static extern RET_T coCfgConvToConsice([MarshalAs(UnmanagedType.LPStr)] string pDcfData, /*unsigned char   *pConsBuf*/[MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pConsBuf, /*unsigned int    *pConsBufLen*/[MarshalAs(UnmanagedType.LPArray, SizeConst = 32)] Byte[] pConsBufLen);

        [DllImport("canopen", EntryPoint = "coLibEventRegister_CFG_MANAGER")]
        public static extern RET_T coEventRegister_CFG_MANAGER(CO_EVENT_CFG_MANAGER_T pFct);
    }
}
