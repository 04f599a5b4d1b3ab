/*
 * Extends the base system-info panel with three lines, for the address prefix, source address and
 * UDP port, filled from a System_Information_PRIME_IPv6 message. SetInformationPanel first
 * marshals to the UI thread. It then formats the first four elements of each address array as
 * colon-separated four-digit hex groups and the port as 0x plus four hex digits. Messages of any
 * other type skip these lines but are still passed to the base panel.
 */
using System.Text;
using Dynamic_Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Attributes;


namespace System_GUI
{
	public class PRIME_IPv6_SystemInfoUserControl : SystemInfoUserControl 
	{
		private DynamicLine AddressPrefix;
		private DynamicLine SourceAddress;
		private DynamicLine UDP_Port;

        private System_Information_PRIME_IPv6 prime_IPv6_SystemInfo;
        public System_Information_PRIME_IPv6 PRIME_IPv6_SystemInfo
        {
            get { return prime_IPv6_SystemInfo; }
            set { prime_IPv6_SystemInfo = value; }
        }

		public PRIME_IPv6_SystemInfoUserControl()
			: base()
		{
			// Each line shows placeholder text until the first matching message arrives.
			AddressPrefix = CreatePanelControl("Address Prefix", "0000:0000:0000:0000");
			SourceAddress = CreatePanelControl("Source Address", "0000:0000:0000:0000");
			UDP_Port = CreatePanelControl("UDP Port", "0x0000");

		}

		public override void SetInformationPanel(ApplicationSuiteLibrary.iBaseMessage bm)
		{
			if (InvokeRequired)
			{
				SetInformationPanelDelegate dm = new SetInformationPanelDelegate(SetInformationPanel);
				// Invoke is synchronous, so the caller waits until the UI thread has updated the
				// panel.
				this.Invoke(dm, new object[] { bm });				 
			}
			else
			{
                PRIME_IPv6_SystemInfo = bm as System_Information_PRIME_IPv6;

                if (PRIME_IPv6_SystemInfo != null)
                {
                    StringBuilder address = new StringBuilder(64);
                    // X4 pads to at least four uppercase hex digits; for example, elements 0x20,
                    // 1, 0, 0xABC give "0020:0001:0000:0ABC".
                    address.AppendFormat("{0:X4}:{1:X4}:{2:X4}:{3:X4}", 
                        PRIME_IPv6_SystemInfo.AddressPrefix[0],
                        PRIME_IPv6_SystemInfo.AddressPrefix[1],
                        PRIME_IPv6_SystemInfo.AddressPrefix[2],
                        PRIME_IPv6_SystemInfo.AddressPrefix[3]);
                    AddressPrefix.SetText(address.ToString());
                    // Clearing Length reuses the same builder for the next field.
                    address.Length = 0;
                    address.AppendFormat("{0:X4}:{1:X4}:{2:X4}:{3:X4}",
                        PRIME_IPv6_SystemInfo.SourceAddress[0],
                        PRIME_IPv6_SystemInfo.SourceAddress[1],
                        PRIME_IPv6_SystemInfo.SourceAddress[2],
                        PRIME_IPv6_SystemInfo.SourceAddress[3]);
                    SourceAddress.SetText(address.ToString());
                    address.Length = 0;
                    // For example, port 5000 is shown as "0x1388".
                    address.AppendFormat("0x{0:X4}", PRIME_IPv6_SystemInfo.UPD_Port);
                    UDP_Port.SetText(address.ToString());
                }
                base.SetInformationPanel(bm);
                // Reset after the base call, so the property holds the message only while this
                // method runs.
                PRIME_IPv6_SystemInfo = null;
			}
		}
	}
}
