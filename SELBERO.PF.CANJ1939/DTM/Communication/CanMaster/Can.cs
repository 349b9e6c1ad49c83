/*
 * Drives the native J1939 stack as one CAN master. Connecting opens the process-wide driver
 * hardware, sets up the device, timer and stack, registers managed callbacks, enables CAN and
 * starts a high-priority thread that pumps the stack. The callbacks put the bus state,
 * address-claim flag, node life list and SDO results into fields that the caller-side methods
 * poll. The life list is rebuilt by requesting address claims and collecting the replies for a
 * fixed window. A timer then hands a copy to the owner. Public operations return failures as
 * Exception values instead of throwing them.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using nJ1939;
using SELBERO.PF.CANJ1939.DTM.Communication.CanMaster.Exceptions;
using SELBERO.DTM.Exceptions;

namespace SELBERO.PF.CANJ1939.DTM.Communication.CanMaster
{
    class Can
    {
        const UInt16 CSECONDARYDEVICEHEARTBEATTIME = 1200; //in ms
        /// <summary>
        /// Capacity in bytes of the buffer that SDOReadData pins and passes to the native read,
        /// which is also given to it as the maximum length.
        /// </summary>
        const UInt32 MAX_DATA_LENGTH = 400;
        /// <summary>
        /// Length in ms of the window in which address-claim replies are collected before the life
        /// list goes to the owner.
        /// </summary>
        const UInt32 CLIFELISTREFRESHTIMEOUT = 500; //in ms
        private Action<nJ1939.J1939.CO_CAN_STATE_T> m_BusStateCallback;
        private Action<List<J1939NodeInfo>> m_NewLifeListCallback;
        private Thread m_CanExecuteThread;
        private bool m_Connected;
        /// <summary>
        /// Serialises calls into the native stack, including the pump loop on the executor thread,
        /// and guards the check-and-set of m_SDOTransferActive.
        /// </summary>
        private object m_LockObject = new object();
        private nJ1939.J1939.J1939_EVENT_ADDR_CLAIM_T m_DlgtAddressClaim;
        private nJ1939.J1939.CO_EVENT_CAN_STATE_T m_DlgtCanState;
        private nJ1939.J1939.J1939_EVENT_PGN_RECEIVED_T m_DlgtPGNReceive;
        private nJ1939.J1939.J1939_EVENT_CAM11_CAM21_CLIENT_READ_T m_DlgtCamRead;
        private nJ1939.J1939.J1939_EVENT_CAM11_CAM21_CLIENT_WRITE_T m_DlgtCamWrite;
        private nJ1939.J1939.J1939_EVENT_REC_ALL_ADDR_CLAIM_T m_DlgtRecAllClaimAddress;
        private Action<string> m_LogCallback;
        /// <summary>
        /// Set while an SDO read or write runs, so a second transfer on the same instance fails at
        /// once instead of sharing m_SDOState.
        /// </summary>
        private bool m_SDOTransferActive;
        /// <summary>
        /// Result of the latest SDO transfer. It is reset to null before a request and filled by
        /// the read or write callback, and the waiting caller polls it.
        /// </summary>
        private SDOState m_SDOState;
        
        /// <summary>
        /// Default SDO timeout in ms, set on connect and clamped to 0..60000.
        /// </summary>
        private UInt16 m_Timeout;
        /// <summary>
        /// Set by the address-claim callback when the stack reports a valid claim;
        /// CanHardwareConnect waits on it.
        /// </summary>
        private bool m_AddressClaimed;
        /// <summary>
        /// Nodes seen through address claims. The list object itself is the lock for this list and
        /// for m_LifeListRefreshTimer.
        /// </summary>
        private List<J1939NodeInfo> m_LifeList = new List<J1939NodeInfo>();
        /// <summary>
        /// Non-null only while a refresh window is open.
        /// </summary>
        private Timer m_LifeListRefreshTimer;
        private TimerCallback m_DlgtLifeListRefreshTimerCallback;

        /// <summary>
        /// Hardware IDs from the last successful scan, returned when the hardware can't be opened
        /// for a new one.
        /// </summary>
        private static string[] m_HardwareIdList = new string[0];
        private static object m_HardwareLockObject = new object();
        /// <summary>
        /// Process-wide flag: only one user can have the driver hardware open at a time, whether
        /// that is a connection or an ID scan.
        /// </summary>
        private static bool m_HardwareOpen = false;

        /// <summary>
        /// Returns the exception instead of throwing it. If the flag is already set, the result is
        /// ExceptionCanHardwareAlreadyInUse. If init fails, the flag stays false so a later attempt
        /// can try again.
        /// </summary>
        private static Exception OpenHardware()
        {
            Exception ret = null;
            lock (m_HardwareLockObject)
            {
                if (!m_HardwareOpen)
                {
                    try
                    {
                        J1939.j1939drvHardwareInit();
                        m_HardwareOpen = true;
                    }
                    catch (Exception e)
                    {
                        ret = e;
                    }
                }
                else {
                    ret = new ExceptionCanHardwareAlreadyInUse();
                }
            }
            return ret;
        }

        /// <summary>
        /// The flag is cleared before deinit and deinit failures are swallowed, so the hardware
        /// counts as closed even if the driver call throws.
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
                        J1939.codrvCanDeinit();
                    }
                    catch
                    {
                    }
                }
            }
        }

        public Can()
        {
            ConsoleDebugOutput = false;
            //explizite Callbacks anlegen, damit die Garbage Collection sie nicht aus dem Speicher
            //löscht, etwa wenn der C++ Code sie aufrufen will.
            m_DlgtAddressClaim = Callback_ClaimAddress;
            m_DlgtCanState = Callback_CAN_STATE;
            m_DlgtPGNReceive = Callback_PGNReceive;
            m_DlgtCamRead = Callback_CamRead;
            m_DlgtCamWrite = Callback_CamWrite;
            // Binds the (address, device name) overload of Callback_ClaimAddress; the delegate
            // type picks the overload, while m_DlgtAddressClaim gets the (valid, nodeID) one.
            m_DlgtRecAllClaimAddress = Callback_ClaimAddress;
            m_DlgtLifeListRefreshTimerCallback = Callback_LifeListRefresh;
        }
        /// <summary>
        /// Any of the three handlers may be null; each use checks for that.
        /// </summary>
        public Can(Action<J1939.CO_CAN_STATE_T> busstatecallback, Action<List<J1939NodeInfo>> newlifelistcallback, Action<string> logcallback)
            : this()
        {
            m_LogCallback = logcallback;
            m_BusStateCallback = busstatecallback;
            m_NewLifeListCallback = newlifelistcallback;
        }
        public bool ConsoleDebugOutput { get; set; }
        /// <summary>
        /// True between a RefreshLifeList call and the end of its collection window, and only while
        /// connected.
        /// </summary>
        public bool RefreshLiveListActive
        {
            get
            {
                return m_Connected && (m_LifeListRefreshTimer != null);
            }
        }

        /// <summary>
        /// Connects this instance and returns null on success or the exception that stopped it. The
        /// steps run in a fixed order: hardware open, device init at the given bitrate, timer and
        /// stack setup, callback registration, CAN enable, and finally the pump thread.
        /// </summary>
        public Exception CanHardwareConnect(string hardwareId, UInt16 bitrate, int timeout)
        {
            Exception exception = null;
            bool hardwareopened = false;
            bool canenabled = false;
            try
            {
                if (m_Connected)
                    throw new ExceptionCanConnectError(enumCanConnectError.AlreadyConnected);
                // Failing here means another connection or an ID scan holds the hardware.
                // hardwareopened stays false, so the catch block won't close hardware that belongs
                // to the other user.
                Exception openedexception = OpenHardware();
                if (openedexception != null)
                    throw openedexception; 
                hardwareopened = true;
                m_AddressClaimed = false;
                // The ID goes to native code as an ANSI string in unmanaged memory, which is freed
                // as soon as the init call returns.
                IntPtr hardwareidptr = Marshal.StringToHGlobalAnsi(hardwareId);
                J1939.RET_T initret = J1939.codrvCanInitWithDev(hardwareidptr, bitrate);
                Marshal.FreeHGlobal(hardwareidptr);
                if (initret != J1939.RET_T.RET_OK)
                    throw new ExceptionCanConnectError(enumCanConnectError.ERROR_INIT_WITH_DEV);
                if (J1939.codrvTimerSetup(2000 * 10) != J1939.RET_T.RET_OK)
                    throw new ExceptionCanConnectError(enumCanConnectError.ERROR_TIMER_SETUP);
                if (J1939.j1939StackInit() != J1939.RET_T.RET_OK)
                    throw new ExceptionCanConnectError(enumCanConnectError.ERROR_STACK_INIT);
                if (J1939.j1939EventRegister_CLAIM_ADDRESS(m_DlgtAddressClaim) != J1939.RET_T.RET_OK)
                    throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_CANSTATE);
                if (J1939.j1939EventRegister_CAN_STATE(m_DlgtCanState) != J1939.RET_T.RET_OK)
                    throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_CANSTATE);
                if (J1939.j1939EventRegister_RECEIVE_PGN(m_DlgtPGNReceive) != J1939.RET_T.RET_OK)
                    throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_CANSTATE);
                if (J1939.j1939EventRegister_CAM11_CAM21_CLIENT_READ(m_DlgtCamRead) != J1939.RET_T.RET_OK)
                    throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_CANSTATE);
                if (J1939.j1939EventRegister_CAM11_CAM21_CLIENT_WRITE(m_DlgtCamWrite) != J1939.RET_T.RET_OK)
                    throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_CANSTATE);
                if (J1939.j1939EventRegister_REC_ALL_CLAIM_ADDRESS(m_DlgtRecAllClaimAddress) != J1939.RET_T.RET_OK)
                    throw new ExceptionCanConnectError(enumCanConnectError.ERROR_REG_CANSTATE);
                if (J1939.codrvCanEnable() != J1939.RET_T.RET_OK)
                    throw new ExceptionCanConnectError(enumCanConnectError.ERROR_ENABLE_CAN);
                canenabled = true;
                //Thread erstellen.
                m_CanExecuteThread = new Thread(Callback_CanStackExecutor);
                m_CanExecuteThread.Priority = ThreadPriority.Highest;
                m_CanExecuteThread.Start();
                SELBERO.DTM.General.PerformanceTime pt = new SELBERO.DTM.General.PerformanceTime();
                pt.SetStart();
                // Waits about 2000 ms at most for a valid claim; if none arrives, the connection
                // still goes ahead.
                while (!m_AddressClaimed && pt.TimeElapstMS < 2000)
                {
                    Thread.Sleep(10);
                }
                // Out-of-range timeouts become 60000 ms: -1 and 70000 both give 60000, while 5000
                // stays 5000. The ceiling also keeps the UInt16 cast from wrapping.
                if (timeout < 0 || timeout > 60000)
                    timeout = 60000;
                m_Timeout = (UInt16)timeout;
                m_Connected = true;
                // Runs after m_Connected is set, because RefreshLifeList does nothing before that.
                RefreshLifeList();
            }
            catch (Exception e)
            {
                // Cleanup undoes only what this call did: CAN is disabled only if it was enabled,
                // and the hardware is closed only if this call opened it.
                if (hardwareopened)
                {
                    if (canenabled)
                    {
                        J1939.codrvCanDisable();
                    }
                    CloseHardware();
                }
                exception = e;
            }
            return exception;
        }


        public void CanHardwareDisconnect()
        {
            //Beende mit dem CAN-Stack assoziierten Thread
            if (m_CanExecuteThread != null)
                m_CanExecuteThread.Abort();
            // CAN is disabled in every case, but the shared hardware is closed only if this
            // instance was connected.
            J1939.codrvCanDisable();
            if (m_Connected)
                CloseHardware();
            m_Connected = false;
            // Done under the list lock, so it can't interleave with a claim callback or the timer
            // callback that edit the same list and timer.
            lock (m_LifeList)
            {
                m_LifeList.Clear(); //Liste der Slaves löschen
                if (m_LifeListRefreshTimer != null)
                {
                    m_LifeListRefreshTimer.Dispose(); //Zähler stoppen 
                    m_LifeListRefreshTimer = null;
                }
            }
        }

        /// <summary>
        /// Opens a collection window if connected and no window is open. It empties the list, sets
        /// a one-shot timer for CLIFELISTREFRESHTIMEOUT ms and requests the address-claim PGN.
        /// Callback_ClaimAddress(address, devicename) fills the list and Callback_LifeListRefresh
        /// delivers it. A call while a window is open changes nothing.
        /// </summary>
        public void RefreshLifeList()
        {
            bool requestclaimaddress = false;
            lock (m_LifeList)
            {
                if (m_Connected)
                {
                    if (m_LifeListRefreshTimer == null) //wenn noch kein Aufruf des Timers stattgefunden hat
                    {
                        m_LifeList.Clear(); //Liste der Slaves löschen
                        m_LifeListRefreshTimer = new Timer(m_DlgtLifeListRefreshTimerCallback, 
                            null, 
                            CLIFELISTREFRESHTIMEOUT, 
                            Timeout.Infinite);
                        requestclaimaddress = true;
                    }
                }
            }
            // The request is sent after the list lock is released. The claim callback takes the
            // list lock while the pump thread holds m_LockObject, so taking them here in the
            // opposite order could deadlock.
            if (requestclaimaddress)
            {
                int pgn = 0xEE00; // PGN-Nummer für ClaimAddressRequest
                byte address = 0xFF; //Adresse  für ClaimAddressRequest (regulär 0xFF, testweise kann auch Quelladresse angegeben werden)
                lock (m_LockObject)
                {
                    nJ1939.J1939.j1939RequestPgn((UInt32)pgn, address); //PGN senden
                }
            }
        }

        /// <summary>
        /// Lists driver hardware IDs and returns how many there are. The hardware is opened only
        /// for the scan and closed afterwards. If it can't be opened, for example while a
        /// connection holds it, or if the scan throws, the cached list from the last scan is
        /// returned. The scan stops at an empty ID or at the first repeated one, so A, B, A gives
        /// {A, B} and a count of 2.
        /// </summary>
        public int GetHardwareIds(out string[] hardwareidlist)
        {
            int count = 0;
            bool opened = false;
            try
            {
                // A non-null result means the hardware wasn't opened here, so there is nothing to
                // close.
                if (OpenHardware() != null)
                {
                    hardwareidlist = m_HardwareIdList;
                    count = m_HardwareIdList.Length;
                }
                else
                {
                    opened = true;
                    List<string> list = new List<string>();
                    string hardwareid = "";
                    while (true)
                    {
                        hardwareid = GetNextHardwareId();
                        string tempUniqueId = hardwareid;
                        if (hardwareid == "" || list.FirstOrDefault(new Func<string, bool>((stringToCheck) => stringToCheck == tempUniqueId)) != null)
                            break;
                        list.Add(hardwareid);
                        ++count;
                    }
                    hardwareidlist = list.ToArray();
                    m_HardwareIdList = hardwareidlist;
                    CloseHardware();
                }
            }
            catch
            {
                if (opened)
                {
                    CloseHardware();
                }
                hardwareidlist = m_HardwareIdList;
                count = m_HardwareIdList.Length;
            }
            return count;
        }
        /// <summary>
        /// Each call reads the driver's next ID as an ANSI string; GetHardwareIds decides when the
        /// sequence has ended.
        /// </summary>
        private string GetNextHardwareId()
        {
            return Marshal.PtrToStringAnsi(J1939.codrvgetNextHardwareID());
        }



        /// <summary>
        /// Only logs the node ID and returns null; no bus traffic is sent.
        /// </summary>
        public Exception NodeConnect(byte nodeid)
        {
            string debug = "CONNECTNODE: " + nodeid.ToString();
            OnLog(debug);
            return null;
        }
        public Exception NodeDisconnect(byte nodeid)
        {
            string debug = "DISCONNECTNODE: " + nodeid.ToString();
            OnLog(debug);
            return null;
        }

        /// <summary>
        /// These overloads forward to the full one with logging on and the connection's m_Timeout.
        /// </summary>
        public Exception SDOReadData(byte nodeid, UInt16 index, byte subindex, out byte[] data)
        {
            return SDOReadData(nodeid, index, subindex, true, out data, m_Timeout);
        }
        public Exception SDOReadData(byte nodeid, UInt16 index, byte subindex, bool verbose, out byte[] data)
        {
            return SDOReadData(nodeid, index, subindex, verbose, out data, m_Timeout);
        }

        /// <summary>
        /// Reads one object from a node and returns null or the failure. The native read only
        /// starts the transfer, and the result arrives through Callback_CamRead. This method
        /// therefore polls m_SDOState for up to twice the timeout, for example 2000 ms for a
        /// timeout of 1000. ErrorVal 0xFFFF is reported as a stack timeout, and any other non-zero
        /// value as an SDO error.
        /// </summary>
        public Exception SDOReadData(byte nodeid, UInt16 index, byte subindex, bool verbose, out byte[] data, uint timeout)
        {
            Exception exception = null;
            string debug = "SDOUpload: NodeId: " + Convert.ToString(nodeid) + " Index: 0x" + index.ToString("X4") + " Sub: " + Convert.ToString(subindex) + " ";
            data = null;
            try
            {
                if (!m_Connected) throw new ExceptionCommNoConnection();
                lock (m_LockObject)
                {
                    // The check and the set happen under one lock, so only one of two concurrent
                    // transfers goes ahead; the finally below clears the flag.
                    if (m_SDOTransferActive)
                        throw new ExceptionCanError("Other SDO transfer active.");
                    else m_SDOTransferActive = true;
                }
                try
                {
                    byte sdonr = 1;

                    byte[] dataarr = new byte[MAX_DATA_LENGTH];
                    // The buffer stays pinned until the finally, across the whole wait, because
                    // the stack may write into it until the callback reports completion.
                    GCHandle h = GCHandle.Alloc(dataarr, GCHandleType.Pinned);
                    try
                    {
                        // Cleared before the request, so a result left over from an earlier
                        // transfer isn't taken as this one's.
                        m_SDOState = null;
                        SELBERO.DTM.General.PerformanceTime pt;
                        lock (m_LockObject)
                        {
                            J1939.RET_T rettest;
                            rettest = J1939.j1939_cam21Read(nodeid, sdonr, index, subindex, h.AddrOfPinnedObject(), MAX_DATA_LENGTH, 1, timeout);
                            CheckError(rettest, "SDOReadData", "j1939_cam21Read Index: 0x" + index.ToString("X4") + " SubIndex: " + subindex.ToString());
                        }
                        pt = new SELBERO.DTM.General.PerformanceTime();
                        pt.SetStart();
                        do
                        {
                            if (m_SDOState != null)
                                break;
                            // Sleep(0) only yields, so the loop checks again without a fixed
                            // delay.
                            Thread.Sleep(0);
                        } while (pt.TimeElapstMS < (2 * timeout));
                        if (m_SDOState == null)
                            throw new ExceptionCommTimeout("J1939 SDO communication timeout (CAN).");
                        if (m_SDOState.ErrorVal == 0xFFFF)
                            throw new ExceptionCommTimeout("J1939 SDO communication timeout (STACK).");
                        if (m_SDOState.ErrorVal != 0) //Fehlermeldung
                            throw (ExceptionCanSDOError.FactoryCreateException(m_SDOState.ErrorVal, "Index: 0x" + index.ToString("X4") + " SubIndex: " + subindex.ToString()));

                        //Map data out of allocated array space
                        data = new byte[m_SDOState.Size];
                        // Only the first Size bytes reported by the callback are copied out of the
                        // MAX_DATA_LENGTH buffer.
                        for (int i = 0; i < m_SDOState.Size; i++)
                        {
                            data[i] = dataarr[i];
                        }
                        debug += "-> Read: " + SELBERO.DTM.General.ToolFunctions.ByteToHexString(data);
                        // For index 0x4200 the hex line is logged at once, even without verbose,
                        // and debug then holds the data as UTF-8 text with NULs removed for the
                        // final log.
                        if (index == 0x4200)
                        {
                            OnLog(debug);
                            debug = "      Read Text: " + Encoding.UTF8.GetString(data).Replace("\0", string.Empty);
                        }
                    }
                    catch (Exception e) { throw e; }
                    finally
                    {
                        h.Free();
                    }
                }
                catch (Exception e) { throw e; }
                finally { m_SDOTransferActive = false; }
            }
            catch (Exception e)
            {
                debug += "-> Error: " + e.Message;
                exception = e;
            }
            // With verbose off, neither the result nor an error is logged here.
            if (verbose)
                OnLog(debug);
            return exception;



        }
        /// <summary>
        /// Writes pdata to one object. It uses the same busy flag, pinning, polling and error
        /// mapping as SDOReadData, but always uses m_Timeout, waits up to twice that long and logs
        /// nothing.
        /// </summary>
        public Exception SDOWriteData(byte nodeid, UInt16 index, byte subindex, byte[] pdata)
        {
            Exception exception = null;
            try
            {
                if (!m_Connected) throw new ExceptionCommNoConnection();
                lock (m_LockObject)
                {
                    if (m_SDOTransferActive)
                        throw new ExceptionCanError("Other SDO transfer active.");
                    else m_SDOTransferActive = true;
                }
                try
                {
                    byte sdonr = 1;
                    // The caller's array is pinned in place, not copied, so the stack reads it
                    // directly until the wait ends.
                    GCHandle h = GCHandle.Alloc(pdata, GCHandleType.Pinned);
                    try
                    {
                        m_SDOState = null;
                        SELBERO.DTM.General.PerformanceTime pt;
                        lock (m_LockObject)
                        {
                            J1939.RET_T rettest = J1939.j1939_cam21Write(nodeid, sdonr, index, subindex, h.AddrOfPinnedObject(), (uint)pdata.Length, 1, m_Timeout);
                            CheckError(rettest, "SDOWriteData", "coSdoWrite");
                        }
                        pt = new SELBERO.DTM.General.PerformanceTime();
                        pt.SetStart();
                        do
                        {
                            if (m_SDOState != null)
                                break;
                            Thread.Sleep(0);
                        } while (pt.TimeElapstMS < (2 * m_Timeout));
                        if (m_SDOState == null)
                            throw new ExceptionCommTimeout("CANOpen SDO communication timeout (CAN).");
                        if (m_SDOState.ErrorVal == 0xFFFF)
                            throw new ExceptionCommTimeout("CANOpen SDO communication timeout (STACK).");
                        if (m_SDOState.ErrorVal != 0) //Fehlermeldung
                            throw (ExceptionCanSDOError.FactoryCreateException(m_SDOState.ErrorVal));
                    }
                    catch (Exception e) { throw e; }
                    finally
                    {
                        h.Free();
                    }
                }
                catch (Exception e) { throw e; }
                finally { m_SDOTransferActive = false; }
            }
            catch (Exception e)
            {
                exception = e;
            }
            return exception;
        }


        /// <summary>
        /// Turns a native status into control flow: OK returns, the two timeout codes become
        /// ExceptionCommTimeout, and any other code becomes ExceptionCanFunctionError carrying the
        /// status and the caller's labels.
        /// </summary>
        private void CheckError(J1939.RET_T ret, string function, string detailfunction)
        {
            //hier werden die Errors aufgetrennt
            switch (ret)
            {

                case J1939.RET_T.RET_SDO_TIMEOUT:
                case J1939.RET_T.RET_TIMEOUT:
                    throw new ExceptionCommTimeout("Function: " + function + "->" + detailfunction + " error: " + ret.ToString());
                case J1939.RET_T.RET_OK:
                    return;
                default:
                    throw new ExceptionCanFunctionError(function, detailfunction, ret);
            }
        }






        /*	Besondere Callbacks	***********************************************************/
        /// <summary>
        /// Debug Testausgabe
        /// </summary>
        /// <param name="debug"></param>
        private void DebugOutput(string debug)
        {
            if (ConsoleDebugOutput)
            {
            }
        }
        /// <summary>
        /// Loggt ein Ereignis
        /// </summary>
        /// <param name="text"></param>
        private void OnLog(string text)
        {
            if (m_LogCallback != null)
                m_LogCallback(text);
        }
        /// <summary>
        /// Wird vom CANStack aufgerufen wenn sich der Zustand des CAN-Busses ändert.
        /// </summary>
        /// <param name="state"></param>
        void Callback_CAN_STATE(J1939.CO_CAN_STATE_T state)
        {
            // Passes bus-state changes on to the owner if a handler was given.
            if (m_BusStateCallback != null)
                m_BusStateCallback(state);
        }
        /// <summary>
        /// Wird der Adress-Claim erfolgreich aufgerufen
        /// </summary>
        /// <param name="valid"></param>
        /// <param name="nodeID"></param>
        /// <returns></returns>
        byte Callback_ClaimAddress(J1939.BOOL_T valid, byte nodeID)
        {
            // Only a valid claim sets m_AddressClaimed, which ends the wait in CanHardwareConnect;
            // a rejected claim is only reported. The increment wraps in byte arithmetic, so after
            // 255 the next address offered is 0.
            if (valid == J1939.BOOL_T.CO_TRUE)
            {
                m_AddressClaimed = true;
            }
            else
            {
                DebugOutput("Could not register as node " + nodeID.ToString());
            }
            // The stack tries the returned address next.
            return ++nodeID;
        }
        void Callback_PGNReceive(UInt32 pgn, byte node, J1939.J1939_RECEIVE_STATE_T receiveState)
        {
            DebugOutput("PGN " + pgn.ToString() + " from node " + node.ToString() + " " + receiveState.ToString());
        }
        void Callback_CamRead(byte sdonr, UInt16 index, byte subindex, UInt32 size, UInt32 result)
        {
            DebugOutput("Read " + sdonr.ToString() + "->" + index.ToString() + ":" + subindex.ToString() + "of size " + size.ToString() + ":" + result.ToString());
            // Records the read's size and result code; the new object is what ends the poll in
            // SDOReadData.
            m_SDOState = new SDOState(sdonr, index, subindex, size, result);
        }
        void Callback_CamWrite(byte sdonr, UInt16 index, byte subindex, UInt32 result)
        {
            DebugOutput("Write " + sdonr.ToString() + "->" + index.ToString() + ":" + subindex.ToString() + ":" + result.ToString());
            // Writes return no data, so Size is recorded as 0; this ends the poll in SDOWriteData.
            m_SDOState = new SDOState(sdonr, index, subindex, 0, result);
        }

        /// <summary>
        /// Handles each address-claim reply: the device name fields are copied into a
        /// J1939NodeInfo, and any entry with the same address is replaced. For example, a second
        /// claim for address 0x20 removes the old entry and appends the new one at the end. Nothing
        /// here checks whether a refresh window is open.
        /// </summary>
        void Callback_ClaimAddress(byte address, J1939.J1939_DEVICE_NAME devicename)
        {
            DebugOutput("ClaimAddress " + address.ToString() + "->" + devicename.identifyNumber.ToString() + " " + devicename.manufacturerCode.ToString());
            J1939NodeInfo newlifelistentry = new J1939NodeInfo(address, 
                devicename.adressCapable, 
                devicename.industrieGroup, 
                devicename.vehicleSystem,
                devicename.vehicleInstance, 
                devicename.function, 
                devicename.functionInstance,
                devicename.ecuInstance, 
                devicename.manufacturerCode, 
                devicename.identifyNumber);
            lock (m_LifeList)
            {
                foreach (J1939NodeInfo lifelistentry in m_LifeList)
                {
                    if (lifelistentry.Address == newlifelistentry.Address)
                    {
                        // Breaking right after Remove means the loop never advances the enumerator
                        // of a modified list, which would throw.
                        m_LifeList.Remove(lifelistentry);
                        break;
                    }
                }
                m_LifeList.Add(newlifelistentry);
            }
        }

        /// <summary>
        /// Pump loop for the native stack. Under m_LockObject it calls coCommTask until that
        /// reports no more work, then calls codrvWaitForEvent before the next round. Releasing the
        /// lock between rounds lets SDO and PGN requests from other threads get in. The loop has no
        /// exit condition and ends only when CanHardwareDisconnect aborts the thread.
        /// </summary>
        private void Callback_CanStackExecutor()
        {
            while (true)
            {
                lock (m_LockObject)
                {
                    while (J1939.coCommTask() == J1939.BOOL_T.CO_TRUE) ;
                }
                //Warte auf nächsten Aufruf/Interrupt
                J1939.codrvWaitForEvent(100);
            }
        }

        /// <summary>
        /// Sof bald der Refresh Timer aktiviert wird
        /// </summary>
        /// <param name="state"></param>
        void Callback_LifeListRefresh(object state)
        {
            // Fires once, CLIFELISTREFRESHTIMEOUT ms after RefreshLifeList opened the window.
            // Disposing and nulling the timer closes the window, so the next RefreshLifeList can
            // start a new scan. The copy is taken under the lock so later claims don't change what
            // the owner gets, and the owner's handler runs outside the lock.
            List<J1939NodeInfo> lifelistcopy = null; 
            lock (m_LifeList)
            {
                if (m_LifeListRefreshTimer != null)
                {
                    m_LifeListRefreshTimer.Dispose(); //Zähler stoppen 
                    m_LifeListRefreshTimer = null;
                }
                lifelistcopy = new List<J1939NodeInfo>(m_LifeList); 
            }
            if (lifelistcopy != null && m_NewLifeListCallback != null)
                m_NewLifeListCallback(lifelistcopy);
        }
    }
}
