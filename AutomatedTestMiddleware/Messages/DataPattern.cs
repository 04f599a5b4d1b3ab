/*
 * Names the data patterns a test can send. Several names share a value, so they are aliases rather
 * than separate patterns.
 */
namespace AutomatedTestMiddleware.Messages
{
    public enum DataPattern
    {
        Static_Data_Pattern = 1,
        Ramp_Data = 2,
        PRIME_Cert_Data = 3,
        /// <summary>
        /// Shares 3 with PRIME_Cert_Data, so converting 3 back to a name may give either.
        /// </summary>
        G3_IOT_TC1 = 3,
        G3_IOT_TC2 = 4,
        G3_IOT_TC3 = 5,
        G3_IOT_TC4 = 6,
        G3_IOT_TC5 = 7, 
        PLC_LITE_TONE = 8,
        PLC_LITE_NOISE = 9,
        Preset_Symbol_Repeated = Static_Data_Pattern,
        // The PRIME PHY dialog's names
        STATIC_DATA = Static_Data_Pattern, RAMP_DATA = Ramp_Data, PRIME_CERT_DATA = PRIME_Cert_Data
    }
}
