using System;
using System.Windows.Forms;
using System.Text;
using Dynamic_Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace System_GUI
{
    /// <summary>
    /// Decription of System_Information_Inquiry response message
    /// </summary>
    public class PRIME_LLC_SystemInfoUserControl : SystemInfoUserControl
    {
        /// <summary>
        /// The values of the PHY mode, PRM, security and MAC fields are rendered through Enum() or
        /// ToString() from the message.
        /// </summary>
        DynamicLine PRIME_PHY_Mode;     // 0=FCC, 4 = Japan, 1 = ARIB, 2 = CHINA, 3 = CENELEC A, 8 = CENELEC B
        DynamicLine PRM_Mode;   // 0x01 = Disabled, 0x03 = PRM_Enabled, 0x08 = Switch Node
        DynamicLine SecurityProfile;   // 0 = clear-text, 1 = CCM profile mode
        DynamicLine MAC_ARQ;            // 0x1 = Disabled, 0x03 = Enabled
        DynamicLine MAC_PAC;            // 0x1 = Disabled, 0x03 = Enabled

        /// <summary>
        /// Properties
        /// </summary>
        public System_Information_PRIME_LLC PRIME_LLC_SystemInfo { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public PRIME_LLC_SystemInfoUserControl() : base()
        {
            PRIME_PHY_Mode = CreatePanelControl("PRIME PHY Mode", "Unknown");
            PRM_Mode = CreatePanelControl("PRM Mode", "Unknown");
            MAC_ARQ = CreatePanelControl("MAC ARQ", "Unknown");
            MAC_PAC = CreatePanelControl("MAC PAC", "Unknown");
            // The security profile line exists in every mode but is visible only in Intermediate
            // display mode.
            SecurityProfile = CreatePanelControl("Security Profile", "0");
            SecurityProfile.Visible = false;
            if (_displayMode == GUI_DisplayModes.Intermediate)
            {
                SecurityProfile.Visible = true;
            }
        }




        /// <summary>
        /// Save form data and reset some variables.
        /// </summary>
        /// <param name="bm">System_Information_PRIME_LLC Message</param>
        override public void SetInformationPanel(iBaseMessage bm)
        {
            // Messages arrive off the UI thread, so the call is re-invoked on the control's thread
            // with the same message.
            if (this.InvokeRequired)
            {
                this.Invoke(new SetInformationPanelDelegate(this.SetInformationPanel), new object[] { bm });
            }
            else
            {
                // The cast yields null for other message types, leaving the specific lines
                // unchanged while the base still handles the message.
                PRIME_LLC_SystemInfo = bm as System_Information_PRIME_LLC;

                if (PRIME_LLC_SystemInfo != null)
                {
                    PRIME_PHY_Mode.SetText(PRIME_LLC_SystemInfo.PRIME_PHY_Mode.Enum());
                    PRM_Mode.SetText(PRIME_LLC_SystemInfo.PRM.Enum());
                    SecurityProfile.SetText(PRIME_LLC_SystemInfo.SecurityProfile.ToString());
                    MAC_ARQ.SetText(PRIME_LLC_SystemInfo.MAC_ARQ.Enum());
                    MAC_PAC.SetText(PRIME_LLC_SystemInfo.MAC_PAC.Enum());
                }

                base.SetInformationPanel(bm);
                // The message is kept only for the duration of the update, so the property is null
                // outside this call.
                PRIME_LLC_SystemInfo = null;
            }
        } // SetInformationPanel(...)
    }




    /// <summary>
    /// Decription of System_Information_Inquiry response message
    /// </summary>
    public class PRIME_IPv4_SystemInfoUserControl : SystemInfoUserControl
    {
        DynamicLine PRIME_PHY_Mode;     // 0=FCC, 4 = Japan, 1 = ARIB, 2 = CHINA, 3 = CENELEC A, 8 = CENELEC B
        DynamicLine PRM_Mode;   // 0x01 = Disabled, 0x03 = PRM_Enabled, 0x08 = Switch Node
        DynamicLine SecurityProfile;   // 0 = clear-text, 1 = CCM profile mode
        DynamicLine MAC_ARQ;            // 0x1 = Disabled, 0x03 = Enabled
        DynamicLine MAC_PAC;            // 0x1 = Disabled, 0x03 = Enabled
        // IPV4
        DynamicLine SourceAddress;
        DynamicLine NetMask;
        DynamicLine Gateway;
        DynamicLine UDP_Port;

        /// <summary>
        /// Properties
        /// </summary>
        public System_Information_PRIME_IPv4 PRIME_IPv4_SystemInfo { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public PRIME_IPv4_SystemInfoUserControl()
            : base()
        {
            // The lines follow the base panel's lines, at the same spacing.
            _deltaRow = 18;
            PRIME_PHY_Mode = CreatePanelControl("PRIME PHY Mode", "Unknown");
            PRM_Mode = CreatePanelControl("PRM Mode", "Unknown");
            MAC_ARQ = CreatePanelControl("MAC ARQ", "Unknown");
            MAC_PAC = CreatePanelControl("MAC PAC", "Unknown");
            SecurityProfile = CreatePanelControl("Security Profile", "0");
            SourceAddress = CreatePanelControl("Source Address", "0x0000 0x0000");
            NetMask = CreatePanelControl("NetMask", "0x0000 0x0000");
            Gateway = CreatePanelControl("Gateway", "0x0000 0x0000");
            UDP_Port = CreatePanelControl("UDP Port", "0x0000");
            SecurityProfile.Visible = false;
            if (_displayMode == GUI_DisplayModes.Intermediate)
            {
                SecurityProfile.Visible = true;
            }
        }



        /// <summary>
        /// Save form data and reset some variables.
        /// </summary>
        /// <param name="bm">System_Information_PRIME_IPv4 Message</param>
        override public void SetInformationPanel(iBaseMessage bm)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetInformationPanelDelegate(this.SetInformationPanel), new object[] { bm });
            }
            else
            {
                PRIME_IPv4_SystemInfo = bm as System_Information_PRIME_IPv4;

                if (PRIME_IPv4_SystemInfo != null)
                {
                    PRIME_PHY_Mode.SetText(PRIME_IPv4_SystemInfo.PRIME_PHY_Mode.Enum());
                    PRM_Mode.SetText(PRIME_IPv4_SystemInfo.PRM.Enum());
                    SecurityProfile.SetText(PRIME_IPv4_SystemInfo.SecurityProfile.ToString());
                    MAC_ARQ.SetText(PRIME_IPv4_SystemInfo.MAC_ARQ.Enum());
                    MAC_PAC.SetText(PRIME_IPv4_SystemInfo.MAC_PAC.Enum());

                    // Each address prints as two 16-bit words in hex; for example, 0xC0A8 and
                    // 0x0101 become "0xC0A8 0x0101".
                    StringBuilder sb = new StringBuilder(64);     // should be enought to hold 16 bit numbers in hex
                    sb.AppendFormat("0x{0:X4} 0x{1:X4}", PRIME_IPv4_SystemInfo.SourceAddress[0],
                            PRIME_IPv4_SystemInfo.SourceAddress[1]);
                    SourceAddress.SetText(sb.ToString());
                    // Setting the length to 0 clears the builder for reuse without allocating a
                    // new one.
                    sb.Length = 0;
                    sb.AppendFormat("0x{0:X4} 0x{1:X4}", PRIME_IPv4_SystemInfo.Netmask[0],
                        PRIME_IPv4_SystemInfo.Netmask[1]);
                    NetMask.SetText(sb.ToString());
                    sb.Length = 0;
                    sb.AppendFormat("0x{0:X4} 0x{1:X4}", PRIME_IPv4_SystemInfo.Gateway[0],
                        PRIME_IPv4_SystemInfo.Gateway[1]);
                    Gateway.SetText(sb.ToString());
                    sb.Length = 0;
                    // The UDP port is shown as 4 hex digits, so port 502 displays as "0x01F6".
                    sb.AppendFormat("0x{0:X4}", PRIME_IPv4_SystemInfo.UDP_Port);
                    UDP_Port.SetText(sb.ToString());
                }

                base.SetInformationPanel(bm);
                PRIME_IPv4_SystemInfo = null;
            }
        } // SetInformationPanel(...)
    } // class PRIME_IPv4_SystemInfoUserControl
} // namespace System_GUI
