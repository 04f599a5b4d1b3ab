using System;
using System.Text;
using System.IO;

using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
	/// <summary>
	/// This message allows the host to request the current value of a G3 MAC Pib from the PLC.
	/// 
	/// Note that some G3 MAC PIBs may not be available on devices that don't have those functions
	/// (I.E. Border Router PIBs on a node).
	/// </summary>
	[MessageAttribute("PLC", "Host", "G3", "P1901.2")]
    [MiddleWareAttribute(MessageType.MessageOriginator, 0x100d, MiddlewareDevices.G3, MiddlewareDevices.HPGP)]
	public class Request_G3_MAC_PIB : HostBaseMessage
	{
        /// <summary>
        /// PIB ID to be requested from the PLC
        /// </summary>
        [MessageDataAttribute(Format = "0x{0:X8}")]
        [PIB_DataAttribute(Display = true)]
        public UInt32 PIB_ID { get; set; }

        /// <summary>
        /// For indexed PIBs this is the Index that we want.
        /// </summary>
        [MessageDataAttribute]
        public UInt16 Index { get; set; }

        /// <summary>
		/// Construct a Request_G3_MAC_PIB message, initialize it to sensible values.
		/// </summary>
		public Request_G3_MAC_PIB()
			: base()
		{
            // MessageBodyLength stays 0 here even though MakeMessage writes 6 body bytes.
            Id = (uint)HostMessageId.Get_MAC_PIB;
            Origin = Origin.Host;
            Reply = Reply.MessageOnly;
            MessageBodyLength = 0;

            // Data
            PIB_ID = 0;
            Index = 0;
		}

        /// <summary>
        /// Construct a Request_G3_MAC_PIB message, and parse write message from the buffer.
        /// </summary>
        /// <param name="serialData">Binary Buffer containing serialized data to create Request_G3_MAC_PIB.</param>
        /// <param name="offset">Location of begining of message data</param>
        public Request_G3_MAC_PIB(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Serialized data to the id and total length of the message in the byte buffer.
        /// </summary>
        /// <param name="dataArray">Binary containing serialized data to create Request_G3_MAC_PIB</param>
        /// <param name="offset">Location of begining of message data</param>
        /// <returns>Updated offset of last byte read from buffer</returns>
        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                offset = base.ReadMessage(dataArray, offset);
                // The PIB id is 4 bytes and the index 2, little-endian, giving 6 body bytes that
                // match MakeMessage's order.
                PIB_ID = BitConverter.ToUInt32(dataArray, offset);
                offset += 4;
                // Index is read for every PIB, including ones that are not indexed.
                Index = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;
            }
            catch (Exception ex)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ex);
            }

            return offset;
        }

        /// <summary>
        /// Return all attributes of Request_G3_MAC_PIB
        /// </summary>
        /// <returns>String containing a multi-line description of Request_G3_MAC_PIB</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("G3 MAC PIB.Request:\r");
            sb.AppendFormat("     Requesting:\t{0} - 0x{1:X8}\r", G3_MAC_PIB.Get_PIB_Name(PIB_ID), PIB_ID);
            sb.AppendFormat("     Index:\t{0}\r", Index);

            return sb.ToString();
        }

        /// <summary>
        /// Returns a set Response message to this this message type.
        /// </summary>
        /// <returns>Return an array of responses to this message.</returns>
        public override iBaseMessage[] Response()
        {
            // This builds a sample reply for testing: success status and a zero-filled value sized
            // to the PIB's known length.
            G3_MAC_PIB_Reply msg = new G3_MAC_PIB_Reply();
            msg.Status = StatusCode.SUCCESS;
            G3_MAC_PIB_TLV tlv = new G3_MAC_PIB_TLV();
            tlv.PIB = PIB_ID;
            // The PIB must be known to G3_MAC_PIB; the length and value below both come from the
            // entry this call returns.
            PIB pib = G3_MAC_PIB.Get_PIB(PIB_ID);
            tlv.Length = pib.Length;
            tlv.Index = Index;
            // For a PIB of length 4 this gives a 4-byte all-zero value.
            tlv.Value = (ByteArray)new byte[pib.Length];
            msg.MAC_PIB_TLV = tlv;

            iBaseMessage[] response = new iBaseMessage[1];
            response[0] = msg;

            return response;
        }

        /// <summary>
        /// Serialize Data_Transfer_Request class into a byte array to be sent to a remote device.
        /// </summary>
        /// <param name="headerStream">Memory stream with only the message serial data</param>
        /// <param name="messageStream">Memory stream with header and message serial data</param>
        /// <returns>Number of bytes written into byte buffer</returns>
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            int length = 0;

            try
            {
                messageStream.Write(BitConverter.GetBytes(PIB_ID), 0, 4);
                messageStream.Write(BitConverter.GetBytes(Index), 0, 2);
                // The count is added after both writes, so on failure the exception propagates and
                // no partial length is returned.
                length += 6;
            }
            catch
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
            }

            return length;
        }
    }
}
