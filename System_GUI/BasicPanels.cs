using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using User_Messages;

namespace System_GUI
{
    /// <summary>
    /// The main window's panels: statistics, text messages, file transfer, the MAC and PHY PIBs,
    /// the PHY tests and PHY parameters, each on a tab for the family and display mode it belongs
    /// to, and what the window hands them: the PIB replies, the intermediate texts received, the
    /// PHY parameters sent, the transfer totals.
    /// </summary>
    public partial class Basic
    {
        #region Members

        /// <summary>
        /// Each panel is built the first time it is shown and kept: several follow the family or
        /// the firmware themselves and stay subscribed to the receive queue.
        /// </summary>
        private Dictionary<Type, Control> _panels = new Dictionary<Type, Control>();
        private List<TabPage> _panelPages = new List<TabPage>();
        /// <summary>
        /// The family the pages are for; G3 and P1901.2 share a system-information panel.
        /// </summary>
        private DeviceType _panelFamily;
        private StringQueue _textQueue = new StringQueue("Text Queue");
        private TextMonitor _textMonitor;
        private FileTransfer_RX_Monitor _fileReceiver;
        private FileTransfer_TX _fileSender;
        private Intermediate_TextTransfer_PRIME _textTransferForm;
        private UserControl _textPanel = new UserControl() { Name = "TextPanel", Dock = DockStyle.Fill };
        private UserControl _fileTransferPanel = new UserControl() { Name = "FileTransferPanel", Dock = DockStyle.Fill };
        private ToolStripMenuItem _textTransferMenuItem;
        /// <summary>
        /// What the PHY parameters tab shows until PHY parameters are sent.
        /// </summary>
        private UserControl _noPhyParameters = new UserControl() { Name = "NoPHYParameters", AutoSize = true };

        #endregion

        /// <summary>
        /// The monitors of text and received files, which live as long as the window, and the
        /// Tools menu.
        /// </summary>
        private void InitializePanels()
        {
            _textMonitor = new TextMonitor(_receiveQueue, _sendQueue, _logQueue, _textQueue);
            _fileReceiver = new FileTransfer_RX_Monitor(RX_Stats);
            _sendQueue.MessageEventHandler += SentPanelMessage;
            TX_Stats.StatsReady += UpdateTransferStatistics;
            RX_Stats.StatsReady += UpdateTransferStatistics;
            _noPhyParameters.Controls.Add(new Label() { Text = "No PHY parameters sent yet", AutoSize = true, Location = new Point(30, 24) });
            BuildTextPanel();
            BuildFileTransferPanel();

            ToolStripMenuItem tools = new ToolStripMenuItem("Tools") { Name = "toolsToolStripMenuItem" };
            tools.DropDownItems.Add(new ToolStripMenuItem("Send MAC Command...", null,
                (sender, e) => new SendMacCommand(_sendQueue).ShowDialog(this)) { Name = "sendMacCommandToolStripMenuItem" });
            _textTransferMenuItem = new ToolStripMenuItem("Intermediate Text Transfer...", null,
                (sender, e) => ShowTextTransfer(null)) { Name = "textTransferToolStripMenuItem", Enabled = false };
            tools.DropDownItems.Add(_textTransferMenuItem);
            menuStrip.Items.Insert(menuStrip.Items.IndexOf(windowsToolStripMenuItem), tools);
            // Room for the taller panels
            ClientSize = new Size(900, 820);
            splitContainer.SplitterDistance = 520;
        }

        #region Panels by Family and Display Mode

        /// <summary>
        /// The panel of the type, built on first use.
        /// </summary>
        private T PanelOf<T>(Action<T> setUp = null) where T : Control, new()
        {
            lock (_panels)
            {
                Control panel;
                if (!_panels.TryGetValue(typeof(T), out panel))
                {
                    panel = new T();
                    _panels[typeof(T)] = panel;
                    if (setUp != null)
                    {
                        setUp((T)panel);
                    }
                }
                return (T)panel;
            }
        }

        /// <summary>
        /// The panel of the type if it was built.
        /// </summary>
        private T BuiltPanel<T>() where T : Control
        {
            lock (_panels)
            {
                Control panel;
                return _panels.TryGetValue(typeof(T), out panel) ? (T)panel : null;
            }
        }

        /// <summary>
        /// The panels of the family (BaseMessage.PLC_Type) for the display mode, after the system
        /// information: Basic the statistics, Intermediate the link and transfer statistics and the
        /// MAC (and PRIME PHY) PIBs, Zero Configuration the PHY test and PHY parameters; every mode
        /// the text messages and the file transfer. The channel analyzer has none.
        /// </summary>
        private void AddFamilyPanels()
        {
            DeviceType family = _panelFamily = BaseMessage.PLC_Type;
            if (family == DeviceType.CHANNEL_ANALYZER)
            {
                // The analyzer has its own window
                return;
            }
            bool g3 = (family == DeviceType.G3 || family == DeviceType.P1901_2 || family == DeviceType.FLEX_OFDM);
            bool lite = (family == DeviceType.FLEX_Lite);
            bool prime = !g3 && !lite;
            if (DisplayMode == GUI_DisplayModes.Basic)
            {
                AddPanelPage("Statistics", PanelOf<StatisticsUserControl>());
            }
            else if (DisplayMode == GUI_DisplayModes.Intermediate)
            {
                AddPanelPage("Link Statistics", PanelOf<IntermediateStatisticsUserControl>());
                AddPanelPage("Transfer Statistics", PanelOf<IntermediateTransferStatisticsPanel>(panel =>
                {
                    panel.TX_TransferStats = TX_Stats;
                    panel.RX_TransferStats = RX_Stats;
                    panel.ResetStats();
                }));
                AddPanelPage("MAC PIB", g3 ? PanelOf<Intermediate_G3_MAC_PIB_Panel>() : lite ? (Control)PanelOf<Intermediate_LITE_MAC_PIB_Panel>() : PanelOf<Intermediate_PRIME_MAC_PIB_Panel>());
                if (prime)
                {
                    AddPanelPage("PHY PIB", PanelOf<Intermediate_PHY_PIB_UserControl>());
                }
            }
            else
            {
                if (family == DeviceType.P1901_2 || lite || prime)
                {
                    AddPanelPage("PHY Test", (family == DeviceType.P1901_2) ? PanelOf<P1901_PHY_Test>() : lite ? (Control)PanelOf<LITE_PHY_Test>() : PanelOf<PRIME_PHY_Test>());
                }
                if (lite || prime)
                {
                    AddPanelPage("PHY Parameters", _noPhyParameters, lite ? (Control)PanelOf<LITE_PHY_Parameters>() : PanelOf<PRIME_PHY_Parameters>());
                }
            }
            AddPanelPage("Text", _textPanel);
            AddPanelPage("File Transfer", _fileTransferPanel);
            _textTransferMenuItem.Enabled = (DisplayMode == GUI_DisplayModes.Intermediate && !lite && family != DeviceType.P1901_2);
        }

        private void AddPanelPage(string title, params Control[] panels)
        {
            TabPage page = new TabPage(title) { Name = "tabPage" + title.Replace(" ", ""), AutoScroll = true, UseVisualStyleBackColor = true };
            page.Controls.AddRange(panels);
            tabControlPanels.TabPages.Add(page);
            _panelPages.Add(page);
        }

        /// <summary>
        /// The pages go; the panels stay for the next time they are shown.
        /// </summary>
        private void RemovePanelPages()
        {
            foreach (TabPage page in _panelPages)
            {
                page.Controls.Clear();
                tabControlPanels.TabPages.Remove(page);
                page.Dispose();
            }
            _panelPages.Clear();
            if (_textTransferMenuItem != null)
            {
                _textTransferMenuItem.Enabled = false;
            }
        }

        #endregion

        #region Text Messages

        /// <summary>
        /// The texts sent and received above, the text to send and its Send button below.
        /// </summary>
        private void BuildTextPanel()
        {
            RichTextBox view = new RichTextBox() { Name = "richTextBox_Text", ReadOnly = true, BackColor = Color.White, Dock = DockStyle.Fill };
            Panel sendLine = new Panel() { Dock = DockStyle.Bottom, Height = 26 };
            TextBox text = new TextBox() { Name = "textBox_Text", Dock = DockStyle.Fill };
            Button send = new Button() { Name = "button_SendText", Text = "Send", Dock = DockStyle.Right, Width = 80 };
            sendLine.Controls.AddRange(new Control[] { text, send });
            send.Click += (sender, e) =>
            {
                if (text.Text.Length > 0)
                {
                    view.AppendText("Sent:\t" + text.Text + "\n");
                    _textMonitor.SendText(send, text.Text);
                    text.Clear();
                }
            };
            _textQueue.MessageEventHandler += (sender, line) => BeginInvoke(new Action(() => view.AppendText(line + "\n")));
            _textPanel.Controls.AddRange(new Control[] { view, sendLine });
        }

        /// <summary>
        /// The intermediate text window of the family, opened from the Tools menu or by a text
        /// received, which it shows.
        /// </summary>
        private void ShowTextTransfer(iDataTransfer received)
        {
            if (_textTransferForm == null || _textTransferForm.IsDisposed)
            {
                _textTransferForm = (BaseMessage.PLC_Type == DeviceType.G3 || BaseMessage.PLC_Type == DeviceType.P1901_2)
                    ? new Intermediate_TextTransfer_G3(this) : new Intermediate_TextTransfer_PRIME(this);
            }
            _textTransferForm.Show();
            if (received != null)
            {
                _textTransferForm.ReceiveTextMessage(received);
            }
        }

        #endregion

        #region File Transfer

        /// <summary>
        /// The file to send with Start and Cancel, and what the sender and the receiver are doing
        /// (the receiver tells where it wrote the file).
        /// </summary>
        private void BuildFileTransferPanel()
        {
            FileBrowseControl file = new FileBrowseControl() { Name = "fileBrowseControl_Send", Location = new Point(6, 28), Width = 600 };
            Button start = new Button() { Name = "button_StartTransfer", Text = "Start", Location = new Point(6, 72), Size = new Size(90, 26) };
            Button cancel = new Button() { Name = "button_CancelTransfer", Text = "Cancel", Location = new Point(106, 72), Size = new Size(90, 26) };
            Label sendStatus = new Label() { Name = "label_SendStatus", AutoSize = true, Location = new Point(6, 110) };
            Label receiveStatus = new Label() { Name = "label_ReceiveStatus", AutoSize = true, Location = new Point(6, 136) };
            start.Click += (sender, e) =>
            {
                _fileSender = new FileTransfer_TX(TX_Stats) { FileName = file.FileName };
                _fileSender.TransferStarted += text => ShowTransferStatus(sendStatus, TX_Stats, text);
                _fileSender.TransferMessageSent += text => ShowTransferStatus(sendStatus, TX_Stats, "Sending " + TX_Stats.FileName + ": " + TX_Stats.Bytes + " bytes");
                _fileSender.ReceivedMissingPages += text => ShowTransferStatus(sendStatus, TX_Stats, text);
                _fileSender.TransferCompleted += text => ShowTransferStatus(sendStatus, TX_Stats, text + ": " + TX_Stats.FileName);
                _fileSender.TransferFailed += text => ShowTransferStatus(sendStatus, TX_Stats, text);
                _fileSender.TransferCanceled += text => ShowTransferStatus(sendStatus, TX_Stats, text);
                _fileSender.StartTransfer();
            };
            cancel.Click += (sender, e) =>
            {
                if (_fileSender != null)
                {
                    _fileSender.Cancel();
                }
            };
            _fileReceiver.TransferStarted += text => ShowTransferStatus(receiveStatus, RX_Stats, "Receiving " + text);
            _fileReceiver.StreamMode += text => ShowTransferStatus(receiveStatus, RX_Stats, "Stream mode " + text + ": " + _fileReceiver.FileName);
            _fileReceiver.TransferMessageReceived += text => ShowTransferStatus(receiveStatus, RX_Stats, text);
            _fileReceiver.TransferCompleted += text => ShowTransferStatus(receiveStatus, RX_Stats, text + " Received " + _fileReceiver.FileName);
            _fileReceiver.TransferCanceled += text => ShowTransferStatus(receiveStatus, RX_Stats, text);
            _fileTransferPanel.Controls.AddRange(new Control[] { new Label() { Text = "File to send:", AutoSize = true, Location = new Point(6, 8) },
                file, start, cancel, sendStatus, receiveStatus });
        }

        /// <summary>
        /// Shows the transfer's step and has its statistics update the panels; the transfers report
        /// on their own threads.
        /// </summary>
        private void ShowTransferStatus(Label status, TransferStatistics statistics, string text)
        {
            BeginInvoke(new Action(() => status.Text = text));
            statistics.SendUpdate();
        }

        /// <summary>
        /// The files, packets and bytes sent and received, the rate and the errors, on the
        /// statistics panels that were built.
        /// </summary>
        private void UpdateTransferStatistics()
        {
            StatisticsUserControl statistics = BuiltPanel<StatisticsUserControl>();
            IntermediateTransferStatisticsPanel transferStatistics = BuiltPanel<IntermediateTransferStatisticsPanel>();
            if (statistics != null)
            {
                statistics.SetStatisticsPanel(RX_Stats.NumberOfTransfersCompleted, RX_Stats.Packets, RX_Stats.Bytes,
                    TX_Stats.NumberOfTransfersCompleted, TX_Stats.Packets, TX_Stats.Bytes,
                    Math.Max(TX_Stats.AverageEffectiveBaudRate, RX_Stats.AverageEffectiveBaudRate), TX_Stats.Errors + RX_Stats.Errors);
            }
            if (transferStatistics != null)
            {
                transferStatistics.TotalFilesTransmitted = TX_Stats.NumberOfTransfersCompleted;
                transferStatistics.TotalFilesReceived = RX_Stats.NumberOfTransfersCompleted;
            }
        }

        #endregion

        #region Messages for the Panels

        /// <summary>
        /// Runs on the receive queue's thread: another family's system information changes the
        /// pages, the PIB replies go to the PIB panels, an intermediate text received to the text
        /// window.
        /// </summary>
        private void RoutePanelMessage(iBaseMessage msg)
        {
            if (msg is System_Information && ((System_Information)msg).Type != _panelFamily)
            {
                BeginInvoke(new Action(() =>
                {
                    if (_panelPages.Count > 0 && BaseMessage.PLC_Type != _panelFamily)
                    {
                        RemovePanelPages();
                        AddFamilyPanels();
                    }
                }));
            }
            else if (msg is G3_MAC_PIB_Reply && BuiltPanel<Intermediate_G3_MAC_PIB_Panel>() != null)
            {
                BuiltPanel<Intermediate_G3_MAC_PIB_Panel>().UpdateData(msg);
            }
            else if (msg is MAC_PIB_Reply)
            {
                if (BuiltPanel<Intermediate_PRIME_MAC_PIB_Panel>() != null)
                {
                    BuiltPanel<Intermediate_PRIME_MAC_PIB_Panel>().UpdateData(msg);
                }
                if (BuiltPanel<Intermediate_LITE_MAC_PIB_Panel>() != null)
                {
                    BuiltPanel<Intermediate_LITE_MAC_PIB_Panel>().UpdateData(msg);
                }
            }
            else if (msg is PHY_PIB_Reply && BuiltPanel<Intermediate_PHY_PIB_UserControl>() != null)
            {
                BuiltPanel<Intermediate_PHY_PIB_UserControl>().UpdateData(msg);
            }
            else if (msg is Data_Transfer_Indication_G3 || msg is Data_Transfer_Indication_PRIME)
            {
                iDataTransfer text = (msg is Data_Transfer_Indication_G3) ? (iDataTransfer)new G3_Text_Indication((Data_Transfer_Indication_G3)msg)
                    : new PRIME_Text_Indication((Data_Transfer_Indication_PRIME)msg);
                if (text.MessageType == MessageType.IntermediateText && text.MessageSubtype == MessageSubtype.Normal)
                {
                    BeginInvoke(new Action<iDataTransfer>(ShowTextTransfer), text);
                }
            }
        }

        /// <summary>
        /// Runs on the send queue's thread: the PHY parameters sent show on the PHY parameters
        /// panel of the family.
        /// </summary>
        private void SentPanelMessage(object sender, iBaseMessage msg)
        {
            if (msg is Set_PHY_TX_Parameters || msg is Set_PHY_RX_Parameters || msg is Set_PHY_TX_Test_Mode || msg is Set_PHY_RX_Test_Mode
                || msg is Set_PRIME_PHY_TX_Parameters || msg is Set_PRIME_PHY_RX_Parameters)
            {
                PRIME_PHY_Parameters prime = BuiltPanel<PRIME_PHY_Parameters>();
                LITE_PHY_Parameters lite = BuiltPanel<LITE_PHY_Parameters>();
                if (BaseMessage.PLC_Type == DeviceType.FLEX_Lite && lite != null)
                {
                    BeginInvoke(new Action(() => lite.SetValue(msg, _noPhyParameters, _noPhyParameters)));
                }
                else if (BaseMessage.PLC_Type != DeviceType.FLEX_Lite && prime != null)
                {
                    BeginInvoke(new Action(() => prime.SetValue(msg, _noPhyParameters, _noPhyParameters)));
                }
            }
        }

        /// <summary>
        /// A data-transfer message from the other modem as a file-transfer message, or null.
        /// </summary>
        private static iDataTransfer FileTransferMessage(iBaseMessage msg)
        {
            try
            {
                if (msg is Data_Transfer_Indication_G3)
                {
                    return new G3_File_Indication((Data_Transfer_Indication_G3)msg);
                }
                if (msg is Data_Transfer_Indication_PRIME)
                {
                    return new PRIME_File_Indication((Data_Transfer_Indication_PRIME)msg);
                }
                if (msg is Data_Transfer_LITE)
                {
                    return new LITE_File_Transfer((Data_Transfer_LITE)msg);
                }
            }
            catch (InvalidMessageException)
            {
            }
            return null;
        }

        #endregion
    }
}
