/*
 * Declares the numbers the DC protocol uses: flag-field enums, one-byte message ids, two-byte TLV
 * type ids, PRIME event ids and G3 information base attribute ids, plus a few PRIME message ids as
 * uint constants. Several enums reuse values of MessageId or TLV_Id through casts, so changing a
 * value there moves every alias with it. The G3 PIB factory casts these ids to integers and packs
 * them into its lookup keys, so a changed value changes which handler a message reaches.
 */
namespace CalraVan
{
    /// <summary>
    /// Declares no members and carries no state or behaviour.
    /// </summary>
    class DC_Enums
    {
    }
}

namespace CalraVan.Messages
{
    // The fields of the flag byte of a DC message: 0x80 direction, 0x40 solicitation, 0x20
    // standard, 0x10 length size.
    public enum MessageDirection { DC_To_Client = 0, Client_To_DC = 1 };

    /// <summary>
    /// Zero is the default value, so an unset solicitation field reads as Solicited.
    /// </summary>
    public enum MessageSolication { Solicited = 0, Unsolicited = 1 };

    /// <summary>
    /// The G3 PIB factory sets G3 in the flag of every key it builds, including the keys it
    /// rebuilds from incoming PIB ids.
    /// </summary>
    public enum DC_Standard { PRIME = 0, G3 = 1 };

    public enum LengthFlag { Short = 0, Long = 1 };

    /// <summary>
    /// Message ids of the DC protocol (one byte on the wire); a request and its reply share the id.
    /// </summary>
    public enum MessageId
    {
        RequestActiveList = 0x45,
        StartMulticastFirmwareUpgrade = 0x47,
        UnregisterNode = 0x48,
        DemoteSwitch = 0x49,
        ReceiveSwitchTerminalList = 0x4C,
        KeepAliveTimerChanged = 0x4D,
        /// <summary>
        /// Both names share the value 0x4D, so a switch may use only one of them as a case, and
        /// ToString on that value may return either name.
        /// </summary>
        PRIME_Request_Keep_Alive_Timer = KeepAliveTimerChanged,
        PRIME_Enable_Keep_Alive_AutoAdjust = 0x4E,
        PRIME_Disable_Keep_Alive_AutoAdjust = 0x4F,
        PRIME_UnicastUpgradeStatus = 0x52,
        PRIME_RemoveFrmBlckLst = 0x57,
        PRIME_DisableEvent = 0x5C,
        PRIME_Event = 0x5D,
        G3_DC_Detach = 0x71,
        /// <summary>
        /// Same value as G3_DC_Detach (0x71), and the next alias matches G3_Route_Request; each
        /// adds a name, not an id.
        /// </summary>
        G3_DC_Detach_Request = G3_DC_Detach,
        G3_Route_Request = 0x72,
        G3_DC_Route_Request = G3_Route_Request,
        /// <summary>
        /// Get and set ids come in pairs, with set one above get (0x76/0x77, 0x78/0x79); the PIB
        /// factory keys ADP get replies and set replies on G3_Get_ADP_IB and G3_Set_ADP_IB.
        /// </summary>
        G3_Get_ADP_IB = 0x76,
        G3_Set_ADP_IB = 0x77,
        G3_Get_MAC_IB = 0x78,
        G3_Set_MAC_IB = 0x79
    }

    /// <summary>
    /// This is a separate enum type, so comparing its values with MessageId needs a cast, as
    /// PRIME_RequestSwitchTerminalList shows.
    /// </summary>
    public enum DC_MessageId
    {
        Upgrade = 0x46,
        PRIME_RequestSwitchList = 0x4B,
        /// <summary>
        /// Follows MessageId.ReceiveSwitchTerminalList (0x4C), so changing that member changes this
        /// one.
        /// </summary>
        PRIME_RequestSwitchTerminalList = (int)MessageId.ReceiveSwitchTerminalList,
        PRIME_SetPib = 0x5A
    }

    /// <summary>
    /// These are plain uint constants rather than an enum, so they compare with uint ids without a
    /// cast.
    /// </summary>
    public static class PrimeMessages
    {
        public const uint PRIME_Bind_SAP = 0x13;
        public const uint PRIME_Bind_SAP_Confirm = 0x14;
        public const uint PRIME_PromoteTerminal = 0x4A;
        public const uint PRIME_DC_SNA = 0x53;
    }

    /// <summary>
    /// Type field of a TLV: 0x04xx lists and containers, 0x06xx PRIME fields, 0x07xx G3 network
    /// fields, 0x09xx G3 information bases.
    /// </summary>
    public enum TLV_Id : ushort
    {
        ActiveNodeInfoList = 0x0410,
        FirmwareMulticastNodeInfoList = 0x0430,
        FirmwareUnicastUpgradeStatus = 0x0431,
        EUI_List = 0x0432,
        Event_Specific_Info = 0x0441,
        LNID = 0x0600,
        SID = 0x0601,
        LSID = 0x0602,
        EUI = 0x0603,
        NID = 0x0604,
        Serial_Number = 0x0605,
        Beacon_Slot = 0x0606,
        Beacon_Frequency = 0x0607,
        Page_Size = 0x0608,
        File_Name = 0x0609,
        Beacon_Frame_NR = 0x060A,
        Node_List_Filename = 0x060B,
        Level = 0x060C,
        Image_CRC = 0x060D,
        ConnectionHandle = 0x0610,
        Device_61334_4_32_Address = 0x0611,
        KeepAliveTmerein = 0x0612,
        Image_Size = 0x0613,
        Image_Page_Count = 0x0614,
        UnicastFirmwareStateString = 0x0616,
        /// <summary>
        /// Three names share 0x0616, so a TLV of this type cannot be told apart by its type field
        /// alone, and ToString may return any of the three names.
        /// </summary>
        Multicast_State_String = UnicastFirmwareStateString,
        Multicast_Node_State_String = UnicastFirmwareStateString,
        UnicastFirmwareCommStateString = 0x0617,
        SAP = 0x0618,
        SSAP = 0x0619,
        DSAP = 0x061A,
        SAddr = 0x061B,
        DAddr = 0x061C,
        SDU = 0x061D,
        TRX_Handle = 0x061E,
        Parameters = 0x061F,
        Status = 0x0620,
        PIB_Value = 0x0621,
        Request_PIB = 0x0622,
        Pages_Sent = 0x0623,
        Set_PIB = 0x0624,
        Event_Id = 0x0625,
        PIB_Id = 0x0626,
        Event_Number = 0x0627,
        Event_Time = 0x0628,
        BeaconSlotCount = 0x0629,
        CFP_Offset = 0x062A,
        FrameSequenceNumber = 0x062B,
        Short_Address = 0x0700,
        Address = Short_Address,
        Extended_Address = 0x0701,
        PAN_Id = 0x0702,
        Total_Attaches = 0x0703,
        Successfull_Attaches = 0x0704,
        Total_Detaches = 0x0705,
        Successfull_Detaches = 0x0706,
        Packets_Sent = 0x0707,
        Packets_Received = 0x0708,
        Bytes_Sent = 0x0709,
        Bytes_Received = 0x070A,
        Node_Path = 0x070B,
        ADP_IB_Request = 0x0920,
        ADP_IB_Response = 0x0921,
        MAC_IB_Request = 0x0924,
        MAC_IB_Response = 0x0925,
        MAC_Attr_Id = 0x0927,
        Index = 0x0930,
        Modulation = 0x0931,
        Tone_Map = 0x0932,
        TX_Gain = 0x0933,
        TX_Res = 0x0934,
        TX_Coeff = 0x0935,
        LQI = 0x0936,
        Phase_Info = 0x0937,
        Neighbor_Valid_Time = 0x0938,
        Destination_Short_Address = 0x0939,
        Next_Hop_Short_Address = 0x093A,
        Routing_Table_Entry_Age = 0x093B,
        Table_Entry_Age = 0x093C,
        Log_Table_Entry_TTL = 0x093D,
        Mesh_Broadcast_Packet_Sequence_Number = 0x093E,
        Group_Table = 0x093F
    }

    /// <summary>
    /// This name differs from TLV_Id only in letter case, which C# treats as distinct. Every member
    /// except Upgrade copies a TLV_Id value by cast.
    /// </summary>
    public enum TLV_ID : ushort
    {
        Upgrade = 0x0450,
        EUI = (ushort)TLV_Id.EUI,
        PAGESIZE = (ushort)TLV_Id.Page_Size,
        FILENAME = (ushort)TLV_Id.File_Name,
        LSID = (ushort)TLV_Id.LSID
    }

    /// <summary>
    /// Only ActiveTerminalList, RemoteUpgrade, LCID and ConnectionType have their own values; the
    /// rest copy TLV_Id.
    /// </summary>
    public enum PRIME_TlvId : ushort
    {
        ActiveTerminalList = 0x0422,
        RemoteUpgrade = 0x0451,
        SourceAddress = (ushort)TLV_Id.EUI,
        SerialNumber = (ushort)TLV_Id.Serial_Number,
        PageSize = (ushort)TLV_Id.Page_Size,
        FileName = (ushort)TLV_Id.File_Name,
        NodeListFile = (ushort)TLV_Id.Node_List_Filename,
        /// <summary>
        /// 0x060E and 0x060F fill the gap in TLV_Id between Image_CRC (0x060D) and ConnectionHandle
        /// (0x0610). Adding those ids to TLV_Id would duplicate these values.
        /// </summary>
        LCID = 0x060E,
        ConnectionType = 0x060F,
        ConnectionHandle = (ushort)TLV_Id.ConnectionHandle
    }

    /// <summary>
    /// Every member copies a TLV_Id value, so this enum only renames existing ids.
    /// </summary>
    public enum PrimeTLV_Id : ushort
    {
        TLV_EUI_64 = (ushort)TLV_Id.EUI,
        TLV_LSID = (ushort)TLV_Id.LSID,
        TLV_BEACON_SLOT_INFO = (ushort)TLV_Id.Beacon_Slot,
        TLV_BEACON_RX_FREQUENCY = (ushort)TLV_Id.Beacon_Frequency,
        TLV_FSN = (ushort)TLV_Id.FrameSequenceNumber
    }

    /// <summary>
    /// Event_Id of a PRIME event (PRIME_Event); a subclass per event.
    /// </summary>
    public enum PRIME_EventId
    {
        BeaconStarted = 0x00,
        NodeReg = 0x01,
        NodeDereg = 0x02,
        DevReg = 0x03,
        DevDereg = 0x04,
        UnicastConnectionEstablished = 0x05,
        UnicastConnectionReleased = 0x06,
        NodeJoinedMulticastConnection = 0x07,
        NodeLeftMulticastConnection = 0x08,
        NodePromoted = 0x09,
        NodeDemoted = 0x0A,
        UnicastFirmwareUpgradeStart = 0x0B,
        UnicastFirmwareUpgradeEnd = 0x0C,
        MulticastFirmwareUpgradeStarted = 0x0D,
        MulticastFirmwareUpgradeEnd = 0x0E,
        KeepAliveTimeoutChanged = 0x0F,
        MAC_FrameChanged = 0x10,
        LevelZeroBeaconDetected = 0x11,
        BlackListedNodeRegAttempted = 0x12,
        GetPibResponse = 0x13,
        /// <summary>
        /// 0xFFFF lies far above the listed ids 0x00 to 0x13, so it can stand for an event id that
        /// matched none of them.
        /// </summary>
        Undefined = 0xFFFF
    }

    /// <summary>
    /// G3 ADP information base attribute ids.
    /// </summary>
    public enum G3_ADP_IB_Id : uint
    {
        /// <summary>
        /// The gaps (2 to 7, 17, 29, 34 to 36) have no name. Casting such a number still gives a
        /// value, for which Enum.IsDefined returns false.
        /// </summary>
        IPv6Address = 1,
        PanConfictWait = 8,
        MaxPanConflictCount = 9,
        ActiveScanDuration = 10,
        /// <summary>
        /// Alias pairs like this one share a value, so only one name of each pair may appear as a
        /// switch case.
        /// </summary>
        Path_Active_Scan_Period = ActiveScanDuration,
        BroadCastLogTable = 11,
        Broadcast_Log_Table = BroadCastLogTable,
        RoutingTable = 12,
        Routing_Table = RoutingTable,
        NeightborTable = 13,
        GroupTable = 14,
        GROUP_TABLE = GroupTable,
        ToneMask = 15,
        MaxHops = 16,
        NetTraversalTime = 18,
        RrtTtl = 19,
        Kr = 20,
        Km = 21,
        Kc = 22,
        KC = Kc,
        Kq = 23,
        Kh = 24,
        RreqRetries = 25,
        RreqRerrWait = 26,
        WeakLqiValue = 27,
        Krt = 28,
        SpyMode = 30,
        DiscoveryAttemptsSpeed = 31,
        Path_Discovery_Retry_Delay = DiscoveryAttemptsSpeed,
        GMK = 32,
        GROUP_MASTER_KEY = GMK,
        PSK = 33,
        MAX_JOIN_WAIT_TIME = 37
    }

    /// <summary>
    /// G3 MAC information base attribute ids (0x01xxxxxx MAC, 0x02xxxxxx statistics).
    /// </summary>
    public enum G3_MAC_PIB_Id : uint
    {
        /// <summary>
        /// These values exceed 0xFFFF, so they need a 32-bit base and would not fit the ushort TLV
        /// ids.
        /// </summary>
        macACKWaitDuration = 0x01000100,
        macBSN = 0x01000101,
        PROMISCUOUS_MODE = 0x0100010F,
        HP_WINDOW_SIZE = 0x02000110,
        Frequency_Notching_Enable = 0x02000116
    }
}

namespace Enums
{
    /// <summary>
    /// Success is zero, so default(G3_Status) and any zero-initialised status field read as
    /// Success.
    /// </summary>
    public enum G3_Status { Success = 0 }
}

// Namespaces that files of 011 import without using anything from them.
namespace PLC { }
namespace CenelecG3 { }
namespace PLC_Host_Messages { }
