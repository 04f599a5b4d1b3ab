/*
 * Builds and parses the G3 PHY transmit settings, carried as a set-information record. After the
 * base record, the payload is a flags byte (tone map request mode, coherent modulation, band), a
 * modulation byte, a two-byte transmit level and a tone mask whose length follows from
 * InformationLength. The constructor sets defaults and lengths sized to the tone mask. ReadMessage
 * decodes the bytes into the properties, and MakeMessage encodes the properties in the same order.
 */
using System;
using System.IO;
using PLC_Attributes;
using PLC_Message_Library;
using ApplicationSuiteLibrary;

namespace PLC_Host_Message_Library
{
	[MessageAttribute(Processor = "PLC", Destination = "Host", Tags = new string[] {"G3" })]
	[MiddleWareAttribute(Processor = DeviceProcessor.PLC, MessageType=MessageType.SetParm, MessageId =4099, Connectivity = new MiddlewareDevices[] {
		MiddlewareDevices.Host_Processor, MiddlewareDevices.ipExpressUsb,
		MiddlewareDevices.iLON100, MiddlewareDevices.i_LON100_Commissioning})]
	public class Set_G3_PHY_TX_Parameters : Set_Information
	{

		private ToneMapRequestMode tmr;
		private CoherentModulation coh;
		private BandSelection bandSelection;
		private G3_Modulation modulation;
		private ushort transmitLevel;
		private PLC_Message_Library.ToneMask toneMask;


		public Set_G3_PHY_TX_Parameters()
		{
			ToneMask = new PLC_Message_Library.ToneMask();
			// Both lengths grow with the tone mask. The body length stays 8 above
			// InformationLength, whose fixed part is the 4 payload bytes before the mask.
			MessageBodyLength = (ushort)(12 + ToneMask.Length);
			InformationLength = (ushort)(4 + ToneMask.Length);
			Type = Set_Info_TLV_Id.G3_PHY_TX;
			TMR = ToneMapRequestMode.ToneMapRequestMode;
			COH = CoherentModulation.Off;
			BandSelection = BandSelection.Cenelec;
			Modulation = G3_Modulation.ROBO;
			// The default level is 0x20 (32), used until ReadMessage or a caller changes it.
			TransmitLevel = 0x20;
		}

		public Set_G3_PHY_TX_Parameters(byte[] serialData, int offset) : this()
		{
			ReadMessage(serialData, offset);
		}

		[MessageData()]
		public ToneMapRequestMode TMR
		{
			get { return tmr; }
			set { tmr = value; }
		}

		[MessageData()]
		public CoherentModulation COH
		{
			get { return coh; }
			set { coh = value; }
		}


		[MessageData()]
		public BandSelection BandSelection
		{
			get { return this.bandSelection; }
			set { this.bandSelection = value; }
		}


		[MessageData()]
		public G3_Modulation Modulation
		{
			get { return modulation; }
			set { modulation = value; }
		}

		[MessageData()]
		public ushort TransmitLevel
		{
			get { return transmitLevel; }
			set { transmitLevel = value; }
		}

		[MessageData()]
		public PLC_Message_Library.ToneMask ToneMask
		{
			get { return toneMask; }
			set { toneMask = value; }
		}

		public override int ReadMessage(byte[] serialData, int offset)
		{
			try
			{
				offset = base.ReadMessage(serialData, offset);

				// Flag byte bits are 0x01 for tone map request mode, 0x08 for coherent modulation
				// and 0x40 for the FCC band. For 0x49 all three are set, and any other bits are
				// ignored.
				TMR = (ToneMapRequestMode)(serialData[offset] & 0x1);
				COH = CoherentModulation.Off;
				if ((serialData[offset] & 0x8) == 0x8)
					COH = CoherentModulation.On;

				// Cenelec applies whenever bit 0x40 is clear.
				BandSelection = BandSelection.Cenelec;

				if ((serialData[offset] & 0x40) == 0x40)
					this.BandSelection= BandSelection.FCC;

				offset++;

				Modulation = (G3_Modulation)serialData[offset];
				offset++;

				// The two bytes are converted by BitConverter, so byte order follows the host, the
				// same as in MakeMessage.
				TransmitLevel = BitConverter.ToUInt16(serialData, offset);
				offset += 2;

				// The mask length is InformationLength minus the 4 fixed bytes, so
				// InformationLength 20 reads a 16-byte mask. It uses whatever InformationLength
				// holds after the base read.
				ToneMask = new PLC_Message_Library.ToneMask(InformationLength - 4);
				offset = ToneMask.ReadMessage(serialData, offset);
			}
			catch (InvalidMessageException ime)
			{
				// Exceptions already of this type pass through without being wrapped again. Any
				// other exception is wrapped with the Id and the body length.
				throw ime;
			}
			catch (Exception ex)
			{
				throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ex);
			}
			return offset;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(base.ToString());

			sb.AppendFormat("\r     TMR:\t\t{0}\r", Print.Enum(TMR));
			sb.AppendFormat("     COH:\t\t{0}\r", Print.Enum(COH));
			sb.AppendFormat("     Band Selection:\t{0}\r", Print.Enum(BandSelection));
			sb.AppendFormat("     Modulation:\t{0}\r", Print.Enum(Modulation));
			sb.AppendFormat("     TX Level:\t{0}\r", TransmitLevel);
			sb.AppendFormat("     Tone Mask:\t{0}\r", ToneMask.ToString());
			

			return sb.ToString();
		}

		public override int MakeMessage(
			MemoryStream headerMemoryStream,
			MemoryStream messageMemoryStream)
		{
			int idx = 0;

			base.MakeMessage(headerMemoryStream, messageMemoryStream);

			byte uchar = 0;
			// Sets the same three bits that ReadMessage tests, in the same byte.
			if (TMR == ToneMapRequestMode.ToneMapRequestMode)
				uchar |= 0x01;

			if (COH == CoherentModulation.On)
				uchar |= 0x08;

			if (BandSelection == BandSelection.FCC)
				uchar |= 0x40;

			messageMemoryStream.WriteByte(uchar);
			idx++;

			messageMemoryStream.WriteByte((byte)Modulation);
			idx++;

			messageMemoryStream.Write(BitConverter.GetBytes(TransmitLevel), 0, 2);
			idx += 2;

			ToneMask.MakeMessage(messageMemoryStream);
			idx += ToneMask.Length;

			// idx counts only this class's payload and not what base.MakeMessage wrote: 4 +
			// ToneMask.Length, for example 20 for a 16-byte mask.
			return idx;
		}
	}
}
