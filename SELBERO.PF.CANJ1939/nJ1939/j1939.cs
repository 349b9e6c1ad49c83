/*
 * Declares the managed side of a native J1939 and CAN stack that is loaded from the library named
 * j1939. It has three parts: integer-backed enums and sequentially laid-out structs that must
 * match the native definitions byte for byte, delegate types for the callbacks the DLL calls into,
 * and static extern entry points with no managed logic of their own. Control flows from the
 * application into driver setup (hardware init, timer setup, CAN init, enable) and stack
 * initialisation. After that comes a loop that repeatedly runs the communication task and the
 * timer tick. Data and state changes come back through registered delegates, or are read with the
 * SPN getters. Almost no call takes a handle, so this class holds no instance state, and any state
 * lives inside the loaded DLL. The long tail of paired Slot functions converts between display
 * values and raw bus values at fixed C# widths.
 */
using System;
using System.Runtime.InteropServices;

namespace nJ1939{
/// <summary>
/// Interface for j1939.dll (export trough j1939.h)
/// </summary>
public class J1939
{
/// <summary>
/// Native flag type for the DLL; it crosses as a 32-bit int, so test against CO_TRUE and CO_FALSE
/// rather than casting to bool.
/// </summary>
public enum BOOL_T : int
  {
    /// <summary>
    /// A native value other than 0 or 1 still arrives as a BOOL_T but matches neither member. When
    /// any non-zero value should count as true, test with != CO_FALSE rather than == CO_TRUE.
    /// </summary>
    CO_FALSE     = 0, 
    CO_TRUE      = 1
  } ;


/// <summary>
/// The numbers must match the DLL's own type codes exactly, because they are passed by value and
/// never translated. Add new members with explicit values only, and never renumber the existing
/// ones.
/// </summary>
public enum CORE_DATA_TYPE_T : int
  {
    /// <summary>
    /// Each mapping entry carries one of these codes in its dType field. Any int can be cast into
    /// this enum and marshalled, including values outside 0 to 22, so Enum.IsDefined is the check
    /// that keeps an undefined code from reaching native code.
    /// </summary>
    CORE_DTYPE_U8               = 0, 
    CORE_DTYPE_U16              = 1, 
    CORE_DTYPE_U32              = 2, 
    CORE_DTYPE_I8               = 3, 
    CORE_DTYPE_I16              = 4, 
    CORE_DTYPE_I32              = 5, 
    /// <summary>
    /// The U1 to U7 codes sit after the signed types, and U11 comes after U64. The declaration
    /// order is not the numeric order, so do not loop over this range assuming width grows with
    /// value.
    /// </summary>
    CORE_DTYPE_U1               = 6, 
    CORE_DTYPE_U2               = 7, 
    CORE_DTYPE_U3               = 8, 
    CORE_DTYPE_U4               = 9, 
    CORE_DTYPE_U5               = 10, 
    CORE_DTYPE_U6               = 11, 
    CORE_DTYPE_U7               = 12, 
    CORE_DTYPE_U12              = 13, 
    CORE_DTYPE_U15              = 14, 
    CORE_DTYPE_U24              = 15, 
    CORE_DTYPE_U40              = 16, 
    CORE_DTYPE_U48              = 17, 
    CORE_DTYPE_U64              = 18, 
    CORE_DTYPE_U11              = 19, 
    /// <summary>
    /// Codes 20 to 22 describe no bit width. Any code that derives a byte or bit size from dType
    /// needs its own branch for these three, instead of treating them like the numeric widths.
    /// </summary>
    CORE_DTYPE_NON_NUMERIC      = 20,
    CORE_DTYPE_STRING_ASTERIKS  = 21,
    CORE_DTYPE_STRING_NULL      = 22
  } ;


/// <summary>
/// The state reported through CO_EVENT_CAN_STATE_T callbacks. UNCHANGED is a valid value that a
/// handler must accept without acting on it.
/// </summary>
public enum CO_CAN_STATE_T : int
  {
    /// <summary>
    /// Zero is bus off here, so a CO_CAN_STATE_T field that was never written reads as bus off, not
    /// as an unknown state.
    /// </summary>
    CO_CAN_STATE_BUS_OFF        = 0, 
    CO_CAN_STATE_BUS_ON         = 1, 
    CO_CAN_STATE_PASSIVE        = 2, 
    CO_CAN_STATE_UNCHANGED      = 3
  } ;


/// <summary>
/// This numbering is not the same as CO_CAN_STATE_T, where 0 means bus off, not offline. Map
/// between the two explicitly and never by casting.
/// </summary>
public enum CAN_ERROR_STATES_T : int
  {
    /// <summary>
    /// A CAN_ERROR_FLAGS_T created with default values therefore reports Error_Offline in both
    /// canOldState and canNewState. That looks like a real transition from offline to offline.
    /// </summary>
    Error_Offline       = 0, 
    Error_Active        = 1, 
    Error_Passive       = 2, 
    /// <summary>
    /// For example, 3 means Error_Busoff here but CO_CAN_STATE_UNCHANGED in CO_CAN_STATE_T.
    /// Likewise, 0 means offline here but bus off there, so a cast silently changes the meaning of
    /// both.
    /// </summary>
    Error_Busoff        = 3
  } ;


/// <summary>
/// The reason the communication task was woken. The values must stay in step with the DLL.
/// </summary>
public enum CO_COMMTASK_EVENT_T : int
  {
    /// <summary>
    /// TIMER is 0, so a zeroed or default event value reads as a timer wake-up, not as a message or
    /// a new event.
    /// </summary>
    CO_COMMTASK_EVENT_TIMER     = 0,
    CO_COMMTASK_EVENT_MSG_AVAIL = 1,
    CO_COMMTASK_EVENT_NEW_EVENT = 2
  } ;

/**
 * @brief communication state events, to signal important state changes to the upper layers
 */
public enum CO_COMM_STATE_EVENT_T : int
  {
    /// <summary>
    /// Registered CO_EVENT_COMM_T handlers receive these values. A handler may see NONE and should
    /// ignore it.
    /// </summary>
    CO_COMM_STATE_EVENT_NONE                 = 0, ///< no change event
    /// <summary>
    /// Values 1 to 5 report bus and error-threshold changes, while 6 to 14 report overrun, queue
    /// and driver conditions. A handler can therefore split the two groups with one comparison
    /// against 6.
    /// </summary>
    CO_COMM_STATE_EVENT_BUS_OFF              = 1, ///< at least one channel are (deep) bus off (error active or recovering)
    CO_COMM_STATE_EVENT_BUS_OFF_RECOVERY     = 2, ///< channel reconnection tries
    CO_COMM_STATE_EVENT_BUS_ON               = 3, ///< channel become able to send messages
    CO_COMM_STATE_EVENT_PASSIVE              = 4, ///< Error threshold for switching to passiv
    CO_COMM_STATE_EVENT_ACTIVE               = 5, ///< Error threshold for switching to activ (was passiv before)
    CO_COMM_STATE_EVENT_CAN_OVERRUN          = 6, ///< CAN controller overrun
    /// <summary>
    /// Each queue has its own FULL, OVERFLOW and EMPTY codes. Receive uses 7, 8 and 9, and transmit
    /// uses 10, 11 and 12, so a handler tracking queue state should treat each triple as one
    /// sequence.
    /// </summary>
    CO_COMM_STATE_EVENT_REC_QUEUE_FULL       = 7, ///< receive queue is almost full
    /// <summary>
    /// After an overflow, frames keep being dropped until REC_QUEUE_EMPTY arrives. Nothing received
    /// between the two events can be assumed complete.
    /// </summary>
    CO_COMM_STATE_EVENT_REC_QUEUE_OVERFLOW   = 8, ///< receive queue is overflow (more messages will be discarded until queue is empty again)
    CO_COMM_STATE_EVENT_REC_QUEUE_EMPTY      = 9, ///< receive queue is empty again (after overflow)
    CO_COMM_STATE_EVENT_TR_QUEUE_FULL        = 10, ///< transmit queue is almost full
    /// <summary>
    /// Outgoing frames are dropped until TR_QUEUE_EMPTY arrives. Sends that return during this
    /// window may not reach the bus.
    /// </summary>
    CO_COMM_STATE_EVENT_TR_QUEUE_OVERFLOW    = 11, ///< transmit queue is overflow (more outgoing messages will be discarded until queue is empty again)
    CO_COMM_STATE_EVENT_TR_QUEUE_EMPTY       = 12, ///< transmit queue is empty again (after overflow)
    CO_COMM_STATE_EVENT_DRV_FILTER_ERROR     = 13, ///< setting a hardware filter was not possible
    CO_COMM_STATE_EVENT_DRV_ERROR            = 14  ///< other driver error
  } ;

/// <summary>
/// Passed to coTimerStart and coTimerAttrChange. STOPPED is 0, so a zero-initialised attribute
/// field means a timer that does not run. Only the _CYCLIC values repeat.
/// </summary>
public enum CO_TIMER_ATTR_T : int
  {
    CO_TIMER_ATTR_STOPPED           = 0x00,
    /// <summary>
    /// Each rounding mode has a one-shot and a cyclic value, and in both pairs the cyclic code is
    /// the one-shot code plus one: ROUNDUP is 1 and 2, ROUNDDOWN is 3 and 4.
    /// </summary>
    CO_TIMER_ATTR_ROUNDUP           = 0x01,
    CO_TIMER_ATTR_ROUNDUP_CYCLIC    = 0x02,
    CO_TIMER_ATTR_ROUNDDOWN         = 0x03,
    CO_TIMER_ATTR_ROUNDDOWN_CYCLIC  = 0x04
  } ;

/// <summary>
/// Declared as a class rather than a struct, so a CO_TIMER_T argument crosses as a pointer to the
/// native layout. A new instance starts with null references, zero tick counts and
/// CO_TIMER_ATTR_STOPPED.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
public class CO_TIMER_T
  {
    public CO_TIMER_T                pNext;
    public uint                      actTicks;
    public uint                      ticks;
    public CO_TIMER_FCT_T            pFct;
    public IntPtr                    pData;
    /// <summary>
    /// Holds one of the CO_TIMER_ATTR_T codes, the same set that coTimerStart and coTimerAttrChange
    /// take as their attribute argument.
    /// </summary>
    public CO_TIMER_ATTR_T           attr;
  }


/// <summary>
/// The filter descriptor handed to codrvCanSetFilter. Pack = 4 must match the native struct, or
/// canChan and flags land at the wrong offsets.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct CO_CAN_COB_T
  {
    /// <summary>
    /// With Pack = 4, the fields sit at offsets 0 (canId), 4 (ignore), 8 (canChan) and 10 (flags).
    /// The struct is then padded from 11 to 12 bytes, and that padding must match the native size.
    /// </summary>
    public uint                      canId;
    public uint                      ignore;
    public ushort                    canChan;
    public byte                      flags;
  }


/// <summary>
/// Default packing applies, and no field is wider than 4 bytes. The offsets are therefore canId 0,
/// timestamp 4, flags 8, len 9 and data 10 to 17, which gives 20 bytes after padding.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CO_CAN_REC_MSG_T
  {
    public uint                      canId;
    public uint                      timestamp;
    public byte                      flags;
    /// <summary>
    /// len counts the valid bytes at the start of data. The array always has 8 elements, so only
    /// len values 0 to 8 have backing storage.
    /// </summary>
    public byte                      len;
    /// <summary>
    /// The marshaller lays out exactly 8 elements inline. A data array of any other length is
    /// rejected when the struct is marshalled, so allocate new byte[8] even for shorter frames.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public byte[]                    data;
  }


/// <summary>
/// With Pack = 4, the size of the handle field decides every later offset. On a 64-bit process it
/// takes 8 bytes, so canId is at 8, canChan at 12, flags at 14, len at 15 and data at 16 to 23 (24
/// bytes). On 32-bit, canId starts at 4 and the struct is 20 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
public struct CO_CAN_TR_MSG_T
  {
    /// <summary>
    /// Private and never assigned anywhere in this class, so every message built on the managed
    /// side carries IntPtr.Zero here.
    /// </summary>
    private IntPtr  handle;
    public uint                      canId;
    public ushort                    canChan;
    public byte                      flags;
    public byte                      len;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public byte[]                    data;
  }

/// <summary>
/// Structs in C# default to sequential layout, so even without an attribute this lays out as five
/// 4-byte flags followed by two 4-byte states, 28 bytes in total.
/// </summary>
public struct CAN_ERROR_FLAGS_T
  {
    /// <summary>
    /// Each flag is a 4-byte BOOL_T, not a 1-byte bool. The managed size therefore equals the
    /// native size only while the enum stays int-based.
    /// </summary>
    public BOOL_T                    canErrorRxOverrun;
    public BOOL_T                    canErrorPassive;
    public BOOL_T                    canErrorActive;
    public BOOL_T                    canErrorBusoff;
    public BOOL_T                    drvErrorGeneric;
    /// <summary>
    /// The old and new states come as a pair, so a handler can tell the direction of a transition,
    /// for example from Error_Active to Error_Passive.
    /// </summary>
    public CAN_ERROR_STATES_T        canOldState;
    public CAN_ERROR_STATES_T        canNewState;
  }

/// <summary>
/// On a 64-bit process, pVar takes bytes 0 to 7 and nrOfBits bytes 8 to 9. Two padding bytes
/// follow, and dType sits at 12, for 16 bytes. On 32-bit, the same fields give 12 bytes.
/// </summary>
public struct CORE_MAPPING_T
  {
    /// <summary>
    /// The address must not move while native code can use it. Memory from Marshal.AllocHGlobal, or
    /// an object pinned with GCHandle.Alloc and GCHandleType.Pinned, meets that rule.
    /// </summary>
    public IntPtr                    pVar;
    /// <summary>
    /// A ushort can describe up to 65535 bits, while one classic 8-byte CAN frame carries 64, so
    /// the field width itself sets no practical limit.
    /// </summary>
    public ushort                    nrOfBits;
    public CORE_DATA_TYPE_T          dType;
  }

/// <summary>
/// Selects whether a PGN or SPN call refers to the receive table or the transmit table. The same
/// PGN number may exist in both, so every call must name a direction.
/// </summary>
public enum DIRECTION_T : int
  {
    /// <summary>
    /// Zero is receive, so a DIRECTION_T field left at its default value selects the receive table.
    /// </summary>
    DIR_RECEIVE         = 0,
    DIR_TRANSMIT        = 1
  } ;

/// <summary>
/// No layout attribute is given, so sequential layout applies. trBuf must be an 8-element array
/// when the struct is marshalled, and timer is a class reference that stays null until one is
/// assigned.
/// </summary>
public struct DM_RV_DATA_T
  {
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public byte[]                    trBuf;
    public CO_TIMER_T                timer;
  }

/// <summary>
/// The declared order is not ascending. Values 0, 1, 4 and 5 mean that bit 0 marks "on" and bit 2
/// marks "active", for example ON_ACTIVE = 1 | 4 = 5. Keep the explicit numbers if members are
/// reordered.
/// </summary>
public enum DM_RV_OPSTATE_T : int
  {
    DM_RV_OPSTATE_OFF_STDBY     = 0,
    /// <summary>
    /// Bit 2 marks active and bit 0 marks on, so (state &amp; 4) != 0 tests for active and (state
    /// &amp; 1) != 0 tests for on. For example, OFF_ACTIVE = 4 passes only the first test, and
    /// ON_ACTIVE = 5 passes both.
    /// </summary>
    DM_RV_OPSTATE_OFF_ACTIVE    = 4,
    DM_RV_OPSTATE_ON_STDBY      = 1,
    DM_RV_OPSTATE_ON_ACTIVE     = 5
  } ;

/// <summary>
/// On a 64-bit process the offsets are pVar 0, nrOfBits 8, spn 12, dType 16 and dynVar 20, rounded
/// up to 24 bytes. On 32-bit they are 0, 4, 8, 12 and 16, for 20 bytes.
/// </summary>
public struct J1939_MAPPING_T
  {
    /// <summary>
    /// The address of the variable that the stack reads from or writes into for this SPN. The
    /// memory must stay pinned or unmanaged for as long as the mapping is in use.
    /// </summary>
    public IntPtr                    pVar;
    public ushort                    nrOfBits;
    /// <summary>
    /// An SPN identifies one signal inside a PGN. nrOfBits and dType together describe how it is
    /// packed.
    /// </summary>
    public uint                      spn;
    public CORE_DATA_TYPE_T          dType;
    public byte                      dynVar;
  }

public struct J1939_PGN_CONFIG_T
  {
    /// <summary>
    /// The parameter group number. It is a uint because PGNs need up to 18 bits.
    /// </summary>
    public uint                      pgn;
    public J1939_MAPPING_T           pMap;
    /// <summary>
    /// cycleTime is the repeat interval, and inhibitTime is the minimum gap between sends. Both are
    /// ushort, so neither can exceed 65535 ticks.
    /// </summary>
    public ushort                    cycleTime;
    public ushort                    inhibitTime;
    /// <summary>
    /// The J1939 priority field is 3 bits wide, so only 0 to 7 is meaningful. Lower numbers win
    /// arbitration.
    /// </summary>
    public byte                      priority;
    /// <summary>
    /// This must equal the number of mapping entries the configuration describes, or the stack
    /// walks past the table.
    /// </summary>
    public ushort                    nrOfMappings;
  }

/// <summary>
/// Passed to j1939StackInit_line. Neither this struct nor the nested J1939_PGN_CONFIG_T and
/// J1939_MAPPING_T sets Pack, so default sequential layout applies at every level.
/// </summary>
public struct J1939_CONFIG_T
  {
    /// <summary>
    /// The transmit and receive tables are each followed by their own count. Every count must match
    /// its table.
    /// </summary>
    public J1939_PGN_CONFIG_T        trPgnConfig;
    public ushort                    trPgnCnt;
    public J1939_PGN_CONFIG_T        recPgnConfig;
    public ushort                    recPgnCnt;
    public J1939_PGN_CONFIG_T        devNameConfig;
    /// <summary>
    /// The preferred source address used before claiming. Address claiming may still replace it.
    /// </summary>
    public byte                      nodeAddress;
  }

/** 
 * @brief definition of the complete device name since most of the node's interfaces taking it as a parameter
 */
public struct J1939_DEVICE_NAME
  {
    /// <summary>
    /// The members keep each NAME field at whole byte or word width, not in a bit-packed form. With
    /// default packing, identifyNumber is at 0, manufacturerCode at 4, and the seven byte fields at
    /// 6 to 12, padded to 16 bytes.
    /// </summary>
    public uint                      identifyNumber;
    /// <summary>
    /// The J1939 NAME defines narrower widths than these members. Keep values within them: identity
    /// number 21 bits (0 to 2097151), manufacturer code 11 bits (0 to 2047), ECU instance 3,
    /// function instance 5, function 8, vehicle system 7, vehicle system instance 4, and industry
    /// group 3 bits.
    /// </summary>
    public ushort                    manufacturerCode;
    public byte                      ecuInstance;
    public byte                      functionInstance;
    public byte                      function;
    public byte                      vehicleSystem;
    public byte                      vehicleInstance;
    public byte                      industrieGroup;
    /// <summary>
    /// Non-zero means the node may pick another address when it loses a claim.
    /// </summary>
    public byte                      adressCapable;
  }

/// <summary>
/// The arrays take 16, 16, 8, 8, 8 and 8 bytes, so after the 2-byte structVersion the struct is 66
/// bytes. Each array must be allocated at exactly its SizeConst length, or marshalling fails.
/// </summary>
public struct J1939_SERVICE_INIT_VAL_T
  {
    /// <summary>
    /// The version of this layout as the DLL expects it. It must match the DLL's struct revision,
    /// or j1939StackInit_common may read the counts at the wrong offsets.
    /// </summary>
    public ushort                    structVersion;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[]                    receivePgnCnt;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[]                    transmitPgnCnt;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public byte[]                    sdoServerCnt;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public byte[]                    sdoClientCnt;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public byte[]                    sdgTransCnt;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public byte[]                    sdgRecCnt;
  }

/// <summary>
/// Selects which safety timer an SDG timeout refers to.
/// </summary>
public enum J1939_SAFETY_TIMER_TYPE_T : int
  {
    /// <summary>
    /// Do not cast between this enum and J1939_SDG_ERROR_T. SRVT is 0 here but 2 there, and only
    /// SCT has the same number, 1, in both.
    /// </summary>
    J1939_SDG_TIMER_TYPE_SRVT   = 0,
    J1939_SDG_TIMER_TYPE_SCT    = 1
  } ;

/// <summary>
/// The reason a safety data group message was rejected. NONE is 0, so a zeroed result reads as
/// success.
/// </summary>
public enum J1939_SDG_ERROR_T : int
  {
    SAFETY_ERROR_NONE   = 0,
    SAFETY_ERROR_SCT    = 1,
    SAFETY_ERROR_SRVT   = 2,
    SAFETY_ERROR_CANID  = 3,
    SAFETY_ERROR_SEQ    = 4,
    SAFETY_ERROR_CRC    = 5,
    SAFETY_ERROR_SHM    = 6,
    SAFETY_ERROR_SDM    = 7
  } ;

/// <summary>
/// SHM is 0 and SDM is 1 here, while the errors with the same names in J1939_SDG_ERROR_T are 6 and
/// 7. Convert between them with an explicit switch.
/// </summary>
public enum J1939_SDG_MSG_TYPE_T : int
  {
    J1939_SDG_MSG_SHM   = 0,
    J1939_SDG_MSG_SDM   = 1
  } ;

/// <summary>
/// UPDATE is 0, so a zeroed or default value reads as a transmission that has not yet finished.
/// </summary>
public enum J1939_TRANSMIT_STATE_T : int
  {
    J1939_TRANSMIT_STATE_UPDATE     = 0,
    J1939_TRANSMIT_STATE_FINISHED   = 1
  } ;

/// <summary>
/// Every native call that returns RET_T reports failure through these codes and never throws.
/// Callers must check for RET_OK themselves. The numbers are grouped in blocks of ten by subsystem,
/// and must match the DLL.
/// </summary>
public enum RET_T : int
  {
    RET_OK                          = 0,
    /// <summary>
    /// Do not classify codes by value / 10. The SDO-named block runs from 30 to 45 and crosses into
    /// the 40s, and RET_OUT_OF_MEMORY (36) and RET_DATA_TYPE_MISMATCH (37) sit inside it.
    /// </summary>
    RET_INVALID_PARAMETER           = 10,
    RET_PARAMETER_INCOMPATIBLE      = 11,
    RET_NOT_INITIALIZED             = 12,
    RET_EVENT_NO_RESSOURCE          = 13,
    RET_INVALID_NMT_STATE           = 14,
    RET_INVALID_NODEID              = 15,
    /// <summary>
    /// A setup routine that can run twice may get this code back. Comparing for it by name keeps a
    /// repeated call from being handled like a real failure.
    /// </summary>
    RET_ALREADY_INITIALIZED         = 16,
    RET_IDX_NOT_FOUND               = 20,
    RET_SUBIDX_NOT_FOUND            = 21,
    RET_OD_ACCESS_ERROR             = 22,
    RET_NO_READ_PERM                = 23,
    RET_NO_WRITE_PERM               = 24,
    RET_SDO_UNKNOWN_CCS             = 30,
    RET_SDO_DATA_TYPE_NOT_MATCH     = 31,
    RET_SDO_INVALID_VALUE           = 32,
    RET_SDO_VALUE_TO_HIGH           = 33,
    RET_SDO_VALUE_TO_LOW            = 34,
    RET_SDO_TRANSFER_NOT_SUPPORTED  = 35,
    RET_OUT_OF_MEMORY               = 36,
    RET_DATA_TYPE_MISMATCH          = 37,
    RET_TOGGLE_MISMATCH             = 38,
    RET_SDO_CRC_ERROR               = 39,
    RET_SDO_WRONG_BLOCKSIZE         = 40,
    RET_SDO_WRONG_SEQ_NR            = 41,
    RET_SDO_TIMEOUT                 = 42,
    RET_SDO_SPLIT_INDICATION        = 43,
    RET_USDO_SPLIT_INDICATION       = 44,
    /// <summary>
    /// RET_SDO_FINISHED, RET_FLASH_FINISHED and the two split indications are named as outcomes,
    /// not faults. Code that treats every value except RET_OK as an error will treat these as
    /// errors too.
    /// </summary>
    RET_SDO_FINISHED                = 45,
    RET_NO_COB_AVAILABLE            = 50,
    RET_COB_DISABLED                = 51,
    RET_DRV_WRONG_BITRATE           = 60,
    RET_DRV_ERROR                   = 61,
    /// <summary>
    /// Sending is refused while the transmit buffer is full. Retry after the communication task has
    /// drained it, instead of looping at once.
    /// </summary>
    RET_DRV_TRANS_BUFFER_FULL       = 62,
    RET_DRV_BUSY                    = 63,
    RET_MAP_ERROR                   = 70,
    RET_MAP_LEN_ERROR               = 71,
    /// <summary>
    /// The send was suppressed because the PGN's inhibitTime has not yet elapsed since the last
    /// send.
    /// </summary>
    RET_INHIBIT_ACTIVE              = 72,
    RET_INTERNAL_ERROR              = 80,
    RET_HARDWARE_ERROR              = 81,
    RET_ERROR_PRESENT_DEVICE_STATE  = 82,
    RET_VALUE_NOT_AVAILABLE         = 83,
    RET_ERROR_STORE                 = 84,
    RET_ERROR_STORE_LOCAL           = 85,
    /// <summary>
    /// This is a separate code from RET_ALREADY_INITIALIZED: one is 90 and the other 16. Where
    /// either kind of repeated init can happen, test for both.
    /// </summary>
    RET_SERVICE_ALREADY_INITIALIZED = 90,
    RET_SERVICE_NOT_INITIALIZED     = 91,
    RET_SERVICE_BUSY                = 92,
    RET_CFG_CONVERT_ERROR           = 100,
    RET_NETWORK_ID_UNKNOWN          = 110,
    RET_NW_NODE_ID_UNKNOWN          = 111,
    RET_NW_SDO_CHANNEL_IN_USE       = 112,
    RET_ABORTED                     = 120,
    RET_TIMEOUT                     = 121,
    RET_WRONG_STATE                 = 122,
    RET_FLASH_IDLE                  = 130,
    RET_FLASH_BUSY                  = 131,
    RET_FLASH_EMPTY                 = 132,
    RET_FLASH_ERROR                 = 133,
    RET_FLASH_FINISHED              = 134,
    RET_FLASH_WRONG_CRC             = 135,
    RET_FLASH_WRONG_IMAGE           = 136,
    /// <summary>
    /// Codes 140 to 170 form one unbroken block of 31 values, so the single range test 140 &lt;=
    /// code &amp;&amp; code &lt;= 170 selects all of them.
    /// </summary>
    RET_UDS_NRC_PR                  = 140,
    RET_UDS_NRC_GR                  = 141,
    RET_UDS_NRC_SNS                 = 142,
    RET_UDS_NRC_SFNS                = 143,
    RET_UDS_NRC_IMLOIF              = 144,
    RET_UDS_NRC_RTL                 = 145,
    RET_UDS_NRC_BRR                 = 146,
    RET_UDS_NRC_CNC                 = 147,
    RET_UDS_NRC_RSE                 = 148,
    RET_UDS_NRC_NRFSC               = 149,
    RET_UDS_NRC_FPEORA              = 150,
    RET_UDS_NRC_ROOR                = 151,
    RET_UDS_NRC_SAD                 = 152,
    RET_UDS_NRC_IK                  = 153,
    RET_UDS_NRC_ENOA                = 154,
    RET_UDS_NRC_RTDNE               = 155,
    RET_UDS_NRC_UDNA                = 156,
    RET_UDS_NRC_TDS                 = 157,
    RET_UDS_NRC_GPF                 = 158,
    RET_UDS_NRC_WBSC                = 159,
    RET_UDS_NRC_RCRRP               = 160,
    RET_UDS_NRC_SFNSIAS             = 161,
    RET_UDS_NRC_SNSIAS              = 162,
    RET_UDS_NRC_CVFITP              = 163,
    RET_UDS_NRC_CVFIS               = 164,
    RET_UDS_NRC_CVFICOT             = 165,
    RET_UDS_NRC_CVFIT               = 166,
    RET_UDS_NRC_CVFIF               = 167,
    RET_UDS_NRC_CVFIC               = 168,
    RET_UDS_NRC_CVFISD              = 169,
    RET_UDS_NRC_CVFICR              = 170,
    /// <summary>
    /// The five codes 180 to 184 form their own block, and RET_WRONG_FD_MODE stands alone at 200,
    /// so no range test over 180 to 189 picks it up.
    /// </summary>
    RET_ISOTP_RESULT_BUFFER_OVFL    = 180,
    RET_ISOTP_RESULT_ERROR          = 181,
    RET_ISOTP_TIMEOUT_A             = 182,
    RET_ISOTP_TIMEOUT_BS            = 183,
    RET_ISOTP_TIMEOUT_CR            = 184,
    RET_WRONG_FD_MODE               = 200
  } ;

/// <summary>
/// Callback types that are handed to native code. Keep a managed reference to every delegate
/// instance passed to a register or start call for as long as the DLL may call it. Otherwise the
/// garbage collector can collect the thunk and the next callback fails.
/// </summary>
public delegate void CO_TIMER_FCT_T(
  [In()] IntPtr param1);
/// <summary>
/// No UnmanagedFunctionPointer attribute is set on any delegate here, so the platform default
/// calling convention applies, which is stdcall on 32-bit Windows. The DLL's callback types must
/// use that same convention, or the stack is left unbalanced after each callback.
/// </summary>
public delegate void CO_EVENT_COMM_T(
  [In()] CO_COMM_STATE_EVENT_T param1);
public delegate void CO_EVENT_CAN_STATE_T(
  [In()] CO_CAN_STATE_T param1);
/// <summary>
/// Returns a pointer to native memory that is owned by the DLL. Do not free it.
/// </summary>
[DllImport("j1939", EntryPoint="coLibdrvgetNextHardwareID")]
public static extern IntPtr codrvgetNextHardwareID();

/// <summary>
/// Runs one pass of the stack's message and timer processing. It must be called repeatedly, because
/// nothing on the managed side drives it otherwise. The BOOL_T result is passed through as the DLL
/// returns it.
/// </summary>
[DllImport("j1939", EntryPoint="coLibCommTask")]
public static extern BOOL_T coCommTask();

/// <summary>
/// Every import here relies on the DllImport defaults: platform calling convention, ANSI character
/// set and no SetLastError. Marshal.GetLastWin32Error therefore says nothing about the outcome of
/// any of these calls.
/// </summary>
[DllImport("j1939", EntryPoint="coLibCommTaskCheck")]
public static extern BOOL_T coCommTaskCheck();

/// <summary>
/// Takes the same codes that registered CO_EVENT_COMM_T handlers receive, passed by value as a
/// 32-bit int.
/// </summary>
[DllImport("j1939", EntryPoint="coLibCommStateEvent")]
public static extern void coCommStateEvent(
  [In()] CO_COMM_STATE_EVENT_T newEvent);

/// <summary>
/// Only one handler is held per event type, so a second registration can replace the first.
/// </summary>
[DllImport("j1939", EntryPoint="coLibEventRegister_COMM_EVENT")]
public static extern RET_T coEventRegister_COMM_EVENT(
  [In()] CO_EVENT_COMM_T pFunction);

/// <summary>
/// The handler type is also accepted by j1939EventRegister_CAN_STATE, so one delegate instance kept
/// in a field can serve both registrations.
/// </summary>
[DllImport("j1939", EntryPoint="coLibEventRegister_CAN_STATE")]
public static extern RET_T coEventRegister_CAN_STATE(
  [In()] CO_EVENT_CAN_STATE_T pFunction);

/// <summary>
/// Void, with no arguments, so neither success nor failure can be seen from the managed side.
/// </summary>
[DllImport("j1939", EntryPoint="coLibQueueInit")]
public static extern void coQueueInit();

[DllImport("j1939", EntryPoint="coLibQueueGetTransBufFillState")]
public static extern uint coQueueGetTransBufFillState();

/// <summary>
/// Blocks the calling thread for up to msecTimeout milliseconds. Never call it on the Windows Forms
/// UI thread, or the form stops repainting.
/// </summary>
[DllImport("j1939", EntryPoint="coLibdrvWaitForEvent")]
public static extern void codrvWaitForEvent(
  [In()] uint msecTimeout);

/// <summary>
/// Blocks the calling thread in the same way as codrvWaitForEvent, so run it on a worker thread.
/// </summary>
[DllImport("j1939", EntryPoint="coLibdrvWaitForCanEvent")]
public static extern void codrvWaitForCanEvent(
  [In()] uint waitTimeOut);

/// <summary>
/// Returns nothing, so a hardware problem cannot be detected from this call. Only the RET_T results
/// of later driver calls can reveal it.
/// </summary>
[DllImport("j1939", EntryPoint="coLibdrvHardwareInit")]
public static extern void codrvHardwareInit();

/// <summary>
/// Initialises the CAN driver at the given bit rate. This must succeed before any enable, filter or
/// send call. A wrong rate returns RET_DRV_WRONG_BITRATE.
/// </summary>
[DllImport("j1939", EntryPoint="coLibdrvCanInit")]
public static extern RET_T codrvCanInit(
  [In()] ushort bitRate);

/// <summary>
/// devName is a native pointer to a device name string. The caller allocates it and keeps it valid
/// for the call.
/// </summary>
[DllImport("j1939", EntryPoint="coLibdrvCanInitWithDev")]
public static extern RET_T codrvCanInitWithDev(
  [In()] IntPtr devName,[In()] ushort bitRate);

/// <summary>
/// Re-initialises with a new bit rate without going through codrvCanDeinit first.
/// </summary>
[DllImport("j1939", EntryPoint="coLibdrvCanReInit")]
public static extern RET_T codrvCanReInit(
  [In()] ushort bitRate);

/// <summary>
/// bitRate is a ushort, capped at 65535, so a rate such as 250000 bit/s cannot be passed as a plain
/// bit count. The value must be in whatever unit the DLL defines.
/// </summary>
[DllImport("j1939", EntryPoint="coLibdrvCanSetBitRate")]
public static extern RET_T codrvCanSetBitRate(
  [In()] ushort bitRate);

/// <summary>
/// Starts sending whatever is already queued.
/// </summary>
[DllImport("j1939", EntryPoint="coLibdrvCanStartTransmission")]
public static extern RET_T codrvCanStartTransmission();

[DllImport("j1939", EntryPoint="coLibdrvCanDriverHandler")]
public static extern void codrvCanDriverHandler();

[DllImport("j1939", EntryPoint="coLibdrvCanEnable")]
public static extern RET_T codrvCanEnable();

[DllImport("j1939", EntryPoint="coLibdrvCanDisable")]
public static extern RET_T codrvCanDisable();

/// <summary>
/// Tear down in reverse order of setup: disable first, then deinit.
/// </summary>
[DllImport("j1939", EntryPoint="coLibdrvCanDeinit")]
public static extern RET_T codrvCanDeinit();

/// <summary>
/// Returns a plain int, not a BOOL_T or a RET_T, so compare it as a raw number.
/// </summary>
[DllImport("j1939", EntryPoint="coLibdrvGetCanFd")]
public static extern int codrvGetCanFd();

[DllImport("j1939", EntryPoint="coLibQueueReceiveBufferIsFilled")]
public static extern void coQueueReceiveBufferIsFilled();

[DllImport("j1939", EntryPoint="coLibQueueReceiveMessageAvailable")]
public static extern BOOL_T coQueueReceiveMessageAvailable();

[DllImport("j1939", EntryPoint="coLibQueueMsgTransmitted")]
public static extern void coQueueMsgTransmitted(
  [In()] [Out()] CO_CAN_TR_MSG_T pBuf);

/// <summary>
/// The data array inside the message must have exactly 8 elements, or marshalling fails before the
/// DLL is reached.
/// </summary>
[DllImport("j1939", EntryPoint="coLibGatewayTransmitMessage")]
public static extern void coGatewayTransmitMessage(
  [In()] CO_CAN_TR_MSG_T pMsg);

/// <summary>
/// A message injected here is built entirely on the managed side. This wrapper fills in none of its
/// fields, including timestamp, so set each one as the receive path expects.
/// </summary>
[DllImport("j1939", EntryPoint="coLibQueueRecMsgFromGw")]
public static extern void coQueueRecMsgFromGw(
  [In()] CO_CAN_REC_MSG_T pMsg);

[DllImport("j1939", EntryPoint="coLibdrvCanEnableInterrupt")]
public static extern void codrvCanEnableInterrupt();

[DllImport("j1939", EntryPoint="coLibdrvCanDisableInterrupt")]
public static extern void codrvCanDisableInterrupt();

[DllImport("j1939", EntryPoint="coLibdrvCanSetFilter")]
public static extern RET_T codrvCanSetFilter(
  [In()] [Out()] CO_CAN_COB_T pCanCob);

/// <summary>
/// Sets the hardware tick interval. coTimerInit and the cycleTime and inhibitTime values are all
/// counted in these ticks, so changing the interval rescales every configured time.
/// </summary>
[DllImport("j1939", EntryPoint="coLibdrvTimerSetup")]
public static extern RET_T codrvTimerSetup(
  [In()] uint timerInterval);

[DllImport("j1939", EntryPoint="coLibdrvTimerStop")]
public static extern RET_T codrvTimerStop();

/// <summary>
/// Initialises the software timer list with the tick length that coTimerTick advances by.
/// </summary>
[DllImport("j1939", EntryPoint="coLibTimerInit")]
public static extern void coTimerInit(
  [In()] uint timerVal);

/// <summary>
/// The timer object, the callback delegate and whatever pData points to must all outlive the timer
/// until coTimerStop. A cyclic attribute re-arms the timer, while a round-up or round-down
/// attribute fires it once.
/// </summary>
[DllImport("j1939", EntryPoint="coLibTimerStart")]
public static extern RET_T coTimerStart(
  [In()] CO_TIMER_T pTimer,
  [In()] uint timerTime,
  [In()] CO_TIMER_FCT_T pFct,
  [In()] IntPtr pData,
  [In()] CO_TIMER_ATTR_T timerAttributes);

[DllImport("j1939", EntryPoint="coLibTimerStop")]
public static extern RET_T coTimerStop(
  [In()] CO_TIMER_T pTimer);

[DllImport("j1939", EntryPoint="coLibTimerIsActive")]
public static extern BOOL_T coTimerIsActive(
  [In()] CO_TIMER_T pTimer);

/// <summary>
/// Advances all software timers by one tick. It should be called at the rate that was set with
/// codrvTimerSetup.
/// </summary>
[DllImport("j1939", EntryPoint="coLibTimerTick")]
public static extern void coTimerTick();

[DllImport("j1939", EntryPoint="coLibTimerAttrChange")]
public static extern void coTimerAttrChange(
  [In()] CO_TIMER_T pTimer,
  [In()] CO_TIMER_ATTR_T timerAttributes);

[DllImport("j1939", EntryPoint="j1939LibOdInit")]
public static extern RET_T j1939OdInit();

/// <summary>
/// dataSize is the number of bytes the DLL may use in pData, and timeout bounds the wait.
/// Completion is also reported through the CLIENT_READ event.
/// </summary>
[DllImport("j1939", EntryPoint="j1939Lib_cam21Read")]
public static extern RET_T j1939_cam21Read(
  [In()] byte dstNode,
  [In()] byte sdoClientNr,
  [In()] ushort index,
  [In()] byte subIndex,
  [In()] IntPtr pData,
  [In()] uint dataSize,
  [In()] byte numeric,
  [In()] uint timeout);

/// <summary>
/// Same parameter list as j1939_cam21Read, with dataSize bytes at pData supplied by the caller.
/// Keep that memory valid for the call, and until the CLIENT_WRITE handler reports completion if
/// the result arrives later.
/// </summary>
[DllImport("j1939", EntryPoint="j1939Lib_cam21Write")]
public static extern RET_T j1939_cam21Write(
  [In()] byte dstNode,
  [In()] byte sdoClientNr,
  [In()] ushort index,
  [In()] byte subIndex,
  [In()] IntPtr pData,
  [In()] uint dataSize,
  [In()] byte numeric,
  [In()] uint timeout);
/// <summary>
/// The first three parameters have the same widths as dstNode, index and subIndex in
/// j1939_cam21Read (byte, ushort, byte), followed by two uint values.
/// </summary>
public delegate void J1939_EVENT_CAM11_CAM21_CLIENT_READ_T(
  [In()] byte param1,
  [In()] ushort param2,
  [In()] byte param3,
  [In()] uint param4,
  [In()] uint param5);
/// <summary>
/// Same first four parameters as the CLIENT_READ handler, without its fifth uint.
/// </summary>
public delegate void J1939_EVENT_CAM11_CAM21_CLIENT_WRITE_T(
  [In()] byte param1,
  [In()] ushort param2,
  [In()] byte param3,
  [In()] uint param4);
/// <summary>
/// One delegate type is shared by the SERVER_READ and SERVER_WRITE registrations. Its first
/// argument is a BOOL_T, so compare it with CO_TRUE or CO_FALSE, and the RET_T it returns goes back
/// to the DLL.
/// </summary>
public delegate RET_T J1939_EVENT_CAM11_CAM21_SERVER_T(
  [In()] BOOL_T param1,
  [In()] byte param2,
  [In()] ushort param3,
  [In()] byte param4);
/// <summary>
/// A delegate created inline as the argument, for example from a lambda, has no other reference. It
/// becomes eligible for garbage collection once this call returns, so store it in a static or
/// long-lived field first.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibEventRegister_CAM11_CAM21_CLIENT_READ")]
public static extern RET_T j1939EventRegister_CAM11_CAM21_CLIENT_READ(
  [In()] J1939_EVENT_CAM11_CAM21_CLIENT_READ_T pFunction);

[DllImport("j1939", EntryPoint="j1939LibEventRegister_CAM11_CAM21_CLIENT_WRITE")]
public static extern RET_T j1939EventRegister_CAM11_CAM21_CLIENT_WRITE(
  [In()] J1939_EVENT_CAM11_CAM21_CLIENT_WRITE_T pFunction);

[DllImport("j1939", EntryPoint="j1939LibEventRegister_CAM11_CAM21_SERVER_READ")]
public static extern RET_T j1939EventRegister_CAM11_CAM21_SERVER_READ(
  [In()] J1939_EVENT_CAM11_CAM21_SERVER_T pFunction);

[DllImport("j1939", EntryPoint="j1939LibEventRegister_CAM11_CAM21_SERVER_WRITE")]
public static extern RET_T j1939EventRegister_CAM11_CAM21_SERVER_WRITE(
  [In()] J1939_EVENT_CAM11_CAM21_SERVER_T pFunction);

/// <summary>
/// Dynamic PGN support must be initialised before any CreatePgn or CreateSpn call, and removed with
/// DeInit afterwards.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibDynPgnInit")]
public static extern RET_T j1939DynPgnInit();

[DllImport("j1939", EntryPoint="j1939LibDynPgnDeInit")]
public static extern RET_T j1939DynPgnDeInit();

/// <summary>
/// spnCnt reserves room for the SPNs that will be added with j1939DynPgnCreateSpn. Adding more SPNs
/// than this can fail.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibDynPgnCreatePgn")]
public static extern RET_T j1939DynPgnCreatePgn(
  [In()] uint pgn,
  [In()] byte srcAddr,
  [In()] DIRECTION_T direction,
  [In()] uint spnCnt,
  [In()] uint cycleTime,
  [In()] ushort inhibitTime,
  [In()] byte priority);

/// <summary>
/// Identify the PGN with the same pgn, srcAddr and direction that were given to
/// j1939DynPgnCreatePgn. The same PGN number may exist once per direction.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibDynPgnDeletePgn")]
public static extern RET_T j1939DynPgnDeletePgn(
  [In()] uint pgn,
  [In()] byte srcAddr,
  [In()] DIRECTION_T direction);

/// <summary>
/// Enable and disable take only pgn and direction, with no srcAddr, unlike create and delete.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibDynPgnEnable")]
public static extern RET_T j1939DynPgnEnable(
  [In()] uint pgn,
  [In()] DIRECTION_T direction);

[DllImport("j1939", EntryPoint="j1939LibDynPgnDisable")]
public static extern RET_T j1939DynPgnDisable(
  [In()] uint pgn,
  [In()] DIRECTION_T direction);

/// <summary>
/// pVar is the storage the stack reads from or writes into for this SPN. It must remain valid until
/// j1939DynPgnDeleteSpn. size describes that storage.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibDynPgnCreateSpn")]
public static extern RET_T j1939DynPgnCreateSpn(
  [In()] uint pgn,
  [In()] byte srcAddr,
  [In()] uint spn,
  [In()] DIRECTION_T direction,
  [In()] ushort size,
  [In()] IntPtr pVar);

/// <summary>
/// Free or unpin the memory given as pVar in j1939DynPgnCreateSpn only after this call returns
/// RET_OK, because that memory must stay valid until the SPN is deleted.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibDynPgnDeleteSpn")]
public static extern RET_T j1939DynPgnDeleteSpn(
  [In()] uint pgn,
  [In()] byte srcAddr,
  [In()] uint spn,
  [In()] DIRECTION_T direction);

/// <summary>
/// Combines a PGN and a 3-bit priority into one uint, as needed by the CAN identifier.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibDynPgnComposePrio")]
public static extern uint j1939DynPgnComposePrio(
  [In()] uint pgn,
  [In()] byte priority);

/// <summary>
/// cycleTime is a ushort here, as in J1939_PGN_CONFIG_T, but a uint in j1939DynPgnCreatePgn. A
/// cycle time above 65535 set at creation therefore cannot be passed again through this call.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibDynPgnConfigPgn")]
public static extern RET_T j1939DynPgnConfigPgn(
  [In()] uint pgn,
  [In()] DIRECTION_T direction,
  [In()] ushort cycleTime,
  [In()] ushort inhibitTime,
  [In()] byte priority);
/// <summary>
/// The byte returned is the address to try next after a claim event. The first argument reports
/// whether the claim succeeded.
/// </summary>
public delegate byte J1939_EVENT_ADDR_CLAIM_T(
  [In()] BOOL_T param1,
  [In()] byte param2);
/// <summary>
/// The handler returns a byte on every call, so it must produce an address even when the first
/// argument reports that the claim succeeded.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibEventRegister_CLAIM_ADDRESS")]
public static extern RET_T j1939EventRegister_CLAIM_ADDRESS(
  [In()] J1939_EVENT_ADDR_CLAIM_T pFct);

public delegate void J1939_EVENT_COMMANDED_ADDR_T(
  [In()] byte param1);
[DllImport("j1939", EntryPoint="j1939LibEventRegister_COMMANDED_ADDRESS")]
public static extern RET_T j1939EventRegister_COMMANDED_ADDRESS(
  [In()] J1939_EVENT_COMMANDED_ADDR_T fct);

public delegate void J1939_EVENT_REC_ALL_ADDR_CLAIM_T(
  [In()] byte param1,
  [In()] J1939_DEVICE_NAME param2);
[DllImport("j1939", EntryPoint="j1939LibEventRegister_REC_ALL_CLAIM_ADDRESS")]
public static extern RET_T j1939EventRegister_REC_ALL_CLAIM_ADDRESS(
  [In()] J1939_EVENT_REC_ALL_ADDR_CLAIM_T pFct);

/// <summary>
/// Lets the application check a received PGN's data before it is accepted. Any result other than
/// RET_OK rejects it.
/// </summary>
public delegate RET_T J1939_EVENT_PGN_RECEIVE_CHECK_T(
  [In()] uint param1,
  [In()] byte param2,
  [In()] [Out()] [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] byte[] param3);
/// <summary>
/// The handler sees the data as an 8-element array, so its valid indexes are 0 to 7.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibEventRegister_RECEIVE_CHECK_PGN")]
public static extern RET_T j1939EventRegister_RECEIVE_CHECK_PGN(
  [In()] J1939_EVENT_PGN_RECEIVE_CHECK_T pFct);
/// <summary>
/// RECEIVED is 0 and FAILURE is 1, so a zeroed or default value reads as a good reception.
/// </summary>
public enum J1939_RECEIVE_STATE_T : int
  {
    J1939_RECEIVE_STATE_RECEIVED = 0,
    J1939_RECEIVE_STATE_FAILURE = 1
  } ;


/// <summary>
/// FAILURE is a member of the third argument's type, so a handler must check that argument before
/// reading SPN values for the PGN.
/// </summary>
public delegate void J1939_EVENT_PGN_RECEIVED_T(
  [In()] uint param1,
  [In()] byte param2,
  [In()] J1939_RECEIVE_STATE_T param3);
[DllImport("j1939", EntryPoint="j1939LibEventRegister_RECEIVE_PGN")]
public static extern RET_T j1939EventRegister_RECEIVE_PGN(
  [In()] J1939_EVENT_PGN_RECEIVED_T pFct);
/// <summary>
/// Called before a PGN is sent. The returned code decides whether the send goes ahead.
/// </summary>
public delegate RET_T J1939_EVENT_PGN_TRANSMIT_T(
  [In()] uint param1);
[DllImport("j1939", EntryPoint="j1939LibEventRegister_TRANSMIT_PGN")]
public static extern RET_T j1939EventRegister_TRANSMIT_PGN(
  [In()] J1939_EVENT_PGN_TRANSMIT_T pFct);
/// <summary>
/// Same shape as J1939_EVENT_PGN_TRANSMIT_T, with one uint in and a RET_T out, but it is registered
/// through REQUESTED_PGN.
/// </summary>
public delegate RET_T J1939_EVENT_PGN_REQUESTED_T(
  [In()] uint param1);
[DllImport("j1939", EntryPoint="j1939LibEventRegister_REQUESTED_PGN")]
public static extern RET_T j1939EventRegister_REQUESTED_PGN(
  [In()] J1939_EVENT_PGN_REQUESTED_T pFct);

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct J1939_EVENT_DIAGNOSTIC_PGN_REQUESTED_PARA_T
  {
    public uint                      pgn;
  }


/// <summary>
/// Unlike J1939_EVENT_PGN_REQUESTED_T, this handler also receives a byte after the PGN.
/// </summary>
public delegate RET_T J1939_EVENT_DIAGNOSTIC_PGN_REQUESTED_T(
  [In()] uint param1,
  [In()] byte param2);
[DllImport("j1939", EntryPoint="j1939LibEventRegister_DIAGNOSTIC_REQUESTED_PGN")]
public static extern RET_T j1939EventRegister_DIAGNOSTIC_REQUESTED_PGN(
  [In()] J1939_EVENT_DIAGNOSTIC_PGN_REQUESTED_T pFct);

public delegate void J1939_EVENT_DIAGTOOL_PGN_RECEIVED_T(
  [In()] uint param1,
  [In()] byte param2);
[DllImport("j1939", EntryPoint="j1939LibEventRegister_DIAGTOOL_RECEIVED_PGN")]
public static extern RET_T j1939EventRegister_DIAGTOOL_RECEIVED_PGN(
  [In()] J1939_EVENT_DIAGTOOL_PGN_RECEIVED_T pFct);

public delegate ref byte J1939_EVENT_DIAGTOOL_PGN_REC_DATA_PTR_T(
  [In()] uint param1,
  [In()] byte param2,
  [In()] [Out()] [MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] byte[] param3);
[DllImport("j1939", EntryPoint="j1939LibEventRegister_DIAGTOOL_REC_PGN_DATA_PTR")]
public static extern RET_T j1939EventRegister_DIAGTOOL_REC_PGN_DATA_PTR(
  [In()] J1939_EVENT_DIAGTOOL_PGN_REC_DATA_PTR_T pFct);
/// <summary>
/// Accepts the same CO_EVENT_COMM_T type as coEventRegister_COMM_EVENT, so one handler method can
/// be kept in a single field and passed to both.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibEventRegister_COMM_EVENT")]
public static extern RET_T j1939EventRegister_COMM_EVENT(
  [In()] CO_EVENT_COMM_T pFct);
[DllImport("j1939", EntryPoint="j1939LibEventRegister_CAN_STATE")]
public static extern RET_T j1939EventRegister_CAN_STATE(
  [In()] CO_EVENT_CAN_STATE_T pFct);
/// <summary>
/// Reports the outcome of a transmission, including multi-packet ones. The third argument carries
/// the final RET_T.
/// </summary>
public delegate RET_T J1939_EVENT_PGN_TRANSMIT_FINISHED_T(
  [In()] uint param1,
  [In()] byte param2,
  [In()] RET_T param3);
/// <summary>
/// Although named param1, this parameter holds the handler, not a PGN.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibEventRegister_TRANSMIT_PGN_FINISHED")]
public static extern RET_T j1939EventRegister_TRANSMIT_PGN_FINISHED(
  [In()] J1939_EVENT_PGN_TRANSMIT_FINISHED_T param1);
/// <summary>
/// Called when a received SPN value changes. It is not called on every reception.
/// </summary>
public delegate void J1939_EVENT_SPN_CHANGED_T(
  [In()] uint param1,
  [In()] uint param2);
[DllImport("j1939", EntryPoint="j1939LibEventRegister_SPN_CHANGED")]
public static extern RET_T j1939EventRegister_SPN_CHANGED(
  [In()] J1939_EVENT_SPN_CHANGED_T pFct);

[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct J1939_EVENT_NMEA_GROUP_PARA_T
  {
    public byte                      groupFct;
  }

/// <summary>
/// Of the seven arguments, only the sixth is an array, marshalled as 8 bytes. The others are plain
/// values.
/// </summary>
public delegate void J1939_EVENT_NMEA_GROUP_T(
  [In()] byte param1,
  [In()] uint param2,
  [In()] uint param3,
  [In()] ushort param4,
  [In()] byte param5,
  [In()] [Out()] [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] byte[] param6,
  [In()] byte param7);
[DllImport("j1939", EntryPoint="j1939LibEventRegister_NMEA_GROUP_FCT")]
public static extern RET_T j1939EventRegister_NMEA_GROUP_FCT(
  [In()] J1939_EVENT_NMEA_GROUP_T pFct);

public struct J1939_EVENT_RVC_DM_RECEIVED_PARA_T
  {
    public byte                      srcNode;
  }

/// <summary>
/// The second argument is a DM_RV_OPSTATE_T. Test its bits as that enum describes, rather than
/// comparing with a single member.
/// </summary>
public delegate void J1939_EVENT_RVC_DM_RECEIVED_T(
  [In()] byte param1,
  [In()] DM_RV_OPSTATE_T param2,
  [In()] byte param3,
  [In()] byte param4,
  [In()] byte param5,
  [In()] uint param6,
  [In()] byte param7,
  [In()] byte param8,
  [In()] byte param9);

public delegate void J1939_EVENT_ACK_PGN_REQUESTED_T(
  [In()] byte param1,
  [In()] uint param2,
  [In()] byte param3,
  [In()] byte param4,
  [In()] byte param5);
[DllImport("j1939", EntryPoint="j1939LibEventRegister_ACK_PGN")]
public static extern RET_T j1939EventRegister_ACK_PGN(
  [In()] J1939_EVENT_ACK_PGN_REQUESTED_T pFct);
/// <summary>
/// Parallel to codrvHardwareInit. The j1939drv entries that follow mirror codrvTimerSetup,
/// codrvCanInit, codrvCanEnable, codrvCanDisable and codrvCanDeinit, with the same signatures.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibdrvHardwareInit")]
public static extern void j1939drvHardwareInit();

/// <summary>
/// timerInterval has the same width and role as in codrvTimerSetup, so changing it rescales every
/// configured time in the same way.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibdrvTimerSetup")]
public static extern RET_T j1939drvTimerSetup(
  [In()] uint timerInterval);

[DllImport("j1939", EntryPoint="j1939LibdrvCanInit")]
public static extern RET_T j1939drvCanInit(
  [In()] ushort bitRate);

[DllImport("j1939", EntryPoint="j1939LibdrvCanEnable")]
public static extern RET_T j1939drvCanEnable();

[DllImport("j1939", EntryPoint="j1939LibdrvCanDisable")]
public static extern RET_T j1939drvCanDisable();

/// <summary>
/// Tear down in the same order as the codrv pair: call j1939drvCanDisable first, then this.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibdrvCanDeinit")]
public static extern RET_T j1939drvCanDeinit();

/// <summary>
/// The stack must be initialised before address claiming or any send or receive call. It otherwise
/// returns RET_NOT_INITIALIZED.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibStackInit")]
public static extern RET_T j1939StackInit();

/// <summary>
/// Fill in structVersion and all six arrays before the call. The marshaller lays them out as one
/// 66-byte block, in declaration order.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibStackInit_common")]
public static extern RET_T j1939StackInit_common(
  [In()] J1939_SERVICE_INIT_VAL_T initVars);

/// <summary>
/// Nothing on the managed side checks the counts in J1939_CONFIG_T against their tables. A mismatch
/// shows up only in the returned RET_T or in what the DLL then does with the tables.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibStackInit_line")]
public static extern RET_T j1939StackInit_line(
  [In()] J1939_CONFIG_T pConfig);

/// <summary>
/// The J1939-level communication task. Call it regularly in the same way as coCommTask.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibCommTask")]
public static extern BOOL_T j1939CommTask();

/// <summary>
/// Starts claiming newAddress. Until a claim succeeds, the node must not send normal PGNs from that
/// address.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibAddressClaimingStart")]
public static extern RET_T j1939AddressClaimingStart(
  [In()] byte newAddress);

/// <summary>
/// Orders the node whose NAME matches pDevice to move to newAddress.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibAddressSendCommandedAddress")]
public static extern RET_T j1939AddressSendCommandedAddress(
  [In()] J1939_DEVICE_NAME pDevice,
  [In()] byte newAddress);

/// <summary>
/// Broadcast form. What goes out is whatever was last written into the PGN's transmit image.
/// RET_INHIBIT_ACTIVE means the call came before inhibitTime had elapsed since the last send.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSendPgn")]
public static extern RET_T j1939SendPgn(
  [In()] uint pgn);

/// <summary>
/// destNode addresses a single node. Global (broadcast) PGNs use j1939SendPgn instead.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSendPgnAddr")]
public static extern RET_T j1939SendPgnAddr(
  [In()] uint pgn,
  [In()] byte destNode);

/// <summary>
/// Connection-mode multi-packet transfer to a single node, with flow control handled by the
/// receiver.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSendCmdt")]
public static extern RET_T j1939SendCmdt(
  [In()] uint pgn,
  [In()] byte dstNode);

/// <summary>
/// Broadcast multi-packet transfer without flow control. The stack paces the packets itself.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSendBam")]
public static extern RET_T j1939SendBam(
  [In()] uint pgn);

/// <summary>
/// trSize is the number of bytes to send from pData. The array must hold at least that many bytes.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSendBam_raw")]
public static extern RET_T j1939SendBam_raw(
  [In()] uint pgn,
  [In(), Out()] [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] byte[] pData,
  [In()] ushort trSize);

/// <summary>
/// The array crosses as a pointer to its first element, so trSize may exceed 8 as long as the array
/// holds at least trSize bytes. SizeConst only sizes arrays that native code hands to managed code.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSendCmdt_raw")]
public static extern RET_T j1939SendCmdt_raw(
  [In()] uint pgn,
  [In()] byte dstNode,
  [In(), Out()] [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] byte[] pData,
  [In()] ushort trSize);

/// <summary>
/// trSize is a byte here, so this single-frame variant takes at most 255.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSendPgn_raw")]
public static extern RET_T j1939SendPgn_raw(
  [In()] uint pgn,
  [In()] byte destNode,
  [In(), Out()] [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] byte[] pData,
  [In()] byte trSize);

/// <summary>
/// instance and instanceBank select a particular instance of the requested PGN.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibRequestPgn")]
public static extern RET_T j1939RequestPgn(
  [In()] uint pgn,
  [In()] byte destination,
  [In()] byte instance,
  [In()] byte instanceBank);

/// <summary>
/// Binds to the same native entry point as the four-argument overload above. C# picks the overload
/// by argument count, and this one passes only pgn and destination.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibRequestPgn")]
public static extern RET_T j1939RequestPgn(
  [In()] uint pgn,
  [In()] byte destination);

[DllImport("j1939", EntryPoint="j1939LibChangeDestinationAddress")]
public static extern RET_T j1939ChangeDestinationAddress(
  [In()] uint pgn,
  [In()] byte dstAddress);

/// <summary>
/// Addressed by destination node, with no PGN argument. The B form below takes a PGN and no
/// destination.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibProprietaryTransmit_A")]
public static extern RET_T j1939ProprietaryTransmit_A(
  [In()] byte destNode);

/// <summary>
/// length is a ushort, so up to 65535 can be requested, and the B length variant has the same
/// limit.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibProprietaryTransmit_A_Length")]
public static extern RET_T j1939ProprietaryTransmit_A_Length(
  [In()] byte destNode,
  [In()] ushort length);

[DllImport("j1939", EntryPoint="j1939LibProprietaryTransmit_B")]
public static extern RET_T j1939ProprietaryTransmit_B(
  [In()] uint pgn);

[DllImport("j1939", EntryPoint="j1939LibProprietaryTransmit_B_Length")]
public static extern RET_T j1939ProprietaryTransmit_B_Length(
  [In()] uint pgn,
  [In()] ushort length);

/// <summary>
/// The argument order is direction, then pgn, the reverse of j1939DynPgnEnable and
/// j1939DynPgnDisable. Because the two types differ, a swapped call does not compile.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibPgnDisable")]
public static extern RET_T j1939PgnDisable(
  [In()] DIRECTION_T direction,
  [In()] uint pgn);

[DllImport("j1939", EntryPoint="j1939LibPgnEnable")]
public static extern RET_T j1939PgnEnable(
  [In()] DIRECTION_T direction,
  [In()] uint pgn);

/// <summary>
/// The time of the last reception of the PGN, in the stack's timer units.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibPgnGetTimestamp")]
public static extern uint j1939PgnGetTimestamp(
  [In()] uint pgn);

/// <summary>
/// The value comes back through the array, and the return value carries only the RET_T, so check
/// for RET_OK before reading pValue.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSpnGet_u64")]
public static extern RET_T j1939SpnGet_u64(
  [In()] uint pgn,
  [In()] uint spn,
  [In()] DIRECTION_T direction,
  [In(), Out()] [MarshalAs(UnmanagedType.LPArray, SizeConst = 64)] byte[] pValue);

[DllImport("j1939", EntryPoint="j1939LibSpnGet_u32")]
public static extern RET_T j1939SpnGet_u32(
  [In()] uint pgn,
  [In()] uint spn,
  [In()] DIRECTION_T direction,
  [In(), Out()] [MarshalAs(UnmanagedType.LPArray, SizeConst = 32)] byte[] pValue);

[DllImport("j1939", EntryPoint="j1939LibSpnGet_u16")]
public static extern RET_T j1939SpnGet_u16(
  [In()] uint pgn,
  [In()] uint spn,
  [In()] DIRECTION_T direction,
  [In(), Out()] [MarshalAs(UnmanagedType.LPArray, SizeConst = 16)] byte[] pValue);

/// <summary>
/// The u8, u16, u32 and u64 readers differ only in the declared array size, so pick the one that
/// matches the SPN's mapped width.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSpnGet_u8")]
public static extern RET_T j1939SpnGet_u8(
  [In()] uint pgn,
  [In()] uint spn,
  [In()] DIRECTION_T direction,
  [In(), Out()] [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)] byte[] pValue);

/// <summary>
/// pValue is an unmanaged buffer of maxBuf bytes owned by the caller. The DLL never writes more
/// than that.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSpnGet_vs")]
public static extern RET_T j1939SpnGet_vs(
  [In()] uint pgn,
  [In()] uint spn,
  [In()] DIRECTION_T direction,
  [In()] IntPtr pValue,
  [In()] ushort maxBuf);

/// <summary>
/// Writes into the transmit or receive image. The value goes on the bus only with the next send of
/// the PGN, whether triggered cyclically or explicitly.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSpnPut_u64")]
public static extern RET_T j1939SpnPut_u64(
  [In()] uint pgn,
  [In()] uint spn,
  [In()] DIRECTION_T direction,
  [In()] ulong value);

/// <summary>
/// The C# type of value selects the width, so a uint result from a _toCAN conversion belongs here,
/// not in the u16 or u8 variant.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSpnPut_u32")]
public static extern RET_T j1939SpnPut_u32(
  [In()] uint pgn,
  [In()] uint spn,
  [In()] DIRECTION_T direction,
  [In()] uint value);

[DllImport("j1939", EntryPoint="j1939LibSpnPut_u16")]
public static extern RET_T j1939SpnPut_u16(
  [In()] uint pgn,
  [In()] uint spn,
  [In()] DIRECTION_T direction,
  [In()] ushort value);

/// <summary>
/// A byte result from a _toCAN conversion belongs here. Passing a wider value needs an explicit
/// cast that drops the high bits, for example (byte)300 becomes 44.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSpnPut_u8")]
public static extern RET_T j1939SpnPut_u8(
  [In()] uint pgn,
  [In()] uint spn,
  [In()] DIRECTION_T direction,
  [In()] byte value);

/// <summary>
/// value points to size bytes owned by the caller, and must stay valid for the duration of the
/// call.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSpnPut_vs")]
public static extern RET_T j1939SpnPut_vs(
  [In()] uint pgn,
  [In()] uint spn,
  [In()] DIRECTION_T direction,
  [In()] IntPtr value,
  [In()] ushort size);

/// <summary>
/// SDG must be initialised before j1939SdgStart, and both require the stack to be up.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSdgInit")]
public static extern RET_T j1939SdgInit();

[DllImport("j1939", EntryPoint="j1939LibSdgStart")]
public static extern RET_T j1939SdgStart();

[DllImport("j1939", EntryPoint="j1939LibSdgSetTxDest")]
public static extern RET_T j1939SdgSetTxDest(
  [In()] uint pgn,
  [In()] byte dest);

/// <summary>
/// seqNbr and crc must follow the sequence the receiver expects. A mismatch shows up there as
/// SAFETY_ERROR_SEQ or SAFETY_ERROR_CRC.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSafetyTransmitSHM")]
public static extern RET_T j1939SafetyTransmitSHM(
  [In()] byte destNode,
  [In()] byte seqNbr,
  [In()] uint crc,
  [In()] uint pgn);

// Value conversion

[DllImport("j1939", EntryPoint="j1939LibSlot1_toCAN")]
public static extern byte j1939Slot1_toCAN(
  [In()] ushort dispVal);

/// <summary>
/// The conversions come in pairs. _toCAN maps a display value to the raw bus value, and _toDisp
/// maps it back. The parameter and return widths must equal the raw SPN size, so a byte conversion
/// goes with SpnPut_u8, a ushort with SpnPut_u16, and so on. Outside the representable range, a
/// round trip is not guaranteed to return the original value.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot1_toDisp")]
public static extern ushort j1939Slot1_toDisp(
  [In()] byte bitVal);

/// <summary>
/// A ushort input has 65536 possible values but the byte result only 256, so many display values
/// must share one raw code and cannot all come back unchanged through toDisp.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot2_toCAN")]
public static extern byte j1939Slot2_toCAN(
  [In()] ushort dispVal);

/// <summary>
/// Returns a ushort from a byte, so at most 256 distinct display values come back, whatever the
/// display range.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot2_toDisp")]
public static extern ushort j1939Slot2_toDisp(
  [In()] byte bitVal);

/// <summary>
/// The display value is signed, from -128 to 127. An unchecked cast of -200 to sbyte wraps to 56,
/// so clamp wider inputs before casting them for this call.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot4_toCAN")]
public static extern byte j1939Slot4_toCAN(
  [In()] sbyte dispVal);

/// <summary>
/// Takes the raw byte as read with j1939SpnGet_u8. The sbyte result may be negative, so store it in
/// a signed type.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot4_toDisp")]
public static extern sbyte j1939Slot4_toDisp(
  [In()] byte bitVal);

/// <summary>
/// Signed 16-bit display to unsigned 16-bit raw. An unchecked (short)40000 wraps to -25536, so
/// range-check int inputs before narrowing them for this call.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot5_toCAN")]
public static extern ushort j1939Slot5_toCAN(
  [In()] short dispVal);

/// <summary>
/// The short result can be negative. Assigning it to a ushort needs a cast that turns -1 into
/// 65535.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot5_toDisp")]
public static extern short j1939Slot5_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Float display values are scaled into a 32-bit raw value. Resolution is lost when converting to
/// CAN, so toDisp(toCAN(x)) can differ slightly from x.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot7_toCAN")]
public static extern uint j1939Slot7_toCAN(
  [In()] float dispVal);

/// <summary>
/// A float carries 24 significant bits. Once the scaled magnitude needs more than that,
/// neighbouring uint raw codes can come back as the same float.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot7_toDisp")]
public static extern float j1939Slot7_toDisp(
  [In()] uint bitVal);

/// <summary>
/// The display argument is single precision, so passing a double needs a cast that rounds first.
/// For example, 0.1 becomes about 0.100000001 before the conversion sees it.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot8_toCAN")]
public static extern ushort j1939Slot8_toCAN(
  [In()] float dispVal);

/// <summary>
/// The raw ushort read with j1939SpnGet_u16 goes in. Compare the float result with a tolerance, not
/// ==, since decimal display values rarely have an exact float form.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot8_toDisp")]
public static extern float j1939Slot8_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot9_toCAN")]
public static extern ushort j1939Slot9_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot9_toDisp")]
public static extern float j1939Slot9_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot10_toCAN")]
public static extern ushort j1939Slot10_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot10_toDisp")]
public static extern float j1939Slot10_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Negative display values are valid input here, and the byte result is what j1939SpnPut_u8 takes.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot11_toCAN")]
public static extern byte j1939Slot11_toCAN(
  [In()] sbyte dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot11_toDisp")]
public static extern sbyte j1939Slot11_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot13_toCAN")]
public static extern ushort j1939Slot13_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot13_toDisp")]
public static extern float j1939Slot13_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot14_toCAN")]
public static extern ushort j1939Slot14_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot14_toDisp")]
public static extern float j1939Slot14_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot15_toCAN")]
public static extern byte j1939Slot15_toCAN(
  [In()] sbyte dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot15_toDisp")]
public static extern sbyte j1939Slot15_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot16_toCAN")]
public static extern ushort j1939Slot16_toCAN(
  [In()] float dispVal);

/// <summary>
/// The float comes from a 16-bit raw value, so at most 65536 distinct display values can ever be
/// returned.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot16_toDisp")]
public static extern float j1939Slot16_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot17_toCAN")]
public static extern ushort j1939Slot17_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot17_toDisp")]
public static extern float j1939Slot17_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot18_toCAN")]
public static extern ushort j1939Slot18_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot18_toDisp")]
public static extern float j1939Slot18_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot19_toCAN")]
public static extern ushort j1939Slot19_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot19_toDisp")]
public static extern float j1939Slot19_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// A uint raw result has about 4.29 billion codes, more than a float can tell apart above 16777216,
/// so large display values may not round-trip exactly.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot20_toCAN")]
public static extern uint j1939Slot20_toCAN(
  [In()] float dispVal);

/// <summary>
/// For example, 16777217 has no exact float form and is held as 16777216. Raw codes whose scaled
/// results differ by that little can therefore print the same.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot20_toDisp")]
public static extern float j1939Slot20_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot21_toCAN")]
public static extern uint j1939Slot21_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot21_toDisp")]
public static extern float j1939Slot21_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot22_toCAN")]
public static extern ushort j1939Slot22_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot22_toDisp")]
public static extern float j1939Slot22_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot23_toCAN")]
public static extern ushort j1939Slot23_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot23_toDisp")]
public static extern float j1939Slot23_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot24_toCAN")]
public static extern byte j1939Slot24_toCAN(
  [In()] sbyte dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot24_toDisp")]
public static extern sbyte j1939Slot24_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot27_toCAN")]
public static extern ushort j1939Slot27_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot27_toDisp")]
public static extern float j1939Slot27_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// A uint display value can exceed anything 65536 raw codes express, so check the range of the
/// display input before converting.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot28_toCAN")]
public static extern ushort j1939Slot28_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot28_toDisp")]
public static extern uint j1939Slot28_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot29_toCAN")]
public static extern ushort j1939Slot29_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot29_toDisp")]
public static extern uint j1939Slot29_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot30_toCAN")]
public static extern ushort j1939Slot30_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot30_toDisp")]
public static extern float j1939Slot30_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// A byte raw value gives only 256 steps across the whole float display range, so the rounding here
/// is coarser than in the 16-bit pairs.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot31_toCAN")]
public static extern byte j1939Slot31_toCAN(
  [In()] float dispVal);

/// <summary>
/// The byte argument is the raw value, and the float result has at most 256 distinct outcomes.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot31_toDisp")]
public static extern float j1939Slot31_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot32_toCAN")]
public static extern ushort j1939Slot32_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot32_toDisp")]
public static extern float j1939Slot32_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot34_toCAN")]
public static extern uint j1939Slot34_toCAN(
  [In()] uint dispVal);

/// <summary>
/// Here both sides are uint, so only the scaling can change a value, never its width.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot34_toDisp")]
public static extern uint j1939Slot34_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot36_toCAN")]
public static extern uint j1939Slot36_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot36_toDisp")]
public static extern float j1939Slot36_toDisp(
  [In()] uint bitVal);

/// <summary>
/// An int display value has about 4.29 billion possible inputs, but the ushort result has only
/// 65536 codes, so most int inputs cannot get a distinct raw code.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot37_toCAN")]
public static extern ushort j1939Slot37_toCAN(
  [In()] int dispVal);

/// <summary>
/// The int result type allows values outside 0 to 65535. Store it as an int rather than narrowing
/// it to the raw width.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot37_toDisp")]
public static extern int j1939Slot37_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Both sides are 32 bits wide, so the raw result goes to j1939SpnPut_u32 without narrowing.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot38_toCAN")]
public static extern uint j1939Slot38_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot38_toDisp")]
public static extern uint j1939Slot38_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot39_toCAN")]
public static extern ushort j1939Slot39_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot39_toDisp")]
public static extern float j1939Slot39_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot40_toCAN")]
public static extern byte j1939Slot40_toCAN(
  [In()] sbyte dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot40_toDisp")]
public static extern sbyte j1939Slot40_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot42_toCAN")]
public static extern ushort j1939Slot42_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot42_toDisp")]
public static extern float j1939Slot42_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot43_toCAN")]
public static extern ushort j1939Slot43_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot43_toDisp")]
public static extern uint j1939Slot43_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Float to byte, so a display value outside what 256 raw steps can reach has no exact raw code.
/// Check the inputs against the expected limits first.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot44_toCAN")]
public static extern byte j1939Slot44_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot44_toDisp")]
public static extern float j1939Slot44_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot45_toCAN")]
public static extern byte j1939Slot45_toCAN(
  [In()] sbyte dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot45_toDisp")]
public static extern sbyte j1939Slot45_toDisp(
  [In()] byte bitVal);

/// <summary>
/// This call is not the same as an unchecked cast. (byte)300 is 44, a plain bit truncation with no
/// scaling, while this pair maps the display range onto raw codes.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot47_toCAN")]
public static extern byte j1939Slot47_toCAN(
  [In()] ushort dispVal);

/// <summary>
/// Widens an 8-bit raw value to a ushort, so the result never has more than 256 distinct values.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot47_toDisp")]
public static extern ushort j1939Slot47_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot48_toCAN")]
public static extern byte j1939Slot48_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot48_toDisp")]
public static extern float j1939Slot48_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot49_toCAN")]
public static extern byte j1939Slot49_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot49_toDisp")]
public static extern ushort j1939Slot49_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot50_toCAN")]
public static extern ushort j1939Slot50_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot50_toDisp")]
public static extern float j1939Slot50_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot51_toCAN")]
public static extern ushort j1939Slot51_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot51_toDisp")]
public static extern float j1939Slot51_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot52_toCAN")]
public static extern ushort j1939Slot52_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot52_toDisp")]
public static extern float j1939Slot52_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot53_toCAN")]
public static extern byte j1939Slot53_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot53_toDisp")]
public static extern ushort j1939Slot53_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot54_toCAN")]
public static extern byte j1939Slot54_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot54_toDisp")]
public static extern float j1939Slot54_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot55_toCAN")]
public static extern ushort j1939Slot55_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot55_toDisp")]
public static extern float j1939Slot55_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot57_toCAN")]
public static extern ushort j1939Slot57_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot57_toDisp")]
public static extern float j1939Slot57_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Pair the uint result with j1939SpnPut_u32. Narrowing it to ushort would discard the upper 16
/// bits.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot58_toCAN")]
public static extern uint j1939Slot58_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot58_toDisp")]
public static extern float j1939Slot58_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot59_toCAN")]
public static extern byte j1939Slot59_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot59_toDisp")]
public static extern float j1939Slot59_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot60_toCAN")]
public static extern byte j1939Slot60_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot60_toDisp")]
public static extern float j1939Slot60_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot63_toCAN")]
public static extern byte j1939Slot63_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot63_toDisp")]
public static extern float j1939Slot63_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot65_toCAN")]
public static extern byte j1939Slot65_toCAN(
  [In()] sbyte dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot65_toDisp")]
public static extern sbyte j1939Slot65_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot66_toCAN")]
public static extern byte j1939Slot66_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot66_toDisp")]
public static extern ushort j1939Slot66_toDisp(
  [In()] byte bitVal);

/// <summary>
/// A signed 16-bit display value narrows to 8 raw bits here, so at most 256 of the 65536 short
/// values can have their own raw code.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot67_toCAN")]
public static extern byte j1939Slot67_toCAN(
  [In()] short dispVal);

/// <summary>
/// The short result type can hold negatives, so keep it in a short or int.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot67_toDisp")]
public static extern short j1939Slot67_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot68_toCAN")]
public static extern ushort j1939Slot68_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot68_toDisp")]
public static extern float j1939Slot68_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Signed display, unsigned raw, both 16 bits wide. The raw result belongs in j1939SpnPut_u16 and
/// must not be stored in a short.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot69_toCAN")]
public static extern ushort j1939Slot69_toCAN(
  [In()] short dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot69_toDisp")]
public static extern short j1939Slot69_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot71_toCAN")]
public static extern ushort j1939Slot71_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot71_toDisp")]
public static extern float j1939Slot71_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot72_toCAN")]
public static extern ushort j1939Slot72_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot72_toDisp")]
public static extern float j1939Slot72_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot74_toCAN")]
public static extern byte j1939Slot74_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot74_toDisp")]
public static extern float j1939Slot74_toDisp(
  [In()] byte bitVal);

/// <summary>
/// Float to uint, so the raw result needs j1939SpnPut_u32. A float input such as 12345.678 is
/// already held as 12345.677734375 before conversion.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot75_toCAN")]
public static extern uint j1939Slot75_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot75_toDisp")]
public static extern float j1939Slot75_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot76_toCAN")]
public static extern ushort j1939Slot76_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot76_toDisp")]
public static extern float j1939Slot76_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// uint display to ushort raw. Display values that would need a raw code above 65535 cannot be
/// represented in this pair.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot77_toCAN")]
public static extern ushort j1939Slot77_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot77_toDisp")]
public static extern uint j1939Slot77_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot78_toCAN")]
public static extern ushort j1939Slot78_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot78_toDisp")]
public static extern float j1939Slot78_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot79_toCAN")]
public static extern byte j1939Slot79_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot79_toDisp")]
public static extern ushort j1939Slot79_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot80_toCAN")]
public static extern ushort j1939Slot80_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot80_toDisp")]
public static extern float j1939Slot80_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot82_toCAN")]
public static extern ushort j1939Slot82_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot82_toDisp")]
public static extern float j1939Slot82_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Float to byte, so use j1939SpnPut_u8 for the result and expect steps no finer than 1/256 of the
/// covered range.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot83_toCAN")]
public static extern byte j1939Slot83_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot83_toDisp")]
public static extern float j1939Slot83_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot85_toCAN")]
public static extern ushort j1939Slot85_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot85_toDisp")]
public static extern float j1939Slot85_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot96_toCAN")]
public static extern ushort j1939Slot96_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot96_toDisp")]
public static extern float j1939Slot96_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot97_toCAN")]
public static extern byte j1939Slot97_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot97_toDisp")]
public static extern ushort j1939Slot97_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot98_toCAN")]
public static extern ushort j1939Slot98_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot98_toDisp")]
public static extern uint j1939Slot98_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Both sides are 8 bits wide, so every display value from -128 to 127 could in principle have its
/// own raw code. Only the DLL's scaling decides whether it does.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot99_toCAN")]
public static extern byte j1939Slot99_toCAN(
  [In()] sbyte dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot99_toDisp")]
public static extern sbyte j1939Slot99_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot104_toCAN")]
public static extern ushort j1939Slot104_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot104_toDisp")]
public static extern float j1939Slot104_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// uint display to 16-bit raw, so range-check inputs that can exceed what 65536 raw codes can
/// express.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot106_toCAN")]
public static extern ushort j1939Slot106_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot106_toDisp")]
public static extern uint j1939Slot106_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot107_toCAN")]
public static extern ushort j1939Slot107_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot107_toDisp")]
public static extern uint j1939Slot107_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot112_toCAN")]
public static extern ushort j1939Slot112_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot112_toDisp")]
public static extern float j1939Slot112_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Both sides are uint, so no width is lost, and the pair goes with j1939SpnPut_u32 and
/// j1939SpnGet_u32.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot122_toCAN")]
public static extern uint j1939Slot122_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot122_toDisp")]
public static extern uint j1939Slot122_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot125_toCAN")]
public static extern ushort j1939Slot125_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot125_toDisp")]
public static extern float j1939Slot125_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot126_toCAN")]
public static extern uint j1939Slot126_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot126_toDisp")]
public static extern float j1939Slot126_toDisp(
  [In()] uint bitVal);

/// <summary>
/// int input to ushort raw. Negative display values are accepted by the signature, so any sign
/// handling happens inside the DLL.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot127_toCAN")]
public static extern ushort j1939Slot127_toCAN(
  [In()] int dispVal);

/// <summary>
/// Returns int from 16 raw bits. Keep the result as an int, since narrowing it could drop a sign or
/// high bits.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot127_toDisp")]
public static extern int j1939Slot127_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot128_toCAN")]
public static extern byte j1939Slot128_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot128_toDisp")]
public static extern float j1939Slot128_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot130_toCAN")]
public static extern ushort j1939Slot130_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot130_toDisp")]
public static extern uint j1939Slot130_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Short display narrows to one raw byte, so 65536 possible inputs share 256 raw codes.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot135_toCAN")]
public static extern byte j1939Slot135_toCAN(
  [In()] short dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot135_toDisp")]
public static extern short j1939Slot135_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot136_toCAN")]
public static extern ushort j1939Slot136_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot136_toDisp")]
public static extern float j1939Slot136_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot137_toCAN")]
public static extern byte j1939Slot137_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot137_toDisp")]
public static extern ushort j1939Slot137_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot138_toCAN")]
public static extern ushort j1939Slot138_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot138_toDisp")]
public static extern float j1939Slot138_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot139_toCAN")]
public static extern byte j1939Slot139_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot139_toDisp")]
public static extern float j1939Slot139_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot140_toCAN")]
public static extern byte j1939Slot140_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot140_toDisp")]
public static extern float j1939Slot140_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot141_toCAN")]
public static extern byte j1939Slot141_toCAN(
  [In()] sbyte dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot141_toDisp")]
public static extern sbyte j1939Slot141_toDisp(
  [In()] byte bitVal);

/// <summary>
/// The uint raw result needs 32 bits of storage, and a float display value has only 24 significant
/// bits, so both directions can lose low-order detail.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot142_toCAN")]
public static extern uint j1939Slot142_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot142_toDisp")]
public static extern float j1939Slot142_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot143_toCAN")]
public static extern ushort j1939Slot143_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot143_toDisp")]
public static extern float j1939Slot143_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot144_toCAN")]
public static extern ushort j1939Slot144_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot144_toDisp")]
public static extern float j1939Slot144_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot151_toCAN")]
public static extern ushort j1939Slot151_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot151_toDisp")]
public static extern float j1939Slot151_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// ushort display to byte raw. Only 256 distinct raw codes exist, so many display values convert to
/// the same code.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot161_toCAN")]
public static extern byte j1939Slot161_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot161_toDisp")]
public static extern ushort j1939Slot161_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot162_toCAN")]
public static extern ushort j1939Slot162_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot162_toDisp")]
public static extern float j1939Slot162_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot204_toCAN")]
public static extern byte j1939Slot204_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot204_toDisp")]
public static extern float j1939Slot204_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot205_toCAN")]
public static extern ushort j1939Slot205_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot205_toDisp")]
public static extern float j1939Slot205_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot206_toCAN")]
public static extern ushort j1939Slot206_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot206_toDisp")]
public static extern float j1939Slot206_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// uint display narrows to 16 raw bits. Use j1939SpnPut_u16 for the result, not the u32 variant.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot219_toCAN")]
public static extern ushort j1939Slot219_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot219_toDisp")]
public static extern uint j1939Slot219_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot221_toCAN")]
public static extern ushort j1939Slot221_toCAN(
  [In()] float dispVal);

/// <summary>
/// Returns a float from a ushort raw value. Filter NaN or infinite display values on the toCAN side
/// before they reach native code.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot221_toDisp")]
public static extern float j1939Slot221_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot222_toCAN")]
public static extern ushort j1939Slot222_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot222_toDisp")]
public static extern float j1939Slot222_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot224_toCAN")]
public static extern ushort j1939Slot224_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot224_toDisp")]
public static extern float j1939Slot224_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot225_toCAN")]
public static extern byte j1939Slot225_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot225_toDisp")]
public static extern float j1939Slot225_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot226_toCAN")]
public static extern ushort j1939Slot226_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot226_toDisp")]
public static extern float j1939Slot226_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot227_toCAN")]
public static extern ushort j1939Slot227_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot227_toDisp")]
public static extern float j1939Slot227_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot229_toCAN")]
public static extern byte j1939Slot229_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot229_toDisp")]
public static extern ushort j1939Slot229_toDisp(
  [In()] byte bitVal);

/// <summary>
/// sbyte display from -128 to 127 to byte raw, so clamp any int source before the explicit cast to
/// sbyte.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot230_toCAN")]
public static extern byte j1939Slot230_toCAN(
  [In()] sbyte dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot230_toDisp")]
public static extern sbyte j1939Slot230_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot234_toCAN")]
public static extern byte j1939Slot234_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot234_toDisp")]
public static extern ushort j1939Slot234_toDisp(
  [In()] byte bitVal);

/// <summary>
/// Signed 16-bit display to unsigned 16-bit raw. The raw result must be passed as a ushort, so
/// store it in one, not in a short.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot235_toCAN")]
public static extern ushort j1939Slot235_toCAN(
  [In()] short dispVal);

/// <summary>
/// The short result may be negative, so widen it rather than reinterpret its bits as unsigned.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot235_toDisp")]
public static extern short j1939Slot235_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot236_toCAN")]
public static extern ushort j1939Slot236_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot236_toDisp")]
public static extern float j1939Slot236_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot241_toCAN")]
public static extern byte j1939Slot241_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot241_toDisp")]
public static extern float j1939Slot241_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot242_toCAN")]
public static extern ushort j1939Slot242_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot242_toDisp")]
public static extern float j1939Slot242_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot243_toCAN")]
public static extern ushort j1939Slot243_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot243_toDisp")]
public static extern float j1939Slot243_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot244_toCAN")]
public static extern byte j1939Slot244_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot244_toDisp")]
public static extern float j1939Slot244_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot248_toCAN")]
public static extern byte j1939Slot248_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot248_toDisp")]
public static extern float j1939Slot248_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot249_toCAN")]
public static extern ushort j1939Slot249_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot249_toDisp")]
public static extern float j1939Slot249_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot250_toCAN")]
public static extern ushort j1939Slot250_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot250_toDisp")]
public static extern float j1939Slot250_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot251_toCAN")]
public static extern ushort j1939Slot251_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot251_toDisp")]
public static extern float j1939Slot251_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Float display to uint raw. Pair the result with j1939SpnPut_u32 and the raw input of toDisp with
/// j1939SpnGet_u32.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot252_toCAN")]
public static extern uint j1939Slot252_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot252_toDisp")]
public static extern float j1939Slot252_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot254_toCAN")]
public static extern byte j1939Slot254_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot254_toDisp")]
public static extern float j1939Slot254_toDisp(
  [In()] byte bitVal);

/// <summary>
/// ushort display to byte raw, so at most 256 of the 65536 inputs map to distinct codes.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot255_toCAN")]
public static extern byte j1939Slot255_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot255_toDisp")]
public static extern ushort j1939Slot255_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot256_toCAN")]
public static extern ushort j1939Slot256_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot256_toDisp")]
public static extern float j1939Slot256_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot261_toCAN")]
public static extern ushort j1939Slot261_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot261_toDisp")]
public static extern float j1939Slot261_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot262_toCAN")]
public static extern ushort j1939Slot262_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot262_toDisp")]
public static extern float j1939Slot262_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Signed 8-bit display. For example, -1 and 255 are different display values, but only the first
/// is a valid sbyte argument.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot263_toCAN")]
public static extern byte j1939Slot263_toCAN(
  [In()] sbyte dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot263_toDisp")]
public static extern sbyte j1939Slot263_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot264_toCAN")]
public static extern ushort j1939Slot264_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot264_toDisp")]
public static extern float j1939Slot264_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot268_toCAN")]
public static extern byte j1939Slot268_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot268_toDisp")]
public static extern float j1939Slot268_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot272_toCAN")]
public static extern ushort j1939Slot272_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot272_toDisp")]
public static extern float j1939Slot272_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// ushort display to byte raw. Store the result as a byte for j1939SpnPut_u8.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot284_toCAN")]
public static extern byte j1939Slot284_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot284_toDisp")]
public static extern ushort j1939Slot284_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot285_toCAN")]
public static extern ushort j1939Slot285_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot285_toDisp")]
public static extern float j1939Slot285_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot286_toCAN")]
public static extern byte j1939Slot286_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot286_toDisp")]
public static extern ushort j1939Slot286_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot287_toCAN")]
public static extern byte j1939Slot287_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot287_toDisp")]
public static extern float j1939Slot287_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot288_toCAN")]
public static extern ushort j1939Slot288_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot288_toDisp")]
public static extern float j1939Slot288_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot290_toCAN")]
public static extern ushort j1939Slot290_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot290_toDisp")]
public static extern float j1939Slot290_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Float to uint. Above 16777216, a float cannot hold every integer, so a display value given as a
/// large whole number may already be rounded.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot294_toCAN")]
public static extern uint j1939Slot294_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot294_toDisp")]
public static extern float j1939Slot294_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot295_toCAN")]
public static extern ushort j1939Slot295_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot295_toDisp")]
public static extern float j1939Slot295_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot296_toCAN")]
public static extern byte j1939Slot296_toCAN(
  [In()] sbyte dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot296_toDisp")]
public static extern sbyte j1939Slot296_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot297_toCAN")]
public static extern byte j1939Slot297_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot297_toDisp")]
public static extern float j1939Slot297_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot298_toCAN")]
public static extern byte j1939Slot298_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot298_toDisp")]
public static extern float j1939Slot298_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot299_toCAN")]
public static extern byte j1939Slot299_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot299_toDisp")]
public static extern float j1939Slot299_toDisp(
  [In()] byte bitVal);

/// <summary>
/// The raw result is a full 32-bit uint, while the display side is single precision, so compare
/// round-trip results with a tolerance.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot300_toCAN")]
public static extern uint j1939Slot300_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot300_toDisp")]
public static extern float j1939Slot300_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot301_toCAN")]
public static extern ushort j1939Slot301_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot301_toDisp")]
public static extern float j1939Slot301_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot302_toCAN")]
public static extern ushort j1939Slot302_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot302_toDisp")]
public static extern float j1939Slot302_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot303_toCAN")]
public static extern ushort j1939Slot303_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot303_toDisp")]
public static extern float j1939Slot303_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot305_toCAN")]
public static extern ushort j1939Slot305_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot305_toDisp")]
public static extern float j1939Slot305_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Short display to ushort raw. An unchecked cast from int such as (short)40000 gives -25536, so
/// validate wider sources first.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot306_toCAN")]
public static extern ushort j1939Slot306_toCAN(
  [In()] short dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot306_toDisp")]
public static extern short j1939Slot306_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot307_toCAN")]
public static extern ushort j1939Slot307_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot307_toDisp")]
public static extern float j1939Slot307_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot308_toCAN")]
public static extern byte j1939Slot308_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot308_toDisp")]
public static extern float j1939Slot308_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot317_toCAN")]
public static extern ushort j1939Slot317_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot317_toDisp")]
public static extern float j1939Slot317_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot319_toCAN")]
public static extern ushort j1939Slot319_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot319_toDisp")]
public static extern float j1939Slot319_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot320_toCAN")]
public static extern ushort j1939Slot320_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot320_toDisp")]
public static extern float j1939Slot320_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Float to uint. Keep the raw value in a uint all the way to j1939SpnPut_u32.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot321_toCAN")]
public static extern uint j1939Slot321_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot321_toDisp")]
public static extern float j1939Slot321_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot322_toCAN")]
public static extern byte j1939Slot322_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot322_toDisp")]
public static extern float j1939Slot322_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot323_toCAN")]
public static extern ushort j1939Slot323_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot323_toDisp")]
public static extern float j1939Slot323_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot326_toCAN")]
public static extern byte j1939Slot326_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot326_toDisp")]
public static extern float j1939Slot326_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot333_toCAN")]
public static extern ushort j1939Slot333_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot333_toDisp")]
public static extern float j1939Slot333_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot334_toCAN")]
public static extern ushort j1939Slot334_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot334_toDisp")]
public static extern float j1939Slot334_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot336_toCAN")]
public static extern ushort j1939Slot336_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot336_toDisp")]
public static extern float j1939Slot336_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot337_toCAN")]
public static extern ushort j1939Slot337_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot337_toDisp")]
public static extern float j1939Slot337_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot342_toCAN")]
public static extern ushort j1939Slot342_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot342_toDisp")]
public static extern float j1939Slot342_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// uint on both sides, so only the scaling can change a value, and the result fits j1939SpnPut_u32
/// directly.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot343_toCAN")]
public static extern uint j1939Slot343_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot343_toDisp")]
public static extern uint j1939Slot343_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot345_toCAN")]
public static extern ushort j1939Slot345_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot345_toDisp")]
public static extern float j1939Slot345_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot346_toCAN")]
public static extern ushort j1939Slot346_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot346_toDisp")]
public static extern float j1939Slot346_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot347_toCAN")]
public static extern ushort j1939Slot347_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot347_toDisp")]
public static extern float j1939Slot347_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot348_toCAN")]
public static extern ushort j1939Slot348_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot348_toDisp")]
public static extern float j1939Slot348_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot349_toCAN")]
public static extern ushort j1939Slot349_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot349_toDisp")]
public static extern float j1939Slot349_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot350_toCAN")]
public static extern ushort j1939Slot350_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot350_toDisp")]
public static extern float j1939Slot350_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot352_toCAN")]
public static extern ushort j1939Slot352_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot352_toDisp")]
public static extern float j1939Slot352_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot353_toCAN")]
public static extern ushort j1939Slot353_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot353_toDisp")]
public static extern float j1939Slot353_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// uint display to ushort raw. Inputs that would need a raw code above 65535 have no representation
/// in this pair.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot354_toCAN")]
public static extern ushort j1939Slot354_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot354_toDisp")]
public static extern uint j1939Slot354_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot355_toCAN")]
public static extern ushort j1939Slot355_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot355_toDisp")]
public static extern float j1939Slot355_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot356_toCAN")]
public static extern ushort j1939Slot356_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot356_toDisp")]
public static extern uint j1939Slot356_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot357_toCAN")]
public static extern ushort j1939Slot357_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot357_toDisp")]
public static extern float j1939Slot357_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot358_toCAN")]
public static extern ushort j1939Slot358_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot358_toDisp")]
public static extern float j1939Slot358_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot359_toCAN")]
public static extern ushort j1939Slot359_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot359_toDisp")]
public static extern float j1939Slot359_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot360_toCAN")]
public static extern ushort j1939Slot360_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot360_toDisp")]
public static extern float j1939Slot360_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Signed display and unsigned raw, both 16 bits. Negative inputs are legal for the signature.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot361_toCAN")]
public static extern ushort j1939Slot361_toCAN(
  [In()] short dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot361_toDisp")]
public static extern short j1939Slot361_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot362_toCAN")]
public static extern ushort j1939Slot362_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot362_toDisp")]
public static extern float j1939Slot362_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot363_toCAN")]
public static extern ushort j1939Slot363_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot363_toDisp")]
public static extern float j1939Slot363_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot364_toCAN")]
public static extern ushort j1939Slot364_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot364_toDisp")]
public static extern float j1939Slot364_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot365_toCAN")]
public static extern ushort j1939Slot365_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot365_toDisp")]
public static extern float j1939Slot365_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot366_toCAN")]
public static extern ushort j1939Slot366_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot366_toDisp")]
public static extern float j1939Slot366_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot367_toCAN")]
public static extern ushort j1939Slot367_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot367_toDisp")]
public static extern float j1939Slot367_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot369_toCAN")]
public static extern ushort j1939Slot369_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot369_toDisp")]
public static extern float j1939Slot369_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot370_toCAN")]
public static extern ushort j1939Slot370_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot370_toDisp")]
public static extern float j1939Slot370_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot372_toCAN")]
public static extern ushort j1939Slot372_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot372_toDisp")]
public static extern float j1939Slot372_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot375_toCAN")]
public static extern ushort j1939Slot375_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot375_toDisp")]
public static extern float j1939Slot375_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Float to uint. The float argument has about 7 significant decimal digits, so a display value
/// with more digits is rounded before conversion.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot376_toCAN")]
public static extern uint j1939Slot376_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot376_toDisp")]
public static extern float j1939Slot376_toDisp(
  [In()] uint bitVal);

/// <summary>
/// Short to ushort. The raw result goes with the u16 accessors, while the display side stays
/// signed.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot378_toCAN")]
public static extern ushort j1939Slot378_toCAN(
  [In()] short dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot378_toDisp")]
public static extern short j1939Slot378_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot379_toCAN")]
public static extern ushort j1939Slot379_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot379_toDisp")]
public static extern float j1939Slot379_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot380_toCAN")]
public static extern ushort j1939Slot380_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot380_toDisp")]
public static extern uint j1939Slot380_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot384_toCAN")]
public static extern ushort j1939Slot384_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot384_toDisp")]
public static extern uint j1939Slot384_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot385_toCAN")]
public static extern byte j1939Slot385_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot385_toDisp")]
public static extern ushort j1939Slot385_toDisp(
  [In()] byte bitVal);

/// <summary>
/// int display to ushort raw, so at most 65536 of the int inputs can have distinct raw codes.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot386_toCAN")]
public static extern ushort j1939Slot386_toCAN(
  [In()] int dispVal);

/// <summary>
/// Returns int. Keep it wide, because narrowing to short or ushort could drop a sign or high bits.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot386_toDisp")]
public static extern int j1939Slot386_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot387_toCAN")]
public static extern ushort j1939Slot387_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot387_toDisp")]
public static extern float j1939Slot387_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot388_toCAN")]
public static extern ushort j1939Slot388_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot388_toDisp")]
public static extern float j1939Slot388_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot389_toCAN")]
public static extern ushort j1939Slot389_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot389_toDisp")]
public static extern float j1939Slot389_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot390_toCAN")]
public static extern ushort j1939Slot390_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot390_toDisp")]
public static extern float j1939Slot390_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot393_toCAN")]
public static extern ushort j1939Slot393_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot393_toDisp")]
public static extern float j1939Slot393_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot394_toCAN")]
public static extern ushort j1939Slot394_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot394_toDisp")]
public static extern float j1939Slot394_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot396_toCAN")]
public static extern ushort j1939Slot396_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot396_toDisp")]
public static extern float j1939Slot396_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot397_toCAN")]
public static extern ushort j1939Slot397_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot397_toDisp")]
public static extern float j1939Slot397_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot398_toCAN")]
public static extern ushort j1939Slot398_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot398_toDisp")]
public static extern float j1939Slot398_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot399_toCAN")]
public static extern ushort j1939Slot399_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot399_toDisp")]
public static extern float j1939Slot399_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot400_toCAN")]
public static extern ushort j1939Slot400_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot400_toDisp")]
public static extern float j1939Slot400_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot401_toCAN")]
public static extern ushort j1939Slot401_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot401_toDisp")]
public static extern float j1939Slot401_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot403_toCAN")]
public static extern ushort j1939Slot403_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot403_toDisp")]
public static extern float j1939Slot403_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Float to byte, so the raw result has only 256 codes. Use j1939SpnPut_u8.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot404_toCAN")]
public static extern byte j1939Slot404_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot404_toDisp")]
public static extern float j1939Slot404_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot405_toCAN")]
public static extern byte j1939Slot405_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot405_toDisp")]
public static extern float j1939Slot405_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot406_toCAN")]
public static extern byte j1939Slot406_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot406_toDisp")]
public static extern float j1939Slot406_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot407_toCAN")]
public static extern byte j1939Slot407_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot407_toDisp")]
public static extern float j1939Slot407_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot409_toCAN")]
public static extern byte j1939Slot409_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot409_toDisp")]
public static extern float j1939Slot409_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot410_toCAN")]
public static extern byte j1939Slot410_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot410_toDisp")]
public static extern float j1939Slot410_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot411_toCAN")]
public static extern byte j1939Slot411_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot411_toDisp")]
public static extern ushort j1939Slot411_toDisp(
  [In()] byte bitVal);

/// <summary>
/// uint on both sides, so the pair goes with the u32 accessors, with no narrowing.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot412_toCAN")]
public static extern uint j1939Slot412_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot412_toDisp")]
public static extern uint j1939Slot412_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot413_toCAN")]
public static extern uint j1939Slot413_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot413_toDisp")]
public static extern float j1939Slot413_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot415_toCAN")]
public static extern ushort j1939Slot415_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot415_toDisp")]
public static extern float j1939Slot415_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot416_toCAN")]
public static extern ushort j1939Slot416_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot416_toDisp")]
public static extern float j1939Slot416_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot418_toCAN")]
public static extern uint j1939Slot418_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot418_toDisp")]
public static extern float j1939Slot418_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot419_toCAN")]
public static extern uint j1939Slot419_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot419_toDisp")]
public static extern float j1939Slot419_toDisp(
  [In()] uint bitVal);

/// <summary>
/// sbyte display to byte raw. An int source must be cast explicitly, and (sbyte)200 wraps to -56.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot420_toCAN")]
public static extern byte j1939Slot420_toCAN(
  [In()] sbyte dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot420_toDisp")]
public static extern sbyte j1939Slot420_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot423_toCAN")]
public static extern byte j1939Slot423_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot423_toDisp")]
public static extern float j1939Slot423_toDisp(
  [In()] byte bitVal);

/// <summary>
/// uint to uint, so no width change happens, and the result needs no cast before j1939SpnPut_u32.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot424_toCAN")]
public static extern uint j1939Slot424_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot424_toDisp")]
public static extern uint j1939Slot424_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot426_toCAN")]
public static extern byte j1939Slot426_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot426_toDisp")]
public static extern ushort j1939Slot426_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot427_toCAN")]
public static extern byte j1939Slot427_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot427_toDisp")]
public static extern ushort j1939Slot427_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot428_toCAN")]
public static extern byte j1939Slot428_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot428_toDisp")]
public static extern float j1939Slot428_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot429_toCAN")]
public static extern ushort j1939Slot429_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot429_toDisp")]
public static extern float j1939Slot429_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot430_toCAN")]
public static extern ushort j1939Slot430_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot430_toDisp")]
public static extern float j1939Slot430_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot431_toCAN")]
public static extern ushort j1939Slot431_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot431_toDisp")]
public static extern float j1939Slot431_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// uint display to ushort raw, so validate inputs that can exceed the 16-bit raw range.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot433_toCAN")]
public static extern ushort j1939Slot433_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot433_toDisp")]
public static extern uint j1939Slot433_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot434_toCAN")]
public static extern ushort j1939Slot434_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot434_toDisp")]
public static extern float j1939Slot434_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot436_toCAN")]
public static extern ushort j1939Slot436_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot436_toDisp")]
public static extern float j1939Slot436_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot437_toCAN")]
public static extern ushort j1939Slot437_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot437_toDisp")]
public static extern float j1939Slot437_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot438_toCAN")]
public static extern ushort j1939Slot438_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot438_toDisp")]
public static extern float j1939Slot438_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot439_toCAN")]
public static extern byte j1939Slot439_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot439_toDisp")]
public static extern ushort j1939Slot439_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot440_toCAN")]
public static extern ushort j1939Slot440_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot440_toDisp")]
public static extern float j1939Slot440_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot441_toCAN")]
public static extern ushort j1939Slot441_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot441_toDisp")]
public static extern float j1939Slot441_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot442_toCAN")]
public static extern ushort j1939Slot442_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot442_toDisp")]
public static extern float j1939Slot442_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot443_toCAN")]
public static extern ushort j1939Slot443_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot443_toDisp")]
public static extern float j1939Slot443_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot444_toCAN")]
public static extern ushort j1939Slot444_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot444_toDisp")]
public static extern float j1939Slot444_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot445_toCAN")]
public static extern ushort j1939Slot445_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot445_toDisp")]
public static extern float j1939Slot445_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot446_toCAN")]
public static extern ushort j1939Slot446_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot446_toDisp")]
public static extern float j1939Slot446_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot447_toCAN")]
public static extern byte j1939Slot447_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot447_toDisp")]
public static extern float j1939Slot447_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot449_toCAN")]
public static extern ushort j1939Slot449_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot449_toDisp")]
public static extern float j1939Slot449_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot450_toCAN")]
public static extern ushort j1939Slot450_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot450_toDisp")]
public static extern float j1939Slot450_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot451_toCAN")]
public static extern ushort j1939Slot451_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot451_toDisp")]
public static extern float j1939Slot451_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot452_toCAN")]
public static extern ushort j1939Slot452_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot452_toDisp")]
public static extern float j1939Slot452_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot453_toCAN")]
public static extern ushort j1939Slot453_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot453_toDisp")]
public static extern float j1939Slot453_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot454_toCAN")]
public static extern ushort j1939Slot454_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot454_toDisp")]
public static extern float j1939Slot454_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Display and raw are both ushort, so the conversion can change only the value, not the width. The
/// raw result feeds j1939SpnPut_u16 directly.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot455_toCAN")]
public static extern ushort j1939Slot455_toCAN(
  [In()] ushort dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot455_toDisp")]
public static extern ushort j1939Slot455_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot457_toCAN")]
public static extern ushort j1939Slot457_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot457_toDisp")]
public static extern float j1939Slot457_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot458_toCAN")]
public static extern byte j1939Slot458_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot458_toDisp")]
public static extern float j1939Slot458_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot459_toCAN")]
public static extern ushort j1939Slot459_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot459_toDisp")]
public static extern float j1939Slot459_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot460_toCAN")]
public static extern ushort j1939Slot460_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot460_toDisp")]
public static extern float j1939Slot460_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot463_toCAN")]
public static extern ushort j1939Slot463_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot463_toDisp")]
public static extern float j1939Slot463_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot464_toCAN")]
public static extern ushort j1939Slot464_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot464_toDisp")]
public static extern uint j1939Slot464_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot465_toCAN")]
public static extern ushort j1939Slot465_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot465_toDisp")]
public static extern float j1939Slot465_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// uint on both sides. The pair goes with j1939SpnPut_u32 and j1939SpnGet_u32.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot470_toCAN")]
public static extern uint j1939Slot470_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot470_toDisp")]
public static extern uint j1939Slot470_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot471_toCAN")]
public static extern uint j1939Slot471_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot471_toDisp")]
public static extern float j1939Slot471_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot472_toCAN")]
public static extern uint j1939Slot472_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot472_toDisp")]
public static extern float j1939Slot472_toDisp(
  [In()] uint bitVal);

/// <summary>
/// uint display to ushort raw. Use j1939SpnPut_u16 for the result.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot475_toCAN")]
public static extern ushort j1939Slot475_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot475_toDisp")]
public static extern uint j1939Slot475_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot476_toCAN")]
public static extern ushort j1939Slot476_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot476_toDisp")]
public static extern float j1939Slot476_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot479_toCAN")]
public static extern ushort j1939Slot479_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot479_toDisp")]
public static extern float j1939Slot479_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// uint to uint, so the raw result is a full 32 bits and needs no narrowing.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot480_toCAN")]
public static extern uint j1939Slot480_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot480_toDisp")]
public static extern uint j1939Slot480_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot483_toCAN")]
public static extern ushort j1939Slot483_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot483_toDisp")]
public static extern float j1939Slot483_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot484_toCAN")]
public static extern uint j1939Slot484_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot484_toDisp")]
public static extern float j1939Slot484_toDisp(
  [In()] uint bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot485_toCAN")]
public static extern ushort j1939Slot485_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot485_toDisp")]
public static extern float j1939Slot485_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot486_toCAN")]
public static extern ushort j1939Slot486_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot486_toDisp")]
public static extern float j1939Slot486_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot487_toCAN")]
public static extern ushort j1939Slot487_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot487_toDisp")]
public static extern float j1939Slot487_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot491_toCAN")]
public static extern ushort j1939Slot491_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot491_toDisp")]
public static extern float j1939Slot491_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// The widest narrowing in the file: a 32-bit display value becomes 8 raw bits, so at most 256
/// display values have their own raw code.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot492_toCAN")]
public static extern byte j1939Slot492_toCAN(
  [In()] uint dispVal);

/// <summary>
/// The uint result widens an 8-bit raw value, so at most 256 distinct display values come back.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot492_toDisp")]
public static extern uint j1939Slot492_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot494_toCAN")]
public static extern ushort j1939Slot494_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot494_toDisp")]
public static extern float j1939Slot494_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot495_toCAN")]
public static extern ushort j1939Slot495_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot495_toDisp")]
public static extern float j1939Slot495_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot496_toCAN")]
public static extern ushort j1939Slot496_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot496_toDisp")]
public static extern float j1939Slot496_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot497_toCAN")]
public static extern ushort j1939Slot497_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot497_toDisp")]
public static extern float j1939Slot497_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot500_toCAN")]
public static extern ushort j1939Slot500_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot500_toDisp")]
public static extern float j1939Slot500_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot501_toCAN")]
public static extern ushort j1939Slot501_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot501_toDisp")]
public static extern float j1939Slot501_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot502_toCAN")]
public static extern ushort j1939Slot502_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot502_toDisp")]
public static extern float j1939Slot502_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Float to byte. The raw steps are coarse, and a display value between two steps cannot round-trip
/// exactly.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot503_toCAN")]
public static extern byte j1939Slot503_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot503_toDisp")]
public static extern float j1939Slot503_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot504_toCAN")]
public static extern ushort j1939Slot504_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot504_toDisp")]
public static extern float j1939Slot504_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot505_toCAN")]
public static extern ushort j1939Slot505_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot505_toDisp")]
public static extern float j1939Slot505_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot506_toCAN")]
public static extern ushort j1939Slot506_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot506_toDisp")]
public static extern float j1939Slot506_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot507_toCAN")]
public static extern ushort j1939Slot507_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot507_toDisp")]
public static extern float j1939Slot507_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot508_toCAN")]
public static extern byte j1939Slot508_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot508_toDisp")]
public static extern float j1939Slot508_toDisp(
  [In()] byte bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot509_toCAN")]
public static extern ushort j1939Slot509_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot509_toDisp")]
public static extern float j1939Slot509_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot510_toCAN")]
public static extern ushort j1939Slot510_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot510_toDisp")]
public static extern float j1939Slot510_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// uint display to ushort raw, so range-check the input before converting.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot512_toCAN")]
public static extern ushort j1939Slot512_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot512_toDisp")]
public static extern uint j1939Slot512_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot513_toCAN")]
public static extern ushort j1939Slot513_toCAN(
  [In()] uint dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot513_toDisp")]
public static extern uint j1939Slot513_toDisp(
  [In()] ushort bitVal);

[DllImport("j1939", EntryPoint="j1939LibSlot514_toCAN")]
public static extern ushort j1939Slot514_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot514_toDisp")]
public static extern float j1939Slot514_toDisp(
  [In()] ushort bitVal);

/// <summary>
/// Float to ushort, like most pairs here. Single-precision input and 65536 raw codes both limit the
/// round trip, so compare display results with a tolerance.
/// </summary>
[DllImport("j1939", EntryPoint="j1939LibSlot518_toCAN")]
public static extern ushort j1939Slot518_toCAN(
  [In()] float dispVal);

[DllImport("j1939", EntryPoint="j1939LibSlot518_toDisp")]
public static extern float j1939Slot518_toDisp(
  [In()] ushort bitVal);
}
}
