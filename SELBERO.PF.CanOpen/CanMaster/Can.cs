/*
 * Drives a CANopen master through the native nCANopen stack. CanHardwareConnect claims the one
 * process-wide hardware slot, initialises the stack, registers the event handlers and starts a
 * high-priority thread that keeps running coCommTask. SDO, NMT, LSS and object-dictionary requests
 * are issued under m_LockObject and finish asynchronously: a registered handler fills m_SDOState
 * or the m_LSS* fields, and the caller polls those fields until they are set or twice the timeout
 * has passed. Only one SDO transfer runs at a time, and the single SDO client channel is
 * re-pointed only when the target node changes. NodeConnect makes a node operational, maps its
 * first transmit PDO into one of sixteen local slots and registers it as an emergency producer,
 * after which PDO events copy the received bytes into that slot. Most public operations report
 * failure by returning an Exception instead of throwing it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using SELBERO.DTM.Exceptions;
using SELBERO.DTM.General;
using SELBERO.DTM.General.ExtensionMethods;
using SELBERO.PF.CanOpen.Dtm.Communication;
using SELBERO.PF.CanOpen.Dtm.Communication.CanMaster;
using SELBERO.PF.CANJ1939.DTM.Communication.CanMaster;
using SELBERO.PF.CANJ1939.DTM.Communication.CanMaster.Exceptions;
using SELBERO.PROTOCOL.CAN.Cmds;
using nCANopen;
using static nCANopen.CANopen;

namespace CanMaster
{
    internal class Can
    {
        /// <summary>
        /// Heartbeat consumer time passed to coHbConsumerSet for every node ID except the master's
        /// during CanHardwareConnect.
        /// </summary>
        private const ushort CSECONDARYDEVICEHEARTBEATTIME = 1200;
        /// <summary>
        /// Capacity of the receive buffer for one SDO upload. coSdoRead is told that this many
        /// bytes fit, and m_SDOState.Size bytes are then copied out of it.
        /// </summary>
        private const uint MAX_DATA_LENGTH = 400;

        /// <summary>
        /// Serialises calls into the native stack between caller threads and the executor thread,
        /// which holds it while running coCommTask. It also guards the check-and-set of
        /// m_SDOTransferActive.
        /// </summary>
        private readonly object m_LockObject = new object();
        /// <summary>
        /// Set only as the last step of a successful CanHardwareConnect and cleared by
        /// CanHardwareDisconnect. The SDO, LSS and PDO read entry points refuse to run while it is
        /// false.
        /// </summary>
        private bool m_Connected;

        private Thread m_CanExecuteThread;
        /// <summary>
        /// Node the SDO client channel currently addresses. 0 means none, so the next transfer
        /// always rewrites the COB-IDs.
        /// </summary>
        private byte m_CurrentSDONodeId;
        /// <summary>
        /// True from the moment one SDO read or write claims the channel until its finally block
        /// runs. A second caller gets an error instead of waiting.
        /// </summary>
        private bool m_SDOTransferActive;
        /// <summary>
        /// Written by the SDO read and write handlers on the stack side. Callers set it to null
        /// just before each request, so the polling loop only sees a result that arrived after that
        /// request.
        /// </summary>
        private SDOState m_SDOState;

        /// <summary>
        /// Last confirmed LSS service, or null. Callers reset it before each LSS request, and
        /// LSSWaitService polls it to detect completion.
        /// </summary>
        private CO_LSS_MASTER_SERVICE_T? m_LSSService;
        private ushort m_LSSErrorCode;
        private byte m_LSSErrorSpec;
        /// <summary>
        /// Identity bytes from the last LSS event. The scan methods read four 32-bit values from
        /// offsets 0, 4, 8 and 12.
        /// </summary>
        private byte[] m_LSSIdentity;

        /// <summary>
        /// Optional consumers for node-state, log, bus-state and emergency events. They are set
        /// only by the four-argument constructor, and every use checks for null.
        /// </summary>
        private Action<byte, CO_ERRCTRL_T, CO_NMT_STATE_T> m_NodeStateCallback;
        private Action<string> m_LogCallback;
        private Action<CO_CAN_STATE_T> m_BusStateCallback;
        private Action<EMCYItem> m_EMCYCallback;

        /// <summary>
        /// Delegates handed to the native event registration. Storing them in fields keeps them
        /// reachable for as long as this object lives, so the stack keeps a valid callback.
        /// </summary>
        private CO_EVENT_ERRCTRL_T m_ERRCTRLCallback;
        private CO_EVENT_EMCY_CONS_T m_EMCY_CONSCallback;
        private CO_EVENT_SDO_CLIENT_READ_T m_SDO_CLIENT_READCallback;
        private CO_EVENT_SDO_CLIENT_WRITE_T m_SDO_CLIENT_WRITECallback;
        private CO_EVENT_PDO_T m_PDOCallback;
        private CO_EVENT_LSS_MASTER_T m_LSS_MASTERCallback;
        private CO_EVENT_CAN_STATE_T m_CanStateCallback;

        /// <summary>
        /// Default SDO and LSS timeout. CanHardwareConnect clamps it to 0..60000 before the ushort
        /// cast, and the polling loops treat it as milliseconds.
        /// </summary>
        private ushort m_Timeout;
        /// <summary>
        /// Sixteen PDO receive slots. A NodeId of 0 marks a slot as free. The list itself is the
        /// lock for claiming, freeing and looking up slots.
        /// </summary>
        private List<PDOItem> m_PDOItemList;

        public Can()
        {
            ConsoleDebugOutput = false;

            // The handlers are bound here, before any registration, so the delegate fields are
            // never null when CanHardwareConnect passes them to the stack.
            m_ERRCTRLCallback = CanOpen_ERRCTRL;
            m_EMCY_CONSCallback = CanOpen_EMCY_CONSUMER;
            m_SDO_CLIENT_READCallback = CanOpen_SDO_CLIENT_READ;
            m_SDO_CLIENT_WRITECallback = CanOpen_SDO_CLIENT_WRITE;
            m_PDOCallback = CanOpen_PDO;
            m_LSS_MASTERCallback = CanOpen_LSS_MASTER;
            m_CanStateCallback = CanOpen_CAN_STATE;

            m_PDOItemList = new List<PDOItem>();
            // Sixteen PDO slots; PDOIndex runs from 0 to 15 and selects 0x1400/0x1600/0x2000 plus
            // the index.
            for (var x = 0; x < 16; x++)
                m_PDOItemList.Add(new PDOItem(x));
        }

        /// <summary>
        /// Chains to the parameterless constructor, so handlers and PDO slots exist before the
        /// callbacks are stored. Any of the four callbacks may be null.
        /// </summary>
        public Can(Action<byte, CO_ERRCTRL_T, CO_NMT_STATE_T> nodestatecallback,
            Action<CO_CAN_STATE_T> busstatecallback, Action<EMCYItem> emcycallback, Action<string> logcallback) : this()
        {
            m_NodeStateCallback = nodestatecallback;
            m_LogCallback = logcallback;
            m_EMCYCallback = emcycallback;
            m_BusStateCallback = busstatecallback;
        }

        public bool ConsoleDebugOutput { get; set; }

        /// <summary>
        /// Claims the hardware for the whole process, because the flag and lock are static and so
        /// shared by every instance and by GetHardwareIds' temporary open. It returns the error
        /// instead of throwing it. m_HardwareOpen becomes true only if codrvHardwareInit succeeds.
        /// A second open while the flag is set yields ExceptionCanHardwareAlreadyInUse.
        /// </summary>
        private static Exception OpenHardware()
        {
            Exception exception = null;

            lock (m_HardwareLockObject)
            {
                if (!m_HardwareOpen)
                {
                    try
                    {
                        CANopen.codrvHardwareInit();
                        m_HardwareOpen = true;
                    }
                    catch (Exception e)
                    {
                        exception = e;
                    }
                }
                else
                {
                    exception = new ExceptionCanHardwareAlreadyInUse();
                }
            }

            return exception;
        }

        /// <summary>
        /// Does nothing unless the hardware is marked open. The flag is cleared before
        /// deinitialising, and any deinit exception is swallowed, so the slot counts as free either
        /// way.
        /// </summary>
        private static void CloseHardware()
        {
            lock (m_HardwareLockObject)
            {
                if (m_HardwareOpen)
                {
                    m_HardwareOpen = false;
                    try
                    {
                        CANopen.codrvCanDeinit();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Converts a stack return code into control flow. RET_OK returns. Both timeout codes
        /// become ExceptionCommTimeout, which is the type the retry loops in PDOStart and EMCYStart
        /// recognise. Every other code becomes ExceptionCanFunctionError carrying the function
        /// names and the code.
        /// </summary>
        private void CheckError(RET_T ret, string function, string detailfunction)
        {
            switch (ret)
            {
                case RET_T.RET_OK:
                {
                    return;
                }
                case RET_T.RET_SDO_TIMEOUT:
                case RET_T.RET_TIMEOUT:
                {
                    throw new ExceptionCommTimeout("Function: " + function + "->" + detailfunction + " error: " + ret.ToString());
                }
                default:
                {
                    throw new ExceptionCanFunctionError(function, detailfunction, ret);
                }
            }
        }

        private void OnLog(string text)
        {
            if(m_LogCallback != null)
                m_LogCallback(text);
        }

        /// <summary>
        /// Runs the setup in a fixed order: claim hardware, set the master node ID, open the
        /// device, initialise the stack and timer, register all handlers, add heartbeat consumers,
        /// enable CAN, broadcast a communication reset, then start the executor thread. Any failure
        /// throws into the catch, which disables CAN if it was enabled and releases the hardware.
        /// The error is returned, and m_Connected stays false.
        /// </summary>
        public Exception CanHardwareConnect(string hardwareId, ushort bitrate, int timeout, byte masternodeid)
        {
            Exception exception = null;
            bool hardwareopen = false;
            bool canenable = false;

            try
            {
                // Thrown before the hardware is touched, so hardwareopen is still false and the
                // catch leaves the existing connection's hardware alone.
                if (m_Connected) throw new ExceptionCanConnectError(enumCanConnectError.AlreadyConnected);
                var opex = OpenHardware();
                if (opex != null) throw opex;
                hardwareopen = true;
                // The master node ID is set before coCanOpenStackInit, so the stack starts with
                // it.
                CANopen.coSetNodeID(masternodeid);

                if (CANopen.codrvCanInitWithDev(Marshal.StringToHGlobalAnsi(hardwareId), bitrate) != RET_T.RET_OK)
                    throw new ExceptionCanConnectError(enumCanConnectError.ERROR_INIT_WITH_DEV);
                if (CANopen.coCanOpenStackInit(null) != RET_T.RET_OK) throw new ExceptionCanConnectError(enumCanConnectError.ERROR_STACK_INIT);
                if (CANopen.codrvTimerSetup(10000) != RET_T.RET_OK) throw new ExceptionCanConnectError(enumCanConnectError.ERROR_TIMER_SETUP);
                if (CANopen.coEventRegister_ERRCTRL(m_ERRCTRLCallback) != RET_T.RET_OK) throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_ERRCTRL);
                if (CANopen.coEventRegister_EMCY_CONSUMER(m_EMCY_CONSCallback) != RET_T.RET_OK) throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_EMCY);
                if (CANopen.coEventRegister_SDO_CLIENT_READ(m_SDO_CLIENT_READCallback) != RET_T.RET_OK) throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_CL_READ);
                if (CANopen.coEventRegister_SDO_CLIENT_WRITE(m_SDO_CLIENT_WRITECallback) != RET_T.RET_OK) throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_CL_WRITE);
                if (CANopen.coEventRegister_PDO(m_PDOCallback) != RET_T.RET_OK) throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_PDO);
                if (CANopen.coEventRegister_LSS_MASTER(m_LSS_MASTERCallback) != RET_T.RET_OK) throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_LSS);
                if (CANopen.coEventRegister_CAN_STATE(m_CanStateCallback) != RET_T.RET_OK) throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_CANSTATE);

                // Adds a heartbeat consumer for each node ID from 1 to 127, skipping the master's
                // own ID. HBCheckStart returns errors instead of throwing, so a failure here only
                // shows up in its log line.
                for (byte x = 1; x < 128; x++)
                {
                    if (x != masternodeid) HBCheckStart(x);
                }

                if (CANopen.codrvCanEnable() != RET_T.RET_OK) throw new ExceptionCanConnectError(enumCanConnectError.ERROR_ENABLE_CAN);
                canenable = true;

                // NMT node ID 0 addresses every node, so all nodes on the bus are asked to reset
                // communication.
                CANopen.coNmtStateReq(0, CO_NMT_STATE_T.CO_NMT_STATE_RESET_COMM, BOOL_T.CO_FALSE);

                // Without this thread coCommTask never runs, so no handler fires and every SDO or
                // LSS wait ends in a timeout.
                m_CanExecuteThread = new Thread(CanStackExecutor);
                m_CanExecuteThread.Priority = ThreadPriority.Highest;
                m_CanExecuteThread.Start();

                // Out-of-range values fall back to the maximum, so the ushort cast cannot
                // truncate. For example, -1 and 70000 both become 60000, while 500 stays 500.
                if (timeout < 0 || timeout > 60000) timeout = 60000;
                m_Timeout = (ushort)timeout;

                // Set last, so a connection that failed part-way never reports itself as
                // connected.
                m_Connected = true;
            }
            catch (Exception e)
            {
                // True only after this call's own OpenHardware succeeded, so a failure never
                // releases hardware held by another instance.
                if(hardwareopen)
                {
                    if (canenable) CANopen.codrvCanDisable();
                    CloseHardware();
                }

                exception = e;
            }

            return exception;
        }

        /// <summary>
        /// Returns at once when not connected. Otherwise it stops the executor thread, disables
        /// CAN, releases the hardware and frees all PDO slots.
        /// </summary>
        public void CanHardwareDisconnect()
        {
            if (!m_Connected) return;
            // The executor is stopped before codrvCanDisable, so coCommTask is no longer running
            // while the driver shuts down.
            m_CanExecuteThread.Abort();
            CANopen.codrvCanDisable();
            if (m_Connected) CloseHardware();
            // Slots are freed under the same lock that PDOStart and CanOpen_PDO use.
            lock(m_PDOItemList)
            {
                foreach (var item in m_PDOItemList)
                    item.NodeId = 0;
            }

            // The next connect initialises the stack afresh, so the SDO client COB-IDs are set again.
            m_CurrentSDONodeId = 0;
            m_Connected = false;
        }

        /// <summary>
        /// Only a failed NMT operational request is returned. Failures of PDOStart or EMCYStart are
        /// appended to the log line, and the method still returns null.
        /// </summary>
        public Exception NodeConnect(byte nodeid)
        {
            Exception exception = null;
            string debug = "CONNECTNODE: " + nodeid.ToString();

            try
            {
                exception = NMTStateRequest(nodeid, CO_NMT_STATE_T.CO_NMT_STATE_OPERATIONAL);
                if (exception != null)
                    throw exception;

                var pdoex = PDOStart(nodeid);
                if (pdoex != null)
                    debug += " PDO START failed: " + pdoex.Message;
                var emcyex = EMCYStart(nodeid);
                if(emcyex != null)
                    debug += "  EMCY START failed: " + emcyex.Message;
            }
            catch(Exception e)
            {
                exception = e;
                debug += "-> Error: " + e.Message;
            }

            OnLog(debug);

            return exception;
        }

        /// <summary>
        /// Runs all three steps even if earlier ones fail. Their errors are only logged, so the
        /// returned exception is non-null only if something throws instead of returning its error.
        /// </summary>
        public Exception NodeDisconnect(byte nodeid)
        {
            Exception exception = null;
            string debug = "DISCONNECTNODE: " + nodeid.ToString();

            try
            {
                var nmtex = NMTStateRequest(nodeid, CO_NMT_STATE_T.CO_NMT_STATE_PREOP);
                if (nmtex != null)
                    debug += " NMT STATE PREOP failed: " + nmtex.Message;
                var pdoex = PDOStop(nodeid);
                if (pdoex != null)
                    debug += " PDO STOP failed: " + pdoex.Message;
                var emcyex = EMCYStop(nodeid);
                if (emcyex != null)
                    debug += "  EMCY STOP failed: " + emcyex.Message;
            }
            catch (Exception e)
            {
                exception = e;
                debug += "-> Error: " + e.Message;
            }

            OnLog(debug);

            return exception;
        }

        /// <summary>
        /// Returns 0 for null or fewer than four bytes and ignores any bytes past the fourth.
        /// BitConverter uses machine byte order, so on a little-endian machine { 0x01, 0x00, 0x00,
        /// 0x00 } gives 1.
        /// </summary>
        public static uint ByteArrayToU32(byte[] response)
        {
            uint responsedata = 0;
            if (response != null && response.Length >= 4)
                responsedata = BitConverter.ToUInt32(response, 0);

            return responsedata;
        }

        /// <summary>
        /// Writes to the master's own local object dictionary, not to a remote node. This is how
        /// PDOStart and EMCYStart configure the local receive side.
        /// </summary>
        public Exception PutObjectU8(ushort index, byte subindex, byte data)
        {
            Exception exception = null;
            string debug = "PUTOBJ: Index: 0x" + index.ToString("X") + " Sub: " + subindex.ToString() + " Data: 0x" + data.ToString("X2") + "/" + data.ToString();

            var valhandle = GCHandle.Alloc(data);
            try
            {

                lock (m_LockObject)
                {
                    var ret = CANopen.coOdPutObj_u8(index, subindex, data);
                    CheckError(ret, "PutObjectU8", "coOdPutObj_u8");
                }

                debug += "-> Done";
            }
            catch (Exception e)
            {
                exception = e;
                debug += "-> Error: " + e.Message;
            }
            finally
            {
                valhandle.Free();
            }

            OnLog(debug);

            return exception;
        }

        public Exception PutObjectU32(ushort index, byte subindex, uint data)
        {
            Exception exception = null;
            string debug = "PUTOBJ: Index: 0x" + index.ToString("X") + " Sub: " + subindex.ToString() + " Data: 0x" + data.ToString("X8") + "/" + data.ToString();

            var valhandle = GCHandle.Alloc(data);
            try
            {

                lock (m_LockObject)
                {
                    var ret = CANopen.coOdPutObj_u32(index, subindex, data);
                    CheckError(ret, "PutObjectU32", "coOdPutObj_u32");
                }

                debug += "-> Done";
            }
            catch (Exception e)
            {
                exception = e;
                debug += "-> Error: " + e.Message;
            }
            finally
            {
                valhandle.Free();
            }

            OnLog(debug);

            return exception;
        }

        /// <summary>
        /// Converts the first four bytes with ByteArrayToU32 before writing, so an array shorter
        /// than four bytes writes 0.
        /// </summary>
        public Exception PutObjectU32(ushort index, byte subindex, byte[] data)
        {
            Exception exception = null;
            string debug = "PUTOBJ: Index: 0x" + index.ToString("X") + " Sub: " + subindex.ToString() + " Data: " + data.ByteToHexString();

            var pdata = ByteArrayToU32(data);
            var valhandle = GCHandle.Alloc(pdata);
            try
            {

                lock (m_LockObject)
                {
                    var ret = CANopen.coOdPutObj_u32(index, subindex, pdata);
                    CheckError(ret, "PutObjectU32", "coOdPutObj_u32");
                }

                debug += "-> Done";
            }
            catch (Exception e)
            {
                exception = e;
                debug += "-> Error: " + e.Message;
            }
            finally
            {
                valhandle.Free();
            }

            OnLog(debug);

            return exception;                    
        }

        /// <summary>
        /// Points SDO client channel sdonr at a node by writing its client parameter object 0x1280
        /// + sdonr - 1. Sub 1 receives 0x600 + node and sub 2 receives 0x580 + node. For example,
        /// node 5 on channel 1 writes 0x605 and 0x585 into 0x1280. Nothing is written when the node
        /// is unchanged. On failure the cached node is reset to 0, so the next call retries the
        /// write.
        /// </summary>
        private Exception SDOSelectNodeId(byte nodeid, byte sdonr)
        {
            Exception exception = null;

            try
            {
                if (m_CurrentSDONodeId != nodeid)
                {
                    m_CurrentSDONodeId = nodeid;
                    lock (m_LockObject)
                    {
                        var ret = CANopen.coOdSetCobid((ushort)(0x1280 + sdonr - 1), 1, Convert.ToUInt32(0x0600 + nodeid));
                        CheckError(ret, "SDOSelectNodeId", "coOdSetCobid 1");
                        ret = CANopen.coOdSetCobid((ushort)(0x1280 + sdonr - 1), 2, Convert.ToUInt32(0x0580 + nodeid));
                        CheckError(ret, "SDOSelectNodeId", "coOdSetCobid 2");
                    }
                }
            }
            catch (Exception e)
            {
                exception = e;
            }

            if (exception != null)
                m_CurrentSDONodeId = 0;

            return exception;
        }

        /// <summary>
        /// Uses the connection timeout and always logs.
        /// </summary>
        public Exception SDOReadData(byte nodeid, ushort index, byte subindex, out byte[] data)
        {
            return SDOReadData(nodeid, index, subindex, true, out data, m_Timeout);
        }

        public Exception SDOReadData(byte nodeid, ushort index, byte subindex, bool verbose, out byte[] data)
        {
            return SDOReadData(nodeid, index, subindex, verbose, out data, m_Timeout);
        }

        /// <summary>
        /// Claims the single transfer slot, selects the node, starts coSdoRead, then polls
        /// m_SDOState, which CanOpen_SDO_CLIENT_READ fills. The wait lasts up to twice the timeout;
        /// 1000 allows about 2000 ms. The result is the node's data trimmed to the reported size, a
        /// timeout, or an SDO error built from the abort code.
        /// </summary>
        public Exception SDOReadData(byte nodeid, ushort index, byte subindex, bool verbose, out byte[] data, uint timeout)
        {
            Exception exception = null;
            string debug = "SDOUpload: NodeId: " + nodeid.ToString() + " Index: 0x" + index.ToString("X4") + " Sub: " + subindex.ToString() + " ";
            data = null;

            try
            {
                if (!m_Connected) throw new ExceptionCommNoConnection();
                lock (m_LockObject)
                {
                    // A caller rejected here throws before the inner try, so it does not clear the
                    // flag that belongs to the running transfer.
                    if (m_SDOTransferActive) throw new ExceptionCanError("Other SDO transfer active.");
                    m_SDOTransferActive = true;
                }

                try
                {
                    // Only SDO client channel 1 is used.
                    var sdonr = (byte)1;

                    var ex = SDOSelectNodeId(nodeid, sdonr);
                    if (ex != null) throw ex;

                    var datapointer = new byte[MAX_DATA_LENGTH];
                    var valhandle = GCHandle.Alloc(datapointer);
                    try
                    {
                        // Cleared before the request, so a result left over from an earlier
                        // transfer cannot satisfy this wait.
                        m_SDOState = null;

                        lock (m_LockObject)
                        {
                            var ret = CANopen.coSdoRead(sdonr, index, subindex, datapointer, MAX_DATA_LENGTH, 1, timeout);
                            CheckError(ret, "SDOReadData", "coSdoRead");
                        }
                        var pt = new PerformanceTime();
                        pt.SetStart();
                        // Sleep(0) only yields the time slice, so this loop polls continuously
                        // until the handler sets m_SDOState or the time runs out.
                        do
                        {
                            if (m_SDOState != null)
                                break;

                            Thread.Sleep(0);
                        } while (pt.TimeElapstMS < 2 * timeout);

                        // Null here means no handler call arrived at all within the wait.
                        if (m_SDOState == null)
                            throw new ExceptionCommTimeout("CANOpen SDO communication timeout (CAN).");

                        if (m_SDOState.ErrorVal == 0xFFFF)
                            throw new ExceptionCommTimeout("CANOpen SDO communication timeout (STACK).");

                        // Any other non-zero value is an SDO abort code that the factory turns
                        // into a specific exception.
                        if (m_SDOState.ErrorVal != 0)
                            throw ExceptionCanSDOError.FactoryCreateException(m_SDOState.ErrorVal);

                        // The handler reports the transferred size, so only that many bytes of the
                        // fixed buffer are returned.
                        data = new byte[(int)m_SDOState.Size];
                        for (var x = 0; x < m_SDOState.Size; x++)
                            data[x] = datapointer[x];

                        debug += "-> Read: " + data.ByteToHexString();
                    }
                    catch (Exception e1)
                    {
                        throw e1;
                    }
                    finally
                    {
                        valhandle.Free();
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    // Runs for every outcome after the slot was claimed, so one failed transfer
                    // does not block later ones.
                    m_SDOTransferActive = false;
                }
            }
            catch (Exception e)
            {
                debug += "-> Error: " + e.Message;
                exception = e;
            }

            if (verbose)
                OnLog(debug);

            return exception;
        }

        /// <summary>
        /// Follows the same claim, select, request and poll sequence as SDOReadData. It always uses
        /// m_Timeout, waits up to twice that long, and writes no log line.
        /// </summary>
        public Exception SDOWriteData(byte nodeid, ushort index, byte subIndex, byte[] pdata)
        {
            Exception exception = null;

            try
            {
                if (!m_Connected) throw new ExceptionCommNoConnection();
                lock (m_LockObject)
                {
                    if (m_SDOTransferActive) throw new ExceptionCanError("Other SDO transfer active.");
                    m_SDOTransferActive = true;
                }

                try
                {
                    var sdonr = (byte)1;

                    var ex = SDOSelectNodeId(nodeid, sdonr);
                    if (ex != null) throw ex;

                    var valhandle = GCHandle.Alloc(pdata);
                    try
                    {
                        m_SDOState = null;

                        lock (m_LockObject)
                        {
                            var ret = CANopen.coSdoWrite(sdonr, index, subIndex, pdata, (uint)pdata.Length, 1, m_Timeout);
                            CheckError(ret, "SDOWriteData", "coSdoWrite");
                        }

                        var pt = new PerformanceTime();
                        pt.SetStart();
                        do
                        {
                            if (m_SDOState != null)
                                break;

                            Thread.Sleep(0);
                        } while (pt.TimeElapstMS < 2 * m_Timeout);

                        if (m_SDOState == null)
                            throw new ExceptionCommTimeout("CANOpen SDO communication timeout (CAN).");

                        if (m_SDOState.ErrorVal == 0xFFFF)
                            throw new ExceptionCommTimeout("CANOpen SDO communication timeout (STACK).");

                        if (m_SDOState.ErrorVal != 0)
                            throw ExceptionCanSDOError.FactoryCreateException(m_SDOState.ErrorVal);
                    }
                    catch (Exception e1)
                    {
                        throw e1;
                    }
                    finally
                    {
                        valhandle.Free();
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    m_SDOTransferActive = false;
                }
            }
            catch (Exception e)
            {
                exception = e;
            }

            return exception;
        }

        /// <summary>
        /// Monitor locks are re-entrant, so the nested lock on the same object does not deadlock.
        /// </summary>
        public Exception NMTStateRequest(byte nodeid, CO_NMT_STATE_T nmtstate)
        {
            Exception exception = null;
            string debug = "NMT: NodeId: " + nodeid.ToString() + " State: " + nmtstate.GetDescription();
            
            try
            {

                lock (m_LockObject)
                {
                    lock (m_LockObject)
                    {
                        var ret = CANopen.coNmtStateReq(nodeid, nmtstate, BOOL_T.CO_TRUE);
                        CheckError(ret, "NMTStateRequest", "coNmtStateReq");
                    }
                }

                debug += "-> Done";
            }
            catch (Exception e)
            {
                exception = e;
                debug += "-> Error: " + e.Message;
            }

            OnLog(debug);

            return exception;
        }

        /// <summary>
        /// Polls every 10 ms for up to twice the given timeout. A null service accepts any
        /// completed LSS service; otherwise the loop waits for the named one. It throws if nothing
        /// arrives, if the stack reports its own timeout with error code 0xFFFF, or if the node
        /// answers with any other error code.
        /// </summary>
        private void LSSWaitService(ushort timeout, CO_LSS_MASTER_SERVICE_T? service)
        {
            var pt = new PerformanceTime();
            pt.SetStart();
            do
            {
                // Callers reset m_LSSService before each request, so a non-null value here comes
                // from an event after that request.
                if (m_LSSService != null)
                {
                    if (service == null || service == m_LSSService)
                        break;
                }

                Thread.Sleep(10);
            } while (pt.TimeElapstMS < 2 * timeout);

            if (m_LSSService == null) throw new ExceptionCommTimeout("CANOpen LSS timeout (CAN)");
            if (m_LSSErrorCode == 0xFFFF) throw new ExceptionCommTimeout("CANOpen LSS timeout (STACK)");
            if (m_LSSErrorCode != 0) throw new ExceptionCanError("LSS error code " + m_LSSErrorCode.ToString() + " spec " + m_LSSErrorSpec.ToString());
        }

        /// <summary>
        /// Repeats fast scans while connected. The loop ends only when a scan or wait throws, for
        /// example the LSSWaitService timeout. Each scan adds a device with its four identity
        /// values. The finally block always switches every node back to the waiting state. If at
        /// least one device was found, the final error is dropped: two devices followed by a
        /// timeout return null and a list of two, while no devices return the timeout.
        /// </summary>
        public Exception LSSFindUnconfiguredNodes(out List<CanDeviceInfo> list)
        {
            Exception exception = null;

            list = new List<CanDeviceInfo>();

            try
            {
                if (!m_Connected) throw new ExceptionCommNoConnection();

                while (m_Connected)
                {
                    m_LSSService = null;

                    lock (m_LockObject)
                    {
                        var ret = CANopen.coLssFastScan(30);
                        CheckError(ret, "LSSFindUnconfiguredNode", "coLssFastScan");
                    }

                    // A wait value of 10000 lets LSSWaitService poll for up to 20000 ms per scan.
                    LSSWaitService(10000, CO_LSS_MASTER_SERVICE_T.CO_LSS_MASTER_SERVICE_FASTSCAN);

                    var device = new CanDeviceInfo(0xFF,
                        CanCmdULong.GetResponseValue(m_LSSIdentity).ToString(),
                        CanCmdULong.GetResponseValue(m_LSSIdentity, 4).ToString(),
                        CanCmdULong.GetResponseValue(m_LSSIdentity, 8).ToString(),
                        CanCmdULong.GetResponseValue(m_LSSIdentity, 12).ToString());
                    list.Add(device);
                }
            }
            catch (Exception e)
            {
                exception = e;
            }
            finally
            {
                lock (m_LockObject)
                    CANopen.coLssSwitchGlobal(CO_LSS_STATE_T.CO_LSS_STATE_WAITING);
            }

            if (list.Count > 0) exception = null;

            return exception;
        }

        /// <summary>
        /// Performs one fast scan. All four outputs stay 0 when the request or the wait fails. The
        /// nodes are switched back to waiting afterwards whether or not the scan succeeded.
        /// </summary>
        public Exception LSSFindUnconfiguredNode(out uint vendorid, out uint productcode, out uint revision, out uint serial)
        {
            Exception exception = null;

            vendorid = 0;
            productcode = 0;
            revision = 0;
            serial = 0;

            try
            {
                if (!m_Connected) throw new ExceptionCommNoConnection();

                m_LSSService = null;

                lock (m_LockObject)
                {
                    var ret = CANopen.coLssFastScan(30);
                    CheckError(ret, "LSSFindUnconfiguredNode", "coLssFastScan");
                }

                LSSWaitService(10000, CO_LSS_MASTER_SERVICE_T.CO_LSS_MASTER_SERVICE_FASTSCAN);

                vendorid = CanCmdULong.GetResponseValue(m_LSSIdentity);
                productcode = CanCmdULong.GetResponseValue(m_LSSIdentity, 4);
                revision = CanCmdULong.GetResponseValue(m_LSSIdentity, 8);
                serial = CanCmdULong.GetResponseValue(m_LSSIdentity, 12);
            }
            catch (Exception e)
            {
                exception = e;
            }
            finally
            {
                lock (m_LockObject)
                    CANopen.coLssSwitchGlobal(CO_LSS_STATE_T.CO_LSS_STATE_WAITING);
            }

            return exception;
        }

        /// <summary>
        /// Runs switch-selective, set-bitrate and store in that order, each followed by a wait for
        /// its confirming service. It then broadcasts a communication reset to all nodes and blocks
        /// another 100 ms. The first failing step ends the sequence, and its error is returned.
        /// </summary>
        public Exception LSSSetNodeBaudrate(int baudrate, uint vendorid, uint productcode, uint revision, uint serial)
        {
            Exception exception = null;

            try
            {
                if (!m_Connected) throw new ExceptionCommNoConnection();

                //select node
                m_LSSService = null;
                lock (m_LockObject)
                {
                    // The four identity values address exactly one node, and the following set and
                    // store requests go to that node.
                    var ret = CANopen.coLssSwitchSelective(vendorid, productcode, revision, serial, m_Timeout);
                    CheckError(ret, "LSSSetNodeBaudrate", "coLssSwitchSelective");
                }
                LSSWaitService(m_Timeout, CO_LSS_MASTER_SERVICE_T.CO_LSS_MASTER_SERVICE_SWITCH_SELECTIVE);

                //set bitrate
                m_LSSService = null;
                lock (m_LockObject)
                {
                    // The int is cast to ushort and passed to the stack unchanged.
                    var ret = CANopen.coLssSetBitrate((ushort)baudrate, m_Timeout);
                    CheckError(ret, "LSSSetNodeBaudrate", "coLssSetBitrate");
                }
                LSSWaitService(m_Timeout, CO_LSS_MASTER_SERVICE_T.CO_LSS_MASTER_SERVICE_SET_BITRATE);

                //store peristent
                m_LSSService = null;
                lock (m_LockObject)
                {
                    var ret = CANopen.coLssStoreConfig(m_Timeout);
                    CheckError(ret, "LSSSetNodeBaudrate", "coLssStoreConfig");
                }
                LSSWaitService(m_Timeout, CO_LSS_MASTER_SERVICE_T.CO_LSS_MASTER_SERVICE_STORE);

                lock (m_LockObject)
                {
                    // The return code of this broadcast is not checked.
                    CANopen.coNmtStateReq(0, CO_NMT_STATE_T.CO_NMT_STATE_RESET_COMM, CANopen.BOOL_T.CO_FALSE);
                }
                Thread.Sleep(100);
            }
            catch (Exception e)
            {
                exception = e;
            }

            return exception;
        }

        /// <summary>
        /// Runs the same selective-switch, change and store sequence as LSSSetNodeBaudrate, but
        /// assigns a node ID instead of a bitrate. It ends with the same broadcast reset and 100 ms
        /// pause.
        /// </summary>
        public Exception LSSSetNodeId(byte nodeid, uint vendorid, uint productcode, uint revision, uint serial)
        {
            Exception exception = null;

            try
            {
                if (!m_Connected) throw new ExceptionCommNoConnection();

                //select node
                m_LSSService = null;
                lock (m_LockObject)
                {
                    var ret = CANopen.coLssSwitchSelective(vendorid, productcode, revision, serial, m_Timeout);
                    CheckError(ret, "LSSSetNodeId", "coLssSwitchSelective");
                }
                LSSWaitService(m_Timeout, CO_LSS_MASTER_SERVICE_T.CO_LSS_MASTER_SERVICE_SWITCH_SELECTIVE);

                //set node id
                m_LSSService = null;
                lock (m_LockObject)
                {
                    var ret = CANopen.coLssSetNodeId(nodeid, m_Timeout);
                    CheckError(ret, "LSSSetNodeId", "coLssSetNodeId");
                }
                LSSWaitService(m_Timeout, CO_LSS_MASTER_SERVICE_T.CO_LSS_MASTER_SERVICE_SET_NODEID);

                //store peristent
                m_LSSService = null;
                lock(m_LockObject)
                {
                    var ret = CANopen.coLssStoreConfig(m_Timeout);
                    CheckError(ret, "LSSSetNodeId", "coLssStoreConfig");
                }
                LSSWaitService(m_Timeout, CO_LSS_MASTER_SERVICE_T.CO_LSS_MASTER_SERVICE_STORE);
                
                lock (m_LockObject)
                {
                    CANopen.coNmtStateReq(0, CO_NMT_STATE_T.CO_NMT_STATE_RESET_COMM, CANopen.BOOL_T.CO_FALSE);
                }
                Thread.Sleep(100);
            }
            catch (Exception e)
            {
                exception = e;
            }

            return exception;
        }

        /// <summary>
        /// Claims a free slot, reads the node's first transmit PDO COB-ID and mapping over SDO, and
        /// mirrors that mapping locally. The slot's receive PDO 0x1400 + index maps one byte per
        /// entry into 0x2000 + index. On any error the slot is released through PDOStop and the
        /// error is returned.
        /// </summary>
        public Exception PDOStart(byte nodeid)
        {
            Exception exception = null;
            string debug = "PDO START: " + nodeid.ToString();

            try
            {
                PDOItem pdoitem = null;

                // The slot is claimed under the list lock, so two PDOStart calls cannot take the
                // same free slot.
                lock (m_PDOItemList)
                {
                    foreach (var item in m_PDOItemList)
                    {
                        if (item.NodeId == 0)
                        {
                            item.NodeId = nodeid;
                            pdoitem = item;
                            break;
                        }
                    }
                }

                if (pdoitem == null)
                    throw new Exception("No free PDO item available");

                uint tpdocobid = 0;
                byte[] resultbytes = null;
                var fieldlist = new List<byte>();

                pdoitem.ByteLength = 0;
                //0x1800,1 the PDO's CanId
                var tries = 0;
                // Tries at most twice and retries only after a timeout. A first timeout followed
                // by success continues. A second failure, or any non-timeout error, is thrown.
                do
                {
                    exception = SDOReadData(nodeid, 0x1800, 1, out resultbytes);
                    if (exception == null)
                    {
                        tpdocobid = ByteArrayToU32(resultbytes);
                        break;
                    }

                    if (tries > 0 || !(exception is ExceptionCommTimeout))
                        throw exception;

                    tries++;
                } while (tries < 2);

                //number
                var tx1count = 0;
                exception = SDOReadData(nodeid, 0x1A00, 0, out resultbytes);
                if (exception != null) throw exception;
                // Sub-index 0 of the mapping object holds the number of mapped entries in its
                // first byte.
                tx1count = resultbytes[0];

                //length of entry
                for (var x = 0; x < tx1count; x++)
                {
                    exception = SDOReadData(nodeid, 0x1A00, (byte)(x + 1), out resultbytes);
                    if (exception != null) throw exception;
                    // The lowest byte of a mapping entry is its length in bits. For example,
                    // 0x60000110 gives 0x10 = 16 bits, which adds 2 bytes. Integer division makes
                    // a 1-bit entry count as 0 bytes.
                    var bytecount = (byte)(resultbytes[0] / 8);
                    fieldlist.Add(bytecount);
                    pdoitem.ByteLength += bytecount;
                }

                //0x1400,1 PDO's CanId must be the same, but valid flag must by set
                exception = PutObjectU32((ushort)(0x1400 + pdoitem.PDOIndex), 1, tpdocobid | 0x80000000);
                if (exception != null) throw exception;
                //0x1600 PDO mapping count set to 0
                exception = PutObjectU8((ushort)(0x1600 + pdoitem.PDOIndex), 0, 0);
                if (exception != null) throw exception;
                //Map PDO1 tx to T4X4P1 registers
                byte count = 0;
                // Each entry maps one byte (length 0x08) into index 0x2000 + PDOIndex; the sub-index
                // starts at 1 and goes up by 0x100 per byte. For example, 0x20000108 is followed by
                // 0x20000208. CanOpen_PDO reads the values back from 0x2000 + PDOIndex, sub 1..n.
                uint canaddr = 0x20000108 + ((uint)pdoitem.PDOIndex << 16);
                foreach (var item in fieldlist)
                {
                    for (var x = 0; x < item; x++)
                    {
                        count++;
                        //0x1600
                        exception = PutObjectU32((ushort)(0x1600 + pdoitem.PDOIndex), count, canaddr);
                        if (exception != null) throw exception;
                        canaddr += 0x00000100;
                    }

                }
                //0x1600 PDO mappings count set to found count
                exception = PutObjectU8((ushort)(0x1600 + pdoitem.PDOIndex), 0, count);
                if (exception != null) throw exception;
                //0x1400,1 PDO could be started
                exception = PutObjectU32((ushort)(0x1400 + pdoitem.PDOIndex), 1, tpdocobid);
                if (exception != null) throw exception;
            }
            catch (Exception e)
            {
                exception = e;
                debug += "-> ERROR: " + e.Message;
            }

            OnLog(debug);

            // Releases the slot claimed above. PDOStop writes its own log line.
            if(exception != null)
                PDOStop(nodeid);

            return exception;
        }

        /// <summary>
        /// Frees only the first slot owned by the node. Local dictionary objects are left
        /// unchanged. A node without a slot gets only a warning in the log, and null is returned.
        /// </summary>
        public Exception PDOStop(byte nodeid)
        {
            Exception exception = null;
            string debug = "PDO STOP: " + nodeid.ToString();

            try
            {
                var foundstopped = false;

                lock (m_PDOItemList)
                {
                    foreach (var item in m_PDOItemList)
                    {
                        if (item.NodeId == nodeid)
                        {
                            item.NodeId = 0;
                            foundstopped = true;
                            break;
                        }
                    }
                }

                if (!foundstopped)
                    debug += " Warning: Node not found in mapping table";
            }
            catch (Exception e)
            {
                exception = e;
                debug += "-> ERROR: " + e.Message;
            }

            OnLog(debug);

            return exception;
        }

        /// <summary>
        /// Returns the array last stored by CanOpen_PDO for the node's slot. That handler replaces
        /// the array on every PDO instead of filling it in place, so a returned array is never
        /// changed afterwards.
        /// </summary>
        public Exception PDOReadData(byte nodeid, out byte[] data)
        {
            Exception exception = null;

            data = null;

            try
            {
                if (!m_Connected) throw new ExceptionCommNoConnection();

                PDOItem theitem = null;
                //search PDO in list
                foreach (var item in m_PDOItemList)
                {
                    if (item.NodeId == nodeid)
                    {
                        theitem = item;
                        break;
                    }
                }

                if (theitem == null)
                    throw new ExceptionCanError("PDO data for nodeid <" + nodeid.ToString() + "> not initialized");

                data = theitem.Data;
            }
            catch (Exception e)
            {
                exception = e;
            }

            return exception;
        }

        /// <summary>
        /// Registers the master as heartbeat consumer for the node. The stack then reports
        /// heartbeat events through CanOpen_ERRCTRL.
        /// </summary>
        public Exception HBCheckStart(byte nodeid)
        {
            Exception exception = null;
            string debug = "HBSET: NodeId: " + nodeid.ToString();

            try
            {
                lock (m_LockObject)
                {
                    var ret = CANopen.coHbConsumerSet(nodeid, CSECONDARYDEVICEHEARTBEATTIME);
                    CheckError(ret, "HBCheckStart", "coHbConsumerSet");
                }
            }
            catch (Exception e)
            {
                exception = e;
            }

            if(exception == null)
            {
                debug += " -> Done";
            }
            else
            {
                debug += " -> Error: " + exception.Message;
            }

            OnLog(debug);

            return exception;
        }

        /// <summary>
        /// Reads the node's emergency COB-ID from 0x1014, retrying once after a timeout. It writes
        /// that value into the local 0x1028 entry whose sub-index equals the node ID. For example,
        /// a value of 0x83 read from node 3 goes to 0x1028 sub 3.
        /// </summary>
        public Exception EMCYStart(byte nodeid)
        {
            Exception exception = null;
            string debug = "EMCY START: " + nodeid.ToString();

            try
            {
                uint emcy = 0;
                byte[] emcydata = null;

                //0x1014 the node's EMCY CanId
                var tries = 0;
                do
                {
                    exception = SDOReadData(nodeid, 0x1014, 0, out emcydata);
                    if (exception == null)
                    {
                        emcy = ByteArrayToU32(emcydata);
                        break;
                    }

                    if (tries > 0 || !(exception is ExceptionCommTimeout))
                        throw exception;

                    tries++;
                } while (tries < 2);

                exception = PutObjectU32(0x1028, nodeid, emcy);
                if (exception != null) throw exception;
            }
            catch (Exception e)
            {
                exception = e;
                debug += "-> ERROR: " + e.Message;
            }

            OnLog(debug);

            return exception;
        }

        /// <summary>
        /// Writes 0x80000000 to the node's 0x1028 sub-index, leaving bit 31 set and no COB-ID. The
        /// error is only logged and returned.
        /// </summary>
        public Exception EMCYStop(byte nodeid)
        {
            Exception exception = null;
            string debug = "EMCY STOP: " + nodeid.ToString();

            try
            {
                //0x1028,x disable emergency
                exception = PutObjectU32(0x1028, nodeid, 0x80000000);
                if (exception != null) throw exception;
            }
            catch (Exception e)
            {
                exception = e;
                debug += "-> ERROR: " + e.Message;
            }

            OnLog(debug);

            return exception;
        }

        /// <summary>
        /// When the hardware cannot be opened, for instance because a connection holds it, this
        /// returns the list cached by the last enumeration. Otherwise it opens the hardware
        /// briefly, collects IDs until an empty one or a repeat appears, caches them and closes
        /// again. The return value is the count of IDs in the list it hands back.
        /// </summary>
        public int GetHardwareIds(out string[] hardwareidlist)
        {
            int hardwareidcount = 0;
            var tempclosehardware = false;

            try
            {
                var openerror = OpenHardware();
                if (openerror != null)
                {
                    hardwareidlist = m_HardwareIdList;
                    hardwareidcount = m_HardwareIdList.Length;
                }
                else
                {
                    tempclosehardware = true;
                    var hardwareids = new List<string>();
                    var hardwareid = "";
                    while (true)
                    {
                        hardwareid = GetNextHardwareId();
                        var tempUniqueId = hardwareid;
                        // The repeat test uses Contains, so an ID that is a substring of an
                        // earlier one also stops enumeration. For example, the sequence A, B, A
                        // gives two IDs, and USB1 after USB10 stops at USB10.
                        if (hardwareid == "" ||
                            hardwareids.FirstOrDefault(stringToCheck => stringToCheck.Contains(tempUniqueId)) != null)
                            break;
                        hardwareids.Add(hardwareid);
                        hardwareidcount++;
                    }

                    hardwareidlist = hardwareids.ToArray();
                    m_HardwareIdList = hardwareidlist;
                    CloseHardware();
                }
            }
            catch
            {
                // Releases the hardware only if this call opened it, then falls back to the cached
                // list.
                if (tempclosehardware) CloseHardware();
                hardwareidlist = m_HardwareIdList;
                hardwareidcount = m_HardwareIdList.Length;
            }

            return hardwareidcount;
        }

        /// <summary>
        /// Each call advances the native enumeration and returns the next ID as an ANSI string.
        /// </summary>
        private string GetNextHardwareId()
        {
            return Marshal.PtrToStringAnsi(CANopen.codrvgetNextHardwareID());
        }

        /// <summary>
        /// Only the heartbeat handler writes here, and only to Debug listeners while
        /// ConsoleDebugOutput is true.
        /// </summary>
        private void DebugOutput(string debug)
        {
            if (ConsoleDebugOutput) Debug.WriteLine(debug);
        }

        /// <summary>
        /// Runs until the thread is aborted. Each round calls coCommTask repeatedly while it
        /// returns true, holding m_LockObject, then releases the lock and waits for a driver event.
        /// The release between rounds is what lets request methods get the lock.
        /// </summary>
        private void CanStackExecutor()
        {
            while (true)
            {
                lock (m_LockObject)
                {
                    while (CANopen.coCommTask() == BOOL_T.CO_TRUE) ;
                }

                CANopen.codrvWaitForEvent(1);
            }
        }

        private void CanOpen_CAN_STATE(CO_CAN_STATE_T state)
        {
            if (m_BusStateCallback != null)
                m_BusStateCallback(state);
        }

        private void CanOpen_ERRCTRL(byte nodeId, CO_ERRCTRL_T state, CO_NMT_STATE_T nmtState)
        {
            var debug = "hbInd: HB Event: " + state.ToString() + " node: " + nodeId.ToString() + " nmtState: " +
                        nmtState.ToString();
            DebugOutput(debug);
            if (m_NodeStateCallback != null)
                m_NodeStateCallback(nodeId, state, nmtState);
        }

        /// <summary>
        /// Forwards the event as an EMCYItem. The log line is built only when a log callback
        /// exists.
        /// </summary>
        private void CanOpen_EMCY_CONSUMER(byte node, ushort emcyErrorCode, byte errorRegister, byte[] addErrorBytes)
        {
            if (m_EMCYCallback != null)
                m_EMCYCallback(new EMCYItem(node, emcyErrorCode, errorRegister, addErrorBytes));

            if (m_LogCallback != null)
            {
                OnLog("EMCY: NodeId: " + node.ToString() + " ErrorCode: " + emcyErrorCode.ToString("X") + "/" + emcyErrorCode.ToString() +
                    " ErrorRegister: " + errorRegister.ToString() + " AdditionalErrorBytes: " + addErrorBytes.ByteToHexString());
            }
        }

        /// <summary>
        /// The identity is marshalled as a 32-byte array. m_LSSService is assigned after the error
        /// fields and identity, because LSSWaitService treats that field as the completion signal.
        /// </summary>
        private void CanOpen_LSS_MASTER(CO_LSS_MASTER_SERVICE_T service, ushort errorCode, byte errorSpec,
            [MarshalAs(UnmanagedType.LPArray, SizeConst = 32)] byte[] pIdentity)
        {
            m_LSSErrorCode = errorCode;
            m_LSSErrorSpec = errorSpec;
            m_LSSIdentity = pIdentity;
            m_LSSService = service;
        }

        /// <summary>
        /// pdoNr counts from 1 and slots from 0, so pdoNr 1 selects slot 0 and reads 0x2000 sub 1
        /// through ByteLength. The slot is matched by index alone, whether or not a node owns it.
        /// Read errors are swallowed, and the array is stored with whatever bytes were read.
        /// </summary>
        private void CanOpen_PDO(ushort pdoNr)
        {
            PDOItem theitem = null;

            lock (m_PDOItemList)
            {
                foreach (var item in m_PDOItemList)
                {
                    if (item.PDOIndex + 1 == pdoNr)
                        theitem = item;
                }
            }

            if (theitem != null)
            {
                var pdata = new byte[theitem.ByteLength];
                var readdatabuffer = new byte[1];
                var valhandle = GCHandle.Alloc(readdatabuffer);

                try
                {
                    for (var x = 0; x < theitem.ByteLength; x++)
                    {
                        // The return code is ignored, so a failed read leaves the previous buffer
                        // byte in this position.
                        CANopen.coOdGetObj_u8((ushort)(0x2000 + theitem.PDOIndex), (byte)(1 + x), readdatabuffer);
                        pdata[x] = readdatabuffer[0];
                    }
                }
                catch
                {
                }
                finally
                {
                    valhandle.Free();
                }

                theitem.Data = pdata;
            }
        }

        /// <summary>
        /// Publishing the result is the completion signal the SDOReadData poll waits for.
        /// </summary>
        private void CanOpen_SDO_CLIENT_READ(byte sdoNr, ushort index, byte subIndex, uint size, uint errorVal)
        {
            m_SDOState = new SDOState(sdoNr, index, subIndex, size, errorVal);
        }

        /// <summary>
        /// Writes report no size, so Size is 0. The SDOWriteData poll only checks ErrorVal.
        /// </summary>
        private void CanOpen_SDO_CLIENT_WRITE(byte sdoNr, ushort index, byte subIndex, uint errorVal)
        {
            m_SDOState = new SDOState(sdoNr, index, subIndex, 0, errorVal);
        }

        /// <summary>
        /// Static, so one lock and one open flag govern the hardware for every instance in the
        /// process.
        /// </summary>
        private static readonly object m_HardwareLockObject = new object();
        private static bool m_HardwareOpen = false;
        /// <summary>
        /// The ID cache is empty until the first successful enumeration, so GetHardwareIds returns
        /// 0 if the hardware is busy before then.
        /// </summary>
        private static string[] m_HardwareIdList = new string[0];
    }
}
