namespace AutomatedTestMiddleware
{
    partial class VComForm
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VComForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.selectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearSelectionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toggleSelectionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.functionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.firmwareFlashToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.requestSystemInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.refreshActivePLCsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.g3RequestStatusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tXPHYParametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectToolStripMenuItem,
            this.functionsToolStripMenuItem,
            this.configurationToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(593, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // selectToolStripMenuItem
            // 
            this.selectToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectAllToolStripMenuItem,
            this.clearSelectionsToolStripMenuItem,
            this.toggleSelectionsToolStripMenuItem});
            this.selectToolStripMenuItem.Name = "selectToolStripMenuItem";
            this.selectToolStripMenuItem.Size = new System.Drawing.Size(50, 20);
            this.selectToolStripMenuItem.Text = "Select";
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.S)));
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.selectAllToolStripMenuItem.Text = "Select All";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // clearSelectionsToolStripMenuItem
            // 
            this.clearSelectionsToolStripMenuItem.Name = "clearSelectionsToolStripMenuItem";
            this.clearSelectionsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.C)));
            this.clearSelectionsToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.clearSelectionsToolStripMenuItem.Text = "Clear Selections";
            this.clearSelectionsToolStripMenuItem.Click += new System.EventHandler(this.clearSelectionsToolStripMenuItem_Click);
            // 
            // toggleSelectionsToolStripMenuItem
            // 
            this.toggleSelectionsToolStripMenuItem.Name = "toggleSelectionsToolStripMenuItem";
            this.toggleSelectionsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.T)));
            this.toggleSelectionsToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.toggleSelectionsToolStripMenuItem.Text = "Toggle Selections";
            this.toggleSelectionsToolStripMenuItem.Click += new System.EventHandler(this.toggleSelectionsToolStripMenuItem_Click);
            // 
            // functionsToolStripMenuItem
            // 
            this.functionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resetToolStripMenuItem,
            this.firmwareFlashToolStripMenuItem,
            this.requestSystemInfoToolStripMenuItem,
            this.refreshActivePLCsToolStripMenuItem,
            this.g3RequestStatusToolStripMenuItem});
            this.functionsToolStripMenuItem.Name = "functionsToolStripMenuItem";
            this.functionsToolStripMenuItem.Size = new System.Drawing.Size(71, 20);
            this.functionsToolStripMenuItem.Text = "Functions";
            // 
            // resetToolStripMenuItem
            // 
            this.resetToolStripMenuItem.Name = "resetToolStripMenuItem";
            this.resetToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.R)));
            this.resetToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.resetToolStripMenuItem.Text = "Reset";
            this.resetToolStripMenuItem.Click += new System.EventHandler(this.resetToolStripMenuItem_Click);
            // 
            // firmwareFlashToolStripMenuItem
            // 
            this.firmwareFlashToolStripMenuItem.Name = "firmwareFlashToolStripMenuItem";
            this.firmwareFlashToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F)));
            this.firmwareFlashToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.firmwareFlashToolStripMenuItem.Text = "Firmware Flash";
            this.firmwareFlashToolStripMenuItem.Click += new System.EventHandler(this.firmwareFlashToolStripMenuItem_Click);
            // 
            // requestSystemInfoToolStripMenuItem
            // 
            this.requestSystemInfoToolStripMenuItem.Name = "requestSystemInfoToolStripMenuItem";
            this.requestSystemInfoToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.requestSystemInfoToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.requestSystemInfoToolStripMenuItem.Text = "Request System Info";
            this.requestSystemInfoToolStripMenuItem.Click += new System.EventHandler(this.requestSystemInfoToolStripMenuItem_Click);
            // 
            // refreshActivePLCsToolStripMenuItem
            // 
            this.refreshActivePLCsToolStripMenuItem.Name = "refreshActivePLCsToolStripMenuItem";
            this.refreshActivePLCsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.A)));
            this.refreshActivePLCsToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.refreshActivePLCsToolStripMenuItem.Text = "Rescan for Active PLC\'s";
            this.refreshActivePLCsToolStripMenuItem.Click += new System.EventHandler(this.refreshActivePLCsToolStripMenuItem_Click);
            // 
            // g3RequestStatusToolStripMenuItem
            // 
            this.g3RequestStatusToolStripMenuItem.Name = "g3RequestStatusToolStripMenuItem";
            this.g3RequestStatusToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.g3RequestStatusToolStripMenuItem.Size = new System.Drawing.Size(235, 22);
            this.g3RequestStatusToolStripMenuItem.Text = "G3 Request Status";
            this.g3RequestStatusToolStripMenuItem.Click += new System.EventHandler(this.g3RequestStatusToolStripMenuItem_Click);
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setConfigurationToolStripMenuItem,
            this.tXPHYParametersToolStripMenuItem});
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Size = new System.Drawing.Size(93, 20);
            this.configurationToolStripMenuItem.Text = "Configuration";
            // 
            // setConfigurationToolStripMenuItem
            // 
            this.setConfigurationToolStripMenuItem.Name = "setConfigurationToolStripMenuItem";
            this.setConfigurationToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.L)));
            this.setConfigurationToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.setConfigurationToolStripMenuItem.Text = "Set Configuration";
            this.setConfigurationToolStripMenuItem.Click += new System.EventHandler(this.setConfigurationToolStripMenuItem_Click);
            // 
            // tXPHYParametersToolStripMenuItem
            // 
            this.tXPHYParametersToolStripMenuItem.Name = "tXPHYParametersToolStripMenuItem";
            this.tXPHYParametersToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.P)));
            this.tXPHYParametersToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.tXPHYParametersToolStripMenuItem.Text = "Set PHY Parameters";
            this.tXPHYParametersToolStripMenuItem.Click += new System.EventHandler(this.tXPHYParametersToolStripMenuItem_Click);
            // 
            // VComForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(593, 34);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "VComForm";
            this.Text = "VComForm";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem functionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem firmwareFlashToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem requestSystemInfoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem refreshActivePLCsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tXPHYParametersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearSelectionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toggleSelectionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem g3RequestStatusToolStripMenuItem;
    }
}
