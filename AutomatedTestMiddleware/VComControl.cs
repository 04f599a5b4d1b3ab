/*
 * Shows one communication channel as a WinForms row: an enable check box captioned with the
 * channel name, two small port buttons, an address label and a colored progress bar. Writes from
 * public setters are queued onto the UI thread with BeginInvoke, so they take effect later and in
 * the order they were queued. Clicking a port button or the address label opens a small modal
 * form. That form writes configuration messages to the channel and waits up to 3000 ms for
 * replies. Toggling the check box restyles the bar and then raises CheckChangedEvent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace AutomatedTestMiddleware
{
    public class VComControl : UserControl
    {
        #region Designer
        private IContainer components = null;

        /// <summary>
        /// Disposes designer components only on an explicit Dispose, then lets the base release the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// The handler is called directly because the designer leaves the box unchecked, so the bar
        /// starts in the "Disabled" style. No subscriber can exist yet.
        /// </summary>
        public VComControl()
        {
            InitializeComponent();
            checkBox_Active_CheckedChanged(checkBox_Active, null);
        }

        /// <summary>
        /// The CommunicationChannel setter already copies cc.Name into VComName, so the next line
        /// assigns the same value again.
        /// </summary>
        public VComControl(iCommunicationChannel cc)
        {
            InitializeComponent();
            CommunicationChannel = cc;
            VComName = cc.Name;
            checkBox_Active_CheckedChanged(checkBox_Active, null);
        }

        /// <summary>
        /// The explicit name must come after the channel assignment, because the setter overwrites
        /// VComName with the channel's Name.
        /// </summary>
        public VComControl(iCommunicationChannel cc, string name)
        {
            InitializeComponent();

            CommunicationChannel = cc;
            VComName = name;
            checkBox_Active_CheckedChanged(checkBox_Active, null);
        }

        /// <summary>
        /// The name is stored only as the check box caption. The bar's "Enabled"/"Disabled" text
        /// picks it up the next time the check handler runs.
        /// </summary>
        [Category("Text"), Description("Specifies the check box label")]
        public string VComName
        {
            get { return checkBox_Active.Text; }
            set
            {
                checkBox_Active.Text = value;
            }
        }

        /// <summary>
        /// Assigning a channel also replaces VComName with the channel's Name, so a null value
        /// throws on that read.
        /// </summary>
        public iCommunicationChannel CommunicationChannel
        {
            get
            {
                return _CommunicationChannel;
            }
            set
            {
                // update data
                _CommunicationChannel = value;
                VComName = _CommunicationChannel.Name;
            }
        }


        /// <summary>
        /// Overwritten by SetAddressThread, from its worker thread, with the Type of whichever
        /// system-information reply arrives.
        /// </summary>
        public PLC_Message_Library.DeviceType DeviceType;
        /// <summary>
        /// The channel that the port dialog and the address thread write requests to and wait on.
        /// </summary>
        iCommunicationChannel _CommunicationChannel;


        /// <summary>
        /// The setter goes through SetEnabled. CheckedChanged, and with it the restyling handler,
        /// fires only if the value actually changes.
        /// </summary>
        public bool Checked
        {
            get
            {
                return checkBox_Active.Checked;
            }
            set
            {
                SetEnabled(value);
            }
        }


        #region Progress Bar Stuff


        /// <summary>
        /// Reads come straight from the bar, but writes are queued when made off the UI thread. A
        /// read right after such a write may still return the old value.
        /// </summary>
        public int Value
        {
            get
            {
                return colorProgressBar.Value;
            }
            set
            {
                SetProgressBarValue(value);
            }
        }

        public int Maximum
        {
            get
            {
                return colorProgressBar.Maximum;
            }
            set
            {
                SetProgressBarMax(value);
            }
        }

        public int Minimum
        {
            get
            {
                return colorProgressBar.Minimum;
            }
            set
            {
                SetProgressBarMin(value);
            }
        }

        public int Step
        {
            get
            {
                return colorProgressBar.Step;
            }
            set
            {
                SetProgressBarStep(value);
            }
        }

        /// <summary>
        /// This member, BackColor and Text below are declared without override, so they hide the
        /// control's own members. They reach the bar only when called through a VComControl
        /// reference; through a Control reference they act on the UserControl itself.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return colorProgressBar.ForeColor;
            }
            set
            {
                SetProgressBarForeColor(value);
            }
        }

        public Color BackColor
        {
            get
            {
                return colorProgressBar.BackColor;
            }
            set
            {
                SetProgressBarBackColor(value);
            }
        }

        /// <summary>
        /// Maps to the bar's TextValue, the caption painted on the bar.
        /// </summary>
        public string Text
        {
            get
            {
                return colorProgressBar.TextValue;
            }
            set
            {
                SetProgressBarText(value);
            }
        }

        public Color TextColor
        {
            get
            {
                return colorProgressBar.TextColor;
            }
            set
            {
                SetProgressBarTextColor(value);
            }
        }

        public Font TextFont
        {
            get
            {
                return colorProgressBar.TextFont;
            }
            set
            {
                SetProgressBarTextFont(value);
            }
        }

        #endregion


        /// <summary>
        /// Builds a ByteArray from the label's current text with ' ' as the separator argument.
        /// Before any SetAddress, that text is the designer default.
        /// </summary>
        public ByteArray Address
        {
            get
            {
                return new ByteArray(label_Address.Text, ' ');
            }
            set
            {
                SetAddress(value);
            }
        }


        /// <summary>
        /// Off the UI thread it queues a call to itself. The queued call lands back here with
        /// InvokeRequired false and assigns Checked.
        /// </summary>
        private void SetEnabled(bool status)
        {
            if (checkBox_Active.InvokeRequired == true)
            {
                checkBox_Active.BeginInvoke(new SetEnabledDelegate(SetEnabled), new object[] { status });
            }
            else
            {
                checkBox_Active.Checked = status;
            }
        }




        #region ProgressBar Code

        // set the value of the bar
        private void SetProgressBarValue(int value)
        {
            // Same self-requeueing pattern as SetEnabled, and every setter below follows it.
            if (colorProgressBar.InvokeRequired == true)
            {
                colorProgressBar.BeginInvoke(new SetValueDelegate(SetProgressBarValue), new object[] { value });
            }
            else
            {
                colorProgressBar.Value = value;
            }
        }

        // set the max value of the bar
        private void SetProgressBarMax(int value)
        {
            // Maximum and Minimum are set by separate calls. From a worker, a range change becomes
            // two queued calls that run in queue order.
            if (colorProgressBar.InvokeRequired == true)
            {
                colorProgressBar.BeginInvoke(new SetValueDelegate(SetProgressBarMax), new object[] { value });
            }
            else
            {
                colorProgressBar.Maximum = value;
            }
        }

        // set the min value of the bar
        private void SetProgressBarMin(int value)
        {
            if (colorProgressBar.InvokeRequired == true)
            {
                colorProgressBar.BeginInvoke(new SetValueDelegate(SetProgressBarMin), new object[] { value });
            }
            else
            {
                colorProgressBar.Minimum = value;
            }
        }

        // set the steps of the bar
        private void SetProgressBarStep(int value)
        {
            if (colorProgressBar.InvokeRequired == true)
            {
                colorProgressBar.BeginInvoke(new SetValueDelegate(SetProgressBarStep), new object[] { value });
            }
            else
            {
                colorProgressBar.Step = value;
            }
        }

        // set color fill of progressbar
        private void SetProgressBarForeColor(Color value)
        {
            if (colorProgressBar.InvokeRequired == true)
            {
                colorProgressBar.BeginInvoke(new SetColorDelegate(SetProgressBarForeColor), new object[] { value });
            }
            else
            {
                colorProgressBar.ForeColor = value;
            }
        }

        // set the color of the background of the bar
        private void SetProgressBarBackColor(Color value)
        {
            if (colorProgressBar.InvokeRequired == true)
            {
                colorProgressBar.BeginInvoke(new SetColorDelegate(SetProgressBarBackColor), new object[] { value });
            }
            else
            {
                colorProgressBar.BackColor = value;
            }
        }

        // set the text value
        private void SetProgressBarText(string value)
        {
            if (colorProgressBar.InvokeRequired == true)
            {
                colorProgressBar.BeginInvoke(new SetTextDelegate(SetProgressBarText), new object[] { value });
            }
            else
            {
                colorProgressBar.TextValue = value;
            }
        }

        // set the text font
        private void SetProgressBarTextFont(Font value)
        {
            if (colorProgressBar.InvokeRequired == true)
            {
                colorProgressBar.BeginInvoke(new SetFontDelegate(SetProgressBarTextFont), new object[] { value });
            }
            else
            {
                colorProgressBar.TextFont = value;
            }
        }

        // set the progress bar text color
        private void SetProgressBarTextColor(Color value)
        {
            if (colorProgressBar.InvokeRequired == true)
            {
                colorProgressBar.BeginInvoke(new SetColorDelegate(SetProgressBarTextColor), new object[] { value });
            }
            else
            {
                colorProgressBar.TextColor = value;
            }
        }

        public void Fill(Color foreColor, Color backColor, string text, Color textColor)
        {
            // From a worker the whole Fill is queued as one call, so colors, caption, range and
            // value change together on the UI thread.
            if (colorProgressBar.InvokeRequired == true)
            {
                colorProgressBar.BeginInvoke(new FillDelegate(Fill), new object[] { foreColor, backColor, text, textColor });
            }
            else
            {
                colorProgressBar.ForeColor = foreColor;
                colorProgressBar.BackColor = backColor;
                colorProgressBar.TextColor = textColor; ;
                colorProgressBar.TextValue = text;
                colorProgressBar.Minimum = 0;
                colorProgressBar.Maximum = 100;
                // Goes through the Value property. This branch is already on the UI thread, so
                // SetProgressBarValue assigns at once, giving a full bar on the fixed 0–100 range.
                Value = 100;
            }
        }

        /// <summary>
        /// Uses one color for both fill and background, with black text. For example,
        /// Fill(Color.Green, "Pass") shows a solid green bar captioned "Pass".
        /// </summary>
        public void Fill(Color foreColor, string text)
        {
            if (colorProgressBar.InvokeRequired == true)
            {
                // Queues the four-argument overload directly, which FillDelegate matches, instead
                // of calling back into this method.
                colorProgressBar.BeginInvoke(new FillDelegate(Fill), new object[] { foreColor, foreColor, text, Color.Black });
            }
            else
            {
                Fill(foreColor, foreColor, text, Color.Black);
            }
        }

        #endregion


        /// <summary>
        /// The Address getter later reads the address back from this label text.
        /// </summary>
        public void SetAddress(ByteArray ba)
        {
            if (label_Address.InvokeRequired == true)
            {
                label_Address.BeginInvoke(new SetAddressDelegate(SetAddress), new object[] { ba });
            }
            else
            {
                label_Address.Text = ba.ToString();
            }
        }


        /// <summary>
        /// Runs on every check change and also directly from each constructor. Checking only
        /// enables and relabels the bar, leaving its colors and value as they were. Unchecking
        /// relabels and disables it, then resets it to a full white-on-WhiteSmoke bar. Subscribers
        /// are called last with the same sender and args, so the constructor calls pass null args.
        /// </summary>
        private void checkBox_Active_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_Active.Checked == true)
            {
                colorProgressBar.Enabled = true;
                colorProgressBar.TextValue = string.Format("{0} - Enabled", VComName);
            }
            else
            {
                colorProgressBar.TextValue = string.Format("{0} - Disabled", VComName);

                colorProgressBar.Enabled = false;
                colorProgressBar.Minimum = 0;
                colorProgressBar.Maximum = 100;
                colorProgressBar.Value = 100;
                colorProgressBar.ForeColor = Color.White;
                colorProgressBar.BackColor = Color.WhiteSmoke;
            }
            if (_CheckChangedEvent != null)
            {
                _CheckChangedEvent(sender, e);
            }
        }



        /// <summary>
        /// Only SCI_A is singled out: it shows red, and every other Port value shows blue. Until
        /// the first call, both buttons keep the designer's green.
        /// </summary>
        public void SetPortAssignments(PLC_Message_Library.Port diag, PLC_Message_Library.Port data)
        {
            if (button_Diag.InvokeRequired == true)
            {
                button_Diag.BeginInvoke(new SetPortAssignmentsDelegate(SetPortAssignments), new object[] { diag, data });
            }
            else
            {
                if (diag == Port.SCI_A)
                {
                    button_Diag.BackColor = Color.Red;
                }
                else
                {
                    button_Diag.BackColor = Color.Blue;
                }

                if (data == Port.SCI_A)
                {
                    button_Data.BackColor = Color.Red;
                }
                else
                {
                    button_Data.BackColor = Color.Blue;
                }
            }
        }


        /// <summary>
        /// Both port buttons share this handler. It builds a throwaway modal dialog whose combo
        /// boxes are preselected from the button colors. Red selects index 0 (SCI A), and any other
        /// color, including the initial green, selects index 1. The combo Names "Diag" and "Data"
        /// are the keys SendMessageButton_Click searches for.
        /// </summary>
        private void button_Click(object sender, EventArgs e)
        {
            Form f = new Form();
            f.Size = new Size(250, 110);
            f.Text = "Set Ports";

            Label label_Diag = new System.Windows.Forms.Label();
            label_Diag.Text = "Diag:";
            label_Diag.Location = new Point(10, 10);
            label_Diag.Size = new Size(40, label_Diag.Size.Height);
            f.Controls.Add(label_Diag);

            ComboBox combo_Diag = new ComboBox();
            combo_Diag.Items.Add("SCI A");
            combo_Diag.Items.Add("SCI B");
            combo_Diag.Name = "Diag";
            if (button_Diag.BackColor == Color.Red)
            {
                combo_Diag.SelectedIndex = 0;
            }
            else
            {
                combo_Diag.SelectedIndex = 1;
            }
            combo_Diag.Parent = f;
            combo_Diag.Size = new Size(60, combo_Diag.Size.Height);
            combo_Diag.Location = new Point(50, 10);
            f.Controls.Add(combo_Diag);

            Label label_Data = new System.Windows.Forms.Label();
            label_Data.Text = "Data:";
            label_Data.Location = new Point(120, 10);
            label_Data.Size = new Size(40, label_Data.Size.Height);
            f.Controls.Add(label_Data);

            ComboBox combo_Data = new ComboBox();
            combo_Data.Items.Add("SCI A");
            combo_Data.Items.Add("SCI B");
            combo_Data.Parent = f;
            combo_Data.Name = "Data";
            combo_Data.Size = new Size(60, combo_Data.Size.Height);
            combo_Data.Location = new Point(160, 10);
            if (button_Data.BackColor == Color.Red)
            {
                combo_Data.SelectedIndex = 0;
            }
            else
            {
                combo_Data.SelectedIndex = 1;
            }
            f.Controls.Add(combo_Data);

            Button button = new System.Windows.Forms.Button();
            button.Size = new Size(f.Size.Width - 40, button.Size.Height);
            button.Text = "Send Port Assignments";
            button.Location = new Point(10, 40);
            button.Click += new EventHandler(SendMessageButton_Click);
            f.Controls.Add(button);

            f.StartPosition = FormStartPosition.CenterParent;
            f.ShowDialog(this);
        }



        private void SendMessageButton_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;

            Form p = button.FindForm();

            ComboBox combo_Diag = p.Controls.Find("Diag", true)[0] as ComboBox;
            ComboBox combo_Data = p.Controls.Find("Data", true)[0] as ComboBox;

            PLC_Host_Message_Library.Load_Port_Configuration lpc = new PLC_Host_Message_Library.Load_Port_Configuration();
            // The selected index is cast straight to Port, so the item order SCI A, SCI B maps to
            // Port values 0 and 1.
            lpc.DiagPort = (PLC_Message_Library.Port)combo_Diag.SelectedIndex;
            lpc.DataPort = (PLC_Message_Library.Port)combo_Data.SelectedIndex;
            _CommunicationChannel.Write(lpc);

            try
            {
                // Waits up to 3000 ms for a message with the request's Id. Only
                // MessageTimeOutException is caught, so any other exception leaves this handler
                // before the dialog closes.
                _CommunicationChannel.WaitForMessage(lpc.Id, 3000);

                // Already on the UI thread, so the button colors update at once, and only after a
                // reply arrived.
                SetPortAssignments(lpc.DiagPort, lpc.DataPort);
            }
            catch (MessageTimeOutException)
            {
                // Event is intentionally ignored
            }

            // Reached after a reply or a timeout alike. Either way the dialog closes.
            p.Close();
        }



        /// <summary>
        /// The dialog's text box starts with the current address, and Apply passes control to
        /// Apply_Address_Click.
        /// </summary>
        private void label_Address_Click(object sender, EventArgs e)
        {
            Form f = new Form();
            f.Size = new Size(250, 75);
            f.Text = "Change PLC Address";

            TextBox box = new System.Windows.Forms.TextBox();
            box.Size = new Size(140, box.Size.Height);
            box.Location = new Point(10, 10);
            box.Text = Address.ToString();
            f.Controls.Add(box);

            Button button = new System.Windows.Forms.Button();
            button.Size = new Size(60, button.Size.Height);
            button.Location = new Point(10 + box.Size.Width + 10, 8);
            button.Text = "Apply";
            button.Click += new EventHandler(Apply_Address_Click);
            f.Controls.Add(button);

            f.StartPosition = FormStartPosition.CenterParent;
            f.ShowDialog(this);
        }


        private void Apply_Address_Click(object sender, EventArgs e)
        {
            Button button = sender as Button;

            Form p = button.FindForm();

            // Each text box found starts its own background thread, so the request/reply exchange
            // stays off the UI thread. IsBackground keeps an unfinished exchange from holding the
            // process open.
            foreach (Control c in p.Controls)
            {
                if (c is TextBox)
                {
                    TextBox box = c as TextBox;
                    // Declared inside the loop, so each thread's lambda captures its own value.
                    ByteArray ba = new ApplicationSuiteLibrary.ByteArray(box.Text, ' ');
                    Thread thread = new Thread(new ThreadStart(() => SetAddressThread(ba)));
                    thread.Name = "Set Address Thread";
                    thread.IsBackground = true;
                    thread.Start();
                }
            }

            // Closes immediately, before the worker has applied anything.
            p.Close();
        }

        /// <summary>
        /// Requests the device's configuration, then writes it back with only the address replaced.
        /// A G3 reply keeps COH and TMR and sets LongAddress. A PRIME LLC reply keeps the serial
        /// number, modes and reply setting and sets EUI. Any other reply does nothing. Every
        /// exception, timeouts included, is swallowed, and this method never updates label_Address.
        /// </summary>
        private void SetAddressThread(ByteArray ba)
        {
            PLC_Host_Message_Library.Request_System_Information sys_info = new PLC_Host_Message_Library.Request_System_Information();

            _CommunicationChannel.Write(sys_info);

            try
            {
                iBaseMessage response = _CommunicationChannel.WaitForMessage(sys_info.Id, 3000);
                
                if( response is PLC_Host_Message_Library.System_Information_G3)
                {
                    PLC_Host_Message_Library.System_Information_G3 sys_info_r = response as PLC_Host_Message_Library.System_Information_G3;

                    DeviceType = sys_info_r.Type;

                    PLC_Host_Message_Library.Load_G3_Configuration load = new PLC_Host_Message_Library.Load_G3_Configuration();
                    load.COH = sys_info_r.COH;
                    load.TMR = sys_info_r.TMR;
                    load.LongAddress = ba;
                    _CommunicationChannel.Write(load);

                    // Waits up to 3000 ms for the load's reply before asking for system
                    // information again.
                    _CommunicationChannel.WaitForMessage(load.Id, 3000);

                    // Repeats the same information request after the load; its reply is not
                    // awaited here.
                    _CommunicationChannel.Write(sys_info);
                }
                else if( response is PLC_Host_Message_Library.System_Information_PRIME_LLC)
                {
                    PLC_Host_Message_Library.System_Information_PRIME_LLC sys_info_r = response as PLC_Host_Message_Library.System_Information_PRIME_LLC;

                    DeviceType = sys_info_r.Type;

                    PLC_Host_Message_Library.Load_Configuration load = new PLC_Host_Message_Library.Load_Configuration();
                    load.EUI = ba;
                    load.SerialNumber = sys_info_r.PLC_SerialNumber;
                    load.SerialNumberLength = sys_info_r.PLC_SerialNumberLength;
                    load.DeviceMode = sys_info_r.Mode; 
                    load.AutoMode = sys_info_r.AutoMode;
                    load.AppyReply = sys_info_r.ApplyRpy;
                    _CommunicationChannel.Write(load);

                    _CommunicationChannel.WaitForMessage(load.Id, 3000);

                    // Same re-request as in the G3 branch; no reply is awaited.
                    _CommunicationChannel.Write(sys_info);
                }
            }
            catch (Exception)
            {
                // Event Intentionally Ignored.
            }
        }

        #region Designer

        /// <summary>
        /// Holds both the enabled state and, as its Text, the displayed channel name.
        /// </summary>
        private CheckBox checkBox_Active;

        private ColorProgressBar colorProgressBar;
        /// <summary>
        /// Its BackColor is both the shown diag port and the state button_Click reads back as the
        /// current assignment.
        /// </summary>
        private Button button_Diag;
        private Button button_Data;
        /// <summary>
        /// Its Text is the only place the address is kept.
        /// </summary>
        private Label label_Address;
        /// <summary>
        /// Forwards to the private _CheckChangedEvent field, which checkBox_Active_CheckedChanged invokes.
        /// </summary>
        public event CheckedChangedEventDelegate CheckChangedEvent { add { _CheckChangedEvent += value; } remove { _CheckChangedEvent -= value; } }
        private CheckedChangedEventDelegate _CheckChangedEvent;

        /// <summary>
        /// Both port buttons start green, which button_Click treats as SCI B. The address label's
        /// initial text is what Address parses before any SetAddress.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBox_Active = new System.Windows.Forms.CheckBox();
            this.colorProgressBar = new ApplicationSuiteLibrary.ColorProgressBar();
            this.button_Diag = new System.Windows.Forms.Button();
            this.button_Data = new System.Windows.Forms.Button();
            this.label_Address = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // checkBox_Active
            // 
            this.checkBox_Active.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.checkBox_Active.AutoSize = true;
            this.checkBox_Active.Location = new System.Drawing.Point(11, 8);
            this.checkBox_Active.Name = "checkBox_Active";
            this.checkBox_Active.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.checkBox_Active.Size = new System.Drawing.Size(72, 17);
            this.checkBox_Active.TabIndex = 1;
            this.checkBox_Active.Text = "VCom001";
            this.checkBox_Active.UseVisualStyleBackColor = true;
            this.checkBox_Active.CheckedChanged += new System.EventHandler(this.checkBox_Active_CheckedChanged);
            // 
            // colorProgressBar
            // 
            this.colorProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorProgressBar.Location = new System.Drawing.Point(294, 6);
            this.colorProgressBar.Name = "colorProgressBar";
            this.colorProgressBar.Size = new System.Drawing.Size(288, 23);
            this.colorProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.colorProgressBar.TabIndex = 0;
            this.colorProgressBar.TextColor = System.Drawing.Color.Black;
            this.colorProgressBar.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.colorProgressBar.TextValue = "Color Progress Bar";
            // 
            // button_Diag
            // 
            this.button_Diag.BackColor = System.Drawing.Color.Green;
            this.button_Diag.FlatAppearance.BorderSize = 0;
            this.button_Diag.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Diag.Location = new System.Drawing.Point(137, 6);
            this.button_Diag.Name = "button_Diag";
            this.button_Diag.Size = new System.Drawing.Size(10, 10);
            this.button_Diag.TabIndex = 2;
            this.button_Diag.UseVisualStyleBackColor = false;
            this.button_Diag.Click += new System.EventHandler(this.button_Click);
            // 
            // button_Data
            // 
            this.button_Data.BackColor = System.Drawing.Color.Green;
            this.button_Data.FlatAppearance.BorderSize = 0;
            this.button_Data.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_Data.Location = new System.Drawing.Point(137, 19);
            this.button_Data.Name = "button_Data";
            this.button_Data.Size = new System.Drawing.Size(10, 10);
            this.button_Data.TabIndex = 3;
            this.button_Data.Text = "button2";
            this.button_Data.UseVisualStyleBackColor = false;
            this.button_Data.Click += new System.EventHandler(this.button_Click);
            // 
            // label_Address
            // 
            this.label_Address.AutoSize = true;
            this.label_Address.Location = new System.Drawing.Point(154, 11);
            this.label_Address.Name = "label_Address";
            this.label_Address.Size = new System.Drawing.Size(135, 13);
            this.label_Address.TabIndex = 4;
            this.label_Address.Text = "0x00 00 00 00 00 00 00 00";
            this.label_Address.Click += new System.EventHandler(this.label_Address_Click);
            // 
            // VComControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.label_Address);
            this.Controls.Add(this.button_Data);
            this.Controls.Add(this.button_Diag);
            this.Controls.Add(this.checkBox_Active);
            this.Controls.Add(this.colorProgressBar);
            this.Name = "VComControl";
            this.Size = new System.Drawing.Size(586, 34);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// These match the setters' signatures, so each setter can queue a call to itself through
        /// BeginInvoke with boxed arguments.
        /// </summary>
        private delegate void FillDelegate(Color foreColor, Color backColor, string text, Color textColor);
        private delegate void SetEnabledDelegate(bool status);
        private delegate void SetValueDelegate(int value);
        private delegate void SetColorDelegate(Color value);
        private delegate void SetTextDelegate(string value);
        private delegate void SetFontDelegate(Font value);
        private delegate void SetAddressDelegate(ByteArray ba);
        private delegate void SetPortAssignmentsDelegate(PLC_Message_Library.Port diag, PLC_Message_Library.Port data);
        /// <summary>
        /// Public so callers can write handlers for CheckChangedEvent. It has the same parameters
        /// as EventHandler.
        /// </summary>
        public delegate void CheckedChangedEventDelegate(object sender, EventArgs eventArg);
    }
}
