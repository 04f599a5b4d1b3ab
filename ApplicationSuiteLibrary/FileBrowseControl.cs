/*
 * A file-picker control that pairs a text box with a browse button. FileName reads and writes the
 * text box, while Title and Filter pass straight through to the open-file dialog. Clicking the
 * button shows that dialog, owned by this control, and copies the chosen path into the text box.
 */
using System;
using System.Windows.Forms;

namespace ApplicationSuiteLibrary
{
	public partial class FileBrowseControl : UserControl
	{
		public FileBrowseControl()
		{
			InitializeComponent();
		}

        public string FileName
        {
            get
            {
                return textBox_FileName.Text;
            }
            set
            {
                textBox_FileName.Text = value;
            }
        }

        public string Title
        {
            get
            {
                return OpenFileDialog.Title;
            }
            set
            {
                OpenFileDialog.Title = value;
            }
        }

        public string Filter
        {
            get
            {
                return OpenFileDialog.Filter;
            }
            set
            {
                OpenFileDialog.Filter = value;
            }
        }

        private void button_Browse_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the text box and FileName unchanged.
            if (OpenFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.textBox_FileName.Text = OpenFileDialog.FileName;
            }
        }
	}
}
