namespace AutomatedTestMiddleware
{
	partial class Include_Exclude_Lists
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Include_Exclude_Lists));
			this.checkedListBox = new System.Windows.Forms.CheckedListBox();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItem_SelectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_ClearAll = new System.Windows.Forms.ToolStripMenuItem();
			this.toggleSelectionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.selectMatchingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.button_Accept = new System.Windows.Forms.Button();
			this.button_Cancel = new System.Windows.Forms.Button();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkedListBox
			// 
			this.checkedListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.checkedListBox.CheckOnClick = true;
			this.checkedListBox.ContextMenuStrip = this.contextMenuStrip;
			this.checkedListBox.FormattingEnabled = true;
			this.checkedListBox.Location = new System.Drawing.Point(13, 12);
			this.checkedListBox.Name = "checkedListBox";
			this.checkedListBox.Size = new System.Drawing.Size(125, 364);
			this.checkedListBox.Sorted = true;
			this.checkedListBox.TabIndex = 0;
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_SelectAll,
            this.toolStripMenuItem_ClearAll,
            this.toggleSelectionsToolStripMenuItem,
            this.selectMatchingToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size(205, 114);
			// 
			// toolStripMenuItem_SelectAll
			// 
			this.toolStripMenuItem_SelectAll.Name = "toolStripMenuItem_SelectAll";
			this.toolStripMenuItem_SelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.S)));
			this.toolStripMenuItem_SelectAll.Size = new System.Drawing.Size(204, 22);
			this.toolStripMenuItem_SelectAll.Text = "Select All";
			this.toolStripMenuItem_SelectAll.Click += new System.EventHandler(this.toolStripMenuItem_SelectAll_Click);
			// 
			// toolStripMenuItem_ClearAll
			// 
			this.toolStripMenuItem_ClearAll.Name = "toolStripMenuItem_ClearAll";
			this.toolStripMenuItem_ClearAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.C)));
			this.toolStripMenuItem_ClearAll.Size = new System.Drawing.Size(204, 22);
			this.toolStripMenuItem_ClearAll.Text = "Clear All";
			this.toolStripMenuItem_ClearAll.Click += new System.EventHandler(this.toolStripMenuItem_ClearAll_Click);
			// 
			// toggleSelectionsToolStripMenuItem
			// 
			this.toggleSelectionsToolStripMenuItem.Name = "toggleSelectionsToolStripMenuItem";
			this.toggleSelectionsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.T)));
			this.toggleSelectionsToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
			this.toggleSelectionsToolStripMenuItem.Text = "Toggle Selections";
			this.toggleSelectionsToolStripMenuItem.Click += new System.EventHandler(this.toggleSelectionsToolStripMenuItem_Click);
			// 
			// selectMatchingToolStripMenuItem
			// 
			this.selectMatchingToolStripMenuItem.Name = "selectMatchingToolStripMenuItem";
			this.selectMatchingToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.M | System.Windows.Forms.Keys.Alt)));
			this.selectMatchingToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
			this.selectMatchingToolStripMenuItem.Text = "Select Matching";
			this.selectMatchingToolStripMenuItem.Click += new System.EventHandler(this.selectMatchingToolStripMenuItem_Click);
			// 
			// button_Accept
			// 
			this.button_Accept.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.button_Accept.Location = new System.Drawing.Point(13, 395);
			this.button_Accept.Name = "button_Accept";
			this.button_Accept.Size = new System.Drawing.Size(125, 23);
			this.button_Accept.TabIndex = 1;
			this.button_Accept.Text = "Accept";
			this.button_Accept.UseVisualStyleBackColor = true;
			this.button_Accept.Click += new System.EventHandler(this.button_Accept_Click);
			// 
			// button_Cancel
			// 
			this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button_Cancel.Location = new System.Drawing.Point(12, 433);
			this.button_Cancel.Name = "button_Cancel";
			this.button_Cancel.Size = new System.Drawing.Size(125, 23);
			this.button_Cancel.TabIndex = 2;
			this.button_Cancel.Text = "Cancel";
			this.button_Cancel.UseVisualStyleBackColor = true;
			this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
			// 
			// Include_Exclude_Lists
			// 
			this.AcceptButton = this.button_Accept;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.CancelButton = this.button_Cancel;
			this.ClientSize = new System.Drawing.Size(152, 463);
			this.Controls.Add(this.button_Cancel);
			this.Controls.Add(this.button_Accept);
			this.Controls.Add(this.checkedListBox);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Include_Exclude_Lists";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Exclude List";
			this.TopMost = true;
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.CheckedListBox checkedListBox;
		private System.Windows.Forms.Button button_Accept;
		private System.Windows.Forms.Button button_Cancel;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_SelectAll;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_ClearAll;
		private System.Windows.Forms.ToolStripMenuItem toggleSelectionsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem selectMatchingToolStripMenuItem;
	}
}
