/*
 * Displays device identification and port settings taken from a System_Information message. Each
 * time the panel becomes visible outside ZeroConfiguration display mode, a background thread
 * queues a Request_System_Information on the main form's send queue. SetInformationPanel takes a
 * System_Information message, moves onto the UI thread, formats each field into its line and makes
 * the panel visible.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PLC_Host_Message_Library;
using ApplicationSuiteLibrary;
using System.Threading;

namespace System_GUI
{
    public class SystemInfoUserControl : DynamicUserControl
    {
        protected GUI_DisplayModes _displayMode;
        protected Dynamic_Forms.DynamicLine _HardwareVersion;
        protected Dynamic_Forms.DynamicLine _FirmwareVersion;
        protected Dynamic_Forms.DynamicLine _SerialNumber;
        protected Dynamic_Forms.DynamicLine _DeviceType;
        protected Dynamic_Forms.DynamicLine _DeviceMode;
        protected Dynamic_Forms.DynamicLine _EUI;
        protected Dynamic_Forms.DynamicLine _DiagPort;
        protected Dynamic_Forms.DynamicLine _DataPort;
        protected Dynamic_Forms.DynamicLine _IP_Flag;
        protected Dynamic_Forms.DynamicLine _AutoMode;

        /// <summary>
        /// Holds the message only while SetInformationPanel fills the lines; that method clears it
        /// at the end.
        /// </summary>
        private System_Information _systemInfo;
        public System_Information SystemInfo
        {
            get
            {
                return (_systemInfo);
            }
            set
            {
                _systemInfo = value;
            }
        }

        /// <summary>
        /// Builds all ten display lines with placeholder values, with rows starting at 20 and
        /// stepping by 18, then leaves the panel hidden until SetInformationPanel shows it.
        /// </summary>
        public SystemInfoUserControl()
        {
            _row = 20;
            _deltaRow = 18;
            _firstCol = 7;
            _secondCol = 180;
            _displayMode = Basic.DisplayMode;
            _HardwareVersion = CreatePanelControl("Hardware Version", "Unknown");
            _FirmwareVersion = CreatePanelControl("Firmware Version", "Unknown");
            _SerialNumber = CreatePanelControl("Serial Number", "Unknown");
            _DeviceType = CreatePanelControl("Device Type", Print.Enum(System_Information.StealthDeviceType));
            _DeviceMode = CreatePanelControl("Device Mode", "Unknown");
            _EUI = CreatePanelControl("EUI", "Unknown");
            _DiagPort = CreatePanelControl("Diagnositc Port", "SCI-A");
            _DataPort = CreatePanelControl("Data Port", "SCI-A");
            _IP_Flag = CreatePanelControl("IP Flag", "Unknown");
            _AutoMode = CreatePanelControl("Auto Mode", "Unknown");

            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Location = new System.Drawing.Point(3, 3);
            this.Name = "SystemInformation_Panel";
            this.Size = new System.Drawing.Size(569, 462);
            this.TabIndex = 0;
            this.Visible = false;
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Queues the request from a named background thread so the UI thread is not held up;
            // the thread does not keep the process alive.
            if (Visible && Basic.DisplayMode != GUI_DisplayModes.ZeroConfiguration) new Thread(() => Refresh_SystemInfo()) { Name = "Refresh System Info Thread", IsBackground = true }.Start();
        }

        public void Refresh_SystemInfo()
        {
            Request_System_Information msg = new Request_System_Information();
            Basic.BasicForm._sendQueue.QueueMessage(msg);
        }
        /// <summary>
        /// Sets only the layout grid, with rows starting at 4, and the form properties; it creates
        /// no display lines.
        /// </summary>
        public SystemInfoUserControl(bool initDisplay)
        {
            _row = 4;
            _deltaRow = 18;
            _firstCol = 7;
            _secondCol = 180;
            _displayMode = Basic.DisplayMode;

            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Location = new System.Drawing.Point(3, 3);
            this.Name = "SystemInformation_Panel";
            this.Size = new System.Drawing.Size(569, 462);
            this.TabIndex = 0;
            this.Visible = false;
        }

        protected delegate void SetInformationPanelDelegate(iBaseMessage bm);
        public virtual void SetInformationPanel(iBaseMessage bm)
        {
            // When called off the UI thread, the method re-posts itself with BeginInvoke and
            // returns at once; the re-posted call then takes the else branch.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetInformationPanelDelegate(SetInformationPanel), new Object[] { bm });
            }
            else
            {
                // The cast throws InvalidCastException if bm is not a System_Information.
                SystemInfo = (System_Information)bm;

                StringBuilder sb = new StringBuilder();
                // A hardware revision of 0 is shown as the fixed text "pre Rev. D".
                if (SystemInfo.HardwareRevision == 0)
                {
                    sb.Append("pre Rev. D");
                }
                else
                {
                    byte major_rev = new Byte();
                    byte minor_rev = new Byte();

                    // The low byte is an ASCII character code for the major revision and the high
                    // byte is a minor number. For example, 0x0142 gives "B" and 1, shown as "Rev.
                    // B.1"; with a high byte of 0, only "Rev. B" is shown.
                    major_rev = (byte)(SystemInfo.HardwareRevision & 0xFF);
                    minor_rev = (byte)((SystemInfo.HardwareRevision & 0xFF00) >> 8);

                    byte[] rev_byte = new byte[] { major_rev };
                    string rev_c = Encoding.ASCII.GetString(rev_byte);
                    if (minor_rev == 0)
                    {
                        sb.AppendFormat("Rev. {0}", rev_c);
                    }
                    else
                    {
                        sb.AppendFormat("Rev. {0}.{1}", rev_c, minor_rev);
                    }
                }
                _HardwareVersion.SetText(sb.ToString());
                // Joins the four version parts with dots, e.g. 2.1.0.15.
                _FirmwareVersion.SetText(SystemInfo.Major.ToString() + "." + SystemInfo.Minor.ToString() + "." + SystemInfo.Revision.ToString() + "." + SystemInfo.Build.ToString());

                _SerialNumber.SetText(Print.ByteArray(SystemInfo.PLC_SerialNumber, SystemInfo.PLC_SerialNumberLength));
                // The device type comes from a static member of System_Information, not from this
                // message.
                _DeviceType.SetText(Print.Enum(System_Information.StealthDeviceType));
                _DeviceMode.SetText(Print.Enum(SystemInfo.Mode));
                _EUI.SetText(Print.WordArray(SystemInfo.EUI));
                _DiagPort.SetText(Print.Enum(SystemInfo.DiagPort));
                _DataPort.SetText(Print.Enum(SystemInfo.DataPort));
                _IP_Flag.SetText(Print.Enum(SystemInfo.IP_Flag));
                _AutoMode.SetText(Print.Enum(SystemInfo.AutoMode));

                this.Visible = true;
                SystemInfo = null;
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "SystemInfoUserControl";
            this.Size = new System.Drawing.Size(1323, 876);
            this.ResumeLayout(false);

        }
    }
}
