namespace CalraVan.PRIME_Dialogs
{
    partial class PRIME_FindNode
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

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_EUI = new System.Windows.Forms.TextBox();
            this.button_Locate = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(28, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "_EUI:";
            // 
            // textBox_EUI
            // 
            this.textBox_EUI.Location = new System.Drawing.Point(48, 9);
            this.textBox_EUI.Name = "textBox_EUI";
            this.textBox_EUI.Size = new System.Drawing.Size(117, 20);
            this.textBox_EUI.TabIndex = 1;
            this.textBox_EUI.Text = "00:00:00:00:00:00";
            // 
            // button_Locate
            // 
            this.button_Locate.Location = new System.Drawing.Point(16, 50);
            this.button_Locate.Name = "button_Locate";
            this.button_Locate.Size = new System.Drawing.Size(149, 23);
            this.button_Locate.TabIndex = 2;
            this.button_Locate.Text = "Locate";
            this.button_Locate.UseVisualStyleBackColor = true;
            this.button_Locate.Click += new System.EventHandler(this.button_Locate_Click);
            // 
            // PRIME_FindNode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(190, 88);
            this.Controls.Add(this.button_Locate);
            this.Controls.Add(this.textBox_EUI);
            this.Controls.Add(this.label1);
            this.Name = "PRIME_FindNode";
            this.Text = "Find Node";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox_EUI;
        private System.Windows.Forms.Button button_Locate;
    }
}
