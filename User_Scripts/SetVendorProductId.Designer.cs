namespace User_Scripts
{
    partial class SetVendorProductId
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetVendorProductId));
            this.label_VendorId = new System.Windows.Forms.Label();
            this.label_ProductId = new System.Windows.Forms.Label();
            this.textBox_VendorId = new System.Windows.Forms.TextBox();
            this.textBox_ProductId = new System.Windows.Forms.TextBox();
            this.button_Apply = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_VendorId
            // 
            this.label_VendorId.AutoSize = true;
            this.label_VendorId.Location = new System.Drawing.Point(13, 21);
            this.label_VendorId.Name = "label_VendorId";
            this.label_VendorId.Size = new System.Drawing.Size(56, 13);
            this.label_VendorId.TabIndex = 0;
            this.label_VendorId.Text = "Vendor Id:";
            // 
            // label_ProductId
            // 
            this.label_ProductId.AutoSize = true;
            this.label_ProductId.Location = new System.Drawing.Point(161, 21);
            this.label_ProductId.Name = "label_ProductId";
            this.label_ProductId.Size = new System.Drawing.Size(59, 13);
            this.label_ProductId.TabIndex = 1;
            this.label_ProductId.Text = "Product Id:";
            // 
            // textBox_VendorId
            // 
            this.textBox_VendorId.Location = new System.Drawing.Point(86, 17);
            this.textBox_VendorId.Name = "textBox_VendorId";
            this.textBox_VendorId.Size = new System.Drawing.Size(52, 20);
            this.textBox_VendorId.TabIndex = 2;
            // 
            // textBox_ProductId
            // 
            this.textBox_ProductId.Location = new System.Drawing.Point(234, 17);
            this.textBox_ProductId.MaxLength = 15;
            this.textBox_ProductId.Name = "textBox_ProductId";
            this.textBox_ProductId.Size = new System.Drawing.Size(100, 20);
            this.textBox_ProductId.TabIndex = 3;
            // 
            // button_Apply
            // 
            this.button_Apply.Location = new System.Drawing.Point(16, 68);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(75, 23);
            this.button_Apply.TabIndex = 4;
            this.button_Apply.Text = "Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(260, 68);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 5;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // SetVendorProductId
            // 
            this.AcceptButton = this.button_Apply;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(354, 108);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Apply);
            this.Controls.Add(this.textBox_ProductId);
            this.Controls.Add(this.textBox_VendorId);
            this.Controls.Add(this.label_ProductId);
            this.Controls.Add(this.label_VendorId);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SetVendorProductId";
            this.Text = "Set Vendor and Product Id";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label_VendorId;
        private System.Windows.Forms.Label label_ProductId;
        private System.Windows.Forms.TextBox textBox_VendorId;
        private System.Windows.Forms.TextBox textBox_ProductId;
        private System.Windows.Forms.Button button_Apply;
        private System.Windows.Forms.Button button_Cancel;
    }
}
