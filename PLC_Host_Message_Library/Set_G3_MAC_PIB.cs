/*
 * Handles the host request that sets a G3 MAC PIB attribute, and also acts as the factory for it.
 * The whole body is one PIB TLV, which is parsed from or written to the stream, and Response
 * answers with a single Status_Reply. RegisterMessage files this object and a Status_Reply under
 * 64-bit keys built from the message Id. CreateMessage picks the concrete type for incoming bytes
 * from the header origin, the configured PLC type and, on G3-family devices, the PIB id inside the
 * TLV.
 */
using System;
using System.IO;
using System.Collections.Generic;
using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
	[MessageAttribute(Processor = "PLC", Destination = "Host", Tags = new string[] { "G3", "P1901.2"})]
	[MiddleWareAttribute(Processor = DeviceProcessor.PLC, MessageType = MessageType.SetParm,
		MessageId = 4117,
		Connectivity = new MiddlewareDevices[] {
			MiddlewareDevices.Host_Processor, MiddlewareDevices.ipExpressUsb})]
	public class Set_G3_MAC_PIB : HostBaseMessage, iMessageFactory
	{
		G3_MAC_PIB_TLV mac_pibTLV;

		public Set_G3_MAC_PIB()
		{
			// Marks the message as a host-originated set-parameter request that expects a reply.
			// The body length starts at 0.
			Id = (uint)PLC_Message_Library.MessageId.SetParm;
			Origin = Origin.Host;
			Reply = Reply.Reply;
			MessageBodyLength = 0;

		}
		
		public Set_G3_MAC_PIB(byte[] serialData, int offset) : this()
		{
			ReadMessage(serialData, offset);
		}

		[PIB_DataAttribute(Display = false, Setable = true)]
		public G3_MAC_PIB_TLV G3_MAC_TLV
		{
			get { return mac_pibTLV; }
			set { mac_pibTLV = value; }
		}

		public override int ReadMessage(byte[] serialData, int offset)
		{
			offset = base.ReadMessage(serialData, offset);

			// The TLV constructor advances offset past the bytes it consumed, through the ref
			// parameter.
			G3_MAC_TLV = new G3_MAC_PIB_TLV(serialData, ref offset);

			return offset;
		}

		public override iBaseMessage[] Response()
		{
			Status_Reply response = new Status_Reply(this.Id);
			iBaseMessage[] allResponses = new iBaseMessage[] { response };
			return allResponses;
		}


		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendFormat("Set G3 MAC PIB.Request:\r");
			sb.AppendFormat("     {0}\r", G3_MAC_TLV.ToString());

			return sb.ToString();

		}

		public override int MakeMessage(
				System.IO.MemoryStream headerStream,
				MemoryStream messageStream)
		{
			int idx = 0;
			try
			{
				int totalMessageLength = 0;

				// Only the TLV is written to messageStream; headerStream is not touched here.
				totalMessageLength += G3_MAC_TLV.MakeMessage(messageStream);


			}
			catch
			{
				throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
			}

			return idx;

		}

		public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
		{
			// The Id sits in the upper 32 bits. The request key keeps the low half at 0 and the
			// status key ORs in 6, so Id 1 gives 0x100000000 and 0x100000006.
			ulong responseId = (ulong)Id << 32;

			ulong statusId = (ulong)(((ulong)Id << 32) | 6);

			KeyValuePair<ulong, iMessageFactory>[] returnTypes =
				new KeyValuePair<ulong, iMessageFactory>[]{
					new KeyValuePair<ulong, iMessageFactory>(responseId, this),
					new KeyValuePair<ulong, iMessageFactory>(statusId, new Status_Reply(this.Id)),
				};

			return returnTypes;
		}


		public iBaseMessage CreateMessage(byte[] serialData, int offset)
		{
			iBaseMessage inObj = null;

			// Only the header is decoded first. A device-origin message is taken as the status
			// reply to this request.
			if (new PLC_MessageHeader(serialData, offset).Origin == Origin.Device)
			{
				inObj = new Status_Reply(serialData, offset);
			}
			else if (BaseMessage.PLC_Type == DeviceType.G3 ||
				BaseMessage.PLC_Type == DeviceType.P1901_2 ||
				BaseMessage.PLC_Type == DeviceType.ATPL230)
			{
				// The bytes are parsed once generically so the PIB id can be checked. They are
				// then parsed again from the same offset as the specialised type when the id is
				// RREQ retries or retries-wait; any other id keeps the generic object.
				inObj = new Set_G3_MAC_PIB(serialData, offset);

				Set_G3_MAC_PIB pib_message = (Set_G3_MAC_PIB)inObj;
				if (pib_message.G3_MAC_TLV.PIB == G3_MAC_PIB.ADP_RREQ_Retries.ID)
				{
					inObj = new Set_G3_MAC_PIB_RREQ_Retries(serialData, offset);
				}
				else if (pib_message.G3_MAC_TLV.PIB == G3_MAC_PIB.ADP_RREQ_Retries_Wait.ID)
				{
					inObj = new Set_G3_MAC_PIB_RREQ_Timeout(serialData, offset);
				}
			}
			else
			{
				// All other PLC types fall back to Set_MAC_PIB.
				inObj = new Set_MAC_PIB(serialData, offset);
			}
			return inObj;
		}

	}
}
