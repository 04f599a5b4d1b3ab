namespace User_Scripts
{
    partial class UploadFirmwareDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadFirmwareDialog));
            this.button_Browse = new System.Windows.Forms.Button();
            this.textBox_Firmware = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_Abort = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.button_BeginUpload = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.label_Status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // button_Browse
            // 
            this.button_Browse.Image = global::User_Scripts.Properties.Resources.Browse;
            this.button_Browse.Location = new System.Drawing.Point(330, 4);
            this.button_Browse.Name = "button_Browse";
            this.button_Browse.Size = new System.Drawing.Size(42, 36);
            this.button_Browse.TabIndex = 5;
            this.button_Browse.UseVisualStyleBackColor = true;
            this.button_Browse.Click += new System.EventHandler(this.button_Browse_Click);
            // 
            // textBox_Firmware
            // 
            this.textBox_Firmware.Location = new System.Drawing.Point(73, 12);
            this.textBox_Firmware.Name = "textBox_Firmware";
            this.textBox_Firmware.Size = new System.Drawing.Size(249, 20);
            this.textBox_Firmware.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(2, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Firmware File:";
            // 
            // button_Abort
            // 
            this.button_Abort.Enabled = false;
            this.button_Abort.Image = global::User_Scripts.Properties.Resources.Cancel;
            this.button_Abort.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Abort.Location = new System.Drawing.Point(137, 128);
            this.button_Abort.Name = "button_Abort";
            this.button_Abort.Size = new System.Drawing.Size(104, 33);
            this.button_Abort.TabIndex = 10;
            this.button_Abort.Text = "Abort Upload";
            this.button_Abort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button_Abort.UseVisualStyleBackColor = true;
            this.button_Abort.Click += new System.EventHandler(this.button_Abort_Click);
            // 
            // button_Close
            // 
            this.button_Close.Image = global::User_Scripts.Properties.Resources.Close;
            this.button_Close.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Close.Location = new System.Drawing.Point(269, 128);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(102, 33);
            this.button_Close.TabIndex = 9;
            this.button_Close.Text = "Close Dialog";
            this.button_Close.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button_Close.UseVisualStyleBackColor = true;
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // button_BeginUpload
            // 
            this.button_BeginUpload.Image = global::User_Scripts.Properties.Resources.plc;
            this.button_BeginUpload.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_BeginUpload.Location = new System.Drawing.Point(5, 128);
            this.button_BeginUpload.Name = "button_BeginUpload";
            this.button_BeginUpload.Size = new System.Drawing.Size(107, 33);
            this.button_BeginUpload.TabIndex = 8;
            this.button_BeginUpload.Text = "Begin Upload";
            this.button_BeginUpload.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.button_BeginUpload.UseVisualStyleBackColor = true;
            this.button_BeginUpload.Click += new System.EventHandler(this.button_BeginFlash_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(7, 86);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(366, 23);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.progressBar.TabIndex = 11;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "sbin";
            this.saveFileDialog.Filter = "SBin files|*.sbin|All files|*.*";
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.SupportMultiDottedExtensions = true;
            this.saveFileDialog.Title = "Firmware Upload Image File Name";
            // 
            // label_Status
            // 
            this.label_Status.AutoSize = true;
            this.label_Status.Location = new System.Drawing.Point(5, 54);
            this.label_Status.Name = "label_Status";
            this.label_Status.Size = new System.Drawing.Size(57, 13);
            this.label_Status.TabIndex = 12;
            this.label_Status.Text = "Not Active";
            // 
            // UploadFirmwareDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(380, 172);
            this.Controls.Add(this.label_Status);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.button_Abort);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.button_BeginUpload);
            this.Controls.Add(this.button_Browse);
            this.Controls.Add(this.textBox_Firmware);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "UploadFirmwareDialog";
            this.Text = "Upload Firmware";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button_Browse;
        private System.Windows.Forms.TextBox textBox_Firmware;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_Abort;
        private System.Windows.Forms.Button button_Close;
        private System.Windows.Forms.Button button_BeginUpload;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.Label label_Status;
    }
}
