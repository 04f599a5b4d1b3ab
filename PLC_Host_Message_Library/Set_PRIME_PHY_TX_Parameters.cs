/*
 * Carries PRIME PHY transmit settings as a Set_Information block whose information part is six
 * bytes long. It holds a reserved byte, then a flag byte for FEC, ROBO and PRM, then the
 * modulation and transmit level as 16-bit values. ReadMessage and MakeMessage both let the base
 * class handle its part first and then handle these six bytes in the same order.
 */
using System;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
	[Message("PLC", "Host", "PRIME")]
	[MiddleWare(MessageType.Set, 4129, Fields.PLC_IP, Fields.PLC_SERIAL, Fields.PLC_CELLULAR)]
	public class Set_PRIME_PHY_TX_Parameters:Set_Information
	{
		/// <summary>
		/// Equals the bytes MakeMessage writes after the base part: 1 reserved, 1 flags, 2
		/// modulation and 2 transmit level.
		/// </summary>
		const ushort info_length = 6;

		#region PLC-PRIME
		private byte reserved;
		private byte Reserved
		{
			get {return reserved;}
			set {reserved = value;}
		}


		private byte flags;
		private byte Flags
		{ 
			get {return flags;}
			set {flags = value;}
		}

		private FEC fec;
		[MessageData()]
		public FEC FEC
		{
			get {return fec;}
			set {fec = value;}
		}

		private ROBO robo;
		[MessageData()]
		public ROBO ROBO
		{
			get {return robo;}
			set {robo = value;}
		}

		private PRM prm;
		[MessageData()]
		public PRM PRM
		{
			get {return prm;}
			set {prm = value;}
		}


		private TX_Modulation_Type modulation;
		[MessageData()]
		public TX_Modulation_Type Modulation
		{
			get {return modulation;}
			set {modulation = value;}
		}

		private TransmitLevelDB transmitLevel;
		[MessageData()]
		public TransmitLevelDB TransmitLevel
		{
			get {return transmitLevel;}
			set {transmitLevel = value;}
		}
		#endregion


		public Set_PRIME_PHY_TX_Parameters()
		{
			this.MessageBodyLength = 14;

			this.InformationLength = info_length;
			// PLC
			Type = Set_Info_TLV_Id.PRIME_PHY_TX;
		}


		/// <summary>
		/// Repeats the default constructor's setup instead of chaining to it, so both lengths and
		/// Type are set before ReadMessage runs.
		/// </summary>
		public Set_PRIME_PHY_TX_Parameters(byte[] serialData, int offset)
		{	
			this.MessageBodyLength = 14;

			this.InformationLength = info_length;
			// PLC
			Type = Set_Info_TLV_Id.PRIME_PHY_TX;
			this.ReadMessage(serialData, offset);
		}
		

		public override int ReadMessage(byte[] serialData, int offset)
		{	
			offset = base.ReadMessage (serialData, offset);

			Reserved = serialData[offset];
			offset++;

			Flags = serialData[offset];
			offset++;

			// Each feature starts at its off value and is switched on only by its bit: bit 0 for
			// FEC, bit 1 for ROBO and bit 2 for PRM; other bits of Flags are ignored.
			this.FEC = FEC.Off;
			if ((Flags & 0x01) == 0x01)
			{
				this.FEC = FEC.On;
			}
			this.ROBO = ROBO.Prime_Mode;
			if ((Flags & 0x02) == 0x02)
			{
				this.ROBO = ROBO.On;
			}
			this.PRM = PLC_Host_Message_Library.PRM.None;
			if ((Flags & 0x04) == 0x04)
			{
				this.PRM = PLC_Host_Message_Library.PRM.On;
			}

			// BitConverter reads in the machine's byte order, which MakeMessage also uses when
			// writing.
			Modulation = (TX_Modulation_Type)BitConverter.ToUInt16(serialData, offset);
			offset += 2;

			TransmitLevel = (TransmitLevelDB)BitConverter.ToUInt16(serialData, offset);
			offset += 2;

			return offset;
		}


		public override string ToString()
		{
			StringBuilder sb = new System.Text.StringBuilder();

			string content = base.ToString();
			
			sb.Append(content);
			sb.AppendFormat("\r     FEC:\t\t{0}\r", Print.Enum(this.FEC));
			sb.AppendFormat("     ROBO:\t{0}\r", Print.Enum(this.ROBO));
			sb.AppendFormat("     PRM:\t\t{0}\r", Print.Enum(this.PRM));
			sb.AppendFormat("     TX Modulation:\t{0}\r", Print.Enum(Modulation));
			sb.AppendFormat("     TX Level:\t{0}\r", Print.Enum(TransmitLevel));

			return sb.ToString();
		}

		

		public override int MakeMessage(MemoryStream headerMemoryStream, MemoryStream messageMemoryStream)
		{
			int len = 0;
			base.MakeMessage(headerMemoryStream, messageMemoryStream);

			// The reserved byte is always written as zero, whatever Reserved holds from a read.
			messageMemoryStream.WriteByte((byte)0);
			len ++;

			byte value = 0;
			// Only the On values set a bit, mirroring the masks that ReadMessage tests.
			if (this.FEC == PLC_Host_Message_Library.FEC.On)
			{
				value |= 0x01;
			}
			if (this.ROBO == PLC_Host_Message_Library.ROBO.On)
			{
				value |= 0x02;
			}
			if (this.PRM == PLC_Host_Message_Library.PRM.On)
			{
				value |= 0x04;
			}
			messageMemoryStream.WriteByte(value);
			len ++;

			messageMemoryStream.Write(BitConverter.GetBytes((ushort)this.Modulation), 0, 2);
			len +=2;

			messageMemoryStream.Write(BitConverter.GetBytes((ushort)this.TransmitLevel), 0, 2);
			len +=2;

			// Returns 6, the count of bytes written here, without the base part.
			return len;
		}
	}



}
