/*
 * Declares the MAC and PHY parameter identifiers. Each enum member's numeric value is the
 * identifier, and its PIB_Data attribute records how that entry is treated: whether it can be set
 * or cleared, whether it is displayed, its Min and Max, the TLV value type, a Mode string and, for
 * one block, a DeviceType. The MAC enum groups tunable parameters at 0x10–0x19, clearable counters
 * at 0x40–0x45, status values at 0x1F–0x2C, settable bool entries at 0x60–0x64, byte-array tables
 * at 0x50–0x57, and wide identifiers from 0x8001 and 0x9000. PHY identifiers sit at 0xA0–0xB6,
 * apart from every MAC value. Declaration order differs from numeric order, so only the assigned
 * values carry meaning.
 */
namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Every member sets its value explicitly, so moving or inserting members leaves the other
    /// identifiers unchanged. A new member needs its own value: C# accepts a repeated value without
    /// complaint, and a lookup by value then yields only one of the names.
    /// </summary>
    public enum MAC_PIB
    {
        /// <summary>
        /// The attribute records a range of 16 to 32 for this settable entry and names no TLV type,
        /// unlike the counters further down, which name UInt16.
        /// </summary>
        [PLC_Attributes.PIB_Data(Setable = true, Min = 16, Max = 32)]
        Min_Switch_Search_Time_In_Seconds = 0x10,

        [PLC_Attributes.PIB_Data(Setable = true, Min = 1, Max = 4)]
        Max_Promotion_PDU = 0x11,

        [PLC_Attributes.PIB_Data(Setable = true, Min = 2, Max = 8)]
        Promotion_PDU_TX_Period_Seconds = 0x12,

        /// <summary>
        /// This entry has a range and a byte TLV, yet it is hidden (Display = false) and, unlike
        /// its neighbours, is not marked Setable.
        /// </summary>
        [PLC_Attributes.PIB_Data(Display = false, TLV = typeof(byte), Min = 1, Max = 5)]
        Beacons_Per_Frame = 0x13,

        [PLC_Attributes.PIB_Data( Setable = true, Min = 2, Max = 5)]
        SCP_Max_TX_Attempts = 0x14,

        [PLC_Attributes.PIB_Data(Setable = true, Min = 2, Max = 20)]
        Ctl_ReTX_Timer = 0x15,

        /// <summary>
        /// SCPRBO and SCP_Channel_Sense_Count carry ranges but no Setable = true.
        /// </summary>
        [PLC_Attributes.PIB_Data(Min = 1, Max = 15)]
        SCPRBO = 0x16,

        [PLC_Attributes.PIB_Data(Min = 2, Max = 5)]
        SCP_Channel_Sense_Count = 0x17,


        [PLC_Attributes.PIB_Data(Setable = true, Min = 3, Max = 5)]
        Max_CTLRE_TX = 0x18,

        /// <summary>
        /// The 0 to 7 range fits in three bits; the PHY enum reuses the name EMA_Smoothing with its
        /// own value, 0xA8.
        /// </summary>
        [PLC_Attributes.PIB_Data(Min = 0, Max = 7)]
        EMA_Smoothing = 0x19,



        /// <summary>
        /// The six counters from here to 0x45 are all Clearable and typed UInt16, so each holds 0
        /// to 65535.
        /// </summary>
        [PLC_Attributes.PIB_Data(Clearable = true, TLV = typeof(System.UInt16))]
        TX_Data_Packet_Count = 0x40,

        [PLC_Attributes.PIB_Data(Clearable = true, TLV = typeof(System.UInt16))]
        RX_Data_Packet_Count = 0x41,

        [PLC_Attributes.PIB_Data(Clearable = true, TLV = typeof(System.UInt16))]
        TX_Ctrl_Packet_Count = 0x42,

        [PLC_Attributes.PIB_Data(Clearable = true, TLV = typeof(System.UInt16))]
        RX_Ctrl_Packet_Count = 0x43,

        [PLC_Attributes.PIB_Data(Clearable = true, TLV = typeof(System.UInt16))]
        CSMA_Fail_Count = 0x44,

        [PLC_Attributes.PIB_Data(Clearable = true, TLV = typeof(System.UInt16))]
        CSMA_Ch_Busy_Count = 0x45,

        //------------------------------------
        [PLC_Attributes.PIB_Data(Display = false, Setable = true, Min = 0, Max = 255, TLV = typeof(byte))]
        Piggy_Back_Timeout = 0x1F,

        /// <summary>
        /// A Max of 16383 is 2^14 − 1, a 14-bit range, carried in a UInt16 TLV.
        /// </summary>
        [PLC_Attributes.PIB_Data(TLV = typeof(System.UInt16), Min = 0, Max = 16383)]
        LNID = 0x20,

        //------------------------------------

        [PLC_Attributes.PIB_Data(Min = 0, Max = 255, Mode = "Switch")]
        LSID = 0x21,

        //------------------------------------

        [PLC_Attributes.PIB_Data(Min = 0, Max = 255)]
        SID = 0x22,

        //------------------------------------

        [PLC_Attributes.PIB_Data(TLV = typeof(System.Byte[]))]
        SNA_EUI48 = 0x23,

        //------------------------------------

        [PLC_Attributes.PIB_Data(Min = 0, Max = 3)]
        State = 0x24,

        //------------------------------------
        [PLC_Attributes.PIB_Data(TLV = typeof(System.UInt16))]
        SCP_Length_In_Symbols = 0x25,

        //------------------------------------

        [PLC_Attributes.PIB_Data(Min = 0, Max = 63)]
        Node_Hierarchy_Level = 0x26,


        //------------------------------------
        [PLC_Attributes.PIB_Data(Min = 0, Max = 7, Mode = "Connected")]
        Beacon_Slot_Count = 0x27,

        //------------------------------------
        [PLC_Attributes.PIB_Data(Min = 0, Max = 7)]
        Beacon_RX_Slot = 0x28,

        /// <summary>
        /// Mode strings such as "Switch", "Connected" and "Core" are recorded as given;
        /// Beacon_RX_Slot just above has the same 0–7 range but no Mode.
        /// </summary>
        [PLC_Attributes.PIB_Data(Min = 0, Max = 7, Mode = "Switch")]
        Beacon_TX_Slot = 0x29,

        /// <summary>
        /// 0 to 31 is a five-bit range, shared by the RX and TX frequency entries.
        /// </summary>
        [PLC_Attributes.PIB_Data(Min = 0, Max = 31)]
        Beacon_RX_Frequency = 0x2A,

        [PLC_Attributes.PIB_Data(Min = 0, Max = 31, Mode = "Switch")]
        Beacon_TX_Frequency = 0x2B,


        /// <summary>
        /// Capabilities names only a UInt16 TLV, with no range.
        /// </summary>
        [PLC_Attributes.PIB_Data(TLV = typeof(System.UInt16))]
        Capabilities = 0x2C,

        ///////////////////////////////////////////
        //  Other Settable Attributes
        //




        [PLC_Attributes.PIB_Data(Display = false, Setable = true, TLV = typeof(bool))]
        TX_Data = 0x60,


        /// <summary>
        /// The bool entries from 0x60 to 0x64 are all Setable and hidden, and record no range, only
        /// the bool TLV.
        /// </summary>
        [PLC_Attributes.PIB_Data(Display = false, Setable = true, TLV = typeof(bool))]
        Close_Connection = 0x61,

        [PLC_Attributes.PIB_Data(Display = false, Setable = true, TLV = typeof(bool))]
        Reject_Incoming_Registration_Request = 0x62,


        [PLC_Attributes.PIB_Data(Display = false, Setable = true, TLV = typeof(bool))]
        Reject_Incoming_Promotion = 0x63,


        [PLC_Attributes.PIB_Data(Display = false, Setable = true, TLV = typeof(bool))]
        Unregister = 0x64,


        /// <summary>
        /// The 0x70 and 0x71 entries are the only ones in this enum marked ReadOnly, and both are
        /// also shown (Display = true).
        /// </summary>
        [PLC_Attributes.PIB_Data(Display = true, ReadOnly = true, TLV = typeof(System.UInt16))]
        AppFwDlRunning = 0x70,

        [PLC_Attributes.PIB_Data(Display = true, ReadOnly = true, TLV = typeof(System.UInt16))]
        AppFwDlRxPktCount = 0x71,


        /// <summary>
        /// The firmware version is typed as a byte array; the vendor and product ids that follow
        /// are UInt16 and hidden.
        /// </summary>
        [PLC_Attributes.PIB_Data(Display = false, TLV = typeof(System.Byte[]))]
        ASCII_Firmware_Version = 0x75,


        [PLC_Attributes.PIB_Data(Display = false, TLV = typeof(System.UInt16))]
        Vendor_Id = 0x76,

        [PLC_Attributes.PIB_Data(Display = false, TLV = typeof(System.UInt16))]
        Product_Id = 0x77,


        //-------------------------------
        //-------------------------------



        [PLC_Attributes.PIB_Data(Display = false, TLV = typeof(System.Byte[]))]
        List_Registered_Devices = 0x50,    // used to display table
    
        /// <summary>
        /// Table entries 0x50 to 0x57 all use a byte-array TLV; some are hidden, and some carry a
        /// Mode of "Switch" or "Core".
        /// </summary>
        [PLC_Attributes.PIB_Data(Display = false, TLV = typeof(System.Byte[]))]
        List_Active_Connections = 0x51,

        [PLC_Attributes.PIB_Data(TLV = typeof(System.Byte[]))]
        Mcast_Entries_Count = 0x52,

        [PLC_Attributes.PIB_Data(Mode = "Switch", TLV = typeof(System.Byte[]))]
        Switch_Table = 0x53,

        [PLC_Attributes.PIB_Data(Display = false, TLV = typeof(System.Byte[]))]
        Direct_Connections_Table = 0x54,

        [PLC_Attributes.PIB_Data(Display = false, TLV = typeof(System.Byte[]))]
        Direct_Switch_Table = 0x55,

        [PLC_Attributes.PIB_Data(Mode = "Core", TLV = typeof(System.Byte[]))]
        Available_Switch_Table = 0x56,

        [PLC_Attributes.PIB_Data(Mode = "Core", TLV = typeof(System.Byte[]))]
        PHY_Comm = 0x57,

        /// <summary>
        /// From 0x8001 upward the values need more than one byte; all still fit in 16 bits, the
        /// largest being 0x9007.
        /// </summary>
        [PLC_Attributes.PIB_Data(Display = false, TLV = typeof(System.UInt16))]
        SAR_Size = 0x8001,


        [PLC_Attributes.PIB_Data(Display =false,TLV = typeof(System.UInt16))]
        Control_Packet_Priority = 0x8002,

        /* CSMA Attributes */

        [PLC_Attributes.PIB_Data(Setable = true, Display = true, TLV = typeof(System.UInt16), DeviceType = PLC_Attributes.PIB_DeviceType.Config)]
        MaxBe = 0x9000,           /* decimal value 36864 */

        /// <summary>
        /// The 0x9000 block is the only part tagged DeviceType Config, and each of its members
        /// types the value as UInt16 with Display explicitly true.
        /// </summary>
        [PLC_Attributes.PIB_Data(Setable = true, Display = true, TLV = typeof(System.UInt16), DeviceType = PLC_Attributes.PIB_DeviceType.Config)]
        MinBe = 0x9001,           /* decimal value 36865 */

        [PLC_Attributes.PIB_Data(Setable = true, Display = true, TLV = typeof(System.UInt16), DeviceType = PLC_Attributes.PIB_DeviceType.Config)]
        Max_CSMA_Backoff = 0x9002,/* decimal value 36866 */

        [PLC_Attributes.PIB_Data(Setable = true, Display = true, TLV = typeof(System.UInt16), DeviceType = PLC_Attributes.PIB_DeviceType.Config)]
        MaxMinCwAttemps = 0x9003,/* decimal value 36867 */

        [PLC_Attributes.PIB_Data(Setable = true, Display = true, TLV = typeof(System.UInt16), DeviceType = PLC_Attributes.PIB_DeviceType.Config)]
        LinFairnessFactor = 0x9004,/* decimal value 36868 */

        [PLC_Attributes.PIB_Data(Setable = true, Display = true, TLV = typeof(System.UInt16), DeviceType = PLC_Attributes.PIB_DeviceType.Config)]
        SymbolPerBackoffSlot = 0x9005,/* decimal value 36869 */

        /// <summary>
        /// This is a separate identifier from CSMA_Fail_Count at 0x44; here Setable is explicitly
        /// false and Clearable true.
        /// </summary>
        [PLC_Attributes.PIB_Data(Setable = false, Clearable = true, Display = true, TLV = typeof(System.UInt16), DeviceType = PLC_Attributes.PIB_DeviceType.Config)]
        CSMA_FailCount = 0x9006,  /* decimal value 36870 */

        /// <summary>
        /// This entry and the one above are the two clearable, non-settable members of the 0x9000
        /// block.
        /// </summary>
        [PLC_Attributes.PIB_Data(Setable = false, Clearable = true, Display = true, TLV = typeof(System.UInt16), DeviceType = PLC_Attributes.PIB_DeviceType.Config)]
        CMSA_ChannelBusyCount = 0x9007,  /* decimal value 36871 */
    }

    /// <summary>
    /// PHY identifiers: clearable counters at 0xA0–0xA5, then queue, delay and AGC entries at
    /// 0xB0–0xB6.
    /// </summary>
    public enum PHY_PIB
    {
        [PLC_Attributes.PIB_Data(Clearable = true, TLV = typeof(System.UInt16))]
        Incorrect_CRC_Count = 0xA0,

        [PLC_Attributes.PIB_Data(Clearable = true, TLV = typeof(System.UInt16))]
        Invalid_FCH_Count = 0xA1,

        [PLC_Attributes.PIB_Data(Clearable = true, TLV = typeof(System.UInt16))]
        TX_Drop_Count = 0xA2,

        [PLC_Attributes.PIB_Data(Clearable = true, TLV = typeof(System.UInt16))]
        RX_Drop_Count = 0xA3,

        /// <summary>
        /// RX_Total_Count is the only entry in either enum typed UInt32.
        /// </summary>
        [PLC_Attributes.PIB_Data(Clearable = true, TLV = typeof(System.UInt32))]
        RX_Total_Count = 0xA4,

        [PLC_Attributes.PIB_Data(Clearable = true, TLV = typeof(System.UInt16))]
        BlkAvgEvm = 0xA5,

        /// <summary>
        /// Marked explicitly not Clearable and with no TLV; the trailing note points to the MAC
        /// entry of the same name.
        /// </summary>
        [PLC_Attributes.PIB_Data(Clearable = false)]
        EMA_Smoothing = 0xA8,  // see MAC



        /// <summary>
        /// The bare attribute sets no property, so these entries take whatever defaults PIB_Data
        /// defines.
        /// </summary>
        [PLC_Attributes.PIB_Data]
        TX_Queue_Length = 0xB0,   //  PDU count

        [PLC_Attributes.PIB_Data]
        RX_Queue_Length = 0xB1,  //  PDU count

        //------------------------

        [PLC_Attributes.PIB_Data(TLV = typeof(System.UInt16))]
        TX_Processing_Delay = 0xB2,

        [PLC_Attributes.PIB_Data(TLV = typeof(System.UInt16))]
        RX_Processing_Delay = 0xB3,


        [PLC_Attributes.PIB_Data]
        AGC_Min_Gain = 0xB4,

        [PLC_Attributes.PIB_Data]
        AGC_Step_Value = 0xB5,

        [PLC_Attributes.PIB_Data]
        AGC_Step_Number = 0xB6,
    }


}
