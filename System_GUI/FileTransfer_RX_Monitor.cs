namespace System_GUI
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Threading;
    using ApplicationSuiteLibrary;
    using PLC_Message_Library;
    using PLC_Host_Message_Library;
    using User_Messages;

    public class FileTransfer_RX_Monitor
    {
        #region Fields
        public delegate void TransferEvent(string msg);
        public event TransferEvent TransferCanceled;
        public event TransferEvent TransferCompleted;
        public event TransferEvent TransferStarted;
        public event TransferEvent PageSizeSet;
        public event TransferEvent TransferMessageReceived;
        public event TransferEvent StreamMode;

        public string FileName { get; set; }
        public uint TotalBytesReceived { get; set; }
        public uint TotalFilesReceived { get; set; }
        public uint FileTransferPageSize { get; set; }
        public uint FileSize { get; set; }
        private bool _streamModeSet = false;
        private bool[] _ReceivedPageArray = null;
        private int _LastPage;
        #endregion

        #region Constructors and Destructors
        public FileTransfer_RX_Monitor(TransferStatistics ts)
        {
            if (BaseMessage.PLC_Type == DeviceType.LITE_PLC)
                FileTransferPageSize = 56;
            Basic.RX_Stats.ResetStats();
            Basic.BasicForm._receiveQueue.MessageEventHandler += MonitorDataIndicationMessages;
        }
        #endregion

        #region Methods
        public void Cancel()
        {
            Thread t = new Thread(() => SendCancelCommand())
            {
                Name = "Canel File Transfer Thread",
                IsBackground = true
            };
            t.Start();
        }

        private void SendCancelCommand()
        {
            iDataTransfer dt = null;

            if (BaseMessage.PLC_Type == DeviceType.G3_PLC || BaseMessage.PLC_Type == DeviceType.G3_Bootloader)
            {
                dt = new G3_File_Transfer();
            }
            else if (BaseMessage.PLC_Type == DeviceType.LITE_PLC)
            {
                dt = new LITE_File_Transfer();
            }
            else
            {
                dt = new PRIME_File_Transfer();
            }

            dt.MessageType = MessageType.FileTransfer;
            dt.MessageSubtype = MessageSubtype.TransferCanceled;
            dt.MessageData = new byte[0];

            if (TransferCanceled != null)
            {
                TransferCanceled("File Transfer Canceled");
            }
            
            Basic.BasicForm.FileTransferActive = false;
            Basic.BasicForm.StopLinkQualityReport();

            Basic.RX_Stats.Aborts++;
            Basic.RX_Stats.SendUpdate();

            Basic.BasicForm._sendQueue.QueueMessage(dt);
            Basic.BasicForm.StopLinkQualityReport();
        }

        private void MonitorDataIndicationMessages(object sender, iBaseMessage bm)
        {
            try
            {
                iDataTransfer dt = null;

                if (bm is Data_Transfer_Indication_G3)
                {
                    dt = new G3_File_Indication(bm as Data_Transfer_Indication_G3);
                    Debug.Print("Received message type = {0}", bm.GetType().ToString());
                }
                else if (bm is Data_Transfer_Indication_PRIME)
                {
                    dt = new PRIME_File_Indication(bm as Data_Transfer_Indication_PRIME);
                    Debug.Print("Received message type = {0}", bm.GetType().ToString());
                }
                else if (bm is Data_Transfer_LITE)
                {
                    Data_Transfer_LITE pp = bm as Data_Transfer_LITE;

                    //Check this is a real File Transfer
                    ByteArray bytes = new ByteArray( new byte[] { pp.Data[0], pp.Data[1], pp.Data[2], pp.Data[3] });

                    if (bytes.Compare( new byte[] { 0,1,2,3}) != 0)
                    {
                        if (pp.Mode == PRIME_PushMode.Transfer)
                        {
                            dt = new LITE_File_Transfer(pp);
                            Basic.BasicForm._logQueue.QueueMessage(dt.ToString());
                            Debug.Print("Received message type = {0}", bm.GetType().ToString());
                        }
                    }
                }

                if( dt != null)
                    HandleMessage(dt);
            }
            catch (InvalidMessageException) 
            {
                #if DEBUG
                Debug.Print("Received message type had an invalid message exception");
                #endif
            }
            catch (ApplicationClosingException) {
                #if DEBUG
                Debug.Print("Received message type had an application closing exception");
                #endif
            }
            catch (Exception emp)
            {
                Basic.BasicForm._logQueue.QueueMessage("Exception in FileTransfer_RX_Monitor: " + emp.Message);
            }
        }

        private void HandleMessage(iDataTransfer dt)
        {
            Debug.Print("Message Type {0}..  SubType {1}", Print.Enum(dt.MessageType), Print.Enum(dt.MessageSubtype));
            if (dt.MessageType == MessageType.FileTransfer)
            {
                if (dt.MessageSubtype == MessageSubtype.Start )
                {
                    _streamModeSet = false;
                    StartTransfer(dt);
                    
                }
                else if (dt.MessageSubtype == MessageSubtype.Stream)
                {
                    if (!_streamModeSet && StreamMode != null)
                    {
                        _streamModeSet = true;
                        StreamMode("ON");
                    }

                    StreamTransfer(dt);
                }
                else if (dt.MessageSubtype == MessageSubtype.Ack)
                {
                    if (_streamModeSet == false)
                    {
                        _streamModeSet = true;
                        StreamMode("OFF");
                    }
                    AckTransfer(dt);
                }
                else if (dt.MessageSubtype == MessageSubtype.TransferCanceled)
                {
                    if (TransferCanceled != null)
                    {
                        TransferCanceled("File transfer canceled.");
                        Basic.RX_Stats.Aborts++;
                        Basic.RX_Stats.SendUpdate();
                    }

                    Basic.BasicForm.FileTransferActive = false;
                    Basic.BasicForm.StopLinkQualityReport();
                }
                else if (dt.MessageSubtype == MessageSubtype.GetMissingPages)
                {
                    ThreadStart threadStart = delegate {
                        ReturnMissingPages(dt);
                    };

                    Thread missingPageThread = new Thread(threadStart)
                    {
                        Name = "Sending Missing Pages Thread",
                        IsBackground = true
                    };
                    missingPageThread.Start();
                }
            }
        }

        private void AckTransfer(iDataTransfer dt)
        {
            try
            {
                iDataTransfer ack = dt.MakeAck();
                Basic.BasicForm._sendQueue.QueueMessage(ack);

                // A later page gives the size too when page 0 was missed
                if (dt.Page == 0 || FileTransferPageSize == 0)
                {
                    if (BaseMessage.PLC_Type == DeviceType.LITE_PLC)
                        FileTransferPageSize = 56;
                    else
                        FileTransferPageSize = (uint)dt.MessageData.Length;
                }
                //We hard code this because our message library does not support more than 56 bytes of application data

                if (!(dt.Page == _LastPage + 1))
                    Basic.RX_Stats.MissingPackets++;

                _LastPage = (int)dt.Page;

                if (!_ReceivedPageArray[dt.Page])
                    TotalBytesReceived += (uint)dt.MessageData.Length;

                _ReceivedPageArray[dt.Page] = true;

                uint offset = 0;
                using (FileStream fsWrite = new FileStream(FileName, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    offset = (uint)(dt.Page * FileTransferPageSize);
                    fsWrite.Seek(offset, SeekOrigin.Begin);
                    fsWrite.Write(dt.MessageData, 0, dt.MessageData.Length);
                    fsWrite.Close();
                }

                string statusUpdateString = string.Format("Offset= {0}  Page= {1}  Page Size= {2}  Msg Len= {3}  Total Bytes= {4}",
                    offset, dt.Page, FileTransferPageSize, dt.MessageData.Length, TotalBytesReceived);

                Debug.Print(statusUpdateString);

                lock (Basic.RX_Stats)
                {
                    Basic.RX_Stats.Bytes += dt.MessageData.Length;
                    Basic.RX_Stats.LastDataTime = System.DateTime.Now;
                    Basic.RX_Stats.Packets++;
                }

                if ((dt.Page == 0) && PageSizeSet != null)
                    PageSizeSet(FileTransferPageSize.ToString());

                if (Basic.BasicForm.FileTransferActive && (TransferMessageReceived != null))
                    TransferMessageReceived(statusUpdateString);

                if (TotalBytesReceived >= dt.Length)
                {
                    if (TransferCompleted != null)
                    {
                        Basic.BasicForm.FileTransferActive = false;
                        Basic.BasicForm.StopLinkQualityReport();
                        Basic.RX_Stats.NumberOfTransfersCompleted++;
                        Basic.RX_Stats.SendUpdate();
                        TransferCompleted("File Transfer Completed.");
                    }
                }

            }
            catch (Exception emp)
            {
                Debug.Print("ACK Transfer Exception: {0}", emp.Message);
            }
        }

        private void ReturnMissingPages(iDataTransfer dt)
        {
            int missingPages = 0;

            foreach (bool receivedPage in _ReceivedPageArray)
			{
                if (!receivedPage)
                    missingPages++;
			}

            if (missingPages == 0)
            {
                Debug.Print("No Missing Pages");

                //Change this because we have received all pages but the host
                //did not see our ack..  and thus sent us this request
                iDataTransfer ack = dt.MakeAck();
                ack.MessageSubtype = MessageSubtype.AckReceived;
                ack.NumberOfPages = 0;
                ack.MessageData = new byte[2];
                SendMessageWithAck(ack);

                if (TransferCompleted != null)
                {
                    Basic.BasicForm.FileTransferActive = false;
                    Basic.RX_Stats.NumberOfTransfersCompleted++;
                    TransferCompleted("File Transfer Completed");
                    Basic.BasicForm.StopLinkQualityReport();
                }
                return;
            }

            Debug.Print("Sending {0} Missing Pages..", missingPages);

            // With no page received yet the size is unknown (0), and one page number goes in each
            // message
            int pagesPerMessage = Math.Max(1, (int)FileTransferPageSize / 4);

            iDataTransfer missingPageMessage = dt.MakeAck();
            missingPageMessage.MessageSubtype = MessageSubtype.AckReceived;
            missingPageMessage.NumberOfPages = (uint)missingPages;

            
            int[] missingPageNumbers = new int[missingPages];

            int y = 0, o = 0;
            //Add all missing pages to a collection
            for (; y < _ReceivedPageArray.Length; y++ )
			{
                if (_ReceivedPageArray[y] == false)
                {
                    missingPageNumbers[o++] = y;
                }
			}

            //NOW.. place them into a message and send..
            int numberOfMessages = missingPageNumbers.Length / pagesPerMessage + 1;

            for (int i = 0; i < numberOfMessages; i++)
            {
                int messageRemaining = missingPages - (i * pagesPerMessage);
                int pagesPerThisMessage = 0;

                if (messageRemaining > pagesPerMessage)
                {
                    missingPageMessage.MessageData = new byte[pagesPerMessage * 4];
                }
                else
                {
                    missingPageMessage.MessageData = new byte[messageRemaining * 4];
                }

                pagesPerThisMessage = missingPageMessage.MessageData.Length / 4;

                int messageIndex = i * pagesPerMessage;

                for (int j = 0; j < pagesPerThisMessage; messageIndex++, j++)
				{
                    byte[] innerBuffer = BitConverter.GetBytes(missingPageNumbers[messageIndex]);
                    Buffer.BlockCopy(innerBuffer, 0, missingPageMessage.MessageData, j * 4, 4);
				}

                bool msgReceived = false;
                try
                {
                    msgReceived = SendMessageWithAck(missingPageMessage);
                }
                catch (MessageCanceledException)
                {
                }
                if (!msgReceived)
                {
                    if (TransferCanceled != null)
                    {
                        TransferCanceled("Retrys exceeded sending missing pages");
                    }

                    Basic.BasicForm.FileTransferActive = false;
                    Basic.BasicForm.StopLinkQualityReport();
                    break;
                }
            }
        }

        private bool SendMessageWithAck(iDataTransfer dt)
        {
            bool ackReceived = false;
            for (int i = 0; i < 3; i++)
            {
                Basic.BasicForm._sendQueue.QueueMessage(dt);

                try
                {
                    Basic.BasicForm.WaitForACK();
                    ackReceived = true;
                }
                catch (InvalidMessageException err) // Catch Invalid message exception
                {
                    Basic.RX_Stats.Errors++;
                    Basic.RX_Stats.Resend++;
                    Basic.RX_Stats.LastError = "Invalid Message Received: " + err.Message;
                    continue;
                }
                catch (MessageTimeOutException) // Catch Message time out exception
                {
                    Basic.RX_Stats.Errors++;
                    Basic.RX_Stats.Resend++;
                    Basic.RX_Stats.LastError = "Timeout waiting for ack";
                    continue;
                }
                catch (Exception) // Catch exceptions
                {
                    continue;
                }

                break;
                
            }
            return ackReceived;

        }

        private void StreamTransfer(iDataTransfer dt)
        {
            try
            {
                bool pageAlreadyReceived = _ReceivedPageArray[dt.Page];

                if (dt.Page == 0 || FileTransferPageSize == 0)
                {
                    if (PLC_Host_Message_Library.System_Information.DeviceType == DeviceType.LITE_PLC)
                        FileTransferPageSize = 56;
                    else
                        FileTransferPageSize = (uint)dt.MessageData.Length;
                }

                // Pages skipped count as missing; a page sent again is no gap
                if (dt.Page > _LastPage + 1)
                    Basic.RX_Stats.MissingPackets += (int)dt.Page - _LastPage - 1;

                _LastPage = (int)dt.Page;

                uint offset = 0;
                using (FileStream fsWrite = new FileStream(FileName, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    offset = (uint)(dt.Page * FileTransferPageSize);
                    fsWrite.Seek(offset, SeekOrigin.Begin);
                    fsWrite.Write(dt.MessageData, 0, dt.MessageData.Length);
                    fsWrite.Close();
                }

                if (!pageAlreadyReceived)
                    TotalBytesReceived += (uint)dt.MessageData.Length;

                _ReceivedPageArray[dt.Page] = true;

                string statusUpdateString = string.Format("Offset= {0}  Page= {1}  Page Size= {2}  Msg Len= {3}  Total RX={4}",
                    offset, dt.Page, FileTransferPageSize, dt.MessageData.Length, TotalBytesReceived);

                Debug.Print(statusUpdateString);

                lock (Basic.RX_Stats)
                {
                    Basic.RX_Stats.Bytes = (int)TotalBytesReceived;
                    Basic.RX_Stats.LastDataTime = System.DateTime.Now;
                    Basic.RX_Stats.Packets++;
                }

                if ((dt.Page == 0) && PageSizeSet != null)
                    PageSizeSet(FileTransferPageSize.ToString());

                if (Basic.BasicForm.FileTransferActive && (TransferMessageReceived != null))
                    TransferMessageReceived(statusUpdateString);
            }
            catch (Exception emp)
            {
                Debug.Print("Stream Transfer Exception: {0}", emp.Message);
            }
        }

        private void StartTransfer(iDataTransfer dt)
        {
            iDataTransfer ack = dt.MakeAck();
            Basic.BasicForm._sendQueue.QueueMessage(ack);

            TotalBytesReceived = 0;
            TotalFilesReceived += 1;
            FileSize = dt.Length;
            _LastPage = -1;

            Thread lqThread = new Thread(new ThreadStart(delegate
                { 
                    if(BaseMessage.PLC_Type == DeviceType.LITE_PLC)
                        Thread.Sleep(25);

                    Basic.BasicForm.StartLinkQualityReport((ushort)5);
                }));
            lqThread.Start();
            
            // c:\Temp on Windows, the temporary folder (/tmp) elsewhere; the port's own name
            StringBuilder filepath = new StringBuilder((Path.DirectorySeparatorChar == '\\') ? "c:\\Temp\\" : Path.GetTempPath());
            string portName = Path.GetFileName(Basic.BasicForm._currentSerialPort.PortName).ToLower().Replace("com", "");

            if (portName.Length == 1)
            {
                filepath.AppendFormat("ComPort-0{0}{1}", portName, Path.DirectorySeparatorChar);
            }
            else
            {
                filepath.AppendFormat("ComPort-{0}{1}", portName, Path.DirectorySeparatorChar);
            }

            //Check if path exists.. if not create it..
            if (!Directory.Exists(filepath.ToString()))
            {
                Directory.CreateDirectory(filepath.ToString());
            }

            FileName = filepath + Path.GetFileName(dt.Text);
            _ReceivedPageArray = new bool[dt.NumberOfPages];

            Basic.RX_Stats.ResetStats();

            if (dt.Status == 0)
            {
                File.Delete(FileName);
            }

            if (TransferStarted != null)
                TransferStarted(FileName);

        }
        #endregion
    }
}
