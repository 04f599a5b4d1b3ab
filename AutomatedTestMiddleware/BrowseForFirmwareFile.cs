/*
 * A small modal dialog: a file picker filtered to firmware files above two buttons, each of which
 * closes the dialog with its own DialogResult; the caller then reads Filename.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ApplicationSuiteLibrary;

namespace AutomatedTestMiddleware
{
    /// <summary>
    /// Asks for the firmware file (.sbin or .srec) that Firmware Flash sends to the checked modems.
    /// </summary>
    public class BrowseForFirmwareFile : ApplicationForm
    {
        private FileBrowseControl fileBrowseControl;

        public BrowseForFirmwareFile()
        {
            Text = "Firmware File";
            ClientSize = new Size(400, 80);
            fileBrowseControl = new FileBrowseControl() { Name = "fileBrowseControl", Location = new Point(8, 4), Width = 384 };
            fileBrowseControl.Title = "Firmware File";
            // The first filter pair is selected by default; the second lets any file be chosen.
            fileBrowseControl.Filter = "Firmware (*.sbin;*.srec)|*.sbin;*.srec|All files (*.*)|*.*";
            Button ok = new Button() { Name = "button_OK", Text = "Flash", DialogResult = DialogResult.OK, Location = new Point(232, 48) };
            Button cancel = new Button() { Name = "button_Cancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(316, 48) };
            Controls.AddRange(new Control[] { fileBrowseControl, ok, cancel });
            // Enter presses Flash and Escape presses Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Filename
        {
            // Read this only after ShowDialog returns OK; the property itself does not check how
            // the dialog was closed.
            get { return fileBrowseControl.FileName; }
        }
    }
}
