namespace System_GUI
{
    partial class Intermediate_PRIME_MAC_PIB_Panel
    {
        private System.Windows.Forms.TreeView treeView_PIB;
        private System.Drawing.Font _NodeFont;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.treeView_PIB = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // treeView_PIB
            // 
            this.treeView_PIB.BackColor = System.Drawing.Color.White;
            this.treeView_PIB.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView_PIB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView_PIB.HotTracking = true;
            this.treeView_PIB.LineColor = System.Drawing.Color.White;
            this.treeView_PIB.Location = new System.Drawing.Point( 0, 0 );
            this.treeView_PIB.Name = "treeView_PIB";
            this.treeView_PIB.ShowLines = false;
            this.treeView_PIB.Size = new System.Drawing.Size( 602, 461 );
            this.treeView_PIB.TabIndex = 0;
            // 
            // Intermediate_PRIME_MAC_PIB_Panel
            // 
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add( this.treeView_PIB );
            this.Name = "Intermediate_PRIME_MAC_PIB_Panel";
            this.Size = new System.Drawing.Size( 602, 461 );
            this.ResumeLayout( false );
        }

        #endregion

        private System.ComponentModel.IContainer components = null;


        private System.Windows.Forms.TreeNode _VariableNode = new System.Windows.Forms.TreeNode( "Variable Attributes" );
        private System.Windows.Forms.TreeNode _FunctionalNode = new System.Windows.Forms.TreeNode( "Functional Attributes" );
        private System.Windows.Forms.TreeNode _StatisticalNode = new System.Windows.Forms.TreeNode( "Statisical Attributes" );
        private System.Windows.Forms.TreeNode _TableNode = new System.Windows.Forms.TreeNode( "Table Attributes" );
        private System.Windows.Forms.TreeNode _FirmwareNode = new System.Windows.Forms.TreeNode( "Firmware Attributes" );
    }
}
