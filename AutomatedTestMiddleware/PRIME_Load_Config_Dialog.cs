/*
 * Collects up to four optional PRIME configuration sections (device mode, ports, PHY, MAC) through
 * checkboxes, each gated by its own "Set" box, and applies them to the VComControls handed to the
 * constructor. Apply checks the device-mode selection, builds the shared section messages on the
 * UI thread, starts one background worker per control and closes the dialog. Each worker makes
 * private copies of the sections it fills in per modem, reads system information as needed, and
 * sends one combined Load_System_Config. After a Success status it soft-resets the modem and
 * re-queries it, then paints the control green or red. The only state the workers share is the
 * control list and the section objects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Host_Message_Library;

namespace AutomatedTestMiddleware
{
    /// <summary>
    /// Dialog that builds PRIME load-configuration messages from the checked sections and sends
    /// them to every modem in the list, one thread per modem.
    /// </summary>
    public class PRIME_Load_Config_Dialog : ApplicationForm
    {
        #region Controls
        /// <summary>
        /// Starts disabled; the "Set Device Mode" box enables it, and its item order drives the
        /// DeviceMode cast in SetParameters.
        /// </summary>
        private ComboBox comboBox_DeviceMode;
        private Label label_DeviceMode;
        /// <summary>
        /// Starts checked and disabled, so Auto is what gets sent unless the first mode is chosen
        /// and this box is then cleared.
        /// </summary>
        private CheckBox checkBox_AutomaticValue;

        private GroupBox groupBox_Port;
        /// <summary>
        /// Both boxes of each SCI pair start unchecked; after the first click the pair handlers
        /// keep exactly one of them checked.
        /// </summary>
        private CheckBox checkBox_Diag_SCIB;
        private CheckBox checkBox_Diag_SCIA;
        private Label label_DiagPort;
        private Label label_HostPort;
        private CheckBox checkBox_Host_SCIB;
        private CheckBox checkBox_Host_SCIA;
        
        private GroupBox groupBox_PHY;
        private GroupBox groupBox_MAC;

        private CheckBox checkBox_Default_PAC;
        private CheckBox checkBox_ARQ;
        private Button button_Apply;
        private CheckBox checkBox_Robo;
        private CheckBox checkBox_PRM;
        /// <summary>
        /// The four "Set" boxes (Device, Ports, SetPHY, SetMAC) are the only option controls
        /// enabled when the dialog opens.
        /// </summary>
        private CheckBox checkBox_Ports;
        private CheckBox checkBox_SetPHY;
        private CheckBox checkBox_SetMAC;
        private GroupBox groupBox_DeviceMode;
        private CheckBox checkBox_Device;
        #endregion

        /// <summary>
        /// The caller's list is kept by reference, not copied. Each worker reads its entry by index
        /// when its thread runs, after the dialog may already have closed.
        /// </summary>
        private List<VComControl> _VccList;

        #region Dispose
        /// <summary>
        /// Disposes the designer's component container only on an explicit dispose, then lets the
        /// base form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Constructors
        public PRIME_Load_Config_Dialog(List<VComControl> vccList)
        {
            _VccList = vccList;
            InitializeComponent();
            _Version = "1.0.0.0";
            Text += string.Format(" - {0}", _Version);
        }
        #endregion

        #region Events
        /// <summary>
        /// The SCI-A and SCI-B boxes of each port act as a radio pair: checking one clears the
        /// other and clearing one checks the other. The chain stops because assigning an unchanged
        /// Checked value raises no event.
        /// </summary>
        void checkBox_Host_SCIA_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_Host_SCIA.Checked)
            {
                checkBox_Host_SCIB.Checked = false;
            }
            else
            {
                checkBox_Host_SCIB.Checked = true;
            }
        }

        private void checkBox_HOST_SCIB_CheckedChanged(object sender, EventArgs e)
        {
            // Trace, with SCI-B checked: clearing SCI-B runs this handler, which checks SCI-A. The
            // SCI-A handler then sets SCI-B to false, which is already its value, so no further
            // event fires.
            if (checkBox_Host_SCIB.Checked)
            {
                checkBox_Host_SCIA.Checked = false;
            }
            else
            {
                checkBox_Host_SCIA.Checked = true;
            }
        }

        /// <summary>
        /// The diagnostic pair uses the same mutual toggling as the host pair.
        /// </summary>
        private void checkBox_Diag_SCIA_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_Diag_SCIA.Checked)
            {
                checkBox_Diag_SCIB.Checked = false;
            }
            else
            {
                checkBox_Diag_SCIB.Checked = true;
            }
        }

        private void checkBox_Diag_SCIB_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_Diag_SCIB.Checked)
            {
                checkBox_Diag_SCIA.Checked = false;
            }
            else
            {
                checkBox_Diag_SCIA.Checked = true;
            }
        }

        private void button_Apply_Click(object sender, EventArgs e)
        {
            // An unselected combo has index -1, which would otherwise be cast straight to
            // DeviceMode. The other sections need no check because every checkbox always has a
            // value.
            if (checkBox_Device.Checked && comboBox_DeviceMode.SelectedIndex < 0)
            {
                MessageBox.Show("Select a device mode.", Text);
                return;
            }
            // With no section ticked, this still runs, and each modem is sent a Load_System_Config
            // with an empty configuration list.
            SetParameters();
            // The dialog closes straight after the threads start; each modem's outcome is shown on
            // its own VComControl.
            Close();
        }
        #endregion

        /// <summary>
        /// Each section produces a message only when its "Set" checkbox is ticked; unticked
        /// sections stay null and are left out of the message.
        /// </summary>
        private void SetParameters()
        {
            // A null section means "not chosen"; each worker tests these four for null to decide
            // what to request and what to add.
            Load_Configuration lc = null;
            Load_Port_Configuration lpc = null;
            Load_PRIME_PHY_Configuration lppc = null;
            Load_PRIME_MAC_Configuration lpmc = null;

            // Create system sonfiguration message according to user check
            if (checkBox_Device.Checked)
            {
                lc = new Load_Configuration();
                // The combo item order must match the DeviceMode enum order, since the selected
                // index is cast directly.
                lc.DeviceMode = (DeviceMode)comboBox_DeviceMode.SelectedIndex;
                lc.AppyReply = false;
                lc.AutoMode = PLC_Message_Library.AutoMode.Auto;
                // Non_Auto is only possible for the first device mode; other modes force the
                // checkbox checked.
                if (!checkBox_AutomaticValue.Checked)
                {
                    lc.AutoMode = PLC_Message_Library.AutoMode.Non_Auto;
                }
            }

            if (checkBox_Ports.Checked)
            {
                lpc = new Load_Port_Configuration();
                // If neither box was ever touched, both are unchecked and SCI-B is sent.
                if (checkBox_Host_SCIA.Checked)
                {
                    lpc.DataPort = Port.SCIA;
                }
                else
                {
                    lpc.DataPort = Port.SCIB;
                }
                if (checkBox_Diag_SCIA.Checked)
                {
                    lpc.DiagPort = Port.SCIA;
                }
                else
                {
                    lpc.DiagPort = Port.SCIB;
                }
            }

            // ROBO replaces the plain PRIME_8595 mode rather than being combined with it.
            if (checkBox_SetPHY.Checked)
            {
                lppc = new Load_PRIME_PHY_Configuration();
                lppc.PHY_Mode = PHYMode.PRIME_8595;
                if (checkBox_Robo.Checked)
                {
                    lppc.PHY_Mode = PHYMode.PRIME_8595_ROBO;
                }
                // When PRM is unchecked the PRM field is not assigned, so it keeps the message's
                // default.
                if (checkBox_PRM.Checked)
                {
                    lppc.PRM = PLC_Message_Library.PRM_Mode.OnDemand_PRM;
                }
            }

            if (checkBox_SetMAC.Checked)
            {
                lpmc = new Load_PRIME_MAC_Configuration();
                // Every MAC field is given an explicit value, so an unchecked box sends the
                // Disabled value rather than a message default.
                lpmc.Default_ARQ = MAC_Default_ARQ.Default_ARQ_Disabled;
                if (checkBox_ARQ.Checked)
                {
                    lpmc.Default_ARQ = MAC_Default_ARQ.Default_ARQ_Enabled;
                }
                lpmc.Default_PAC = MAC_Default_PAC.Default_PAC_Disabled;
                if (checkBox_Default_PAC.Checked)
                {
                    lpmc.Default_PAC = MAC_Default_PAC.Default_PAC_Enabled;
                }
                // Replaced per modem with the security profile read from that modem.
                lpmc.Default_Security_Profile = 0x00;
            }

            // With an empty control list, no thread is started and Apply just closes the dialog.
            for (int index = 0; index < _VccList.Count; index++)
            {
                VComControl vcc = _VccList[index];
                // Copy the loop index so each delegate captures its own value; a delegate
                // capturing the for-loop variable would see whatever value it holds when the
                // thread runs.
                int temp = index;
                // The message objects are built once on the UI thread and passed to every modem's
                // thread.
                Thread thread = new Thread(delegate() { SetParameterThread(temp, lc, lpc, lppc, lpmc); });
                // The name appears as "Set <control name> Parameters" in a debugger's thread list.
                thread.Name = String.Format("Set {0} Parameters", vcc.Name);
                // Background threads do not keep the process alive, so the dialog can close while
                // modems are still being configured.
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Per-modem sequence: optionally read system info, send one Load_System_Config holding
        /// every chosen section, require Success, soft reset, then re-query the mode.
        /// </summary>
        private void SetParameterThread(int index, Load_Configuration lc, Load_Port_Configuration lpc,
                                        Load_PRIME_PHY_Configuration lppc, Load_PRIME_MAC_Configuration lpmc)
        {
            // The entry is read on the worker thread, not at the moment the thread was created.
            VComControl vcc = _VccList[index];
            // One request object serves every system-information query in this run, and its Id is
            // what each WaitForMessage call is given.
            Request_System_Information request = new Request_System_Information();
            // Private to this worker. Sections are added in a fixed order: device, port, PHY, then
            // MAC.
            Load_System_Config configMessage = new Load_System_Config();
            // Holds the step in progress; before each wait it is set to describe that step, so the
            // catch block can report where the sequence stopped.
            string error = "";
            // Each modem gets its own copy of the shared messages, since per-modem fields are
            // filled in below.
            if (lc != null)
            {
                // Only these three fields are copied; the serial number, its length and the EUI
                // are filled in from this modem's reply further down.
                Load_Configuration sharedLc = lc;
                lc = new Load_Configuration();
                lc.DeviceMode = sharedLc.DeviceMode;
                lc.AppyReply = sharedLc.AppyReply;
                lc.AutoMode = sharedLc.AutoMode;
            }
            if (lpmc != null)
            {
                Load_PRIME_MAC_Configuration sharedLpmc = lpmc;
                lpmc = new Load_PRIME_MAC_Configuration();
                lpmc.Default_ARQ = sharedLpmc.Default_ARQ;
                lpmc.Default_PAC = sharedLpmc.Default_PAC;
                lpmc.Default_Security_Profile = sharedLpmc.Default_Security_Profile;
            }
            // Every failure below, including a null reply cast, ends in the catch, which paints
            // this modem's control red.
            try
            {
                System_Information_PRIME_LLC sys = null;
                if (lc != null)
                {
                    vcc.CommunicationChannel.Write(request);
                    error = "Unable to retrieve System info";
                    // A timeout or a reply of another type leaves sys null, so the next line
                    // throws and the catch reports the error text set above.
                    sys = vcc.CommunicationChannel.WaitForMessage(request.Id, 3000) as System_Information_PRIME_LLC;
                    // These values come from the modem being configured, so each copy of lc
                    // differs per modem.
                    lc.SerialNumberLength = sys.PLC_SerialNumberLength;
                    lc.SerialNumber = new ByteArray(sys.PLC_SerialNumber);
                    lc.EUI = new ByteArray(sys.EUI);
                    configMessage.ConfigurationList.Add(lc);
                }
                // lpc and lppc are not copied, so the same objects go into every modem's message;
                // nothing after SetParameters changes them.
                if (lpc != null)
                {
                    configMessage.ConfigurationList.Add(lpc);
                }
                if (lppc != null)
                {
                    configMessage.ConfigurationList.Add(lppc);
                }
                if (lpmc != null)
                {
                    // System info is requested at most once; if the device-mode section already
                    // fetched it, that reply is reused.
                    if (sys == null)
                    {
                        vcc.CommunicationChannel.Write(request);
                        error = "Unable to retrieve System info";
                        sys = vcc.CommunicationChannel.WaitForMessage(request.Id, 3000) as System_Information_PRIME_LLC;
                    }
                    // Overwrites the 0x00 set when the message was built, so the modem keeps its
                    // current security profile.
                    lpmc.Default_Security_Profile = sys.SecurityProfile;
                    configMessage.ConfigurationList.Add(lpmc);
                }
                // If no Status_Reply arrives within 3000 ms, status is null. Reading Status then
                // throws, and the catch reports this text.
                error = "Error sending Load Configuration";
                vcc.CommunicationChannel.Write(configMessage);
                Status_Reply status = vcc.CommunicationChannel.WaitForMessage(configMessage.Id, 3000) as Status_Reply;
                // Any status other than Success throws, so the reset below is only sent after an
                // accepted configuration.
                if (status.Status != PLC_Message_Library.StatusCode.Success)
                {
                    error = string.Format("Unable to set load config: Status= {0}", ApplicationSuiteLibrary.Print.Enum(status.Status));
                    throw new Exception(error);
                }
                // No reply is awaited for the shutdown request; the fixed sleep below stands in
                // for waiting.
                Request_Shut_Down requestShutdown = new Request_Shut_Down();
                requestShutdown.ResetType = ResetType.Soft_Reset;
                vcc.CommunicationChannel.Write(requestShutdown);
                // Gives the modem two seconds to come back from the soft reset before it is
                // queried again.
                Thread.Sleep(2000);
                // The same request object is sent again, so the wait below is given the same Id as
                // the earlier queries.
                vcc.CommunicationChannel.Write(request);
                // The control is marked green before the reply arrives; a mode mismatch or any
                // exception afterwards repaints it red.
                vcc.ForeColor = Color.LightGreen;
                vcc.BackColor = Color.LightGreen;
                // A missing reply leaves sys2 null. When lc is set, the comparison throws and the
                // catch turns the control red; when lc is null, sys2 is never read and the control
                // stays green.
                System_Information sys2 = vcc.CommunicationChannel.WaitForMessage(request.Id, 3000) as System_Information;
                // The mode is only compared when a device mode was sent; otherwise any reply
                // counts as success.
                if (lc != null) if (sys2.Mode != lc.DeviceMode) vcc.Fill(Color.Red, Color.Red, string.Format("Invalid Mode: {0}", ApplicationSuiteLibrary.Print.Enum(sys2.Mode)), Color.Black);
            }
            catch (Exception error_)
            {
                // The exception text comes first and then the last step reached, for example
                // "<exception message> - Error sending Load Configuration".
                vcc.Fill(Color.Red, Color.Red, string.Format("{0} - {1}", error_.Message, error), Color.Black);
            }
        }
        #region User Control
        /// <summary>
        /// Only the first mode allows choosing manual mode; any other mode disables the box and
        /// forces Auto.
        /// </summary>
        private void comboBox_DeviceMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Enabling the box keeps its current Checked state, so a previously forced Auto stays
            // until the user clears it.
            if (comboBox_DeviceMode.SelectedIndex == 0)
            {
                checkBox_AutomaticValue.Enabled = true;
            }
            else
            {
                checkBox_AutomaticValue.Enabled = false;
                // Setting Checked after disabling means a non-first mode can never be sent as
                // Non_Auto.
                checkBox_AutomaticValue.Checked = true;
            }
        }

        /// <summary>
        /// Enables or disables the controls of a section to follow its "Set" checkbox; the values
        /// of disabled controls are ignored when applying.
        /// </summary>
        private void checkBox_Device_CheckedChanged(object sender, EventArgs e)
        {
            // The sender is used instead of the field; this handler is wired only to
            // checkBox_Device. Its mode-dependent rule is applied by the combo's
            // SelectedIndexChanged handler, not here.
            CheckBox cb = sender as CheckBox;
            label_DeviceMode.Enabled = cb.Checked;
            comboBox_DeviceMode.Enabled = cb.Checked;
            checkBox_AutomaticValue.Enabled = cb.Checked;
        }

        /// <summary>
        /// Disabling the port controls leaves their Checked states unchanged, so re-ticking "Set
        /// Ports" restores the previous choice.
        /// </summary>
        private void checkBox_Ports_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            checkBox_Diag_SCIA.Enabled = cb.Checked;
            checkBox_Diag_SCIB.Enabled = cb.Checked;
            checkBox_Host_SCIA.Enabled = cb.Checked;
            checkBox_Host_SCIB.Enabled = cb.Checked;
            label_DiagPort.Enabled = cb.Checked;
            label_HostPort.Enabled = cb.Checked;
        }

        /// <summary>
        /// The Robo and PRM boxes keep their values while disabled, but SetParameters reads them
        /// only when "Set PHY Param" is ticked.
        /// </summary>
        private void checkBox_SetPHY_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            checkBox_PRM.Enabled = cb.Checked;
            checkBox_Robo.Enabled = cb.Checked;
        }

        /// <summary>
        /// The ARQ and PAC boxes likewise keep their values while disabled, and they are read only
        /// when "Set MAC Param" is ticked.
        /// </summary>
        private void checkBox_SetMAC_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            checkBox_ARQ.Enabled = cb.Checked;
            checkBox_Default_PAC.Enabled = cb.Checked;
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PRIME_Load_Config_Dialog));
            this.comboBox_DeviceMode = new System.Windows.Forms.ComboBox();
            this.label_DeviceMode = new System.Windows.Forms.Label();
            this.checkBox_AutomaticValue = new System.Windows.Forms.CheckBox();
            this.groupBox_Port = new System.Windows.Forms.GroupBox();
            this.checkBox_Diag_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Diag_SCIA = new System.Windows.Forms.CheckBox();
            this.checkBox_Ports = new System.Windows.Forms.CheckBox();
            this.label_DiagPort = new System.Windows.Forms.Label();
            this.label_HostPort = new System.Windows.Forms.Label();
            this.checkBox_Host_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Host_SCIA = new System.Windows.Forms.CheckBox();
            this.groupBox_PHY = new System.Windows.Forms.GroupBox();
            this.checkBox_Robo = new System.Windows.Forms.CheckBox();
            this.checkBox_SetPHY = new System.Windows.Forms.CheckBox();
            this.checkBox_PRM = new System.Windows.Forms.CheckBox();
            this.groupBox_MAC = new System.Windows.Forms.GroupBox();
            this.checkBox_SetMAC = new System.Windows.Forms.CheckBox();
            this.checkBox_Default_PAC = new System.Windows.Forms.CheckBox();
            this.checkBox_ARQ = new System.Windows.Forms.CheckBox();
            this.button_Apply = new System.Windows.Forms.Button();
            this.groupBox_DeviceMode = new System.Windows.Forms.GroupBox();
            this.checkBox_Device = new System.Windows.Forms.CheckBox();
            this.groupBox_Port.SuspendLayout();
            this.groupBox_PHY.SuspendLayout();
            this.groupBox_MAC.SuspendLayout();
            this.groupBox_DeviceMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboBox_DeviceMode
            // 
            this.comboBox_DeviceMode.Enabled = false;
            this.comboBox_DeviceMode.FormattingEnabled = true;
            this.comboBox_DeviceMode.Items.AddRange(new object[] {
            "IEC-432 LLC",
            "AppEMU - MAC",
            "AppEMU - LLC",
            "Point - to - Point",
            "MAC"});
            this.comboBox_DeviceMode.Location = new System.Drawing.Point(103, 39);
            this.comboBox_DeviceMode.Name = "comboBox_DeviceMode";
            this.comboBox_DeviceMode.Size = new System.Drawing.Size(139, 21);
            this.comboBox_DeviceMode.TabIndex = 7;
            this.comboBox_DeviceMode.SelectedIndexChanged += new System.EventHandler(this.comboBox_DeviceMode_SelectedIndexChanged);
            // 
            // label_DeviceMode
            // 
            this.label_DeviceMode.AutoSize = true;
            this.label_DeviceMode.Enabled = false;
            this.label_DeviceMode.Location = new System.Drawing.Point(26, 43);
            this.label_DeviceMode.Name = "label_DeviceMode";
            this.label_DeviceMode.Size = new System.Drawing.Size(71, 13);
            this.label_DeviceMode.TabIndex = 8;
            this.label_DeviceMode.Text = "Device Mode";
            // 
            // checkBox_AutomaticValue
            // 
            this.checkBox_AutomaticValue.AutoSize = true;
            this.checkBox_AutomaticValue.Checked = true;
            this.checkBox_AutomaticValue.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_AutomaticValue.Enabled = false;
            this.checkBox_AutomaticValue.Location = new System.Drawing.Point(253, 41);
            this.checkBox_AutomaticValue.Name = "checkBox_AutomaticValue";
            this.checkBox_AutomaticValue.Size = new System.Drawing.Size(103, 17);
            this.checkBox_AutomaticValue.TabIndex = 9;
            this.checkBox_AutomaticValue.Text = "Automatic Mode";
            this.checkBox_AutomaticValue.UseVisualStyleBackColor = true;
            // 
            // groupBox_Port
            // 
            this.groupBox_Port.Controls.Add(this.checkBox_Diag_SCIB);
            this.groupBox_Port.Controls.Add(this.checkBox_Diag_SCIA);
            this.groupBox_Port.Controls.Add(this.checkBox_Ports);
            this.groupBox_Port.Controls.Add(this.label_DiagPort);
            this.groupBox_Port.Controls.Add(this.label_HostPort);
            this.groupBox_Port.Controls.Add(this.checkBox_Host_SCIB);
            this.groupBox_Port.Controls.Add(this.checkBox_Host_SCIA);
            this.groupBox_Port.Location = new System.Drawing.Point(11, 99);
            this.groupBox_Port.Name = "groupBox_Port";
            this.groupBox_Port.Size = new System.Drawing.Size(368, 73);
            this.groupBox_Port.TabIndex = 10;
            this.groupBox_Port.TabStop = false;
            // 
            // checkBox_Diag_SCIB
            // 
            this.checkBox_Diag_SCIB.AutoSize = true;
            this.checkBox_Diag_SCIB.Enabled = false;
            this.checkBox_Diag_SCIB.Location = new System.Drawing.Point(263, 42);
            this.checkBox_Diag_SCIB.Name = "checkBox_Diag_SCIB";
            this.checkBox_Diag_SCIB.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Diag_SCIB.TabIndex = 5;
            this.checkBox_Diag_SCIB.Text = "SCI-B";
            this.checkBox_Diag_SCIB.UseVisualStyleBackColor = true;
            this.checkBox_Diag_SCIB.CheckedChanged += new System.EventHandler(this.checkBox_Diag_SCIB_CheckedChanged);
            // 
            // checkBox_Diag_SCIA
            // 
            this.checkBox_Diag_SCIA.AutoSize = true;
            this.checkBox_Diag_SCIA.Enabled = false;
            this.checkBox_Diag_SCIA.Location = new System.Drawing.Point(206, 42);
            this.checkBox_Diag_SCIA.Name = "checkBox_Diag_SCIA";
            this.checkBox_Diag_SCIA.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Diag_SCIA.TabIndex = 4;
            this.checkBox_Diag_SCIA.Text = "SCI-A";
            this.checkBox_Diag_SCIA.UseVisualStyleBackColor = true;
            this.checkBox_Diag_SCIA.CheckedChanged += new System.EventHandler(this.checkBox_Diag_SCIA_CheckedChanged);
            // 
            // checkBox_Ports
            // 
            this.checkBox_Ports.AutoSize = true;
            this.checkBox_Ports.Location = new System.Drawing.Point(6, 0);
            this.checkBox_Ports.Name = "checkBox_Ports";
            this.checkBox_Ports.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.checkBox_Ports.Size = new System.Drawing.Size(69, 17);
            this.checkBox_Ports.TabIndex = 19;
            this.checkBox_Ports.Text = "Set Ports";
            this.checkBox_Ports.UseVisualStyleBackColor = true;
            this.checkBox_Ports.CheckedChanged += new System.EventHandler(this.checkBox_Ports_CheckedChanged);
            // 
            // label_DiagPort
            // 
            this.label_DiagPort.AutoSize = true;
            this.label_DiagPort.Enabled = false;
            this.label_DiagPort.Location = new System.Drawing.Point(224, 24);
            this.label_DiagPort.Name = "label_DiagPort";
            this.label_DiagPort.Size = new System.Drawing.Size(51, 13);
            this.label_DiagPort.TabIndex = 3;
            this.label_DiagPort.Text = "Diag Port";
            // 
            // label_HostPort
            // 
            this.label_HostPort.AutoSize = true;
            this.label_HostPort.Enabled = false;
            this.label_HostPort.Location = new System.Drawing.Point(75, 24);
            this.label_HostPort.Name = "label_HostPort";
            this.label_HostPort.Size = new System.Drawing.Size(51, 13);
            this.label_HostPort.TabIndex = 2;
            this.label_HostPort.Text = "Host Port";
            // 
            // checkBox_Host_SCIB
            // 
            this.checkBox_Host_SCIB.AutoSize = true;
            this.checkBox_Host_SCIB.Enabled = false;
            this.checkBox_Host_SCIB.Location = new System.Drawing.Point(118, 42);
            this.checkBox_Host_SCIB.Name = "checkBox_Host_SCIB";
            this.checkBox_Host_SCIB.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Host_SCIB.TabIndex = 1;
            this.checkBox_Host_SCIB.Text = "SCI-B";
            this.checkBox_Host_SCIB.UseVisualStyleBackColor = true;
            this.checkBox_Host_SCIB.CheckedChanged += new System.EventHandler(this.checkBox_HOST_SCIB_CheckedChanged);
            // 
            // checkBox_Host_SCIA
            // 
            this.checkBox_Host_SCIA.AutoSize = true;
            this.checkBox_Host_SCIA.Enabled = false;
            this.checkBox_Host_SCIA.Location = new System.Drawing.Point(62, 42);
            this.checkBox_Host_SCIA.Name = "checkBox_Host_SCIA";
            this.checkBox_Host_SCIA.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Host_SCIA.TabIndex = 0;
            this.checkBox_Host_SCIA.Text = "SCI-A";
            this.checkBox_Host_SCIA.UseVisualStyleBackColor = true;
            this.checkBox_Host_SCIA.CheckedChanged += new System.EventHandler(this.checkBox_Host_SCIA_CheckedChanged);
            // 
            // groupBox_PHY
            // 
            this.groupBox_PHY.Controls.Add(this.checkBox_Robo);
            this.groupBox_PHY.Controls.Add(this.checkBox_SetPHY);
            this.groupBox_PHY.Controls.Add(this.checkBox_PRM);
            this.groupBox_PHY.Location = new System.Drawing.Point(11, 185);
            this.groupBox_PHY.Name = "groupBox_PHY";
            this.groupBox_PHY.Size = new System.Drawing.Size(368, 60);
            this.groupBox_PHY.TabIndex = 12;
            this.groupBox_PHY.TabStop = false;
            // 
            // checkBox_Robo
            // 
            this.checkBox_Robo.AutoSize = true;
            this.checkBox_Robo.Enabled = false;
            this.checkBox_Robo.Location = new System.Drawing.Point(168, 34);
            this.checkBox_Robo.Name = "checkBox_Robo";
            this.checkBox_Robo.Size = new System.Drawing.Size(98, 17);
            this.checkBox_Robo.TabIndex = 1;
            this.checkBox_Robo.Text = "Checked Robo";
            this.checkBox_Robo.UseVisualStyleBackColor = true;
            // 
            // checkBox_SetPHY
            // 
            this.checkBox_SetPHY.AutoSize = true;
            this.checkBox_SetPHY.Location = new System.Drawing.Point(6, 3);
            this.checkBox_SetPHY.Name = "checkBox_SetPHY";
            this.checkBox_SetPHY.Size = new System.Drawing.Size(100, 17);
            this.checkBox_SetPHY.TabIndex = 20;
            this.checkBox_SetPHY.Text = "Set PHY Param";
            this.checkBox_SetPHY.UseVisualStyleBackColor = true;
            this.checkBox_SetPHY.CheckedChanged += new System.EventHandler(this.checkBox_SetPHY_CheckedChanged);
            // 
            // checkBox_PRM
            // 
            this.checkBox_PRM.AutoSize = true;
            this.checkBox_PRM.Enabled = false;
            this.checkBox_PRM.Location = new System.Drawing.Point(61, 34);
            this.checkBox_PRM.Name = "checkBox_PRM";
            this.checkBox_PRM.Size = new System.Drawing.Size(73, 17);
            this.checkBox_PRM.TabIndex = 0;
            this.checkBox_PRM.Text = "PRM Flag";
            this.checkBox_PRM.UseVisualStyleBackColor = true;
            // 
            // groupBox_MAC
            // 
            this.groupBox_MAC.Controls.Add(this.checkBox_SetMAC);
            this.groupBox_MAC.Controls.Add(this.checkBox_Default_PAC);
            this.groupBox_MAC.Controls.Add(this.checkBox_ARQ);
            this.groupBox_MAC.Location = new System.Drawing.Point(11, 258);
            this.groupBox_MAC.Name = "groupBox_MAC";
            this.groupBox_MAC.Size = new System.Drawing.Size(368, 64);
            this.groupBox_MAC.TabIndex = 13;
            this.groupBox_MAC.TabStop = false;
            // 
            // checkBox_SetMAC
            // 
            this.checkBox_SetMAC.AutoSize = true;
            this.checkBox_SetMAC.Location = new System.Drawing.Point(6, 1);
            this.checkBox_SetMAC.Name = "checkBox_SetMAC";
            this.checkBox_SetMAC.Size = new System.Drawing.Size(101, 17);
            this.checkBox_SetMAC.TabIndex = 21;
            this.checkBox_SetMAC.Text = "Set MAC Param";
            this.checkBox_SetMAC.UseVisualStyleBackColor = true;
            this.checkBox_SetMAC.CheckedChanged += new System.EventHandler(this.checkBox_SetMAC_CheckedChanged);
            // 
            // checkBox_Default_PAC
            // 
            this.checkBox_Default_PAC.AutoSize = true;
            this.checkBox_Default_PAC.Enabled = false;
            this.checkBox_Default_PAC.Location = new System.Drawing.Point(240, 32);
            this.checkBox_Default_PAC.Name = "checkBox_Default_PAC";
            this.checkBox_Default_PAC.Size = new System.Drawing.Size(126, 17);
            this.checkBox_Default_PAC.TabIndex = 1;
            this.checkBox_Default_PAC.Text = "Default PAC Enabled";
            this.checkBox_Default_PAC.UseVisualStyleBackColor = true;
            // 
            // checkBox_ARQ
            // 
            this.checkBox_ARQ.AutoSize = true;
            this.checkBox_ARQ.Enabled = false;
            this.checkBox_ARQ.Location = new System.Drawing.Point(61, 32);
            this.checkBox_ARQ.Name = "checkBox_ARQ";
            this.checkBox_ARQ.Size = new System.Drawing.Size(128, 17);
            this.checkBox_ARQ.TabIndex = 0;
            this.checkBox_ARQ.Text = "Default ARQ Enabled";
            this.checkBox_ARQ.UseVisualStyleBackColor = true;
            // 
            // button_Apply
            // 
            this.button_Apply.Location = new System.Drawing.Point(5, 328);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(368, 23);
            this.button_Apply.TabIndex = 16;
            this.button_Apply.Text = "Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // groupBox_DeviceMode
            // 
            this.groupBox_DeviceMode.Controls.Add(this.checkBox_AutomaticValue);
            this.groupBox_DeviceMode.Controls.Add(this.label_DeviceMode);
            this.groupBox_DeviceMode.Controls.Add(this.comboBox_DeviceMode);
            this.groupBox_DeviceMode.Controls.Add(this.checkBox_Device);
            this.groupBox_DeviceMode.Location = new System.Drawing.Point(11, 15);
            this.groupBox_DeviceMode.Name = "groupBox_DeviceMode";
            this.groupBox_DeviceMode.Size = new System.Drawing.Size(368, 74);
            this.groupBox_DeviceMode.TabIndex = 17;
            this.groupBox_DeviceMode.TabStop = false;
            // 
            // checkBox_Device
            // 
            this.checkBox_Device.AutoSize = true;
            this.checkBox_Device.Location = new System.Drawing.Point(6, 0);
            this.checkBox_Device.Name = "checkBox_Device";
            this.checkBox_Device.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.checkBox_Device.Size = new System.Drawing.Size(109, 17);
            this.checkBox_Device.TabIndex = 18;
            this.checkBox_Device.Text = "Set Device Mode";
            this.checkBox_Device.UseVisualStyleBackColor = true;
            this.checkBox_Device.CheckedChanged += new System.EventHandler(this.checkBox_Device_CheckedChanged);
            // 
            // PRIME_Load_Config_Dialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(389, 357);
            this.Controls.Add(this.groupBox_DeviceMode);
            this.Controls.Add(this.button_Apply);
            this.Controls.Add(this.groupBox_MAC);
            this.Controls.Add(this.groupBox_PHY);
            this.Controls.Add(this.groupBox_Port);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PRIME_Load_Config_Dialog";
            this.Text = "PRIME System Configuration";
            this.groupBox_Port.ResumeLayout(false);
            this.groupBox_Port.PerformLayout();
            this.groupBox_PHY.ResumeLayout(false);
            this.groupBox_PHY.PerformLayout();
            this.groupBox_MAC.ResumeLayout(false);
            this.groupBox_MAC.PerformLayout();
            this.groupBox_DeviceMode.ResumeLayout(false);
            this.groupBox_DeviceMode.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
