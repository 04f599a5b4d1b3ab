namespace User_Scripts
{
    partial class SetPortsDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetPortsDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox_DataPort = new System.Windows.Forms.ComboBox();
            this.button_SetPorts = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Port:";
            // 
            // comboBox_DataPort
            // 
            this.comboBox_DataPort.FormattingEnabled = true;
            this.comboBox_DataPort.Items.AddRange(new object[] {
            "SCI A",
            "SCI B"});
            this.comboBox_DataPort.Location = new System.Drawing.Point(141, 25);
            this.comboBox_DataPort.Name = "comboBox_DataPort";
            this.comboBox_DataPort.Size = new System.Drawing.Size(121, 21);
            this.comboBox_DataPort.TabIndex = 2;
            // 
            // button_SetPorts
            // 
            this.button_SetPorts.Location = new System.Drawing.Point(19, 84);
            this.button_SetPorts.Name = "button_SetPorts";
            this.button_SetPorts.Size = new System.Drawing.Size(103, 31);
            this.button_SetPorts.TabIndex = 4;
            this.button_SetPorts.Text = "Set Ports";
            this.button_SetPorts.UseVisualStyleBackColor = true;
            this.button_SetPorts.Click += new System.EventHandler(this.button_SetPorts_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(160, 84);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(103, 31);
            this.button_Cancel.TabIndex = 5;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 57);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(266, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "(The same port will be used for the data and diag ports)";
            // 
            // SetPortsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(284, 124);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_SetPorts);
            this.Controls.Add(this.comboBox_DataPort);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SetPortsDialog";
            this.Text = "Set Ports";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBox_DataPort;
        private System.Windows.Forms.Button button_SetPorts;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Label label2;
    }
}
