/*
 * Runs text messaging over the PLC link, using one outgoing message object whose timer tracks
 * delivery. SendText fills that object, starts its timer, disables the sending button and queues
 * the message. The receive-queue handler turns incoming messages into text messages through
 * GetIndicationMsg. It then shows and acknowledges received text, re-enables sending when an
 * acknowledgement arrives, or resends on request until ResendCount reaches 3. If the timer elapses
 * first, the failure is logged and shown in a message box. A device-type change replaces the
 * message object and resets the shared Data_Transfer mode that incoming messages are checked
 * against.
 */
namespace System_GUI
{
    #region References

    using ApplicationSuiteLibrary;

    using static System_GUI.Basic;

    using PLC_Host_Message_Library;

    using PLC_Message_Library;

    using System.Text;
    using System.Timers;
    using System.Windows.Forms;

    using User_Messages;

    #endregion

    public class TextMonitor
    {
        #region Delegates

        /// <summary>
        /// Used with BeginInvoke to run Enable on the thread that owns the send button.
        /// </summary>
        public delegate void EnableDelegate(bool enable);

        #endregion

        #region Fields

        /// <summary>
        ///     The send and receive queues
        /// </summary>
        private readonly MessageQueue _sendQueue;
        private MessageQueue _receiveQueue;
        /// <summary>
        /// _logQueue receives status and error lines; _textQueue receives each incoming text
        /// prefixed with Rec:.
        /// </summary>
        private StringQueue  _logQueue, _textQueue;


        /// <summary>
        ///     The send button
        /// </summary>
        private Button _sendButton;


        /// <summary>
        /// The outgoing message. SendText and each resend queue this same instance, and its
        /// MessageTimer is the delivery timeout. Only a device-type change replaces it.
        /// </summary>
        private iDataTransfer _textMessage;

        #endregion

        #region Properties

        private iDataTransfer TextMessage { get { return this._textMessage; } set { this._textMessage = value; } }

        #endregion

        #region Constructors and Destructors

        public TextMonitor(
            MessageQueue receiveQueue,
            MessageQueue sendQueue,
            StringQueue  logQueue,
            StringQueue  textQueue)
        {
            this._sendQueue    = sendQueue;
            this._receiveQueue = receiveQueue;
            this._logQueue     = logQueue;
            this._textQueue    = textQueue;

            // Incoming confirms, indications and acknowledgements all reach this monitor through
            // this handler.
            this._receiveQueue.MessageEventHandler += this._receiveQueue_MessageEventHandler;

            BaseMessage.DeviceTypeChanged += this.BaseMessage_DeviceTypeChanged;

            // instantiate with default message
            if (  ( BaseMessage.PLC_Type == DeviceType.TS1_G3 )
                  || ( BaseMessage.PLC_Type == DeviceType.CCO_G3 )
                  || ( BaseMessage.PLC_Type == DeviceType.STA_G3 ) )
            {
                // Three G3 types, including CCO_G3, select the G3 message and G3 mode.
                // STA_PRIME_LITE selects the LITE message, and every other type falls back to
                // PRIME. GetIndicationMsg checks incoming confirms and indications against the
                // mode set here.
                this.TextMessage                          = new G3_Text_Message();
                Data_Transfer.DataTransferMode            = DataTransferMode.G3;
            }
            else if ( BaseMessage.PLC_Type == DeviceType.STA_PRIME_LITE )
            {
                this.TextMessage                          = new LITE_Text_Message();
                Data_Transfer.DataTransferMode            = DataTransferMode.PRIME;
            }
            else
            {
                this.TextMessage                          = new PRIME_Text_Message();
                Data_Transfer.DataTransferMode            = DataTransferMode.PRIME;
            }
            // The timer handler is tied to this instance, so replacing TextMessage means moving
            // the handler, as BaseMessage_DeviceTypeChanged does.
            this.TextMessage.MessageTimer.Elapsed += this.MessageTimer_Elapsed;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Used to indicate when a text message timed-out because it wasn't received at the other end
        /// </summary>
        /// <param name="sender">ignored</param>
        /// <param name="e">ignored</param>
        private void MessageTimer_Elapsed(
            object sender, 
            ElapsedEventArgs e)
        {
            // Only a System.Timers.Timer sender is acted on; any other sender leaves the event
            // ignored.
            System.Timers.Timer t = sender as System.Timers.Timer;
            if ( null != t )
            {
                // Stopped so that, if the timer repeats, it does not raise the failure again.
                t.Stop();
                // Sending is re-enabled so the user can try again after the timeout.
                this.Enable(true);
                string portName = BasicForm.SerialPortName;
                // The undelivered text is read from the current TextMessage and shown in quotes in
                // the dialog, headed by the serial port name.
                string textString = this.TextMessage.Text;
                StringBuilder message = new StringBuilder(256);
                message.Append(portName);
                message.AppendLine(": The text message was not delivered:");
                message.AppendLine("");
                message.AppendLine("\"" + textString + "\"");
                string caption = "Failed Text Message from " + portName;
                this._logQueue.QueueMessage("Text message was not delivered");
                BasicForm.BasicMessageBox(message.ToString(), caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        /// <summary>
        /// Used to prevent sending text before we get an acknowledgement for a previous send
        /// </summary>
        /// <param name="enable">true to enable, false to disable</param>
        private void Enable(bool enable)
        {
            // _sendButton stays null until SendText is called with a Button as sender; until then
            // this does nothing.
            if ( null != this._sendButton )
            {
                if ( this._sendButton.InvokeRequired )
                {
                    // BeginInvoke queues the call on the button's thread and returns at once, so
                    // the button may change state after Enable has returned.
                    this._sendButton.BeginInvoke(new EnableDelegate(Enable), enable);
                    return;
                }
                this._sendButton.Enabled = enable;
            }
        }

        /// <summary>
        ///     Parse PLC_Host_Message types to construct and return valid User Message types
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private iDataTransfer GetIndicationMsg(iBaseMessage msg)
        {
            // Stays null for confirms, for LITE transfers that are not in Messaging mode, and for
            // any other message type. The caller treats null as nothing to handle.
            iDataTransfer dtMsg = null;

            // Each mode-mismatch exception thrown below lands in the catch, which discards it, so
            // a message of the wrong mode also yields null.
            try
            {
                if ( msg is Data_Transfer_Confirm_G3 )
                {
                    if ( Data_Transfer.DataTransferMode != DataTransferMode.G3 )
                    {
                        throw new InvalidMessageException("Received a G3 data confirm while in PRIME mode");
                    }
                    // no need to return a message here, just check that the data was sent
                    Data_Transfer_Confirm_G3 confirm = msg as Data_Transfer_Confirm_G3;
                    // A failed confirm only logs its status as hexadecimal; it does not stop the
                    // timer or re-enable sending.
                    if ( confirm.Status != StatusCode.OK )
                    {
                        this._logQueue.QueueMessage(
                            "Error Sending Text: 0x" + confirm.Status.ToString("X"));
                    }
                }
                else if ( msg is Data_Transfer_Confirm_PRIME )
                {
                    if ( Data_Transfer.DataTransferMode != DataTransferMode.PRIME )
                    {
                        throw new InvalidMessageException("Received a PRIME data confirm while in G3 mode");
                    }
                    Data_Transfer_Confirm_PRIME confirm = msg as Data_Transfer_Confirm_PRIME;
                    if ( confirm.Status != StatusCode.OK )
                    {
                        this._logQueue.QueueMessage(
                            "Error Sending Text: 0x" + confirm.Status.ToString("X"));
                    }
                }
                else if ( msg is Data_Transfer_Indication_G3 )
                {
                    if ( Data_Transfer.DataTransferMode != DataTransferMode.G3 )
                    {
                        throw new InvalidMessageException("Received a G3 data Transfer indication while in PRIME mode");
                    }
                    // An indication is wrapped in the text-indication type for its mode; the
                    // caller then looks only at the wrapper's MessageType, MessageSubtype and
                    // Text.
                    dtMsg = new G3_Text_Indication(msg as Data_Transfer_Indication_G3);
                }
                else if ( msg is Data_Transfer_Indication_PRIME )
                {
                    if ( Data_Transfer.DataTransferMode != DataTransferMode.PRIME )
                    {
                        throw new InvalidMessageException("Received a PRIME data Transfer indication while in G3 mode");
                    }
                    dtMsg = new PRIME_Text_Indication(msg as Data_Transfer_Indication_PRIME);
                }
                else if ( msg is Data_Transfer_LITE )
                {
                    // LITE transfers get no mode check here, unlike the G3 and PRIME cases.
                    Data_Transfer_LITE ldt = msg as Data_Transfer_LITE;
                    if ( PRIME_PushMode.Messaging == ldt.Mode )
                    {
                        // only texting from PRIME LITE
                        dtMsg = new LITE_Text_Message(ldt);
                    }
                }
            }
            catch
            {
            }
            return dtMsg;
        }

        /// <summary>
        /// Handle received messages
        /// </summary>
        /// <param name="msg">encapsulatd display message</param>
        private void _receiveQueue_MessageEventHandler(
            object        sender, 
            iBaseMessage msg)
        {
            // Messages that GetIndicationMsg cannot map come back as null and are dropped.
            iDataTransfer dtMsg = this.GetIndicationMsg(msg);
            if ( null != dtMsg )
            {
                // Since we are allowing texting with both G3 and PRIME we need
                // to check which mode we're in, and we know the message types
                if ( dtMsg.MessageType == UserMessageType.DataTransfer )
                {
                    // Incoming text goes to the text queue, and an acknowledgement built from it
                    // is queued. The local send button and timer are left as they are.
                    if ( dtMsg.MessageSubtype == MessageSubtype.DataTransferMessage )
                    {
                        // received a message, display it and send an ACK
                        this._textQueue.QueueMessage("Rec:\t" + dtMsg.Text);
                        iDataTransfer ack = dtMsg.MakeAck();
                        this._sendQueue.QueueMessage(ack);

                        // a remote one was sent, don't enable sending
                    }
                    else if ( dtMsg.MessageSubtype == MessageSubtype.Acknowledgement )
                    {
                        // received ack
                        this.TextMessage.ResendCount         = 0;
                        // An acknowledgement ends delivery tracking: the resend count is cleared,
                        // the timer is stopped and sending is re-enabled.
                        this.TextMessage.MessageTimer.Enabled = false;
                        this.Enable(true);
                    }
                    else if ( dtMsg.MessageSubtype == MessageSubtype.Resend )
                    {
                        // received resend
                        this.TextMessage.MessageTimer.Enabled = false;
                        // A resend request stops the timer. Once ResendCount has reached 3 the
                        // attempt is abandoned with an error dialog; otherwise the same
                        // TextMessage is queued again and the timer restarted.
                        if ( this.TextMessage.ResendCount >= 3 )
                        {
                            // if resend is >= 3 display error message and stop trying
                            this.Enable(true);
                            BasicForm.BasicMessageBox(
                                "Unable to send text message", 
                                "Unable to send text", 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Error);

                            // doesn't increment the resend count
                        }
                        else
                        {
                            this._sendQueue.QueueMessage(this.TextMessage);
                            this.TextMessage.MessageTimer.Enabled = true;
                        }
                    }
                    else
                    {
                        // should only be either Ack or Resend
                        this.Enable(true);
                        // Reached only for a DataTransfer message of any other subtype. The button
                        // is re-enabled before the exception leaves this handler.
                        throw new InvalidMessageException(
                            "Invalid MessageData transfer message subtype: " + dtMsg.MessageSubtype);
                    }
                }
            }
        }

        /// <summary>
        /// Need to make sure the text timeout is still enabled
        /// DeviceTypeChanged is static, but the text message isn't
        /// </summary>
        /// <param name="deviceType"></param>
        private void BaseMessage_DeviceTypeChanged(DeviceType deviceType)
        {
            // Unhooked from the old instance before it is replaced, so the old message's timer no
            // longer calls into this monitor.
            this.TextMessage.MessageTimer.Elapsed -= this.MessageTimer_Elapsed;
            // Same mapping as the constructor: three G3 types, then STA_PRIME_LITE, then PRIME for
            // every other type.
            if ( ( DeviceType.TS1_G3 == deviceType ) || ( DeviceType.CCO_G3 == deviceType )
                 || ( DeviceType.STA_G3 == deviceType ) )
            {
                this.TextMessage                          = new G3_Text_Message();
                Data_Transfer.DataTransferMode            = DataTransferMode.G3;
            }
            else if ( deviceType == DeviceType.STA_PRIME_LITE )
            {
                this.TextMessage                          = new LITE_Text_Message();
                Data_Transfer.DataTransferMode            = DataTransferMode.PRIME;
            }
            else
            {
                this.TextMessage                          = new PRIME_Text_Message();
                Data_Transfer.DataTransferMode            = DataTransferMode.PRIME;
            }
            // The new instance's timer is hooked up, so a timeout after the change still reports a
            // failure.
            this.TextMessage.MessageTimer.Elapsed += this.MessageTimer_Elapsed;
        }

        /// <summary>
        /// Send the specified text message
        /// </summary>
        /// <param name="sender">the button that generated the send</param>
        /// <param name="text">text message to be sent</param>
        public void SendText(
            object sender, 
            string text)
        {
            // The text, resend count and timer are all set on the reused message before it is
            // queued, so any resend or timeout that follows sees this text.
            this.TextMessage.Text = text;
            this.TextMessage.ResendCount = 0;
            this.TextMessage.MessageTimer.Enabled = true;
            // The sender is kept so later acknowledgements, resends and timeouts re-enable the
            // same button. A sender that is not a Button stores null, and then no button is
            // toggled.
            this._sendButton = sender as Button;
            this.Enable(false);
            this._sendQueue.QueueMessage(this.TextMessage);
        }
        #endregion
    }
}
