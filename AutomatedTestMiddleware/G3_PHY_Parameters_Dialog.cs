/*
 * Reads the G3 PHY transmit, receive and test parameters from the first checked device and shows
 * them, then on OK builds set messages for the groups the user ticked and sends them to every
 * device in the list. Device reads run on a background thread, and each reply is posted back to
 * the UI thread through UpdateData, which fills the combos and stores each value both in a field
 * and in the control's Tag. The mask list comes from AvailableToneMask.xml for the selected band,
 * with a built-in Cenelec list used when the file cannot be read. The band combos, mask combos and
 * coherent boxes are kept mirrored by their change handlers. In test mode, the data patterns TC1
 * to TC5 force the band, mask and modulation, and the TX test control and the RX test control
 * exclude each other's test modes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Threading;

using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using PLC_Attributes;
using User_Scripts;

namespace AutomatedTestMiddleware
{
    public partial class G3_PHY_Parameters_Dialog : ApplicationForm
    {
        /// <summary>
        /// One entry of the mask combos. It pairs the name shown in the list with the ToneMask sent
        /// to the device and the tone map string copied into the TX test control. ToString returns
        /// Name, so both the combo text and SelectToneMask's substring match work on the name.
        /// </summary>
        private class LocalToneMask
        {
            private string _Name;
            public string Name { get { return _Name; } set { _Name = value; } }
            private ToneMask _Mask;
            public ToneMask Mask { get { return _Mask; } set { _Mask = value; } }
            private string _ToneMap;
            public string ToneMap { get { return _ToneMap; } set { _ToneMap = value; } }

            /// <summary>
            /// Builds a mask from 14 bytes, x00 to x13, filling ToneMaskArray in order; a 10 or
            /// 12-byte mask (the device's size) takes the first ones. This form is used for the
            /// built-in fallback list.
            /// </summary>
            public LocalToneMask(string name, byte x00, byte x01, byte x02, byte x03, byte x04, byte x05, byte x06, byte x07, byte x08, byte x09, byte x10, byte x11, byte x12, byte x13, string toneMap)
            {
                Name = name;
                ToneMap = toneMap;

                // The later bytes are copied only when the ToneMask built here is long enough to
                // hold them, so the arguments past its length are ignored.
                Mask = new ToneMask();
                Mask.ToneMaskArray.Data[0] = x00;
                Mask.ToneMaskArray.Data[1] = x01;
                Mask.ToneMaskArray.Data[2] = x02;
                Mask.ToneMaskArray.Data[3] = x03;
                Mask.ToneMaskArray.Data[4] = x04;
                Mask.ToneMaskArray.Data[5] = x05;
                Mask.ToneMaskArray.Data[6] = x06;
                Mask.ToneMaskArray.Data[7] = x07;
                Mask.ToneMaskArray.Data[8] = x08;
                Mask.ToneMaskArray.Data[9] = x09;
                if (Mask.Length > 10)
                {
                    Mask.ToneMaskArray.Data[10] = x10;
                    Mask.ToneMaskArray.Data[11] = x11;
                }
                if (Mask.Length > 12)
                {
                    Mask.ToneMaskArray.Data[12] = x12;
                    Mask.ToneMaskArray.Data[13] = x13;
                }
            }

            /// <summary>
            /// Mask is left null unless the array is exactly 14 bytes long. SetToneMaskList always
            /// passes an array it created with new ByteArray(14).
            /// </summary>
            public LocalToneMask(string name, ByteArray byteArray, string toneMap)
            {
                Name = name;
                ToneMap = toneMap;
                Mask = null;
                if (byteArray.Length == 14)
                    Mask = new ToneMask(byteArray);
            }

            public LocalToneMask(XmlNode node)
            { }

            /// <summary>
            /// The combos display this text, and SelectToneMask matches against it, so a mask can
            /// be found by part of its name, such as "A 36".
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Last transmit values read from the device. UpdateData writes each one to its field and
        /// also to the matching control's Tag.
        /// </summary>
        private int _TX_Modulation;
        private int _Level;
        private int _TX_Mask;
        private bool _TMR;
        private bool _TX_CoherentModulation;
        private int _TX_Band;
        /// <summary>
        /// True while band index 1 (FCC) is selected. SetToneMaskList reads it to decide whether
        /// names containing "fcc" are kept; it has to be set before that call.
        /// </summary>
        private bool Cenelec_FCC_Band;

        /// <summary>
        /// Last receive values read from the device. _Gain is what the gain combo returns to when
        /// AGC is unchecked, and it stays 0 until a reply has been read.
        /// </summary>
        private bool _AGC;
        private int _Gain;
        private int _RX_Mask;
        private int _RX_Band;
        private bool _RX_CoherentModulation;

        /// <summary>
        /// UpdateDialog reads from the first entry that is Checked, while SetParameters writes to
        /// every entry, checked or not.
        /// </summary>
        private List<VComControl> _VccList;
        private LogControl _LogControl;

        /// <summary>
        /// Only queried for the "coh" option, which keeps the coherent boxes visible for every
        /// modulation.
        /// </summary>
        private CommandLineArguments _CLA = new CommandLineArguments();

        public G3_PHY_Parameters_Dialog(List<VComControl> vccList, LogControl logControl)
            : base()
        {
            // Appended to the window title further down.
            _Version = "1.0.0.0";
            _VccList = vccList;
            _LogControl = logControl;
            // Must run before any control is touched, because the designer creates every control
            // and wires its handlers here.
            InitializeComponent();
            // The handlers treat combo indices 2 to 6 as TC1 to TC5, so the order of these items
            // has to match: with the combo starting empty, "G3 IOT TC1" lands on index 2.
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Static", 1));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Ramp Data", 2));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC1", 3));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC2", 4));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC3", 5));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC4", 6));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC5", 7));

            // Same order as the TX list, because RX_ComboBox_DataPattern_SelectedIndexChanged uses
            // the same index checks.
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Static", 1));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Ramp Data", 2));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC1", 3));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC2", 4));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC3", 5));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC4", 6));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC5", 7));

            // Shown but read-only. The tone map is filled from the selected mask, or from the
            // fixed value of a test case.
            TX_TestControl.label_ToneMap.Visible = true;
            TX_TestControl.label_ToneMap.Enabled = false;
            TX_TestControl.textBox_ToneMap.Visible = true;
            TX_TestControl.textBox_ToneMap.Enabled = false;
            
            // Zero crossing starts enabled, with a delay of 0.
            TX_TestControl.checkBox_ZeroCrossing.Visible = true;
            TX_TestControl.checkBox_ZeroCrossing.Checked = true;
            TX_TestControl.label_ZeroCrossingDelay.Visible = true;
            TX_TestControl.textBox_ZeroCrossingDelay.Visible = true;
            TX_TestControl.textBox_ZeroCrossingDelay.Text = "0";

            TX_TestControl.SetFieldVisibility(this);
            RX_TestControl.SetFieldVisibility(this);

            // Both boxes start visible; comboBox_Modulation_SelectedIndexChanged hides them later
            // for modulations other than BPSK and QPSK.
            checkBox_TX_CoherentModulation.Visible = true;
            checkBox_RX_CoherentModulation.Visible = true;

            Text += string.Format(" - {0}", _Version);

            comboBox_TX_Band.Enabled = true;
            comboBox_RX_Band.Enabled = true;
            label_TX_Band.Enabled = true;
            label_RX_BAND.Enabled = true;

            // Set to false before the list is built, so names containing "fcc" are left out of the
            // first list.
            Cenelec_FCC_Band = false;
            // Going from no selection to index 0 raises comboBox_Band_SelectedIndexChanged, which
            // mirrors the index into the other band combo and already rebuilds the mask list. The
            // explicit call below builds it once more for "cenelec".
            comboBox_RX_Band.SelectedIndex = 0;
            comboBox_TX_Band.SelectedIndex = 0;
            // The mask handlers are wired only further down, so selecting index 0 inside this call
            // does not yet copy a tone map into the TX test control.
            SetToneMaskList("cenelec");

            // SetParameters and the modulation handler cast SelectedIndex straight to
            // G3_Modulation, so the position of each item must equal its enum value.
            AddComboItems(comboBox_Modulation, typeof(G3_Modulation));

            // 33 items, 0 to 32, so the index equals the level; SetParameters sends SelectedIndex
            // as TransmitLevel.
            for (int i = 0; i <= 32; i++)
            {
                comboBox_Level.Items.Add(i);
            }

            // Only the direct children of the form's GroupBoxes are visited. Controls inside the
            // two test controls, and any controls placed directly on the form, are not reached.
            foreach (Control control in Controls)
            {
                if (control is GroupBox)
                {
                    foreach (Control subControl in control.Controls)
                    {
                        if (subControl is TextBox)
                        {
                            TextBox txtBox = subControl as TextBox;
                            ValidateNumericTextBox(txtBox, true);
                        }
                        else if (subControl is ComboBox)
                        {
                            ComboBox comboBox = subControl as ComboBox;
                        }
                        else if (subControl is CheckBox)
                        {
                            CheckBox checkBox = subControl as CheckBox;
                        }
                    }
                }
            }

            // Both mask combos share one handler, which keeps their indices equal.
            comboBox_TX_Mask.SelectedIndexChanged += new EventHandler(comboBox_Mask_SelectedIndexChanged);
            comboBox_RX_Mask.SelectedIndexChanged += new EventHandler(comboBox_Mask_SelectedIndexChanged);
            // Test mode changes from either test control re-run both data pattern handlers, so the
            // controls they lock are re-evaluated.
            TX_TestControl.TX_TestModeChanged += TX_TestModeChanged;
            TX_TestControl.Sweep_MCS_Changed += Sweep_MCS_Changed;
            TX_TestControl.comboBox_DataPattern.SelectedIndexChanged += new EventHandler(TX_ComboBox_DataPattern_SelectedIndexChanged);
            RX_TestControl.comboBox_Receive_Data_Pattern.SelectedIndexChanged += new EventHandler(RX_ComboBox_DataPattern_SelectedIndexChanged);
            RX_TestControl.RX_TestModeChanged += RX_TestModeChanged;
            checkBox_AGC.CheckedChanged += new EventHandler(checkBox_AGC_CheckedChanged);

            // Every time the dialog becomes visible, it reads the current values from the device
            // again.
            this.VisibleChanged += new EventHandler(G3_PHY_Parameters_Dialog_VisibleChanged);
            // The group enable states are applied when the form loads, so they run after the form
            // handle exists and the designer's initial checkbox states are in place.
            this.Load += (s, ev) => DisableGroups();
        }

        private delegate void DisableGroupDelegate();

        /// <summary>
        /// Calls each group handler with its own checkbox, so the enabled state of every group
        /// matches its checkbox. Off the UI thread it waits 500 ms and then posts itself to the UI
        /// thread. From Load, InvokeRequired is false and the handlers run at once. The handlers
        /// only read sender, so the null EventArgs is harmless.
        /// </summary>
        private void DisableGroups()
        {
            if (InvokeRequired)
            {
                Thread.Sleep(500);
                BeginInvoke (new DisableGroupDelegate(DisableGroups));
                return;
            }
            checkBox_Set_TX_Parameters_CheckedChanged(checkBox_Set_TX_Parameters, null);
            checkBox_Set_TX_Test_Parameters_CheckedChanged(checkBox_Set_TX_Test_Parameters, null);
            checkBox_Set_RX_Parameters_CheckedChanged(checkBox_Set_RX_Parameters, null);
            checkBox_Set_RX_Test_Parameters_CheckedChanged(checkBox_Set_RX_Test_Parameters, null);
        }

        /// <summary>
        /// Rebuilds both mask lists for the given band from AvailableToneMask.xml. An entry is kept
        /// only if all of these hold: the firmware version falls within start_version..end_version,
        /// inclusive (entries without both bounds always pass); its band equals the argument,
        /// ignoring case (a missing band counts as "cenelec"); and, outside FCC mode, its name does
        /// not contain "fcc". Any exception while reading the file, including the XmlExceptions
        /// thrown here for a bad name, mask or map, replaces the whole list with the five built-in
        /// Cenelec masks. Both combos end on index 0 unless the list is empty.
        /// </summary>
        private void SetToneMaskList(string band)
        {
            int selectedIndex = comboBox_TX_Mask.SelectedIndex;
            if (selectedIndex < 0)
            {
                selectedIndex = 0;
            }

            LocalToneMask[] list = null;
            List<LocalToneMask> masterList = new List<LocalToneMask>();

            XmlDocument xmlFile = new XmlDocument();
            // With no resolver set, Load does not fetch external resources such as DTDs or
            // external entities that the file refers to.
            xmlFile.XmlResolver = null;
            try
            {
                // The relative name is resolved against the process's current directory. A missing
                // file throws and leads to the fallback list.
                xmlFile.Load("AvailableToneMask.xml");
                // "//tonemask" selects every tonemask element at any depth, in document order,
                // which is also the order of the list.
                XmlNodeList nodes = xmlFile.SelectNodes("//tonemask");
                for (int i = 0; i < nodes.Count; i++)
                {
                    XmlNode node = nodes[i];
                    bool version = false;

                    XmlNode startNode = node.SelectSingleNode("start_version");
                    XmlNode endNode = node.SelectSingleNode("end_version");
                    if (startNode == null || endNode == null)
                    {
                        version = true;
                    }
                    else
                    {
                        // Both bounds are parsed with the base form's ParseString and then
                        // compared with the version the message library holds for the device.
                        uint start = base.ParseString(startNode.InnerText);
                        uint end = base.ParseString(endNode.InnerText);
                        if ((BaseMessage.FirmwareVersion >= start) && (BaseMessage.FirmwareVersion <= end))
                        {
                            version = true;
                        }
                    }

                    if (version)
                    {
                        version = false;
                        XmlNode bandNode = node.SelectSingleNode("band");
                        string bandString = "cenelec";
                        if (null != bandNode)
                            bandString = bandNode.InnerText.ToLower();
                        // Both sides are lower-cased, so the call from the band handler with
                        // "Cenelec" matches a band element reading "CENELEC" or "cenelec", but not
                        // "cenelec-a".
                        if (band.ToLower().CompareTo(bandString) == 0)
                            version = true;
                    }

                    if (version)
                    {
                        // If an entry has no name, mask or map element, SelectSingleNode returns
                        // null and reading InnerText throws. The catch then replaces everything
                        // with the fallback list, as it does for the XmlExceptions below.
                        string name = node.SelectSingleNode("name").InnerText;
                        if (name == null || name.Length == 0)
                        {
                            throw new XmlException(@"Bad tone mask name in AvailableToneMask.xml");
                        }

                        if (!Cenelec_FCC_Band && (name.ToLower().Contains("fcc")))
                            continue;
                        
                        // A new array is created for every entry, so each LocalToneMask gets its
                        // own bytes.
                        ByteArray mask = new ByteArray(14);
                        string maskString = node.SelectSingleNode("mask").InnerText;
                        string[] maskSplit = maskString.Split(',');
                        // Exactly 14 comma-separated fields are needed; a mask with 13 fields
                        // throws and the whole file is ignored.
                        if (maskSplit.Length != 14)
                        {
                            throw new XmlException(@"Bad tone mask in AvailableToneMask.xml: " + Name);
                        }
                        string toneMapString = node.SelectSingleNode("map").InnerText;
                        if (toneMapString == null || toneMapString.Length == 0)
                        {
                            throw new XmlException(@"Bad tone mask Map in AvailableToneMask.xml: " + Name);
                        }

                        // In C#'s default unchecked context the cast keeps only the low 8 bits of
                        // the parsed value, so 0x1FF is stored as 0xFF.
                        for (int j = 0; j < maskSplit.Length; j++)
                        {
                            mask.Data[j] = (byte)base.ParseString(maskSplit[j]);
                        }

                        masterList.Add(new LocalToneMask(name, mask, toneMapString));
                    }
                }
                // A file with no matching entries gives an empty list, not the fallback list.
                // An empty combo is then left without a selection.
                list = masterList.ToArray();
            }
            catch (Exception)
            {
                // Used when the file cannot be read or is malformed. The list contains Cenelec masks only,
                // whatever band was asked for.
                list = new LocalToneMask[]
                {
                    new LocalToneMask("Cenelec A 36", 0x17, 0x24, 0xFF, 0xFF, 0xFF, 0xFF, 0x0F, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, "0x0000003F"),
                    new LocalToneMask("Cenelec A 25", 0x17, 0x24, 0xFF, 0xFF, 0x00, 0xF8, 0x0F, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, "0x0000003F"),
                    new LocalToneMask("Cenelec B", 0x3F, 0x10, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, "0x00000007"),
                    new LocalToneMask("Cenelec BC", 0x3F, 0x1A, 0xFF, 0xFF, 0xFF, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, "0x0000001F"),
                    new LocalToneMask("Cenelec BCD", 0x3F, 0x20, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, "0x0000003F")
                };
            }

            // Both combos receive the same LocalToneMask objects in the same order, so an index in
            // one names the same mask in the other. comboBox_Mask_SelectedIndexChanged and
            // SetParameters rely on this.
            comboBox_TX_Mask.Items.Clear();
            comboBox_RX_Mask.Items.Clear();
            comboBox_TX_Mask.Items.AddRange(list);
            comboBox_RX_Mask.Items.AddRange(list);
            if (list.Length > 0)
            {
                // After Clear the index is -1, so this assignment raises
                // comboBox_Mask_SelectedIndexChanged once it is wired. That handler sets the RX
                // index too and may copy the tone map.
                comboBox_TX_Mask.SelectedIndex = 0;
                comboBox_RX_Mask.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Outside test mode it only unlocks the TX band and mask. In test mode, TC1 to TC5 force
        /// Cenelec, a mask, a modulation and a fixed PPDU length, inter-PPDU time and tone map, and
        /// they lock those controls; any other pattern unlocks them. These Enabled assignments do
        /// not look at checkBox_Set_TX_Parameters, so they can override what the group handler set.
        /// </summary>
        private void TX_ComboBox_DataPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            int selectedIndex = comboBox.SelectedIndex;

            if (!TX_TestControl.TestMode)
            {
                comboBox_TX_Band.Enabled = true;
                comboBox_TX_Mask.Enabled = true;
            }
            else if (selectedIndex == 2) //TC1
            {
                // Setting the TX band also sets the RX band and rebuilds the mask list through
                // comboBox_Band_SelectedIndexChanged, so it comes before SelectToneMask.
                comboBox_TX_Band.SelectedIndex = 0;     //Cenelec
                // This picks the first mask whose name contains "a 36", ignoring case, such as
                // "Cenelec A 36" from the fallback list. If nothing matches, the mask selection
                // and enabled state stay as they were.
                SelectToneMask("A 36");
                // Matched as a substring of the displayed modulation names, ignoring case.
                SelectModulation("robo");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
                // The inter-PPDU time is overwritten but left editable, unlike the PPDU length and
                // the tone map.
                TX_TestControl.textBox_PPDU_Length.Text = "48";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";
                TX_TestControl.textBox_ToneMap.Text = "0x00000035";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 3) //TC2
            {
                comboBox_TX_Band.SelectedIndex = 0;     //Cenelec
                SelectToneMask("A 36");
                SelectModulation("robo");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
                TX_TestControl.textBox_PPDU_Length.Text = "133";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";
                TX_TestControl.textBox_ToneMap.Text = "0x0000003F";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 4) //TC3
            {
                comboBox_TX_Band.SelectedIndex = 0;     //Cenelec
                SelectToneMask("A 36");
                SelectModulation("bpsk");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
                TX_TestControl.textBox_PPDU_Length.Text = "73";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";
                TX_TestControl.textBox_ToneMap.Text = "0x0000003A";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 5) //TC4
            {
                comboBox_TX_Band.SelectedIndex = 0;     //Cenelec
                SelectToneMask("A 36");
                SelectModulation("qpsk");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
                TX_TestControl.textBox_PPDU_Length.Text = "37";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";
                TX_TestControl.textBox_ToneMap.Text = "0x0000001F";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 6) //TC5
            {
                comboBox_TX_Band.SelectedIndex = 0;     //Cenelec
                // TC5 is the only case that uses the narrower "A 25" mask and "8psk".
                SelectToneMask("A 25");
                SelectModulation("8psk");  // TC5
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
                TX_TestControl.textBox_PPDU_Length.Text = "37";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";
                TX_TestControl.textBox_ToneMap.Text = "0x0000003D";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else
            {
                // Reached in test mode with the Static or Ramp Data pattern, or with no pattern
                // selected. It unlocks every control the test cases lock.
                comboBox_TX_Band.Enabled = true;
                comboBox_RX_Band.Enabled = true;
                comboBox_TX_Mask.Enabled = true;
                comboBox_RX_Mask.Enabled = true;
                comboBox_Modulation.Enabled = true;
                if (TX_TestControl.TestMode)
                {
                    TX_TestControl.textBox_PPDU_Length.Enabled = true;
                    TX_TestControl.textBox_ToneMap.Enabled = true;
                }
                else
                {
                    TX_TestControl.textBox_PPDU_Length.Enabled = false;
                    TX_TestControl.textBox_ToneMap.Enabled = false;
                }
            }
        }

        /// <summary>
        /// While RX test mode is off, the RX band and mask are locked only when the TX test control
        /// is in test mode on a TC pattern (index 2 to 6). In RX test mode, TC1 to TC5 apply the
        /// same band, mask and modulation as the TX cases but leave the PPDU fields alone.
        /// </summary>
        private void RX_ComboBox_DataPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            int selectedIndex = comboBox.SelectedIndex;

            if (!RX_TestControl.TestMode)
            {
                if (TX_TestControl.TestMode && (TX_TestControl.comboBox_DataPattern.SelectedIndex >= 2 && TX_TestControl.comboBox_DataPattern.SelectedIndex <= 6))
                {
                    comboBox_RX_Band.Enabled = false;
                    comboBox_RX_Mask.Enabled = false;
                }
                else
                {
                    comboBox_RX_Band.Enabled = true;
                    comboBox_RX_Mask.Enabled = true;
                }
            }
            else if (selectedIndex == 2) //TC1
            {
                // Only the TX band is set here; comboBox_Band_SelectedIndexChanged mirrors it to
                // the RX band and rebuilds both mask lists.
                comboBox_TX_Band.SelectedIndex = 0;     //Cenelec
                SelectToneMask("A 36");
                SelectModulation("robo");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
            }
            else if (selectedIndex == 3) //TC2
            {
                comboBox_TX_Band.SelectedIndex = 0;     //Cenelec
                SelectToneMask("A 36");
                SelectModulation("robo");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
            }
            else if (selectedIndex == 4) //TC3
            {
                comboBox_TX_Band.SelectedIndex = 0;     //Cenelec
                SelectToneMask("A 36");
                SelectModulation("bpsk");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
            }
            else if (selectedIndex == 5) //TC4
            {
                comboBox_TX_Band.SelectedIndex = 0;     //Cenelec
                SelectToneMask("A 36");
                SelectModulation("qpsk");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
            }
            else if (selectedIndex == 6) //TC5
            {
                comboBox_TX_Band.SelectedIndex = 0;     //Cenelec
                SelectToneMask("A 25");
                SelectModulation("8psk");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
            }
            else
            {
                // Unlocks band and mask for the patterns that are not test cases, but modulation
                // stays as it is.
                comboBox_RX_Band.Enabled = true;
                comboBox_TX_Band.Enabled = true;
                comboBox_RX_Mask.Enabled = true;
                comboBox_TX_Mask.Enabled = true;
            }
        }

        /// <summary>
        /// Searches the TX mask list, because both lists hold the same items in the same order. It
        /// selects the first name containing the text, ignoring case, on both combos and then locks
        /// them. Setting the TX index already mirrors to RX through the mask handler; the second
        /// assignment then makes no change.
        /// </summary>
        private void SelectToneMask(string mask)
        {
            for (int i = 0; i < comboBox_TX_Mask.Items.Count; ++i)
            {
                string str = comboBox_TX_Mask.Items[i].ToString();
                if (str.ToLower().Contains(mask.ToLower()))
                {
                    comboBox_TX_Mask.SelectedIndex = i;
                    comboBox_RX_Mask.SelectedIndex = i;
                    comboBox_TX_Mask.Enabled = false;
                    comboBox_RX_Mask.Enabled = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Same substring search as SelectToneMask, over the displayed modulation names; the first
        /// match is selected and the combo is locked.
        /// </summary>
        private void SelectModulation(string modulation)
        {
            for (int i = 0; i < comboBox_Modulation.Items.Count; ++i)
            {
                string str = comboBox_Modulation.Items[i].ToString();
                if (str.ToLower().Contains(modulation.ToLower()))
                {
                    comboBox_Modulation.SelectedIndex = i;
                    comboBox_Modulation.Enabled = false;
                    break;
                }
            }
        }

        /// <summary>
        /// With AGC on, the gain is pinned to index 0 and locked. With AGC off it is unlocked and
        /// returns to _Gain, the last gain read from the device, or 0 if none has been read.
        /// </summary>
        private void checkBox_AGC_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_AGC.Checked)
            {
                label_GainValue.Enabled = false;
                comboBox_GainValue.Enabled = false;
                comboBox_GainValue.SelectedIndex = 0;
            }
            else
            {
                label_GainValue.Enabled = true;
                comboBox_GainValue.Enabled = true;
                comboBox_GainValue.SelectedIndex = _Gain;
            }
        }

        /// <summary>
        /// Shared by both mask combos. Setting the other combo to the same index raises this
        /// handler once more, but there the values already match and no further change event fires,
        /// so the recursion stops after one step.
        /// </summary>
        private void comboBox_Mask_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                int selectedIndex = cb.SelectedIndex;
                comboBox_TX_Mask.SelectedIndex = selectedIndex;
                comboBox_RX_Mask.SelectedIndex = selectedIndex;

                // The mask's tone map is copied into the TX test control only for G3 devices and
                // only when the TX pattern is not TC1 to TC5, so a test case keeps its fixed tone
                // map. For example, selecting "Cenelec B" from the fallback list writes
                // "0x00000007".
                if (BaseMessage.PLC_Type == DeviceType.G3 && (TX_TestControl.comboBox_DataPattern.SelectedIndex < 2 || TX_TestControl.comboBox_DataPattern.SelectedIndex > 6)) //Data Pattern is not a TC
                {
                    LocalToneMask toneMap = cb.Items[selectedIndex] as LocalToneMask;
                    TX_TestControl.textBox_ToneMap.Text = toneMap.ToneMap;
                }
            }
        }
        
        /// <summary>
        /// The device reads block on replies, so they run on a background thread to keep the UI
        /// responsive. IsBackground means the thread does not keep the process alive after the
        /// window closes.
        /// </summary>
        private void G3_PHY_Parameters_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                Form form = sender as Form;
                if (form != null && form.Visible == true)
                {
                    Thread thread = new Thread(() => UpdateDialog());
                    thread.Name = "Update G3 PHY Parameters Thread";
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
        }
        
        /// <summary>
        /// Reads only from the first checked device; with none checked, or an empty list, nothing
        /// is sent. One request object is reused with four TLV ids, in the order TX, TX test, RX,
        /// RX test. Each reply is awaited for 3000 (in the channel's timeout unit) and then posted
        /// to the UI thread. A timeout on any request skips the rest and shows a message. The order
        /// matters, because RX_ComboBox_DataPattern_SelectedIndexChanged reads the TX test state,
        /// which the TX test reply has already set by then.
        /// </summary>
        private void UpdateDialog()
        {
            try
            {
                if (_VccList.Count > 0)
                {
                    VComControl vcc = null;
                    iCommunicationChannel commChannel = null;
                    foreach (VComControl control in _VccList)
                    {
                        if (control.Checked)
                        {
                            vcc = control;
                            commChannel = vcc.CommunicationChannel;
                            break;
                        }
                    }

                    if (commChannel != null)
                    {
                        Get_Info_Request getInfo = new Get_Info_Request();
                        iBaseMessage replyBase;
                        
                        getInfo.TLV_Id = Get_Info_TLV_Id.PHY_TX_PARAMETERS;
                        commChannel.Write(getInfo);
                        replyBase = commChannel.WaitForMessage(getInfo.Id, 3000);
                        UpdateData(replyBase);
                        Get_G3_PHY_TX_Parameters phyTxPrameters = replyBase as Get_G3_PHY_TX_Parameters;

                        getInfo.TLV_Id = Get_Info_TLV_Id.PHY_TX_TEST_PARAMETERS;
                        commChannel.Write(getInfo);
                        replyBase = commChannel.WaitForMessage(getInfo.Id, 3000);
                        UpdateData(replyBase);

                        getInfo.TLV_Id = Get_Info_TLV_Id.PHY_RX_PARAMETERS;
                        commChannel.Write(getInfo);
                        replyBase = commChannel.WaitForMessage(getInfo.Id, 3000);
                        UpdateData(replyBase);
                        Get_G3_PHY_RX_Parameters phyRxParameters = replyBase as Get_G3_PHY_RX_Parameters;

                        getInfo.TLV_Id = Get_Info_TLV_Id.PHY_RX_TEST_PARAMETERS;
                        commChannel.Write(getInfo);
                        replyBase = commChannel.WaitForMessage(getInfo.Id, 3000);
                        UpdateData(replyBase);
                    }
                }
            }
            catch (MessageTimeOutException)
            {
                ShowMessage("Unable to retrieve PHY parameters from the device.", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private delegate void UpdateDataDelegate(iBaseMessage msg);
        /// <summary>
        /// Off the UI thread it posts itself with BeginInvoke and returns at once. Posted calls run
        /// in the order they were posted, so the replies are applied in request order. On the UI
        /// thread it picks a branch by reply type. After every reply it then disables both
        /// parameter groups if either test control is in test mode.
        /// </summary>
        private void UpdateData(iBaseMessage msg)
        {
            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new UpdateDataDelegate(UpdateData), new object[] { msg });
                    return;
                }

                if (msg is Get_G3_PHY_TX_Parameters)
                {
                    Get_G3_PHY_TX_Parameters phyTxPrameters = msg as Get_G3_PHY_TX_Parameters;

                    _TX_Modulation = SetComboBox(comboBox_Modulation, (int)phyTxPrameters.Modulation);
                    comboBox_Modulation.Tag = _TX_Modulation;
                    _Level = SetComboBox(comboBox_Level, (int)phyTxPrameters.TransmitLevel);
                    comboBox_Level.Tag = _Level;

                    if (checkBox_TX_CoherentModulation.Visible)
                    {
                        // Coherent modulation is taken from the device only while the box is
                        // visible, that is, for BPSK or QPSK or with the "coh" option; otherwise
                        // it is forced off. Setting Checked also mirrors the value into the RX box
                        // through the coherent handlers.
                        checkBox_TX_CoherentModulation.Checked = _TX_CoherentModulation = (phyTxPrameters.COH == CoherentModulation.ON_COH ? true : false);
                        checkBox_TX_CoherentModulation.Tag = _TX_CoherentModulation;
                    }
                    else
                    {
                        checkBox_TX_CoherentModulation.Checked = _TX_CoherentModulation = false;
                        checkBox_TX_CoherentModulation.Tag = _TX_CoherentModulation;
                    }

                    // The Tag keeps the device's TMR value so that leaving a test mode can restore
                    // it.
                    checkBox_TMR.Checked = _TMR = (phyTxPrameters.TMR == ToneMapRequestMode.ON ? true : false);
                    checkBox_TMR.Tag = _TMR;

                    int index = 0;
                    // FCC maps to index 1 and everything else to 0, matching the designer's item
                    // order "Cenelec", "FCC".
                    if (phyTxPrameters.BandSelection == BandSelection.FCC)
                    {
                        index = 1;
                    }
                    // Changing the band raises comboBox_Band_SelectedIndexChanged, which rebuilds
                    // the mask list for that band. It has to happen before the mask lookup on the
                    // next lines.
                    _TX_Band = SetComboBox(comboBox_TX_Band, index);
                    comboBox_TX_Band.Tag = _TX_Band;

                    _TX_Mask = SetComboBox(comboBox_TX_Mask, phyTxPrameters.ToneMask.ToneMaskArray);
                    comboBox_TX_Mask.Tag = _TX_Mask;
                    // Called directly because the index may not have changed, and a set without a
                    // change raises no event. This mirrors the index to RX and refreshes the tone
                    // map text.
                    comboBox_Mask_SelectedIndexChanged(comboBox_TX_Mask, null);
                }
                else if (msg is Get_G3_PHY_TX_Test_Parameters)
                {
                    Get_G3_PHY_TX_Test_Parameters txTestParameters = msg as Get_G3_PHY_TX_Test_Parameters;

                    // The TX test control fills its own fields. The pattern handler then
                    // re-applies or releases the test case locks for the pattern just read.
                    TX_TestControl.UpdateData(txTestParameters);
                    TX_ComboBox_DataPattern_SelectedIndexChanged(TX_TestControl.comboBox_DataPattern, null);
                }
                else if (msg is Get_G3_PHY_RX_Parameters)
                {
                    Get_G3_PHY_RX_Parameters phyRxParameters = msg as Get_G3_PHY_RX_Parameters;

                    // Setting Checked raises checkBox_AGC_CheckedChanged, which uses the _Gain of
                    // the previous read. The gain line below then selects the device's gain either
                    // way.
                    checkBox_AGC.Checked = _AGC = (phyRxParameters.AGC == AGC.ON ? true : false);
                    checkBox_AGC.Tag = _AGC;

                    _Gain = SetComboBox(comboBox_GainValue, (int)phyRxParameters.Gain);
                    comboBox_GainValue.Tag = _Gain;

                    if (checkBox_RX_CoherentModulation.Visible)
                    {
                        checkBox_RX_CoherentModulation.Checked = _RX_CoherentModulation = (phyRxParameters.COH == CoherentModulation.ON_COH ? true : false);
                        checkBox_RX_CoherentModulation.Tag = _RX_CoherentModulation;
                    }
                    else
                    {
                        checkBox_RX_CoherentModulation.Checked = _RX_CoherentModulation = false;
                        checkBox_RX_CoherentModulation.Tag = _RX_CoherentModulation;
                    }

                    int index = 0;
                    if (phyRxParameters.BandSelection == BandSelection.FCC)
                    {
                        index = 1;
                    }
                    _RX_Band = SetComboBox(comboBox_RX_Band, index);
                    comboBox_RX_Band.Tag = _RX_Band;
                    _RX_Mask = SetComboBox(comboBox_RX_Mask, phyRxParameters.ToneMask.ToneMaskArray);
                    comboBox_RX_Mask.Tag = _RX_Mask;
                    comboBox_Mask_SelectedIndexChanged(comboBox_RX_Mask, null);
                }
                else if (msg is Get_G3_PHY_RX_Test_Parameters)
                {
                    Get_G3_PHY_RX_Test_Parameters rxTestParameters = msg as Get_G3_PHY_RX_Test_Parameters;
                    RX_TestControl.UpdateData(rxTestParameters);
                    // Ensures each mask combo has a selection once all four replies are in, as
                    // long as its list is not empty.
                    if (comboBox_TX_Mask.SelectedIndex == -1 && comboBox_TX_Mask.Items.Count > 0)
                        comboBox_TX_Mask.SelectedIndex = 0;
                    if (comboBox_RX_Mask.SelectedIndex == -1 && comboBox_RX_Mask.Items.Count > 0)
                        comboBox_RX_Mask.SelectedIndex = 0;

                    RX_ComboBox_DataPattern_SelectedIndexChanged(RX_TestControl.comboBox_Receive_Data_Pattern, null);
                }

                if (TX_TestControl.TestMode || RX_TestControl.TestMode)
                {
                    groupBox_Transmit.Enabled = false;
                    groupBox_ReceiveParameters.Enabled = false;
                }
                else
                {
                    groupBox_Transmit.Enabled = true;
                    groupBox_ReceiveParameters.Enabled = true;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns the index of the first item whose mask equals the device's bytes over their
        /// common length. For example, a 12-byte mask from the device is compared with only the
        /// first 12 bytes of a 14-byte entry. With no match, a message box reports the mask and
        /// index 0 is used. With an empty list, setting index 0 throws, and UpdateData's catch
        /// discards that reply.
        /// </summary>
        private int SetComboBox(ComboBox comboBox, ByteArray mask)
        {
            int i = 0;
            for (i = 0; i < comboBox.Items.Count; ++i)
            {
                ByteArray x = (comboBox.Items[i] as LocalToneMask).Mask.ToneMaskArray;
                bool result = true;
                // A mask of length 0 enters no comparison and therefore matches the first item.
                for (int j = 0; j < x.Length && j < mask.Length; ++j)
                {
                    if (x.Data[j] != mask.Data[j])
                    {
                        result = false;
                        break;
                    }
                }

                if (result)
                    break;
            }

            if (i >= comboBox.Items.Count)
            {
                MessageBox.Show(string.Format("Tone Map received from the PLC was not found: {0}", mask.ToString()), "Bad Tone Map received");
                i = 0;
            }

            comboBox.SelectedIndex = i;
            return i;
        }
        
        private void AddComboItems(ComboBox cb, Type type)
        {
            // GetValues returns the values sorted by value, and GetNames uses the same order, so
            // names that share a value sit next to each other. Comparing with the previous entry
            // is then enough.
            Array enumValues = Enum.GetValues(type);
            Array enumNames = Enum.GetNames(type);

            for (int i = 0; i < enumValues.Length; ++i)
            {
                // A value with several names is listed once, under its first name
                if (i > 0 && enumValues.GetValue(i).Equals(enumValues.GetValue(i - 1)))
                {
                    continue;
                }
                cb.Items.Add(Print.FormatCamelCase(enumNames.GetValue(i).ToString()));
            }
        }
        
        private void button_Refresh_Click(object sender, EventArgs e)
        {
            // Same background read as when the dialog becomes visible, so Refresh discards any
            // edits not yet sent.
            Thread thread = new Thread (() => UpdateDialog());
            thread.Name = "Update G3 PHY Parameters Thread";
            thread.IsBackground = true;
            thread.Start();
        }
        
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // Closes without sending anything.
            Close();
        }
        
        private void button_OK_Click(object sender, EventArgs e)
        {
            // SetParameters only starts threads and returns, so the dialog closes while the sends
            // are still running. Each device reports its result on its own VComControl.
            SetParameters();
            Close();
        }
        
        /// <summary>
        /// Sends the non-null messages to one device in a fixed order: TX, RX, TX test, RX test.
        /// Each message is resent until a Status_Reply with STATUS_SUCCESS arrives. Timeouts and
        /// other replies count toward the limit: the third failed attempt ends that device's run.
        /// The result is shown on the device's own control, green after every message succeeds and
        /// red with the reason on the first failure. Later messages are then not sent.
        /// </summary>
        private void SetParameters(int index, Set_G3_PHY_TX_Parameters txp, Set_G3_PHY_TX_Test_Parameters txtp, Set_G3_PHY_RX_Parameters rxp, Set_G3_PHY_RX_Test_Parameters rxtp)
        {
            // The index selects the device. Each device runs this on its own thread with the same
            // message objects.
            VComControl vcc = _VccList[index];

            string message = "";
            try
            {
                Status_Reply statusReply = null;
                int retries;
                iBaseMessage replyBase;

                if (txp != null)
                {
                    message = "Timeout sending TX PHY Parameters";
                    // Worked count: a failed status, then a timeout, then another failed status
                    // give retries of 1, 2 and 3, and the third throws. After a timeout the loop
                    // condition still sees the last failed or null reply, so the message is sent
                    // again.
                    retries = 0;
                    statusReply = null;
                    do
                    {
                        // Logged on every attempt, so retries show up as repeated lines for the
                        // same device.
                        _LogControl.Log (Color.Black, "{0}: Sending TX PHY parameters", vcc.Name);
                        vcc.CommunicationChannel.Write(txp);
                        try
                        {
                            replyBase = vcc.CommunicationChannel.WaitForMessage(txp.Id, 3000);
                            statusReply = replyBase as Status_Reply;
                            if ((statusReply == null || statusReply.Status != StatusCode.STATUS_SUCCESS) && ++retries >= 3)
                                throw new Exception("Set G3 PHY TX Parameter config failed.");
                        }
                        catch (MessageTimeOutException)
                        {
                            if (++retries >= 3)
                                throw new Exception("Set G3 PHY TX Parameter config failed.");
                        }
                    } while (statusReply == null || statusReply.Status != StatusCode.STATUS_SUCCESS);
                }

                if (rxp != null)
                {
                    message = "Timeout sending RX PHY Parameters";
                    retries = 0;
                    statusReply = null;
                    do
                    {
                        _LogControl.Log (Color.Black, "{0}: Sending RX PHY parameters", vcc.Name);
                        vcc.CommunicationChannel.Write(rxp);
                        try
                        {
                            replyBase = vcc.CommunicationChannel.WaitForMessage(rxp.Id, 3000);
                            statusReply = replyBase as Status_Reply;
                            if ((statusReply == null || statusReply.Status != StatusCode.STATUS_SUCCESS) && ++retries >= 3)
                                throw new Exception("Set G3 PHY RX Parameter config failed.");
                        }
                        catch (MessageTimeOutException)
                        {
                            if (++retries >= 3)
                                throw new Exception("Set G3 PHY RX Parameter config failed.");
                        }
                    } while (statusReply == null || statusReply.Status != StatusCode.STATUS_SUCCESS);
                }

                if (txtp != null)
                {
                    message = "Timeout sending TX PHY Test Parameters";
                    retries = 0;
                    statusReply = null;
                    do
                    {
                        _LogControl.Log (Color.Black, "{0}: Sending TX PHY Test parameters", vcc.Name);
                        vcc.CommunicationChannel.Write(txtp);
                        try
                        {
                            replyBase = vcc.CommunicationChannel.WaitForMessage(txtp.Id, 3000);
                            statusReply = replyBase as Status_Reply;
                            if ((statusReply == null || statusReply.Status != StatusCode.STATUS_SUCCESS) && ++retries >= 3)
                                throw new Exception("Set G3 PHY TX Test Parameter config failed.");
                        }
                        catch (MessageTimeOutException)
                        {
                            if (++retries >= 3)
                                throw new Exception("Set G3 PHY TX Test Parameter config failed.");
                        }
                    } while (statusReply == null || statusReply.Status != StatusCode.STATUS_SUCCESS);
                }

                if (rxtp != null)
                {
                    message = "Timeout sending RX PHY Test Parameters";
                    retries = 0;
                    statusReply = null;
                    do
                    {
                        _LogControl.Log (Color.Black, "{0}: Sending RX PHY Test parameters", vcc.Name);
                        vcc.CommunicationChannel.Write(rxtp);
                        try
                        {
                            replyBase = vcc.CommunicationChannel.WaitForMessage(rxtp.Id, 3000);
                            statusReply = replyBase as Status_Reply;
                            if ((statusReply == null || statusReply.Status != StatusCode.STATUS_SUCCESS) && ++retries >= 3)
                                throw new Exception("Set G3 PHY RX Test Parameter config failed.");
                        }
                        catch (MessageTimeOutException)
                        {
                            if (++retries >= 3)
                                throw new Exception("Set G3 PHY RX Test Parameter config failed.");
                        }
                    } while (statusReply == null || statusReply.Status != StatusCode.STATUS_SUCCESS);
                }

                // Reached only when every message that was not null got STATUS_SUCCESS.
                vcc.Fill(Color.LightGreen, "PHY Parameters Set");
            }
            catch (MessageTimeOutException)
            {
                vcc.Fill(Color.Red, message);
            }
            catch (Exception ex)
            {
                // The retry code throws plain Exceptions with a "config failed" text, and that
                // text is what the device control shows.
                vcc.Fill(Color.Red, ex.Message);
            }
        }
        
        /// <summary>
        /// A message is built only for each ticked Set checkbox; with none ticked, nothing is sent.
        /// The messages are built once on the UI thread from the current control values and then
        /// sent to every device in the list, one thread each.
        /// </summary>
        private void SetParameters()
        {
            Set_G3_PHY_TX_Parameters txp = null;
            Set_G3_PHY_RX_Parameters rxp = null;
            Set_G3_PHY_TX_Test_Parameters txtp = null;
            Set_G3_PHY_RX_Test_Parameters rxtp = null;

            if (checkBox_Set_TX_Parameters.Checked == true)
            {
                txp = new Set_G3_PHY_TX_Parameters();
                txp.TMR = ToneMapRequestMode.OFF;
                if (checkBox_TMR.Checked)
                {
                    txp.TMR = ToneMapRequestMode.ON;
                }
                txp.COH = CoherentModulation.OFF_COH;
                if (checkBox_TX_CoherentModulation.Checked)
                {
                    txp.COH = CoherentModulation.ON_COH;
                }
                txp.BandSelection = BandSelection.Cenelec;
                // The band combo lists Cenelec at 0 and FCC at 1, the same mapping UpdateData
                // uses. This line compares the index with the enum's integer value.
                if (comboBox_TX_Band.SelectedIndex == (int)BandSelection.FCC)
                {
                    txp.BandSelection = BandSelection.FCC;
                }
                // The casts depend on the combo order: modulation items follow the enum order from
                // AddComboItems, and level index n is level n.
                txp.Modulation = (G3_Modulation)comboBox_Modulation.SelectedIndex;
                txp.TransmitLevel = (ushort)comboBox_Level.SelectedIndex;
                LocalToneMask mask = comboBox_TX_Mask.SelectedItem as LocalToneMask;
                txp.ToneMask = mask.Mask;
            }

            if (checkBox_Set_RX_Parameters.Checked == true)
            {
                rxp = new Set_G3_PHY_RX_Parameters();
                rxp.AGC = AGC.OFF;
                if (checkBox_AGC.Checked)
                {
                    rxp.AGC = AGC.ON;
                }
                rxp.COH = CoherentModulation.OFF_COH;
                if (checkBox_RX_CoherentModulation.Checked)
                {
                    rxp.COH = CoherentModulation.ON_COH;
                }
                rxp.BandSelection = BandSelection.Cenelec;
                if (comboBox_RX_Band.SelectedIndex == (int)BandSelection.FCC)
                {
                    rxp.BandSelection = BandSelection.FCC;
                }
                // ROBO and the block level interleaver are always sent as ON; no control in the
                // dialog sets them.
                rxp.ROBO = ROBO.ON;
                rxp.BLI = BlockLevelInterLeaver.ON;
                // Gain index 0 to 7 maps straight onto RX_GAIN. With AGC on, the index was pinned
                // to 0.
                rxp.Gain = (RX_GAIN)comboBox_GainValue.SelectedIndex;
                // The TX combo is read here; the two mask combos are kept on the same index by
                // comboBox_Mask_SelectedIndexChanged, so both name the same mask.
                LocalToneMask mask = comboBox_TX_Mask.SelectedItem as LocalToneMask;
                rxp.ToneMask = mask.Mask;
            }

            if (checkBox_Set_TX_Test_Parameters.Checked == true)
            {
                txtp = new Set_G3_PHY_TX_Test_Parameters();
                TX_TestControl.SetMessageData(txtp);
            }

            if (checkBox_Set_RX_Test_Parameters.Checked == true)
            {
                rxtp = new Set_G3_PHY_RX_Test_Parameters();
                RX_TestControl.SetParameters(rxtp);
            }

            if (txp != null || txtp != null || rxp != null || rxtp != null)
            {
                for (int i = 0; i < _VccList.Count; i++)
                {
                    VComControl vcc = _VccList[i];
                    // Each lambda needs its own copy of the index. Capturing the loop variable
                    // itself would let a thread that starts late see a later value of i.
                    int temp = i;
                    Thread thread = new Thread(() => SetParameters(temp, txp, txtp, rxp, rxtp));
                    thread.Name = string.Format("{0} - Set PHY Paramters Thread", vcc.Name);
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
        }

        private void Sweep_MCS_Changed(bool sweep_MCS_Status)
        {
            // While the TX test control sweeps MCS, the modulation is not taken from this combo,
            // so the combo is locked.
            comboBox_Modulation.Enabled = !sweep_MCS_Status;
        }

        /// <summary>
        /// Only one test control can be in test mode: entering TX test mode clears RX test mode and
        /// unticks TMR. Leaving it restores TMR from the Tag that holds the device value; with no
        /// Tag yet it stores false there. Both pattern handlers then re-run to update the controls
        /// they lock.
        /// </summary>
        private void TX_TestModeChanged(bool txTestMode)
        {
            if (txTestMode)
            {
                RX_TestControl.TestMode = false;
                checkBox_TMR.Checked = false;

                // A zero or empty field gets a working default before the test starts: 1000 for
                // the inter-PPDU time and for the count, and 100 for the PPDU length.
                uint value = base.ParseTextBox(TX_TestControl.textBox_Inter_PPDU_Time);
                if (value == 0)
                {
                    TX_TestControl.textBox_Inter_PPDU_Time.Text = "1000"; //1 Second
                }
                value = base.ParseTextBox(TX_TestControl.textBox_Number_of_PPDU);
                if (value == 0)
                {
                    TX_TestControl.textBox_Number_of_PPDU.Text = "1000";
                }
                value = base.ParseTextBox(TX_TestControl.textBox_PPDU_Length);
                if (value == 0)
                {
                    TX_TestControl.textBox_PPDU_Length.Text = "100";
                }
            }
            else
            {
                if (checkBox_TMR.Tag != null)
                {
                    checkBox_TMR.Checked = (bool)checkBox_TMR.Tag;
                }
                else
                {
                    checkBox_TMR.Tag = txTestMode;
                }
            }

            TX_ComboBox_DataPattern_SelectedIndexChanged(TX_TestControl.comboBox_DataPattern, null);
            RX_ComboBox_DataPattern_SelectedIndexChanged(RX_TestControl.comboBox_Receive_Data_Pattern, null);

        }

        /// <summary>
        /// Mirror of TX_TestModeChanged: entering RX test mode clears TX test mode and unticks TMR,
        /// but no TX fields are defaulted.
        /// </summary>
        private void RX_TestModeChanged(bool rxTestMode)
        {
            if (rxTestMode)
            {
                TX_TestControl.TestMode = false;
                checkBox_TMR.Checked = false;
            }
            else
            {
                if (checkBox_TMR.Tag != null)
                {
                    checkBox_TMR.Checked = (bool)checkBox_TMR.Tag;
                }
                else
                {
                    checkBox_TMR.Tag = rxTestMode;
                }
            }

            TX_ComboBox_DataPattern_SelectedIndexChanged(TX_TestControl.comboBox_DataPattern, null);
            RX_ComboBox_DataPattern_SelectedIndexChanged(RX_TestControl.comboBox_Receive_Data_Pattern, null);

        }

        /// <summary>
        /// The coherent boxes mirror each other. The second handler writes back the same value,
        /// which raises no further event, so the pair settles after one step.
        /// </summary>
        private void checkBox_RX_CoherentModulation_CheckedChanged(object sender, EventArgs e)
        {
            checkBox_TX_CoherentModulation.Checked = checkBox_RX_CoherentModulation.Checked;
        }

        private void checkBox_TX_CoherentModulation_CheckedChanged(object sender, EventArgs e)
        {
            checkBox_RX_CoherentModulation.Checked = checkBox_TX_CoherentModulation.Checked;
        }

        /// <summary>
        /// Shared by both band combos. It mirrors the index, sets FCC mode for index 1, and
        /// rebuilds the mask lists for the band. For example, choosing FCC passes "fcc" with
        /// Cenelec_FCC_Band true, so entries whose band is fcc are kept, including names that
        /// contain "fcc".
        /// </summary>
        private void comboBox_Band_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            comboBox_TX_Band.SelectedIndex = comboBox.SelectedIndex;
            comboBox_RX_Band.SelectedIndex = comboBox.SelectedIndex;

            // Taken before SetToneMaskList clears the list and resets its selection.
            int tonemaskIndex = comboBox_TX_Mask.SelectedIndex;

            Cenelec_FCC_Band = false;
            string band = "Cenelec";

            if (comboBox.SelectedIndex == 1)
            {
                Cenelec_FCC_Band = true;
                band = "fcc";
            }
            SetToneMaskList(band);
            if (tonemaskIndex > comboBox_TX_Mask.Items.Count && comboBox_TX_Mask.Items.Count > 0)
            {
                comboBox_TX_Mask.SelectedIndex = 0;
                comboBox_RX_Mask.SelectedIndex = 0;
            }
        }

        //If modulation is Coherent
        //Activate CoherentModulation for Transmit and Receive parameter
        //Else
        //Deactivate CoherentModulation for Transmit and Receive parameter
        private void comboBox_Modulation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No selection gives index -1, which matches neither BPSK nor QPSK and so takes the
            // else branch.
            G3_Modulation selected = (G3_Modulation) comboBox_Modulation.SelectedIndex;
            if (selected == G3_Modulation.BPSK ||
                selected == G3_Modulation.QPSK)
            {
                checkBox_TX_CoherentModulation.Visible = true;
                checkBox_RX_CoherentModulation.Visible = true;
            }
            else
            {
                // The "coh" command line option keeps the coherent boxes available for every
                // modulation.
                if (_CLA.Exists("coh"))
                {
                    checkBox_TX_CoherentModulation.Visible = true;
                    checkBox_RX_CoherentModulation.Visible = true;
                }
                else
                {
                    // Unticking them as well as hiding them means SetParameters sends coherent
                    // modulation as off.
                    checkBox_TX_CoherentModulation.Visible = false;
                    checkBox_RX_CoherentModulation.Visible = false;
                    checkBox_TX_CoherentModulation.Checked = false;
                    checkBox_RX_CoherentModulation.Checked = false;
                }
            }
        }

        #region GUI Group Enable/Disable
        /// <summary>
        /// Enables or disables every transmit control along with its checkbox. The group box itself
        /// stays enabled, so the checkbox inside it can still be ticked again.
        /// </summary>
        private void checkBox_Set_TX_Parameters_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            label_Modulation.Enabled = checkBox.Checked;
            label_Level.Enabled = checkBox.Checked;
            label_TX_Band.Enabled = checkBox.Checked;
            label_Mask.Enabled = checkBox.Checked;
            comboBox_Modulation.Enabled = checkBox.Checked;
            comboBox_Level.Enabled = checkBox.Checked;
            comboBox_TX_Band.Enabled = checkBox.Checked;
            comboBox_TX_Mask.Enabled = checkBox.Checked;
            checkBox_TMR.Enabled = checkBox.Checked;
            checkBox_TX_CoherentModulation.Enabled = checkBox.Checked;
        }

        private void checkBox_Set_TX_Test_Parameters_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            // The checkbox is a child of the form placed over the test control, not a child of the
            // control, so disabling the control leaves the checkbox usable.
            TX_TestControl.Enabled = checkBox.Checked;
        }

        private void checkBox_Set_RX_Parameters_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            // Enables the gain combo according to this checkbox alone, whatever checkBox_AGC
            // currently shows.
            checkBox_AGC.Enabled = checkBox.Checked;
            checkBox_RX_CoherentModulation.Enabled = checkBox.Checked;
            label_GainValue.Enabled = checkBox.Checked;
            label_RX_BAND.Enabled = checkBox.Checked;
            label_RX_Mask.Enabled = checkBox.Checked;
            comboBox_GainValue.Enabled = checkBox.Checked;
            comboBox_RX_Band.Enabled = checkBox.Checked;
            comboBox_RX_Mask.Enabled = checkBox.Checked;
        }

        private void checkBox_Set_RX_Test_Parameters_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;

            // As with the TX test checkbox, this checkbox sits on the form, so it stays usable
            // while the RX test control is disabled.
            RX_TestControl.Enabled = checkBox.Checked;
        }
        #endregion
    }
}
