/*
 * Shows a FLEX LITE end point's system information as a panel of labelled read-only lines. The
 * constructor creates every line with a placeholder value, and SetInformationPanel later
 * overwrites them from a received message. That method moves itself onto the UI thread, turns the
 * packed hardware revision and the firmware parts into text, and shows the three address lines
 * only when an address size is set, padding the hex digits to that size. The message is held in
 * FLEX_LITE_SystemInfo only while the panel is being filled.
 */
using System;
using System.Text;
using System.Windows.Forms;
using PLC_Application_Suite;
using Dynamic_Forms;
using PLC_Message_Library;
using PLC_Host_Message_Library;
using ApplicationSuiteLibrary;

namespace System_GUI
{
    public class FLEX_LITE_SystemInfoUserControl : SystemInfoUserControl
    {
        private DynamicLine _AddressLength;           
        private DynamicLine _AddressOffset; 
        private DynamicLine _Address1;
        private DynamicLine _Address2;
        private DynamicLine _Address3;
        private DynamicLine _Enable;
        private DynamicLine _Robo;
        private DynamicLine _Band;
        private DynamicLine _StartTone;

        public System_Information_LITE FLEX_LITE_SystemInfo { get; set; }

        public FLEX_LITE_SystemInfoUserControl()
            : base(false)
        {          
            _HardwareVersion    = CreatePanelControl("Hardware Version", "Unknown");
            _FirmwareVersion    = CreatePanelControl("Firmware Version", "Unknown");
            // Unlike the other lines, the device type starts from the static
            // System_Information.DeviceType value instead of a fixed placeholder.
            _DeviceType         = CreatePanelControl("Device Type", Print.Enum(System_Information.DeviceType));
            _DeviceMode         = CreatePanelControl("Device Mode", "Unknown");
            _DiagPort           = CreatePanelControl("Diagnositc Port", "SCI-A");
            _DataPort           = CreatePanelControl("Data Port", "SCI-A");
            _Robo               = CreatePanelControl("Robo Mode", "On");
            _Band               = CreatePanelControl("Band", "Unknown");
            _StartTone          = CreatePanelControl("Start Tone", "Unknown");

            //this is the string for the FLEX LITE end point unit
            _Enable             = CreatePanelControl("Address Enabled", "True");
            _AddressLength      = CreatePanelControl("Address Length", "0");
            _AddressOffset      = CreatePanelControl("Address Offset", "0");
            _Address1           = CreatePanelControl("Address One", "0");
            _Address2           = CreatePanelControl("Address Two", "0");
            _Address3           = CreatePanelControl("Address Three", "0"); 
        }

        /// <summary>
        /// This function will fill the readonly textboxes with the correct address information
        /// that was obtained in a System_Information_LITE message.
        /// </summary>
        /// <param name="bm">
        /// A System_Information_LITE object that was obtained from the end point.
        /// </param>
        public override void SetInformationPanel(iBaseMessage bm)
        {
            // A call from another thread is posted with BeginInvoke so the same method runs again
            // on the UI thread with the same message. The caller does not wait for the panel to
            // update.
            if (InvokeRequired)
            {
                BeginInvoke(new SetInformationPanelDelegate(SetInformationPanel), bm);
            }
            else
            {
                // The "as" cast gives null for any message that is not a System_Information_LITE,
                // and the reads below use the result directly.
                FLEX_LITE_SystemInfo = bm as System_Information_LITE;
            
                StringBuilder revision = new StringBuilder();
                byte ASCIIMajor;
                byte ASCIIMinor;
                byte[] myBytes;
                string ASCIIString;
                // A zero revision is shown as a fixed text instead of being decoded.
                if (FLEX_LITE_SystemInfo.HardwareRevision == 0)
                {
                    revision.Append("pre Rev. D");
                }
                else
                {
                    // Only the low two bytes are used: byte 0 is an ASCII character and byte 1 is
                    // a plain number. For example, 0x0141 gives 'A' and 1, so the text is "Rev.
                    // A.1". 0x0044 has a zero minor, so the text is "Rev. D".
                    ASCIIMajor = (byte)(FLEX_LITE_SystemInfo.HardwareRevision & 0x000000FF);
                    ASCIIMinor = (byte)((FLEX_LITE_SystemInfo.HardwareRevision & 0x0000FF00) >> 8);
                    myBytes = new byte[1] { ASCIIMajor };
                    ASCIIString = ASCIIEncoding.ASCII.GetString(myBytes);
                    if (ASCIIMinor == 0)
                        revision.AppendFormat("Rev. {0}", ASCIIString);
                    else
                        revision.AppendFormat("Rev. {0}.{1}", ASCIIString, ASCIIMinor);   
                }
                
                _HardwareVersion.SetText(revision.ToString());                
                _FirmwareVersion.SetText(string.Format("{0}.{1}.{2}.{3}", FLEX_LITE_SystemInfo.Major, FLEX_LITE_SystemInfo.Minor, FLEX_LITE_SystemInfo.Revision, FLEX_LITE_SystemInfo.Build));  
                _DeviceType.SetText(Print.Enum(FLEX_LITE_SystemInfo.Type));
                _DeviceMode.SetText(Print.Enum(FLEX_LITE_SystemInfo.Mode));
                _DiagPort.SetText(Print.Enum(FLEX_LITE_SystemInfo.DiagPort));
                _DataPort.SetText(Print.Enum(FLEX_LITE_SystemInfo.DataPort));
                _StartTone.SetText(FLEX_LITE_SystemInfo.StartTone.ToString());
                _Band.SetText(Print.Enum(FLEX_LITE_SystemInfo.Band));
                // The Robo Mode line is filled from the PRIME_PHY_Mode value.
                _Robo.SetText(Print.Enum(FLEX_LITE_SystemInfo.PRIME_PHY_Mode));

                //put the information in the text boxes.
               _Enable.SetText(FLEX_LITE_SystemInfo.Enable.ToString());
               _AddressLength.SetText(FLEX_LITE_SystemInfo.AddressSize.ToString());
               _AddressOffset.SetText(FLEX_LITE_SystemInfo.AddressOffset.ToString());

                //only display the address fields when an address size is set
                if (FLEX_LITE_SystemInfo.AddressSize > 0)
                {
                    // Sizes 1 and 2 pad to 2 and 4 hex digits, and every other positive size pads
                    // to 8. For example, size 2 with address 26 shows "0x001A". X8 sets only a
                    // minimum width.
                    string format = "0x{0:X8}";
                    if (FLEX_LITE_SystemInfo.AddressSize == 1)
                    {
                        format = "0x{0:X2}";
                    }
                    else if (FLEX_LITE_SystemInfo.AddressSize == 2)
                    {
                        format = "0x{0:X4}";
                    }

                    // These lines are set back to visible because an earlier message with size
                    // zero may have hidden them.
                    _Address1.Visible = true;
                    _Address2.Visible = true;
                    _Address3.Visible = true;
                    _Address1.SetText(string.Format(format, FLEX_LITE_SystemInfo.Address1));
                    _Address2.SetText(string.Format(format, FLEX_LITE_SystemInfo.Address2));
                    _Address3.SetText(string.Format(format, FLEX_LITE_SystemInfo.Address3));
                }
                else
                {
                    // When the lines are hidden, they keep their old text.
                    _Address1.Visible = false;
                    _Address2.Visible = false;
                    _Address3.Visible = false;
                }
                Visible = true;

                // The reference is cleared, so the property is non-null only during the fill
                // above.
                FLEX_LITE_SystemInfo = null;
            }
        }
    }
}
