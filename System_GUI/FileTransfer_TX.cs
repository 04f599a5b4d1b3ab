/*
 * Sends a file to a device page by page through the shared send queue on Basic.BasicForm, and
 * defines an attribute that marks methods as script methods. StartTransfer starts a foreground
 * thread that first sends a CONTROL start message and waits for an acknowledgment. In stream mode
 * it then sends DATA pages, each waiting for a confirmation, and repeats QUERY rounds until the
 * device reports no missing pages. Otherwise it sends DATA_DONE pages, each waiting for an
 * acknowledgment. One message object is rewritten for every send, so its Page, Length and
 * NumberOfPages carry state between steps, and progress goes to events and to the counters on
 * Basic.TX_Stats.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PLC_Host_Message_Library;
using User_Messages;
using System.IO;
using System.Windows.Forms;
using PLC_Message_Library;

namespace System_GUI
{
    /// <summary>
    /// Transmit side of a file transfer: the constructor picks the message kind from
    /// BaseMessage.PLC_Type, and Cancel can be called from another thread while the transfer thread
    /// runs.
    /// </summary>
    public class FileTransfer_TX
    {
        /// <summary>
        /// Each event receives a short text describing what happened.
        /// </summary>
        public delegate void TransferEvent(string msg);
        public event TransferEvent TransferCanceled;
        public event TransferEvent TransferFailed;
        public event TransferEvent TransferCompleted;
        /// <summary>
        /// Raised after each query round with the number of missing pages the device reported.
        /// </summary>
        public event TransferEvent ReceivedMissingPages;
        public event TransferEvent TransferMessageSent;
        public event TransferEvent TransferStarted;

        /// <summary>
        /// The single message object reused for start, data, query and cancel messages; set once in
        /// the constructor according to the device type.
        /// </summary>
        iDataTransfer _DataTransferMessage = null;

        //PRIME 2.1 & LITE 1.3 addition
        Thread FileTransferThread;
        /// <summary>
        /// Holds 0 or 1 and is changed with Interlocked so only one CANCEL is sent per transfer,
        /// even when Cancel and the send loop both ask for one; StartTransfer resets it.
        /// </summary>
        int _cancelSent = 0;
        /// <summary>
        /// Static, so message ids keep increasing across all instances; each start command takes
        /// the next value.
        /// </summary>
        public static UInt32 _messageId = 0;
        /// <summary>
        /// Stay 0 unless Set_LITE_Addresses runs on a LITE device; the start command and
        /// AckTransfer pages copy them onto the shared message.
        /// </summary>
        public uint _SourceAddress = 0;
        public uint _DestinationAddress = 0;

        /// <summary>
        /// Resets the TX statistics, sets the page size from application settings and chooses the
        /// message class and acknowledgment mode for the device type. Stream mode is the default.
        /// </summary>
        public FileTransfer_TX(TransferStatistics ts)
        {
            Basic.TX_Stats.ResetStats();

            FileTransferPageSize = (uint) PLC_Application_Suite.Properties.Settings.Default.FileTransferPageSize;
            // LITE devices ignore the configured size and always use 56-byte pages.
            if (PLC_Message_Library.BaseMessage.PLC_Type == DeviceType.CLEAR_LITE_TYPE)
                FileTransferPageSize = 56; //LITE File Transfer

            _DataTransferMessage = null;
            if (BaseMessage.PLC_Type == DeviceType.CLEAR_RT_TYPE ||
                BaseMessage.PLC_Type == DeviceType.CLEAR_TYPE)
            {
                _DataTransferMessage = new G3_File_Transfer();
                // The mode is set on Data_Transfer rather than on this instance; G3-type devices
                // get AckEach and every other type gets AckOne.
                Data_Transfer.DataTransferMode = PLC_Host_Message_Library.DataTransferMode.AckEach;
            }
            else if (BaseMessage.PLC_Type == DeviceType.CLEAR_LITE_TYPE)
            {
                _DataTransferMessage = new LITE_File_Transfer();
                Data_Transfer.DataTransferMode = PLC_Host_Message_Library.DataTransferMode.AckOne;
            }
            else
            {
                _DataTransferMessage = new PRIME_File_Transfer();
                Data_Transfer.DataTransferMode = PLC_Host_Message_Library.DataTransferMode.AckOne;
            }

            this.StreamTransfer = true;
        }

        /// <summary>
        /// Must run before StartTransfer to take effect, because the start command copies the
        /// addresses. On any device that is not LITE, both addresses are reset to 0.
        /// </summary>
        public void Set_LITE_Addresses(uint source, uint destination)
        {
            if (PLC_Message_Library.BaseMessage.PLC_Type == DeviceType.CLEAR_LITE_TYPE)
            {
                _SourceAddress = source;
                _DestinationAddress = destination;
            }
            else
            {
                _SourceAddress = 0;
                _DestinationAddress = 0;
            }
        }

        /// <summary>
        /// Clearing FileTransferActive makes the send loop stop before its next page. The CANCEL is
        /// sent on its own thread, so the caller does not block on the acknowledgment retries.
        /// </summary>
        public void Cancel()
        {
            FileTransferActive = false;
            Thread t = new Thread(() => SendCancelCommand()) {Name = "TX Sending Cancel Thread"};
            t.Start();
            Basic.BasicForm.StopLinkQualityReport();
        }

        /// <summary>
        /// With a null or empty file name, it raises TransferCanceled and returns without starting
        /// a thread. Otherwise it clears the cancel flag, marks the transfer active on both this
        /// object and the form, and runs FileTransferProcess.
        /// </summary>
        public void StartTransfer()
        {
            if (FileName == null || FileName.Length == 0)
            {
                FileTransferActive = false;
                if (TransferCanceled != null)
                    TransferCanceled("No file name specified");
                Basic.BasicForm.StopLinkQualityReport();
                return;
            }

            Interlocked.Exchange(ref _cancelSent, 0);
            Basic.BasicForm.FileTransferActive = true;
            FileTransferActive = true;
            Basic.TX_Stats.FileName = FileName;

            FileTransferThread = new Thread(() => FileTransferProcess());
            FileTransferThread.Name = "File Transfer Thread";
            // A foreground thread keeps the process alive until the transfer ends.
            FileTransferThread.IsBackground = false;
            FileTransferThread.Start();
        }

        /// <summary>
        /// Body of the transfer thread. If the start command is not acknowledged, it reports
        /// failure and stops. Otherwise it runs the stream or acknowledged send path. A
        /// MessageCanceledException from either path ends here as TransferCanceled plus an abort
        /// count.
        /// </summary>
        void FileTransferProcess()
        {
            try
            {
                bool ok = SendStartCommand();
                if (!ok)
                {
                    // The error counters are only updated when a TransferFailed handler is
                    // subscribed.
                    if (TransferFailed != null)
                    {
                        Basic.TX_Stats.Errors++;
                        Basic.TX_Stats.LastError = "Unable to start the file transfer";
                        TransferFailed("Unable to start the file transfer.");
                    }
                    Basic.BasicForm.StopLinkQualityReport();
                    Basic.BasicForm.FileTransferActive = false;
                }
                else if (StreamTransfer)
                    StreamFile();
                else
                    AckTransfer();
            }
            catch (MessageCanceledException mce)
            {
                if (TransferCanceled != null)
                {
                    TransferCanceled(mce.Message);
                }
                Basic.TX_Stats.Aborts++;
                Basic.TX_Stats.SendUpdate();
                Basic.BasicForm.StopLinkQualityReport();
            }
        }

        /// <summary>
        /// The first caller swaps the flag from 0 to 1 and proceeds, and every later caller sees 1
        /// and returns. The cancel event and abort count are raised before the CANCEL goes out. The
        /// message is then sent with acknowledgment retries, and a MessageCanceledException from
        /// that send is swallowed.
        /// </summary>
        void SendCancelCommand()
        {
            if (Interlocked.Exchange(ref _cancelSent, 1) == 1)
                return;
            try
            {
                _DataTransferMessage.MessageSubtype = MessageSubtype.CANCEL;
                _DataTransferMessage.MessageData = new Byte[0];

                Basic.BasicForm.StartLinkQualityReport(5);
                if (TransferCanceled != null)
                {
                    TransferCanceled("File Transfer Canceled");
                }
                Basic.TX_Stats.Aborts++;
                Basic.TX_Stats.SendUpdate();
                Basic.BasicForm.StopLinkQualityReport();

                SendMessageWithAck(_DataTransferMessage);
            }
            catch (MessageCanceledException)
            {
            }
        }
        /// <summary>
        /// Sends the file as DATA_DONE pages, each waiting for an acknowledgment, and stops early
        /// on cancel or on a page that fails all retries.
        /// </summary>
        void AckTransfer()
        {
            // Stays true only if the loop runs to the end, which is the only case that raises
            // TransferCompleted.
            bool updateDone = true;
            for (int pos = 0; pos < FileSize; pos += (int) FileTransferPageSize)
            {
                if (!FileTransferActive)
                {
                    SendCancelCommand();
                    updateDone = false;
                    break;
                }

                // Last page is shortened: with Length 130 and 56-byte pages, pos 0, 56 and 112
                // give lengths 56, 56 and 18.
                uint length = _DataTransferMessage.Length - (uint) pos;
                if (length > FileTransferPageSize) length = FileTransferPageSize;
                _DataTransferMessage.MessageData = new byte[length];

                // The file is reopened for each page, so no handle is held between pages.
                using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    fs.Seek(pos, SeekOrigin.Begin);
                    fs.Read(_DataTransferMessage.MessageData, 0, (int) length);
                }

                _DataTransferMessage.MessageType = MessageType.Data_Transfer;
                _DataTransferMessage.MessageSubtype = MessageSubtype.DATA_DONE;
                _DataTransferMessage.ResendCount = 0;
                _DataTransferMessage.Status = 0;
                _DataTransferMessage.DAddress = _DestinationAddress;
                _DataTransferMessage.SAddress = _SourceAddress;
                // Counted before the acknowledgment, so a page that then fails is still included.
                TotalBytesSent += length;

                if (TransferMessageSent != null)
                    TransferMessageSent("Message Sent");

                if (!SendMessageWithAck(_DataTransferMessage))
                {
                    if (TransferFailed != null)
                    {
                        Basic.TX_Stats.Errors++;
                        Basic.TX_Stats.Aborts++;
                        TransferFailed("Transfer failed");
                    }
                    updateDone = false;
                    Basic.BasicForm.StopLinkQualityReport();
                    Basic.BasicForm.FileTransferActive = false;
                    break;
                }

                // Locks the shared statistics object so these three updates stay together for any
                // other code that locks it.
                lock(Basic.TX_Stats)
                {
                    Basic.TX_Stats.Bytes += (int)length;
                    Basic.TX_Stats.Packets++;
                    Basic.TX_Stats.LastDataTime = DateTime.Now;
                }
                // Advanced only after a successful acknowledgment, so the next message carries the
                // next page index.
                _DataTransferMessage.Page++;
            }
            if (updateDone)
            {
                if (TransferCompleted != null)
                {
                    Basic.TX_Stats.NumberOfTransfersCompleted++;
                    Basic.TX_Stats.SendUpdate();
                    TransferCompleted("File Transfer Complete");
                }
                Basic.BasicForm.StopLinkQualityReport();
                Basic.BasicForm.FileTransferActive = false;
            }
        }
        /// <summary>
        /// Sends every page as DATA with a confirmation per page, then hands over to
        /// ResendMissingPages. The file offset comes from Page, which SendStartCommand set to 0.
        /// </summary>
        void StreamFile()
        {
            while (true)
            {
                // Page 2 with 56-byte pages gives pos 112.
                uint pos = _DataTransferMessage.Page * FileTransferPageSize;
                // Checked before the end test, so a cancel that arrives after the last page still
                // sends CANCEL and skips the query phase.
                if (!FileTransferActive)
                {
                    SendCancelCommand();
                    return;
                }

                if (pos >= _DataTransferMessage.Length) //this is the end of this transmit
                    break;

                uint length = _DataTransferMessage.Length - pos;
                if (length > FileTransferPageSize) length = FileTransferPageSize;
                _DataTransferMessage.MessageData = new Byte[length];

                using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    int position = (int)(_DataTransferMessage.Page * FileTransferPageSize);
                    fs.Seek(position, SeekOrigin.Begin);
                    fs.Read(_DataTransferMessage.MessageData, 0, (int) length);
                }

                _DataTransferMessage.MessageType = MessageType.Data_Transfer;
                _DataTransferMessage.MessageSubtype = MessageSubtype.DATA;
                _DataTransferMessage.ResendCount = 0;
                _DataTransferMessage.Status = 0;

                // A page that gets no confirmation after three tries ends the transfer without a
                // query phase.
                if (!SendMessageWithConfirm(_DataTransferMessage))
                {
                    if (TransferFailed != null)
                    {
                        Basic.TX_Stats.Errors++;
                        Basic.TX_Stats.Aborts++;
                        TransferFailed("Transfer failed");
                    }
                    Basic.BasicForm.StopLinkQualityReport();
                    Basic.BasicForm.FileTransferActive = false;
                    return;
                }

                lock (Basic.TX_Stats)
                {
                    Basic.TX_Stats.Bytes += (int)length;
                    Basic.TX_Stats.Packets++;
                    Basic.TX_Stats.LastDataTime = DateTime.Now;
                }
                _DataTransferMessage.Page++;
                TotalBytesSent += length;

                if (TransferMessageSent != null)
                    TransferMessageSent("Message Sent");
            }
            // Reached only after every page has been confirmed once.
            ResendMissingPages();
        }


        /// <summary>
        /// Repeats query rounds: sends a QUERY, collects the device's RESPONSE messages listing
        /// missing page numbers, and resends those pages, until a round reports none. A failed
        /// query or a failed resend ends the loop.
        /// </summary>
        void ResendMissingPages()
        {
            while (true)
            {
                _DataTransferMessage.MessageSubtype = MessageSubtype.QUERY;
                _DataTransferMessage.MessageData = new Byte[0];
                // Waits 250 ms before each query.
                System.Threading.Thread.Sleep(250);
                if (!SendMessageWithConfirm(_DataTransferMessage))
                {
                    if (TransferFailed != null)
                    {
                        TransferFailed("Transfer failed waiting to resend missing pages.");
                    }
                    Basic.BasicForm.StopLinkQualityReport();
                    Basic.BasicForm.FileTransferActive = false;
                    return;
                }

                // The array is created from the first response of this round, and i counts how
                // many page numbers have been stored so far.
                int[] missingPageArray = null;
                int i = 0;

                while (true)
                {
                    try
                    {
                        // Waits the default time for a data-transfer message (id 0); a
                        // MessageTimeOutException ends collection below.
                        ApplicationSuiteLibrary.iBaseMessage response = Basic.BasicForm.WaitForResponse(0u);//receive query response from the device
                        iDataTransfer query = null;

                        // Turns the received message into the matching file-message type.
                        // Unrecognised messages leave query null and the loop waits again.
                        if (response is PLC_Host_Message_Library.Data_Transfer_Indication_G3)
                            query = new G3_File_Indication((PLC_Host_Message_Library.Data_Transfer_Indication_G3)response);
                        else if (response is PLC_Host_Message_Library.Data_Transfer_Indication_PRIME)
                            query = new PRIME_File_Indication((PLC_Host_Message_Library.Data_Transfer_Indication_PRIME)response);
                        else if (response is PLC_Host_Message_Library.Data_Transfer_LITE)
                            query = new LITE_File_Transfer((PLC_Host_Message_Library.Data_Transfer_LITE)response);

                        if (query != null)
                        {
                            if (query.MessageSubtype == MessageSubtype.RESPONSE)
                            {
                                // Every RESPONSE is acknowledged before its contents are used.
                                iDataTransfer ack = query.MakeAck();
                                Basic.BasicForm._sendQueue.QueueMessage(ack);

                                // A response with zero pages means nothing is missing, and the
                                // null array leads to the completion path below.
                                if (query.NumberOfPages == 0)
                                {
                                    missingPageArray = null;
                                    break;
                                }

                                if (missingPageArray == null) //this only happens for the first one
                                {
                                    // Capped at the file's own page count: a device reporting 10
                                    // pages for a 6-page file gets 6 slots.
                                    missingPageArray = new int[Math.Min(query.NumberOfPages, _DataTransferMessage.NumberOfPages)];
                                }

                                int j = 0;
                                // Reads 4-byte page numbers with BitConverter in host byte order
                                // until the data or the array runs out; 12 data bytes give three
                                // page numbers.
                                for (; j * 4 + 4 <= query.MessageData.Length && i + j < missingPageArray.Length; j++)
                                {
                                    missingPageArray[i + j] = BitConverter.ToInt32(query.MessageData, j * 4);
                                }
                                i += j;
                            }
                            // Collection stops when the stored count reaches the latest message's
                            // NumberOfPages or the array is full. This check also runs for
                            // recognised messages that are not RESPONSE.
                            if (i == query.NumberOfPages || (missingPageArray != null && i >= missingPageArray.Length)) break;
                        }
                    }
                    catch (ApplicationSuiteLibrary.MessageTimeOutException)
                    {
                        // A timeout ends collection with whatever has been stored; if nothing
                        // arrived, the array is still null and the completion path follows.
                        break;
                    }
                }

                // Reports the array's size, which can exceed the number of entries actually
                // filled.
                if (ReceivedMissingPages != null)
                {
                    int numberOfMissingPages = 0;
                    if (missingPageArray != null)
                        numberOfMissingPages = missingPageArray.Length;
                    string info = string.Format("Received missing pages: {0}.", numberOfMissingPages);
                    ReceivedMissingPages(info);
                }
                // No missing pages means the file is complete: it raises the event, counts the
                // transfer and clears the active flags.
                if (missingPageArray == null)
                {
                    if (TransferCompleted != null)
                    {
                        Basic.TX_Stats.NumberOfTransfersCompleted++;
                        TransferCompleted("File Transfer Complete");
                    }

                    Basic.BasicForm.StopLinkQualityReport();
                    Basic.BasicForm.FileTransferActive = false;
                    return;
                }
                else if (!SendMissingPages(missingPageArray))
                {
                    // A resend failure is reported as a cancel, not as a failure.
                    if (TransferCanceled != null)
                    {
                        Basic.TX_Stats.Aborts++;
                        TransferCanceled("Unable to transfer missing Pages");
                    }
                    Basic.BasicForm.StopLinkQualityReport();
                    return;
                }
            }
        }

        /// <summary>
        /// Resends each listed page as DATA with a confirmation and returns false at the first page
        /// that fails all retries. Negative page numbers and pages past the end of the file are
        /// skipped.
        /// </summary>
        bool SendMissingPages(int[] missingPageArray)
        {
            bool ok = true;

            foreach (int pg in missingPageArray)
            {
                uint length = 0;
                // Multiplied as long, so a large page number cannot wrap before the range check.
                long requestedPosition = (long)pg * FileTransferPageSize;
                if (pg < 0 || requestedPosition >= _DataTransferMessage.Length)
                    continue;
                int position = (int)requestedPosition;
                length = FileTransferPageSize;
                // Shortens the last page: with Length 130 and 56-byte pages, page 2 starts at 112
                // and sends 18 bytes.
                if (length + position > _DataTransferMessage.Length)
                    length = _DataTransferMessage.Length - (uint) position;

                _DataTransferMessage.MessageData = new Byte[length];
                using (FileStream fs = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                {
                    fs.Seek(position, SeekOrigin.Begin);
                    fs.Read(_DataTransferMessage.MessageData, 0, (int) length);
                }

                _DataTransferMessage.MessageType = MessageType.Data_Transfer;
                _DataTransferMessage.MessageSubtype = MessageSubtype.DATA;
                _DataTransferMessage.ResendCount = 0;
                _DataTransferMessage.Status = 0;
                // Page is set to the listed number, so the page number sent matches the data read.
                _DataTransferMessage.Page = (UInt32)pg;

                if (!SendMessageWithConfirm(_DataTransferMessage))
                {
                    if (TransferFailed != null)
                    {
                        Basic.TX_Stats.Aborts++;
                        TransferFailed("Transfer failed");
                    }
                    ok = false;
                    break;
                }

                _DataTransferMessage.Page++;
            }
            return ok;
        }

        /// <summary>
        /// Starts the link quality report on a separate thread that is not waited for; on LITE
        /// devices that thread pauses 250 ms before and after starting it. It then fills the shared
        /// message with the file's size, page count, name and a new id, and sends it as CONTROL
        /// with acknowledgment retries.
        /// </summary>
        bool SendStartCommand()
        {
            Thread lqt = new Thread(() => 
            {
                if (BaseMessage.PLC_Type == DeviceType.CLEAR_LITE_TYPE)
                {
                    System.Threading.Thread.Sleep(250);
                    Basic.BasicForm.StartLinkQualityReport(5);
                    System.Threading.Thread.Sleep(250);
                }
                else
                {
                    Basic.BasicForm.StartLinkQualityReport(5);
                }
            });
            lqt.Start();

            //set up
            FileInfo fleInfo = new FileInfo(FileName);
            // Length is read from the file system here, so FileSize reflects the file at start
            // time.
            uint fileLength = (uint) fleInfo.Length;

            _DataTransferMessage.Page = 0;
            _DataTransferMessage.Status = 0;
            // Rounds up: a 130-byte file with 56-byte pages gives (129 / 56) + 1 = 3 pages.
            _DataTransferMessage.NumberOfPages = ((fileLength - 1) / FileTransferPageSize) + 1;
            _DataTransferMessage.Length = fileLength;
            _DataTransferMessage.Text = FileName;
            _DataTransferMessage.MessageType = MessageType.Data_Transfer;
            _DataTransferMessage.MessageSubtype = MessageSubtype.CONTROL;
            // Post-increment, so the first transfer in the process uses id 0.
            _DataTransferMessage.MessageId = _messageId++;
            _DataTransferMessage.DAddress = _DestinationAddress;
            _DataTransferMessage.SAddress = _SourceAddress;
            
            FileSize = fileLength;
            TotalBytesSent = 0;


            bool ok= SendMessageWithAck(_DataTransferMessage);
            if (ok && TransferStarted != null)
                TransferStarted("File Transfer Started");

            // Cleared so that later data, query and cancel messages do not carry the file name.
            _DataTransferMessage.Text = "";
            return ok;
        }

        /// <summary>
        /// Queues the message and waits for an acknowledgment, up to three times; returns false
        /// after three invalid or timed-out replies. A MessageCanceledException, or any other
        /// exception, ends the attempts with a MessageCanceledException. On a debug build, an
        /// invalid message also does.
        /// </summary>
        bool SendMessageWithAck(iDataTransfer dt)
        {
            bool ok = false;
            for (int i = 0; i < 3; i++)
            {
                Basic.BasicForm._sendQueue.QueueMessage(dt);

                // Only LITE messages are written to the log queue on each send.
                if (dt is LITE_File_Transfer)
                    Basic.BasicForm._logQueue.QueueMessage(dt.ToString());
                
                try
                {
                    Basic.BasicForm.WaitForACK();
                    ok = true;
                }
                catch (ApplicationSuiteLibrary.InvalidMessageException e)
                {
                    Basic.TX_Stats.Errors++;
                    Basic.TX_Stats.Resend++;
                    dt.ResendCount++;

                    Basic.BasicForm._logQueue.QueueMessage("Exception in FileTransfer_T (SendMessageWithAck): " + e.Message);

                    if (Basic.IsDebugBuild)
                        throw new MessageCanceledException("Invalid Message Received (SendMessageWithAck): " + e.Message, null);
                    continue;
                }
                catch(ApplicationSuiteLibrary.MessageTimeOutException time)
                {
                    Basic.BasicForm._logQueue.QueueMessage("Message Timeout waiting for ACK: " + time.Message);
                    Basic.TX_Stats.Errors++;
                    Basic.TX_Stats.Resend++;
                    dt.ResendCount++;
                    continue;
                }
                catch (MessageCanceledException mce)
                {
                    Basic.BasicForm._logQueue.QueueMessage(mce.Message);
                    throw new MessageCanceledException (mce.Message, null);
                }
                catch (Exception e)
                {
                    Basic.BasicForm._logQueue.QueueMessage("Unknown exception in FileTransfer_T (SendMessageWithAck): " + e.Message);
                    throw new MessageCanceledException("Unknown exception (SendMessageWithAck): " + e.Message, null);
                }
                // Reached only after WaitForACK returns, so a success ends the retries at once.
                break;
            }
            return ok;
        }
        /// <summary>
        /// Same three-try pattern as SendMessageWithAck, but waits for a confirmation and retries
        /// only on timeout; any other exception from WaitForConfirm propagates to the caller.
        /// </summary>
        bool SendMessageWithConfirm(iDataTransfer dt)
        {
            bool ok = false;
            for (int i = 0; i < 3; i++)
            {
                Basic.BasicForm._sendQueue.QueueMessage(dt);

                if (dt is LITE_File_Transfer)
                    Basic.BasicForm._logQueue.QueueMessage(dt.ToString());
                
                try
                {
                    Basic.BasicForm.WaitForConfirm();
                    ok = true;
                }
                catch (ApplicationSuiteLibrary.MessageTimeOutException)
                {
                    Basic.TX_Stats.Errors++;
                    Basic.TX_Stats.Resend++;
                    dt.ResendCount++;
                    continue;
                }
                break;
            }
            return ok;
        }

        public string FileName {get; set;}
        public UInt32 TotalBytesReceived {get; set;}
        public UInt32 TotalBytesSent {get; set;}
        public Boolean StreamTransfer {get; set;}
        public UInt32 TotalFilesSent {get; set;}
        public UInt32 FileTransferPageSize {get; set;}
        public UInt32 FileSize {get; set;}
        public Boolean FileTransferActive { get; set; }
    }
}

namespace System_GUI
{
    /// <summary>
    /// Marks a method as a script method. It records the script types it belongs to, the target it
    /// runs against, and an optional short name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ScriptAttribute : System.Attribute
    {
        #region Public Members

        public List<ScriptType> TypeList {get; set;}
        /// <summary>
        /// Reads the first entry of TypeList, which throws on an empty list. Setting it replaces
        /// the whole list with that single value.
        /// </summary>
        public ScriptType Type // Keeping this for backwards compatability
        {
            get {return TypeList[0];}
            set {TypeList.Clear(); TypeList.Add(value);}
        }

        /// <summary>
        /// Set only by the constructor that takes a short name; null otherwise.
        /// </summary>
        public string ShortName { get; set; }

        public ScriptTarget Target { get; set; }

        /// <summary>
        /// Attribute that defines a method as a script method.
        /// </summary>
        public ScriptAttribute()
        {
            TypeList = new List<ScriptType>();
            // Because the Type setter clears the list, this leaves TypeList holding just
            // ScriptType.All.
            Type = ScriptType.All;
            Target = ScriptTarget.Host;
        }

        /// <summary>
        /// Attribute that defines a method as a script method.
        /// </summary>
        /// <param name="type">The script type of the method</param>
        public ScriptAttribute(ScriptType type)
        {
            TypeList = new List<ScriptType>();
            // Leaves TypeList with exactly this one type.
            Type = type;
            Target = ScriptTarget.Host;
        }

        /// <summary>
        /// Attribute that defines a method as a script method.
        /// </summary>
        /// <param name="target">The target the script runs against</param>
        /// <param name="type">The script types of the method</param>
        public ScriptAttribute(ScriptTarget target, params ScriptType[] type)
        {
            TypeList = new List<ScriptType>();
            // With no types passed, TypeList stays empty and reading Type will throw.
            TypeList.AddRange(type);
            Target = target;
        }

        /// <summary>
        /// Same as the target-and-types constructor, plus a short name.
        /// </summary>
        public ScriptAttribute(ScriptTarget target, string shortName, params ScriptType[] type)
        {
            TypeList = new List<ScriptType>();
            TypeList.AddRange(type);
            Target = target;
            ShortName = shortName;
        }

        #endregion Public Members
    }
}
