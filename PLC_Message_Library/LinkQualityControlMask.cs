namespace PLC_Message_Library
{
    /// <summary>
    /// The values are bit flags, 0x01 link quality, 0x02 channel synchronization and 0x04 MAC
    /// statistics; the combined members are their ORs, for example 0x02 | 0x04 = 0x06.
    /// </summary>
    public enum LinkQualityControlMask { Disable_All = 0x00, // Disable link quality control
                                  Enable_Link_Quality_Report = 0x01, // Enable device link quality reporting
                                  Enable_Channel_Synchronization = 0x02, // Enable channel synchronization
                                  Enable_Channel_Synch_and_Link_Quality_Report = 0x03,
                                  /// <summary>
                                  /// Only masks that include the MAC statistics bit are tagged with
                                  /// product names.
                                  /// </summary>
                                  [PLC_Attributes.MessageData("PRIME", "G3", "Flex")]
                                  Enable_MAC_Statistics_Report = 0x04, //Enable MAC statistics reporting
                                  [PLC_Attributes.MessageData("PRIME", "G3", "Flex")]
                                  Enable_Channel_Synch_and_MAC_Statistics = 0x06,
                                  [PLC_Attributes.MessageData("PRIME", "G3", "Flex")]
                                  Enable_Link_Quality_Report_and_Mac_Statistics = 0x05,
                                  [PLC_Attributes.MessageData("PRIME", "G3", "Flex")]
                                  Enable_All = 0x07, // Enable any and all PHY/MAC statistics
                                  // Other names (013 UserScripts); reports with their statistics memory
                                  NONE = Disable_All, REPORTING_ENABLED = Enable_Link_Quality_Report,
                                  MEMORY_ALLOCATION_REQUIRED = Enable_MAC_Statistics_Report,
                                  // The G3 PHY test's report choices
                                  Rx_Rep_Disable = 0x08, Tx_Rep_Disable = 0x10, Tone_Map_Enable = 0x20,
                                  // The subband test windows' names; the counters start from zero
                                  OFF = Disable_All, DISABLE = Disable_All, ENABLE_REPORTS = Enable_Link_Quality_Report, RESET_COUNTERS = 0x40
    };
}
