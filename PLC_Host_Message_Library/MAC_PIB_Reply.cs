/*
 * Represents a device reply that carries a 16-bit status followed by a list of MAC PIB
 * type-length-value entries (TLVs). ReadMessage parses the base header. It then either treats a
 * four-byte body as status-only, or reads the status and walks the TLVs until the byte count
 * reaches the body length. MakeMessage writes the status and asks each TLV to serialize itself.
 * The XML methods describe and render only the status and the first TLV, and reading XML is not
 * supported. Subclasses override ReadMessage and the XML methods to reinterpret the same TLV data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

using PLC_Attributes;
using PLC_Message_Library;
using ApplicationSuiteLibrary;


namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Device", "PRIME")]
    [MiddleWareAttribute(MessageType.PLC, 0x2018, MiddlewareDevices.PRIME)]
    public class MAC_PIB_Reply : HostBaseMessage, iConvertXML
    {
        #region MAC_PIB::Fields

        private UInt16 status;
        /// <summary>
        /// Filled by ReadMessage and written by MakeMessage; the constructor creates it empty, and
        /// parsing appends to it without clearing it.
        /// </summary>
        private List<MAC_PIB_TLV> tlvList;

        #endregion   // END MAC_PIB::Fields
        
        #region MAC_PIB::Properties

        [MessageDataAttribute]
        public UInt16 Status { get { return this.status; } set { this.status = value; } }

        [PIB_Data]
        public List<MAC_PIB_TLV> TLV_List { get { return this.tlvList; } set { this.tlvList = value; } }

        #endregion   //END MAC_PIB::Properties
                
        #region MAC_PIB::Construction
        
        public MAC_PIB_Reply()
        {
            this.Id = (uint)HostMessageId.Get_MAC_PIB;
            this.Origin = Origin.Device;
            this.Reply = Reply.Request;
            this.MessageBodyLength = 0;
            this.TLV_List = new List<MAC_PIB_TLV>();
        }

        /// <summary>
        /// Chains to the defaults, so TLV_List exists before parsing adds to it.
        /// </summary>
        public MAC_PIB_Reply(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset); 
        }
        #endregion   // END MAC_PIB::Construction
        
        #region MAC_PIB:: Base Message Interface Methods
        
        /// <summary>
        /// Creates the message in string format
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder stringData = new StringBuilder();
            stringData.Append("MAC PIB.Reply:\r");
            stringData.AppendFormat("Status:\t{0}\r", this.status);
            foreach ( MAC_PIB_TLV data in this.TLV_List)
                stringData.AppendFormat("0x{0:X2} - {1}\r", (int)data.PIB, data.ToString());
            return stringData.ToString();
        }

        /// <summary>
        /// Reads an input serial bytestream from the serial port
        /// </summary>
        /// <param name="serialData">the byte array that contains the data</param>
        /// <param name="offset">where to start in the array</param>
        /// <returns>the number of bytes processed</returns>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // When the body length is exactly 4, nothing is read past the header: Status becomes 0
            // and TLV_List is left as it was.
            if (this.MessageBodyLength == sizeof(UInt32))
                this.Status = 0;
            else
            {
                this.Status = BitConverter.ToUInt16(serialData, offset);
                offset += sizeof(UInt16);
                // The byte count starts at 6 and grows by each TLV's Size until it reaches the
                // body length; with a body length of 14, one 8-byte TLV takes the count from 6 to
                // 14 and ends the loop.
                for (int len = 0, read = 6; read < this.MessageBodyLength; read += len)
                {
                    MAC_PIB_TLV data = new MAC_PIB_TLV(serialData, offset);
                    // A Size of zero or less would never advance the loop, and a Size running past
                    // the end of the array would read beyond the data, so both stop parsing with
                    // InvalidMessageException.
                    if (data.Size <= 0 || offset + data.Size > serialData.Length)
                        throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString());
                    offset += data.Size;
                    len = data.Size;
                    TLV_List.Add(data);
                }
            }
            return (offset);
        }

        /// <summary>
        /// Converts the data set into a series of bytes that 
        /// can be written onto the serial connections or the network
        /// using a high-level socket (TCP/IP, UDP) or low-level socket (Raw)
        /// 
        /// upon return the headerStream and messageStream are set for the XML request and response
        /// </summary>
        /// <param name="headerStream">for returning the header in the compiled data</param>
        /// <param name="messageStream">for returning the payload in the compiled data</param>
        /// <returns>always 0</returns>
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            int count = 0;
            try
            {
                int length = 0;

                // Status always goes first, as two bytes in BitConverter's host byte order.
                messageStream.Write(BitConverter.GetBytes(this.Status), 0, sizeof(UInt16));
                length += sizeof(UInt16);

                foreach (MAC_PIB_TLV tlv in TLV_List)
                {
                    // Each TLV writes itself and returns its byte count, which is added to the
                    // returned length; a status plus TLVs of 5 and 3 bytes makes the method return
                    // 10.
                    length += tlv.MakeMessage(messageStream);
                }
                count = length;
            }
            catch
            {
                // Any exception while writing is replaced by InvalidMessageException carrying the
                // id and body length.
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString());
            }
            return (count);
        }
        #endregion END MAC_PIB.Reply.Base_Message.Interface Methods

        #region MAC_PIB::XML Interface Methods
        /// <summary>
        /// Lists the XML element names with a description of each type, matching the elements that
        /// ToXML emits.
        /// </summary>
        public virtual string XmlFormat()
        {
            StringBuilder xmlTypes = new StringBuilder();
            string subFormat = "<{0}>{1}</{0}>\r\n";
            xmlTypes.AppendFormat(subFormat, "status", this.Status.GetType().Name);
            xmlTypes.AppendFormat(subFormat, "mac_pib", "enumeration - " + typeof(MAC_PIB).Name);
            xmlTypes.AppendFormat(subFormat, "value", "UInt32");
            xmlTypes.AppendFormat(subFormat, "bytearray", "ByteArray");

            return (xmlTypes.ToString());
        }

        public virtual string ToXML()
        {
            StringBuilder xmlData = new StringBuilder();

            string subFormat = "<{0}>{1}</{0}>\r\n";

            xmlData.AppendFormat(subFormat, "status", this.Status);
            MAC_PIB_TLV tlv = null;
            // With no TLVs, the PIB is reported as unknown and both value elements are left empty.
            if (this.TLV_List == null || this.TLV_List.Count == 0)
            {
                xmlData.AppendFormat(subFormat, "mac_pib", "unknown");
                xmlData.AppendFormat(subFormat, "bytearray", "");
                xmlData.AppendFormat(subFormat, "value", "");
            }
            else
            {
                // Only the first TLV is rendered, even when several were parsed.
                tlv = this.TLV_List[0];
                xmlData.AppendFormat(subFormat, "mac_pib", Print.Enum(tlv.PIB));
                // TLVs whose length is 3, or more than 4 bytes, go into bytearray and the rest
                // into value: a 2-byte TLV fills value, a 6-byte one fills bytearray.
                if (tlv.Length == 3 || tlv.Length > sizeof(UInt32))
                {
                    xmlData.AppendFormat(subFormat, "bytearray", tlv.ConvertToString());
                    xmlData.AppendFormat(subFormat, "value", "");
                }
                else
                {
                    xmlData.AppendFormat(subFormat, "bytearray", "");
                    xmlData.AppendFormat(subFormat, "value", tlv.ConvertToString());
                }
            }
            return (xmlData.ToString());
        }

        public void ReadXml(XmlDocument xmlDoc)
        {
            // Reading from XML always throws NotSupportedException.
            throw new NotSupportedException();
        }

        public List<Type> XML_DataTypeList()
        {
            // Returns one type, MAC_PIB, the enumeration named in XmlFormat.
            List<Type> types = new List<Type>(1);
            types.Add(typeof(MAC_PIB));
            return (types);
        }

        #endregion // END MAC_PIB::XML Interface Methods
    
    }
}
