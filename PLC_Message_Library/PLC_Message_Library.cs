using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Message_Library
{
    #region Enumerations

    /// <summary>Represents the state of device configuration.</summary>
    public enum DeviceMode : int
    {
        #region Members

        /// <summary>Device is operating in normal mode.</summary>
        Normal = 0,
        NonCoordinator = Normal,

        /// <summary>Device is operating in MAC layer debug mode.</summary>
        MAC = 1,

        /// <summary>Device is operating in LLC layer debug mode.</summary>
        LLC = 2,

        /// <summary>Device is operating in Point to Point mode.</summary>
        Point_To_Point = 3,

        /// <summary>Device is in MAC State Machine Debug mode.</summary>
        MAC_No_AppEmu = 4,

        /// <summary>Device is in PHY Debug mode.</summary>
        PHY = 5,

        /// <summary>This has previously been used with the PLM device, but is no moe used. At that time there was no indication wether endpoints was configured correctly as the device firmware could not be upgraded to its correct state.</summary>
		SNIFFER = 6,

        /// <summary>G3 Embedded Ethernet NCP mode.</summary>
        [MessageData(new string[] { "G3" })]
        G3_Embedded_App_EMU = 7,

        /// <summary>G3 serial based EMU mode.</summary>
        [MessageData(new string[] { "G3" })]
        G3_uIP = 8,

        /// <summary>In Analyzer mode the device will produces PHY Rx Indications at the serial port in the response to any detected transmissions.
        ///     No functionality at the MAC or PHY layer is affected.
		///     If the protocol type is FlexOFDM, switching to Analyzer Mode will automatically switch the protocol type to FlexOFDM Lite. </summary>
		[MessageData(new string[] { "Analyzer" })]
        Analyzer_RX = 9,

        /// <summary>In Analyzer mode the device will produce Basic Tx Report at the serial port in the response to any transmissions.
		///     Promiscuous mode is required to be enabled in order to receive PHY Rx Indications.
		///     No functionality at the MAC or PHY layer is affected. </summary>
		[MessageData(new string[] { "Analyzer" })] Analyzer_TX = 10,

		/// <summary>In Analyzer mode the device will produce Waveform Metrics at the serial port in the response to any transmissions.
		///     Sniffer mode is required to be enabled in order to receive PHY Rx Indications.
		///     No functionality at the MAC or PHY layer is affected.
		///     Waveform metrics can only be enabled if an analyzer mode is enabled.</summary>
		[MessageData(new string[] { "Analyzer" })] Analyzer_TX_Waveform = 11,

        /// <summary>The channel analyzer's modes: it sends a chirp for a receiver test, it captures the
        ///     line's samples, or it sends the custom waveform flashed to it.</summary>
        [MessageData(new string[] { "Analyzer" })] RX_Performace_Test = 12,
        [MessageData(new string[] { "Analyzer" })] Channel_Analyzer = 13,
        [MessageData(new string[] { "Analyzer" })] Channel_Analyzer_Custom_Waveform = 14,

        // Other names of these modes (the 013 configuration dialogs and PHY tests)
        Magnet_Control = Normal, Service_Node = Normal, DEBUG = MAC, Sniffer = SNIFFER,
        Is_Root = Point_To_Point, NETWORK_MODE_POINT_TO_POINT = Point_To_Point, POINT_TO_POINT = Point_To_Point,
        Is_Coordinator = MAC_No_AppEmu, Base_Node = MAC_No_AppEmu, G3_COORDINATOR = MAC_No_AppEmu,
        Is_Coordinator_Host = G3_Embedded_App_EMU,
        // Network modes the PHY tests check for, with no other number in this list
        Repeater = 15, DeviceRepeater = Repeater, DeviceProxy = 16, NETWORK_MODE_STAR = 17,
        // The firmware images the middleware (002) switches a G3 modem to
        PRIME_BOOTLOADER = 18, PRIME_PRODUCTION = 19, P1901_2_PRODUCTION = 20, FLEX_OFDM_PRODUCTION = 21
        #endregion

    }

    /// <summary>Defines whether an option is set manually or automatically.</summary>
    public enum AutoMode : int
    {
        /// <summary>Manual mode.</summary>
        Manual = 0,

        /// <summary>Automatic Mode.</summary>
        Automatic = 1,
        Auto = Automatic,
        On = Automatic,
        FullyAutomatic = Automatic,
        // Other names (the 013 dialogs)
        Auto_Off = Manual, Standard = Manual, AutoModeWithConfig = Automatic, COORD_START_G3 = Automatic,
        // The middleware's (002) names
        MODE_1 = Automatic, Non_Auto = Manual,
        // the PRIME configuration dialog's names
        False = Manual, True = Automatic
    }

    /// <summary>This is an enumeration of the different variations of the blob message defined for the G3 protocol.</summary>
    public enum BlobId : int
    {
        /// <summary>Configure Blob Message Id</summary>
        Configure = 0,
        /// <summary>Firmware Status blob message Id</summary>
        FW_UpgradeStatus = 1,

        /// <summary>DMEM blob message Id</summary>
        DMEM_DataBlob = 2,

        /// <summary>PMEM blob message Id</summary>
        PMEM_DataBlob = 3,

        /// <summary>Extension to the Blob message, providing stronger type checking</summary>
        AddressedDataBlob = 4
    }

    /// <summary>
    /// Protocol family a device reports, compared against BaseMessage.PLC_Type to choose how some
    /// fields are printed. Values are explicit because they travel as raw numbers; reordering
    /// members would change what a received byte means.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Sits at 0xFF rather than 0 so that an unset or unrecognised type can never collide with
        /// a real protocol value.
        /// </summary>
        Invalid_Type = 0xFF,

        PRIME_LLC_Convergence = 0x01,
        PRIME_IP_Convergence = 0x02,
        /// <summary>
        /// Only this member is tested by PHY_Parameters.ToString, which reinterprets the modulation
        /// field as G3_ModulationType when the device is G3.
        /// </summary>
        G3 = 0x3,
        Flex = 0x4,
        FLEX_Lite = 0x5,
        FLEX_OFDM = 0x6,
        CHANNEL_ANALYZER = 0x7,
        P1901_2 = 0x8,
        PRIME_DC = 0x9,
        P19012 = P1901_2,
        LITE = FLEX_Lite,
        None = Invalid_Type,
        // The device with the IP convergence layer
        PLC_IP_Device = PRIME_IP_Convergence,
        // The G3 modem whose PHY TX parameters Set_Information decodes
        PL360 = G3,
        // Device models some messages tell apart
        ATPL230 = 0x20,
        FLEX_190 = 0x22,
        PLT2010US = 0x23,
        PLT2020EU = 0x24,
        PLT2020US = 0x25,
        S5500 = 0x26,
        // Device models the message editor takes as PRIME (the first four) or P1901.2
        CENELEC_A = 0x27,
        FCC = 0x28,
        DTRU = 0x29,
        M61G = 0x2A,
        ITU_T = 0x2B,
        TARU = 0x2C,
        // The names the main window's panels test for the families
        CLEAR_TYPE = G3, CLEAR_RT_TYPE = G3, G3_PLC = G3, G3_Bootloader = G3, TS1_G3 = G3, STA_G3 = G3, CCO_G3 = G3,
        G3_Collector = G3, G3_SmartGrid = G3,
        CLEAR_LITE_TYPE = FLEX_Lite, LITE_PLC = FLEX_Lite, FLEX_LITE = FLEX_Lite, STA_PRIME_LITE = FLEX_Lite,
        P1901_PHY = P1901_2,
        YODA_PRIME_IP = PRIME_IP_Convergence, YODA_PRIME_Serial = PRIME_LLC_Convergence,
        // Device models the panels tell apart, of no family here
        SM100 = 0x2D,
        SM200 = 0x2E,
        HYBRID = 0x2F,
        PRIME_PHY = 0x30,
        PRIME_PHY_1 = 0x31,
        // Other names of the G3 and FLEX OFDM modems (the 013 dialogs)
        DEVICE_G3_CBX = G3, Jupiter = G3,
        FXM = FLEX_OFDM, PLC_G3_FLEX_OFDM = FLEX_OFDM, PLC_Device_FlexOFDM = FLEX_OFDM, DEVICE_OFDM_PLC = FLEX_OFDM,
        // The subband test windows' names of the G3 modem and of the hybrid (PLC and RF) one
        _G3 = G3, CARRIER_G3 = G3, _G3_Hybrid = HYBRID, CARRIER_RF = HYBRID,
        // The middleware's (002) names: the G3 dongle, the PRIME (SPEC) modem addressed by its EUI, and a model of no family here
        G3Dongle = G3, SPEC = PRIME_LLC_Convergence, PRIME_FLEX_OFDM = FLEX_OFDM, P2 = 0x32,
    }
    #endregion
}
