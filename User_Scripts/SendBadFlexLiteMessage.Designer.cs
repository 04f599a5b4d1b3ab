namespace User_Scripts
{
    partial class SendBadFlexLiteMessage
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
            this.button_SendJunk = new System.Windows.Forms.Button();
            this.button_SendSetInfoBadCRC = new System.Windows.Forms.Button();
            this.button_SendSetInfoShortBytes = new System.Windows.Forms.Button();
            this.button_SendInfoTooManyBytes = new System.Windows.Forms.Button();
            this.button_RequestSysInfo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button_SendJunk
            // 
            this.button_SendJunk.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button_SendJunk.Location = new System.Drawing.Point(13, 13);
            this.button_SendJunk.Name = "button_SendJunk";
            this.button_SendJunk.Size = new System.Drawing.Size(176, 23);
            this.button_SendJunk.TabIndex = 0;
            this.button_SendJunk.Text = "Send Junk (14 bytes)";
            this.button_SendJunk.UseVisualStyleBackColor = true;
            this.button_SendJunk.Click += new System.EventHandler(this.button_SendJunk_Click);
            // 
            // button_SendSetInfoBadCRC
            // 
            this.button_SendSetInfoBadCRC.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button_SendSetInfoBadCRC.Location = new System.Drawing.Point(13, 43);
            this.button_SendSetInfoBadCRC.Name = "button_SendSetInfoBadCRC";
            this.button_SendSetInfoBadCRC.Size = new System.Drawing.Size(176, 23);
            this.button_SendSetInfoBadCRC.TabIndex = 1;
            this.button_SendSetInfoBadCRC.Text = "Send Set Info - Bad CRC";
            this.button_SendSetInfoBadCRC.UseVisualStyleBackColor = true;
            this.button_SendSetInfoBadCRC.Click += new System.EventHandler(this.button_SendSetInfoBadCRC_Click);
            // 
            // button_SendSetInfoShortBytes
            // 
            this.button_SendSetInfoShortBytes.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button_SendSetInfoShortBytes.Location = new System.Drawing.Point(13, 73);
            this.button_SendSetInfoShortBytes.Name = "button_SendSetInfoShortBytes";
            this.button_SendSetInfoShortBytes.Size = new System.Drawing.Size(176, 23);
            this.button_SendSetInfoShortBytes.TabIndex = 2;
            this.button_SendSetInfoShortBytes.Text = "Send Set Info Short Bytes";
            this.button_SendSetInfoShortBytes.UseVisualStyleBackColor = true;
            this.button_SendSetInfoShortBytes.Click += new System.EventHandler(this.button_SendSetInfoShortBytes_Click);
            // 
            // button_SendInfoTooManyBytes
            // 
            this.button_SendInfoTooManyBytes.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button_SendInfoTooManyBytes.Location = new System.Drawing.Point(13, 103);
            this.button_SendInfoTooManyBytes.Name = "button_SendInfoTooManyBytes";
            this.button_SendInfoTooManyBytes.Size = new System.Drawing.Size(176, 23);
            this.button_SendInfoTooManyBytes.TabIndex = 3;
            this.button_SendInfoTooManyBytes.Text = "Send Set Info Too Many Bytes";
            this.button_SendInfoTooManyBytes.UseVisualStyleBackColor = true;
            this.button_SendInfoTooManyBytes.Click += new System.EventHandler(this.button_SendInfoTooManyBytes_Click);
            // 
            // button_RequestSysInfo
            // 
            this.button_RequestSysInfo.BackColor = System.Drawing.Color.Lime;
            this.button_RequestSysInfo.FlatAppearance.BorderSize = 0;
            this.button_RequestSysInfo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button_RequestSysInfo.Location = new System.Drawing.Point(13, 231);
            this.button_RequestSysInfo.Name = "button_RequestSysInfo";
            this.button_RequestSysInfo.Size = new System.Drawing.Size(176, 23);
            this.button_RequestSysInfo.TabIndex = 4;
            this.button_RequestSysInfo.Text = "Request Sys Info";
            this.button_RequestSysInfo.UseVisualStyleBackColor = false;
            this.button_RequestSysInfo.Click += new System.EventHandler(this.button_RequestSysInfo_Click);
            // 
            // SendBadFlexLiteMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.button_RequestSysInfo);
            this.Controls.Add(this.button_SendInfoTooManyBytes);
            this.Controls.Add(this.button_SendSetInfoShortBytes);
            this.Controls.Add(this.button_SendSetInfoBadCRC);
            this.Controls.Add(this.button_SendJunk);
            this.Name = "SendBadFlexLiteMessage";
            this.Text = "Send Bad FLEX LITE Message";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button button_SendJunk;
        private System.Windows.Forms.Button button_SendSetInfoBadCRC;
        private System.Windows.Forms.Button button_SendSetInfoShortBytes;
        private System.Windows.Forms.Button button_SendInfoTooManyBytes;
        private System.Windows.Forms.Button button_RequestSysInfo;
    }
}
