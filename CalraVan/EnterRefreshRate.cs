/*
 * Dialog with a NumericUpDown for the node list refresh period in seconds, starting at
 * CalraVan_Form.RefreshRateSeconds. OK and Cancel close it only through their DialogResult, and
 * the dialog writes nothing back, so the caller reads RefreshRate after OK.
 */
using System;
using System.Windows.Forms;

namespace CalraVan
{
    /// <summary>
    /// Asks for the number of seconds between two node list requests.
    /// </summary>
    public class EnterRefreshRate : Form
    {
        private NumericUpDown numericUpDown_Rate;

        public int RefreshRate
        {
            // Minimum stays at its default of 0 and Maximum is 3600, so casting the decimal Value
            // to int cannot overflow.
            get { return (int)numericUpDown_Rate.Value; }
        }

        public EnterRefreshRate()
        {
            Label label = new Label();
            label.Location = new System.Drawing.Point(12, 15);
            label.AutoSize = true;
            label.Text = "Refresh rate (seconds):";
            this.numericUpDown_Rate = new NumericUpDown();
            this.numericUpDown_Rate.Location = new System.Drawing.Point(160, 12);
            // Maximum is set before Value because the Value setter throws outside Minimum and
            // Maximum, and the default Maximum is 100.
            this.numericUpDown_Rate.Maximum = 3600;
            this.numericUpDown_Rate.Name = "numericUpDown_Rate";
            this.numericUpDown_Rate.Size = new System.Drawing.Size(70, 20);
            // The stored rate is clamped into the control's range so that the Value setter cannot
            // throw. For example, 5000 shows as 3600 and -1 shows as 0.
            this.numericUpDown_Rate.Value = Math.Max(0, Math.Min(3600, CalraVan_Form.RefreshRateSeconds));
            Button button_OK = new Button();
            button_OK.DialogResult = DialogResult.OK;
            button_OK.Location = new System.Drawing.Point(55, 45);
            button_OK.Text = "OK";
            Button button_Cancel = new Button();
            button_Cancel.DialogResult = DialogResult.Cancel;
            button_Cancel.Location = new System.Drawing.Point(140, 45);
            button_Cancel.Text = "Cancel";
            this.AcceptButton = button_OK;
            this.CancelButton = button_Cancel;
            this.ClientSize = new System.Drawing.Size(245, 80);
            this.Controls.AddRange(new Control[] { label, this.numericUpDown_Rate, button_OK, button_Cancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Change Refresh Rate";
        }
    }
}
