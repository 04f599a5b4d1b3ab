/*
 * Flashes firmware to a device over a communication channel from a background thread that the
 * constructor starts, showing progress on a VComControl and, when a server socket is given,
 * reporting a final status to it. FlashFirmware picks the .sbin or .srec encoder by file
 * extension. Each encoder sends a BOF packet with the file size, then data packets numbered from 1
 * through SendMessageWithRetry, then an EOF packet. Channel handlers run beside the flashing
 * thread: they pass erase replies to it through _FirmwareFlashReply and an AutoResetEvent, or
 * abort the thread on an erase error. Failures surface as AbortFlashException or
 * MissingPacketException, which FlashFirmware turns into an Abort packet and, after a missing
 * packet, a full restart on a new thread.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace AutomatedTestMiddleware
{
    /// <summary>
    /// Carries the reply that ended a flash, or null when there was none. FlashFirmware uses it to
    /// tell a device-initiated Abort, which it does not answer, from other failures, which send an
    /// Abort packet.
    /// </summary>
    [Serializable]
    public class AbortFlashException : Exception
    {
        private Firmware_Flash_Reply _FirmwareFlashReply = null;
        public Firmware_Flash_Reply FirmwareFlashReply
        {
            get { return _FirmwareFlashReply; }
            set { _FirmwareFlashReply = value; }
        }
        public AbortFlashException() : base("Received Abort Flash exception")
        {
        }
        public AbortFlashException(string note) : base(note)
        {
        }

        public AbortFlashException(Firmware_Flash_Reply ffr, string note)
            : base(note)
        {
            FirmwareFlashReply = ffr;
        }
    }

    /// <summary>
    /// TestResponses throws this when the device reports a missing packet. FlashFirmware catches
    /// it, sends an Abort and starts the whole flash again from BOF on a new thread.
    /// </summary>
    [Serializable]
    public class MissingPacketException : Exception
    {
        private Firmware_Flash_Reply _FirmwareFlashReply = null;
        public Firmware_Flash_Reply FirmwareFlashReply
        {
            get { return _FirmwareFlashReply; }
            set { _FirmwareFlashReply = value; }
        }
        public MissingPacketException() : base("Received missing packet exception")
        {
        }
        public MissingPacketException(string note) : base(note)
        {
        }

        public MissingPacketException(Firmware_Flash_Reply ffr, string note)
            : base(note)
        {
            FirmwareFlashReply = ffr;
        }
    }

    public class FirmwareFlash
    {
        const int MAX_RETRIES = 3;
        /// <summary>
        /// Largest data chunk per .sbin packet in bytes, which is 117 words. Both encoders also use
        /// it as the divisor in the file-size limit check.
        /// </summary>
        const uint MAX_PACKET_SIZE = 234;
        private delegate void UpdateStatusBarDelegate(int bytesSent, UInt32 totalBytes);
        /// <summary>
        /// TestResponses adds one for each error status it handles.
        /// </summary>
        private int _Errors = 0;
        /// <summary>
        /// Set once a BOF reply is accepted and cleared in FlashFirmware's finally block. SendAbort
        /// writes an Abort packet only while it is true, so failures before BOF send nothing to the
        /// device.
        /// </summary>
        private Boolean _FirmwareFlashing = false;
        private String _FlashFilename;
        private VComControl _VCC;
        private Thread _FlashingThread;
        /// <summary>
        /// Shared with _Channel_ReadMessageHandler. The handler stores an EraseCompelte or Ok reply
        /// and sets the event; the erase wait in SendMessageWithRetry takes the reply and clears
        /// the field. Because the event resets automatically, each Set releases one wait.
        /// </summary>
        Firmware_Flash_Reply _FirmwareFlashReply = null;
        AutoResetEvent _FirmwareFlashEvent = new AutoResetEvent(false);
        CommunicationChannel _Channel;
        SocketCommunicationChannel _ServerChannel;

        /// <summary>
        /// Constructing the object starts the flash: the control is reset to a green bar and the
        /// background thread starts at once, so the caller makes no further call. A null
        /// serverChannel only skips the XML status reports.
        /// </summary>
        public FirmwareFlash(VComControl vcc, String fileName, SocketCommunicationChannel serverChannel = null)
        {
            _ServerChannel = serverChannel;
            _VCC = vcc;
            _Channel = vcc.CommunicationChannel as CommunicationChannel;
            _FlashFilename = fileName;
            _VCC.Value = 1;
            _VCC.ForeColor = Color.DarkGreen;
            _VCC.BackColor = Color.SeaGreen;
            _VCC.TextColor = Color.Black;
            _FlashingThread = new Thread(() => FlashFirmware(_FlashFilename));
            _FlashingThread.IsBackground = true;
            _FlashingThread.Name = String.Format("{0}: Flashing Thread", _VCC.Name);
            _FlashingThread.Start();
        }

        #region - SendMessageWithRetry -
        /// <summary>
        /// Sends one packet and returns its reply, making up to MAX_RETRIES + 1 = 4 attempts. A
        /// timeout or any other non-Ok reply uses up one attempt. Abort, erase error, missing-packet
        /// and unknown replies end the loop by throwing, and so does running out of attempts.
        /// </summary>
        private Firmware_Flash_Reply SendMessageWithRetry(Firmware_Flash ff)
        {
            int retries = 0;
            Boolean sent = false;
            Firmware_Flash_Reply ffr = null;
            while (retries <= MAX_RETRIES && !sent)
            {
                try
                {
                    // Each attempt writes the same packet again and waits up to 60 seconds for a
                    // reply with its Id; a timeout lands in the MessageTimeOutException catch
                    // below.
                    _Channel.Write(ff);
                    iBaseMessage bm = _Channel.WaitForMessage(ff.Id, 60000);
                    ffr = bm as Firmware_Flash_Reply;
                    // Only an EraseInProgress reply carrying packet number FlashStatus.Min enters
                    // the erase wait. Later replies arrive through the read handler and the event,
                    // and this loop keeps waiting until one is Ok.
                    if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.EraseInProgress && ffr.PacketNumber == (ushort)FlashStatus.Min)
                    {
                        _VCC.Text = "Erase in progress.";
                        while (true)
                        {
                            try
                            {
                                // Each wait allows 120 seconds per signal, so an EraseCompelte
                                // followed by an Ok may take up to that long twice.
                                Boolean signalled = _FirmwareFlashEvent.WaitOne(120000);
                                if (!signalled)
                                {
                                    throw new MessageTimeOutException("Timeout waiting for erase complete, longer than 2 minutes");
                                }
                                ffr = _FirmwareFlashReply;
                                _FirmwareFlashReply = null;
                            }
                            catch (MessageTimeOutException)
                            {
                                // The timeout is rethrown as AbortFlashException here so that the
                                // outer MessageTimeOutException catch does not treat an erase
                                // timeout as a packet timeout that can be retried.
                                _VCC.Fill(Color.DarkRed, Color.Red, "Timeout waiting for the erase complete message", Color.Black);
                                throw new AbortFlashException("Timeout waiting for erase to complete, longer than 2 minutes");
                            }
                            if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.EraseCompelte)
                            {
                                _VCC.Text = "Recevied Firmware Flash reply= erase completed";
                            }
                            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Ok)
                            {
                                break;
                            }
                            else
                            {
                                // TestResponses throws for Abort, EraseError, MissingPacket,
                                // NoFlashUtilityPresent and unknown statuses; for the others it
                                // returns, and the loop waits for the next signal.
                                TestResponses(ffr, retries);
                            }
                        }
                        sent = true;
                    }
                    else if (ffr.Status != Firmware_Flash_Reply.FirmwareStatus.Ok)
                    {
                        // Error statuses that TestResponses returns from, such as BadCRC, use up
                        // one attempt, and the packet is written again.
                        TestResponses(ffr, retries);
                        retries++;
                    }
                    else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Ok)
                    {
                        sent = true;
                    }
                }
                catch (MessageTimeOutException)
                {
                    _VCC.Text = String.Format("Message time out, Retry Attemp {0}", retries);
                    // Example: the 4th timeout in a row makes retries 4, which is above
                    // MAX_RETRIES of 3, so this throws with no reply and FlashFirmware then sends
                    // an Abort.
                    ++retries;
                    if (retries > MAX_RETRIES)
                    {
                        throw new AbortFlashException("Flash Aborting - Msg retries exceeded");
                    }
                }
            }
            if (!sent)
            {
                // Reached when non-Ok replies have used up all attempts. The last reply goes with
                // the exception; its status is not Abort, so FlashFirmware sends an Abort packet.
                throw new AbortFlashException(ffr, "Flash Aborting - Msg retries exceeded");
            }
            return ffr;
        }
        #endregion
        #region - TestResponses -
        /// <summary>
        /// Sorts a reply by status. Statuses that end the flash throw; the others only update the
        /// control text and, for errors, _Errors. Ok returns retries unchanged.
        /// </summary>
        private int TestResponses(Firmware_Flash_Reply ffr, int retries)
        {
            if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Ok)
            {
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Abort)
            {
                _Errors += 1;
                throw new AbortFlashException(ffr, "PLC Aborted Firmware Flash");
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.BadCRC)
            {
                _VCC.Text = String.Format("Bad CRC: 0x{0:X4}", ffr.PacketNumber.ToString());
                _Errors += 1;
                ++retries;
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.EraseInProgress)
            {
                _VCC.Text = "Erase in progress..";
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.EraseCompelte)
            {
                _VCC.Text = "Erase complete..";
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.EraseError)
            {
                _VCC.Fill(Color.DarkRed, Color.Red, "Flash Erase Error", Color.Black);
                _Errors += 1;
                throw new AbortFlashException(ffr, "Flash Erase Error");
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.MessageNotsupported)
            {
                _VCC.Text = "Message not supported";
                _Errors += 1;
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.MissingPacket)
            {
                _Errors += 1;
                _VCC.Text = "Missing Packet, Resending";
                ++retries;
                // A MissingPacketException rather than an AbortFlashException, so FlashFirmware
                // restarts the flash instead of ending it.
                throw new MissingPacketException(ffr, "Missing Packet, restarting flash");
            }
            else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.NoFlashUtilityPresent)
            {
                _Errors += 1;
                _VCC.Fill(Color.DarkRed, Color.Red, "Firmware Flash utility on the FLASH-D is missing", Color.White);
                throw new AbortFlashException(ffr, "Firmware Flash utility on the FLASH-D is missing");
            }
            else
            {
                _Errors += 1;
                _VCC.Fill(Color.DarkRed, Color.Red, "Unknown PLC status received, aborting", Color.White);
                throw new AbortFlashException(ffr, "Unknown PLC status received, aborting");
            }
            return retries;
        }
        #endregion

        #region - FlashSbinFile -
        /// <summary>
        /// The .sbin layout read here is a UInt16 group count, then for each group a UInt16 section
        /// count, a UInt32 address, a UInt32 byte size and a UInt32 checksum, followed directly by
        /// that many data bytes. All values are read with BitConverter in the machine's byte order.
        /// </summary>
        private void FlashSBinFile(String filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            UpdateStatusBar(0, (UInt32)fs.Length);

            UInt32 binSize = (UInt32)fs.Length;
            // Rough packet estimate checked against the protocol limit. Example: a 1000-byte file
            // gives 1000 / 234 + 1 = 5 packets, which must not exceed FlashStatus.Max.
            if ((binSize / MAX_PACKET_SIZE) + 1 > (ushort)FlashStatus.Max)
            {
                throw new AbortFlashException("Firmware file exceeds the maximun length, aborting");
            }

            _VCC.Text = "Sending Firmware Flash BOF";

            Firmware_Flash ff = new Firmware_Flash();
            ff.PacketNumber = (ushort)FlashStatus.BOF;
            ff.FileSize = binSize;
            Firmware_Flash_Reply ffr = SendMessageWithRetry(ff);
            // Data packets follow only after an Ok BOF reply, and _FirmwareFlashing becomes true
            // only after this point.
            if (ffr == null || ffr.Status != Firmware_Flash_Reply.FirmwareStatus.Ok)
            {
                _VCC.Fill(Color.DarkRed, Color.Red, "Flash Failed", Color.Black);
                throw new AbortFlashException(ffr, "Flash Failed:");
            }

            _FirmwareFlashing = true;
            UInt16 packetCount = 1;
            // The file is read into memory only after the BOF exchange, while the stream is still
            // open.
            byte[] binFile = new byte[fs.Length];
            BinaryReader br = new BinaryReader(fs);
            br.Read(binFile, 0, (int)fs.Length);
            br.Close();
            fs.Close();
            fs.Dispose();
            // offset walks through binFile across all groups. It starts after the group count,
            // skips each 14-byte group header and then moves forward by each chunk sent.
            UInt16 groupCount = BitConverter.ToUInt16(binFile, 0);
            int offset = sizeof(UInt16);
            _VCC.Text = "Sending Firmware Flash Packets";
            for (UInt16 groupIdx = 0; groupIdx < groupCount; ++groupIdx)
            {
                UInt16 sectionCount = BitConverter.ToUInt16(binFile, offset);
                offset += sizeof(UInt16);
                UInt32 sectionAddress = BitConverter.ToUInt32(binFile, offset);
                offset += sizeof(UInt32);
                UInt32 sectionSize = BitConverter.ToUInt32(binFile, offset);
                offset += sizeof(UInt32);
                UInt32 checkSum = BitConverter.ToUInt32(binFile, offset);
                offset += sizeof(UInt32);
                UInt32 sizeSent = 0;
                while (sizeSent < sectionSize)
                {
                    // Addresses count 16-bit words, so half the bytes sent so far is added.
                    // Example: a 500-byte section goes out as 234, 234 and 32 bytes at
                    // sectionAddress, +117 and +234.
                    UInt32 targetAddress = sectionAddress + (sizeSent >> 1);
                    UInt32 sizeToSend = MAX_PACKET_SIZE;
                    if (sizeToSend > (sectionSize - sizeSent))
                    {
                        sizeToSend = (sectionSize - sizeSent);
                    }
                    // Rounds up so that an odd tail still fills a whole word: 234 bytes give 117
                    // words, 7 bytes give 4.
                    UInt16 wordsToSend = (UInt16)((sizeToSend + 1) >> 1);
                    // Payload layout: a 4-byte target address, a 2-byte word count, then the data
                    // with each byte pair swapped, so b0 b1 goes out as b1 b0.
                    MemoryStream ms = new MemoryStream(256);
                    ms.Write(BitConverter.GetBytes(targetAddress), 0, sizeof(UInt32));
                    ms.Write(BitConverter.GetBytes(wordsToSend), 0, sizeof(UInt16));
                    for (int idx = offset; idx + 1 < offset + sizeToSend; idx += 2)
                    {
                        ms.WriteByte(binFile[idx + 1]);
                        ms.WriteByte(binFile[idx + 0]);
                    }
                    // if the length is odd, fill in the last byte
                    if ((sizeToSend & 0x1) == 0x1)
                    {
                        // The padding word sends zero first and the last byte second, in the same
                        // swapped order as full pairs. Example: 7 bytes b0..b6 become b1 b0 b3 b2
                        // b5 b4 00 b6.
                        ms.WriteByte(0x00);
                        ms.WriteByte(binFile[offset + sizeToSend - 1]);
                    }
                    ff = new Firmware_Flash();
                    // Data packet numbers run 1, 2, 3 and on across all groups; packetCount ends
                    // one past the last number used.
                    ff.PacketNumber = packetCount++;
                    ff.PayloadType = PayloadType.FIRMWARE_FLASH_DATA;
                    ms.Seek(0, SeekOrigin.Begin);
                    ff.Payload = new byte[ms.Length];
                    ms.Read(ff.Payload, 0, ff.Payload.Length);

                    ffr = SendMessageWithRetry(ff);
                    if (ffr == null)
                    {
                        throw new AbortFlashException("Invalid PLC Response");
                    }
                    // Every 10 packets the bar shows offset, which includes header bytes, against
                    // the file length.
                    if (packetCount % 10 == 0)
                    {
                        UpdateStatusBar(offset, binSize);
                    }
                    if (packetCount % 50 == 0)
                    {
                        _VCC.Text = String.Format("Packet number {0} sent and ACK'd", packetCount);
                    }
                    offset += (int)sizeToSend;
                    sizeSent += sizeToSend;
                }
            }
            // Final progress and text update before EOF. The EOF reply is checked only through the
            // exceptions that SendMessageWithRetry throws.
            _VCC.Text = String.Format("Packet number {0} sent and ACK'd", packetCount);
            UpdateStatusBar(offset, binSize);
            ff = new Firmware_Flash();
            ff.PacketNumber = (ushort)FlashStatus.EOF;
            SendMessageWithRetry(ff);
        }
        #endregion
        #region - FlashSRecFile -
        /// <summary>
        /// Reads the whole text file into a list of lines first. The size limit uses the file's
        /// byte length, not the size of the data records.
        /// </summary>
        private void FlashSRecFile(String filename)
        {
            StreamReader tsr = new StreamReader(filename);
            List<String> tsrLines = new List<string>();
                    
            UpdateStatusBar(0, (UInt32)tsr.BaseStream.Length);
            String tsrLine;
            while ((tsrLine = tsr.ReadLine()) != null)
            {
                tsrLines.Add(tsrLine);
            }
            UInt32 bytesSent = 0;
            UInt32 fileSize = (UInt32)tsr.BaseStream.Length;
            if ((fileSize / MAX_PACKET_SIZE) + 1 > (ushort)FlashStatus.Max)
            {
                throw new AbortFlashException("Firmware file exceeds the maximun length, aborting");
            }
            tsr.Close();
            tsr.Dispose();
            // Start message
            _VCC.Text = "Sending Firmware Flash BOF";
            Firmware_Flash ff = new Firmware_Flash();
            ff.PacketNumber = (ushort)FlashStatus.BOF;
            ff.FileSize = fileSize;
            Firmware_Flash_Reply ffr = SendMessageWithRetry(ff);
            if (ffr == null || ffr.Status != Firmware_Flash_Reply.FirmwareStatus.Ok)
            {
                throw new AbortFlashException(ffr, "Flash Failed:");
            }
            _FirmwareFlashing = true;
            UInt16 packetCount = 1;
            ASCIIEncoding ae = new ASCIIEncoding();
            _VCC.Text = "Sending Firmware Flash Packets";
            foreach (String tmp in tsrLines)
            {
                // Progress adds each line's length plus two bytes for a line ending and is updated
                // before the line is parsed.
                bytesSent += (UInt32)(tmp.Length + 2);
                UpdateStatusBar((int)bytesSent, fileSize);
                // map SREC structure
                byte[] tX = ae.GetBytes(tmp);
                SRec tsr2 = new SRec();
                UInt32 rectype = 0;
                // A line that SRec.parse rejects aborts the flash; the number shown is
                // packetCount, the next data packet number.
                if (!tsr2.parse(tX, out rectype))
                {
                    _VCC.Fill(Color.DarkRed, Color.Red, String.Format("Invalid SREC type encountered, line: {0} - Aborting", packetCount), Color.Black);
                    throw new AbortFlashException("Invalid SREC type encountered, line: " + packetCount.ToString() + " aborting");
                }
                // Only records of type 2 become data packets; every other type is skipped without
                // using a packet number.
                if (rectype != 2)
                {
                    continue;
                }
                ff = new Firmware_Flash();
                ff.PacketNumber = packetCount++;
                ff.PayloadType = PayloadType.FIRMWARE_FLASH_DATA;
                MemoryStream ms = new MemoryStream();
                // Same payload layout as the .sbin path: the record address as 4 bytes, then the
                // word count, then the swapped byte pairs.
                ms.Write(BitConverter.GetBytes(tsr2.address), 0, 4);
                // len rounds an odd data length up by one. Example: 5 data bytes give len 6 and a
                // word count of 3, with the last word sent as 00 b4.
                int len = tsr2.data.Length + (tsr2.data.Length & 0x1);
                ms.Write(BitConverter.GetBytes((ushort)(len >> 1)), 0, 2);
                for (int i = 0; i + 1 < tsr2.data.Length; i += 2)
                {
                    ms.WriteByte(tsr2.data[i + 1]);
                    ms.WriteByte(tsr2.data[i + 0]);
                }

                // if the length is odd, fill in the last byte
                if ((tsr2.data.Length & 0x1) == 0x1)
                {
                    ms.WriteByte(0x00);
                    ms.WriteByte(tsr2.data[tsr2.data.Length - 1]);
                }
                ms.Seek(0, SeekOrigin.Begin);
                ff.Payload = new byte[ms.Length];
                ms.Read(ff.Payload, 0, ff.Payload.Length);

                ffr = SendMessageWithRetry(ff);

                if (ffr == null)
                {
                    throw new AbortFlashException("Invalid PLC Response");
                }
                // The bar is driven by bytesSent above, so only the text is updated here.
                if (packetCount % 50 == 0)
                {
                    _VCC.Text = String.Format("Packet number {0} sent and ACK'd", packetCount);
                }
            }
            // Done message
            ff = new Firmware_Flash();
            ff.PacketNumber = (ushort)FlashStatus.EOF;
            SendMessageWithRetry(ff);
        }
        #endregion

        /// <summary>
        /// Sends a best-effort Abort once data flashing has begun. It paints the bar red, writes
        /// the packet once without retries, reports an error status to the server channel if there
        /// is one, and waits 3 seconds for any reply with the packet's Id. A missing reply only
        /// changes the text; nothing is thrown.
        /// </summary>
        private void SendAbort()
        {
            if (_FirmwareFlashing)
            {
                UpdateStatusBar(-1, 100);
                _VCC.Fill(Color.DarkRed, Color.Red, "Sending Firmware Flash Abort", Color.Black);
                Firmware_Flash ff = new Firmware_Flash();
                ff.PacketNumber = (ushort)FlashStatus.Abort;
                _Channel.Write(ff);
                if (_ServerChannel != null)
                {
                    global::AutomatedTestMiddleware.Messages.FirmwareUpgradeStatus fwu = new global::AutomatedTestMiddleware.Messages.FirmwareUpgradeStatus();
                    fwu.Status = StatusCode.Error_Invalid_Generic;
                    fwu.StatusDetails = "Firmware upgrade aborted";
                    String xml_reply = AutomatedTestMiddleware.Generate_XML_Format(_Channel, fwu, _Channel.Name);
                    _ServerChannel.Write(xml_reply);
                }
                try
                {
                    _Channel.WaitForMessage(ff.Id, 3000);
                    _VCC.Text = "Firmware Flash Aborted";
                }
                catch (Exception)
                {
                    _VCC.Text = "Firmware Flash Abort ACK not received";
                }
            }
        }

        /// <summary>
        /// Runs on the flashing thread. It flushes queued messages and subscribes the handlers
        /// before the encoder sends BOF, so an earlier reply is not taken as one for this flash.
        /// </summary>
        private void FlashFirmware(String filename)
        {
            _Channel.ReadMessageQueue.FlushQueue();
            bool retry = false;
            bool failed = false;
            _Channel.ReadMessageHandler += new ChannelMessageHanderEvent(_Channel_ReadMessageHandler);
            _Channel.WriteMessageHandler += new ChannelMessageHanderEvent(_Channel_WriteMessageHandler);
            FileInfo fi = new FileInfo(filename);
            try
            {
                // The extension comparison ignores case, so .SBIN or .Srec files are accepted too.
                if (fi.Extension.ToLower().CompareTo(".sbin") == 0)
                {
                    FlashSBinFile(filename);
                }
                else if (fi.Extension.ToLower().CompareTo(".srec") == 0)
                {
                    FlashSRecFile(filename);
                }
                // Success is reported to the server only when the encoder returned without
                // throwing.
                if (_ServerChannel != null)
                {
                    global::AutomatedTestMiddleware.Messages.FirmwareUpgradeStatus fwu = new global::AutomatedTestMiddleware.Messages.FirmwareUpgradeStatus();
                    fwu.Status = StatusCode.Success;
                    fwu.StatusDetails = "Firmware upgrade completed";
                    String xml_reply = AutomatedTestMiddleware.Generate_XML_Format(_Channel, fwu, _Channel.Name);
                    _ServerChannel.Write(xml_reply);
                }
            }
            catch (AbortFlashException afe)
            {
                // A null reply means a failure with no device reply behind it, such as a timeout
                // or an oversized file, so the device is told to abort.
                if (afe.FirmwareFlashReply == null)
                {
                    _VCC.Fill(Color.DarkRed, Color.Red, afe.Message, Color.White);
                    SendAbort();
                    // failed marks any failure. It stops the finally block from showing "Complete"
                    // and from querying the device.
                    failed = true;
                }
                else if (afe.FirmwareFlashReply.Status == Firmware_Flash_Reply.FirmwareStatus.Abort)
                {
                    // The device itself aborted, so no Abort packet is sent back.
                    _VCC.Fill(Color.DarkRed, Color.Red, afe.Message, Color.White);
                    failed = true;
                }
                else
                {
                    _VCC.Fill(Color.DarkRed, Color.Red, afe.Message, Color.White);
                    SendAbort();
                    failed = true;
                }
            }
            catch (MissingPacketException mpe)
            {
                _VCC.Fill(Color.DarkRed, Color.Red, mpe.Message, Color.White);
                SendAbort();
                // retry makes the finally block start a new FlashFirmware thread on the same file
                // once cleanup is done.
                retry = true;
                failed = true;
            }
            catch (System.Threading.ThreadAbortException tae)
            {
                // Raised when a channel handler calls _FlashingThread.Abort on an erase error. The
                // runtime rethrows it after this catch, but the finally block still runs first.
                if (tae.ExceptionState != null && tae.ExceptionState is String)
                {
                    _VCC.Fill(Color.DarkRed, Color.Red, tae.Message, Color.Black);
                }
                SendAbort();
                failed = true;
            }
            catch (System.Threading.ThreadInterruptedException)
            {
                SendAbort();
                failed = true;
            }
            catch (Exception e)
            {
                _VCC.Fill(Color.DarkRed, Color.Red, String.Format("Firmware Flashing Error - {0}", e.Message), Color.Black);
                SendAbort();
                failed = true;
            }
            finally
            {
                // Cleared before anything else in cleanup so that SendAbort cannot write again
                // after this point.
                _FirmwareFlashing = false;
                if (!failed)
                {
                    _VCC.Text = "Firmware Flash Complete";
                    try
                    {
                        // On success the device gets one second, then a system information request
                        // is sent. Its reply is awaited for 3 seconds and not used; any failure is
                        // ignored.
                        Thread.Sleep(1000);
                        Request_System_Information req_sys_info = new Request_System_Information();
                        _Channel.Write(req_sys_info);
                        _Channel.WaitForMessage(req_sys_info.Id, 3000);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Removing works with a new delegate instance because delegates compare equal by
                // target and method. Unsubscribing here keeps a restarted flash from receiving
                // double callbacks.
                _Channel.ReadMessageHandler -= new ChannelMessageHanderEvent(_Channel_ReadMessageHandler);
                _Channel.WriteMessageHandler -= new ChannelMessageHanderEvent(_Channel_WriteMessageHandler);
                if (retry)
                {
                    // The restart captures the same filename and runs after the handlers are
                    // removed, so it subscribes again from scratch.
                    _FlashingThread = new Thread(() => FlashFirmware(filename));
                    _FlashingThread.Name = "Firmware Flashing Thread after missing packet";
                    _FlashingThread.IsBackground = false;
                    _FlashingThread.Start();
                }
            }
        }

        /// <summary>
        /// Watches messages written on the channel. A Firmware_Flash_Reply with EraseError aborts
        /// the flashing thread as the read handler does; other statuses are ignored.
        /// </summary>
        void _Channel_WriteMessageHandler(iCommunicationChannel cc, iBaseMessage bm)
        {
            Firmware_Flash_Reply ffr = bm as Firmware_Flash_Reply;
            if (ffr != null)
            {
                if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.EraseInProgress)
                {
                }
                else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.EraseCompelte)
                {
                }
                else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.EraseError)
                {
                    UpdateStatusBar(-1, 100);
                    _FlashingThread.Abort("Flash Erase Error");
                }
            }
        }
        /// <summary>
        /// Feeds the erase wait in SendMessageWithRetry. EraseInProgress clears the stored reply
        /// and resets the event; EraseCompelte and Ok store the reply and release one wait;
        /// EraseError paints the bar red and aborts the flashing thread.
        /// </summary>
        void _Channel_ReadMessageHandler(iCommunicationChannel cc, iBaseMessage bm)
        {
            Firmware_Flash_Reply ffr = bm as Firmware_Flash_Reply;
            if (ffr != null)
            {
                if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.EraseInProgress)
                {
                    _FirmwareFlashReply = null;
                    _FirmwareFlashEvent.Reset();
                }
                else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.EraseCompelte)
                {
                    _FirmwareFlashReply = ffr;
                    _FirmwareFlashEvent.Set();
                }
                else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.Ok)
                {
                    _FirmwareFlashReply = ffr;
                    _FirmwareFlashEvent.Set();
                }
                else if (ffr.Status == Firmware_Flash_Reply.FirmwareStatus.EraseError)
                {
                    UpdateStatusBar(-1, 100);
                    _FlashingThread.Abort("Flash Erase Error");
                }
            }
        }

        /// <summary>
        /// Sets the bar to bytesSent out of totalBytes and clamps any overshoot to full. A negative
        /// bytesSent marks an error and fills the bar red; for example, UpdateStatusBar(-1, 100)
        /// sets both Maximum and Value to 100.
        /// </summary>
        private void UpdateStatusBar(int bytesSent, UInt32 totalBytes)
        {
            if (bytesSent >= 0)
            {
                if (bytesSent > totalBytes)
                {
                    bytesSent = (int)totalBytes;
                }
                _VCC.Maximum = (int)totalBytes;
                _VCC.Minimum = 0;
                _VCC.Value = bytesSent;
                _VCC.ForeColor = Color.DarkSeaGreen;
                _VCC.BackColor = Color.DarkGreen;
            }
            else
            {
                // Flag error condition
                _VCC.Maximum = (int)totalBytes;
                _VCC.Minimum = 0;
                _VCC.Value = (int)totalBytes;
                _VCC.ForeColor = Color.Red;
                _VCC.BackColor = Color.DarkRed;
            }
        }
    }
}
