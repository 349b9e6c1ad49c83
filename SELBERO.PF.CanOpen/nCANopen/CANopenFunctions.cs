using System;
using System.Runtime.InteropServices;

namespace nCANopen
{
    public partial class CANopen
    {
        /// <summary>
        ///  @defgroup	CO_COMMTASK     Communication task
        ///  @ingroup	COMM
        ///  @brief		Communication task
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibCommTask")]
        public static extern BOOL_T coCommTask();

        /// <summary>
        /// Returns BOOL_T, an enum, not a C# bool, so test it against BOOL_T.CO_TRUE (1) or
        /// BOOL_T.CO_FALSE (0); a native value other than 0 or 1 still arrives as an enum value and
        /// matches neither name.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibCommTaskCheck")]
        public static extern BOOL_T coCommTaskCheck();

        /// <summary>
        /// The enum argument is passed as its underlying int; the named values run from 0
        /// (CO_COMM_STATE_EVENT_NONE) to 13 (CO_COMM_STATE_EVENT_DRV_ERROR), and C# does not stop a
        /// cast integer outside that range from reaching the native side.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibCommStateEvent")]
        public static extern void coCommStateEvent(CO_COMM_STATE_EVENT_T newEvent);

        /// <summary>
        /// The delegate is marshaled into a native function pointer, but the marshaler does not
        /// keep the delegate alive after this call returns; if native code stores the pointer, the
        /// caller must hold a reference, for example in a static field, for as long as callbacks
        /// can arrive, or the garbage collector may free it. The same applies to every delegate
        /// passed to the coEventRegister_* functions and the other callback parameters below.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_COMM_EVENT")]
        public static extern RET_T coEventRegister_COMM_EVENT(CO_EVENT_COMM_T pFunction);


        /// <summary>
        /// @defgroup	CO_CANDRV       CAN driver
        /// @ingroup	CAND
        /// @brief      CAN driver
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_CAN_STATE")]
        public static extern RET_T coEventRegister_CAN_STATE(CO_EVENT_CAN_STATE_T pFunction);


        /// <summary>
        /// @defgroup	CO_CANQUEUE     CAN queue
        /// @ingroup	CAND
        /// @brief		CAN queue
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibQueueInit")]
        public static extern void coQueueInit();


        /// <summary>
        /// @defgroup	CO_CANDRV       CAN driver
        /// @ingroup	CAND
        /// @brief		CAN driver
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvWaitForEvent")]
        public static extern void codrvWaitForEvent(UInt32 msecTimeout);

        /// <summary>
        /// Runs on the calling thread until the native function returns, so a long waitTimeOut ties
        /// up that thread; the unit of this value is set by the native side.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvWaitForCanEvent")]
        public static extern void codrvWaitForCanEvent(UInt32 waitTimeOut);

        /// <summary>
        /// Returns nothing and sets no last-error value, so a failure inside the native hardware
        /// setup cannot be seen from managed code through this call.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvHardwareInit")]
        public static extern void codrvHardwareInit();

        /// <summary>
        /// Returns a raw native pointer; the marshaler neither copies nor frees what it points to,
        /// so reading it and deciding who owns it are left to the caller.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvgetNextHardwareID")]
        public static extern IntPtr codrvgetNextHardwareID();

        /// <summary>
        /// bitRate is a UInt16, so 0 to 65535 can be passed; its unit and accepted values are
        /// decided by the native driver, and a refusal comes back as a RET_T code other than
        /// RET_OK.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvCanInit")]
        public static extern RET_T codrvCanInit(UInt16 bitRate);

        /// <summary>
        /// devName is a raw unmanaged address, so a managed string must first be copied into
        /// unmanaged memory, for example with Marshal.StringToHGlobalAnsi; whether that memory may
        /// be freed right after the call depends on whether the native side keeps the address.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvCanInitWithDev")]
        public static extern RET_T codrvCanInitWithDev(IntPtr devName, UInt16 bitRate);

        /// <summary>
        /// The managed name FnExit differs from the exported symbol coLibFnExit; the EntryPoint
        /// string alone decides which export is bound, so renaming the managed method is harmless
        /// while editing EntryPoint changes the target.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibFnExit")]
        public static extern void FnExit();

        /// <summary>
        /// Takes the same UInt16 bitRate as codrvCanInit and reports its result as a RET_T code.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvCanReInit")]
        public static extern RET_T codrvCanReInit(UInt16 bitRate);

        /// <summary>
        /// A non-OK result is returned as a RET_T value, such as RET_DRV_WRONG_BITRATE (60), rather
        /// than thrown, so callers must check the return value themselves.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvCanSetBitRate")]
        public static extern RET_T codrvCanSetBitRate(UInt16 bitRate);

        /// <summary>
        /// Like every RET_T-returning binding here, nothing is thrown on failure; compare the
        /// result with RET_T.RET_OK (0), since codes such as RET_DRV_TRANS_BUFFER_FULL (62) arrive
        /// as plain return values.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvCanStartTransmission")]
        public static extern RET_T codrvCanStartTransmission();

        /// <summary>
        /// Takes and returns nothing; any effect is on state inside the native library.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvCanDriverHandler")]
        public static extern void codrvCanDriverHandler();

        /// <summary>
        /// Enable, disable and deinit each return a RET_T code that has to be checked by the
        /// caller.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvCanEnable")]
        public static extern RET_T codrvCanEnable();

        [DllImport("canopen", EntryPoint = "coLibdrvCanDisable")]
        public static extern RET_T codrvCanDisable();

        [DllImport("canopen", EntryPoint = "coLibdrvCanDeinit")]
        public static extern RET_T codrvCanDeinit();

        /// <summary>
        /// Returns a plain native int rather than RET_T or BOOL_T, so its values are not tied to
        /// any enum declared in this class.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvGetCanFd")]
        public static extern int codrvGetCanFd();


        /// <summary> 
        /// @defgroup	CO_CANQUEUE     CAN queue
        /// @ingroup	CAND
        /// @brief		CAN queue
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibQueueReceiveBufferIsFilled")]
        public static extern void coQueueReceiveBufferIsFilled();

        /// <summary>
        /// Returns BOOL_T; compare with BOOL_T.CO_TRUE instead of treating the result as a C# bool.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibQueueReceiveMessageAvailable")]
        public static extern BOOL_T coQueueReceiveMessageAvailable();


        /// <summary>
        /// @defgroup	CO_TRANSMITQUEUE     Transmit queue
        /// @ingroup	CAND
        /// @brief		Transmit queue
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibQueueMsgTransmitted")]
        public static extern void coQueueMsgTransmitted(CO_CAN_TR_MSG_T pBuf);

        /// <summary>
        /// CO_CAN_TR_MSG_T holds a ByValArray byte field, so it is not blittable; the marshaler
        /// builds a native copy with a fixed eight-byte data field for the call, and nothing the
        /// native side changes in that copy is written back to the caller's struct.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibGatewayTransmitMessage")]
        public static extern void coGatewayTransmitMessage(CO_CAN_TR_MSG_T pMsg);

        /// <summary>
        /// The receive struct is marshaled by value as a copy, in the same way, with its data array
        /// placed in a fixed eight-byte field; len is passed separately from that array.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibQueueRecMsgFromGw")]
        public static extern void coQueueRecMsgFromGw(CO_CAN_REC_MSG_T pMsg);

        /// <summary>
        /// Enable and disable take no arguments and report nothing back; the interrupt state they
        /// touch lives only in the native driver.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvCanEnableInterrupt")]
        public static extern void codrvCanEnableInterrupt();

        [DllImport("canopen", EntryPoint = "coLibdrvCanDisableInterrupt")]
        public static extern void codrvCanDisableInterrupt();

        /// <summary>
        /// Every field of CO_CAN_COB_T is a plain integer, so the struct is blittable and is passed
        /// by value in its sequential field order; reordering its fields changes what the native
        /// side reads.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvCanSetFilter")]
        public static extern RET_T codrvCanSetFilter(CO_CAN_COB_T pCanCob);

        /// <summary>
        /// timerInterval is a UInt32 and its unit is defined by the native timer; the result is a
        /// RET_T code.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibdrvTimerSetup")]
        public static extern RET_T codrvTimerSetup(UInt32 timerInterval);


        /// <summary> 
        /// @defgroup nCANopen.Emcy Emergency message
        /// @ingroup nCANopen
        /// @brief		Emergency message
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEmcyProducerInit")]
        public static extern RET_T coEmcyProducerInit();

        /// <summary>
        /// emcyCnt is a Byte, so at most 255 consumers can be requested through this parameter.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEmcyConsumerInit")]
        public static extern RET_T coEmcyConsumerInit(Byte emcyCnt);

        /// <summary>
        /// pData is pinned and passed by address only; the native side cannot learn the array's
        /// length from this call.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEmcyWriteReq")]
        public static extern RET_T coEmcyWriteReq(UInt16 emcyErrCode, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pData);

        /// <summary>
        /// The registered callback returns RET_T back to the native library, so the managed
        /// handler's return value is handed to native code.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_EMCY")]
        public static extern RET_T coEventRegister_EMCY(CO_EVENT_EMCY_T pFunction);

        /// <summary>
        /// When the consumer callback fires, the marshaler builds an eight-element managed
        /// addErrorCode array from the native pointer, as its SizeConst says; changes the handler
        /// makes to that array are not copied back.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_EMCY_CONSUMER")]
        public static extern RET_T coEventRegister_EMCY_CONSUMER(CO_EVENT_EMCY_CONS_T pFunction);


        /// <summary> 
        /// @defgroup nCANopen.FlyingMaster Flying master
        /// @ingroup nCANopen
        /// @brief		Flying master
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSetNodeID")]
        public static extern void coSetNodeID(Byte newNodeID);

        /// <summary>
        /// The callback receives a CO_FLYMA_STATE_T, numbered 0 (DETECT_NO_MASTERS) to 5 (SLAVE),
        /// plus two bytes whose meaning is set by the native side.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_FLYMA")]
        public static extern RET_T coEventRegister_FLYMA(CO_EVENT_FLYMA_T fct);

        /// <summary>
        /// Detect-master and detect-active-master both return RET_T and take no arguments.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibNmtFlymaDetectMaster")]
        public static extern RET_T coNmtFlymaDetectMaster();

        [DllImport("canopen", EntryPoint = "coLibNmtFlymaDetectActiveMaster")]
        public static extern RET_T coNmtFlymaDetectActiveMaster();

        [DllImport("canopen", EntryPoint = "coLibGfcWriteReq")]
        public static extern RET_T coGfcWriteReq();

        /// <summary>
        /// producer and consumer are passed as separate BOOL_T flags, so a node can be set up as
        /// either, both or neither by choosing CO_TRUE or CO_FALSE for each.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibGfcInit")]
        public static extern RET_T coGfcInit(BOOL_T producer, BOOL_T consumer);

        /// <summary>
        /// CO_EVENT_GFC_T takes and returns nothing, so the handler gets no data about the event.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_GFC")]
        public static extern RET_T coEventRegister_GFC(CO_EVENT_GFC_T pFunction);


        /// <summary> 
        /// @defgroup nCANopen.IdNego Identity negotiation service
        /// @ingroup nCANopen
        /// @brief		 Identity negotiation service
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibIdNegoInit")]
        public static extern RET_T coIdNegoInit();

        /// <summary>
        /// The handler's pPara is built as an eight-element managed array from the native pointer
        /// on each callback.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_IDNEGO")]
        public static extern RET_T coEventRegister_IDNEGO(CO_EVENT_IDNEGO_T pFunction);


        /// <summary> 
        /// @defgroup nCANopen.Led Led service
        /// @ingroup nCANopen
        /// @brief		 Led services
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLedInit")]
        public static extern void coLedInit();

        /// <summary>
        /// The LED state enum runs from CO_LED_STATE_OFF (0) through the flicker, flash and blink
        /// patterns to CO_LED_STATE_ON (6), passed as its int value.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLedSetGreen")]
        public static extern void coLedSetGreen(CO_LED_STATE_T newLedState);

        [DllImport("canopen", EntryPoint = "coLibLedSetRed")]
        public static extern void coLedSetRed(CO_LED_STATE_T newLedState);

        /// <summary>
        /// Unlike the per-colour setters, this one takes the state plus a BOOL_T on flag.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLedSetState")]
        public static extern void coLedSetState(CO_LED_STATE_T newState, BOOL_T on);

        /// <summary>
        /// Green and red registrations share the CO_EVENT_LED_T type, whose single BOOL_T argument
        /// is the only thing the handler receives; the same method can serve both, with each
        /// registration kept referenced.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_LED_GREEN")]
        public static extern RET_T coEventRegister_LED_GREEN(CO_EVENT_LED_T pFunction);

        [DllImport("canopen", EntryPoint = "coLibEventRegister_LED_RED")]
        public static extern RET_T coEventRegister_LED_RED(CO_EVENT_LED_T pFunction);


        /// <summary> 
        /// @defgroup nCANopen.Lss Layer setting services
        /// @ingroup nCANopen
        /// @brief		Layer setting services
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLssInit")]
        public static extern RET_T coLssInit();

        /// <summary>
        /// The LSS master init and the LSS slave init above are separate exports, each returning
        /// its own RET_T.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLssMasterInit")]
        public static extern RET_T coLssMasterInit();

        [DllImport("canopen", EntryPoint = "coLibEventRegister_LSS")]
        public static extern RET_T coEventRegister_LSS(CO_EVENT_LSS_T pFunction);

        /// <summary>
        /// The master callback gets its pIdentity as a 32-element managed array built by the
        /// marshaler from the native pointer.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_LSS_MASTER")]
        public static extern RET_T coEventRegister_LSS_MASTER(CO_EVENT_LSS_MASTER_T pFunction);

        /// <summary>
        /// Both timeOutVal and interval are UInt16, so each is limited to 0 to 65535 in the native
        /// unit.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLssIdentifyNonConfiguredSlaves")]
        public static extern RET_T coLssIdentifyNonConfiguredSlaves(UInt16 timeOutVal, UInt16 interval);

        /// <summary>
        /// The received message is passed as a by-value copy; the native side cannot change the
        /// caller's struct through it.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLssNonConfigSlave")]
        public static extern void coLssNonConfigSlave(CO_CAN_REC_MSG_T pMsg);

        [DllImport("canopen", EntryPoint = "coLibLssFastScan")]
        public static extern RET_T coLssFastScan(UInt16 timeOutVal);

        /// <summary>
        /// The four identity parts are passed in the order vendorId, productCode, versionNr, serNr,
        /// the same order coLssSwitchSelective uses, so swapping arguments silently targets another
        /// identity.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLssFastScanKnownDevice")]
        public static extern RET_T coLssFastScanKnownDevice(UInt32 vendorId, UInt32 productCode, UInt32 versionNr, UInt32 serNr, UInt16 timeOutVal);

        /// <summary>
        /// nodeId is a Byte; the accepted range is decided by the native side and a rejected value
        /// comes back as a RET_T code.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLssSetNodeId")]
        public static extern RET_T coLssSetNodeId(Byte nodeId, UInt16 timeOutVal);

        [DllImport("canopen", EntryPoint = "coLibLssSetBitrate")]
        public static extern RET_T coLssSetBitrate(UInt16 bitRate, UInt16 timeOutVal);

        /// <summary>
        /// Selects a bit rate by table selector and index instead of the direct UInt16 value used
        /// by coLssSetBitrate.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLssSetBitrateTable")]
        public static extern RET_T coLssSetBitrateTable(Byte tableSelector, Byte tableIndex, UInt16 timeOutVal);

        [DllImport("canopen", EntryPoint = "coLibLssActivateBitrate")]
        public static extern RET_T coLssActivateBitrate(UInt16 switchDelay);

        /// <summary>
        /// mode is CO_LSS_STATE_T, numbered 0 (WAITING), 1 (CONFIGURATION) and 2 (SILENT), passed
        /// as its int value.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLssSwitchGlobal")]
        public static extern RET_T coLssSwitchGlobal(CO_LSS_STATE_T mode);

        [DllImport("canopen", EntryPoint = "coLibLssSwitchSelective")]
        public static extern RET_T coLssSwitchSelective(UInt32 vendorId, UInt32 productCode, UInt32 versionNr, UInt32 serNr, UInt16 timeOutVal);

        [DllImport("canopen", EntryPoint = "coLibLssStoreConfig")]
        public static extern RET_T coLssStoreConfig(UInt16 timeOutVal);

        [DllImport("canopen", EntryPoint = "coLibLssInquireNodeId")]
        public static extern RET_T coLssInquireNodeId(UInt16 timeOutVal);

        /// <summary>
        /// subIndex chooses which identity part is inquired; timeOutVal is a UInt16 like the other
        /// LSS timeouts.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLssInquireIdentity")]
        public static extern RET_T coLssInquireIdentity(Byte subIndex, UInt16 timeOutVal);

        /// <summary>
        /// Revision and serial number are each given as a low and a high bound, so seven arguments
        /// in this exact order are needed.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLssIdentifyRemoteSlaves")]
        public static extern RET_T coLssIdentifyRemoteSlaves(UInt32 vendor, UInt32 productCode, UInt32 revisionLow, UInt32 revisionHigh, UInt32 serialNumberLow, UInt32 serialNumberHigh, UInt16 timeOutVal);

        [DllImport("canopen", EntryPoint = "coLibLssMasterDisable")]
        public static extern void coLssMasterDisable();

        [DllImport("canopen", EntryPoint = "coLibLssMasterEnable")]
        public static extern void coLssMasterEnable();

        /// <summary>
        /// Returns a bare UInt32 and no RET_T, so this call carries no error code of its own.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibLssMasterGetInquireData")]
        public static extern UInt32 coLssMasterGetInquireData();


        /// <summary> 
        /// @defgroup nCANopen.Manager Manager functions
        /// @ingroup nCANopen
        /// @brief		Manager functions
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_MANAGER_BOOTUP")]
        public static extern RET_T coEventRegister_MANAGER_BOOTUP(CO_EVENT_MANAGER_BOOTUP_T pFunction);

        [DllImport("canopen", EntryPoint = "coLibManagerStart")]
        public static extern RET_T coManagerStart();

        /// <summary>
        /// The caller passes a RET_T result into the native side, for example RET_OK (0), together
        /// with the slave number; the same shape is used by coManagerContinueConfigUpdate.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibManagerContinueSwUpdate")]
        public static extern RET_T coManagerContinueSwUpdate(Byte slave, RET_T result);

        [DllImport("canopen", EntryPoint = "coLibManagerContinueConfigUpdate")]
        public static extern RET_T coManagerContinueConfigUpdate(Byte slave, RET_T result);

        /// <summary>
        /// Takes no arguments and returns RET_T like the other manager continuations.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibManagerContinueOperational")]
        public static extern RET_T coManagerContinueOperational();


        /// <summary> 
        /// @defgroup nCANopen.Network SDO network service
        /// @ingroup nCANopen
        /// @brief		SDO network service
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibNetworkGet")]
        public static extern RET_T coNetworkGet(UInt16 network, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pNetworkIf, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pRouterNode);

        /// <summary>
        /// The gateway callback returns a Byte to native code and receives two 32-element managed
        /// arrays built from native pointers.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_GW_SDOCLIENT")]
        public static extern RET_T coEventRegister_GW_SDOCLIENT(CO_EVENT_GW_SDOCLIENT_FCT_T param1);


        /// <summary>
        /// @defgroup	ID_NMT             Network management
        /// @ingroup    nCANopen 
        /// @brief		Network management
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibNmtInit")]
        public static extern RET_T coNmtInit(Byte param1);

        /// <summary>
        /// Returns the node id as a Byte directly, with no status code.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibNmtGetNodeId")]
        public static extern Byte coNmtGetNodeId();

        [DllImport("canopen", EntryPoint = "coLibNmtInhibitActive")]
        public static extern BOOL_T coNmtInhibitActive();


        /// <summary>
        /// @defgroup	ID_ERRCTRL             Error control 
        /// @ingroup    nCanopen.NMT           Network management
        /// @brief      Lifetime control services
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibErrorCtrlInit")]
        public static extern RET_T coErrorCtrlInit(UInt16 param1, Byte param2);

        /// <summary>
        /// The error-control handler receives a Byte, a CO_ERRCTRL_T numbered 0 (BOOTUP) to 8
        /// (DOUBLE_ID) and a CO_NMT_STATE_T.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_ERRCTRL")]
        public static extern RET_T coEventRegister_ERRCTRL(CO_EVENT_ERRCTRL_T pFunction);


        /// <summary>
        /// @defgroup	ID_NMT_SERVICE        NMT service
        /// @ingroup	nCanopen.NMT          Network management
        /// @brief      NMT services
        /// 
        /// Provides the NMT services of CANopen. 
        /// The master command is implemented and the slave services are executed.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_NMT")]
        public static extern RET_T coEventRegister_NMT(CO_EVENT_NMT_T pFunction);

        /// <summary>
        /// A native value that is not a named member still arrives as a CO_NMT_STATE_T and simply
        /// matches no case; the members carry Description attributes, so readable text such as
        /// "Pre-operational" for 0x7F can be read by reflection.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibNmtGetState")]
        public static extern CO_NMT_STATE_T coNmtGetState();

        /// <summary>
        /// Returns the stored state for nodeId as CO_NMT_STATE_T with no separate error code.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibNmtGetRemoteNodeState")]
        public static extern CO_NMT_STATE_T coNmtGetRemoteNodeState(Byte nodeId);

        /// <summary>
        /// reqState is typed CO_NMT_STATE_T, whose values are 0x04 stopped, 0x05 operational, 0x7F
        /// pre-operational, 0x80 reset node and 0x81 reset comm; master is a BOOL_T flag.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibNmtStateReq")]
        public static extern RET_T coNmtStateReq(Byte node, CO_NMT_STATE_T reqState, BOOL_T master);

        /// <summary>
        /// Takes the same CO_NMT_STATE_T values as coNmtStateReq, without a node number or master
        /// flag.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibNmtLocalStateReq")]
        public static extern RET_T coNmtLocalStateReq(CO_NMT_STATE_T reqState);

        /// <summary>
        /// Returns BOOL_T; compare it with BOOL_T.CO_TRUE.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibNmtNodeIsMaster")]
        public static extern BOOL_T coNmtNodeIsMaster();


        /// <summary> 
        /// @defgroup ID_HEARTBEAT Heart beat service
        /// @ingroup	NMT          Network management
        /// @brief      Heart beat service
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibHbConsumerSet")]
        public static extern RET_T coHbConsumerSet(Byte node, UInt16 hbTime);

        /// <summary>
        /// Takes only the node number; the heartbeat time is given through coHbConsumerSet, whose
        /// hbTime is a UInt16.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibHbConsumerStart")]
        public static extern RET_T coHbConsumerStart(Byte node);


        /// <summary> 
        /// @defgroup ID_GUARDING	Guarding protocol
        /// @ingroup	NMT          Network management
        /// @brief		Guarding protocol
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibGuardingMasterStart")]
        public static extern RET_T coGuardingMasterStart(Byte node);

        /// <summary>
        /// Start and stop each take a single node number and return RET_T.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibGuardingMasterStop")]
        public static extern RET_T coGuardingMasterStop(Byte node);


        /// <summary> 
        /// @defgroup nCANopen.Od Object dictionary
        /// @ingroup	COMM
        /// @brief		Object dictionary
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdGetObj_u32")]
        public static extern RET_T coOdGetObj_u32(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 32)] Byte[] pObj);

        /// <summary>
        /// pObj is pinned and the value is written through its address, so the array must be at
        /// least as large as the value read; if the value is stored as a native 16-bit integer,
        /// BitConverter.ToUInt16(pObj, 0) reads it back in the same machine byte order. The other
        /// typed getters work the same way.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdGetObj_u16")]
        public static extern RET_T coOdGetObj_u16(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] Byte[] pObj);

        [DllImport("canopen", EntryPoint = "coLibOdGetObj_u8")]
        public static extern RET_T coOdGetObj_u8(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pObj);

        [DllImport("canopen", EntryPoint = "coLibOdGetObj_i32")]
        public static extern RET_T coOdGetObj_i32(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 32)] Byte[] pObj);

        [DllImport("canopen", EntryPoint = "coLibOdGetObj_i16")]
        public static extern RET_T coOdGetObj_i16(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] Byte[] pObj);

        [DllImport("canopen", EntryPoint = "coLibOdGetObj_i8")]
        public static extern RET_T coOdGetObj_i8(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pObj);

        /// <summary>
        /// No SizeConst is given here, but for pinned byte arrays passed to native code the
        /// marshaler uses the array as it is, so the caller's allocation is the only bound.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdGetObj_r32")]
        public static extern RET_T coOdGetObj_r32(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray)] Byte[] pObj);

        [DllImport("canopen", EntryPoint = "coLibOdGetObj_u24")]
        public static extern RET_T coOdGetObj_u24(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 24)] Byte[] pObj);

        [DllImport("canopen", EntryPoint = "coLibOdGetObj_u40")]
        public static extern RET_T coOdGetObj_u40(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 40)] Byte[] pObj);

        [DllImport("canopen", EntryPoint = "coLibOdGetObj_u48")]
        public static extern RET_T coOdGetObj_u48(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 48)] Byte[] pObj);

        [DllImport("canopen", EntryPoint = "coLibOdGetObj_u64")]
        public static extern RET_T coOdGetObj_u64(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 64)] Byte[] pObj);

        /// <summary>
        /// The typed setters pass the new value by value, so no buffer is involved; the result is a
        /// RET_T code such as RET_IDX_NOT_FOUND (20) or RET_NO_WRITE_PERM (24).
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdPutObj_u32")]
        public static extern RET_T coOdPutObj_u32(UInt16 index, Byte subIndex, UInt32 newVal);

        [DllImport("canopen", EntryPoint = "coLibOdPutObj_u16")]
        public static extern RET_T coOdPutObj_u16(UInt16 index, Byte subIndex, UInt16 newVal);

        [DllImport("canopen", EntryPoint = "coLibOdPutObj_u8")]
        public static extern RET_T coOdPutObj_u8(UInt16 index, Byte subIndex, Byte newVal);

        [DllImport("canopen", EntryPoint = "coLibOdPutObj_i32")]
        public static extern RET_T coOdPutObj_i32(UInt16 index, Byte subIndex, Int32 newVal);

        [DllImport("canopen", EntryPoint = "coLibOdPutObj_i16")]
        public static extern RET_T coOdPutObj_i16(UInt16 index, Byte subIndex, Int16 newVal);

        /// <summary>
        /// SByte limits the value to -128 to 127 before it reaches native code.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdPutObj_i8")]
        public static extern RET_T coOdPutObj_i8(UInt16 index, Byte subIndex, SByte newVal);

        /// <summary>
        /// The value is passed as a 32-bit IEEE float.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdPutObj_r32")]
        public static extern RET_T coOdPutObj_r32(UInt16 index, Byte subIndex, Single newVal);

        /// <summary>
        /// A 24-bit object holds 0 to 16777215 (0xFFFFFF), but the UInt32 parameter lets larger
        /// values through to the native side, which decides what to do with them.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdPutObj_u24")]
        public static extern RET_T coOdPutObj_u24(UInt16 index, Byte subIndex, UInt32 newVal);

        /// <summary>
        /// A 40-bit object holds 0 to 1099511627775; the UInt64 parameter accepts more, and
        /// handling of the excess is up to the native side.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdPutObj_u40")]
        public static extern RET_T coOdPutObj_u40(UInt16 index, Byte subIndex, UInt64 newVal);

        /// <summary>
        /// A 48-bit object holds 0 to 281474976710655, while the UInt64 parameter can carry values
        /// beyond that.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdPutObj_u48")]
        public static extern RET_T coOdPutObj_u48(UInt16 index, Byte subIndex, UInt64 newVal);

        [DllImport("canopen", EntryPoint = "coLibOdPutObj_u64")]
        public static extern RET_T coOdPutObj_u64(UInt16 index, Byte subIndex, UInt64 newVal);

        /// <summary>
        /// The default value is written through the pinned pDefVal address, in the same way as the
        /// coOdGetObj_* results.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdGetDefaultVal_u32")]
        public static extern RET_T coOdGetDefaultVal_u32(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 32)] Byte[] pDefVal);

        [DllImport("canopen", EntryPoint = "coLibOdGetDefaultVal_u16")]
        public static extern RET_T coOdGetDefaultVal_u16(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] Byte[] pDefVal);

        [DllImport("canopen", EntryPoint = "coLibOdGetDefaultVal_u8")]
        public static extern RET_T coOdGetDefaultVal_u8(UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pDefVal);

        /// <summary>
        /// CO_OBJECT_DESC_T uses sequential layout by default, with a byte, an enum stored as an
        /// int and five ushort fields, so the field order defines the native layout; reordering its
        /// fields changes what the native side reads.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdGetObjAttribute")]
        public static extern UInt16 coOdGetObjAttribute(CO_OBJECT_DESC_T pObjDesc);

        [DllImport("canopen", EntryPoint = "coLibOdGetObjDescPtr")]
        public static extern RET_T coOdGetObjDescPtr(UInt16 index, Byte subIndex, CO_OBJECT_DESC_T pDescPtr);

        /// <summary>
        /// Returns a bare UInt32 size with no RET_T, so a failed lookup cannot be told apart from a
        /// real size through this call.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdGetObjSize")]
        public static extern UInt32 coOdGetObjSize(CO_OBJECT_DESC_T pDesc);

        [DllImport("canopen", EntryPoint = "coLibOdGetObjMaxSize")]
        public static extern UInt32 coOdGetObjMaxSize(CO_OBJECT_DESC_T pDesc);

        /// <summary>
        /// Passes the descriptor by value and the new size as a UInt32, returning RET_T.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdSetObjSize")]
        public static extern RET_T coOdSetObjSize(CO_OBJECT_DESC_T pDesc, UInt32 size);

        /// <summary>
        /// newCobId is passed as a UInt32, so all 32 bits reach the native side unchanged.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdSetCobid")]
        public static extern RET_T coOdSetCobid(UInt16 index, Byte subIndex, UInt32 newCobId);

        /// <summary>
        /// The object keeps the address, so pAddr must point to memory that stays valid for as long
        /// as the object uses it (e.g. from Marshal.StringToHGlobalAnsi).
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdDomainAddrSet")]
        public static extern RET_T coOdDomainAddrSet(UInt16 index, Byte subIndex, IntPtr pAddr, UInt32 size);

        /// <summary>
        /// Has the same index, subindex, address and size shape as coOdDomainAddrSet; pAddr is a
        /// raw unmanaged address, so a managed string must first be copied to unmanaged memory, and
        /// size is not checked against that block here.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdVisStringSet")]
        public static extern RET_T coOdVisStringSet(UInt16 index, Byte subIndex, IntPtr pAddr, UInt32 size);

        /// <summary>
        /// Unlike the other registrations, this one takes a UInt16 and a Byte in addition to the
        /// callback, and the handler itself receives a UInt16 and a Byte and returns RET_T.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_OBJECT_CHANGED")]
        public static extern RET_T coEventRegister_OBJECT_CHANGED(CO_EVENT_OBJECT_CHANGED_FCT_T param1, UInt16 param2, Byte param3);


        /// <summary>
        /// Object dictionary descriptor pointers are implemented as array parameter in order to have a simple method to count the objects.
        /// This module provides the method to expand the object dictionary by a second object dictionary, where the objects
        /// are dynamically allocated. 
        /// If this method is used, the maximum number of objects must be known during compile/configure process.
        /// It is necessary, that the exact amount of objects is counted and increased -  also the objects are not used.
        /// 
        /// The allocation of the object dictionary has to be done by this module.
        /// - allocate memory for object array, must be erased!! by its maximum objects (count by coLibOdGetCounters())
        /// - allocate memory for value array -> maximum objects (count by coLibOdGetCounters())
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibDynOdInit")]
        public static extern RET_T coDynOdInit(UInt16 objCnt, UInt16 u8Cnt, UInt16 u16Cnt, UInt16 u32Cnt, UInt16 i8Cnt, UInt16 i16Cnt, UInt16 i32Cnt, UInt16 u64Cnt);

        /// <summary>
        /// Returns RET_T like coDynOdInit.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibDynOdRelease")]
        public static extern RET_T coDynOdRelease();

        /// <summary>
        /// odType is CO_ODTYPE_T, numbered 0 (VAR), 1 (ARRAY) and 2 (STRUCT); nrOfSubs is a Byte,
        /// so 0 to 255.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibDynOdAddIndex")]
        public static extern RET_T coDynOdAddIndex(UInt16 index, Byte nrOfSubs, CO_ODTYPE_T odType);

        /// <summary>
        /// pVar is a raw address; memory from Marshal.AllocHGlobal is not moved by the garbage
        /// collector, unlike a managed array, which is pinned only during a call. dataType is one
        /// of the CO_DATA_TYPE_T values, passed as its int.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibDynOdAddSubIndex")]
        public static extern RET_T coDynOdAddSubIndex(UInt16 index, Byte subIndex, CO_DATA_TYPE_T dataType, ushort attr, IntPtr pVar);

        /// <summary>
        /// Takes the same raw pVar address as coDynOdAddSubIndex, so the same memory rules apply.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibDynOdSetSubIndexAddr")]
        public static extern RET_T coDynOdSetSubIndexAddr(UInt16 index, Byte subIndex, CO_DATA_TYPE_T dataType, IntPtr pVar);

        [DllImport("canopen", EntryPoint = "coLibDynOdGetObjDescPtr")]
        public static extern RET_T coDynOdGetObjDescPtr(UInt16 index, Byte subIndex, CO_OBJECT_DESC_T pDescPtr);

        /// <summary>
        /// Returns a bare UInt32 size, like coOdGetObjSize.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibDynOdGetObjSize")]
        public static extern UInt32 coDynOdGetObjSize(CO_OBJECT_DESC_T pDesc);


        /// <summary>
        /// Store flag analyzing uses service from object dictionary (not explicit typecast)
        /// - 1017,00 producer heartbeat time
        /// - 1400 examples for rpdo communication parameter
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdGetObjStoreFlagCnt")]
        public static extern UInt32 coOdGetObjStoreFlagCnt();

        /// <summary>
        /// pIndex and pSubIndex are pinned arrays written through their addresses; check the RET_T
        /// result before reading them.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibOdGetObjStoreFlag")]
        public static extern RET_T coOdGetObjStoreFlag(UInt32 idx, [MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] Byte[] pIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pSubIndex);


        /// <summary>
        /// @defgroup   nCANopen.Pdo Process data object service 
        /// @ingroup	COMM
        /// @brief	    Process data object service
        /// </summary>
        [DllImport("canopen", EntryPoint ="coLibPdoTransmitInit")]
        public static extern RET_T coPdoTransmitInit(UInt16 pdoNr, Byte transType, UInt16 inhibit, UInt16 eventTime, Byte syncStartVal, PDO_TR_MAP_TABLE_T mapTable);

        /// <summary>
        /// PDO_REC_MAP_TABLE_T holds one PDO_REC_MAP_ENTRY_T, which has a 16-byte ByValArray, so
        /// the table is copied into native form for the call and nothing is written back.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibPdoReceiveInit")]
        public static extern RET_T coPdoReceiveInit(UInt16 pdoNr, Byte transType, UInt16 inhibit, UInt16 eventTime, PDO_REC_MAP_TABLE_T mapTable);

        [DllImport("canopen", EntryPoint = "coLibPdoNetworkRouting")]
        public static extern RET_T coPdoNetworkRouting();

        /// <summary>
        /// pdoNr is a UInt16 and flags a Byte whose bits are interpreted natively.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibPdoReqNr")]
        public static extern RET_T coPdoReqNr(UInt16 pdoNr, Byte flags);

        [DllImport("canopen", EntryPoint = "coLibPdoReqObj")]
        public static extern RET_T coPdoReqObj(UInt16 index, Byte subIndex, Byte flags);

        /// <summary>
        /// Returns BOOL_T; compare with CO_TRUE.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibPdoObjIsMapped")]
        public static extern BOOL_T coPdoObjIsMapped(UInt16 pdoNr, UInt16 index, Byte subIndex);

        /// <summary>
        /// Names the PDO, the destination node and the object by index and subindex, plus a flags
        /// Byte.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibMPdoReq")]
        public static extern RET_T coMPdoReq(UInt16 pdoNr, Byte dstNode, UInt16 index, Byte subIndex, Byte flags);

        /// <summary>
        /// All three arrays are outputs written through their pinned addresses.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibMPdoGetSamInfo")]
        public static extern RET_T coMPdoGetSamInfo([MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] Byte[] pRIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pRSubIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pRNodeId);

        /// <summary>
        /// Returns a bare UInt32 timestamp and no status code.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibPdoGetTimestamp")]
        public static extern UInt32 coPdoGetTimestamp(UInt16 pdoNr);

        /// <summary>
        /// PDO, PDO_SYNC and PDO_REC_EVENT registrations all take CO_EVENT_PDO_T, whose handler
        /// receives only a UInt16.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_PDO")]
        public static extern RET_T coEventRegister_PDO(CO_EVENT_PDO_T pFunction);

        [DllImport("canopen", EntryPoint = "coLibEventRegister_PDO_SYNC")]
        public static extern RET_T coEventRegister_PDO_SYNC(CO_EVENT_PDO_T pFunction);

        [DllImport("canopen", EntryPoint = "coLibEventRegister_PDO_REC_EVENT")]
        public static extern RET_T coEventRegister_PDO_REC_EVENT(CO_EVENT_PDO_T pFunction);

        /// <summary>
        /// The MPDO handler receives two UInt16 values and a Byte.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_MPDO")]
        public static extern RET_T coEventRegister_MPDO(CO_EVENT_MPDO_T pFunction);

        /// <summary>
        /// The update handler receives a UInt16 and a Byte.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_PDO_UPDATE")]
        public static extern RET_T coEventRegister_PDO_UPDATE(CO_EVENT_PDO_UPDATE_T pFunction);


        /// <summary> 
        /// @defgroup	ID_SDO_SERVICE	SDO services
        /// @ingroup	nCANopen.Sdo    Service data object service
        /// @brief		SDO services
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoServerInit")]
        public static extern RET_T coSdoServerInit(Byte param1);

        /// <summary>
        /// Read and write registrations share CO_EVENT_SDO_SERVER_T; the handler's RET_T return is
        /// passed back to native code.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_SDO_SERVER_READ")]
        public static extern RET_T coEventRegister_SDO_SERVER_READ(CO_EVENT_SDO_SERVER_T pFunction);

        [DllImport("canopen", EntryPoint = "coLibEventRegister_SDO_SERVER_WRITE")]
        public static extern RET_T coEventRegister_SDO_SERVER_WRITE(CO_EVENT_SDO_SERVER_T pFunction);

        /// <summary>
        /// The check-write handler gets an eight-element managed array built from the native
        /// pointer and returns RET_T.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_SDO_SERVER_CHECK_WRITE")]
        public static extern RET_T coEventRegister_SDO_SERVER_CHECK_WRITE(CO_EVENT_SDO_SERVER_CHECK_WRITE_T pFunction);

        [DllImport("canopen", EntryPoint = "coLibEventRegister_SDO_SERVER_DOMAIN_WRITE")]
        public static extern RET_T coEventRegister_SDO_SERVER_DOMAIN_WRITE(CO_EVENT_SDO_SERVER_DOMAIN_WRITE_T pFunction);

        /// <summary>
        /// The domain-read handler returns nothing, unlike the domain-write handler registered
        /// above.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_SDO_SERVER_DOMAIN_READ")]
        public static extern RET_T coEventRegister_SDO_SERVER_DOMAIN_READ(CO_EVENT_SDO_SERVER_DOMAIN_READ_T pFunction);

        /// <summary>
        /// The parameter is a Byte, as for coSdoServerInit.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoClientInit")]
        public static extern RET_T coSdoClientInit(Byte param1);

        /// <summary>
        /// The native side receives only pData's address, so dataLen is its only bound; keep
        /// dataLen no larger than pData.Length. numeric is a UInt16 and timeout a UInt32.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoRead")]
        public static extern RET_T coSdoRead(Byte sdoNr, UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pData, UInt32 dataLen, UInt16 numeric, UInt32 timeout);

        /// <summary>
        /// Same buffer rule as coSdoRead: dataLen must not exceed the length of the pinned pData
        /// array.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoWrite")]
        public static extern RET_T coSdoWrite(Byte sdoNr, UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pData, UInt32 dataLen, UInt16 numeric, UInt32 timeout);

        /// <summary>
        /// pFunction is a per-call callback that the delegate type describes as being called after
        /// the transfer finishes, so the delegate must stay referenced until then; nbrMsg and
        /// pFctPara are passed through unchanged.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoDomainWrite")]
        public static extern RET_T coSdoDomainWrite(Byte sdoNr, UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pData, UInt32 dataLen, UInt32 timeout, UInt32 nbrMsg, CO_EVENT_SDO_CLIENT_DOMAIN_WRITE_T pFunction, IntPtr pFctPara);

        /// <summary>
        /// write is a BOOL_T choosing the direction; pFct receives an IntPtr and a UInt32 result,
        /// and must stay referenced until it has been called.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoQueueAddTransfer")]
        public static extern RET_T coSdoQueueAddTransfer(BOOL_T write, Byte sdoNr, UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pData, UInt32 dataLen, CO_SDO_QUEUE_IND_T pFct, IntPtr pFctPara, UInt32 timeOut);

        /// <summary>
        /// Moves data between a remote index and subindex and a local index and subindex, so no
        /// managed buffer is involved.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoQueueAddOdTransfer")]
        public static extern RET_T coSdoQueueAddOdTransfer(BOOL_T write, Byte sdoNr, UInt16 remoteIndex, Byte remoteSubIndex, UInt16 localIndex, Byte localSubIndex, CO_SDO_QUEUE_IND_T pFct, IntPtr pFctPara, UInt32 timeOut);

        /// <summary>
        /// Returns the queue size as a bare UInt32.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoQueueGetActualSize")]
        public static extern UInt32 coSdoQueueGetActualSize();

        [DllImport("canopen", EntryPoint = "coLibSdoReadSeg")]
        public static extern RET_T coSdoReadSeg(Byte sdoNr, UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pData, UInt32 dataLen, UInt16 numeric, UInt32 timeout);

        [DllImport("canopen", EntryPoint = "coLibSdoWriteSeg")]
        public static extern RET_T coSdoWriteSeg(Byte sdoNr, UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pData, UInt32 dataLen, UInt16 numeric, UInt32 timeout);

        /// <summary>
        /// errorReason is a RET_T value handed to the native side.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoClientAbortTransfer")]
        public static extern RET_T coSdoClientAbortTransfer(Byte sdoNr, RET_T errorReason);
        
        [DllImport("canopen", EntryPoint = "coLibEventRegister_SDO_CLIENT_READ")]
        public static extern RET_T coEventRegister_SDO_CLIENT_READ(CO_EVENT_SDO_CLIENT_READ_T pFunction);
        
        [DllImport("canopen", EntryPoint = "coLibEventRegister_SDO_CLIENT_WRITE")]
        public static extern RET_T coEventRegister_SDO_CLIENT_WRITE(CO_EVENT_SDO_CLIENT_WRITE_T pFunction);

        /// <summary>
        /// Each delegate instance gets its own native function pointer; if the native side matches
        /// registrations by pointer, unregistering needs the same instance that was registered, not
        /// a new delegate for the same method.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventUnregister_SDO_CLIENT_READ")]
        public static extern RET_T coEventUnregister_SDO_CLIENT_READ(CO_EVENT_SDO_CLIENT_READ_T pFunction);
        
        [DllImport("canopen", EntryPoint = "coLibEventUnregister_SDO_CLIENT_WRITE")]
        public static extern RET_T coEventUnregister_SDO_CLIENT_WRITE(CO_EVENT_SDO_CLIENT_WRITE_T pFunction);

        /// <summary>
        /// The caller passes a RET_T result into native code for the given SDO number;
        /// coSdoServerWriteIndCont has the same shape.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoServerReadIndCont")]
        public static extern RET_T coSdoServerReadIndCont(Byte sdoNr, RET_T result);

        [DllImport("canopen", EntryPoint = "coLibSdoServerWriteIndCont")]
        public static extern RET_T coSdoServerWriteIndCont(Byte sdoNr, RET_T result);

        /// <summary>
        /// Adds a network and a node number in front of the usual index, subindex and buffer
        /// arguments; the dataLen rule of coSdoRead applies.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoNetworkRead")]
        public static extern RET_T coSdoNetworkRead(Byte sdoNr, UInt16 network, Byte node, UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pData, UInt32 dataLen, UInt16 numeric, UInt32 timeout);

        [DllImport("canopen", EntryPoint = "coLibSdoNetworkWrite")]
        public static extern RET_T coSdoNetworkWrite(Byte sdoNr, UInt16 network, Byte node, UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pData, UInt32 dataLen, UInt16 numeric, UInt32 timeout);

        /// <summary>
        /// Combines the queue callback of coSdoQueueAddTransfer with the network and node
        /// addressing of coSdoNetworkRead.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoQueueAddNetworkTransfer")]
        public static extern RET_T coSdoQueueAddNetworkTransfer(BOOL_T write, Byte sdoNr, UInt16 networkNr, Byte nodeNr, UInt16 index, Byte subIndex, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pData, UInt32 dataLen, CO_SDO_QUEUE_IND_T pFct, IntPtr pFctPara, UInt32 timeOut);

        /// <summary>
        /// The CAN message is passed as a by-value copy together with the UInt16 sdoSpec.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSdoServerApplAnswer")]
        public static extern RET_T coSdoServerApplAnswer(UInt16 sdoSpec, CO_CAN_REC_MSG_T pCanMsg);


        /// <summary> 
        /// @defgroup   nCANopen.Sleep Sleep mode
        /// @ingroup	CAND
        /// @brief		Sleep mode
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSleepModeStart")]
        public static extern void coSleepModeStart(UInt16 waitTime);

        /// <summary>
        /// The sleep handler receives a CO_SLEEP_MODE_T, numbered 0 (CHECK) to 5 (REQUEST_SLEEP),
        /// and a Byte, and returns a Byte to native code.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_SLEEP")]
        public static extern RET_T coEventRegister_SLEEP(CO_EVENT_SLEEP_T pFunction);

        /// <summary>
        /// Returns BOOL_T; compare with CO_TRUE.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSleepModeActive")]
        public static extern BOOL_T coSleepModeActive();

        [DllImport("canopen", EntryPoint = "coLibSleepModeCheck")]
        public static extern void coSleepModeCheck(UInt16 waitTime);

        /// <summary>
        /// Awake and wake-up take the same four arguments in the same order: BOOL_T master, status,
        /// reason and a UInt16 repeatTime.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSleepAwake")]
        public static extern void coSleepAwake(BOOL_T master, Byte status, Byte reason, UInt16 repeatTime);


        [DllImport("canopen", EntryPoint = "coLibSleepWakeUp")]
        public static extern void coSleepWakeUp(BOOL_T master, Byte status, Byte reason, UInt16 repeatTime);

        [DllImport("canopen", EntryPoint = "coLibSleepRequestSleep")]
        public static extern void coSleepRequestSleep();


        /// <summary> 
        /// @defgroup   nCANopen.Srd Safety related data
        /// @ingroup	COMM
        /// @brief	    Safety related data
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSrdRequestRegister")]
        public static extern RET_T coSrdRequestRegister(CO_SRD_REQ_TYPE_T reqType, Byte sdoClientChannel, UInt32 timeOut);

        /// <summary>
        /// reqType for coSrdRequestRegister is CO_SRD_REQ_TYPE_T, whose values are 1 (NORMAL) and 3
        /// (ALL_SDOS), not a contiguous range.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSrdReleaseRegister")]
        public static extern RET_T coSrdReleaseRegister(UInt32 timeOut);

        [DllImport("canopen", EntryPoint = "coLibSrdRequestConnection")]
        public static extern RET_T coSrdRequestConnection(Byte sdoClientChannel, Byte remoteNodeId, UInt32 timeOut);

        [DllImport("canopen", EntryPoint = "coLibSrdReleaseConnection")]
        public static extern RET_T coSrdReleaseConnection(Byte sdoClientChannel, Byte remoteNodeId, UInt32 timeOut);




        /// <summary>
        /// The SRD handler receives a CO_SRD_RESULT_T, numbered 0 (SUCCESS) to 4
        /// (NODE_REQUEST_SUCCESS), and a Byte error code.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_SRD")]
        public static extern RET_T coEventRegister_SRD(CO_EVENT_SRD_T pFunction);

        [DllImport("canopen", EntryPoint = "coLibSrdInit")]
        public static extern RET_T coSrdInit();


        /// <summary> 
        /// @defgroup   nCANopen.Store control values
        /// @ingroup	COMM
        /// @brief	    Store control values
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_LOAD_PARA")]
        public static extern RET_T coEventRegister_LOAD_PARA(CO_EVENT_STORE_T pFunction);

        /// <summary>
        /// Load, save and clear registrations share CO_EVENT_STORE_T; the handler gets a subIndex
        /// and returns RET_T, where RET_ERROR_STORE (84) is one of the defined codes.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_SAVE_PARA")]
        public static extern RET_T coEventRegister_SAVE_PARA(CO_EVENT_STORE_T pFunction);

        [DllImport("canopen", EntryPoint = "coLibEventRegister_CLEAR_PARA")]
        public static extern RET_T coEventRegister_CLEAR_PARA(CO_EVENT_STORE_T pFunction);


        /// <summary> 
        /// @defgroup   nCANopen.Sync Synchronisation service
        /// @ingroup	COMM
        /// @brief	    Synchronisation service
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibSyncInit")]
        public static extern RET_T coSyncInit(UInt32 cobId);

        /// <summary>
        /// The SYNC handler and the SYNC_FINISHED handler each receive a single Byte.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_SYNC")]
        public static extern RET_T coEventRegister_SYNC(CO_EVENT_SYNC_T pFunction);

        [DllImport("canopen", EntryPoint = "coLibEventRegister_SYNC_FINISHED")]
        public static extern RET_T coEventRegister_SYNC_FINISHED(CO_EVENT_SYNC_FINISHED_T pFunction);


        /// <summary> 
        /// @defgroup   nCANopen.Time Time service
        /// @ingroup	COMM
        /// @brief		Time service
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibTimeWriteReq")]
        public static extern RET_T coTimeWriteReq([MarshalAs(UnmanagedType.Struct)] out CO_TIME_T pTimeData);

        /// <summary>
        /// producer and consumer are separate BOOL_T flags, as for coGfcInit.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibTimeInit")]
        public static extern RET_T coTimeInit(BOOL_T producer, BOOL_T consumer);

        /// <summary>
        /// The time handler receives a CO_TIME_T by reference, with msec as a UInt32 and days as a
        /// ushort.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibEventRegister_TIME")]
        public static extern RET_T coEventRegister_TIME(CO_EVENT_TIME_T pFunction);


        /// <summary> 
        /// @defgroup   nCANopen.Timer Timer Service
        /// @ingroup	COMM
        /// @brief		Timer Service
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibTimerInit")]
        public static extern void coTimerInit(UInt32 timerVal);

        /// <summary>
        /// pFct is marshaled to a function pointer and must stay referenced while the timer can
        /// still fire; timerAttributes is one of four CO_TIMER_ATTR_T values, 0 to 3.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibTimerStart")]
        public static extern RET_T coTimerStart(CO_TIMER_T pTimer, UInt32 timerTime, CO_TIMER_FCT_T pFct, IntPtr pData, CO_TIMER_ATTR_T timerAttributes);

        [DllImport("canopen", EntryPoint = "coLibTimerStop")]
        public static extern RET_T coTimerStop(CO_TIMER_T pTimer);

        /// <summary>
        /// Returns BOOL_T for the given timer object; compare with CO_TRUE.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibTimerIsActive")]
        public static extern BOOL_T coTimerIsActive(CO_TIMER_T pTimer);

        /// <summary>
        /// Takes and returns nothing; any tick counting happens inside the native library.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibTimerTick")]
        public static extern void coTimerTick();

        /// <summary>
        /// Changes only the attribute, using the same four CO_TIMER_ATTR_T values as coTimerStart.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibTimerAttrChange")]
        public static extern void coTimerAttrChange(CO_TIMER_T pTimer, CO_TIMER_ATTR_T timerAttributes);


        /// <summary> 
        /// @defgroup   nCANopen.User User service
        /// @ingroup	COMM
        /// @brief		User service
        /// @{
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibUserInitTransmitMessage")]
        public static extern RET_T coUserInitTransmitMessage(UInt16 msgNr, UInt32 canId, Byte dataLen);

        /// <summary>
        /// pRecFct is kept as a native function pointer for received messages, so it must stay
        /// referenced; its handler gets an eight-element managed array built from the native
        /// pointer.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibUserInitReceiveMessage")]
        public static extern RET_T coUserInitReceiveMessage(UInt16 msgNr, UInt32 canId, Byte dataLen, CO_EVENT_USER_T pRecFct);

        /// <summary>
        /// The native call sees only pData's address, not its length, so the array must be at least
        /// as long as the data the native side reads for msgNr.
        /// </summary>
        [DllImport("canopen", EntryPoint = "coLibUserTransmitMessage")]
        public static extern RET_T coUserTransmitMessage(UInt16 msgNr, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] Byte[] pData);
    }
}
