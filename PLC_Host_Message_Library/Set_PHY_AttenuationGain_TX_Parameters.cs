/*
 * Carries a set-information record with two transmit attenuation values: a signed attenuation/gain
 * and a PGA attenuation step, each one byte after the base record. The default constructor fixes
 * the record type and lengths. ReadMessage and MakeMessage move the two bytes in the same order,
 * and ToString converts them to decibels.
 */
using System;
using System.IO;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace PLC_Host_Message_Library
{
	[MessageAttribute(Processor = "PLC", Destination = "Host")]
	public class Set_PHY_AttenuationGain_TX_Parameters : Set_Information
	{
		private sbyte attenuation_Gain;
		private byte pga_Attenuation;


		public Set_PHY_AttenuationGain_TX_Parameters()
		{
			// The two payload bytes give InformationLength 2. The body length is 8 more, as in
			// Set_G3_PHY_TX_Parameters.
			MessageBodyLength = 10;
			InformationLength = 2;
			Type = Set_Info_TLV_Id.TX_PHY_Attenuation_Gain;
		}

		public Set_PHY_AttenuationGain_TX_Parameters(byte[] data, int offset)
		{
			this.ReadMessage(data, offset);
		}


		[MessageData()]
		public sbyte Attenuation_Gain
		{
			get { return this.attenuation_Gain; }
			set { this.attenuation_Gain = value; }
		}

		[MessageData()]
		public byte PGA_Attenuation
		{
			get { return this.pga_Attenuation; }
			set { this.pga_Attenuation = value; }
		}

		public override int ReadMessage(byte[] serialData, int offset)
		{
			try
			{
				offset = base.ReadMessage(serialData, offset);
				// The first byte is reinterpreted as signed, so 0xE7 reads as -25.
				Attenuation_Gain = (sbyte)serialData[offset++];
				PGA_Attenuation = serialData[offset++];
			}
			catch (Exception ex)
			{
				// Any read failure, including reading past the end of the array, becomes an
				// InvalidMessageException that carries the inner message.
				throw new InvalidMessageException("Set PHY_TX_Attenuation_Gain Read error: " + ex.Message);
			}
			return offset;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append(base.ToString());

			// Attenuation/gain is held in tenths of a dB, so -25 shows as -2.5 dB. Each PGA step
			// is -3 dB, so 2 shows as -6 dB.
			sb.AppendFormat("\r     Attenuation/Gain:\t{0} dB\r", Attenuation_Gain / 10.0);
			sb.AppendFormat("     PGA Attenuation:\t{0} dB\r", PGA_Attenuation * (-3));

			return sb.ToString();
		}


		public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
		{
			int idx = (int)messageStream.Length;
			base.MakeMessage(headerStream, messageStream);

			messageStream.WriteByte((byte)Attenuation_Gain);
			messageStream.WriteByte(PGA_Attenuation);

			// This count includes whatever base.MakeMessage wrote, because it is measured from the
			// stream length at entry.
			return (int)(messageStream.Length - idx);
		}
	}
}
