namespace AutomatedTestMiddleware
{
    partial class PRIME_PHY_Parameters_Dialog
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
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
            this.button_Apply = new System.Windows.Forms.Button();
            this.TX_TestControl = new User_Scripts.TX_TestParametersControl();
            this.RX_TestControl = new User_Scripts.RX_TestParametersControl();
            this.checkBox_Set_TX_Parameters = new System.Windows.Forms.CheckBox();
            this.checkBox_Set_RX_Parameters = new System.Windows.Forms.CheckBox();
            this.checkBox_Set_TX_Test_Parameters = new System.Windows.Forms.CheckBox();
            this.checkBox_Set_RX_Test_Parameters = new System.Windows.Forms.CheckBox();
            this.groupBox_Transmit.SuspendLayout();
            this.groupBox_Receive.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBox_Robo
            // 
            this.checkBox_Robo.AutoSize = true;
            this.checkBox_Robo.BackColor = System.Drawing.Color.White;
            this.checkBox_Robo.Location = new System.Drawing.Point(13, 32);
            this.checkBox_Robo.Name = "checkBox_Robo";
            this.checkBox_Robo.Size = new System.Drawing.Size(57, 17);
            this.checkBox_Robo.TabIndex = 0;
            this.checkBox_Robo.Text = "ROBO";
            this.checkBox_Robo.UseVisualStyleBackColor = false;
            this.checkBox_Robo.CheckedChanged += new System.EventHandler(this.checkBox_Robo_CheckedChanged);
            // 
            // groupBox_Transmit
            // 
            this.groupBox_Transmit.Controls.Add(this.checkBox_Set_TX_Parameters);
            this.groupBox_Transmit.Controls.Add(this.checkBox_FEC);
            this.groupBox_Transmit.Controls.Add(this.comboBox_Level);
            this.groupBox_Transmit.Controls.Add(this.label_Level);
            this.groupBox_Transmit.Controls.Add(this.label_Modulation);
            this.groupBox_Transmit.Controls.Add(this.comboBox_Modulation);
            this.groupBox_Transmit.Controls.Add(this.checkBox_PRM);
            this.groupBox_Transmit.Controls.Add(this.checkBox_Robo);
            this.groupBox_Transmit.Location = new System.Drawing.Point(12, 12);
            this.groupBox_Transmit.Name = "groupBox_Transmit";
            this.groupBox_Transmit.Size = new System.Drawing.Size(332, 90);
            this.groupBox_Transmit.TabIndex = 0;
            this.groupBox_Transmit.TabStop = false;
            // 
            // checkBox_FEC
            // 
            this.checkBox_FEC.AutoSize = true;
            this.checkBox_FEC.Location = new System.Drawing.Point(13, 59);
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
            this.comboBox_Level.Location = new System.Drawing.Point(221, 57);
            this.comboBox_Level.Name = "comboBox_Level";
            this.comboBox_Level.Size = new System.Drawing.Size(99, 21);
            this.comboBox_Level.TabIndex = 4;
            // 
            // label_Level
            // 
            this.label_Level.AutoSize = true;
            this.label_Level.Location = new System.Drawing.Point(166, 61);
            this.label_Level.Name = "label_Level";
            this.label_Level.Size = new System.Drawing.Size(33, 13);
            this.label_Level.TabIndex = 6;
            this.label_Level.Text = "Level";
            // 
            // label_Modulation
            // 
            this.label_Modulation.AutoSize = true;
            this.label_Modulation.Location = new System.Drawing.Point(166, 33);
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
            this.comboBox_Modulation.Location = new System.Drawing.Point(229, 29);
            this.comboBox_Modulation.Name = "comboBox_Modulation";
            this.comboBox_Modulation.Size = new System.Drawing.Size(91, 21);
            this.comboBox_Modulation.TabIndex = 3;
            // 
            // checkBox_PRM
            // 
            this.checkBox_PRM.AutoSize = true;
            this.checkBox_PRM.BackColor = System.Drawing.Color.White;
            this.checkBox_PRM.Location = new System.Drawing.Point(76, 32);
            this.checkBox_PRM.Name = "checkBox_PRM";
            this.checkBox_PRM.Size = new System.Drawing.Size(50, 17);
            this.checkBox_PRM.TabIndex = 2;
            this.checkBox_PRM.Text = "PRM";
            this.checkBox_PRM.UseVisualStyleBackColor = false;
            this.checkBox_PRM.CheckedChanged += new System.EventHandler(this.checkBox_PRM_CheckedChanged);
            // 
            // groupBox_Receive
            // 
            this.groupBox_Receive.Controls.Add(this.checkBox_Set_RX_Parameters);
            this.groupBox_Receive.Controls.Add(this.comboBox_Gain);
            this.groupBox_Receive.Controls.Add(this.label_Gain);
            this.groupBox_Receive.Controls.Add(this.checkBox_AGC);
            this.groupBox_Receive.Controls.Add(this.checkBox_Receive_ROBO);
            this.groupBox_Receive.Location = new System.Drawing.Point(12, 329);
            this.groupBox_Receive.Name = "groupBox_Receive";
            this.groupBox_Receive.Size = new System.Drawing.Size(332, 57);
            this.groupBox_Receive.TabIndex = 2;
            this.groupBox_Receive.TabStop = false;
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
            this.comboBox_Gain.Location = new System.Drawing.Point(247, 25);
            this.comboBox_Gain.Name = "comboBox_Gain";
            this.comboBox_Gain.Size = new System.Drawing.Size(73, 21);
            this.comboBox_Gain.TabIndex = 3;
            // 
            // label_Gain
            // 
            this.label_Gain.AutoSize = true;
            this.label_Gain.Location = new System.Drawing.Point(164, 30);
            this.label_Gain.Name = "label_Gain";
            this.label_Gain.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label_Gain.Size = new System.Drawing.Size(80, 13);
            this.label_Gain.TabIndex = 2;
            this.label_Gain.Text = "RX_Gain Value";
            // 
            // checkBox_AGC
            // 
            this.checkBox_AGC.AutoSize = true;
            this.checkBox_AGC.BackColor = System.Drawing.Color.White;
            this.checkBox_AGC.Location = new System.Drawing.Point(86, 29);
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
            this.checkBox_Receive_ROBO.Location = new System.Drawing.Point(13, 29);
            this.checkBox_Receive_ROBO.Name = "checkBox_Receive_ROBO";
            this.checkBox_Receive_ROBO.Size = new System.Drawing.Size(57, 17);
            this.checkBox_Receive_ROBO.TabIndex = 0;
            this.checkBox_Receive_ROBO.Text = "ROBO";
            this.checkBox_Receive_ROBO.UseVisualStyleBackColor = false;
            // 
            // button_Apply
            // 
            this.button_Apply.Enabled = false;
            this.button_Apply.Location = new System.Drawing.Point(12, 509);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(332, 23);
            this.button_Apply.TabIndex = 5;
            this.button_Apply.Text = "Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // TX_TestControl
            // 
            this.TX_TestControl._applicationForm = this;
            this.TX_TestControl.BackColor = System.Drawing.Color.White;
            this.TX_TestControl.Location = new System.Drawing.Point(9, 117);
            this.TX_TestControl.Name = "TX_TestControl";
            this.TX_TestControl.Size = new System.Drawing.Size(340, 202);
            this.TX_TestControl.TabIndex = 1;
            this.TX_TestControl.TestMode = false;
            // 
            // RX_TestControl
            // 
            this.RX_TestControl.BackColor = System.Drawing.Color.White;
            this.RX_TestControl.Location = new System.Drawing.Point(9, 408);
            this.RX_TestControl.Name = "RX_TestControl";
            this.RX_TestControl.Size = new System.Drawing.Size(338, 96);
            this.RX_TestControl.TabIndex = 3;
            this.RX_TestControl.TestMode = false;
            // 
            // checkBox_Set_TX_Parameters
            // 
            this.checkBox_Set_TX_Parameters.AutoSize = true;
            this.checkBox_Set_TX_Parameters.Location = new System.Drawing.Point(10, -2);
            this.checkBox_Set_TX_Parameters.Name = "checkBox_Set_TX_Parameters";
            this.checkBox_Set_TX_Parameters.Size = new System.Drawing.Size(166, 17);
            this.checkBox_Set_TX_Parameters.TabIndex = 12;
            this.checkBox_Set_TX_Parameters.Text = "Set Transmit PHY Parameters";
            this.checkBox_Set_TX_Parameters.UseVisualStyleBackColor = true;
            this.checkBox_Set_TX_Parameters.CheckedChanged += new System.EventHandler(this.checkBox_Set_TX_Parameters_CheckedChanged);
            // 
            // checkBox_Set_RX_Parameters
            // 
            this.checkBox_Set_RX_Parameters.AutoSize = true;
            this.checkBox_Set_RX_Parameters.Location = new System.Drawing.Point(8, -2);
            this.checkBox_Set_RX_Parameters.Name = "checkBox_Set_RX_Parameters";
            this.checkBox_Set_RX_Parameters.Size = new System.Drawing.Size(166, 17);
            this.checkBox_Set_RX_Parameters.TabIndex = 16;
            this.checkBox_Set_RX_Parameters.Text = "Set Receive PHY Parameters";
            this.checkBox_Set_RX_Parameters.UseVisualStyleBackColor = true;
            this.checkBox_Set_RX_Parameters.CheckedChanged += new System.EventHandler(this.checkBox_Set_RX_Parameters_CheckedChanged);
            // 
            // checkBox_Set_TX_Test_Parameters
            // 
            this.checkBox_Set_TX_Test_Parameters.AutoSize = true;
            this.checkBox_Set_TX_Test_Parameters.Location = new System.Drawing.Point(20, 115);
            this.checkBox_Set_TX_Test_Parameters.Name = "checkBox_Set_TX_Test_Parameters";
            this.checkBox_Set_TX_Test_Parameters.Size = new System.Drawing.Size(164, 17);
            this.checkBox_Set_TX_Test_Parameters.TabIndex = 9;
            this.checkBox_Set_TX_Test_Parameters.Text = "Set PHY TX Test Parameters";
            this.checkBox_Set_TX_Test_Parameters.UseVisualStyleBackColor = true;
            this.checkBox_Set_TX_Test_Parameters.CheckedChanged += new System.EventHandler(this.checkBox_Set_TX_Test_Parameters_CheckedChanged);
            // 
            // checkBox_Set_RX_Test_Parameters
            // 
            this.checkBox_Set_RX_Test_Parameters.AutoSize = true;
            this.checkBox_Set_RX_Test_Parameters.Location = new System.Drawing.Point(20, 408);
            this.checkBox_Set_RX_Test_Parameters.Name = "checkBox_Set_RX_Test_Parameters";
            this.checkBox_Set_RX_Test_Parameters.Size = new System.Drawing.Size(165, 17);
            this.checkBox_Set_RX_Test_Parameters.TabIndex = 10;
            this.checkBox_Set_RX_Test_Parameters.Text = "Set RX PHY Test Parameters";
            this.checkBox_Set_RX_Test_Parameters.UseVisualStyleBackColor = true;
            this.checkBox_Set_RX_Test_Parameters.CheckedChanged += new System.EventHandler(this.checkBox_Set_RX_Test_Parameters_CheckedChanged);
            // 
            // PRIME_PHY_Parameters_Dialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(356, 543);
            this.Controls.Add(this.checkBox_Set_RX_Test_Parameters);
            this.Controls.Add(this.checkBox_Set_TX_Test_Parameters);
            this.Controls.Add(this.RX_TestControl);
            this.Controls.Add(this.TX_TestControl);
            this.Controls.Add(this.button_Apply);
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
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBox_Robo;
        private System.Windows.Forms.GroupBox groupBox_Transmit;
        private System.Windows.Forms.ComboBox comboBox_Level;
        private System.Windows.Forms.Label label_Level;
        private System.Windows.Forms.Label label_Modulation;
        private System.Windows.Forms.ComboBox comboBox_Modulation;
        private System.Windows.Forms.CheckBox checkBox_PRM;
        private System.Windows.Forms.GroupBox groupBox_Receive;
        private System.Windows.Forms.Label label_Gain;
        private System.Windows.Forms.CheckBox checkBox_AGC;
        private System.Windows.Forms.CheckBox checkBox_Receive_ROBO;
        private System.Windows.Forms.Button button_Apply;
        private System.Windows.Forms.CheckBox checkBox_FEC;
        private System.Windows.Forms.ComboBox comboBox_Gain;
        private User_Scripts.TX_TestParametersControl TX_TestControl;
        private User_Scripts.RX_TestParametersControl RX_TestControl;
        private System.Windows.Forms.CheckBox checkBox_Set_TX_Parameters;
        private System.Windows.Forms.CheckBox checkBox_Set_RX_Parameters;
        private System.Windows.Forms.CheckBox checkBox_Set_TX_Test_Parameters;
        private System.Windows.Forms.CheckBox checkBox_Set_RX_Test_Parameters;

    }
}
