/*
 * Builds a dialog that reads the device's transmit and receive PHY settings, shows them, and sends
 * back only the groups the user changed. A background thread requests the settings whenever the
 * form becomes visible or Refresh is pressed, and UpdateData moves onto the UI thread to fill the
 * controls. Each value read is also stored in its control's Tag, which becomes the baseline that
 * GroupDataChanged compares against to turn the Apply button on or off. The tone mask list comes
 * from an XML file filtered by firmware range and build mode, with a built-in list used if loading
 * fails. The data-pattern choices in the TX and RX test controls can lock the mask, modulation and
 * tone map to fixed test presets.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using Basic = System_GUI.Basic;

using System.Xml;
using System.Xml.XPath;

namespace User_Scripts
{
    public partial class G3_PHY_Parameters_Dialog
        : ApplicationForm
    {
        /// <summary>
        /// This class holds a named tone mask and its tone map.
        /// </summary>
        private class LocalToneMask
        {
            /// <summary>
            /// Fills the mask from fourteen separate bytes, but copies only as many as the default
            /// ToneMask length holds: the first ten always, bytes 10 and 11 only if Length is over
            /// 10, bytes 12 and 13 only if it is over 12. For example, with a length of 12 the
            /// values passed as x12 and x13 are dropped.
            /// </summary>
            public LocalToneMask(string name, byte x00, byte x01, byte x02, byte x03, byte x04, byte x05, byte x06, byte x07, byte x08, byte x09, byte x10, byte x11, byte x12, byte x13, string toneMap)
            {
                Name = name;
                ToneMap = toneMap;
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
                // Each guard adds a pair of bytes, so the supported lengths are 10, 12 or 14.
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
            /// Used by SetToneMaskList for entries read from the XML file. A byte array of any
            /// length other than 10, 12 or 14 leaves Mask null.
            /// </summary>
            public LocalToneMask(string name, ByteArray byteArray, string toneMap)
            {
                Name = name;
                Mask = null;
                ToneMap = toneMap;
                if (byteArray.Length == 10 || byteArray.Length == 12 || byteArray.Length == 14)
                {
                    Mask = new ToneMask((byte[])byteArray);
                }
            }

            public LocalToneMask(XmlNode node)
            {
            }
            /// <summary>
            /// The combo boxes display this text, and SelectToneMask matches against it, so the
            /// name is both the label and the search key.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
            /// <summary>
            /// Name of the tone mask.
            /// </summary>
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }
            /// <summary>
            /// Instance of a tone mask object.
            /// </summary>
            public ToneMask Mask
            {
                get { return _mask; }
                set { _mask = value; }
            }
            /// <summary>
            /// Tone map string that belongs to the tone mask.
            /// </summary>
            public string ToneMap
            {
                get { return _tonemap; }
                set { _tonemap = value; }
            }
            private string _name;
            private ToneMask _mask;
            private string _tonemap;
        }
        public G3_PHY_Parameters_Dialog()
        {
            // The designer controls must exist before the lines below fill and wire them.
            InitializeComponent();
            // Items get tags 1 to 7 at indexes 0 to 6. The data-pattern handlers key on
            // SelectedIndex, so indexes 2 to 6, the five IOT entries, are the ones that trigger
            // presets; inserting or reordering items here shifts which preset each entry gets.
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Static", 1));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Ramp Data", 2));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC1", 3));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC2", 4));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC3", 5));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC4", 6));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC5", 7));
            // The receive list repeats the transmit list in the same order so both handlers can
            // use the same index values.
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Static", 1));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Ramp Data", 2));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC1", 3));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC2", 4));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC3", 5));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC4", 6));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC5", 7));
            // The tone map box is shown but locked; its text is filled from the selected tone mask
            // or a test preset, and only test mode re-enables it.
            TX_TestControl.label_ToneMap.Visible = true;
            TX_TestControl.label_ToneMap.Enabled = false;
            TX_TestControl.textBox_ToneMap.Visible = true;
            TX_TestControl.textBox_ToneMap.Enabled = false;
            // Zero-crossing options are hidden, and the delay is set to "0" so any value later
            // read from the box is zero.
            TX_TestControl.checkBox_ZeroCrossing.Visible = false;
            TX_TestControl.checkBox_ZeroCrossing.Checked = false;
            TX_TestControl.label_ZeroCrossingDelay.Visible = false;
            TX_TestControl.textBox_ZeroCrossingDelay.Visible = false; 
            TX_TestControl.textBox_ZeroCrossingDelay.Text = "0";
            // Called after the visibility settings above, with this form passed in.
            TX_TestControl.SetFieldVisibility(this);
            RX_TestControl.SetFieldVisibility(this);
            
            // hide/show coherent modulation
            CommandLineArguments cla = new CommandLineArguments();
            // The coherent modulation boxes appear only when the "coh" argument is on the command
            // line; UpdateData forces both to false while they are hidden.
            if (cla.Exists("coh"))
            {
                checkBox_TX_CoherentModulation.Visible = true;
                checkBox_RX_CoherentModulation.Visible = true;
            }
            else
            {
                checkBox_TX_CoherentModulation.Visible = false;
                checkBox_RX_CoherentModulation.Visible = false; 
            }
            // change the title for flex builds
            if (System_Information.DeviceType == DeviceType.Flex)
            {
                Text = "FLEX OFDM PHY Parameters";
            }

            // The serial port name is appended after any Flex title change, so the title reads,
            // for example, "G3 PHY Parameters - COM3".
            Text = Text + string.Format(" - {0}", Basic.BasicForm._currentSerialPort.PortName);
            
            // The mask lists must be filled before UpdateData, which picks a mask by comparing
            // bytes against these items.
            SetToneMaskList();

            // SetParameters casts the selected index straight to ModulationType, so the position
            // of each name here must equal its numeric value.
            AddComboItems(comboBox_Modulation, typeof(G3_Modulation));
            // Adds 33 entries, 0 through 32, so an entry's index equals its level and
            // SetParameters can cast SelectedIndex directly to TransmitLevelDB.
            for (int i = 0; i <= 32; i++)
            {
                comboBox_Level.Items.Add(i);
            }

            // set up all the event handlers for the user data changed event
            foreach (Control c in Controls)
            {
                // Only direct children of the two group boxes are wired here; the TX and RX test
                // controls are not group boxes and report changes through their own
                // DataChangedEvent, subscribed below.
                if (c is GroupBox)
                {
                    foreach (Control cc in c.Controls)
                    {
                        if (cc is TextBox)
                        {
                            TextBox tb = cc as TextBox;
                            tb.TextChanged += new EventHandler(DataChanged);
                            ValidateNumericTextBox(tb, true);
                        }
                        else if (cc is ComboBox)
                        {
                            ComboBox cb = cc as ComboBox;
                            cb.SelectedIndexChanged += new EventHandler(DataChanged);
                        }
                        else if (cc is CheckBox)
                        {
                            CheckBox cb = cc as CheckBox;
                            cb.CheckedChanged += new EventHandler(DataChanged);
                        }
                    }
                }
            }
            // Both mask combos share one handler that keeps them on the same index; each is
            // subscribed after DataChanged, so the Apply check runs first.
            comboBox_TX_Mask.SelectedIndexChanged += new EventHandler(comboBox_Mask_SelectedIndexChanged); 
            comboBox_RX_Mask.SelectedIndexChanged += new EventHandler(comboBox_Mask_SelectedIndexChanged);
            // The test controls raise their own events; the two test-mode handlers below keep TX
            // and RX test mode from being on at the same time.
            TX_TestControl.TX_TestModeChanged += new TX_TestParametersControl.ControlEventStatusChanged(TX_TestModeChanged);
            TX_TestControl.Sweep_MCS_Changed += new TX_TestParametersControl.ControlEventStatusChanged(Sweep_MCS_Changed); 
            // Changes inside either test control also feed the same DataChanged check that drives
            // the Apply button.
            TX_TestControl.DataChangedEvent += new EventHandler(DataChanged);
            TX_TestControl.comboBox_DataPattern.SelectedIndexChanged += new EventHandler(TX_ComboBox_DataPattern_SelectedIndexChanged);
            RX_TestControl.comboBox_Receive_Data_Pattern.SelectedIndexChanged += new EventHandler(RX_ComboBox_DataPattern_SelectedIndexChanged);
            RX_TestControl.RX_TestModeChanged += new RX_TestParametersControl.ControlEventStatusChanged(RX_TestModeChanged);
            RX_TestControl.DataChangedEvent    += new EventHandler(DataChanged);
            // This box now has two handlers: DataChanged from the loop above, and this one that
            // enables or disables the gain controls.
            checkBox_AGC.CheckedChanged += new EventHandler(checkBox_AGC_CheckedChanged);
            // Every time the form is shown, a fresh read of the device settings starts.
            VisibleChanged += new EventHandler(G3_PHY_Parameters_Dialog_VisibleChanged);
        }
        /// <summary>
        /// This function loads the tone masks from the xml file.
        /// </summary>
        private void SetToneMaskList()
        {
            // Stays null until either the parsed list or the default list is assigned, and one of
            // the two always is.
            LocalToneMask[] maskList = null;
            List<LocalToneMask> list = new List<LocalToneMask>();

            XmlDocument doc = new XmlDocument();
            try
            {
                // Any failure from here on, including a missing file, a missing child node, or one
                // of the XmlExceptions thrown below, drops the whole list read so far and falls
                // back to the built-in masks. A file that loads but has no matching entries gives
                // an empty list instead.
                doc.Load("AvailableToneMask.xml");
                XmlNodeList nodeList = doc.SelectNodes("//tonemask");
                // Firmware at or above 0x05000000 uses 14-byte masks, older firmware 12-byte
                // masks; every entry in the file must carry exactly this many values.
                int maskLength = 12;
                if (BaseMessage.FirmwareVersion >= 0x05000000)
                {
                    maskLength = 14;
                }

                for (int maskInx = 0; maskInx < nodeList.Count; maskInx++)
                {
                    XmlNode node = nodeList[maskInx];

                    bool add = false;
                    // check the [legacy] firmware range.
                    XmlNode startVersion = node.SelectSingleNode("start_version");
                    XmlNode endVersion = node.SelectSingleNode("end_version");
                    // An entry missing either version bound is accepted for any firmware.
                    if (startVersion == null || endVersion == null)
                    {
                        add = true;
                    }
                    else
                    {
                        uint startValue = ParseString(startVersion.InnerText);
                        uint endValue = ParseString(endVersion.InnerText);
                        // The range is inclusive at both ends.
                        if (BaseMessage.FirmwareVersion >= startValue &&
                            BaseMessage.FirmwareVersion <= endValue)
                        {
                            add = true;
                        }
                    }

                    // now check the mode, release or debug
                    if (add)
                    {
                        // The version check only makes an entry eligible; the mode check below
                        // decides again from false.
                        add = false;
                        // The mode text is lower-cased first, so "All", "DEBUG" or "Release" also
                        // match. Any other text excludes the entry.
                        XmlNode mode = node.SelectSingleNode("mode");
                        if (mode != null)
                        {
                            string modeString = mode.InnerText.ToLower();
                            if (modeString.CompareTo("all") == 0)
                            {
                                add = true;
                            }
                            else if (Basic.IsDebugBuild && modeString.CompareTo("debug") == 0)
                            {
                                add = true;
                            }
                            else if (!Basic.IsDebugBuild && modeString.CompareTo("release") == 0)
                            {
                                add = true;
                            }
                        }
                        else if (mode == null && Basic.IsDebugBuild)
                        {
                            // assume the mode is debug if the mode tag does not exsist
                            add = true;
                        }
                    }

                    // A kept entry must have a non-empty name, exactly maskLength comma-separated
                    // values and a non-empty map; if any of these is missing the exception goes to
                    // the catch, which drops the whole file.
                    if (add)
                    {
                        string name = node.SelectSingleNode("name").InnerText;
                        if (name == null || name.Length == 0)
                        {
                            throw new XmlException("Bad tone mask name in AvailableToneMask.xml");
                        }
                        // Sized to the firmware's mask length, which is also the length checked
                        // against the split values below.
                        ByteArray mask = new ByteArray(maskLength);
                        string strMask = node.SelectSingleNode("mask").InnerText;
                        // For example, with maskLength 12 a mask string with 11 or 13
                        // comma-separated values is rejected.
                        string[] strAx = strMask.Split(new char[] { ',' });
                        if (strAx.Length != maskLength)
                        {
                            throw new XmlException("Bad tone mask in AvailableToneMask.xml: " + Name);
                        }
                        string toneMap = node.SelectSingleNode("map").InnerText;
                        if (toneMap == null || toneMap.Length == 0)
                        {
                            throw new XmlException("Bad tone mask Map in AvailableToneMask.xml: " + Name);
                        }

                        for (int i = 0; i < strAx.Length; i++)
                        {
                            // The cast keeps only the low eight bits of each parsed value.
                            mask.Data[i] = (byte)ParseString(strAx[i]);
                        }
                        list.Add(new LocalToneMask(name, mask, toneMap));
                    }
                }
                // Only replaces the null value once every node has been read without an exception.
                maskList = list.ToArray();

            }
            catch (Exception)
            {
                //default tone mask
                maskList = new LocalToneMask[] { 
                    new LocalToneMask("Cenelec A 36", 0x17, 0x24, 0xff, 0xff, 0xff, 0xff, 0x0f, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, "0x0000003F"),
                    new LocalToneMask("Cenelec A 25", 0x17, 0x24, 0xff, 0xff, 0x00, 0xf8, 0x0f, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, "0x0000003F"),
                    new LocalToneMask("Cenelec B", 0x3f, 0x10, 0xff, 0xff, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, "0x00000007"),
                    new LocalToneMask("Cenelec BC", 0x3f, 0x1a, 0xff, 0xff, 0xff, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, "0x0000001F"),
                    new LocalToneMask("Cenelec BCD", 0x3f, 0x20, 0xff, 0xff, 0xff, 0xff, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, "0x0000003F")
                };
            }

            // Both lists hold the same array, so index i names the same mask in each;
            // SelectToneMask and the mask handler rely on this to set both to one index.
            comboBox_TX_Mask.Items.Clear();
            comboBox_RX_Mask.Items.Clear();

            // The same LocalToneMask objects go into both combos, so the same item reference sits
            // at each index.
            comboBox_TX_Mask.Items.AddRange(maskList);
            comboBox_RX_Mask.Items.AddRange(maskList);
        }
        /// <summary>
        /// This function processes the index changed event for the data pattern combo box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TX_ComboBox_DataPattern_SelectedIndexChanged(object sender, EventArgs e)
        {           
            // Indexes 2 to 6 are the five IOT entries added in the constructor. Each preset
            // selects a mask and modulation (locking those combos), fixes the PPDU length and tone
            // map text, and sets the inter-PPDU time to 10.
            if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 2)   //-- Change the tone mask and modulation to support this test
            {
                SelectToneMask("A 36");
                SelectModulation("robo");
                TX_TestControl.textBox_PPDU_Length.Text = "48";              
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";      
                TX_TestControl.textBox_ToneMap.Text = "0x00000035";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }                
            else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 3)   //-- Change the tone mask and modulation to support this test
            {
                SelectToneMask("A 36"); 
                SelectModulation("robo");
                TX_TestControl.textBox_PPDU_Length.Text = "133";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";      
                TX_TestControl.textBox_ToneMap.Text = "0x0000003F";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 4)   //-- Change the tone mask and modulation to support this test
            {
                SelectToneMask("A 36"); 
                SelectModulation("bpsk");
                TX_TestControl.textBox_PPDU_Length.Text = "73"; 
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";      
                TX_TestControl.textBox_ToneMap.Text = "0x0000003A";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 5)   //-- Change the tone mask and modulation to support this test
            {
                SelectToneMask("A 36"); 
                SelectModulation("qpsk");
                TX_TestControl.textBox_PPDU_Length.Text = "37";   
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";      
                TX_TestControl.textBox_ToneMap.Text = "0x0000001F";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 6)   //-- Change the tone mask and modulation to support this test
            {
                SelectToneMask("A 25");       
                SelectModulation("8psk");
                TX_TestControl.textBox_PPDU_Length.Text = "37";   
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";      
                TX_TestControl.textBox_ToneMap.Text = "0x0000003D";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else
            {
                // Any other pattern, such as Static (index 0) or Ramp Data (index 1), unlocks the
                // combos a preset may have locked.
                comboBox_TX_Mask.Enabled = true;
                comboBox_RX_Mask.Enabled = true;
                comboBox_Modulation.Enabled = true;
                // The length and tone map boxes are editable only while the TX test control is in
                // test mode.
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
        /// This function processes the index changed event for the data pattern combo box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RX_ComboBox_DataPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Uses the same five presets as the transmit handler, but writes them into the TX test
            // control's boxes and leaves the inter-PPDU time as it is.
            if (RX_TestControl.comboBox_Receive_Data_Pattern.SelectedIndex == 2)   //-- Change the tone mask and modulation to support this test
            {
                SelectToneMask("A 36"); 
                SelectModulation("robo");
                TX_TestControl.textBox_PPDU_Length.Text = "48";              
                TX_TestControl.textBox_PPDU_Length.Enabled = false;       
                TX_TestControl.textBox_ToneMap.Text = "0x00000035";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (RX_TestControl.comboBox_Receive_Data_Pattern.SelectedIndex == 3)   //-- Change the tone mask and modulation to support this test
            {
                SelectToneMask("A 36"); 
                SelectModulation("robo"); 
                TX_TestControl.textBox_PPDU_Length.Text = "133";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;     
                TX_TestControl.textBox_ToneMap.Text = "0x0000003F";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (RX_TestControl.comboBox_Receive_Data_Pattern.SelectedIndex == 4)   //-- Change the tone mask and modulation to support this test
            {
                SelectToneMask("A 36");
                SelectModulation("bpsk");
                TX_TestControl.textBox_PPDU_Length.Text = "73";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;   
                TX_TestControl.textBox_ToneMap.Text = "0x0000003A";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (RX_TestControl.comboBox_Receive_Data_Pattern.SelectedIndex == 5)   //-- Change the tone mask and modulation to support this test
            {
                SelectToneMask("A 36"); 
                SelectModulation("qpsk");
                TX_TestControl.textBox_PPDU_Length.Text = "37";   
                TX_TestControl.textBox_PPDU_Length.Enabled = false;    
                TX_TestControl.textBox_ToneMap.Text = "0x0000001F";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (RX_TestControl.comboBox_Receive_Data_Pattern.SelectedIndex == 6)   //-- Change the tone mask and modulation to support this test
            {
                SelectToneMask("A 25"); 
                SelectModulation("8psk");
                TX_TestControl.textBox_PPDU_Length.Text = "37";   
                TX_TestControl.textBox_PPDU_Length.Enabled = false;     
                TX_TestControl.textBox_ToneMap.Text = "0x0000003D";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else
            {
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
        /// This function selects the needed tone mask for the given test.
        /// </summary>
        /// <param name="mask"></param>
        private void SelectToneMask(string mask)
        {            
            // Searches the TX list only; the found index is also used for the RX list, which holds
            // the same items in the same order.
            for (int i = 0; i < comboBox_TX_Mask.Items.Count; i++)
            {
                string maskString = comboBox_TX_Mask.Items[i].ToString();
                // A case-insensitive substring match on the item name; the first item that
                // contains the text wins. With the built-in list, "A 36" matches "Cenelec A 36" at
                // index 0 and "A 25" matches index 1. With no match, nothing is selected or
                // locked.
                if (maskString.ToLower().Contains(mask.ToLower()))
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
        /// This function selects the needed modulation type for the given test.
        /// </summary>
        /// <param name="modulation"></param>
        private void SelectModulation(string modulation)
        {         
            // Matches the formatted enum names added by AddComboItems, case-insensitively and by
            // substring, taking the first hit; if none contains the text, the selection and the
            // combo's enabled state are left alone.
            for (int i = 0; i < comboBox_Modulation.Items.Count; i++)
            {
                string modulationString = comboBox_Modulation.Items[i].ToString();
                if (modulationString.ToLower().Contains(modulation.ToLower()))
                {
                    comboBox_Modulation.SelectedIndex = i;
                    comboBox_Modulation.Enabled = false;
                    break;
                }
            }
        }
        /// <summary>
        /// This function changes the gain control visibility when the AGC check box status is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void checkBox_AGC_CheckedChanged(object sender, EventArgs e)
        {
            // Automatic gain control on means the manual gain is not used, so the combo is locked
            // and reset to its first entry.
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
                // Turning AGC off restores the gain last read from the device, not the value shown
                // before AGC was turned on.
                comboBox_GainValue.SelectedIndex = _Gain;
            }
        }
        /// <summary>
        /// This function changes the tone map control visibility when the tone mask status is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void comboBox_Mask_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also called directly from UpdateData with comboBox_TX_Mask as the sender, to fill
            // the tone map text after a read.
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                int index = cb.SelectedIndex;
                // Setting one combo to the index it already has does not raise the event again, so
                // the two handlers stop after one round of updates.
                comboBox_TX_Mask.SelectedIndex = index;
                comboBox_RX_Mask.SelectedIndex = index;
                // Both combos hold the same item objects, so reading from the sender gives the
                // same tone map as reading from the other list.
                LocalToneMask mask = cb.Items[index] as LocalToneMask;
                TX_TestControl.textBox_ToneMap.Text = mask.ToneMap;
            }
        }
        /// <summary>
        /// This function fires when the dialog becomes visible.  It updates the data on the form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void G3_PHY_Parameters_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            // The handler also runs when the form is hidden, so the device is read only when it
            // becomes visible.
            if (Visible)
            {
                Form f = sender as Form;
                if (f != null && f.Visible)
                {
                    // The read runs on a background thread because UpdateDialog blocks while it
                    // waits for the device's reply; IsBackground keeps the thread from holding the
                    // process open.
                    new System.Threading.Thread(() => UpdateDialog()) { Name = "Update G3 PHY Parameters Thread", IsBackground = true }.Start();
                }

            }
        }
        /// <summary>
        /// This function requests the data needed to update the dialog and then updates is.
        /// </summary>
        private void UpdateDialog()
        {
            try
            {
                // Runs on the worker thread: the request goes to the send queue, the wait matches
                // the reply by request Id and PHY_Parameters type from the PLC host, and the
                // result goes to UpdateData, which moves onto the UI thread.
                Request_PHY_Parameters request = new Request_PHY_Parameters();

                Basic.BasicForm._sendQueue.QueueMessage(request);
                iBaseMessage msg = Basic.BasicForm.WaitForResponse(request.Id, typeof(PHY_Parameters), Origin.PlcHost);
                UpdateData(msg);
            }
            catch (MessageTimeOutException)
            {
                // Only a timeout is caught here; the controls then keep their earlier values.
                ShowMessage("Unable to retrieve PHY parameters from the device.", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Invokes Required method to update the dialog controls.
        /// </summary>
        /// <param name="msg"></param>
        private delegate void UpdateDataDelegate(iBaseMessage msg);
        /// <summary>
        /// This function updates all the controls on the dialog
        /// </summary>
        /// <param name="msg"></param>
        private void UpdateData(iBaseMessage msg)
        {
            try
            {
                // When called from the worker thread, the same method is re-run on the UI thread
                // through Invoke, which blocks the worker until the update finishes.
                if (InvokeRequired)
                {
                    Invoke(new UpdateDataDelegate(UpdateData), msg);
                }
                else
                {
                    // Anything other than a PHY_Parameters message skips the field updates but
                    // still sets the group boxes' enabled state below.
                    PHY_Parameters phy = msg as PHY_Parameters;
                    if (phy != null)
                    {
                        // Each value is kept both in a field and in the control's Tag; the Tag is
                        // the baseline GroupDataChanged compares against, so a value set here does
                        // not count as a change.
                        _TX_Modulation = SetComboBox(comboBox_Modulation, (int)phy.Modulation);
                        comboBox_Modulation.Tag = _TX_Modulation;

                        _Level = SetComboBox(comboBox_Level, (int)phy.TransmitLevel);
                        comboBox_Level.Tag = _Level;

                        // The mask is chosen by comparing the device's bytes with each list item,
                        // and the returned index is the baseline; when nothing matches, the index
                        // equals the item count and no item is selected.
                        _TX_Mask = SetComboBox(comboBox_TX_Mask, phy.TX_ToneMask.ToneMaskArray); 
                        comboBox_TX_Mask.Tag = _TX_Mask;

                        // disable control if coherent modulation is not supported
                        if (checkBox_TX_CoherentModulation.Visible)
                        {
                            // Reads the TX coherent modulation bit from the flags only while the
                            // box is visible.
                            _TX_CoherentModulation = SetCheck(checkBox_TX_CoherentModulation, (uint)phy.Flags, (uint)PHY_TX_Flags.CoherentModulation);
                            checkBox_TX_CoherentModulation.Tag = _TX_CoherentModulation;
                        }
                        else
                        {
                            // While hidden, the box and its baseline are both forced to false, so
                            // SetParameters never sets the coherent flag.
                            checkBox_TX_CoherentModulation.Checked = _TX_CoherentModulation = false;
                            checkBox_TX_CoherentModulation.Tag = _TX_CoherentModulation;
                        }

                        // The TMR box reflects the TxTone bit of the flags, and its Tag is what
                        // the test-mode handlers restore when test mode is turned off.
                        _TMR = SetCheck(checkBox_TMR, (uint)phy.Flags, (uint)PHY_TX_Flags.TxTone);
                        checkBox_TMR.Tag = _TMR;

                        // Each test control fills its own fields from the same message.
                        TX_TestControl.UpdateData(phy);

                        _RX_Mask = SetComboBox(comboBox_RX_Mask, phy.RX_ToneMask.ToneMaskArray);
                        comboBox_RX_Mask.Tag = _RX_Mask;
                        
                        _AGC = SetCheck(checkBox_AGC, (uint)phy.Flags, (uint)PHY_RX_Flags.AGCOn);
                        checkBox_AGC.Tag = _AGC;
                        
                        _Gain = SetComboBox(comboBox_GainValue, (int)phy.GainValue);
                        comboBox_GainValue.Tag = _Gain;

                        // disable control if coherent modulation is not supported
                        if (checkBox_RX_CoherentModulation.Visible)
                        {
                            _RX_CoherentModulation = SetCheck(checkBox_RX_CoherentModulation, (uint)phy.Flags, (uint)PHY_RX_Flags.CoherentModulation);
                            checkBox_RX_CoherentModulation.Tag = _RX_CoherentModulation;
                        }
                        else
                        {
                            checkBox_RX_CoherentModulation.Checked = _RX_CoherentModulation = false;
                            checkBox_RX_CoherentModulation.Tag = _RX_CoherentModulation;
                        }

                        RX_TestControl.UpdateData(phy);

                        // A mask from the device that matched no list item leaves the index at -1;
                        // the first item is picked so the tone map text below has an item to read.
                        if (comboBox_TX_Mask.SelectedIndex == -1)
                        {
                            comboBox_TX_Mask.SelectedIndex = 0;
                        }
                        if (comboBox_RX_Mask.SelectedIndex == -1)
                        {
                            comboBox_RX_Mask.SelectedIndex = 0;
                        }
                        // Runs after every baseline is set, so Apply starts from the test
                        // control's NonContinuousTest result, not from a change check.
                        button_Apply.Enabled = TX_TestControl.NonContinuousTest();
                        // Copies the selected mask's tone map into the TX test control's text box
                        // and keeps both mask lists on one index.
                        comboBox_Mask_SelectedIndexChanged(comboBox_TX_Mask, null); 
                    }

                    // Disable the TX and RX parameters if any test mode is enabled (i.e test mode cannot be enabled from here)
                    if (TX_TestControl.TestMode || RX_TestControl.TestMode)
                    {
                        // While either test mode is active, both parameter groups are locked.
                        groupBox_Transmit.Enabled = false;
                        groupBox_ReceiveParameters.Enabled = false;
                    }
                    else
                    {
                        groupBox_Transmit.Enabled = true;
                        groupBox_ReceiveParameters.Enabled = true;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Sets up the comboBox for the tone mask and returns the search value.
        /// </summary>
        /// <param name="comboBox"></param>
        /// <param name="mask"></param>
        /// <returns></returns>
        private int SetComboBox(ComboBox comboBox, ByteArray mask)
        {
            // Tests each list item in turn and stops at the first match; if no item matches, index
            // ends equal to the item count.
            int index = 0;
            index = 0;
            for (; index < comboBox.Items.Count; index++)
            {
                // Reads the mask bytes of each item, which the combo must hold as LocalToneMask
                // objects.
                ByteArray b = (comboBox.Items[index] as LocalToneMask).Mask.ToneMaskArray;
                bool found = true;
                // Compares only as far as the shorter array; for example, a 14-byte device mask
                // and a 12-byte item match when their first 12 bytes are equal.
                for (int i = 0; i < b.Length && i < mask.Length; i++)
                {
                    if (b.Data[i] != mask.Data[i])
                    {
                        found = false;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
            // With no match, the mask's text is shown instead of an item.
            if (index >= comboBox.Items.Count)
            {
                comboBox.Text = mask.ToString();
            }
            else
            {
                comboBox.SelectedIndex = index;
            }
            // Returns the item count when no match was found; UpdateData stores that as the Tag
            // baseline.
            return index;
        }
        /// <summary>
        /// This function check to see if the data on the form has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataChanged(object sender, EventArgs e)
        {
            // Checks the TX group, the TX test control, the RX group and the RX test control in
            // that order and stops at the first change. GroupDataChanged also sets the Apply
            // button itself, but the branches here set it last.
            if (TX_DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else if( TX_TestControl.DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else if (RX_DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else if (RX_TestControl.DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else
            {
                // Reached only when no source reports a change.
                button_Apply.Enabled = false;
            }
        }
        /// <summary>
        /// This function check to see if the data in the TX group box has changed.
        /// </summary>
        /// <returns></returns>
        private bool TX_DataChanged()
        {
            // Also sets the Apply button as a side effect, through GroupDataChanged.
            return GroupDataChanged(groupBox_Transmit);
        }
        /// <summary>
        /// This function check to see if the data in the RX group box has changed.
        /// </summary>
        /// <returns></returns>
        private bool RX_DataChanged()
        {
            return GroupDataChanged(groupBox_ReceiveParameters);
        }
        /// <summary>
        /// This function checks to see if any data in the group box, passed in as a parameter, has changed.
        /// </summary>
        /// <param name="gb">A GroupBox object that contains controls whose data we want to monitor and check for changes.</param>
        /// <returns></returns>
        private delegate bool GroupDataChangedDelegate(GroupBox gb);
        /// <summary>
        /// This function checks to see if any data in the group box, passed in as a parameter, has changed.
        /// </summary>
        /// <param name="gb">A GroupBox object that contains controls whose data we want to monitor and check for changes.</param>
        /// <returns></returns>
        private bool GroupDataChanged(GroupBox gb)
        {
            // Only controls with a Tag are compared, so controls never filled by UpdateData cannot
            // mark the group changed.
            bool changed = false;
            // From a non-UI thread the check is posted with BeginInvoke and this call returns
            // false without waiting; the posted call sets the Apply button when it runs.
            if (InvokeRequired)
            {
                BeginInvoke(new GroupDataChangedDelegate(GroupDataChanged), gb);
            }
            else
            {
                // Stops at the first changed control, and the result is also written to the Apply
                // button.
                foreach (Control c in gb.Controls)
                {
                    if (c is TextBox && c.Tag != null)
                    {
                        TextBox tb = c as TextBox;
                        uint original = 0;
                        // A TextBox baseline may be a uint or a string; a string is parsed with
                        // ParseString before comparing to the box's current parsed value.
                        if (tb.Tag is uint)
                        {
                            original = (uint)tb.Tag;
                        }
                        else
                        {
                            original = ParseString((string)tb.Tag);
                        }
                        uint current = ParseTextBox(tb);
                        if (original != current)
                        {
                            changed = true;
                            break;
                        }
                    }
                    else if (c is CheckBox && c.Tag != null)
                    {
                        CheckBox cb = c as CheckBox;
                        // CheckBox baselines are the bools stored by UpdateData.
                        bool original = (bool)cb.Tag;
                        if (cb.Checked != original)
                        {
                            changed = true;
                            break;
                        }
                    }
                    else if (c is ComboBox && c.Tag != null)
                    {
                        ComboBox cb = c as ComboBox;
                        // ComboBox baselines are indexes, so picking another item and then the
                        // original one again counts as no change.
                        int original = (int)cb.Tag;
                        int current = cb.SelectedIndex;
                        if (original != current)
                        {
                            changed = true;
                            break;
                        }
                    }
                }
                // handle first in then set the button
                button_Apply.Enabled = changed;
            }
            // Callers such as SetParameters use the result to decide which messages to send.
            return changed;
        }
        /// <summary>
        /// This function adds the combo box items to the given control.
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="type"></param>
        private void AddComboItems(ComboBox cb, Type type)
        {
            // GetValues and GetNames both list the members ordered by value, so names[i] belongs
            // to values[i], and duplicate values are always next to each other.
            Array values = Enum.GetValues(type);
            Array names = Enum.GetNames(type);
            for (int i = 0; i < values.Length; i++)
            {
                // A value with several names is listed once, under its first name
                if (i > 0 && values.GetValue(i).Equals(values.GetValue(i - 1)))
                {
                    continue;
                }
                // Names are passed through Print.FormatCamelCase before they are shown;
                // SelectModulation searches these formatted names.
                cb.Items.Add(Print.FormatCamelCase(names.GetValue(i).ToString()));
            }
        }
        /// <summary>
        /// This function processes the refresh button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Refresh_Click(object sender, EventArgs e)
        {
            // Starts the same background read as showing the form, so the dialog and every
            // baseline are reloaded from the device.
            new System.Threading.Thread(() => UpdateDialog()) { Name = "Update G3 PHY Parameters Thread", IsBackground = true }.Start();
        }
        /// <summary>
        /// This function processes the apply button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Apply_Click(object sender, EventArgs e)
        {
            // Sends the changed groups without closing the dialog.
            SetParameters();
        }
        /// <summary>
        /// This function processes the cancel button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // DataChanged recomputes the Apply button first, so its enabled state reflects unsent
            // changes at the moment Cancel is pressed.
            bool exit = true;
            DataChanged(null, null);
            if (button_Apply.Enabled)
            {
                // Answering No keeps the dialog open with the changes still in place.
                DialogResult result = MessageBox.Show(this, "The PHY Parameters have been changed.\r\nAre you sure you want to exit?", "PHY Parameters Changed", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.No)
                {
                    exit = false;
                }
            }
            if (exit)
            {
                Close();
            }
        }
        /// <summary>
        /// This function processes the OK button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_OK_Click(object sender, EventArgs e)
        {
            // Changes are queued before the form closes.
            SetParameters();
            Close();
        }
        /// <summary>
        /// This function sets the parameters in the device. This updates the dialog because
        /// we request the settings we just decided to update.
        /// </summary>
        private void SetParameters()
        {
            // Set only by the two parameter messages; it decides whether the dialog re-reads the
            // device at the end.
            bool update = false;
            
            // A change in the TX test control alone also sends the plain TX parameters, so that
            // message is queued before the TX test mode message below.
            if (TX_DataChanged() || TX_TestControl.DataChanged())
            {
                update = true;

                PLC_Message_Library.Set_PHY_TX_Parameters tx_values = new PLC_Message_Library.Set_PHY_TX_Parameters();
                if (checkBox_TMR.Checked)
                {
                    tx_values.Flags |= PHY_TX_Flags.TxTone;
                }
                if (checkBox_TX_CoherentModulation.Checked)
                {
                    tx_values.Flags |= PHY_TX_Flags.CoherentModulation;
                }
                // The combo index is cast directly to the enum, so the combo's order must match
                // ModulationType.
                tx_values.Modulation        = (ModulationType)comboBox_Modulation.SelectedIndex;
                tx_values.TransmitLevel     = (TransmitLevelDB)comboBox_Level.SelectedIndex;
                // Uses the mask object of the selected list item, not the bytes last read from the
                // device.
                tx_values.ToneMask          = (comboBox_TX_Mask.SelectedItem as LocalToneMask).Mask;

                Basic.BasicForm._sendQueue.QueueMessage(tx_values);
            }

            // Mirrors the TX block: a change in the RX group or the RX test control sends the RX
            // parameters.
            if (RX_DataChanged() || RX_TestControl.DataChanged())
            {
                update = true;

                PLC_Message_Library.Set_PHY_RX_Parameters rx_values = new PLC_Message_Library.Set_PHY_RX_Parameters();                
                if (checkBox_AGC.Checked)
                {
                    rx_values.Flags |= PHY_RX_Flags.AGCOn;
                }
                if (checkBox_RX_CoherentModulation.Checked)
                {
                    rx_values.Flags |= PHY_RX_Flags.CoherentModulation;
                }
                // Default to swap, forward error correction 
                rx_values.Flags |= PHY_RX_Flags.FEC_On;
                // The two flags are added on every send, whatever the form shows.
                rx_values.Flags |= PHY_RX_Flags.Swap_On;
                // The gain combo's eight entries "0" to "7" sit at indexes 0 to 7, so the index is
                // the gain value.
                rx_values.Gain = (RX_GAIN)comboBox_GainValue.SelectedIndex;
                rx_values.ToneMask = (comboBox_RX_Mask.SelectedItem as LocalToneMask).Mask;

                Basic.BasicForm._sendQueue.QueueMessage(rx_values);
            }

            // Built from the same TX controls as the parameter message above, then completed with
            // the test fields by the TX test control before it is queued.
            if (TX_TestControl.DataChanged())
            {
                PLC_Message_Library.Set_PHY_TX_Test_Mode msg = new Set_PHY_TX_Test_Mode();
                if (checkBox_TMR.Checked)
                {
                    msg.Flags |= PHY_Flags.TxTone;
                }
                if (checkBox_TX_CoherentModulation.Checked)
                {
                    msg.Flags |= PHY_Flags.CoherentModulation;
                }
                msg.Modulation = (ModulationType)comboBox_Modulation.SelectedIndex;
                msg.TransmitLevel = (TransmitLevelDB)comboBox_Level.SelectedIndex;
                msg.Modulation = (ModulationType)comboBox_Modulation.SelectedIndex;
                msg.TransmitLevel = (TransmitLevelDB)comboBox_Level.SelectedIndex;
                msg.ToneMask = (comboBox_TX_Mask.SelectedItem as LocalToneMask).Mask;

                TX_TestControl.SetMessageData(msg);
 
                Basic.BasicForm._sendQueue.QueueMessage(msg);
                
                // Called after the message is queued, so the test control changes state only once
                // the send is pending.
                TX_TestControl.EnableTest();
            }

            if (RX_TestControl.DataChanged())
            {
                PLC_Message_Library.Set_PHY_RX_Test_Mode msg = new Set_PHY_RX_Test_Mode();
                // The RX test control fills its fields first; the flags, gain and mask from this
                // form are added after.
                RX_TestControl.SetParameters(msg);
                if (checkBox_AGC.Checked)
                {
                    msg.Flags |= PHY_RX_Flags.AGCOn;
                }
                if (checkBox_RX_CoherentModulation.Checked)
                {
                    msg.Flags |= PHY_RX_Flags.CoherentModulation;
                }
                msg.Gain = (RX_GAIN)comboBox_GainValue.SelectedIndex;
                msg.ToneMask = (comboBox_RX_Mask.SelectedItem as LocalToneMask).Mask;

                Basic.BasicForm._sendQueue.QueueMessage(msg);
                RX_TestControl.EnableTest();

            }

            // Only a parameter send triggers a re-read.
            if (update)
            {
                // Waits one second on the calling thread before the re-read so the device can
                // apply the new settings; then calls the visibility handler, which starts a read
                // only if the form is visible.
                System.Threading.Thread.Sleep(1000);
                G3_PHY_Parameters_Dialog_VisibleChanged(this, null);
            }
        }
        /// <summary>
        /// This function handles the changed event from the TX control.
        /// </summary>
        /// <param name="sweep_MCS_Status"></param>
        private void Sweep_MCS_Changed(bool sweep_MCS_Status)
        {
            // While the TX test control sweeps MCS, the modulation is not chosen by hand, so the
            // combo is locked.
            comboBox_Modulation.Enabled = !sweep_MCS_Status;
        }
        /// <summary>
        /// This function handles the changed event from the TX control.
        /// </summary>
        /// <param name="txTestMode"></param>
        private void TX_TestModeChanged(bool txTestMode)
        {
            // TX and RX test modes are exclusive: turning on TX test mode turns off RX test mode
            // and clears TMR.
            if (txTestMode)
            {
                RX_TestControl.TestMode = false;
                checkBox_TMR.Checked = false;
            }
            else
            {
                // Turning test mode off restores TMR to the value last read from the device.
                if (checkBox_TMR.Tag != null)
                {
                    checkBox_TMR.Checked = (bool)checkBox_TMR.Tag;
                }
                else
                {
                    // With no baseline read yet, false is stored so later change checks have a
                    // value to compare with.
                    checkBox_TMR.Tag = txTestMode;
                }
            }
        }
        /// <summary>
        /// This function handles the changed event from the RX control.
        /// </summary>
        /// <param name="rxTestMode"></param>
        private void RX_TestModeChanged(bool rxTestMode)
        {
            // Mirrors the TX handler: turning on RX test mode turns off TX test mode and clears
            // TMR.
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
        }
        /// <summary>
        /// This function handles the changed event for the RX coherent modulation check box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox_RX_CoherentModulation_CheckedChanged(object sender, EventArgs e)
        {
            // The two coherent boxes always follow each other; CheckedChanged fires only when the
            // value actually changes, so copying back stops after one round.
            checkBox_TX_CoherentModulation.Checked = checkBox_RX_CoherentModulation.Checked;
        }
        /// <summary>
        /// This function handles the changed event for the TX coherent modulation check box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox_TX_CoherentModulation_CheckedChanged(object sender, EventArgs e)
        {
            // The other half of the pair: a change here is copied to the RX box, whose handler
            // then finds nothing to change.
            checkBox_RX_CoherentModulation.Checked = checkBox_TX_CoherentModulation.Checked;
        }
    }
}
