namespace PLC_Host_Message_Library
{
    /// <summary>
    /// These values are sent as they are inside message fields, so they must not be renumbered.
    /// </summary>
    public enum QualityOfService
    {
        Standard_Priority = 0x00,
        Higher_Priority = 0x01
    }

    public enum PRM
    {
        On = 1,
        None = 0,
        PRM_OFF = None, PRM_00 = None
    }
    
    public enum ROBO
    {
        On = 1,
        Prime_Mode = 0,
        ROBO_OFF = Prime_Mode,
        // Chosen by the receiver
        Auto_Auto = 2,
        // Other names (the 013 PHY dialogs)
        ROBO_MODES = On, Block0_and_1_copy = On,
        // The bad-message dialog's name of the plain (not robust) mode
        BPSK = Prime_Mode,
        // The subband test windows' names of the RX ROBO processing
        None = Prime_Mode, ROBO_PROCESSING_ON = On,
        // The middleware's (002) names
        ON = On, Enable = On
    }

    public enum Security
    {
        Enabled = 1,
        Disabled = 0,
        SecurityEnabled = Enabled,
        SecurityDisabled = Disabled
    }

    /// <summary>
    /// Phase code: 0, 1 or 2 stand for 0, 120 and 240 degrees.
    /// </summary>
    public enum RelativePhase
    {
        _0 = 0x00,
        _120 = 0x01,
        _240 = 0x02
    }

    /// <summary>
    /// The attribute marks which modulations are PRIME-specific and which are valid only with ROBO
    /// on.
    /// </summary>
    public enum TX_Modulation_Type 
    {
        DBPSK = 0x00,
        [PRIME_Modulation_Data(Type="PRIME")]
            DQPSK = 0x01,
        [PRIME_Modulation_Data(Type = "PRIME")]
            D8PSK = 0x02,
        /// <summary>
        /// Description supplies the display text for this member.
        /// </summary>
        [PRIME_Modulation_Data(ROBO_Only = true, Description = "DBPSK 1/4 Rep")]
            DBPSK_Quarter_Repetition = 0x03,
        [PRIME_Modulation_Data(ROBO_Only = true, Description = "DBPSK 1/8 Rep")]
            DBPSK_Eighth_Repetition = 0x04

    }

    /// <summary>
    /// A separate numbering from TX_Modulation_Type; the two do not share codes.
    /// </summary>
    public enum P19012_Modulation
    {
        ROBO = 0x00,
        BPSK = 0x01,
        QPSK = 0x02,
        D8PSK = 0x03,
        QAM_16 = 0x04,
        SUPER_ROBO = 0x05
    }


    public enum ToneMapRequestMode //  used for tonemap request intial packet data
    {
        NonDesignated = 0x00,
        ToneMapRequestMode = 0x01,
        // Other names (the dialogs and scripts)
        Disabled = NonDesignated, OFF = NonDesignated, TMR_DISABLE = NonDesignated, STANDARD = NonDesignated,
        Calculated = NonDesignated, Not_Required = NonDesignated,
        Enabled = ToneMapRequestMode, ON = ToneMapRequestMode, ACTIVE = ToneMapRequestMode,
        TMR_ENABLE = ToneMapRequestMode, TMR_1 = ToneMapRequestMode
    }

    public enum ResetType
    {
        Soft_Reset = 0x00,
        Soft_Shutdown = 0x01,
        SOFTWARE_RESET = Soft_Reset,
        // A reset that clears what the modem keeps
        ResetNVM = 0x02, CLEAR = ResetNVM,
        // Other names (the 013 scripts and dialogs): a restart, and the defaults back
        Soft = Soft_Reset, PLC_RESET = Soft_Reset, HardReset = Soft_Reset, LOAD_DEFAULT_SETTINGS = ResetNVM,
        Hard = Soft_Reset, Software_device_reset = Soft_Reset,
        // The middleware's (002) names
        WARM_RESET = Soft_Reset
    }

    public enum PRIME_PushMode  // used for data field in DL Push Data, etc
    {
        DataTransferRequest = 1,
        DataTransferConfirm = 2,
        DataTransferIndication = 3,
        // What the host sends, and how the modem hands it to the peer's host
        Push = DataTransferRequest,
        Messaging = DataTransferIndication, Transfer = DataTransferIndication
    }

    /// <summary>
    /// Values run 0 to 9 by implicit order, so new members must be appended at the end.
    /// </summary>
    public enum Set_Info_TLV_Id // used to identify the TLV in a Set Info message
    {
        PRIME_PHY_TX = 0,
        PRIME_PHY_RX,
        G3_PHY_TX,
        G3_PHY_RX,
        Vendor_Product_Id,
        Analyzer_TX_Parameters,
        Analyzer_RX_Parameters,
        G3_PHY_TX_Test,
        G3_PHY_RX_Test,
        TX_PHY_Attenuation_Gain
    }

    /// <summary>
    /// The codes are not contiguous; 1 to 8 are not defined here.
    /// </summary>
    public enum UploadStatus
    {
        OK = 0,
        No_Firmware_Loaded = 9,
        End_Of_Firmware = 10,
        Out_Of_Range = 11,
        upload_success = OK,
        invalid_page = No_Firmware_Loaded,
        upload_last_packet = End_Of_Firmware,
        page_out_of_range = Out_Of_Range
    }

}
