namespace PLC_Message_Library
{
    // This enum defines the lengths expected for different diagnostic messages
    public enum DiagMessageLengths
      {
      /// <summary>
      /// Zero marks a message with no fixed length, shared by DataTransfer, FirmwareFlash and
      /// EventLoggerOutput, so zero cannot be used as a "known length" test.
      /// </summary>
      DataTransfer = 0,
      SystemInformation = 42,
      GetPhyPib = 2,
      GetMacPib = 3,
      LinkQualityControl = 6,
      /// <summary>
      /// LinkQualityReport has one message ID (129) but four lengths, 112, 124, 136 and 116, so the
      /// length alone selects the report variant.
      /// </summary>
      LinkQualityReport_00 = 112,
      LinkQualityReport_01 = 124,
      LinkQualityReport_02 = 136,
      LinkQualityReport_03 = 116,
      ChannelSynchronizationStatus = 20,
      SetupEstimationPeriod = 11,
      PHYParameters = 26,
      Set_TX_PHY_Parameters = 6,
      Set_RX_PHY_Parameters = 4,
      Set_PHY_TX_Test_Mode = 16,
      Set_PHY_RX_Test_Mode = 6,
      /// <summary>
      /// MAC_Command and SetHardwareRevision carry their message ID values (147, 149) as lengths;
      /// check these before relying on them as byte counts.
      /// </summary>
      MAC_Command = 147,
      FirmwareFlash = 0, // Not specified
      FirmwareFlashUpload = 4,
      FirmwareFlashReply = 8,
      SetHardwareRevision = 149,
      ReadBlob = 8,
      WriteBlob = 8,
      DiagnosticStatus = 2,
      EventLoggerOutput = 0,
      EventLoggerControl = 1,
      Set_PHY_SuspendMode = 2,
      /// <summary>
      /// InvalidMessage is 255 here and 0xFF in DiagMessageId, so both enums share the same
      /// sentinel value.
      /// </summary>
      InvalidMessage = 255,
      }
    
    // A list of the diagnostic message IDs for the PLC library
    public enum DiagMessageId
       {
       /// <summary>
       /// Members mirror DiagMessageLengths by name, so a name lookup between the two enums only
       /// works if new entries are added to both with identical spelling.
       /// </summary>
       DataTransfer = 0,
       SystemInformation = 1,
       GetPhyPib = 2,
       GetMacPib = 3,
       LinkQualityControl = 128,
       Link_Quality_Control = LinkQualityControl,
       LinkQualityReport = 129,
       ChannelSynchronizationStatus = 130,
       SetupEstimationPeriod = 133,
       PHYParameters = 138,
       Set_TX_PHY_Parameters = 139,
       Set_RX_PHY_Parameters = 140,
       PHY_TX_PARAMS = Set_TX_PHY_Parameters, PHY_RX_PARAMS = Set_RX_PHY_Parameters,
       Set_PHY_TX_Test_Mode = 141,
       Set_PHY_RX_Test_Mode = 142,
       MAC_Command = 147,
       /// <summary>
       /// FirmwareFlash (148) and FirmwareUpload (153) are separate IDs, while the length table
       /// uses FirmwareFlashUpload and FirmwareFlashReply, so these names do not pair up.
       /// </summary>
       FirmwareFlash = 148, // Firmare Upgrade Start Message from DiagSvc
       SetHardwareRevision = 149,
       ReadBlob = 150,
       Read_Blob_Request = ReadBlob,
       WriteBlob = 151,
       Set_PHY_SuspendMode = 152,
       FirmwareUpload = 153, // Firmware Upgrade Download Message from DiagSvc
       /// <summary>
       /// IDs from 0xA4 upward have no entry in DiagMessageLengths.
       /// </summary>
       EventLoggerOutput = 0xA4,
       EventLoggerControl = 0xA8,
       ChannelAnalyzerDataUpload = 0xB0,
       ChannelAnalyzerStartWaveForm = 0xB1,
       ChannelAnalyzerStopWaveForm = 0xB2,
       Sniffer_G3_DataIndication = 0xC0,
       PD_DATA_IND = Sniffer_G3_DataIndication,
       Sniffer_PRIME_DataIndication = 0xC1,
       InvalidMessage = 0xFF
       }

    // The names some diagnostic messages give their DiagMessageId
    public enum MsgId
       {
       Diag_Estimation_Period_Report = DiagMessageId.SetupEstimationPeriod,
       Diag_PHY_Parameters_Report = DiagMessageId.PHYParameters,
       Diag_Set_PHY_SuspendMode = DiagMessageId.Set_PHY_SuspendMode,
       Diag_LogEvent = DiagMessageId.EventLoggerControl
       }
    
    // The name a host message gives its id
    public enum MessageId
       {
       SetParm = PLC_Host_Message_Library.HostMessageId.Set_MAC_PIB
       }

    // G3 PHY Modulation Modes
    public enum G3_ModulationType { ROBO, BPSK, QPSK, _8PSK };

    // IP version flag
    public enum IPFlag { IPv4 = 0, IPv6 = 1, IPV6 = IPv6, IPv6Static = IPv6 };

    // The PRIME Modulation Types 
    public enum ModulationType { DBPSK, 
       /// <summary>
       /// The attribute applies to the member below it, so DBPSK carries no product tag and DQPSK
       /// is tagged for PRIME and Flex Lite.
       /// </summary>
       [PLC_Attributes.MessageData( "PRIME", "Flex Lite" )]
       DQPSK, 
       [PLC_Attributes.MessageData( "PRIME" )]
       D8PSK, 
       [PLC_Attributes.MessageData( "PRIME", "Flex", "Flex Lite" )]
       DBPSK_Quarter_Repetition, 
       [PLC_Attributes.MessageData( "PRIME", "Flex", "Flex Lite" )]
       DBPSK_Eighth_Repetition,
       // G3 PHY Modulation Modes
       [PLC_Attributes.MessageData("G3")]
       G3_ROBO = 0, 
       [PLC_Attributes.MessageData("G3")]
       G3_BPSK = 1, 
       [PLC_Attributes.MessageData("G3")]
       G3_QPSK = 2, 
       [PLC_Attributes.MessageData("G3")]
       G3_8PSK = 3,
       DBPSK_1_4_REPETITION = DBPSK_Quarter_Repetition, DBPSK_1_8_REPETITION = DBPSK_Eighth_Repetition};
    
     // The PRIME Bit Flags available by RevisionID
     public enum PHY_Flags {FEC_ON = 0x0001, 
                            AGC_ON = 0x0002,
                            TX_TEST_MODE_ON = 0x0004,
                            RX_TEST_MODE_ON = 0x0008,
                            SWEEP_MCS= 0x0010,
                            SWEEP_PPDU_LENGTH= 0x0020,
                            CONTINUOUS = 0x0040,
                            TX_ROBO_Mode = 0x0080,
                            RX_ROBO_Mode = 0x0100,
                            PRM_OR_TMR = 0x0200,
                            TX_TONE_MASK_ENABLED = 0x0400,
                            RX_TONE_MASK_ENABLED = 0x0800,
                            COHERENT_MODULATION_ENABLED =0x1000,
                            ZERO_CROSSING_ENABLED = 0x2000,
                            CENELEC_FCC_BAND_ENABLED = 0x4000,
                            // The PHY tests' names; the ones with no bit in the 16-bit word
                            // here take the next free bit
                            REPEAT_MESSAGE = CONTINUOUS,
                            CLIPPING = 0x8000, MODIFY_PA = 0x10000, NN = 0x20000, RootDecodeLevel = 0x40000,
                            // Other names (the 013 PHY dialogs and test controls)
                            TEST_ENABLED = TX_TEST_MODE_ON, SWEEP_PPDU = SWEEP_PPDU_LENGTH, CONTINUOUS_TX = CONTINUOUS,
                            ZERO_CROSSING = ZERO_CROSSING_ENABLED, TxTone = PRM_OR_TMR, CoherentModulation = COHERENT_MODULATION_ENABLED,
                            // The PRIME and FLEX LITE PHY dialogs' names; the LITE's test-mode update
                            // has no bit of its own here
                            ROBO = TX_ROBO_Mode, PRM = PRM_OR_TMR, FEC_ENABLE = FEC_ON, Enable_FEC = FEC_ON, Enable_ROBO = TX_ROBO_Mode,
                            Enable_AGC = AGC_ON, Enable_Tones = TX_TONE_MASK_ENABLED, Update_Test_Mode = 0x80000,
                            // The middleware's (002) names
                            FEC = FEC_ON, TX_PRM = PRM_OR_TMR
	                       };
                           
     /// <summary>
     /// The TX and RX subsets keep the same bit positions as PHY_Flags, so a value can be cast
     /// between them without remapping.
     /// </summary>
     public enum PHY_TX_Flags {FEC_ON = 0x0001, 
	                            TX_ROBO_Mode = 0x0080,
                                PRM_OR_TMR = 0x0200,
                                TX_TONE_MASK_ENABLED = 0x0400,
                                COHERENT_MODULATION_ENABLED =0x1000,
                                ZERO_CROSSING_ENABLED = 0x2000,
                                CENELEC_FCC_BAND_ENABLED = 0x4000,
                                // The panels' names; those with no other name take free bits
                                PHY_TX_FLAG_FEC_ENABLED = FEC_ON, PHY_TX_FLAG_ROBO_MODE = TX_ROBO_Mode,
                                PHY_TX_FLAG_PRM_MODE = PRM_OR_TMR, TX_FEC_ENABLED = FEC_ON, TX_PRM_ENABLED = PRM_OR_TMR,
                                RootDecode = 0x0002, TxEnable = 0x0004, TxScrambling = 0x0008,
                                HIGH_CARRIERS_NOTCHED = 0x0010, DO_NOT_CACHE = 0x0020,
                                TxTone = PRM_OR_TMR, CoherentModulation = COHERENT_MODULATION_ENABLED,
                                FEC_ENABLE = FEC_ON, ROBO = TX_ROBO_Mode, PRM = PRM_OR_TMR, Enable_FEC = FEC_ON, Enable_ROBO = TX_ROBO_Mode,
                                Update_Test_Mode = 0x80000,
                                // The middleware's (002) names
                                FEC = FEC_ON, TX_PRM = PRM_OR_TMR
	                           };
                               
     public enum PHY_RX_Flags {AGC_ON = 0x0002,
                               RX_TEST_MODE_ON = 0x0008,
                               /// <summary>
                               /// RX_ROBO_MODE differs in case from RX_ROBO_Mode in PHY_Flags, so
                               /// name-based conversion between the enums fails for this bit.
                               /// </summary>
                               RX_ROBO_MODE = 0x0100,
                               RX_TONE_MASK_ENABLED = 0x0800,
                               COHERENT_MODULATION_ENABLED =0x1000,
	                           CENELEC_FCC_BAND_ENABLED = 0x4000,
                               // The panels' names; those with no other name take free bits
                               PHY_RX_FLAG_ROBO_MODE = RX_ROBO_MODE, PHY_RX_FLAG_AGC = AGC_ON,
                               RX_PHY_ROBO = RX_ROBO_MODE, RX_PHY_AGC_ON = AGC_ON, RX_Enable = RX_TEST_MODE_ON,
                               NN = 0x0001, RootDecodeLevel = 0x0004, CHECK_DATA = 0x0010, CHECK_CRC = 0x0020,
                               // The FEC bit of PHY_Flags, and the other names of the 013 PHY dialogs;
                               // swap has no bit of its own
                               FEC_On = 0x0001, Swap_On = 0x0000,
                               AGCOn = AGC_ON, TestMode = RX_TEST_MODE_ON, CoherentModulation = COHERENT_MODULATION_ENABLED,
                               USE_AGC = AGC_ON, ROBO = RX_ROBO_MODE, Enable_AGC = AGC_ON, Enable_ROBO = RX_ROBO_MODE,
                               // The middleware's (002) names
                               AGC = AGC_ON
                               };

    // The Message origination sequences available in protocol header fields
    public enum Origin {Host = 0x01, Device = 0x00, Either = 0x63,
                        // Other names of the two directions (only bit 0x80 goes on the wire)
                        HostSystem_DTE = Host, External_Host = Host, host = Host, ADP = Host, BPL = Host,
                        PLC = Device, PLC_device = Device, device = Device, MASTER = Device, PC = Device, BUE = Device,
                        // Any origin, as message waits take it
                        ANY = Either, NotSet = Either,
                        // The panels' names for the device's replies
                        PLC_Device = Device, HOST = Either, Host_Originated = Either, SM = Either,
                        _PLC = Device, BOTH = Either, PlcHost = Either,
                        MSG_ORIGIN_DEVICE = Device, FromPLC = Device, Plc = Device,
                        // From the host up to the modem (TunTap script)
                        Up = Host};


    // The Message reply types
    public enum Reply {Diag_Message_Reply_Expected = 0x00, 
                       Diag_Message_End_Of_Sequence = 0x01, 
                       Host_Message_No_Acknowledgement_Req = 0x00, 
                       Host_Message_Acknowledgement_Req = 0x01,
                       // Other names: 0 (no 0x40 bit) where a reply is asked for, 1 where none is
                       Request = 0x00, RESPONSE_EXPECTED = 0x00, Is_Message = 0x00, Host = 0x00, Reply = 0x00,
                       NA = 0x01, None = 0x01, No = 0x01, No_Response = 0x01, IsNotReply = 0x01, MessageOnly = 0x01,
                       UnSolicited = 0x01, Confirm = 0x01, CONFIRM = 0x01, NACK = 0x01,
                       NoReplyNeeded = 0x01 }; 

    // How System Information contents affect network registration
    public enum NetworkRegistrationType { Automatic = 0x00, Register_To_SNA = 0x01, Register_To_EUI48 = 0x02 };
    
    // Is the device set up as a Pan coordinator?
    public enum PanCoordinator { Not_Pan_Coordinator = 0x00, Pan_Coordinator = 0x01 };

    // Flash Commands and Responses
    public enum Port {SCI_A = 0x00, SCI_B = 0x01,
                      // A port flag set in the system information
                      Enable = SCI_B, PLC = SCI_B, UDP = SCI_B,
                      // The port the host's messages go on (the DefaultSCIPort setting)
                      Message_Port = SCI_B,
                      DEFAULT = SCI_A, SERIAL_PORT = SCI_A,
                      // The subband test windows' names
                      SCIA = SCI_A, SCIB = SCI_B,
                      // The middleware's (002) names: the user's (local) port and the backplane, and no port yet
                      PORT_A = SCI_A, PORT_B = SCI_B, Local = SCI_A, BackPlane = SCI_B, Invalid = 0xFF};
    /// <summary>
    /// Index counts run from Min to Max (1 to 0xFFFD); 0x0000, 0xFFFE and 0xFFFF are reserved as
    /// terminators, so a page index must never reach them.
    /// </summary>
    public enum FlashStatus { BOF = 0x00,    // Terminator to infer page is blank
                                      EOF = 0xFFFE,   // Terminator to indicate template is done
                                      Abort = 0xFFFF, // Terminator to indicate something went wrong
                                      Min = 0x0001,   // Lowest index count
                                      Max = 0xFFFD,   // Highest index count
                                      };             
    public enum PayloadType { SREC, Binary, Raw, RFD_FPGA_CODE, WAVEFORM, FIRMWARE_FLASH_DATA = SREC, FIRMWARE_FLASH_BIN_DATA = Binary };

    // Statistics Mask Options
    public enum MAC_Default_ARQ { Disabled = 0x00, Enabled = 0x01, ON = Enabled, On = Enabled, ARQ_On = Enabled,
                                 Default_ARQ_Disabled = Disabled, Default_ARQ_Enabled = Enabled, False = Disabled, True = Enabled};
    /// <summary>
    /// These two masks use the same 0 and 1 encoding but are separate types, so they cannot be
    /// mixed without a cast.
    /// </summary>
    public enum MAC_Default_PAC {Disabled = 0x00, Enabled = 0x01, ON = Enabled, On = Enabled, PAC_On = Enabled,
                                 Default_PAC_Disabled = Disabled, Default_PAC_Enabled = Enabled, False = Disabled, True = Enabled};

    // An on/off field of the system information as a number (the PRIME configuration dialog)
    public enum DefaultEnum { False = 0x00, True = 0x01 };

    // Diagnostic Status Codes
	public enum StatusCode
    {  
      Success = 0x0000,
      SUCCESS = Success,
      GENERAL_SUCCESS = Success,
      OK = Success, STATUS_SUCCESS = Success, STATUS_OK = Success,
      Status_OK = Success,
      Invalid_Parameter = 0x0002,
      Message_Field_Error = Invalid_Parameter,
      Feature_Unsupported = 0x0003,
      Payload_CRC_Error = 0x0004,
      NO_EEPROM = 0x0005,
      Header_CRC_Error = 0x0006,
      Invalid_Handle = 0x0007, 
      Invalid_Format = 0x0008, 
      Rpy_Not_Blocked = 0x000A,
      Invalid_Message_Length = 0x000B,
      /* adp status codes */
      Invalid_IPv6_Frame = 0x0084,
      Invalid_Request = 0x0085,
      No_Key = 0x0086,
      Bad_CCM_Output = 0x0087,
      Route_Error = 0x0088,
      BT_Table_Full = 0x0089,
      Frame_Not_Buffered = 0x008A,
      ADP_Index_Past_End_Of_Array = 0x0091,
      /* mac status codes - SET by CONF according to mac spec */
      MAC_Channel_Access_Failure = 0x00E1,
      MAC_Invalid_Address = 0x00F5,
      /// <summary>
      /// MAC codes are not in numeric order; keep the values unique when adding to this block.
      /// </summary>
      MAC_No_ACK = 0x00E9,
      MAC_Counter_Error = 0x00DB,
      MAC_Frame_Too_Long = 0x00E5,
      MAC_Unavailable_Key = 0x00F3,
      MAC_Unsupported_Security = 0x00DF,
      MAC_Invalid_Parameter = 0x00E8,
      /* Non MAC Messages */
      Error_No_Handler = 0x00F3,
      MAC_Index_Past_End_Of_Array = 0x00F9,
      /* Error Codes - non conf devices will not have an asssociated CONF */
      Pending = 0x00FC,
      Error_Timeout = 0x00FD,
      Error_No_Memeory = 0x00FE,
      General_Failure = 0x00FF,
      /* Bootloader Codes */
      Host_Does_Support_Firmware_Upgrade = 0x5001,
      Host_Does_Not_Have_Firmware_Image = 0x5002,
      Incomplete_Upgrade_Image = 0x5003,
      Image_Failed_CRC_Check = 0x5004,
      Bad_Image = 0x5005,
      Host_Not_Prepared_For_Firmware_Upgrade = 0x5006,
      Invalid_Page_Length = 0x5007,
      // A configuration the device already holds (the 013 dialogs)
      No_Change = 0x0001,
      // The same code in the subband test windows (the device keeps the setting, or resets to take it)
      STATUS_NO_CHANGE = No_Change, EVM_Reset = No_Change,
      // The middleware's (002) names
      NORMAL = Success, PROCESSING_TASK = Pending, InvalidConfiguration = No_Change, ERROR = General_Failure,
      FAILED = General_Failure, Error_Invalid_Generic = General_Failure, STATUS_PLC_CM_COORDINATION_FAIL = General_Failure
    };
}
