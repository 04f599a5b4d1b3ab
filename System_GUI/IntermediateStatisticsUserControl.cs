/*
 * Shows link statistics for a PLC device as a panel of labelled lines, and rebuilds the panel to
 * match the current device type. InitializeStatistics lays the lines out from top to bottom. It
 * creates only the BER and PER lines that suit the type in BaseMessage.PLC_Type. The receive-queue
 * handler then fills those lines from Link_Quality_Report and Channel_Synchronization_Status
 * messages. It picks fields with the same device-type tests, so it writes only lines that were
 * created. A device-type change rebuilds the panel, and Dispose detaches both static event
 * handlers.
 */
namespace System_GUI
{
    #region References

    using ApplicationSuiteLibrary;

    using static System_GUI.Basic;

    using Dynamic_Forms;

    using PLC_Attributes;

    using PLC_Message_Library;

    #endregion

    public class IntermediateStatisticsUserControl : DynamicUserControl
    {
        #region Delegates

        /// <summary>
        /// Lets InitializeStatistics call itself again on the control's UI thread through
        /// Control.Invoke.
        /// </summary>
        private delegate void SimpleDelegate();

        #endregion

        #region Fields

        /// <summary>
        /// Running totals summed over every Link_Quality_Report received since construction.
        /// InitializeStatistics does not reset them, so they keep counting across device-type
        /// rebuilds.
        /// </summary>
        private int _TotalErrorBitsCount = 0, _TotalErrorPacketsCount = 0;


        /// <summary>
        /// Section header labels, placed at column 2 above the value lines of each section.
        /// </summary>
        private DynamicLabel _ChannelSyncStatus,
                             _RSSI,
                             _BER,
                             _PER,
                             _DataRate;

        /// <summary>
        ///     Intermediate statistics fields
        /// </summary>
        private DynamicLine _TimeSinceLastPacket,
                            _TimeSinceLastSwitchedOn,
                            _NumberPacketsDetected,
                            _NumberHeaderCRCFailures,
                            _NumberPHY_TX_Packets,
                            _rssi,
                            _SNR,
                            _Subband_SNR,
                            _TotalErrorBits,
                            _ROBO_BER,
                            _DBPSK_BER,
                            _BPSK_BER,
                            _DQPSK_BER,
                            _QPSK_BER,
                            _8PSK_BER,
                            _D8PSK_BER,
                            _DBPSK_FEC_BER,
                            _DQPSK_FEC_BER,
                            _D8PSK_FEC_BER,
                            _DBPSK_Quarter_BER,
                            _DBPSK_Eighth_BER,
                            _TotalErrorPackets,
                            _ROBO_PER,
                            _DBPSK_PER,
                            _BPSK_PER,
                            _DQPSK_PER,
                            _QPSK_PER,
                            _8PSK_PER,
                            _D8PSK_PER,
                            _DBPSK_FEC_PER,
                            _DQPSK_FEC_PER,
                            _D8PSK_FEC_PER,
                            _DBPSK_Quarter_PER,
                            _DBPSK_Eighth_PER,
                            _OntimeThroughput,
                            _ActualThroughput;
        #endregion

        /// <summary>
        ///     Constructor
        /// </summary>
        public IntermediateStatisticsUserControl()
        {
            // The controls are built before either handler is attached, so the first message to
            // arrive already finds the line fields assigned.
            this.InitializeStatistics();

            BasicForm._receiveQueue.MessageEventHandler += this._receiveQueue_MessageEventHandler;

            // A device-type change rebuilds the panel through BaseMessage_DeviceTypeChanged.
            BaseMessage.DeviceTypeChanged               += this.BaseMessage_DeviceTypeChanged;
        }
        /// <summary>
        /// StatisticsMetaData has to be changed versioned depending on device type.
        /// </summary>
        /// <param name="deviceType"></param>
        private void BaseMessage_DeviceTypeChanged(DeviceType deviceType)
        {
            // Both handlers are detached while the controls are torn down and recreated, so
            // messages raised during the rebuild are not routed to this control.
            BasicForm._receiveQueue.MessageEventHandler -= this._receiveQueue_MessageEventHandler;
            BaseMessage.DeviceTypeChanged               -= this.BaseMessage_DeviceTypeChanged;

            // This call is synchronous. If the event was raised off the UI thread,
            // InitializeStatistics moves itself over with Invoke, and this call waits until it
            // finishes.
            this.InitializeStatistics();

            // Reattaching the same pair leaves one subscription of each, as the constructor set
            // up.
            BasicForm._receiveQueue.MessageEventHandler += this._receiveQueue_MessageEventHandler;
            BaseMessage.DeviceTypeChanged               += this.BaseMessage_DeviceTypeChanged;

        }
        /// <summary>
        /// Separate this out from the constructor so we can repopulate the UI when the device type changes
        /// </summary>
        private void InitializeStatistics()
        {
            // Controls must be created on the thread that owns this control. A call from any other
            // thread is run again through Invoke, which blocks until the UI thread has finished.
            // The current call then returns without doing the work itself.
            if ( this.InvokeRequired )
            {
                this.Invoke(new SimpleDelegate(this.InitializeStatistics)); // always initialize in thread
                return;
            }
            //Place the channel sync element
            this._row      = 4;
            // _row is the y position of the next element and starts at 4. A header label takes a
            // full _deltaRow of 18, so the channel sync label sits at y 4 and the lines under it
            // start at y 22.
            this._deltaRow = 18;

            this._firstCol  = 20;
            this._secondCol = 225;

            // Runs on every build, including the first one from the constructor, before any new
            // label or line is created.
            this.RemoveDynamicControls();

            this._ChannelSyncStatus = new DynamicLabel("Channel Sync Status", 2, this._row, "channed_sync_status");
            this.Controls.Add(this._ChannelSyncStatus);
            this._row += this._deltaRow;

            this._TimeSinceLastPacket        = this.CreatePanelControl("Time since last packet", 0);
            this._TimeSinceLastSwitchedOn    = this.CreatePanelControl("Time since switched on", 0);
            this._NumberPacketsDetected      = this.CreatePanelControl("Number of packets detected", 0);
            this._NumberHeaderCRCFailures    = this.CreatePanelControl("Number of Header CRC failures", 0);
            this._NumberPHY_TX_Packets       = this.CreatePanelControl("Number of PHY TX Packets", 0);

            // Each later section starts with half a row of space, 9 with a delta of 18, before its
            // header label, and then a full row after it.
            this._row += this._deltaRow / 2;
            this._RSSI = new DynamicLabel("RSSI", 2, this._row, "rssi");
            this.Controls.Add(this._RSSI);

            this._row += this._deltaRow;
            this._rssi = this.CreatePanelControl("RSSI (dBuV)", 0);
            this._SNR  = this.CreatePanelControl("SNR (dB)", 0);
            
            // The sub-band SNR line is created only for TS1_G3 and STA_G3. For any other type
            // _Subband_SNR keeps whatever it held before, which is null on a first build.
            if ( BaseMessage.PLC_Type == DeviceType.TS1_G3 || BaseMessage.PLC_Type == DeviceType.STA_G3 )
            {
                this._Subband_SNR = this.CreatePanelControl(
                    "Sub-band SNR (dB)", 0, 24, 50, 6);
            }


            this._row += this._deltaRow / 2;
            this._BER  = new DynamicLabel("BER", 2, this._row, "ber");
            this.Controls.Add(this._BER);

            this._row       += this._deltaRow;
            this._TotalErrorBits = this.CreatePanelControl("Total Bit Errors", "0");
            // The BER lines depend on the device type: four for TS1_G3 and STA_G3, four DBPSK
            // variants for STA_PRIME_LITE, and eight for any other type. The receive handler
            // repeats these exact tests, so each branch here must stay in step with its partner
            // there.
            if ( BaseMessage.PLC_Type == DeviceType.TS1_G3 || BaseMessage.PLC_Type == DeviceType.STA_G3 )
            {
                this._ROBO_BER      = this.CreatePanelControl("ROBO", 0);
                this._BPSK_BER      = this.CreatePanelControl("BPSK", 0);
                this._QPSK_BER      = this.CreatePanelControl("QPSK", 0);
                this._8PSK_BER      = this.CreatePanelControl("8PSK", 0);
            }
            else if (BaseMessage.PLC_Type == DeviceType.STA_PRIME_LITE)
            {
                this._DBPSK_BER        = this.CreatePanelControl("DBPSK", 0);
                this._DBPSK_FEC_BER    = this.CreatePanelControl("DBPSK+FEC", 0);
                this._DBPSK_Quarter_BER = this.CreatePanelControl("DBPSK+1/4 REP", 0);
                this._DBPSK_Eighth_BER = this.CreatePanelControl("DBPSK+1/8 REP", 0);
            }
            else
            {
                this._DBPSK_BER        = this.CreatePanelControl("DBPSK", 0);
                this._DQPSK_BER        = this.CreatePanelControl("DQPSK", "0");
                this._D8PSK_BER        = this.CreatePanelControl("D8PSK", 0);
                this._DBPSK_FEC_BER    = this.CreatePanelControl("DBPSK+FEC", 0);
                this._DQPSK_FEC_BER    = this.CreatePanelControl("DQPSK+FEC", 0);
                this._D8PSK_FEC_BER    = this.CreatePanelControl("D8PSK+FEC", 0);
                this._DBPSK_Quarter_BER = this.CreatePanelControl("DBPSK+1/4 REP", 0);
                this._DBPSK_Eighth_BER = this.CreatePanelControl("DBPSK+1/8 REP", 0);
            }

            this._row += this._deltaRow / 2;
            this._PER  = new DynamicLabel("PER", 2, this._row, "per");
            this.Controls.Add(this._PER);

            this._row         += this._deltaRow;
            this._TotalErrorPackets = this.CreatePanelControl("Total Packet Errors", 0);
            // Same three-way split as the BER section. The PER lines created for each type must
            // match the PER branches in the receive handler.
            if ( BaseMessage.PLC_Type == DeviceType.TS1_G3 || BaseMessage.PLC_Type == DeviceType.STA_G3 )
            {
                this._ROBO_PER      = this.CreatePanelControl("ROBO", 0);
                this._BPSK_PER      = this.CreatePanelControl("BPSK", 0);
                this._QPSK_PER      = this.CreatePanelControl("QPSK", 0);
                this._8PSK_PER      = this.CreatePanelControl("8PSK", 0);
            }
            else if (BaseMessage.PLC_Type == DeviceType.STA_PRIME_LITE)
            {
                this._DBPSK_PER        = this.CreatePanelControl("DBPSK", 0);
                this._DBPSK_FEC_PER    = this.CreatePanelControl("DBPSK+FEC", 0);
                this._DBPSK_Quarter_PER = this.CreatePanelControl("DBPSK+1/4 REP", 0);
                this._DBPSK_Eighth_PER = this.CreatePanelControl("DBPSK+1/8 REP", 0);
            }
            else
            {
                this._DBPSK_PER        = this.CreatePanelControl("DBPSK", 0);
                this._DQPSK_PER        = this.CreatePanelControl("DQPSK", 0);
                this._D8PSK_PER        = this.CreatePanelControl("D8PSK", 0);
                this._DBPSK_FEC_PER    = this.CreatePanelControl("DBPSK+FEC", 0);
                this._DQPSK_FEC_PER    = this.CreatePanelControl("DQPSK+FEC", 0);
                this._D8PSK_FEC_PER    = this.CreatePanelControl("D8PSK+FEC", 0);
                this._DBPSK_Quarter_PER = this.CreatePanelControl("DBPSK+1/4 REP", 0);
                this._DBPSK_Eighth_PER = this.CreatePanelControl("DBPSK+1/8 REP", 0);
            }

            this._row += this._deltaRow / 2;
            this._DataRate = new DynamicLabel("Data Rate", 2, this._row, "data_rate");
            this.Controls.Add(this._DataRate);
            this._row += this._deltaRow;
            // These lines are filled from PhyOntimeDataRate and from the actual data rate that the
            // receive handler computes.
            this._OntimeThroughput = this.CreatePanelControl("PHY ontime throughput (bps)", 0);
            this._ActualThroughput = this.CreatePanelControl("PHY actual data throughput (bps)", 0);
        }

        #region Methods

        /// <summary>
        /// Both the receive-queue handler and the DeviceTypeChanged handler are removed here, so the
        /// static events no longer hold this control after dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if ( disposing )
            {
                BasicForm._receiveQueue.MessageEventHandler -= this._receiveQueue_MessageEventHandler;
                BaseMessage.DeviceTypeChanged               -= this.BaseMessage_DeviceTypeChanged;
            }
        }

        /// <summary>
        ///     Display common computations for Links Statistics
        /// </summary>
        /// <param name="dline"></param>
        /// <param name="value"></param>
        /// <param name="testValue"></param>
        private void DisplayErrorValue(DynamicLine dline, uint value, uint testValue)
        {
            // Shows value as a fraction of testValue, formatted as a percentage with two decimals.
            // For value 5 and testValue 200 the ratio is 0.025, shown as 2.50%. A zero denominator
            // shows -- instead of dividing.
            if ( testValue != 0 )
            {
                // Both operands are converted to double so this is not integer division, which
                // would give 0 whenever value is below testValue.
                double errorvalue = ( (double)value ) / ( (double)testValue );
                dline.SetText(errorvalue.ToString("0.00%"));
            }
            else
            {
                dline.SetText("--");
            }
        }

        /// <summary>
        ///     Listens for Queued messages, processes messages, displays results to GUI as needed, per message
        /// </summary>
        private void _receiveQueue_MessageEventHandler(
            object        sender, 
            iBaseMessage msg)

        {
            // Only two message types are handled; every other message from the queue is ignored.
            if ( msg is Link_Quality_Report )
            {
                Link_Quality_Report stats = msg as Link_Quality_Report;
                this._rssi.SetText(Print.Enum(stats.RSSI));
                this._SNR.SetText(Print.Enum(stats.SNR));
                // One string per sub-band entry, in array order, handed to the line as a list.
                var subband_text = new System.Collections.Generic.List<string>(stats.SubbandSNR.Length);
                for ( int i = 0; i < stats.SubbandSNR.Length; i++ )
                {
                    subband_text.Add(Print.Enum(stats.SubbandSNR[i]));
                }
                // Sub-band text is set only for the two G3 types, which are the only types
                // InitializeStatistics creates the sub-band line for.
                if ( BaseMessage.PLC_Type == DeviceType.TS1_G3 && null != this._Subband_SNR )
                {
                    this._Subband_SNR.SetText(subband_text);
                }
                else if ( BaseMessage.PLC_Type == DeviceType.STA_G3 )
                {
                    this._Subband_SNR.SetText(subband_text);
                }
                // Every BER slot of this report is added to the running total, including slots
                // that are not shown for the current device type. For example, a report with BER
                // entries 2, 0 and 5 and the rest zero raises the total by 7.
                foreach ( uint value in stats.BER )
                {
                    this._TotalErrorBitsCount += (int) value;
                }
                this._TotalErrorBits.Count = this._TotalErrorBitsCount;
                // The array indexes differ by device type. G3 types read slots 0 to 3.
                // STA_PRIME_LITE reads slots 0, 3, 6 and 7, the same slots the default branch uses
                // for DBPSK, DBPSK+FEC, 1/4 REP and 1/8 REP. So the report keeps one slot layout,
                // and LITE shows a subset of it.
                if ( BaseMessage.PLC_Type == DeviceType.TS1_G3 || BaseMessage.PLC_Type == DeviceType.STA_G3 )
                {
                    this.DisplayErrorValue(this._ROBO_BER, stats.BER[0], stats.TotalNumberBits[0]);
                    this.DisplayErrorValue(this._BPSK_BER, stats.BER[1], stats.TotalNumberBits[1]);
                    this.DisplayErrorValue(this._QPSK_BER, stats.BER[2], stats.TotalNumberBits[2]);
                    this.DisplayErrorValue(this._8PSK_BER, stats.BER[3], stats.TotalNumberBits[3]);
                }
                else if (BaseMessage.PLC_Type == DeviceType.STA_PRIME_LITE)
                {
                    this.DisplayErrorValue(this._DBPSK_BER, stats.BER[0], stats.TotalNumberBits[0]);
                    this.DisplayErrorValue(this._DBPSK_FEC_BER, stats.BER[3], stats.TotalNumberBits[3]);
                    this.DisplayErrorValue(this._DBPSK_Quarter_BER, stats.BER[6], stats.TotalNumberBits[6]);
                    this.DisplayErrorValue(this._DBPSK_Eighth_BER, stats.BER[7], stats.TotalNumberBits[7]);
                }
                else
                {
                    this.DisplayErrorValue(this._DBPSK_BER, stats.BER[0], stats.TotalNumberBits[0]);
                    this.DisplayErrorValue(this._DQPSK_BER, stats.BER[1], stats.TotalNumberBits[1]);
                    this.DisplayErrorValue(this._D8PSK_BER, stats.BER[2], stats.TotalNumberBits[2]);
                    this.DisplayErrorValue(this._DBPSK_FEC_BER, stats.BER[3], stats.TotalNumberBits[3]);
                    this.DisplayErrorValue(this._DQPSK_FEC_BER, stats.BER[4], stats.TotalNumberBits[4]);
                    this.DisplayErrorValue(this._D8PSK_FEC_BER, stats.BER[5], stats.TotalNumberBits[5]);
                    this.DisplayErrorValue(this._DBPSK_Quarter_BER, stats.BER[6], stats.TotalNumberBits[6]);
                    this.DisplayErrorValue(this._DBPSK_Eighth_BER, stats.BER[7], stats.TotalNumberBits[7]);
                }

                // Packet errors are accumulated the same way as bit errors, into their own running
                // total.
                foreach ( uint value in stats.PER )
                {
                    this._TotalErrorPacketsCount += (int) value;
                }
                this._TotalErrorPackets.Count = this._TotalErrorPacketsCount;
                // PER uses the same slot layout per device type as BER, with TotalNumberOfPackets
                // as the denominator.
                if ( BaseMessage.PLC_Type == DeviceType.TS1_G3 || BaseMessage.PLC_Type == DeviceType.STA_G3 )
                {
                    this.DisplayErrorValue(this._ROBO_PER, stats.PER[0], stats.TotalNumberOfPackets[0]);
                    this.DisplayErrorValue(this._BPSK_PER, stats.PER[1], stats.TotalNumberOfPackets[1]);
                    this.DisplayErrorValue(this._QPSK_PER, stats.PER[2], stats.TotalNumberOfPackets[2]);
                    this.DisplayErrorValue(this._8PSK_PER, stats.PER[3], stats.TotalNumberOfPackets[3]);
                }
                else if (BaseMessage.PLC_Type == DeviceType.STA_PRIME_LITE)
                {
                    this.DisplayErrorValue(this._DBPSK_PER, stats.PER[0], stats.TotalNumberOfPackets[0]);
                    this.DisplayErrorValue(this._DBPSK_FEC_PER, stats.PER[3], stats.TotalNumberOfPackets[3]);
                    this.DisplayErrorValue(this._DBPSK_Quarter_PER, stats.PER[6], stats.TotalNumberOfPackets[6]);
                    this.DisplayErrorValue(this._DBPSK_Eighth_PER, stats.PER[7], stats.TotalNumberOfPackets[7]);
                }
                else
                {
                    this.DisplayErrorValue(this._DBPSK_PER, stats.PER[0], stats.TotalNumberOfPackets[0]);
                    this.DisplayErrorValue(this._DQPSK_PER, stats.PER[1], stats.TotalNumberOfPackets[1]);
                    this.DisplayErrorValue(this._D8PSK_PER, stats.PER[2], stats.TotalNumberOfPackets[2]);
                    this.DisplayErrorValue(this._DBPSK_FEC_PER, stats.PER[3], stats.TotalNumberOfPackets[3]);
                    this.DisplayErrorValue(this._DQPSK_FEC_PER, stats.PER[4], stats.TotalNumberOfPackets[4]);
                    this.DisplayErrorValue(this._D8PSK_FEC_PER, stats.PER[5], stats.TotalNumberOfPackets[5]);
                    this.DisplayErrorValue(this._DBPSK_Quarter_PER, stats.PER[6], stats.TotalNumberOfPackets[6]);
                    this.DisplayErrorValue(this._DBPSK_Eighth_PER, stats.PER[7], stats.TotalNumberOfPackets[7]);
                }

                this._OntimeThroughput.SetText(stats.PhyOntimeDataRate.ToString());
                // Guards the division; a zero report period shows 0.
                if ( stats.ReportPeriod != 0 )
                {
                    // Multiplies before dividing, so the integer division truncates only once, at
                    // the end. For a rate of 3 and a period of 7 the result is 3000 / 7 = 428,
                    // while dividing first would give 0.
                    uint actualDataRate = ( stats.PhyActualDataRxRate * 1000 ) / stats.ReportPeriod;
                    this._ActualThroughput.SetText(actualDataRate.ToString());
                }
                else
                {
                    this._ActualThroughput.SetText("0");
                }
            }
            else if ( msg is Channel_Synchronization_Status )
            {
                Channel_Synchronization_Status sync = msg as Channel_Synchronization_Status;
                // Channel sync values are shown in their raw ToString form, with no scaling or
                // units.
                this._TimeSinceLastPacket.SetText(sync.TimeSinceLastPacket.ToString());
                this._TimeSinceLastSwitchedOn.SetText(sync.TimeSinceOn.ToString());
                this._NumberPacketsDetected.SetText(sync.PacketsSinceOn.ToString());
                this._NumberHeaderCRCFailures.SetText(sync.NumberOfPPDUCrcErrors.ToString());
                this._NumberPHY_TX_Packets.SetText(sync.NumberOfPhyTxPackets.ToString());
            }
        }

        #endregion
    }
}
