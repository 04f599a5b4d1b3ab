/*
 * Displays the G3 MAC and ADP attributes in a tree and fills it with values read from the device.
 * The tree is built by reflecting over the static PIB properties of G3_MAC_PIB. Read-only and
 * read/write attributes with ID 32 and up go under their own headings, and every ID below 32 goes
 * under "ADP NIBs". Each leaf's Name is its ID as eight hex digits, and UpdateData finds leaves by
 * that key when a G3_MAC_PIB_Reply arrives. Becoming visible starts a background thread that
 * requests every attribute in turn, and a firmware version change rebuilds the whole tree.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;
using Dynamic_Forms;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace System_GUI
{
    /// <summary>
    /// The docked tree is the only child control; the other state is the three heading nodes and
    /// two fonts.
    /// </summary>
    public class Intermediate_G3_MAC_PIB_Panel : UserControl
    {
        /// <summary>
        /// Created from the tree's font on the first InitializeTree call and kept across rebuilds,
        /// so leaf fonts stay the same after a firmware change.
        /// </summary>
        private Font _NodeFont;
        private TreeView treeView;
        /// <summary>
        /// InitializeTree adds leaves to whatever nodes these three fields hold, so a rebuild must
        /// assign fresh headings first.
        /// </summary>
        private TreeNode _ReadOnlyNode = new TreeNode("Read Only Attributes");
        private TreeNode _FunctionalNode = new TreeNode("Read/Write Attributes");
        private TreeNode _StatisticalNode = new TreeNode("ADP NIBs");
        /// <summary>
        /// Monospaced so that table rows added as child nodes line up column by column.
        /// </summary>
        private Font tableFont = new Font(FontFamily.GenericMonospace, 8.5f);

        public Intermediate_G3_MAC_PIB_Panel()
        {
            // InitializeComponent must run first because it creates treeView, whose font
            // InitializeTree reads.
            InitializeComponent();
            this.Controls.Add(treeView);
            InitializeTree();
            treeView.ExpandAll();
            // The handler is attached to a static event, so a version change raised anywhere
            // reaches this panel.
            BaseMessage.FirmwareVersionChanged += FirmwareVersionChanged;
        }
        delegate void FirmwareVersionChangedDelegate(UInt32 version);
        delegate void UpdateDataDelegate(iBaseMessage msg);
        /// <summary>
        /// The event may arrive on a worker thread, so the call is reposted to the UI thread with
        /// BeginInvoke, which does not make the raiser wait.
        /// </summary>
        private void FirmwareVersionChanged(UInt32 version)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new FirmwareVersionChangedDelegate(FirmwareVersionChanged), version);
            }
            else
            {
                // G3_MAC_PIB is told the version before the rebuild, so InitializeTree's
                // reflection runs only after it has seen the new version.
                PLC_Host_Message_Library.G3_MAC_PIB.FirmwareVersionChanged(version);
                // Clearing drops every leaf together with its Tag, so the first reply for each
                // attribute after a rebuild is shown in red.
                treeView.Nodes.Clear();
                _ReadOnlyNode = new TreeNode("Read Only Attributes");
                _FunctionalNode = new TreeNode("Read/Write Attributes");
                _StatisticalNode = new TreeNode("ADP NIBs");
                InitializeTree();
                treeView.ExpandAll();
            }
        }

        /// <summary>
        /// Makes three passes over the same property array, one per heading. Each pass fills the
        /// sorted dictionary and then adds leaves in ascending ID order. SortedDictionary.Add
        /// throws if two PIBs in one group share an ID.
        /// </summary>
        private void InitializeTree()
        {
            if (_NodeFont == null)
            {
                Font f = treeView.Font;
                _NodeFont = new Font(f.Name, f.Size, FontStyle.Regular);
            }

            // Headings are two points larger than leaves; for example, an 8.25 pt node font gives
            // 10.25 pt headings.
            Font _TreeControlHeadingFont = new Font(_NodeFont.Name, _NodeFont.Size + 2, FontStyle.Regular);
            _ReadOnlyNode.NodeFont = _TreeControlHeadingFont;
            _FunctionalNode.NodeFont = _TreeControlHeadingFont;
            _StatisticalNode.NodeFont = _TreeControlHeadingFont;

            _ReadOnlyNode.ForeColor = System.Drawing.Color.Blue;
            _FunctionalNode.ForeColor = System.Drawing.Color.Blue;
            _StatisticalNode.ForeColor = System.Drawing.Color.Blue;

            treeView.Nodes.Add(_ReadOnlyNode);
            treeView.Nodes.Add(_FunctionalNode);
            treeView.Nodes.Add(_StatisticalNode);

            Type mType = typeof(G3_MAC_PIB);
            // Every public property is read with a null target below, so each one must be static
            // and hold a PIB or null.
            System.Reflection.PropertyInfo[] properties = mType.GetProperties();

            //the sorted dictionary holds the PIBs of one group, ordered by ID;
            //we'll walk through the dictionary and create a sub node for each PIB
            SortedDictionary<uint, System.Reflection.PropertyInfo> sorted = new SortedDictionary<uint, System.Reflection.PropertyInfo>();

            foreach (System.Reflection.PropertyInfo property in properties)
            {
                System.Reflection.PropertyInfo pInfo = property;
                PIB pib = (PIB)pInfo.GetValue(null, null);

                if (pib != null)
                    if ((pib.ReadOnly == true) && (pib.ID >= 32))
                        sorted.Add(pib.ID, pInfo);
            }

            foreach (var kv in sorted)
            {
                System.Reflection.PropertyInfo pInfo = kv.Value;
                PIB pib = (PIB)pInfo.GetValue(null, null);

                // Every "MAC_" in the property name is removed before the name is formatted for
                // display.
                string name = Print.FormatCamelCase(pInfo.Name.ToString().Replace("MAC_", ""));
                string str;

                // IDs below 0xFF use two hex digits and larger ones use eight; for example, ID
                // 0x4A gives "0x4A - Name = ".
                if (pib.ID < 0xFF)
                    str = string.Format("0x{0:X2} - {1} = ", pib.ID, name);
                else
                    str = string.Format("0x{0:X8} - {1} = ", pib.ID, name);

                TreeNode node = _ReadOnlyNode.Nodes.Add(str);
                // The lookup key always has eight digits whatever the display width, so ID 0x4A
                // becomes "0x0000004A", the same string UpdateData builds from a reply.
                node.Name = string.Format("0x{0:X8}", pib.ID);
                node.NodeFont = _NodeFont;
            }
            sorted.Clear();

            foreach (System.Reflection.PropertyInfo property in properties)
            {
                System.Reflection.PropertyInfo pInfo = property;
                PIB pib = (PIB)pInfo.GetValue(null, null);
                // Read/write group: ID 32 or above with ReadOnly false.
                if ((pib != null) && (pib.ID >= 32) && (pib.ReadOnly == false))
                    sorted.Add(pib.ID, pInfo);
            }

            foreach (var kv in sorted)
            {
                System.Reflection.PropertyInfo pInfo = kv.Value;

                string name = Print.FormatCamelCase(pInfo.Name.ToString().Replace("MAC_", ""));
                PIB pib = (PIB)pInfo.GetValue(null, null);

                string str;

                if (pib.ID < 0xFF)
                    str = string.Format("0x{0:X2} - {1} = ", pib.ID, name);
                else
                    str = string.Format("0x{0:X8} - {1} = ", pib.ID, name);

                TreeNode node = _FunctionalNode.Nodes.Add(str);
                // Casting to int leaves the key unchanged, because X8 prints a negative int as its
                // two's-complement bits.
                node.Name = string.Format("0x{0:X8}", (int)pib.ID);
                node.NodeFont = _NodeFont;
            }
            sorted.Clear();

            //now make the statistical attributes
            foreach (System.Reflection.PropertyInfo property in properties)
            {
                System.Reflection.PropertyInfo pInfo = property;
                PIB pib = (PIB)pInfo.GetValue(null, null);
                // The ADP group takes every PIB below 32, whether or not it is read-only.
                if ((pib != null) && (pib.ID < 32))
                    sorted.Add(pib.ID, pInfo);
            }

            foreach (var kv in sorted)
            {
                System.Reflection.PropertyInfo pInfo = kv.Value;

                string name = Print.FormatCamelCase(pInfo.Name.ToString().Replace("ADP", ""));
                PIB pib = pInfo.GetValue(null, null) as PIB;
                int nameIndex = (int)pib.ID;
                // IDs here are below 32, so two digits always suffice; the "= 0" text stays until
                // a reply replaces it.
                string str = string.Format("0x{0:X2} - {1} = 0", nameIndex, name);

                TreeNode node = _StatisticalNode.Nodes.Add(str);
                node.Name = string.Format("0x{0:X8}", pib.ID);
                node.NodeFont = _NodeFont;
            }
        }

        /// <summary>
        /// Can be called from any thread; the tree reposts the call to its UI thread. Messages that
        /// are not a G3_MAC_PIB_Reply are ignored, and a reply whose ID has no leaf is dropped.
        /// </summary>
        public void UpdateData(iBaseMessage msg)
        {
            if (treeView.InvokeRequired)
            {
                treeView.BeginInvoke(new UpdateDataDelegate(UpdateData), msg);
            }
            else
            {
                G3_MAC_PIB_Reply pib = msg as G3_MAC_PIB_Reply;
                if (pib != null)
                {
                    // BeginUpdate and EndUpdate bracket the update, so the many child rows a table
                    // reply can add are drawn once.
                    treeView.BeginUpdate();

                    // The key is built the same way as in InitializeTree, so PIB 0x4A looks up
                    // "0x0000004A" anywhere in the tree.
                    int i = (int)pib.MAC_PIB_TLV.PIB;
                    string name = string.Format("0x{0:X8}", i);

                    TreeNode[] nodes = treeView.Nodes.Find(name, true);

                    if (nodes.Length > 0)
                    {
                        SetNodeData(nodes[0], pib.MAC_PIB_TLV, pib.Status);
                    }

                    treeView.EndUpdate();
                    // Mono's tree does not repaint after EndUpdate by itself
                    treeView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Colours a leaf by whether its value changed. Table PIBs are always black. A leaf with no
        /// stored value is red. Otherwise it is red only if the new bytes differ in length or
        /// content from the Tag. Tag is overwritten with the new value at the end, so red means
        /// "changed since the previous reply": Tag {01,02} then reply {01,03} shows red, and an
        /// identical next reply shows black.
        /// </summary>
        private void SetNodeData(TreeNode node, G3_MAC_PIB_TLV tlv, StatusCode status)
        {
            Color fore = Color.Black;

            if (G3_MAC_PIB.Get_PIB(tlv.PIB).IsTable)
            {
                fore = Color.Black;
            }
            else if (node.Tag == null)
            {
                fore = Color.Red;
                node.Tag = tlv.Value;
            }
            else 
            {
                // If Tag holds something other than a byte array, fore stays black.
                byte[] value = node.Tag as byte[];
                if (value != null)
                {
                    if (value.Length != tlv.Value.Length)
                    {
                        fore = Color.Red;
                    }
                    else
                    {
                        // The loop condition stops the scan at the first differing byte.
                        for (int i = 0; ((i < value.Length) && (fore != Color.Red)); i++)
                        {
                            if (value[i] != tlv.Value[i])
                                fore = Color.Red;
                        }
                    }
                }
            }

            string formatString = "0x{0:X2} - {1} = {2}";

            if ((int)tlv.PIB > 0xFF)
                formatString = "0x{0:X8} - {1} = {2}";

            // For the four table PIBs DisplayTLV returns an empty string and adds child rows
            // instead, so the leaf text ends in "= ". The name comes from Get_PIB_Name rather than
            // the formatted property name.
            string nodeString = string.Format(formatString, (int)tlv.PIB, G3_MAC_PIB.Get_PIB_Name(tlv.PIB), DisplayTLV(node, tlv, status));

            node.Text = nodeString;
            node.ForeColor = fore;
            node.Tag = tlv.Value;
        }

        /// <summary>
        /// Routes the four table IDs to their row builders and formats every other value with
        /// ConvertToString. Neighbor_Table is checked for null before its ID is read.
        /// </summary>
        private string DisplayTLV(TreeNode node, G3_MAC_PIB_TLV tlv, StatusCode status)
        {
            StringBuilder sb = new StringBuilder();

            if (tlv.PIB == G3_MAC_PIB.ADP_Group_Table.ID)
            {
                DisplayGroupTable(node, tlv, status);
            }
            else if (tlv.PIB == G3_MAC_PIB.ADP_Routing_Table.ID)
            {
                DisplayRoutingTable(node, tlv, status);
            }
            else if (tlv.PIB == G3_MAC_PIB.ADP_Broadcast_Log_Table.ID)
            {
                DisplayBroadcastLogTable(node, tlv, status);
            }
            else if ((G3_MAC_PIB.Neighbor_Table != null) && (tlv.PIB == G3_MAC_PIB.Neighbor_Table.ID))
            {
                DisplayNeighborTable(node, tlv, status);
            }
            else
                sb.Append(tlv.ConvertToString());

            return sb.ToString();
        }

        /// <summary>
        /// Index 0 or an empty reply clears the old rows, so a new read starts fresh and later
        /// indices append. The layout is chosen from the length: a multiple of 12 is decoded as a
        /// single 12-byte record, otherwise 19-byte and then 9-byte records are tried. Lengths 36
        /// and 24 therefore yield one row, 38 yields two 19-byte rows, and 18 yields two 9-byte
        /// rows.
        /// </summary>
        private void DisplayNeighborTable(TreeNode node, G3_MAC_PIB_TLV tlv, StatusCode status)
        {

            int cnt = node.Nodes.Count;

            if ((tlv.Index == 0) || (tlv.Length == 0))
            {
                node.Nodes.Clear();
            }

            if (status == StatusCode.Success)
            {
                int i;

                UInt16 SrcAddr;
                UInt16 usBuff;
                UInt16 Map;
                G3_Modulation Mod;
                byte Gain, Res;
                UInt32 Coeff;
                byte LQI;
                RelativePhase RxPhase;
                byte Age;
                bool Neighbor;
                string temp;
                TreeNode display;

                if ((tlv.Length % 12) == 0)
                {
                    i = 0;

                    SrcAddr = BitConverter.ToUInt16(tlv.Value, i);
                    i += 2;
                    usBuff = BitConverter.ToUInt16(tlv.Value, i);
                    i += 2;

                    // Bits 0-8 are the map, 9-10 the modulation, 11-14 the gain and 15 Res. For
                    // example, usBuff 0x8A05 gives Map 0x005, Mod 1, Gain 1 and Res 1.
                    Map = (UInt16)((int)usBuff & 0x01FF);
                    Mod = (G3_Modulation)(((int)usBuff & 0x0600) >> 9);
                    Gain = (byte)(((int)usBuff & 0x7800) >> 11);
                    Res = (byte)(((int)usBuff & 0x8000) >> 15);

                    Coeff = BitConverter.ToUInt32(tlv.Value, i);
                    i += 4;

                    LQI = tlv.Value[i++];
                    Age = tlv.Value[i++];

                    // In this layout Age comes before the phase byte. The multi-record layout
                    // below carries no phase.
                    Neighbor = (tlv.Value[i++] == 0) ? false : true;

                    // The fields fill the record exactly: 2+2+4+1+1+1+1 = 12 bytes.
                    RxPhase = (RelativePhase)tlv.Value[i++];

                    temp = string.Format("Addr:0x{0:X4} Map:0x{1:X3} Mod={2} Gain={3} Res={4}dB Coeff={5} LQI={6} RX_Phase={7} Age={8} Neighbor={9}", SrcAddr, Map, Print.Enum(Mod), Gain, Res, Coeff, LQI, Print.Enum(RxPhase), Age, Neighbor);
                    display = node.Nodes.Add(temp);
                    display.NodeFont = tableFont;
                    display.ForeColor = Color.Black;
                }
                else
                {
                    // 19 is tried before 9, so a length divisible by both, such as 171, is read as
                    // nine 19-byte records.
                    int recordLength = 19;
                    if ((tlv.Length % recordLength) != 0)
                    {
                        recordLength = 9;
                        if ((tlv.Length % recordLength) != 0)
                        {
                            // Debug.Assert does nothing in release builds, but the return still
                            // skips decoding.
                            Debug.Assert(false, "Unknown Neighbor Table record length");
                            return;
                        }
                    }

                    int count = tlv.Length / recordLength;

                    for (int entry = 0; entry < count; entry++)
                    {
                        // Each record starts at a multiple of its length; for example, 19-byte
                        // entry 2 starts at offset 38.
                        i = entry * recordLength;

                        usBuff = BitConverter.ToUInt16(tlv.Value, i);
                        i += 2;

                        Map = (UInt16)((int)usBuff & 0x01FF);
                        Mod = (G3_Modulation)(((int)usBuff & 0x0600) >> 9);
                        Gain = (byte)(((int)usBuff & 0x7800) >> 11);
                        // Here Res prints 6 when bit 15 is clear and 3 when it is set, whereas the
                        // 12-byte layout prints the raw bit.
                        Res = (byte)((((int)usBuff & 0x8000) == 0) ? 6 : 3);

                        Coeff = BitConverter.ToUInt32(tlv.Value, i);
                        i += 4;

                        ByteArray gainArray = new ByteArray(8);
                        // Splits Coeff into eight 4-bit gains, lowest nibble first, so 0x00000321
                        // gives 1,2,3,0,0,0,0,0.
                        for (int n = 0; n < gainArray.Length; n++)
                        {
                            gainArray[n] = (byte)((Coeff >> (4 * n)) & 0x0F);
                        }

                        LQI = tlv.Value[i++];
                        RxPhase = RelativePhase._0;
                        Age = tlv.Value[i++];

                        // The flag is at record offset 8, which ends a 9-byte record. In a 19-byte
                        // record, a 16-bit address type follows at offset 9 and an 8-byte address
                        // field at offset 11.
                        string neighborFlag = (tlv.Value[i++] != 0) ? "T" : "F";

                        temp = "";

                        if (recordLength == 19)
                        {
                            UInt16 addressType = BitConverter.ToUInt16(tlv.Value, i);
                            i += 2;

                            // Type 2 reads a short address from the first two bytes of the field,
                            // and type 3 reads the field as four 16-bit words. Either way i skips
                            // all 8 bytes. Any other type leaves temp empty, so a blank row is
                            // added.
                            if (addressType == 2)
                            {
                                SrcAddr = BitConverter.ToUInt16(tlv.Value, i);
                                temp = string.Format("Map:0x{0:X3} Mod={1} Gain={2} Res={3}dB Coeff={4} Gain Array={5} LQI={6} RX_Phase={10} Age={7} Neighbor={8} Addr=0x{9:X4}", Map, Print.Enum(Mod), Gain, Res, Coeff, gainArray.ToString(), LQI, Age, neighborFlag, SrcAddr, Print.Enum(RxPhase));
                            }
                            else if (addressType == 3)
                            {
                                WordArray extendedAddr = new WordArray(4);
                                extendedAddr.ReadMessasge(tlv.Value, i);
                                temp = string.Format("Map:0x{0:X3} Mod={1} Gain={2} Res={3}dB Coeff={4} Gain Array={5} LQI={6} RX_Phase={10} Age={7} Neighbor={8} Addr={9}", Map, Print.Enum(Mod), Gain, Res, Coeff, gainArray.ToString(), LQI, Age, neighborFlag, extendedAddr.ToString(), Print.Enum(RxPhase));
                            }
                            else
                            {
                                Debug.Assert(false, "Invalid address type: " + addressType.ToString());
                            }
                            i += 8;
                        }
                        else
                        {
                            temp = string.Format("Map:0x{0:X3} Mod={1} Gain={2} Res={3}dB Coeff={4} Gain Array={5} LQI={6} RX_Phase={9} Age={7} Neighbor={8}", Map, Print.Enum(Mod), Gain, Res, Coeff, gainArray.ToString(), LQI, Age, neighborFlag, Print.Enum(RxPhase));
                        }

                        display = node.Nodes.Add(temp);
                        display.NodeFont = tableFont;
                        display.ForeColor = Color.Black;
                    }
                }
            }
        }

        /// <summary>
        /// Entries are 2 bytes each; a length of 6 gives three addresses at offsets 0, 2 and 4, and
        /// an odd final byte is ignored. Unlike the neighbor table, clearing happens only on
        /// Success.
        /// </summary>
        private void DisplayGroupTable(TreeNode node, G3_MAC_PIB_TLV tlv, StatusCode status)
        {
            if (status == StatusCode.Success)
            {
                //Get the number of entries
                int cnt = node.Nodes.Count;

                if ((tlv.Index == 0) || (tlv.Length == 0))
                {
                    node.Nodes.Clear();
                }

                uint size = (uint)tlv.Length / 2;

                for (int i = 0; i < size; i++)
                {
                    UInt16 u = BitConverter.ToUInt16(tlv.Value, i*2);

                    string temp = string.Format("Network Short Address: 0x{0:X4}", u);
                    TreeNode display = node.Nodes.Add(temp);
                    display.NodeFont = tableFont;
                    display.ForeColor = Color.Black;
                }

            }
        }

        private void DisplayRoutingTable(TreeNode node, G3_MAC_PIB_TLV tlv, StatusCode status)
        {
            if (status == StatusCode.Success)
            {
                //Get the number of entries
                int cnt = node.Nodes.Count;

                if ((tlv.Index == 0) || (tlv.Length == 0))
                {
                    node.Nodes.Clear();
                }

                // Entries are 4 bytes, destination then next hop, so a length of 8 gives two rows
                // from offsets 0 and 4.
                uint size = (uint)tlv.Length / 4;

                for (int i = 0; i < size; i++)
                {
                    UInt16 u = BitConverter.ToUInt16(tlv.Value, i * 4);
                    UInt16 v = BitConverter.ToUInt16(tlv.Value, i*4 + 2);

                    string temp = string.Format("Dst Address: 0x{0:X4}  Next Hop: 0x{1:X4}", u,v);
                    TreeNode display = node.Nodes.Add(temp);
                    display.NodeFont = tableFont;
                    display.ForeColor = Color.Black;
                }
            }
        }

        private void DisplayBroadcastLogTable(TreeNode node, G3_MAC_PIB_TLV tlv, StatusCode status)
        {
            if (status == StatusCode.Success)
            {
                int cnt = node.Nodes.Count;

                if ((tlv.Index == 0) || (tlv.Length == 0))
                {
                    node.Nodes.Clear();
                }

                // Entries are 8 bytes; three 16-bit fields are shown from offsets 0, 2 and 4, and
                // bytes 6-7 are not displayed. For example, a length of 16 gives rows from offsets
                // 0 and 8.
                uint size = (uint)tlv.Length / 8;

                for (int i = 0; i < size; i++)
                {
                    int index = i * 8;
                    UInt16 Src = BitConverter.ToUInt16(tlv.Value, index);
                    UInt16 Seq = BitConverter.ToUInt16(tlv.Value, index + 2);
                    UInt16 TTL = BitConverter.ToUInt16(tlv.Value, index + 4);

                    string temp = string.Format("Src Address: 0x{0:X4}  Seq: 0x{1:X4}  TTL: 0x{2:X4}", Src, Seq, TTL);
                    TreeNode display = node.Nodes.Add(temp);
                    display.NodeFont = tableFont;
                    display.ForeColor = Color.Black;
                }
            }
        }
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                // The refresh blocks while it waits for replies, so it runs on its own thread.
                // IsBackground stops that thread from keeping the process alive. Each time the
                // panel becomes visible, a new thread starts.
                new Thread(() => Refresh_G3_MAC_PIB())
                {
                    Name = "Refresh G3 MAC PIB Thread",
                    IsBackground = true
                }.Start();
            }
        }
        /// <summary>
        /// Runs off the UI thread and sends one request at a time, waiting for each reply before
        /// the next. The reply is used only to pace requests and to end table reads; this method
        /// does not display values. A timeout on a scalar attribute abandons the rest of the
        /// refresh.
        /// </summary>
        public void Refresh_G3_MAC_PIB()
        {
            Request_G3_MAC_PIB req = new Request_G3_MAC_PIB();
            Type mType = typeof(G3_MAC_PIB);
            System.Reflection.PropertyInfo[] properties = mType.GetProperties();

            foreach (System.Reflection.PropertyInfo property in properties)
            {
                System.Reflection.PropertyInfo pInfo = property;
                PIB pib = (PIB)pInfo.GetValue(null, null);
                if (pib != null)
                {
                    if (pib.IsTable == false)
                    {
                        req.PIB_ID = pib.ID;
                        req.Index = 0;

                        Basic.BasicForm._sendQueue.QueueMessage(req);

                        iBaseMessage response;

                        try
                        {
                            response = Basic.BasicForm.WaitForResponse(req.Id, typeof(G3_MAC_PIB_Reply));
                        }
                        catch (ApplicationSuiteLibrary.MessageTimeOutException)
                        {
                            Basic.BasicForm.DisplayStatus(Basic.BasicForm._logStatus, "Timeout waiting for G3 MAC PIB reply");
                            return;
                        }
                        
                        // Each scalar read gets a fresh request object, so the next send carries
                        // its own message.
                        req = new Request_G3_MAC_PIB();
                    }
                    else
                    {
                       
                       StatusCode code = StatusCode.Success;
                        ushort u = 0;
                        // Table entries are read by index from 0 until a reply is not Success. If
                        // indices 0-4 succeed and index 5 fails, six requests are sent. A timeout
                        // ends only this table, and the refresh moves on to the next PIB.
                        while (code == StatusCode.Success)
                        {
                            req.PIB_ID       = pib.ID;
                            req.Index        = u;
                            Basic.BasicForm._sendQueue.QueueMessage(req);
                            G3_MAC_PIB_Reply response;
                            try
                            {
                                response = Basic.BasicForm.WaitForResponse(req.Id, typeof(G3_MAC_PIB_Reply)) as G3_MAC_PIB_Reply;
                                code = response.Status;
                            }
                            catch (ApplicationSuiteLibrary.MessageTimeOutException)
                            {
                                Basic.BasicForm.DisplayStatus(Basic.BasicForm._logStatus, "Timeout waiting for G3 MAC PIB reply");
                                break;
                            }
                            u++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The tree fills the panel with lines hidden, and AutoScroll lets the panel scroll when it
        /// is larger than its container.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeView = new System.Windows.Forms.TreeView();
            this.SuspendLayout();

            //treeView
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.LineColor = System.Drawing.Color.White;
            this.treeView.Location = new System.Drawing.Point(0, 0);
            this.treeView.Name = "treeView";
            this.treeView.ShowLines = false;
            this.treeView.ShowRootLines = false;
            this.treeView.Size = new System.Drawing.Size(121, 97);
            this.treeView.TabIndex = 0;
            //
            //Intermediate_G3_MAC_PIB_Panel
            //
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Name = "Intermediate_G3_MAC_PIB_Panel";
            this.Size = new System.Drawing.Size(1216, 669);
            this.ResumeLayout(false);
        }
    }
}
