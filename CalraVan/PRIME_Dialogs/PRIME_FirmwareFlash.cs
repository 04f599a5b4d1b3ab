/*
 * Dialog for a firmware upgrade that asks for a file name and a page size, with the page size
 * starting at 128. AddRow adds each row, and PlaceButtons puts the buttons under the last row and
 * sizes the window, so a subclass can add rows and call PlaceButtons again. OK runs the virtual
 * ReadFields and closes with DialogResult.OK only when it returns true.
 */
using System;
using System.Windows.Forms;

namespace CalraVan.PRIME_Dialogs
{
    /// <summary>
    /// Asks for the firmware image (a file name on the DC) and the page size of an upgrade.
    /// </summary>
    public class PRIME_FirmwareFlash : Form
    {
        protected TextBox textBox_Filename;
        protected TextBox textBox_PageSize;
        protected Button button_OK;
        protected Button button_Cancel;

        /// <summary>
        /// Set only by a successful ReadFields, so it is null, and PageSize is 0, until then.
        /// </summary>
        public string Filename { get; private set; }
        public ushort PageSize { get; private set; }

        public PRIME_FirmwareFlash()
        {
            this.textBox_Filename = AddRow("Firmware file:", 12);
            this.textBox_PageSize = AddRow("Page size:", 38);
            this.textBox_PageSize.Text = "128";
            this.button_OK = new Button();
            this.button_OK.Name = "button_OK";
            this.button_OK.Text = "OK";
            this.button_OK.Click += new EventHandler(this.button_OK_Click);
            this.button_Cancel = new Button();
            this.button_Cancel.DialogResult = DialogResult.Cancel;
            this.button_Cancel.Text = "Cancel";
            this.AcceptButton = this.button_OK;
            this.CancelButton = this.button_Cancel;
            this.Controls.AddRange(new Control[] { this.button_OK, this.button_Cancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Firmware Upgrade";
            // Must run after both buttons are created, because it sets their locations.
            PlaceButtons(70);
        }

        /// <summary>
        /// Adds a label 3 pixels below top so it lines up with the text box beside it, then returns
        /// the box for the caller to keep.
        /// </summary>
        protected TextBox AddRow(string caption, int top)
        {
            Label label = new Label();
            label.Location = new System.Drawing.Point(12, top + 3);
            label.AutoSize = true;
            label.Text = caption;
            TextBox textBox = new TextBox();
            textBox.Location = new System.Drawing.Point(105, top);
            textBox.Size = new System.Drawing.Size(180, 20);
            this.Controls.AddRange(new Control[] { label, textBox });
            return textBox;
        }

        protected void PlaceButtons(int top)
        {
            this.button_OK.Location = new System.Drawing.Point(80, top);
            this.button_Cancel.Location = new System.Drawing.Point(165, top);
            // The window ends 35 pixels below the button row, so a top of 70 gives a client height
            // of 105.
            this.ClientSize = new System.Drawing.Size(300, top + 35);
        }

        protected virtual bool ReadFields()
        {
            ushort pageSize;
            // Rejects an empty file name, text that is not a 16-bit unsigned number, and 0, which
            // leaves page sizes 1-65535.
            if (textBox_Filename.Text.Trim().Length == 0 || !ushort.TryParse(textBox_PageSize.Text.Trim(), out pageSize) || pageSize == 0)
            {
                MessageBox.Show(this, "Enter a file name and a page size from 1 to 65535", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            Filename = textBox_Filename.Text.Trim();
            PageSize = pageSize;
            return true;
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            if (ReadFields())
            {
                DialogResult = DialogResult.OK;
            }
        }
    }
}
