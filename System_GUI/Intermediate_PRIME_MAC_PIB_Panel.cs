/*
 * Shows the host's MAC PIB attribute values as a tree and keeps them current. Setup builds five
 * category nodes and fills each with leaf nodes for the MAC_PIB enum values in a fixed numeric
 * range, keeping only values whose PIB_DataAttribute marks them for display on the HOST device
 * type. Each leaf is named with its hex id, which is the key later used to find it. Whenever the
 * control becomes visible, a background thread sends one request per attribute, grouped by mode,
 * and waits for each reply in turn. UpdateData takes a MAC_PIB_Reply, moves to the UI thread,
 * finds each attribute's node by hex name, and either rebuilds a table node's child entries or
 * rewrites its text, with changed values shown in red.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Host_Message_Library;
using PLC_Attributes;
using static System_GUI.Basic;

namespace System_GUI
{
    public partial class Intermediate_PRIME_MAC_PIB_Panel : UserControl
    {
        /// <summary>
        /// Designer layout must run before InitializeTree, because InitializeTree reads
        /// treeView_PIB.Font and treeView_PIB is only created in InitializeComponent.
        /// </summary>
        public Intermediate_PRIME_MAC_PIB_Panel()
        {
            InitializeComponent();
            InitializeTree();
        }

        public Intermediate_PRIME_MAC_PIB_Panel( IContainer container )
        {
            // Registers the control with the supplied container so that it is disposed along with
            // that container.
            container.Add( this );
            InitializeComponent();

            this.Controls.Add( treeView_PIB );

            InitializeTree();
        }

        /// <summary>
        /// Fills the tree once, in the order Variable, Functional, Statistical, Table, Firmware, so
        /// the root nodes appear in that order.
        /// </summary>
        private void InitializeTree()
        {
            Font parentFont = treeView_PIB.Font;
            // _NodeFont keeps the tree's size for leaf rows, while the category headers use a font
            // two points larger so they stand out.
            _NodeFont = new Font( parentFont.Name, parentFont.Size, FontStyle.Regular );
            Font nodeFont = new Font( parentFont.Name, parentFont.Size + 2, FontStyle.Regular );

            _VariableNode.NodeFont = nodeFont;
            _FunctionalNode.NodeFont = nodeFont;
            _StatisticalNode.NodeFont = nodeFont;
            _TableNode.NodeFont = nodeFont;
            _FirmwareNode.NodeFont = nodeFont;

            _VariableNode.ForeColor = Color.Blue;
            _FunctionalNode.ForeColor = Color.Blue;
            _StatisticalNode.ForeColor = Color.Blue;
            _TableNode.ForeColor = Color.Blue;
            _FirmwareNode.ForeColor = Color.Blue;

            treeView_PIB.Nodes.Add( _VariableNode );
            treeView_PIB.Nodes.Add( _FunctionalNode );
            treeView_PIB.Nodes.Add( _StatisticalNode );
            treeView_PIB.Nodes.Add( _TableNode );
            treeView_PIB.Nodes.Add( _FirmwareNode );

            // Variable Attributes holds ids below 0x20; each of the following loops repeats the
            // same filter for its own id range.
            foreach ( MAC_PIB mp in Enum.GetValues( typeof( MAC_PIB ) ) )
            {
                if ( (int)mp < 0x20 )
                {
                    FieldInfo fi = typeof( MAC_PIB ).GetField( mp.ToString() );
                    bool show = true;
                    // Only the first PIB_DataAttribute is consulted, because of the break. A value
                    // with no attribute keeps show = true and is listed. A value marked for
                    // display but for a device type other than HOST is hidden.
                    PIB_DataAttribute[] attributes = (PIB_DataAttribute[])fi.GetCustomAttributes( typeof( PIB_DataAttribute ), false );
                    foreach ( PIB_DataAttribute attribute in attributes )
                    {
                        show = attribute.Display;
                        if ( attribute.DeviceType != ( PIB_DeviceType.HOST ) )
                            show = false;
                        break;
                    }

                    if ( show )
                    {

                        // Placeholder text, such as "0x05 - <enum name> = 0" for id 5, stays until
                        // a reply supplies a real value.
                        string txt = String.Format( "0x{0:X2} - {1} = 0", (int)mp, ApplicationSuiteLibrary.Print.Enum( mp ) );
                        TreeNode node = _VariableNode.Nodes.Add( txt );
                        // The Name "0x05" style key, two uppercase hex digits, must match the name
                        // UpdateData builds for Nodes.Find, or replies will never reach this node.
                        node.Name = String.Format( "0x{0:X2}", (int)mp );
                        node.NodeFont = _NodeFont;
                    }
                }
            }

            // Functional Attributes holds ids 0x20 to 0x2F. Ids 0x30 to 0x3F fall into no category
            // and are never listed.
            foreach ( MAC_PIB mp in Enum.GetValues( typeof( MAC_PIB ) ) )
            {
                if ( (int)mp >= 0x20 && (int)mp < 0x30 )
                {
                    FieldInfo fi = typeof( MAC_PIB ).GetField( mp.ToString() );
                    bool show = true;
                    PIB_DataAttribute[] attributes = (PIB_DataAttribute[])fi.GetCustomAttributes( typeof( PIB_DataAttribute ), false );
                    foreach ( PIB_DataAttribute attribute in attributes )
                    {
                        show = attribute.Display;
                        if ( attribute.DeviceType != ( PIB_DeviceType.HOST ) )
                            show = false;
                        break;
                    }

                    if ( show )
                    {
                        string txt = String.Format( "0x{0:X2} - {1} = 0", (int)mp, ApplicationSuiteLibrary.Print.Enum( mp ) );
                        TreeNode node = _FunctionalNode.Nodes.Add( txt );
                        node.Name = String.Format( "0x{0:X2}", (int)mp );
                        node.NodeFont = _NodeFont;
                    }
                }
            }

            // Statistical Attributes holds ids 0x40 to 0x4F.
            foreach ( MAC_PIB mp in Enum.GetValues( typeof( MAC_PIB ) ) )
            {
                if ( (int)mp >= 0x40 && (int)mp < 0x50 )
                {
                    FieldInfo fi = typeof( MAC_PIB ).GetField( mp.ToString() );
                    bool show = true;
                    PIB_DataAttribute[] attributes = (PIB_DataAttribute[])fi.GetCustomAttributes( typeof( PIB_DataAttribute ), false );
                    foreach ( PIB_DataAttribute attribute in attributes )
                    {
                        show = attribute.Display;
                        if ( attribute.DeviceType != ( PIB_DeviceType.HOST ) )
                            show = false;
                        break;
                    }

                    if ( show )
                    {
                        string txt = String.Format( "0x{0:X2} - {1} = 0", (int)mp, ApplicationSuiteLibrary.Print.Enum( mp ) );
                        TreeNode node = _StatisticalNode.Nodes.Add( txt );
                        node.Name = String.Format( "0x{0:X2}", (int)mp );
                        node.NodeFont = _NodeFont;
                    }
                }

                // Runs on every enum value inside the loop. The only lasting effect is that every
                // node added so far ends up expanded.
                treeView_PIB.ExpandAll();
            }

            // Table Attributes holds ids 0x50 to 0x5F. Their replies are decoded entry by entry in
            // SetNodeDataTable rather than shown as a single value.
            foreach ( MAC_PIB mp in Enum.GetValues( typeof( MAC_PIB ) ) )
            {
                if ( (int)mp >= 0x50 && (int)mp < 0x60 )
                {
                    FieldInfo fi = typeof( MAC_PIB ).GetField( mp.ToString() );
                    bool show = true;
                    PIB_DataAttribute[] attributes = (PIB_DataAttribute[])fi.GetCustomAttributes( typeof( PIB_DataAttribute ), false );
                    foreach ( PIB_DataAttribute attribute in attributes )
                    {
                        show = attribute.Display;
                        if ( attribute.DeviceType != ( PIB_DeviceType.HOST ) )
                            show = false;
                        break;
                    }

                    if ( show )
                    {
                        string txt = String.Format( "0x{0:X2} - {1} = 0", (int)mp, ApplicationSuiteLibrary.Print.Enum( mp ) );
                        TreeNode node = _TableNode.Nodes.Add( txt );
                        node.Name = String.Format( "0x{0:X2}", (int)mp );
                        node.NodeFont = _NodeFont;
                    }
                }
            }

            // Firmware Attributes holds only ids 0x70 and 0x71, both inclusive. The final
            // ExpandAll leaves the whole tree expanded.
            foreach ( MAC_PIB mp in Enum.GetValues( typeof( MAC_PIB ) ) )
            {
                if ( (int)mp >= 0x70 && (int)mp <= 0x71 )
                {
                    FieldInfo fi = typeof( MAC_PIB ).GetField( mp.ToString() );
                    bool show = true;
                    PIB_DataAttribute[] attributes = (PIB_DataAttribute[])fi.GetCustomAttributes( typeof( PIB_DataAttribute ), false );
                    foreach ( PIB_DataAttribute attribute in attributes )
                    {
                        show = attribute.Display;
                        if ( attribute.DeviceType != ( PIB_DeviceType.HOST ) )
                            show = false;
                        break;
                    }

                    if ( show )
                    {
                        string txt = String.Format( "0x{0:X2} - {1} = 0", (int)mp, ApplicationSuiteLibrary.Print.Enum( mp ) );
                        TreeNode node = _FirmwareNode.Nodes.Add( txt );
                        node.Name = String.Format( "0x{0:X2}", (int)mp );
                        node.NodeFont = _NodeFont;
                    }
                }

                treeView_PIB.ExpandAll();
            }

        }

        /// <summary>
        /// Can be called from any thread. Off the UI thread, it queues itself through BeginInvoke
        /// with the same message and returns at once, so the tree is only changed on the thread
        /// that owns it. Messages that are not a MAC_PIB_Reply are ignored.
        /// </summary>
        public void UpdateData( iBaseMessage msg )
        {
            if ( treeView_PIB.InvokeRequired )
            {
                IAsyncResult x = treeView_PIB.BeginInvoke( new UpdateDataDelegate( UpdateData ), new object[] { msg } );
                return;
            }

            MAC_PIB_Reply pibr = msg as MAC_PIB_Reply;
            if ( pibr != null )
            {
                foreach ( MAC_PIB_TLV tlv in pibr.TLV_List )
                {
                    int num = (int)tlv.PIB;
                    string name = String.Format( "0x{0:X2}", num );
                    // Recursive search by node Name. Only leaves created in InitializeTree have
                    // names, so decoded table child rows never match. An id with no listed node
                    // gives an empty array and is skipped.
                    TreeNode[] nodeArray = treeView_PIB.Nodes.Find( name, true );

                    // Table ids are rebuilt as child lists; every other found id gets a single
                    // value line through SetNodeData.
                    if ( num >= 0x50 && num <= 0x60 )
                    {
                        if ( nodeArray.Length > 0 )
                            SetNodeDataTable( nodeArray[0], tlv );
                    }
                    else if ( nodeArray.Length > 0 )
                    {
                        SetNodeData( nodeArray[0], tlv );
                    }
                }
            }
        }

        /// <summary>
        /// Set the Node data for a table attribute.  The root node holds the MAC_PIB attribute
        /// and the number of entries.  All entries are added as children nodes.
        /// Each table has a different layout of its entries.
        /// </summary>
        /// <param name="node">the table root node</param>
        /// <param name="tlv">a PIB entry from the reply</param>
        private void SetNodeDataTable( TreeNode node, MAC_PIB_TLV tlv )
        {
            // Only five table ids have a layout below. Any other id reaching here leaves the
            // node's text and children unchanged.
            MAC_PIB mp = tlv.PIB;

            int length = tlv.Length;
            int entries;

            // Table 0x52 : 3 byte entries
            if ( tlv.PIB == MAC_PIB.Mcast_Entries_Count )
            {
                // Remainder bytes are dropped by integer division: a 7-byte value gives 2 entries
                // and its last byte is never read.
                entries = length / 3;
                String txt = String.Format( "0x{0:X2} - {1} = {2}", (int)mp, ApplicationSuiteLibrary.Print.Enum( mp ), entries );
                node.Text = txt;
                // Old child rows are removed before rebuilding, so repeated replies replace the
                // list instead of adding to it.
                node.Nodes.Clear();

                if ( entries == 0 )
                {
                    node.Nodes.Clear();
                }
                else
                {
                    int index = 0;
                    // Each table entry is 3 bytes in size
                    for ( int ctr = 0; ctr < entries; ctr++ )
                    {
                        // Entry layout: one LCID byte, then a 16-bit member count read by
                        // BitConverter in the machine's byte order.
                        byte lcid = tlv.Value[index++];
                        ushort numMembers = BitConverter.ToUInt16( tlv.Value, index );
                        index += 2;
                        // Multicast and switch table entries are numbered from 0, while the later
                        // tables number their entries from 1.
                        node.Nodes.Add( String.Format( "MultiCast Entry {0} - LCID= {1}  Number Members= {2}", ctr, lcid, numMembers ) );
                    }
                }
            }

            // Table 0x53 : 2 byte entries
            else if ( tlv.PIB == MAC_PIB.Switch_Table )
            {
                // Each entry is a single 16-bit LCID, so a 6-byte value lists 3 entries.
                entries = length / 2;
                String txt = String.Format( "0x{0:X2} - {1} = {2}", (int)mp, ApplicationSuiteLibrary.Print.Enum( mp ), entries );
                node.Text = txt;
                node.Nodes.Clear();

                if ( entries == 0 )
                {
                    node.Nodes.Clear();
                }
                else
                {
                    int index =0;
                    // Each table entry is 2 bytes in size
                    for ( int ctr = 0; ctr < entries; ctr++ )
                    {
                        ushort lcid = BitConverter.ToUInt16( tlv.Value, index );
                        index += 2;
                        node.Nodes.Add( String.Format( "Switch Table Entry {0} - LCID= {1}", ctr, lcid ) );
                    }
                }
            }

            // Table 0x55 : 16 byte entries
            else if ( tlv.PIB == MAC_PIB.Direct_Switch_Table )
            {
                // The 16 bytes are source SID (2), source NID (2), source LCID (1), destination
                // SID (2), destination NID (2), destination LCID (1) and a 6-byte EUI:
                // 2+2+1+2+2+1+6 = 16.
                entries = length / 16;
                String txt = String.Format( "0x{0:X2} - {1} = {2}", (int)mp, ApplicationSuiteLibrary.Print.Enum( mp ), entries );
                node.Text = txt;
                node.Nodes.Clear();

                if ( entries == 0 )
                {
                    node.Nodes.Clear();
                }
                else
                {
                    int index =0;

                    // Each table entry is 16 bytes in size
                    for ( int ctr = 0; ctr < entries; ctr++ )
                    {
                        ushort srcSID = BitConverter.ToUInt16( tlv.Value, index );
                        index += 2;
                        ushort srcNID = BitConverter.ToUInt16( tlv.Value, index );
                        index += 2;
                        byte srcLCID = tlv.Value[index++];

                        ushort dstSID = BitConverter.ToUInt16( tlv.Value, index );
                        index += 2;
                        ushort dstNID = BitConverter.ToUInt16( tlv.Value, index );
                        index += 2; 
                        byte dstLCID = tlv.Value[index++];
                        // A ByteArray of 6 is filled from tlv.Value at the current offset, and
                        // index is then advanced by hand to the next field.
                        ByteArray eui = new ByteArray( 6 );
                        eui.ReadMessage( tlv.Value, index );
                        index += 6;

                        // Each entry adds four sibling rows, a header and three detail lines, so
                        // the root holds 4 × entries children rather than nested groups.
                        node.Nodes.Add( String.Format( "Direct Switch Table Entry {0}", ctr + 1 ) );
                        node.Nodes.Add( String.Format( "     Src SID= {0}  Src NID= {1}  Src LCID= {2}", srcSID, srcNID, srcLCID ) );
                        node.Nodes.Add( String.Format( "     Dst SID= {0}  Dst LNID= {1} Dst LCID= {2}", dstSID, dstNID, dstLCID ) );
                        node.Nodes.Add( String.Format( "     EUI= {0}", eui ) );

                    }
                }
            }

            // Table 0x56 : 11 byte entries
            else if ( tlv.PIB == MAC_PIB.Available_Switch_Table )
            {
                // The 11 bytes are EUI (6), switch SID (2), level (1), RX level (1) and SNR (1).
                entries = length / 11;
                String txt = String.Format( "0x{0:X2} - {1} = {2}", (int)mp, ApplicationSuiteLibrary.Print.Enum( mp ), entries );
                node.Text = txt;
                node.Nodes.Clear();

                if ( entries == 0 )
                {
                    node.Nodes.Clear();
                }
                else
                {
                    int index = 0;

                    // Each table entry is 11 bytes in size
                    for ( int ctr = 0; ctr < entries; ctr++ )
                    {
                        ByteArray eui = new ByteArray( 6 );
                        eui.ReadMessage( tlv.Value, index );
                        index += 6;
                        ushort sid = BitConverter.ToUInt16( tlv.Value, index );
                        index += 2;
                        byte levels = tlv.Value[index++];
                        byte rxLevel = tlv.Value[index++];
                        byte snr = tlv.Value[index++];

                        node.Nodes.Add( String.Format( "Switch Node Entry {0}", ctr + 1 ) );
                        node.Nodes.Add( String.Format( "     EUI= {0}", eui ) );
                        node.Nodes.Add( String.Format( "     Switch SID= {0}  Switch Level= {1}", sid, levels ) );
                        node.Nodes.Add( String.Format( "     RX Level= {0}  SNR= {1}", rxLevel, snr ) );
                    }
                }
            }

            // Table 0x57 : 14 byte entries
            else if ( tlv.PIB == MAC_PIB.PHY_Comm )
            {
                // The 14 bytes are EUI (6) followed by eight single-byte fields, so a 28-byte
                // value yields 2 entries and 10 child rows.
                entries = length / 14;
                String txt = String.Format( "0x{0:X2} - {1} = {2}", (int)mp, ApplicationSuiteLibrary.Print.Enum( mp ), entries );
                node.Text = txt;
                node.Nodes.Clear();

                if ( entries == 0 )
                {
                    node.Nodes.Clear();
                }
                else
                {
                    int index = 0;

                    // Each table entry is 14 bytes in size
                    for ( int ctr = 0; ctr < entries; ctr++ )
                    {
                        ByteArray eui = new ByteArray( 6 );
                        eui.ReadMessage( tlv.Value, index );
                        index += 6;
                        byte txPower = tlv.Value[index++];
                        byte txCoding = tlv.Value[index++];
                        byte rxCoding = tlv.Value[index++];
                        byte rxPower = tlv.Value[index++];
                        byte snr = tlv.Value[index++];
                        byte txModulation = tlv.Value[index++];
                        byte txCodeModulation = tlv.Value[index++];
                        byte rxCodeModulation = tlv.Value[index++];

                        node.Nodes.Add( String.Format( "PHY Communications Parameters Entry {0}", ctr + 1 ) );
                        node.Nodes.Add( String.Format( "     EUI= {0}", eui ) );
                        node.Nodes.Add( String.Format( "     TX Power= {0}  TX Coding= {1}", txPower, txCoding ) );
                        node.Nodes.Add( String.Format( "     RX Power= {0}  RX Coding= {1}  SNR= {2}", rxPower, rxCoding, snr ) );
                        node.Nodes.Add( String.Format( "     TX Power Mod= {0}  TX Code Mod= {1}  RX Code Mode= {2}", txModulation, txCodeModulation, rxCodeModulation ) );
                    }
                }
            }
         }

        /// <summary>
        /// Colours a value red when it is new or has changed since the last reply, and black when
        /// it is the same. The bytes are stored in node.Tag for the next comparison.
        /// </summary>
        private void SetNodeData( TreeNode node, MAC_PIB_TLV tlv )
        {
            Color foreColor = Color.Black;
            // The first reply for a node always shows red, because there is nothing earlier to
            // compare against.
            if ( node.Tag == null )
            {
                foreColor = Color.Red;
                node.Tag = tlv.Value;
            }
            else
            {
                // If Tag holds something other than a byte array, no comparison is made and the
                // value shows black.
                byte[] data = node.Tag as byte[];

                //first see if all bytes are the same
                if ( data != null )
                {
                    if ( data.Length != tlv.Value.Length )
                        foreColor = Color.Red;
                    else
                    {
                        // Stops at the first differing byte, since foreColor turning red ends the
                        // loop. For example, stored {1,2,3} and new {1,9,3} stop at index 1.
                        for ( int ctr = 0; ctr < data.Length && foreColor != Color.Red; ctr++ )
                        {
                            if ( data[ctr] != tlv.Value[ctr] )
                                foreColor = Color.Red;
                        }
                    }
                }
            }

            String txt = String.Format( "0x{0:X2} - {1} = {2}", (int)tlv.PIB, ApplicationSuiteLibrary.Print.Enum( tlv.PIB ), DisplayTLV( tlv ) );
            node.Text = txt;
            node.ForeColor = foreColor;
            // Tag is overwritten even when the value is unchanged, so the next reply is always
            // compared with the latest one.
            node.Tag = tlv.Value;
        }

        /// <summary>
        /// State and Capabilities are decoded into words. Every other attribute uses the TLV's own
        /// string conversion.
        /// </summary>
        private String DisplayTLV( MAC_PIB_TLV tlv )
        {
            StringBuilder sb = new StringBuilder();

            if ( tlv.PIB == MAC_PIB.State )
            {
                sb.Append( Display0x24( tlv ) );
            }
            else if ( tlv.PIB == MAC_PIB.Capabilities )
            {
                sb.Append( Display0x2c( tlv ) );
            }
            else
                sb.Append( tlv.ConvertToString() );

            return sb.ToString();
        }

        private String Display0x24( MAC_PIB_TLV tlv )
        {
            StringBuilder sb = new StringBuilder();

            // Only the first value byte is decoded; 0 to 3 map to a role name and anything else
            // shows "Invalid Value".
            byte val = tlv.Value[0];
            switch ( val )
            {
                case 0:
                    sb.Append( "DISCONNECTED" );
                    break;
                case 1:
                    sb.Append( "TERMINAL" );
                    break;
                case 2:
                    sb.Append( "SWITCH" );
                    break;
                case 3:
                    sb.Append( "BASE" );
                    break;
                default:
                    sb.Append( "Invalid Value" );
                    break;
            }

            return sb.ToString();
        }

        private String Display0x2c( MAC_PIB_TLV tlv )
        {
            StringBuilder sb = new StringBuilder();

            // Reads the first two value bytes as a 16-bit word, but only the low eight bits are
            // tested below.
            ushort val = BitConverter.ToUInt16( tlv.Value, 0 );
            ushort mask = (ushort)0x01;
            // Each set bit appends ", name". For example, 0x0041 builds ", Aggr, Switch".
            if ( (val & mask) != 0 )
                sb.Append( ", Aggr" );
            mask = (ushort)0x02;
            if ( (val & mask) != 0 )
                sb.Append( ", CFP" );
            mask = (ushort)0x04;
            if ( (val & mask) != 0 )
                sb.Append( ", DC" );
            mask = (ushort)0x08;
            if ( (val & mask) != 0 )
                sb.Append( ", MC" );
            mask = (ushort)0x10;
            if ( (val & mask) != 0 )
                sb.Append( ", PHY Mgmt" );
            mask = (ushort)0x20;
            if ( (val & mask) != 0 )
                sb.Append( ", ARQ" );
            mask = (ushort)0x40;
            if ( (val & mask) != 0 )
                sb.Append( ", Switch" );
            mask = (ushort)0x80;
            if ( (val & mask) != 0 )
                sb.Append( ", Unknown" );

            // Strips the leading ", " so 0x0041 shows "Aggr, Switch". A value of zero sets no
            // flags and leaves an empty string, which is not touched.
            if ( sb.Length > 0 )
                sb.Remove( 0, 2 );

            return sb.ToString();
        }

        /// <summary>
        /// Every time the control becomes visible, a new refresh starts on its own thread, because
        /// each request blocks while waiting for a reply. As a background thread, it does not keep
        /// the process alive on exit.
        /// </summary>
        protected override void OnVisibleChanged( EventArgs e )
        {
            base.OnVisibleChanged( e );

            if(Visible )
            {
                ThreadStart ts = delegate()
                {
                    Refresh_PRIME_MAC_PIB();
                };
                Thread t = new Thread( ts );
                t.Name = "Refresh PRIME MAC PIB Thread";
                t.IsBackground = true;
                t.Start();
            }
        }

        /// <summary>
        /// Queues the request, then blocks until a MAC_PIB_Reply with the same id arrives from the
        /// HOST origin. A MessageTimeOutException is logged and turned into false. Any other
        /// exception is not caught here.
        /// </summary>
        protected bool SendMessage( Request_MAC_PIB mp )
        {
            bool success = true;
            BasicForm._sendQueue.QueueMessage( mp );

            try
            {
                BasicForm.WaitForResponse( mp.Id, typeof( MAC_PIB_Reply ), PLC_Message_Library.Origin.HOST );
            }
            catch ( MessageTimeOutException )
            {
                success = false;
                BasicForm.DisplayStatus( BasicForm._logStatus, "Timeout waiting for PRIME MAC PIB reply" );
            }

            return success;
        }

        /// <summary>
        /// The three modes run one after another. A timeout ends only the mode it happens in, and
        /// the next mode still runs.
        /// </summary>
        public void Refresh_PRIME_MAC_PIB()
        {
            Refresh_PRIME_MAC_PIB_Mode( "Core" );
            Refresh_PRIME_MAC_PIB_Mode( "Switch" );
            Refresh_PRIME_MAC_PIB_Mode( "Connected" );
        }

        /// <summary>
        /// Sends every displayable HOST attribute whose mode matches, one attribute per request,
        /// waiting for each reply before sending the next.
        /// </summary>
        protected void Refresh_PRIME_MAC_PIB_Mode( string mode )
        {
            Request_MAC_PIB mp = new Request_MAC_PIB();

            foreach ( MAC_PIB mib in Enum.GetValues( typeof( MAC_PIB ) ) )
            {
                FieldInfo fi = typeof( MAC_PIB ).GetField( mib.ToString() );
                bool show = true;
                // An enum value without a PIB_DataAttribute defaults to mode "core" and show =
                // true, so it is requested in the Core pass.
                string m = "core";
                PIB_DataAttribute[] attributes = (PIB_DataAttribute[])fi.GetCustomAttributes( typeof( PIB_DataAttribute ), false );
                foreach ( PIB_DataAttribute attribute in attributes )
                {
                    m = attribute.Mode.ToLower();
                    show = attribute.Display;
                    if(attribute.DeviceType != (PIB_DeviceType.HOST))
                        show = false;
                    break;
                }

                // Both sides are lower-cased, so "Core" matches an attribute mode of "CORE" or
                // "core".
                if ( show && m.CompareTo( mode.ToLower() ) == 0 )
                {
                    mp.AttributeIds.Add( mib );
                    
                    // The first timeout abandons the rest of this mode rather than waiting on
                    // every remaining attribute.
                    if ( !SendMessage( mp ) )
                        break;
                    // A fresh request after each send keeps AttributeIds down to a single id per
                    // message.
                    mp = new Request_MAC_PIB();
                }
            }
        }

        /// <summary>
        /// Has the same signature as UpdateData, so BeginInvoke can queue UpdateData with the
        /// message as its one argument.
        /// </summary>
        private delegate void UpdateDataDelegate( ApplicationSuiteLibrary.iBaseMessage msg );
    }

}
