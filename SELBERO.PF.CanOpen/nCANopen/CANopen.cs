using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace nCANopen
{
    //-------------------------------------------------------------------------------------------
    //      STRUCTS & ENUMS
    //-------------------------------------------------------------------------------------------
    public partial class CANopen
    {
        /// <summary>
        /// enum to indicate the calling flyma event.
        /// </summary>
        public enum CO_FLYMA_STATE_T
        {
            /// <summary>
            /// Values are implicit and run from 0, so inserting a member shifts every later value
            /// seen by the native stack.
            /// </summary>
            CO_FLYMA_STATE_DETECT_NO_MASTERS = 0,
            CO_FLYMA_STATE_MASTERS_AVAILABLE,
            CO_FLYMA_STATE_NO_ACTIVE_MASTER,
            CO_FLYMA_STATE_NEGOTIATION_STARTED,
            CO_FLYMA_STATE_MASTER,
            CO_FLYMA_STATE_SLAVE
        }


        /// <summary>
        /// enum for IdNego service
        /// </summary>
        public enum CO_IDNEGO_SERVICE_T
        {
            CO_IDNEGO_SERVICE_DOUBLE_ID = 0,
            CO_IDNEGO_SERVICE_USED_ID,
            CO_IDNEGO_SERVICE_REQ_ID
        }


        /// <summary>
        /// enum for different led states
        /// </summary>
        public enum CO_LED_STATE_T
        {
            CO_LED_STATE_OFF = 0,
            CO_LED_STATE_FLICKERING,
            CO_LED_STATE_FLASH_1,
            CO_LED_STATE_FLASH_2,
            CO_LED_STATE_FLASH_3,
            CO_LED_STATE_BLINKING,
            CO_LED_STATE_ON
        }


        /// <summary>
        /// enum for CANopen LSS master functions
        /// </summary>
        public enum CO_LSS_MASTER_SERVICE_T
        {
            CO_LSS_MASTER_SERVICE_NON_CONFIG_SLAVE = 0,
            CO_LSS_MASTER_SERVICE_SET_NODEID,
            CO_LSS_MASTER_SERVICE_SET_BITRATE,
            CO_LSS_MASTER_SERVICE_FASTSCAN,
            CO_LSS_MASTER_SERVICE_STORE,
            CO_LSS_MASTER_SERVICE_INQUIRE_NODEID,
            CO_LSS_MASTER_SERVICE_INQUIRE_VENDOR,
            CO_LSS_MASTER_SERVICE_INQUIRE_PRODUCT,
            CO_LSS_MASTER_SERVICE_INQUIRE_REVISION,
            CO_LSS_MASTER_SERVICE_INQUIRE_SERIAL,
            CO_LSS_MASTER_SERVICE_BITRATE_OFF,
            CO_LSS_MASTER_SERVICE_BITRATE_SET,
            CO_LSS_MASTER_SERVICE_BITRATE_ACTIVE,
            CO_LSS_MASTER_SERVICE_SWITCH_SELECTIVE,
            CO_LSS_MASTER_SERVICE_IDENTITY,
            CO_LSS_MASTER_SERVICE_SWITCH_GLOBAL
        }


        /// <summary>
        /// enum for CANopen LSS services.
        /// </summary>
        public enum CO_LSS_SERVICE_T
        {
            CO_LSS_SERVICE_STORE = 0,
            CO_LSS_SERVICE_NEW_BITRATE,
            CO_LSS_SERVICE_BITRATE_OFF,
            CO_LSS_SERVICE_BITRATE_SET,
            CO_LSS_SERVICE_BITRATE_ACTIVE,
            CO_LSS_SERVICE_NEW_NODE_ID
        }


        /// <summary>
        /// enum for LSS states.
        /// </summary>
        public enum CO_LSS_STATE_T
        {
            CO_LSS_STATE_WAITING = 0,
            CO_LSS_STATE_CONFIGURATION,
            CO_LSS_STATE_SILENT
        }


        /// <summary>
        /// enum for control manager object events.
        /// </summary>
        public enum CO_MANAGER_EVENT_T
        {
            CO_MANAGER_EVENT_BOOT = 0,
            CO_MANAGER_EVENT_ERROR_B,
            CO_MANAGER_EVENT_ERROR_C,
            CO_MANAGER_EVENT_ERROR_D,
            CO_MANAGER_EVENT_ERROR_J,
            CO_MANAGER_EVENT_ERROR_G,
            CO_MANAGER_EVENT_ERROR_K,
            CO_MANAGER_EVENT_ERROR_M,
            CO_MANAGER_EVENT_ERROR_N,
            CO_MANAGER_EVENT_ERROR_O,
            CO_MANAGER_EVENT_UPDATE_SW,
            CO_MANAGER_EVENT_UPDATE_CONFIG,
            CO_MANAGER_EVENT_BOOTED,
            CO_MANAGER_EVENT_ERROR_NODE,
            CO_MANAGER_EVENT_RDY_OPERATIONAL,
            CO_MANAGER_EVENT_FAILURE,
            CO_MANAGER_EVENT_FINISHED
        }


        /// <summary>
        /// enum for the CAN state.
        /// </summary>
        public enum CAN_ERROR_STATES_T
        {
            /// <summary>
            /// Explicit values are kept because the native driver reports these states as integers
            /// 0 to 3.
            /// </summary>
            Error_Offline = 0,
            Error_Active = 1,
            Error_Passive = 2,
            Error_Busoff = 3
        }


        /// <summary>
        /// enum for requested NMT states.
        /// </summary>
        public enum CO_NMT_REQ_STATE_T
        {
            CO_NMT_REQ_STATE_UNKNOWN = 0,
            /// <summary>
            /// These values are the NMT command specifiers sent on the bus, so they must match the
            /// protocol bytes exactly; note that Pre-Operational is 0x7F while the reset commands
            /// are 0x06 and 0x07.
            /// </summary>
            CO_NMT_REQ_STATE_STOPPED = 0x04,		// NMT master request to state "Stopped"
            CO_NMT_REQ_STATE_OPERATIONAL = 0x05,	// ... to state "Operational"
            CO_NMT_REQ_STATE_RESET_NODE = 0x06,	// ... to state "Reset Node"
            CO_NMT_REQ_STATE_RESET_COMM = 0x07,	// ... to state "Reset Communication"
            CO_NMT_REQ_STATE_PREOP = 0x7F		// ... to state "Pre-Operational"
        }


        /// <summary>
        /// enum for the sdo server and client services.
        /// </summary>
        public enum CO_SDO_SERVICE_T
        {
            CO_SDOSERVICE_NREAD = 0,
            CO_SDOSERVICE_NWRITE,
            CO_SDOSERVICE_DREAD,
            CO_SDOSERVICE_DWRITE,
            CO_SDOSERVICE_SREAD,
            CO_SDOSERVICE_SWRITE,
            CO_SDOSERVICE_CREAD,
            CO_SDOSERVICE_CWRITE,
            CO_SDOSERVICE_NREAD_SEG,
            CO_SDOSERVICE_NWRITE_SEG,
            CO_SDOSERVICE_DREAD_SEG,
            CO_SDOSERVICE_DWRITE_SEG
        }


        /// <summary>
        /// enum for sleep mode services
        /// </summary>
        public enum CO_SLEEP_MODE_T
        {
            CO_SLEEP_MODE_CHECK = 0,
            CO_SLEEP_MODE_OBJECTION,
            CO_SLEEP_MODE_PREPARE,
            CO_SLEEP_MODE_SILENT,
            CO_SLEEP_MODE_DOZE,

            /// <summary>
            /// The value of CO_SLEEP_MODE_REQUEST_SLEEP is 5, directly after DOZE; the blank line
            /// does not skip a number.
            /// </summary>
            CO_SLEEP_MODE_REQUEST_SLEEP
        }


        /// <summary>
        /// enum for SRD request
        /// </summary>
        public enum CO_SRD_REQ_TYPE_T
        {
            // register at server
            CO_SRD_REQ_TYPE_ALL_SDOS = 3,
            CO_SRD_REQ_TYPE_NORMAL = 1
        }


        /// <summary>
        /// enum of SRD results
        /// </summary>
        public enum CO_SRD_RESULT_T
        {
            /// <summary>
            /// Results 3 and 4 are success variants, so a caller testing for success must accept
            /// them as well as 0.
            /// </summary>
            CO_SRD_RESULT_SUCCESS = 0,					//request successful
            CO_SRD_RESULT_TIMEOUT = 1,					//timeout
            CO_SRD_RESULT_ERROR = 2,					//sdo error
            CO_SRD_RESULT_ALL_REQUEST_SUCCESS = 3,		// request successfull all sdos registered
            CO_SRD_RESULT_NODE_REQUEST_SUCCESS = 4		// request successfull all sdos registered for node	
        }


        /// <summary>
        /// enum for timer attributes.
        /// </summary>
        public enum CO_TIMER_ATTR_T
        {
            /// <summary>
            /// The even members round once and the odd ones also restart the timer, so cyclic
            /// behaviour depends on the low bit of the value.
            /// </summary>
            CO_TIMER_ATTR_ROUNDUP = 0,		//round up self timer-variable
            CO_TIMER_ATTR_ROUNDUP_CYCLIC,	//round up with new start of timer
            CO_TIMER_ATTR_ROUNDDOWN,		//round down self timer-variable
            CO_TIMER_ATTR_ROUNDDOWN_CYCLIC	//round down with new start of timer
        }


        /// <summary>
        /// enum for data types
        /// </summary>
        public enum CO_DATA_TYPE_T
        {
            /// <summary>
            /// Values are positional from 0 and must match the native data type table one for one;
            /// adding or reordering a member breaks every object descriptor passed across the
            /// boundary.
            /// </summary>
            CO_DTYPE_BOOL_VAR = 0,
            CO_DTYPE_BOOL_CONST,
            CO_DTYPE_BOOL_PTR,
            CO_DTYPE_U8_VAR,
            CO_DTYPE_U8_CONST,
            CO_DTYPE_U8_PTR,
            CO_DTYPE_U16_VAR,
            CO_DTYPE_U16_CONST,
            CO_DTYPE_U16_PTR,
            CO_DTYPE_U24_VAR,
            CO_DTYPE_U24_CONST,
            CO_DTYPE_U24_PTR,
            CO_DTYPE_U32_VAR,
            CO_DTYPE_U32_CONST,
            CO_DTYPE_U32_PTR,
            CO_DTYPE_U40_VAR,
            CO_DTYPE_U40_CONST,
            CO_DTYPE_U40_PTR,
            CO_DTYPE_U48_VAR,
            CO_DTYPE_U48_CONST,
            CO_DTYPE_U48_PTR,
            CO_DTYPE_U64_VAR,
            CO_DTYPE_U64_CONST,
            CO_DTYPE_U64_PTR,
            CO_DTYPE_I8_VAR,
            CO_DTYPE_I8_CONST,
            CO_DTYPE_I8_PTR,
            CO_DTYPE_I16_VAR,
            CO_DTYPE_I16_CONST,
            CO_DTYPE_I16_PTR,
            CO_DTYPE_I32_VAR,
            CO_DTYPE_I32_CONST,
            CO_DTYPE_I32_PTR,
            CO_DTYPE_VS_PTR,
            CO_DTYPE_VS_CONST,
            CO_DTYPE_OS_PTR,
            CO_DTYPE_DOMAIN,
            CO_DTYPE_U8_SDO_SERVER,
            CO_DTYPE_U32_SDO_SERVER,
            CO_DTYPE_U8_SDO_CLIENT,
            CO_DTYPE_U32_SDO_CLIENT,
            CO_DTYPE_U8_TPDO,
            CO_DTYPE_U16_TPDO,
            CO_DTYPE_U32_TPDO,
            CO_DTYPE_U8_RPDO,
            CO_DTYPE_U16_RPDO,
            CO_DTYPE_U32_RPDO,
            CO_DTYPE_U8_TMAP,
            CO_DTYPE_U32_TMAP,
            CO_DTYPE_U8_RMAP,
            CO_DTYPE_U32_RMAP,
            CO_DTYPE_U8_ERRCTRL,
            CO_DTYPE_U16_ERRCTRL,
            CO_DTYPE_U32_ERRCTRL,
            CO_DTYPE_U8_SYNC,
            CO_DTYPE_U32_SYNC,
            CO_DTYPE_U8_EMCY,
            CO_DTYPE_U16_EMCY,
            CO_DTYPE_U32_EMCY,
            CO_DTYPE_U16_SRD,
            CO_DTYPE_U32_SRD,
            CO_DTYPE_U8_NMT,
            CO_DTYPE_U16_NMT,
            CO_DTYPE_U32_NMT,
            CO_DTYPE_U16_FLYMA,
            CO_DTYPE_U8_NETWORK,
            CO_DTYPE_U16_NETWORK,
            CO_DTYPE_U32_NETWORK,
            CO_DTYPE_U8_SRDO,
            CO_DTYPE_U16_SRDO,
            CO_DTYPE_U32_SRDO,
            CO_DTYPE_U32_TIME,
            CO_DTYPE_U32_STORE,
            CO_DTYPE_R32_VAR,
            CO_DTYPE_R32_CONST,
            CO_DTYPE_R32_PTR,
            CO_DTYPE_U8_GFC
        }


        /// <summary>
        /// enum for errctrl services
        /// </summary>
        public enum CO_ERRCTRL_T
        {
            CO_ERRCTRL_BOOTUP = 0,
            CO_ERRCTRL_NEW_STATE,
            CO_ERRCTRL_HB_STARTED,
            CO_ERRCTRL_HB_FAILED,
            CO_ERRCTRL_GUARD_FAILED,
            CO_ERRCTRL_MGUARD_TOGGLE,
            CO_ERRCTRL_MGUARD_FAILED,
            CO_ERRCTRL_BOOTUP_FAILURE,
            CO_ERRCTRL_DOUBLE_ID
        }


        /// <summary>
        /// enum for can state events
        /// </summary>
        public enum CO_CAN_STATE_T
        {
            CO_CAN_STATE_BUS_OFF = 0,
            CO_CAN_STATE_BUS_ON,
            CO_CAN_STATE_PASSIVE,
            CO_CAN_STATE_UNCHANGED
        }


        /// <summary>
        /// enum for events of event task
        /// </summary>
        public enum CO_COMMTASK_EVENT_T
        {
            CO_COMMTASK_EVENT_TIMER = 0,
            CO_COMMTASK_EVENT_MSG_AVAIL,
            CO_COMMTASK_EVENT_NEW_EVENT
        }


        /// <summary>
        /// enum for communication state
        /// </summary>
        public enum CO_COMM_STATE_EVENT_T
        {
            CO_COMM_STATE_EVENT_NONE = 0,
            CO_COMM_STATE_EVENT_BUS_OFF,
            CO_COMM_STATE_EVENT_BUS_OFF_RECOVERY,
            CO_COMM_STATE_EVENT_BUS_ON,
            CO_COMM_STATE_EVENT_PASSIVE,
            CO_COMM_STATE_EVENT_ACTIVE,

            /// <summary>
            /// The blank lines do not reserve numbers: CAN_OVERRUN is 6, the queue events run 7 to
            /// 12 and DRV_ERROR is 13.
            /// </summary>
            CO_COMM_STATE_EVENT_CAN_OVERRUN,

            CO_COMM_STATE_EVENT_REC_QUEUE_FULL,
            CO_COMM_STATE_EVENT_REC_QUEUE_OVERFLOW,
            CO_COMM_STATE_EVENT_REC_QUEUE_EMPTY,
            CO_COMM_STATE_EVENT_TR_QUEUE_FULL,
            CO_COMM_STATE_EVENT_TR_QUEUE_OVERFLOW,
            CO_COMM_STATE_EVENT_TR_QUEUE_EMPTY,

            CO_COMM_STATE_EVENT_DRV_ERROR
        }


        /// <summary>
        /// enum for configuration results
        /// </summary>
        public enum CO_CFG_TRANSFER_T
        {
            CO_CFG_TRANSFER_FINISHED = 0,
            CO_CFG_TRANSFER_ABORT,
            CO_CFG_TRANSFER_ERROR
        }


        /// <summary>
        /// enum that indicates single objects.
        /// </summary>
        public enum CO_ODTYPE_T
        {
            CO_ODTYPE_VAR = 0,
            CO_ODTYPE_ARRAY,
            CO_ODTYPE_STRUCT
        }


        /// <summary>
        /// enum for nmt states
        /// </summary>
        public enum CO_NMT_STATE_T
        {
            /// <summary>
            /// Members are not in numeric order: Stopped is 0x04 and Operational 0x05, so do not
            /// compare states by relative value.
            /// </summary>
            [Description("Unknown")]
            CO_NMT_STATE_UNKNOWN = 0x00,
            [Description("Operational")]
            CO_NMT_STATE_OPERATIONAL = 0x05,
            [Description("Stopped")]
            CO_NMT_STATE_STOPPED = 0x04,
            [Description("Pre-operational")]
            CO_NMT_STATE_PREOP = 0x7F,
            /// <summary>
            /// Reset states here are 0x80 and 0x81, unlike the 0x06 and 0x07 used in
            /// CO_NMT_REQ_STATE_T, so the two enums must not be cast into each other.
            /// </summary>
            [Description("Reset node")]
            CO_NMT_STATE_RESET_NODE = 0x80,
            [Description("Reset comm")]
            CO_NMT_STATE_RESET_COMM = 0x81
        }


        /// <summary>
        /// enum for boolean types
        /// </summary>
        public enum BOOL_T
        {
            /// <summary>
            /// Native code treats 0 as false and 1 as true, so values returned by the stack outside
            /// these two are possible and should not be compared only to CO_TRUE.
            /// </summary>
            CO_FALSE = 0,
            CO_TRUE
        }


        /// <summary>
        /// error flags of CAN driver
        /// </summary>
        public struct CAN_ERROR_FLAGS_T
        {
            /// <summary>
            /// Every flag is a 4-byte enum, not a single byte, so the native struct must use
            /// int-sized booleans for the layouts to match.
            /// </summary>
            public BOOL_T canErrorRxOverrun;

            public BOOL_T canErrorPassive;

            public BOOL_T canErrorActive;

            public BOOL_T canErrorBusoff;

            public BOOL_T drvErrorGeneric;

            public CAN_ERROR_STATES_T canOldState;

            public CAN_ERROR_STATES_T canNewState;
        }


        /// <summary>
        /// Structure for the receive functions
        /// </summary>
        public struct CO_CAN_REC_MSG_T
        {
            public UInt32 canId;

            public UInt32 timestamp;

            public Byte flags;

            public Byte len;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] data;
        }


        /// <summary>
        /// Structure for the transmission functions
        /// </summary>
        public struct CO_CAN_TR_MSG_T
        {
            IntPtr handle;

            public UInt32 canId;

            public ushort canChan;

            public Byte flags;

            public Byte len;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public Byte[] data;
        }


        /// <summary>
        /// converted cob identifier flank
        /// </summary>
        public struct CO_CAN_COB_T
        {
            public UInt32 canId;

            /// <summary>
            /// canId and ignore are both 32-bit, which keeps canChan on a 4-byte boundary after two
            /// fields.
            /// </summary>
            public UInt32 ignore;

            public ushort canChan;

            public Byte flags;
        }


        /// <summary>
        /// initialization parameter
        /// </summary>
        public struct CO_INIT_OPTION_T
        {
            /// <summary>
            /// The master flag is one byte; the native option struct must declare the same width.
            /// </summary>
            public Byte master;
        }


        /// <summary>
        /// storage structure for object descriptor
        /// </summary>
        public struct CO_OBJECT_DESC_T
        {
            /// <summary>
            /// dType is an int-sized enum, so padding follows subIndex; the native descriptor must
            /// lay out the same way for descriptors passed by value.
            /// </summary>
            public Byte subIndex;

            public CO_DATA_TYPE_T dType;

            public ushort tableIdx;

            public ushort attr;

            public ushort defValIdx;

            public ushort limitMinIdx;

            public ushort limitMaxIdx;
        }


        /// <summary>
        /// structure for initialization values.
        /// </summary>
        public struct CO_SERVICE_INIT_VAL_T
        {
            // structure version
            public UInt16 structVersion;

            // size of rec buffer
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] recBufferCnt;

            // size of tr buffer
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] trBufferCnt;

            // number of object dictionary entries
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] objectCnt;

            // number of cob id's for network-variable enabled pdos
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] cobCnt;

            // number of transmit pdos
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] pdoTrCnt;

            // number of receive pdos
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] pdoRecCnt;

            // number of safety critical transmit pdos (SRDOs)
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] srdoCnt;

            // number of sdo server objects
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] sdoServerCnt;

            // number of sdo client objects
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] sdoClientCnt;

            // number of error control objects
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] errorCtrlCnt;

            // number of emergency entries in error register
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] emcyErrHistCnt;

            // number of emergency entries in active error register
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] emcyActiveErrHistCnt;

            // number of emergency consumers
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] emcyConsCnt;

            // number of entries for sdo network service
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] networkCnt;

            // number of configured slaves
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] slaveAssign;

            // reserved
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] guardingCnt;

            // reserved
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] nodeId;

            // function to get node id
            public CO_NODE_ID_T nodeIdFct;
        }


        /// <summary>
        /// timer structure
        /// </summary>
        public class CO_TIMER_T
        {
            /// <summary>
            /// This is a class, so it is passed to native timer calls by reference; the list link,
            /// tick counts and callback are kept on the managed side.
            /// </summary>
            public CO_TIMER_T pNext;
            public UInt32 actTicks;
            public UInt32 ticks;
            /// <summary>
            /// The delegate held here must stay referenced for as long as the timer runs, or the
            /// garbage collector may free it while native code still calls it.
            /// </summary>
            public CO_TIMER_FCT_T pFct;
            public IntPtr pData;
            public CO_TIMER_ATTR_T attr;
        }


        /// <summary>
        /// structure for date time object
        /// </summary>
        public struct CO_TIME_T
        {
            /// <summary>
            /// A time of day is held as milliseconds plus a day count, for example days=1 and
            /// msec=3600000 for one hour into the second day.
            /// </summary>
            public UInt32 msec;

            public ushort days;
        }


        /// <summary>
        /// Structure of mapping entry for receive pdo
        /// </summary>
        public struct PDO_REC_MAP_ENTRY_T
        {
            public IntPtr pVar;

            public Byte len;

            public BOOL_T numeric;

            public UInt32 val;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public Byte[] routePdo;
        }


        /// <summary>
        /// map table for receive pdo
        /// </summary>
        public struct PDO_REC_MAP_TABLE_T
        {
            public Byte mapCnt;

            /// <summary>
            /// Only one mapping entry is held inline, so a table with mapCnt above 1 has no room
            /// for the other entries in this layout.
            /// </summary>
            public PDO_REC_MAP_ENTRY_T mapEntry;
        }


        /// <summary>
        /// Structure of mapping entry for transmit pdo
        /// </summary>
        public struct PDO_TR_MAP_ENTRY_T
        {
            public IntPtr pVar;

            public Byte len;

            public BOOL_T numeric;

            public UInt32 val;
        }


        /// <summary>
        /// map table for transmit pdo
        /// </summary>
        public struct PDO_TR_MAP_TABLE_T
        {
            public Byte mapCnt;

            /// <summary>
            /// As with the receive table, only one entry is inline whatever mapCnt says.
            /// </summary>
            public PDO_TR_MAP_ENTRY_T mapEntry;
        }


        public enum RET_T
        {
            /// <summary>
            /// Codes are grouped in steps of ten by subsystem, and the numbers must match the
            /// native return codes exactly.
            /// </summary>
            RET_OK = 0,                     // service executed successful

            RET_INVALID_PARAMETER = 10,     // invalid parameter of a function
            RET_PARAMETER_INCOMPATIBLE = 11,// number bytes for length field too small
            RET_NOT_INITIALIZED = 12,       // object tried to use is not initialized
            RET_EVENT_NO_RESSOURCE = 13,    // event could not be posted due to no ressources in buffer
            RET_INVALID_NMT_STATE = 14,     // the service is not available in the actual nmt state
            RET_INVALID_NODEID = 15,        // reserved for CANopen
            RET_ALREADY_INITIALIZED = 16,   // service is already initialized

            RET_IDX_NOT_FOUND = 20,         // specified index is not found
            RET_SUBIDX_NOT_FOUND = 21,      // specified subindex is not found
            RET_OD_ACCESS_ERROR = 22,       // wrong object class or access
            RET_NO_READ_PERM = 23,          // no read-permission for object
            RET_NO_WRITE_PERM = 24,         // no write-permission for object

            RET_SDO_UNKNOWN_CCS = 30,       // specifier field in sdo message is unknown
            RET_SDO_DATA_TYPE_NOT_MATCH = 31, // data_type in data field of sdo protocol is not equal with the requested
            RET_SDO_INVALID_VALUE = 32,     // object to write has an invalid value
            RET_SDO_TRANSFER_NOT_SUPPORTED = 33,   // segmented transfer not supported
            RET_OUT_OF_MEMORY = 34,        // out of memory for segmented transfer
            RET_DATA_TYPE_MISMATCH = 35,    // data type length in download segment does not matches with initial download header
            RET_TOGGLE_MISMATCH = 36,       // toggle bit is not alternated in download segment protocol
            RET_SDO_CRC_ERROR = 37,         // sdo block upload found an invalid crc in second process
            RET_SDO_WRONG_BLOCKSIZE = 38,  // sdo block upload found an invalid blocksize
            RET_SDO_WRONG_SEQ_NR = 39,     // sequence number #1 found more than once in sdo block upload
            RET_SDO_TIMEOUT = 40,              // timeout in sdo
            /// <summary>
            /// 41 has no fixed meaning here; treat it as a state of a split transfer rather than as
            /// a failure.
            /// </summary>
            RET_SDO_SPLIT_INDICATION = 41,


            RET_NO_COB_AVAILABLE = 50,     // too few cob-ids for pdo installed
            RET_COB_DISABLED = 51,          // pdo is disabled consider pdo-communication parameter


            RET_DRV_WRONG_BITRATE = 60,    // change of bit rate during sleep mode not possible
            RET_DRV_ERROR = 61,              // common error occurred by driver
            RET_DRV_TRANS_BUFFER_FULL = 62, // transmit buffer of driver is full
            RET_DRV_BUSY = 63,                // driver process busy

            RET_MAP_ERROR = 70,               // error in mapping parameter
            RET_MAP_LEN_ERROR = 71,           // overflow in mapping process
            RET_INHIBIT_ACTIVE = 72,          // inhibit timer for last pdo send frame is active


            RET_INTERNAL_ERROR = 80,           // internal error
            RET_HARDWARE_ERROR = 81,           // error in hardware specific functions

            RET_ERROR_PRESENT_DEVICE_STATE = 82,           // device is in an error state and cannot perform this functions
            RET_VALUE_NOT_AVAILABLE = 83,           // value is not available in non-volatile storage
            RET_ERROR_STORE = 84,                            // a store operation return with an error

            RET_SERVICE_ALREADY_INITIALIZED = 90, // initialization of the service failed, because it is already initialized
            RET_SERVICE_NOT_INITIALIZED = 91,     // specified service is not initialized
            RET_SERVICE_BUSY = 92,                  // service is not available due to busy

            RET_CFG_CONVERT_ERROR = 100,

            RET_NETWORK_ID_UNKNOWN = 110,     // network unknown in routing table
            RET_NW_NODE_ID_UNKNOWN = 111,     // node id unknown in routing table
            RET_NW_SDO_CHANNEL_IN_USE = 112,  // selected sdo channel for gateway operation is in use

            // common CAN error
            RET_ABORTED = 120,                // process aborted
            RET_TIMEOUT = 121,                // timeout while process
            RET_WRONG_STATE = 122,            // wrong state of execution for service

            // flash download error
            RET_FLASH_EMPTY = 130,            // bootloader not ready for flash download
            RET_FLASH_ERROR = 131,            // error by flash handler
            /// <summary>
            /// 132 reports a finished download and is not an error, but the application must then
            /// reset or reinitialise communication.
            /// </summary>
            RET_FLASH_FINISHED = 132,         // flash download finished - if function returns 
                                              // this value, application program should do a reset or reinit communication
            RET_FLASH_WRONG_CRC = 133,        // invalid image or image size
            RET_FLASH_WRONG_IMAGE = 134,      // image is not for this node (device type or software version)

            /// <summary>
            /// 200 stands apart from the ten-step groups and is returned when a service is called
            /// in the wrong CAN FD mode.
            /// </summary>
            RET_WRONG_FD_MODE = 200,         // service only available in/not in fd mode
        };
    }
}
