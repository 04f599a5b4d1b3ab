/*
 * Parses a G3 active-node-list response into a PAN id and a list of node records, and notifies
 * subscribers of the static MessageReadEventHandler event after each read. ReadMessage defers to
 * the base reader and then, if anyone is subscribed, starts a new thread that passes this instance
 * to the handlers. ReadBody fills PanId and _NodeList from the TLVs while holding _Lock.
 * GetNodeList, ToString and ToXML read the parsed list, and XmlFormat describes the XML that ToXML
 * produces. The message is only ever received, so MakeBody produces no body bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;

using Common;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages
{
    [MiddleWareAttribute(MiddlewareDevices.TI_PLC_Host, MessageType.Response, 8961)]
    [MessageAttribute("DC", "Device", "G3")]
    public class G3_DC_ReceiveActiveNodeList : G3_DC_RequestActiveNodeList, iConvertXML
    {
        #region MessageDataAttribute

        [MessageDataAttribute] private UInt16 PanId { get; set; }
        /// <summary>
        /// Each ReadBody call replaces this list with a new instance instead of clearing the
        /// existing one.
        /// </summary>
        [MessageDataAttribute] private List<G3_DC_NodeInfo> _NodeList { get; set; }
        #endregion


        /// <summary>
        /// Copies the records into a new list sized to the current count, so a caller who adds to
        /// or removes from the result leaves the message's own list unchanged.
        /// </summary>
        public List<G3_DC_NodeInfo> GetNodeList()
        {
            List<G3_DC_NodeInfo> nodeList = new List<G3_DC_NodeInfo>(_NodeList.Count);

            lock (_NodeList)
            {
                nodeList.AddRange(_NodeList);
            }

            return nodeList;
        }



        /// <summary>
        /// Static, so one set of subscribers is shared by every instance and receives each message
        /// read through ReadMessage.
        /// </summary>
        public static event Common.BaseMessage.MessageHanderEvent MessageReadEventHandler;

        public G3_DC_ReceiveActiveNodeList() : base()
        {
            _Lock = new object();
            // Flag is zeroed before the standard and direction are set, so those two settings are
            // not wiped by the reset.
            MessageFlag.Flag = 0;
            MessageFlag.DC_Standard = DC_Standard.G3;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;

            // Starting with an empty list lets GetNodeList, ToString and ToXML run on a message
            // that was never read.
            _NodeList = new List<G3_DC_NodeInfo>();
        }

        public G3_DC_ReceiveActiveNodeList(Byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override Byte[] MakeBody()
        {
            return new byte[0];
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            // newOffset is returned to the caller unchanged; the handler thread does not affect
            // parsing.
            int newOffset = base.ReadMessage(serialData, offset);
            if (MessageReadEventHandler != null)
            {
                // Handlers run on their own thread, so this method returns before they finish, and
                // a handler may see the message while the caller keeps using it.
                Thread thread = new Thread(delegate() { HandleMessage(); });
                thread.Name = "Execute message handlers thread";
                thread.Start();
            }

            return newOffset;
        }

        public override int ReadBody(Byte[] serialData, int offset)
        {
            lock (_Lock)
            {
                // Read_TLV consumes the TLVs from offset onward, and the offset it returns is what
                // this method reports back to the caller.
                offset = Read_TLV(serialData, offset);
                TLV tlv = GetTLV(TLV_Id.PAN_Id);
                this.PanId = tlv.UINT16;

                _NodeList = new List<G3_DC_NodeInfo>();
                // When the body is empty, no TLV list is parsed and the node list stays empty.
                if (MessageBodyLength > 0)
                {
                    int newOffset = 0;

                    TLV nodeInfo = GetTLV(TLV_Id.ActiveNodeInfoList);

                    // Each G3_DC_NodeInfo constructor advances newOffset by ref past the record it
                    // read. For example, a 40-byte value made of two 20-byte records gives offsets
                    // 0, 20 and 40, which yields two nodes before the loop stops.
                    while (newOffset < nodeInfo.Value.Length)
                    {
                        G3_DC_NodeInfo node = new G3_DC_NodeInfo(nodeInfo.Value, ref newOffset, MessageFlag.LengthFlag);
                        _NodeList.Add(node);
                    }
                }
                else
                {
                    _NodeList = new List<G3_DC_NodeInfo>();
                }
            }

            return offset;
        }

        void HandleMessage()
        {
            // The subscriber check is repeated here because handlers may unsubscribe between the
            // check in ReadMessage and the moment this thread runs.
            if (MessageReadEventHandler != null)
            {
                MessageReadEventHandler(this);
            }
        }

        public override String ToString()
        {
            StringBuilder message = new StringBuilder();
            message.Append("G3 DC Receive Node Info.Reply:\r");
            // Prints the PAN id as four hex digits, so 171 shows as 0x00AB, and lines end with a
            // bare \r.
            message.AppendFormat("   PAN Id:\t\t\t0x{0:X4}\r", PanId);
     
            foreach (G3_DC_NodeInfo node in _NodeList)
            {
                message.Append(node.ToString());
            }

            return message.ToString();
        }

        #region iBaseMessage Members

        /// <summary>
        /// Serves as the factory method: it returns a new, already parsed instance and leaves this
        /// one untouched.
        /// </summary>
        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new G3_DC_ReceiveActiveNodeList(serialData, offset);
        }

        #endregion

        #region iConvertXML Members

        /// <summary>
        /// Produces the same tag layout as ToXML, with one sample row and each element holding its
        /// type name instead of a value.
        /// </summary>
        public string XmlFormat()
        {
            string tagFormatString = "<{0}>{1}</{0}>\r\n";
            StringBuilder formatString = new StringBuilder();
            formatString.AppendFormat(tagFormatString, "pan_id", "UInt16");
            formatString.Append("<list>\r\n");
            formatString.AppendFormat(tagFormatString, "count", "UInt16");
            formatString.Append("<row>\r\n");
            formatString.AppendFormat(tagFormatString, "short_address", "UInt16");
            formatString.AppendFormat(tagFormatString, "extended_address", "ByteArray");
            formatString.AppendFormat(tagFormatString, "hop_count", "UInt16");
            formatString.AppendFormat(tagFormatString, "path", "String");
            formatString.AppendFormat(tagFormatString, "total_attaches", "UInt32");
            formatString.AppendFormat(tagFormatString, "successfull_attaches", "UInt32");
            formatString.AppendFormat(tagFormatString, "total_detaches", "UInt32");
            formatString.AppendFormat(tagFormatString, "successfull_detaches", "UInt32");
            formatString.AppendFormat(tagFormatString, "packets_sent", "UInt32");
            formatString.AppendFormat(tagFormatString, "packets_Received", "UInt32");
            formatString.AppendFormat(tagFormatString, "bytes_sent", "UInt32");
            formatString.AppendFormat(tagFormatString, "bytes_received", "UInt32");
            formatString.Append("</row>\r\n");
            formatString.Append("</list>\r\n");

            return formatString.ToString();
        }

        public string ToXML()
        {
            StringBuilder xmlString = new StringBuilder();
            string tagFormatString = "<{0}>{1}</{0}>\r\n";

            xmlString.AppendFormat(tagFormatString, "pan_id", PanId);
            xmlString.Append("<list>\r\n");
            // count is the number of row elements that follow, one per node, each filled by that
            // node's own ToXML.
            xmlString.AppendFormat(tagFormatString, "count", _NodeList.Count);

            foreach (G3_DC_NodeInfo node in _NodeList)
            {
                xmlString.Append("<row>\r\n");
                xmlString.Append(node.ToXML());
                xmlString.Append("</row>\r\n");

            }

            xmlString.Append("</list>\r\n");

            return xmlString.ToString();
        }

        public void ReadXml(XmlDocument xmlDoc)
        {
        }

        public List<Type> XML_DataTypeList()
        {
            return null;
        }

        #endregion
    }
}
