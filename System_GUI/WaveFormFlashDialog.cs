using System;
using System.IO;
using System.Threading;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.Linq;

using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Host_Message_Library;
using static System_GUI.Basic;

namespace System_GUI
{
    public partial class WaveFormFlashDialog : ApplicationForm
    {
        const int MAX_RETRIES       = 3;
        const uint MAX_PACKET_SIZE  = 234;

        private delegate void SetButtonsDelegate(bool beginFlash, bool abortFlash, bool close);
        private delegate void UpdateStatusBarDelegate(uint bytesSent, uint totalBytes);
        private delegate void UpdateStatusLabelDelegate(string status);

        private Thread _flashingThread;

        private ApplicationSuiteLibrary.LogControl _LogControl;


        private int _Errors = 0;

        private Firmware_Flash_Reply _FirmwareFlashReply = null;
        private AutoResetEvent _FirmwareFlashEvent = new AutoResetEvent(false);

        [field: NonSerialized]
        public bool FirmwareFlashing
        {
            get;
            set;
        }

		#region source file properties
        public WaveFormFlashDialog(ApplicationSuiteLibrary.LogControl logControl)
        {
            InitializeComponent();

            //set the version # of this executable
             _Version = "1.0.0.1";

             //used to log errors
             this._LogControl = logControl;

             //set the title
             this.Text = String.Format("Waveform Flash - Version: {0} - {1}", _Version, BasicForm._currentSerialPort.PortName); ;
         }
		#endregion

		#region event handlers

        /// <summary>
        /// Spawns a thread that will safely flash the firmware to the PLC.
        /// Also responsible for disabling / enabling buttons.
        /// </summary>
        private void button_BeginFlash_Click(object sender, System.EventArgs e)
        {
            //check that there is a file to work with
            if (!System.IO.File.Exists(openFileDialog.FileName))
            {
                BasicForm.BasicMessageBox("Invalid or no file name specified", "Choose a valid file", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            //enable the abort button and disable the close and begin flash buttons
            button_Abort.Enabled = true;
            button_Close.Enabled = false;
            button_BeginFlash.Enabled = false;

            //reset the progress bar
            this.progressBar.Value = 0;

            //reset error count
            _Errors = 0;

            //spin off a thread to perform the flash
            _flashingThread = new Thread(() => FlashFirmware(openFileDialog.FileName));
            _flashingThread.Name = "Firmware Flashing Thread";
            // A foreground thread keeps the process alive until the flash ends. FormClosing also
            // blocks closing while the flash runs.
            _flashingThread.IsBackground = false;
            _flashingThread.Start();
        }

        private void button_Abort_Click(object sender, System.EventArgs e)
        {
            if ((_flashingThread != null) && _flashingThread.IsAlive)
            {
                // The abort is raised inside FlashFirmware, whose ThreadAbortException handler
                // shows this message and sends an abort to the PLC.
                _flashingThread.Abort("User aborting firmware flash");
            }
        }

        private void button_Close_Click(object sender, System.EventArgs e)
        {
            if(FirmwareFlashing)
            {
                BasicForm.BasicMessageBox("Abort the Firmware Flash before Closing", "Abort Firmware Flash", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
                Close();
        }

        /// <summary>
        /// Setup the file open dialog for the user to choose a firmware file
        /// </summary>
        private void button_Browse_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.DialogResult result = openFileDialog.ShowDialog();
            if(result == System.Windows.Forms.DialogResult.OK)
            {
                textBox_Firmware.Text = openFileDialog.FileName;
                progressBar.Value = 0;
            }
        }

        /// <summary>
        /// Thread safe way to update the status label
        /// </summary>
        /// <param name="status">The string to update the status to</param>
        private void UpdateStatusLabel(string status)
        {
            if (InvokeRequired)
            {
                // BeginInvoke does not block the flashing thread, so status updates can still go
                // out while the UI thread is busy.
                BeginInvoke(new UpdateStatusLabelDelegate(UpdateStatusLabel), new object[] {status });
                return;
            }

            label_Status.Text = status;

            //do not log NACK / ACK packet messages
            if (!status.ToLower().Contains("packet number"))
            {
                _LogControl.Log(status);
                BasicForm.DisplayStatus(BasicForm._logStatus, status);
            }

        }

        /// <summary>
        /// Thread safe way to update the progress bar
        /// </summary>
        /// <param name="bytesSent">The number of bytes that have been sent</param>
        /// <param name="totalBytes">The firmware file size, in bytes</param>
        private void UpdateStatusBar(uint bytesSent, uint totalBytes)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateStatusBarDelegate(UpdateStatusBar), new object[] { bytesSent, totalBytes });
                return;
            }

            // Clamped so that setting Value never goes past Maximum, which the ProgressBar would
            // reject.
            if (bytesSent > totalBytes)
                bytesSent = totalBytes;

            // Maximum is set before Value so the new value is always within range.
            progressBar.Maximum = (int)totalBytes;
            progressBar.Minimum = 0;
            progressBar.Value = (int)bytesSent;
        }
        #endregion

        private void WaveFormFlashDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (FirmwareFlashing || ((_flashingThread != null) && _flashingThread.IsAlive))
            {
                BasicForm.BasicMessageBox("Abort the Firmware Flash before Closing", "Abort Firmware Flash", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Keeps the dialog open while the flash runs. FirmwareFlashing is cleared in
                // FlashFirmware's finally block.
                e.Cancel = true;
            }
            
        }

        /// <summary>
        /// A thread safe way to update the button states.
        /// </summary>
        /// <param name="beginFlash">Enable / disable the begin flash button</param>
        /// <param name="abortFlash">Enable / disable the abort flash button</param>
        /// <param name="close">Enable / disable the close button</param>
        private void SetButtons(bool beginFlash, bool abortFlash, bool close)
        {
            if (InvokeRequired)
            {
                // Uses Invoke, which blocks, so the buttons are set before the flashing thread
                // goes on to deregister its handlers.
                Invoke(new SetButtonsDelegate(SetButtons), new object[] { beginFlash, abortFlash, close });
                return;
            }

            //update the buttons
            button_BeginFlash.Enabled = beginFlash;
            button_Abort.Enabled = abortFlash;
            button_Close.Enabled = close;
        }


        #region firmware flash functions
        /// <summary>
        /// This performs the actual firmware flashing on a separate thread
        /// All exceptions abort the flash and are reported in the status label
        /// </summary>
        /// <param name="filename">The name of the waveform file to flash</param>
        private void FlashFirmware(string filename)
        {
            bool no_abortSendNeeded = false;
            bool firmwareFlashAbort = false;

            //register the thread for receiving responses from the PLC
            BasicForm._sendQueue.MessageEventHandler += new MessageQueue.MessageHanderEvent(_sendQueue_MessageEventHandler);
            BasicForm._receiveQueue.MessageEventHandler += new MessageQueue.MessageHanderEvent(_receiveQueue_MessageEventHandler);

            FileInfo info = new FileInfo(filename);

            //main exception catching block, used to abort the firmware flashing if any problems are encountered
            try
            {
                #region flash file
                // Only .bin files are accepted. Anything else aborts before any message is sent,
                // and since FirmwareFlashing is still false, SendAbort sends nothing.
                if (info.Extension.ToLower().CompareTo(".bin") == 0)
                {
                    FlashBinFile(filename);
                }
                else
                {
                    throw (new AbortFlashException("Invalid file format"));
                }
                
                #endregion

                #region catch and clean up / log various exceptions / conditions
            }
            catch (AbortFlashException ex)
            {
                // An AbortFlashException with a null reply is a local failure, so the PLC still
                // needs an abort.
                if (ex.FirmwareFlashReply == null)
                {
                    UpdateStatusLabel(ex.Message);
                    this.SendAbort();
                    firmwareFlashAbort = true;
                }
                else if (ex.FirmwareFlashReply.Status != Firmware_Flash_Reply.FirmwareStatus.Abort)
                {
                    UpdateStatusLabel(ex.Message);
                    this.SendAbort();
                    firmwareFlashAbort = true;
                }
                else //the PLC aborted the flash itself, so no abort needs to be sent
                {
                    UpdateStatusLabel(ex.Message);
                    firmwareFlashAbort = true;
                }
            }
            catch (MissingPacketException ex)
            {
                UpdateStatusLabel(ex.Message);
                this.SendAbort();
                // This flag is set but nothing reads it. The abort is sent regardless.
                no_abortSendNeeded = true;
                firmwareFlashAbort = true;
            }
            catch (ThreadAbortException tae)
            {
                // Shows the abort reason when it was passed as a string, either by
                // button_Abort_Click or by the erase-error handlers.
                if ((tae.ExceptionState != null) && (tae.ExceptionState is string))
                    UpdateStatusLabel((string)tae.ExceptionState);
                
                this.SendAbort();
                firmwareFlashAbort = true;
            }
            catch (ThreadInterruptedException)
            {
                this.SendAbort();
                firmwareFlashAbort = true;
            }
            catch (Exception ex)
            {
                BasicForm.BasicMessageBox(ex.Message, "Waveform Flashing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.SendAbort();
                firmwareFlashAbort = true;
            }
                #endregion
            finally
            {
                //Re-enable the buttons
                bool beginFlash = true;
                bool abortFlash = false;
                bool close = true;
                // Cleared before the buttons come back so Close and FormClosing no longer block.
                // SendAbort has already run by this point while the flag was still set.
                FirmwareFlashing = false;

                SetButtons(beginFlash, abortFlash, close);

                // Asks for system information only after a flash that finished without an abort.
                if ((firmwareFlashAbort == false))
                {
                    UpdateStatusLabel ("Waveform Flash Complete");
                    Request_System_Information sysInfoRequest = new Request_System_Information();
                    BasicForm._sendQueue.QueueMessage(sysInfoRequest);
                }

                //deregister for receiving incoming events 
                BasicForm._sendQueue.MessageEventHandler -= new MessageQueue.MessageHanderEvent(_sendQueue_MessageEventHandler);
                BasicForm._receiveQueue.MessageEventHandler -= new MessageQueue.MessageHanderEvent(_receiveQueue_MessageEventHandler);
            }
        }

        void _receiveQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            Firmware_Flash_Reply temp = msg as Firmware_Flash_Reply;
            if (temp != null)
            {
                if (temp.Status == Firmware_Flash_Reply.FirmwareStatus.Erase_in_Progess)
                {
                    //we received an explicit erase in progress message, clear any stale reply
                    //and wait for the erase to complete
                    _FirmwareFlashReply = null;
                    // Clears any pending signal so the waiter blocks until the erase really
                    // finishes.
                    _FirmwareFlashEvent.Reset();
                }
                else if (temp.Status == Firmware_Flash_Reply.FirmwareStatus.Erase_Complete)
                {
                    //we got what we needed - signal this to the waiting function
                    _FirmwareFlashReply = temp;
                    _FirmwareFlashEvent.Set();
                }
                else if (temp.Status == Firmware_Flash_Reply.FirmwareStatus.OK)
                {
                    _FirmwareFlashReply = temp;
                    _FirmwareFlashEvent.Set();
                }
                else if (temp.Status == Firmware_Flash_Reply.FirmwareStatus.Erase_Error)
                {
                    // Runs on the queue's thread and aborts the flashing thread. This shows up in
                    // FlashFirmware as a ThreadAbortException with this message.
                    _flashingThread.Abort("Flash Erase Error");
                }
            }

        }


        /// <summary>
        /// Flashes RF-D firmware files to the PLC
        /// </summary>
        /// <param name="filename">the RF-D firmware file to open and flash</param>
        private void FlashSBinFile(string filename)
        {
            //open the file to flashed
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

            //reset status bar
            UpdateStatusBar(0, (uint)fs.Length);

            //get file length and length in packets
            uint fileSize = (uint)fs.Length;

            
            // Packet numbers are 16-bit. 0 is the BOF, 0xFFFE the EOF and 0xFFFF the abort, so the
            // data packets must fit below those reserved values. At 234 bytes per packet this caps
            // the file near 15 MB.
            if ((fileSize/MAX_PACKET_SIZE + 1) > ushort.MaxValue - 2)
            {
                throw (new AbortFlashException("Firmware file exceeds the maximun length, aborting"));
            }


            //send the firmware flash BOF message
            UpdateStatusLabel("Sending Firmware Flash BOF");
            Firmware_Flash ff = new Firmware_Flash();
            ff.PacketNumber = 0;
            ff.FileSize = fileSize;
            // The BOF is packet 0 and carries the total file size. It must get an OK reply before
            // any data is sent, or the flash aborts.
            Firmware_Flash_Reply ffr = SendMessageWithRetry(ff);

            #region check response

            //we expect a reply telling us PLC was ready
            if (ffr == null || ffr.Status != Firmware_Flash_Reply.FirmwareStatus.OK)
                throw (new AbortFlashException(ffr , "Flash Failed:"));

            #endregion

            // Set only after the BOF is accepted. From here on, closing is blocked and SendAbort
            // will actually send an abort.
            FirmwareFlashing = true;

            int fileOffset = 0;
            ushort destPacketNum = 1;

            //read the whole flle
            byte[] buffer = new byte[fs.Length];
            BinaryReader br = new BinaryReader(fs);
            br.Read(buffer, 0, (int)fs.Length);
            br.Close();
            fs.Close();
            fs.Dispose();

            // The file starts with a 16-bit count of blocks. Each block header is 14 bytes: a
            // 2-byte type, a 4-byte word address, a 4-byte size and a 4-byte target.
            ushort numBlocks = BitConverter.ToUInt16(buffer, 0);
            fileOffset += 2;

            UpdateStatusLabel("Sending Firmware Flash Packets");
            //walk through the whole file block by block
            for (ushort blockCount = 0; blockCount < numBlocks; blockCount++)
            {
                ushort nameType = BitConverter.ToUInt16(buffer, fileOffset);
                fileOffset += 2;

                uint block_wordAddres = BitConverter.ToUInt32(buffer, fileOffset);
                fileOffset += 4;
                uint block_wordSize = BitConverter.ToUInt32(buffer, fileOffset);
                fileOffset += 4;
                uint target = BitConverter.ToUInt32(buffer, fileOffset);
                fileOffset += 4;


                //send the block one packet at a time
                uint icount = 0;
                uint chunkSize;
                for (; icount < block_wordSize; fileOffset += (int)chunkSize, icount += chunkSize)
                {
                    // icount counts bytes, so shifting it right by one turns it into a word offset
                    // from the block's start address.
                    uint blockread_wordAddress = block_wordAddres + (icount >> 1);
                    
                    chunkSize = MAX_PACKET_SIZE;
                    // Each packet holds at most 234 bytes. The last packet of a block takes
                    // whatever is left.
                    if (chunkSize > (block_wordSize - icount)) chunkSize = block_wordSize - icount;

                    ushort signalCount = (ushort)(chunkSize >> 1);

                    MemoryStream ms = new MemoryStream(256);

                    ms.Write(BitConverter.GetBytes(blockread_wordAddress), 0, 4);
                    ms.Write(BitConverter.GetBytes(signalCount), 0, 2);
                    for (int i = fileOffset; i < (fileOffset + chunkSize); i += 2)
                    {
                        ms.WriteByte(buffer[i + 1]);
                        ms.WriteByte(buffer[i]);
                    }

                    if ((ms.Length & 1) == 1)
                    {
                        ms.WriteByte(0);
                        ms.WriteByte(buffer[chunkSize - 1]);
                    }

                    ff = new Firmware_Flash();
                    ff.PacketNumber = destPacketNum++;
                    ff.PayloadType = PayloadType.RFD_FPGA_CODE;
                    ms.Seek(0, SeekOrigin.Begin);
                    ff.Payload = new byte[ms.Length];
                    ms.Read(ff.Payload, 0, ff.Payload.Length);

                    //send the message
                    ffr = SendMessageWithRetry(ff);

                    if (ffr == null)
                        throw (new AbortFlashException("Invalid PLC Response"));

                    UpdateStatusLabel ("Packet number " + destPacketNum.ToString() + " sent and ACK'd");
                    UpdateStatusBar((uint)fileOffset, fileSize);
                }
                
                
            }

            UpdateStatusLabel("Packet number " + destPacketNum.ToString() + " sent and ACK'd");
            UpdateStatusBar((uint)fileOffset, fileSize);

            ////send the firmware flash EOF message
            ff = new Firmware_Flash();
            // 0xFFFE marks the end of the flash for the PLC. Its reply is not checked beyond the
            // retry logic.
            ff.PacketNumber = 0xFFFE;  //end of flash
            SendMessageWithRetry(ff);

        }

        


        private void FlashBinFile(string filename)
        {
            //open the file to flashed
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

            //reset status bar
            UpdateStatusBar(0, (uint)fs.Length);
            
            //get file length and length in packets
            uint fileSize = (uint)fs.Length;

            // Packet numbers are 16-bit, and 0, 0xFFFE and 0xFFFF are reserved for BOF, EOF and
            // abort. The check divides by 234 even though 512-byte blocks are sent, so it is
            // stricter than the real packet count.
            if ((fileSize/MAX_PACKET_SIZE + 1) > ushort.MaxValue - 2)
            {
                throw (new AbortFlashException("Waveform file exceeds the maximun length, aborting"));
            }

            // Each block is sent as 16-bit words with their bytes swapped, which reads two bytes
            // at a time. An odd length would read one byte past the end of the buffer on the last
            // word.
            if ((fileSize % 2) != 0)
            {
                throw (new AbortFlashException("Waveform file is odd number of bytes.  It must end on a word boundary."));
            }


            //send the firmware flash BOF message
            UpdateStatusLabel("Sending Firmware Flash BOF");
            Firmware_Flash ff = new Firmware_Flash();
            ff.PacketNumber = 0;
            ff.FileSize = fileSize;
            Firmware_Flash_Reply ffr = SendMessageWithRetry(ff);

            #region check response

            //we expect a reply telling us PLC was ready
            if (ffr == null || ffr.Status != Firmware_Flash_Reply.FirmwareStatus.OK)
                throw (new AbortFlashException(ffr , "Flash Failed:"));

            #endregion

            // Set only after the BOF is accepted. From here on, closing is blocked and SendAbort
            // will actually send an abort.
            FirmwareFlashing = true;

            int fileOffset = 0;
            ushort destPacketNum = 1;

            //read the whole flle
            byte[] buffer = new byte[fs.Length];
            BinaryReader br = new BinaryReader(fs);
            br.Read(buffer, 0, (int)fs.Length);
            br.Close();
            fs.Close();
            fs.Dispose();

            // Rounds up to whole 512-byte blocks. For example, 1030 bytes gives (1030 + 511) >> 9
            // = 3 blocks: 512, 512 and 6 bytes.
            ushort numBlocks = (ushort)((fileSize + 0x1ff) >> 9); //512 bytes per block

            UpdateStatusLabel("Sending Firmware Flash Packets");
            //walk through the whole file packet by packet
            for (ushort blockCount = 0; blockCount < numBlocks; blockCount++) //read the whole file, one block at a time
            {
                ushort blockNum = blockCount;

                // The address sent to the PLC is the block's byte offset into the file, and it
                // doubles as the read offset below.
                uint wordAddres = blockCount * 512u;
                uint chunkSize = 512;

                // Only the last block can be shorter than 512 bytes. With 1030 bytes, block 2 has
                // 1030 - 1024 = 6 bytes left, 6 >> 9 is 0, so chunkSize becomes 6.
                if (((fileSize - wordAddres) >> 9) == 0)
                    chunkSize = fileSize - wordAddres;

                // Count of 16-bit words in this packet, so 512 bytes gives 256 words.
                ushort signalCount = (ushort)(chunkSize >> 1);

                MemoryStream ms = new MemoryStream();

                // Payload layout is a 4-byte address, then a 2-byte word count, then the swapped
                // data, all taken from BitConverter in host byte order.
                ms.Write(BitConverter.GetBytes(wordAddres), 0, 4);
                ms.Write(BitConverter.GetBytes(signalCount), 0, 2);

                fileOffset = (int)wordAddres;
                // Swaps each byte pair so every word is sent high byte first.
                for (int i = fileOffset; i < (fileOffset + chunkSize); i += 2)
                {
                    ms.WriteByte(buffer[i + 1]);
                    ms.WriteByte(buffer[i]);
                }

                // The header is 6 bytes and the even-length check makes the data even too, so the
                // total length is always even here.
                if ((ms.Length & 1) == 1)
                {
                    ms.WriteByte(0);
                    ms.WriteByte(buffer[chunkSize - 1]);
                }

                ff = new Firmware_Flash();
                ff.PacketNumber = destPacketNum++;
                ff.PayloadType = PayloadType.WAVEFORM;
                ff.Payload = ms.ToArray();

                //send the message
                ffr = SendMessageWithRetry(ff);

                if (ffr == null)
                    throw (new AbortFlashException("Invalid PLC Response"));

                // destPacketNum has already been incremented, so the number shown is one past the
                // packet that was just sent.
                UpdateStatusLabel("Packet number " + destPacketNum.ToString() + " sent and ACK'd");
                // fileOffset is the start of the block that was just sent, so the bar lags one
                // block behind. The call after the loop sets it to full.
                UpdateStatusBar((uint)fileOffset, fileSize);
            }

            UpdateStatusLabel("Packet number " + destPacketNum.ToString() + " sent and ACK'd");
            UpdateStatusBar(fileSize, fileSize);

            ////send the firmware flash EOF message
            ff = new Firmware_Flash();
            ff.PacketNumber = 0xFFFE;  //end of flash
            SendMessageWithRetry(ff);
        }

        void _sendQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            Firmware_Flash_Reply response = msg as Firmware_Flash_Reply;
            if (response != null)
            {
                if (response.Status == Firmware_Flash_Reply.FirmwareStatus.Erase_in_Progess)
                {

                }
                else if (response.Status == Firmware_Flash_Reply.FirmwareStatus.Erase_Complete)
                {
                }
                else if (response.Status == Firmware_Flash_Reply.FirmwareStatus.Erase_Error)
                {
                    // This handler watches the send queue and reacts only to Erase_Error. It
                    // aborts the flashing thread with the same reason as the receive-queue
                    // handler.
                    _flashingThread.Abort("Flash Erase Error");
                }
            }
        }


        /// <summary>
        /// Sends a firmware flash message and waits for its reply, retrying on time outs and retriable failures
        /// </summary>
        /// <param name="ff">The firmware flash message to send</param>
        /// <returns>The last reply received from the PLC</returns>
        private Firmware_Flash_Reply SendMessageWithRetry(Firmware_Flash ff)
        {
            int retries = 0;
            bool msgSent = false;
            Firmware_Flash_Reply ffr = null;

            // MAX_RETRIES of 3 allows the first send plus three retries. Timeouts and every non-OK
            // reply count against the same budget.
            while ((retries <= MAX_RETRIES) && (!msgSent))
            {
                try
                {
                    BasicForm._sendQueue.QueueMessage(ff);
                    
                    // Waits up to 60 seconds for the reply that matches this message's Id. The
                    // timeout surfaces as MessageTimeOutException, which the catch below turns
                    // into a retry.
                    iBaseMessage msg = BasicForm.WaitForResponse(ff.Id, typeof(Firmware_Flash_Reply), Origin.PLC, 60 * 1000);
                    ffr = msg as Firmware_Flash_Reply;

                    #region check for timeout/invalid responses
                    if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Erase_in_Progess) //put the flasher into a loop waiting for the erase in progress
                    {
                        UpdateStatusLabel("Erase in progress..");
                        
                        while (true) //wait here until we get a valid flash response or we time out on the response
                        {
                            try
                            {
                                bool success = _FirmwareFlashEvent.WaitOne(2 * 60 * 1000);
                                
                                //if we timed out, throw an exception to be caught
                                if (!success)
                                    throw(new MessageTimeOutException("Timeout waiting for erase complete, longer than 2 minutes"));

                                // Takes the reply the handler stored and clears it, so a stale
                                // reply is not read again on the next wait.
                                ffr = _FirmwareFlashReply;
                                _FirmwareFlashReply = null;
                            }
                            catch (MessageTimeOutException)
                            {
                                UpdateStatusLabel("Timeout waiting for the erase complete message");
                                throw (new AbortFlashException ("Timeout waiting for erase to complete, longer than 2 minutes"));
                            }

                            // Erase_Complete alone does not end the wait. The loop keeps waiting
                            // until an OK reply arrives, which is what confirms the packet.
                            if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Erase_Complete)
                            {
                                UpdateStatusLabel("Recevied Firmware Flash reply= erase completed");
                            }
                            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.OK)
                            {
                                break;  //erase complete, break out of loop
                            }
                            else //go through the regular status response tests
                            {
                                // Here TestResponses throws on fatal statuses. A Bad_CRC or
                                // Msg_Not_Supported status returns and goes back to waiting
                                // without resending the packet.
                                TestResponses(ffr, retries);
                            }
                        } 
                        
                        msgSent = true;
                    }

                    else if (ffr.Status != Firmware_Flash_Reply.FirmwareStatus.OK) //run through the valid messages looking for retriable failures
                    {
                        // On Bad_CRC or Msg_Not_Supported the loop sends the same message again;
                        // either uses up a retry.
                        TestResponses(ffr, retries);
                        retries++;
                    }
                    else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.OK) //we didn't time out and we received a valid response
                    {
                        msgSent = true;
                    }
                 #endregion
                }
                catch (MessageTimeOutException)
                {
                    //we timed out, we'll retry the request again, but see how many retries we have
                    UpdateStatusLabel("Message time out, Retry Attemp " + retries.ToString());
                    retries++;

                    if (retries > MAX_RETRIES)
                        throw (new AbortFlashException("Flash Aborting - Msg retries exceeded"));
                }
            }

            // If the retry budget runs out on Bad_CRC replies, this throws with the last non-OK
            // reply instead of returning it. Callers only check for null.
            if (!msgSent)
                throw (new AbortFlashException(ffr, "Flash Aborting - Msg retries exceeded"));

            return ffr;
        }

        /// <summary>
        /// All the exceptions throwing for failures to the firmware command
        /// </summary>
        /// <param name="ffr">The reply received from the PLC</param>
        /// <param name="retries">The number of retries so far</param>
        /// <returns>The updated number of retries</returns>
        private int TestResponses(Firmware_Flash_Reply ffr, int retries)
        {
            if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.OK)
            {

            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Abort)
            {
                _Errors++;
                // FlashFirmware sees the PLC's Abort status in this reply and skips sending its
                // own abort.
                throw (new AbortFlashException(ffr, "PLC Aborted Firmware Flash"));
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Bad_CRC) // try message again
            {
                UpdateStatusLabel("Bad CRC: " + ffr.PacketNumber.ToString());
                _Errors++;
                retries++;
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Erase_in_Progess)
            {
                UpdateStatusLabel("Erase in progress..");
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Erase_Complete)
            {
                UpdateStatusLabel("Erase complete..");
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Erase_Error)
            {
                UpdateStatusLabel("Flash Erase Error");
                _Errors++;
                throw (new AbortFlashException(ffr, "Flash Erase Error"));
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Msg_Not_Supported)
            {
                UpdateStatusLabel("Message not supported");
                // This status falls through without a throw, so the caller resends the same
                // message.
                _Errors++;
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Missing_Packet)
            {
                //throw somethinhg back to retry
                _Errors++;
                UpdateStatusLabel("Missing Packet, Resending");
                retries++;
                // The retries++ above has no effect because the throw discards it. FlashFirmware
                // catches this exception and ends the flash with an abort; no restart happens.
                throw (new MissingPacketException(ffr, "Missing Packet, restarting flash"));
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Missing_Firmware_Utility)
            {
                _Errors++;
                throw (new AbortFlashException(ffr, "Firmware Flash utility on the FLASH-D is missing"));
            }
            else
            {
                _Errors++;
                throw (new AbortFlashException(ffr, "Unknown PLC status received, aborting"));
            }

            return retries;
        }

        private void SendAbort()
        {
            // An abort is only sent after the BOF has been accepted. Before that, the PLC has no
            // flash in progress to cancel.
            if (FirmwareFlashing)
            {
                UpdateStatusLabel("Sending Firmware Flash Abort");
                Firmware_Flash ffinalAbort = new Firmware_Flash();
                // 0xFFFF is the packet number reserved for abort. BOF is 0 and EOF is 0xFFFE.
                ffinalAbort.PacketNumber = 0xFFFF;
                BasicForm._sendQueue.QueueMessage(ffinalAbort);
                try
                {
                    // No timeout is passed here, so this uses WaitForResponse's default. Any
                    // failure only changes the status text.
                    iBaseMessage msg = BasicForm.WaitForResponse(ffinalAbort.Id, typeof(Firmware_Flash_Reply), Origin.PLC);
                    UpdateStatusLabel("Firmware Flash Aborted");
                }
                catch (Exception)
                {
                    UpdateStatusLabel("Firmware Flash Abort ACK not received");
                }
            }
            
        }

        #region firmware exception classes
        /// <summary>
        /// Abort Flash Exception class
        /// </summary>
        [Serializable]
        public class AbortFlashException : Exception
        {
            #region source file properties
            /// <summary>
            /// Property containing the expected response from the PLC 
            /// </summary>
            [field: NonSerialized]
            public Firmware_Flash_Reply FirmwareFlashReply
            {
                get;
                set;
            }

            /// <summary>
            /// Default constructors
            /// </summary>
            public AbortFlashException()
                : base()
            {
                //log the exception
                BasicForm.DisplayStatus(BasicForm._logStatus, "Received abort flash exception");
            }

            /// <summary>
            /// Overloaded constructor with note
            /// </summary>
            /// <param name="note"></param>
            public AbortFlashException(string note)
                : base(note)
            {
                //log note
                BasicForm.DisplayStatus(BasicForm._logStatus, note);
            }

            /// <summary>
            /// Overloaded constructor with the firmware flash response passed in
            /// </summary>
            /// <param name="ffr"></param>
            /// <param name="note"></param>
            public AbortFlashException(Firmware_Flash_Reply ffr, string note)
                : base(note)
            {
                //log note
                BasicForm.DisplayStatus(BasicForm._logStatus, note);

                FirmwareFlashReply = ffr;
            }
            #endregion
        }

        /// <summary>
        /// Missgin Packet Exception class
        /// </summary>
        [Serializable]
        public class MissingPacketException : Exception
        {
            #region source file properties
            /// <summary>
            /// Property containing the expected response from the PLC 
            /// </summary>
            [field: NonSerialized]
            public Firmware_Flash_Reply FirmwareFlashReply
            {
                get;
                set;
            }

            /// <summary>
            /// Default constructors
            /// </summary>
            public MissingPacketException()
                : base()
            {
                //log the exception
                BasicForm.DisplayStatus(BasicForm._logStatus, "Received missing packet exception");
            }

            /// <summary>
            /// Overloaded constructor with note
            /// </summary>
            /// <param name="note"></param>
            public MissingPacketException(string note)
                : base(note)
            {
                //log note
                BasicForm.DisplayStatus(BasicForm._logStatus, note);
            }

            /// <summary>
            /// Overloaded constructors with the firmware flash response passed in
            /// </summary>
            /// <param name="ffr"></param>
            /// <param name="note"></param>
            public MissingPacketException(Firmware_Flash_Reply ffr, string note)
                : base(note)
            {
                FirmwareFlashReply = ffr;

                //log note
                BasicForm.DisplayStatus(BasicForm._logStatus, note);
            }

            #endregion
        }

        #endregion
        #endregion
    }
}
