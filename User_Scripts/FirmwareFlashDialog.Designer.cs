namespace User_Scripts
{
	partial class FirmwareFlashDialog
	{
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.TextBox textBox_Firmware;
		private System.Windows.Forms.Button button_Browse;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button button_BeginFlash;
		private System.Windows.Forms.Button button_Close;
		private System.Windows.Forms.Button button_Abort;
		private System.Windows.Forms.Label label_Status;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareFlashDialog));
			this.label1 = new System.Windows.Forms.Label();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.textBox_Firmware = new System.Windows.Forms.TextBox();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.button_Abort = new System.Windows.Forms.Button();
			this.button_Close = new System.Windows.Forms.Button();
			this.button_BeginFlash = new System.Windows.Forms.Button();
			this.button_Browse = new System.Windows.Forms.Button();
			this.label_Status = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(7, 21);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(71, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Firmware File:";
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "srec";
			this.openFileDialog.FileName = "*.sbin";
			this.openFileDialog.Filter = "SBin files|*.sbin|All files|*.*";
			this.openFileDialog.RestoreDirectory = true;
			this.openFileDialog.SupportMultiDottedExtensions = true;
			this.openFileDialog.Title = "Select File to Flash";
			// 
			// textBox_Firmware
			// 
			this.textBox_Firmware.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBox_Firmware.Location = new System.Drawing.Point(76, 17);
			this.textBox_Firmware.Name = "textBox_Firmware";
			this.textBox_Firmware.Size = new System.Drawing.Size(249, 20);
			this.textBox_Firmware.TabIndex = 1;
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.progressBar.Location = new System.Drawing.Point(7, 86);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(366, 23);
			this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
			this.progressBar.TabIndex = 4;
			// 
			// button_Abort
			// 
			this.button_Abort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button_Abort.Enabled = false;
			this.button_Abort.Image = global::User_Scripts.Properties.Resources.Cancel;
			this.button_Abort.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.button_Abort.Location = new System.Drawing.Point(139, 124);
			this.button_Abort.Name = "button_Abort";
			this.button_Abort.Size = new System.Drawing.Size(97, 33);
			this.button_Abort.TabIndex = 7;
			this.button_Abort.Text = "Abort Flash";
			this.button_Abort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.button_Abort.UseVisualStyleBackColor = true;
			this.button_Abort.Click += new System.EventHandler(this.button_Abort_Click);
			// 
			// button_Close
			// 
			this.button_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button_Close.Image = global::User_Scripts.Properties.Resources.Close;
			this.button_Close.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.button_Close.Location = new System.Drawing.Point(271, 124);
			this.button_Close.Name = "button_Close";
			this.button_Close.Size = new System.Drawing.Size(102, 33);
			this.button_Close.TabIndex = 6;
			this.button_Close.Text = "Close Dialog";
			this.button_Close.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.button_Close.UseVisualStyleBackColor = true;
			this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
			// 
			// button_BeginFlash
			// 
			this.button_BeginFlash.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button_BeginFlash.Image = global::User_Scripts.Properties.Resources.plc;
			this.button_BeginFlash.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.button_BeginFlash.Location = new System.Drawing.Point(7, 124);
			this.button_BeginFlash.Name = "button_BeginFlash";
			this.button_BeginFlash.Size = new System.Drawing.Size(97, 33);
			this.button_BeginFlash.TabIndex = 5;
			this.button_BeginFlash.Text = "Begin Flash";
			this.button_BeginFlash.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.button_BeginFlash.UseVisualStyleBackColor = true;
			this.button_BeginFlash.Click += new System.EventHandler(this.button_BeginFlash_Click);
			// 
			// button_Browse
			// 
			this.button_Browse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.button_Browse.Image = global::User_Scripts.Properties.Resources.Browse;
			this.button_Browse.Location = new System.Drawing.Point(332, 9);
			this.button_Browse.Name = "button_Browse";
			this.button_Browse.Size = new System.Drawing.Size(42, 36);
			this.button_Browse.TabIndex = 2;
			this.button_Browse.UseVisualStyleBackColor = true;
			this.button_Browse.Click += new System.EventHandler(this.button_Browse_Click);
			// 
			// label_Status
			// 
			this.label_Status.AutoSize = true;
			this.label_Status.Location = new System.Drawing.Point(6, 53);
			this.label_Status.Name = "label_Status";
			this.label_Status.Size = new System.Drawing.Size(0, 13);
			this.label_Status.TabIndex = 8;
			// 
			// FirmwareFlashDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(385, 169);
			this.Controls.Add(this.label_Status);
			this.Controls.Add(this.button_Abort);
			this.Controls.Add(this.button_Close);
			this.Controls.Add(this.button_BeginFlash);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.button_Browse);
			this.Controls.Add(this.textBox_Firmware);
			this.Controls.Add(this.label1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FirmwareFlashDialog";
			this.Text = "FirmwareFlashDialog";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FirmwareFlashDialog_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
