namespace User_Scripts
{
    partial class G3_Set_MAC_PIB_Dialog_V5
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(G3_Set_MAC_PIB_Dialog_V5));
            this.groupBox_PAN_Information = new System.Windows.Forms.GroupBox();
            this.label_PAN_ID = new System.Windows.Forms.Label();
            this.MaskedTextBox_0x0100010F = new System.Windows.Forms.MaskedTextBox();
            this.groupBox_ServiceNodeInformation = new System.Windows.Forms.GroupBox();
            this.label_MAC_CoordinatorShortAddress = new System.Windows.Forms.Label();
            this.MaskedTextBox_0x01000107 = new System.Windows.Forms.MaskedTextBox();
            this.label_MAC_ExtendedAddress = new System.Windows.Forms.Label();
            this.label_MAC_DSN = new System.Windows.Forms.Label();
            this.label_MAC_ShortAddress = new System.Windows.Forms.Label();
            this.MaskedTextBox_0x01000106 = new System.Windows.Forms.MaskedTextBox();
            this.MaskedTextBox_0x01000108 = new System.Windows.Forms.MaskedTextBox();
            this.MaskedTextBox_0x01000112 = new System.Windows.Forms.MaskedTextBox();
            this.groupBox_Other_Info = new System.Windows.Forms.GroupBox();
            this.checkBox_0x01000115 = new System.Windows.Forms.CheckBox();
            this.label_MAC_HighPriority = new System.Windows.Forms.Label();
            this.MaskedTextBox_0x01000113 = new System.Windows.Forms.MaskedTextBox();
            this.label_MaxFrameRetries = new System.Windows.Forms.Label();
            this.label_MAC_PromisuousMode = new System.Windows.Forms.Label();
            this.MaskedTextBox_0x0100010D = new System.Windows.Forms.MaskedTextBox();
            this.label_MaxBackoffExponent = new System.Windows.Forms.Label();
            this.MaskedTextBox_0x0100010A = new System.Windows.Forms.MaskedTextBox();
            this.label_MinBackoffExponent = new System.Windows.Forms.Label();
            this.label_MaxCSMA = new System.Windows.Forms.Label();
            this.label_MAC_BeaconSequenceNumber = new System.Windows.Forms.Label();
            this.MaskedTextBox_0x0100010E = new System.Windows.Forms.MaskedTextBox();
            this.MaskedTextBox_0x0100010B = new System.Windows.Forms.MaskedTextBox();
            this.MaskedTextBox_0x01000105 = new System.Windows.Forms.MaskedTextBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Apply = new System.Windows.Forms.Button();
            this.button_Refresh = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.groupBox_PAN_Information.SuspendLayout();
            this.groupBox_ServiceNodeInformation.SuspendLayout();
            this.groupBox_Other_Info.SuspendLayout();
            this.SuspendLayout();

            this.groupBox_PAN_Information.Controls.Add(this.label_PAN_ID);
            this.groupBox_PAN_Information.Controls.Add(this.MaskedTextBox_0x0100010F);
            this.groupBox_PAN_Information.Location = new System.Drawing.Point(12, 12);
            this.groupBox_PAN_Information.Name = "groupBox_PAN_Information";
            this.groupBox_PAN_Information.Size = new System.Drawing.Size(414, 100);
            this.groupBox_PAN_Information.TabIndex = 0;
            this.groupBox_PAN_Information.TabStop = false;
            this.groupBox_PAN_Information.Text = "PAN Information";

            this.label_PAN_ID.AutoSize = true;
            this.label_PAN_ID.Location = new System.Drawing.Point(7, 21);
            this.label_PAN_ID.Name = "label_PAN_ID";
            this.label_PAN_ID.Size = new System.Drawing.Size(116, 13);
            this.label_PAN_ID.TabIndex = 3;
            this.label_PAN_ID.Text = "PAN ID (0x0x100010F)";

            this.MaskedTextBox_0x0100010F.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox_0x0100010F.Enabled = false;
            this.MaskedTextBox_0x0100010F.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.MaskedTextBox_0x0100010F.Location = new System.Drawing.Point(239, 17);
            this.MaskedTextBox_0x0100010F.Name = "MaskedTextBox_0x0100010F";
            this.MaskedTextBox_0x0100010F.PromptChar = '#';
            this.MaskedTextBox_0x0100010F.ReadOnly = true;
            this.MaskedTextBox_0x0100010F.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MaskedTextBox_0x0100010F.Size = new System.Drawing.Size(165, 20);
            this.MaskedTextBox_0x0100010F.TabIndex = 0;
            this.MaskedTextBox_0x0100010F.TabStop = false;
            this.MaskedTextBox_0x0100010F.Tag = "";

            this.groupBox_ServiceNodeInformation.Controls.Add(this.label_MAC_CoordinatorShortAddress);
            this.groupBox_ServiceNodeInformation.Controls.Add(this.MaskedTextBox_0x01000107);
            this.groupBox_ServiceNodeInformation.Controls.Add(this.label_MAC_ExtendedAddress);
            this.groupBox_ServiceNodeInformation.Controls.Add(this.label_MAC_DSN);
            this.groupBox_ServiceNodeInformation.Controls.Add(this.label_MAC_ShortAddress);
            this.groupBox_ServiceNodeInformation.Controls.Add(this.MaskedTextBox_0x01000106);
            this.groupBox_ServiceNodeInformation.Controls.Add(this.MaskedTextBox_0x01000108);
            this.groupBox_ServiceNodeInformation.Controls.Add(this.MaskedTextBox_0x01000112);
            this.groupBox_ServiceNodeInformation.Location = new System.Drawing.Point(12, 118);
            this.groupBox_ServiceNodeInformation.Name = "groupBox_ServiceNodeInformation";
            this.groupBox_ServiceNodeInformation.Size = new System.Drawing.Size(414, 135);
            this.groupBox_ServiceNodeInformation.TabIndex = 1;
            this.groupBox_ServiceNodeInformation.TabStop = false;
            this.groupBox_ServiceNodeInformation.Text = "Service Node Information";

            this.label_MAC_CoordinatorShortAddress.AutoSize = true;
            this.label_MAC_CoordinatorShortAddress.Location = new System.Drawing.Point(9, 107);
            this.label_MAC_CoordinatorShortAddress.Name = "label_MAC_CoordinatorShortAddress";
            this.label_MAC_CoordinatorShortAddress.Size = new System.Drawing.Size(201, 13);
            this.label_MAC_CoordinatorShortAddress.TabIndex = 13;
            this.label_MAC_CoordinatorShortAddress.Text = "Coordinator Short Address  (0x01000107)";

            this.MaskedTextBox_0x01000107.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox_0x01000107.Enabled = false;
            this.MaskedTextBox_0x01000107.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.MaskedTextBox_0x01000107.Location = new System.Drawing.Point(241, 103);
            this.MaskedTextBox_0x01000107.Name = "MaskedTextBox_0x01000107";
            this.MaskedTextBox_0x01000107.PromptChar = '#';
            this.MaskedTextBox_0x01000107.ReadOnly = true;
            this.MaskedTextBox_0x01000107.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MaskedTextBox_0x01000107.Size = new System.Drawing.Size(165, 20);
            this.MaskedTextBox_0x01000107.TabIndex = 12;
            this.MaskedTextBox_0x01000107.TabStop = false;

            this.label_MAC_ExtendedAddress.AutoSize = true;
            this.label_MAC_ExtendedAddress.Location = new System.Drawing.Point(9, 80);
            this.label_MAC_ExtendedAddress.Name = "label_MAC_ExtendedAddress";
            this.label_MAC_ExtendedAddress.Size = new System.Drawing.Size(212, 13);
            this.label_MAC_ExtendedAddress.TabIndex = 11;
            this.label_MAC_ExtendedAddress.Text = "Coordinator Extended Address (0x0100106)";

            this.label_MAC_DSN.AutoSize = true;
            this.label_MAC_DSN.Location = new System.Drawing.Point(9, 54);
            this.label_MAC_DSN.Name = "label_MAC_DSN";
            this.label_MAC_DSN.Size = new System.Drawing.Size(98, 13);
            this.label_MAC_DSN.TabIndex = 10;
            this.label_MAC_DSN.Text = "DSN (0x01000108)";

            this.label_MAC_ShortAddress.AutoSize = true;
            this.label_MAC_ShortAddress.Location = new System.Drawing.Point(9, 28);
            this.label_MAC_ShortAddress.Name = "label_MAC_ShortAddress";
            this.label_MAC_ShortAddress.Size = new System.Drawing.Size(141, 13);
            this.label_MAC_ShortAddress.TabIndex = 9;
            this.label_MAC_ShortAddress.Text = "Short Address (0x01000112)";

            this.MaskedTextBox_0x01000106.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox_0x01000106.Enabled = false;
            this.MaskedTextBox_0x01000106.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.MaskedTextBox_0x01000106.Location = new System.Drawing.Point(241, 76);
            this.MaskedTextBox_0x01000106.Name = "MaskedTextBox_0x01000106";
            this.MaskedTextBox_0x01000106.PromptChar = '#';
            this.MaskedTextBox_0x01000106.ReadOnly = true;
            this.MaskedTextBox_0x01000106.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MaskedTextBox_0x01000106.Size = new System.Drawing.Size(165, 20);
            this.MaskedTextBox_0x01000106.TabIndex = 8;
            this.MaskedTextBox_0x01000106.TabStop = false;

            this.MaskedTextBox_0x01000108.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox_0x01000108.Enabled = false;
            this.MaskedTextBox_0x01000108.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.MaskedTextBox_0x01000108.Location = new System.Drawing.Point(241, 50);
            this.MaskedTextBox_0x01000108.Name = "MaskedTextBox_0x01000108";
            this.MaskedTextBox_0x01000108.PromptChar = '#';
            this.MaskedTextBox_0x01000108.ReadOnly = true;
            this.MaskedTextBox_0x01000108.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MaskedTextBox_0x01000108.Size = new System.Drawing.Size(165, 20);
            this.MaskedTextBox_0x01000108.TabIndex = 7;
            this.MaskedTextBox_0x01000108.TabStop = false;

            this.MaskedTextBox_0x01000112.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox_0x01000112.Enabled = false;
            this.MaskedTextBox_0x01000112.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.MaskedTextBox_0x01000112.Location = new System.Drawing.Point(241, 24);
            this.MaskedTextBox_0x01000112.Name = "MaskedTextBox_0x01000112";
            this.MaskedTextBox_0x01000112.PromptChar = '#';
            this.MaskedTextBox_0x01000112.ReadOnly = true;
            this.MaskedTextBox_0x01000112.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MaskedTextBox_0x01000112.Size = new System.Drawing.Size(165, 20);
            this.MaskedTextBox_0x01000112.TabIndex = 6;
            this.MaskedTextBox_0x01000112.TabStop = false;

            this.groupBox_Other_Info.Controls.Add(this.checkBox_0x01000115);
            this.groupBox_Other_Info.Controls.Add(this.label_MAC_HighPriority);
            this.groupBox_Other_Info.Controls.Add(this.MaskedTextBox_0x01000113);
            this.groupBox_Other_Info.Controls.Add(this.label_MaxFrameRetries);
            this.groupBox_Other_Info.Controls.Add(this.label_MAC_PromisuousMode);
            this.groupBox_Other_Info.Controls.Add(this.MaskedTextBox_0x0100010D);
            this.groupBox_Other_Info.Controls.Add(this.label_MaxBackoffExponent);
            this.groupBox_Other_Info.Controls.Add(this.MaskedTextBox_0x0100010A);
            this.groupBox_Other_Info.Controls.Add(this.label_MinBackoffExponent);
            this.groupBox_Other_Info.Controls.Add(this.label_MaxCSMA);
            this.groupBox_Other_Info.Controls.Add(this.label_MAC_BeaconSequenceNumber);
            this.groupBox_Other_Info.Controls.Add(this.MaskedTextBox_0x0100010E);
            this.groupBox_Other_Info.Controls.Add(this.MaskedTextBox_0x0100010B);
            this.groupBox_Other_Info.Controls.Add(this.MaskedTextBox_0x01000105);
            this.groupBox_Other_Info.Location = new System.Drawing.Point(12, 259);
            this.groupBox_Other_Info.Name = "groupBox_Other_Info";
            this.groupBox_Other_Info.Size = new System.Drawing.Size(414, 207);
            this.groupBox_Other_Info.TabIndex = 2;
            this.groupBox_Other_Info.TabStop = false;
            this.groupBox_Other_Info.Text = "Other Information";

            this.checkBox_0x01000115.AutoSize = true;
            this.checkBox_0x01000115.Enabled = false;
            this.checkBox_0x01000115.Location = new System.Drawing.Point(241, 131);
            this.checkBox_0x01000115.Name = "checkBox_0x01000115";
            this.checkBox_0x01000115.Size = new System.Drawing.Size(15, 14);
            this.checkBox_0x01000115.TabIndex = 20;
            this.checkBox_0x01000115.UseVisualStyleBackColor = true;

            this.label_MAC_HighPriority.AutoSize = true;
            this.label_MAC_HighPriority.Location = new System.Drawing.Point(9, 184);
            this.label_MAC_HighPriority.Name = "label_MAC_HighPriority";
            this.label_MAC_HighPriority.Size = new System.Drawing.Size(225, 13);
            this.label_MAC_HighPriority.TabIndex = 19;
            this.label_MAC_HighPriority.Text = "MAC High Priority Window Size  (0x01000113)";

            this.MaskedTextBox_0x01000113.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox_0x01000113.Enabled = false;
            this.MaskedTextBox_0x01000113.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.MaskedTextBox_0x01000113.Location = new System.Drawing.Point(241, 181);
            this.MaskedTextBox_0x01000113.Name = "MaskedTextBox_0x01000113";
            this.MaskedTextBox_0x01000113.PromptChar = '#';
            this.MaskedTextBox_0x01000113.ReadOnly = true;
            this.MaskedTextBox_0x01000113.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MaskedTextBox_0x01000113.Size = new System.Drawing.Size(165, 20);
            this.MaskedTextBox_0x01000113.TabIndex = 18;
            this.MaskedTextBox_0x01000113.TabStop = false;

            this.label_MaxFrameRetries.AutoSize = true;
            this.label_MaxFrameRetries.Location = new System.Drawing.Point(9, 158);
            this.label_MaxFrameRetries.Name = "label_MaxFrameRetries";
            this.label_MaxFrameRetries.Size = new System.Drawing.Size(165, 13);
            this.label_MaxFrameRetries.TabIndex = 17;
            this.label_MaxFrameRetries.Text = "Max Frame Retries (0x0100010D)";

            this.label_MAC_PromisuousMode.AutoSize = true;
            this.label_MAC_PromisuousMode.Location = new System.Drawing.Point(9, 132);
            this.label_MAC_PromisuousMode.Name = "label_MAC_PromisuousMode";
            this.label_MAC_PromisuousMode.Size = new System.Drawing.Size(202, 13);
            this.label_MAC_PromisuousMode.TabIndex = 16;
            this.label_MAC_PromisuousMode.Text = "MAC in Promiscuous Mode (0x01000115)";

            this.MaskedTextBox_0x0100010D.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox_0x0100010D.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.MaskedTextBox_0x0100010D.Location = new System.Drawing.Point(241, 154);
            this.MaskedTextBox_0x0100010D.Name = "MaskedTextBox_0x0100010D";
            this.MaskedTextBox_0x0100010D.PromptChar = '#';
            this.MaskedTextBox_0x0100010D.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MaskedTextBox_0x0100010D.Size = new System.Drawing.Size(165, 20);
            this.MaskedTextBox_0x0100010D.TabIndex = 15;
            this.MaskedTextBox_0x0100010D.TabStop = false;

            this.label_MaxBackoffExponent.AutoSize = true;
            this.label_MaxBackoffExponent.Location = new System.Drawing.Point(9, 107);
            this.label_MaxBackoffExponent.Name = "label_MaxBackoffExponent";
            this.label_MaxBackoffExponent.Size = new System.Drawing.Size(187, 13);
            this.label_MaxBackoffExponent.TabIndex = 13;
            this.label_MaxBackoffExponent.Text = "Max Backoff Exponent  (0x0100010A)";

            this.MaskedTextBox_0x0100010A.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox_0x0100010A.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.MaskedTextBox_0x0100010A.Location = new System.Drawing.Point(241, 103);
            this.MaskedTextBox_0x0100010A.Name = "MaskedTextBox_0x0100010A";
            this.MaskedTextBox_0x0100010A.PromptChar = '#';
            this.MaskedTextBox_0x0100010A.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MaskedTextBox_0x0100010A.Size = new System.Drawing.Size(165, 20);
            this.MaskedTextBox_0x0100010A.TabIndex = 12;
            this.MaskedTextBox_0x0100010A.TabStop = false;

            this.label_MinBackoffExponent.AutoSize = true;
            this.label_MinBackoffExponent.Location = new System.Drawing.Point(9, 80);
            this.label_MinBackoffExponent.Name = "label_MinBackoffExponent";
            this.label_MinBackoffExponent.Size = new System.Drawing.Size(181, 13);
            this.label_MinBackoffExponent.TabIndex = 11;
            this.label_MinBackoffExponent.Text = "Min Backoff Exponent (0x0100010E)";

            this.label_MaxCSMA.AutoSize = true;
            this.label_MaxCSMA.Location = new System.Drawing.Point(9, 54);
            this.label_MaxCSMA.Name = "label_MaxCSMA";
            this.label_MaxCSMA.Size = new System.Drawing.Size(174, 13);
            this.label_MaxCSMA.TabIndex = 10;
            this.label_MaxCSMA.Text = "Max CSMA Backoffs (0x0100010B)";

            this.label_MAC_BeaconSequenceNumber.AutoSize = true;
            this.label_MAC_BeaconSequenceNumber.Location = new System.Drawing.Point(9, 28);
            this.label_MAC_BeaconSequenceNumber.Name = "label_MAC_BeaconSequenceNumber";
            this.label_MAC_BeaconSequenceNumber.Size = new System.Drawing.Size(204, 13);
            this.label_MAC_BeaconSequenceNumber.TabIndex = 9;
            this.label_MAC_BeaconSequenceNumber.Text = "Beacon Sequence Number (0x01000105)";

            this.MaskedTextBox_0x0100010E.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox_0x0100010E.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.MaskedTextBox_0x0100010E.Location = new System.Drawing.Point(241, 76);
            this.MaskedTextBox_0x0100010E.Name = "MaskedTextBox_0x0100010E";
            this.MaskedTextBox_0x0100010E.PromptChar = '#';
            this.MaskedTextBox_0x0100010E.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MaskedTextBox_0x0100010E.Size = new System.Drawing.Size(165, 20);
            this.MaskedTextBox_0x0100010E.TabIndex = 8;
            this.MaskedTextBox_0x0100010E.TabStop = false;

            this.MaskedTextBox_0x0100010B.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox_0x0100010B.Location = new System.Drawing.Point(241, 50);
            this.MaskedTextBox_0x0100010B.Name = "MaskedTextBox_0x0100010B";
            this.MaskedTextBox_0x0100010B.PromptChar = '#';
            this.MaskedTextBox_0x0100010B.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MaskedTextBox_0x0100010B.Size = new System.Drawing.Size(165, 20);
            this.MaskedTextBox_0x0100010B.TabIndex = 7;
            this.MaskedTextBox_0x0100010B.TabStop = false;

            this.MaskedTextBox_0x01000105.BackColor = System.Drawing.Color.White;
            this.MaskedTextBox_0x01000105.Enabled = false;
            this.MaskedTextBox_0x01000105.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.MaskedTextBox_0x01000105.Location = new System.Drawing.Point(241, 24);
            this.MaskedTextBox_0x01000105.Name = "MaskedTextBox_0x01000105";
            this.MaskedTextBox_0x01000105.PromptChar = '3';
            this.MaskedTextBox_0x01000105.ReadOnly = true;
            this.MaskedTextBox_0x01000105.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.MaskedTextBox_0x01000105.Size = new System.Drawing.Size(165, 20);
            this.MaskedTextBox_0x01000105.TabIndex = 6;
            this.MaskedTextBox_0x01000105.TabStop = false;

            this.button_OK.Location = new System.Drawing.Point(12, 485);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 3;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);

            this.button_Apply.Enabled = false;
            this.button_Apply.Location = new System.Drawing.Point(124, 485);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(75, 23);
            this.button_Apply.TabIndex = 4;
            this.button_Apply.Text = "Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);

            this.button_Refresh.Location = new System.Drawing.Point(236, 485);
            this.button_Refresh.Name = "button_Refresh";
            this.button_Refresh.Size = new System.Drawing.Size(75, 23);
            this.button_Refresh.TabIndex = 5;
            this.button_Refresh.Text = "Refresh";
            this.button_Refresh.UseVisualStyleBackColor = true;
            this.button_Refresh.Click += new System.EventHandler(this.button_Refresh_Click);

            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(348, 485);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 6;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(439, 520);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Refresh);
            this.Controls.Add(this.button_Apply);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.groupBox_Other_Info);
            this.Controls.Add(this.groupBox_ServiceNodeInformation);
            this.Controls.Add(this.groupBox_PAN_Information);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "G3_Set_MAC_PIB_Dialog_V5";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "G3 MAC Settings";
            this.VisibleChanged += new System.EventHandler(this.G3_Set_MAC_PIB_Dialog_VisibleChanged);
            this.groupBox_PAN_Information.ResumeLayout(false);
            this.groupBox_PAN_Information.PerformLayout();
            this.groupBox_ServiceNodeInformation.ResumeLayout(false);
            this.groupBox_ServiceNodeInformation.PerformLayout();
            this.groupBox_Other_Info.ResumeLayout(false);
            this.groupBox_Other_Info.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox_PAN_Information;
        private System.Windows.Forms.Label label_PAN_ID;
        private System.Windows.Forms.GroupBox groupBox_ServiceNodeInformation;
        private System.Windows.Forms.Label label_MAC_CoordinatorShortAddress;
        private System.Windows.Forms.Label label_MAC_ExtendedAddress;
        private System.Windows.Forms.Label label_MAC_DSN;
        private System.Windows.Forms.Label label_MAC_ShortAddress;
        private System.Windows.Forms.GroupBox groupBox_Other_Info;
        private System.Windows.Forms.CheckBox checkBox_0x01000115;
        private System.Windows.Forms.Label label_MAC_HighPriority;
        private System.Windows.Forms.Label label_MaxFrameRetries;
        private System.Windows.Forms.Label label_MAC_PromisuousMode;
        private System.Windows.Forms.Label label_MaxBackoffExponent;
        private System.Windows.Forms.Label label_MinBackoffExponent;
        private System.Windows.Forms.Label label_MaxCSMA;
        private System.Windows.Forms.Label label_MAC_BeaconSequenceNumber;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Apply;
        private System.Windows.Forms.Button button_Refresh;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.MaskedTextBox MaskedTextBox_0x01000113;
        private System.Windows.Forms.MaskedTextBox MaskedTextBox_0x0100010D;
        private System.Windows.Forms.MaskedTextBox MaskedTextBox_0x0100010A;
        private System.Windows.Forms.MaskedTextBox MaskedTextBox_0x0100010E;
        private System.Windows.Forms.MaskedTextBox MaskedTextBox_0x0100010B;
        private System.Windows.Forms.MaskedTextBox MaskedTextBox_0x01000105;
        private System.Windows.Forms.MaskedTextBox MaskedTextBox_0x0100010F;
        private System.Windows.Forms.MaskedTextBox MaskedTextBox_0x01000107;
        private System.Windows.Forms.MaskedTextBox MaskedTextBox_0x01000106;
        private System.Windows.Forms.MaskedTextBox MaskedTextBox_0x01000108;
        private System.Windows.Forms.MaskedTextBox MaskedTextBox_0x01000112;
    }
}
