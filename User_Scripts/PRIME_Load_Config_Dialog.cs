/*
 * Reads a PLC's system information on a background thread and shows it in an editable settings
 * form. It then sends back only the configuration groups the user changed. Showing the form or
 * pressing Refresh starts a thread that queues Request_System_Information, waits for a
 * System_Information_PRIME_LLC from the PLC and passes it to UpdateData. UpdateData moves to the
 * UI thread, fills the controls and stores matching private baseline fields. Every editable
 * control's change event recomputes DataChanged, which compares four groups (system, ports, PHY,
 * MAC) against those baselines to enable Apply. SetParameters packs the changed groups into one
 * Load_System_Config and waits for its Status_Reply. On success it queues a hard reset, pauses,
 * and reloads through the same visibility path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using static System_GUI.Basic;

namespace User_Scripts
{
    /// <summary>
    /// Settings dialog for a PLC modem. It reads the system information on a background thread and
    /// shows it. It then sends only the configuration groups whose controls differ from the last
    /// values read, followed by a hard reset.
    /// </summary>
    public class PRIME_Load_Config_Dialog : ApplicationForm
    {
        /// <summary>
        /// Disposed together with the form when Dispose is called with disposing true; stays null
        /// unless something assigns it.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Releases the component container first, then lets the base form release its controls and
        /// handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and positions every control and wires the designer-level handlers: device mode,
        /// the four port boxes, the four buttons and VisibleChanged. These are subscribed before
        /// the constructor adds its DataChanged hooks, so on any change the control's own handler
        /// runs first and DataChanged sees its result. Layout is suspended while controls are added
        /// and resumed at the end so positions are applied once.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(PRIME_Load_Config_Dialog));
            this.label1 = new System.Windows.Forms.Label();
            this.label_DeviceType = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label_FW_Version = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label_HardwareRev = new System.Windows.Forms.Label();
            this.comboBox_DeviceMode = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBox_AutomaticValue = new System.Windows.Forms.CheckBox();
            this.groupBox_Port = new System.Windows.Forms.GroupBox();
            this.checkBox_Diag_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Diag_SCIA = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBox_Host_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Host_SCIA = new System.Windows.Forms.CheckBox();
            this.groupBox_System = new System.Windows.Forms.GroupBox();
            this.textBox_SerialNumber = new System.Windows.Forms.MaskedTextBox();
            this.textBox_EUI = new System.Windows.Forms.MaskedTextBox();
            this.textBox_SerialNumberLen = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox_PHY = new System.Windows.Forms.GroupBox();
            this.groupBox_MAC = new System.Windows.Forms.GroupBox();
            this.checkBox_Default_PAC = new System.Windows.Forms.CheckBox();
            this.checkBox_ARQ = new System.Windows.Forms.CheckBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Apply = new System.Windows.Forms.Button();
            this.button_Refresh = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.checkBox_PRM = new System.Windows.Forms.CheckBox();
            this.checkBox_Robo = new System.Windows.Forms.CheckBox();
            this.groupBox_Port.SuspendLayout();
            this.groupBox_System.SuspendLayout();
            this.groupBox_PHY.SuspendLayout();
            this.groupBox_MAC.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Device Type";
            // 
            // label_DeviceType
            // 
            this.label_DeviceType.AutoSize = true;
            this.label_DeviceType.Location = new System.Drawing.Point(80, 11);
            this.label_DeviceType.Name = "label_DeviceType";
            this.label_DeviceType.Size = new System.Drawing.Size(68, 13);
            this.label_DeviceType.TabIndex = 1;
            this.label_DeviceType.Text = "Device Type";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(245, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "FW Ver.";
            // 
            // label_FW_Version
            // 
            this.label_FW_Version.AutoSize = true;
            this.label_FW_Version.Location = new System.Drawing.Point(297, 11);
            this.label_FW_Version.Name = "label_FW_Version";
            this.label_FW_Version.Size = new System.Drawing.Size(40, 13);
            this.label_FW_Version.TabIndex = 3;
            this.label_FW_Version.Text = "6.0.0.0";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 34);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Hdw Rev.";
            // 
            // label_HardwareRev
            // 
            this.label_HardwareRev.AutoSize = true;
            this.label_HardwareRev.CausesValidation = false;
            this.label_HardwareRev.Location = new System.Drawing.Point(80, 34);
            this.label_HardwareRev.Name = "label_HardwareRev";
            this.label_HardwareRev.Size = new System.Drawing.Size(41, 13);
            this.label_HardwareRev.TabIndex = 5;
            this.label_HardwareRev.Text = "Rev. D";
            // 
            // comboBox_DeviceMode
            // 
            this.comboBox_DeviceMode.FormattingEnabled = true;
            this.comboBox_DeviceMode.Items.AddRange(new object[] {
            "IEC-432 LLC",
            "AppEMU - MAC",
            "AppEMU - LLC",
            "Point - to - Point",
            "MAC"});
            this.comboBox_DeviceMode.Location = new System.Drawing.Point(82, 53);
            this.comboBox_DeviceMode.Name = "comboBox_DeviceMode";
            this.comboBox_DeviceMode.Size = new System.Drawing.Size(139, 21);
            this.comboBox_DeviceMode.TabIndex = 7;
            this.comboBox_DeviceMode.SelectedIndexChanged += new System.EventHandler(this.comboBox_DeviceMode_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(5, 57);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(71, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Device Mode";
            // 
            // checkBox_AutomaticValue
            // 
            this.checkBox_AutomaticValue.AutoSize = true;
            this.checkBox_AutomaticValue.Checked = true;
            this.checkBox_AutomaticValue.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_AutomaticValue.Enabled = false;
            this.checkBox_AutomaticValue.Location = new System.Drawing.Point(245, 55);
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
            this.groupBox_Port.Controls.Add(this.label7);
            this.groupBox_Port.Controls.Add(this.label6);
            this.groupBox_Port.Controls.Add(this.checkBox_Host_SCIB);
            this.groupBox_Port.Controls.Add(this.checkBox_Host_SCIA);
            this.groupBox_Port.Location = new System.Drawing.Point(5, 87);
            this.groupBox_Port.Name = "groupBox_Port";
            this.groupBox_Port.Size = new System.Drawing.Size(368, 65);
            this.groupBox_Port.TabIndex = 10;
            this.groupBox_Port.TabStop = false;
            this.groupBox_Port.Text = "Ports";
            // 
            // checkBox_Diag_SCIB
            // 
            this.checkBox_Diag_SCIB.AutoSize = true;
            this.checkBox_Diag_SCIB.Location = new System.Drawing.Point(263, 36);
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
            this.checkBox_Diag_SCIA.Location = new System.Drawing.Point(206, 36);
            this.checkBox_Diag_SCIA.Name = "checkBox_Diag_SCIA";
            this.checkBox_Diag_SCIA.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Diag_SCIA.TabIndex = 4;
            this.checkBox_Diag_SCIA.Text = "SCI-A";
            this.checkBox_Diag_SCIA.UseVisualStyleBackColor = true;
            this.checkBox_Diag_SCIA.CheckedChanged += new System.EventHandler(this.checkBox_Diag_SCIA_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(224, 18);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(51, 13);
            this.label7.TabIndex = 3;
            this.label7.Text = "Diag Port";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(75, 18);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(51, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Host Port";
            // 
            // checkBox_Host_SCIB
            // 
            this.checkBox_Host_SCIB.AutoSize = true;
            this.checkBox_Host_SCIB.Location = new System.Drawing.Point(118, 36);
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
            this.checkBox_Host_SCIA.Location = new System.Drawing.Point(62, 36);
            this.checkBox_Host_SCIA.Name = "checkBox_Host_SCIA";
            this.checkBox_Host_SCIA.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Host_SCIA.TabIndex = 0;
            this.checkBox_Host_SCIA.Text = "SCI-A";
            this.checkBox_Host_SCIA.UseVisualStyleBackColor = true;
            this.checkBox_Host_SCIA.CheckedChanged += new System.EventHandler(this.checkBox_Host_SCIA_CheckedChanged);
            // 
            // groupBox_System
            // 
            this.groupBox_System.Controls.Add(this.textBox_SerialNumber);
            this.groupBox_System.Controls.Add(this.textBox_EUI);
            this.groupBox_System.Controls.Add(this.textBox_SerialNumberLen);
            this.groupBox_System.Controls.Add(this.label10);
            this.groupBox_System.Controls.Add(this.label9);
            this.groupBox_System.Controls.Add(this.label8);
            this.groupBox_System.Location = new System.Drawing.Point(5, 159);
            this.groupBox_System.Name = "groupBox_System";
            this.groupBox_System.Size = new System.Drawing.Size(368, 85);
            this.groupBox_System.TabIndex = 11;
            this.groupBox_System.TabStop = false;
            this.groupBox_System.Text = "System";
            // 
            // textBox_SerialNumber
            // 
            this.textBox_SerialNumber.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.textBox_SerialNumber.Location = new System.Drawing.Point(62, 16);
            this.textBox_SerialNumber.Name = "textBox_SerialNumber";
            this.textBox_SerialNumber.PromptChar = '#';
            this.textBox_SerialNumber.Size = new System.Drawing.Size(296, 20);
            this.textBox_SerialNumber.TabIndex = 6;
            // 
            // textBox_EUI
            // 
            this.textBox_EUI.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.textBox_EUI.Location = new System.Drawing.Point(227, 49);
            this.textBox_EUI.Mask = ">&&:&&:&&:&&:&&:&&";
            this.textBox_EUI.Name = "textBox_EUI";
            this.textBox_EUI.PromptChar = '#';
            this.textBox_EUI.Size = new System.Drawing.Size(131, 20);
            this.textBox_EUI.TabIndex = 5;
            // 
            // textBox_SerialNumberLen
            // 
            this.textBox_SerialNumberLen.BackColor = System.Drawing.Color.White;
            this.textBox_SerialNumberLen.Location = new System.Drawing.Point(91, 49);
            this.textBox_SerialNumberLen.Name = "textBox_SerialNumberLen";
            this.textBox_SerialNumberLen.Size = new System.Drawing.Size(30, 20);
            this.textBox_SerialNumberLen.TabIndex = 4;
            this.textBox_SerialNumberLen.Text = "6";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(199, 53);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(25, 13);
            this.label10.TabIndex = 2;
            this.label10.Text = "EUI";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 53);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(79, 13);
            this.label9.TabIndex = 1;
            this.label9.Text = "Serial # Length";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 20);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(43, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "Serial #";
            // 
            // groupBox_PHY
            // 
            this.groupBox_PHY.Controls.Add(this.checkBox_Robo);
            this.groupBox_PHY.Controls.Add(this.checkBox_PRM);
            this.groupBox_PHY.Location = new System.Drawing.Point(5, 251);
            this.groupBox_PHY.Name = "groupBox_PHY";
            this.groupBox_PHY.Size = new System.Drawing.Size(368, 49);
            this.groupBox_PHY.TabIndex = 12;
            this.groupBox_PHY.TabStop = false;
            this.groupBox_PHY.Text = "PHY";
            // 
            // groupBox_MAC
            // 
            this.groupBox_MAC.Controls.Add(this.checkBox_Default_PAC);
            this.groupBox_MAC.Controls.Add(this.checkBox_ARQ);
            this.groupBox_MAC.Location = new System.Drawing.Point(5, 307);
            this.groupBox_MAC.Name = "groupBox_MAC";
            this.groupBox_MAC.Size = new System.Drawing.Size(368, 56);
            this.groupBox_MAC.TabIndex = 13;
            this.groupBox_MAC.TabStop = false;
            this.groupBox_MAC.Text = "MAC";
            // 
            // checkBox_Default_PAC
            // 
            this.checkBox_Default_PAC.AutoSize = true;
            this.checkBox_Default_PAC.Location = new System.Drawing.Point(190, 20);
            this.checkBox_Default_PAC.Name = "checkBox_Default_PAC";
            this.checkBox_Default_PAC.Size = new System.Drawing.Size(126, 17);
            this.checkBox_Default_PAC.TabIndex = 1;
            this.checkBox_Default_PAC.Text = "Default PAC Enabled";
            this.checkBox_Default_PAC.UseVisualStyleBackColor = true;
            // 
            // checkBox_ARQ
            // 
            this.checkBox_ARQ.AutoSize = true;
            this.checkBox_ARQ.Location = new System.Drawing.Point(11, 20);
            this.checkBox_ARQ.Name = "checkBox_ARQ";
            this.checkBox_ARQ.Size = new System.Drawing.Size(128, 17);
            this.checkBox_ARQ.TabIndex = 0;
            this.checkBox_ARQ.Text = "Default ARQ Enabled";
            this.checkBox_ARQ.UseVisualStyleBackColor = true;
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(5, 378);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 15;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Apply
            // 
            this.button_Apply.Location = new System.Drawing.Point(102, 378);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(75, 23);
            this.button_Apply.TabIndex = 16;
            this.button_Apply.Text = "Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // button_Refresh
            // 
            this.button_Refresh.Location = new System.Drawing.Point(199, 378);
            this.button_Refresh.Name = "button_Refresh";
            this.button_Refresh.Size = new System.Drawing.Size(75, 23);
            this.button_Refresh.TabIndex = 17;
            this.button_Refresh.Text = "Refresh";
            this.button_Refresh.UseVisualStyleBackColor = true;
            this.button_Refresh.Click += new System.EventHandler(this.button_Refresh_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(296, 378);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 18;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // checkBox_PRM
            // 
            this.checkBox_PRM.AutoSize = true;
            this.checkBox_PRM.Location = new System.Drawing.Point(11, 20);
            this.checkBox_PRM.Name = "checkBox_PRM";
            this.checkBox_PRM.Size = new System.Drawing.Size(73, 17);
            this.checkBox_PRM.TabIndex = 0;
            this.checkBox_PRM.Text = "PRM Flag";
            this.checkBox_PRM.UseVisualStyleBackColor = true;
            // 
            // checkBox_Robo
            // 
            this.checkBox_Robo.AutoSize = true;
            this.checkBox_Robo.Location = new System.Drawing.Point(118, 20);
            this.checkBox_Robo.Name = "checkBox_Robo";
            this.checkBox_Robo.Size = new System.Drawing.Size(88, 17);
            this.checkBox_Robo.TabIndex = 1;
            this.checkBox_Robo.Text = "Enable Robo";
            this.checkBox_Robo.UseVisualStyleBackColor = true;
            // 
            // PRIME_Load_Config_Dialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(379, 413);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Refresh);
            this.Controls.Add(this.button_Apply);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.groupBox_MAC);
            this.Controls.Add(this.groupBox_PHY);
            this.Controls.Add(this.groupBox_System);
            this.Controls.Add(this.groupBox_Port);
            this.Controls.Add(this.checkBox_AutomaticValue);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBox_DeviceMode);
            this.Controls.Add(this.label_HardwareRev);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label_FW_Version);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_DeviceType);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PRIME_Load_Config_Dialog";
            this.Text = "PRIME System Configuration";
            this.VisibleChanged += new System.EventHandler(this.PRIME_Load_Config_Dialog_VisibleChanged);
            this.groupBox_Port.ResumeLayout(false);
            this.groupBox_Port.PerformLayout();
            this.groupBox_System.ResumeLayout(false);
            this.groupBox_System.PerformLayout();
            this.groupBox_PHY.ResumeLayout(false);
            this.groupBox_PHY.PerformLayout();
            this.groupBox_MAC.ResumeLayout(false);
            this.groupBox_MAC.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Controls created in InitializeComponent. Each editable one has a matching baseline field
        /// below that UpdateData sets and DataChanged compares against.
        /// </summary>
        private Label label1;
        private Label label_DeviceType;
        private Label label2;
        private Label label_FW_Version;
        private Label label3;
        private Label label_HardwareRev;
        /// <summary>
        /// The item order is the mode index. SelectedIndex is cast to DeviceMode when sending, and
        /// the mode read from the device is used as the index to select. Reordering or inserting
        /// items changes which mode is sent for a given entry.
        /// </summary>
        private ComboBox comboBox_DeviceMode;
        private Label label5;
        private CheckBox checkBox_AutomaticValue;
        private GroupBox groupBox_Port;
        private CheckBox checkBox_Diag_SCIB;
        private CheckBox checkBox_Diag_SCIA;
        private Label label7;
        private Label label6;
        private CheckBox checkBox_Host_SCIB;
        private CheckBox checkBox_Host_SCIA;
        private GroupBox groupBox_System;
        /// <summary>
        /// Parsed with ParseTextBox wherever its value is needed. It is validated to 1 to 16 when
        /// focus leaves it, and its value sets how many serial number bytes are sent.
        /// </summary>
        private TextBox textBox_SerialNumberLen;
        private Label label10;
        private Label label9;
        private Label label8;
        private GroupBox groupBox_PHY;
        private GroupBox groupBox_MAC;
        private CheckBox checkBox_Default_PAC;
        private CheckBox checkBox_ARQ;
        private Button button_OK;
        private Button button_Apply;
        private Button button_Refresh;
        private Button button_Cancel;
        /// <summary>
        /// The mask lays out six two-character groups separated by colons, and the leading '&gt;'
        /// shows typed letters in upper case. Key presses also go through TextBox_Hex_Mask.
        /// </summary>
        private MaskedTextBox textBox_EUI;
        /// <summary>
        /// No mask is set, so its text length is free. Its text is compared as a string with the
        /// colon-separated form stored by the last read.
        /// </summary>
        private MaskedTextBox textBox_SerialNumber;
        private CheckBox checkBox_Robo;
        private CheckBox checkBox_PRM;

        // this variable holds the device mode, changes
        // to it force a load config message
        private int _deviceMode;

        /// <summary>
        /// Holds the last-read AutoMode state that the Automatic Mode box is compared against.
        /// </summary>
        private bool _LLC_Mode;

        // config the diagnostic ports to respond to ApplyRPY
        private bool _use_RPY;

        // host and diag ports
        private bool _hostPort_SCIA;
        /// <summary>
        /// Port baselines, one per check box. Each holds the checked state the last read produced,
        /// and PortsDataChanged compares all four with the boxes.
        /// </summary>
        private bool _hostPort_SCIB;
        private bool _diagPort_SCIA;
        private bool _diagPort_SCIB;

        // data changes forces a load config message
        private string _serialNumber;

        /// <summary>
        /// Length read from the device. It is compared with the parsed length box, so typing the
        /// same number again does not count as a change.
        /// </summary>
        private int _serialNumberLength;

        // data changes forces a load config message
        private string _eui;

        // MAC
        private bool _default_ARQ;

        /// <summary>
        /// PAC baseline, set from the device's MAC_PAC value on each read and compared in
        /// MAC_DataChanged.
        /// </summary>
        private bool _default_PAC;

        // PHY section
        private bool _PRM;

        /// <summary>
        /// Robo baseline, taken from the device's PRIME_PHY_Mode compared with DefaultEnum.True. It
        /// is sent back as PHY_Mode when the PHY group changes.
        /// </summary>
        private bool _Robo;

        // MAC section
        private byte _defaultSecurityProfile;

        /// <summary>
        /// Set after the first successful read so the ARQ default is applied only once per dialog
        /// instance.
        /// </summary>
        private bool _doOnce;

        /// <summary>
        /// Baselines start empty or false, so Apply can light up before the first read finishes if
        /// the user edits early.
        /// </summary>
        public PRIME_Load_Config_Dialog()
        {
            // The string baselines must not be null, because SystemDataChanged calls CompareTo on
            // them whenever any change event fires, including before the first read.
            _serialNumber = "";
            _eui = "";
            // Cleared so the first successful read in UpdateDialog applies the ARQ default.
            _doOnce = false;
            InitializeComponent();
            // Must follow InitializeComponent, which sets the title text that this appends the
            // port name to.
            SetFormText();

            // Walks one level into each group box and hooks change detection for every editable
            // control. MaskedTextBox does not derive from TextBox, so it needs its own branch.
            foreach (Control cControl in Controls)
            {
                if (cControl is GroupBox)
                {
                    foreach (Control cChild in cControl.Controls)
                    {
                        if (cChild is TextBox)
                        {
                            TextBox tb = cChild as TextBox;
                            tb.TextChanged += DataChanged;
                        }
                        else if (cChild is MaskedTextBox)
                        {
                            MaskedTextBox tb = cChild as MaskedTextBox;
                            tb.TextChanged += DataChanged;
                        }
                        else if (cChild is ComboBox)
                        {
                            ComboBox cb = cChild as ComboBox;
                            cb.SelectedIndexChanged += DataChanged;
                        }
                        else if (cChild is CheckBox)
                        {
                            CheckBox cb = cChild as CheckBox;
                            cb.CheckedChanged += DataChanged;
                        }
                    }
                }
            }

            // These controls sit directly on the form rather than in a group box, so the loop
            // above does not reach them.
            comboBox_DeviceMode.SelectedIndexChanged += DataChanged;
            checkBox_AutomaticValue.CheckedChanged += DataChanged;
            checkBox_Robo.CheckedChanged += DataChanged;
            checkBox_PRM.CheckedChanged += DataChanged;

            // The EUI, serial number and length boxes all route key presses through the shared
            // TextBox_Hex_Mask handler.
            textBox_EUI.KeyPress += TextBox_Hex_Mask;
            textBox_SerialNumber.KeyPress += TextBox_Hex_Mask;
            textBox_SerialNumberLen.KeyPress += TextBox_Hex_Mask;
            // Raised when focus leaves the length box, so an out-of-range length is caught before
            // the user can move on.
            textBox_SerialNumberLen.Validating += textBox_SerialNumberLen_Validating;
        }

        /// <summary>
        /// Accepts lengths from 1 to 16 inclusive. Setting Cancel keeps the focus in the box until
        /// the value is corrected.
        /// </summary>
        private void textBox_SerialNumberLen_Validating(object sender, CancelEventArgs e)
        {
            // Parsed as unsigned, so 0 is the only value that fails the lower bound.
            uint length = ParseTextBox(textBox_SerialNumberLen);
            if (length < 1 || length > 16)
            {
                MessageBox.Show(this, "Invalid Serial Number length.\r\n It must be between 1 and 16", 
                    "Invalid Serial Number Length",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// All change hooks land here. Apply is recomputed from scratch each time rather than
        /// latched, so undoing an edit back to the read value disables Apply again.
        /// </summary>
        private void DataChanged(object sender, EventArgs e)
        {
            button_Apply.Enabled = DataChanged();
        }

        /// <summary>
        /// Apply is enabled exactly when this is true. Each group check is also used on its own in
        /// SetParameters to decide which messages to send.
        /// </summary>
        private bool DataChanged()
        {
            // Stops at the first group that differs. The order changes only how much is evaluated,
            // not the result.
            bool value = false;
            if (SystemDataChanged())
                value = true;
            else if (PortsDataChanged())
                value = true;
            else if (PHY_DataChanged())
                value = true;
            else if (MAC_DataChanged())
                value = true;

            return value;
        }

        /// <summary>
        /// The security profile is not compared because no control edits it. It is only echoed back
        /// in the MAC message.
        /// </summary>
        private bool MAC_DataChanged()
        {
            bool ret_val = false;
            if (_default_ARQ != checkBox_ARQ.Checked)
                ret_val = true;
            else if (_default_PAC != checkBox_Default_PAC.Checked)
                ret_val = true;

            return ret_val;
        }

        /// <summary>
        /// Either box differing marks the whole PHY group as changed, and SetParameters then sends
        /// both values.
        /// </summary>
        private bool PHY_DataChanged()
        {
            bool ret_val = false;
            if (_Robo != checkBox_Robo.Checked)
                ret_val = true;
            else if (_PRM != checkBox_PRM.Checked)
                ret_val = true;

            return ret_val;
        }

        /// <summary>
        /// Because each port's SCI-A and SCI-B boxes are toggled as a pair, one user click usually
        /// makes two of these comparisons differ.
        /// </summary>
        private bool PortsDataChanged()
        {
            bool ret_val = false;
            if (_diagPort_SCIA != checkBox_Diag_SCIA.Checked)
                ret_val = true;
            else if (_diagPort_SCIB != checkBox_Diag_SCIB.Checked)
            {
                ret_val = true;
            }
            else if (_hostPort_SCIA != checkBox_Host_SCIA.Checked)
            {
                ret_val = true;
            }

            else if (_hostPort_SCIB != checkBox_Host_SCIB.Checked)
            {
                ret_val = true;
            }

            return ret_val;
        }

        /// <summary>
        /// The combo box index is compared with the mode index read from the device, and the
        /// Automatic Mode box with the last-read AutoMode value.
        /// </summary>
        private bool SystemDataChanged()
        {
            // Changing the mode away from the first entry forces Automatic Mode checked. For
            // example, a device read as mode 0 with AutoMode false, then set to index 2, differs
            // on both the mode and the Automatic Mode comparison.
            bool ret_val = false;
            if(_deviceMode != comboBox_DeviceMode.SelectedIndex)
            {
                ret_val = true;
            }
            else if(_serialNumber.CompareTo(textBox_SerialNumber.Text) != 0)
            {
                ret_val = true;
            }
            else if(_serialNumberLength != ParseTextBox(textBox_SerialNumberLen))
            {
                ret_val = true;
            }
            else if(_eui.CompareTo(textBox_EUI.Text) != 0)
            {
                ret_val = true;
            }
            else if(_LLC_Mode != checkBox_AutomaticValue.Checked)
            {
                ret_val = true;
            }

            return ret_val;
        }

        /// <summary>
        /// Warns only when a SCI-A box is changed and both ports end up on SCI-A. If the user
        /// cancels, the box that was just checked is unchecked. Its toggle handler then moves that
        /// port to SCI-B.
        /// </summary>
        private void CheckPrimePorts(object sender, EventArgs e)
        {
            // Only the SCI-A boxes can produce the both-on-SCI-A state, so SCI-B senders skip the
            // check.
            if(sender == checkBox_Diag_SCIA || 
                sender == checkBox_Host_SCIA)
            {
                // Tested after the click has already changed the box, so this sees the state the
                // user is about to apply.
                if(checkBox_Diag_SCIA.Checked && checkBox_Host_SCIA.Checked)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("Are you sure?");
                    sb.AppendLine("Setting both the diag and host ports to SCI-A " +
                        "will put the PLC in conformance test mode.");
                    sb.AppendLine("A null modem cable attached to SCI-A will be required " +
                        "to communicate with the PLC.");
                    sb.AppendLine("Without a null modem cable the PLC ports can not be changed.");
                    DialogResult dr = MessageBox.Show(this, sb.ToString(),
                               "PRIME SCI-A Warning",
                               MessageBoxButtons.OKCancel, 
                               MessageBoxIcon.Exclamation);
                    if (dr == DialogResult.Cancel)
                    {
                        CheckBox checkbox = sender as CheckBox;
                        // Unchecking here re-enters the same box's CheckedChanged handler. That
                        // nested call finds only one port on SCI-A, shows no warning, and checks
                        // the partner SCI-B box.
                        if (checkbox != null) checkbox.Checked = false;
                    }
                }                
            }
        }

        /// <summary>
        /// Each port keeps exactly one of SCI-A or SCI-B checked. Setting the partner raises the
        /// partner's handler, which sets this box to the value it already has. No further event
        /// follows, so the pair settles after one round trip.
        /// </summary>
        private void checkBox_Host_SCIA_CheckedChanged(object sender, EventArgs e)
        {
            // The warning check runs before the partner is toggled. Trace: with host on SCI-B,
            // checking Host SCI-A clears Host SCI-B. Host SCI-B's handler then sets Host SCI-A to
            // true, which it already is, so no further event is raised.
            CheckPrimePorts(sender, e);
            // toggle between SCIA and SCIB
            if(checkBox_Host_SCIA.Checked)
            {
                checkBox_Host_SCIB.Checked = false;
            }
            else
            {
                checkBox_Host_SCIB.Checked = true;
            }
        }

        /// <summary>
        /// Mirror of the SCI-A handler for the host port. Unchecking SCI-B checks SCI-A, which can
        /// raise the both-on-SCI-A warning through the SCI-A box's own handler.
        /// </summary>
        private void checkBox_HOST_SCIB_CheckedChanged(object sender, EventArgs e)
        {
            CheckPrimePorts(sender, e);
            // toggle between SCIA and SCIB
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
        /// Same pairing for the diagnostic port. The warning is raised when this box's check puts
        /// both ports on SCI-A.
        /// </summary>
        private void checkBox_Diag_SCIA_CheckedChanged(object sender, EventArgs e)
        {
            CheckPrimePorts(sender, e);
            // toggle between SCIA and SCIB
            if (checkBox_Diag_SCIA.Checked)
            {
                checkBox_Diag_SCIB.Checked = false;
            }
            else
            {
                checkBox_Diag_SCIB.Checked = true;
            }
        }
        /// <summary>
        /// Completes the diagnostic pair. Together the four handlers keep exactly one box per port
        /// checked after any single click.
        /// </summary>
        private void checkBox_Diag_SCIB_CheckedChanged(object sender, EventArgs e)
        {
            CheckPrimePorts(sender, e);
            // toggle between SCIA and SCIB
            if (checkBox_Diag_SCIB.Checked)
            {
                checkBox_Diag_SCIA.Checked = false;
            }
            else
            {
                checkBox_Diag_SCIA.Checked = true;
            }
        }

        /// <summary>
        /// Closes whether or not the device accepted the configuration, after any failure message
        /// SetParameters has shown.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            SetParameters();
            Close();
        }

        /// <summary>
        /// Leaves the dialog open. On success SetParameters itself triggers the reload that resets
        /// the baselines and disables Apply.
        /// </summary>
        private void button_Apply_Click(object sender, EventArgs e)
        {
            SetParameters();
        }

        private void button_Refresh_Click(object sender, EventArgs e)
        {
            // Reuses the visibility handler, so Refresh re-reads the device on a background thread
            // exactly as showing the dialog does.
            PRIME_Load_Config_Dialog_VisibleChanged(this, null);
        }

        /// <summary>
        /// Asks for confirmation only when unsent changes exist. Answering No leaves the dialog
        /// open with the edits intact.
        /// </summary>
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            if(DataChanged())
            {
                DialogResult result = MessageBox.Show(this, 
                    "The PRIME configuration data has been changed.\r\nAre you sure you want to exit?",
                    "Configuration Data Changed",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                if(result == DialogResult.Yes)
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Builds one Load_System_Config holding only the groups that changed, then waits for a
        /// Status_Reply to that message. Only a Success status leads to the hard reset and the
        /// reload.
        /// </summary>
        private void SetParameters()
        {
            // if the data hasn't changed 
            // don't send anything
            if (DataChanged())
            {
                // A single message carries every changed group in its ConfigurationList, so the
                // device gets one request and returns one Status_Reply for all of them.
                Load_System_Config config = new Load_System_Config();
                //** Load System Configuration Message **/
                if (SystemDataChanged())
                {
                    // When any system field changed, all system fields are sent from the current
                    // controls, not only the one that differs. ApplyReply is always sent as false
                    // here.
                    Load_Configuration load_config = new Load_Configuration
                    {
                        DeviceMode = (DeviceMode)comboBox_DeviceMode.SelectedIndex,
                        AppyReply = false,
                        AutoMode = AutoMode.True
                    };

                    // AutoMode defaults to True, and only an unchecked box sends False.
                    if(checkBox_AutomaticValue.Checked == false)
                    {
                        load_config.AutoMode = AutoMode.False;
                    }
                    // The length field is also passed as both size arguments of the serial number
                    // parse, so the bytes sent always match the length sent.
                    load_config.SerialNumberLength = (ushort) ParseTextBox(textBox_SerialNumberLen);
                    load_config.SerialNumber = (ByteArray)ParseToByteArray(textBox_SerialNumber.Text, ':',
                        load_config.SerialNumberLength, load_config.SerialNumberLength);

                    // The EUI is always six bytes, matching the six hex pairs of its input mask.
                    load_config.EUI = (ByteArray)ParseToByteArray(textBox_EUI.Text, ':', 6, 6);

                    // Added before the other groups, so the list order is system, ports, PHY, MAC
                    // for whichever groups are present.
                    config.ConfigurationList.Add(load_config);
                }

                //** Load port configuration message */
                if (PortsDataChanged())
                {
                    // Only the SCI-A box of each pair is read. This relies on the toggle handlers
                    // leaving exactly one box per port checked.
                    Load_Port_Configuration portConfig = new Load_Port_Configuration();
                    if(checkBox_Host_SCIA.Checked)
                    {
                        portConfig.DataPort = Port.SCIA;
                    }
                    else
                    {
                        portConfig.DataPort = Port.SCIB;
                    }

                    if(checkBox_Diag_SCIA.Checked)
                    {
                        portConfig.DiagPort = Port.SCIA;
                    }
                    else
                    {
                        portConfig.DiagPort = Port.SCIB;
                    }

                    config.ConfigurationList.Add(portConfig);
                }

                // When the PRM box is unchecked, PRM is not assigned, so the message's own initial
                // value is sent for it.
                if (PHY_DataChanged())
                {
                    //** Load PRIME PHY Configuration Message */
                    Load_PRIME_PHY_Configuration phyMessage = new Load_PRIME_PHY_Configuration()
                    {
                        PHY_Mode = PHYMode.False
                    };

                    if (checkBox_Robo.Checked)
                        phyMessage.PHY_Mode = PHYMode.True;

                    if (checkBox_PRM.Checked)
                        phyMessage.PRM = PRM_Mode.True;

                    config.ConfigurationList.Add(phyMessage);
                }

                //** Load PRIME MAC Configuration Message */
                if (MAC_DataChanged())
                {
                    // ARQ and PAC are both set explicitly from their boxes, so the message always
                    // states both defaults.
                    Load_PRIME_MAC_Configuration macMessage = new Load_PRIME_MAC_Configuration()
                    {
                        Default_ARQ = MAC_Default_ARQ.False
                    };
                    if (checkBox_ARQ.Checked)
                        macMessage.Default_ARQ = MAC_Default_ARQ.True;

                    macMessage.Default_PAC = MAC_Default_PAC.False;
                    if (checkBox_Default_PAC.Checked)
                        macMessage.Default_PAC = MAC_Default_PAC.True;

                    // The security profile is not editable here. The value from the last read is
                    // sent back unchanged so the MAC message does not alter it.
                    macMessage.Default_Security_Profile = _defaultSecurityProfile;

                    config.ConfigurationList.Add(macMessage);
                }

                // SetParameters is called from the button handlers, so this wait happens on the UI
                // thread, and the dialog does not respond until a reply or timeout.
                BasicForm._sendQueue.QueueMessage(config);
                try
                {
                    // A reply of another type casts to null and is reported as "No Reply". Any
                    // status other than Success is reported with its enum name.
                    Status_Reply reply = BasicForm.WaitForResponse(config.Id) as Status_Reply;
                    if (reply == null || reply.Status != StatusCode.Success)
                    {
                        string mesg = string.Format("Unable to set the System Configuration." +
                            "\r\nStatus Code = {0}.", reply != null ? Print.Enum(reply.Status) : "No Reply");
                        ShowMessage(mesg, "Set Configuration Failure",
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        // need to shut down after the configuration message is sent.
                        Request_Shut_Down shutdownmessage = new Request_Shut_Down
                        {
                            ResetType = global::PLC_Host_Message_Library.ResetType.Hard
                        };
                        // The reset is queued without waiting for a reply, since the device is
                        // restarting. The reload that follows the pause re-reads the values the
                        // device took.
                        BasicForm._sendQueue.QueueMessage(shutdownmessage);

                        // give the PLC a moment to wake back up
                        Thread.Sleep(250);

                        // and try again.
                        PRIME_Load_Config_Dialog_VisibleChanged(this, null);
                    }
                }
                catch(MessageTimeOutException)
                {
                    // On timeout no reset is sent, and the dialog keeps the user's edits so they
                    // can be retried.
                    ShowMessage("Unable to set the System Configuration." +
                        "\r\nThe response timed out.", "Message Timeout",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// The title names the port of the modem, as the other configuration dialogs do.
        /// </summary>
        private void SetFormText()
        {
            // The port name from the shared serial port is appended, so a port named COM3 gives
            // "PRIME System Configuration - COM3".
            Text += string.Format(" - {0}", BasicForm._currentSerialPort.PortName);
        }

        private void PRIME_Load_Config_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            // The designer event, Refresh and the post-reset reload all pass this form, so the
            // visibility test is what decides whether a read starts.
            Form form = sender as Form;
            // Refresh and the post-reset reload both pass this form as sender. So a reload only
            // starts while the dialog is visible, and hiding the dialog never starts one.
            if(form != null && form.Visible)
            {
                // thread it to prevent locking up the main thread.
                ThreadStart ts = () => UpdateDialog();
                // A background thread does not keep the process alive if the application exits
                // mid-read. Each call starts a new thread, so repeated Refresh clicks each send
                // their own request.
                Thread thread = new Thread(ts)
                {
                    Name = "Update PRIME System Configuration Parameters Thread",
                    IsBackground = true
                };

                thread.Start();
            }
        }

        private void UpdateDialog()
        {
            // get the system information
            try
            {
                // A new request gets its own Id, which the wait below uses to match the reply.
                Request_System_Information message = new Request_System_Information();
                BasicForm._sendQueue.QueueMessage(message);

                // Waits only for a System_Information_PRIME_LLC that comes from the PLC. A timeout
                // lands in the catch below, and the dialog keeps its previous values.
                iBaseMessage reply = BasicForm.WaitForResponse(message.Id,
                    typeof(System_Information_PRIME_LLC), Origin.FromPLC);

                // Returns only after the UI update finishes, because UpdateData uses the
                // synchronous Invoke. The ARQ step below therefore runs after the baselines are
                // set.
                UpdateData(reply);
                // Runs only after the first successful read. It marks ARQ as checked and stores
                // true as its last-read value, whatever the device reported.
                if(!_doOnce)
                {
                    // this needs to be done only once
                    _default_ARQ = SetCheck(checkBox_ARQ, (uint)DefaultEnum.True, (uint)DefaultEnum.True);
                    // Later reads, from Refresh or after a reset, take ARQ from the device's
                    // MAC_ARQ value instead.
                    _doOnce = true;
                }
            }
            catch (MessageTimeOutException)
            {
                ShowMessage("Unable to retrieve System Information from the device.",
                    "Message Time Out",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Matches UpdateData's signature so Invoke can call it back on the UI thread with the same
        /// message.
        /// </summary>
        private delegate void UpdateDataDelegate(iBaseMessage msg);
        private void UpdateData(iBaseMessage msg)
        {
            // Any exception thrown while filling the controls is caught and ignored. Controls set
            // before the throw keep their new values, and the rest keep their old ones.
            try
            {
                // This is called from the background read thread. Invoke re-enters this method on
                // the UI thread, so every control and field below is set on that thread.
                if (InvokeRequired)
                {
                    // Invoke blocks the calling thread until the UI thread has run the else
                    // branch.
                    Invoke(new UpdateDataDelegate(UpdateData), msg);
                }
                else
                {
                    // Any other message type is ignored and leaves the dialog unchanged.
                    System_Information_PRIME_LLC message = msg as System_Information_PRIME_LLC;
                    if (message != null)
                    {
                        label_DeviceType.Text = Print.Enum(message.Type);
                        Array.Reverse(message.Firmware_Version);
                        label_FW_Version.Text =
                            FormatArray(message.Firmware_Version, ".", message.Firmware_Version.Length).TrimStart('0');
                        // A revision of 0 is shown as "pre Rev. D". Any other value is shown as
                        // its character, so 68 displays as "Rev. D".
                        if (message.HardwareRevision == 0)
                        {
                            label_HardwareRev.Text = "pre Rev. D";
                        }
                        else
                        {
                            label_HardwareRev.Text = string.Format("Rev. {0}",
                                (char)message.HardwareRevision);
                        }

                        // The stored copies taken here are the baseline that DataChanged compares
                        // against. They must be set in the same pass as the controls, or Apply
                        // would see a difference straight after loading.
                        _deviceMode = SetComboBox(comboBox_DeviceMode, (int)message.Mode);
                        _use_RPY = message.ApplyRpy;

                        // Each Set*Check call updates a box from a device value and a reference
                        // value. It returns the bool that is stored as that box's baseline.
                        _LLC_Mode = SetEnumCheck(checkBox_AutomaticValue, (uint)message.AutoMode, (uint)DefaultEnum.True);
                        // Setting a port box raises its toggle handler, which also changes the
                        // partner. The second call of each pair then sets the partner from the
                        // device value directly.
                        _hostPort_SCIA = SetEnumCheck(checkBox_Host_SCIA, (uint)message.DataPort, (uint)Port.SCIA);
                        _hostPort_SCIB = SetEnumCheck(checkBox_Host_SCIB, (uint)message.DataPort, (uint)Port.SCIB);
                        _diagPort_SCIA = SetEnumCheck(checkBox_Diag_SCIA, (uint)message.DiagPort, (uint)Port.SCIA);
                        _diagPort_SCIB = SetEnumCheck(checkBox_Diag_SCIB, (uint)message.DiagPort, (uint)Port.SCIB);

                        // The serial number is shown as colon-separated hex pairs, and only the
                        // first PLC_SerialNumberLength bytes are used.
                        string str = textBox_SerialNumber.Text = _serialNumber = 
                            FormatArray(message.PLC_SerialNumber.Data, ":",
                            message.PLC_SerialNumberLength);

                        // Setting the length box text raises TextChanged and DataChanged while
                        // later baselines are still old. Disabling Apply at the end covers these
                        // interim results.
                        _serialNumberLength = message.PLC_SerialNumberLength;
                        SetText(textBox_SerialNumberLen, message.PLC_SerialNumberLength);

                        // The EUI uses the array's full length rather than a separate length
                        // field, so its byte count comes from the device.
                        str = textBox_EUI.Text = _eui = FormatArray((byte[])message.EUI, ":", message.EUI.Length);

                        // The PHY and MAC boxes are compared with DefaultEnum.True, so only that
                        // value reads as checked.
                        _Robo = SetCheck(checkBox_Robo, (uint)message.PRIME_PHY_Mode, (uint)DefaultEnum.True);
                        _PRM = SetCheck(checkBox_PRM, (uint)message.PRM, (uint)DefaultEnum.True);

                        _default_ARQ = SetCheck(checkBox_ARQ, (uint)message.MAC_ARQ, (uint)DefaultEnum.True);
                        _default_PAC = SetCheck(checkBox_Default_PAC, (uint)message.MAC_PAC, (uint)DefaultEnum.True);
                        // Kept only so SetParameters can send it back unchanged in the MAC
                        // message.
                        _defaultSecurityProfile = message.SecurityProfile;

                        // Runs last because the assignments above raise DataChanged events and
                        // could re-enable Apply. Once every baseline matches its control, Apply
                        // starts disabled.
                        button_Apply.Enabled = false;
                    }
                }
            }
            catch (Exception)
            {                
            }
        }

        /// <summary>
        /// Formats the first size bytes as two-digit uppercase hex joined by the separator. For
        /// example, {0x01,0xAB} with ":" gives "01:AB". A size of 0 is treated as 6, and a size
        /// larger than the array gives the text "Invalid Array".
        /// </summary>
        private string FormatArray(byte[] dataArray, string seperator, int size)
        {
            // Builds the text byte by byte, appending the separator after each byte and removing
            // the last one afterwards.
            StringBuilder sb = new StringBuilder();

            // Checked before the zero-size substitution, so this bound applies to the size the
            // caller passed.
            if (size > dataArray.Length)
            {
                sb.Append("Invalid Array");
            }
            else
            {
                if (size == 0)
                {
                    size = 6;
                }

                for (int i = 0; i < size; i++)
                {
                    byte b = dataArray[i];
                    // X2 pads to two uppercase digits, so 0x05 becomes "05" and 0xAB stays "AB".
                    sb.AppendFormat("{0:X2}", b);
                    sb.Append(seperator);
                }
                // Drops the separator appended after the last byte. This assumes the separator is
                // one character long.
                sb.Remove(sb.Length - 1, 1);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns the value it shows, so callers can store it as the baseline in the same
        /// statement.
        /// </summary>
        private uint SetText(TextBox textBox, uint amount)
        {
            // Writes the value in decimal, which is the text ParseTextBox reads back when
            // DataChanged and SetParameters use the length.
            textBox.Text = amount.ToString();
            return amount;
        }

        /// <summary>
        /// Automatic Mode can be edited only for the first mode. Every other mode forces it checked
        /// and disables it, so AutoMode True is sent for those modes.
        /// </summary>
        private void comboBox_DeviceMode_SelectedIndexChanged(object sender, EventArgs e)
        {            
            // disable this if LLC entry
            if (comboBox_DeviceMode.SelectedIndex == 0)
            {
                // For the first mode the box keeps whatever checked state it already had,
                // including the last-read AutoMode value.
                checkBox_AutomaticValue.Enabled = true;
            }
            else
            {
                checkBox_AutomaticValue.Enabled = false;
                // This handler was subscribed before the constructor's DataChanged hook on the
                // combo box. So when DataChanged runs for the mode change, the box has already
                // been forced checked and the comparison includes it.
                checkBox_AutomaticValue.Checked = true;
            }
        }
    }
}
