#define DEBUG_PHY_SET
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using User_Scripts;

namespace AutomatedTestMiddleware
{
    public partial class PRIME_PHY_Parameters_Dialog : ApplicationForm
    {
        bool _TX_ROBO = false;
        bool _PRM = false;
        int _TX_Modulation = 0;
        bool _FEC = false;
        int _TransmitLevel = 0;
        bool _RX_ROBO = false;
        bool _RX_AGC = false;
        int _RX_GAIN = 0;

        List<VComControl> _VccList;
        LogControl _LogControl;

        public PRIME_PHY_Parameters_Dialog(List<VComControl> vccList, LogControl logControl)
        {
            InitializeComponent();

            _Version = "1.0.0.0";

            _VccList = vccList;
            _LogControl = logControl;

            // Populate TX_Test_Mode control comboBoxes
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Static", 1));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Ramp Data", 2));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Prime Cert Data", 3));

            // Populate RX_Test_Mode control comboBoxes
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Static", 1));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Ramp Data", 2));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Prime Cert Data", 3));

            TX_TestControl.label_ToneMap.Visible = false;
            TX_TestControl.label_ToneMap.Enabled = false;
            TX_TestControl.textBox_ToneMap.Visible = false;
            TX_TestControl.textBox_ToneMap.Enabled = false;

            // PRIME has no Zero-Crossing feature, so hide it
            TX_TestControl.checkBox_ZeroCrossing.Visible = false;
            TX_TestControl.checkBox_ZeroCrossing.Checked = false;
            TX_TestControl.label_ZeroCrossingDelay.Visible = false;
            TX_TestControl.textBox_ZeroCrossingDelay.Visible = false;
            TX_TestControl.textBox_ZeroCrossingDelay.Text = "0";

            // Initialize fields
            TX_TestControl.SetFieldVisibility(this);
            RX_TestControl.SetFieldVisibility(this);

            // Update title
            Text = Text + string.Format(" - Version: {0}", _Version);

            foreach (Control control in Controls)
            {
                if ((control is GroupBox) || (control is UserControl))
                {
                    foreach (Control control2 in control.Controls)
                    {
                        if (control2 is TextBox)
                        {
                            TextBox tb = control2 as TextBox;
                            tb.TextChanged += new EventHandler(DataChanged);

                            ValidateNumericTextBox(tb, true);
                        }
                        else if (control2 is ComboBox)
                        {
                            ComboBox cb = control2 as ComboBox;
                            cb.SelectedIndexChanged += new EventHandler(DataChanged);
                        }
                        else if (control2 is CheckBox)
                        {
                            CheckBox cb2 = control2 as CheckBox;
                            cb2.CheckedChanged += new EventHandler(DataChanged);
                        }
                    }
                }
            }

            // Check for changes
            TX_TestControl.TX_TestModeChanged += new TX_TestParametersControl.ControlEventStatusChanged(TX_TestModeChanged);
            TX_TestControl.Sweep_MCS_Changed += new TX_TestParametersControl.ControlEventStatusChanged(Sweep_MCS_Changed);
            TX_TestControl.DataChangedEvent += new EventHandler(DataChanged);

            RX_TestControl.RX_TestModeChanged += new RX_TestParametersControl.ControlEventStatusChanged(RX_TestModeChanged);
            RX_TestControl.DataChangedEvent += new EventHandler(DataChanged);

            checkBox_Robo_CheckedChanged(null, null);
            DisableGroups();
        }
        private delegate void DisableGroupDelegate();
        
        private void DisableGroups()
        {
            if (InvokeRequired)
            {
                Thread.Sleep(500);
                BeginInvoke(new DisableGroupDelegate(DisableGroups));
            }
            else
            {
                checkBox_Set_TX_Parameters_CheckedChanged(checkBox_Set_TX_Parameters, null);
                checkBox_Set_TX_Test_Parameters_CheckedChanged(checkBox_Set_TX_Test_Parameters, null);
                checkBox_Set_RX_Parameters_CheckedChanged(checkBox_Set_RX_Parameters, null);
                checkBox_Set_RX_Test_Parameters_CheckedChanged(checkBox_Set_RX_Test_Parameters, null);
            }
        }

        void DataChanged(object sender, EventArgs e)
        {
            if (TX_DataChanged()) button_Apply.Enabled = true;
            else if (RX_DataChanged()) button_Apply.Enabled = true;
            else button_Apply.Enabled = false;
        }

        void button_OK_Click(object sender, EventArgs e)
        {
            Thread setPHYParamThread = new Thread(new ThreadStart(() => SetParameters())) { Name = "Phy Set Parameter Thread", IsBackground = true };
            setPHYParamThread.Start();

            Close();
        }

        void SetParameters()
        {
            if (InvokeRequired)
            {
                MethodInvoker setPhyParam = new MethodInvoker(() =>
                {
                    SetParameters();
                });
                BeginInvoke(setPhyParam);
            }
            else
            {
                Set_PHY_TX_Parameters tx_phy_parameters = null;
                Set_PHY_TX_Test_Mode tx_test_phy_parameters = null;
                Set_PHY_RX_Parameters rx_phy_parameters = null;
                Set_PHY_RX_Test_Mode rx_test_phy_parameters = null;

                // Build TX parameter message
                if (checkBox_Set_TX_Parameters.Checked)
                {
                    if (TX_TestControl.TestModeActive() == false)
                    {
                        tx_phy_parameters = new Set_PHY_TX_Parameters();

                        if (checkBox_FEC.Checked) tx_phy_parameters.Flags |= PHY_TX_Flags.FEC;
                        if (checkBox_Robo.Checked) tx_phy_parameters.Flags |= PHY_TX_Flags.ROBO;

                        if (checkBox_PRM.Checked) tx_phy_parameters.Flags |= PHY_TX_Flags.TX_PRM;

                        tx_phy_parameters.Modulation = (ModulationType)comboBox_Modulation.SelectedIndex;
                        tx_phy_parameters.TransmitLevel = (TransmitLevelDB)comboBox_Level.SelectedIndex;
                    }
                    else
                    {
                        tx_test_phy_parameters = new Set_PHY_TX_Test_Mode();

                        TX_TestControl.SetMessageData(tx_test_phy_parameters);

                        if (checkBox_Robo.Checked) tx_test_phy_parameters.Flags |= PHY_Flags.ROBO;
                        if (checkBox_PRM.Checked) tx_test_phy_parameters.Flags |= PHY_Flags.TX_PRM;
                        if (checkBox_FEC.Checked) tx_test_phy_parameters.Flags |= PHY_Flags.FEC;

                        tx_test_phy_parameters.Modulation = (ModulationType)comboBox_Modulation.SelectedIndex;
                        tx_test_phy_parameters.TransmitLevel = (TransmitLevelDB)comboBox_Level.SelectedIndex;
                    
                        TX_TestControl.EnableTest();
                    }
                }
                // Build TX test parameter message
                if (checkBox_Set_TX_Test_Parameters.Checked)
                {
                    tx_test_phy_parameters = new Set_PHY_TX_Test_Mode();
                    TX_TestControl.SetMessageData(tx_test_phy_parameters);

                    if (checkBox_Robo.Checked) tx_test_phy_parameters.Flags |= PHY_Flags.ROBO;
                    if (checkBox_PRM.Checked) tx_test_phy_parameters.Flags |= PHY_Flags.TX_PRM;
                    if (checkBox_FEC.Checked) tx_test_phy_parameters.Flags |= PHY_Flags.FEC;

                    tx_test_phy_parameters.Modulation = (ModulationType)comboBox_Modulation.SelectedIndex;
                    tx_test_phy_parameters.TransmitLevel = (TransmitLevelDB)comboBox_Level.SelectedIndex;
                    TX_TestControl.EnableTest();
                }

                // Build RX parameter message
                if (checkBox_Set_RX_Parameters.Checked)
                {
                    if (RX_TestControl.TestModeActive() == false)
                    {
                        rx_phy_parameters = new Set_PHY_RX_Parameters();

                        if (checkBox_AGC.Checked) rx_phy_parameters.Flags |= PHY_RX_Flags.AGC;
                        if (checkBox_Receive_ROBO.Checked) rx_phy_parameters.Flags |= PHY_RX_Flags.ROBO;

                        rx_phy_parameters.Gain = (RX_GAIN)comboBox_Gain.SelectedIndex;
                    }
                    else
                    {
                        rx_test_phy_parameters = new Set_PHY_RX_Test_Mode();
                        RX_TestControl.SetParameters(rx_test_phy_parameters);

                        if (checkBox_AGC.Checked) rx_test_phy_parameters.Flags |= PHY_RX_Flags.AGC;
                        if (checkBox_Receive_ROBO.Checked) rx_test_phy_parameters.Flags |= PHY_RX_Flags.ROBO;
                        rx_test_phy_parameters.Gain = (RX_GAIN)comboBox_Gain.SelectedIndex;

                        RX_TestControl.EnableTest();
                    }
                }
                
                // Build RX test parameter message
                if (checkBox_Set_RX_Test_Parameters.Checked)
                {
                    rx_test_phy_parameters = new Set_PHY_RX_Test_Mode();
                    RX_TestControl.SetParameters(rx_test_phy_parameters);

                    if (checkBox_AGC.Checked) rx_test_phy_parameters.Flags |= PHY_RX_Flags.AGC;
                    if (checkBox_Receive_ROBO.Checked) rx_test_phy_parameters.Flags |= PHY_RX_Flags.ROBO;
                    rx_test_phy_parameters.Gain = (RX_GAIN)comboBox_Gain.SelectedIndex;
                    RX_TestControl.EnableTest();
                }


                for (int i = 0; i < _VccList.Count; i++)
                {
                    // Dispatch the message to every device in the list
                    int temp = i;
                    VComControl vc = _VccList[temp];
                    Thread setPHyParam = new Thread(new ThreadStart(() => SetParameters(temp, tx_phy_parameters, tx_test_phy_parameters, rx_phy_parameters, rx_test_phy_parameters))) { Name = String.Format("{0} - Set PHY Paramters Thread", vc.Name), IsBackground = true };
                    setPHyParam.Start();
                }
            }
        }

        void SetParameters(int index, Set_PHY_TX_Parameters ptp, Set_PHY_TX_Test_Mode pttp, Set_PHY_RX_Parameters prp, Set_PHY_RX_Test_Mode prpt)
        {
            VComControl vc = _VccList[index];
            string msg_TimedOut = "";

            try
            {
                DiagnositcStatus status = null;
                
                if (ptp != null)
                {                                  
                    msg_TimedOut = "Timeout sending TX PHY Parameters";
                    int cnt = 0;
                    do
                    {
#if (DEBUG_PHY_SET)
                        _LogControl.Log(Color.Black, "{0}: Sending TX PHY parameters", vc.Name);
#endif
                        vc.CommunicationChannel.Write(ptp);
                        
                        status = null;
                        try
                        {
                            iBaseMessage baseMessage = vc.CommunicationChannel.WaitForMessage(ptp.Id, 3000);
                            status = baseMessage as DiagnositcStatus;
                            if ((status == null || status.Status != StatusCode.STATUS_SUCCESS) && !(++cnt < 3))
                                throw new Exception("Set G3 PHY TX Parameter config failed.");
                        }
                        catch (MessageTimeOutException)
                        {
                            cnt++;
                            if (!(cnt < 3))
                            {
                                throw new Exception("Set G3 PHY TX Parameter config failed.");
                            }
                        }
                    } while (status == null || status.Status != StatusCode.STATUS_SUCCESS);
                    
                }
                if (prp != null)
                {
                    
                            msg_TimedOut = "Timeout sending RX PHY Parameters";
                            int cnt = 0;
                            do
                            {
#if (DEBUG_PHY_SET)
                                
                                _LogControl.Log(Color.Black, "{0}: Sending RX PHY parameters", vc.Name);
#endif // #if (DEBUG_PHY_SET)

                                vc.CommunicationChannel.Write(prp);
                                
                                status = null;
                                try
                                {
                                    iBaseMessage baseMessage = vc.CommunicationChannel.WaitForMessage(prp.Id, 3000);
                                    status = baseMessage as DiagnositcStatus;
                                    if ((status == null || status.Status != StatusCode.STATUS_SUCCESS) && !(++cnt < 3))
                                        throw new Exception("Set G3 PHY RX Parameter config failed.");
                                }
                                catch (MessageTimeOutException)
                                {
                                    cnt++;
                                    if (!(cnt < 3))
                                    {
                                        throw new Exception("Set G3 PHY RX Parameter config failed.");
                                    }
                                }
                            } while (status == null || status.Status != StatusCode.STATUS_SUCCESS);

                }
                if (pttp != null)
                {
                   msg_TimedOut = "Timeout sending TX PHY Test Parameters";
                            int cnt = 0;
                            do
                            {
#if (DEBUG_PHY_SET)
                                
                                _LogControl.Log(Color.Black, "{0}: Sending TX PHY Test parameters", vc.Name);
#endif // #if (DEBUG_PHY_SET)

                                vc.CommunicationChannel.Write(pttp);
                                
                                status = null;
                                try
                                {
                                    iBaseMessage baseMessage = vc.CommunicationChannel.WaitForMessage(pttp.Id, 3000);
                                    status = baseMessage as DiagnositcStatus;
                                    if ((status == null || status.Status != StatusCode.STATUS_SUCCESS) && !(++cnt < 3))
                                        throw new Exception("Set G3 PHY TX Test Parameter config failed.");
                                }
                                catch (MessageTimeOutException)
                                {
                                    cnt++;
                                    if (!(cnt < 3))
                                    {
                                        throw new Exception("Set G3 PHY TX Test Parameter config failed.");
                                    }
                                }
                            } while (status == null || status.Status != StatusCode.STATUS_SUCCESS);
                
                }
                if (prpt != null)
                {
                    msg_TimedOut = "Timeout sending RX PHY Test Parameters";
                            int cnt = 0;
                            do
                            {
#if (DEBUG_PHY_SET)
                                
                                _LogControl.Log(Color.Black, "{0}: Sending RX PHY Test parameters", vc.Name);
#endif // #if (DEBUG_PHY_SET)

                                vc.CommunicationChannel.Write(prpt);
                                
                                status = null;
                                try
                                {
                                    iBaseMessage baseMessage = vc.CommunicationChannel.WaitForMessage(prpt.Id, 3000);
                                    status = baseMessage as DiagnositcStatus;
                                    if ((status == null || status.Status != StatusCode.STATUS_SUCCESS) && !(++cnt < 3))
                                        throw new Exception("Set G3 PHY RX Test Parameter config failed.");

                                }
                                catch (MessageTimeOutException)
                                {
                                    cnt++;
                                    if (!(cnt < 3))
                                    {
                                        throw new Exception("Set G3 PHY RX Test Parameter config failed.");
                                    }
                                }
                            } while (status == null || status.Status != StatusCode.STATUS_SUCCESS);
                   
                }
                vc.Fill(Color.LightGreen, "PHY Parameters Set");
            }
            catch (MessageTimeOutException)
            {
                vc.Fill(Color.Red, msg_TimedOut);
            }
            catch (Exception ex)
            {
                vc.Fill(Color.Red, ex.Message);
            }
        }

        void button_Apply_Click(object sender, EventArgs e)
        {
            Thread setPHYParamThread = new Thread(new ThreadStart(() => SetParameters())) { Name = "Phy Set Parameter Thread", IsBackground = true };
            setPHYParamThread.Start();
        }

        void button_Refresh_Click(object sender, EventArgs e)
        {
            PRIME_PHY_Parameters_Dialog_VisibleChanged(this, null);
        }

        void button_Cancel_Click(object sender, EventArgs e)
        {
            bool exit = true;
            if (TX_DataChanged() || RX_DataChanged())
            {
                DialogResult result = MessageBox.Show(this, "The PHY Parameters have been changed.\r\nAre you sure you want to exit?", "PHY Parameters Changed", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == System.Windows.Forms.DialogResult.No) exit = false;
            }
            if (exit) Close();
        }

        void checkBox_Robo_CheckedChanged(object sender, EventArgs e)
        {
            
            if (checkBox_Robo.Checked) checkBox_PRM.Checked = false;

            // Adjust the choices of modulation based on ROBO mode
            if (comboBox_Modulation.SelectedIndex > 2) comboBox_Modulation.SelectedIndex = 0;
            int sel = comboBox_Modulation.SelectedIndex;
            comboBox_Modulation.Items.Clear();
            foreach (TX_Modulation_Type tx in Enum.GetValues(typeof(TX_Modulation_Type)))
            {
                System.Reflection.FieldInfo fi;
                fi = typeof(TX_Modulation_Type).GetField(tx.ToString());
                PRIME_Modulation_DataAttribute[] attributes = (PRIME_Modulation_DataAttribute[])fi.GetCustomAttributes(typeof(PRIME_Modulation_DataAttribute), false);
                string text = Print.Enum(tx);
                bool valid = true;
                foreach (PRIME_Modulation_DataAttribute attribute in attributes)
                {
                    valid = (attribute.ROBO_Only && checkBox_Robo.Checked) || attribute.DeviceTypeValid("PRIME");
                    if (attribute.Description.Length > 0) text = attribute.Description;
                }
                if (valid) comboBox_Modulation.Items.Add(text);
            }
            if (sel > comboBox_Modulation.Items.Count) sel = 0;
            comboBox_Modulation.SelectedIndex = sel;
        }

        void PRIME_PHY_Parameters_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            Form form = sender as Form;
            if ((form != null) && form.Visible)
            {
                ThreadStart ts = new ThreadStart(() => UpdateDialog());
                new Thread(ts) { Name = "Update PRIME PHY Parameters Thread", IsBackground = true }.Start();
            }
        }

        delegate void UpdateDataDelegate(iBaseMessage msg);

        void UpdateDialog()
        {
            try
            {
                if (_VccList.Count > 0)
                {
                    VComControl vcc = null;
                    iCommunicationChannel channel = null;

                    foreach (VComControl v in _VccList)
                    {
                        if (v.Checked)
                        {
                            vcc = v;
                            channel = vcc.CommunicationChannel;
                            break;
                        }
                    }
                    if (channel != null)
                    {
                        Request_PHY_Parameters m = new Request_PHY_Parameters();
                        channel.Write(m);
                        iBaseMessage msg = channel.WaitForMessage(m.Id, 3000);
                        UpdateData(msg);
                    }
                }
            }
            catch (MessageTimeOutException)
            {
                ShowMessage("Unable to retrieve PHY parameters from the device.", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        void UpdateData(iBaseMessage msg){
            try{
                if (InvokeRequired)
                {
                    Invoke(new UpdateDataDelegate(UpdateData), new object[] { msg });
                }
                else
                {
                    PHY_Parameters parm = msg as PHY_Parameters;
                    if (parm != null)
                    {
                        // Update PRIME_PHY_Parameter_Dialog
                        _TX_ROBO = SetCheck(checkBox_Robo, (uint)parm.Flags, (uint)PHY_TX_Flags.ROBO);
                        _PRM = SetCheck(checkBox_PRM, (uint)parm.Flags, (uint)PHY_TX_Flags.TX_PRM);
                        _TX_Modulation = SetComboBox(comboBox_Modulation, (int)parm.Modulation);
                        _FEC = SetCheck(checkBox_FEC, (uint)parm.Flags, (uint)PHY_TX_Flags.FEC);
                        _TransmitLevel = SetComboBox(comboBox_Level, (int)parm.TransmitLevel);

                        TX_TestControl.UpdateData(parm);

                        _RX_ROBO = SetCheck(checkBox_Receive_ROBO, (uint)parm.Flags, (uint)PHY_RX_Flags.ROBO);
                        _RX_AGC = SetCheck(checkBox_AGC, (uint)parm.Flags, (uint)PHY_RX_Flags.AGC);
                        _RX_GAIN = SetComboBox(comboBox_Gain, (int)parm.GainValue);

                        RX_TestControl.UpdateData(parm);

                        if (TX_TestControl.NonContinuousTest()) button_Apply.Enabled = true;
                        else button_Apply.Enabled = false;
                    }
                }
            }
            catch (Exception){}
        }

        bool TX_DataChanged()
        {
            bool changed = false;
            if (_TX_ROBO != checkBox_Robo.Checked) changed = true;
            else if (_PRM != checkBox_PRM.Checked) changed = true;
            else if (_TX_Modulation != comboBox_Modulation.SelectedIndex) changed = true;
            else if (_FEC != checkBox_FEC.Checked) changed = true;
            else if (_TransmitLevel != comboBox_Level.SelectedIndex) changed = true;
            else if (TX_TestControl.DataChanged()) changed = true;
            return changed;
        }

        bool RX_DataChanged()
        {
            bool changed = false;
            if (_RX_ROBO != checkBox_Receive_ROBO.Checked) changed = true;
            else if (_RX_AGC != checkBox_AGC.Checked) changed = true;
            else if (_RX_GAIN != comboBox_Gain.SelectedIndex) changed = true;
            else if (RX_TestControl.DataChanged()) changed = true;
            return changed;
        }

        void checkBox_PRM_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_PRM.Checked)
            {
                comboBox_Modulation.Enabled = false;
                comboBox_Level.Enabled = false;
            }
            else
            {
                comboBox_Modulation.Enabled = true;
                comboBox_Level.Enabled = true;
            }
        }

        void checkBox_AGC_CheckedChanged(object sender, EventArgs e)
        {
            comboBox_Gain.Enabled = !checkBox_AGC.Checked;
            label_Gain.Enabled = !checkBox_AGC.Checked;
            if (checkBox_AGC.Checked) comboBox_Gain.SelectedIndex = 0;
            else comboBox_Gain.SelectedIndex = _RX_GAIN;
        }

        void Sweep_MCS_Changed(bool sweep_MCS_Status)
        {
            comboBox_Modulation.Enabled = !sweep_MCS_Status;
            checkBox_FEC.Enabled = !sweep_MCS_Status;
        }

        void TX_TestModeChanged(bool txTestMode)
        {
            if (txTestMode) RX_TestControl.TestMode = false;
        }

        void RX_TestModeChanged(bool rxTestMode)
        {
            if (rxTestMode) TX_TestControl.TestMode = false;
        }

        void checkBox_Set_TX_Parameters_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkBox = sender as CheckBox;
            checkBox_Robo.Enabled = chkBox.Checked;
            checkBox_FEC.Enabled = chkBox.Checked;
            checkBox_PRM.Enabled = chkBox.Checked;
            label_Modulation.Enabled = chkBox.Checked;
            label_Level.Enabled = chkBox.Checked;
            comboBox_Level.Enabled = chkBox.Checked;
            comboBox_Modulation.Enabled = chkBox.Checked;
        }

        void checkBox_Set_TX_Test_Parameters_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkBox = sender as CheckBox;
            TX_TestControl.Enabled = chkBox.Checked;

        }

        void checkBox_Set_RX_Parameters_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkBox = sender as CheckBox;
            checkBox_Receive_ROBO.Enabled = chkBox.Checked;
            checkBox_AGC.Enabled = chkBox.Checked;
            label_Gain.Enabled = chkBox.Checked;
            comboBox_Gain.Enabled = chkBox.Checked;
        }

        void checkBox_Set_RX_Test_Parameters_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chkBox = sender as CheckBox;
            RX_TestControl.Enabled = chkBox.Checked;

        }
    }
}
