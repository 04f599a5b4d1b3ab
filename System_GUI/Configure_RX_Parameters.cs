using System;
using System.Windows.Forms;

using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;

namespace System_GUI
{
    /// <summary>
    /// The channel analyzer's signal capture parameters: the receiver's AGC, gain and capture mode,
    /// sent as Set_Analyzer_RX_Parameters, and the file the raw capture frames are appended to
    /// (ChannelAnalyzer.Filename; empty for none).
    /// </summary>
    public class Configure_RX_Parameters : ApplicationForm
    {
        /// <summary>
        /// The capture file, kept from one dialog to the next.
        /// </summary>
        public static string Filename;

        /// <summary>
        /// The window whose capture file is set (else the window that owns the dialog).
        /// </summary>
        public ChannelAnalyzer _Parent;

        /// <summary>
        /// The parameters last sent, as the window's initialization sends them at first.
        /// </summary>
        private static Set_Analyzer_RX_Parameters _Sent = new Set_Analyzer_RX_Parameters() { AGC = AGC.Off, GainValue = 0, CaptureMode = Analzer_Capture_Mode.Once };

        private ComboBox comboBox_AGC = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private NumericUpDown numericUpDown_Gain = new NumericUpDown() { Maximum = byte.MaxValue };
        private ComboBox comboBox_CaptureMode = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList };
        private TextBox textBox_File = new TextBox() { Width = 200 };

        public Configure_RX_Parameters()
        {
            Text = "Signal Capture Parameters";
            // By index, as AGC's values have several names
            comboBox_AGC.Items.AddRange(new object[] { "Off", "On" });
            comboBox_AGC.SelectedIndex = (int)_Sent.AGC;
            numericUpDown_Gain.Value = _Sent.GainValue;
            comboBox_CaptureMode.Items.AddRange(new object[] { Analzer_Capture_Mode.Once, Analzer_Capture_Mode.Continuous });
            comboBox_CaptureMode.SelectedItem = _Sent.CaptureMode;
            textBox_File.Text = Filename;
            Button button_Browse = new Button() { Text = "Browse..." };
            button_Browse.Click += button_Browse_Click;
            AddRows(this, button_Send_Click, "AGC", comboBox_AGC, "Gain", numericUpDown_Gain, "Capture Mode", comboBox_CaptureMode,
                "Capture File", textBox_File, "", button_Browse);
        }

        /// <summary>
        /// Lays out the dialog: a label (or nothing) and a control on each row, then Send and Close.
        /// </summary>
        internal static void AddRows(Form form, EventHandler send, params object[] labelsAndControls)
        {
            TableLayoutPanel table = new TableLayoutPanel() { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
            for (int i = 0; i < labelsAndControls.Length; i += 2)
            {
                table.Controls.Add(new Label() { Text = (string)labelsAndControls[i], AutoSize = true, Anchor = AnchorStyles.Left });
                table.Controls.Add((Control)labelsAndControls[i + 1]);
            }
            Button button_Send = new Button() { Text = "Send", Enabled = (send != null) };
            Button button_Close = new Button() { Text = "Close", DialogResult = DialogResult.Cancel };
            button_Send.Click += send;
            button_Close.Click += (sender, e) => form.Close();
            table.Controls.Add(button_Send);
            table.Controls.Add(button_Close);
            form.Controls.Add(table);
            form.AcceptButton = button_Send;
            form.CancelButton = button_Close;
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.StartPosition = FormStartPosition.CenterParent;
        }

        private void button_Browse_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog() { DefaultExt = "bin", Filter = "Channel Analyzer files|*.bin|All files|*.*", OverwritePrompt = false })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBox_File.Text = dialog.FileName;
                }
            }
        }

        private void button_Send_Click(object sender, EventArgs e)
        {
            _Sent = new Set_Analyzer_RX_Parameters();
            _Sent.AGC = (AGC)comboBox_AGC.SelectedIndex;
            _Sent.GainValue = (byte)numericUpDown_Gain.Value;
            _Sent.CaptureMode = (Analzer_Capture_Mode)comboBox_CaptureMode.SelectedItem;
            Basic.BasicForm._sendQueue.QueueMessage(_Sent);

            Filename = textBox_File.Text;
            ChannelAnalyzer parent = _Parent ?? Owner as ChannelAnalyzer;
            if (parent != null)
            {
                parent.Filename = Filename;
            }
            Close();
        }
    }
}
