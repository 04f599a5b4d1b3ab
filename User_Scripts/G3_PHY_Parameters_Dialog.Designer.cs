namespace User_Scripts
{
    partial class G3_PHY_Parameters_Dialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(G3_PHY_Parameters_Dialog));
            this.groupBox_Transmit = new System.Windows.Forms.GroupBox();
            this.checkBox_TX_CoherentModulation = new System.Windows.Forms.CheckBox();
            this.checkBox_TMR = new System.Windows.Forms.CheckBox();
            this.comboBox_TX_Mask = new System.Windows.Forms.ComboBox();
            this.label_Mask = new System.Windows.Forms.Label();
            this.comboBox_Level = new System.Windows.Forms.ComboBox();
            this.label_Level = new System.Windows.Forms.Label();
            this.label_Modulation = new System.Windows.Forms.Label();
            this.comboBox_Modulation = new System.Windows.Forms.ComboBox();
            this.groupBox_ReceiveParameters = new System.Windows.Forms.GroupBox();
            this.checkBox_RX_CoherentModulation = new System.Windows.Forms.CheckBox();
            this.comboBox_RX_Mask = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox_GainValue = new System.Windows.Forms.ComboBox();
            this.label_GainValue = new System.Windows.Forms.Label();
            this.checkBox_AGC = new System.Windows.Forms.CheckBox();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.button_Refresh = new System.Windows.Forms.Button();
            this.button_Apply = new System.Windows.Forms.Button();
            this.button_OK = new System.Windows.Forms.Button();
            this.RX_TestControl = new RX_TestParametersControl();
            this.TX_TestControl = new TX_TestParametersControl();
            this.groupBox_Transmit.SuspendLayout();
            this.groupBox_ReceiveParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_Transmit
            // 
            this.groupBox_Transmit.Controls.Add(this.checkBox_TX_CoherentModulation);
            this.groupBox_Transmit.Controls.Add(this.checkBox_TMR);
            this.groupBox_Transmit.Controls.Add(this.comboBox_TX_Mask);
            this.groupBox_Transmit.Controls.Add(this.label_Mask);
            this.groupBox_Transmit.Controls.Add(this.comboBox_Level);
            this.groupBox_Transmit.Controls.Add(this.label_Level);
            this.groupBox_Transmit.Controls.Add(this.label_Modulation);
            this.groupBox_Transmit.Controls.Add(this.comboBox_Modulation);
            this.groupBox_Transmit.Location = new System.Drawing.Point(13, 13);
            this.groupBox_Transmit.Name = "groupBox_Transmit";
            this.groupBox_Transmit.Size = new System.Drawing.Size(331, 100);
            this.groupBox_Transmit.TabIndex = 0;
            this.groupBox_Transmit.TabStop = false;
            this.groupBox_Transmit.Text = "Transmit PHY Parameters";
            // 
            // checkBox_TX_CoherentModulation
            // 
            this.checkBox_TX_CoherentModulation.AutoSize = true;
            this.checkBox_TX_CoherentModulation.Location = new System.Drawing.Point(196, 43);
            this.checkBox_TX_CoherentModulation.Name = "checkBox_TX_CoherentModulation";
            this.checkBox_TX_CoherentModulation.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.checkBox_TX_CoherentModulation.Size = new System.Drawing.Size(124, 17);
            this.checkBox_TX_CoherentModulation.TabIndex = 8;
            this.checkBox_TX_CoherentModulation.Text = "Coherent Modulation";
            this.checkBox_TX_CoherentModulation.UseVisualStyleBackColor = true;
            this.checkBox_TX_CoherentModulation.CheckedChanged += new System.EventHandler(this.checkBox_TX_CoherentModulation_CheckedChanged);
            // 
            // checkBox_TMR
            // 
            this.checkBox_TMR.AutoSize = true;
            this.checkBox_TMR.Location = new System.Drawing.Point(270, 18);
            this.checkBox_TMR.Name = "checkBox_TMR";
            this.checkBox_TMR.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.checkBox_TMR.Size = new System.Drawing.Size(50, 17);
            this.checkBox_TMR.TabIndex = 7;
            this.checkBox_TMR.Text = "TMR";
            this.checkBox_TMR.UseVisualStyleBackColor = true;
            // 
            // comboBox_TX_Mask
            // 
            this.comboBox_TX_Mask.FormattingEnabled = true;
            this.comboBox_TX_Mask.Location = new System.Drawing.Point(80, 67);
            this.comboBox_TX_Mask.Name = "comboBox_TX_Mask";
            this.comboBox_TX_Mask.Size = new System.Drawing.Size(240, 21);
            this.comboBox_TX_Mask.TabIndex = 2;
            // 
            // label_Mask
            // 
            this.label_Mask.AutoSize = true;
            this.label_Mask.Location = new System.Drawing.Point(15, 70);
            this.label_Mask.Name = "label_Mask";
            this.label_Mask.Size = new System.Drawing.Size(33, 13);
            this.label_Mask.TabIndex = 6;
            this.label_Mask.Text = "Mask";
            // 
            // comboBox_Level
            // 
            this.comboBox_Level.FormattingEnabled = true;
            this.comboBox_Level.Location = new System.Drawing.Point(81, 41);
            this.comboBox_Level.Name = "comboBox_Level";
            this.comboBox_Level.Size = new System.Drawing.Size(73, 21);
            this.comboBox_Level.TabIndex = 1;
            // 
            // label_Level
            // 
            this.label_Level.AutoSize = true;
            this.label_Level.Location = new System.Drawing.Point(15, 46);
            this.label_Level.Name = "label_Level";
            this.label_Level.Size = new System.Drawing.Size(33, 13);
            this.label_Level.TabIndex = 4;
            this.label_Level.Text = "Level";
            // 
            // label_Modulation
            // 
            this.label_Modulation.AutoSize = true;
            this.label_Modulation.Location = new System.Drawing.Point(15, 20);
            this.label_Modulation.Name = "label_Modulation";
            this.label_Modulation.Size = new System.Drawing.Size(59, 13);
            this.label_Modulation.TabIndex = 2;
            this.label_Modulation.Text = "Modulation";
            // 
            // comboBox_Modulation
            // 
            this.comboBox_Modulation.FormattingEnabled = true;
            this.comboBox_Modulation.Location = new System.Drawing.Point(81, 16);
            this.comboBox_Modulation.Name = "comboBox_Modulation";
            this.comboBox_Modulation.Size = new System.Drawing.Size(73, 21);
            this.comboBox_Modulation.TabIndex = 0;
            // 
            // groupBox_ReceiveParameters
            // 
            this.groupBox_ReceiveParameters.Controls.Add(this.checkBox_RX_CoherentModulation);
            this.groupBox_ReceiveParameters.Controls.Add(this.comboBox_RX_Mask);
            this.groupBox_ReceiveParameters.Controls.Add(this.label1);
            this.groupBox_ReceiveParameters.Controls.Add(this.comboBox_GainValue);
            this.groupBox_ReceiveParameters.Controls.Add(this.label_GainValue);
            this.groupBox_ReceiveParameters.Controls.Add(this.checkBox_AGC);
            this.groupBox_ReceiveParameters.Location = new System.Drawing.Point(13, 315);
            this.groupBox_ReceiveParameters.Name = "groupBox_ReceiveParameters";
            this.groupBox_ReceiveParameters.Size = new System.Drawing.Size(331, 80);
            this.groupBox_ReceiveParameters.TabIndex = 2;
            this.groupBox_ReceiveParameters.TabStop = false;
            this.groupBox_ReceiveParameters.Text = "Receive PHY Parameters";
            // 
            // checkBox_RX_CoherentModulation
            // 
            this.checkBox_RX_CoherentModulation.AutoSize = true;
            this.checkBox_RX_CoherentModulation.Location = new System.Drawing.Point(65, 19);
            this.checkBox_RX_CoherentModulation.Name = "checkBox_RX_CoherentModulation";
            this.checkBox_RX_CoherentModulation.Size = new System.Drawing.Size(124, 17);
            this.checkBox_RX_CoherentModulation.TabIndex = 12;
            this.checkBox_RX_CoherentModulation.Text = "Coherent Modulation";
            this.checkBox_RX_CoherentModulation.UseVisualStyleBackColor = true;
            this.checkBox_RX_CoherentModulation.CheckedChanged += new System.EventHandler(this.checkBox_RX_CoherentModulation_CheckedChanged);
            // 
            // comboBox_RX_Mask
            // 
            this.comboBox_RX_Mask.FormattingEnabled = true;
            this.comboBox_RX_Mask.Location = new System.Drawing.Point(43, 44);
            this.comboBox_RX_Mask.Name = "comboBox_RX_Mask";
            this.comboBox_RX_Mask.Size = new System.Drawing.Size(275, 21);
            this.comboBox_RX_Mask.TabIndex = 11;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Mask";
            // 
            // comboBox_GainValue
            // 
            this.comboBox_GainValue.Enabled = false;
            this.comboBox_GainValue.FormattingEnabled = true;
            this.comboBox_GainValue.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7"});
            this.comboBox_GainValue.Location = new System.Drawing.Point(248, 17);
            this.comboBox_GainValue.Name = "comboBox_GainValue";
            this.comboBox_GainValue.Size = new System.Drawing.Size(70, 21);
            this.comboBox_GainValue.TabIndex = 2;
            // 
            // label_GainValue
            // 
            this.label_GainValue.AutoSize = true;
            this.label_GainValue.Location = new System.Drawing.Point(186, 21);
            this.label_GainValue.Name = "label_GainValue";
            this.label_GainValue.Size = new System.Drawing.Size(59, 13);
            this.label_GainValue.TabIndex = 1;
            this.label_GainValue.Text = "Gain Value";
            // 
            // checkBox_AGC
            // 
            this.checkBox_AGC.AutoSize = true;
            this.checkBox_AGC.Location = new System.Drawing.Point(12, 19);
            this.checkBox_AGC.Name = "checkBox_AGC";
            this.checkBox_AGC.Size = new System.Drawing.Size(48, 17);
            this.checkBox_AGC.TabIndex = 0;
            this.checkBox_AGC.Text = "AGC";
            this.checkBox_AGC.UseVisualStyleBackColor = true;
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(268, 497);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 7;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // button_Refresh
            // 
            this.button_Refresh.Location = new System.Drawing.Point(183, 497);
            this.button_Refresh.Name = "button_Refresh";
            this.button_Refresh.Size = new System.Drawing.Size(75, 23);
            this.button_Refresh.TabIndex = 6;
            this.button_Refresh.Text = "Refresh";
            this.button_Refresh.UseVisualStyleBackColor = true;
            this.button_Refresh.Click += new System.EventHandler(this.button_Refresh_Click);
            // 
            // button_Apply
            // 
            this.button_Apply.Enabled = false;
            this.button_Apply.Location = new System.Drawing.Point(98, 497);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(75, 23);
            this.button_Apply.TabIndex = 5;
            this.button_Apply.Text = "Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(13, 497);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 4;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // RX_TestControl
            // 
            this.RX_TestControl.BackColor = System.Drawing.Color.White;
            this.RX_TestControl.Location = new System.Drawing.Point(10, 397);
            this.RX_TestControl.Name = "RX_TestControl";
            this.RX_TestControl.Size = new System.Drawing.Size(338, 91);
            this.RX_TestControl.TabIndex = 3;
            this.RX_TestControl.TestMode = false;
            // 
            // TX_TestControl
            // 
            this.TX_TestControl.BackColor = System.Drawing.Color.White;
            this.TX_TestControl.Location = new System.Drawing.Point(10, 116);
            this.TX_TestControl.Name = "TX_TestControl";
            this.TX_TestControl.Size = new System.Drawing.Size(339, 196);
            this.TX_TestControl.TabIndex = 1;
            this.TX_TestControl.TestMode = false;
            // 
            // G3_PHY_Parameters_Dialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(357, 530);
            this.Controls.Add(this.RX_TestControl);
            this.Controls.Add(this.TX_TestControl);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Refresh);
            this.Controls.Add(this.button_Apply);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.groupBox_ReceiveParameters);
            this.Controls.Add(this.groupBox_Transmit);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "G3_PHY_Parameters_Dialog";
            this.Text = "G3 PHY Parameters";
            this.groupBox_Transmit.ResumeLayout(false);
            this.groupBox_Transmit.PerformLayout();
            this.groupBox_ReceiveParameters.ResumeLayout(false);
            this.groupBox_ReceiveParameters.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox_Transmit;
        private System.Windows.Forms.GroupBox groupBox_ReceiveParameters;
        private System.Windows.Forms.ComboBox comboBox_TX_Mask;
        private System.Windows.Forms.Label label_Mask;
        private System.Windows.Forms.ComboBox comboBox_Level;
        private System.Windows.Forms.Label label_Level;
        private System.Windows.Forms.Label label_Modulation;
        private System.Windows.Forms.ComboBox comboBox_Modulation;
        private System.Windows.Forms.ComboBox comboBox_RX_Mask;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBox_GainValue;
        private System.Windows.Forms.Label label_GainValue;
        private System.Windows.Forms.CheckBox checkBox_AGC;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_Refresh;
        private System.Windows.Forms.Button button_Apply;
        private System.Windows.Forms.Button button_OK;
        private TX_TestParametersControl TX_TestControl;
        private RX_TestParametersControl RX_TestControl;
        private System.Windows.Forms.CheckBox checkBox_TX_CoherentModulation;
        private System.Windows.Forms.CheckBox checkBox_TMR;
        private System.Windows.Forms.CheckBox checkBox_RX_CoherentModulation;
        private int _TX_Modulation;
        private int _Level;
        private int _TX_Mask;
        private bool _TMR;
        private bool _TX_CoherentModulation;
        private bool _AGC;
        private int _Gain;
        private int _RX_Mask;
        private bool _RX_CoherentModulation;
    }
}
