using System;
using System.Drawing;
using System.Windows.Forms;
using ApplicationSuiteLibrary;

namespace AutomatedTestMiddleware
{
    /// <summary>
    /// Asks for the text that selects the log list's channels whose names contain it.
    /// </summary>
    public class SelectMatching : ApplicationForm
    {
        private TextBox textBox_Selector;

        public SelectMatching()
        {
            Text = "Select Matching";
            ClientSize = new Size(260, 64);
            textBox_Selector = new TextBox() { Name = "textBox_Selector", Location = new Point(8, 8), Width = 244 };
            Button ok = new Button() { Name = "button_OK", Text = "Select", DialogResult = DialogResult.OK, Location = new Point(92, 34) };
            Button cancel = new Button() { Name = "button_Cancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(176, 34) };
            Controls.AddRange(new Control[] { textBox_Selector, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Lower case, as the list compares it with the lower-cased channel names.
        /// </summary>
        public string Selector
        {
            get { return textBox_Selector.Text.ToLower(); }
        }
    }
}
