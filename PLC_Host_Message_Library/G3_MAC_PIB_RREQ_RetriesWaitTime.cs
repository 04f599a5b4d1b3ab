/*
 * Represents a device reply that reports the route-request retry wait time held under a MAC PIB
 * identifier. ReadMessage relies on the base reply to parse the status and the PIB TLV, then lifts
 * the PIB id and a 16-bit wait time out of it. MakeMessage writes a two-byte status and rebuilds
 * the TLV from the properties.
 */
using System;
using System.IO;
using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
	[MessageAttribute(Processor = "PLC", Destination = "Device", Tags = new string[] { "G3", "P1901.2" })]
	[MiddleWareAttribute(MessageType = MessageType.Reply, Destination = 8206, Connectivity = new MiddlewareDevices[] {
		 MiddlewareDevices.Host_Processor, MiddlewareDevices.ipExpressUsb})]
	public class G3_MAC_PIB_RREQ_RetriesWaitTime : G3_MAC_PIB_Reply
	{
		uint u_PIB_Id;
		ushort u_waitTime;

		public G3_MAC_PIB_RREQ_RetriesWaitTime()
		{
			// Creates the TLV so that MakeMessage has an object to fill. The parsing constructor
			// leaves this to the base ReadMessage.
			MAC_PIB_TLV = new G3_MAC_PIB_TLV();
		}

		public G3_MAC_PIB_RREQ_RetriesWaitTime(byte[] serialData, int offset)
		{
			ReadMessage(serialData, offset);
		}

		[MessageData(Format = "0x{0:X8}")]
		public uint PIB_Id
		{
			get { return u_PIB_Id; }
			set { u_PIB_Id = value; }
		}

		[MessageData()]
		public ushort WaitTime
		{
			get { return u_waitTime; }
			set { u_waitTime = value; }
		}

		public override int ReadMessage(byte[] serialData, int offset)
		{
			offset = base.ReadMessage(serialData, offset);

			// Fields are copied only when the base parse left a TLV; otherwise PIB_Id and WaitTime
			// keep their previous values.
			if (MAC_PIB_TLV != null)
			{
				PIB_Id = MAC_PIB_TLV.PIB;
				// Reads the first two value bytes. A value shorter than two bytes makes
				// BitConverter throw.
				WaitTime = BitConverter.ToUInt16((byte[])MAC_PIB_TLV.Value, 0);
			}

			return offset;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("G3 MAC PIB RREQ Retries Wait Timee.Reply:\r");

			sb.AppendFormat("     Status:\t\t{0}\r", Print.Enum(Status));

			sb.AppendFormat("     PIB Id:\t\t0x{0:X8}\r", PIB_Id);
			sb.AppendFormat("     WaitTime:\t{0}", WaitTime);

			return sb.ToString();
		}

		public override int MakeMessage(
					MemoryStream headerStream,
					MemoryStream messageStream
					)
		{

			int idx = (int)messageStream.Length;

			try
			{
				messageStream.Write(BitConverter.GetBytes((ushort)Status), 0, 2);

				MAC_PIB_TLV.PIB = PIB_Id;
				// Length 2 matches the two-byte Value built from WaitTime below. No Index is set
				// on this TLV.
				MAC_PIB_TLV.Length = 2;
				MAC_PIB_TLV.Value = new byte[2];
				Buffer.BlockCopy(BitConverter.GetBytes(WaitTime), 0, (byte[])MAC_PIB_TLV.Value, 0, 2);

				MAC_PIB_TLV.MakeMessage(messageStream);
			}
			catch
			{
				throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
			}


			// Returns the count of bytes appended: 2 status bytes plus whatever the TLV writes.
			return (int)(messageStream.Length - idx);
		}


	}
}
