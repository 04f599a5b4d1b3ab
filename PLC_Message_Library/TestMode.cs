namespace PLC_Message_Library
{
    // The PRIME TX-RX Control Flags
    // Turn TX and RX test mode off and on 
    public enum PRM_Mode { Off = 0x00,On = 0x01, Disable = Off, Enable = On,
                           OnDemand_PRM = On, False = Off, True = On};
    /// <summary>
    /// Each step is 3 dB, so the gain is value * 3 dB, for example 0x05 gives 15 dB, with 0x07 (21
    /// dB) as the highest value.
    /// </summary>
    public enum RX_GAIN {m0dB = 0x00, _0_dB = 0x00, _3_dB = 0x01 ,_6_dB = 0x02, _9_dB = 0x03, _12_dB = 0x04, _15_dB = 0x05, _18_dB = 0x06, _21_dB = 0x07,
                         // No fixed gain: the AGC sets it
                         Gain_Auto = m0dB,
                         // The middleware's (002) name
                         Normal = m0dB};
    
    // The transmitter output dB range, depending on the product 
    public enum TransmitLevelDB 
    {
        /// <summary>
        /// PRIME and Flex members use 3 dB steps from 0 to 7, while G3 members are a plain index
        /// from 0 to 0x20.
        /// </summary>
        [PLC_Attributes.MessageData("PRIME", "FLEX LITE", "Flex")]
        _0_dB = 0x00, 
        [PLC_Attributes.MessageData("PRIME", "FLEX LITE", "Flex")]
        _3_dB = 0x01,
        [PLC_Attributes.MessageData("PRIME", "FLEX LITE", "Flex")]
        _6_dB =0x02, 
        [PLC_Attributes.MessageData("PRIME", "FLEX LITE", "Flex")]
        _9_dB =0x03,
        [PLC_Attributes.MessageData("PRIME", "FLEX LITE", "Flex")]
        _12_dB =0x04, 
        [PLC_Attributes.MessageData("PRIME", "FLEX LITE", "Flex")]
        _15_dB =0x05, 
        [PLC_Attributes.MessageData("PRIME", "FLEX LITE", "Flex")]
        _18_dB =0x06, 
        [PLC_Attributes.MessageData("PRIME", "FLEX LITE", "Flex")]
        _21_dB =0x07,
        /// <summary>
        /// Values 0 to 7 alias the dB members above, so the product tag, not the number, decides
        /// which name applies. Name lookups on 0 to 7 are ambiguous.
        /// </summary>
        [PLC_Attributes.MessageData("G3")]
        _0 = 0x00,
        [PLC_Attributes.MessageData("G3")]
        _1 = 0x01,
        [PLC_Attributes.MessageData("G3")]
        _2 = 0x02,
        [PLC_Attributes.MessageData("G3")]
        _3 = 0x03,
        [PLC_Attributes.MessageData("G3")]
        _4 = 0x04,
        [PLC_Attributes.MessageData("G3")]
        _5 = 0x05,
        [PLC_Attributes.MessageData("G3")]
        _6 = 0x06,
        [PLC_Attributes.MessageData("G3")]
        _7 = 0x07,
        [PLC_Attributes.MessageData("G3")]
        _8 = 0x08,
        [PLC_Attributes.MessageData("G3")]
        _9 = 0x09,
        [PLC_Attributes.MessageData("G3")]
        _10 = 0x0A,
        [PLC_Attributes.MessageData("G3")]
        _11 = 0x0B,
        [PLC_Attributes.MessageData("G3")]
        _12 = 0x0C,
        [PLC_Attributes.MessageData("G3")]
        _13 = 0x0D,
        [PLC_Attributes.MessageData("G3")]
        _14 = 0x0E,
        [PLC_Attributes.MessageData("G3")]
        _15 = 0x0F,
        [PLC_Attributes.MessageData("G3")]
        _16 = 0x10,
        [PLC_Attributes.MessageData("G3")]
        _17 = 0x11,
        [PLC_Attributes.MessageData("G3")]
        _18 = 0x12,
        [PLC_Attributes.MessageData("G3")]
        _19 = 0x13,
        [PLC_Attributes.MessageData("G3")]
        _20 = 0x14,
        [PLC_Attributes.MessageData("G3")]
        _21 = 0x15,
        [PLC_Attributes.MessageData("G3")]
        _22 = 0x16,
        [PLC_Attributes.MessageData("G3")]
        _23 = 0x17,
        [PLC_Attributes.MessageData("G3")]
        _24 = 0x18,
        [PLC_Attributes.MessageData("G3")]
        _25 = 0x19,
        [PLC_Attributes.MessageData("G3")]
        _26 = 0x1A,
        [PLC_Attributes.MessageData("G3")]
        _27 = 0x1B,
        [PLC_Attributes.MessageData("G3")]
        _28 = 0x1C,
        [PLC_Attributes.MessageData("G3")]
        _29 = 0x1D,
        [PLC_Attributes.MessageData("G3")]
        _30 = 0x1E,
        [PLC_Attributes.MessageData("G3")]
        _31 = 0x1F,
        /// <summary>
        /// Index 32 is the highest G3 level; no value above 0x20 is defined.
        /// </summary>
        [PLC_Attributes.MessageData("G3")]
        _32 = 0x20,
        // The panels' names: full level, and the raw levels the PHY tests use
        TransmitLevel_100 = _0_dB, TX_LEVEL_RESERVED_0 = _0_dB, dbMin2 = 0x02, dbMin8 = 0x08,
        // 6 dB below full level (the bad-message dialog)
        MINUS_6_DB = _6_dB
    };
// The Signal to Noise Ratio available for different involved error correcting code types 
public enum SNR {_0_dB = 0x00,_3_dB = 0x01,_6_dB = 0x02,_9_dB = 0x03,_12_dB = 0x04,_15_dB = 0x05,_18_dB = 0x06,_21_dB = 0x07};

// The flags available to set subbands indicator for signal strength to RSSI 
public enum SubbandIndicator {On = 0x01, Off = 0x00, Enabled = On, Disabled = Off};
/// <summary>
/// Each step adds 2 dBuV from 70, for example 0x0F = 70 + 15 * 2 = 100 dBuV.
/// </summary>
public enum RSSI{ _70_dBuV = 0x00,_72_dbuV = 0x01, _74_dbuV = 0x02, _76_dbuV = 0x03, _78_dbuV = 0x04, _80_dbuV = 0x05, _82_dbuV = 0x06, _84_dbuV = 0x07, _86_dbuV = 0x08,
                 _88_dbuV = 0x09,_90_dbuV = 0x0A, _92_dbuV = 0x0B, _94_dbuV = 0x0C, _96_dbuV = 0x0D, _98_dbuV = 0x0E, _100_dbuV = 0x0F};

// write "PHY" mode 
public enum PHYMode {Prime = 0x00, ROBO = 0x01, HighRate = ROBO,
                     // bit 0 of the PRIME PHY configuration
                     G3 = 0x00, PRIME = 0x01,
                     // The middleware's (002) names
                     PRIME_8595 = Prime, PRIME_8595_ROBO = ROBO,
                     // the ROBO box of the PRIME configuration dialog
                     False = Prime, True = ROBO};

// If the device can lett the PHY go idle to conserve power....  
public enum PHY_SuspendMode {Normal = 0x00, Suspended = 0x01};

public enum TestMode {Disabled = 0x00, Enabled = 0x01, Inactive = Disabled, Default = Disabled, Active = Enabled, CORE_STATIC = Enabled, PHY_TX = Enabled,
                      TX_Enabled = Enabled, RX_Enabled = Enabled,
                      G3_TX_TEST_MODE_DISABLED = Disabled, G3_TX_TEST_MODE_ENABLED = Enabled,
                      // The subband test windows' names: intermittent test PPDUs sent, received PPDUs counted
                      Intermittent_G3 = Enabled, ATTENUATION_TEST = Enabled, NON_ATTENUATION_TEST = Disabled};

// The PHY test's data patterns (as the G3 PHY dialogs number them): the user gives the byte of the static one
public enum DataPatternType {USER = 0x01};
}
