/*
 * Shows one switch's terminal list in a tree that fills the form. The constructor titles the form
 * from the switch's LSID and LNID values, gives the tree the switch info and subscribes it to the
 * static terminal-list message event; closing the form unsubscribes it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Common;
using CalraVan.Messages;

namespace CalraVan.PRIME_Dialogs
{
    public class PRIME_SwitchTerminalListForm : Form
    {
        private System.ComponentModel.IContainer components;

        private PRIME_SwitchTerminalTreeList _TreeList;

        private PRIME_SwitchInfo _SwitchNodeInfo;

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
            this._TreeList = new CalraVan.PRIME_SwitchTerminalTreeList();
            this.SuspendLayout();
            // 
            // _TreeList
            // 
            this._TreeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._TreeList.Location = new System.Drawing.Point(0, 0);
            this._TreeList.Name = "_TreeList";
            this._TreeList.Size = new System.Drawing.Size(577, 256);
            this._TreeList.TabIndex = 0;
            // 
            // PRIME_SwitchTerminalListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(577, 256);
            this.Controls.Add(this._TreeList);
            this.Name = "PRIME_SwitchTerminalListForm";
            this.Text = "PRIME_SwitchTerminalListForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PRIME_SwitchTerminalListForm_FormClosing);
            this.ResumeLayout(false);

        }

        public PRIME_SwitchTerminalListForm(PRIME_SwitchInfo switchNodeInfo)
        {
            components = null;
            InitializeComponent();

            this.Text = string.Format("Switch: LSID {0}  LNID {1} Terminal List",
                switchNodeInfo[TLV_Id.LSID],
                switchNodeInfo[TLV_Id.LNID]);

            _SwitchNodeInfo = switchNodeInfo;
            _TreeList._SwitchNodeInfo = switchNodeInfo;
            // The event is static, so this handler stays registered, and the tree stays reachable
            // through it, until FormClosing removes it.
            PRIME_ReceiveSwitchTerminalList.MessageReadEventHandler += _TreeList.UpdateTree;
        }

        private void PRIME_SwitchTerminalListForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // de-register for messages

            PRIME_ReceiveSwitchTerminalList.MessageReadEventHandler -= _TreeList.UpdateTree;

        }

        public void UpdateTree(PRIME_ReceiveSwitchTerminalList rsnl)
        {
            // This is the same tree update the event triggers, for callers that already hold a
            // received message.
            _TreeList.UpdateTree(rsnl);
        }

        public void SelectNode(byte[] eui)
        {
            // A null EUI is skipped, so the tree is not asked to select anything.
            if (eui != null)
            {
                _TreeList.SelectByEUI(eui);
            }
        }
    }
}
