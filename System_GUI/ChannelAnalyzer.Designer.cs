namespace System_GUI
{
    partial class ChannelAnalyzer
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelAnalyzer));
            this.panel_Main = new System.Windows.Forms.Panel();
            this.tabControl_Main = new System.Windows.Forms.TabControl();
            this.tabPage_Analyzer = new System.Windows.Forms.TabPage();
            this.contextMenuStrip_Control = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_Configure = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Start = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.saveGraphDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadGraphDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textBox_RMS = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.zedGraphControl_Data = new ZedGraph.ZedGraphControl();
            this.tabPage_Log = new System.Windows.Forms.TabPage();
            this.logControl = new ApplicationSuiteLibrary.LogControl();
            this.menuStrip_Main = new System.Windows.Forms.MenuStrip();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.signalGenerationParametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chirpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.customWaveformToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.signalCaptureParametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.impedanceMeasurementsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startAnalyzerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.runContinuouslyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.endContinuousModToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startWaveformToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopWaveformTXToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog_Text = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog_Text = new System.Windows.Forms.OpenFileDialog();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel_Main.SuspendLayout();
            this.tabControl_Main.SuspendLayout();
            this.tabPage_Analyzer.SuspendLayout();
            this.contextMenuStrip_Control.SuspendLayout();
            this.tabPage_Log.SuspendLayout();
            this.menuStrip_Main.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel_Main
            // 
            this.panel_Main.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_Main.Controls.Add(this.tabControl_Main);
            this.panel_Main.Location = new System.Drawing.Point(0, 45);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new System.Drawing.Size(667, 581);
            this.panel_Main.TabIndex = 0;
            // 
            // tabControl_Main
            // 
            this.tabControl_Main.Controls.Add(this.tabPage_Analyzer);
            this.tabControl_Main.Controls.Add(this.tabPage_Log);
            this.tabControl_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl_Main.Location = new System.Drawing.Point(0, 0);
            this.tabControl_Main.Name = "tabControl_Main";
            this.tabControl_Main.SelectedIndex = 0;
            this.tabControl_Main.Size = new System.Drawing.Size(667, 581);
            this.tabControl_Main.TabIndex = 0;
            // 
            // tabPage_Analyzer
            // 
            this.tabPage_Analyzer.ContextMenuStrip = this.contextMenuStrip_Control;
            this.tabPage_Analyzer.Controls.Add(this.textBox_RMS);
            this.tabPage_Analyzer.Controls.Add(this.label1);
            this.tabPage_Analyzer.Controls.Add(this.zedGraphControl_Data);
            this.tabPage_Analyzer.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Analyzer.Name = "tabPage_Analyzer";
            this.tabPage_Analyzer.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Analyzer.Size = new System.Drawing.Size(659, 555);
            this.tabPage_Analyzer.TabIndex = 0;
            this.tabPage_Analyzer.Text = "Channel Analyzer";
            this.tabPage_Analyzer.UseVisualStyleBackColor = true;
            // 
            // contextMenuStrip_Control
            // 
            this.contextMenuStrip_Control.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.contextMenuStrip_Control.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_Configure,
            this.toolStripMenuItem_Start,
            this.toolStripSeparator1,
            this.saveGraphDataToolStripMenuItem,
            this.loadGraphDataToolStripMenuItem});
            this.contextMenuStrip_Control.Name = "contextMenuStrip_Control";
            this.contextMenuStrip_Control.Size = new System.Drawing.Size(163, 98);
            // 
            // toolStripMenuItem_Configure
            // 
            this.toolStripMenuItem_Configure.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.toolStripMenuItem_Configure.Name = "toolStripMenuItem_Configure";
            this.toolStripMenuItem_Configure.Size = new System.Drawing.Size(162, 22);
            this.toolStripMenuItem_Configure.Text = "Configure";
            this.toolStripMenuItem_Configure.Click += new System.EventHandler(this.toolStripMenuItem_Configure_Click);
            // 
            // toolStripMenuItem_Start
            // 
            this.toolStripMenuItem_Start.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.toolStripMenuItem_Start.Name = "toolStripMenuItem_Start";
            this.toolStripMenuItem_Start.Size = new System.Drawing.Size(162, 22);
            this.toolStripMenuItem_Start.Text = "Start";
            this.toolStripMenuItem_Start.Click += new System.EventHandler(this.toolStripMenuItem_Start_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(159, 6);
            // 
            // saveGraphDataToolStripMenuItem
            // 
            this.saveGraphDataToolStripMenuItem.Name = "saveGraphDataToolStripMenuItem";
            this.saveGraphDataToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.saveGraphDataToolStripMenuItem.Text = "Save Graph Data";
            this.saveGraphDataToolStripMenuItem.Click += new System.EventHandler(this.saveGraphDataToolStripMenuItem_Click);
            // 
            // loadGraphDataToolStripMenuItem
            // 
            this.loadGraphDataToolStripMenuItem.Name = "loadGraphDataToolStripMenuItem";
            this.loadGraphDataToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.loadGraphDataToolStripMenuItem.Text = "Load Graph Data";
            this.loadGraphDataToolStripMenuItem.Click += new System.EventHandler(this.displayGraphDataToolStripMenuItem_Click);
            // 
            // textBox_RMS
            // 
            this.textBox_RMS.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBox_RMS.Location = new System.Drawing.Point(86, 12);
            this.textBox_RMS.Name = "textBox_RMS";
            this.textBox_RMS.ReadOnly = true;
            this.textBox_RMS.Size = new System.Drawing.Size(100, 20);
            this.textBox_RMS.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "RMS Voltage";
            // 
            // zedGraphControl_Data
            // 
            this.zedGraphControl_Data.AutoScroll = true;
            this.zedGraphControl_Data.BackColor = System.Drawing.Color.Transparent;
            this.zedGraphControl_Data.Location = new System.Drawing.Point(3, 44);
            this.zedGraphControl_Data.Name = "zedGraphControl_Data";
            this.zedGraphControl_Data.ScrollGrace = 0D;
            this.zedGraphControl_Data.ScrollMaxX = 0D;
            this.zedGraphControl_Data.ScrollMaxY = 0D;
            this.zedGraphControl_Data.ScrollMaxY2 = 0D;
            this.zedGraphControl_Data.ScrollMinX = 0D;
            this.zedGraphControl_Data.ScrollMinY = 0D;
            this.zedGraphControl_Data.ScrollMinY2 = 0D;
            this.zedGraphControl_Data.Size = new System.Drawing.Size(653, 474);
            this.zedGraphControl_Data.TabIndex = 1;
            // 
            // tabPage_Log
            // 
            this.tabPage_Log.Controls.Add(this.logControl);
            this.tabPage_Log.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Log.Name = "tabPage_Log";
            this.tabPage_Log.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Log.Size = new System.Drawing.Size(659, 555);
            this.tabPage_Log.TabIndex = 1;
            this.tabPage_Log.Text = "Log";
            this.tabPage_Log.UseVisualStyleBackColor = true;
            // 
            // logControl
            // 
            this.logControl.DisplayMaxLines = 1000;
            this.logControl.DisplayPaused = false;
            this.logControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logControl.Location = new System.Drawing.Point(3, 3);
            this.logControl.LogFilename = "";
            this.logControl.Name = "logControl";
            this.logControl.Size = new System.Drawing.Size(653, 549);
            this.logControl.StartingTab = 140;
            this.logControl.TabIndex = 0;
            this.logControl.TabSize = 50;
            this.logControl.TabStops = null;
            this.logControl.TextFont = new System.Drawing.Font("Arial", 8F);
            // 
            // menuStrip_Main
            // 
            this.menuStrip_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configurationToolStripMenuItem,
            this.startToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.menuStrip_Main.Location = new System.Drawing.Point(0, 0);
            this.menuStrip_Main.Name = "menuStrip_Main";
            this.menuStrip_Main.Size = new System.Drawing.Size(666, 24);
            this.menuStrip_Main.TabIndex = 9;
            this.menuStrip_Main.Text = "menuStrip1";
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.signalGenerationParametersToolStripMenuItem,
            this.signalCaptureParametersToolStripMenuItem,
            this.impedanceMeasurementsToolStripMenuItem});
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Size = new System.Drawing.Size(72, 20);
            this.configurationToolStripMenuItem.Text = "Configure";
            // 
            // signalGenerationParametersToolStripMenuItem
            // 
            this.signalGenerationParametersToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chirpToolStripMenuItem,
            this.customWaveformToolStripMenuItem});
            this.signalGenerationParametersToolStripMenuItem.Name = "signalGenerationParametersToolStripMenuItem";
            this.signalGenerationParametersToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.signalGenerationParametersToolStripMenuItem.Text = "Signal Generation Parameters";
            // 
            // chirpToolStripMenuItem
            // 
            this.chirpToolStripMenuItem.Name = "chirpToolStripMenuItem";
            this.chirpToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.chirpToolStripMenuItem.Text = "Chirp";
            this.chirpToolStripMenuItem.Click += new System.EventHandler(this.chirpToolStripMenuItem_Click);
            // 
            // customWaveformToolStripMenuItem
            // 
            this.customWaveformToolStripMenuItem.Name = "customWaveformToolStripMenuItem";
            this.customWaveformToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.customWaveformToolStripMenuItem.Text = "Custom Waveform";
            this.customWaveformToolStripMenuItem.Click += new System.EventHandler(this.customWaveformToolStripMenuItem_Click);
            // 
            // signalCaptureParametersToolStripMenuItem
            // 
            this.signalCaptureParametersToolStripMenuItem.Name = "signalCaptureParametersToolStripMenuItem";
            this.signalCaptureParametersToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.signalCaptureParametersToolStripMenuItem.Text = "Signal Capture Parameters";
            this.signalCaptureParametersToolStripMenuItem.Click += new System.EventHandler(this.signalCaptureParametersToolStripMenuItem_Click);
            // 
            // impedanceMeasurementsToolStripMenuItem
            // 
            this.impedanceMeasurementsToolStripMenuItem.Name = "impedanceMeasurementsToolStripMenuItem";
            this.impedanceMeasurementsToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.impedanceMeasurementsToolStripMenuItem.Text = "Impedance Measurements";
            this.impedanceMeasurementsToolStripMenuItem.Click += new System.EventHandler(this.impedanceMeasurementsToolStripMenuItem_Click);
            // 
            // startToolStripMenuItem
            // 
            this.startToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startAnalyzerToolStripMenuItem,
            this.runContinuouslyToolStripMenuItem,
            this.endContinuousModToolStripMenuItem,
            this.startWaveformToolStripMenuItem,
            this.stopWaveformTXToolStripMenuItem});
            this.startToolStripMenuItem.Name = "startToolStripMenuItem";
            this.startToolStripMenuItem.Size = new System.Drawing.Size(43, 20);
            this.startToolStripMenuItem.Text = "Start";
            // 
            // startAnalyzerToolStripMenuItem
            // 
            this.startAnalyzerToolStripMenuItem.Name = "startAnalyzerToolStripMenuItem";
            this.startAnalyzerToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.startAnalyzerToolStripMenuItem.Text = "Start Analyzer";
            this.startAnalyzerToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItem_Start_Click);
            // 
            // runContinuouslyToolStripMenuItem
            // 
            this.runContinuouslyToolStripMenuItem.Name = "runContinuouslyToolStripMenuItem";
            this.runContinuouslyToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.runContinuouslyToolStripMenuItem.Text = "Run Continuously";
            this.runContinuouslyToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItem_Continuously_Click);
            // 
            // endContinuousModToolStripMenuItem
            // 
            this.endContinuousModToolStripMenuItem.Name = "endContinuousModToolStripMenuItem";
            this.endContinuousModToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.endContinuousModToolStripMenuItem.Text = "End Continuous Mode";
            this.endContinuousModToolStripMenuItem.Click += new System.EventHandler(this.toolStripMenuItem_EndContinuousMode_Click);
            // 
            // startWaveformToolStripMenuItem
            // 
            this.startWaveformToolStripMenuItem.Name = "startWaveformToolStripMenuItem";
            this.startWaveformToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.startWaveformToolStripMenuItem.Text = "Start Waveform";
            this.startWaveformToolStripMenuItem.Click += new System.EventHandler(this.startWaveformToolStripMenuItem_Click);
            // 
            // stopWaveformTXToolStripMenuItem
            // 
            this.stopWaveformTXToolStripMenuItem.Name = "stopWaveformTXToolStripMenuItem";
            this.stopWaveformTXToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.stopWaveformTXToolStripMenuItem.Text = "Stop Waveform TX";
            this.stopWaveformTXToolStripMenuItem.Click += new System.EventHandler(this.stopWaveformTXToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(52, 20);
            this.aboutToolStripMenuItem.Text = "About";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "bin";
            this.saveFileDialog.Filter = "Channel Analyzer files|*.bin|All files|*.*";
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.SupportMultiDottedExtensions = true;
            this.saveFileDialog.Title = "Save Channel Analyzer Data";
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "bin";
            this.openFileDialog.FileName = "*.bin";
            this.openFileDialog.Filter = "Channel Analyzer files|*.bin|All files|*.*";
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.ShowReadOnly = true;
            this.openFileDialog.SupportMultiDottedExtensions = true;
            this.openFileDialog.Title = "Display Channel Analyzer Data";
            // 
            // saveFileDialog_Text
            // 
            this.saveFileDialog_Text.DefaultExt = "txt";
            this.saveFileDialog_Text.Filter = "Channel Analyzer Text files|*.txt|All files|*.*";
            this.saveFileDialog_Text.RestoreDirectory = true;
            this.saveFileDialog_Text.SupportMultiDottedExtensions = true;
            this.saveFileDialog_Text.Title = "Save Channel Analyzer Data";
            // 
            // openFileDialog_Text
            // 
            this.openFileDialog_Text.DefaultExt = "txt";
            this.openFileDialog_Text.FileName = "*.txt";
            this.openFileDialog_Text.Filter = "Channel Analyzer Text files|*.txt|All files|*.*";
            this.openFileDialog_Text.RestoreDirectory = true;
            this.openFileDialog_Text.ShowReadOnly = true;
            this.openFileDialog_Text.SupportMultiDottedExtensions = true;
            this.openFileDialog_Text.Title = "Display Channel Analyzer Text Data";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = global::System_GUI.Properties.Resources.ti_hz_2c_pos_rgb_png;
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(399, 25);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(257, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // ChannelAnalyzer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(666, 625);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.menuStrip_Main);
            this.Controls.Add(this.panel_Main);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip_Main;
            this.Name = "ChannelAnalyzer";
            this.Text = "Channel Analyzer";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ChannelAnalyzer_FormClosed);
            this.panel_Main.ResumeLayout(false);
            this.tabControl_Main.ResumeLayout(false);
            this.tabPage_Analyzer.ResumeLayout(false);
            this.tabPage_Analyzer.PerformLayout();
            this.contextMenuStrip_Control.ResumeLayout(false);
            this.tabPage_Log.ResumeLayout(false);
            this.menuStrip_Main.ResumeLayout(false);
            this.menuStrip_Main.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel_Main;
        private System.Windows.Forms.TabControl tabControl_Main;
        private System.Windows.Forms.TabPage tabPage_Analyzer;
        private System.Windows.Forms.TabPage tabPage_Log;
        private System.Windows.Forms.MenuStrip menuStrip_Main;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startToolStripMenuItem;
        private ZedGraph.ZedGraphControl zedGraphControl_Data;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog_Text;
        private System.Windows.Forms.OpenFileDialog openFileDialog_Text;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_Control;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Configure;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Start;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem saveGraphDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadGraphDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startAnalyzerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem runContinuouslyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem endContinuousModToolStripMenuItem;
        private ApplicationSuiteLibrary.LogControl logControl;
        private System.Windows.Forms.TextBox textBox_RMS;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStripMenuItem signalCaptureParametersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem signalGenerationParametersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem chirpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem customWaveformToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem impedanceMeasurementsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startWaveformToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopWaveformTXToolStripMenuItem;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
