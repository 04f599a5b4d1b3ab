/*
 * Models a G3 data-transfer indication from the PLC device and converts its byte body to fields
 * and back. ReadMessage lets the base class consume the header, then reads single bytes, two
 * bit-packed bytes, the three-byte tone map and the four-byte coefficient block. Last it reads an
 * MPDU whose size comes from MessageBodyLength. MakeMessage writes the same fields in the same
 * order and sets MessageBodyLength to 16 plus the MPDU length, so both methods agree on a 16-byte
 * overhead. Response answers with one new Data_Transfer_Confirm_G3.
 */
using System;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;


namespace PLC_Host_Message_Library
{
	[Message("PLC", "Device", "G3")]
	public class Data_Transfer_Indication_G3_DC_Manager : HostBaseMessage
	{

		#region Message Data Members and their Accessors
		private byte lqi_0;
		[MessageData()]
		public byte LQI_0
		{
			get {return lqi_0;}
			set {lqi_0 = value;}
		}

		private Confirmation confirm;
		[MessageData()]
		public Confirmation Confirm
		{
			get {return confirm;}
			set {confirm = value;}
		}

		private byte phase;
		[MessageData()]
		public byte Phase
		{
			get {return phase;}
			set {phase = value;}
		}

		private byte powerLevel;
		[MessageData()]
		public byte PowerLevel
		{
			get {return powerLevel;}
			set {powerLevel = value;}
		}

		private ByteArray toneMap;
		[MessageData()]
		public ByteArray ToneMap
		{
			get {return toneMap;}
			set {toneMap = value;}
		}
		
		private byte res;
		[MessageData()]
		public byte Res
		{
			get {return res;}
			set {res = value;}
		}

		private byte gain;
		[MessageData()]
		public byte Gain
		{
			get {return gain;}
			set {gain = value;}
		}

		private G3_Modulation modulation;
		[MessageData()]
		public G3_Modulation Modulation
		{
			get {return modulation;}
			set {modulation = value;}
		}

		private byte lqi_1;
		[MessageData()]
		public byte LQI_1
		{
			get {return lqi_1;}
			set {lqi_1 = value;}
		}

		
		private ByteArray coef;
		[MessageData()]
		public ByteArray Coef
		{
			get { return coef; }
			set { coef = value; }
		}

		private ByteArray mpdu;
		[MessageData()]
		public ByteArray MPDU
		{
			get {return mpdu;}
			set {mpdu = value;}
		}
		#endregion

		/// <summary>
		/// Intialise the Data Transfer Indication Object
		/// </summary>
		public Data_Transfer_Indication_G3_DC_Manager()
		{
			Id = 0;
			Origin = Origin.PLC;
			Reply = Reply.NA;
			this.MessageBodyLength = 0;
			// The tone map and coefficient blocks keep fixed sizes of 3 and 4 bytes, which
			// ReadMessage relies on when it advances the offset; MPDU starts empty and is replaced
			// on every read.
			ToneMap = new ByteArray(3);
			Coef = new ByteArray(4);
			MPDU = new ByteArray(0);
		}


		/// <summary>
		/// Constructor to parse a serial stream to form a Data_Transfer_Indication Message Object
		/// </summary>
		/// <param name="serialData">serial byte stream</param>
		/// <param name="offset">offset into stream to start reading</param>
		public Data_Transfer_Indication_G3_DC_Manager(byte[] serialData, int offset) : this()
		{
			// Chains to the default constructor first so ToneMap and Coef exist before ReadMessage
			// fills them.
			this.ReadMessage(serialData, offset);
		}
		

		/// <summary>
		/// Parse a body of an object
		/// </summary>
		/// <param name="serialData">serial byte stream</param>
		/// <param name="offset">offset into stream to start reading</param>
		/// <returns>offset pointing to next object</returns>
		public override int ReadMessage(byte[] serialData, int offset)
		{
			try
			{
				offset = base.ReadMessage(serialData, offset);

				this.LQI_0 = serialData[offset];
				offset++;
		
				byte val = serialData[offset];
				offset++;
				// Bit 7 gives the confirmation flag and bits 5-6 the phase (0-3); bits 0-4 of this
				// byte are ignored here, and MakeMessage writes them as zero.
				this.Confirm = (Confirmation)((val >> 7) & 0x01);
				this.Phase = (byte)((val >> 5) & 0x03);

				this.PowerLevel = serialData[offset++];

				offset = this.ToneMap.ReadMessage(serialData, offset);

				val = serialData[offset++];

				// Second packed byte: bit 7 is resolution, bits 3-6 gain (0-15) and bits 1-2
				// modulation; bit 0 is ignored.
				this.Res = (byte)((val >> 7) & 0x01);
				this.Gain = (byte)((val >> 3) & 0x0F);
				this.Modulation = (G3_Modulation)((val >> 1) & 0x03);

				this.LQI_1 = serialData[offset++];
			
				offset = this.Coef.ReadMessage(serialData, offset);

				// The MPDU length is the body length less 16, the same overhead MakeMessage adds;
				// for example, a body of 26 gives a 10-byte MPDU.
				this.MPDU = new ByteArray(this.MessageBodyLength - 4 - 12);
				offset = this.MPDU.ReadMessage(serialData, offset);
			}
			catch(Exception exc)
			{
				// Any failure above, such as a read past the end of serialData, surfaces as
				// InvalidMessageException with the original exception kept as the inner exception.
				throw new InvalidMessageException(
					"ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + this.MessageBodyLength,
					exc);
			}
			return offset;
		}

		/// <summary>
		/// ToString override
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("G3 DataTransfer.Request\r");
			sb.AppendFormat("     LQI:\t\t{0}\r", this.LQI_0);
			sb.AppendFormat("     Confirmation:\t{0}\r", Print.Enum(this.Confirm));
			sb.AppendFormat("     RX_Phase:\t\t{0}\r", this.Phase);
			sb.AppendFormat("     Power Level:\t{0}\r", this.PowerLevel);
			sb.AppendFormat("     Tone Map:\t{0}\r", this.ToneMap);
			// Res 0 prints as 6 dB resolution and any other value prints as 3 dB.
			if (this.Res == 0)
			{
				sb.AppendFormat("     Resolution:\t6 dB\r");
			}
			else
			{
				sb.AppendFormat("     Resolution:\t3 dB\r");
			}
			sb.AppendFormat("     Gain:\t\t{0}\r", this.Gain);
			sb.AppendFormat("     Modulation:\t{0}\r", Print.Enum(this.Modulation));
			sb.AppendFormat("     LQI:\t\t{0}\r", this.LQI_1);
			sb.AppendFormat("     TX Coef:\t{0}\r", this.Coef);
			sb.AppendFormat("     MPDU:\t\t{0}\r", this.MPDU);
	
			return sb.ToString();
		}

		/// <summary>
		/// Reply to a Data_Transfer_Indication with a Data_Transfer_Confirm_G3.
		/// </summary>
		/// <returns>Data_Transfer_Confirm_G3</returns>
		public override iBaseMessage[] Response()
		{
			// The reply is a single freshly built Data_Transfer_Confirm_G3; nothing from this
			// indication is copied into it.
			iBaseMessage[] messages = new iBaseMessage[1];

			iBaseMessage reply = new Data_Transfer_Confirm_G3();

			messages[0] = reply;

			return messages;
		}


		public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
		{
			try
			{
				// Set first so the body length matches the MPDU being written; for example, a
				// 10-byte MPDU gives 26.
				this.MessageBodyLength = 16 + this.MPDU.Length;

				messageStream.WriteByte(this.LQI_0);

				byte val = 0x00;
				// Only Confirmation.Indication sets bit 7; any other value leaves it clear.
				if(this.Confirm == Confirmation.Indication)
				{
					val |= (0x01 << 7);
				}
				val |= (byte)(Phase << 5);
				messageStream.WriteByte(val);

				messageStream.WriteByte(this.PowerLevel);

				this.ToneMap.MakeMessage(messageStream);

				val = 0x00;
				// Packs resolution, gain and modulation into the bit positions that ReadMessage
				// extracts them from.
				val |= (byte)(Res << 7);
				val |= (byte)(Gain << 3);
				val |= (byte)((int)Modulation << 1);
				messageStream.WriteByte(val);
				messageStream.WriteByte(this.LQI_1);
	
				this.Coef.MakeMessage(messageStream);

				this.MPDU.MakeMessage(messageStream);
			}
			catch
			{
				// Unlike ReadMessage, this does not pass the original exception on as the inner
				// exception.
				throw new InvalidMessageException(
					"MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + this.MessageBodyLength);
			}
			return this.TotalMessageLength;
		}
	}
}
