/*
 * Specialises the set-MAC-PIB request for the route-request retry count, a one-byte value. The
 * inherited TLV holds the bytes on the wire, while Retries holds the number. ReadMessage copies
 * the first value byte into Retries after the base parse, and MakeMessage writes Retries back into
 * a freshly stamped TLV.
 */
using System;
using System.IO;
using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
	[MiddleWareAttribute(Processor = DeviceProcessor.PLC, MessageType = MessageType.SetParm, MessageId = 4096 + 14,
		Connectivity = new MiddlewareDevices[] {MiddlewareDevices.Host_Processor, MiddlewareDevices.ipExpressUsb})]
	[MessageAttribute(Processor = "PLC", Destination = "Device", Tags = new string[] { "G3", "P1901.2" })]
	public class Set_G3_MAC_PIB_RREQ_Retries : Set_G3_MAC_PIB
	{
		byte numberOfRetries;

		public Set_G3_MAC_PIB_RREQ_Retries()
		{
			// Pre-builds a one-byte TLV tagged with the RREQ retries PIB id, so the object is well
			// formed before Retries is set.
			G3_MAC_TLV = new G3_MAC_PIB_TLV();
			G3_MAC_TLV.PIB = G3_MAC_PIB.ADP_RREQ_Retries.ID;
			G3_MAC_TLV.Length = 1;
			G3_MAC_TLV.Value = new byte[1];
		}

		public Set_G3_MAC_PIB_RREQ_Retries(byte[] serialData, int offset)
		{
			// The implicit base constructor has already set Id, Origin and Reply before this parse
			// runs.
			ReadMessage(serialData, offset);
		}

		[MessageData()]
		public byte Retries
		{
			get { return numberOfRetries; }
			set { numberOfRetries = value; }
		}

		public override int ReadMessage(byte[] serialData, int offset)
		{
			offset = base.ReadMessage(serialData, offset);

			// Takes only the first value byte. The base parse decides how many bytes the TLV
			// holds.
			Retries = (byte)G3_MAC_TLV.Value[0];

			return offset;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append("Set G3 MAC PIB RREQ Retries.Request:\r");

			sb.AppendFormat("     PIB Id:\t\t0x{0:X8}\r", G3_MAC_TLV.PIB);
			sb.AppendFormat("     Retries:\t0{0}", Retries);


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
				// The PIB id, length and value are restamped on every build, so the output matches
				// Retries even after ReadMessage has replaced the TLV.
				G3_MAC_TLV.PIB = G3_MAC_PIB.ADP_RREQ_Retries.ID;
				G3_MAC_TLV.Length = 1;
				G3_MAC_TLV.Value = new byte[1];
				G3_MAC_TLV.Value[0] = Retries;
				G3_MAC_TLV.MakeMessage(messageStream);
			}
			catch
			{
				throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
			}

			// Counts only the bytes this call appended to messageStream.
			return (int)(messageStream.Length - idx);
		}

	}
}
