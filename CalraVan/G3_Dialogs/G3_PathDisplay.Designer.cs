namespace CalraVan.G3_Dialogs
{
    partial class G3_PathDisplay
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
            this.g3_TreeList1 = new G3_TreeList();
            this.SuspendLayout();
            // 
            // g3_TreeList1
            // 
            this.g3_TreeList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.g3_TreeList1.Location = new System.Drawing.Point(0, 0);
            this.g3_TreeList1.Name = "g3_TreeList1";
            this.g3_TreeList1.Size = new System.Drawing.Size(798, 316);
            this.g3_TreeList1.TabIndex = 0;
            // 
            // G3_PathDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(798, 316);
            this.Controls.Add(this.g3_TreeList1);
            this.Name = "G3_PathDisplay";
            this.Text = "G3 PathArray Display";
            this.ResumeLayout(false);
        }

        private G3_TreeList g3_TreeList1;
    }
}
