/*
 * Holds two G3 messages. G3_DC_PathDiscoveryResult decodes a path discovery notification from the
 * concentrator. Its ReadBody fills the base TLV table, takes the short address from tag 0x0700,
 * and unpacks tag 0x070B as a 16-bit hop count followed by that many 16-bit path entries, which
 * ToXML and ToString then render through GetPath. It registers itself as the factory for its
 * ExtendedId, so incoming frames become new instances through CreateMessage. G3_Get_ADP_IB is the
 * host request for one ADP IB attribute: a PIB_Id TLV nested inside an ADP_IB_Request TLV, with
 * registration left to G3_DC_PIB_Factory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Common;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using CalraVan.Messages.G3_Messages;

namespace CalraVan.Messages
{
    /// <summary>
    /// ADP_PATH_DISCOVERY_NTF
    /// Support the routing table
    /// </summary>
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.G3_DC, MessageType.Response, 0x2306)]      
    public class G3_DC_PathDiscoveryResult : Common.BaseMessage, iConvertXML
    {
        private UInt16 shortAdress;
        private UInt16 hopCount;
        // Holds the path node addresses in the order they are read from the 0x070B buffer; after
        // ReadBody its length equals HopCount.
        private UInt16[] Path;

        #region Properties

        [MessageDataAttribute]
        public UInt16 ShortAddress
        {
            get { return shortAdress; }
            set { shortAdress = value; }
        }

        [MessageDataAttribute]
        public UInt16 HopCount
        {
            get { return hopCount; }
            set { hopCount = value; }
        }


        [MessageDataAttribute]
        public UInt16[] PathArray
        {
            get { return Path; }
            set { Path = value; }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Creates a message
        /// </summary>
        public G3_DC_PathDiscoveryResult()
        {
            Id = 0x00000075;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            MessageFlag.DC_Standard = DC_Standard.G3;
            MessageFlag.LengthFlag = LengthFlag.Short;
            MessageBodyLength = 42;
        }

        /// <summary>
        /// Reads a message from the byte array
        /// </summary>
        /// <param name="data">raw message</param>
        /// <param name="offset">offset to message body</param>
        public G3_DC_PathDiscoveryResult(byte[] data, int offset)
        {
            ReadMessage(data, offset);
        }
        #endregion

        #region Base_Message

        /// <summary>
        /// message body
        /// </summary>
        /// <param name="serialData">byte data</param>
        /// <param name="offset">offset from start of byte data to message body</param>
        /// <returns></returns>
        public override int ReadBody(byte[] serialData, int offset)
        {
            // Read_TLV parses the body TLVs into _TLV_Dictionary and returns the offset after
            // them, so it must run before the lookups below.
            offset = base.Read_TLV(serialData, offset);

            ShortAddress = _TLV_Dictionary[(UInt16)0x0700].UINT16;
            byte[] buffer = _TLV_Dictionary[(UInt16)0x070B].Value;
            ushort value = 0;
            // Each Read call starts at the offset the previous one returned. For a hop count of 3,
            // Read runs four times: once for the count and three times for the path entries.
            int newOffset = Read(buffer, 0, out value);
            HopCount = value;
            // A hop count of 0 leaves an empty array rather than null.
            PathArray = new UInt16[HopCount];
            if (HopCount > 0)
            {
                for (int i = 0; i < HopCount; i++)
                {
                    newOffset = Read(buffer, newOffset, out value);
                    PathArray[i] = value;
                }
            }
            // newOffset only indexes the 0x070B value buffer, so the offset returned is the one
            // from Read_TLV.
            return offset;
        }
        #endregion

        #region BaseMessage
        public override byte[] MakeBody()
        {
            return null;
        }

        /// <summary>
        /// Connects a message to a factory based on the ExtendedId
        /// </summary>
        /// <returns></returns>
        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // Registers this instance as the factory for its ExtendedId; that factory then builds
            // fresh messages through CreateMessage.
            return new System.Collections.Generic.KeyValuePair<ulong, iMessageFactory>[] { new System.Collections.Generic.KeyValuePair<ulong, iMessageFactory>(this.ExtendedId, this) };
        }

        /// <summary>
        /// Creates a message
        /// </summary>
        /// <param name="serialData">message body</param>
        /// <param name="offset">offset of message body</param>
        /// <returns>message instance</returns>
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new G3_DC_PathDiscoveryResult(serialData, offset);
        }
        #endregion
        #region iConvertibleXML

        // Describes the fields rather than their values: each element carries a type name and uses
        // the same element name that ToXML emits.
        public string XmlFormat()
        {
            string XML_LINESTRING = "<{0}>{1}</{0}>\r\n";
            StringBuilder xmlBuilder = new StringBuilder();

            xmlBuilder.AppendFormat(XML_LINESTRING, "short_address", "UInt16");
            xmlBuilder.AppendFormat(XML_LINESTRING, "hop_count", "UInt16");
            xmlBuilder.AppendFormat(XML_LINESTRING, "path", "String");
            return xmlBuilder.ToString();
        }

        // Joins entries as decimal numbers separated by ", " and trims the trailing separator, so
        // entries 1 and 5 give "1, 5". A null or empty array gives an empty string.
        private string GetPath()
        {
            StringBuilder strPath = new StringBuilder();
            if (this.PathArray != null)
            {
                foreach (UInt16 item in PathArray)
                {
                    strPath.AppendFormat("{0}, ", item);
                }
            }
            return strPath.ToString().TrimEnd(new char[] { ' ', ',' });
        }

        public string ToXML()
        {
            StringBuilder sb = new StringBuilder();
            string XML_LINESTRING = "<{0}>{1}</{0}>\r\n";
            // XML values use default decimal formatting, while ToString prints the short address
            // as four hex digits.
            sb.AppendFormat(XML_LINESTRING, "short_address", this.ShortAddress);
            sb.AppendFormat(XML_LINESTRING, "hop_count", this.HopCount);
            sb.AppendFormat(XML_LINESTRING, "path", this.GetPath());
            return sb.ToString();
        }

        public void ReadXml(System.Xml.XmlDocument xmlDoc)
        {
            // Reading this message from XML is not supported and throws.
            throw new NotSupportedException();
        }

        public List<Type> XML_DataTypeList()
        {
            return null;
        }
        #endregion

        public override string ToString()
        {
            // Lines in this text are separated by a bare carriage return.
            StringBuilder sbPath = new StringBuilder();
            sbPath.Append("G3 DC Path Discover Result:\r");
            sbPath.AppendFormat("   Short Address:\t0x{0:X4}\r", ShortAddress);
            sbPath.AppendFormat("   Hop Exp_Prec_GMK_Time:\t0x{0}\r", HopCount);
            sbPath.AppendFormat("   Path:\t\t{0}\r", GetPath());
            return sbPath.ToString();
        }
    }


    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.G3_DC, MessageType.Request, 0x1307)]
    public class G3_Get_ADP_IB : BaseMessage
    {
        private G3_ADP_IB_Id pIB_Id;

        #region Properties
        [MessageDataAttribute]
        public G3_ADP_IB_Id PIB_Id 
        {
            get { return pIB_Id; }
            set { pIB_Id = value; } 
        }
        #endregion
        #region Constructors

        public G3_Get_ADP_IB()
        {
            Id = 0x00000076;
            MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            MessageFlag.DC_Standard = DC_Standard.G3;
            MessageFlag.LengthFlag = LengthFlag.Short;
            MessageBodyLength = 10;
        }

        public G3_Get_ADP_IB(byte[] data, int offset)
        {
            ReadMessage(data, offset);
        }
        #endregion
        #region BaseMessage

        public override int ReadBody(byte[] serialData, int offset)
        {
            // Uses the same two-level unwrap as the MAC PIB request: the outer TLV comes from
            // serialData at offset, and the inner TLV comes from the outer TLV's contents starting
            // at zero.
            TLV tlv1 = new TLV(serialData, ref offset, LengthFlag.Short);
            int renewOffset = 0;
            TLV tlv2 = new TLV(tlv1, ref renewOffset);
            this.PIB_Id = (G3_ADP_IB_Id)tlv2.UINT16;
            return offset;
        }

        public override byte[] MakeBody()
        {
            MemoryStream stream = new MemoryStream();

            // The inner 2-byte PIB_Id TLV is built first because the outer ADP_IB_Request TLV is
            // constructed around it.
            TLV tlv2 = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            tlv2.UINT16 =(ushort)this.PIB_Id;

            TLV tlv1 = new TLV(TLV_Id.ADP_IB_Request, tlv2);
            tlv1.MakeTLV(stream);

            return stream.ToArray();
        }

        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // Registration is handed to G3_DC_PIB_Factory, and its entries are returned in place
            // of one for this class; CreateMessage here throws.
            G3_DC_PIB_Factory factory = new G3_DC_PIB_Factory();
            return factory.RegisterMessage();
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            throw new NotSupportedException();
        }
        #endregion 
    }
}
