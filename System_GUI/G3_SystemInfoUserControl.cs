/*
 * Shows G3-PLC system information as a column of labelled text lines, one for each device
 * property. The constructor creates every line with a placeholder value. SetInformationPanel then
 * refills the lines from a System_Information_G3 message, switching to the UI thread first when it
 * is called from another thread. Two values are decoded here rather than printed directly: the
 * packed hardware revision becomes text such as "Rev. D.1", and the eight long-address bytes
 * become grouped hex text. The G3_SystemInfo property holds the message only while one update
 * runs.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PLC_Message_Library;
using PLC_Host_Message_Library;
using ApplicationSuiteLibrary;
using Dynamic_Forms;


namespace System_GUI
{
    /// <summary>
    /// User Control to display G3-PLC System Information
    /// </summary>
    public class G3_SystemInfoUserControl : SystemInfoUserControl
    {
        /// <summary>
        /// Lines specific to G3, added after the generic lines that the base class declares.
        /// </summary>
        DynamicLine _COH;
        DynamicLine _TMR;
        DynamicLine _longAddress;
        /// <summary>
        /// Set at the start of each SetInformationPanel update and cleared again at its end.
        /// </summary>
        System_Information_G3 _G3_System_Info;
        public System_Information_G3 G3_SystemInfo
        {
            get { return _G3_System_Info; }
            set { _G3_System_Info = value; }
        }

        /// <summary>
        /// Constructor for the User Control
        /// </summary>
        public G3_SystemInfoUserControl() :
            base(false)
        {
            // Moves the starting row down by one row spacing before any line is created.
            _row += _deltaRow;

            // Each line starts with a placeholder value that stays visible until the first
            // SetInformationPanel call replaces it.
            _HardwareVersion = CreatePanelControl("Hardware Version", "Unknown");
            _FirmwareVersion = CreatePanelControl("Firmware Version", "Unknown");
            _DeviceType = CreatePanelControl("Device Type", Print.Enum(System_Information.DeviceType));
            _DeviceMode = CreatePanelControl("Device Mode", "Unknown");
            _DiagPort = CreatePanelControl("Diagnositc Port", "SCI-A");
            _DataPort = CreatePanelControl("Data Port", "SCI-A");
            _COH = CreatePanelControl("Coherent Modulation", "Unknown");
            _TMR = CreatePanelControl("Tonemask Req Mode", "Unknown");
            _longAddress = CreatePanelControl("Long Address", "0000:0000:0000:0000");
        }

        /// <summary>
        /// This method updates the contents of the information panel on a global GUI update.
        /// </summary>
        /// <param name="bm">An object which should be of type G3_System_Information and which
        /// contains the new system information.</param>
        public override void SetInformationPanel(iBaseMessage bm)
        {


            // Invoke blocks until the UI thread has run the call again with the same message, so
            // the update is finished when this method returns.
            if (this.InvokeRequired)
            {
                SetInformationPanelDelegate d = SetInformationPanel;
                Invoke(d, new object[] { bm });
            }
            else
            {

                // A direct cast, so a message of another type throws InvalidCastException, while a
                // null message skips the update.
                G3_SystemInfo = (System_Information_G3)bm;
                if (G3_SystemInfo != null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Length = 0;

                    StringBuilder ascSwImageVersion = new StringBuilder();
                    // Zero means there is no revision value, so fixed text is shown and no
                    // decoding is done.
                    if (G3_SystemInfo.HardwareRevision == 0)
                    {
                        ascSwImageVersion.Append("pre Rev. D");
                    }
                    else
                    {
                        //This is a version resulting from the appIdent command, ascSwImage. It gives the hardware version.
                        byte revPart1 = (byte)G3_SystemInfo.HardwareRevision;
                        // The low byte holds an ASCII letter and the high byte holds a number. For
                        // example, 0x0144 gives letter 0x44 'D' and number 1, which displays as
                        // "Rev. D.1". 0x0044 displays as "Rev. D".
                        byte revPart2 = (byte)((G3_SystemInfo.HardwareRevision & 0xFF00) >> 8);
                        byte[] temp = { revPart1 };
                        string revchar = ASCIIEncoding.ASCII.GetString(temp);
                        if (revPart2 == 0)
                        {
                            ascSwImageVersion.AppendFormat("Rev. {0}", revchar);
                        }
                        else
                        {
                            ascSwImageVersion.AppendFormat("Rev. {0}.{1}", revchar, revPart2);
                        }
                    }
                    _HardwareVersion.SetText(ascSwImageVersion.ToString());
                    // Four numeric parts joined with dots, for example 2.1.0.15.
                    _FirmwareVersion.SetText(G3_SystemInfo.Major.ToString() + "." + G3_SystemInfo.Minor.ToString() + "." + G3_SystemInfo.Revision.ToString() + "." + G3_SystemInfo.Build.ToString());
                    _DeviceType.SetText(Print.Enum(G3_SystemInfo.Type));
                    _DeviceMode.SetText(Print.Enum(G3_SystemInfo.Mode));
                    _DiagPort.SetText(Print.Enum(G3_SystemInfo.DiagPort));
                    _DataPort.SetText(Print.Enum(G3_SystemInfo.DataPort));
                    // Needs at least eight bytes in LongAddress. Bytes 01 23 45 67 89 AB CD EF
                    // display as "0123:4567:89AB:CDEF".
                    sb.AppendFormat("{0:X2}{1:X2}:{2:X2}{3:X2}:{4:X2}{5:X2}:{6:X2}{7:X2}",
G3_SystemInfo.LongAddress[0], G3_SystemInfo.LongAddress[1],
G3_SystemInfo.LongAddress[2], G3_SystemInfo.LongAddress[3],
G3_SystemInfo.LongAddress[4], G3_SystemInfo.LongAddress[5],
G3_SystemInfo.LongAddress[6], G3_SystemInfo.LongAddress[7]);
                    _COH.SetText(Print.Enum(G3_SystemInfo.COH));
                    _TMR.SetText(Print.Enum(G3_SystemInfo.TMR));
                    _longAddress.SetText(sb.ToString());

                }
                // Cleared on every pass, including the null case, so the property does not keep
                // the last message.
                G3_SystemInfo = null;
            }
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "G3_SystemInfoUserControl";
            this.Size = new System.Drawing.Size(1526, 1026);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
