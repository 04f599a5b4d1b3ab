/*
 * Hand-built form that tests the first step of a firmware flash. Go starts a background thread
 * that sends a Firmware_Flash with packet number BOF and a fixed file size through BasicForm's
 * send queue. It repeats up to a user-set count, with an optional delay between sends. It can also
 * wait for acknowledgements and for an erase to finish. The text boxes and checkbox write into
 * fields that the thread reads, and Stop aborts the thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using static System_GUI.Basic;
using PLC_Host_Message_Library;
using ApplicationSuiteLibrary;

namespace User_Scripts.UserScriptDialogs
{
    public class TestFlashDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.TextBox textBox_Delay;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox_NumberRequests;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button button_Go;
        private System.Windows.Forms.Button button1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.textBox_Delay = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_NumberRequests = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.button_Go = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(13, 13);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.checkBox1.Size = new System.Drawing.Size(85, 17);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = "Wait for Ack";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // textBox_Delay
            // 
            this.textBox_Delay.Location = new System.Drawing.Point(177, 39);
            this.textBox_Delay.Name = "textBox_Delay";
            this.textBox_Delay.Size = new System.Drawing.Size(52, 20);
            this.textBox_Delay.TabIndex = 1;
            this.textBox_Delay.TextChanged += new System.EventHandler(this.textBox_Delay_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(143, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Delay between requests (ms)";
            // 
            // textBox_NumberRequests
            // 
            this.textBox_NumberRequests.Location = new System.Drawing.Point(177, 66);
            this.textBox_NumberRequests.Name = "textBox_NumberRequests";
            this.textBox_NumberRequests.Size = new System.Drawing.Size(52, 20);
            this.textBox_NumberRequests.TabIndex = 3;
            this.textBox_NumberRequests.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 72);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(156, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Number of requests (0 = infinite)";
            // 
            // button_Go
            // 
            this.button_Go.BackColor = System.Drawing.Color.Green;
            this.button_Go.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button_Go.ForeColor = System.Drawing.Color.White;
            this.button_Go.Location = new System.Drawing.Point(19, 111);
            this.button_Go.Name = "button_Go";
            this.button_Go.Size = new System.Drawing.Size(75, 23);
            this.button_Go.TabIndex = 5;
            this.button_Go.Text = "GO";
            this.button_Go.UseVisualStyleBackColor = false;
            this.button_Go.Click += new System.EventHandler(this.button_Go_Click);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.ForeColor = System.Drawing.Color.White;
            this.button1.Location = new System.Drawing.Point(154, 111);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 6;
            this.button1.Text = "Stop";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // TestFlashDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(246, 146);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button_Go);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox_NumberRequests);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_Delay);
            this.Controls.Add(this.checkBox1);
            this.Name = "TestFlashDialog";
            this.Text = "Test Firmware Flash";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Packet-number values. The test sends only BOF and compares a reply's packet number with
        /// Min.
        /// </summary>
        private enum FlashStatus
        {
            BOF = 0,
            Min = 1,
            Max = 65533,
            EOF = 65534,
            Abort = 65535
        }

        private Thread _testFlashThread;
        private bool _waitForAck = false;
        private uint _delay = 0;
        /// <summary>
        /// With the default of 2, SendMessageWithRetry can send three times, because its loop runs
        /// while the attempt count is at most this value.
        /// </summary>
        private uint _numberOfRequests = 2;

        public TestFlashDialog()
        {
            InitializeComponent();

            // Appends the open serial port's name to the title.
            Text += String.Format(" - {0}", BasicForm._currentSerialPort.PortName);

            // Setting the boxes fires their TextChanged handlers, which parse the same values back
            // into the fields.
            this.textBox_Delay.Text = this._delay.ToString();
            this.textBox_NumberRequests.Text = this._numberOfRequests.ToString();
            this.checkBox1.Checked = this._waitForAck;
        }

        private void textBox_Delay_TextChanged(object sender, EventArgs e)
        {
            this._delay = 0;
            if (this.textBox_Delay.Text.Length > 0)
            {
                // Non-numeric, negative or out-of-range text sets the delay to 0.
                // Clearing the box sets the delay to 0.
                UInt32.TryParse(this.textBox_Delay.Text, out this._delay);
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            _waitForAck = checkBox1.Checked;
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Same reset-then-parse as the delay box. Empty or unparsable text gives 0, and the
            // loop then sends once.
            this._numberOfRequests = 0;
            if (this.textBox_NumberRequests.Text.Length > 0)
            {
                UInt32.TryParse(this.textBox_NumberRequests.Text, out _numberOfRequests);
            }
        }

        private void button_Go_Click(object sender, EventArgs e)
        {
            // Each click starts a new thread. Only the latest is kept in the field, so Stop
            // reaches only that one.
            _testFlashThread = new Thread(TestFlash);
            _testFlashThread.Name = "Test Firmware Flash";
            _testFlashThread.IsBackground = true;
            _testFlashThread.Start();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Nothing to stop if Go was never pressed.
            if (_testFlashThread != null)
            {
                _testFlashThread.Abort();
            }
        }

        //
        // Test Flash Thread
        //
        private void TestFlash() {
            try
            {
                //
                // Send Firmware Flash Erase.
                //
                Firmware_Flash ff = new Firmware_Flash();
                ff.PacketNumber = (ushort)FlashStatus.BOF;
                // Fixed size for the test. No file is read.
                ff.FileSize = 200000;

                Firmware_Flash_Reply ffReply = SendMessageWithRetry(ff);
                // No reply is read when Wait for Ack is off, so the result is null. A null result
                // or any status other than OK becomes an abort exception, which the catch below
                // reports.
                if (ffReply == null || ffReply.Status != Firmware_Flash_Reply.FirmwareStatus.OK)
                {
                    throw new FirmwareFlashDialog.AbortFlashException(ffReply, "Flash Failed:");
                }
            }
            catch (Exception e)
            {
                // Shown from the worker thread with no owner window.
                MessageBox.Show("Thread terminated: " + e.Message);
            }
        }

        private Firmware_Flash_Reply SendMessageWithRetry(Firmware_Flash ff)
        {
            int retryAttempt = 0;
            // Set only once the erase wait finishes, and it ends the send loop early.
            bool eraseComplete = false;
            Firmware_Flash_Reply ffReply = null;
            //
            // Send up to the configured number of requests, if we fail throw an exception.
            //
            while (retryAttempt <= this._numberOfRequests && !eraseComplete)
            {
                try {
                    BasicForm._sendQueue.QueueMessage(ff);
                    if (_waitForAck) {
                        // Waits for a reply that matches the sent header id and type.
                        iBaseMessage resp = BasicForm.WaitForResponse(ff.Header.Id, typeof(Firmware_Flash_Reply), PLC_Message_Library.Origin.HOST);
                        ffReply = resp as Firmware_Flash_Reply;
                        // Only an erase-in-progress reply with packet number Min starts the erase
                        // wait. Any other reply falls through, and the loop sends again until the
                        // count runs out, then returns the last reply.
                        if (ffReply.Status == Firmware_Flash_Reply.FirmwareStatus.EraseInProgress && ffReply.PacketNumber == (uint)FlashStatus.Min)
                        {
                            //
                            // Wait for erase to Complete.
                            //
                            do
                            {
                                // Wait for 30 seconds, if we do not get the Ack throw an exception.
                                try
                                {
                                    // Each further reply gets up to 30000 ms. Replies are read
                                    // until one reports EraseComplete.
                                    resp = BasicForm.WaitForResponse(ff.Header.Id, typeof(Firmware_Flash_Reply), PLC_Message_Library.Origin.HOST, 30000);
                                }
                                catch (MessageTimeOutException)
                                {
                                    // A timeout during the erase wait ends the test at once and is
                                    // not counted as a retry.
                                    throw new FirmwareFlashDialog.AbortFlashException("Timeout waiting for erase to complete, longer than 30 seconds");
                                }
                                ffReply = resp as Firmware_Flash_Reply;
                            }
                            while (ffReply.Status != Firmware_Flash_Reply.FirmwareStatus.EraseComplete);
                            eraseComplete = true;
                        }
                    }
                    // Counts a completed send. The delay applies only on this path, not after a
                    // timeout.
                    retryAttempt++;
                    if (_delay != 0)
                    {
                        Thread.Sleep((int)_delay);
                    }
                }
                catch (MessageTimeOutException)
                {
                    BasicForm.DisplayStatus(BasicForm._logStatus,"Message time out, Retry Attemp " + retryAttempt.ToString());
                    // Timeouts also count as attempts, and exceeding the limit aborts instead of
                    // returning. With a limit of 2, the third timeout in a row brings retryAttempt
                    // to 3 and throws.
                    retryAttempt++;
                    if (retryAttempt > _numberOfRequests)
                    {
                        throw new FirmwareFlashDialog.AbortFlashException("Flash Aborting - Msg retries exceeded");
                    }
                }
            }
            return ffReply;
        }
    }
}
