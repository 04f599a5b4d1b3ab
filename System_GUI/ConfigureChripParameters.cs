/*
 * Edits the four chirp fields the channel analyzer transmits with. Opening the dialog copies the
 * static last-sent parameters into four number boxes. Send builds a new Set_Analyzer_TX_Parameters
 * from the boxes, queues it on the main window's send queue and closes the dialog, so the next
 * dialog opens with those values.
 */
using System;
using System.Windows.Forms;

using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;

namespace System_GUI
{
    /// <summary>
    /// The chirp the channel analyzer sends: its length, first and last tone and transmit level,
    /// sent as Set_Analyzer_TX_Parameters.
    /// </summary>
    public class ConfigureChripParameters : ApplicationForm
    {
        /// <summary>
        /// The parameters last sent, as the window's initialization sends them at first.
        /// </summary>
        private static Set_Analyzer_TX_Parameters _Sent = new Set_Analyzer_TX_Parameters() { ChirpLength = 512, ToneStart = 86, ToneEnd = 182, TX_Level = 16 };

        /// <summary>
        /// Each box is capped at ushort.MaxValue and keeps NumericUpDown's default minimum of zero
        /// and zero decimal places, so the ushort casts in button_Send_Click always fit.
        /// </summary>
        private NumericUpDown numericUpDown_ChirpLength = new NumericUpDown() { Maximum = ushort.MaxValue };
        private NumericUpDown numericUpDown_ToneStart = new NumericUpDown() { Maximum = ushort.MaxValue };
        private NumericUpDown numericUpDown_ToneEnd = new NumericUpDown() { Maximum = ushort.MaxValue };
        private NumericUpDown numericUpDown_TX_Level = new NumericUpDown() { Maximum = ushort.MaxValue };

        public ConfigureChripParameters()
        {
            Text = "Chirp Parameters";
            numericUpDown_ChirpLength.Value = _Sent.ChirpLength;
            numericUpDown_ToneStart.Value = _Sent.ToneStart;
            numericUpDown_ToneEnd.Value = _Sent.ToneEnd;
            numericUpDown_TX_Level.Value = _Sent.TX_Level;
            // AddRows reads its arguments in pairs, so each label string must come just before its
            // control.
            Configure_RX_Parameters.AddRows(this, button_Send_Click, "Chirp Length", numericUpDown_ChirpLength,
                "Tone Start", numericUpDown_ToneStart, "Tone End", numericUpDown_ToneEnd, "TX Level", numericUpDown_TX_Level);
        }

        private void button_Send_Click(object sender, EventArgs e)
        {
            // A new object on each send, so the message queued by an earlier send is not altered
            // by this one.
            _Sent = new Set_Analyzer_TX_Parameters();
            _Sent.ChirpLength = (ushort)numericUpDown_ChirpLength.Value;
            _Sent.ToneStart = (ushort)numericUpDown_ToneStart.Value;
            _Sent.ToneEnd = (ushort)numericUpDown_ToneEnd.Value;
            _Sent.TX_Level = (ushort)numericUpDown_TX_Level.Value;
            Basic.BasicForm._sendQueue.QueueMessage(_Sent);
            Close();
        }
    }
}
