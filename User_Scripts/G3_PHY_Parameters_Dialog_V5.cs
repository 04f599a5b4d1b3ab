/*
 * Reads and writes the G3 PHY transmit and receive parameters of a PLC device, plus the settings
 * of the two embedded test-parameter controls, by exchanging messages over the form's send queue.
 * Showing the dialog or pressing Refresh starts a background thread that requests four parameter
 * sets in turn. Each reply is marshalled onto the UI thread by UpdateData, which fills the
 * controls and stores each received value in the control's Tag as a baseline. Edits are compared
 * against those Tags to enable Apply; Apply or OK sends only the sets that differ, then re-reads
 * them after a pause. Tone mask choices are loaded from AvailableToneMask.xml, filtered by
 * firmware version, build mode and band, with a built-in Cenelec list as a fallback.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;

using ApplicationSuiteLibrary;
using static System_GUI.Basic;
using static System_GUI.Basic.BasicForm;
using PLC_Message_Library;
using PLC_Host_Message_Library;

namespace User_Scripts
{
    //---------------------------------------------------------------------------------
    public partial class G3_PHY_Parameters_Dialog_V5 : ApplicationForm
    {
        /// <summary>
        /// Used with BeginInvoke so that UpdateData can re-post itself onto the UI thread when a
        /// reply arrives on the background update thread.
        /// </summary>
        delegate void UpdateDataDelegate(iBaseMessage msg);
        /// <summary>
        /// Lets GroupDataChanged post itself to the UI thread in the same way as UpdateData when it
        /// is called off that thread.
        /// </summary>
        delegate bool GroupDataChangedDelegate(GroupBox gb);

        #region Properties
        /// <summary>
        /// Last values received from the device for each transmit control. Each is the index
        /// returned by SetComboBox, or the bool written into a checkbox, and the same value is
        /// stored in that control's Tag as the change-detection baseline.
        /// </summary>
        int _TX_Modulation;
        int _Level;
        int _TX_Mask;
        bool _TMR;
        bool _TX_CoherentModulation;
        int _TX_Band;
        /// <summary>
        /// Shared between the band handler and SetToneMaskList. While it is false, any tone mask
        /// whose name contains "fcc" is skipped when the list is built, so it must be set before
        /// the list is rebuilt.
        /// </summary>
        bool Cenelec_FCC_Band;

        bool _AGC;
        /// <summary>
        /// Gain index last received from the device. The AGC handler reads it back to restore the
        /// gain selection when AGC is turned off; until the first reply arrives it is 0.
        /// </summary>
        int _Gain;
        int _RX_Mask;
        int _RX_Band;
        bool _RX_CoherentModulation;
        /// <summary>
        /// Only queried for the "coh" switch, which keeps the coherent-modulation checkboxes
        /// visible whatever modulation is selected.
        /// </summary>
        CommandLineArguments _CLA = new CommandLineArguments();
        #endregion

        /// <summary>
        /// When true, the next switch into TX test mode fills any zero inter-PPDU time, PPDU count
        /// or PPDU length with defaults. Leaving test mode sets it back to true, so the defaults
        /// are offered once per activation.
        /// </summary>
        bool _FirstTime = true;
        //-----------------------------------------------------
        public G3_PHY_Parameters_Dialog_V5()
        {
            // Appended to the window title further down, after the port name, as " - <version> -
            // <port>".
            _Version = "1.0.1.0";
            InitializeComponent();

            // The items are added in the order Static, Ramp Data, then TC1 to TC5, so their
            // indexes run 0 to 6 while their tags run 1 to 7. The pattern handlers test
            // SelectedIndex, not the tag, so "G3 IOT TC1" is case 2 there even though its tag is
            // 3.
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Static", 1));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Ramp Data", 2));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC1", 3));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC2", 4));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC3", 5));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC4", 6));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC5", 7));

            // The receive list uses the same order as the transmit list, so indexes 2 to 6 mean
            // the same IOT test cases in both pattern handlers.
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Static", 1));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Ramp Data", 2));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC1", 3));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC2", 4));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC3", 5));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC4", 6));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC5", 7));

            // The tone map field is shown but disabled. The pattern handlers enable it only for
            // user-editable patterns in test mode, and the mask handler fills it from the selected
            // tone mask.
            TX_TestControl.label_ToneMap.Visible = true;
            TX_TestControl.label_ToneMap.Enabled = false;
            TX_TestControl.textBox_ToneMap.Visible = true;
            TX_TestControl.textBox_ToneMap.Enabled = false;
            // Zero-crossing starts checked with a delay of "0", so a test sent before any device
            // data arrives has defined values in these fields.
            TX_TestControl.checkBox_ZeroCrossing.Visible = true;
            TX_TestControl.checkBox_ZeroCrossing.Checked = true;
            TX_TestControl.label_ZeroCrossingDelay.Visible = true;
            TX_TestControl.textBox_ZeroCrossingDelay.Visible = true;
            TX_TestControl.textBox_ZeroCrossingDelay.Text = "0";
            TX_TestControl.SetFieldVisibility(this);
            RX_TestControl.SetFieldVisibility(this);

            // Without the "coh" switch the coherent-modulation checkboxes start hidden. The
            // modulation handler later shows them again for ROBO and BPSK.
            if (_CLA.Exists("coh"))
            {
                checkBox_TX_CoherentModulation.Visible = true;
                checkBox_RX_CoherentModulation.Visible = true;
            }
            else
            {
                checkBox_TX_CoherentModulation.Visible = false;
                checkBox_RX_CoherentModulation.Visible = false;
            }

            if (System_Information.DeviceType == DeviceType.Flex)
            {
                this.Text = "FLEX OFDM PHY Parameters";
            }

            this.Text += String.Format(" - {1} - {0}", _currentSerialPort.PortName, _Version);

            comboBox_TX_Band.Enabled = true;
            comboBox_RX_Band.Enabled = true;
            label_TX_Band.Enabled = true;
            label_RX_BAND.Enabled = true;
            // Must be false before the band combos are set below. Setting their SelectedIndex
            // raises the band handler that the designer wired, and that handler rebuilds the mask
            // list using this flag.
            Cenelec_FCC_Band = false;
            comboBox_RX_Band.SelectedIndex = 0;
            comboBox_TX_Band.SelectedIndex = 0;
            // Builds the Cenelec mask list and selects its first entry in both mask combos. This
            // happens before the modulation and level items are added and before the change
            // handlers are attached below.
            SetToneMaskList("cenelec");

            // Fills the modulation combo from the G3_Modulation enum. SetParameters and the
            // modulation handler cast the selected index straight back to that enum.
            AddComboItems(comboBox_Modulation, typeof(G3_Modulation));

            // Adds 33 levels, 0 to 32, so an item's index equals its level. SetParameters sends
            // SelectedIndex as TransmitLevel: selecting 12 sends 12.
            for (int level = 0; level <= 32; level++)
            {
                comboBox_Level.Items.Add(level);
            }
            
            //----------------------------------------
            
            foreach (Control c1 in this.Controls)
            {
                // Walks only group boxes placed directly on the form, and their direct children.
                // The two test controls report edits through their own DataChangedEvent, which is
                // wired further down.
                if (c1 is GroupBox)
                {
                    foreach (Control c2 in c1.Controls)
                    {
                        if (c2 is TextBox)
                        {
                            TextBox tb = c2 as TextBox;
                            // Each text box found in a group box gets change tracking, and numeric
                            // validation is attached to it.
                            tb.TextChanged += new EventHandler(DataChanged);
                            ValidateNumericTextBox(tb, true);
                        }
                        else if (c2 is ComboBox)
                        {
                            ComboBox cb = c2 as ComboBox;
                            // The DataChanged handlers are attached only after the initial band
                            // and mask selections above. Those setup changes therefore never touch
                            // the Apply button, and all Tags are still null at this point, so
                            // GroupDataChanged ignores these controls until the device data
                            // arrives.
                            cb.SelectedIndexChanged += new EventHandler(DataChanged);
                        }
                        else if (c2 is CheckBox)
                        {
                            CheckBox cb = c2 as CheckBox;
                            cb.CheckedChanged += new EventHandler(DataChanged);
                        }
                    }
                }
            }

            // Attached after DataChanged, so on a mask change the Apply state is recomputed first
            // and the TX/RX mask sync runs second.
            comboBox_TX_Mask.SelectedIndexChanged += new EventHandler(comboBox_Mask_SelectedIndexChanged);
            comboBox_RX_Mask.SelectedIndexChanged += new EventHandler(comboBox_Mask_SelectedIndexChanged);
            
            // Test-mode toggles, MCS sweep toggles and edits inside the TX test control all come
            // back to this form through these events.
            TX_TestControl.TX_TestModeChanged += new TX_TestParametersControl.ControlEventStatusChanged(TX_TestModeChanged);
            TX_TestControl.Sweep_MCS_Changed += new TX_TestParametersControl.ControlEventStatusChanged(Sweep_MCS_Changed);
            TX_TestControl.DataChangedEvent += new EventHandler(DataChanged);

            // When a pattern is selected, these handlers lock or release the band, mask,
            // modulation and PPDU fields.
            TX_TestControl.comboBox_DataPattern.SelectedIndexChanged += new EventHandler(TX_ComboBox_DataPattern_SelectedIndexChanged);
            RX_TestControl.comboBox_Receive_Data_Pattern.SelectedIndexChanged += new EventHandler(RX_ComboBox_DataPattern_SelectedIndexChanged);

            RX_TestControl.RX_TestModeChanged += new RX_TestParametersControl.ControlEventStatusChanged(RX_TestModeChanged);
            RX_TestControl.DataChangedEvent += new EventHandler(DataChanged);

            // When AGC is on, the gain combo is disabled and reset to index 0.
            checkBox_AGC.CheckedChanged += new EventHandler(checkBox_AGC_CheckedChanged);
            // Each time the form becomes visible, a fresh read of all parameters from the device
            // begins.
            this.VisibleChanged += new EventHandler(G3_PHY_Parameters_Dialog_VisibleChanged);
        }

        //-----------------------------------------------------
        void SetToneMaskList(String band)
        {
            // Reads the current mask index, but the list is always reselected at index 0 at the
            // end of this method.
            int idx = comboBox_TX_Mask.SelectedIndex;
            if (idx < 0)
            {
                idx = 0;
            }

            LocalToneMask[] items = null;
            List<LocalToneMask> localToneMasks = new List<LocalToneMask>();
            
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities referenced by
            // the XML file.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load("AvailableToneMask.xml");
                // Every <tonemask> element must pass three filters in order (firmware version
                // range, build mode, then band) before it is added to the list.
                System.Xml.XmlNodeList nodes = xmlDoc.SelectNodes("//tonemask");
                for( int node_index = 0; node_index < nodes.Count; node_index++ )
                {
                    System.Xml.XmlNode xmlnode = nodes[node_index];
                    bool doIt = false;

                    System.Xml.XmlNode start_version = xmlnode.SelectSingleNode("start_version");
                    System.Xml.XmlNode end_version = xmlnode.SelectSingleNode("end_version");
                    // If either version bound is missing, the entry applies to every firmware.
                    // Otherwise the device firmware must lie within the inclusive range: with
                    // start 5 and end 9, firmware 9 passes and 10 does not.
                    if (start_version == null || end_version == null)
                    {
                        doIt = true;
                    }
                    else
                    {
                        uint startVersion = ParseString(start_version.InnerText);
                        uint endVersion = ParseString(end_version.InnerText);
                        if (BaseMessage.FirmwareVersion >= startVersion && BaseMessage.FirmwareVersion <= endVersion)
                        {
                            doIt = true;
                        }
                    }

                    // The flag is reset so that each filter stage must set it again on its own
                    // terms.
                    if (doIt)
                    {
                        doIt = false;
                        System.Xml.XmlNode mode = xmlnode.SelectSingleNode("mode");
                        if (mode != null)
                        {
                            String modeStr = mode.InnerText.ToLower();
                            // "all" always passes, "debug" passes only in debug builds, and
                            // "release" passes only in release builds. Any other mode text rejects
                            // the entry, and an entry with no mode element appears only in debug
                            // builds.
                            if (modeStr.CompareTo("all") == 0)
                            {
                                doIt = true;
                            }
                            else if (BasicForm.IsDebugBuild && modeStr.CompareTo("debug") == 0)
                            {
                                doIt = true;
                            }
                            else if (BasicForm.IsDebugBuild == false && modeStr.CompareTo("release") == 0)
                            {
                                doIt = true;
                            }
                        }
                        else if (mode == null && BasicForm.IsDebugBuild)
                        {
                            doIt = true;
                        }
                    }

                    if (doIt)
                    {
                        doIt = false;
                        System.Xml.XmlNode bandNode = xmlnode.SelectSingleNode("band");
                        // An entry with no <band> element counts as Cenelec. The comparison
                        // ignores case on both sides.
                        String xmlBand = "cenelec";
                        if (bandNode != null)
                        {
                            xmlBand = bandNode.InnerText.ToLower();
                        }
                        if( band.ToLower().CompareTo( xmlBand ) == 0 )
                        {
                            doIt = true;
                        }
                    }

                    if (doIt)
                    {
                        // The name is what the combo shows, and SelectToneMask matches against it
                        // by substring. An empty name aborts the whole load.
                        String name = xmlnode.SelectSingleNode("name").InnerText;
                        if (name == null || name.Length == 0)
                        {
                            throw new System.Xml.XmlException("Bad tone mask name in AvailableToneMask.xml");
                        }

                        // Entries whose name contains "fcc" are left out unless the FCC band is
                        // selected, even when their <band> element matches the requested band.
                        if (!Cenelec_FCC_Band && name.ToLower().Contains("fcc"))
                        {
                            continue;
                        }

                        // A tone mask needs exactly 14 comma-separated values. Any other count
                        // throws an XmlException, which discards the entries already read and
                        // switches to the built-in list.
                        ByteArray mask = new ByteArray( 14 );
                        String maskStr = xmlnode.SelectSingleNode("mask").InnerText;
                        string[] mask_array = maskStr.Split(new char[] { ',' });
                        if (mask_array.Length != 14)
                        {
                            throw new System.Xml.XmlException("Bad tone mask in AvailableToneMask.xml: " + this.Name);
                        }

                        String toneMap = xmlnode.SelectSingleNode("map").InnerText;
                        if (toneMap == null || toneMap.Length == 0)
                        {
                            throw new System.Xml.XmlException("Bad tone mask Map in AvailableToneMask.xml: " + this.Name);
                        }

                        for( int mask_index = 0; mask_index < mask_array.Length; mask_index++ )
                        {
                            // Each value goes through ParseString and is then cast to a byte.
                            mask.Data[mask_index] = (byte)ParseString(mask_array[mask_index]);
                        }

                        // The <map> text is kept as a string. The mask handler later copies it
                        // into the TX test control's tone map box.
                        localToneMasks.Add(new LocalToneMask(name, mask, toneMap));
                    }
                }

                items = localToneMasks.ToArray();
            }
            catch (Exception ex)
            {
                // Only XML, I/O (including a missing file) and access errors fall back to the
                // built-in list; any other exception propagates to the caller. A single bad entry
                // replaces the whole XML-derived list with the fallback.
                if (!(ex is System.Xml.XmlException || ex is System.IO.IOException || ex is UnauthorizedAccessException))
                {
                    throw;
                }
                // The fallback ignores the band argument and the FCC flag, so selecting FCC still
                // lists these five Cenelec masks. "A 36" and "A 25" in two of the names are the
                // substrings the IOT test patterns search for.
                items = new LocalToneMask[]
                {
                    new LocalToneMask("Cenelec A 36", 0x17,0x24, 0xFF,0xFF,0xFF,0xFF, 0x0F,0x00,0x00,0x00,0x00,0x00,0x00,0x00, "0x0000003F"),
                    new LocalToneMask("Cenelec A 25", 0x17,0x24, 0xFF,0xFF,0x00,0xF8, 0x0F,0x00,0x00,0x00,0x00,0x00,0x00,0x00, "0x0000003F"),
                    new LocalToneMask("Cenelec B", 0x3F,0x10, 0xFF,0xFF,0x00,0x00, 0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00, "0x00000007"),
                    new LocalToneMask("Cenelec BC", 0x3F,0x1A, 0xFF,0xFF,0xFF,0x03, 0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00, "0x0000001F"),
                    new LocalToneMask("Cenelec BCD", 0x3F,0x20, 0xFF,0xFF,0xFF,0xFF, 0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00, "0x0000003F")
                };
            }

            // The TX and RX combos receive the same LocalToneMask instances in the same order.
            // This shared order is what lets the mask handler mirror a selection by index alone.
            comboBox_TX_Mask.Items.Clear();
            comboBox_RX_Mask.Items.Clear();
            comboBox_TX_Mask.Items.AddRange(items);
            comboBox_RX_Mask.Items.AddRange(items);

            // Selecting index 0 raises the mask handler on each combo, which keeps the two in step
            // and may refresh the tone map text.
            comboBox_TX_Mask.SelectedIndex = 0;
            comboBox_RX_Mask.SelectedIndex = 0;
        }

        //-----------------------------------------------------
        void TX_ComboBox_DataPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The handler reacts only when TX test mode is on. Otherwise it just re-enables the TX
            // band and mask selection.
            ComboBox cb = sender as ComboBox;
            int idx = cb.SelectedIndex;

            if (!TX_TestControl.TestMode)
            {
                comboBox_TX_Band.Enabled = true;
                comboBox_TX_Mask.Enabled = true;
            }
            else
            {
                // Index 2 is G3 IOT TC1. The band goes back to index 0 (Cenelec) first, because
                // that raises the band handler and rebuilds the mask list, and only then can
                // SelectToneMask search the right list. The PPDU length, inter-PPDU time and tone
                // map are fixed and their boxes locked.
                if (idx == 2)
                {
                    comboBox_TX_Band.SelectedIndex = 0;
                    SelectToneMask("A 36");
                    SelectModulation("robo");
                    comboBox_TX_Band.Enabled = false;
                    comboBox_RX_Band.Enabled = false;
                    TX_TestControl.textBox_PPDU_Length.Text = "48";
                    TX_TestControl.textBox_PPDU_Length.Enabled = false;
                    TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";
                    TX_TestControl.textBox_ToneMap.Text = "0x00000035";
                    TX_TestControl.textBox_ToneMap.Enabled = false;
                }
                else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 3)
                {
                    comboBox_TX_Band.SelectedIndex = 0;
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
                else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 4)
                {
                    comboBox_TX_Band.SelectedIndex = 0;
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
                else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 5)
                {
                    comboBox_TX_Band.SelectedIndex = 0;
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
                else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 6)
                {
                    // TC5 is the only pattern that uses the "A 25" mask instead of "A 36".
                    comboBox_TX_Band.SelectedIndex = 0;
                    SelectToneMask("A 25");
                    SelectModulation("8psk");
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
                    // For Static, Ramp Data or no selection, every band, mask and modulation combo
                    // is released, including those a previous IOT pattern locked.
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
        }

        //-----------------------------------------------------
        void RX_ComboBox_DataPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            int idx = cb.SelectedIndex;

            // When RX test mode is off, the RX band and mask stay locked only while TX test mode
            // is running an IOT pattern (indexes 2 to 6). This stops an RX refresh from undoing
            // the TX locks.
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
            else
            {
                // In RX test mode the IOT cases set the same band, mask and modulation as the TX
                // handler, but they leave the PPDU and tone map fields alone.
                if (idx == 2)
                {
                    comboBox_TX_Band.SelectedIndex = 0;
                    SelectToneMask("A 36");
                    SelectModulation("robo");
                    comboBox_TX_Band.Enabled = false;
                    comboBox_RX_Band.Enabled = false;
                }
                else if (idx == 3)
                {
                    comboBox_TX_Band.SelectedIndex = 0;
                    SelectToneMask("A 36");
                    SelectModulation("robo");
                    comboBox_TX_Band.Enabled = false;
                    comboBox_RX_Band.Enabled = false;
                }
                else if (idx == 4)
                {
                    comboBox_TX_Band.SelectedIndex = 0;
                    SelectToneMask("A 36");
                    SelectModulation("bpsk");
                    comboBox_TX_Band.Enabled = false;
                    comboBox_RX_Band.Enabled = false;
                }
                else if (idx == 5)
                {
                    comboBox_TX_Band.SelectedIndex = 0;
                    SelectToneMask("A 36");
                    SelectModulation("qpsk");
                    comboBox_TX_Band.Enabled = false;
                    comboBox_RX_Band.Enabled = false;
                }
                else if (idx == 6)
                {
                    comboBox_TX_Band.SelectedIndex = 0;
                    SelectToneMask("A 25");
                    SelectModulation("8psk");
                    comboBox_TX_Band.Enabled = false;
                    comboBox_RX_Band.Enabled = false;
                }
                else
                {
                    comboBox_RX_Band.Enabled = true;
                    comboBox_TX_Band.Enabled = true;
                    comboBox_RX_Mask.Enabled = true;
                    comboBox_TX_Mask.Enabled = true;
                }
            }
        }

        //-----------------------------------------------------
        void SelectToneMask(String mask)
        {
            // Searches the TX list and applies the same index to the RX list; this works because
            // both lists hold identical items. The match is a case-insensitive substring test on
            // the display name, and the first match wins: "A 36" matches "Cenelec A 36". If
            // nothing matches, the selection and enabled state stay as they are.
            for (int index = 0; index < comboBox_TX_Mask.Items.Count; index++)
            {
                String s = comboBox_TX_Mask.Items[index].ToString();
                if (s.ToLower().Contains(mask.ToLower()))
                {
                    comboBox_TX_Mask.SelectedIndex = index;
                    comboBox_RX_Mask.SelectedIndex = index;
                    comboBox_TX_Mask.Enabled = false;
                    comboBox_RX_Mask.Enabled = false;
                    break;
                }
            }
        }

        //-----------------------------------------------------
        void SelectModulation(String modulation)
        {
            // The text matched against is the camel-case-formatted enum name shown in the combo,
            // so "robo" finds the ROBO entry. As in SelectToneMask, the first match wins, and
            // nothing changes when there is no match.
            for (int index = 0; index < comboBox_Modulation.Items.Count; index++)
            {
                String s = comboBox_Modulation.Items[index].ToString();
                if (s.ToLower().Contains(modulation.ToLower()))
                {
                    comboBox_Modulation.SelectedIndex = index;
                    comboBox_Modulation.Enabled = false;
                    break;
                }
            }
        }

        //-----------------------------------------------------
        void checkBox_AGC_CheckedChanged(object sender, EventArgs e)
        {
            // With AGC on, the gain is fixed at index 0 and greyed out. Turning AGC off restores
            // the gain last read from the device, not the last value the user chose.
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

        //-----------------------------------------------------
        void comboBox_Mask_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirrors the selection of whichever mask combo changed onto the other one. The
            // handler fires again for the other combo, but the recursion ends because setting an
            // unchanged index raises no further event.
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                int idx = cb.SelectedIndex;
                comboBox_TX_Mask.SelectedIndex = idx;
                comboBox_RX_Mask.SelectedIndex = idx;

                // On Jupiter devices, picking a mask outside the IOT patterns (indexes 2 to 6)
                // copies that mask's tone map string into the TX test control. The IOT patterns
                // set their own fixed tone map instead.
                if (BaseMessage.PLC_Type == DeviceType.Jupiter
                    && (TX_TestControl.comboBox_DataPattern.SelectedIndex < 2 || TX_TestControl.comboBox_DataPattern.SelectedIndex > 6))
                {
                    LocalToneMask item = cb.Items[idx] as LocalToneMask;
                    TX_TestControl.textBox_ToneMap.Text = item.ToneMap;
                }
            }
        }

        //-----------------------------------------------------
        void G3_PHY_Parameters_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            // The check runs on show, not on hide. SetParameters also calls this handler directly
            // after applying, which starts a re-read only while the form is still visible.
            if (Visible)
            {
                Form form = sender as Form;
                if (form != null && form.Visible)
                {
                    // The device round trips block while waiting for replies, so they run on a
                    // background thread. Being a background thread, it does not keep the process
                    // alive after the form closes.
                    new Thread(new ThreadStart(() => UpdateDialog()))
                    {
                        Name = "Update G3 PHY Parameters Thread",
                        IsBackground = true
                    }
                    .Start();
                }
            }
        }

        //-----------------------------------------------------
        void UpdateDialog()
        {
            // The four requests run strictly one after another, reusing one request object with a
            // new TLV id each time. Each wait is keyed by the request's Id and the expected reply
            // type, and each reply goes to UpdateData before the next request is sent.
            try
            {
                // Request the PHY data parameters
                Get_Info_Request info = new Get_Info_Request();

                info.TLV_Id = Get_Info_TLV_Id.G3_Provisioning_Data;
                _sendQueue.QueueMessage(info);
                iBaseMessage response = WaitForResponse(info.Id, typeof(Get_G3_PHY_TX_Parameters));
                UpdateData(response);

                info.TLV_Id = Get_Info_TLV_Id.G3_PHY_Test_TX_Parameters;
                _sendQueue.QueueMessage(info);
                response = WaitForResponse(info.Id, typeof(Get_G3_PHY_TX_Test_Parameters));
                UpdateData(response);
                //---------

                info.TLV_Id = Get_Info_TLV_Id.G3_PHY_Parameters;
                _sendQueue.QueueMessage(info);
                response = WaitForResponse(info.Id, typeof(Get_G3_PHY_RX_Parameters));
                UpdateData(response);

                info.TLV_Id = Get_Info_TLV_Id.G3_PHY_Test_RX_Parameters;
                _sendQueue.QueueMessage(info);
                response = WaitForResponse(info.Id, typeof(Get_G3_PHY_RX_Test_Parameters));
                UpdateData(response);

            }
            catch (MessageTimeOutException)
            {
                ShowMessage("Unable to retrieve PHY parameters from the device.", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //-----------------------------------------------------
        void UpdateData(iBaseMessage msg)
        {
            try
            {
                // Replies arrive on the update thread. BeginInvoke re-posts this call to the UI
                // thread and returns at once, without waiting for the controls to be filled.
                if (InvokeRequired)
                {
                    BeginInvoke(new UpdateDataDelegate(UpdateData), new object[] { msg });
                }
                else
                {
                    if (msg is Get_G3_PHY_TX_Parameters)
                    {
                        Get_G3_PHY_TX_Parameters p = msg as Get_G3_PHY_TX_Parameters;

                        // The index returned by SetComboBox replaces the raw device value. The Tag
                        // therefore holds the same combo index that GroupDataChanged later
                        // compares with SelectedIndex.
                        _TX_Modulation = (int)p.Modulation;
                        _TX_Modulation = SetComboBox(comboBox_Modulation, _TX_Modulation);
                        comboBox_Modulation.Tag = _TX_Modulation;

                        _Level = (int)p.TransmitLevel;
                        _Level = SetComboBox(comboBox_Level, _Level);
                        comboBox_Level.Tag = _Level;

                        bool b;
                        // Modulation is set above first, so its handler has already decided
                        // whether the coherent checkboxes are visible. While hidden, they are
                        // forced unchecked whatever the device reports.
                        if (checkBox_TX_CoherentModulation.Visible)
                        {
                            checkBox_TX_CoherentModulation.Checked = b = p.COH == CoherentModulation.Enabled ? true : false;
                            _TX_CoherentModulation = b;
                            checkBox_TX_CoherentModulation.Tag = _TX_CoherentModulation;
                        }
                        else
                        {
                            checkBox_TX_CoherentModulation.Checked = b = false;
                            _TX_CoherentModulation = b;
                            checkBox_TX_CoherentModulation.Tag = _TX_CoherentModulation;
                        }

                        checkBox_TMR.Checked = b = (p.TMR == ToneMapRequestMode.Enabled) ? true : false;
                        _TMR = b;
                        checkBox_TMR.Tag = _TMR;

                        // BandSelection maps to the combo index: FCC is 1 and every other value is
                        // 0. Setting the band combo raises the band handler, which rebuilds the
                        // mask list for that band before the received mask is looked up below.
                        int i = 0;
                        if (p.BandSelection == BandSelection.FCC)
                        {
                            i = 1;
                        }
                        _TX_Band = SetComboBox(comboBox_TX_Band, i);
                        comboBox_TX_Band.Tag = _TX_Band;

                        // The device reports a byte mask, not an index, so SetComboBox matches it
                        // against the mask list by content.
                        _TX_Mask = SetComboBox(comboBox_TX_Mask, p.ToneMask.ToneMaskArray);
                        comboBox_TX_Mask.Tag = _TX_Mask;

                        // Called directly so that the RX mask and the tone map text follow even
                        // when the TX index did not change and no event was raised.
                        comboBox_Mask_SelectedIndexChanged(comboBox_TX_Mask, null);
                    }
                    else if (msg is Get_G3_PHY_TX_Test_Parameters)
                    {
                        Get_G3_PHY_TX_Test_Parameters p = msg as Get_G3_PHY_TX_Test_Parameters;
                        TX_TestControl.UpdateData(p);
                        // Re-runs the pattern handler so that the locks for the received pattern
                        // and test mode are applied at once.
                        TX_ComboBox_DataPattern_SelectedIndexChanged(TX_TestControl.comboBox_DataPattern, null);
                    }
                    else if (msg is Get_G3_PHY_RX_Parameters)
                    {
                        Get_G3_PHY_RX_Parameters p = msg as Get_G3_PHY_RX_Parameters;

                        bool b;
                        // Only Continuous_Gain_Control counts as AGC on; every other AGC value
                        // unchecks the box. The checkbox handler then enables or disables the gain
                        // combo.
                        checkBox_AGC.Checked = b = p.AGC == AGC.Continuous_Gain_Control ? true : false;
                        _AGC = b;
                        checkBox_AGC.Tag = _AGC;

                        _Gain = (int)p.Gain;
                        // The gain index is read before the AGC handler might need it. Because the
                        // checkbox is updated first, that handler restores the previous _Gain
                        // value and the received gain is then selected here.
                        _Gain = SetComboBox(comboBox_GainValue, _Gain);
                        comboBox_GainValue.Tag = _Gain;

                        if (checkBox_RX_CoherentModulation.Visible)
                        {
                            checkBox_RX_CoherentModulation.Checked = b = p.COH == CoherentModulation.Enabled ? true : false;
                            _RX_CoherentModulation = b;
                            checkBox_RX_CoherentModulation.Tag = _RX_CoherentModulation;
                        }
                        else
                        {
                            checkBox_RX_CoherentModulation.Checked = b = false;
                            _RX_CoherentModulation = b;
                            checkBox_RX_CoherentModulation.Tag = _RX_CoherentModulation;
                        }
 
                        int i = 0;
                        if (p.BandSelection == BandSelection.FCC)
                        {
                            i = 1;
                        }
                        _RX_Band = SetComboBox(comboBox_RX_Band, i);
                        comboBox_RX_Band.Tag = _RX_Band;

                        _RX_Mask = SetComboBox(comboBox_RX_Mask, p.ToneMask.ToneMaskArray);
                        comboBox_RX_Mask.Tag = _RX_Mask;

                        comboBox_Mask_SelectedIndexChanged(comboBox_RX_Mask, null);
                    }
                    else if (msg is Get_G3_PHY_RX_Test_Parameters)
                    {
                        Get_G3_PHY_RX_Test_Parameters p = msg as Get_G3_PHY_RX_Test_Parameters;
                        RX_TestControl.UpdateData(p);

                        // A mask list left with no selection is pointed back to its first entry
                        // before the RX pattern handler runs.
                        if (comboBox_TX_Mask.SelectedIndex == -1)
                        {
                            comboBox_TX_Mask.SelectedIndex = 0;
                        }

                        if (comboBox_RX_Mask.SelectedIndex == -1)
                        {
                            comboBox_RX_Mask.SelectedIndex = 0;
                        }

                        RX_ComboBox_DataPattern_SelectedIndexChanged(RX_TestControl.comboBox_Receive_Data_Pattern, null);
                    }

                    // After any reply, Apply follows the TX test control's NonContinuousTest
                    // result instead of the Tag comparison. The next edit recomputes it through
                    // DataChanged.
                    button_Apply.Enabled = TX_TestControl.NonContinuousTest();
                    // While either test is running, both parameter group boxes are disabled, so
                    // their values cannot change during a test.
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
            }
            catch (Exception) { }
        }

        //-----------------------------------------------------
        private int SetComboBox(ComboBox comboBox, ByteArray mask)
        {
            int index = 0;

            // Returns the first item whose bytes equal the received mask over the shorter of the
            // two lengths. For example, if item 0 differs at byte 4 and item 1 matches all 14
            // bytes, index 1 is selected and returned.
            for (index = 0; index < comboBox.Items.Count; index++)
            {
                bool goodMask = true;
                ByteArray str = (comboBox.Items[index] as LocalToneMask).Mask.ToneMaskArray;
                for (int i = 0; i < str.Length && i < mask.Length; i++)
                {
                    if (!(str.Data[i] == mask.Data[i]))
                    {
                        goodMask = false;
                        break;
                    }
                }
                if (goodMask)
                    break;
            }

            // If no item matches, the user is told and index 0 is selected and returned. The Tag
            // then records 0, not the mask the device actually uses.
            if (index >= comboBox.Items.Count)
            {
                BasicForm.BasicMessageBox(String.Format("Tone Map received from the PLC was not found: {0}", mask.ToString()), "Bad Tone Map received");
                index = 0;  // Default to 0
            }

            // Selecting the index raises the combo's change handlers, including the mask
            // mirroring.
            comboBox.SelectedIndex = index;

            return index;
        }

        //-----------------------------------------------------
        void DataChanged(object sender, EventArgs e)
        {
            // Apply is enabled if any of the four sources differs from its baseline. The chain
            // stops at the first source that reports a change.
            if( TX_DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else if (TX_TestControl.DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else if( RX_DataChanged() )
            {
                button_Apply.Enabled = true;
            }
            else if (RX_TestControl.DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else
            {
                button_Apply.Enabled = false;
            }
        }

        //-----------------------------------------------------
        bool TX_DataChanged()
        {
            return GroupDataChanged(groupBox_Transmit);
        }

        //-----------------------------------------------------
        bool RX_DataChanged()
        {
            return GroupDataChanged(groupBox_ReceiveParameters);
        }

        //-----------------------------------------------------
        bool GroupDataChanged(GroupBox gb)
        {
            bool changed = false;

            // Called off the UI thread, this posts itself and returns false at once, without
            // comparing anything.
            if (InvokeRequired)
            {
                BeginInvoke(new GroupDataChangedDelegate(GroupDataChanged), new object[] { gb });
            }
            else
            {
                // Only direct children that have a Tag take part, so controls not yet filled from
                // the device never count as changed. A combo Tag must be an int and a checkbox Tag
                // a bool, or the casts below throw.
                foreach (Control c in gb.Controls)
                {
                    if (c is TextBox && c.Tag != null)
                    {
                        TextBox tb = c as TextBox;

                        // A text box Tag may hold a uint or a numeric string. Both forms are
                        // compared with the parsed current text.
                        uint tagValue = 0;
                        if (tb.Tag is uint)
                        {
                            tagValue = (uint)tb.Tag;
                        }
                        else
                        {
                            tagValue = ParseString((String)tb.Tag);
                        }
                        uint value = ParseTextBox(tb);
                        if (tagValue != value)
                        {
                            changed = true;
                            break;
                        }
                    }
                    else if (c is CheckBox && c.Tag != null)
                    {
                        CheckBox cb = c as CheckBox;
                        bool value = (bool)cb.Tag;
                        if (cb.Checked != value)
                        {
                            changed = true;
                            break;
                        }
                    }
                    else if (c is ComboBox && c.Tag != null)
                    {
                        ComboBox cb = c as ComboBox;
                        int value = (int)cb.Tag;
                        int sel = cb.SelectedIndex;
                        if (value != sel)
                        {
                            changed = true;
                            break;
                        }
                    }
                }

                // Besides returning the result, the method sets Apply directly. A later check in
                // DataChanged may still override it.
                button_Apply.Enabled = changed;
            }

            return changed;
        }

        //-----------------------------------------------------
        void AddComboItems(ComboBox cb, Type type)
        {
            Array values = Enum.GetValues(type);
            Array names = Enum.GetNames(type);
            for (int i = 0; i < values.Length; i++)
            {
                // Items are added in enum declaration order, so an item's index equals the enum
                // value only if the G3_Modulation values run 0,1,2,… with no gaps; SetParameters
                // and the modulation handler cast the index straight back. A value with several
                // names is listed once, under its first name.
                if (i > 0 && values.GetValue(i).Equals(values.GetValue(i - 1)))
                {
                    continue;
                }
                cb.Items.Add(Print.FormatCamelCase(names.GetValue(i).ToString()));
            }
        }

        #region Event Methods

        //----------------------------------------------------
        private void button_Refresh_Click(object sender, EventArgs e)
        {
            // Starts the same background read as showing the form does, so the controls and their
            // baselines are reloaded from the device.
            new Thread(new ThreadStart(() => UpdateDialog()))
            {
                Name = "Update G3 PHY Parameters Thread",
                IsBackground = true
            }
            .Start();
        }

        //----------------------------------------------------
        private void button_Apply_Click(object sender, EventArgs e)
        {
            SetParameters();
        }

        //----------------------------------------------------
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            bool close = true;
            // Recomputes the Apply state so that it reflects every current edit. An enabled Apply
            // then means unsent changes, which trigger the confirmation prompt.
            DataChanged(null, null);
            if( button_Apply.Enabled )
            {
                DialogResult result = MessageBox.Show(this, "The PHY Parameters have been changed.\r\nAre you sure you want to exit?", "PHY Parameters Changed", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.No)
                {
                    close = false;
                }
            }
            if (close)
            {
                Close();
            }
        }

        //----------------------------------------------------
        private void button_OK_Click(object sender, EventArgs e)
        {
            // SetParameters blocks while it waits for the replies, and it can start a background
            // re-read before Close runs.
            SetParameters();
            Close();
        }
        #endregion

        void SetParameters()
        {
            // Set once any message is sent. A failure part way through still leads to the re-read
            // below, so the controls show what the device actually kept.
            bool doGetData = false;
            try
            {
                // A TX test-parameter change also resends the plain TX parameters, so the device
                // gets both sets together. The same holds for RX below.
                if (TX_DataChanged() || TX_TestControl.DataChanged())
                {
                    doGetData = true;
                    Set_G3_PHY_TX_Parameters tx_parameters = new Set_G3_PHY_TX_Parameters();

                    tx_parameters.TMR = ToneMapRequestMode.Disabled;
                    if (checkBox_TMR.Checked)
                    {
                        tx_parameters.TMR = ToneMapRequestMode.Enabled;
                    }

                    tx_parameters.COH = CoherentModulation.Disabled;
                    if (checkBox_TX_CoherentModulation.Checked)
                    {
                        tx_parameters.COH = CoherentModulation.Enabled;
                    }

                    tx_parameters.BandSelection = BandSelection.Cenelec_A_or_B;
                    if (comboBox_TX_Band.SelectedIndex == 1)
                    {
                        tx_parameters.BandSelection = BandSelection.FCC;
                    }

                    // This relies on the modulation items' indexes matching the G3_Modulation
                    // values, and on the level items running 0 to 32.
                    tx_parameters.Modulation = (G3_Modulation)comboBox_Modulation.SelectedIndex;
                    tx_parameters.TransmitLevel = (ushort)comboBox_Level.SelectedIndex;

                    LocalToneMask toneMask = comboBox_TX_Mask.SelectedItem as LocalToneMask;
                    tx_parameters.ToneMask = toneMask.Mask;

                    _sendQueue.QueueMessage(tx_parameters);
                    // Waits for a Status_Reply to this message's Id, passing 10000 as the wait
                    // limit. A status other than OK throws, which skips every later message.
                    iBaseMessage response = WaitForResponse(tx_parameters.Id, typeof(Status_Reply), default(Origin), 10000);
                    Status_Reply status_reply = response as Status_Reply;
                    if (status_reply.Status != StatusCode.OK)
                        throw new Exception("Set G3 PHY TX Parameter message failed.");
                }

                if (RX_DataChanged() || RX_TestControl.DataChanged())
                {
                    doGetData = true;
                    Set_G3_PHY_RX_Parameters rx_parameters = new Set_G3_PHY_RX_Parameters();

                    rx_parameters.AGC = AGC.No_Gain_Control;
                    if (checkBox_AGC.Checked)
                    {
                        rx_parameters.AGC = AGC.Continuous_Gain_Control;
                    }

                    rx_parameters.COH = CoherentModulation.Disabled;
                    if (checkBox_RX_CoherentModulation.Checked)
                    {
                        rx_parameters.COH = CoherentModulation.Enabled;
                    }

                    rx_parameters.BandSelection = BandSelection.Cenelec_A_or_B;
                    if (comboBox_RX_Band.SelectedIndex == 1)
                    {
                        rx_parameters.BandSelection = BandSelection.FCC;
                    }

                    // ROBO and BLI are always sent as these fixed values; no control in the dialog
                    // sets them.
                    rx_parameters.ROBO = ROBO.Block0_and_1_copy;
                    rx_parameters.BLI = BlockLevelInterLeaver.Bypass;

                    // The gain items "0" to "7" sit at indexes 0 to 7, so the index is also the
                    // gain value.
                    rx_parameters.Gain = (RX_GAIN)comboBox_GainValue.SelectedIndex;

                    LocalToneMask toneMask = comboBox_RX_Mask.SelectedItem as LocalToneMask;
                    rx_parameters.ToneMask = toneMask.Mask;

                    _sendQueue.QueueMessage(rx_parameters);
                    iBaseMessage response = WaitForResponse(rx_parameters.Id, typeof(Status_Reply), default(Origin), 10000);
                    Status_Reply status_reply = response as Status_Reply;
                    if (status_reply.Status != StatusCode.OK)
                        throw new Exception("Set G3 PHY RX Parameter message failed.");
                }

                // Test parameters go out after the plain TX and RX sets. EnableTest runs only
                // after the device confirms with OK.
                if (TX_TestControl.DataChanged())
                {
                    doGetData = true;
                    Set_G3_PHY_TX_Test_Parameters tx_parameters = new Set_G3_PHY_TX_Test_Parameters();
                    TX_TestControl.SetMessageData(tx_parameters);

                    _sendQueue.QueueMessage(tx_parameters);
                    iBaseMessage response = WaitForResponse(tx_parameters.Id, typeof(Status_Reply), default(Origin), 10000);
                    Status_Reply status_reply = response as Status_Reply;
                    if (status_reply.Status != StatusCode.OK)
                        throw new Exception("Set G3 PHY TX Test Parameter message failed.");

                    TX_TestControl.EnableTest();
                }
 
                if (RX_TestControl.DataChanged())
                {
                    doGetData = true;
                    Set_G3_PHY_RX_Test_Parameters rx_parameters = new Set_G3_PHY_RX_Test_Parameters();
                    RX_TestControl.SetParameters(rx_parameters);

                    _sendQueue.QueueMessage(rx_parameters);
                    iBaseMessage response = WaitForResponse(rx_parameters.Id, typeof(Status_Reply), default(Origin), 10000);
                    Status_Reply status_reply = response as Status_Reply;
                    if (status_reply.Status != StatusCode.OK)
                        throw new Exception("Set G3 PHY RX Test Parameter message failed.");

                    RX_TestControl.EnableTest();
                }
            }
            catch (MessageTimeOutException dx)
            {
                BasicForm.BasicMessageBox(dx.Message + "..  Unable to set PHY mode");
            }
            catch (Exception ex)
            {
                BasicForm.BasicMessageBox(ex.Message + "..  Unable to set PHY mode");
            }
            if (doGetData)
            {
                // Waits 1000 ms on the calling thread before the re-read starts, giving the device
                // time before it is queried again.
                Thread.Sleep(1000);
                G3_PHY_Parameters_Dialog_VisibleChanged(this, null);
            }
        }

        //-----------------------------------------------------
        void Sweep_MCS_Changed(bool sweep_MCS_Status)
        {
            // While an MCS sweep is running, the sweep controls the modulation, so the modulation
            // combo is locked.
            comboBox_Modulation.Enabled = !sweep_MCS_Status;
        }

        //-----------------------------------------------------
        void TX_TestModeChanged(bool txTestMode)
        {
            if (txTestMode)
            {
                // TX and RX test modes exclude each other, so turning one on turns the other off.
                RX_TestControl.TestMode = false;
                checkBox_TMR.Checked = false;
                checkBox_TMR.Enabled = false;
                // Resetting the Tag along with the checkbox makes the forced unchecked TMR match
                // its baseline, so it does not count as a pending change.
                checkBox_TMR.Tag = false;

                // Zero fields get defaults only on the first entry since test mode was last left:
                // 0 ms inter-PPDU time becomes "1000", 0 PPDUs becomes "1000", and length 0
                // becomes "100".
                uint interPPDU_Time_ms = ParseTextBox(TX_TestControl.textBox_Inter_PPDU_Time);
                if (interPPDU_Time_ms == 0 && _FirstTime)
                {
                    TX_TestControl.textBox_Inter_PPDU_Time.Text = "1000";
                }

                uint number_of_PPDU = ParseTextBox(TX_TestControl.textBox_Number_of_PPDU);
                if (number_of_PPDU == 0 && _FirstTime)
                {
                    TX_TestControl.textBox_Number_of_PPDU.Text = "1000";
                }

                uint ppdu_length = ParseTextBox(TX_TestControl.textBox_PPDU_Length);
                if (ppdu_length == 0 && _FirstTime)
                {
                    TX_TestControl.textBox_PPDU_Length.Text = "100";
                }
                _FirstTime = false;
            }
            else
            {
                _FirstTime = true;
                checkBox_TMR.Enabled = true;
            }

            // Both pattern handlers re-run so that their locks match the new test-mode state.
            TX_ComboBox_DataPattern_SelectedIndexChanged(TX_TestControl.comboBox_DataPattern, null);
            RX_ComboBox_DataPattern_SelectedIndexChanged(RX_TestControl.comboBox_Receive_Data_Pattern, null);
        }

        //-----------------------------------------------------
        void RX_TestModeChanged(bool rxTestMode)
        {
            // Mirrors TX_TestModeChanged: it stops the TX test and locks TMR off, but fills no
            // defaults.
            if (rxTestMode)
            {
                TX_TestControl.TestMode = false;
                checkBox_TMR.Checked = false;
                checkBox_TMR.Enabled = false;
                checkBox_TMR.Tag = false;
            }
            else
            {
                checkBox_TMR.Enabled = true;
            }

            TX_ComboBox_DataPattern_SelectedIndexChanged(TX_TestControl.comboBox_DataPattern, null);
            RX_ComboBox_DataPattern_SelectedIndexChanged(RX_TestControl.comboBox_Receive_Data_Pattern, null);        
        }

        //-----------------------------------------------------
        private void checkBox_RX_CoherentModulation_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps the two coherent checkboxes in step. The mirroring stops because assigning an
            // unchanged Checked value raises no further event.
            checkBox_TX_CoherentModulation.Checked = checkBox_RX_CoherentModulation.Checked;
        }

        //-----------------------------------------------------
        private void checkBox_TX_CoherentModulation_CheckedChanged(object sender, EventArgs e)
        {
            checkBox_RX_CoherentModulation.Checked = checkBox_TX_CoherentModulation.Checked;
        }

        //-----------------------------------------------------
        private void comboBox_Band_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both band combos always show the same band, and the mask list is rebuilt for it. FCC
            // (index 1) also lets masks with "fcc" in their name into the list.
            ComboBox cb = sender as ComboBox;
            comboBox_TX_Band.SelectedIndex = cb.SelectedIndex;
            comboBox_RX_Band.SelectedIndex = cb.SelectedIndex;
            int tx_mask = comboBox_TX_Mask.SelectedIndex;

            Cenelec_FCC_Band = false;
            string band = "cenelec";
            if(cb.SelectedIndex == 1)
            {
                Cenelec_FCC_Band = true;
                band = "fcc";
            }
            SetToneMaskList(band);
            // SetToneMaskList has already reselected index 0, so a previous mask choice is not
            // carried over into the new list.
            if (tx_mask > comboBox_TX_Mask.Items.Count)
            {
                comboBox_TX_Mask.SelectedIndex = 0;
                comboBox_RX_Mask.SelectedIndex = 0;
            }
        }

        //-----------------------------------------------------
        private void comboBox_Modulation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Casts the combo index straight to the enum, which relies on the item order that
            // AddComboItems builds.
            G3_Modulation modulation = (G3_Modulation)comboBox_Modulation.SelectedIndex;
            // ROBO and BPSK always show the coherent options. Other modulations show them only
            // with the "coh" switch; without it they are hidden and unchecked, which also clears
            // the opposite checkbox through the mirroring handlers.
            if (modulation == G3_Modulation.ROBO || modulation == G3_Modulation.BPSK)
            {
                checkBox_TX_CoherentModulation.Visible = true;
                checkBox_RX_CoherentModulation.Visible = true;
            }
            else
            {
                if (_CLA.Exists("coh"))
                {
                    checkBox_TX_CoherentModulation.Visible = true;
                    checkBox_RX_CoherentModulation.Visible = true;
                }
                else
                {
                    checkBox_TX_CoherentModulation.Visible = false;
                    checkBox_RX_CoherentModulation.Visible = false;
                    checkBox_TX_CoherentModulation.Checked = false;
                    checkBox_RX_CoherentModulation.Checked = false;
                }
            }
        }

        //-----------------------------------------------------
        class LocalToneMask
        {
            /// <summary>
            /// One tone mask choice: its display name, the mask bytes sent to the device, and the
            /// tone map text used by the TX test control.
            /// </summary>
            private String name = null;
            private ToneMask mask;
            private String toneMap;
            public String Name { get { return name; } set { name = value; } }
            public ToneMask Mask { get { return mask; } set { mask = value; } }
            public String ToneMap { get { return toneMap; } set { toneMap = value; } }

            //----------------------------------------------------
            public LocalToneMask( String name, byte x00, byte x01, byte x02, byte x03,
                byte x04, byte x05, byte x06, byte x07,
                byte x08, byte x09, byte x10, byte x11,
                byte x12, byte x13, String toneMap)
            {
                Name = name;
                ToneMap = toneMap;
                Mask = new ToneMask();
                // Copies the 14 given bytes into the new ToneMask's array in order, from byte 0 to
                // byte 13.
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
                Mask.ToneMaskArray.Data[10] = x10;
                Mask.ToneMaskArray.Data[11] = x11;
                Mask.ToneMaskArray.Data[12] = x12;
                Mask.ToneMaskArray.Data[13] = x13;
            }

            //---------------------------------------------------------
            public LocalToneMask(String name, ByteArray byteArray, String toneMap)
            {
                Name = name;
                ToneMap = toneMap;
                Mask = null;
                // Mask stays null unless exactly 14 bytes are given. The XML loader always passes
                // a 14-byte array.
                if (byteArray.Length == 14)
                {
                    Mask = new ToneMask(byteArray);
                }
            }

            //---------------------------------------------------------
            public LocalToneMask(System.Xml.XmlNode node)
            {
            }
            //---------------------------------------------------------
            public override String ToString()
            {
                // The combos display this name, and SelectToneMask and SelectModulation match
                // against the text it returns.
                return Name;
            }
        }
    }
}
