using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using CanMaster;
using SELBERO.DTM.Exceptions;
using SELBERO.PF.CANJ1939.DTM.Communication.CanMaster.Exceptions;
using Xunit;
using static nCANopen.CANopen;

namespace Tests
{
    /// <summary>
    /// Drives CanMaster.Can against the native canopen stand-in on a bus file written here.
    /// </summary>
    public class CanMasterTests : IDisposable
    {
        /// <summary>
        /// The tests lean on these entries: node 3 maps object 0x2100 sub 0 with 16 bits into its
        /// PDO (mapping entry 0x21000010), so its value 500 = 0x01F4 arrives as F4 01; node 4 maps
        /// 0x6000 sub 1 and 0x6001 sub 1 with 8 bits each, giving 11 22; node 4's emcy line gives
        /// error code 8130 with five extra bytes; the time line is what F8 waits for; and the node
        /// 255 line carries the identity that C10 sends over LSS.
        /// </summary>
        private const string Bus =
            "adapter SIM-0001\n" +
            "adapter SIM-0002\n" +
            "node 3 0xAB 0x1234 0x00010002 1001\n" +
            "obj 0x1800 1 u32 0x183\n" +
            "obj 0x2100 0 u16 500\n" +
            "obj 0x1014 0 u32 0x83\n" +
            "obj 0x1A00 0 u8 1\n" +
            "obj 0x1A00 1 u32 0x21000010\n" +
            "time 3600000 1\n" +
            "upload 0x1008 0\n" +
            "node 4 0xAB 0x1234 0x00010002 1002\n" +
            "obj 0x1800 1 u32 0x184\n" +
            "obj 0x1014 0 u32 0x84\n" +
            "obj 0x1A00 0 u8 2\n" +
            "obj 0x1A00 1 u32 0x60000108\n" +
            "obj 0x1A00 2 u32 0x60010108\n" +
            "obj 0x6000 1 u8 0x11\n" +
            "obj 0x6001 1 u8 0x22\n" +
            "emcy 0x8130 0x11 0102030405\n" +
            "node 255 0xAB 0x5678 7 2002\n";

        /// <summary>
        /// A new file for each test instance; xUnit builds one instance per test, so tests do not
        /// share a bus file.
        /// </summary>
        private readonly string m_BusFile;
        /// <summary>
        /// Each callback adds one line under a lock, because WaitFor reads the list while callbacks
        /// may still be adding: "&lt;node&gt; &lt;state&gt; &lt;nmt&gt;", "bus &lt;state&gt;" or
        /// "emcy &lt;node&gt; &lt;hex code&gt; &lt;bytes&gt;".
        /// </summary>
        private readonly List<string> m_Events = new List<string>();
        private readonly Can m_Can;

        public CanMasterTests()
        {
            m_BusFile = Path.Combine(Path.GetTempPath(), "canopen-sim-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(m_BusFile, Bus);
            Environment.SetEnvironmentVariable("CANOPEN_SIM", m_BusFile);
            // The log callback is ignored. ErrorCode is printed as hex without a prefix and
            // AdditionalErrorBytes with dashes, so code 0x8130 with bytes 1 to 5 reads "8130
            // 01-02-03-04-05-00-00-00".
            m_Can = new Can(
                (node, state, nmt) => { lock (m_Events) m_Events.Add(node + " " + state + " " + nmt); },
                bus => { lock (m_Events) m_Events.Add("bus " + bus); },
                emcy => { lock (m_Events) m_Events.Add("emcy " + emcy.NodeId + " " + emcy.ErrorCode.ToString("X") + " " + BitConverter.ToString(emcy.AdditionalErrorBytes)); },
                log => { });
        }

        public void Dispose()
        {
            // CANOPEN_SIM still names the deleted file until the next instance sets it again.
            File.Delete(m_BusFile);
        }

        private void Connect()
        {
            // Opens SIM-0002, the second adapter listed in Bus; null means the connect succeeded.
            Assert.Null(m_Can.CanHardwareConnect("SIM-0002", 250, 300, 1));
        }

        private bool WaitFor(string text)
        {
            return WaitFor(() =>
            {
                lock (m_Events) return m_Events.Contains(text);
            });
        }

        /// <summary>
        /// Polls every 10 ms for up to 10 seconds and returns false on timeout, so a missing event
        /// fails the Assert.True around it instead of hanging the test.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(10);
            }
            return true;
        }

        [Fact]
        public void C3_ConnectAndDisconnectTwiceReportsBusOnAndBootUp()
        {
            // Two passes show that after a disconnect Can can connect again and again reports
            // bus-on and node 3's boot-up into pre-operational.
            for (var x = 0; x < 2; x++)
            {
                // Cleared so the second pass cannot pass on events left from the first.
                lock (m_Events) m_Events.Clear();
                Connect();
                try
                {
                    Assert.True(WaitFor("bus CO_CAN_STATE_BUS_ON"));
                    Assert.True(WaitFor("3 CO_ERRCTRL_BOOTUP CO_NMT_STATE_PREOP"));
                }
                finally
                {
                    m_Can.CanHardwareDisconnect();
                }
            }
            // An adapter name that Bus does not list gives ExceptionCanConnectError.
            Assert.IsType<ExceptionCanConnectError>(m_Can.CanHardwareConnect("NO-SUCH", 250, 300, 1));
        }

        [Fact]
        public void C4_NmtStateRequestChangesTheNodeState()
        {
            Connect();
            try
            {
                Assert.Null(m_Can.NMTStateRequest(3, CO_NMT_STATE_T.CO_NMT_STATE_STOPPED));
                Assert.True(WaitFor("3 CO_ERRCTRL_NEW_STATE CO_NMT_STATE_STOPPED"));
                byte[] data;
                // A stopped node does not answer SDO requests, so reading its identity object
                // 0x1018 times out until the node is made operational again.
                Assert.IsType<ExceptionCommTimeout>(m_Can.SDOReadData(3, 0x1018, 1, out data));
                Assert.Null(m_Can.NMTStateRequest(3, CO_NMT_STATE_T.CO_NMT_STATE_OPERATIONAL));
                Assert.True(WaitFor("3 CO_ERRCTRL_NEW_STATE CO_NMT_STATE_OPERATIONAL"));
            }
            finally
            {
                m_Can.CanHardwareDisconnect();
            }
        }

        [Fact]
        public void C4_ConnectedNodesDeliverPdoDataAndEmcy()
        {
            Connect();
            try
            {
                Assert.Null(m_Can.NodeConnect(3));
                Assert.Null(m_Can.NodeConnect(4));
                byte[] data = null;
                // The condition needs success, non-null data and the expected bytes together, so
                // polling goes on until node 3's mapped PDO value (500 as F4 01) has arrived.
                Assert.True(WaitFor(() => m_Can.PDOReadData(3, out data) == null && data != null && new byte[] { 0xF4, 0x01 }.SequenceEqual(data)));
                Assert.True(WaitFor(() => m_Can.PDOReadData(4, out data) == null && data != null && new byte[] { 0x11, 0x22 }.SequenceEqual(data)));
                // The five extra bytes from Bus come back padded with zeros to eight.
                Assert.True(WaitFor("emcy 4 8130 01-02-03-04-05-00-00-00"));
            }
            finally
            {
                m_Can.CanHardwareDisconnect();
            }
        }

        [Fact]
        public void F29_SdoReadAfterReconnectSetsTheClientAgain()
        {
            // Each pass reconnects and reads sub 4 of 0x1018 from node 3; the read in the second
            // pass succeeding shows the SDO client is set up again after a reconnect.
            for (var x = 0; x < 2; x++)
            {
                Connect();
                try
                {
                    byte[] data;
                    Assert.Null(m_Can.SDOReadData(3, 0x1018, 4, out data));
                }
                finally
                {
                    m_Can.CanHardwareDisconnect();
                }
            }
        }

        [Fact]
        public void C10_LssSetNodeIdOfAMissingNodeTimesOutAndARefusedIdIsAnError()
        {
            Connect();
            try
            {
                // No node in Bus has this identity, so the LSS request times out.
                Assert.IsType<ExceptionCommTimeout>(m_Can.LSSSetNodeId(6, 0xAB, 0x5678, 7, 9999));
                // These four identity values match the node 255 line of Bus; asking that node to
                // take id 200 gives ExceptionCanError, and the SDO read of node 200 that follows
                // times out, so no node took that id.
                Assert.IsType<ExceptionCanError>(m_Can.LSSSetNodeId(200, 0xAB, 0x5678, 7, 2002));
                byte[] data;
                Assert.IsType<ExceptionCommTimeout>(m_Can.SDOReadData(200, 0x1018, 4, out data));
            }
            finally
            {
                m_Can.CanHardwareDisconnect();
            }
        }

        /// <summary>
        /// Marshals value into unmanaged memory and returns count bytes starting at field's offset;
        /// a field laid out inline yields its own bytes, while a field marshalled as a pointer
        /// would yield an address instead.
        /// </summary>
        private static byte[] Inline<T>(T value, string field, int count)
        {
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
            try
            {
                // fDeleteOld is false because the memory is freshly allocated and holds no earlier
                // structure to free.
                Marshal.StructureToPtr(value, p, false);
                byte[] bytes = new byte[count];
                Marshal.Copy(p + Marshal.OffsetOf(typeof(T), field).ToInt32(), bytes, 0, count);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(p);
            }
        }

        [Fact]
        public void F7_F23_F30_F33_F34_MessageInitAndMappingStructsCarryTheirBytesInline()
        {
            byte[] data = { 1, 2, 3, 4, 5, 6, 7, 8 };
            Assert.Equal(data, Inline(new CO_CAN_REC_MSG_T { len = 8, data = data }, "data", 8));
            Assert.Equal(data, Inline(new CO_CAN_TR_MSG_T { len = 8, data = data }, "data", 8));
            Assert.Equal(data, Inline(new CO_SERVICE_INIT_VAL_T { sdoClientCnt = data }, "sdoClientCnt", 8));
            // Pins nodeId at byte offset 2 + 112 + 72 = 186, so any change in the size of the
            // fields before it fails here.
            Assert.Equal(2 + 7 * 16 + 9 * 8, Marshal.OffsetOf(typeof(CO_SERVICE_INIT_VAL_T), "nodeId").ToInt32());
            byte[] route = data.Concat(data).ToArray();
            PDO_REC_MAP_TABLE_T table = new PDO_REC_MAP_TABLE_T { mapCnt = 1, mapEntry = new PDO_REC_MAP_ENTRY_T { len = 8, routePdo = route } };
            // The 16-byte routePdo is checked on the nested entry itself, and the table's first
            // byte must be its mapCnt of 1.
            Assert.Equal(route, Inline(table.mapEntry, "routePdo", 16));
            Assert.Equal(new byte[] { 1 }, Inline(table, "mapCnt", 1));
            // The J1939 structs of nJ1939 are checked the same way.
            Assert.Equal(data, Inline(new nJ1939.J1939.CO_CAN_TR_MSG_T { len = 8, data = data }, "data", 8));
            Assert.Equal(data, Inline(new nJ1939.J1939.J1939_SERVICE_INIT_VAL_T { sdgRecCnt = data }, "sdgRecCnt", 8));
        }

        [Fact]
        public void F8_TimeUpdateHandlerReadsTheIndicatedTime()
        {
            Connect();
            try
            {
                CO_TIME_T time = new CO_TIME_T();
                // The handler copies the indicated time into the local variable; GC.KeepAlive
                // below keeps the delegate reachable while native code may still call it.
                CO_EVENT_TIME_T handler = (ref CO_TIME_T t) => time = t;
                Assert.Equal(RET_T.RET_OK, coEventRegister_TIME(handler));
                Assert.Equal(RET_T.RET_OK, coTimeInit(BOOL_T.CO_FALSE, BOOL_T.CO_TRUE));
                // 3600000 ms and day 1 are the values of the time line in Bus.
                Assert.True(WaitFor(() => time.msec == 3600000 && time.days == 1));
                GC.KeepAlive(handler);
            }
            finally
            {
                m_Can.CanHardwareDisconnect();
            }
        }

        [Fact]
        public void F9_VisibleStringObjectKeepsItsAddressForLaterReads()
        {
            // Allocated before the connect and freed only after the disconnect, since the test
            // checks that the object still gives this buffer's text when it is read later.
            IntPtr name = Marshal.StringToHGlobalAnsi("Master 1");
            Connect();
            try
            {
                // Length 8 is the byte count of "Master 1", with no terminating zero.
                Assert.Equal(RET_T.RET_OK, coOdVisStringSet(0x1008, 0, name, 8));
                Assert.Null(m_Can.NMTStateRequest(3, CO_NMT_STATE_T.CO_NMT_STATE_OPERATIONAL));
                byte[] data;
                // The read goes to node 3, whose Bus entry has an upload line for 0x1008 sub 0;
                // the returned bytes must equal the string registered above.
                Assert.Null(m_Can.SDOReadData(3, 0x1008, 0, out data));
                Assert.Equal("Master 1", Encoding.ASCII.GetString(data));
            }
            finally
            {
                m_Can.CanHardwareDisconnect();
                Marshal.FreeHGlobal(name);
            }
        }
    }
}
