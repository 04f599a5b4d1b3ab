namespace User_Scripts
{
    partial class RX_TestParametersControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.groupBox_ReceiveTest = new System.Windows.Forms.GroupBox();
            this.textBox_ReceiveByte = new System.Windows.Forms.TextBox();
            this.label_ReceiveByte = new System.Windows.Forms.Label();
            this.label_Reveice_DataPattern = new System.Windows.Forms.Label();
            this.comboBox_Receive_Data_Pattern = new System.Windows.Forms.ComboBox();
            this.checkBox_ReceiveTestMode = new System.Windows.Forms.CheckBox();
            this.groupBox_ReceiveTest.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_ReceiveTest
            // 
            this.groupBox_ReceiveTest.BackColor = System.Drawing.Color.White;
            this.groupBox_ReceiveTest.Controls.Add(this.textBox_ReceiveByte);
            this.groupBox_ReceiveTest.Controls.Add(this.label_ReceiveByte);
            this.groupBox_ReceiveTest.Controls.Add(this.label_Reveice_DataPattern);
            this.groupBox_ReceiveTest.Controls.Add(this.comboBox_Receive_Data_Pattern);
            this.groupBox_ReceiveTest.Controls.Add(this.checkBox_ReceiveTestMode);
            this.groupBox_ReceiveTest.Location = new System.Drawing.Point(3, 3);
            this.groupBox_ReceiveTest.Name = "groupBox_ReceiveTest";
            this.groupBox_ReceiveTest.Size = new System.Drawing.Size(331, 84);
            this.groupBox_ReceiveTest.TabIndex = 0;
            this.groupBox_ReceiveTest.TabStop = false;
            this.groupBox_ReceiveTest.Text = "Receive PHY Test";
            // 
            // textBox_ReceiveByte
            // 
            this.textBox_ReceiveByte.BackColor = System.Drawing.Color.White;
            this.textBox_ReceiveByte.Location = new System.Drawing.Point(271, 48);
            this.textBox_ReceiveByte.Name = "textBox_ReceiveByte";
            this.textBox_ReceiveByte.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBox_ReceiveByte.Size = new System.Drawing.Size(47, 20);
            this.textBox_ReceiveByte.TabIndex = 2;
            this.textBox_ReceiveByte.Tag = "0";
            this.textBox_ReceiveByte.Text = "0";
            // 
            // label_ReceiveByte
            // 
            this.label_ReceiveByte.AutoSize = true;
            this.label_ReceiveByte.Location = new System.Drawing.Point(134, 51);
            this.label_ReceiveByte.Name = "label_ReceiveByte";
            this.label_ReceiveByte.Size = new System.Drawing.Size(54, 13);
            this.label_ReceiveByte.TabIndex = 16;
            this.label_ReceiveByte.Text = "Byte (hex)";
            // 
            // label_Reveice_DataPattern
            // 
            this.label_Reveice_DataPattern.AutoSize = true;
            this.label_Reveice_DataPattern.Location = new System.Drawing.Point(145, 22);
            this.label_Reveice_DataPattern.Name = "label_Reveice_DataPattern";
            this.label_Reveice_DataPattern.Size = new System.Drawing.Size(67, 13);
            this.label_Reveice_DataPattern.TabIndex = 15;
            this.label_Reveice_DataPattern.Text = "Data Pattern";
            // 
            // comboBox_Receive_Data_Pattern
            // 
            this.comboBox_Receive_Data_Pattern.BackColor = System.Drawing.Color.White;
            this.comboBox_Receive_Data_Pattern.FormattingEnabled = true;
            this.comboBox_Receive_Data_Pattern.Location = new System.Drawing.Point(218, 20);
            this.comboBox_Receive_Data_Pattern.Name = "comboBox_Receive_Data_Pattern";
            this.comboBox_Receive_Data_Pattern.Size = new System.Drawing.Size(100, 21);
            this.comboBox_Receive_Data_Pattern.TabIndex = 1;
            // 
            // checkBox_ReceiveTestMode
            // 
            this.checkBox_ReceiveTestMode.AutoSize = true;
            this.checkBox_ReceiveTestMode.Location = new System.Drawing.Point(12, 20);
            this.checkBox_ReceiveTestMode.Name = "checkBox_ReceiveTestMode";
            this.checkBox_ReceiveTestMode.Size = new System.Drawing.Size(131, 17);
            this.checkBox_ReceiveTestMode.TabIndex = 0;
            this.checkBox_ReceiveTestMode.Text = "Enable RX Test Mode";
            this.checkBox_ReceiveTestMode.UseVisualStyleBackColor = true;
            // 
            // RX_TestParametersControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.groupBox_ReceiveTest);
            this.Name = "RX_TestParametersControl";
            this.Size = new System.Drawing.Size(338, 91);
            this.groupBox_ReceiveTest.ResumeLayout(false);
            this.groupBox_ReceiveTest.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox_ReceiveTest;
        private System.Windows.Forms.TextBox textBox_ReceiveByte;
        private System.Windows.Forms.Label label_ReceiveByte;
        private System.Windows.Forms.Label label_Reveice_DataPattern;
        private System.Windows.Forms.CheckBox checkBox_ReceiveTestMode;
        public System.Windows.Forms.ComboBox comboBox_Receive_Data_Pattern;
    }
}
