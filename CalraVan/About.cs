/*
 * Builds a fixed-size About dialog in code: a two-line label with the product name and the version
 * passed in, and an OK button that closes it.
 */
using System.Windows.Forms;

namespace CalraVan
{
    /// <summary>
    /// Shows the name and version of the DC manager.
    /// </summary>
    public class About : Form
    {
        public About(string version)
        {
            Label label = new Label();
            label.Location = new System.Drawing.Point(12, 12);
            label.AutoSize = true;
            // The version is inserted as given; a null version leaves the second line reading just
            // "Version ".
            label.Text = string.Format("DC Manager\r\nVersion {0}", version);
            Button button_OK = new Button();
            button_OK.DialogResult = DialogResult.OK;
            button_OK.Location = new System.Drawing.Point(80, 50);
            button_OK.Text = "OK";
            // OK carries DialogResult.OK, so clicking it or pressing Enter closes the dialog
            // without a handler.
            this.AcceptButton = button_OK;
            this.ClientSize = new System.Drawing.Size(240, 85);
            this.Controls.AddRange(new Control[] { label, button_OK });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About";
        }
    }
}
