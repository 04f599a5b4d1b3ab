namespace PLC_Attributes
{
    public enum MessageType
    {
        Invalid = -1,
        Command,
        Response,
        Both,
        Request = Command,
        REQUEST = Command,
        MessageRequest = Command,
        HostRequest = Command,
        DiagnosticRequest = Command,
        Reply = Response,
        Get_Reply = Response,
        CC_Reply = Response,
        MessageResult = Response,
        Actuate,
        Device,
        Diagnostic,
        Event,
        Get,
        Set,
        SetParm,
        LOG_MSG_TYPE_RCV,
        LOG_MSG_TYPE_SENT,
        MIDDLEWARE,
        Middleware_Based = MIDDLEWARE,
        MessageOriginator,
        MessageTarget,
        Notification,
        notification = Notification,
        PLC,
        Solicitation,
        ToController,
        Unsolicited
    }

    /// <summary>
    /// The processor a middleware message is handled by.
    /// </summary>
    public enum DeviceProcessor
    {
        Invalid = -1,
        PLC,
        Host
    }

    public enum MiddlewareDevices
    {
        Invalid = -1,
        /// <summary>
        /// All and the device kinds from 1000 upward are numbered on purpose, so they never share a
        /// value.
        /// </summary>
        All = 1,
        // Device kinds named by the message attributes; below 256 so they fit the byte form of
        // MiddleWareAttribute.
        ADM, AdaptationManager, Application_Suite, AutomatedTestMiddleware, Cannon, ChannelManager,
        DC, DC_Infrastructure, Device, EVLKSerialDevice, EVLKTestManager, EthernetPLCModem,
        ExtendedTestDC, FCCBand, FLASH_Test_Bench, G3, G3_ARIB_Band, G3_CENELEC, G3_CENELEC_A_Manager,
        G3_Cenelec_Band, G3_FCC, G3_FCC_Band, G3_MODEM_FTDI, G3_MODEM_FTDI_HEX, Generic_Device, HPGP,
        Host_Processor, JLite, LITE, LITE_4X, LinkPro, MW3000, MW3003, MW3004, MW3005, MW3007, Master,
        MicrochipGUIBridge, Modem, NC_QCA7420, Nexa, P1901_2, P1901_2_FCC_Band, PCPRIME_DEVICE, PLC,
        PLCBridge, PLC_1_0, PLC_1_2, PLC_C13, PLC_MAC_SerialDevice, PLC_Tap, PLME,
        PRIME_DC_Infrastructure, PRIME_LLC_CP_601_DEVICE, PRIME_MODEM_FTDI, Panther, Panther_2X,
        PrimeIDA, Prime_Manager, RALMETOR_Base, RF, RTS_092, RTS_102, RTS_120, RTS_130_SG,
        RTS_132_N_SG, RTS_132_SG, RTxVL, SNR_Manager, STM32_PLC_ST7580_487xy, Serial, SerialDevice,
        Serval, Serval_2X, SubMaster, TCPIP, TI_G3_LoPAN, TI_PLC_Host, TI_PRIME_MAC_Generic, TI_Prime,
        TestCenter, TestDC, TestG3, TestMinDC, TestPrime, iLON100, i_LON100_Commissioning,
        ipExpressUsb, kPrimeMiddleware,
        PRIME_PLC = 1000,
        PRIME_DC,
        PRIME_SNIFFER,
        PRIME_Tester,
        G3_PLC,
        G3_MINI_DC,
        G3_DC,
        G3_SNIFFER,
        G3_Tester,
        PHY_TEST,
        PRIME = PRIME_PLC,
        Prime = PRIME_PLC,
        PHYTest = PHY_TEST,
        Device_1000 = PRIME_PLC,
        Device_1004 = G3_PLC,
        Device_1005 = G3_MINI_DC,
        Device_1007 = G3_SNIFFER,
        Device_1008 = G3_Tester
    };

    public enum PIB_DeviceType
    {
        /// <summary>
        /// Zero is Invalid, so an unset family never matches PRIME or PLC_LITE.
        /// </summary>
        Invalid = 0,
        PRIME = 1,
        PLC_LITE = 2,
        // The FLEX LITE's PIBs are its configuration ones (MAC); a PIB whose attribute names no
        // family takes the attribute's default, PRIME: a plain MAC PIB.
        LITE = Config,
        MAC_PIB = PRIME,
        Config = 3,
        // The PRIME host's MAC PIBs (the attribute's default) and the FLEX LITE's configuration ones
        HOST = PRIME,
        MAC = Config
    };

    public static class Base
    {
        /// <summary>
        /// The longest time, in milliseconds, a script waits for a reply.
        /// </summary>
        public const int MAX_TIME_OUT = 30000;
    }
}
