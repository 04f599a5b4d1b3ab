using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
	/// <summary>
	///  MID 19 ====> MID 20: Firmware Upgrade Reply
	///  <p> *** DON'T CHANGE THIS FILE ***</p>
	///  </summary>
    [MessageAttribute("PLC", "Host")]
    public class Firmware_Upgrade_Preperation_Reply : Firmware_Upgrade_Reply
	{
		/// <summary>
		/// Marks the reply as the preparation subtype; decoding is left to the base reply.
		/// </summary>
		public Firmware_Upgrade_Preperation_Reply()
		{
            this.MessageSubType = FirmwareMessageSubType.Preparation;
		}

        public Firmware_Upgrade_Preperation_Reply(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }

    }
}
