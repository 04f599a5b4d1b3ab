using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalraVan.Messages;
using ApplicationSuiteLibrary;
using Common;
using System.Threading;

namespace CalraVan.PRIME_Dialogs
{
    /// <summary>
    /// Locate a node within the switch list
    /// </summary>
    public partial class PRIME_FindNode : ApplicationForm
    {
        /// <summary>
        /// Main form for communicating with DC
        /// </summary>
        private PRIME_SwitchTreeList _SwitchTreeList;
        /// <summary>
        /// _EUI address for located node
        /// </summary>
        private byte[] _EUI_Address;

        /// <summary>
        /// Event to stop running
        /// </summary>
        private AutoResetEvent _MessageEvent;

        /// <summary>
        /// Was the related device found
        /// </summary>
        private bool _Found;

        /// <summary>
        /// Terminal list of the switch where the node was found
        /// </summary>
        private PRIME_ReceiveSwitchTerminalList _ReceivedSwitchNodeList;

        /// <summary>
        /// Delegate for message returned in the wrong thread domain to be called to symbolize a response
        /// </summary>
        /// <param name="message"></param>
        private delegate void MessageReadDelegate(BaseMessage message);

        /// <summary>
        /// Called to display the popup for a switch node by finding him within the tree list and showing him.
        /// </summary>
        /// <param name="form"></param>
        /// <param name="ni"></param>
        private delegate void ShowSwitchTerminalFormDelegate(PRIME_SwitchTerminalListForm form, PRIME_NodeInfo ni);
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="treeList">Reference to tree list that present the data</param>
        public PRIME_FindNode(PRIME_SwitchTreeList treeList) :
            base()
        {
            _MessageEvent = new AutoResetEvent(false);
            _SwitchTreeList = treeList;
            InitializeComponent();
            textBox_EUI.KeyPress += new KeyPressEventHandler(base.TextBox_Hex_Mask);
        }

        /// <summary>
        /// The input must be six hex groups separated by colons, such as 00:1A:2B:3C:4D:5E. An
        /// empty group, a group that is not valid hex or one above FF is refused like a wrong
        /// group count.
        /// </summary>
        private void button_Locate_Click(object sender, EventArgs e)
        {
            string[] split = textBox_EUI.Text.Split(new char[] { ':' });
            if (split.Length != 6)
            {
                MessageBox.Show("_EUI must contain six bytes\r\nFormat must be '00:00:00:00:00:00'", "_EUI Address error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                _EUI_Address = new byte[6];
                for (int i = 0 ;  i <  split.Length;  ++i)
                {
                    byte b;
                    try
                    {
                        b = Convert.ToByte(split[i],16);
                    }
                    catch (Exception ex)
                    {
                        if (!(ex is FormatException || ex is OverflowException || ex is ArgumentException))
                        {
                            throw;
                        }
                        MessageBox.Show("_EUI must contain six bytes\r\nFormat must be '00:00:00:00:00:00'", "_EUI Address error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    _EUI_Address[i] = b;
                }
                PRIME_RequestSwitchList request = new PRIME_RequestSwitchList();
                // The handler is subscribed after the request is queued, so a reply that arrives
                // in between is not seen by this form.
                CalraVan_Form._SendQueue.QueueMessage(request);
                PRIME_ReceiveSwitchList.MessageReadEventHandler += new BaseMessage.MessageHanderEvent(PRIME_ReceiveSwitchList_MessageReadEventHandler);
            }
        }

        /// <summary>
        /// Main called when the switch leist has been read
        /// </summary>
        /// <param name="message">message</param>
        private void PRIME_ReceiveSwitchList_MessageReadEventHandler(BaseMessage message)
        {
            if (InvokeRequired)
            {
                // Replies arrive on a non-UI thread, so the handler re-enters itself on the UI
                // thread before it touches the tree list.
                BeginInvoke(new MessageReadDelegate(PRIME_ReceiveSwitchList_MessageReadEventHandler), new object[] { message });
            }
            else
            {
                // The handler unsubscribes first so that later switch-list replies do not start
                // another search. This relies on delegate equality between the handler that was
                // added and the one removed.
                PRIME_ReceiveSwitchList.MessageReadEventHandler -= new BaseMessage.MessageHanderEvent(PRIME_ReceiveSwitchList_MessageReadEventHandler);
                List<PRIME_SwitchInfo> nodeList = null;
                if (message != null)
                {
                    // get the list
                    PRIME_ReceiveSwitchList rx = message as PRIME_ReceiveSwitchList;
                    nodeList = rx.GetNodeList();
                    PRIME_SwitchInfo switchFound = null;
                    // find the switch with the EUI
                    foreach (PRIME_SwitchInfo i in nodeList)
                    {
                        // Only EUIs of exactly six bytes are compared. A switch whose EUI is
                        // missing or has another length is skipped.
                        byte[] eui = (byte[])i.GetValue(TLV_Id.EUI);
                        if (eui != null && eui.Length == 6)
                        {
                            switchFound = i;
                            for (int j = 0; j < _EUI_Address.Length; ++j)
                            {
                                if (eui[j] != _EUI_Address[j])
                                {
                                    switchFound = null;
                                    break;
                                }
                            }
                            if (switchFound != null)
                            {
                                break;
                            }
                        }
                    }
                    // if we were lucky, this switch was the iterm the user was looking for, tree list will find it
                    if (switchFound != null)
                    {
                        // A switch match is shown directly in the tree list. Otherwise each
                        // switch's terminals are searched on a background thread, because that
                        // search blocks while waiting for replies.
                        _SwitchTreeList.SelectByEUI(_EUI_Address);
                    }
                    // otherwide we need to hunt for the device to see if it's indededn in this network
                    else if (nodeList != null)
                    {
                        ThreadStart start = delegate
                        {
                            FindTerminalByEUI(nodeList);
                        };
                        Thread t = new Thread(start);
                        t.Name = "Find Terminal by _EUI Thread";
                        t.IsBackground = true;
                        t.Start();
                    }
                }
            }
        }

        private void FindTerminalByEUI(List<PRIME_SwitchInfo> switchList)
        {
            _Found = false;
            _ReceivedSwitchNodeList = null;
            // Only one request object is reused, and its LSID is changed for each switch. Each
            // send waits for the reply, or up to 5 s, before the next switch is tried.
            PRIME_ReceiveSwitchTerminalList.MessageReadEventHandler += new BaseMessage.MessageHanderEvent(CheckForEUI);
            PRIME_RequestSwitchTerminalList request = new PRIME_RequestSwitchTerminalList();
            foreach (PRIME_SwitchInfo si in switchList)
            {
                request.LSID = si.Get_UInt16( TLV_Id.LSID );
                CalraVan_Form._SendQueue.QueueMessage(request);
                // wait for terminal list to be read for current node
                bool success = _MessageEvent.WaitOne(5000);
                // On a timeout the switch is skipped. A late reply may still set _Found and the
                // event, and that would be taken as the answer for the next switch.
                if (success)
                {
                    // if this switch has a node, open it
                    if (_Found)
                    {
                        if (_ReceivedSwitchNodeList != null)
                        {
                            // The form is built and shown through BeginInvoke, so that it belongs
                            // to the UI thread (under Mono a form built on another thread never
                            // paints its menus). The search goes on, so every switch with a match
                            // opens a form.
                            BeginInvoke(new ShowSwitchTerminalFormDelegate(ShowSwitchTerminalForm), new object[] { null, si });
                        }
                    }
                }
            }
            PRIME_ReceiveSwitchTerminalList.MessageReadEventHandler -= new BaseMessage.MessageHanderEvent(CheckForEUI);
        }

        /// <summary>
        /// Callback to display th family tree and highlight the terminal
        /// </summary>
        /// <param name="form"></param>
        /// <param name="ni"></param>
        private void ShowSwitchTerminalForm(PRIME_SwitchTerminalListForm form, PRIME_NodeInfo ni)
        {
            form = form ?? new PRIME_SwitchTerminalListForm((PRIME_SwitchInfo)ni);
            form.Show(_SwitchTreeList);
            form.UpdateTree(_ReceivedSwitchNodeList);
            form.SelectNode(_EUI_Address);
        }

        /// <summary>
        /// Called when one of the switches sends a reponse, to see if we have found the target node
        /// </summary>
        /// <param name="bm"></param>
        private void CheckForEUI(BaseMessage bm)
        {
            // assume not found
            _Found = false;
            // get the terminal list from this switch
            PRIME_ReceiveSwitchTerminalList t = bm as PRIME_ReceiveSwitchTerminalList;
            List<PRIME_TerminalInfo> nodeList = t.GetNodeList();
            if (nodeList != null)
            {
                // loop through the terminals
                foreach (PRIME_TerminalInfo  ti in nodeList)
                {
                    byte[] nodeAddress  = (byte[])ti.GetValue(TLV_Id.EUI);
                    // Unlike the switch check, the terminal EUI length is not tested, and only the
                    // first six bytes are compared.
                    if (nodeAddress != null)
                    {
                        _Found = true;
                        // loop through the address, check to see if the current node is the one the user is looking for
                        for (int i = 0; i < _EUI_Address.Length; ++i)
                        {
                            if (nodeAddress[i] != _EUI_Address[i])
                            {
                                _Found = false;
                                break;
                            }
                        }
                    }
                    // if found save the list and exit
                    if (_Found)
                    {
                        _ReceivedSwitchNodeList = t;
                        break;
                    }
                }
            }
            // let calling thread know response has been received
            _MessageEvent.Set();
        }
    }
}
