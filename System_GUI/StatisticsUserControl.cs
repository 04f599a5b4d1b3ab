/*
 * Builds a two-column statistics panel and keeps it updated from link diagnostics. The constructor
 * lays out caption/value label pairs one row at a time, adding a 24-cell subband SNR grid only for
 * SM100 and SM200 devices. It then starts two background threads that block waiting for
 * link-quality and channel-synchronization messages. Each received message goes to
 * SetStatisticsPanel, which moves itself onto the UI thread with BeginInvoke before changing any
 * label. The file-transfer totals come from outside callers through the integer overload, which
 * marshals to the UI thread the same way.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using PLC_Message_Library;
using static System_GUI.Basic;
using Dynamic_Forms;
using ApplicationSuiteLibrary;

namespace System_GUI
{
    /// <summary>
    /// Each statistic is a pair of labels: a caption in the first column and a value in the second,
    /// which starts as "0" and is replaced through SetText.
    /// </summary>
    public class StatisticsUserControl : DynamicUserControl
    {
        DynamicLabel _reportingIntervalLabel, _reportingInterval;

        DynamicLabel _averageReceivedSignalStrengthLabel, _averageReceivedSignalStrength;

        DynamicLabel _averageSignalToNoiseRatioLabel, _averageSignalToNoiseRatio;

        /// <summary>
        /// The subband caption and grid are created only for SM100/SM200 devices, so both stay null
        /// otherwise. SetStatisticsPanel tests the caption for null to decide whether to touch the
        /// grid.
        /// </summary>
        DynamicLabel _subbandSNR_Label;
        DynamicLabel[] _subbandSNR;

        DynamicLabel _numberOfPacketsDetectedLabel, _numberOfPacketsDetected;

        DynamicLabel _numberOfCRCFailuresLabel, _numberOfCRCFailures;

        DynamicLabel _numberOf_PHY_TransferPacketsLabel, _numberOf_PHY_TransferPackets;

        DynamicLabel _totalFilesSentLabel, _totalFilesSent;

        DynamicLabel _totalFilesReceivedLabel, _totalFilesReceived;

        DynamicLabel _totalNumberOfMessagesReceivedLabel, _totalNumberOfMessagesReceived;

        DynamicLabel _totalNumberOfBytesReceivedLabel, _totalNumberOfBytesReceived;

        DynamicLabel _totalNumberOfMessagesSentLabel, _totalNumberOfMessagesSent;

        DynamicLabel _totalNumberOfBytesSentLabel, _totalNumberOfBytesSent;

        DynamicLabel _effectiveBaudRateLabel, _effectiveBaudRate;

        DynamicLabel _totalErrorsLabel, _totalErrors;

        /// <summary>
        /// firstCol and secondCol are the x positions of the caption and value columns. row is the
        /// y position of the next row to lay out; each row adds deltaRow to it. Starting at 4 and
        /// stepping by 25, the first rows sit at 4, 29, 54 and so on.
        /// </summary>
        protected int firstCol = 7;
        protected int secondCol = 250;
        protected int row = 4, deltaRow = 25;

        public StatisticsUserControl()
        {
            _reportingIntervalLabel = new DynamicLabel("Reporting Interval (ms)", firstCol, row, "_reportingIntervalLabel");
            _reportingInterval = new DynamicLabel("0", secondCol, row, "_reportingInterval");
            Controls.Add(_reportingIntervalLabel);
            Controls.Add(_reportingInterval);
            row += deltaRow;

            // The later assignment near the end of the constructor overwrites this name, so the
            // control ends up named "Statistics Panel".
            this.Name = "FileStatisticsControl";

            _averageReceivedSignalStrengthLabel = new DynamicLabel("Average Received Signal Strength", firstCol, row, "_averageReceivedSignalStrengthLabel");
            _averageReceivedSignalStrength = new DynamicLabel("0", secondCol, row, "_averageReceivedSignalStrength");
            Controls.Add(_averageReceivedSignalStrengthLabel);
            Controls.Add(_averageReceivedSignalStrength);
            row += deltaRow;

            _averageSignalToNoiseRatioLabel = new DynamicLabel("Average Signal To Noise Ratio", firstCol, row, "_averageSignalToNoiseRatioLabel");
            _averageSignalToNoiseRatio = new DynamicLabel("0", secondCol, row, "_averageSignalToNoiseRatio");
            Controls.Add(_averageSignalToNoiseRatioLabel);
            Controls.Add(_averageSignalToNoiseRatio);
            row += deltaRow;

            // The subband grid is built only when the static PLC_Type is SM100 or SM200 at the
            // moment the control is constructed.
            if ((BaseMessage.PLC_Type == DeviceType.SM100) || (BaseMessage.PLC_Type == DeviceType.SM200))
            {
                _subbandSNR_Label = new DynamicLabel("Subband SNR", firstCol, row, "_subbandSNR_Label");
                _subbandSNR = new DynamicLabel[24];
                Controls.Add(_subbandSNR_Label);
                // The outer loop has no increment of its own; the inner loop advances i eight
                // times per pass. That gives three rows of eight cells at x = 250, 290, ... 530,
                // and row moves down 25 after each set of eight. The array length must stay a
                // multiple of 8, or the inner loop would index past the end.
                for (int i = 0; i < _subbandSNR.Length; )
                {
                    for (int j = 0; j < 8; ++j)
                    {
                        _subbandSNR[i] = new DynamicLabel("0", secondCol + j * 40, row, "_subandSNR_" + i.ToString());
                        this.Controls.Add(_subbandSNR[i]);
                        i++;
                    }
                    row += deltaRow;
                }
            }

            _numberOfPacketsDetectedLabel = new DynamicLabel("Number of Packets Detected", firstCol, row, "_numberOfPacketsDetectedLabel");
            _numberOfPacketsDetected = new DynamicLabel("0", secondCol, row, "_numberOfPacketsDetected");
            Controls.Add(_numberOfPacketsDetectedLabel);
            Controls.Add(_numberOfPacketsDetected);
            row += deltaRow;

            _numberOfCRCFailuresLabel = new DynamicLabel("Number of CRC Failures", firstCol, row, "_numberOfCRCFailuresLabel");
            _numberOfCRCFailures = new DynamicLabel("0", secondCol, row, "_numberOfCRCFailures");
            Controls.Add(_numberOfCRCFailuresLabel);
            Controls.Add(_numberOfCRCFailures);
            row += deltaRow;

            _numberOf_PHY_TransferPacketsLabel = new DynamicLabel("Number of PHY Transfer Packets", firstCol, row, "_numberOf_PHY_TransferPacketsLabel");
            _numberOf_PHY_TransferPackets = new DynamicLabel("0", secondCol, row, "_numberOf_PHY_TransferPackets");
            Controls.Add(_numberOf_PHY_TransferPacketsLabel);
            Controls.Add(_numberOf_PHY_TransferPackets);
            row += deltaRow;

            _totalFilesReceivedLabel = new DynamicLabel("Total Files Received", firstCol, row, "_totalFilesReceivedLabel");
            _totalFilesReceived = new DynamicLabel("0", secondCol, row, "_totalFilesReceived");
            Controls.Add(_totalFilesReceivedLabel);
            Controls.Add(_totalFilesReceived);
            row += deltaRow;

            _totalNumberOfMessagesReceivedLabel = new DynamicLabel("Total Number of File Transfer Packets Received", firstCol, row, "_totalNumberOfMessagesReceivedLabel");
            _totalNumberOfMessagesReceived = new DynamicLabel("0", secondCol, row, "_totalNumberOfMessagesReceived");
            Controls.Add(_totalNumberOfMessagesReceivedLabel);
            Controls.Add(_totalNumberOfMessagesReceived);
            row += deltaRow;

            _totalNumberOfBytesReceivedLabel = new DynamicLabel("Total Number of File Transfer Bytes Received", firstCol, row, "_totalNumberOfBytesReceivedLabel");
            _totalNumberOfBytesReceived = new DynamicLabel("0", secondCol, row, "_totalNumberOfBytesReceived");
            Controls.Add(_totalNumberOfBytesReceivedLabel);
            Controls.Add(_totalNumberOfBytesReceived);
            row += deltaRow;

            _totalFilesSentLabel = new DynamicLabel("Total Files Sent", firstCol, row, "_totalFilesSentLabel");
            _totalFilesSent = new DynamicLabel("0", secondCol, row, "_totalFilesSent");
            Controls.Add(_totalFilesSentLabel);
            Controls.Add(_totalFilesSent);
            row += deltaRow;

            _totalNumberOfMessagesSentLabel = new DynamicLabel("Total Number of File Transfer Packets Sent", firstCol, row, "_totalNumberOfMessagesSentLabel");
            _totalNumberOfMessagesSent = new DynamicLabel("0", secondCol, row, "_totalNumberOfMessagesSent");
            Controls.Add(_totalNumberOfMessagesSentLabel);
            Controls.Add(_totalNumberOfMessagesSent);
            row += deltaRow;

            _totalNumberOfBytesSentLabel = new DynamicLabel("Total Number of File Transfer Bytes Sent", firstCol, row, "_totalNumberOfBytesSentLabel");
            _totalNumberOfBytesSent = new DynamicLabel("0", secondCol, row, "_totalNumberOfBytesSent");
            Controls.Add(_totalNumberOfBytesSentLabel);
            Controls.Add(_totalNumberOfBytesSent);
            row += deltaRow;

            _effectiveBaudRateLabel = new DynamicLabel("Effective Baud Rate", firstCol, row, "_effectiveBaudRateLabel");
            _effectiveBaudRate = new DynamicLabel("0", secondCol, row, "_effectiveBaudRate");
            Controls.Add(_effectiveBaudRateLabel);
            Controls.Add(_effectiveBaudRate);
            row += deltaRow;

            _totalErrorsLabel = new DynamicLabel("Total Errors", firstCol, row, "_totalErrorsLabel");
            _totalErrors = new DynamicLabel("0", secondCol, row, "_totalErrors");
            Controls.Add(_totalErrorsLabel);
            Controls.Add(_totalErrors);
            row += deltaRow;

            // The control fills its parent, so the fixed Size and Location set here are replaced
            // once docking lays it out.
            this.Dock = DockStyle.Fill;
            this.Location = new System.Drawing.Point(3, 3);
            this.Name = "Statistics Panel";
            this.Size = new System.Drawing.Size(569, 462);
            this.TabIndex = 0;
            this.Visible = true;

            // Each monitor thread is a background thread, so a thread still blocked in
            // WaitForResponse does not keep the process alive on exit. Both threads are given the
            // same name.
            Thread monitor = new Thread(delegate() { MonitorLinkQualityData(); });
            monitor.Name = "Statics User Control Monitor Thread";
            monitor.IsBackground = true;
            monitor.Start();

            monitor = new Thread(delegate() { MonitorChannelSychData(); });
            monitor.Name = "Statics User Control Monitor Thread";
            monitor.IsBackground = true;
            monitor.Start();
        }

        /// <summary>
        /// Loops forever, waiting for the next LinkQualityReport response and passing it to
        /// SetStatisticsPanel. The empty catch ends the thread on any exception, whether it comes
        /// from the wait or from the panel update, and the thread is not restarted.
        /// </summary>
        private void MonitorLinkQualityData()
        {
            while (true)
            {
                try
                {
                    iBaseMessage data = BasicForm.WaitForResponse((uint)DiagMessageId.LinkQualityReport, -1);
                    SetStatisticsPanel(data);
                }
                catch { return; }
            }
        }

        /// <summary>
        /// Same pattern as MonitorLinkQualityData but for ChannelSynchronizationStatus responses.
        /// It runs on its own thread, so the two message kinds are awaited independently and one
        /// never delays the other.
        /// </summary>
        private void MonitorChannelSychData()
        {
            while (true)
            {
                try
                {
                    iBaseMessage data = BasicForm.WaitForResponse((uint)DiagMessageId.ChannelSynchronizationStatus, -1);
                    SetStatisticsPanel(data);
                }
                catch { return; }
            }
        }

        /// <summary>
        /// Called from outside this file to show the file-transfer totals. On a worker thread it
        /// queues the same call onto the UI thread and returns at once without waiting. The queued
        /// call then finds InvokeRequired false and writes the labels.
        /// </summary>
        public virtual void SetStatisticsPanel(int filesReceived, int msgReceived, int bytesReceived, int filesSent, int msgSent, int bytesSent, int baudRate, int totalErrors)
        {
            if (this.InvokeRequired)
            {
                // The argument array must match the delegate's parameter order (filesReceived
                // first, totalErrors last), because BeginInvoke binds the values by position.
                this.BeginInvoke(new SetMessageTotalsStatisticsPanelDelegate(SetStatisticsPanel), new object[] { filesReceived, msgReceived, bytesReceived, filesSent, msgSent, bytesSent, baudRate, totalErrors });
                return;
            }

            SetText(_totalFilesSentLabel, _totalFilesSent, filesSent.ToString());
            SetText(_totalFilesReceivedLabel, _totalFilesReceived, filesReceived.ToString());

            SetText(_totalNumberOfMessagesReceivedLabel, _totalNumberOfMessagesReceived, msgReceived.ToString());
            SetText(_totalNumberOfBytesReceivedLabel, _totalNumberOfBytesReceived, bytesReceived.ToString());

            SetText(_totalNumberOfMessagesSentLabel, _totalNumberOfMessagesSent, msgSent.ToString());
            SetText(_totalNumberOfBytesSentLabel, _totalNumberOfBytesSent, bytesSent.ToString());

            SetText(_effectiveBaudRateLabel, _effectiveBaudRate, baudRate.ToString());

            SetText(_totalErrorsLabel, _totalErrors, totalErrors.ToString());
        }

        /// <summary>
        /// Updates the panel from one diagnostic message, dispatching on its runtime type.
        /// Link_Quality_Report fills the interval, RSSI, SNR and subband rows.
        /// Channel_Synchronization_Status fills the packet and CRC counters. Any other message
        /// type, including null, is ignored. Like the integer overload, it re-posts itself to the
        /// UI thread when called from the monitor threads.
        /// </summary>
        public virtual void SetStatisticsPanel(iBaseMessage bm)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetStatisticsPanelDelegate(SetStatisticsPanel), new object[] { bm });
                return;
            }

            if (bm is Link_Quality_Report)
            {
                Link_Quality_Report linkReport = bm as Link_Quality_Report;
                SetText(_reportingIntervalLabel, _reportingInterval, linkReport.ReportPeriod.ToString());

                SetText(_averageReceivedSignalStrengthLabel, _averageReceivedSignalStrength, Print.Enum(linkReport.RSSI));
                SetText(_averageSignalToNoiseRatioLabel, _averageSignalToNoiseRatio, Print.Enum(linkReport.SNR));

                // A null caption means the grid was never built for this device type, so the
                // subband values in the report are skipped.
                if (_subbandSNR_Label != null)
                {
                    // A 6-entry report fills only the first six cells and hides cells 6 to 23. A
                    // 24-entry report makes all cells visible again and fills them. A report of
                    // any other length leaves the grid as it was.
                    if (linkReport.SubbandSNR.Length == 6)
                    {
                        Color c0 = SetText(_subbandSNR_Label, _subbandSNR[0], Print.Enum(linkReport.SubbandSNR[0]));
                        Color c1 = SetText(_subbandSNR_Label, _subbandSNR[1], Print.Enum(linkReport.SubbandSNR[1]));
                        Color c2 = SetText(_subbandSNR_Label, _subbandSNR[2], Print.Enum(linkReport.SubbandSNR[2]));
                        Color c3 = SetText(_subbandSNR_Label, _subbandSNR[3], Print.Enum(linkReport.SubbandSNR[3]));
                        Color c4 = SetText(_subbandSNR_Label, _subbandSNR[4], Print.Enum(linkReport.SubbandSNR[4]));
                        Color c5 = SetText(_subbandSNR_Label, _subbandSNR[5], Print.Enum(linkReport.SubbandSNR[5]));
                        // The subband caption is turned red if SetText returned red for any of the
                        // six cells. Otherwise this branch leaves the caption's color unchanged.
                        if (c0 == Color.Red || c1 == Color.Red || c2 == Color.Red || c3 == Color.Red || c4 == Color.Red || c5 == Color.Red)
                        {
                            _subbandSNR_Label.ForeColor = Color.Red;
                        }

                        // Hiding the unused cells is needed because an earlier 24-entry report may
                        // have made them visible.
                        for (int i = 6; i < _subbandSNR.Length; i++)
                        {
                            _subbandSNR[i].Visible = false;
                        }
                    }
                    else if (linkReport.SubbandSNR.Length == 24)
                    {
                        // badSubband collects whether SetText returned red for any of the 24
                        // cells. The caption is colored only after the loop, so every cell is
                        // updated first.
                        bool badSubband = false;
                        for (int i = 0; i < _subbandSNR.Length; i++)
                        {
                            _subbandSNR[i].Visible = true;
                            Color c = SetText(_subbandSNR_Label, _subbandSNR[i], Print.Enum(linkReport.SubbandSNR[i]));
                            if (c == Color.Red)
                            {
                                badSubband = true;
                            }
                        }
                        if (badSubband)
                        {
                            _subbandSNR_Label.ForeColor = Color.Red;
                        }
                    }
                }
            }
            else if (bm is Channel_Synchronization_Status)
            {
                // Only these three counters come from this message. CRC failures come from
                // NumberOfPPDUCrcErrors, PHY transfer packets from NumberOfPhyTxPackets, and
                // packets detected from PacketsSinceOn.
                Channel_Synchronization_Status chanSync = bm as Channel_Synchronization_Status;

                SetText(_numberOfCRCFailuresLabel, _numberOfCRCFailures, chanSync.NumberOfPPDUCrcErrors.ToString());
                SetText(_numberOf_PHY_TransferPacketsLabel, _numberOf_PHY_TransferPackets, chanSync.NumberOfPhyTxPackets.ToString());
                SetText(_numberOfPacketsDetectedLabel, _numberOfPacketsDetected, chanSync.PacketsSinceOn.ToString());
            }
        }

        /// <summary>
        /// These delegate signatures match the two SetStatisticsPanel overloads, so BeginInvoke can
        /// re-enter the right overload on the UI thread.
        /// </summary>
        private delegate void SetMessageTotalsStatisticsPanelDelegate(int filesReceived, int msgReceived, int bytesReceived, int filesSent, int msgSent, int bytesSent, int baudRate, int totalErrors);

        private delegate void SetStatisticsPanelDelegate(iBaseMessage bm);
    }
}
