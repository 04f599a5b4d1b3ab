using PLC_Attributes;

namespace User_Scripts
{
    /// <summary>
    /// The FLEX LITE's settable MAC PIBs (its configuration ones), read and set as the PRIME
    /// dialog does.
    /// </summary>
    public class FLEX_LITE_Set_MAC_PIB_Dialog : PRIME_Set_MAC_PIB_Dialog
    {
        public FLEX_LITE_Set_MAC_PIB_Dialog()
            : base(PIB_DeviceType.LITE, "FLEX LITE MAC PIB Settings")
        {
        }
    }
}
