/*
 * Shows PHY test statistics from Link_Quality_Report and Channel_Synchronization_Status messages
 * as label/value rows. Setting Active to true subscribes to the shared receive queue and zeroes
 * the totals, and setting it to false unsubscribes. The handler may run off the UI thread, so each
 * setter re-posts itself with BeginInvoke. SetText paints a row red when its value differs from
 * the one shown before and black when it is unchanged. The row therefore highlights what changed
 * since the last report.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PLC_Message_Library;
using static System_GUI.Basic;
using Dynamic_Forms;
using ApplicationSuiteLibrary;

namespace System_GUI
{
  public class PHY_Test_Statistics_UserControl : UserControl
  {
    public int ModulationIndex
    {
      get
      {   
          return _modulationIndex; 
      }      
         
      set   
      { 
          _modulationIndex = value;  
      }
    }

    public uint TotalPERPackets
    {
      get
      { 
          return _totalPERPackets;
      }
      set
      { 
          _totalPERPackets = value;
      }
    }
    public uint TotalBERPackets
    {
      get
      { 
          return _totalBERPackets; 
      }
      set
      { 
          _totalBERPackets = value; 
      }
    }

    public bool Active
    {
      get
      {
        return _active;
      }

      set
      {
        _active = value;

        if (_active)
        {
          // A new delegate with the same target and method compares equal, so the matching -=
          // below removes this subscription.
          Basic.BasicForm._receiveQueue.MessageEventHandler += new MessageQueue.MessageHanderEvent(_receiveQueue_MessageEventHandler);
          TotalBERPackets = 0;
          TotalPERPackets = 0;

        }
        else
        {
          Basic.BasicForm._receiveQueue.MessageEventHandler -= new MessageQueue.MessageHanderEvent(_receiveQueue_MessageEventHandler);
        }
      }
    }

    /// <summary>
    /// Matches both setter methods so they can re-post themselves onto the UI thread.
    /// </summary>
    private delegate void SetMessageValuesDelegate(iBaseMessage msg);
    
    #region Private variables
    DynamicLabel _reportingIntervalLabel;
    DynamicLabel _reportingInterval;

    DynamicLabel _averageReceivedSignalStrengthLabel;
    DynamicLabel _averageReceivedSignalStrength;

    DynamicLabel _averageSignalToNoiseRatioLabel;
    DynamicLabel _averageSignalToNoiseRatio;

    DynamicLabel _subbandSNR_Label;
    /// <summary>
    /// Holds up to 24 subband values, laid out in rows of eight; the entries stay null unless
    /// displaySubbandSNR was true.
    /// </summary>
    DynamicLabel[] _subbandSNR = new DynamicLabel[24];
    DynamicLabel _PER_Label;
    DynamicLabel _PER;
    DynamicLabel _totalPackets_Label;
    DynamicLabel _totalPackets;
    DynamicLabel _totalBits_Label;
    DynamicLabel _totalBits;
    DynamicLabel _BER_Label;
    DynamicLabel _BER;

    DynamicLabel _PHY_ActualDataRX_Rate_Label;
    DynamicLabel _PHY_ActualDataRX_Rate;

    DynamicLabel _packetsSinceOn_Label;
    DynamicLabel _packetsSinceOn;

    DynamicLabel _PPDU_CRC_Errors_Label;
    DynamicLabel _PPDU_CRC_Errors;

    DynamicLabel _PHY_TX_Packets_Label;
    DynamicLabel _PHY_TX_Packets;

    int _modulationIndex = 0;
    uint _totalPERPackets = 0;
    uint _totalBERPackets = 0;

    protected int firstCol = 7;
    protected int secondCol = 200;
    protected int row = 4;
    protected int deltaRow = 25;

    bool _active = false;
    #endregion

   #region Public methods
    public PHY_Test_Statistics_UserControl(int modulationIndex,bool displaySubbandSNR)
    {
      this.Name = "PHY_Test_Statistics";
      // Runs the unsubscribe branch, so Basic.BasicForm._receiveQueue must already exist when this
      // control is constructed.
      Active = false;
      
      ModulationIndex = modulationIndex;
      
      // Each call places a row at the current row position and moves down by deltaRow, so call
      // order sets the on-screen order.
      AddControl(out _reportingIntervalLabel,out _reportingInterval,"Reporting Interval (ms)","_reportInterval","0");

      AddControl(out _averageReceivedSignalStrengthLabel,out _averageReceivedSignalStrength,"Average Received Signal Strength", "_averageReceivedSignalStrength","0");
      
      AddControl(out _averageSignalToNoiseRatioLabel,out  _averageSignalToNoiseRatio,"Average Signal To Noise Ratio","_averageSignalToNoiseRatio","0");
      
      if (displaySubbandSNR)
      {
        AddControl(out _subbandSNR_Label ,_subbandSNR,"Subband SNR","_subandSNR_","0");
      }
      
      AddControl(out _totalPackets_Label, out _totalPackets,"Total Packets","_totalPackets","0");
      AddControl(out _PER_Label,out _PER,"Packet Error Rate","_per","0");
      
      AddControl(out _totalBits_Label,out _totalBits,"Total Number of Bits","_totalBits","0");
      AddControl(out _BER_Label,out  _BER,"Bit Error Rate", "_ber","0");
      AddControl(out _PHY_ActualDataRX_Rate_Label,out _PHY_ActualDataRX_Rate,"PHY Actual Data RX Rate","_PHY_ActualDataRX_Rate","0");
      AddControl(out _packetsSinceOn_Label,out _packetsSinceOn,"Packets Since On", "_packetsSinceOn","0");
      AddControl(out _PPDU_CRC_Errors_Label,out _PPDU_CRC_Errors,"FCH CRC Errors","fch_crc_errors","0");
      AddControl(out _PHY_TX_Packets_Label,out _PHY_TX_Packets,"PHY TX Packets","_phyTXPackets","0");
      // The TX packet row is created and updated but hidden.
      _PHY_TX_Packets_Label.Visible = false;
      _PHY_TX_Packets.Visible = false;
    }

    void _receiveQueue_MessageEventHandler(object sender, iBaseMessage msg)
    {
      if (msg is Link_Quality_Report)
      {
        SetLinkQualityReportValues(msg);
      }
      else if (msg is Channel_Synchronization_Status)
      {
        SetChannelSynchronizationValues(msg);
      }
    }
    #endregion
    #region Private methods

    private void SetLinkQualityReportValues(iBaseMessage msg)
    {
      if (InvokeRequired)
      {
        // BeginInvoke queues the call without waiting, and the else branch runs when it is
        // replayed on the UI thread.
        BeginInvoke(new SetMessageValuesDelegate(SetLinkQualityReportValues), new object[] { msg });
      }
      else
      {
        Link_Quality_Report lqr = msg as Link_Quality_Report;

        SetText(_reportingIntervalLabel, _reportingInterval, lqr.ReportPeriod.ToString());
        SetText(_averageReceivedSignalStrengthLabel, _averageReceivedSignalStrength, Print.Enum(lqr.RSSI));
        SetText(_averageSignalToNoiseRatioLabel, _averageSignalToNoiseRatio, Print.Enum(lqr.SNR));

        // The label is null when the control was built without subband display, and this check
        // skips the section.
        if (_subbandSNR_Label != null)
        {
          bool badSubband = false;
          for (int s = 0; s < lqr.SubbandSNR.Length; s++)
          {
            _subbandSNR[s].Visible = true;
            // Every SetText call recolours the shared label, so only the last subband would decide
            // its colour; badSubband records whether any subband changed.
            Color c = SetText(_subbandSNR_Label, _subbandSNR[s], Print.Enum(lqr.SubbandSNR[s]));
            if (c == Color.Red)
            {
              badSubband = true;
            }
          }

          // Hides the cells beyond the number of subbands this report carries.
          for (int s = lqr.SubbandSNR.Length; s < _subbandSNR.Length; s++)
          {
            _subbandSNR[s].Visible = false;
          }

          if (badSubband)
          {
            _subbandSNR_Label.ForeColor = Color.Red;
          }
        }

        double per = 0.0;
        // Uses the first modulation with any packets, so the totals follow whichever modulation is
        // actually in use.
        ModulationIndex =FindModulationIndex(lqr);
        TotalPERPackets = lqr.TotalNumberOfPackets[ModulationIndex];
        if (lqr.TotalNumberOfPackets[ModulationIndex] != 0)
        {
          // The error count is divided by the packet total, for example 3 errors in 1000 packets
          // shows 0.00300.
          per = (double)lqr.PER[ModulationIndex] / (double)lqr.TotalNumberOfPackets[ModulationIndex];
        }
        else
        {
          if (lqr.PER[ModulationIndex] != 0)
          {
            // A nonzero error count with zero packets is reported as a rate of 1.
            per = 1.0;
          }
        }
        SetText(_PER_Label, _PER, per.ToString("F5"));
        SetText(_totalPackets_Label, _totalPackets, TotalPERPackets.ToString());

        double ber = 0.0;
        // Despite its name, TotalBERPackets holds the bit total for the chosen modulation.
        TotalBERPackets = lqr.TotalNumberBits[ModulationIndex];
        if (lqr.TotalNumberBits[ModulationIndex] != 0)
        {
          ber = (double)lqr.BER[ModulationIndex] / (double)lqr.TotalNumberBits[ModulationIndex];
        }
        else
        {
          if (lqr.BER[ModulationIndex] != 0)
          {
            ber = 1.0;
          }
        }
        SetText(_BER_Label, _BER, ber.ToString("F5"));
        SetText(_totalBits_Label, _totalBits, TotalBERPackets.ToString());

        // With a zero period the rate row is left as it was, which avoids dividing by zero.
        if (lqr.ReportPeriod != 0)
        {
          // Scales the per-period count to a per-second rate, taking the period in ms as the label
          // states: 500 over 250 ms gives 2000.
          uint phyRxRate = (lqr.PhyActualDataRxRate * 1000) / lqr.ReportPeriod;
          SetText(_PHY_ActualDataRX_Rate_Label, _PHY_ActualDataRX_Rate, phyRxRate.ToString());
        }
      }
    }

    /// <summary>
    /// If no modulation has packets, the loop finds nothing and the previous ModulationIndex is
    /// returned unchanged, which starts as the constructor argument.
    /// </summary>
    private int FindModulationIndex(Link_Quality_Report lqr)
    {
      for (int i = 0; i < lqr.TotalNumberOfPackets.Length; i++)
      {
        if (lqr.TotalNumberOfPackets[i] > 0)
        {
          ModulationIndex = i;
          break;
        }
      }

      return ModulationIndex;
    }


    private void SetChannelSynchronizationValues(iBaseMessage msg)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new SetMessageValuesDelegate(SetChannelSynchronizationValues), new object[] { msg });
      }
      else
      {
        Channel_Synchronization_Status css = msg as Channel_Synchronization_Status;

        SetText(_packetsSinceOn_Label, _packetsSinceOn, css.PacketsSinceOn.ToString());
        SetText(_PPDU_CRC_Errors_Label, _PPDU_CRC_Errors, css.NumberOfPPDUCrcErrors.ToString());
        SetText(_PHY_TX_Packets_Label, _PHY_TX_Packets, css.NumberOfPhyTxPackets.ToString());
      }
    }

    private Color SetText(Control label,Control value, string data)
    {
      // The old text is compared with the new one before it is overwritten, which is how a change
      // is detected.
      String old_data = value.Text;

      if (old_data.CompareTo(data) != 0)
      {
        label.ForeColor = Color.Red;
        value.ForeColor = Color.Red;
      }
      else
      {
        label.ForeColor = Color.Black;
        value.ForeColor = Color.Black;
      }

      value.Text = data;

      // Returns the colour so callers can tell whether this value changed.
      return value.ForeColor;
    }

    protected override void Dispose(bool disposing)
    {
      // Unsubscribes only when Active is true, since only then was the handler added.
      if (_active)
      {
        Basic.BasicForm._receiveQueue.MessageEventHandler -= new MessageQueue.MessageHanderEvent(_receiveQueue_MessageEventHandler);
      }

      base.Dispose(disposing);
    }

    #region Utilitiy methods

    private void AddControl(out DynamicLabel labelControl, out DynamicLabel dataControl, String label, String controlName, String initialValue)
    {
      labelControl = new DynamicLabel(label, firstCol, row, controlName + "Label");
      dataControl = new DynamicLabel(initialValue, secondCol, row, controlName);
      this.Controls.Add(labelControl);
      this.Controls.Add(dataControl);
      row += deltaRow;
    }

    private void AddControl(out DynamicLabel labelControl, DynamicLabel[] dataControl, String label, String controlName, String initialValue)
    {
      labelControl = new DynamicLabel(label, firstCol, row, controlName+"Label");

      // j is the horizontal offset, 40 px per cell. At i = 8 and i = 16 the row advances and j
      // resets, so i = 9 lands at secondCol + 40 on the second line.
      for (int i = 0,j = 0; i < dataControl.Length; i++,j+=40)
      {
        if ((i % 8 == 0)&&(i > 0))
        {
          row += deltaRow;
          j = 0;
        }
        dataControl[i] = new DynamicLabel(initialValue, secondCol+j, row, controlName + i.ToString());
        this.Controls.Add(dataControl[i]);
      }

      // The label was positioned at the grid's first row, taken before the loop moved row down.
      this.Controls.Add(labelControl);
      // Moves past the grid's last line so the next row starts below it.
      row += deltaRow;
    }
    #endregion
    #endregion
  }
}
