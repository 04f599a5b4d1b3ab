/*
 * Reads a firmware image back from the PLC over the shared message queue and saves it to a local
 * sbin file the user chooses. The Begin Upload handler starts a foreground worker thread that runs
 * UploadFirmware, which wraps UploadSBinFile and turns each failure into a status message and,
 * once the PLC has accepted DFU mode, an abort message. UploadSBinFile puts the PLC into DFU mode,
 * requests numbered packets through SendMessageWithRetry, groups the payloads by start address and
 * writes the ranges to disk. The worker reaches the form only through UpdateStatusLabel,
 * UpdateStatusBar and SetButtons, which marshal onto the UI thread when needed. Both threads share
 * the _FirmwareUploading flag, which decides whether Close is refused and whether SendAbort sends
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using ApplicationSuiteLibrary;
using System_GUI;
using static System_GUI.Basic;
using PLC_Host_Message_Library;

namespace User_Scripts
{
    public partial class UploadFirmwareDialog : Form
    {
        /// <summary>
        /// Number of resends after the first attempt: SendMessageWithRetry counts failures from 0
        /// and throws once the count passes 3, so a message is sent at most 4 times.
        /// </summary>
        private const int MAX_RETRIES = 3;
        /// <summary>
        /// Set when the PLC answers the DFU request with ready_to_load and cleared in
        /// UploadFirmware's finally block; the close handler and SendAbort both read it.
        /// </summary>
        private bool _FirmwareUploading = false;
        /// <summary>
        /// A new thread is created for each upload; the abort handler acts on the one started most
        /// recently.
        /// </summary>
        private Thread _UploadThread;

        public UploadFirmwareDialog()
        {
            InitializeComponent();
            // The title gets the name of BasicForm's current serial port, read once when the
            // dialog is built.
            this.Text += string.Format(" - {0}", BasicForm._currentSerialPort.PortName);            
        }

        private void button_BeginFlash_Click(object sender, EventArgs e)
        {
            // Buttons are switched before the thread starts so a second upload cannot begin and
            // the dialog cannot be closed mid-run; the finally block in UploadFirmware switches
            // them back through SetButtons.
            button_Abort.Enabled = true;
            button_Close.Enabled = false;
            button_BeginUpload.Enabled = false;

            progressBar.Value = 0;

            _UploadThread = new Thread(() => UploadFirmware(textBox_Firmware.Text));
            _UploadThread.Name = "Upload Firmware Thread";
            // A foreground thread keeps the process alive until the upload ends, even if every
            // form has closed.
            _UploadThread.IsBackground = false;
            _UploadThread.Start();
        }

        /// <summary>
        /// Handle the abort button press
        /// </summary>
        private void button_Abort_Click(object sender, EventArgs e)
        {
            // Abort raises ThreadAbortException inside UploadFirmware, whose catch sends the abort
            // message and whose finally block restores the buttons. No state object is passed, so
            // no extra status text is shown.
            _UploadThread.Abort();
        }

        /// <summary>
        /// Handle the close button press
        /// </summary>
        private void button_Close_Click(object sender, EventArgs e)
        {
            // Close is refused only while the PLC is in DFU mode for this upload; before the DFU
            // reply and after the finally block it is allowed.
            if (_FirmwareUploading)
            {
                BasicForm.BasicMessageBox("Abort the Firmware Upload before Closing", "Abort Firmware Upload", MessageBoxButtons.OK,MessageBoxIcon.Stop);
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Handle the Browse button press
        /// </summary>
        private void button_Browse_Click(object sender, EventArgs e)
        {
            // A save dialog is used because the upload creates the file; picking a file also
            // resets the bar from any earlier run.
            DialogResult result = saveFileDialog.ShowDialog();
            if( result == DialogResult.OK )
            {
                textBox_Firmware.Text = saveFileDialog.FileName;
                progressBar.Value = 0;
            }
        }

        private void UploadFirmware(string filename)
        {
            // Stays false only when UploadSBinFile returns normally; every catch below sets it.
            bool error = false;

            try
            {
                FileInfo fi = new FileInfo(filename);
                UploadSBinFile(filename);
            }
            catch (FirmwareFlashDialog.AbortFlashException fe)
            {
                // The reply travels in the exception only when the DFU request failed. A null
                // reply or any status other than busy leads to an abort message, while a busy
                // status is only reported. SendAbort itself sends nothing unless DFU mode was
                // entered.
                if (fe.FirmwareFlashReply == null)
                {
                    UpdateStatusLabel(fe.Message);
                    SendAbort();
                    error = true;
                }
                else if (fe.FirmwareFlashReply.Status != Firmware_Flash_Reply.FirmwareStatus.busy)
                {
                    UpdateStatusLabel(fe.Message);
                    SendAbort();
                    error = true;
                }
                else
                {
                    UpdateStatusLabel(fe.Message);
                    error = true;
                }
            }
            catch (FirmwareFlashDialog.MissingPacketException mpe)
            {
                UpdateStatusLabel(mpe.Message);
                SendAbort();
                error = true;
            }
            catch (ThreadAbortException ta)
            {
                // Text is shown only when Abort was given a string state; the abort button passes
                // none, so only the abort message follows.
                if (ta.ExceptionState != null && ta.ExceptionState is string)
                {
                    UpdateStatusLabel((string)ta.ExceptionState);
                }
                SendAbort();
                error = true;
            }
            catch (ThreadInterruptedException)
            {               
                SendAbort();
                error = true;
            }
            catch (Exception ex)
            {
                // Reached by every other exception, including the plain exceptions for
                // invalid_page and page_out_of_range raised in SendMessageWithRetry, which are not
                // retried.
                BasicForm.BasicMessageBox(ex.Message, "Upload Firmware Error",MessageBoxButtons.OK, MessageBoxIcon.Error);
                SendAbort();
                error = true;
            }
            finally
            {
                bool beginFlash = true;
                bool abortFlash = false;
                bool close = true;
                // Cleared before the buttons come back so the close handler accepts the next
                // press.
                _FirmwareUploading = false;
                SetButtons(beginFlash, abortFlash, close);
                // After a successful read the PLC waits one second, then gets a software reset
                // request (answered by a Status_Reply) and a system information request. Any
                // failure in this tail is swallowed, so the upload still counts as complete.
                if (error == false)
                {
                    UpdateStatusLabel("Firmware Upload Complete");
                    try
                    {
                        System.Threading.Thread.Sleep(1000);
                        Request_Shut_Down reset = new Request_Shut_Down();
                        reset.ResetType = PLC_Host_Message_Library.ResetType.Software_device_reset;
                        BasicForm._sendQueue.QueueMessage(reset);
                        BasicForm.WaitForResponse(reset.Id, typeof(Status_Reply), PLC_Message_Library.Origin.Plc);

                        Request_System_Information sys_info = new Request_System_Information();
                        BasicForm._sendQueue.QueueMessage(sys_info);
                        BasicForm.WaitForResponse(sys_info.Id,typeof(System_Information),PLC_Message_Library.Origin.Plc);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Upload a Firmware sbin file
        /// </summary>
        /// <param name="filename"></param>
        private void UploadSBinFile(string filename)
        {
            uint max_bytes = 400;
            // The bar starts scaled to 400 at zero; after packet 0 it is rescaled to the block
            // count.
            UpdateStatusBar(0, max_bytes);

            UpdateStatusLabel("Placing PLC into DFU Mode");
            Firmware_Flash mesg = new Firmware_Flash();
            // The BOF flash status code goes in the packet number with a zero file size to request
            // DFU mode. Only a ready_to_load reply continues; passing the reply along lets
            // UploadFirmware choose whether to send an abort.
            mesg.PacketNumber = (ushort)PLC_Message_Library.FlashStatus.BOF;
            mesg.FileSize = 0;

            Firmware_Flash_Reply reply = SendMessageWithRetry(mesg) as Firmware_Flash_Reply;

            if ((reply == null) || (reply.Status != Firmware_Flash_Reply.FirmwareStatus.ready_to_load))
            {
                throw new FirmwareFlashDialog.AbortFlashException(reply, "Upload Failed:");
            }
            else
            {
                // From here on SendAbort sends a real abort message if anything fails.
                _FirmwareUploading = true;
            }

            Firmware_Flash_Upload FlashUploadMesg = new Firmware_Flash_Upload();
            // Packet 0 must come back upload_success before the loop runs; its payload is not
            // stored, and the loop asks for packets from 1 upward.
            FlashUploadMesg.PacketNumber = 0;
            Firmware_Flash_Upload_Reply FlashUploadReply = SendMessageWithRetry(FlashUploadMesg) as Firmware_Flash_Upload_Reply;

            if ((FlashUploadReply == null) || (FlashUploadReply.Status != UploadStatus.upload_success))
            {
                throw new FirmwareFlashDialog.AbortFlashException("Upload Failed:");
            }

            // Maps each range's start address to its bytes; the SortedDictionary writes the ranges
            // to the file in ascending address order.
            SortedDictionary<uint, List<byte>> addrMap = new SortedDictionary<uint, List<byte>>();
            List<byte> data;
            ushort PacketNumber = 1;
            uint prev_address = 0;
            uint current_address = 0;

            // The block count is read from the reply type itself, not from the reply just
            // received.
            max_bytes = Firmware_Flash_Upload_Reply.NumberOfBlocks;
            UpdateStatusBar(0, max_bytes);

            // Runs while the last reply was upload_success. An upload_last_packet reply is stored
            // and then ends the loop, and any other status ends it without storing.
            while ((FlashUploadReply.Status != UploadStatus.upload_last_packet) &&
                (FlashUploadReply.Status == UploadStatus.upload_success))
            {
                // The post-increment means the label shows the next number: sending packet 9
                // leaves PacketNumber at 10, so 10 % 10 is 0 and the label reads packet 10.
                FlashUploadMesg.PacketNumber = PacketNumber++;
                if ((PacketNumber % 10) == 0)
                {
                    UpdateStatusLabel(string.Format("Uploading packet {0} of {1}", PacketNumber, max_bytes));
                }
                FlashUploadReply = SendMessageWithRetry(FlashUploadMesg) as Firmware_Flash_Upload_Reply;

                if (FlashUploadReply == null)
                {
                    // A reply of another type or none ends the upload through UploadFirmware's
                    // AbortFlashException path.
                    throw new FirmwareFlashDialog.AbortFlashException("Upload Failed: Invalid Message");
                }

                // A reply whose address is not the expected continuation sets the lookup key to
                // the reply's own address, so the TryGetValue below misses and a new range is
                // started at that address.
                if (prev_address != FlashUploadReply.Address)
                {
                    current_address = FlashUploadReply.Address;
                }

                if ((FlashUploadReply.Status == UploadStatus.upload_success) ||
                    (FlashUploadReply.Status == UploadStatus.upload_last_packet))
                {
                    // If the key address has no range yet, a new one opens at the reply's address
                    // and prev_address restarts there; otherwise the payload is appended to the
                    // range already in the map.
                    data = null;
                    addrMap.TryGetValue(current_address, out data);
                    if (data == null)
                    {
                        data = new List<byte>(FlashUploadReply.Payload.Length);
                        current_address = FlashUploadReply.Address;
                        addrMap.Add(current_address, data);
                        prev_address = current_address;
                    }
                    for (int i = 0; i < FlashUploadReply.Payload.Length; i++)
                    {
                        data.Add(FlashUploadReply.Payload[i]);
                    }
                }

                // Addresses count 16-bit words, so the next expected address grows by half the
                // payload length. A 64-byte payload starting a range at 0x1000 makes 0x1020
                // expected; a reply at 0x1020 keeps the key at 0x1000 and is appended, while one
                // at 0x1100 opens a new range.
                prev_address = prev_address + (uint)(FlashUploadReply.Payload.Length / 2);
                // Progress is the packet count against the block count; UpdateStatusBar clamps any
                // overshoot.
                UpdateStatusBar((uint)PacketNumber, max_bytes);
            }

            UpdateStatusLabel(string.Format("Creating the sbin file: {0}",filename));
            // The layout, in BitConverter's native byte order, is a 2-byte range count, then for
            // each range a 2-byte index, a 4-byte start address, a 4-byte byte count and a 4-byte
            // zero, followed by the range's bytes.
            using (FileStream stream = File.Create(filename))
            {
                ushort numAddrRanges = (ushort)addrMap.Count;
                stream.Write(BitConverter.GetBytes(numAddrRanges), 0, 2); //2
                ushort range = 0;
                foreach (KeyValuePair<uint, List<byte>> pair in addrMap)
                {
                    prev_address = pair.Key;
                    data = pair.Value;
                    int numBytes = data.Count;
                    current_address = 0;

                    stream.Write(BitConverter.GetBytes(range++), 0, 2);
                    stream.Write(BitConverter.GetBytes(prev_address), 0, 4);
                    stream.Write(BitConverter.GetBytes(numBytes), 0, 4);
                    stream.Write(BitConverter.GetBytes(current_address), 0, 4);

                    byte[] bytes = data.ToArray();
                    int packet = 0;
                    // Bytes are written in swapped pairs, so a stored 0x12, 0x34 is written as
                    // 0x34, 0x12. Each range must hold an even number of bytes, since bytes[packet
                    // + 1] is read on every pass.
                    for (; packet < data.Count; packet += 2)
                    {
                        stream.WriteByte(bytes[packet + 1]);
                        stream.WriteByte(bytes[packet]);
                    }
                }
                stream.Close();
            }

            UpdateStatusLabel("Firmware upload complete");
        }

        private void UpdateStatusLabel(string status)
        {
            // From the worker thread the call is posted with BeginInvoke, so the worker goes on
            // without waiting for the label to change.
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new UpdateStatusLabelDelegate(UpdateStatusLabel), status);
            }
            else
            {
                label_Status.Text = status;
                // Text containing "packet number" in any letter case updates only the label and is
                // not passed to the log status display.
                if (status.ToLower().Contains("packet number") == false)
                {
                    BasicForm.DisplayStatus(BasicForm._logStatus, status);
                }
            }
        }

        private delegate void UpdateStatusLabelDelegate(string status);

        private void UpdateStatusBar(uint bytesReceived, uint totalBytes)
        {
            if (this.InvokeRequired == true)
            {
                // Posted asynchronously like UpdateStatusLabel, so several updates may be queued
                // while the UI thread is busy.
                this.BeginInvoke(new UpdateStatusBarDelegate(UpdateStatusBar), bytesReceived, totalBytes);
            }
            else
            {
                // ProgressBar rejects a Value above Maximum, so the value is clamped first; a call
                // with 12 of 10 shows a full bar.
                if (bytesReceived > totalBytes)
                {
                    bytesReceived = totalBytes;
                }
                this.progressBar.Maximum = (int)(totalBytes);
                this.progressBar.Minimum = 0;
                this.progressBar.Value = (int)bytesReceived;
            }
        }

        private delegate void UpdateStatusBarDelegate(uint bytesReceived, uint totalBytes);

        /// <summary>
        /// This function will take an abort message and send it over the communications link
        /// to abort the firmware flash process.
        /// </summary>
        private void SendAbort()
        {
            // The abort flash code goes in the packet number, as the BOF request did, and is sent
            // once with no retry. A failed wait for the reply only changes the status text.
            if (_FirmwareUploading == true)
            {
                UpdateStatusLabel("Aborting Firmware upload");
                Firmware_Flash Abort = new Firmware_Flash();
                Abort.PacketNumber = (ushort)PLC_Message_Library.FlashStatus.Abort;
                BasicForm._sendQueue.QueueMessage(Abort);

                try
                {
                    BasicForm.WaitForResponse(Abort.Id, typeof(Firmware_Flash_Reply), PLC_Message_Library.Origin.Plc);
                    UpdateStatusLabel("Firmware Flash Aborted");
                }
                catch (Exception)
                {
                    UpdateStatusLabel("Firmware Flash Abort ACK not received");
                }
            }
        }

        private void SetButtons(bool beginFlash, bool abortFlash, bool close)
        {
            if (this.InvokeRequired == true)
            {
                // Invoke rather than BeginInvoke makes the worker wait until the buttons are set
                // before it goes on in its finally block.
                this.Invoke(new SetButtonsDelegate(SetButtons), beginFlash,abortFlash,close);
            }
            else
            {
                button_BeginUpload.Enabled = beginFlash;
                button_Abort.Enabled = abortFlash;
                button_Close.Enabled = close;
            }
        }
        private delegate void SetButtonsDelegate(bool beginFlash, bool abortFlash, bool close);

        /// <summary>
        /// This function will allow for resending messages if one is dropped or lost during
        /// transmission between the communication link.  If there is a timeout exception, we'll
        /// retry sending the message.  If after the retries are exceed, an exception is sent back to
        /// the calling thread.
        /// </summary>
        /// <param name="mesg"></param>
        /// <returns></returns>
        private HostBaseMessage SendMessageWithRetry(HostBaseMessage mesg)
        {
            int retries = 0;
            bool messageResponseReceived = false;
            HostBaseMessage hostbase = null;

            // Each pass queues the same message again and waits with the 5000 argument to
            // WaitForResponse. Time-outs and CRC mismatches count as failures, and the fourth ends
            // the upload with an AbortFlashException. Any other exception passes straight to the
            // caller.
            while ((retries <= MAX_RETRIES) && (messageResponseReceived == false))
            {
                try
                {
                    BasicForm._sendQueue.QueueMessage(mesg);
                    hostbase = BasicForm.WaitForResponse(mesg.Id, 5000) as HostBaseMessage;

                    if (hostbase is Firmware_Flash_Reply)
                    {
                        // This text appears for every Firmware_Flash_Reply whatever its status;
                        // UploadSBinFile checks the status itself.
                        UpdateStatusLabel("PLC placed in DFU mode");
                        messageResponseReceived = true;
                    }
                    else if (hostbase is Firmware_Flash_Upload_Reply)
                    {
                        Firmware_Flash_Upload_Reply FlashUploadReply = hostbase as Firmware_Flash_Upload_Reply;
                        if (FlashUploadReply.Status == UploadStatus.invalid_page)
                        {
                            throw new Exception("No Firmware loaded in PLC");
                        }
                        else if (FlashUploadReply.Status == UploadStatus.page_out_of_range)
                        {
                            throw new Exception("Page number out of range");
                        }
                        else
                        {
                            //Get the recieved CRC fields
                            ushort rcvd_header_crc = BitConverter.ToUInt16(FlashUploadReply.HeaderCRC16, 0);
                            // The received CRCs must be read before MakeMessage, because after it
                            // the same fields hold the values computed by rebuilding the message.
                            ushort rcvd_body_crc = BitConverter.ToUInt16(FlashUploadReply.MessageCRC16, 0);

                            //Construct the message and calculatethe computed CRCs
                            using (MemoryStream ms = new MemoryStream())
                            {
                                FlashUploadReply.MakeMessage(ms);
                                ushort comp_header_crc = BitConverter.ToUInt16(FlashUploadReply.HeaderCRC16, 0);
                                ushort comp_body_crc = BitConverter.ToUInt16(FlashUploadReply.MessageCRC16, 0);

                                // A CRC field received as zero is not checked, so such a reply is
                                // accepted whatever the computed value.
                                if ((rcvd_header_crc != 0) && (rcvd_header_crc != comp_header_crc))
                                {
                                    throw new BadCRCException("Bad Header CRC received from PLC");
                                }

                                if ((rcvd_body_crc != 0) && (rcvd_body_crc != comp_body_crc))
                                {
                                    throw new BadCRCException("Bad Body CRC received from PLC");
                                }
                            }
                            messageResponseReceived = true;
                        }
                    }
                }
                catch (MessageTimeOutException)
                {
                    // The count is shown before it is raised, so the first time-out reads attempt
                    // 0.
                    UpdateStatusLabel("Message time out, Retry Attemp " + retries.ToString());
                    retries++;
                    if (retries > MAX_RETRIES)
                    {
                        throw new FirmwareFlashDialog.AbortFlashException("Flash Upload Aborting - Msg retries exceeded");
                    }
                }
                catch (BadCRCException bad_crc_ex)
                {
                    UpdateStatusLabel(bad_crc_ex.Message);
                    retries++;
                    if (retries > MAX_RETRIES)
                    {
                        throw new FirmwareFlashDialog.AbortFlashException("Flash Upload Aborting - Msg retries exceeded");
                    }
                }
            }

            // Reached only after an accepted reply, since running out of retries throws first.
            return hostbase;
        }

    }
}
