namespace User_Scripts
{
    partial class Set_PSK_Dialog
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
            this.label_PSK = new System.Windows.Forms.Label();
            this.textBox_PSK = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_Send_PSK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_PSK
            // 
            this.label_PSK.AutoSize = true;
            this.label_PSK.Location = new System.Drawing.Point(13, 23);
            this.label_PSK.Name = "label_PSK";
            this.label_PSK.Size = new System.Drawing.Size(56, 13);
            this.label_PSK.TabIndex = 0;
            this.label_PSK.Text = "Enter PSK";
            // 
            // textBox_PSK
            // 
            this.textBox_PSK.Location = new System.Drawing.Point(76, 19);
            this.textBox_PSK.Name = "textBox_PSK";
            this.textBox_PSK.Size = new System.Drawing.Size(295, 20);
            this.textBox_PSK.TabIndex = 1;
            this.textBox_PSK.Text = "0x00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(76, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(257, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Enter as hex string (0x01 02 03 ...) or ASCII (ABCD...)";
            // 
            // button_Send_PSK
            // 
            this.button_Send_PSK.Location = new System.Drawing.Point(16, 75);
            this.button_Send_PSK.Name = "button_Send_PSK";
            this.button_Send_PSK.Size = new System.Drawing.Size(355, 31);
            this.button_Send_PSK.TabIndex = 3;
            this.button_Send_PSK.Text = "Send PSK";
            this.button_Send_PSK.UseVisualStyleBackColor = true;
            this.button_Send_PSK.Click += new System.EventHandler(this.button_Send_PSK_Click);
            // 
            // Set_PSK_Dialog
            // 
            this.AcceptButton = this.button_Send_PSK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(383, 121);
            this.Controls.Add(this.button_Send_PSK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_PSK);
            this.Controls.Add(this.label_PSK);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(399, 159);
            this.MinimumSize = new System.Drawing.Size(399, 159);
            this.Name = "Set_PSK";
            this.Text = "Set_PSK";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_PSK;
        private System.Windows.Forms.TextBox textBox_PSK;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_Send_PSK;
    }
}
