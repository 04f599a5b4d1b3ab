/*
 * Extends the firmware upgrade dialog with a third row for the node list file and moves the
 * buttons down to fit it.
 */
using System.Windows.Forms;

namespace CalraVan.PRIME_Dialogs
{
    /// <summary>
    /// The firmware upgrade dialog with the node list file (on the DC) of a multicast upgrade.
    /// </summary>
    public class PRIME_Multicast_FirmwareFlash : PRIME_FirmwareFlash
    {
        private TextBox textBox_NodeListFilename;

        public string NodeListFilename { get; private set; }

        public PRIME_Multicast_FirmwareFlash()
        {
            this.textBox_NodeListFilename = AddRow("Node list file:", 64);
            PlaceButtons(96);
            this.Text = "Multi-cast Firmware Upgrade";
        }

        /// <summary>
        /// Checks the node list name first, then the base fields. NodeListFilename can therefore be
        /// set even when the base check then fails and the dialog stays open.
        /// </summary>
        protected override bool ReadFields()
        {
            if (textBox_NodeListFilename.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Enter the node list file name", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            NodeListFilename = textBox_NodeListFilename.Text.Trim();
            return base.ReadFields();
        }
    }
}
