/*
 * Shows the modem's G3 MAC PIB values in a form and writes edited ones back. Showing, hiding or
 * Refresh starts a background thread in Refresh_G3_MAC_PIB that requests each settable PIB listed
 * on G3_MAC_PIB in turn and passes every reply to UpdateData, which moves to the UI thread and
 * lets RefreshTextValue fill the control whose name carries the PIB ID; for text boxes it also
 * stores that text in the box's Tag. Key presses and focus loss call DataChanged, which compares
 * each box's Text with its Tag and enables Apply on any difference. Apply, or OK with pending
 * edits, packs the differing boxes into TLVs, sends them one by one on another thread, then reads
 * all values back.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using System_GUI;

namespace User_Scripts
{
   public class G3_Set_MAC_PIB_Dialog : Form
   {
      private System.ComponentModel.IContainer components = null;

      private GroupBox groupBox_PAN_Information;
      private Label label_PAN_ShortAddress;
      private Label label_PAN_ExtendedAddress;
      private Label label_PAN_ID;
      private GroupBox groupBox_ServiceNodeInformation;
      private Label label_MAC_CoordinatorShortAddress;
      private Label label_MAC_ExtendedAddress;
      private Label label_MAC_DSN;
      private Label label_MAC_ShortAddress;
      private GroupBox groupBox_Other_Info;
      /// <summary>
      /// InitializeComponent leaves this check box disabled, so it only displays the value read
      /// from the modem.
      /// </summary>
      private CheckBox checkBox_0x00000051;
      private Label label_MAC_HighPriority;
      private Label label_MaxFrameRetries;
      private Label label_MAC_PromisuousMode;
      private Label label_MaxBackoffExponent;
      private Label label_MinBackoffExponent;
      private Label label_MaxCSMA;
      private Label label_MAC_BeaconSequenceNumber;
      private Button button_OK;
      private Button button_Apply;
      private Button button_Refresh;
      private Button button_Cancel;
      /// <summary>
      /// Of these boxes only 0x4E, 0x4F, 0x57 and 0x59 are left enabled and writable in
      /// InitializeComponent; the rest are disabled and read-only, so only those four can be edited
      /// by the user and later sent by Apply.
      /// </summary>
      private MaskedTextBox MaskedTextBox_0x01000113;
      private MaskedTextBox MaskedTextBox_0x00000059;
      private MaskedTextBox MaskedTextBox_0x00000057;
      private MaskedTextBox MaskedTextBox_0x0000004F;
      private MaskedTextBox MaskedTextBox_0x0000004E;
      private MaskedTextBox MaskedTextBox_0x00000049;
      private MaskedTextBox MaskedTextBox_0x0000007E;
      private MaskedTextBox MaskedTextBox_0x0000007D;
      private MaskedTextBox MaskedTextBox_0x00000050;
      private MaskedTextBox MaskedTextBox_0x0000004B;
      private MaskedTextBox MaskedTextBox_0x0000004A;
      private MaskedTextBox MaskedTextBox_0x0000004C;
      private MaskedTextBox MaskedTextBox_0x00000053;

      /// <summary>
      /// Lets UpdateData re-enter itself on the UI thread through BeginInvoke when a reply arrives
      /// on a worker thread.
      /// </summary>
      private delegate void UpdateDataDelegate(iBaseMessage msg);

      /// <summary>
      /// Edits are tracked through LostFocus and KeyUp on text boxes and CheckedChanged on check
      /// boxes directly inside each group box.
      /// </summary>
      public G3_Set_MAC_PIB_Dialog()
      {
         InitializeComponent();

         // For this device type the whole title is replaced before the port name is added, so it
         // reads as the FLEX title rather than the G3 one set in InitializeComponent.
         if (System_Information.DeviceType == DeviceType.FXM)
         {
            Text = "FLEX OFDM MAC Settings";
         }

         // The serial port name is appended so open dialogs for different ports can be told apart.
         Text += string.Format(" - {0}", Basic.BasicForm._currentSerialPort.PortName);

         // Only the form's direct children are scanned, and of those only group boxes are opened;
         // labels and buttons inside them get no handlers.
         foreach (Control control in Controls)
         {
            if (control is GroupBox)
            {
               foreach (Control mctbInner in control.Controls)
               {
                  if (mctbInner is MaskedTextBox)
                  {
                     MaskedTextBox mctb = mctbInner as MaskedTextBox;
                     // Both LostFocus and KeyUp call DataChanged(), so the Apply button follows
                     // the text after every key release as well as when the box is left.
                     mctb.LostFocus += DataChanged;
                     mctb.KeyUp += KeyUp;
                  }

                  else if (mctbInner is CheckBox)
                  {
                     CheckBox cb = mctbInner as CheckBox;
                     cb.CheckedChanged += DataChanged;
                  }
               }
            }
         }
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(G3_Set_MAC_PIB_Dialog));
         this.groupBox_PAN_Information = new GroupBox();
         this.label_PAN_ShortAddress = new Label();
         this.label_PAN_ExtendedAddress = new Label();
         this.label_PAN_ID = new Label();
         this.MaskedTextBox_0x0000007E = new MaskedTextBox();
         this.MaskedTextBox_0x0000007D = new MaskedTextBox();
         this.MaskedTextBox_0x00000050 = new MaskedTextBox();
         this.groupBox_ServiceNodeInformation = new GroupBox();
         this.label_MAC_CoordinatorShortAddress = new Label();
         this.MaskedTextBox_0x0000004B = new MaskedTextBox();
         this.label_MAC_ExtendedAddress = new Label();
         this.label_MAC_DSN = new Label();
         this.label_MAC_ShortAddress = new Label();
         this.MaskedTextBox_0x0000004A = new MaskedTextBox();
         this.MaskedTextBox_0x0000004C = new MaskedTextBox();
         this.MaskedTextBox_0x00000053 = new MaskedTextBox();
         this.groupBox_Other_Info = new GroupBox();
         this.checkBox_0x00000051 = new CheckBox();
         this.label_MAC_HighPriority = new Label();
         this.MaskedTextBox_0x01000113 = new MaskedTextBox();
         this.label_MaxFrameRetries = new Label();
         this.label_MAC_PromisuousMode = new Label();
         this.MaskedTextBox_0x00000059 = new MaskedTextBox();
         this.label_MaxBackoffExponent = new Label();
         this.MaskedTextBox_0x00000057 = new MaskedTextBox();
         this.label_MinBackoffExponent = new Label();
         this.label_MaxCSMA = new Label();
         this.label_MAC_BeaconSequenceNumber = new Label();
         this.MaskedTextBox_0x0000004F = new MaskedTextBox();
         this.MaskedTextBox_0x0000004E = new MaskedTextBox();
         this.MaskedTextBox_0x00000049 = new MaskedTextBox();
         this.button_OK = new Button();
         this.button_Apply = new Button();
         this.button_Refresh = new Button();
         this.button_Cancel = new Button();
         this.groupBox_PAN_Information.SuspendLayout();
         this.groupBox_ServiceNodeInformation.SuspendLayout();
         this.groupBox_Other_Info.SuspendLayout();
         this.SuspendLayout();
         //
         // groupBox_PAN_Information
         //
         this.groupBox_PAN_Information.Controls.Add(this.label_PAN_ShortAddress);
         this.groupBox_PAN_Information.Controls.Add(this.label_PAN_ExtendedAddress);
         this.groupBox_PAN_Information.Controls.Add(this.label_PAN_ID);
         this.groupBox_PAN_Information.Controls.Add(this.MaskedTextBox_0x0000007E);
         this.groupBox_PAN_Information.Controls.Add(this.MaskedTextBox_0x0000007D);
         this.groupBox_PAN_Information.Controls.Add(this.MaskedTextBox_0x00000050);
         this.groupBox_PAN_Information.Location = new Point(12, 12);
         this.groupBox_PAN_Information.Name = "groupBox_PAN_Information";
         this.groupBox_PAN_Information.Size = new Size(414, 100);
         this.groupBox_PAN_Information.TabIndex = 0;
         this.groupBox_PAN_Information.TabStop = false;
         this.groupBox_PAN_Information.Text = "PAN Information";
         //
         // label_PAN_ShortAddress
         //
         this.label_PAN_ShortAddress.AutoSize = true;
         this.label_PAN_ShortAddress.Location = new Point(7, 73);
         this.label_PAN_ShortAddress.Name = "label_PAN_ShortAddress";
         this.label_PAN_ShortAddress.Size = new Size(191, 13);
         this.label_PAN_ShortAddress.TabIndex = 5;
         this.label_PAN_ShortAddress.Text = "PAN Coordinator Short Address  (0x7E)";
         //
         // label_PAN_ExtendedAddress
         //
         this.label_PAN_ExtendedAddress.AutoSize = true;
         this.label_PAN_ExtendedAddress.Location = new Point(7, 47);
         this.label_PAN_ExtendedAddress.Name = "label_PAN_ExtendedAddress";
         this.label_PAN_ExtendedAddress.Size = new Size(212, 13);
         this.label_PAN_ExtendedAddress.TabIndex = 4;
         this.label_PAN_ExtendedAddress.Text = "PAN Coordinator Extended Address  (0x7D)";
         //
         // label_PAN_ID
         //
         this.label_PAN_ID.AutoSize = true;
         this.label_PAN_ID.Location = new Point(7, 21);
         this.label_PAN_ID.Name = "label_PAN_ID";
         this.label_PAN_ID.Size = new Size(75, 13);
         this.label_PAN_ID.TabIndex = 3;
         this.label_PAN_ID.Text = "PAN ID (0x50)";
         //
         // MaskedTextBox_0x0000007E
         //
         this.MaskedTextBox_0x0000007E.BackColor = Color.White;
         this.MaskedTextBox_0x0000007E.Enabled = false;
         this.MaskedTextBox_0x0000007E.InsertKeyMode = InsertKeyMode.Overwrite;
         this.MaskedTextBox_0x0000007E.Location = new Point(239, 69);
         this.MaskedTextBox_0x0000007E.Name = "MaskedTextBox_0x0000007E";
         this.MaskedTextBox_0x0000007E.PromptChar = '#';
         this.MaskedTextBox_0x0000007E.ReadOnly = true;
         this.MaskedTextBox_0x0000007E.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x0000007E.Size = new Size(165, 20);
         this.MaskedTextBox_0x0000007E.TabIndex = 2;
         this.MaskedTextBox_0x0000007E.TabStop = false;
         //
         // MaskedTextBox_0x0000007D
         //
         this.MaskedTextBox_0x0000007D.BackColor = Color.White;
         this.MaskedTextBox_0x0000007D.Enabled = false;
         this.MaskedTextBox_0x0000007D.InsertKeyMode = InsertKeyMode.Overwrite;
         this.MaskedTextBox_0x0000007D.Location = new Point(239, 43);
         this.MaskedTextBox_0x0000007D.Name = "MaskedTextBox_0x0000007D";
         this.MaskedTextBox_0x0000007D.PromptChar = '#';
         this.MaskedTextBox_0x0000007D.ReadOnly = true;
         this.MaskedTextBox_0x0000007D.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x0000007D.Size = new Size(165, 20);
         this.MaskedTextBox_0x0000007D.TabIndex = 1;
         this.MaskedTextBox_0x0000007D.TabStop = false;
         this.MaskedTextBox_0x0000007D.Tag = "";
         //
         // MaskedTextBox_0x00000050
         //
         this.MaskedTextBox_0x00000050.BackColor = Color.White;
         this.MaskedTextBox_0x00000050.Enabled = false;
         this.MaskedTextBox_0x00000050.InsertKeyMode = InsertKeyMode.Overwrite;
         this.MaskedTextBox_0x00000050.Location = new Point(239, 17);
         this.MaskedTextBox_0x00000050.Name = "MaskedTextBox_0x00000050";
         this.MaskedTextBox_0x00000050.PromptChar = '#';
         this.MaskedTextBox_0x00000050.ReadOnly = true;
         this.MaskedTextBox_0x00000050.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x00000050.Size = new Size(165, 20);
         this.MaskedTextBox_0x00000050.TabIndex = 0;
         this.MaskedTextBox_0x00000050.TabStop = false;
         this.MaskedTextBox_0x00000050.Tag = "";
         //
         // groupBox_ServiceNodeInformation
         //
         this.groupBox_ServiceNodeInformation.Controls.Add(this.label_MAC_CoordinatorShortAddress);
         this.groupBox_ServiceNodeInformation.Controls.Add(this.MaskedTextBox_0x0000004B);
         this.groupBox_ServiceNodeInformation.Controls.Add(this.label_MAC_ExtendedAddress);
         this.groupBox_ServiceNodeInformation.Controls.Add(this.label_MAC_DSN);
         this.groupBox_ServiceNodeInformation.Controls.Add(this.label_MAC_ShortAddress);
         this.groupBox_ServiceNodeInformation.Controls.Add(this.MaskedTextBox_0x0000004A);
         this.groupBox_ServiceNodeInformation.Controls.Add(this.MaskedTextBox_0x0000004C);
         this.groupBox_ServiceNodeInformation.Controls.Add(this.MaskedTextBox_0x00000053);
         this.groupBox_ServiceNodeInformation.Location = new Point(12, 118);
         this.groupBox_ServiceNodeInformation.Name = "groupBox_ServiceNodeInformation";
         this.groupBox_ServiceNodeInformation.Size = new Size(414, 135);
         this.groupBox_ServiceNodeInformation.TabIndex = 1;
         this.groupBox_ServiceNodeInformation.TabStop = false;
         this.groupBox_ServiceNodeInformation.Text = "Service Node Information";
         //
         // label_MAC_CoordinatorShortAddress
         //
         this.label_MAC_CoordinatorShortAddress.AutoSize = true;
         this.label_MAC_CoordinatorShortAddress.Location = new Point(9, 107);
         this.label_MAC_CoordinatorShortAddress.Name = "label_MAC_CoordinatorShortAddress";
         this.label_MAC_CoordinatorShortAddress.Size = new Size(192, 13);
         this.label_MAC_CoordinatorShortAddress.TabIndex = 13;
         this.label_MAC_CoordinatorShortAddress.Text = "MAC Coordinator Short Address  (0x4B)";
         //
         // MaskedTextBox_0x0000004B
         //
         this.MaskedTextBox_0x0000004B.BackColor = Color.White;
         this.MaskedTextBox_0x0000004B.Enabled = false;
         this.MaskedTextBox_0x0000004B.InsertKeyMode = InsertKeyMode.Overwrite;
         this.MaskedTextBox_0x0000004B.Location = new Point(241, 103);
         this.MaskedTextBox_0x0000004B.Name = "MaskedTextBox_0x0000004B";
         this.MaskedTextBox_0x0000004B.PromptChar = '#';
         this.MaskedTextBox_0x0000004B.ReadOnly = true;
         this.MaskedTextBox_0x0000004B.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x0000004B.Size = new Size(165, 20);
         this.MaskedTextBox_0x0000004B.TabIndex = 12;
         this.MaskedTextBox_0x0000004B.TabStop = false;
         //
         // label_MAC_ExtendedAddress
         //
         this.label_MAC_ExtendedAddress.AutoSize = true;
         this.label_MAC_ExtendedAddress.Location = new Point(9, 80);
         this.label_MAC_ExtendedAddress.Name = "label_MAC_ExtendedAddress";
         this.label_MAC_ExtendedAddress.Size = new Size(209, 13);
         this.label_MAC_ExtendedAddress.TabIndex = 11;
         this.label_MAC_ExtendedAddress.Text = "MAC Coordinator Extended Address (0x4A)";
         //
         // label_MAC_DSN
         //
         this.label_MAC_DSN.AutoSize = true;
         this.label_MAC_DSN.Location = new Point(9, 54);
         this.label_MAC_DSN.Name = "label_MAC_DSN";
         this.label_MAC_DSN.Size = new Size(89, 13);
         this.label_MAC_DSN.TabIndex = 10;
         this.label_MAC_DSN.Text = "MAC DSN (0x4C)";
         //
         // label_MAC_ShortAddress
         //
         this.label_MAC_ShortAddress.AutoSize = true;
         this.label_MAC_ShortAddress.Location = new Point(9, 28);
         this.label_MAC_ShortAddress.Name = "label_MAC_ShortAddress";
         this.label_MAC_ShortAddress.Size = new Size(131, 13);
         this.label_MAC_ShortAddress.TabIndex = 9;
         this.label_MAC_ShortAddress.Text = "MAC Short Address (0x53)";
         //
         // MaskedTextBox_0x0000004A
         //
         this.MaskedTextBox_0x0000004A.BackColor = Color.White;
         this.MaskedTextBox_0x0000004A.Enabled = false;
         this.MaskedTextBox_0x0000004A.InsertKeyMode = InsertKeyMode.Overwrite;
         this.MaskedTextBox_0x0000004A.Location = new Point(241, 76);
         this.MaskedTextBox_0x0000004A.Name = "MaskedTextBox_0x0000004A";
         this.MaskedTextBox_0x0000004A.PromptChar = '#';
         this.MaskedTextBox_0x0000004A.ReadOnly = true;
         this.MaskedTextBox_0x0000004A.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x0000004A.Size = new Size(165, 20);
         this.MaskedTextBox_0x0000004A.TabIndex = 8;
         this.MaskedTextBox_0x0000004A.TabStop = false;
         //
         // MaskedTextBox_0x0000004C
         //
         this.MaskedTextBox_0x0000004C.BackColor = Color.White;
         this.MaskedTextBox_0x0000004C.Enabled = false;
         this.MaskedTextBox_0x0000004C.InsertKeyMode = InsertKeyMode.Overwrite;
         this.MaskedTextBox_0x0000004C.Location = new Point(241, 50);
         this.MaskedTextBox_0x0000004C.Name = "MaskedTextBox_0x0000004C";
         this.MaskedTextBox_0x0000004C.PromptChar = '#';
         this.MaskedTextBox_0x0000004C.ReadOnly = true;
         this.MaskedTextBox_0x0000004C.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x0000004C.Size = new Size(165, 20);
         this.MaskedTextBox_0x0000004C.TabIndex = 7;
         this.MaskedTextBox_0x0000004C.TabStop = false;
         //
         // MaskedTextBox_0x00000053
         //
         this.MaskedTextBox_0x00000053.BackColor = Color.White;
         this.MaskedTextBox_0x00000053.Enabled = false;
         this.MaskedTextBox_0x00000053.InsertKeyMode = InsertKeyMode.Overwrite;
         this.MaskedTextBox_0x00000053.Location = new Point(241, 24);
         this.MaskedTextBox_0x00000053.Name = "MaskedTextBox_0x00000053";
         this.MaskedTextBox_0x00000053.PromptChar = '#';
         this.MaskedTextBox_0x00000053.ReadOnly = true;
         this.MaskedTextBox_0x00000053.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x00000053.Size = new Size(165, 20);
         this.MaskedTextBox_0x00000053.TabIndex = 6;
         this.MaskedTextBox_0x00000053.TabStop = false;
         //
         // groupBox_Other_Info
         //
         this.groupBox_Other_Info.Controls.Add(this.checkBox_0x00000051);
         this.groupBox_Other_Info.Controls.Add(this.label_MAC_HighPriority);
         this.groupBox_Other_Info.Controls.Add(this.MaskedTextBox_0x01000113);
         this.groupBox_Other_Info.Controls.Add(this.label_MaxFrameRetries);
         this.groupBox_Other_Info.Controls.Add(this.label_MAC_PromisuousMode);
         this.groupBox_Other_Info.Controls.Add(this.MaskedTextBox_0x00000059);
         this.groupBox_Other_Info.Controls.Add(this.label_MaxBackoffExponent);
         this.groupBox_Other_Info.Controls.Add(this.MaskedTextBox_0x00000057);
         this.groupBox_Other_Info.Controls.Add(this.label_MinBackoffExponent);
         this.groupBox_Other_Info.Controls.Add(this.label_MaxCSMA);
         this.groupBox_Other_Info.Controls.Add(this.label_MAC_BeaconSequenceNumber);
         this.groupBox_Other_Info.Controls.Add(this.MaskedTextBox_0x0000004F);
         this.groupBox_Other_Info.Controls.Add(this.MaskedTextBox_0x0000004E);
         this.groupBox_Other_Info.Controls.Add(this.MaskedTextBox_0x00000049);
         this.groupBox_Other_Info.Location = new Point(12, 259);
         this.groupBox_Other_Info.Name = "groupBox_Other_Info";
         this.groupBox_Other_Info.Size = new Size(414, 207);
         this.groupBox_Other_Info.TabIndex = 2;
         this.groupBox_Other_Info.TabStop = false;
         this.groupBox_Other_Info.Text = "Other Information";
         //
         // checkBox_0x00000051
         //
         this.checkBox_0x00000051.AutoSize = true;
         this.checkBox_0x00000051.Enabled = false;
         this.checkBox_0x00000051.Location = new Point(241, 131);
         this.checkBox_0x00000051.Name = "checkBox_0x00000051";
         this.checkBox_0x00000051.Size = new Size(15, 14);
         this.checkBox_0x00000051.TabIndex = 20;
         this.checkBox_0x00000051.UseVisualStyleBackColor = true;
         //
         // label_MAC_HighPriority
         //
         this.label_MAC_HighPriority.AutoSize = true;
         this.label_MAC_HighPriority.Location = new Point(9, 184);
         this.label_MAC_HighPriority.Name = "label_MAC_HighPriority";
         this.label_MAC_HighPriority.Size = new Size(225, 13);
         this.label_MAC_HighPriority.TabIndex = 19;
         this.label_MAC_HighPriority.Text = "MAC High Priority Window Size  (0x01000113)";
         //
         // MaskedTextBox_0x01000113
         //
         this.MaskedTextBox_0x01000113.BackColor = Color.White;
         this.MaskedTextBox_0x01000113.Enabled = false;
         this.MaskedTextBox_0x01000113.InsertKeyMode = InsertKeyMode.Overwrite;
         this.MaskedTextBox_0x01000113.Location = new Point(241, 181);
         this.MaskedTextBox_0x01000113.Name = "MaskedTextBox_0x01000113";
         this.MaskedTextBox_0x01000113.PromptChar = '#';
         this.MaskedTextBox_0x01000113.ReadOnly = true;
         this.MaskedTextBox_0x01000113.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x01000113.Size = new Size(165, 20);
         this.MaskedTextBox_0x01000113.TabIndex = 18;
         this.MaskedTextBox_0x01000113.TabStop = false;
         //
         // label_MaxFrameRetries
         //
         this.label_MaxFrameRetries.AutoSize = true;
         this.label_MaxFrameRetries.Location = new Point(9, 158);
         this.label_MaxFrameRetries.Name = "label_MaxFrameRetries";
         this.label_MaxFrameRetries.Size = new Size(127, 13);
         this.label_MaxFrameRetries.TabIndex = 17;
         this.label_MaxFrameRetries.Text = "Max Frame Retries (0x59)";
         //
         // label_MAC_PromisuousMode
         //
         this.label_MAC_PromisuousMode.AutoSize = true;
         this.label_MAC_PromisuousMode.Location = new Point(9, 132);
         this.label_MAC_PromisuousMode.Name = "label_MAC_PromisuousMode";
         this.label_MAC_PromisuousMode.Size = new Size(166, 13);
         this.label_MAC_PromisuousMode.TabIndex = 16;
         this.label_MAC_PromisuousMode.Text = "MAC in Promiscuous Mode (0x51)";
         //
         // MaskedTextBox_0x00000059
         //
         this.MaskedTextBox_0x00000059.BackColor = Color.White;
         this.MaskedTextBox_0x00000059.InsertKeyMode = InsertKeyMode.Overwrite;
         this.MaskedTextBox_0x00000059.Location = new Point(241, 154);
         this.MaskedTextBox_0x00000059.Name = "MaskedTextBox_0x00000059";
         this.MaskedTextBox_0x00000059.PromptChar = '#';
         this.MaskedTextBox_0x00000059.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x00000059.Size = new Size(165, 20);
         this.MaskedTextBox_0x00000059.TabIndex = 15;
         this.MaskedTextBox_0x00000059.TabStop = false;
         //
         // label_MaxBackoffExponent
         //
         this.label_MaxBackoffExponent.AutoSize = true;
         this.label_MaxBackoffExponent.Location = new Point(9, 107);
         this.label_MaxBackoffExponent.Name = "label_MaxBackoffExponent";
         this.label_MaxBackoffExponent.Size = new Size(150, 13);
         this.label_MaxBackoffExponent.TabIndex = 13;
         this.label_MaxBackoffExponent.Text = "Max Backoff Exponent  (0x57)";
         //
         // MaskedTextBox_0x00000057
         //
         this.MaskedTextBox_0x00000057.BackColor = Color.White;
         this.MaskedTextBox_0x00000057.InsertKeyMode = InsertKeyMode.Overwrite;
         this.MaskedTextBox_0x00000057.Location = new Point(241, 103);
         this.MaskedTextBox_0x00000057.Name = "MaskedTextBox_0x00000057";
         this.MaskedTextBox_0x00000057.PromptChar = '#';
         this.MaskedTextBox_0x00000057.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x00000057.Size = new Size(165, 20);
         this.MaskedTextBox_0x00000057.TabIndex = 12;
         this.MaskedTextBox_0x00000057.TabStop = false;
         //
         // label_MinBackoffExponent
         //
         this.label_MinBackoffExponent.AutoSize = true;
         this.label_MinBackoffExponent.Location = new Point(9, 80);
         this.label_MinBackoffExponent.Name = "label_MinBackoffExponent";
         this.label_MinBackoffExponent.Size = new Size(144, 13);
         this.label_MinBackoffExponent.TabIndex = 11;
         this.label_MinBackoffExponent.Text = "Min Backoff Exponent (0x4F)";
         //
         // label_MaxCSMA
         //
         this.label_MaxCSMA.AutoSize = true;
         this.label_MaxCSMA.Location = new Point(9, 54);
         this.label_MaxCSMA.Name = "label_MaxCSMA";
         this.label_MaxCSMA.Size = new Size(138, 13);
         this.label_MaxCSMA.TabIndex = 10;
         this.label_MaxCSMA.Text = "Max CSMA Backoffs (0x4E)";
         //
         // label_MAC_BeaconSequenceNumber
         //
         this.label_MAC_BeaconSequenceNumber.AutoSize = true;
         this.label_MAC_BeaconSequenceNumber.Location = new Point(9, 28);
         this.label_MAC_BeaconSequenceNumber.Name = "label_MAC_BeaconSequenceNumber";
         this.label_MAC_BeaconSequenceNumber.Size = new Size(194, 13);
         this.label_MAC_BeaconSequenceNumber.TabIndex = 9;
         this.label_MAC_BeaconSequenceNumber.Text = "MAC Beacon Sequence Number (0x49)";
         //
         // MaskedTextBox_0x0000004F
         //
         this.MaskedTextBox_0x0000004F.BackColor = Color.White;
         this.MaskedTextBox_0x0000004F.InsertKeyMode = InsertKeyMode.Overwrite;
         this.MaskedTextBox_0x0000004F.Location = new Point(241, 76);
         this.MaskedTextBox_0x0000004F.Name = "MaskedTextBox_0x0000004F";
         this.MaskedTextBox_0x0000004F.PromptChar = '#';
         this.MaskedTextBox_0x0000004F.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x0000004F.Size = new Size(165, 20);
         this.MaskedTextBox_0x0000004F.TabIndex = 8;
         this.MaskedTextBox_0x0000004F.TabStop = false;
         //
         // MaskedTextBox_0x0000004E
         //
         this.MaskedTextBox_0x0000004E.BackColor = Color.White;
         this.MaskedTextBox_0x0000004E.Location = new Point(241, 50);
         this.MaskedTextBox_0x0000004E.Name = "MaskedTextBox_0x0000004E";
         this.MaskedTextBox_0x0000004E.PromptChar = '#';
         this.MaskedTextBox_0x0000004E.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x0000004E.Size = new Size(165, 20);
         this.MaskedTextBox_0x0000004E.TabIndex = 7;
         this.MaskedTextBox_0x0000004E.TabStop = false;
         //
         // MaskedTextBox_0x00000049
         //
         this.MaskedTextBox_0x00000049.BackColor = Color.White;
         this.MaskedTextBox_0x00000049.Enabled = false;
         this.MaskedTextBox_0x00000049.InsertKeyMode = InsertKeyMode.Overwrite;
         this.MaskedTextBox_0x00000049.Location = new Point(241, 24);
         this.MaskedTextBox_0x00000049.Name = "MaskedTextBox_0x00000049";
         this.MaskedTextBox_0x00000049.PromptChar = '3';
         this.MaskedTextBox_0x00000049.ReadOnly = true;
         this.MaskedTextBox_0x00000049.RightToLeft = RightToLeft.Yes;
         this.MaskedTextBox_0x00000049.Size = new Size(165, 20);
         this.MaskedTextBox_0x00000049.TabIndex = 6;
         this.MaskedTextBox_0x00000049.TabStop = false;
         //
         // button_OK
         //
         this.button_OK.Location = new Point(12, 485);
         this.button_OK.Name = "button_OK";
         this.button_OK.Size = new Size(75, 23);
         this.button_OK.TabIndex = 3;
         this.button_OK.Text = "OK";
         this.button_OK.UseVisualStyleBackColor = true;
         this.button_OK.Click += new EventHandler(this.button_OK_Click);
         //
         // button_Apply
         //
         this.button_Apply.Enabled = false;
         this.button_Apply.Location = new Point(124, 485);
         this.button_Apply.Name = "button_Apply";
         this.button_Apply.Size = new Size(75, 23);
         this.button_Apply.TabIndex = 4;
         this.button_Apply.Text = "Apply";
         this.button_Apply.UseVisualStyleBackColor = true;
         this.button_Apply.Click += new EventHandler(this.button_Apply_Click);
         //
         // button_Refresh
         //
         this.button_Refresh.Location = new Point(236, 485);
         this.button_Refresh.Name = "button_Refresh";
         this.button_Refresh.Size = new Size(75, 23);
         this.button_Refresh.TabIndex = 5;
         this.button_Refresh.Text = "Refresh";
         this.button_Refresh.UseVisualStyleBackColor = true;
         this.button_Refresh.Click += new EventHandler(this.button_Refresh_Click);
         //
         // button_Cancel
         //
         this.button_Cancel.DialogResult = DialogResult.Cancel;
         this.button_Cancel.Location = new Point(348, 485);
         this.button_Cancel.Name = "button_Cancel";
         this.button_Cancel.Size = new Size(75, 23);
         this.button_Cancel.TabIndex = 6;
         this.button_Cancel.Text = "Cancel";
         this.button_Cancel.UseVisualStyleBackColor = true;
         this.button_Cancel.Click += new EventHandler(this.button_Cancel_Click);
         //
         // G3_Set_MAC_PIB_Dialog
         //
         this.AutoScaleDimensions = new SizeF(6F, 13F);
         this.AutoScaleMode = AutoScaleMode.Font;
         this.BackColor = Color.White;
         this.CancelButton = this.button_Cancel;
         this.ClientSize = new Size(439, 520);
         this.Controls.Add(this.button_Cancel);
         this.Controls.Add(this.button_Refresh);
         this.Controls.Add(this.button_Apply);
         this.Controls.Add(this.button_OK);
         this.Controls.Add(this.groupBox_Other_Info);
         this.Controls.Add(this.groupBox_ServiceNodeInformation);
         this.Controls.Add(this.groupBox_PAN_Information);
         this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
         this.Name = "G3_Set_MAC_PIB_Dialog";
         this.StartPosition = FormStartPosition.CenterParent;
         this.Text = "G3 MAC Settings";
         this.VisibleChanged += new EventHandler(this.G3_Set_MAC_PIB_Dialog_VisibleChanged);
         this.groupBox_PAN_Information.ResumeLayout(false);
         this.groupBox_PAN_Information.PerformLayout();
         this.groupBox_ServiceNodeInformation.ResumeLayout(false);
         this.groupBox_ServiceNodeInformation.PerformLayout();
         this.groupBox_Other_Info.ResumeLayout(false);
         this.groupBox_Other_Info.PerformLayout();
         this.ResumeLayout(false);
      }

      /// <summary>
      /// Ignores which key was pressed and rechecks every box, so the Apply state stays right even
      /// when an edit restores the original text.
      /// </summary>
      private void KeyUp(Object sender, KeyEventArgs e)
      {
         DataChanged();
      }
      /// <summary>
      /// Called by Refresh_G3_MAC_PIB on a worker thread for each reply it receives.
      /// </summary>
      public void UpdateData(iBaseMessage msg)
      {
         try
         {
            // BeginInvoke returns at once, so the reading thread does not wait for the dialog to
            // be redrawn.
            if (this.InvokeRequired)     // Window updates are not thread safe so we need to
            {                            // invoke a delegate if we are in another thread.
               Object[] parameters = { msg };
               this.BeginInvoke(new UpdateDataDelegate(UpdateData), parameters);
            }
            else
            {
               // A message of another type gives null here, and then only the Apply button is
               // reset.
               G3_MAC_PIB_Reply reply = msg as G3_MAC_PIB_Reply;

               if (reply != null)
               {
                  RefreshTextValue(reply.MAC_PIB_TLV);
               }

               // Apply is disabled after every reply, since the shown text now matches the modem.
               button_Apply.Enabled = false;
            }
         }
         catch (Exception)
         {
         }
      }

      private void DataChanged(Object sender, EventArgs e)
      {
         DataChanged();
      }
      /// <summary>
      /// Returns true as soon as any control inside a group box reports a difference from its
      /// stored Tag, and sets the Apply button to match.
      /// </summary>
      private bool DataChanged()
      {
         bool changed = false;

         // Stops at the first changed control; only the Apply button state and the return value
         // depend on the result.
         foreach (Control control in Controls)
         {
            if (control is GroupBox)
            {
               foreach (Control mctbInner in control.Controls)
               {
                  // The result is overwritten for each control, which is why the loop must break
                  // on the first true value rather than run on.
                  changed = DataChanged(mctbInner);

                  if (changed)
                  {
                     break;
                  }
               }
            }

            if (changed)
            {
               break;
            }
         }

         button_Apply.Enabled = changed;
         return changed;
      }
      /// <summary>
      /// For a text box it compares the current Text with the Tag saved by RefreshTextValue; for
      /// example Tag "5" and Text "6" give true, while Tag "5" and Text "5" give false.
      /// </summary>
      private bool DataChanged(Control control)
      {
         bool changed = false;

         if (control is MaskedTextBox)
         {
            String textInDialog;

            // A text box counts as changed only once its Tag holds the text last read from the
            // modem; before the first reply the Tag is null or empty-compared, so nothing is
            // reported as changed.
            if ((control.Tag != null) && (control.Tag is String))
            {
               textInDialog = control.Tag as String;
               String textInPLC = (control as MaskedTextBox).Text;
               if (textInDialog.CompareTo(textInPLC) != 0)
               {
                  changed = true;
               }
            }
            else if (control is CheckBox)
            {
               CheckBox checkBox = control as CheckBox;

               if ((checkBox.Tag != null) && (checkBox.Tag is String))
               {
                  textInDialog = checkBox.Tag as string;

                  if ((checkBox.Checked == true) && textInDialog.CompareTo("0") == 0)
                  {
                     changed = true;
                  }
                  else if ((checkBox.Checked == false) && (textInDialog.CompareTo("1") == 0))
                  {
                     changed = true;
                  }
               }
            }
         }

         return changed;
      }
      /// <summary>
      /// A text box match takes priority, and the check box search runs only when no text box
      /// carries this PIB ID.
      /// </summary>
      private void RefreshTextValue(G3_MAC_PIB_TLV tlv)
      {
         // Controls are found by name, so each box must be named with the PIB ID as eight
         // upper-case hex digits, e.g. ID 0x4E gives "MaskedTextBox_0x0000004E".
         String searchString = string.Format("MaskedTextBox_0x{0:X8}", (uint)tlv.PIB);
         // The search must include children, because every value control sits inside a group box
         // rather than on the form itself.
         Control[] controls = Controls.Find(searchString, true);

         // A name that matches no control or more than one is ignored; only an exact single match
         // is updated.
         if (controls.Length == 1)
         {
            MaskedTextBox mctb = controls[0] as MaskedTextBox;
            // Setting Text from code raises neither KeyUp nor LostFocus, so loading a value does
            // not mark it as changed.
            mctb.Text = tlv.ConvertToString();
            // The Tag records the modem's value so DataChanged can compare the edited text against
            // it.
            mctb.Tag = mctb.Text;
         }

         if (controls.Length == 0)
         {
            searchString = string.Format("checkBox_0x{0:X8}", (uint)tlv.PIB);
            controls = Controls.Find(searchString, true);

            if (controls.Length == 1)
            {
               CheckBox cb = controls[0] as CheckBox;

               // Any non-zero first byte is shown as checked; the check box Tag is never set here.
               if (tlv.Value[0] != 0x00)
               {
                  cb.Checked = true;
               }
               else
               {
                  cb.Checked = false;
               }
            }
         }
      }

      /// <summary>
      /// Changes are sent on a background thread and the dialog closes without waiting, so errors
      /// may appear after it is gone.
      /// </summary>
      private void button_OK_Click(object sender, EventArgs e)
      {
         // Sending is started only when some box differs from its last read value; otherwise OK
         // just closes.
         if (DataChanged())
         {
            // A null EventArgs is passed because the handler does not use it.
            button_Apply_Click(this, null);
         }
         this.Close();
      }
      /// <summary>
      /// Scans every property of G3_MAC_PIB as a PIB, finds the text box named after each ID and
      /// collects a TLV for each one whose text no longer matches its Tag.
      /// </summary>
      private void button_Apply_Click(object sender, EventArgs e)
      {
         List<G3_MAC_PIB_TLV> tlvList = new List<G3_MAC_PIB_TLV>();
         Type infoType = typeof(G3_MAC_PIB);

         foreach (PropertyInfo property in infoType.GetProperties())
         {
            // Only static properties can be read with a null target; G3_MAC_PIB must expose its
            // PIBs that way.
            PIB pib = (PIB)property.GetValue(null, null);

            if (pib != null)
            {
               // Must use the same name format as RefreshTextValue, or changed boxes will not be
               // found and nothing is sent.
               string searchString = string.Format("MaskedTextBox_0x{0:X8}", (int)pib.ID);
               Control[] controls = Controls.Find(searchString, true);

               if (controls.Length == 1)
               {
                  // Only boxes whose text differs from the last read value are sent, one TLV per
                  // changed PIB.
                  if (DataChanged(controls[0]))
                  {
                     // The typed text is turned into a number by ParseTextBox and wrapped with its
                     // PIB so the TLV knows the ID and length.
                     G3_MAC_PIB_TLV tlv = new G3_MAC_PIB_TLV(pib, ParseTextBox(controls[0] as MaskedTextBox));
                     tlvList.Add(tlv);
                  }
               }
            }
         }

         if (tlvList.Count > 0)
         {
            // Sending runs off the UI thread because each message blocks in WaitForResponse until
            // a reply or a timeout.
            Thread changesThread = new Thread(() => SendChanges(tlvList));
            changesThread.Name = "Send G3 MAC PIB Changes Thread";
            changesThread.IsBackground = true;
            changesThread.Start();
         }
      }
      /// <summary>
      /// The text is parsed as a whole number, which the TLV cuts to the PIB's length; text that is
      /// empty or not a number fails TryParse and sends 0.
      /// </summary>
      private UInt64 ParseTextBox(MaskedTextBox tb)
      {
         UInt64 value = 0;
         // The TryParse result is not checked; on failure it leaves value at 0, so for example
         // "15" sends 15 and "abc" sends 0.
         UInt64.TryParse(tb.Text, out value);
         return value;
      }
      private delegate void DisplayErrorDelegate(String msg);
      /// <summary>
      /// Called from the SendChanges thread, so the message box is moved to the UI thread and shown
      /// with the dialog as owner.
      /// </summary>
      private void DisplayError(String msg)
      {
         if (this.InvokeRequired)            // Window updates are not thread safe so we need to
         {                                   // invoke a delegate if we are in another thread.
            Object[] parameters = { msg };
            this.BeginInvoke(new DisplayErrorDelegate(DisplayError), parameters);
         }
         else
         {
            MessageBox.Show(this, msg, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Hand);
         }
      }
      /// <summary>
      /// Messages are sent one at a time, each waiting for its Status_Reply before the next, and a
      /// failure or timeout does not stop the rest.
      /// </summary>
      private void SendChanges(List<G3_MAC_PIB_TLV> tlvList)
      {
         foreach (G3_MAC_PIB_TLV tlv in tlvList)
         {
            Set_G3_MAC_PIB setMACPIB = new Set_G3_MAC_PIB();
            setMACPIB.G3_MAC_TLV = tlv;

            // The message is queued before waiting, and WaitForResponse matches the reply to it by
            // the message Id.
            Basic.BasicForm._sendQueue.QueueMessage(setMACPIB);

            try
            {
               // A null reply would throw here too, so the catch reports it as a timeout.
               Status_Reply statusReply = Basic.BasicForm.WaitForResponse(setMACPIB.Id,
                                                                          typeof(Status_Reply),
                                                                          Origin.BOTH) as Status_Reply;

               // Any status other than STATUS_OK is reported in a message box, and the loop goes
               // on to the next TLV.
               if (statusReply.Status != StatusCode.STATUS_OK)
               {
                  DisplayError("The PLC returned an error code: " + Print.Enum(statusReply.Status));
               }
            }
            catch
            {
               // Every exception, not only a timeout, ends up here and is written to the status
               // log instead of stopping the thread.
               Basic.BasicForm.DisplayStatus(Basic.BasicForm._logStatus, "Timeout waiting for Set G3 MAC PIB reply");
            }

            setMACPIB = null;
         }

         // Reading back afterwards reloads the Tags, so the Apply button clears only once the
         // modem's values are shown.
         Refresh_G3_MAC_PIB();
      }
      /// <summary>
      /// Reading runs on a background thread because each PIB request blocks until its reply or a
      /// timeout.
      /// </summary>
      private void button_Refresh_Click(object sender, EventArgs e)
      {
         Thread updateThread = new Thread(() => Refresh_G3_MAC_PIB());
         updateThread.Name = "Refresh G3 Settable MAC PIBs";
         updateThread.IsBackground = true;
         updateThread.Start();
      }
      /// <summary>
      /// Leaving with unsent edits asks first; answering No keeps the dialog open.
      /// </summary>
      private void button_Cancel_Click(object sender, EventArgs e)
      {
         if (DataChanged())
         {
            DialogResult result = MessageBox.Show(this, "The G3 MAC data has been changed.\r\n" +
                                                  "Are you sure you want to exit?",
                                                  "MAC Data Changed",
                                                  MessageBoxButtons.YesNo,
                                                  MessageBoxIcon.Hand);

            if (result == DialogResult.Yes)
            {
               Close();
            }
         }
         else
         {
            Close();
         }
      }
      /// <summary>
      /// This runs on hiding as well as showing, so the modem is also read again when the dialog
      /// closes.
      /// </summary>
      private void G3_Set_MAC_PIB_Dialog_VisibleChanged(object sender, EventArgs e)
      {
         Thread updateThread = new Thread(() => Refresh_G3_MAC_PIB());
         updateThread.Name = "Refresh G3 Settable MAC PIBs";
         updateThread.IsBackground = true;
         updateThread.Start();
      }

      /// <summary>
      /// Only settable PIBs are requested, and the same request object is reused with a new ID each
      /// time.
      /// </summary>
      public void Refresh_G3_MAC_PIB()
      {
         // One request object serves the whole loop; its PIB_ID is changed before each queueing.
         Request_G3_MAC_PIB requestMACPIB = new Request_G3_MAC_PIB();
         Type infoType = typeof(G3_MAC_PIB);

         foreach (PropertyInfo property in infoType.GetProperties())
         {
            PIB pib = (PIB)property.GetValue(null, null);

            if (pib != null && pib.Setable)
            {
               requestMACPIB.PIB_ID = pib.ID;
               Basic.BasicForm._sendQueue.QueueMessage(requestMACPIB);

               try
               {
                  // Waits for a G3_MAC_PIB_Reply tied to this request's Id; UpdateData then moves
                  // the result to the UI thread.
                  iBaseMessage retMsg = Basic.BasicForm.WaitForResponse(requestMACPIB.Id, typeof(G3_MAC_PIB_Reply), Origin.BOTH);
                  UpdateData(retMsg);
               }
               catch (MessageTimeOutException)
               {
                  Basic.BasicForm.DisplayStatus(Basic.BasicForm._logStatus, "Timeout waiting for G3 MAC PIB reply");
                  // After one timeout the remaining PIBs are skipped so that a silent modem
                  // produces only a single status message.
                  break;
               }
            }
         }
      }
   }
}
