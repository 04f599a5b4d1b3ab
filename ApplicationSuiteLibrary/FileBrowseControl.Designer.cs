namespace ApplicationSuiteLibrary
{
	partial class FileBrowseControl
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBox_FileName = new System.Windows.Forms.TextBox();
			this.button_Browse = new System.Windows.Forms.Button();
			this.OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// textBox_FileName
			// 
			this.textBox_FileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.textBox_FileName.Location = new System.Drawing.Point(0, 8);
			this.textBox_FileName.Name = "textBox_FileName";
			this.textBox_FileName.Size = new System.Drawing.Size(191, 20);
			this.textBox_FileName.TabIndex = 0;
			// 
			// button_Browse
			// 
			this.button_Browse.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.button_Browse.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.button_Browse.Image = global::ApplicationSuiteLibrary.Properties.Resources.Browse;
			this.button_Browse.Location = new System.Drawing.Point(196, 0);
			this.button_Browse.Name = "button_Browse";
			this.button_Browse.Size = new System.Drawing.Size(36, 36);
			this.button_Browse.TabIndex = 1;
			this.button_Browse.UseVisualStyleBackColor = false;
			this.button_Browse.Click += new System.EventHandler(this.button_Browse_Click);
			// 
			// OpenFileDialog
			// 
			this.OpenFileDialog.RestoreDirectory = true;
			this.OpenFileDialog.SupportMultiDottedExtensions = true;
			this.OpenFileDialog.Title = "File Browser";
			// 
			// FileBrowseControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.Controls.Add(this.button_Browse);
			this.Controls.Add(this.textBox_FileName);
			this.Name = "FileBrowseControl";
			this.Size = new System.Drawing.Size(231, 36);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TextBox textBox_FileName;
        private System.Windows.Forms.Button button_Browse;
        public System.Windows.Forms.OpenFileDialog OpenFileDialog;
	}
}
