/*
 * Represents a device reply that carries one entry of a MAC PIB group table: a PIB identifier, an
 * entry index and a 16-bit short address. ReadMessage lets the base reply parse the status and the
 * PIB TLV, then copies the TLV's fields into the properties. MakeMessage goes the other way,
 * writing the status and rebuilding the TLV from the properties. ToString formats the same fields
 * for display.
 */
using System;
using System.IO;
using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
	[MessageAttribute(Processor = "PLC", Destination = "Device", Tags = new string[] { "G3", "P1901.2" })]
	[MiddleWareAttribute(MessageType= MessageType.Reply, Destination = 8203, Connectivity = new MiddlewareDevices[] {
		 MiddlewareDevices.Host_Processor, MiddlewareDevices.ipExpressUsb})]
	public class G3_MAC_PIB_GroupTable : G3_MAC_PIB_Reply
	{
		// Backing fields. ReadMessage fills them from the inherited MAC_PIB_TLV, and MakeMessage
		// copies them back into it.
		uint u_PIB_Id;
		ushort u_Index;
		ushort u_ShortAddress;

		public G3_MAC_PIB_GroupTable()
		{
		}

		public G3_MAC_PIB_GroupTable(byte[] serialData, int offset)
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
		public ushort Index
		{
			get { return u_Index; }
			set { u_Index = value; }
		}


		[MessageData(Format= "0x{0:X4}")]
		public ushort ShortAddress
		{
			get { return u_ShortAddress; }
			set { u_ShortAddress = value; }
		}

		public override int ReadMessage(byte[] serialData, int offset)
		{
			offset = base.ReadMessage(serialData, offset);

			PIB_Id = MAC_PIB_TLV.PIB;
			Index = MAC_PIB_TLV.Index;
			// 0xffff stays whenever the TLV value is not exactly two bytes, so a reply without an
			// address still has a defined ShortAddress.
			ShortAddress = 0xffff;
			if(MAC_PIB_TLV.Value.Length== 2)
			{
				// The two value bytes are converted with BitConverter, so byte order follows the
				// host. MakeMessage uses the same conversion, so a round trip on one host keeps
				// the value.
				ShortAddress = BitConverter.ToUInt16((byte[])MAC_PIB_TLV.Value, 0);
				offset += 2;
			}

			return offset;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("G3 MAC PIB Group Table.Reply:\r");

			sb.AppendFormat("     Status:\t{0}\r", Print.Enum(Status));

			sb.AppendFormat("     PIB Id:\t0x{0:X8}\r", PIB_Id);
			sb.AppendFormat("     Index:\t{0}\r", Index);
			// The address line is added only when the status is GENERAL_SUCCESS.
			if(Status == StatusCode.GENERAL_SUCCESS)
				sb.AppendFormat("     Short Address:\t0x{0:X4}", ShortAddress);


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
				// The status goes first as two bytes, ahead of the TLV.
				messageStream.Write(BitConverter.GetBytes((ushort)Status), 0, 2);

				MAC_PIB_TLV.PIB = PIB_Id;
				MAC_PIB_TLV.Index = Index;
				// Length is fixed at 2 to match the two bytes copied into Value just below.
				MAC_PIB_TLV.Length = 2;
				MAC_PIB_TLV.Value = new byte[2];
				Buffer.BlockCopy(BitConverter.GetBytes(ShortAddress), 0, (byte[])MAC_PIB_TLV.Value, 0, 2);

				MAC_PIB_TLV.MakeMessage(messageStream);
			}
			catch
			{
				// Any failure while building is reported as an InvalidMessageException that names
				// the message Id and the body length.
				throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
			}


			// Returns only the bytes this call appended, measured from the stream length at entry.
			return (int)(messageStream.Length - idx);
		}

	}
}
