/*
 * Flashes firmware to a device from a dialog, using the main form's shared send and receive
 * queues. Begin Flash first checks the chosen file, which means region CRCs for .sbin files. It
 * then starts a worker thread that subscribes to both queues, sends a BOF packet, streams the file
 * as numbered data packets and finishes with an EOF packet. Each of .sbin, .bin and .srec has its
 * own packer, and all three build the same payload: a 4-byte address, a 2-byte word count and
 * byte-swapped data. SendMessageWithRetry sends every BOF, data and EOF packet, and exceptions
 * thrown by TestResponses unwind into FlashFirmware's handlers. The receive-queue handler passes
 * late erase and success replies to the worker through _FirmwareFlashReply and
 * _FirmwareFlashEvent.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using System.IO;
using System.Text;
using System.Threading;


namespace User_Scripts
{
	public partial class FirmwareFlashDialog : Form
	{
		//This object will be thrown whenever the firmware flash needs to be aborted
		[Serializable]
		public class AbortFlashException : Exception
		{
            /// <summary>
            /// Holds the device reply that caused the abort, or null when the abort started on the
            /// host side. FlashFirmware reads its status to decide whether an abort packet must
            /// still be sent.
            /// </summary>
            private Firmware_Flash_Reply _FirmwareFlashReply = null;
            public Firmware_Flash_Reply FirmwareFlashReply
			{
				get { return _FirmwareFlashReply; }
				set { _FirmwareFlashReply = value; }
			}

			/// <summary>
			/// Each constructor writes its message to the main form's status log as it runs, so the
			/// log entry appears at the throw site even when a handler later shows nothing.
			/// </summary>
			public AbortFlashException()
				: base()
			{
				System_GUI.Basic.BasicForm.DisplayStatus(System_GUI.Basic.BasicForm._logStatus, "Received abort flash exception");
			}
			public AbortFlashException(string note)
				: base(note)
			{
				System_GUI.Basic.BasicForm.DisplayStatus(System_GUI.Basic.BasicForm._logStatus, note);
			}
            /// <summary>
            /// Used when a device reply caused the abort. If that reply's status is SYSTEM_RESET,
            /// FlashFirmware sends no abort packet.
            /// </summary>
            public AbortFlashException(Firmware_Flash_Reply ffr, string note)
				: base(note)
			{
				System_GUI.Basic.BasicForm.DisplayStatus(System_GUI.Basic.BasicForm._logStatus, note);
				FirmwareFlashReply = ffr;
			}
		}

		//This object will be thrown whenever the firmware flash needs to restart
		[Serializable]
		public class MissingPacketException : Exception
		{
            /// <summary>
            /// TestResponses stores the MISSING_PACKET reply here. FlashFirmware uses only the
            /// message and restarts the whole flash on a new thread.
            /// </summary>
            private Firmware_Flash_Reply _FirmwareFlashReply = null;
            public Firmware_Flash_Reply FirmwareFlashReply
			{
				get { return _FirmwareFlashReply; }
				set { _FirmwareFlashReply = value; }
			}

			public MissingPacketException()
				: base()
			{
				System_GUI.Basic.BasicForm.DisplayStatus(System_GUI.Basic.BasicForm._logStatus, "Received missing packet exception");
			}
			public MissingPacketException(string note)
				: base(note)
			{
				System_GUI.Basic.BasicForm.DisplayStatus(System_GUI.Basic.BasicForm._logStatus, note);
			}
            public MissingPacketException(Firmware_Flash_Reply ffr, string note)
				: base(note)
			{
				FirmwareFlashReply = ffr;
				System_GUI.Basic.BasicForm.DisplayStatus(System_GUI.Basic.BasicForm._logStatus, note);
			}
		}


		/// <summary>
		/// These delegates let the UI helpers re-enter themselves on the form thread through Invoke
		/// or BeginInvoke when the worker thread calls them.
		/// </summary>
		private delegate void UpdateStatusLabelDelegate(string status);
		private delegate void SetButtonsDelegate(bool beginFlash, bool abortFlash, bool close);
		private delegate void UpdateStatusBarDelegate(uint bytesSent, uint totalBytes);
        
        /// <summary>
        /// SendMessageWithRetry loops while retries is at most this value, so a packet goes out at
        /// most four times before the flash aborts.
        /// </summary>
        private const int MAX_RETRIES = 3;
        /// <summary>
        /// This is the largest number of file bytes in one .sbin data packet. Each packer also
        /// divides by it for its size check against FlashStatus.Max: a 10,000-byte file gives 10000
        /// / 234 + 1 = 43.
        /// </summary>
        private const uint MAX_PACKET_SIZE = 234;

        //Global _Error Count
        private int _Errors = 0;

		//This events and variables track the flash reply messages generated asynchronously by the receive message queue.
        private Firmware_Flash_Reply _FirmwareFlashReply = null;
		/// <summary>
		/// The receive-queue handler stores a reply and then calls Set for ERASE_COMPLETE and
		/// SUCCESS. Being an AutoResetEvent, each WaitOne consumes the signal. A
		/// RECEIVED_AND_ERASING reply resets it, which drops any leftover signal before the erase
		/// wait.
		/// </summary>
		private AutoResetEvent _FirmwareFlashEvent = new AutoResetEvent(false);

		//Worker thread which actually performs the firmware flash.
		private Thread _flashingThread;
		/// <summary>
		/// Becomes true only once the device accepts the BOF packet, and goes back to false in
		/// FlashFirmware's finally. While true, SendAbort sends its packet and both close paths
		/// refuse to close.
		/// </summary>
		private bool _firmwareFlashing = false;
		public bool FirmwareFlashing
		{
			get { return _firmwareFlashing; }
			set { _firmwareFlashing = value; }
		}

		public FirmwareFlashDialog()
		{
			// The designer sets Text first, so the port suffix is added after the designer title.
			InitializeComponent();
			//Add the port name to the current title so we can compare different flashings with different com ports
			this.Text += String.Format(" - {0}", System_GUI.Basic.BasicForm._currentSerialPort.PortName);
		}

		/// <summary>
		/// Checks the file on the UI thread, then gives the transfer to a worker thread so that
		/// waiting for replies does not block the form.
		/// </summary>
		private void button_BeginFlash_Click(object sender, EventArgs e)
		{
			//Stop user from flashing without selecting a file
			if (!File.Exists(openFileDialog.FileName))
			{
				// Only openFileDialog.FileName is checked, not the text box. If nothing has been
				// browsed, the default "*.sbin" pattern is not an existing file and the click ends
				// here.
				System_GUI.Basic.BasicForm.BasicMessageBox(new object[] { "Invalid or no file name specified", "Choose a valid file", MessageBoxButtons.OK, MessageBoxIcon.Error });
				return;
			}

            //Check crc on file before flashing
            if (!CheckFileCRC(openFileDialog.FileName))
            {
				// CheckFileCRC runs on the UI thread, so the whole .sbin file is read and
				// checksummed before the click returns.
				UpdateStatusLabel("Firmware Flash file has an invalid CRC.");
				StringBuilder sb = new StringBuilder();
				sb.Append(String.Format("{0} has an invalid CRC.\r\n", openFileDialog.FileName));
				sb.Append(String.Format("This file will not be flashed."));
				System_GUI.Basic.BasicForm.BasicMessageBox(new object[] { sb.ToString(), "Bad File CRC", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error });
                return;
            }

			//Disable close and begin button allow abort
			//Start flashing thread
			button_Abort.Enabled = true;
			// These buttons are set before the thread starts. FlashFirmware's finally restores
			// them through SetButtons.
			button_Close.Enabled = false;
			button_BeginFlash.Enabled = false;

			progressBar.Value = 0;
            // _Errors counts failure replies for one Begin Flash. A missing-packet restart keeps
            // adding to it, because only this click resets it.
            _Errors = 0;
			
			// The lambda reads openFileDialog.FileName when it runs on the new thread.
			_flashingThread = new Thread(new ThreadStart(() => FlashFirmware(openFileDialog.FileName)));
			_flashingThread.Name = "Firmware Flashing Thread";
			// As a foreground thread, it keeps the process alive until the flash returns or is
			// aborted.
			_flashingThread.IsBackground = false;
			_flashingThread.Start();
            
		
		}

        /// <summary>
        /// Returns false only for a .sbin file in which some region has a non-zero stored CRC that
        /// differs from the CRC32 of its data. Files with any other extension are not read and
        /// return true.
        /// </summary>
        private Boolean CheckFileCRC(string filename)
        {
            Boolean result = true;
            
            string FileExt = Path.GetExtension(filename);
			// The extension test ignores case. The .sbin layout is a 2-byte region count, then for
			// each region a 14-byte header (2-byte config, 4-byte address, 4-byte length in bytes,
			// 4-byte CRC) followed by its data. Two regions of 100 and 50 bytes give headers at
			// offsets 2 and 116, data at 16–115 and 130–179, and a 180-byte file.
			if (Path.GetExtension(filename).ToLower().CompareTo(".sbin") == 0)
			{
                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                // Sets the progress bar range to the file size and its value to zero before the
                // check starts.
                UpdateStatusBar(0, (uint)fs.Length);
				uint fileSizeBytes = (uint)fs.Length;

				UpdateStatusLabel("Checking Firmware File CRC's");

				Firmware_Flash ff = new Firmware_Flash();
				// The whole file is loaded into memory, and the offsets below index into this
				// buffer.
				byte[] buffer = new byte[fs.Length];
				BinaryReader br = new BinaryReader(fs);
				br.Read(buffer, 0, (int)fs.Length);
				br.Close();

                fs.Close();
                fs.Dispose();

                //Read number of regions in the sbin file
                ushort numRegions = BitConverter.ToUInt16(buffer, 0);

                //Keep a count of bytes sent
                int bytesSent = 2;
                
                //Next can go through all the regions
                for (ushort i = 0; i < numRegions; i++)
                {
                    //We dont' need the region config yet, but need to read it
                    ushort RConfig = BitConverter.ToUInt16(buffer, bytesSent);
                    // Despite its name, bytesSent here is only the read offset into buffer;
                    // nothing is sent during the check.
                    bytesSent += 2;

					//This is the address from which everything originates in the region
					UInt32 flashAddres = BitConverter.ToUInt32(buffer, bytesSent);
					bytesSent += 4;

                    //Total length of region in bytes
                    UInt32 regionLengthBytes = BitConverter.ToUInt32(buffer, bytesSent);
					bytesSent += 4;

					//Total expected CRC
					UInt32 regionOverallCRC = BitConverter.ToUInt32(buffer, bytesSent);
					bytesSent += 4;

					//Only calculate if the expected is non-zero (not included)
					if (regionOverallCRC != 0)
					{
						// This copy is exactly the region's data bytes, so the header is not part
						// of the CRC.
						byte[] packetBuffer = new byte[regionLengthBytes];

						System.Buffer.BlockCopy(buffer, bytesSent,
							packetBuffer, 0,
							(int)regionLengthBytes);

						uint calculatedPacket = PLC_Message_Library.CRC32.CalculateChecksum(packetBuffer, (int)regionLengthBytes);
						
						if (calculatedPacket != regionOverallCRC)
						{
							//Stop checking
							result = false;
							// The first mismatch ends the loop, and later regions are not checked.
							break;
						}
					}
                    
					//Region is fine, move on
                    bytesSent += (int)regionLengthBytes;
                    
                }
			}
            return result;
        }

		private void button_Abort_Click(object sender, EventArgs e)
		{
			//If the flashing thread reference exists, and is running, make sure we abort it
			if (_flashingThread != null && _flashingThread.IsAlive == true)
			{
				// Thread.Abort raises ThreadAbortException in the worker with this string as
				// ExceptionState. FlashFirmware then shows the string on the status label.
				_flashingThread.Abort("User aborting firmware flash");
				//When the flashing thread catches this exception, it will take care of
				//system book keeping as far as flash aborting goes.
			}
		}

		/// <summary>
		/// Refused while FirmwareFlashing is true. FirmwareFlashDialog_FormClosing applies the same
		/// rule when the form is closed by other means.
		/// </summary>
		private void button_Close_Click(object sender, EventArgs e)
		{
			if (FirmwareFlashing == true)
			{
				System_GUI.Basic.BasicForm.BasicMessageBox(new object[]
                { "Abort the Firmware Flash before Closing", "Abort Firmware Flash", MessageBoxButtons.OK, MessageBoxIcon.Error });
			}
			else
			{
				this.Close();
			}
		}

		private void button_Browse_Click(object sender, EventArgs e)
		{
			DialogResult dr = openFileDialog.ShowDialog();
			if (dr == DialogResult.OK)
			{
				// The text box only shows the chosen path. Begin Flash reads
				// openFileDialog.FileName itself.
				textBox_Firmware.Text = openFileDialog.FileName;
				//Reset the progress bar
                progressBar.Value = 0;
			}
		}

		

		/// <summary>
		/// When called off the UI thread, it re-posts itself with BeginInvoke, so the worker does
		/// not wait for the label to repaint.
		/// </summary>
		private void UpdateStatusLabel(string status)
		{
			if (this.InvokeRequired == true)
			{
				this.BeginInvoke(new UpdateStatusLabelDelegate(this.UpdateStatusLabel), status);
			}
			else
			{
				label_Status.Text = status;
				// Progress lines such as "Packet number 20 sent and ACK'd" match without regard to
				// case, so they update only the label. Every other status is also written to the
				// main form's log.
				if (!status.ToLower().Contains("packet number"))
				{
					System_GUI.Basic.BasicForm.DisplayStatus(System_GUI.Basic.BasicForm._logStatus, status);

				}

                
			}
		}

		/// <summary>
		/// Uses the same BeginInvoke marshalling as UpdateStatusLabel.
		/// </summary>
		private void UpdateStatusBar(uint bytesSent, uint totalBytes)
		{
			if (this.InvokeRequired == true)
			{
				this.BeginInvoke(new UpdateStatusBarDelegate(this.UpdateStatusBar), bytesSent, totalBytes);
			}
			else
			{
				// Clamping keeps Value within Maximum, because ProgressBar throws
				// ArgumentOutOfRangeException for a value above Maximum.
				if (bytesSent > totalBytes)
				{
					bytesSent = totalBytes;
				}
				// Maximum is set again on every call, so one bar can serve the CRC check, the
				// packet progress and the SREC byte estimate.
				progressBar.Maximum = (int)totalBytes;
				progressBar.Minimum = 0;
				progressBar.Value = (int)bytesSent;
			}
		}

		private void FirmwareFlashDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (FirmwareFlashing == true)
			{
				System_GUI.Basic.BasicForm.BasicMessageBox(new object[]
                { "Abort the Firmware Flash before Closing", "Abort Firmware Flash", MessageBoxButtons.OK, MessageBoxIcon.Error });
				// Setting Cancel keeps the form open while a flash is under way.
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Uses synchronous Invoke, so a call from the worker returns only after the buttons have
		/// changed. FlashFirmware relies on this before it starts a retry thread.
		/// </summary>
		private void SetButtons(bool beginFlash, bool abortFlash, bool close)
		{
			if (this.InvokeRequired == true)
			{
				this.Invoke(new SetButtonsDelegate(this.SetButtons), beginFlash, abortFlash, close);
			}
			else
			{
				button_BeginFlash.Enabled = beginFlash;
				button_Abort.Enabled = abortFlash;
				button_Close.Enabled = close;

			}
		}

		/// <summary>
		/// The worker entry point. It chooses the packer by file extension and turns each way out
		/// of the flash into a status message, plus an abort packet where needed, then restores the
		/// UI in finally. Every catch sets okToReleaseControls, so it stays false only when the
		/// packer returned normally, and only then is completion reported.
		/// </summary>
		private void FlashFirmware(string filename)
		{
			bool retryFlashingThread = false;
			bool okToReleaseControls = false;

			// The handlers are added on each run and removed in finally. Removing them with new
			// delegates works because delegate equality compares target and method, so restarts do
			// not stack subscriptions.
			System_GUI.Basic.BasicForm._sendQueue.MessageEventHandler +=
						new ApplicationSuiteLibrary.MessageQueue.MessageHanderEvent(_sendQueue_MessageEventHandler);
			System_GUI.Basic.BasicForm._receiveQueue.MessageEventHandler +=
				new ApplicationSuiteLibrary.MessageQueue.MessageHanderEvent(_receiveQueue_MessageEventHandler);

			FileInfo fi = new FileInfo(filename);

			try
			{
				// The comparison ignores case. A file with none of these three extensions sends
				// nothing and goes on to the completion path.
				if (fi.Extension.ToLower().CompareTo(".sbin") == 0)
                {
                    FlashSBinFile(filename);
                }
				else if (fi.Extension.ToLower().CompareTo(".srec") == 0)
				{
					FlashSRecFile(filename);
				}
				else if (fi.Extension.ToLower().CompareTo(".bin") == 0)
				{
					FlashBinFile(filename);
				}
                
            }
			catch (AbortFlashException afe)
			{
                //Test for NULL, send reset 
                if (afe.FirmwareFlashReply == null)
                {
					// With no device reply, the abort began on the host side, so the device is
					// told to abort.
					UpdateStatusLabel(afe.Message);
                    SendAbort();
                    okToReleaseControls = true;
                }
                else if (afe.FirmwareFlashReply.Status != Firmware_Flash_Reply.FirmwareStatus.SYSTEM_RESET)
                {
                    // Every device status other than SYSTEM_RESET still gets an abort packet.
                    UpdateStatusLabel(afe.Message);
					SendAbort();
					okToReleaseControls = true;
                }
                else
                {
                    // For SYSTEM_RESET, only the message is shown and no abort packet is sent.
                    UpdateStatusLabel(afe.Message);
                    okToReleaseControls = true;
                }
			}
			catch (MissingPacketException mpe)
			{
				// The abort packet goes out first, and then finally starts a new flash thread that
				// begins again with a BOF.
				UpdateStatusLabel(mpe.Message);
				SendAbort();
				retryFlashingThread = true;
				okToReleaseControls = true;
			}
			catch (System.Threading.ThreadAbortException tae)
			{

				// ExceptionState carries the string passed to Thread.Abort, either from the Abort
				// button or from a queue handler's erase-error branch.
				if (tae.ExceptionState != null && tae.ExceptionState is string)
				{
					UpdateStatusLabel((string)tae.ExceptionState);
				}
				SendAbort();
				okToReleaseControls = true;
			}
			catch (System.Threading.ThreadInterruptedException)
			{
				SendAbort();
				okToReleaseControls = true;
			}
			catch (Exception e)
			{
				// Any other exception, such as an I/O error while reading the file, is shown in a
				// message box from the worker thread.
				System_GUI.Basic.BasicForm.BasicMessageBox(new object[] { e.Message, "Firmware Flashing Error", MessageBoxButtons.OK, MessageBoxIcon.Error });
				SendAbort();
				okToReleaseControls = true;
			}
			finally
			{
				bool beginFlash = true;
				bool abortFlash = false;
				bool close = true;
				
				// This is cleared before SetButtons runs, so once Close is enabled the close
				// checks let the form close.
				FirmwareFlashing = false;
				SetButtons(beginFlash, abortFlash, close);

				// False here means no catch ran, so the packer finished without an exception.
				if (okToReleaseControls == false)
				{
					UpdateStatusLabel("Firmware Flash Complete");

					//The gateway gets into a strange state after being firmware flashed.
					//We'll try and re-establish communication with the POINT/GATEWAY and this will
					//bring the PC and Gateway back into sync state wise.
					try
					{
						// After a one-second pause, a Request_System_Information is queued and its
						// System_Information reply awaited. Any failure, including a timeout, is
						// swallowed, since the flash itself has already completed.
						Thread.Sleep(1000);
						Request_System_Information rsi = new Request_System_Information();
						System_GUI.Basic.BasicForm._sendQueue.QueueMessage(rsi);
						iBaseMessage responseMsg = System_GUI.Basic.BasicForm.WaitForResponse((rsi.Id), typeof(PLC_Host_Message_Library.System_Information), Origin.MSG_ORIGIN_DEVICE);
					}
					catch (Exception)
					{
					}

				}

				//Unregister the message event handler
				System_GUI.Basic.BasicForm._sendQueue.MessageEventHandler -=
					new ApplicationSuiteLibrary.MessageQueue.MessageHanderEvent(_sendQueue_MessageEventHandler);
				// Both handlers are removed before any retry thread subscribes again.
				System_GUI.Basic.BasicForm._receiveQueue.MessageEventHandler -=
					new ApplicationSuiteLibrary.MessageQueue.MessageHanderEvent(_receiveQueue_MessageEventHandler);

				//Something went wrong in the firmware flash, but we're probably still communicating just fine with
				//the POINT/Gateway
				//Lets launch a new one of ourself to give it a shot again
				if (retryFlashingThread == true)
				{

					// Puts back the flashing button state, because the earlier SetButtons call
					// enabled Begin and Close.
					beginFlash = false;
					abortFlash = true;
					close = false;
					SetButtons(beginFlash, abortFlash, close);

					// The thread is started from this thread's finally and replaces
					// _flashingThread, so the Abort button and the erase-error branches reach the
					// restarted run.
					_flashingThread = new Thread(new ThreadStart(() => FlashFirmware(openFileDialog.FileName)));
					_flashingThread.Name = "Firmware Flashing Thread after missing packet";
					_flashingThread.IsBackground = false;
					_flashingThread.Start();

				}
			}
		}

		/// <summary>
		/// Runs for every message on the receive queue, but acts only on Firmware_Flash_Reply
		/// messages.
		/// </summary>
		private void _receiveQueue_MessageEventHandler(object sender, iBaseMessage msg)
		{
			Firmware_Flash_Reply ffr = msg as Firmware_Flash_Reply;
			if (ffr != null)
			{
                // A new erase is starting, so the stored reply and any pending signal are cleared
                // before the worker waits on them.
                if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.RECEIVED_AND_ERASING)
                {
                    _FirmwareFlashReply = null;
                    _FirmwareFlashEvent.Reset();
                }
				else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.ERASE_COMPLETE)
				{
					// The reply is stored before Set, so the worker reads it once WaitOne returns.
					_FirmwareFlashReply = ffr;
					_FirmwareFlashEvent.Set();
				}
                else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.SUCCESS)
                {
                    _FirmwareFlashReply = ffr;
                    _FirmwareFlashEvent.Set();
                }
                else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.ERASE_ERROR_IN_CMD_FIRMWARE_FLASH_PACKET)
                {
                    // Aborts the worker directly. FlashFirmware receives a ThreadAbortException
                    // carrying this message and sends the abort packet.
                    _flashingThread.Abort("Flash Erase Error");
                }

			}
		}

        /// <summary>
        /// The .sbin packer. It walks the region headers described for CheckFileCRC and splits each
        /// region's data into packets of at most MAX_PACKET_SIZE bytes.
        /// </summary>
        private void FlashSBinFile(string filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            UpdateStatusBar(0, (uint)fs.Length);
            uint fileSizeBytes = (uint)fs.Length;

            if (((fileSizeBytes / MAX_PACKET_SIZE) + 1) > (ushort)FlashStatus.Max)
            {
                throw new AbortFlashException("Firmware file exceeds the maximun length, aborting");
            }

            UpdateStatusLabel("Sending Firmware Flash BOF");

            Firmware_Flash ff = new Firmware_Flash();
            ff.PacketNumber = (ushort)FlashStatus.BOF;
            ff.FileSize = fileSizeBytes;

            // A missing or non-SUCCESS BOF reply aborts before any data is sent. FirmwareFlashing
            // is still false then, so SendAbort sends nothing.
            Firmware_Flash_Reply ffr = SendMessageWithRetry(ff);
            if (ffr == null || ffr.Status != Firmware_Flash_Reply.FirmwareStatus.SUCCESS)
            {
                throw new AbortFlashException(ffr, "Flash Failed:");
            }
			// Set only after the BOF is accepted. From here on, an abort is passed on to the
			// device.
			_firmwareFlashing = true;
            // Data packets are numbered from 1, and the numbering carries on across regions.
            ushort packetNumber = 1;

            byte[] buffer = new byte[fs.Length];
            BinaryReader br = new BinaryReader(fs);
            br.Read(buffer, 0, (int)fs.Length);
            br.Close();

            fs.Close();
            fs.Dispose();
            
            //Read number of regions in the sbin file
            ushort numRegions = BitConverter.ToUInt16(buffer, 0);

            //Keep a count of bytes sent
            int bytesSent = 2;

            UpdateStatusLabel("Sending Firmware Flash Packets");


            //Next can go through all the regions
            for (ushort i = 0; i < numRegions; i++)
            {

                // The config word is read only to step past it.
                ushort RConfig = BitConverter.ToUInt16(buffer, bytesSent);
                bytesSent += 2;
                //At this points bytesSent = 2 + whatever the region size is in words
                //Set an address to flash
                UInt32 flashAddres = BitConverter.ToUInt32(buffer, bytesSent);
                bytesSent += 4;
                //We're at the beginning of what we want to send, write it out
                UInt32 regionLengthBytes = BitConverter.ToUInt32(buffer, bytesSent);
                bytesSent += 4;
                //Skip the CRC
				UInt32 regionOverallCRC = BitConverter.ToUInt32(buffer, bytesSent);
				bytesSent += 4;

                
                // Counts the bytes of this region packed so far. bytesSent keeps the absolute
                // offset in buffer.
                uint regionBytesSent = 0;

                while (regionBytesSent < regionLengthBytes)
                {
                    //Must add bytes to divide by 2 to get the right address because we truncated it 32 bits
                    uint romAddress = flashAddres + (regionBytesSent >> 1);
                    
					// A 500-byte region goes out as 234, 234 and 32 bytes. That is 117, 117 and 16
					// words, at addresses flashAddres, +117 and +234.
					uint maximumBytesLeftOfPayloadToSend_Byte = MAX_PACKET_SIZE;
					if (maximumBytesLeftOfPayloadToSend_Byte > regionLengthBytes - regionBytesSent)
					{
						maximumBytesLeftOfPayloadToSend_Byte = regionLengthBytes - regionBytesSent;
					}

                    //Now at this point how many words to send
					UInt16 maximumBytesLeftOfPayloadToSend_Word = (ushort)((maximumBytesLeftOfPayloadToSend_Byte + 1) >> 1);

                    // The initial capacity of 256 covers the 6-byte header plus at most 234 data
                    // bytes.
                    MemoryStream ms = new MemoryStream(256);

                    //We only want to send max packet size words
                    //Write out the address 
                    ms.Write(BitConverter.GetBytes(romAddress), 0, 4);
					//Write out the length, have to divide by 2 since we're byte swapping our words into a byte array.
					ms.Write(BitConverter.GetBytes(maximumBytesLeftOfPayloadToSend_Word), 0, 2);

                    //Write out the message
                    for (int j = bytesSent; j < bytesSent + maximumBytesLeftOfPayloadToSend_Byte - 1; j += 2)
					{
						/* SWAP BYTES */
                        ms.WriteByte(buffer[j + 1]);
                        // Each pair is written second byte first. The loop stops before a trailing
                        // odd byte, so 32 bytes give 16 swapped pairs.
                        ms.WriteByte(buffer[j]);
                    }
					//Flash/kernel requires 16-bit alignment, if we went under by one byte, add a pad byte
					if ((maximumBytesLeftOfPayloadToSend_Byte & 1) == 1)
					{
						// For 7 bytes, the loop writes three swapped pairs and this step adds 0
						// and then the seventh byte. That makes 8 bytes, matching the 4 words in
						// the header.
						ms.WriteByte(0);
						ms.WriteByte(buffer[bytesSent + (int)maximumBytesLeftOfPayloadToSend_Byte - 1]);
					}

                    ff = new Firmware_Flash(); 
					ff.PacketNumber = packetNumber++;
					// The .sbin and .srec packets use this payload type, while .bin uses
					// FIRMWARE_FLASH_BIN_DATA.
					ff.PayloadType = PayloadType.FIRMWARE_FLASH_DATA;

                    // Rewinds the stream so Read copies the payload from its first byte.
                    ms.Seek(0, SeekOrigin.Begin);
                    ff.Payload = new byte[ms.Length];
                    ms.Read(ff.Payload, 0, ff.Payload.Length);

                    ffr = SendMessageWithRetry(ff);
                    if (ffr == null)
                    {
                        throw new AbortFlashException("Invalid PLC Response");
                    }

                    // The label and bar refresh only when packetNumber is a multiple of ten, which
                    // limits UI posts to one per ten packets.
                    if (packetNumber % 10 == 0)
                    {
                        UpdateStatusLabel("Packet number " + packetNumber.ToString() + " sent and ACK'd");
                        UpdateStatusBar((uint)bytesSent, fileSizeBytes);
                    }

                    //Increment bytesSent by the amount we sent
					bytesSent += (int)maximumBytesLeftOfPayloadToSend_Byte;
                    //Increment the region count by the same amount
					regionBytesSent += maximumBytesLeftOfPayloadToSend_Byte;

                }
            }
            // A final update after the last region shows the total reached.
            UpdateStatusLabel("Packet number " + packetNumber.ToString() + " sent and ACK'd");
            UpdateStatusBar((uint)bytesSent, fileSizeBytes);


            // The EOF reply is not examined here, but SendMessageWithRetry still throws if the
            // packet fails.
            ff = new Firmware_Flash();
            ff.PacketNumber = (ushort)FlashStatus.EOF;
            SendMessageWithRetry(ff);
        }


        /// <summary>
        /// The .bin packer. It sends the raw file in 512-byte chunks, and each chunk's address is
        /// its byte offset in the file.
        /// </summary>
        private void FlashBinFile(string filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            UpdateStatusBar(0, (uint)fs.Length);
            uint fileSizeBytes = (uint)fs.Length;

            if (((fileSizeBytes / MAX_PACKET_SIZE) + 1) > (ushort)FlashStatus.Max)
            {
                throw new AbortFlashException("Firmware file exceeds the maximun length, aborting");
            }

            UpdateStatusLabel("Sending Firmware Flash BOF");

            Firmware_Flash ff = new Firmware_Flash();
            ff.PacketNumber = (ushort)FlashStatus.BOF;
            ff.FileSize = fileSizeBytes;
            
			Firmware_Flash_Reply ffr = SendMessageWithRetry(ff);
			if (ffr == null || ffr.Status != Firmware_Flash_Reply.FirmwareStatus.SUCCESS)
			{
				throw new AbortFlashException(ffr, "Flash Failed:");
			}
			_firmwareFlashing = true;
			ushort packetNumber = 1;
            
            byte[] buffer = new byte[fs.Length];
            BinaryReader br = new BinaryReader(fs);
            br.Read(buffer, 0, (int)fs.Length);
            br.Close();
            
            fs.Close();
            fs.Dispose();
            
            // Rounds up: a 1300-byte file gives (1300 + 511) / 512 = 3 chunks of 512, 512 and 276
            // bytes. That is 256, 256 and 138 words, at addresses 0, 512 and 1024.
            ushort numRegions = (ushort)((fileSizeBytes + 511) / 512);
            
            UpdateStatusLabel("Sending Firmware Flash Packets");
            int bytesSent = 0;
            
            for (ushort i = 0; i < numRegions; i++)
            {
                ushort partitionNumber = i;
                uint address = i * 512u;
                uint chunkLength = 512;
                
				// Only the last chunk can be shorter than 512 bytes.
				if (fileSizeBytes - address < 512)
                {
                    chunkLength = fileSizeBytes - address;
                }
                ushort wordSize = (ushort)((chunkLength + 1) >> 1);
				MemoryStream ms = new MemoryStream();
				ms.Write(BitConverter.GetBytes(address), 0, 4);
				//For internal flash, we need to divide by two since the flash-d write function needs
				//the size in words instead of bytes.
				ms.Write(BitConverter.GetBytes(wordSize), 0, 2);

                // bytesSent holds the start offset of the current chunk. It is the base for the
                // copy loop and the value reported to the progress bar.
                bytesSent = (int)address;
                // Swaps and pads just as the .sbin packer does.
                for (int j = bytesSent; j < bytesSent + chunkLength - 1; j += 2)
                {
					ms.WriteByte(buffer[j + 1]);
					ms.WriteByte(buffer[j]);
                }
				//Add pad byte if we're off by one
				if ((chunkLength & 1) == 1)
				{
					ms.WriteByte(0);
					ms.WriteByte(buffer[bytesSent + (int)chunkLength - 1]);
				}

                ff = new Firmware_Flash();
                ff.PacketNumber = packetNumber++;
				ff.PayloadType = PayloadType.FIRMWARE_FLASH_BIN_DATA;
                
				// ToArray gives the same bytes as the rewind-and-read used by the other packers.
				ff.Payload = ms.ToArray();

				ffr = SendMessageWithRetry(ff);
				if (ffr == null)
				{
					throw new AbortFlashException("Invalid PLC Response");
				}

                if (packetNumber % 10 == 0)
                {
                    UpdateStatusLabel("Packet number " + packetNumber.ToString() + " sent and ACK'd");
                    UpdateStatusBar((uint)bytesSent, fileSizeBytes);
                }
            }
            UpdateStatusLabel("Packet number " + packetNumber.ToString() + " sent and ACK'd");
            UpdateStatusBar((uint)bytesSent, fileSizeBytes);
            //Now send EOB
            ff = new Firmware_Flash();
            ff.PacketNumber = (ushort)FlashStatus.EOF;
            SendMessageWithRetry(ff);

        }


		/// <summary>
		/// The .srec packer. It reads every line, parses each one with SREC and sends only data
		/// records, putting the parsed address and data into the same payload layout.
		/// </summary>
		private void FlashSRecFile(string filename)
		{
			StreamReader sr = new StreamReader(filename);
			List<string> allLines = new List<string>();

			UpdateStatusBar(0, (uint)sr.BaseStream.Length);

			string line = null;
			while ((line = sr.ReadLine()) != null)
			{
				allLines.Add(line);
			}

			uint bytesSent = 0;
			uint bytesAll = (uint)sr.BaseStream.Length;

			// The size check uses the text file's byte length, not the number of data bytes in the
			// records.
			if (((bytesAll / MAX_PACKET_SIZE) + 1) > (ushort)FlashStatus.Max)
			{
				throw new AbortFlashException("Firmware file exceeds the maximun length, aborting");
			}

			sr.Close();
			sr.Dispose();

			UpdateStatusLabel("Sending Firmware Flash BOF");

			Firmware_Flash ff = new Firmware_Flash();
            ff.PacketNumber = (ushort)FlashStatus.BOF;
			ff.FileSize = bytesAll;

			Firmware_Flash_Reply ffr = SendMessageWithRetry(ff);
			if (ffr == null || ffr.Status != Firmware_Flash_Reply.FirmwareStatus.SUCCESS)
			{
				throw new AbortFlashException(ffr, "Flash Failed:");
			}

			_firmwareFlashing = true;

			ushort packetNumber = 1;
			ASCIIEncoding encoding = new ASCIIEncoding();

			
			UpdateStatusLabel("Sending Firmware Flash Packets");

			//Send SREC packets
			foreach (string l in allLines)
			{
				// Progress is estimated from the line length plus two bytes for the line ending.
				bytesSent += (uint)(l.Length + 2);//add in CR+LF
				UpdateStatusBar(bytesSent, bytesAll);
				byte[] b = encoding.GetBytes(l);
				SREC s = new SREC();
				uint typ = 0;
				// A line that fails to parse aborts the whole flash, even after earlier packets
				// have been sent.
				bool success = s.parse(b, out typ);

				if (!success)
				{
					throw new AbortFlashException("Invalid SREC type encountered, line: " + packetNumber.ToString() + " aborting");
				}

				// Only records parsed as type 2 are sent. All other types are parsed and then
				// skipped.
				if (typ == 2)//Write operation, sometimes 3 or 1
				{
					ff = new Firmware_Flash();
                    ff.PacketNumber = packetNumber++;
					ff.PayloadType = PayloadType.FIRMWARE_FLASH_DATA;

                    MemoryStream ms = new MemoryStream();
					ms.Write(BitConverter.GetBytes(s.address), 0, 4);
					// Odd lengths are rounded up to a whole word: 5 data bytes become 6, so the
					// word count is 3.
					int paddedDataLength = s.data.Length + (s.data.Length & 1);
					ms.Write(BitConverter.GetBytes((ushort)(paddedDataLength >> 1)), 0, 2);
                
                    for (int j = 0; j < s.data.Length - 1; j += 2)
					{
						ms.WriteByte(s.data[j + 1]);
						ms.WriteByte(s.data[j]);
					}
					// With an odd length, a 0 byte is written and then the last data byte, the
					// same padding as the binary packers.
					if ((s.data.Length & 1) == 1)
					{
						ms.WriteByte(0); //add nul byte to end
						ms.WriteByte(s.data[s.data.Length - 1]);
					}

                    ms.Seek(0, SeekOrigin.Begin);
                    ff.Payload = new byte[ms.Length];
                    ms.Read(ff.Payload, 0, ff.Payload.Length);

					ffr = SendMessageWithRetry(ff);
					if (ffr == null)
					{
						throw new AbortFlashException("Invalid PLC Response");
					}

					// Only the label is refreshed here, because the bar already moves once per
					// line.
					if (packetNumber % 10 == 0)
					{
						UpdateStatusLabel("Packet number " + packetNumber.ToString() + " sent and ACK'd");
					}
				}
			}

            ff = new Firmware_Flash();
            ff.PacketNumber = (ushort)FlashStatus.EOF;
			SendMessageWithRetry(ff);
		}

		/// <summary>
		/// Runs for every message on the send queue. Of the reply statuses checked here, only an
		/// erase error does anything: it aborts the worker.
		/// </summary>
		private void _sendQueue_MessageEventHandler(object sender, iBaseMessage msg)
		{
			Firmware_Flash_Reply ffr = msg as Firmware_Flash_Reply;
			if (ffr != null)
			{
                if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.RECEIVED_AND_ERASING)
                {
                }
                else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.ERASE_COMPLETE)
                {
                }
                else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.ERASE_ERROR_IN_CMD_FIRMWARE_FLASH_PACKET)
                {
                    _flashingThread.Abort("Flash Erase Error");
                }
				
			}
            
        }

		/// <summary>
		/// Queues ff and waits up to 60 seconds for a Firmware_Flash_Reply with its Id. It returns
		/// only a SUCCESS reply and otherwise throws AbortFlashException or MissingPacketException.
		/// </summary>
		private Firmware_Flash_Reply SendMessageWithRetry(Firmware_Flash ff)
		{
			int retries = 0;
			bool msgSuccess = false;
			Firmware_Flash_Reply ffr = null;

			while (retries <= MAX_RETRIES && msgSuccess == false)
			{
				try
				{
					// Each attempt queues the same Firmware_Flash object again.
					System_GUI.Basic.BasicForm._sendQueue.QueueMessage(ff);
					iBaseMessage waitResponse =
						System_GUI.Basic.BasicForm.WaitForResponse((ff.Id), typeof(Firmware_Flash_Reply), Origin.MSG_ORIGIN_DEVICE, 60000);

					/* A dirty hack to work around this bug since the erase condition hangs our polling thread comms
						here */
					ffr = waitResponse as Firmware_Flash_Reply;

					// When the device answers the packet numbered FlashStatus.Min with
					// RECEIVED_AND_ERASING, the following replies come through the receive-queue
					// handler. The worker therefore waits on _FirmwareFlashEvent instead of
					// WaitForResponse.
					if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.RECEIVED_AND_ERASING && ffr.PacketNumber == (ushort)FlashStatus.Min)
					{
						UpdateStatusLabel("Erase in progress..");

						// Loops until SUCCESS. ERASE_COMPLETE only updates the label and waits
						// again, and each wait can last up to 120000 ms.
						while (true)
						{
							try
							{
								bool messageReceived = _FirmwareFlashEvent.WaitOne(120000);
								if (messageReceived == false)
								{
									throw new ApplicationSuiteLibrary.MessageTimeOutException(
										"Timeout waiting for erase complete, longer than 2 minutes");
								}
								ffr = _FirmwareFlashReply;
								_FirmwareFlashReply = null;
							}
							catch (ApplicationSuiteLibrary.MessageTimeOutException)
							{
								// The timeout is thrown and caught inside the same try. It becomes
								// an abort instead of reaching the outer timeout handler, which
								// would resend the packet.
								UpdateStatusLabel("Timeout waiting for the erase complete message");
								throw new AbortFlashException("Timeout waiting for erase to complete, longer than 2 minutes");
							}
							if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.ERASE_COMPLETE)
                            {
                                UpdateStatusLabel("Recevied Firmware Flash reply= erase completed");
                            }
							else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.SUCCESS)
                            {
                                break;
                            }
                            else
							{
                                // TestResponses throws for fatal statuses. For any other status,
                                // the loop waits for the next signal.
                                TestResponses(ffr, retries);
								
							}
						}
						// Reached only through the break on SUCCESS.
						msgSuccess = true;
					}
					else if (ffr.Status != Firmware_Flash_Reply.FirmwareStatus.SUCCESS)
					{
						// Every status that returns counts as one attempt before the same packet
						// is sent again.
						TestResponses(ffr, retries);
						// Each soft failure, such as CRCFAILED or NOT_SUPPORTED, costs one attempt
						// before the packet is sent again.
						retries++;
					}
					else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.SUCCESS)
					{
						msgSuccess = true;
					}
				}
				catch (ApplicationSuiteLibrary.MessageTimeOutException)
				{
					//retry again
					UpdateStatusLabel("Message time out, Retry Attemp " + retries.ToString());
					// Timeouts advance retries from 0 to 3 with a resend each time. The fourth
					// timeout makes it 4 and aborts.
					retries++;
					if (retries > MAX_RETRIES)
					{
						throw new AbortFlashException("Flash Aborting - Msg retries exceeded");
					}
				}
			}
		
			// Reached when soft failures have used up all four attempts. The last reply goes with
			// the exception.
			if (msgSuccess == false)
			{
				throw new AbortFlashException(ffr, "Flash Aborting - Msg retries exceeded");
			}
			return ffr;
		}

        /// <summary>
        /// Sorts a non-SUCCESS reply. SYSTEM_RESET, erase error, UTIL_MISSING and unknown statuses
        /// throw AbortFlashException, and MISSING_PACKET throws MissingPacketException. CRCFAILED,
        /// NOT_SUPPORTED and the erase-progress statuses return, so the caller resends or keeps
        /// waiting. retries is a copy, so increments here change only the returned value.
        /// </summary>
        private int TestResponses(Firmware_Flash_Reply ffr, int retries)
        {

			if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.SUCCESS)
			{

			}
			else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.SYSTEM_RESET)
			{
				//Abort!
				_Errors++;
                // The reply goes with the exception, and because its status is SYSTEM_RESET,
                // FlashFirmware sends no abort packet.
                throw new AbortFlashException(ffr, "PLC Aborted Firmware Flash");
			}
			else if (ffr.Status == PLC_Host_Message_Library.Firmware_Flash_Reply.FirmwareStatus.CRCFAILED)
			{
                UpdateStatusLabel("Bad CRC: " + ffr.PacketNumber.ToString());
				_Errors++;
				retries++;
				
			}
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.RECEIVED_AND_ERASING)
            {
                UpdateStatusLabel("Erase in progress..");
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.ERASE_COMPLETE)
            {
                UpdateStatusLabel("Erase complete..");
            }
			else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.ERASE_ERROR_IN_CMD_FIRMWARE_FLASH_PACKET)
			{
				UpdateStatusLabel("Flash Erase Error");
                _Errors++;
				throw new AbortFlashException(ffr, "Flash Erase Error");
			}
			else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.NOT_SUPPORTED)
			{
				UpdateStatusLabel("Message not supported");
				_Errors++;
			}
			else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.MISSING_PACKET)
			{
				_Errors++;
				UpdateStatusLabel("Missing Packet, Resending");
				retries++;
				// FlashFirmware catches this, sends an abort and starts a fresh flash from the
				// BOF.
				throw new MissingPacketException(ffr, "Missing Packet, restarting flash");
			}
			else if (ffr.Status == PLC_Host_Message_Library.Firmware_Flash_Reply.FirmwareStatus.UTIL_MISSING)
			{
				_Errors++;
				throw new AbortFlashException(ffr, "Firmware Flash utility on the FLASH-D is missing");
			}
			else
			{
				_Errors++;
				throw new AbortFlashException(ffr, "Unknown PLC status received, aborting");
			}
            return retries;
        }

        
		/// <summary>
		/// Does nothing until the device has accepted a BOF. After that it queues a
		/// FlashStatus.Abort packet and waits with WaitForResponse's default timeout.
		/// </summary>
		private void SendAbort()
		{
			if (FirmwareFlashing == true)
			{
				UpdateStatusLabel("Sending Firmware Flash Abort");
				Firmware_Flash ff = new Firmware_Flash();
                ff.PacketNumber = (ushort)FlashStatus.Abort;
				System_GUI.Basic.BasicForm._sendQueue.QueueMessage(ff);
				try
				{
					iBaseMessage waitResponse =
					System_GUI.Basic.BasicForm.WaitForResponse((ff.Id), typeof(Firmware_Flash_Reply), Origin.MSG_ORIGIN_DEVICE);
					// A failed or missing acknowledgement only changes the label, and the cleanup
					// goes on.
					UpdateStatusLabel("Firmware Flash Aborted");
				}
				catch (Exception)
				{
					//We don't really care if the plc/gw got this message

					UpdateStatusLabel("Firmware Flash Abort ACK not received");
				}
			}
		}
	}
}
