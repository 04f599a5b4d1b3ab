using System;
using System.Threading;
using User_Messages;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using static System_GUI.Basic;

namespace System_GUI
{
    public class Intermediate_TextTransfer_G3 : Intermediate_TextTransfer_PRIME
    {
        /// <summary>
        /// Sets up the Intermediate Text Transfer Form for PRIME or G3-PLC. Sets up the colors for the
        /// displayed message, as well as setting up the displays for Transmit and Receive. This class handles
        /// the forms, as well as the transmission/receiving of messages.
        /// </summary>
        /// <param name="form">The parent form for the intermediate text form.</param>
        public Intermediate_TextTransfer_G3(System.Windows.Forms.Form form)
            : base(form)
        {
            //send the parent form to the base class.
        }

        /// <summary>
        /// Creates the thread for sending a G3 text message. This thread will attempt to
        /// send the message 3 times before quitting.
        /// </summary>
        protected override void SendTextMessage()
        {
            if (textBox_ToSend.Text.Length > 0)
            {
                string displayMessage = string.Format("Sent: {0} - {1}", DateTime.Now.ToShortTimeString(), textBox_ToSend.Text);
                DisplayMessage(displayMessage);

                // Only G3 collector or smart-grid device types send anything. For other types the
                // text is still echoed as "Sent:" and the box is cleared.
                if (BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.G3_Collector || BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.G3_SmartGrid)
                {
                    G3_Text_Message tm = new G3_Text_Message();
                    // Shares the base class's static counter, so G3 and PRIME messages never reuse
                    // an id within one run.
                    tm.MessageId = Intermediate_TextTransfer_PRIME._messageId++;
                    tm.MessageSubtype = MessageSubtype.Normal;
                    tm.MessageType = User_Messages.MessageType.IntermediateText;
                    tm.Text = textBox_ToSend.Text;
                    // The G3 confirm and indication types go to the inherited three-attempt send
                    // loop, which waits on the indication type.
                    Thread textThread = new Thread(() => SendMessage(tm, typeof(Data_Transfer_Confirm_G3), typeof(Data_Transfer_Indication_G3)))
                    {
                        Name = "Send Text Message Thread",
                        IsBackground = true
                    };

                    textThread.Start();
                }
                textBox_ToSend.Text = "";
            }
        }

    }
}
