/*
 * Shows the settable ADP-layer G3 PIB values of the unit on the current serial port and lets the
 * user edit them and write them back. Refresh_G3_MAC_PIB runs on a worker thread. It queues one
 * request per PIB, or one per table index, waits for each reply and passes it to UpdateData, which
 * moves onto the UI thread and writes the value into the text box whose name encodes the PIB ID.
 * Each box's Tag keeps the last value read. Comparing Tag with Text decides whether Apply is
 * enabled and which PIBs are sent. Apply builds TLVs for the changed boxes only, and SendChanges
 * writes them on a worker thread and then rereads everything so the Tags match the unit again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PLC_Message_Library;
using PLC_Host_Message_Library;
using ApplicationSuiteLibrary;
using static System_GUI.Basic.BasicForm;

namespace User_Scripts
{
  /// <summary>
  /// An application form that allows the user to view and change the G3 ADP 
  /// configuration parameters
  /// </summary>
  public class G3_Set_ADP_NIB_Dialog : ApplicationForm
  {
    private Button button_OK;
    private Button button_Apply;
    private Button button_Refresh;
    private Button button_Cancel;
    /// <summary>
    /// Controls are named after the PIB ID as eight hex digits, for example TextBox_0x00000002 for
    /// ID 0x02. RefreshTextValue and button_Apply_Click find boxes by building these names, so a
    /// renamed box silently drops out of both reading and writing.
    /// </summary>
    private Label label_0x00000002;
    private TextBox TextBox_0x00000002;
    private Label label_0x00000006;
    private TextBox TextBox_0x00000006;
    private Label label_0x00000009;
    private TextBox TextBox_0x00000009;
    private Label label_0x00000008;
    private TextBox TextBox_0x00000008;
    private Label label_0x00000012;
    private TextBox TextBox_0x00000012;
    private Label label_0x00000010;
    private TextBox TextBox_0x00000010;
    private Label label_0x0000000F;
    private TextBox TextBox_0x0000000F;
    private Label label_0x0000000A;
    private TextBox TextBox_0x0000000A;
    private Label label_0x0000001A;
    private TextBox TextBox_0x0000001A;
    private Label label_0x00000019;
    private TextBox TextBox_0x00000019;
    private Label label_0x00000018;
    private Label label_0x00000017;
    private TextBox TextBox_0x00000017;
    private Label label_0x00000016;
    private TextBox TextBox_0x00000016;
    private Label label_0x00000015;
    private TextBox TextBox_0x00000015;
    private Label label_0x00000014;
    private TextBox TextBox_0x00000014;
    private Label label_0x00000013;
    private TextBox TextBox_0x00000013;
    private TextBox TextBox_0x00000018;
    private TextBox TextBox_0x0000001B;
    private Label label_0x0000001E;
    private TextBox TextBox_0x0000001E;
    private Label label_0x0000001C;
    private TextBox TextBox_0x0000001C;
    private Label label_0x0000001B;
    private Label label_0x0000000E;
    /// <summary>
    /// Indexed PIB entries take a _N suffix. The Apply scan walks N up from 0 and stops at the
    /// first missing name, so these four boxes cover indexes 0 through 3 and must stay numbered
    /// without gaps.
    /// </summary>
    private TextBox TextBox_0x0000000E_0;
    private TextBox TextBox_0x0000000E_1;
    private TextBox TextBox_0x0000000E_2;
    private TextBox TextBox_0x0000000E_3;
    private Label label_0x02000113;
    private TextBox TextBox_0x02000113;
    private Label label_0x02000114;
    private TextBox TextBox_0x02000114;
    /// <summary>
    /// Holds designer components, which are released in Dispose; it stays null when none are
    /// created.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Creates an instance of the form
    /// </summary>
    public G3_Set_ADP_NIB_Dialog()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // Update dialog name to be specific for FLEX
      if (System_Information.DeviceType == DeviceType.FLEX_OFDM)
        Text = "FLEX OFDM ADP Settings";

      // The title gets the port name appended, for example "G3 ADP Settings - COM3".
      Text += string.Format(" - {0}", _currentSerialPort.PortName);

      // Only direct children of the form are visited. Every text box is added straight to the form
      // in InitializeComponent, so each one gets the handlers below.
      foreach (Control c in Controls)
      {
        if (c is TextBox == false)
          continue;

        // Restrict the characters that can be entered to only numeric characters
        TextBox tb = c as TextBox;

        // Only the tone mask box is passed false; every other box is passed true.
        if (tb.Name == "TextBox_0x0000000F")
          ValidateNumericTextBox(tb, false);
        else
          ValidateNumericTextBox(tb, true);

        // Check to see when it loses focus if the configuration is updated
        tb.LostFocus += DataChanged;

        // Check to see if any keys have been pressed that would
        // modify the data
        tb.KeyUp += tb_KeyUp;
      }
    }

    /// <summary>
    /// Rechecks on every key release, so Apply turns on or off as soon as the text differs from, or
    /// returns to, the last value read.
    /// </summary>
    void tb_KeyUp(object sender, KeyEventArgs e)
    {
      DataChanged();
    }

    /// <summary>
    /// Delegate for the UpdateData function
    /// Invoking the function using a delegate avoids having cross threading
    /// problems with Windows Forms
    /// </summary>
    private delegate void UpdateDataDelegate(iBaseMessage msg);

    /// <summary>
    /// Updates the available application data if the supplied message
    /// is relevant to this form
    /// </summary>
    /// <param name="msg">Any received message</param>
    public void UpdateData(iBaseMessage msg)
    {
      // Any exception here is swallowed, so a reply that fails partway shows no error to the user.
      try
      {
        // Replies arrive on the refresh worker thread. BeginInvoke queues this same call on the UI
        // thread without blocking the worker, and the second pass takes the else branch.
        if (InvokeRequired)
        {
          BeginInvoke(new UpdateDataDelegate(UpdateData), new object[] { msg });
        }
        else
        {
          // if the message is a G3_MAC_PIB_Reply
          G3_MAC_PIB_Reply reply = msg as G3_MAC_PIB_Reply;
          if (reply != null)
          {
            RefreshTextValue(reply.MAC_PIB_TLV);
          }

          // Apply is disabled after every message handled here, including messages that are not a
          // G3_MAC_PIB_Reply.
          button_Apply.Enabled = false;
        }
      }
      catch (Exception)
      {
      }
    }

    private void DataChanged(object sender, EventArgs e)
    {
      DataChanged();
    }

    /// <summary>
    /// Check to see if any of the parameters have been changed
    /// If so, enable the Apply button
    /// </summary>
    /// <returns>true if the data in the form has changed.  False if it has not</returns>
    private bool DataChanged()
    {
      // Stops at the first changed box. If there are no text boxes, or none whose Tag differs from
      // its Text, Apply ends up disabled.
      bool dataChanged = false;
      foreach (Control c in Controls)
      {
        dataChanged = DataChanged(c);
        if (dataChanged)
          break;
      }

      button_Apply.Enabled = dataChanged;

      return dataChanged;
    }

    private bool DataChanged(Control control)
    {
      bool retVal = false;
      if (control is TextBox)
      {
        // Verify that the TextBox has a setting tag
        // The tag holds the last value read from the unit
        if (control.Tag != null && control.Tag is string)
        {
          // The designer sets every Tag to an empty string, so before the first reply any box that
          // holds text counts as changed; for example, typing 5 into an unread box enables Apply.
          string configVal = control.Tag as string;
          string textVal = (control as TextBox).Text;
          if (configVal.CompareTo(textVal) != 0)
            retVal = true;
        }
      }
      return retVal;
    }

    private void RefreshTextValue(G3_MAC_PIB_TLV tlv)
    {
      // Find the TextBox that represents the specified value
      string textBoxName = string.Format("TextBox_0x{0:X8}", (int)tlv.PIB);
      // The name is built from the PIB ID, so ID 0x13 gives TextBox_0x00000013. The search with
      // true also looks into nested child controls.
      Control[] controls = Controls.Find(textBoxName, true);
      // When no plain box exists, the PIB is treated as indexed: ID 0x0E with Index 2 yields
      // TextBox_0x0000000E_2.
      if (controls.Length == 0)
      {
        // This parameter has an index appended to it
        textBoxName = string.Format("TextBox_0x{0:X8}_{1}", (int)tlv.PIB, tlv.Index);
        controls = Controls.Find(textBoxName, true);
      }

      // A reply for a PIB that has no box on this form is ignored.
      if (controls != null && controls.Length == 1)
      {
        TextBox tb = controls[0] as TextBox;

        // Special case PIBs that return binary data
        if (tlv.PIB == G3_MAC_PIB.ADP_Group_Table.ID)
        {
          // Group table values arrive as bytes. Only the first two are read, as a UInt16 in the
          // machine's byte order, so bytes 0x34 0x12 show as 0x1234 on a little-endian host.
          ushort val = System.BitConverter.ToUInt16((byte[])tlv.Value, 0);
          tb.Text = "0x" + val.ToString("X4");
        }
        else
          tb.Text = tlv.ConvertToString();

        // Save off the value as the UI setting value
        // If the apply button is pressed, only parameters with changed settings
        // are re-sent
        tb.Tag = tb.Text;
      }
    }

    private void button_OK_Click(object sender, EventArgs e)
    {
      // The changes are sent on a background thread, so Close runs at once without waiting for the
      // unit's replies.
      if (DataChanged())
        button_Apply_Click(this, null);

      Close();
    }

    private void button_Apply_Click(object sender, EventArgs e)
    {
      // Generate a list of all the settings that have been changed by the user
      // Only the modified PIBs are sent to the unit
      List<G3_MAC_PIB_TLV> tlvList = new List<G3_MAC_PIB_TLV>();

      // Get a list of all the PIBs that can be set by the user
      Type g3_pib_type = typeof(G3_MAC_PIB);
      // Reads every public property of G3_MAC_PIB with a null target, so each one is expected to
      // be static and to hold a PIB; a null value is skipped.
      PropertyInfo[] properties = g3_pib_type.GetProperties();

      foreach (PropertyInfo prop in properties)
      {
        // Grab the PIB
        PIB pib = (PIB)prop.GetValue(null, null);
        if (pib == null)
          continue;

        // Create a string to search for the control
        string controlName = string.Format("TextBox_0x{0:X8}", (int)pib.ID);

        // find the control by name
        Control[] controls = Controls.Find(controlName, true);

        // With no plain box, the code probes TextBox_0x{ID}_0, _1 and so on, stopping at the first
        // missing index. For 0x0E the probe ends at index 4, and a PIB with no box at all ends at
        // index 0.
        if (controls.Length == 0)
        {
          // Search for PIBs that have an associated Index rather than
          // a direct PIB ID
          for (int i = 0; ; i++)
          {
            // Create a string to search for the control
            controlName = string.Format("TextBox_0x{0:X8}_{1}", (int)pib.ID, i);

            // find the control by name
            controls = Controls.Find(controlName, true);
            if (controls.Length == 0)
              break;
            else if (controls.Length == 1)
            {
              // Check the text
              if (DataChanged(controls[0]))
              {
                // Get a value from the control
                ushort val = (ushort)ParseString(controls[0].Text);

                // Give the PIB a length so that the unit will interpret the proper data type
                pib.Length = 2;
                // Length is set to 2 on the PIB object itself, to match the two-byte value parsed
                // above. Each changed entry becomes its own TLV carrying its index, so editing
                // only box _2 sends one TLV with Index 2.
                G3_MAC_PIB_TLV tlv = new G3_MAC_PIB_TLV(pib, val);
                tlv.Index = (ushort)i;
                tlvList.Add(tlv);
              }
            }
          }
        }
        else if (controls.Length == 1)
        {
          // Check the text
          if (DataChanged(controls[0]))
          {
            G3_MAC_PIB_TLV tlv;
            // Scalar PIBs are parsed as an unsigned decimal. PIBs that report an array size take
            // the text as space-separated values instead.
            if (pib.ArraySize <= 0)
            {
              // Get a value from the control
              tlv = new G3_MAC_PIB_TLV(pib, ParseTextBox(controls[0] as TextBox));
              tlvList.Add(tlv);
            }
            else
            {
              // Handle a space delimited list
              string vals = (controls[0] as TextBox).Text;
              tlv = new G3_MAC_PIB_TLV(pib, new ByteArray(vals, ' '));
              tlvList.Add(tlv);
            }
          }
        }
      }

      // Nothing is sent when no box changed. Otherwise the blocking send-and-wait loop runs off
      // the UI thread.
      if (tlvList.Count > 0)
      {
        // Create an async thread to send the new data
        Thread t = new Thread(() => SendChanges(tlvList))
        {
          Name = "Send G3 MAC Changes Thread",
          IsBackground = true
        };
        t.Start();
      }
    }

    private delegate void DisplayErrorDelegate(string msg);

    private ulong ParseTextBox(TextBox tb)
    {
      ulong val = 0;
      // A TryParse failure leaves 0, so empty, negative, hex-prefixed or out-of-range text is sent
      // as 0; "300" gives 300, but "0x10" gives 0.
      UInt64.TryParse(tb.Text, out val);
      return val;
    }

    private void DisplayError(string msg)
    {
      // Called from the send worker thread. BeginInvoke shows the box on the UI thread without
      // holding up the next send.
      if (InvokeRequired)
        BeginInvoke(new DisplayErrorDelegate(DisplayError), new object[] { msg });
      else
      {
        MessageBox.Show(this, msg, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Runs on a worker thread. After all TLVs are sent it calls Refresh_G3_MAC_PIB, so every box
    /// and Tag shows what the unit now reports, which also turns Apply off again.
    /// </summary>
    private void SendChanges(List<G3_MAC_PIB_TLV> tlvList)
    {
      // Send the config parameters to the host
      foreach (G3_MAC_PIB_TLV tlv in tlvList)
      {
        // One Set command is sent per TLV, and each is awaited before the next is queued, so
        // writes reach the unit in list order.
        Set_G3_MAC_PIB setcmd = new Set_G3_MAC_PIB();
        setcmd.G3_MAC_TLV = tlv;

        _sendQueue.QueueMessage(setcmd);

        try
        {
          // Any failure while waiting, including a reply that is not a Status_Reply, is logged as
          // a timeout, and the loop goes on to the next TLV.
          Status_Reply reply = WaitForResponse(setcmd.Id, typeof(Status_Reply)) as Status_Reply;
          if (reply.Status != StatusCode.Success)
            DisplayError("The PLC returned an error code: " + Print.Enum(reply.Status));
        }
        catch
        {
          DisplayStatus(_logStatus, "Timeout waiting for Set G3 MAC PIB reply");
        }
        setcmd = null;
      }

      // Refresh the UI
      Refresh_G3_MAC_PIB();
    }

    private void button_Refresh_Click(object sender, EventArgs e)
    {
      // run in a separate thread so that the UI doesn't stall
      Thread t = new Thread(() => Refresh_G3_MAC_PIB())
      {
        Name = "Refresh G3 Settable MAC PIBs",
        IsBackground = true
      };
      t.Start();
    }

    private void button_Cancel_Click(object sender, EventArgs e)
    {
      // Asks for confirmation only when some box differs from its last read value; answering No
      // keeps the dialog open.
      if (DataChanged())
      {
        DialogResult result = MessageBox.Show(this,
                                "The G3 ADP data has been changed." +
                                "\r\nAre you sure you want to exit?",
                                "ADP Data Changed", MessageBoxButtons.YesNo,
                                MessageBoxIcon.Error);
        if (result == DialogResult.Yes)
          Close();
      }
      else
        Close();
    }

    /// <summary>
    /// VisibleChanged fires both when the form is shown and when it is hidden, so each change
    /// starts a refresh on a worker thread.
    /// </summary>
    private void G3_Set_MAC_PIB_Dialog_VisibleChanged(object sender, EventArgs e)
    {
      // run in a separate thread so that the UI doesn't stall
      Thread t = new Thread(() => Refresh_G3_MAC_PIB())
      {
        Name = "Refresh G3 ADP PIBs",
        IsBackground = true
      };
      t.Start();
    }

    /// <summary>
    /// Blocks on each reply, so it runs on worker threads; UpdateData does the UI work.
    /// </summary>
    public void Refresh_G3_MAC_PIB()
    {
      Request_G3_MAC_PIB request_g3_pib = new Request_G3_MAC_PIB();

      // Get a list of all the PIBs that can be set by the user
      Type g3_pib_type = typeof(G3_MAC_PIB);
      PropertyInfo[] properties = g3_pib_type.GetProperties();

      foreach (PropertyInfo prop in properties)
      {
        // Grab the PIB
        PIB pib = (PIB)prop.GetValue(null, null);
        if (pib == null)
          continue;

        // Filter for PIBs that belong to the ADP layer
        string name = prop.Name.ToLower();
        // Only properties whose names begin with adp, in any letter case, are requested.
        if (!name.StartsWith("adp")) { continue; }

        // Only request settable PIBs
        if (!pib.Setable)
          continue;

        if (pib.IsTable == false)
        {
          // Setup the Request packet
          request_g3_pib.PIB_ID = pib.ID;
          // Scalar PIBs are requested at index 0. A timeout here abandons the whole refresh and
          // leaves the later PIBs unread.
          request_g3_pib.Index = 0;

          // Send the Request packet
          _sendQueue.QueueMessage(request_g3_pib);

          // Check for a proper response
          try
          {
            iBaseMessage msg = WaitForResponse(request_g3_pib.Id,
                                               typeof(G3_MAC_PIB_Reply));
            UpdateData(msg);
          }
          catch (MessageTimeOutException)
          {
            DisplayStatus(_logStatus, "Timeout waiting for G3 ADP PIB reply");
            return;
          }
          // A new request object is built after each scalar PIB. The table branch below reuses one
          // object for all of its indexes.
          request_g3_pib = new Request_G3_MAC_PIB();
        }
        else
        {
          // Request all entries in the PIB table
          StatusCode status = StatusCode.Success;
          // Indexes are read from 0 upward until the unit answers with a non-success status. For
          // example, a table with three entries costs four requests, and the last one ends the
          // loop.
          for (ushort index = 0; status == StatusCode.Success; index++)
          {
            // Setup the Request packet
            request_g3_pib.PIB_ID = pib.ID;
            request_g3_pib.Index = index;

            // Send the Request packet
            _sendQueue.QueueMessage(request_g3_pib);

            // Check for a proper response
            try
            {
              G3_MAC_PIB_Reply reply = WaitForResponse(request_g3_pib.Id,
                                                        typeof(G3_MAC_PIB_Reply)) as G3_MAC_PIB_Reply;
              if (reply.Status == StatusCode.Success)
                UpdateData(reply);

              status = reply.Status;
            }
            catch (MessageTimeOutException)
            {
              // A timeout ends only this table; the outer loop goes on with the next PIB.
              DisplayStatus(_logStatus, "Timeout waiting for G3 ADP PIB reply");
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Releases all resources used by the form
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      // Designer components are released only on explicit disposal, not when disposing is false.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Every text box starts with an empty Tag and TabStop false, and Apply starts disabled. Cancel
    /// is the form's CancelButton, so Escape runs button_Cancel_Click and its confirmation.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(G3_Set_ADP_NIB_Dialog));
      this.button_OK = new System.Windows.Forms.Button();
      this.button_Apply = new System.Windows.Forms.Button();
      this.button_Refresh = new System.Windows.Forms.Button();
      this.button_Cancel = new System.Windows.Forms.Button();
      this.label_0x00000002 = new System.Windows.Forms.Label();
      this.TextBox_0x00000002 = new System.Windows.Forms.TextBox();
      this.label_0x00000006 = new System.Windows.Forms.Label();
      this.TextBox_0x00000006 = new System.Windows.Forms.TextBox();
      this.label_0x00000009 = new System.Windows.Forms.Label();
      this.TextBox_0x00000009 = new System.Windows.Forms.TextBox();
      this.label_0x00000008 = new System.Windows.Forms.Label();
      this.TextBox_0x00000008 = new System.Windows.Forms.TextBox();
      this.label_0x00000012 = new System.Windows.Forms.Label();
      this.TextBox_0x00000012 = new System.Windows.Forms.TextBox();
      this.label_0x00000010 = new System.Windows.Forms.Label();
      this.TextBox_0x00000010 = new System.Windows.Forms.TextBox();
      this.label_0x0000000F = new System.Windows.Forms.Label();
      this.TextBox_0x0000000F = new System.Windows.Forms.TextBox();
      this.label_0x0000000A = new System.Windows.Forms.Label();
      this.TextBox_0x0000000A = new System.Windows.Forms.TextBox();
      this.label_0x0000001A = new System.Windows.Forms.Label();
      this.TextBox_0x0000001A = new System.Windows.Forms.TextBox();
      this.label_0x00000019 = new System.Windows.Forms.Label();
      this.TextBox_0x00000019 = new System.Windows.Forms.TextBox();
      this.label_0x00000018 = new System.Windows.Forms.Label();
      this.label_0x00000017 = new System.Windows.Forms.Label();
      this.TextBox_0x00000017 = new System.Windows.Forms.TextBox();
      this.label_0x00000016 = new System.Windows.Forms.Label();
      this.TextBox_0x00000016 = new System.Windows.Forms.TextBox();
      this.label_0x00000015 = new System.Windows.Forms.Label();
      this.TextBox_0x00000015 = new System.Windows.Forms.TextBox();
      this.label_0x00000014 = new System.Windows.Forms.Label();
      this.TextBox_0x00000014 = new System.Windows.Forms.TextBox();
      this.label_0x00000013 = new System.Windows.Forms.Label();
      this.TextBox_0x00000013 = new System.Windows.Forms.TextBox();
      this.TextBox_0x00000018 = new System.Windows.Forms.TextBox();
      this.TextBox_0x0000001B = new System.Windows.Forms.TextBox();
      this.label_0x0000001E = new System.Windows.Forms.Label();
      this.TextBox_0x0000001E = new System.Windows.Forms.TextBox();
      this.label_0x0000001C = new System.Windows.Forms.Label();
      this.TextBox_0x0000001C = new System.Windows.Forms.TextBox();
      this.label_0x0000001B = new System.Windows.Forms.Label();
      this.label_0x0000000E = new System.Windows.Forms.Label();
      this.TextBox_0x0000000E_0 = new System.Windows.Forms.TextBox();
      this.TextBox_0x0000000E_1 = new System.Windows.Forms.TextBox();
      this.TextBox_0x0000000E_2 = new System.Windows.Forms.TextBox();
      this.TextBox_0x0000000E_3 = new System.Windows.Forms.TextBox();
      this.label_0x02000113 = new System.Windows.Forms.Label();
      this.TextBox_0x02000113 = new System.Windows.Forms.TextBox();
      this.label_0x02000114 = new System.Windows.Forms.Label();
      this.TextBox_0x02000114 = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // button_OK
      // 
      this.button_OK.Location = new System.Drawing.Point(12, 593);
      this.button_OK.Name = "button_OK";
      this.button_OK.Size = new System.Drawing.Size(75, 23);
      this.button_OK.TabIndex = 1;
      this.button_OK.Text = "OK";
      this.button_OK.UseVisualStyleBackColor = true;
      this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
      // 
      // button_Apply
      // 
      this.button_Apply.Enabled = false;
      this.button_Apply.Location = new System.Drawing.Point(102, 593);
      this.button_Apply.Name = "button_Apply";
      this.button_Apply.Size = new System.Drawing.Size(75, 23);
      this.button_Apply.TabIndex = 2;
      this.button_Apply.Text = "Apply";
      this.button_Apply.UseVisualStyleBackColor = true;
      this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
      // 
      // button_Refresh
      // 
      this.button_Refresh.Location = new System.Drawing.Point(192, 593);
      this.button_Refresh.Name = "button_Refresh";
      this.button_Refresh.Size = new System.Drawing.Size(75, 23);
      this.button_Refresh.TabIndex = 3;
      this.button_Refresh.Text = "Refresh";
      this.button_Refresh.UseVisualStyleBackColor = true;
      this.button_Refresh.Click += new System.EventHandler(this.button_Refresh_Click);
      // 
      // button_Cancel
      // 
      this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.button_Cancel.Location = new System.Drawing.Point(282, 593);
      this.button_Cancel.Name = "button_Cancel";
      this.button_Cancel.Size = new System.Drawing.Size(75, 23);
      this.button_Cancel.TabIndex = 4;
      this.button_Cancel.Text = "Cancel";
      this.button_Cancel.UseVisualStyleBackColor = true;
      this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
      // 
      // label_0x00000002
      // 
      this.label_0x00000002.AutoSize = true;
      this.label_0x00000002.Location = new System.Drawing.Point(21, 15);
      this.label_0x00000002.Name = "label_0x00000002";
      this.label_0x00000002.Size = new System.Drawing.Size(168, 13);
      this.label_0x00000002.TabIndex = 8;
      this.label_0x00000002.Text = "Broadcast Log Table Entry  (0x02)";
      // 
      // TextBox_0x00000002
      // 
      this.TextBox_0x00000002.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000002.Location = new System.Drawing.Point(253, 11);
      this.TextBox_0x00000002.Name = "TextBox_0x00000002";
      this.TextBox_0x00000002.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000002.TabIndex = 5;
      this.TextBox_0x00000002.TabStop = false;
      this.TextBox_0x00000002.Tag = "";
      // 
      // label_0x00000006
      // 
      this.label_0x00000006.AutoSize = true;
      this.label_0x00000006.Location = new System.Drawing.Point(21, 41);
      this.label_0x00000006.Name = "label_0x00000006";
      this.label_0x00000006.Size = new System.Drawing.Size(167, 13);
      this.label_0x00000006.TabIndex = 10;
      this.label_0x00000006.Text = "Discovery Attempts Speed  (0x06)";
      // 
      // TextBox_0x00000006
      // 
      this.TextBox_0x00000006.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000006.Location = new System.Drawing.Point(253, 37);
      this.TextBox_0x00000006.Name = "TextBox_0x00000006";
      this.TextBox_0x00000006.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000006.TabIndex = 6;
      this.TextBox_0x00000006.TabStop = false;
      this.TextBox_0x00000006.Tag = "";
      // 
      // label_0x00000009
      // 
      this.label_0x00000009.AutoSize = true;
      this.label_0x00000009.Location = new System.Drawing.Point(21, 93);
      this.label_0x00000009.Name = "label_0x00000009";
      this.label_0x00000009.Size = new System.Drawing.Size(156, 13);
      this.label_0x00000009.TabIndex = 14;
      this.label_0x00000009.Text = "Max PAN Conflict Count  (0x09)";
      // 
      // TextBox_0x00000009
      // 
      this.TextBox_0x00000009.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000009.Location = new System.Drawing.Point(253, 89);
      this.TextBox_0x00000009.Name = "TextBox_0x00000009";
      this.TextBox_0x00000009.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000009.TabIndex = 8;
      this.TextBox_0x00000009.TabStop = false;
      this.TextBox_0x00000009.Tag = "";
      // 
      // label_0x00000008
      // 
      this.label_0x00000008.AutoSize = true;
      this.label_0x00000008.Location = new System.Drawing.Point(21, 67);
      this.label_0x00000008.Name = "label_0x00000008";
      this.label_0x00000008.Size = new System.Drawing.Size(129, 13);
      this.label_0x00000008.TabIndex = 12;
      this.label_0x00000008.Text = "PAN Confilict Wait  (0x08)";
      // 
      // TextBox_0x00000008
      // 
      this.TextBox_0x00000008.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000008.Location = new System.Drawing.Point(253, 63);
      this.TextBox_0x00000008.Name = "TextBox_0x00000008";
      this.TextBox_0x00000008.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000008.TabIndex = 7;
      this.TextBox_0x00000008.TabStop = false;
      this.TextBox_0x00000008.Tag = "";
      // 
      // label_0x00000012
      // 
      this.label_0x00000012.AutoSize = true;
      this.label_0x00000012.Location = new System.Drawing.Point(21, 224);
      this.label_0x00000012.Name = "label_0x00000012";
      this.label_0x00000012.Size = new System.Drawing.Size(132, 13);
      this.label_0x00000012.TabIndex = 22;
      this.label_0x00000012.Text = "Net Traversal Time  (0x12)";
      // 
      // TextBox_0x00000012
      // 
      this.TextBox_0x00000012.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000012.Location = new System.Drawing.Point(253, 220);
      this.TextBox_0x00000012.Name = "TextBox_0x00000012";
      this.TextBox_0x00000012.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000012.TabIndex = 16;
      this.TextBox_0x00000012.TabStop = false;
      this.TextBox_0x00000012.Tag = "";
      // 
      // label_0x00000010
      // 
      this.label_0x00000010.AutoSize = true;
      this.label_0x00000010.Location = new System.Drawing.Point(21, 198);
      this.label_0x00000010.Name = "label_0x00000010";
      this.label_0x00000010.Size = new System.Drawing.Size(90, 13);
      this.label_0x00000010.TabIndex = 20;
      this.label_0x00000010.Text = "Max Hops  (0x10)";
      // 
      // TextBox_0x00000010
      // 
      this.TextBox_0x00000010.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000010.Location = new System.Drawing.Point(253, 194);
      this.TextBox_0x00000010.Name = "TextBox_0x00000010";
      this.TextBox_0x00000010.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000010.TabIndex = 15;
      this.TextBox_0x00000010.TabStop = false;
      this.TextBox_0x00000010.Tag = "";
      // 
      // label_0x0000000F
      // 
      this.label_0x0000000F.AutoSize = true;
      this.label_0x0000000F.Location = new System.Drawing.Point(21, 172);
      this.label_0x0000000F.Name = "label_0x0000000F";
      this.label_0x0000000F.Size = new System.Drawing.Size(96, 13);
      this.label_0x0000000F.TabIndex = 18;
      this.label_0x0000000F.Text = "Tone Mask  (0x0F)";
      // 
      // TextBox_0x0000000F
      // 
      this.TextBox_0x0000000F.BackColor = System.Drawing.Color.White;
      this.TextBox_0x0000000F.Location = new System.Drawing.Point(139, 168);
      this.TextBox_0x0000000F.Name = "TextBox_0x0000000F";
      this.TextBox_0x0000000F.Size = new System.Drawing.Size(201, 20);
      this.TextBox_0x0000000F.TabIndex = 14;
      this.TextBox_0x0000000F.TabStop = false;
      this.TextBox_0x0000000F.Tag = "";
      // 
      // label_0x0000000A
      // 
      this.label_0x0000000A.AutoSize = true;
      this.label_0x0000000A.Location = new System.Drawing.Point(21, 119);
      this.label_0x0000000A.Name = "label_0x0000000A";
      this.label_0x0000000A.Size = new System.Drawing.Size(144, 13);
      this.label_0x0000000A.TabIndex = 16;
      this.label_0x0000000A.Text = "Active Scan Duration  (0x0A)";
      // 
      // TextBox_0x0000000A
      // 
      this.TextBox_0x0000000A.BackColor = System.Drawing.Color.White;
      this.TextBox_0x0000000A.Location = new System.Drawing.Point(253, 115);
      this.TextBox_0x0000000A.Name = "TextBox_0x0000000A";
      this.TextBox_0x0000000A.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x0000000A.TabIndex = 9;
      this.TextBox_0x0000000A.TabStop = false;
      this.TextBox_0x0000000A.Tag = "";
      // 
      // label_0x0000001A
      // 
      this.label_0x0000001A.AutoSize = true;
      this.label_0x0000001A.Location = new System.Drawing.Point(21, 432);
      this.label_0x0000001A.Name = "label_0x0000001A";
      this.label_0x0000001A.Size = new System.Drawing.Size(161, 13);
      this.label_0x0000001A.TabIndex = 38;
      this.label_0x0000001A.Text = "RREQ/RREQ Wait Time  (0x1A)";
      // 
      // TextBox_0x0000001A
      // 
      this.TextBox_0x0000001A.BackColor = System.Drawing.Color.White;
      this.TextBox_0x0000001A.Location = new System.Drawing.Point(253, 428);
      this.TextBox_0x0000001A.Name = "TextBox_0x0000001A";
      this.TextBox_0x0000001A.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x0000001A.TabIndex = 24;
      this.TextBox_0x0000001A.TabStop = false;
      this.TextBox_0x0000001A.Tag = "";
      // 
      // label_0x00000019
      // 
      this.label_0x00000019.AutoSize = true;
      this.label_0x00000019.Location = new System.Drawing.Point(21, 406);
      this.label_0x00000019.Name = "label_0x00000019";
      this.label_0x00000019.Size = new System.Drawing.Size(109, 13);
      this.label_0x00000019.TabIndex = 36;
      this.label_0x00000019.Text = "RREQ Retries  (0x19)";
      // 
      // TextBox_0x00000019
      // 
      this.TextBox_0x00000019.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000019.Location = new System.Drawing.Point(253, 402);
      this.TextBox_0x00000019.Name = "TextBox_0x00000019";
      this.TextBox_0x00000019.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000019.TabIndex = 23;
      this.TextBox_0x00000019.TabStop = false;
      this.TextBox_0x00000019.Tag = "";
      // 
      // label_0x00000018
      // 
      this.label_0x00000018.AutoSize = true;
      this.label_0x00000018.Location = new System.Drawing.Point(21, 380);
      this.label_0x00000018.Name = "label_0x00000018";
      this.label_0x00000018.Size = new System.Drawing.Size(100, 13);
      this.label_0x00000018.TabIndex = 34;
      this.label_0x00000018.Text = "Kh Constant  (0x18)";
      // 
      // label_0x00000017
      // 
      this.label_0x00000017.AutoSize = true;
      this.label_0x00000017.Location = new System.Drawing.Point(21, 354);
      this.label_0x00000017.Name = "label_0x00000017";
      this.label_0x00000017.Size = new System.Drawing.Size(100, 13);
      this.label_0x00000017.TabIndex = 32;
      this.label_0x00000017.Text = "Kq Constant  (0x17)";
      // 
      // TextBox_0x00000017
      // 
      this.TextBox_0x00000017.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000017.Location = new System.Drawing.Point(253, 350);
      this.TextBox_0x00000017.Name = "TextBox_0x00000017";
      this.TextBox_0x00000017.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000017.TabIndex = 21;
      this.TextBox_0x00000017.TabStop = false;
      this.TextBox_0x00000017.Tag = "";
      // 
      // label_0x00000016
      // 
      this.label_0x00000016.AutoSize = true;
      this.label_0x00000016.Location = new System.Drawing.Point(21, 328);
      this.label_0x00000016.Name = "label_0x00000016";
      this.label_0x00000016.Size = new System.Drawing.Size(100, 13);
      this.label_0x00000016.TabIndex = 30;
      this.label_0x00000016.Text = "Kc Constant  (0x16)";
      // 
      // TextBox_0x00000016
      // 
      this.TextBox_0x00000016.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000016.Location = new System.Drawing.Point(253, 324);
      this.TextBox_0x00000016.Name = "TextBox_0x00000016";
      this.TextBox_0x00000016.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000016.TabIndex = 20;
      this.TextBox_0x00000016.TabStop = false;
      this.TextBox_0x00000016.Tag = "";
      // 
      // label_0x00000015
      // 
      this.label_0x00000015.AutoSize = true;
      this.label_0x00000015.Location = new System.Drawing.Point(21, 302);
      this.label_0x00000015.Name = "label_0x00000015";
      this.label_0x00000015.Size = new System.Drawing.Size(102, 13);
      this.label_0x00000015.TabIndex = 28;
      this.label_0x00000015.Text = "Km Constant  (0x15)";
      // 
      // TextBox_0x00000015
      // 
      this.TextBox_0x00000015.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000015.Location = new System.Drawing.Point(253, 298);
      this.TextBox_0x00000015.Name = "TextBox_0x00000015";
      this.TextBox_0x00000015.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000015.TabIndex = 19;
      this.TextBox_0x00000015.TabStop = false;
      this.TextBox_0x00000015.Tag = "";
      // 
      // label_0x00000014
      // 
      this.label_0x00000014.AutoSize = true;
      this.label_0x00000014.Location = new System.Drawing.Point(21, 276);
      this.label_0x00000014.Name = "label_0x00000014";
      this.label_0x00000014.Size = new System.Drawing.Size(102, 13);
      this.label_0x00000014.TabIndex = 26;
      this.label_0x00000014.Text = "KR Constant  (0x14)";
      // 
      // TextBox_0x00000014
      // 
      this.TextBox_0x00000014.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000014.Location = new System.Drawing.Point(253, 272);
      this.TextBox_0x00000014.Name = "TextBox_0x00000014";
      this.TextBox_0x00000014.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000014.TabIndex = 18;
      this.TextBox_0x00000014.TabStop = false;
      this.TextBox_0x00000014.Tag = "";
      // 
      // label_0x00000013
      // 
      this.label_0x00000013.AutoSize = true;
      this.label_0x00000013.Location = new System.Drawing.Point(21, 250);
      this.label_0x00000013.Name = "label_0x00000013";
      this.label_0x00000013.Size = new System.Drawing.Size(193, 13);
      this.label_0x00000013.TabIndex = 24;
      this.label_0x00000013.Text = "Route Tequest Table Entry TTL  (0x13)";
      // 
      // TextBox_0x00000013
      // 
      this.TextBox_0x00000013.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000013.Location = new System.Drawing.Point(253, 246);
      this.TextBox_0x00000013.Name = "TextBox_0x00000013";
      this.TextBox_0x00000013.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000013.TabIndex = 17;
      this.TextBox_0x00000013.TabStop = false;
      this.TextBox_0x00000013.Tag = "";
      // 
      // TextBox_0x00000018
      // 
      this.TextBox_0x00000018.BackColor = System.Drawing.Color.White;
      this.TextBox_0x00000018.Location = new System.Drawing.Point(253, 377);
      this.TextBox_0x00000018.Name = "TextBox_0x00000018";
      this.TextBox_0x00000018.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x00000018.TabIndex = 22;
      this.TextBox_0x00000018.TabStop = false;
      this.TextBox_0x00000018.Tag = "";
      // 
      // TextBox_0x0000001B
      // 
      this.TextBox_0x0000001B.BackColor = System.Drawing.Color.White;
      this.TextBox_0x0000001B.Location = new System.Drawing.Point(253, 454);
      this.TextBox_0x0000001B.Name = "TextBox_0x0000001B";
      this.TextBox_0x0000001B.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x0000001B.TabIndex = 25;
      this.TextBox_0x0000001B.TabStop = false;
      this.TextBox_0x0000001B.Tag = "";
      // 
      // label_0x0000001E
      // 
      this.label_0x0000001E.AutoSize = true;
      this.label_0x0000001E.Location = new System.Drawing.Point(21, 509);
      this.label_0x0000001E.Name = "label_0x0000001E";
      this.label_0x0000001E.Size = new System.Drawing.Size(88, 13);
      this.label_0x0000001E.TabIndex = 44;
      this.label_0x0000001E.Text = "Spy Mode (0x1E)";
      // 
      // TextBox_0x0000001E
      // 
      this.TextBox_0x0000001E.BackColor = System.Drawing.Color.White;
      this.TextBox_0x0000001E.Location = new System.Drawing.Point(253, 505);
      this.TextBox_0x0000001E.Name = "TextBox_0x0000001E";
      this.TextBox_0x0000001E.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x0000001E.TabIndex = 27;
      this.TextBox_0x0000001E.TabStop = false;
      this.TextBox_0x0000001E.Tag = "";
      // 
      // label_0x0000001C
      // 
      this.label_0x0000001C.AutoSize = true;
      this.label_0x0000001C.Location = new System.Drawing.Point(21, 483);
      this.label_0x0000001C.Name = "label_0x0000001C";
      this.label_0x0000001C.Size = new System.Drawing.Size(98, 13);
      this.label_0x0000001C.TabIndex = 42;
      this.label_0x0000001C.Text = "Krt Constant (0x1C)";
      // 
      // TextBox_0x0000001C
      // 
      this.TextBox_0x0000001C.BackColor = System.Drawing.Color.White;
      this.TextBox_0x0000001C.Location = new System.Drawing.Point(253, 479);
      this.TextBox_0x0000001C.Name = "TextBox_0x0000001C";
      this.TextBox_0x0000001C.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x0000001C.TabIndex = 26;
      this.TextBox_0x0000001C.TabStop = false;
      this.TextBox_0x0000001C.Tag = "";
      // 
      // label_0x0000001B
      // 
      this.label_0x0000001B.AutoSize = true;
      this.label_0x0000001B.Location = new System.Drawing.Point(21, 457);
      this.label_0x0000001B.Name = "label_0x0000001B";
      this.label_0x0000001B.Size = new System.Drawing.Size(122, 13);
      this.label_0x0000001B.TabIndex = 40;
      this.label_0x0000001B.Text = "Weak LQI Value  (0x1B)";
      // 
      // label_0x0000000E
      // 
      this.label_0x0000000E.AutoSize = true;
      this.label_0x0000000E.Location = new System.Drawing.Point(22, 145);
      this.label_0x0000000E.Name = "label_0x0000000E";
      this.label_0x0000000E.Size = new System.Drawing.Size(99, 13);
      this.label_0x0000000E.TabIndex = 46;
      this.label_0x0000000E.Text = "Group Table (0x0E)";
      // 
      // TextBox_0x0000000E_0
      // 
      this.TextBox_0x0000000E_0.BackColor = System.Drawing.Color.White;
      this.TextBox_0x0000000E_0.Location = new System.Drawing.Point(139, 142);
      this.TextBox_0x0000000E_0.Name = "TextBox_0x0000000E_0";
      this.TextBox_0x0000000E_0.Size = new System.Drawing.Size(48, 20);
      this.TextBox_0x0000000E_0.TabIndex = 10;
      this.TextBox_0x0000000E_0.TabStop = false;
      this.TextBox_0x0000000E_0.Tag = "";
      // 
      // TextBox_0x0000000E_1
      // 
      this.TextBox_0x0000000E_1.BackColor = System.Drawing.Color.White;
      this.TextBox_0x0000000E_1.Location = new System.Drawing.Point(190, 142);
      this.TextBox_0x0000000E_1.Name = "TextBox_0x0000000E_1";
      this.TextBox_0x0000000E_1.Size = new System.Drawing.Size(48, 20);
      this.TextBox_0x0000000E_1.TabIndex = 11;
      this.TextBox_0x0000000E_1.TabStop = false;
      this.TextBox_0x0000000E_1.Tag = "";
      // 
      // TextBox_0x0000000E_2
      // 
      this.TextBox_0x0000000E_2.BackColor = System.Drawing.Color.White;
      this.TextBox_0x0000000E_2.Location = new System.Drawing.Point(241, 142);
      this.TextBox_0x0000000E_2.Name = "TextBox_0x0000000E_2";
      this.TextBox_0x0000000E_2.Size = new System.Drawing.Size(48, 20);
      this.TextBox_0x0000000E_2.TabIndex = 12;
      this.TextBox_0x0000000E_2.TabStop = false;
      this.TextBox_0x0000000E_2.Tag = "";
      // 
      // TextBox_0x0000000E_3
      // 
      this.TextBox_0x0000000E_3.BackColor = System.Drawing.Color.White;
      this.TextBox_0x0000000E_3.Location = new System.Drawing.Point(292, 142);
      this.TextBox_0x0000000E_3.Name = "TextBox_0x0000000E_3";
      this.TextBox_0x0000000E_3.Size = new System.Drawing.Size(48, 20);
      this.TextBox_0x0000000E_3.TabIndex = 13;
      this.TextBox_0x0000000E_3.TabStop = false;
      this.TextBox_0x0000000E_3.Tag = "";
      // 
      // label_0x02000113
      // 
      this.label_0x02000113.AutoSize = true;
      this.label_0x02000113.Location = new System.Drawing.Point(21, 535);
      this.label_0x02000113.Name = "label_0x02000113";
      this.label_0x02000113.Size = new System.Drawing.Size(143, 13);
      this.label_0x02000113.TabIndex = 48;
      this.label_0x02000113.Text = "Max Age Time (0x02000113)";
      // 
      // TextBox_0x02000113
      // 
      this.TextBox_0x02000113.BackColor = System.Drawing.Color.White;
      this.TextBox_0x02000113.Location = new System.Drawing.Point(253, 531);
      this.TextBox_0x02000113.Name = "TextBox_0x02000113";
      this.TextBox_0x02000113.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x02000113.TabIndex = 47;
      this.TextBox_0x02000113.TabStop = false;
      this.TextBox_0x02000113.Tag = "";
      // 
      // label_0x02000114
      // 
      this.label_0x02000114.AutoSize = true;
      this.label_0x02000114.Location = new System.Drawing.Point(21, 562);
      this.label_0x02000114.Name = "label_0x02000114";
      this.label_0x02000114.Size = new System.Drawing.Size(193, 13);
      this.label_0x02000114.TabIndex = 50;
      this.label_0x02000114.Text = "Max Neighbor Valid Time (0x02000114)";
      // 
      // TextBox_0x02000114
      // 
      this.TextBox_0x02000114.BackColor = System.Drawing.Color.White;
      this.TextBox_0x02000114.Location = new System.Drawing.Point(253, 558);
      this.TextBox_0x02000114.Name = "TextBox_0x02000114";
      this.TextBox_0x02000114.Size = new System.Drawing.Size(87, 20);
      this.TextBox_0x02000114.TabIndex = 49;
      this.TextBox_0x02000114.TabStop = false;
      this.TextBox_0x02000114.Tag = "";
      // 
      // G3_Set_ADP_NIB_Dialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.CancelButton = this.button_Cancel;
      this.ClientSize = new System.Drawing.Size(371, 631);
      this.Controls.Add(this.label_0x02000114);
      this.Controls.Add(this.TextBox_0x02000114);
      this.Controls.Add(this.label_0x02000113);
      this.Controls.Add(this.TextBox_0x02000113);
      this.Controls.Add(this.TextBox_0x0000000E_3);
      this.Controls.Add(this.TextBox_0x0000000E_2);
      this.Controls.Add(this.TextBox_0x0000000E_1);
      this.Controls.Add(this.TextBox_0x0000000E_0);
      this.Controls.Add(this.label_0x0000000E);
      this.Controls.Add(this.TextBox_0x0000001B);
      this.Controls.Add(this.label_0x0000001E);
      this.Controls.Add(this.TextBox_0x0000001E);
      this.Controls.Add(this.label_0x0000001C);
      this.Controls.Add(this.TextBox_0x0000001C);
      this.Controls.Add(this.label_0x0000001B);
      this.Controls.Add(this.TextBox_0x00000018);
      this.Controls.Add(this.label_0x0000001A);
      this.Controls.Add(this.TextBox_0x0000001A);
      this.Controls.Add(this.label_0x00000019);
      this.Controls.Add(this.TextBox_0x00000019);
      this.Controls.Add(this.label_0x00000018);
      this.Controls.Add(this.label_0x00000017);
      this.Controls.Add(this.TextBox_0x00000017);
      this.Controls.Add(this.label_0x00000016);
      this.Controls.Add(this.TextBox_0x00000016);
      this.Controls.Add(this.label_0x00000015);
      this.Controls.Add(this.TextBox_0x00000015);
      this.Controls.Add(this.label_0x00000014);
      this.Controls.Add(this.TextBox_0x00000014);
      this.Controls.Add(this.label_0x00000013);
      this.Controls.Add(this.TextBox_0x00000013);
      this.Controls.Add(this.label_0x00000012);
      this.Controls.Add(this.TextBox_0x00000012);
      this.Controls.Add(this.label_0x00000010);
      this.Controls.Add(this.TextBox_0x00000010);
      this.Controls.Add(this.label_0x0000000F);
      this.Controls.Add(this.TextBox_0x0000000F);
      this.Controls.Add(this.label_0x0000000A);
      this.Controls.Add(this.TextBox_0x0000000A);
      this.Controls.Add(this.label_0x00000009);
      this.Controls.Add(this.TextBox_0x00000009);
      this.Controls.Add(this.label_0x00000008);
      this.Controls.Add(this.TextBox_0x00000008);
      this.Controls.Add(this.label_0x00000006);
      this.Controls.Add(this.TextBox_0x00000006);
      this.Controls.Add(this.label_0x00000002);
      this.Controls.Add(this.TextBox_0x00000002);
      this.Controls.Add(this.button_Cancel);
      this.Controls.Add(this.button_Refresh);
      this.Controls.Add(this.button_Apply);
      this.Controls.Add(this.button_OK);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "G3_Set_ADP_NIB_Dialog";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "G3 ADP Settings";
      this.VisibleChanged += new System.EventHandler(this.G3_Set_MAC_PIB_Dialog_VisibleChanged);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
