/*
 * Serves as a generic status reply made of a header and an optional 16-bit status code. It is also
 * a factory: RegisterMessage maps the Set_Information id with a 6-byte body to this instance, and
 * CreateMessage builds a new Status_Reply from the bytes. Constructors default to PLC origin,
 * unsolicited, body length 6, and id 0xFF unless an id is given; ReadMessage then replaces these
 * from the parsed header.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;
using System.IO;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Device", new string[] {"ALL"})]
    [MiddleWareAttribute(MessageType.Reply, 0, new MiddlewareDevices[] { MiddlewareDevices.Panther_2X, MiddlewareDevices.Panther, MiddlewareDevices.LITE, MiddlewareDevices.LITE_4X, MiddlewareDevices.PLC_Tap, MiddlewareDevices.Serval, MiddlewareDevices.Serval_2X })]
    public class Status_Reply : HostBaseMessage, iMessageFactory
    {
        [MessageDataAttribute]
        public StatusCode Status { get; set; }
        public Status_Reply()
        {
            // 0xFF stays the id until ReadMessage or the caller sets another.
            this.Id = 0xFF;
            Origin = Origin.PLC;
            Reply = PLC_Message_Library.Reply.UnSolicited;
            // Six is the body length that includes the 2-byte status; ReadMessage treats a 4-byte
            // body as having none.
            this.MessageBodyLength = 0x06;
        }
        public Status_Reply(HostMessageId id)
        {
            this.Id = (uint)id;
            Origin = Origin.PLC;
            Reply = PLC_Message_Library.Reply.UnSolicited;
            this.MessageBodyLength = 0x06;
        }

        public Status_Reply(UInt32 id)
        {
            this.Id = id;
            Origin = Origin.PLC;
            Reply = PLC_Message_Library.Reply.UnSolicited;
            this.MessageBodyLength = 0x06;
        }

        public Status_Reply(Byte[] serialData, int offset)
        {
            this.Id = 0xFF;
            Origin = Origin.PLC;
            Reply = PLC_Message_Library.Reply.UnSolicited;
            this.MessageBodyLength = 0x06;
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // A 4-byte body has no status bytes and is read as success; any other length reads 2
            // status bytes.
            if( this.MessageBodyLength == 4)
                Status = StatusCode.Success;  
            else
            {
                Status = (StatusCode)BitConverter.ToUInt16(serialData, offset);
                offset += 2;
            }
            return offset;
        }
        public override string ToString()
        {
  
            // Id is cast to HostMessageId so the message name, not the number, is printed.
            string str = string.Format("{0}.Reply: Status= {1}\r", Print.Enum((HostMessageId)Id), Print.Enum(this.Status));
            return str;
        }


        #region iMessageFactory Members

        // A new object per call keeps decoded messages from sharing the factory's fields.
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new Status_Reply(serialData, offset);
        }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // Registers id 4 with a 6-byte body; the low 32 bits hold the body length. Id 9 is
            // decoded by Network_Unregister, which tells the request from the reply.
            ulong key = ((ulong)HostMessageId.Set_Information << 32) | 6UL;


            KeyValuePair<ulong, iMessageFactory> p1 = new KeyValuePair<ulong, iMessageFactory>(key, this);
            return new KeyValuePair<UInt64, iMessageFactory>[] { p1 };
        }
        #endregion

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            int dataBytes = 0;
            try
            {
                // Writes only the status; the 2 returned excludes the header.
                messageStream.Write(BitConverter.GetBytes((ushort)Status), 0, 2);
                dataBytes = 2;
            }
            catch
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + this.MessageBodyLength.ToString());
            }
            return dataBytes;
        }
    }
}
