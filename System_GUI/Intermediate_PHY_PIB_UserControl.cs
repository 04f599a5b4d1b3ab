/*
 * Builds a two-section table with one line per PHY_PIB attribute and fills it from replies. The
 * constructor splits the enum at value 176 (0xB0): lower ids go under "Statistical Information"
 * and the rest under "Specific Implementation". Each line is kept in a dictionary keyed by
 * attribute id. Whenever the control becomes visible it queues a request for every attribute.
 * UpdateData then writes each returned TLV's text into the line whose id it carries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static System_GUI.Basic;
using Dynamic_Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;

namespace System_GUI
{
  class Intermediate_PHY_PIB_UserControl : DynamicUserControl 
  {
    private DynamicLabel _StatisticalInfo;
    private DynamicLabel _SpecificImplementation;

    private Dictionary<int,DynamicLine> _StatisticalDictionary = new Dictionary<int,DynamicLine>();
    private Dictionary<int, DynamicLine> _ImplementationDictionary = new Dictionary<int, DynamicLine>();

    public Intermediate_PHY_PIB_UserControl()
    {
      _row = 5;
      _firstCol = 15;
      _secondCol = 200;
      _deltaRow = 18;

      _StatisticalInfo = new DynamicLabel("Statistical Information", 2, _row, "statistical_info");
      Controls.Add(_StatisticalInfo);
      _row += _deltaRow;

      // Enum.GetNames and Enum.GetValues both return members sorted by value, so names[i] and
      // values[i] describe the same member; the int[] cast needs the enum's underlying type to be
      // int.
      String[] names = Enum.GetNames(typeof(PLC_Host_Message_Library.PHY_PIB));

      int[] values = (int[])Enum.GetValues(typeof(PLC_Host_Message_Library.PHY_PIB));

      for(int i = 0; i < names.Length; i++)
      {
        // The same 176 split is used in the second loop, so every id lands in exactly one
        // dictionary. For example, value 5 is shown as "0x05 - Name" in the first section.
        if (values[i] < 176)
        {
          String temp = String.Format("0x{0:X2} - {1}",values[i],names[i]);

          DynamicLine temp2 = CreatePanelControl(temp,"0");

          // Dictionary.Add throws if two enum names share a value.
          _StatisticalDictionary.Add(values[i],temp2);
        }
      }

      // Adds a blank row between the two sections.
      _row += _deltaRow;
      _SpecificImplementation = new DynamicLabel("Specific Implementation", 2, _row, "specific_implementation");
      Controls.Add(_SpecificImplementation);
      _row += _deltaRow;

      for(int i = 0; i < names.Length; i++)
      {
        if (values[i] >= 176)
        {
          String temp = String.Format("0x{0:X2} - {1}",values[i],names[i]);

          DynamicLine temp2 = CreatePanelControl(temp,"0");

          _ImplementationDictionary.Add(values[i],temp2);
        }
      }
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);

      if (this.Visible)
      {
        // Data is re-requested on every show rather than once, so the values are fresh each time
        // the page is opened.
        Refresh_PHY_PIB();
      }
    }

    public static void Refresh_PHY_PIB()
    {
      Request_PHY_PIB phy_pibRequest = new Request_PHY_PIB();

      foreach (PHY_PIB id in Enum.GetValues(typeof(PHY_PIB)))
      {
        phy_pibRequest.AttributeIds.Add(id);
      }

      // The reply arrives later through UpdateData, not as a return value.
      Basic.BasicForm._sendQueue.QueueMessage(phy_pibRequest);
    }

    public override void UpdateData(iBaseMessage baseMsg)
    {
      PHY_PIB_Reply msg = baseMsg as PHY_PIB_Reply;
      if (msg != null)
      {
        string str;
        int type;
        DynamicLine tempControl;

        // A TLV whose id is in neither dictionary is ignored.
        foreach(PHY_PIB_TLV i in msg.TLV_List)
        {
          str = i.ConvertToString();
          type = (int)i.PHY_PIB;

          if (_StatisticalDictionary.ContainsKey(type))
          {
            tempControl = _StatisticalDictionary[type];
            tempControl.SetText(str);
          }
          else if(_ImplementationDictionary.ContainsKey(type))
          {
            tempControl = _ImplementationDictionary[type];
            tempControl.SetText(str);
          }
        }
      }
    }

    private void InitializeComponent()
    {
        this.SuspendLayout();
        // 
        // Intermediate_PHY_PIB_UserControl
        // 
        this.Location = new System.Drawing.Point(0, 0);
        this.Name = "Intermediate_PHY_PIB_UserControl";
        this.Size = new System.Drawing.Size(1456, 819);
        this.ResumeLayout(false);

    }
  }
}
