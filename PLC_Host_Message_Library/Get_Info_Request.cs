using System;
using System.Text;
using System.Collections.Generic;

using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Get_Info_Request message.  Actively Gets a single TLV from the PLC rather than waiting for a Get_Info.Indication message.
    /// </summary>
    [MessageAttribute("PLC", "Host", "G3", "P1901.2", "PRIME")]
	[MiddleWareAttribute( MessageType.MessageOriginator, 0x1002, MiddlewareDevices.G3, MiddlewareDevices.HPGP, MiddlewareDevices.PLC_1_0)]
	public class Get_Info_Request : HostBaseMessage, iMessageFactory
	{
        /// <summary>
        /// TLV Identification, essentially the name of the information being requested.
        /// </summary>
        [MessageDataAttribute]
        public Get_Info_TLV_Id TLV_Id { get; set; }
        
        /// <summary>
        /// Default Constructor for this message.
        /// </summary>
        public Get_Info_Request()
        {
            // Id 20 matches the 20 hard-coded in RegisterMessage's key; change both together.
            Id = (uint)HostMessageId.Get_Info;
            Origin = Origin.Host;
            Reply = Reply.Is_Message;
            MessageBodyLength = 6;
        }

        /// <summary>
        /// Parameterized Constructor for this message.  Parses the fiven buffer for the messages field values.
        /// </summary>
        /// <param name="serialData">Buffer containing serialized data.</param>
        /// <param name="offset">Offset into buffer where this serialized data starts.</param>
        public Get_Info_Request(byte[] serialData, int offset)
        {
            // This constructor does not chain to the default one, so Id, Origin, Reply and
            // MessageBodyLength keep whatever the base constructor set, apart from what
            // base.ReadMessage fills in.
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Reads the serialized data form a buffer and populates this class with its contents.
        /// </summary>
        /// <param name="serialData">Buffer containing serialized data.</param>
        /// <param name="offset">Offset into buffer where this serialized data starts.</param>
        /// <returns>Offset to the next field iin the buffer, after the message has been parsed.</returns>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            // There is no try/catch here, so buffer errors escape as their raw exception type, not
            // InvalidMessageException.
            offset = base.ReadMessage(serialData, offset);
            TLV_Id = (Get_Info_TLV_Id)BitConverter.ToUInt16(serialData, offset);
            offset += 2;

            return offset;
        }

        /// <summary>
        /// ToString() method for this message.
        /// </summary>
        /// <returns>A string representation of this message.</returns>
        public override string ToString()
        {
            string sb = string.Format("{0}.Request: TLV Id= {1}\r", Print.Enum((HostMessageId)Id), Print.Enum(TLV_Id));

            return sb;
        }

        /// <summary>
        /// This method is part of the factory pattern necessary to produce messages from serial buffers.
        /// </summary>
        /// <param name="serialData">Serialized message buffer</param>
        /// <param name="offset">Location of begining of message in buffer</param>
        /// <returns>Newly crated message class that are in the indicated buffer.</returns>
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Every frame registered under this key becomes a Get_Info_Request; no origin check is
            // made as in other factories.
            return new Get_Info_Request(serialData, offset);
        }

        /// <summary>
        /// Registers this class as the message factory for the message class it understands.
        /// 
        /// Must match the MessageTYpeId that is the key object in the Data_Type_Request subclass.
        /// </summary>
        /// <returns>Registration information</returns>
        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Here the Id 20 goes in the upper 32 bits and 6 in the lower, giving
            // 0x0000001400000006.
            UInt64 key = (ulong)HostMessageId.Get_Info * 0x100000000UL + 6UL;
            KeyValuePair<UInt64, iMessageFactory> pair = new KeyValuePair<UInt64, iMessageFactory>(key, this);

            KeyValuePair<UInt64, iMessageFactory>[] pairs = new KeyValuePair<UInt64, iMessageFactory>[1];
            pairs[0] = pair;

            return pairs;
        }

        /// <summary>
        /// Serialize Get_Info.Request class into a byte array to be set to a remote device.
        /// </summary>
        /// <param name="headerStream">Memory stream with only the message serial data</param>
        /// <param name="messageStream">Memory stream with header and message serial data</param>
        /// <returns>Number of bytes written into byte buffer</returns>
        public override int MakeMessage(System.IO.MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            int totalLength = 0;

            try
            {
                messageStream.Write(BitConverter.GetBytes((UInt16)TLV_Id), 0, 2);
                totalLength += 2;
            }
            catch
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
            }

            return totalLength;
        }
    }
}
