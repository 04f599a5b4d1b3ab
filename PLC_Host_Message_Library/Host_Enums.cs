namespace PLC_Host_Message_Library
{
    /// <summary>
    /// The message ids of the host protocol (byte 0 of the frame). A reply carries the id of the
    /// request it answers.
    /// </summary>
    public enum HostMessageId
    {
        Data_Transfer = 0x00,
        System_Information = 0x01,
        Get_PHY_PIB = 0x02,
        Get_MAC_PIB = 0x03,
        Set_Information = 0x04,
        ShutDown = 0x05,
        Setup_Alarm = 0x06,
        Alarm = 0x07,
        Network_Register = 0x08,
        Network_Unregister = 0x09,
        Network_Start = 0x0A,
        G3_Virtual_Mapping_Disconnection = 0x0B,
        Load_System_Config = 0x0C,
        Set_MAC_PIB = 0x0D,
        Clear_PHY_PIB = 0x0E,
        Clear_MAC_PIB = 0x0F,
        Attach = 0x10,
        Detach = 0x11,
        Path_Discovery = 0x12,
        Firmware_Upgrade = 0x13,
        Get_Info = 0x14,
        Firmware_Flash = 0x94,
        Firmware_Flash_Upload = 0x99,
        G3_Sniffer_Data = 0xC0,
        PRIME_Sniffer_Data = 0xC1,
        // A set-info request (PRIME PHY TX parameters among them) is answered under its id.
        PRIME_PHY_TX_PARAMETERS = Set_Information,
        // The status reply the channel analyzer waits for answers its load system config.
        Status_Reply = Load_System_Config
    }

    // The names other messages give the host message ids
    public enum iBaseHeader_Id
    {
        REQUEST_PHY_PIB = HostMessageId.Get_PHY_PIB,
        LOAD_SYSTEM_CONFIGURATION = HostMessageId.Load_System_Config
    }

    public enum HostMessageType
    {
        LoadSystemConfig_Request = HostMessageId.Load_System_Config
    }

    public enum DeviceMessageType
    {
        FirmwareUpgrade = HostMessageId.Firmware_Upgrade,
        FirmwareFlash = HostMessageId.Firmware_Flash
    }

    public enum MID_Message_Ids
    {
        FIRMWARE_UPGRADE_REQUEST = HostMessageId.Firmware_Upgrade
    }

    public enum Message_Type
    {
        Set_Info_Ind = HostMessageId.Set_Information
    }

    /// <summary>
    /// The TLV ids of a get-info request and its reply; the same numbers as Set_Info_TLV_Id.
    /// </summary>
    public enum Get_Info_TLV_Id : ushort
    {
        PRIME_PHY_TX = Set_Info_TLV_Id.PRIME_PHY_TX,
        PRIME_PHY_RX = Set_Info_TLV_Id.PRIME_PHY_RX,
        G3_PHY_TX = Set_Info_TLV_Id.G3_PHY_TX,
        G3_PHY_RX = Set_Info_TLV_Id.G3_PHY_RX,
        Vendor_Product_Id = Set_Info_TLV_Id.Vendor_Product_Id,
        Analyzer_TX_Parameters = Set_Info_TLV_Id.Analyzer_TX_Parameters,
        Analyzer_RX_Parameters = Set_Info_TLV_Id.Analyzer_RX_Parameters,
        G3_PHY_TX_Test = Set_Info_TLV_Id.G3_PHY_TX_Test,
        G3_PHY_RX_Test = Set_Info_TLV_Id.G3_PHY_RX_Test,
        TX_PHY_Attenuation_Gain = Set_Info_TLV_Id.TX_PHY_Attenuation_Gain,
        Firmware_CRC32 = 10,
        // Other names of the same TLVs
        PHY_TX_PARAMETERS = G3_PHY_TX,
        PHY_RX_PARAMETERS = G3_PHY_RX,
        PHY_TX_TEST_PARAMETERS = G3_PHY_TX_Test,
        PHY_RX_TEST_PARAMETERS = G3_PHY_RX_Test,
        G3_PHY_TX_Parameters = G3_PHY_TX,
        G3_PHY_Parameters = G3_PHY_RX,
        PHY_Parameters = G3_PHY_TX,
        P19012_TX_PHY_Parameters = G3_PHY_TX,
        P19012_PHYTX_GET = G3_PHY_TX,
        G3_PHY_RX_GET = G3_PHY_RX,
        P19012_RX_PHY_Parameters = G3_PHY_RX,
        G3_PHY_TX_TEST_GET = G3_PHY_TX_Test,
        G3_PHY_Test_TX_Parameters = G3_PHY_TX_Test,
        G3_PHY_RX_TEST_GET = G3_PHY_RX_Test,
        G3_PHY_Test_RX_Parameters = G3_PHY_RX_Test,
        Vendor_Product_TLV = Vendor_Product_Id,
        // The V5 PHY dialog reads the TX parameters under this name and the RX ones as G3_PHY_Parameters
        G3_Provisioning_Data = G3_PHY_TX
    }

    /// <summary>
    /// The type of a block of a load system config message.
    /// </summary>
    public enum LoadSystemConfigType : ushort
    {
        Port_Designation = 0x0000,
        System_Configuration = 0x0001,
        G3_Configuration = 0x0002,
        PHY_Configuration = 0x0003,
        MAC_Configuration = 0x0004,
        PRIME_LLC_Configuration = 0x0005,
        CL_IPv_Configuration = 0x0006,
        PLC_Lite_Address = 0x0007
    }

    // The u16 sub type that starts a firmware upgrade message
    public enum FirmwareMessageSubType : ushort
    {
        Invalid = 0,
        Preparation = 1,
        Data = 2,
        CRC = 3,
        Abort = 4
    }

    // Flag 0x08 of the PHY and configuration options
    public enum CoherentModulation
    {
        Off = 0,
        On = 1,
        // Other names (the dialogs and scripts)
        Disabled = Off, DISABLE = Off, COH_OFF = Off, OFF_COH = Off, Differential = Off, DQPSK = Off, TONE_MAP_REQUEST = Off,
        Enabled = On, ENABLE = On, COH_ON = On, ON_COH = On, Coherent = On, coherentDQPSK = On, APSK_SCHEME = On
    }

    // The G3 modulations, numbered as PLC_Message_Library.G3_ModulationType
    public enum G3_Modulation
    {
        ROBO = PLC_Message_Library.G3_ModulationType.ROBO,
        BPSK = PLC_Message_Library.G3_ModulationType.BPSK,
        QPSK = PLC_Message_Library.G3_ModulationType.QPSK,
        _8PSK = PLC_Message_Library.G3_ModulationType._8PSK,
        // The modulations coherent modulation applies to
        COHERENT_DBPSK = BPSK, Coherent = BPSK, coherentDQPSK = QPSK, Both = QPSK
    }

    // Flag 0x40 of the G3 PHY options
    public enum BandSelection
    {
        Cenelec = 0,
        FCC = 1,
        CENELEC = Cenelec, Cenelec_A_BAND = Cenelec, Cenelec_A_or_B = Cenelec, Low = Cenelec, LowTones = Cenelec,
        Cenelec_FCC_BAND = FCC
    }

    // Flag 0x01 of the RX options
    public enum AGC
    {
        Off = 0,
        On = 1,
        OFF = Off, AGC_OFF = Off, Disble = Off, No_Gain_Control = Off, Manual_AGFE_settings_for_AGC_loop = Off,
        ON = On, AGC_ON = On, Enable = On, enable = On, Continuous_Gain_Control = On
    }

    // Flag 0x04 of the RX options
    public enum BlockLevelInterLeaver
    {
        Off = 0,
        On = 1,
        Disabled = Off, Bypass = Off,
        ON = On, BLI_ON = On, BLI_PROCESSING_ON = On, Enable = On, Auto = On
    }

    public enum FEC
    {
        Off = 0,
        On = 1,
        NO_FEC = Off,
        FEC_ON = On
    }

    // Flag 0x01 of a G3 data transfer request
    public enum DiscoveryRoute
    {
        Disabled = 0,
        Enabled = 1
    }

    // Bit 7 of the flags of a G3 data transfer confirm or indication
    public enum Confirmation
    {
        Confirm = 0,
        Indication = 1,
        IndicationOnlyMode = Indication
    }

    // G3 segment control: last segment flag (0x01), contention control (0x04), channel access
    // priority (0x02)
    public enum LastSegmentFlag
    {
        Not_Last_Segment = 0,
        Last_Segment = 1
    }

    public enum ContentionControl
    {
        Contention_Allowed = 0x00,
        Contention_Free = 0x04
    }

    public enum ChannelAccessPriority
    {
        Normal = 0x00,
        High = 0x02
    }

    // IEEE 802.15.4 addressing modes of the frame control
    public enum AdrMode
    {
        NoAddress = 0,
        Short = 2,
        Extended = 3
    }

    public enum AddressMode : byte
    {
        NoAddressMode = 0,
        ShortAddressMode = 2,
        ExtendedAddressMode = 3
    }

    public enum G3_Neighbor_Table_AddressType
    {
        NT_ADDRESSTYPE_2 = 2,
        NT_ADDRESSTYPE_3 = 3
    }

    /// <summary>
    /// How Data_Transfer decodes message id 0: it is set by whoever starts the transfers.
    /// </summary>
    public enum DataTransferMode : ushort
    {
        Push_Mode_PRIME = 0,
        Push_Mode_G3 = 1,
        G3_Test_Mode = 2,
        MAC = 3,
        Channel_Analyzer = 4,
        // Other names: the families' push modes, and the 16-bit samples of the channel analyzer
        PRIME = Push_Mode_PRIME, AckOne = Push_Mode_PRIME,
        G3 = Push_Mode_G3, AckEach = Push_Mode_G3, Ethernet = Push_Mode_G3,
        uint16 = Channel_Analyzer
    }

    // The HCT connection of a G3 virtual mapping disconnection
    public enum HCT_ConnectionType : ushort
    {
        Data = 0,
        Diagnostic = 1
    }

    // The kind of a PRIME path discovery
    public enum DiscoverType : byte
    {
        Uplink = 0,
        Downlink = 1
    }

    // The alarm ids of the alarm TLVs
    public enum Alarms : ushort
    {
        IDIS_RF_RX_ERROR = 1
    }

    public enum AlarmState : byte
    {
        Alarm_Off = 0,
        ON = 1,
        DISABLED = 2
    }

    // Names that only the middleware attributes of some messages use
    public static class Fields
    {
        public const PLC_Attributes.MiddlewareDevices PLC_IP = PLC_Attributes.MiddlewareDevices.TCPIP;
        public const PLC_Attributes.MiddlewareDevices PLC_SERIAL = PLC_Attributes.MiddlewareDevices.Serial;
        public const PLC_Attributes.MiddlewareDevices PLC_CELLULAR = PLC_Attributes.MiddlewareDevices.Modem;
    }

    public enum DeviceSpecific : ushort
    {
        Get_PHY_TX_Config = 0x1021
    }

    public enum Load_System_Configuration_Bit : ushort
    {
        G3_Config = 0x1022
    }

    public enum GET_Parameter : ushort
    {
        GET_PHY_PIB = 0x1023
    }

    // The sizes of the fields of the PRIME MAC PIB tables
    public static class MID_Message
    {
        public const int UINT16_Length = 2;
    }

    public enum Analzer_Capture_Mode : ushort
    {
        Once = 0,
        Continuous = 1
    }
}
