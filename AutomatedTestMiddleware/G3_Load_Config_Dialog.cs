/*
 * Presents a dialog whose three check-box groups (device mode, host and diag ports, PHY coherent
 * modulation and tone map request) each decide whether one configuration message is built. The
 * constructor ties each group's enabled state to its Set box and fills the mode combo. Apply calls
 * SetParameters, which builds the chosen messages once on the UI thread and starts one background
 * thread per entry in the device list, then the dialog closes at once. Each thread, in
 * SetParameterThread, writes the messages in a fixed order and waits up to 3000 ms for each status
 * reply. It then warm-resets the device, reads back its system information and colours the device
 * control by the outcome.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Xml.XPath;

using ApplicationSuiteLibrary;

using PLC_Message_Library;
using PLC_Host_Message_Library;

#endregion

namespace AutomatedTestMiddleware
{
    #region G3 Load Config Dialog

    /// <summary>
    /// Dialog that builds up to three configuration messages from the checked groups and sends them
    /// to every device in the list, each on its own background thread.
    /// </summary>
    public class G3_Load_Config_Dialog : ApplicationForm
    {
        #region ComboBox Item Class

        /// <summary>
        /// Combo box entry pairing a display text with the integer value of a DeviceMode.
        /// </summary>
        class ModeItem
        {
            public ModeItem(string desc, int value)
            {
                // The "G3 " prefix is dropped from the printed enum name so the list shows shorter
                // labels.
                this.Description = desc.Replace("G3 ", "");
                this.Value = value;
            }

            public string Description    { get; set; }
            /// <summary>
            /// Holds the DeviceMode cast to int; SetParameters casts it straight back, so the same
            /// mode round-trips through the combo box.
            /// </summary>
            public int    Value          { get; set; }

            /// <summary>
            /// The combo box draws each item through ToString, so this trimmed text is what the
            /// user sees in the list.
            /// </summary>
            public override string ToString()
            {
                return (this.Description);
            }
        }

        #endregion

        #region INITIALIZATION METHODS

        private System.Windows.Forms.GroupBox       groupBox_Port;
        private System.Windows.Forms.CheckBox       checkBox_Diag_SCIB;
        private System.Windows.Forms.CheckBox       checkBox_Diag_SCIA;
        private System.Windows.Forms.Label          label_DiagPort;
        private System.Windows.Forms.Label          label_HostPort;
        private System.Windows.Forms.CheckBox       checkBox_Host_SCIB;
        private System.Windows.Forms.CheckBox       checkBox_Host_SCIA;
        private System.Windows.Forms.Button         button_Apply;
        private System.Windows.Forms.GroupBox       groupBox_PHY;
        private System.Windows.Forms.CheckBox       checkBox_COH;
        private System.Windows.Forms.CheckBox       checkBox_TMR;
        private System.Windows.Forms.CheckBox       checkBox_SetPorts;
        private System.Windows.Forms.CheckBox       checkBox_SetPHY;
        private System.Windows.Forms.GroupBox       groupBox_DeviceMode;
        private System.Windows.Forms.CheckBox       checkBox_SetDeviceMode;
        private System.Windows.Forms.Label          label_DeviceMode;
        private System.Windows.Forms.ComboBox       comboBox_DeviceMode;
        /// <summary>
        /// Assigned once in the constructor from the caller's list, not copied; SetParameters walks
        /// it and each worker thread indexes into it by the index it was given.
        /// </summary>
        private List<VComControl>                   _VccList;

        #region Dispose Method

        /// <summary>
        /// components is never assigned in InitializeComponent, so the base Form dispose is what
        /// releases the controls added to this form.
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

        #region Initialize Component

        /// <summary>
        /// Builds the three group boxes, each headed by its Set check box sitting on the group
        /// border at y near 0, and hooks the three CheckedChanged handlers and the Apply click; it
        /// must run before anything else touches the controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(G3_Load_Config_Dialog));
            this.groupBox_Port = new System.Windows.Forms.GroupBox();
            this.checkBox_Diag_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Diag_SCIA = new System.Windows.Forms.CheckBox();
            this.label_DiagPort = new System.Windows.Forms.Label();
            this.label_HostPort = new System.Windows.Forms.Label();
            this.checkBox_Host_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Host_SCIA = new System.Windows.Forms.CheckBox();
            this.button_Apply = new System.Windows.Forms.Button();
            this.groupBox_PHY = new System.Windows.Forms.GroupBox();
            this.checkBox_COH = new System.Windows.Forms.CheckBox();
            this.checkBox_TMR = new System.Windows.Forms.CheckBox();
            this.groupBox_DeviceMode = new System.Windows.Forms.GroupBox();
            this.label_DeviceMode = new System.Windows.Forms.Label();
            this.comboBox_DeviceMode = new System.Windows.Forms.ComboBox();
            this.checkBox_SetDeviceMode = new System.Windows.Forms.CheckBox();
            this.checkBox_SetPorts = new System.Windows.Forms.CheckBox();
            this.checkBox_SetPHY = new System.Windows.Forms.CheckBox();
            this.groupBox_Port.SuspendLayout();
            this.groupBox_PHY.SuspendLayout();
            this.groupBox_DeviceMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_Port
            // 
            this.groupBox_Port.Controls.Add(this.checkBox_SetPorts);
            this.groupBox_Port.Controls.Add(this.checkBox_Diag_SCIB);
            this.groupBox_Port.Controls.Add(this.checkBox_Diag_SCIA);
            this.groupBox_Port.Controls.Add(this.label_DiagPort);
            this.groupBox_Port.Controls.Add(this.label_HostPort);
            this.groupBox_Port.Controls.Add(this.checkBox_Host_SCIB);
            this.groupBox_Port.Controls.Add(this.checkBox_Host_SCIA);
            this.groupBox_Port.Location = new System.Drawing.Point(5, 86);
            this.groupBox_Port.Name = "groupBox_Port";
            this.groupBox_Port.Size = new System.Drawing.Size(358, 65);
            this.groupBox_Port.TabIndex = 10;
            this.groupBox_Port.TabStop = false;
            // 
            // checkBox_Diag_SCIB
            // 
            this.checkBox_Diag_SCIB.AutoSize = true;
            this.checkBox_Diag_SCIB.Location = new System.Drawing.Point(273, 36);
            this.checkBox_Diag_SCIB.Name = "checkBox_Diag_SCIB";
            this.checkBox_Diag_SCIB.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Diag_SCIB.TabIndex = 5;
            this.checkBox_Diag_SCIB.Text = "SCI-B";
            this.checkBox_Diag_SCIB.UseVisualStyleBackColor = true;
            // 
            // checkBox_Diag_SCIA
            // 
            this.checkBox_Diag_SCIA.AutoSize = true;
            this.checkBox_Diag_SCIA.Location = new System.Drawing.Point(216, 36);
            this.checkBox_Diag_SCIA.Name = "checkBox_Diag_SCIA";
            this.checkBox_Diag_SCIA.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Diag_SCIA.TabIndex = 4;
            this.checkBox_Diag_SCIA.Text = "SCI-A";
            this.checkBox_Diag_SCIA.UseVisualStyleBackColor = true;
            // 
            // label_DiagPort
            // 
            this.label_DiagPort.AutoSize = true;
            this.label_DiagPort.Location = new System.Drawing.Point(234, 18);
            this.label_DiagPort.Name = "label_DiagPort";
            this.label_DiagPort.Size = new System.Drawing.Size(51, 13);
            this.label_DiagPort.TabIndex = 3;
            this.label_DiagPort.Text = "Diag Port";
            // 
            // label_HostPort
            // 
            this.label_HostPort.AutoSize = true;
            this.label_HostPort.Location = new System.Drawing.Point(83, 18);
            this.label_HostPort.Name = "label_HostPort";
            this.label_HostPort.Size = new System.Drawing.Size(51, 13);
            this.label_HostPort.TabIndex = 2;
            this.label_HostPort.Text = "Host Port";
            // 
            // checkBox_Host_SCIB
            // 
            this.checkBox_Host_SCIB.AutoSize = true;
            this.checkBox_Host_SCIB.Location = new System.Drawing.Point(126, 36);
            this.checkBox_Host_SCIB.Name = "checkBox_Host_SCIB";
            this.checkBox_Host_SCIB.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Host_SCIB.TabIndex = 1;
            this.checkBox_Host_SCIB.Text = "SCI-B";
            this.checkBox_Host_SCIB.UseVisualStyleBackColor = true;
            // 
            // checkBox_Host_SCIA
            // 
            this.checkBox_Host_SCIA.AutoSize = true;
            this.checkBox_Host_SCIA.Location = new System.Drawing.Point(70, 36);
            this.checkBox_Host_SCIA.Name = "checkBox_Host_SCIA";
            this.checkBox_Host_SCIA.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Host_SCIA.TabIndex = 0;
            this.checkBox_Host_SCIA.Text = "SCI-A";
            this.checkBox_Host_SCIA.UseVisualStyleBackColor = true;
            // 
            // button_Apply
            // 
            this.button_Apply.Location = new System.Drawing.Point(8, 251);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(355, 23);
            this.button_Apply.TabIndex = 16;
            this.button_Apply.Text = "Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // groupBox_PHY
            // 
            this.groupBox_PHY.Controls.Add(this.checkBox_SetPHY);
            this.groupBox_PHY.Controls.Add(this.checkBox_COH);
            this.groupBox_PHY.Controls.Add(this.checkBox_TMR);
            this.groupBox_PHY.Location = new System.Drawing.Point(6, 171);
            this.groupBox_PHY.Name = "groupBox_PHY";
            this.groupBox_PHY.Size = new System.Drawing.Size(358, 63);
            this.groupBox_PHY.TabIndex = 19;
            this.groupBox_PHY.TabStop = false;
            // 
            // checkBox_COH
            // 
            this.checkBox_COH.AutoSize = true;
            this.checkBox_COH.Location = new System.Drawing.Point(183, 32);
            this.checkBox_COH.Name = "checkBox_COH";
            this.checkBox_COH.Size = new System.Drawing.Size(166, 17);
            this.checkBox_COH.TabIndex = 1;
            this.checkBox_COH.Text = "Coherent Modulation Enabled";
            this.checkBox_COH.UseVisualStyleBackColor = true;
            // 
            // checkBox_TMR
            // 
            this.checkBox_TMR.AutoSize = true;
            this.checkBox_TMR.Location = new System.Drawing.Point(11, 31);
            this.checkBox_TMR.Name = "checkBox_TMR";
            this.checkBox_TMR.Size = new System.Drawing.Size(161, 17);
            this.checkBox_TMR.TabIndex = 0;
            this.checkBox_TMR.Text = "Tonemask Request Enabled";
            this.checkBox_TMR.UseVisualStyleBackColor = true;
            // 
            // groupBox_DeviceMode
            // 
            this.groupBox_DeviceMode.Controls.Add(this.checkBox_SetDeviceMode);
            this.groupBox_DeviceMode.Controls.Add(this.label_DeviceMode);
            this.groupBox_DeviceMode.Controls.Add(this.comboBox_DeviceMode);
            this.groupBox_DeviceMode.Location = new System.Drawing.Point(5, 13);
            this.groupBox_DeviceMode.Name = "groupBox_DeviceMode";
            this.groupBox_DeviceMode.Size = new System.Drawing.Size(354, 64);
            this.groupBox_DeviceMode.TabIndex = 20;
            this.groupBox_DeviceMode.TabStop = false;
            // 
            // label_DeviceMode
            // 
            this.label_DeviceMode.AutoSize = true;
            this.label_DeviceMode.Location = new System.Drawing.Point(69, 32);
            this.label_DeviceMode.Name = "label_DeviceMode";
            this.label_DeviceMode.Size = new System.Drawing.Size(71, 13);
            this.label_DeviceMode.TabIndex = 10;
            this.label_DeviceMode.Text = "Device Mode";
            // 
            // comboBox_DeviceMode
            // 
            this.comboBox_DeviceMode.FormattingEnabled = true;
            this.comboBox_DeviceMode.Location = new System.Drawing.Point(146, 28);
            this.comboBox_DeviceMode.Name = "comboBox_DeviceMode";
            this.comboBox_DeviceMode.Size = new System.Drawing.Size(139, 21);
            this.comboBox_DeviceMode.TabIndex = 9;
            // 
            // checkBox_SetDeviceMode
            // 
            this.checkBox_SetDeviceMode.AutoSize = true;
            this.checkBox_SetDeviceMode.Location = new System.Drawing.Point(8, 0);
            this.checkBox_SetDeviceMode.Name = "checkBox_SetDeviceMode";
            this.checkBox_SetDeviceMode.Size = new System.Drawing.Size(109, 17);
            this.checkBox_SetDeviceMode.TabIndex = 11;
            this.checkBox_SetDeviceMode.Text = "Set Device Mode";
            this.checkBox_SetDeviceMode.UseVisualStyleBackColor = true;
            this.checkBox_SetDeviceMode.CheckedChanged += new System.EventHandler(this.checkBox_SetDeviceMode_CheckedChanged);
            // 
            // checkBox_SetPorts
            // 
            this.checkBox_SetPorts.AutoSize = true;
            this.checkBox_SetPorts.Location = new System.Drawing.Point(8, -1);
            this.checkBox_SetPorts.Name = "checkBox_SetPorts";
            this.checkBox_SetPorts.Size = new System.Drawing.Size(69, 17);
            this.checkBox_SetPorts.TabIndex = 6;
            this.checkBox_SetPorts.Text = "Set Ports";
            this.checkBox_SetPorts.UseVisualStyleBackColor = true;
            this.checkBox_SetPorts.CheckedChanged += new System.EventHandler(this.checkBox_SetPorts_CheckedChanged);
            // 
            // checkBox_SetPHY
            // 
            this.checkBox_SetPHY.AutoSize = true;
            this.checkBox_SetPHY.Location = new System.Drawing.Point(8, 1);
            this.checkBox_SetPHY.Name = "checkBox_SetPHY";
            this.checkBox_SetPHY.Size = new System.Drawing.Size(100, 17);
            this.checkBox_SetPHY.TabIndex = 2;
            this.checkBox_SetPHY.Text = "Set PHY Param";
            this.checkBox_SetPHY.UseVisualStyleBackColor = true;
            this.checkBox_SetPHY.CheckedChanged += new System.EventHandler(this.checkBox_SetPHY_CheckedChanged);
            // 
            // G3_Load_Config_Dialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(371, 285);
            this.Controls.Add(this.groupBox_DeviceMode);
            this.Controls.Add(this.groupBox_PHY);
            this.Controls.Add(this.button_Apply);
            this.Controls.Add(this.groupBox_Port);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "G3_Load_Config_Dialog";
            this.Text = "G3 System Configuration";
            this.groupBox_Port.ResumeLayout(false);
            this.groupBox_Port.PerformLayout();
            this.groupBox_PHY.ResumeLayout(false);
            this.groupBox_PHY.PerformLayout();
            this.groupBox_DeviceMode.ResumeLayout(false);
            this.groupBox_DeviceMode.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        #endregion


        #region Constructor

        /// <summary>
        /// Order matters here: the controls must exist before the handlers run, and the title is
        /// chosen before the version suffix is appended to it.
        /// </summary>
        public G3_Load_Config_Dialog(List<VComControl> vccList)
        {
            this.InitializeComponent();

            // Running the handlers once here makes the enabled state of each group's controls
            // match its unchecked "Set" box before the user touches anything.
            this.checkBox_SetDeviceMode_CheckedChanged(this.checkBox_SetDeviceMode, null);
            this.checkBox_SetPorts_CheckedChanged(this.checkBox_SetPorts, null);
            this.checkBox_SetPHY_CheckedChanged(this.checkBox_SetPHY, null);

            // The list is read later by index from worker threads, so it must not change while an
            // Apply is running.
            _VccList = vccList;

            // Two different properties are tested, DeviceType for FLEX OFDM and StealthDeviceType
            // for P1901.2; when neither matches, the designer title "G3 System Configuration"
            // stays.
            if (System_Information.DeviceType == DeviceType.PRIME_FLEX_OFDM)
            {
                this.Text = "FLEX OFDM System Configuration";
            }
            else if (System_Information.StealthDeviceType == DeviceType.P1901_2)
            {
                this.Text = "P1901.2 System Configuration";
            }

            // Set the version lable.
            _Version = "1.0.0.0";

            this.Text += String.Format(" - {0}", _Version);

            // SetParameters only sends coherent modulation as enabled while this box is visible,
            // so hiding it forces DISABLE.
            this.checkBox_COH.Visible = true;

             // All four modes are offered whatever the device type, and none is preselected, so
             // SelectedItem stays null until the user picks one.
             ModeItem[] items = new ModeItem[]
            {
                new ModeItem(Print.Enum(DeviceMode.PRIME_BOOTLOADER),    (int)DeviceMode.PRIME_BOOTLOADER),
                new ModeItem(Print.Enum(DeviceMode.PRIME_PRODUCTION),    (int)DeviceMode.PRIME_PRODUCTION),
                new ModeItem(Print.Enum(DeviceMode.P1901_2_PRODUCTION),  (int)DeviceMode.P1901_2_PRODUCTION),
                new ModeItem(Print.Enum(DeviceMode.FLEX_OFDM_PRODUCTION), (int)DeviceMode.FLEX_OFDM_PRODUCTION)
            };

            this.comboBox_DeviceMode.Items.AddRange(items);
        }

        #endregion

        #region Host Event Handlers

        /// <summary>
        /// SetParameters starts the worker threads and returns at once; the dialog closes while
        /// devices are still being configured.
        /// </summary>
        private void button_Apply_Click(object sender, EventArgs e)
        {
            // The check boxes are read and the messages built synchronously inside SetParameters,
            // so the dialog's choices are captured before Close runs.
            this.SetParameters();
            this.Close();
        }

        /// <summary>
        /// Runs on a worker thread for one device: ports first, then mode, then PHY, then a warm
        /// reset and a mode check. A null message skips its step.
        /// </summary>
        private void SetParameterThread(int index, Load_Configuration lc, Load_Port_Configuration lpc, Load_G3_Configuration lgc)
        {
            // index is the loop position captured when the thread was created, so each thread
            // works on exactly one device control.
            VComControl vcc = _VccList[index];

            // Each step stores its timeout text here before it writes, so the catch block reports
            // the step that failed.
            string error = "no error";

            try
            {
                Status_Reply sr = null;

                if(lpc != null)
                {
                    error = "Unable to set sciPort - timeout";
                    vcc.CommunicationChannel.Write(lpc);
                    // The reply is matched by the request's Id with a 3000 ms limit and cast with
                    // as, so a reply of any other type also counts as null here.
                    sr = (vcc.CommunicationChannel.WaitForMessage(lpc.Id, 3000, null, 0) as Status_Reply);

                    // Both NORMAL and PROCESSING_TASK are taken as success; anything else, or no
                    // reply within 3000 ms, fails.
                    if ((sr == null) || ((sr.Status != StatusCode.NORMAL) && (sr.Status != StatusCode.PROCESSING_TASK)))
                    {
                        error = String.Format("Unable to set the System Port Settings. Status Code = {0}.", Print.Enum(sr.Status));
                        throw new Exception(error);
                    }
                }

                if (lc != null)
                {
                    // The mode is written only after the port step has succeeded; a port failure
                    // throws and skips mode, PHY, reset and read-back for this device.
                    error = "Unable to Set Mode - Timeout";
                    vcc.CommunicationChannel.Write(lc);
                    sr = (vcc.CommunicationChannel.WaitForMessage(lc.Id, 3000, null, 0) as Status_Reply);

                    if ((sr == null) || ((sr.Status != StatusCode.NORMAL) && (sr.Status != StatusCode.PROCESSING_TASK)))
                    {
                        error = String.Format("System Configuration Failed.  Status Code = {0}.", Print.Enum(sr.Status));
                        throw new Exception(error);
                    }
                }

                if (lgc != null)
                {
                    // PHY parameters come last of the three writes, after ports and mode, and use
                    // the same accept rule of NORMAL or PROCESSING_TASK.
                    error = "Unable to set COH/TMR - Timeout";
                    vcc.CommunicationChannel.Write(lgc);
                    sr = (vcc.CommunicationChannel.WaitForMessage(lgc.Id, 3000, null, 0) as Status_Reply);

                    if ((sr == null) || ((sr.Status != StatusCode.NORMAL) && (sr.Status != StatusCode.PROCESSING_TASK)))
                    {
                        error = String.Format("Unable to set COH/TMR. Status Code = {0}.", Print.Enum(sr.Status));
                        throw new Exception(error);
                    }
                }

                // The reset is sent without waiting for a reply, and the 2000 ms sleep gives the
                // device time to restart before it is queried.
                Request_Shut_Down reset = new Request_Shut_Down();
                reset.ResetType = ResetType.WARM_RESET;
                vcc.CommunicationChannel.Write(reset);
                Thread.Sleep(2000);

                // A fresh request is written after the sleep, and its reply is the only thing read
                // back, again with a 3000 ms limit.
                Request_System_Information rdi = new Request_System_Information();
                vcc.CommunicationChannel.Write(rdi);

                // The device is coloured green before the reply arrives; a mode mismatch or an
                // exception then repaints it red.
                vcc.ForeColor = Color.LightGreen;
                vcc.BackColor = Color.LightGreen;

                // When no mode was sent, the device stays green as long as nothing before this
                // point threw.
                System_Information si = vcc.CommunicationChannel.WaitForMessage(rdi.Id, 3000, null, 0) as System_Information;

                // The mode is only checked when a mode was sent.
                if (lc != null && si.Mode != lc.DeviceMode)
                {
                    vcc.Fill(Color.Red, Color.Red, String.Format("Invalid Mode: {0}", Print.Enum(si.Mode)), Color.Black);
                }
            }
            catch (Exception)
            {
                // Every failure ends here, so a worker thread never lets an exception escape and
                // each device just shows its error text.
                vcc.Fill(Color.Red, Color.Red,  error, Color.Black);
            }
        }

        /// <summary>
        /// Builds each message only when its group's Set box is checked and leaves it null
        /// otherwise, which SetParameterThread treats as skip. With all three checked, every device
        /// gets ports, then mode, then PHY.
        /// </summary>
        private void SetParameters()
        {
            #region Load Config (Device Mode)

            Load_Configuration lc = null;

            if (this.checkBox_SetDeviceMode.Checked)
            {
                lc = new Load_Configuration();
                // Fallback used when Set Device Mode is checked but no combo item is selected.
                lc.DeviceMode       = DeviceMode.PRIME_BOOTLOADER;

                if((comboBox_DeviceMode.SelectedItem as ModeItem) != null)
                {
                    lc.DeviceMode = (DeviceMode)(comboBox_DeviceMode.SelectedItem as ModeItem).Value;
                }

                // The serial number is sent with length 0, as 16 bytes, and the EUI as 6 bytes.
                lc.AppyReply        = false;
                // These fields are fixed values; DeviceMode is the only part of this message taken
                // from the dialog.
                lc.AutoMode         = AutoMode.MODE_1;
                lc.SerialNumberLength = 0;
                lc.SerialNumber     = new ByteArray(16);
                lc.EUI              = new ByteArray(6);
            }


            #endregion 

            #region Load Port Configuration

            Load_Port_Configuration lpc = null;

            if (this.checkBox_SetPorts.Checked)
            {
                lpc = new Load_Port_Configuration();
                // Each port is PORT_A only when its SCI-A box is checked; otherwise it is PORT_B,
                // whatever SCI-B shows.
                if (this.checkBox_Host_SCIA.Checked == true)
                    lpc.DataPort = Port.PORT_A;
                else
                    lpc.DataPort = Port.PORT_B;

                // Checking both SCI-A and SCI-B gives PORT_A, and checking neither gives PORT_B.
                if (this.checkBox_Diag_SCIA.Checked == true)
                    lpc.DiagPort = Port.PORT_A;
                else
                    lpc.DiagPort = Port.PORT_B;
            }

            #endregion 

            #region G3 / PHY

            Load_G3_Configuration lgc = null;

            // Unlike COH, TMR has no visibility check; for example, with COH checked but hidden
            // and TMR checked, the message carries DISABLE and ACTIVE.
            if (this.checkBox_SetPHY.Checked)
            {
                lgc = new Load_G3_Configuration();
                lgc.COH = CoherentModulation.DISABLE;
                if (this.checkBox_COH.Checked == true && checkBox_COH.Visible == true)
                    lgc.COH = CoherentModulation.ENABLE;

                lgc.TMR = ToneMapRequestMode.OFF;
                if (this.checkBox_TMR.Checked == true)
                    lgc.TMR = ToneMapRequestMode.ACTIVE;
            }

            #endregion

            #region create threads

            // When no group is checked, no thread is started and Apply only closes the dialog.
            if(lc != null || lpc != null || lgc != null)
            {
                // Starts every thread without waiting, so the loop finishes as soon as the last
                // one starts. lc and lpc are not copied: every thread is handed the same two
                // objects, and only the PHY message differs per device.
                for (int ii = 0; ii < _VccList.Count; ii++)
                {
                    VComControl vcc = _VccList[ii];

                    // Each device gets its own copy carrying its LongAddress, as the threads send
                    // them at the same time.
                    Load_G3_Configuration deviceLgc = null;
                    if(lgc != null)
                        deviceLgc = new Load_G3_Configuration() { COH = lgc.COH, TMR = lgc.TMR, LongAddress = vcc.Address };

                    // Copies the loop index so each lambda keeps its own device index instead of
                    // sharing ii.
                    int temp = ii;
                    (new Thread((ThreadStart)(() => this.SetParameterThread(temp, lc, lpc, deviceLgc)))
                    {
                        // Background threads do not keep the process alive if the application
                        // exits mid-configuration.
                        Name = String.Format("Set {0} Parameters", vcc.Name),
                        IsBackground = true
                    }).Start();
                }
            }

            #endregion
        }

        /// <summary>
        /// Enables the mode label and combo only while the box is checked; the box starts
        /// unchecked, so both start disabled.
        /// </summary>
        private void checkBox_SetDeviceMode_CheckedChanged(object sender, EventArgs e)
        {
            // The sender is assumed to be a CheckBox; the constructor passes the matching box
            // explicitly.
            CheckBox cb = (sender as CheckBox);
            label_DeviceMode.Enabled        = cb.Checked;
            comboBox_DeviceMode.Enabled     = cb.Checked;
        }

        /// <summary>
        /// Enables or disables both labels and all four SCI boxes together, but leaves their
        /// checked state alone, so earlier ticks are kept while the group is disabled.
        /// </summary>
        private void checkBox_SetPorts_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (sender as CheckBox);
            label_DiagPort.Enabled          = cb.Checked;
            label_HostPort.Enabled          = cb.Checked;
            checkBox_Diag_SCIA.Enabled      = cb.Checked;
            checkBox_Diag_SCIB.Enabled      = cb.Checked;
            checkBox_Host_SCIA.Enabled      = cb.Checked;
            checkBox_Host_SCIB.Enabled      = cb.Checked;
        }

        /// <summary>
        /// Only the enabled state changes here; COH visibility is set separately in the
        /// constructor.
        /// </summary>
        private void checkBox_SetPHY_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (sender as CheckBox);

            checkBox_COH.Enabled            = cb.Checked;
            checkBox_TMR.Enabled            = cb.Checked;
        }

        #endregion

    }

    #endregion

}
