/*
 * Shows live and cumulative file-transfer statistics for one transmit source and one receive
 * source, each a TransferStatistics object. The display is four titled sections of label/value
 * lines. A caller attaches a source through TX_TransferStats or RX_TransferStats, which subscribes
 * this panel to the source's StatsReady and StatsReset events. On each StatsReady, the handler
 * reads the source's running totals and shows the difference from the previously shown total as
 * the "current" value, then stores the new total. The totals lines therefore also serve as the
 * memory of the last update. Both directions share _LastUpdateTime, which every update, every
 * reset event and ResetStats move to now.
 */
using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace System_GUI
{
    public class IntermediateTransferStatisticsPanel : DynamicUserControl
    {
        private Dynamic_Forms.DynamicLabel _current_TX_Title;
        private Dynamic_Forms.DynamicLine _current_TX_File;
        private Dynamic_Forms.DynamicLine _current_TX_Packets;
        private Dynamic_Forms.DynamicLine _current_TX_Bytes;
        private Dynamic_Forms.DynamicLine _current_TX_Errors;
        private Dynamic_Forms.DynamicLine _current_TX_Resends;
        private Dynamic_Forms.DynamicLine _current_TX_Duration;
        private Dynamic_Forms.DynamicLine _current_TX_Bps;
        private Dynamic_Forms.DynamicLine _current_TX_LastError;
        private Dynamic_Forms.DynamicLabel _current_RX_Title;
        private Dynamic_Forms.DynamicLine _current_RX_File;
        private Dynamic_Forms.DynamicLine _current_RX_Packets;
        private Dynamic_Forms.DynamicLine _current_RX_Bytes;
        private Dynamic_Forms.DynamicLine _current_RX_CRC_Errors;
        private Dynamic_Forms.DynamicLine _current_RX_MissingPackets;
        private Dynamic_Forms.DynamicLine _current_RX_Duration;
        private Dynamic_Forms.DynamicLine _current_RX_Bps;
        private Dynamic_Forms.DynamicLine _current_RX_LastError;



        private Dynamic_Forms.DynamicLabel _TX_Totals_Title;
        private Dynamic_Forms.DynamicLine _TX_Total_Packets;
        private Dynamic_Forms.DynamicLine _TX_Total_Bytes;
        private Dynamic_Forms.DynamicLine _TX_Total_Files_Sent;
        private Dynamic_Forms.DynamicLine _TX_Total_Messages_Sent;
        private Dynamic_Forms.DynamicLine _TX_Total_Errors;
        private Dynamic_Forms.DynamicLine _TX_Total_Aborts;
        private Dynamic_Forms.DynamicLine _TX_Total_Resends;
        private Dynamic_Forms.DynamicLine _TX_Total_Duration;
        private Dynamic_Forms.DynamicLine _TX_Ave_Bps;


        private Dynamic_Forms.DynamicLabel _RX_Totals_Title;
        private Dynamic_Forms.DynamicLine _RX_Total_Packets;
        private Dynamic_Forms.DynamicLine _RX_Total_Bytes;
        private Dynamic_Forms.DynamicLine _RX_Total_Files_Received;
        private Dynamic_Forms.DynamicLine _RX_Total_Messages_Received;
        private Dynamic_Forms.DynamicLine _RX_Total_Aborts;
        private Dynamic_Forms.DynamicLine _RX_Total_CRC_Errors;
        private Dynamic_Forms.DynamicLine _RX_Total_MissingPackets;
        private Dynamic_Forms.DynamicLine _RX_Total_Duration;
        private Dynamic_Forms.DynamicLine _RX_Ave_Bps;

        /// <summary>
        /// Holds the receive and transmit sources now attached; null means no events are wired for
        /// that direction.
        /// </summary>
        TransferStatistics _RX_Stats = null;
        TransferStatistics _TX_Stats = null;
        /// <summary>
        /// Marks the start of the interval shown as the current duration and used for current bps.
        /// RX and TX share it, so an update in either direction restarts the interval for both.
        /// </summary>
        DateTime _LastUpdateTime;

        /// <summary>
        /// Reads and writes the count on the Files Received line directly; the panel keeps no
        /// separate field, and the StatsReady handlers never change this line.
        /// </summary>
        public int TotalFilesReceived
        {
            get
            {
                return (_RX_Total_Files_Received.Count);
            }
            set
            {
                _RX_Total_Files_Received.Count = value;
            }
        }

        /// <summary>
        /// Reads and writes the count on the Files Sent line directly; the StatsReady handlers
        /// never change it, so only callers set it.
        /// </summary>
        public int TotalFilesTransmitted 
        {
            get
            {
                return (_TX_Total_Files_Sent.Count);
            }
            set
            {
                _TX_Total_Files_Sent.Count = value;
            }
        }

        /// <summary>
        /// Assigning a non-null source subscribes both handlers to it; assigning null detaches the
        /// current source.
        /// </summary>
        public TransferStatistics TX_TransferStats 
        {
            get
            {
                return (_TX_Stats);
            }
            set
            {
                if (value != null)
                {
                    _TX_Stats = value;
                    _TX_Stats.StatsReady += _TX_Stats_StatsReady;
                    _TX_Stats.StatsReset += _TX_Stats_StatsReset;
                }
                else
                {
                    // On detach, SendUpdate is called on the outgoing source while this panel's
                    // handlers are still subscribed, and only afterwards are the handlers removed.
                    if (_TX_Stats != null)
                    {
                        _TX_Stats.SendUpdate();
                        _TX_Stats.StatsReady -= _TX_Stats_StatsReady;
                        _TX_Stats.StatsReset -= _TX_Stats_StatsReset;
                    }
                    _TX_Stats = value;
                }
            }
        }

        /// <summary>
        /// Uses the same attach and detach sequence as TX_TransferStats, applied to the receive
        /// source.
        /// </summary>
        public TransferStatistics RX_TransferStats
        {
            get
            {
                return (_RX_Stats);
            }
            set
            {
                if (value != null)
                {
                    _RX_Stats = value;
                    _RX_Stats.StatsReady += _RX_Stats_StatsReady;
                    _RX_Stats.StatsReset += _RX_Stats_StatsReset;
                }
                else
                {
                    if (_RX_Stats != null)
                    {
                        _RX_Stats.SendUpdate();
                        _RX_Stats.StatsReady -= _RX_Stats_StatsReady;
                        _RX_Stats.StatsReset -= _RX_Stats_StatsReset;
                    }
                    _RX_Stats = value;
                }
            }
        }

        /// <summary>
        /// Zeros the packet, byte, error, resend, abort, duration and bps lines for both
        /// directions, clears the last-error text and restarts the interval. File names, files sent
        /// and received, and message counts are left unchanged. Because the totals become 0, the
        /// next StatsReady shows the source's whole running count as the current value; for
        /// example, a source at 500 packets shows current 500.
        /// </summary>
        public void ResetStats()
        {
            _current_RX_Packets.Count = 0;
            _RX_Total_Packets.Count = 0;
            _current_RX_Bytes.Count = 0;
            _RX_Total_Bytes.Count = 0;
            _current_RX_CRC_Errors.Count = 0;
            _RX_Total_CRC_Errors.Count = 0;
            _RX_Total_Aborts.Count = 0;
            _current_RX_MissingPackets.Count = 0;
            _RX_Total_MissingPackets.Count = 0;
            _LastUpdateTime = System.DateTime.Now;
            _current_RX_Duration.Count = 0;
            _current_RX_Bps.Count = 0;
            _RX_Total_Duration.Count = 0;
            _RX_Ave_Bps.Count = 0;
            _current_RX_LastError.SetText("");

            _current_TX_Packets.Count = 0;
            _TX_Total_Packets.Count = 0;
            _current_TX_Bytes.Count = 0;
            _TX_Total_Bytes.Count = 0;
            _current_TX_Errors.Count = 0;
            _TX_Total_Errors.Count = 0;
            _TX_Total_Aborts.Count = 0;
            _current_TX_Resends.Count = 0;
            _TX_Total_Resends.Count = 0;
            _current_TX_Duration.Count = 0;
            _current_TX_Bps.Count = 0;
            _TX_Total_Duration.Count = 0;
            _TX_Ave_Bps.Count = 0;
            _current_TX_LastError.SetText("");
            _LastUpdateTime = System.DateTime.Now;
        }

        /// <summary>
        /// Sets the layout grid inherited from DynamicUserControl: rows start at 4 and step by 16,
        /// with labels at column 20 and values at column 150.
        /// </summary>
        public IntermediateTransferStatisticsPanel()
        {
            _row = 4;
            _deltaRow = 16;
            _firstCol = 20;
            _secondCol = 150;

            // Each section title is placed by hand at column 2 on the current row, and the row is
            // advanced before that section's lines are created.
            _current_TX_Title = new Dynamic_Forms.DynamicLabel("Current TX Transfer", (short)2, _row, "current_tx_title");
            _row += _deltaRow;
            this.Controls.Add(_current_TX_Title);
            _current_TX_File = CreatePanelControl("File", "");
            _current_TX_Packets = CreatePanelControl("Packets Sent", 0);
            _current_TX_Bytes = CreatePanelControl("Bytes Sent", 0);
            _current_TX_Errors = CreatePanelControl("Errors", 0);
            _current_TX_Resends = CreatePanelControl("Resends", 0);
            _current_TX_Duration = CreatePanelControl("Duration (seconds)", 0);
            _current_TX_Bps = CreatePanelControl("bps", 0);
            _current_TX_LastError = CreatePanelControl("Last Error", "");

            // Adds half a row step (8) as a gap before the next section title.
            _row += _deltaRow / 2;

            _current_RX_Title = new Dynamic_Forms.DynamicLabel("Current RX Transfer Totals", (short)2, _row, "current_rx_title");
            _row += _deltaRow;
            this.Controls.Add(_current_RX_Title);
            _current_RX_File = CreatePanelControl("File", "");
            _current_RX_Packets = CreatePanelControl("Packets Received", 0);
            _current_RX_Bytes = CreatePanelControl("Bytes Received", 0);
            _current_RX_CRC_Errors = CreatePanelControl("CRC Errors", 0);
            _current_RX_MissingPackets = CreatePanelControl("Missing Packets", 0);
            _current_RX_Duration = CreatePanelControl("Duration (seconds)", 0);
            _current_RX_Bps = CreatePanelControl("bps", 0);
            _current_RX_LastError = CreatePanelControl("Last Error", "");

            _row += _deltaRow / 2;

            _TX_Totals_Title = new Dynamic_Forms.DynamicLabel("Transfer Totals", (short)2, _row, "tx_totals_title");
            _row += _deltaRow;
            this.Controls.Add(_TX_Totals_Title);
            _TX_Total_Packets = CreatePanelControl("Packets Sent", 0);
            _TX_Total_Bytes = CreatePanelControl("Bytes Sent", 0);
            _TX_Total_Files_Sent = CreatePanelControl("Files Sent", 0);
            _TX_Total_Messages_Sent = CreatePanelControl("Messages Sent", 0);
            _TX_Total_Errors = CreatePanelControl("Errors", 0);
            _TX_Total_Aborts = CreatePanelControl("Aborts", 0);
            _TX_Total_Resends = CreatePanelControl("Resends", 0);
            _TX_Total_Duration = CreatePanelControl("Durations (seconds)", 0);
            _TX_Ave_Bps = CreatePanelControl("Average bps", 0);

            _row += _deltaRow / 2;

            _RX_Totals_Title = new Dynamic_Forms.DynamicLabel("Receive Totals", (short)2, _row, "rx_totals_title");
            _row += _deltaRow;
            this.Controls.Add(_RX_Totals_Title);
            _RX_Total_Packets = CreatePanelControl("Packets Received", 0);
            _RX_Total_Bytes = CreatePanelControl("Bytes Received", 0);
            _RX_Total_Files_Received = CreatePanelControl("Files Received", 0);
            _RX_Total_Messages_Received = CreatePanelControl("Messages", 0);
            _RX_Total_Aborts = CreatePanelControl("Aborts", 0);
            _RX_Total_CRC_Errors = CreatePanelControl("CRC Errors", 0);
            _RX_Total_MissingPackets = CreatePanelControl("Missing Packets", 0);
            _RX_Total_Duration = CreatePanelControl("Duration (seconds)", 0);
            _RX_Ave_Bps = CreatePanelControl("Average bps", 0);

        }

        /// <summary>
        /// A reset on either source only restarts the shared interval; the displayed counts stay
        /// until the next StatsReady.
        /// </summary>
        void _RX_Stats_StatsReset()
        {
            _LastUpdateTime = System.DateTime.Now;
        }

        void _TX_Stats_StatsReset()
        {
            _LastUpdateTime = System.DateTime.Now;
        }

        void Update(Link_Quality_Report lqr)
        {
            if (_RX_Stats != null)
            {

            }
            else if (_TX_Stats != null)
            {
            }
        }

        void Update(Channel_Synchronization_Status css)
        {
        }
            

        /// <summary>
        /// Turns the receive source's running totals into per-interval values and total values.
        /// </summary>
        void _RX_Stats_StatsReady()
        {
            // _RX_Stats may be replaced while this method runs; the resulting
            // null reference is caught below.
            try
            {
                _current_RX_File.SetText(_RX_Stats.FileName);
                // The current value must be computed before the total line is overwritten, because
                // the old total is the baseline. For example, if the total shows 100 and the
                // source now reports 130, current shows 30 and the total becomes 130.
                _current_RX_Packets.Count = _RX_Stats.Packets - _RX_Total_Packets.Count;
                _RX_Total_Packets.Count = _RX_Stats.Packets;
                _current_RX_Bytes.Count = _RX_Stats.Bytes - _RX_Total_Bytes.Count;
                _RX_Total_Bytes.Count = _RX_Stats.Bytes;
                _current_RX_CRC_Errors.Count = _RX_Stats.CRC_errors - _RX_Total_CRC_Errors.Count;
                _RX_Total_CRC_Errors.Count = _RX_Stats.CRC_errors;
                // Aborts are shown only as a running total, with no current value.
                _RX_Total_Aborts.Count = _RX_Stats.Aborts;
                _current_RX_MissingPackets.Count = _RX_Stats.MissingPackets - _RX_Total_MissingPackets.Count;
                _RX_Total_MissingPackets.Count = _RX_Stats.MissingPackets;
                
                DateTime now = System.DateTime.Now;
                TimeSpan duration = now - _LastUpdateTime;
                // Adding 0.5 before the int cast rounds to the nearest second: 2.6 s shows as 3
                // and 2.4 s shows as 2.
                _current_RX_Duration.Count = (int)(duration.TotalSeconds + 0.5);

                // The source computes the rate from this interval's byte delta and its elapsed
                // milliseconds, rounded to the nearest millisecond.
                _current_RX_Bps.Count = _RX_Stats.CurrentEffectiveBaudRate(_current_RX_Bytes.Count, (int)(duration.TotalMilliseconds + 0.5));
                // Total duration is measured from the source's StartTime, so it does not depend on
                // _LastUpdateTime.
                duration = now - _RX_Stats.StartTime;
                _RX_Total_Duration.Count = (int)(duration.TotalSeconds+0.5);
                _RX_Ave_Bps.Count = _RX_Stats.AverageEffectiveBaudRate;

                _current_RX_LastError.SetText(_RX_Stats.LastError);
                // Set last, from the same now used above, so the next interval starts exactly
                // where this one ended.
                _LastUpdateTime = now;
            }
            catch (NullReferenceException)
            {
                System.Diagnostics.Debug.WriteLine("NULL Reference Exception in RX_Stats_StatsReady");
            }
        }

        /// <summary>
        /// Applies the same delta-then-total scheme as the receive handler to the transmit source,
        /// including errors and resends, and writes the counters to debug output before and after.
        /// </summary>
        void _TX_Stats_StatsReady()
        {
            // _TX_Stats may be replaced while this method runs; the resulting
            // null reference is caught below.
            try
            {
                // Before any change, writes the baseline counters and the source's new totals to
                // debug output.
                System.Diagnostics.Debug.WriteLine(String.Format("Starting _current_TX_Packets.count= {0}",_current_TX_Packets.Count));
                System.Diagnostics.Debug.WriteLine(String.Format("Starting _current_TX_Bytes.count= {0}", _current_TX_Bytes.Count));
                System.Diagnostics.Debug.WriteLine(String.Format("Staring _current_TX_Duration.Count= {0}", _current_TX_Duration.Count));
                System.Diagnostics.Debug.WriteLine(String.Format("Starting _TX_Total_Packets.Count= {0}", _TX_Total_Packets.Count));
                System.Diagnostics.Debug.WriteLine(String.Format("Starting _TX_Total_Bytes.count= {0}", _TX_Total_Bytes.Count));
                System.Diagnostics.Debug.WriteLine(String.Format("_TX_Stats.Packets= {0}", _TX_Stats.Packets));
                System.Diagnostics.Debug.WriteLine(String.Format("_TX_Stats.Bytes= {0}", _TX_Stats.Bytes));
                _current_TX_Packets.Count = _TX_Stats.Packets - _TX_Total_Packets.Count;
                _TX_Total_Packets.Count = _TX_Stats.Packets;
                _current_TX_Bytes.Count = _TX_Stats.Bytes - _TX_Total_Bytes.Count;
                _TX_Total_Bytes.Count = _TX_Stats.Bytes;
                _current_TX_Errors.Count = _TX_Stats.Errors - _TX_Total_Errors.Count;
                _TX_Total_Errors.Count = _TX_Stats.Errors;
                // As on the receive side, aborts get only a total line.
                _TX_Total_Aborts.Count = _TX_Stats.Aborts;
                _current_TX_Resends.Count = _TX_Stats.Resend - _TX_Total_Resends.Count;
                _TX_Total_Resends.Count = _TX_Stats.Resend;

                DateTime now = System.DateTime.Now;
                TimeSpan duration = now - _LastUpdateTime;
                _current_TX_Duration.Count = (int)(duration.TotalSeconds + 0.5);

                // Here the elapsed milliseconds are truncated by the int cast rather than rounded.
                _current_TX_Bps.Count = _TX_Stats.CurrentEffectiveBaudRate(_current_TX_Bytes.Count, (int)(duration.TotalMilliseconds));
                duration = now - _TX_Stats.StartTime;
                _TX_Total_Duration.Count = (int)(duration.TotalSeconds + 0.5);
                _TX_Ave_Bps.Count = _TX_Stats.AverageEffectiveBaudRate;
                _current_TX_LastError.SetText(_TX_Stats.LastError);

                _LastUpdateTime = now;
                // Logs the counters again after the update, so each pair of debug blocks shows one
                // delta.
                System.Diagnostics.Debug.WriteLine(String.Format("Ending _current_TX_Packets.count= {0}", _current_TX_Packets.Count));
                System.Diagnostics.Debug.WriteLine(String.Format("Ending _current_TX_Bytes.count= {0}", _current_TX_Bytes.Count));
                System.Diagnostics.Debug.WriteLine(String.Format("Ending _current_TX_Duration.Count= {0}", _current_TX_Duration.Count));
                System.Diagnostics.Debug.WriteLine(String.Format("Ending _TX_Total_Packets.Count= {0}", _TX_Total_Packets.Count));
                System.Diagnostics.Debug.WriteLine(String.Format("Ending _TX_Total_Bytes.count= {0}", _TX_Total_Bytes.Count));
                System.Diagnostics.Debug.WriteLine(String.Format("Staring _current_TX_Duration.Count= {0}", _current_TX_Duration.Count));
            }
            catch (NullReferenceException)
            {
                System.Diagnostics.Debug.WriteLine("NULL Reference Exception in TX_Stats_StatsReady");
            }
        }
    }
}
