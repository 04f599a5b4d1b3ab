/*
 * Represents a request for PHY PIB attributes, whose body is a list of two-byte attribute IDs.
 * ReadMessage reads IDs until MessageBodyLength is used up, and MakeMessage writes them back in
 * list order. Response builds a PHY_PIB_Reply with one two-byte TLV per requested ID, whose value
 * is that ID's position in the request. The iConvertXML members turn a single attribute_id element
 * into text for the transaction recorder and read it back when a reply is replayed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Attributes;
using IP_Protocols;

namespace PLC_Host_Message_Library
{
    #region Request_PHY_PIB

    [MessageAttribute("PLC", "Host", ExcludedDeviceType="FLEX Lite")]
    [MiddleWareAttribute(MessageType.Set,(ushort)GET_Parameter.GET_PHY_PIB,
        new MiddlewareDevices[] { MiddlewareDevices.G3_Cenelec_Band,       // legacy CENELEC create request
    MiddlewareDevices.G3_FCC_Band,
    MiddlewareDevices.FCCBand })]
    public class Request_PHY_PIB : HostBaseMessage, iConvertXML
    {
        [PIB_DataAttribute(Display=true)]
        public virtual List<PHY_PIB> AttributeIds
        {
            get { return _attributeIds; }
            set { _attributeIds = value; }
        }

        private List<PHY_PIB> _attributeIds;

        public Request_PHY_PIB()
            : base()
        {
            Id = (uint)iBaseHeader_Id.REQUEST_PHY_PIB;
            Origin = Origin.External_Host;
            Reply = Reply.No_Response;
            MessageBodyLength = 0;
            // The list must exist before ReadMessage and ReadXml run, because both append to it.
            AttributeIds=new List<PHY_PIB>();
        }

        public Request_PHY_PIB(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        #region iBaseMessage Members

        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                offset = base.ReadMessage(dataArray, offset);
                // i starts at 4 because the first four counted bytes are not part of the ID list,
                // then steps by 2 per ID. For example, a MessageBodyLength of 10 reads IDs at i =
                // 4, 6 and 8, which is three IDs.
                for (int i = 4; i < MessageBodyLength; i += 2, offset+=2)
                {
                    PHY_PIB id = (PHY_PIB)BitConverter.ToUInt16(dataArray, offset);
                    // IDs are appended, so reading into an instance that already holds IDs keeps
                    // the old ones in front.
                    AttributeIds.Add(id);
                }
            }
            catch (Exception ie)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ie);
            }
            return offset;

        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("PHY PIB.Request:\r");
            foreach (PHY_PIB phyPib in AttributeIds)
            {
                // X2 pads to at least two hex digits, and IDs above 0xFF print with more.
                sb.AppendFormat("     0x{0:X2} - {1}\r", (int)phyPib, Print.Enum(phyPib));
            }
            return sb.ToString();
        }

        public override iBaseMessage[] Response()
        {
            // Status is always 0 and every TLV is two bytes long, so a reply to N IDs carries N
            // TLVs in request order, with values 0 to N-1.
            PHY_PIB_Reply phyPibReply = new PHY_PIB_Reply();
            phyPibReply.Status = 0;
            int index = 0;
            foreach (PHY_PIB attributeId in AttributeIds)
            {
                PHY_PIB_TLV tlv = new PHY_PIB_TLV();
                tlv.Length = (ushort)2;
                tlv.Value = BitConverter.GetBytes((ushort)index++);  // we don't have the attribute values, use the index to return values inthe same order as requested.
                tlv.PHY_PIB = attributeId;
                phyPibReply.TLV_List.Add(tlv);
            }
            return new iBaseMessage[] { phyPibReply };
        }

        public override int MakeMessage(System.IO.MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            // Counts two bytes per ID and excludes any header, so an empty list writes nothing and
            // returns 0.
            int totalLength = 0;
            try
            {
                foreach (PHY_PIB phyPib in AttributeIds)
                {
                    messageStream.Write(BitConverter.GetBytes((ushort)phyPib), 0, sizeof(ushort));
                    totalLength += sizeof(ushort);
                }
            }
            catch
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
            }
            return totalLength;
        }

        #endregion

        #region iConvertXML Members

        public string XmlTag
        {
            get { return "attribute_id"; }
        }


        public string XmlFormat()
        {
            return string.Format("<{0}>{1}</{0}>\r\n", XmlTag, "enumeration - PHY_PIB");
        }

        // to give XML format to the transaction recorder.
        public string ToXML()
        {
            string val = "";
            // Only a request with exactly one ID produces XML; zero or several IDs give an empty
            // string.
            if (AttributeIds.Count == 1)
                val = string.Format("<{0}>{1}</{0}>\r\n", "attribute_id", Print.Enum(AttributeIds[0]));
            return val;
        }

        // to read in fake PLC_Network packet response.
        public void ReadXml(XmlDocument xmlDoc)
        {
            // The // XPath finds the first attribute_id element anywhere in the document, and any
            // later ones are ignored.
            XmlNode node = xmlDoc.SelectSingleNode("//" + XmlTag);
            if ((node != null) && (node.InnerText.Length > 0))
            {
                // Parsing ignores case and accepts enum names or numeric strings, as Enum.Parse
                // does. An unknown name throws out of this method and adds nothing to the list.
                PHY_PIB id =(PHY_PIB) Enum.Parse(typeof(PHY_PIB), node.InnerText, true);
                AttributeIds.Add(id);
            }
        }

        // Lists PHY_PIB as the only type that this message's XML element holds.
        public List<Type> XML_DataTypeList()
        {
            List<Type> _list = new List<Type>(1);
            _list.Add(typeof(PHY_PIB));
            return _list;
        }

        #endregion
    }
    #endregion
}
