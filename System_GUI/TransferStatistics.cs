/*
 * Collects counters for a data transfer and raises events when they are updated or reset. The
 * counters, Bytes and LastDataTime are plain settable members. A background thread started in the
 * constructor adds link-quality figures from diagnostic messages and raises StatsReady after each
 * one. Rates are computed from Bytes over the time between StartTime and LastDataTime, and Dispose
 * ends the background thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PLC_Message_Library;

namespace System_GUI
{
    public class TransferStatistics : IDisposable
    {
        public string FileName;
        public volatile int Packets;
        private int _Bytes;
        public int Bytes { get { return _Bytes; } set { _Bytes = value; } }
        public volatile int Errors;
        public volatile int CRC_errors;
        public volatile int Resend;
        public DateTime StartTime;
        public volatile int MissingPackets;
        public volatile int Aborts;
        public volatile int LQR_PacketsReceived;
        public volatile int CSS_PHY_TX_Packets;
        public volatile string LastError;

        public delegate void GetStatsEvent();
        public event GetStatsEvent StatsReady;
        public event GetStatsEvent StatsReset;

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public volatile int NumberOfTransfersCompleted;

        private Thread _MonitorLinkQualityThread;

        /// <summary>
        /// Average bits per second from StartTime to LastDataTime: Bytes × 8 × 1000 divided by the
        /// elapsed milliseconds. For example, 12,500 bytes over 2,000 ms gives 100,000,000 / 2,000
        /// = 50,000. If less than 1 ms has elapsed, or LastDataTime is still its default and so
        /// earlier than StartTime, the result is 0.
        /// </summary>
        public int AverageEffectiveBaudRate
        {
            get
            {
                int AverageBaudRate = 0;

                lock (this)
                {
                    TimeSpan timeDiff = this.LastDataTime - this.StartTime;

                    if (timeDiff.TotalMilliseconds >= 1)
                    {
                        AverageBaudRate = (int)((ulong)(this.Bytes * 8L * 1000L) / (ulong)timeDiff.TotalMilliseconds);

                        if (AverageBaudRate < 0)
                        {
                            System.Diagnostics.Debug.Print("Bad bps");
                        }
                    }
                }
                if (AverageBaudRate == 0)
                {
                    System.Diagnostics.Debug.Print("Zero baud rate");
                }
                return AverageBaudRate;
            }
        }

        /// <summary>
        /// Uses the same formula for a given interval: 1,000 bytes in 250 ms gives 8,000,000 / 250
        /// = 32,000. Zero or negative milliseconds returns 0.
        /// </summary>
        public int CurrentEffectiveBaudRate(int bytes, int milliseconds)
        {
            int baudRate = 0;
            if (milliseconds > 0)
            {
                baudRate = (int)((ulong)(bytes * 8L * 1000L) / (ulong)milliseconds);
            }
            return baudRate;
        }

        private DateTime _LastDataTime;
        public DateTime LastDataTime
        {
            get { return _LastDataTime; }
            set { _LastDataTime = value; }
        }

        public TransferStatistics()
        {
            this.StartTime = System.DateTime.Now;
            this._MonitorLinkQualityThread = new Thread(new ThreadStart(MonitorLinkQualityData));
            this._MonitorLinkQualityThread.Name = "Monitor Link Quality Thread";
            this._MonitorLinkQualityThread.IsBackground = true;
            this._MonitorLinkQualityThread.Start();
        }

        public void ResetStats(string fileName)
        {
            this.FileName = fileName;
            ResetStats();
        }

        /// <summary>
        /// Zeroes the per-transfer counters and restarts StartTime. Name, FileName, LastDataTime
        /// and NumberOfTransfersCompleted keep their values. StatsReset handlers run on the calling
        /// thread.
        /// </summary>
        public void ResetStats()
        {
            this.Packets = 0;
            this.Bytes = 0;
            this.Errors = 0;
            this.CRC_errors = 0;
            this.Resend = 0;
            this.StartTime = System.DateTime.Now;
            this.MissingPackets = 0;
            this.Aborts = 0;
            this.LQR_PacketsReceived = 0;
            this.CSS_PHY_TX_Packets = 0;
            this.LastError = "";

            if (this.StatsReset != null)
            {
                this.StatsReset();
            }
        }

        /// <summary>
        /// Loops for the life of the object. Each pass waits, with -1 as the timeout argument, for
        /// a LinkQualityReport or ChannelSynchronizationStatus message from BUE. A report adds
        /// every packet total to LQR_PacketsReceived and every PER entry to CRC_errors. A sync
        /// status adds its PHY TX packet count to CSS_PHY_TX_Packets. StatsReady handlers therefore
        /// run on this thread, and any exception ends the loop and the thread.
        /// </summary>
        private void MonitorLinkQualityData()
        {
            uint[] msgArray = { (uint)DiagMessageId.LinkQualityReport, (uint)DiagMessageId.ChannelSynchronizationStatus };
            List<uint> msgIndList = new List<uint>(msgArray);
            while (true)
            {
                try
                {
                    bool receivedLinkQualityMessage = false;
                    ApplicationSuiteLibrary.iBaseMessage msg = Basic.BasicForm.WaitForResponse(msgIndList, Origin.BUE, -1);
                    if (msg is Link_Quality_Report)
                    {
                        Link_Quality_Report lqr = msg as Link_Quality_Report;
                        for (int i = 0; i < lqr.TotalNumberOfPackets.Length; i++)
                        {
                            this.LQR_PacketsReceived += lqr.TotalNumberOfPackets[i];
                        }

                        for (int i = 0; i < lqr.PER.Length; i++)
                        {
                            this.CRC_errors += lqr.PER[i];
                        }
                        receivedLinkQualityMessage = true;
                    }
                    else if (msg is Channel_Synchronization_Status)
                    {
                        Channel_Synchronization_Status css = msg as Channel_Synchronization_Status;
                        this.CSS_PHY_TX_Packets += (int)css.NumberOfPhyTxPackets;
                        receivedLinkQualityMessage = true;
                    }
                    if (receivedLinkQualityMessage && this.StatsReady != null)
                    {
                        this.StatsReady();
                    }
                }
                catch
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Raises StatsReady on the caller's thread, for example after the caller has changed
        /// counters directly.
        /// </summary>
        public void SendUpdate()
        {
            if (this.StatsReady != null)
            {
                this.StatsReady();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Ends the monitor thread if it is still running; the counters and event subscribers are
        /// left as they are.
        /// </summary>
        public void Dispose()
        {
            if (this._MonitorLinkQualityThread.IsAlive)
            {
                this._MonitorLinkQualityThread.Abort();
            }
        }

        #endregion
    }

}
