/*
 * Drives a test form that sends malformed traffic to the device to exercise its recovery. Most
 * buttons write raw bytes straight to BasicForm._currentSerialPort, with no reply wait. They send
 * fourteen junk bytes, a serialized Request_System_Information with two bytes altered, that
 * message cut short by two bytes, or that message followed by extra bytes. Request Sys Info sends
 * a well-formed request through the script given to the constructor and waits for the reply on a
 * worker thread.
 */
using ApplicationSuiteLibrary;
using Scripts;
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using static System_GUI.Basic;

namespace User_Scripts
{
    public partial class SendBadFlexLiteMessage : ApplicationForm
    {
        private PLC_Script _Script;

        public SendBadFlexLiteMessage(PLC_Script script)
        {
            _Script = script;
            InitializeComponent();
        }

        private void button_SendJunk_Click(object sender, EventArgs e)
        {
            byte[] junkData = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14};
            
            BasicForm._currentSerialPort.Write(junkData, 0, junkData.Length);
        }

        private void button_RequestSysInfo_Click(object sender, EventArgs e)
        {
            // A separate thread keeps the blocking reply wait off the UI thread, so the form stays
            // responsive.
            Thread requestSysInfoThread = new Thread(() => RequestSystemInfo()) { Name = "Request System Info Thread" };
            requestSysInfoThread.Start();
        }

        private void RequestSystemInfo()
        {
            try
            {
                PLC_Host_Message_Library.Request_System_Information request = new PLC_Host_Message_Library.Request_System_Information();
                _Script.SendMessage(request);
                // A missing reply surfaces as MessageTimeOutException, which the first catch
                // reports.
                _Script.WaitForResponse(request.Id);
            }
            catch (MessageTimeOutException )
            {
                ShowMessage("System Request Messaged Timed Out", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, "Request System Info", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void button_SendSetInfoBadCRC_Click(object sender, EventArgs e)
        {
            PLC_Host_Message_Library.Request_System_Information request = new PLC_Host_Message_Library.Request_System_Information();
            MemoryStream memStream = new MemoryStream();
            request.MakeMessage(memStream);
            byte[] messageBytes = memStream.ToArray();

            //Force a bad CRC value here
            messageBytes[4]++;
            // Needs a message of at least six bytes; in the default unchecked context a byte of
            // 255 wraps to 0.
            messageBytes[5]++;

            BasicForm._currentSerialPort.Write(messageBytes, 0, messageBytes.Length);
        }

        private void button_SendSetInfoShortBytes_Click(object sender, EventArgs e)
        {
            PLC_Host_Message_Library.Request_System_Information request = new PLC_Host_Message_Library.Request_System_Information();
            MemoryStream memStream = new MemoryStream();
            request.MakeMessage(memStream);
            byte[] messageBytes = memStream.ToArray();

            // Drops the last two bytes: a 10-byte message goes out as its first 8.
            BasicForm._currentSerialPort.Write(messageBytes, 0, messageBytes.Length - 2);
        }

        private void button_SendInfoTooManyBytes_Click(object sender, EventArgs e)
        {
            PLC_Host_Message_Library.Request_System_Information request = new PLC_Host_Message_Library.Request_System_Information();
            MemoryStream memStream = new MemoryStream();
            request.MakeMessage(memStream);
            byte[] messageBytes = memStream.ToArray();

            // array of bad bytes that will cause out of sync message and test recovery..
            byte[] badBytes = new byte[messageBytes.Length + 10];
            // The copy below overwrites the first messageBytes.Length entries, so only the ten
            // trailing bytes keep these counter values: with a 12-byte message, bytes 12 to 21
            // carry 12 to 21.
            for(int i=0; i<badBytes.Length;i++)
            {
                badBytes[i] = (byte)i;
            }
           
            // copy message into larger array..
            Buffer.BlockCopy(messageBytes, 0, badBytes, 0, messageBytes.Length);
            
            BasicForm._currentSerialPort.Write(badBytes, 0, badBytes.Length);
        }
    }
}
