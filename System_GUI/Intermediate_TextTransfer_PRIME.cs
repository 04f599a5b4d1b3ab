using System;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using User_Messages;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using static System_GUI.Basic;
using ApplicationSuiteLibrary;

namespace System_GUI
{
    /// <summary>
    /// This class handles the form displays for the Intermediate Text Transfer Form.
    /// It will handle the display of transmission and receive commands, as well as all
    /// transmit/receive commands
    /// </summary>
    public class Intermediate_TextTransfer_PRIME : ApplicationForm
    {
        protected Form _parentForm;
        protected RichTextBox richTextBox_Received;
        protected TextBox textBox_ToSend;
        protected Button button_SendMessage;
        protected Button button_Close;
        protected Label label_SourceAddress;
        protected Label label_Destination;
        protected TextBox textBox_SourecAddress;
        protected TextBox textBox_DestinationAddress;

        public bool FormShown { get; set; }
        protected Font _textFont = new Font("Arial", 10, FontStyle.Bold);

        /// <summary>
        /// Sets up the Intermediate Text Transfer Form for PRIME or G3-PLC. Sets up the colors for the
        /// displayed message, as well as setting up the displays for Transmit and Receive. This class handles
        /// the forms, as well as the transmission/receiving of messages.
        /// </summary>
        /// <param name="form">The parent form for the intermediate text form.</param>
        public Intermediate_TextTransfer_PRIME(Form form)
        {
            _parentForm = form;
            InitializeComponent();

            //if we are running the stand alone test, there will be no comm sessions, the port title should not be added.
            if (BasicForm._currentSerialPort == null)
            {
                Text += string.Format(" - No serial port available");
            }
            else
            {
                //append the serial port name onto the title bar.
                Text += string.Format(" - {0}", BasicForm._currentSerialPort.PortName);
            }
            // FormShown goes true on Shown and back to false on FormClosed, so it tracks whether
            // the window is currently open.
            FormShown = false;

            Shown += IntermediateTextTransfer_Shown;
            FormClosed += IntermediateTextTransfer_FormClosed;

            textBox_ToSend.Focus();
            // Both address boxes start hidden with a default of 0xFFFFFFFF and are only validated
            // as numbers here.
            ValidateNumericTextBox(textBox_SourecAddress, true);
            ValidateNumericTextBox(textBox_DestinationAddress, true);
        }

        //after the form is closed, reset the form that was opened to false.
        private void IntermediateTextTransfer_FormClosed(object sender, FormClosedEventArgs e)
        {
            FormShown = false;
        }

        //after the form has been shown, set the form that was open to true.
        private void IntermediateTextTransfer_Shown(object sender, EventArgs e)
        {
            FormShown = true;
        }

        /// <summary>
        /// Sets up the messages to send and then sends the message.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void button_SendMessage_Click(object sender, EventArgs e)
        {
            SendTextMessage();
        }

        /// <summary>
        /// Creates the thread for sending a PRIME text message. This thread will attempt to
        /// send the message 3 times before quitting.
        /// </summary>
        protected virtual void SendTextMessage()
        {
            if(textBox_ToSend.Text.Length > 0)
            {
                string displayMessage = string.Format("Sent: {0} - {1}", DateTime.Now.ToShortTimeString(), textBox_ToSend.Text);
                DisplayMessage(displayMessage);

                PRIME_Text_Message tm = new PRIME_Text_Message();
                // The id counter is static, so ids keep increasing across every text form, PRIME
                // and G3 alike.
                tm.MessageId = _messageId++;
                tm.MessageSubtype = MessageSubtype.Normal;
                tm.MessageType = User_Messages.MessageType.IntermediateText;
                tm.Text = textBox_ToSend.Text;
                Thread textThread = new Thread(() => SendMessage(tm, typeof(Data_Transfer_Confirm_PRIME), typeof(Data_Transfer_Indication_PRIME)))
                {
                    Name = "Send Text Message Thread",
                    IsBackground = true
                };

                textThread.Start();
                // The box is cleared at once, because the thread already holds its own copy of the
                // text in the message.
                textBox_ToSend.Text = "";
            }
        }

        /// <summary>
        /// Sends a text message and waits for an indication.
        /// </summary>
        /// <param name="msg">The message to be sent.</param>
        /// <param name="confirmType">The confirm type.</param>
        /// <param name="indicationType">The indication message type.</param>
        protected virtual void SendMessage(iBaseMessage msg, Type confirmType, Type indicationType)
        {
            // Used for Data_Transfer_Indication Text Message, should only receive ACK (no response)
            bool bSuccess = false;
            string errorMessage = null;

            for (int i = 0; !bSuccess && i < 3; ++i)
            {
                BasicForm._sendQueue.QueueMessage(msg);
                bSuccess = true;

                if (bSuccess)
                {
                    try
                    {
                        // Only MessageTimeOutException is caught; any other exception ends the
                        // thread without showing a message box.
                        BasicForm.WaitForResponse(msg.Id, indicationType);
                        bSuccess = true;
                    }
                    catch (MessageTimeOutException)
                    {
                        bSuccess = false;
                        errorMessage = "Did not receive an ACK from the connect PLC.\r\nThe message was not sent.";
                    }
                }
            }

            // The error box is shown only after all three attempts have timed out, and
            // errorMessage holds the text from the last timeout.
            if (!bSuccess)
            {
                DisplayMessageBox(errorMessage, "Message not sent", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        protected static uint _messageId = 0;
        private delegate void DisplayMessageDelegate(string text);

        /// <summary>
        /// Displays a message in the control window.
        /// </summary>
        /// <param name="text"></param>
        protected void DisplayMessage(string text)
        {
            // Sending and receiving both call this from worker threads, so the text is appended on
            // the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new DisplayMessageDelegate(DisplayMessage), text);
            }
            else
            {
                // The form will close sometimes if this visible is not here.
                Visible = true;
                
                richTextBox_Received.SelectionStart = richTextBox_Received.TextLength;
                richTextBox_Received.SelectionLength = 0;
                // Lines containing "Sent:" are red and all others blue, so received text that
                // contains "Sent:" is also shown red.
                if (text.Contains("Sent:"))
                {
                    richTextBox_Received.SelectionColor = Color.Red;
                }
                else 
                {
                    richTextBox_Received.SelectionColor = Color.Blue;
                }
                richTextBox_Received.SelectionFont = _textFont; 
                // Appending through SelectedText makes the colour and font set just above apply to
                // the new line only.
                richTextBox_Received.SelectedText += text + "\r\n";
            }
        }

        /// <summary>
        /// Using the synchronous path of a message, we check to see if
        /// the message fits the filter of an ACK.
        /// If this is an Ack (the message should be one), we create
        /// a new message and acknowledge the modem.  We then
        /// pass up the message from the dongle to this class, so
        /// that the text can be displayed in the control/debug window.
        /// </summary>
        /// <param name="msg">The text message that we received.</param>
        public void ReceiveTextMessage(iDataTransfer msg)
        {
            if (msg.MessageType == User_Messages.MessageType.IntermediateText)
            {
                if(msg.MessageSubtype == MessageSubtype.Normal)
                {
                    // receiving a text message, must create an Ack and send it back to the dongle.
                    iDataTransfer ack = msg.MakeAck();
                    BasicForm._sendQueue.QueueMessage(ack as iBaseMessage);


                    //send all the text up the line of control, pass the message from the dongle to this
                    //class, so that the text can be displayed
                    string displayMessage = string.Format("Rcv: {0} - {1}", DateTime.Now.ToShortTimeString(), msg.Text);
                    DisplayMessage(displayMessage);
                }
            }
        }

        protected void button_Close_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Designer Stuff

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// This sets up the Intermediate Text Transfer Form for PRIME RF Text Transfer responses.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Intermediate_TextTransfer_PRIME));
            this.richTextBox_Received = new System.Windows.Forms.RichTextBox();
            this.textBox_ToSend = new System.Windows.Forms.TextBox();
            this.button_SendMessage = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.label_SourceAddress = new System.Windows.Forms.Label();
            this.label_Destination = new System.Windows.Forms.Label();
            this.textBox_SourecAddress = new System.Windows.Forms.TextBox();
            this.textBox_DestinationAddress = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // richTextBox_Received
            // 
            this.richTextBox_Received.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBox_Received.BackColor = System.Drawing.Color.White;
            this.richTextBox_Received.Location = new System.Drawing.Point(12, 8);
            this.richTextBox_Received.Name = "richTextBox_Received";
            this.richTextBox_Received.ReadOnly = true;
            this.richTextBox_Received.Size = new System.Drawing.Size(334, 296);
            this.richTextBox_Received.TabIndex = 0;
            this.richTextBox_Received.TabStop = false;
            this.richTextBox_Received.Text = "";
            // 
            // textBox_ToSend
            // 
            this.textBox_ToSend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_ToSend.Location = new System.Drawing.Point(12, 310);
            this.textBox_ToSend.Multiline = true;
            this.textBox_ToSend.Name = "textBox_ToSend";
            this.textBox_ToSend.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_ToSend.Size = new System.Drawing.Size(334, 70);
            this.textBox_ToSend.TabIndex = 1;
            // 
            // button_SendMessage
            // 
            this.button_SendMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_SendMessage.Location = new System.Drawing.Point(12, 420);
            this.button_SendMessage.Name = "button_SendMessage";
            this.button_SendMessage.Size = new System.Drawing.Size(130, 36);
            this.button_SendMessage.TabIndex = 2;
            this.button_SendMessage.Text = "Send Message";
            this.button_SendMessage.UseVisualStyleBackColor = true;
            this.button_SendMessage.Click += new System.EventHandler(this.button_SendMessage_Click);
            // 
            // button_Close
            // 
            this.button_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Close.Location = new System.Drawing.Point(216, 419);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(130, 36);
            this.button_Close.TabIndex = 3;
            this.button_Close.Text = "Close";
            this.button_Close.UseVisualStyleBackColor = true;
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // label_SourceAddress
            // 
            this.label_SourceAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label_SourceAddress.AutoSize = true;
            this.label_SourceAddress.Location = new System.Drawing.Point(11, 396);
            this.label_SourceAddress.Name = "label_SourceAddress";
            this.label_SourceAddress.Size = new System.Drawing.Size(82, 13);
            this.label_SourceAddress.TabIndex = 4;
            this.label_SourceAddress.Text = "Source Address";
            this.label_SourceAddress.Visible = false;
            // 
            // label_Destination
            // 
            this.label_Destination.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label_Destination.AutoSize = true;
            this.label_Destination.Location = new System.Drawing.Point(175, 396);
            this.label_Destination.Name = "label_Destination";
            this.label_Destination.Size = new System.Drawing.Size(101, 13);
            this.label_Destination.TabIndex = 5;
            this.label_Destination.Text = "Destination Address";
            this.label_Destination.Visible = false;
            // 
            // textBox_SourecAddress
            // 
            this.textBox_SourecAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBox_SourecAddress.Location = new System.Drawing.Point(95, 392);
            this.textBox_SourecAddress.Name = "textBox_SourecAddress";
            this.textBox_SourecAddress.Size = new System.Drawing.Size(70, 20);
            this.textBox_SourecAddress.TabIndex = 6;
            this.textBox_SourecAddress.Text = "0xFFFFFFFF";
            this.textBox_SourecAddress.Visible = false;
            // 
            // textBox_DestinationAddress
            // 
            this.textBox_DestinationAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_DestinationAddress.Location = new System.Drawing.Point(276, 392);
            this.textBox_DestinationAddress.Name = "textBox_DestinationAddress";
            this.textBox_DestinationAddress.Size = new System.Drawing.Size(70, 20);
            this.textBox_DestinationAddress.TabIndex = 7;
            this.textBox_DestinationAddress.Text = "0xFFFFFFFF";
            this.textBox_DestinationAddress.Visible = false;
            // 
            // Intermediate_TextTransfer_PRIME
            // 
            this.AcceptButton = this.button_SendMessage;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.button_Close;
            this.ClientSize = new System.Drawing.Size(358, 466);
            this.Controls.Add(this.textBox_DestinationAddress);
            this.Controls.Add(this.textBox_SourecAddress);
            this.Controls.Add(this.label_Destination);
            this.Controls.Add(this.label_SourceAddress);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.button_SendMessage);
            this.Controls.Add(this.textBox_ToSend);
            this.Controls.Add(this.richTextBox_Received);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Intermediate_TextTransfer_PRIME";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Intermediate Text Transfer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
