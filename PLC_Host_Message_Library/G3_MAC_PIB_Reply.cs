/*
 * Decodes and encodes the reply to a G3 MAC PIB read: a 16-bit status followed by a
 * G3_MAC_PIB_TLV. ReadMessage lets the base class parse the header, then either treats a 4-byte
 * body as success with no TLV or reads the status and TLV. MakeMessage writes status then TLV and
 * returns the body bytes it wrote.
 */
using System;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Device", new string[] { "G3", "P1901.2" })]
    [MiddleWareAttribute(MessageType.Reply, 0x2014, new MiddlewareDevices[] { MiddlewareDevices.Panther, MiddlewareDevices.Panther_2X })]
    public class G3_MAC_PIB_Reply : HostBaseMessage
    {
        [MessageDataAttribute]
        public StatusCode Status { get; set; }

        [PIB_DataAttribute(ReadOnly = true, ForceXML= true)]
        public G3_MAC_PIB_TLV MAC_PIB_TLV { get; set; }

        public G3_MAC_PIB_Reply()
        {
            Id = (uint)HostMessageId.Get_MAC_PIB;
            this.Origin = Origin.PLC;
            this.Reply = PLC_Message_Library.Reply.UnSolicited;
            this.MessageBodyLength = 0;
        }

        // The default constructor's id and origin are set first and then replaced by whatever
        // ReadMessage parses.
        public G3_MAC_PIB_Reply(Byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // A 4-byte body carries no status; it is taken as success and the TLV stays null.
            if (this.MessageBodyLength == 4)
                Status = StatusCode.Success;
            else
            {
                Status = (StatusCode)BitConverter.ToUInt16(serialData, offset);
                offset += 2;
                // The TLV constructor advances offset through the ref parameter.
                this.MAC_PIB_TLV = new G3_MAC_PIB_TLV(serialData, ref offset);
            }
            return offset;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("G3 MAC PIB.Reply:\t\r");
            sb.AppendFormat("     Status:\t{0}\r", Print.Enum(Status));
            // MAC_PIB_TLV is null after a 4-byte reply.
            if (MAC_PIB_TLV != null)
                sb.AppendFormat("     {0}\r", MAC_PIB_TLV.ToString());
            return sb.ToString();
        }
        public override int MakeMessage(System.IO.MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            int dataBytes = 0;
            try
            {
                messageStream.Write(BitConverter.GetBytes((ushort)Status), 0, 2);
                dataBytes = 2;
                // With MAC_PIB_TLV null, as after a 4-byte reply, this call throws and is reported
                // as InvalidMessageException.
                dataBytes += this.MAC_PIB_TLV.MakeMessage(messageStream);
            }
            catch
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + this.MessageBodyLength.ToString());
            }
            // Counts only body bytes; headerStream is not written here.
            return dataBytes;
        }
    }
}
