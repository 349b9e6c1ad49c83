using System;
using System.Runtime.InteropServices;

namespace nCANopen
{
    //-------------------------------------------------------------------------------------------
    //      CALLBACK- FUNCTIONS
    //-------------------------------------------------------------------------------------------
    public partial class CANopen
    {
        /// <summary>
        /// event function pointer to observe the CAN state
        /// interpretation has to be done by user.
        /// </summary>
        public delegate void CO_EVENT_CAN_STATE_T(CANopen.CO_CAN_STATE_T param1);


        /// <summary>
        /// callback function for configuration manager
        /// </summary>
        public delegate void CO_EVENT_CFG_MANAGER_T(CO_CFG_TRANSFER_T param1, Byte param2, UInt16 param3, Byte param4, UInt32 param5);


        /// <summary>
        /// event function pointer to observe the communication status.
        /// The application has to be analyze the event. 
        /// </summary>
        public delegate void CO_EVENT_COMM_T(CO_COMM_STATE_EVENT_T param1);


        /// <summary>
        /// event function pointer to indicate emergency events
        /// </summary>
        public delegate void CO_EVENT_EMCY_CONS_T(Byte node, UInt16 errCode, Byte errorRegister, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] addErrorCode);


        /// <summary>
        /// event function to output an emergency to the user application.
        /// </summary>
        public delegate RET_T CO_EVENT_EMCY_T(UInt16 errCode, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] addErrorCode);


        /// <summary>
        /// function pointer for error control event function.
        /// </summary>
        public delegate void CO_EVENT_ERRCTRL_T(Byte param1, CO_ERRCTRL_T param2, CO_NMT_STATE_T param3);


        /// <summary>
        /// event function pointer for events of flying master.
        /// </summary>
        public delegate void CO_EVENT_FLYMA_T(CO_FLYMA_STATE_T param1, Byte param2, Byte param3);


        /// <summary>
        /// event function pointer for GFC events.
        /// </summary>
        public delegate void CO_EVENT_GFC_T();


        /// <summary>
        /// SDO parameter function pointer.
        /// </summary>
        public delegate Byte CO_EVENT_GW_SDOCLIENT_FCT_T(UInt16 network, Byte node, [MarshalAs(UnmanagedType.LPArray, SizeConst = 32)] Byte[] pCobClSrv, [MarshalAs(UnmanagedType.LPArray, SizeConst = 32)] Byte[] pCobSrvCl);


        /// <summary>
        /// Prototype of a callback function.
        /// - CO_IDNEGO_SERVICE_DOUBLE_ID: vendorId=0, productCode=0, versionNr=0, serialNr=reserved, err=0
        /// - CO_IDNEGO_SERVICE_USED_ID:   vendorId, productCode, versionNr and serialNr are CANopen addresses of remote device using the already assigned ID, err=0. 
        /// - CO_IDNEGO_SERVICE_REQ_ID:    vendorId, productCode and versionNr are CANopen addresses of remote device using the requested ID, err contains the next ID.
        /// 
        /// param  service   service mode ident.
        /// param  pPara     identity frame (eight by)
        /// </summary>
        public delegate void CO_EVENT_IDNEGO_T(CO_IDNEGO_SERVICE_T service, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pPara);


        /// <summary>
        /// event function to control the led of the device.
        /// </summary>
        public delegate void CO_EVENT_LED_T(BOOL_T param1);


        /// <summary>
        /// LSS callback function for master
        /// </summary>
        public delegate void CO_EVENT_LSS_MASTER_T(CO_LSS_MASTER_SERVICE_T param1, UInt16 errorCode, Byte errorSpec, [MarshalAs(UnmanagedType.LPArray, SizeConst = 32)] Byte[] pIdentity);


        /// <summary>
        /// LSS callback function for slave
        /// </summary>
        public delegate void CO_EVENT_LSS_T(CO_LSS_SERVICE_T service, UInt16 para, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pErrCode, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pErrSpec);


        /// <summary>
        /// manager event callback function.
        /// </summary>
        public delegate void CO_EVENT_MANAGER_BOOTUP_T(Byte param1, CO_MANAGER_EVENT_T param2);


        /// <summary>
        /// event function pointer for mpdo functionality.
        /// </summary>
        public delegate void CO_EVENT_MPDO_T(UInt16 param1, UInt16 param2, Byte param3);


        /// <summary>
        /// NMT command event function.
        /// </summary>
        public delegate RET_T CO_EVENT_NMT_T(BOOL_T param1, CO_NMT_STATE_T param2);


        /// <summary>
        /// object callback function.
        /// </summary>
        public delegate RET_T CO_EVENT_OBJECT_CHANGED_FCT_T(UInt16 param1, Byte param2);


        /// <summary>
        /// event function pointer for pdo receive event.
        /// </summary>
        public delegate void CO_EVENT_PDO_T(UInt16 param1);


        /// <summary>
        /// event function pointer for receive pdo update functions.
        /// </summary>
        public delegate void CO_EVENT_PDO_UPDATE_T(UInt16 param1, Byte param2);


        /// <summary>
        /// sdo callback function for domain write 
        /// event function pointer to be called after transfer is finished. 
        /// </summary>
        public delegate RET_T CO_EVENT_SDO_CLIENT_DOMAIN_WRITE_T(Byte param1, UInt16 param2, Byte param3, UInt32 param4, IntPtr param5);


        /// <summary>
        /// sdo callback function for read
        /// event function pointer to be called after transfer is finished. 
        /// </summary>
        public delegate void CO_EVENT_SDO_CLIENT_READ_T(Byte param1, UInt16 param2, Byte param3, UInt32 param4, UInt32 param5);


        /// <summary>
        /// sdo callback function for write
        /// event function pointer to be called after transfer is finished. 
        /// </summary>
        public delegate void CO_EVENT_SDO_CLIENT_WRITE_T(Byte param1, UInt16 param2, Byte param3, UInt32 param4);


        /// <summary>
        /// sdo callback function for check write event.
        /// </summary>
        public delegate RET_T CO_EVENT_SDO_SERVER_CHECK_WRITE_T (BOOL_T param1, Byte param2, UInt16 param3, Byte param4, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] param5);


        /// <summary>
        /// callback for domain read
        /// </summary>
        public delegate void CO_EVENT_SDO_SERVER_DOMAIN_READ_T (UInt16 param1, Byte param2, UInt32 param3, UInt32 param4);


        /// <summary>
        /// sdo callback function for domain write event.
        /// </summary>
        public delegate RET_T CO_EVENT_SDO_SERVER_DOMAIN_WRITE_T (UInt16 param1, Byte param2, UInt32 param3, UInt32 param4);


        /// <summary>
        /// sdo callback function for write and read
        /// </summary>
        public delegate RET_T CO_EVENT_SDO_SERVER_T (BOOL_T param1, Byte param2, UInt16 param3, Byte param4);


        /// <summary>
        /// sleep event callback function
        /// </summary>
        public delegate Byte CO_EVENT_SLEEP_T(CO_SLEEP_MODE_T param1, Byte param2);


        /// <summary>
        /// SRD event function
        /// </summary>
        public delegate void CO_EVENT_SRD_T(CO_SRD_RESULT_T result, Byte errorCode);


        /// <summary>
        /// control values funktpr
        /// </summary>
        public delegate RET_T CO_EVENT_STORE_T(Byte subIndex);


        /// <summary>
        /// sync event function pointer
        /// </summary>
        public delegate void CO_EVENT_SYNC_T(Byte param1);


        /// <summary>
        /// sync event callback when transmit pdos are transmitted and sampled .
        /// </summary>
        public delegate void CO_EVENT_SYNC_FINISHED_T(Byte param1);


        /// <summary>
        /// event function pointer to indicate the time update.
        /// </summary>
        public delegate void CO_EVENT_TIME_T([MarshalAs(UnmanagedType.Struct)] ref CO_TIME_T pTime);


        /// <summary>
        /// User event function pointer to be called when receive message to be handled by user object.
        /// </summary>
        public delegate void CO_EVENT_USER_T(UInt16 msgNr, Byte dataLen, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pRecData);


        /// <summary>
        /// function pointer to get the node id
        /// </summary>
        public delegate Byte CO_NODE_ID_T();


        /// <summary>
        /// indication function pointer for sdo queue transfers
        /// </summary>
        public delegate void CO_SDO_QUEUE_IND_T(IntPtr pData, UInt32 result);


        /// <summary>
        /// timer function pointer
        /// </summary>
        public delegate void CO_TIMER_FCT_T(IntPtr param1);
    }
}
