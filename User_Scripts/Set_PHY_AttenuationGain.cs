/*
 * Checks the dB text typed by the user, scales it to tenths and sends it with the chosen PGA step
 * to the PLC in one message, through the script given to the constructor. It then blocks on that
 * script until a Status_Reply for the message's Id arrives or the wait times out, and writes the
 * outcome to label_Status.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using Scripts;

namespace User_Scripts
{
    /// <summary>
    /// Sets the PLC's TX attenuation/gain (in tenths of a dB on the wire) and PGA attenuation (in
    /// -3 dB steps) with Set_PHY_AttenuationGain_TX_Parameters, and shows the status the PLC
    /// returns.
    /// </summary>
    public class Set_PHY_AttenuationGain : ApplicationForm
    {
        /// <summary>
        /// Set once by the constructor; every send and wait in the form goes through it.
        /// </summary>
        private PLC_Script _Script;

        public Set_PHY_AttenuationGain(PLC_Script script)
        {
            _Script = script;
            InitializeComponent();
        }

        private void button_Set_Click(object sender, EventArgs e)
        {
            decimal gain;
            // The range is what fits an sbyte after scaling by ten: -12.8 gives -128 and 12.7
            // gives 127.
            if (!decimal.TryParse(textBox_AttenuationGain.Text.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out gain)
                || gain < -12.8m || gain > 12.7m)
            {
                ShowMessage("The attenuation/gain must be a number of dB from -12.8 to 12.7", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            Set_PHY_AttenuationGain_TX_Parameters parameters = new Set_PHY_AttenuationGain_TX_Parameters();
            // Math.Round on a decimal rounds halves to even, so 1.25 dB is sent as 12 and 1.35 dB
            // as 14.
            parameters.Attenuation_Gain = (sbyte)Math.Round(gain * 10);
            // Index n of the list means -3n dB; the list starts at index 0 and its style lets the
            // user only pick an entry.
            parameters.PGA_Attenuation = (byte)comboBox_PGA.SelectedIndex;
            _Script.SendMessage(parameters);
            try
            {
                // Only a timeout is caught below; any other exception from the wait leaves this
                // handler.
                Status_Reply reply = (Status_Reply)_Script.WaitForResponse(parameters.Id, typeof(Status_Reply));
                label_Status.Text = "Status: " + Print.Enum(reply.Status);
            }
            catch (MessageTimeOutException)
            {
                label_Status.Text = "Status: no reply";
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label_AttenuationGain = new System.Windows.Forms.Label();
            this.textBox_AttenuationGain = new System.Windows.Forms.TextBox();
            this.label_PGA = new System.Windows.Forms.Label();
            this.comboBox_PGA = new System.Windows.Forms.ComboBox();
            this.button_Set = new System.Windows.Forms.Button();
            this.label_Status = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_AttenuationGain
            // 
            this.label_AttenuationGain.AutoSize = true;
            this.label_AttenuationGain.Location = new System.Drawing.Point(12, 15);
            this.label_AttenuationGain.Name = "label_AttenuationGain";
            this.label_AttenuationGain.Text = "Attenuation/Gain (dB)";
            // 
            // textBox_AttenuationGain
            // 
            this.textBox_AttenuationGain.Location = new System.Drawing.Point(150, 12);
            this.textBox_AttenuationGain.Name = "textBox_AttenuationGain";
            this.textBox_AttenuationGain.Size = new System.Drawing.Size(100, 20);
            this.textBox_AttenuationGain.Text = "0.0";
            // 
            // label_PGA
            // 
            this.label_PGA.AutoSize = true;
            this.label_PGA.Location = new System.Drawing.Point(12, 44);
            this.label_PGA.Name = "label_PGA";
            this.label_PGA.Text = "PGA Attenuation";
            // 
            // comboBox_PGA
            // 
            this.comboBox_PGA.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PGA.Items.AddRange(new object[] { "0 dB", "-3 dB", "-6 dB", "-9 dB", "-12 dB", "-15 dB", "-18 dB", "-21 dB" });
            this.comboBox_PGA.Location = new System.Drawing.Point(150, 41);
            this.comboBox_PGA.Name = "comboBox_PGA";
            this.comboBox_PGA.Size = new System.Drawing.Size(100, 21);
            this.comboBox_PGA.SelectedIndex = 0;
            // 
            // button_Set
            // 
            this.button_Set.Location = new System.Drawing.Point(15, 75);
            this.button_Set.Name = "button_Set";
            this.button_Set.Size = new System.Drawing.Size(235, 25);
            this.button_Set.Text = "Set";
            this.button_Set.Click += new System.EventHandler(this.button_Set_Click);
            // 
            // label_Status
            // 
            this.label_Status.AutoSize = true;
            this.label_Status.Location = new System.Drawing.Point(12, 110);
            this.label_Status.Name = "label_Status";
            this.label_Status.Text = "Status:";
            // 
            // Set_PHY_AttenuationGain
            // 
            this.AcceptButton = this.button_Set;
            this.ClientSize = new System.Drawing.Size(265, 135);
            this.Controls.Add(this.label_AttenuationGain);
            this.Controls.Add(this.textBox_AttenuationGain);
            this.Controls.Add(this.label_PGA);
            this.Controls.Add(this.comboBox_PGA);
            this.Controls.Add(this.button_Set);
            this.Controls.Add(this.label_Status);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Set_PHY_AttenuationGain";
            this.Text = "Set TX PHY Attenuation/Gain";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label_AttenuationGain;
        private System.Windows.Forms.TextBox textBox_AttenuationGain;
        private System.Windows.Forms.Label label_PGA;
        private System.Windows.Forms.ComboBox comboBox_PGA;
        private System.Windows.Forms.Button button_Set;
        private System.Windows.Forms.Label label_Status;
    }
}
