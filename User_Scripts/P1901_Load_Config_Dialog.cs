/*
 * Reads a device's system configuration over the shared send queue and lets the user change its
 * device mode, host and diagnostic ports, extended address and two PHY flags. When the form
 * becomes visible, or Refresh is pressed, a background thread requests PHY parameters and system
 * information. The reply is marshalled to the UI thread, where UpdateData fills the controls and
 * records the loaded values in the underscore fields. Edits compare each control with those
 * recorded values to enable Apply. OK and Apply call SetParameters, which sends only the changed
 * groups, waits for a Status_Reply after each, then queues a soft shutdown request and reloads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using PLC_Message_Library;
using PLC_Host_Message_Library;

using ApplicationSuiteLibrary;

namespace User_Scripts
{
    public class P1901_Load_Config_Dialog : ApplicationForm
    {
        #region Classes
        /// <summary>
        /// Pairs a device mode value with its display text, so the combo box shows the text while
        /// SetParameters can read the numeric mode back from SelectedItem.
        /// </summary>
        private class ModeItem
        {
            #region Public Data Members
            public string Description
            {
                set { description = value; }
                get { return description; }
            }
            public int Value
            {
                set { val = value; }
                get { return val; }
            }
            #endregion

            #region Private Members
            private string description;
            private int val;
            #endregion

            #region Construction
            public ModeItem(string desc, int value)
            {
                // Every occurrence of "G3 " is removed from the display text; a null desc would
                // throw here.
                this.Description = desc.Replace("G3 ", "");
                this.Value = value;
            }
            #endregion

            #region Public Interface
            #region Overrides
            /// <summary>
            /// The combo box calls ToString to draw each item, so this decides what the user sees.
            /// </summary>
            public override string ToString()
            {
                return this.Description;
            }
            #endregion
            #endregion
        }
        #endregion

        #region Component Interface
        /// <summary>
        /// Disposes the component container if one exists, then lets the base form release its own
        /// resources.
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

        #region Delegates
        /// <summary>
        /// Both delegates let worker-thread code re-enter UpdateData and SetCheckbox on the UI
        /// thread through Invoke and BeginInvoke.
        /// </summary>
        private delegate void UpdateDataDelegate(iBaseMessage msg);
        private delegate void SetCheckboxDelegate(CheckBox cb, bool value);
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label_DeviceType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label_FW_Version;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label_HardwareRev;
        private System.Windows.Forms.ComboBox comboBox_DeviceMode;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox_Port;
        private System.Windows.Forms.CheckBox checkBox_Diag_SCIB;
        private System.Windows.Forms.CheckBox checkBox_Diag_SCIA;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBox_Host_SCIB;
        private System.Windows.Forms.CheckBox checkBox_Host_SCIA;
        private System.Windows.Forms.GroupBox groupBox_Address;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Apply;
        private System.Windows.Forms.Button button_Refresh;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_LongAddress;
        private System.Windows.Forms.GroupBox groupBox_PHY;
        private System.Windows.Forms.CheckBox checkBox_COH;
        private System.Windows.Forms.CheckBox checkBox_TMR;
        #endregion

        #region Member Variables
        /// <summary>
        /// Holds the combo box index of the loaded mode, not the mode value, because
        /// SystemDataChanged compares it with SelectedIndex.
        /// </summary>
        private int _deviceMode;
        /// <summary>
        /// These fields hold the values last loaded from the device and are the baseline every
        /// *DataChanged check compares against; only UpdateData sets them.
        /// </summary>
        private bool _hostPort_SCIA;
        private bool _hostPort_SCIB;
        private bool _diagPort_SCIA;
        private bool _diagPort_SCIB;
        private string _longAddress;
        private bool _TMR;
        private bool _COH;
        #endregion

        #region Interface Support
        /// <summary>
        /// Builds and positions every control and wires the click, checked and visibility handlers.
        /// The address mask is eight two-character groups split by ':'; '&gt;' upper-cases input,
        /// '&amp;' requires a character and '#' marks empty positions.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(P1901_Load_Config_Dialog));
            this.label1 = new System.Windows.Forms.Label();
            this.label_DeviceType = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label_FW_Version = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label_HardwareRev = new System.Windows.Forms.Label();
            this.comboBox_DeviceMode = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox_Port = new System.Windows.Forms.GroupBox();
            this.checkBox_Diag_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Diag_SCIA = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBox_Host_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Host_SCIA = new System.Windows.Forms.CheckBox();
            this.groupBox_Address = new System.Windows.Forms.GroupBox();
            this.maskedTextBox_LongAddress = new System.Windows.Forms.MaskedTextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Apply = new System.Windows.Forms.Button();
            this.button_Refresh = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.groupBox_PHY = new System.Windows.Forms.GroupBox();
            this.checkBox_COH = new System.Windows.Forms.CheckBox();
            this.checkBox_TMR = new System.Windows.Forms.CheckBox();
            this.groupBox_Port.SuspendLayout();
            this.groupBox_Address.SuspendLayout();
            this.groupBox_PHY.SuspendLayout();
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
            this.label2.Location = new System.Drawing.Point(232, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "FW Ver.";
            // 
            // label_FW_Version
            // 
            this.label_FW_Version.AutoSize = true;
            this.label_FW_Version.Location = new System.Drawing.Point(278, 11);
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
            this.comboBox_DeviceMode.Location = new System.Drawing.Point(82, 53);
            this.comboBox_DeviceMode.Name = "comboBox_DeviceMode";
            this.comboBox_DeviceMode.Size = new System.Drawing.Size(139, 21);
            this.comboBox_DeviceMode.TabIndex = 7;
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
            this.groupBox_Port.Size = new System.Drawing.Size(358, 65);
            this.groupBox_Port.TabIndex = 10;
            this.groupBox_Port.TabStop = false;
            this.groupBox_Port.Text = "Ports";
            // 
            // checkBox_Diag_SCIB
            // 
            this.checkBox_Diag_SCIB.AutoSize = true;
            this.checkBox_Diag_SCIB.Location = new System.Drawing.Point(255, 36);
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
            this.checkBox_Diag_SCIA.Location = new System.Drawing.Point(198, 36);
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
            this.label7.Location = new System.Drawing.Point(216, 18);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(51, 13);
            this.label7.TabIndex = 3;
            this.label7.Text = "Diag Port";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(40, 18);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(51, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Host Port";
            // 
            // checkBox_Host_SCIB
            // 
            this.checkBox_Host_SCIB.AutoSize = true;
            this.checkBox_Host_SCIB.Location = new System.Drawing.Point(83, 36);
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
            this.checkBox_Host_SCIA.Location = new System.Drawing.Point(27, 36);
            this.checkBox_Host_SCIA.Name = "checkBox_Host_SCIA";
            this.checkBox_Host_SCIA.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Host_SCIA.TabIndex = 0;
            this.checkBox_Host_SCIA.Text = "SCI-A";
            this.checkBox_Host_SCIA.UseVisualStyleBackColor = true;
            this.checkBox_Host_SCIA.CheckedChanged += new System.EventHandler(this.checkBox_Host_SCIA_CheckedChanged);
            // 
            // groupBox_Address
            // 
            this.groupBox_Address.Controls.Add(this.maskedTextBox_LongAddress);
            this.groupBox_Address.Controls.Add(this.label19);
            this.groupBox_Address.Location = new System.Drawing.Point(5, 164);
            this.groupBox_Address.Name = "groupBox_Address";
            this.groupBox_Address.Size = new System.Drawing.Size(358, 70);
            this.groupBox_Address.TabIndex = 14;
            this.groupBox_Address.TabStop = false;
            this.groupBox_Address.Text = "Address";
            // 
            // maskedTextBox_LongAddress
            // 
            this.maskedTextBox_LongAddress.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_LongAddress.Location = new System.Drawing.Point(107, 31);
            this.maskedTextBox_LongAddress.Mask = ">&&:&&:&&:&&:&&:&&:&&:&&";
            this.maskedTextBox_LongAddress.Name = "maskedTextBox_LongAddress";
            this.maskedTextBox_LongAddress.PromptChar = '#';
            this.maskedTextBox_LongAddress.Size = new System.Drawing.Size(143, 20);
            this.maskedTextBox_LongAddress.TabIndex = 7;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(8, 34);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(93, 13);
            this.label19.TabIndex = 2;
            this.label19.Text = "Extended Address";
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(5, 328);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 15;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Apply
            // 
            this.button_Apply.Location = new System.Drawing.Point(100, 328);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(75, 23);
            this.button_Apply.TabIndex = 16;
            this.button_Apply.Text = "Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // button_Refresh
            // 
            this.button_Refresh.Location = new System.Drawing.Point(195, 328);
            this.button_Refresh.Name = "button_Refresh";
            this.button_Refresh.Size = new System.Drawing.Size(75, 23);
            this.button_Refresh.TabIndex = 17;
            this.button_Refresh.Text = "Refresh";
            this.button_Refresh.UseVisualStyleBackColor = true;
            this.button_Refresh.Click += new System.EventHandler(this.button_Refresh_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(290, 328);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 18;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // groupBox_PHY
            // 
            this.groupBox_PHY.Controls.Add(this.checkBox_COH);
            this.groupBox_PHY.Controls.Add(this.checkBox_TMR);
            this.groupBox_PHY.Location = new System.Drawing.Point(5, 246);
            this.groupBox_PHY.Name = "groupBox_PHY";
            this.groupBox_PHY.Size = new System.Drawing.Size(358, 66);
            this.groupBox_PHY.TabIndex = 19;
            this.groupBox_PHY.TabStop = false;
            this.groupBox_PHY.Text = "PHY Parameters";
            // 
            // checkBox_COH
            // 
            this.checkBox_COH.AutoSize = true;
            this.checkBox_COH.Location = new System.Drawing.Point(183, 31);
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
            // P1901_Load_Config_Dialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(371, 358);
            this.Controls.Add(this.groupBox_PHY);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Refresh);
            this.Controls.Add(this.button_Apply);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.groupBox_Address);
            this.Controls.Add(this.groupBox_Port);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBox_DeviceMode);
            this.Controls.Add(this.label_HardwareRev);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label_FW_Version);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_DeviceType);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "P1901_Load_Config_Dialog";
            this.Text = "P1901.2 System Configuration";
            this.VisibleChanged += new System.EventHandler(this.G3_Load_Config_Dialog_VisibleChanged);
            this.groupBox_Port.ResumeLayout(false);
            this.groupBox_Port.PerformLayout();
            this.groupBox_Address.ResumeLayout(false);
            this.groupBox_Address.PerformLayout();
            this.groupBox_PHY.ResumeLayout(false);
            this.groupBox_PHY.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Construction
        public P1901_Load_Config_Dialog()
        {
            // No container is ever created, so Dispose skips its container branch.
            components = null;

            // Gives AddressDataChanged a non-null baseline before the first load from the device.
            _longAddress = "";

            InitializeComponent();

            // Appends the serial port name to the title, so BasicForm._currentSerialPort must
            // already be set when the dialog is built.
            this.Text += string.Format(" - {0}", System_GUI.Basic.BasicForm._currentSerialPort.PortName);
            // Goes only one level deep, into group boxes, hooking each editable control to
            // DataChanged so Apply tracks edits. MaskedTextBox is not a TextBox subclass, so it
            // needs its own branch.
            foreach (Control control in this.Controls)
            {
                if (control is GroupBox)
                {
                    foreach (Control item in control.Controls)
                    {
                        if(item is TextBox)
                        {
                            TextBox textBox = item as TextBox;
                            textBox.TextChanged += new EventHandler(DataChanged);
                        }
                        else if(item is MaskedTextBox)
                        {
                            MaskedTextBox maskedTextBox = item as MaskedTextBox;
                            maskedTextBox.TextChanged += new EventHandler(DataChanged);
                        }
                        else if (item is ComboBox)
                        {
                            ComboBox comboBox = item as ComboBox;
                            comboBox.SelectedIndexChanged += new EventHandler(DataChanged);
                        }
                        else if (item is CheckBox)
                        {
                            CheckBox checkbox = item as CheckBox;
                            checkbox.CheckedChanged += new EventHandler(DataChanged);
                        }
                    }
                }
            }

            // Without the "coh" argument the coherent checkbox starts hidden and unchecked;
            // UpdateDialog can later show it if the device reports coherent modulation.
            CommandLineArguments cmdLineArgs = new CommandLineArguments();
            if (cmdLineArgs.Exists("coh"))
            {
                checkBox_COH.Visible = true;
            }
            else
            {
                checkBox_COH.Visible = false;
                checkBox_COH.Checked = false;
            }

            // The mode combo box sits directly on the form, not in a group box, so the loop above
            // misses it and it is hooked here.
            comboBox_DeviceMode.SelectedIndexChanged += new EventHandler(DataChanged);
            // Routes key presses in the address box through TextBox_Hex_Mask.
            maskedTextBox_LongAddress.KeyPress += new KeyPressEventHandler(this.TextBox_Hex_Mask);
            // The order of this array fixes the combo box indexes that UpdateData stores in
            // _deviceMode: DEBUG is 0 and Service_Node is 4.
            ModeItem[] items = new ModeItem[]
            {
                new ModeItem(Print.Enum(DeviceMode.DEBUG), (int)DeviceMode.DEBUG),
                new ModeItem(Print.Enum(DeviceMode.Sniffer), (int)DeviceMode.Sniffer),
                new ModeItem(Print.Enum(DeviceMode.Repeater), (int)DeviceMode.Repeater),
                new ModeItem(Print.Enum(DeviceMode.Base_Node), (int)DeviceMode.Base_Node),
                new ModeItem(Print.Enum(DeviceMode.Service_Node), (int)DeviceMode.Service_Node),
            };

            comboBox_DeviceMode.Items.AddRange(items);
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Runs on each edit and enables Apply only while some control differs from the loaded
        /// values.
        /// </summary>
        void DataChanged(object sender, EventArgs e)
        {
            button_Apply.Enabled = DataChanged();
        }
        /// <summary>
        /// Checks the groups in a fixed order and stops at the first one that differs.
        /// </summary>
        private bool DataChanged()
        {
            bool result = false;
            if (SystemDataChanged())
            {
                result = true;
            }
            else if (PortsDataChanged())
            {
                result = true;
            }
            else if (AddressDataChanged())
            {
                result = true;
            }
            else if (PHY_DataChanged())
            {
                result = true;
            }

            return result;
        }
        /// <summary>
        /// True when either PHY checkbox differs from its loaded value. When the coherent box is
        /// hidden, it and _COH are both false, so only the tone map flag can count.
        /// </summary>
        bool PHY_DataChanged()
        {
            bool result = false;
            if (_TMR != checkBox_TMR.Checked)
            {
                result = true;
            }
            else if (_COH != checkBox_COH.Checked)
            {
                result = true;
            }

            return result;
        }
        bool AddressDataChanged()
        {
            // CompareTo returns zero only for equal strings, so any difference in the masked text,
            // including an unfilled '#' position, counts as a change.
            bool result = _longAddress.CompareTo(maskedTextBox_LongAddress.Text) != 0;
            return result;
        }
        bool PortsDataChanged()
        {
            bool result = false;
            if (_diagPort_SCIA != checkBox_Diag_SCIA.Checked)
            {
                result = true;
            }
            else if (_diagPort_SCIB != checkBox_Diag_SCIB.Checked)
            {
                result = true;
            }
            else if (_hostPort_SCIA != checkBox_Host_SCIA.Checked)
            {
                result = true;
            }
            else if (_hostPort_SCIB != checkBox_Host_SCIB.Checked)
            {
                result = true;
            }

            return result;
        }
        bool SystemDataChanged()
        {
            // Compares indexes. If the device mode matched no item, _deviceMode equals the item
            // count (5), which no selection can equal.
            bool result = _deviceMode != comboBox_DeviceMode.SelectedIndex;
            return result;
        }
        /// <summary>
        /// Together with the other three port handlers, this keeps each host and diag pair mutually
        /// exclusive with exactly one box checked. For example, checking SCI-A clears SCI-B. That
        /// fires SCI-B's handler, which sets SCI-A to true, but SCI-A is already checked, so no
        /// further event fires and the chain ends.
        /// </summary>
        private void checkBox_Host_SCIA_CheckedChanged(object sender, EventArgs e)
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
            if (checkBox_Host_SCIB.Checked)
            {
                checkBox_Host_SCIA.Checked = false;
            }
            else
            {
                checkBox_Host_SCIA.Checked = true;
            }
        }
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
        /// <summary>
        /// The dialog closes only if SetParameters returns normally. A status failure is shown to
        /// the user and then thrown, so the dialog stays open. A timeout is caught inside
        /// SetParameters, so OK still closes the dialog after showing the timeout message.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            try
            {
                this.SetParameters();
                this.Close();
            }
            catch (Exception)
            {
                // The failure has already been shown to the user; the dialog stays open.
            }
        }
        /// <summary>
        /// Same as OK but leaves the dialog open whether or not the send succeeds.
        /// </summary>
        private void button_Apply_Click(object sender, EventArgs e)
        {
            try
            {
                this.SetParameters();
            }
            catch (Exception)
            {
                // The failure has already been shown to the user.
            }
        }
        private void button_Refresh_Click(object sender, EventArgs e)
        {
            // Passing this as the sender satisfies the Form and Visible checks in the handler,
            // which starts a fresh background reload.
            G3_Load_Config_Dialog_VisibleChanged(this, null);
        }
        /// <summary>
        /// Asks for confirmation only when some control differs from the loaded values; answering
        /// No keeps the dialog open with the edits intact.
        /// </summary>
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            if (DataChanged())
            {
                DialogResult result = System.Windows.Forms.MessageBox.Show("Configuration data has changed." + Environment.NewLine +
                                                                           "Do you want to cancel?",
                                                                           "Data Changed", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
        }
        /// <summary>
        /// Sends at most three configuration messages in a fixed order: system, then ports, then
        /// address and PHY. Each waits for a Status_Reply. A missing or unsuccessful reply shows an
        /// error and throws a plain Exception, which skips the later messages and the reset and
        /// reaches the button handler. Nothing is sent when no data changed.
        /// </summary>
        private void SetParameters()
        {
            if (DataChanged())
            {
                try
                {

                    if (SystemDataChanged())
                    {
                        //////////////////////////////////////////////////////////////////////////////
                        // Load System Configuration
                        Load_Configuration system_config = new Load_Configuration();
                        // SelectedItem is null when nothing is selected, and then the mode stays
                        // at DEBUG.
                        ModeItem modeItem = comboBox_DeviceMode.SelectedItem as ModeItem;
                        system_config.DeviceMode = DeviceMode.DEBUG;

                        if (modeItem != null)
                        {
                            system_config.DeviceMode = (DeviceMode)modeItem.Value;
                        }
                        // Everything except the mode is sent with fixed values: no apply reply,
                        // standard auto mode, zero serial number length, and fresh 16-byte and
                        // 6-byte buffers for the serial number and EUI.
                        system_config.AppyReply = false;
                        system_config.AutoMode = AutoMode.Standard;
                        system_config.SerialNumberLength = 0;
                        system_config.SerialNumber = new ByteArray(16);
                        system_config.EUI = new ByteArray(6);

                        // Send the message...
                        System_GUI.Basic.BasicForm._sendQueue.QueueMessage(system_config);
                        // The cast yields null both for no reply and for a reply of another type,
                        // and both are reported as failure below.
                        Status_Reply _reply = System_GUI.Basic.BasicForm.WaitForResponse(system_config.Id) as Status_Reply;

                        if ((_reply == null) || (_reply.Status != StatusCode.Success))
                        {
                            string msg = string.Format("Unable to set the System Configuration." + Environment.NewLine +
                                                       "Status Code = {0}.",
                                                       (_reply == null) ? "No Reply" : Print.Enum(_reply.Status));
                            this.ShowMessage(msg, "Set Configuration Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            throw new Exception(msg);
                        }
                    }
                    if (PortsDataChanged())
                    {
                        //////////////////////////////////////////////////////////////////////////////
                        // Load System Port Configuration
                        Load_Port_Configuration port_config = new Load_Port_Configuration();
                        // The port handlers keep exactly one box checked per pair, so the A box
                        // alone decides each port.
                        if (checkBox_Host_SCIA.Checked)
                        {
                            port_config.DataPort = Port.SCI_A;
                        }
                        else
                        {
                            port_config.DataPort = Port.SCI_B;
                        }
                        if (checkBox_Diag_SCIA.Checked)
                        {
                            port_config.DiagPort = Port.SCI_A;
                        }
                        else
                        {
                            port_config.DiagPort = Port.SCI_B;
                        }

                        // Send the message...
                        System_GUI.Basic.BasicForm._sendQueue.QueueMessage(port_config);
                        Status_Reply _reply = System_GUI.Basic.BasicForm.WaitForResponse(port_config.Id) as Status_Reply;

                        if ((_reply == null) || (_reply.Status != StatusCode.Success))
                        {
                            string msg = string.Format("Unable to set the System Port Settings." + Environment.NewLine +
                                                       "Status Code = {0}.",
                                                       (_reply == null) ? "No Reply" : Print.Enum(_reply.Status));
                            this.ShowMessage(msg, "Set Configuration Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            throw new Exception(msg);
                        }
                    }
                    // Address and PHY flags travel in one message, so a change to either sends the
                    // current value of both.
                    Load_G3_Configuration G3_config = null;
                    if (AddressDataChanged() || PHY_DataChanged())
                    {
                        //////////////////////////////////////////////////////////////////////////////
                        // Load G3 Configuration
                        G3_config = new Load_G3_Configuration();
                        // Parses the colon-separated address text into a byte array for the
                        // message, passing 8 for both size arguments.
                        G3_config.LongAddress = this.ParseToByteArray(maskedTextBox_LongAddress.Text, ':', 8, 8);
                        G3_config.COH = CoherentModulation.Disabled;
                        // A hidden coherent box is always sent as disabled, even if it is somehow
                        // checked.
                        if (checkBox_COH.Checked && checkBox_COH.Visible)
                        {
                            G3_config.COH = CoherentModulation.Enabled;
                        }
                        G3_config.TMR = ToneMapRequestMode.Disabled;
                        if (checkBox_TMR.Checked)
                        {
                            G3_config.TMR = ToneMapRequestMode.Enabled;
                        }
                        
                        // Send the message...
                        System_GUI.Basic.BasicForm._sendQueue.QueueMessage(G3_config);
                        Status_Reply _reply = System_GUI.Basic.BasicForm.WaitForResponse(G3_config.Id) as Status_Reply;

                        if ((_reply == null) || (_reply.Status != StatusCode.Success))
                        {
                            string msg = string.Format("Unable to set the System G3 Configuration Settings." + Environment.NewLine +
                                                       "Status Code = {0}.",
                                                       (_reply == null) ? "No Reply" : Print.Enum(_reply.Status));
                            this.ShowMessage(msg, "Set Configuration Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            throw new Exception(msg);
                        }
                    }

                    // After the changes are accepted, the device is asked for a soft reset. No
                    // reply is awaited; the code sleeps 250 ms and then reloads, and the reload
                    // runs only if this form is still visible.
                    Request_Shut_Down shut_down = new Request_Shut_Down();
                    shut_down.ResetType = ResetType.Soft;

                    System_GUI.Basic.BasicForm._sendQueue.QueueMessage(shut_down);
                    Thread.Sleep(250);
                    G3_Load_Config_Dialog_VisibleChanged(this, null);
                }
                catch (MessageTimeOutException)
                {
                    // A timeout is handled here and not rethrown, so OK still closes the dialog.
                    this.ShowMessage("Unable to set the System Configuration." + Environment.NewLine + "The response timed out.", "Message Timeout", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        /// <summary>
        /// Loads only when a Form becomes visible, not when hidden. The request and reply wait runs
        /// on a background thread so the UI stays responsive; e is never read, so callers may pass
        /// null.
        /// </summary>
        void G3_Load_Config_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                if (form.Visible)
                {
                    new Thread(() => UpdateDialog()) { Name = "Update G3 System Configuration Parameters Thread", IsBackground = true }.Start();
                }
            }
        }
        /// <summary>
        /// Runs on the worker thread and makes two request and reply exchanges. The first, for PHY
        /// parameters, decides whether the coherent checkbox is shown. The second, for system
        /// information, is handed to UpdateData on the UI thread.
        /// </summary>
        private void UpdateDialog()
        {
            try
            {
                Get_Info_Request _request = new Get_Info_Request();
                _request.TLV_Id = Get_Info_TLV_Id.PHY_Parameters;
                System_GUI.Basic.BasicForm._sendQueue.QueueMessage(_request);
                iBaseMessage response = System_GUI.Basic.BasicForm.WaitForResponse(_request.Id, typeof(Get_G3_PHY_TX_Parameters), PLC_Message_Library.Origin.Device);

                Get_G3_PHY_TX_Parameters _response = response as Get_G3_PHY_TX_Parameters;

                CommandLineArguments cmdLineArgs = new CommandLineArguments();
                // The box is shown when the device reports Coherent or Both, or when the "coh"
                // argument is present. Otherwise it is hidden and unchecked.
                if ((_response.Modulation == G3_Modulation.Both) || (_response.Modulation == G3_Modulation.Coherent))
                {
                    this.SetCheckbox(checkBox_COH, true);
                }
                else if (cmdLineArgs.Exists("coh"))
                {
                    this.SetCheckbox(checkBox_COH, true);
                }
                else
                {
                    this.SetCheckbox(checkBox_COH, false);
                }
                Request_System_Information _sysinfoRequest = new Request_System_Information();
                System_GUI.Basic.BasicForm._sendQueue.QueueMessage(_sysinfoRequest);
                response = System_GUI.Basic.BasicForm.WaitForResponse(_sysinfoRequest.Id, typeof(System_Information_G3), PLC_Message_Library.Origin.Device);

                UpdateData(response);
            }
            catch (MessageTimeOutException)
            {
                this.ShowMessage("Unable to retrieve System Information from the device.", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// The value sets visibility, not the check state; false also unchecks the box. Off the UI
        /// thread it re-posts itself asynchronously with BeginInvoke.
        /// </summary>
        private void SetCheckbox(CheckBox cb, bool value)
        {
            if (cb.InvokeRequired)
            {
                cb.BeginInvoke(new SetCheckboxDelegate(SetCheckbox), cb, value);
            }
            else
            {
                cb.Visible = value;
                if (!value)
                {
                    cb.Checked = false;
                }
            }
        }
        /// <summary>
        /// Invoke blocks the worker until the UI thread finishes. Any exception during the update
        /// is swallowed, leaving the controls partly filled.
        /// </summary>
        private void UpdateData(iBaseMessage msg)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    // respond to the main thread...
                    this.Invoke(new UpdateDataDelegate(UpdateData), msg);
                }
                else
                {
                    System_Information_G3 sysInfo = msg as System_Information_G3;
                    if (sysInfo != null)
                    {
                        label_DeviceType.Text = Print.Enum(sysInfo.Type);
                        // Array.Reverse changes the message's own array in place before
                        // formatting.
                        Array.Reverse(sysInfo.Firmware_Version);
                        label_FW_Version.Text = FormatArray(sysInfo.Firmware_Version, ".", sysInfo.Firmware_Version.Length).TrimStart(new char[] { '0' });
                        if(sysInfo.HardwareRevision == 0)
                        {
                            label_HardwareRev.Text = "pre Rev. D";
                        }
                        else
                        {
                            // The revision byte is shown as a character, so 0x44 displays as "Rev.
                            // D"; zero has its own text above.
                            label_HardwareRev.Text = string.Format("Rev. {0}", (char)sysInfo.HardwareRevision);
                        }

                        // A linear search for the item whose value equals the reported mode.
                        // Repeater stops at index 2; a mode with no item leaves the count at 5.
                        _deviceMode = 0;
                        foreach (ModeItem item in comboBox_DeviceMode.Items)
                        {
                            if (item.Value == (int)sysInfo.Mode)
                            {
                                break;
                            }
                            _deviceMode++;
                        }
                        this.SetComboBox(comboBox_DeviceMode, _deviceMode);

                        // Each call receives the checkbox, the device value and the value meaning
                        // checked; its result becomes the baseline for PortsDataChanged and
                        // PHY_DataChanged.
                        _hostPort_SCIA = SetEnumCheck(checkBox_Host_SCIA, (uint)sysInfo.DataPort, (uint)Port.SCI_A);
                        _hostPort_SCIB = SetEnumCheck(checkBox_Host_SCIB, (uint)sysInfo.DataPort, (uint)Port.SCI_B);
                        _diagPort_SCIA = SetEnumCheck(checkBox_Diag_SCIA, (uint)sysInfo.DiagPort, (uint)Port.SCI_A);
                        _diagPort_SCIB = SetEnumCheck(checkBox_Diag_SCIB, (uint)sysInfo.DiagPort, (uint)Port.SCI_B);
                        // The same string goes into the box and the baseline, so
                        // AddressDataChanged starts false. Eight bytes give 23 characters, such as
                        // "0A:1B:2C:3D:4E:5F:60:71".
                        _longAddress = maskedTextBox_LongAddress.Text = FormatArray(sysInfo.LongAddress.Data, ":", 8);
                        _TMR = SetEnumCheck(checkBox_TMR, (uint)sysInfo.TMR, (uint)ToneMapRequestMode.Enabled);
                        // Depends on visibility having been set by SetCheckbox during this load.
                        if (checkBox_COH.Visible)
                        {
                            _COH = SetEnumCheck(checkBox_COH, (uint)sysInfo.COH, (uint)CoherentModulation.Enabled);
                        }
                        else
                        {
                            // A hidden box and its baseline are both forced to false, so the
                            // coherent flag never counts as a change.
                            _COH = checkBox_COH.Checked = false;
                        }

                        // Setting the controls above fired DataChanged while the baselines were
                        // only partly updated, so Apply is reset here once all of them match.
                        button_Apply.Enabled = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Splits data on the separator and parses each field as hexadecimal into a zero-filled
        /// array of requiredBytes words. Empty or unparsable fields become 0. For example,
        /// "12:ab::zz" with ':' and 4 gives 0x0012, 0x00AB, 0, 0.
        /// </summary>
        private WordArray ParseToWordArray(string data, Char seperator, int requiredBytes)
        {
            ushort[] returnArray = new ushort[requiredBytes];

            for (int i = 0; i < requiredBytes; i++)
            {
                returnArray[i] = 0x0000;
            }
        
            String[] dataArray = data.Split(seperator); ;

            for (int i = 0; i < dataArray.Length; i++)
            {
                string item = dataArray[i].Trim();
                if (item.Length == 0)
                {
                    returnArray[i] = 0x0000;
                }
                else
                {
                    try
                    {
                        returnArray[i] = Convert.ToUInt16(item, 16);
                    }
                    catch (Exception)
                    {
                        returnArray[i] = 0x0000;
                    }
                }
            }

            return new WordArray(returnArray);
        }
        /// <summary>
        /// Writes each word as four upper-case hex digits followed by the separator, then drops the
        /// last character. {0x12, 0xABCD} with ":" gives "0012:ABCD".
        /// </summary>
        private string FormatArray(ushort[] dataArray, string seperator)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < dataArray.Length; i++)
            {
                ushort data = dataArray[i];

                sb.AppendFormat("{0:X4}", data);
                sb.Append(seperator);
            }

            // Removing one character only strips the trailing separator when the separator is a
            // single character.
            sb.Remove(sb.Length - 1, 1);
      
            return sb.ToString();
        }
        /// <summary>
        /// Formats the first size bytes as two hex digits each, joined by the separator. A size
        /// larger than the array gives "Invalid Array", and a size of 0 is treated as 6.
        /// </summary>
        private string FormatArray(byte[] dataArray, string seperator, int size)
        {
            StringBuilder sb = new StringBuilder();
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
                    byte data = dataArray[i];

                    sb.AppendFormat("{0:X2}", data);
                    sb.Append(seperator);
                }

                sb.Remove(sb.Length - 1, 1);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Shows amount in decimal and returns it unchanged, so a caller can set a control and a
        /// baseline in one expression.
        /// </summary>
        private uint SetText(TextBox textBox, uint amount)
        {
            textBox.Text = amount.ToString();
            return amount;
        }
        /// <summary>
        /// Like the decimal overload but formats through the supplied string, so "{0:X2}" with 10
        /// shows "0A".
        /// </summary>
        private uint SetText(MaskedTextBox textBox, string format, uint amount)
        {
            textBox.Text = string.Format(format, amount);
            return amount;
        }
        #endregion
    }
}
