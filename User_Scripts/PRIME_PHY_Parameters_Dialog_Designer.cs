/*
 * Designer half of the PRIME PHY parameters dialog: it builds a transmit group, a receive group,
 * three embedded parameter user controls and a row of OK, Apply, Refresh and Cancel buttons. The
 * ROBO, PRM and AGC check boxes, the four buttons and the form's VisibleChanged event are wired to
 * handlers in the other partial half. Apply starts disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;
using static System_GUI.Basic;
using PLC_Host_Message_Library;

namespace User_Scripts
{
    public partial class PRIME_PHY_Parameters_Dialog
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's component container is released here. Event handlers and any
            // worker threads still running are not touched by this method.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call runs whether or not disposing is true, so the form's own cleanup still
            // happens on both paths.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PRIME_PHY_Parameters_Dialog));
            this.checkBox_Robo = new System.Windows.Forms.CheckBox();
            this.groupBox_Transmit = new System.Windows.Forms.GroupBox();
            this.checkBox_FEC = new System.Windows.Forms.CheckBox();
            this.comboBox_Level = new System.Windows.Forms.ComboBox();
            this.label_Level = new System.Windows.Forms.Label();
            this.label_Modulation = new System.Windows.Forms.Label();
            this.comboBox_Modulation = new System.Windows.Forms.ComboBox();
            this.checkBox_PRM = new System.Windows.Forms.CheckBox();
            this.groupBox_Receive = new System.Windows.Forms.GroupBox();
            this.comboBox_Gain = new System.Windows.Forms.ComboBox();
            this.label_Gain = new System.Windows.Forms.Label();
            this.checkBox_AGC = new System.Windows.Forms.CheckBox();
            this.checkBox_Receive_ROBO = new System.Windows.Forms.CheckBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Apply = new System.Windows.Forms.Button();
            this.button_Refresh = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.TX_TestControl = new User_Scripts.TX_TestParametersControl();
            this.PHY_SystemParameters = new User_Scripts.PHY_SystemParametersControl();
            this.RX_TestControl = new User_Scripts.RX_TestParametersControl();
            this.groupBox_Transmit.SuspendLayout();
            this.groupBox_Receive.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBox_Robo
            // 
            this.checkBox_Robo.AutoSize = true;
            this.checkBox_Robo.BackColor = System.Drawing.Color.White;
            this.checkBox_Robo.Location = new System.Drawing.Point(13, 22);
            this.checkBox_Robo.Name = "checkBox_Robo";
            this.checkBox_Robo.Size = new System.Drawing.Size(57, 17);
            this.checkBox_Robo.TabIndex = 0;
            this.checkBox_Robo.Text = "ROBO";
            this.checkBox_Robo.UseVisualStyleBackColor = false;
            this.checkBox_Robo.CheckedChanged += new System.EventHandler(this.checkBox_Robo_CheckedChanged);
            // 
            // groupBox_Transmit
            // 
            this.groupBox_Transmit.Controls.Add(this.checkBox_FEC);
            this.groupBox_Transmit.Controls.Add(this.comboBox_Level);
            this.groupBox_Transmit.Controls.Add(this.label_Level);
            this.groupBox_Transmit.Controls.Add(this.label_Modulation);
            this.groupBox_Transmit.Controls.Add(this.comboBox_Modulation);
            this.groupBox_Transmit.Controls.Add(this.checkBox_PRM);
            this.groupBox_Transmit.Controls.Add(this.checkBox_Robo);
            this.groupBox_Transmit.Location = new System.Drawing.Point(12, 12);
            this.groupBox_Transmit.Name = "groupBox_Transmit";
            this.groupBox_Transmit.Size = new System.Drawing.Size(332, 82);
            this.groupBox_Transmit.TabIndex = 0;
            this.groupBox_Transmit.TabStop = false;
            this.groupBox_Transmit.Text = "Transmit PHY Parameters";
            // 
            // checkBox_FEC
            // 
            this.checkBox_FEC.AutoSize = true;
            this.checkBox_FEC.Location = new System.Drawing.Point(13, 49);
            this.checkBox_FEC.Name = "checkBox_FEC";
            this.checkBox_FEC.Size = new System.Drawing.Size(46, 17);
            this.checkBox_FEC.TabIndex = 1;
            this.checkBox_FEC.Text = "FEC";
            this.checkBox_FEC.UseVisualStyleBackColor = true;
            // 
            // comboBox_Level
            // 
            this.comboBox_Level.BackColor = System.Drawing.Color.White;
            this.comboBox_Level.FormattingEnabled = true;
            this.comboBox_Level.Items.AddRange(new object[] {
            "0 (MOL): Max",
            "1 (MOL): 3 dB",
            "2 (MOL): 6 dB",
            "3 (MOL): 9 dB",
            "4 (MOL): 12 dB",
            "5 (MOL): 15 dB",
            "6 (MOL): 18 dB",
            "7 (MOL): 21 dB"});
            this.comboBox_Level.Location = new System.Drawing.Point(221, 47);
            this.comboBox_Level.Name = "comboBox_Level";
            this.comboBox_Level.Size = new System.Drawing.Size(99, 21);
            this.comboBox_Level.TabIndex = 4;
            // 
            // label_Level
            // 
            this.label_Level.AutoSize = true;
            this.label_Level.Location = new System.Drawing.Point(166, 51);
            this.label_Level.Name = "label_Level";
            this.label_Level.Size = new System.Drawing.Size(33, 13);
            this.label_Level.TabIndex = 6;
            this.label_Level.Text = "Level";
            // 
            // label_Modulation
            // 
            this.label_Modulation.AutoSize = true;
            this.label_Modulation.Location = new System.Drawing.Point(166, 23);
            this.label_Modulation.Name = "label_Modulation";
            this.label_Modulation.Size = new System.Drawing.Size(59, 13);
            this.label_Modulation.TabIndex = 3;
            this.label_Modulation.Text = "Modulation";
            // 
            // comboBox_Modulation
            // 
            this.comboBox_Modulation.BackColor = System.Drawing.Color.White;
            this.comboBox_Modulation.FormattingEnabled = true;
            this.comboBox_Modulation.Items.AddRange(new object[] {
            "DBPSK",
            "DQPSK",
            "D8PSK"});
            this.comboBox_Modulation.Location = new System.Drawing.Point(229, 19);
            this.comboBox_Modulation.Name = "comboBox_Modulation";
            this.comboBox_Modulation.Size = new System.Drawing.Size(91, 21);
            this.comboBox_Modulation.TabIndex = 3;
            // 
            // checkBox_PRM
            // 
            this.checkBox_PRM.AutoSize = true;
            this.checkBox_PRM.BackColor = System.Drawing.Color.White;
            this.checkBox_PRM.Location = new System.Drawing.Point(76, 22);
            this.checkBox_PRM.Name = "checkBox_PRM";
            this.checkBox_PRM.Size = new System.Drawing.Size(50, 17);
            this.checkBox_PRM.TabIndex = 2;
            this.checkBox_PRM.Text = "PRM";
            this.checkBox_PRM.UseVisualStyleBackColor = false;
            this.checkBox_PRM.CheckedChanged += new System.EventHandler(this.checkBox_PRM_CheckedChanged);
            // 
            // groupBox_Receive
            // 
            this.groupBox_Receive.Controls.Add(this.comboBox_Gain);
            this.groupBox_Receive.Controls.Add(this.label_Gain);
            this.groupBox_Receive.Controls.Add(this.checkBox_AGC);
            this.groupBox_Receive.Controls.Add(this.checkBox_Receive_ROBO);
            this.groupBox_Receive.Location = new System.Drawing.Point(12, 299);
            this.groupBox_Receive.Name = "groupBox_Receive";
            this.groupBox_Receive.Size = new System.Drawing.Size(332, 57);
            this.groupBox_Receive.TabIndex = 2;
            this.groupBox_Receive.TabStop = false;
            this.groupBox_Receive.Text = "Receive PHY Parameters";
            // 
            // comboBox_Gain
            // 
            this.comboBox_Gain.FormattingEnabled = true;
            this.comboBox_Gain.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7"});
            this.comboBox_Gain.Location = new System.Drawing.Point(247, 15);
            this.comboBox_Gain.Name = "comboBox_Gain";
            this.comboBox_Gain.Size = new System.Drawing.Size(73, 21);
            this.comboBox_Gain.TabIndex = 3;
            // 
            // label_Gain
            // 
            this.label_Gain.AutoSize = true;
            this.label_Gain.Location = new System.Drawing.Point(139, 20);
            this.label_Gain.Name = "label_Gain";
            this.label_Gain.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label_Gain.Size = new System.Drawing.Size(59, 13);
            this.label_Gain.TabIndex = 2;
            this.label_Gain.Text = "Gain Value";
            // 
            // checkBox_AGC
            // 
            this.checkBox_AGC.AutoSize = true;
            this.checkBox_AGC.BackColor = System.Drawing.Color.White;
            this.checkBox_AGC.Location = new System.Drawing.Point(86, 19);
            this.checkBox_AGC.Name = "checkBox_AGC";
            this.checkBox_AGC.Size = new System.Drawing.Size(48, 17);
            this.checkBox_AGC.TabIndex = 1;
            this.checkBox_AGC.Text = "AGC";
            this.checkBox_AGC.UseVisualStyleBackColor = false;
            this.checkBox_AGC.CheckedChanged += new System.EventHandler(this.checkBox_AGC_CheckedChanged);
            // 
            // checkBox_Receive_ROBO
            // 
            this.checkBox_Receive_ROBO.AutoSize = true;
            this.checkBox_Receive_ROBO.BackColor = System.Drawing.Color.White;
            this.checkBox_Receive_ROBO.Location = new System.Drawing.Point(13, 19);
            this.checkBox_Receive_ROBO.Name = "checkBox_Receive_ROBO";
            this.checkBox_Receive_ROBO.Size = new System.Drawing.Size(57, 17);
            this.checkBox_Receive_ROBO.TabIndex = 0;
            this.checkBox_Receive_ROBO.Text = "ROBO";
            this.checkBox_Receive_ROBO.UseVisualStyleBackColor = false;
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(13, 536);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 4;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Apply
            // 
            this.button_Apply.Enabled = false;
            this.button_Apply.Location = new System.Drawing.Point(98, 536);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(75, 23);
            this.button_Apply.TabIndex = 5;
            this.button_Apply.Text = "Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // button_Refresh
            // 
            this.button_Refresh.Location = new System.Drawing.Point(183, 536);
            this.button_Refresh.Name = "button_Refresh";
            this.button_Refresh.Size = new System.Drawing.Size(75, 23);
            this.button_Refresh.TabIndex = 6;
            this.button_Refresh.Text = "Refresh";
            this.button_Refresh.UseVisualStyleBackColor = true;
            this.button_Refresh.Click += new System.EventHandler(this.button_Refresh_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(268, 536);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 7;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // TX_TestControl
            // 
            this.TX_TestControl._applicationForm = this;
            this.TX_TestControl.BackColor = System.Drawing.Color.White;
            this.TX_TestControl.Location = new System.Drawing.Point(9, 99);
            this.TX_TestControl.Name = "TX_TestControl";
            this.TX_TestControl.Size = new System.Drawing.Size(340, 202);
            this.TX_TestControl.TabIndex = 1;
            this.TX_TestControl.TestMode = false;
            // 
            // PHY_SystemParameters
            // 
            this.PHY_SystemParameters.Location = new System.Drawing.Point(9, 449);
            this.PHY_SystemParameters.Name = "PHY_SystemParameters";
            this.PHY_SystemParameters.Size = new System.Drawing.Size(338, 76);
            this.PHY_SystemParameters.TabIndex = 11;
            // 
            // RX_TestControl
            // 
            this.RX_TestControl.BackColor = System.Drawing.Color.White;
            this.RX_TestControl.Location = new System.Drawing.Point(9, 360);
            this.RX_TestControl.Name = "RX_TestControl";
            this.RX_TestControl.Size = new System.Drawing.Size(338, 91);
            this.RX_TestControl.TabIndex = 3;
            this.RX_TestControl.TestMode = false;
            // 
            // PRIME_PHY_Parameters_Dialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(356, 566);
            this.Controls.Add(this.RX_TestControl);
            this.Controls.Add(this.PHY_SystemParameters);
            this.Controls.Add(this.TX_TestControl);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Refresh);
            this.Controls.Add(this.button_Apply);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.groupBox_Receive);
            this.Controls.Add(this.groupBox_Transmit);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "PRIME_PHY_Parameters_Dialog";
            this.Text = "PRIME PHY Parameters";
            this.VisibleChanged += new System.EventHandler(this.PRIME_PHY_Parameters_Dialog_VisibleChanged);
            this.groupBox_Transmit.ResumeLayout(false);
            this.groupBox_Transmit.PerformLayout();
            this.groupBox_Receive.ResumeLayout(false);
            this.groupBox_Receive.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Fields for the controls built in InitializeComponent. The constructor and SetParameters
        /// use them directly, so renaming any of them means updating that code too.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBox_Robo;
        private System.Windows.Forms.GroupBox groupBox_Transmit;
        /// <summary>
        /// Holds eight items, and each item's text starts with its own index, 0 to 7.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBox_Level;
        private System.Windows.Forms.Label label_Level;
        private System.Windows.Forms.Label label_Modulation;
        /// <summary>
        /// Holds three items in a fixed order, DBPSK, DQPSK and D8PSK, at indexes 0 to 2.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBox_Modulation;
        private System.Windows.Forms.CheckBox checkBox_PRM;
        private System.Windows.Forms.GroupBox groupBox_Receive;
        private System.Windows.Forms.Label label_Gain;
        private System.Windows.Forms.CheckBox checkBox_AGC;
        private System.Windows.Forms.CheckBox checkBox_Receive_ROBO;
        private System.Windows.Forms.Button button_OK;
        /// <summary>
        /// Starts with Enabled set to false, so nothing can be applied until other code enables it.
        /// </summary>
        private System.Windows.Forms.Button button_Apply;
        private System.Windows.Forms.Button button_Refresh;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.CheckBox checkBox_FEC;
        /// <summary>
        /// Holds the items "0" to "7", so each item's index equals the number it shows.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBox_Gain;
        /// <summary>
        /// InitializeComponent sets this control's _applicationForm to the dialog and starts it
        /// with TestMode set to false.
        /// </summary>
        private TX_TestParametersControl TX_TestControl;
        private PHY_SystemParametersControl PHY_SystemParameters;
        private RX_TestParametersControl RX_TestControl;
    }
}
