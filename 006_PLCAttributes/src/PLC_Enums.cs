namespace PLC_Attributes
{
    public enum MessageType
    {
        Invalid = -1,
        Command,
        Response,
        Both
    }

    public enum MiddlewareDevices
    {
        Invalid = -1,
        /// <summary>
        /// All and the device kinds from 1000 upward are numbered on purpose, so they never share a
        /// value.
        /// </summary>
        All = 1,
        PRIME_PLC = 1000,
        PRIME_DC,
        PRIME_SNIFFER,
        PRIME_Tester,
        G3_PLC,
        G3_MINI_DC,
        G3_DC,
        G3_SNIFFER,
        G3_Tester,
        PHY_TEST
    };

    public enum PIB_DeviceType
    {
        /// <summary>
        /// Zero is Invalid, so an unset family never matches PRIME or PLC_LITE.
        /// </summary>
        Invalid = 0,
        PRIME = 1,
        PLC_LITE = 2
    };
}
