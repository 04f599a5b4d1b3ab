/*
 * Shows the settable ADP parameters of the G3_MAC_PIB catalogue for the PLC on the current serial
 * port and writes edited ones back. A read starts on a worker thread whenever the dialog's
 * visibility changes or Refresh is pressed. Each parameter or table entry is queued as a request
 * and its reply is awaited. UpdateData then marshals the reply to the UI thread, where
 * RefreshTextValue finds the box by name and stores the shown text in both Text and Tag. Tag is
 * the shared baseline that DataChanged compares every box against, to enable Apply and to warn on
 * Cancel. Apply turns changed boxes into set requests, sends them on another thread, then rereads
 * everything so the Tags match the device again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Host_Message_Library;
using static System_GUI.Basic;

namespace User_Scripts
{
    public class P1901_Set_ADP_NIB_Dialog : ApplicationForm
    {
        private IContainer components = null;

        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Apply;
        private System.Windows.Forms.Button button_Refresh;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Label label_0x00000002;
        /// <summary>
        /// Box names carry meaning. RefreshTextValue and button_Apply_Click find boxes by the Name
        /// string "MaskedTextBox_0x" plus the parameter ID in eight hex digits, so changing a Name
        /// detaches the box from its parameter.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox MaskedTextBox_0x00000002;
        private System.Windows.Forms.Label label_0x00000006;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x00000006;
        private System.Windows.Forms.Label label_0x00000009;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x00000009;
        private System.Windows.Forms.Label label_0x00000008;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x00000008;
        private System.Windows.Forms.Label label_0x00000012;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x00000012;
        private System.Windows.Forms.Label label_0x00000010;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x00000010;
        private System.Windows.Forms.Label label_0x0000000F;
        /// <summary>
        /// Disabled and read-only in the designer, so its text only changes through a read, which
        /// also updates its Tag.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x0000000F;
        private System.Windows.Forms.Label label_0x0000000A;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x0000000A;
        private System.Windows.Forms.Label label_0x0000001A;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x0000001A;
        private System.Windows.Forms.Label label_0x00000019;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x00000019;
        private System.Windows.Forms.Label label_0x00000018;
        private System.Windows.Forms.Label label_0x00000017;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x00000017;
        private System.Windows.Forms.Label label_0x00000016;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x00000016;
        private System.Windows.Forms.Label label_0x00000015;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x00000015;
        private System.Windows.Forms.Label label_0x00000014;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x00000014;
        private System.Windows.Forms.Label label_0x00000013;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x00000013;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x00000018;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x0000001B;
        private System.Windows.Forms.Label label_0x0000001E;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x0000001E;
        private System.Windows.Forms.Label label_0x0000001C;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x0000001C;
        private System.Windows.Forms.Label label_0x0000001B;
        private System.Windows.Forms.Label label_0x0000000E;
        /// <summary>
        /// The four boxes for table 0x0E hold entries 0 to 3. Their suffixes must stay consecutive
        /// from _0, because Apply stops probing at the first missing index.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x0000000E_0;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x0000000E_1;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x0000000E_2;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_0x0000000E_3;


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each box starts with empty Text and an empty-string Tag, so no box counts as changed
        /// before the first read. Apply starts disabled, and the VisibleChanged handler wired here
        /// triggers the first read.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(P1901_Set_ADP_NIB_Dialog));
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Apply = new System.Windows.Forms.Button();
            this.button_Refresh = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.label_0x00000002 = new System.Windows.Forms.Label();
            this.MaskedTextBox_0x00000002 = new System.Windows.Forms.MaskedTextBox();
            this.label_0x00000006 = new System.Windows.Forms.Label();
            this.maskedTextBox_0x00000006 = new System.Windows.Forms.MaskedTextBox();
            this.label_0x00000009 = new System.Windows.Forms.Label();
            this.maskedTextBox_0x00000009 = new System.Windows.Forms.MaskedTextBox();
            this.label_0x00000008 = new System.Windows.Forms.Label();
            this.maskedTextBox_0x00000008 = new System.Windows.Forms.MaskedTextBox();
            this.label_0x00000012 = new System.Windows.Forms.Label();
            this.maskedTextBox_0x00000012 = new System.Windows.Forms.MaskedTextBox();
            this.label_0x00000010 = new System.Windows.Forms.Label();
            this.maskedTextBox_0x00000010 = new System.Windows.Forms.MaskedTextBox();
            this.label_0x0000000F = new System.Windows.Forms.Label();
            this.maskedTextBox_0x0000000F = new System.Windows.Forms.MaskedTextBox();
            this.label_0x0000000A = new System.Windows.Forms.Label();
            this.maskedTextBox_0x0000000A = new System.Windows.Forms.MaskedTextBox();
            this.label_0x0000001A = new System.Windows.Forms.Label();
            this.maskedTextBox_0x0000001A = new System.Windows.Forms.MaskedTextBox();
            this.label_0x00000019 = new System.Windows.Forms.Label();
            this.maskedTextBox_0x00000019 = new System.Windows.Forms.MaskedTextBox();
            this.label_0x00000018 = new System.Windows.Forms.Label();
            this.label_0x00000017 = new System.Windows.Forms.Label();
            this.maskedTextBox_0x00000017 = new System.Windows.Forms.MaskedTextBox();
            this.label_0x00000016 = new System.Windows.Forms.Label();
            this.maskedTextBox_0x00000016 = new System.Windows.Forms.MaskedTextBox();
            this.label_0x00000015 = new System.Windows.Forms.Label();
            this.maskedTextBox_0x00000015 = new System.Windows.Forms.MaskedTextBox();
            this.label_0x00000014 = new System.Windows.Forms.Label();
            this.maskedTextBox_0x00000014 = new System.Windows.Forms.MaskedTextBox();
            this.label_0x00000013 = new System.Windows.Forms.Label();
            this.maskedTextBox_0x00000013 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox_0x00000018 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox_0x0000001B = new System.Windows.Forms.MaskedTextBox();
            this.label_0x0000001E = new System.Windows.Forms.Label();
            this.maskedTextBox_0x0000001E = new System.Windows.Forms.MaskedTextBox();
            this.label_0x0000001C = new System.Windows.Forms.Label();
            this.maskedTextBox_0x0000001C = new System.Windows.Forms.MaskedTextBox();
            this.label_0x0000001B = new System.Windows.Forms.Label();
            this.label_0x0000000E = new System.Windows.Forms.Label();
            this.maskedTextBox_0x0000000E_0 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox_0x0000000E_1 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox_0x0000000E_2 = new System.Windows.Forms.MaskedTextBox();
            this.maskedTextBox_0x0000000E_3 = new System.Windows.Forms.MaskedTextBox();
            this.SuspendLayout();
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(12, 551);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 1;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Apply
            // 
            this.button_Apply.Enabled = false;
            this.button_Apply.Location = new System.Drawing.Point(102, 551);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(75, 23);
            this.button_Apply.TabIndex = 2;
            this.button_Apply.Text = "Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // button_Refresh
            // 
            this.button_Refresh.Location = new System.Drawing.Point(192, 551);
            this.button_Refresh.Name = "button_Refresh";
            this.button_Refresh.Size = new System.Drawing.Size(75, 23);
            this.button_Refresh.TabIndex = 3;
            this.button_Refresh.Text = "Refresh";
            this.button_Refresh.UseVisualStyleBackColor = true;
            this.button_Refresh.Click += new System.EventHandler(this.button_Refresh_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(282, 551);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 4;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // label_0x00000002
            // 
            this.label_0x00000002.AutoSize = true;
            this.label_0x00000002.Location = new System.Drawing.Point(21, 15);
            this.label_0x00000002.Name = "label_0x00000002";
            this.label_0x00000002.Size = new System.Drawing.Size(168, 13);
            this.label_0x00000002.TabIndex = 8;
            this.label_0x00000002.Text = "Broadcast Log Table Entry  (0x02)";
            // 
            // MaskedTextBox_0x00000002
            // 
            this.MaskedTextBox_0x00000002.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox_0x00000002.Location = new System.Drawing.Point(253, 11);
            this.MaskedTextBox_0x00000002.Name = "MaskedTextBox_0x00000002";
            this.MaskedTextBox_0x00000002.PromptChar = '#';
            this.MaskedTextBox_0x00000002.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MaskedTextBox_0x00000002.Size = new System.Drawing.Size(87, 20);
            this.MaskedTextBox_0x00000002.TabIndex = 5;
            this.MaskedTextBox_0x00000002.TabStop = false;
            this.MaskedTextBox_0x00000002.Tag = "";
            // 
            // label_0x00000006
            // 
            this.label_0x00000006.AutoSize = true;
            this.label_0x00000006.Location = new System.Drawing.Point(21, 41);
            this.label_0x00000006.Name = "label_0x00000006";
            this.label_0x00000006.Size = new System.Drawing.Size(167, 13);
            this.label_0x00000006.TabIndex = 10;
            this.label_0x00000006.Text = "Discovery Attempts Speed  (0x06)";
            // 
            // maskedTextBox_0x00000006
            // 
            this.maskedTextBox_0x00000006.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x00000006.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x00000006.Location = new System.Drawing.Point(253, 37);
            this.maskedTextBox_0x00000006.Name = "maskedTextBox_0x00000006";
            this.maskedTextBox_0x00000006.PromptChar = '#';
            this.maskedTextBox_0x00000006.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x00000006.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x00000006.TabIndex = 6;
            this.maskedTextBox_0x00000006.TabStop = false;
            this.maskedTextBox_0x00000006.Tag = "";
            // 
            // label_0x00000009
            // 
            this.label_0x00000009.AutoSize = true;
            this.label_0x00000009.Location = new System.Drawing.Point(21, 93);
            this.label_0x00000009.Name = "label_0x00000009";
            this.label_0x00000009.Size = new System.Drawing.Size(156, 13);
            this.label_0x00000009.TabIndex = 14;
            this.label_0x00000009.Text = "Max PAN Conflict Count  (0x09)";
            // 
            // maskedTextBox_0x00000009
            // 
            this.maskedTextBox_0x00000009.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x00000009.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x00000009.Location = new System.Drawing.Point(253, 89);
            this.maskedTextBox_0x00000009.Name = "maskedTextBox_0x00000009";
            this.maskedTextBox_0x00000009.PromptChar = '#';
            this.maskedTextBox_0x00000009.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x00000009.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x00000009.TabIndex = 8;
            this.maskedTextBox_0x00000009.TabStop = false;
            this.maskedTextBox_0x00000009.Tag = "";
            // 
            // label_0x00000008
            // 
            this.label_0x00000008.AutoSize = true;
            this.label_0x00000008.Location = new System.Drawing.Point(21, 67);
            this.label_0x00000008.Name = "label_0x00000008";
            this.label_0x00000008.Size = new System.Drawing.Size(129, 13);
            this.label_0x00000008.TabIndex = 12;
            this.label_0x00000008.Text = "PAN Confilict Wait  (0x08)";
            // 
            // maskedTextBox_0x00000008
            // 
            this.maskedTextBox_0x00000008.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x00000008.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x00000008.Location = new System.Drawing.Point(253, 63);
            this.maskedTextBox_0x00000008.Name = "maskedTextBox_0x00000008";
            this.maskedTextBox_0x00000008.PromptChar = '#';
            this.maskedTextBox_0x00000008.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x00000008.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x00000008.TabIndex = 7;
            this.maskedTextBox_0x00000008.TabStop = false;
            this.maskedTextBox_0x00000008.Tag = "";
            // 
            // label_0x00000012
            // 
            this.label_0x00000012.AutoSize = true;
            this.label_0x00000012.Location = new System.Drawing.Point(21, 224);
            this.label_0x00000012.Name = "label_0x00000012";
            this.label_0x00000012.Size = new System.Drawing.Size(132, 13);
            this.label_0x00000012.TabIndex = 22;
            this.label_0x00000012.Text = "Net Traversal Time  (0x12)";
            // 
            // maskedTextBox_0x00000012
            // 
            this.maskedTextBox_0x00000012.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x00000012.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x00000012.Location = new System.Drawing.Point(253, 220);
            this.maskedTextBox_0x00000012.Name = "maskedTextBox_0x00000012";
            this.maskedTextBox_0x00000012.PromptChar = '#';
            this.maskedTextBox_0x00000012.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x00000012.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x00000012.TabIndex = 16;
            this.maskedTextBox_0x00000012.TabStop = false;
            this.maskedTextBox_0x00000012.Tag = "";
            // 
            // label_0x00000010
            // 
            this.label_0x00000010.AutoSize = true;
            this.label_0x00000010.Location = new System.Drawing.Point(21, 198);
            this.label_0x00000010.Name = "label_0x00000010";
            this.label_0x00000010.Size = new System.Drawing.Size(90, 13);
            this.label_0x00000010.TabIndex = 20;
            this.label_0x00000010.Text = "Max Hops  (0x10)";
            // 
            // maskedTextBox_0x00000010
            // 
            this.maskedTextBox_0x00000010.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x00000010.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x00000010.Location = new System.Drawing.Point(253, 194);
            this.maskedTextBox_0x00000010.Name = "maskedTextBox_0x00000010";
            this.maskedTextBox_0x00000010.PromptChar = '#';
            this.maskedTextBox_0x00000010.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x00000010.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x00000010.TabIndex = 15;
            this.maskedTextBox_0x00000010.TabStop = false;
            this.maskedTextBox_0x00000010.Tag = "";
            // 
            // label_0x0000000F
            // 
            this.label_0x0000000F.AutoSize = true;
            this.label_0x0000000F.Enabled = false;
            this.label_0x0000000F.Location = new System.Drawing.Point(21, 172);
            this.label_0x0000000F.Name = "label_0x0000000F";
            this.label_0x0000000F.Size = new System.Drawing.Size(96, 13);
            this.label_0x0000000F.TabIndex = 18;
            this.label_0x0000000F.Text = "Tone Mask  (0x0F)";
            // 
            // maskedTextBox_0x0000000F
            // 
            this.maskedTextBox_0x0000000F.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x0000000F.Enabled = false;
            this.maskedTextBox_0x0000000F.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x0000000F.Location = new System.Drawing.Point(192, 168);
            this.maskedTextBox_0x0000000F.Name = "maskedTextBox_0x0000000F";
            this.maskedTextBox_0x0000000F.PromptChar = '#';
            this.maskedTextBox_0x0000000F.ReadOnly = true;
            this.maskedTextBox_0x0000000F.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x0000000F.Size = new System.Drawing.Size(148, 20);
            this.maskedTextBox_0x0000000F.TabIndex = 14;
            this.maskedTextBox_0x0000000F.TabStop = false;
            this.maskedTextBox_0x0000000F.Tag = "";
            // 
            // label_0x0000000A
            // 
            this.label_0x0000000A.AutoSize = true;
            this.label_0x0000000A.Location = new System.Drawing.Point(21, 119);
            this.label_0x0000000A.Name = "label_0x0000000A";
            this.label_0x0000000A.Size = new System.Drawing.Size(144, 13);
            this.label_0x0000000A.TabIndex = 16;
            this.label_0x0000000A.Text = "Active Scan Duration  (0x0A)";
            // 
            // maskedTextBox_0x0000000A
            // 
            this.maskedTextBox_0x0000000A.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x0000000A.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x0000000A.Location = new System.Drawing.Point(253, 115);
            this.maskedTextBox_0x0000000A.Name = "maskedTextBox_0x0000000A";
            this.maskedTextBox_0x0000000A.PromptChar = '#';
            this.maskedTextBox_0x0000000A.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x0000000A.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x0000000A.TabIndex = 9;
            this.maskedTextBox_0x0000000A.TabStop = false;
            this.maskedTextBox_0x0000000A.Tag = "";
            // 
            // label_0x0000001A
            // 
            this.label_0x0000001A.AutoSize = true;
            this.label_0x0000001A.Location = new System.Drawing.Point(21, 432);
            this.label_0x0000001A.Name = "label_0x0000001A";
            this.label_0x0000001A.Size = new System.Drawing.Size(161, 13);
            this.label_0x0000001A.TabIndex = 38;
            this.label_0x0000001A.Text = "RREQ/RREQ Wait Time  (0x1A)";
            // 
            // maskedTextBox_0x0000001A
            // 
            this.maskedTextBox_0x0000001A.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x0000001A.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x0000001A.Location = new System.Drawing.Point(253, 428);
            this.maskedTextBox_0x0000001A.Name = "maskedTextBox_0x0000001A";
            this.maskedTextBox_0x0000001A.PromptChar = '#';
            this.maskedTextBox_0x0000001A.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x0000001A.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x0000001A.TabIndex = 24;
            this.maskedTextBox_0x0000001A.TabStop = false;
            this.maskedTextBox_0x0000001A.Tag = "";
            // 
            // label_0x00000019
            // 
            this.label_0x00000019.AutoSize = true;
            this.label_0x00000019.Location = new System.Drawing.Point(21, 406);
            this.label_0x00000019.Name = "label_0x00000019";
            this.label_0x00000019.Size = new System.Drawing.Size(109, 13);
            this.label_0x00000019.TabIndex = 36;
            this.label_0x00000019.Text = "RREQ Retries  (0x19)";
            // 
            // maskedTextBox_0x00000019
            // 
            this.maskedTextBox_0x00000019.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x00000019.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x00000019.Location = new System.Drawing.Point(253, 402);
            this.maskedTextBox_0x00000019.Name = "maskedTextBox_0x00000019";
            this.maskedTextBox_0x00000019.PromptChar = '#';
            this.maskedTextBox_0x00000019.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x00000019.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x00000019.TabIndex = 23;
            this.maskedTextBox_0x00000019.TabStop = false;
            this.maskedTextBox_0x00000019.Tag = "";
            // 
            // label_0x00000018
            // 
            this.label_0x00000018.AutoSize = true;
            this.label_0x00000018.Location = new System.Drawing.Point(21, 380);
            this.label_0x00000018.Name = "label_0x00000018";
            this.label_0x00000018.Size = new System.Drawing.Size(100, 13);
            this.label_0x00000018.TabIndex = 34;
            this.label_0x00000018.Text = "Kh Constant  (0x18)";
            // 
            // label_0x00000017
            // 
            this.label_0x00000017.AutoSize = true;
            this.label_0x00000017.Location = new System.Drawing.Point(21, 354);
            this.label_0x00000017.Name = "label_0x00000017";
            this.label_0x00000017.Size = new System.Drawing.Size(100, 13);
            this.label_0x00000017.TabIndex = 32;
            this.label_0x00000017.Text = "Kq Constant  (0x17)";
            // 
            // maskedTextBox_0x00000017
            // 
            this.maskedTextBox_0x00000017.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x00000017.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x00000017.Location = new System.Drawing.Point(253, 350);
            this.maskedTextBox_0x00000017.Name = "maskedTextBox_0x00000017";
            this.maskedTextBox_0x00000017.PromptChar = '#';
            this.maskedTextBox_0x00000017.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x00000017.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x00000017.TabIndex = 21;
            this.maskedTextBox_0x00000017.TabStop = false;
            this.maskedTextBox_0x00000017.Tag = "";
            // 
            // label_0x00000016
            // 
            this.label_0x00000016.AutoSize = true;
            this.label_0x00000016.Location = new System.Drawing.Point(21, 328);
            this.label_0x00000016.Name = "label_0x00000016";
            this.label_0x00000016.Size = new System.Drawing.Size(100, 13);
            this.label_0x00000016.TabIndex = 30;
            this.label_0x00000016.Text = "Kc Constant  (0x16)";
            // 
            // maskedTextBox_0x00000016
            // 
            this.maskedTextBox_0x00000016.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x00000016.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x00000016.Location = new System.Drawing.Point(253, 324);
            this.maskedTextBox_0x00000016.Name = "maskedTextBox_0x00000016";
            this.maskedTextBox_0x00000016.PromptChar = '#';
            this.maskedTextBox_0x00000016.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x00000016.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x00000016.TabIndex = 20;
            this.maskedTextBox_0x00000016.TabStop = false;
            this.maskedTextBox_0x00000016.Tag = "";
            // 
            // label_0x00000015
            // 
            this.label_0x00000015.AutoSize = true;
            this.label_0x00000015.Location = new System.Drawing.Point(21, 302);
            this.label_0x00000015.Name = "label_0x00000015";
            this.label_0x00000015.Size = new System.Drawing.Size(102, 13);
            this.label_0x00000015.TabIndex = 28;
            this.label_0x00000015.Text = "Km Constant  (0x15)";
            // 
            // maskedTextBox_0x00000015
            // 
            this.maskedTextBox_0x00000015.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x00000015.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x00000015.Location = new System.Drawing.Point(253, 298);
            this.maskedTextBox_0x00000015.Name = "maskedTextBox_0x00000015";
            this.maskedTextBox_0x00000015.PromptChar = '#';
            this.maskedTextBox_0x00000015.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x00000015.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x00000015.TabIndex = 19;
            this.maskedTextBox_0x00000015.TabStop = false;
            this.maskedTextBox_0x00000015.Tag = "";
            // 
            // label_0x00000014
            // 
            this.label_0x00000014.AutoSize = true;
            this.label_0x00000014.Location = new System.Drawing.Point(21, 276);
            this.label_0x00000014.Name = "label_0x00000014";
            this.label_0x00000014.Size = new System.Drawing.Size(102, 13);
            this.label_0x00000014.TabIndex = 26;
            this.label_0x00000014.Text = "KR Constant  (0x14)";
            // 
            // maskedTextBox_0x00000014
            // 
            this.maskedTextBox_0x00000014.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x00000014.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x00000014.Location = new System.Drawing.Point(253, 272);
            this.maskedTextBox_0x00000014.Name = "maskedTextBox_0x00000014";
            this.maskedTextBox_0x00000014.PromptChar = '#';
            this.maskedTextBox_0x00000014.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x00000014.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x00000014.TabIndex = 18;
            this.maskedTextBox_0x00000014.TabStop = false;
            this.maskedTextBox_0x00000014.Tag = "";
            // 
            // label_0x00000013
            // 
            this.label_0x00000013.AutoSize = true;
            this.label_0x00000013.Location = new System.Drawing.Point(21, 250);
            this.label_0x00000013.Name = "label_0x00000013";
            this.label_0x00000013.Size = new System.Drawing.Size(193, 13);
            this.label_0x00000013.TabIndex = 24;
            this.label_0x00000013.Text = "Route Tequest Table Entry TTL  (0x13)";
            // 
            // maskedTextBox_0x00000013
            // 
            this.maskedTextBox_0x00000013.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x00000013.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x00000013.Location = new System.Drawing.Point(253, 246);
            this.maskedTextBox_0x00000013.Name = "maskedTextBox_0x00000013";
            this.maskedTextBox_0x00000013.PromptChar = '#';
            this.maskedTextBox_0x00000013.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x00000013.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x00000013.TabIndex = 17;
            this.maskedTextBox_0x00000013.TabStop = false;
            this.maskedTextBox_0x00000013.Tag = "";
            // 
            // maskedTextBox_0x00000018
            // 
            this.maskedTextBox_0x00000018.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x00000018.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x00000018.Location = new System.Drawing.Point(253, 377);
            this.maskedTextBox_0x00000018.Name = "maskedTextBox_0x00000018";
            this.maskedTextBox_0x00000018.PromptChar = '#';
            this.maskedTextBox_0x00000018.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x00000018.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x00000018.TabIndex = 22;
            this.maskedTextBox_0x00000018.TabStop = false;
            this.maskedTextBox_0x00000018.Tag = "";
            // 
            // maskedTextBox_0x0000001B
            // 
            this.maskedTextBox_0x0000001B.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x0000001B.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x0000001B.Location = new System.Drawing.Point(253, 454);
            this.maskedTextBox_0x0000001B.Name = "maskedTextBox_0x0000001B";
            this.maskedTextBox_0x0000001B.PromptChar = '#';
            this.maskedTextBox_0x0000001B.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x0000001B.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x0000001B.TabIndex = 25;
            this.maskedTextBox_0x0000001B.TabStop = false;
            this.maskedTextBox_0x0000001B.Tag = "";
            // 
            // label_0x0000001E
            // 
            this.label_0x0000001E.AutoSize = true;
            this.label_0x0000001E.Location = new System.Drawing.Point(21, 509);
            this.label_0x0000001E.Name = "label_0x0000001E";
            this.label_0x0000001E.Size = new System.Drawing.Size(88, 13);
            this.label_0x0000001E.TabIndex = 44;
            this.label_0x0000001E.Text = "Spy Mode (0x1E)";
            // 
            // maskedTextBox_0x0000001E
            // 
            this.maskedTextBox_0x0000001E.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x0000001E.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x0000001E.Location = new System.Drawing.Point(253, 505);
            this.maskedTextBox_0x0000001E.Name = "maskedTextBox_0x0000001E";
            this.maskedTextBox_0x0000001E.PromptChar = '#';
            this.maskedTextBox_0x0000001E.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x0000001E.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x0000001E.TabIndex = 27;
            this.maskedTextBox_0x0000001E.TabStop = false;
            this.maskedTextBox_0x0000001E.Tag = "";
            // 
            // label_0x0000001C
            // 
            this.label_0x0000001C.AutoSize = true;
            this.label_0x0000001C.Location = new System.Drawing.Point(21, 483);
            this.label_0x0000001C.Name = "label_0x0000001C";
            this.label_0x0000001C.Size = new System.Drawing.Size(98, 13);
            this.label_0x0000001C.TabIndex = 42;
            this.label_0x0000001C.Text = "Krt Constant (0x1C)";
            // 
            // maskedTextBox_0x0000001C
            // 
            this.maskedTextBox_0x0000001C.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x0000001C.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x0000001C.Location = new System.Drawing.Point(253, 479);
            this.maskedTextBox_0x0000001C.Name = "maskedTextBox_0x0000001C";
            this.maskedTextBox_0x0000001C.PromptChar = '#';
            this.maskedTextBox_0x0000001C.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x0000001C.Size = new System.Drawing.Size(87, 20);
            this.maskedTextBox_0x0000001C.TabIndex = 26;
            this.maskedTextBox_0x0000001C.TabStop = false;
            this.maskedTextBox_0x0000001C.Tag = "";
            // 
            // label_0x0000001B
            // 
            this.label_0x0000001B.AutoSize = true;
            this.label_0x0000001B.Location = new System.Drawing.Point(21, 457);
            this.label_0x0000001B.Name = "label_0x0000001B";
            this.label_0x0000001B.Size = new System.Drawing.Size(122, 13);
            this.label_0x0000001B.TabIndex = 40;
            this.label_0x0000001B.Text = "Weak LQI Value  (0x1B)";
            // 
            // label_0x0000000E
            // 
            this.label_0x0000000E.AutoSize = true;
            this.label_0x0000000E.Location = new System.Drawing.Point(22, 145);
            this.label_0x0000000E.Name = "label_0x0000000E";
            this.label_0x0000000E.Size = new System.Drawing.Size(99, 13);
            this.label_0x0000000E.TabIndex = 46;
            this.label_0x0000000E.Text = "Group Table (0x0E)";
            // 
            // maskedTextBox_0x0000000E_0
            // 
            this.maskedTextBox_0x0000000E_0.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x0000000E_0.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x0000000E_0.Location = new System.Drawing.Point(139, 142);
            this.maskedTextBox_0x0000000E_0.Name = "maskedTextBox_0x0000000E_0";
            this.maskedTextBox_0x0000000E_0.PromptChar = '#';
            this.maskedTextBox_0x0000000E_0.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x0000000E_0.Size = new System.Drawing.Size(48, 20);
            this.maskedTextBox_0x0000000E_0.TabIndex = 10;
            this.maskedTextBox_0x0000000E_0.TabStop = false;
            this.maskedTextBox_0x0000000E_0.Tag = "";
            // 
            // maskedTextBox_0x0000000E_1
            // 
            this.maskedTextBox_0x0000000E_1.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x0000000E_1.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x0000000E_1.Location = new System.Drawing.Point(190, 142);
            this.maskedTextBox_0x0000000E_1.Name = "maskedTextBox_0x0000000E_1";
            this.maskedTextBox_0x0000000E_1.PromptChar = '#';
            this.maskedTextBox_0x0000000E_1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x0000000E_1.Size = new System.Drawing.Size(48, 20);
            this.maskedTextBox_0x0000000E_1.TabIndex = 11;
            this.maskedTextBox_0x0000000E_1.TabStop = false;
            this.maskedTextBox_0x0000000E_1.Tag = "";
            // 
            // maskedTextBox_0x0000000E_2
            // 
            this.maskedTextBox_0x0000000E_2.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x0000000E_2.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x0000000E_2.Location = new System.Drawing.Point(241, 142);
            this.maskedTextBox_0x0000000E_2.Name = "maskedTextBox_0x0000000E_2";
            this.maskedTextBox_0x0000000E_2.PromptChar = '#';
            this.maskedTextBox_0x0000000E_2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x0000000E_2.Size = new System.Drawing.Size(48, 20);
            this.maskedTextBox_0x0000000E_2.TabIndex = 12;
            this.maskedTextBox_0x0000000E_2.TabStop = false;
            this.maskedTextBox_0x0000000E_2.Tag = "";
            // 
            // maskedTextBox_0x0000000E_3
            // 
            this.maskedTextBox_0x0000000E_3.BackColor = System.Drawing.Color.White;
            this.maskedTextBox_0x0000000E_3.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_0x0000000E_3.Location = new System.Drawing.Point(292, 142);
            this.maskedTextBox_0x0000000E_3.Name = "maskedTextBox_0x0000000E_3";
            this.maskedTextBox_0x0000000E_3.PromptChar = '#';
            this.maskedTextBox_0x0000000E_3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.maskedTextBox_0x0000000E_3.Size = new System.Drawing.Size(48, 20);
            this.maskedTextBox_0x0000000E_3.TabIndex = 13;
            this.maskedTextBox_0x0000000E_3.TabStop = false;
            this.maskedTextBox_0x0000000E_3.Tag = "";
            // 
            // P1901_Set_ADP_NIB_Dialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(371, 583);
            this.Controls.Add(this.maskedTextBox_0x0000000E_3);
            this.Controls.Add(this.maskedTextBox_0x0000000E_2);
            this.Controls.Add(this.maskedTextBox_0x0000000E_1);
            this.Controls.Add(this.maskedTextBox_0x0000000E_0);
            this.Controls.Add(this.label_0x0000000E);
            this.Controls.Add(this.maskedTextBox_0x0000001B);
            this.Controls.Add(this.label_0x0000001E);
            this.Controls.Add(this.maskedTextBox_0x0000001E);
            this.Controls.Add(this.label_0x0000001C);
            this.Controls.Add(this.maskedTextBox_0x0000001C);
            this.Controls.Add(this.label_0x0000001B);
            this.Controls.Add(this.maskedTextBox_0x00000018);
            this.Controls.Add(this.label_0x0000001A);
            this.Controls.Add(this.maskedTextBox_0x0000001A);
            this.Controls.Add(this.label_0x00000019);
            this.Controls.Add(this.maskedTextBox_0x00000019);
            this.Controls.Add(this.label_0x00000018);
            this.Controls.Add(this.label_0x00000017);
            this.Controls.Add(this.maskedTextBox_0x00000017);
            this.Controls.Add(this.label_0x00000016);
            this.Controls.Add(this.maskedTextBox_0x00000016);
            this.Controls.Add(this.label_0x00000015);
            this.Controls.Add(this.maskedTextBox_0x00000015);
            this.Controls.Add(this.label_0x00000014);
            this.Controls.Add(this.maskedTextBox_0x00000014);
            this.Controls.Add(this.label_0x00000013);
            this.Controls.Add(this.maskedTextBox_0x00000013);
            this.Controls.Add(this.label_0x00000012);
            this.Controls.Add(this.maskedTextBox_0x00000012);
            this.Controls.Add(this.label_0x00000010);
            this.Controls.Add(this.maskedTextBox_0x00000010);
            this.Controls.Add(this.label_0x0000000F);
            this.Controls.Add(this.maskedTextBox_0x0000000F);
            this.Controls.Add(this.label_0x0000000A);
            this.Controls.Add(this.maskedTextBox_0x0000000A);
            this.Controls.Add(this.label_0x00000009);
            this.Controls.Add(this.maskedTextBox_0x00000009);
            this.Controls.Add(this.label_0x00000008);
            this.Controls.Add(this.maskedTextBox_0x00000008);
            this.Controls.Add(this.label_0x00000006);
            this.Controls.Add(this.maskedTextBox_0x00000006);
            this.Controls.Add(this.label_0x00000002);
            this.Controls.Add(this.MaskedTextBox_0x00000002);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Refresh);
            this.Controls.Add(this.button_Apply);
            this.Controls.Add(this.button_OK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "P1901_Set_ADP_NIB_Dialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "P1901.2 ADP Settings";
            this.VisibleChanged += new System.EventHandler(this.G3_Set_MAC_PIB_Dialog_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Builds the dialog, adds the serial port name to the title, and wires each masked text
        /// box so the Apply button follows the user's edits.
        /// </summary>
        public P1901_Set_ADP_NIB_Dialog()
        {
            // Must run first, because the title line and the handler loop below rely on the
            // controls already being in Controls.
            this.InitializeComponent();

            this.Text = "P1901.2 Set ADP NIB Settings"; 
            // BasicForm._currentSerialPort has to be set before the dialog is built, since its
            // PortName is read here.
            this.Text += string.Format(" - {0}", System_GUI.Basic.BasicForm._currentSerialPort.PortName);

            // Only masked text boxes get the handlers, because only they carry a value that is
            // compared with the device.
            foreach (Control c in Controls)
            {
                if (!(c is MaskedTextBox))
                    continue;
                MaskedTextBox tb = c as MaskedTextBox;
                // LostFocus covers edits that raise no KeyUp, such as a paste from the context
                // menu.
                tb.LostFocus += new EventHandler(DataChanged);
                tb.KeyUp += new KeyEventHandler(tb_KeyUp);
            }
        }

        /// <summary>
        /// Rescans all boxes, not just the sender, so Apply reflects the whole form after each key
        /// release.
        /// </summary>
        private void tb_KeyUp(object sender, KeyEventArgs e)
        {
            DataChanged();
        }

        private delegate void UpdateDataDelegate(iBaseMessage msg);
        /// <summary>
        /// Safe to call from the refresh threads. When called off the UI thread it re-posts itself
        /// with BeginInvoke and returns at once, so the controls are only touched on the UI thread.
        /// </summary>
        public void UpdateData(iBaseMessage msg)
        {
            try
            {
                if (InvokeRequired)
                {
                    // BeginInvoke does not wait, so the refresh thread may queue its next request
                    // before this reply reaches the boxes.
                    BeginInvoke(
                       new UpdateDataDelegate(UpdateData),
                       new Object[] { msg });
                    return;
                }
                
                // Replies of other types are not shown and only reach the Apply reset below.
                if (msg is G3_MAC_PIB_Reply)
                {
                    G3_MAC_PIB_Reply m = msg as G3_MAC_PIB_Reply;
                    RefreshTextValue(m.MAC_PIB_TLV);
                }

                // Every reply that arrives disables Apply, because the boxes now match what the
                // device just reported.
                button_Apply.Enabled = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adapter with the EventHandler signature that LostFocus needs.
        /// </summary>
        private void DataChanged(object sender, EventArgs e)
        {
            DataChanged();
        }

        /// <summary>
        /// Returns true if any masked text box differs from its last read value, and sets Apply to
        /// match. It stops at the first difference found.
        /// </summary>
        private bool DataChanged()
        {
            bool ret = false;

            foreach (Control c in Controls)
            {
                ret = DataChanged(c);
                if (ret)
                    break;
            }

            // Apply is also turned back off when nothing differs, for example when the user types
            // a value back to exactly what was read.
            button_Apply.Enabled = ret;
            return ret;
        }

        /// <summary>
        /// A control counts as changed only when it is a masked text box whose Tag string differs
        /// from its current text. Tag holds the text written at the last read from the device.
        /// </summary>
        private bool DataChanged(Control control)
        {
            bool ret = false;

            if (control is MaskedTextBox)
            {
                // Before the first read the designer Tag is "", which matches the box's empty
                // Text, so an untouched box is not a change.
                if (control.Tag != null && control.Tag is string)
                {
                    string prevValue = control.Tag as string;
                    string currValue = ((MaskedTextBox)control).Text;

                    // The values are compared as text, not as numbers, so typing "05" over a read
                    // value of "5" counts as a change.
                    if (prevValue.CompareTo(currValue) != 0)
                        ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// Finds the box for a reply by name. Controls.Find matches names without regard to case,
        /// so "MaskedTextBox_0x..." also finds the fields named "maskedTextBox_0x...". A scalar
        /// parameter uses the plain name. A table entry falls back to the name with an "_index"
        /// suffix, for example ID 0x0E at index 2 gives "MaskedTextBox_0x0000000E_2".
        /// </summary>
        private void RefreshTextValue(G3_MAC_PIB_TLV tlv)
        {
            // X8 pads the ID to eight uppercase hex digits, so ID 0x1A gives
            // "MaskedTextBox_0x0000001A".
            string str = string.Format("MaskedTextBox_0x{0:X8}", Convert.ToInt32(tlv.PIB));
            Control[] cntrls = Controls.Find(str, true);

            // The plain name is tried first, so a parameter with a plain-named box uses that box
            // whatever the reply's index.
            if (cntrls.Length == 0)
            {
                str = string.Format("MaskedTextBox_0x{0:X8}_{1}", Convert.ToInt32(tlv.PIB), tlv.Index);
                cntrls = Controls.Find(str, true);
            }

            // A reply with no matching box, or with more than one, is ignored.
            if (cntrls != null && cntrls.Length == 1)
            {
                MaskedTextBox tb = cntrls[0] as MaskedTextBox;

                // A group table entry is shown as its first two bytes as a four-digit hex number,
                // for example 0x0012.
                if (tlv.PIB == G3_MAC_PIB.ADP_Group_Table.ID)
                {
                    ushort num = BitConverter.ToUInt16((byte[])tlv.Value, 0);
                    tb.Text = "0x" + num.ToString("X4");
                }
                else
                {
                    tb.Text = tlv.ConvertToString();
                }
                // Tag records the value just read, so later edits can be told apart from device
                // data.
                tb.Tag = tb.Text;
            }
        }
        
        /// <summary>
        /// OK starts sending any changes and then closes. The sending runs on a background thread,
        /// so the dialog may close before the device replies.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            // button_Apply_Click never reads its arguments, so passing null EventArgs is harmless.
            if (DataChanged())
                button_Apply_Click(this, null);
            Close();
        }

        /// <summary>
        /// Builds one set request for each changed box and sends them all on a background thread,
        /// so the UI does not block while waiting for replies.
        /// </summary>
        private void button_Apply_Click(object sender, EventArgs e)
        {
            List<G3_MAC_PIB_TLV> tlvList = new List<G3_MAC_PIB_TLV>();

            Type type = typeof(G3_MAC_PIB);
            // GetValue with a null target works only for static properties, so G3_MAC_PIB is read
            // as a set of static PIB descriptors.
            PropertyInfo[] pis = type.GetProperties();
            foreach (PropertyInfo pi in pis)
            {
                PIB pib = (PIB)pi.GetValue(null, null);
                if (pib == null)
                    continue;

                // Unlike the refresh, there is no "adp" or Setable filter here, so any catalogue
                // entry whose ID matches a box name is considered.
                string str = string.Format("MaskedTextBox_0x{0:X8}", Convert.ToInt32(pib.ID));
                Control[] cntrls = Controls.Find(str, true);

                // With no plain-named box, the parameter is treated as a table. Indexed boxes are
                // probed from _0 upward, and the first missing index ends the scan.
                if (cntrls.Length == 0)
                {
                    // For group table 0x0E the scan checks _0 through _3 and stops when _4 is not
                    // found.
                    for (int i = 0; ; i++)
                    {
                        str = string.Format("MaskedTextBox_0x{0:X8}_{1}", Convert.ToInt32(pib.ID), i);
                        cntrls = Controls.Find(str, true);

                        // break out if there are no more matches
                        if (cntrls.Length == 0)
                            break;

                        // An index that matches more than one control is skipped, but the scan
                        // goes on to the next index.
                        if (cntrls.Length == 1)
                            if (DataChanged(cntrls[0]))
                            {
                                // Table entries are sent as two-byte values at the index taken
                                // from the box name.
                                ushort ushortValue = (ushort)ParseString(cntrls[0].Text);
                                // The descriptor's Length is set to 2 before the TLV is built from
                                // the 16-bit value.
                                pib.Length = 2;
                                G3_MAC_PIB_TLV tlv = new G3_MAC_PIB_TLV(pib, ushortValue);
                                // The table slot comes from the box suffix, not from any read
                                // reply.
                                tlv.Index = (ushort)i;
                                tlvList.Add(tlv);
                            }
                    }
                }
                else if (cntrls.Length == 1)
                    if (DataChanged(cntrls[0]))
                    {
                        // Scalar values come from ParseTextBox.
                        G3_MAC_PIB_TLV tlv = new G3_MAC_PIB_TLV(pib, ParseTextBox(cntrls[0] as MaskedTextBox));
                        tlvList.Add(tlv);
                    }
            }

            // An empty list starts no thread, so Apply with no differences sends nothing.
            if (tlvList.Count > 0)
            {
                // The lambda captures tlvList, and the UI thread does not touch the list after
                // this point.
                Thread thread = new Thread(() => SendChanges(tlvList));
                thread.Name = "Send G3 MAC Changes Thread";
                thread.IsBackground = true;
                thread.Start();
            }
        }

        private ulong ParseTextBox(MaskedTextBox tb)
        {
            // Text that does not parse as an unsigned decimal number is sent as 0.
            ulong ret = 0;
            // TryParse accepts only an unsigned decimal here, so "-1", "0x10" or an empty box all
            // give 0.
            ulong.TryParse(tb.Text, out ret);
            return ret;
        }

        private delegate void DisplayErrorDelegate(string msg);
        /// <summary>
        /// May be called from the send thread. The message box is marshalled to the UI thread.
        /// </summary>
        private void DisplayError(string msg)
        {
            if (InvokeRequired)
            {
                BeginInvoke(
                    new DisplayErrorDelegate(DisplayError),
                    new Object[] { msg });
                return;
            }
            // Display the error as a message box to bring attention to user
            MessageBox.Show(this, msg, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Sends the requests one at a time and waits for each reply before queuing the next. An
        /// error status shows a message box. A timeout only logs a status line and moves on to the
        /// next value. Afterwards a full refresh reloads the values and their Tags.
        /// </summary>
        private void SendChanges(List<G3_MAC_PIB_TLV> tlvList)
        {
            foreach (G3_MAC_PIB_TLV tlv in tlvList)
            {
                Set_G3_MAC_PIB msg = new Set_G3_MAC_PIB();
                msg.G3_MAC_TLV = tlv;
                // The reply is matched by the request's Id, so the message is queued first and
                // then that Id is awaited.
                BasicForm._sendQueue.QueueMessage(msg);

                try
                {
                    Status_Reply reply = BasicForm.WaitForResponse(msg.Id, typeof(Status_Reply)) as Status_Reply;
                    if (reply.Status != StatusCode.STATUS_SUCCESS)
                    {
                        DisplayError("The PLC returned an error code: " + ApplicationSuiteLibrary.Print.Enum(reply.Status));
                    }
                }
                catch
                {
                    // Any exception from the wait or from reading the reply lands here and is
                    // logged with the timeout text.
                    BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for Set G3 MAC PIB reply");
                }

                msg = null; // just to make sure we don't use it any more
            }
            // The reread runs on this same send thread after the last set, so it resets every Tag
            // and UpdateData disables Apply.
            Refresh_G3_MAC_PIB();
        }

        private void button_Refresh_Click(object sender, EventArgs e)
        {
            // Refresh_G3_MAC_PIB blocks on each reply, so it runs off the UI thread.
            Thread thread = new Thread(() => Refresh_G3_MAC_PIB());
            thread.Name = "Refresh G3 Settable MAC PIBs";
            thread.IsBackground = true;
            thread.Start();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // The confirmation appears only when some box differs from its Tag, and otherwise the
            // form closes at once.
            if (DataChanged())
            {
                DialogResult result;
                result = MessageBox.Show(this, "The G3 ADP data has been changed.\r\nAre you sure you want to exit?", "ADP Data Changed",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error);

                if (result == DialogResult.Yes)
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Runs on every visibility change, so a read starts each time the dialog is shown or
        /// hidden.
        /// </summary>
        private void G3_Set_MAC_PIB_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            Thread thread = new Thread(() => Refresh_G3_MAC_PIB());
            thread.Name = "Refresh G3 ADP PIBs";
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Reads every settable parameter whose property name starts with "adp", in the order
        /// reflection returns the properties. It runs on a worker thread and blocks on each reply.
        /// </summary>
        public void Refresh_G3_MAC_PIB()
        {
            // This request object is replaced after each scalar reply. A table reuses it for all
            // its indices and leaves it for the next parameter.
            Request_G3_MAC_PIB req = new Request_G3_MAC_PIB();

            Type type = typeof(G3_MAC_PIB);
            PropertyInfo[] pis = type.GetProperties();
            foreach (PropertyInfo pi in pis)
            {
                PIB pib = (PIB)pi.GetValue(null, null);
                if (pib == null)
                    continue;

                // Lower-casing makes the prefix test ignore case, so a name starting "ADP" or
                // "Adp" also qualifies.
                string lower = pi.Name.ToLower();
                if (lower.StartsWith("adp") && pib.Setable)
                {
                    // A scalar parameter is always requested at index 0. A timeout abandons the
                    // whole refresh, leaving the later boxes with their old values.
                    if (pib.IsTable == false)
                    {
                        req.PIB_ID = pib.ID;
                        req.Index = 0;

                        BasicForm._sendQueue.QueueMessage(req);
                        try
                        {
                            iBaseMessage msg = BasicForm.WaitForResponse(req.Id, typeof(G3_MAC_PIB_Reply));
                            // UpdateData shows any G3_MAC_PIB_Reply it receives, whatever its
                            // status.
                            UpdateData(msg);
                        }
                        catch (MessageTimeOutException)
                        {
                            BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for G3 ADP PIB reply");
                            return;
                        }
                        // A new request object is made after each scalar, so the next request gets
                        // its own message to wait on.
                        req = new Request_G3_MAC_PIB();
                    }
                    else
                    {
                        StatusCode status = StatusCode.STATUS_SUCCESS;
                        ushort index;
                        // A table is read from index 0 upward until the device returns a status
                        // other than success, so the number of entries shown is whatever the
                        // device reports. A timeout ends only this table, and the remaining
                        // parameters are still read.
                        for (index = 0; status == StatusCode.STATUS_SUCCESS; index++)
                        {
                            req.PIB_ID = pib.ID;
                            req.Index = index;

                            BasicForm._sendQueue.QueueMessage(req);
                            try
                            {
                                G3_MAC_PIB_Reply repl = BasicForm.WaitForResponse(req.Id, typeof(G3_MAC_PIB_Reply)) as G3_MAC_PIB_Reply;
                                // For example, with three group entries, indices 0 to 2 fill boxes
                                // _0 to _2 and the failing reply at index 3 ends the loop, so box
                                // _3 keeps its old text and Tag. Entries past index 3 would find
                                // no box and be ignored by RefreshTextValue.
                                if(repl.Status == StatusCode.STATUS_SUCCESS)
                                    UpdateData(repl);
                                status = repl.Status;
                            }
                            catch (MessageTimeOutException)
                            {
                                BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for G3 ADP PIB reply");
                                break;
                            }
                        }
                    }
                }
            }
        }

    }
}
