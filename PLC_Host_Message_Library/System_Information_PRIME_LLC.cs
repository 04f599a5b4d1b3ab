/*
 * Extends the System_Information device message with three 16-bit PRIME LLC values: source LSAP,
 * default destination LSAP and default destination address. ReadMessage lets the base class parse
 * the shared fields and reads the three values only if bytes remain. MakeMessage writes the whole
 * body itself after the base call, bit-packing port, global and MAC settings into single bytes
 * before appending the three values. ToString prints the inherited fields followed by these three
 * in hex.
 */
using System;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;


namespace PLC_Host_Message_Library
{
	[Message("PLC", "Device", "PRIME")]
	[MiddleWare(MessageType.Device, 8209, Fields.PLC_IP, Fields.PLC_SERIAL, Fields.PLC_CELLULAR)]
	public class System_Information_PRIME_LLC:System_Information
	{
		#region PLC-PRIME
		private ushort sourceLSAP;
		[MessageData()]
		public ushort SourceLSAP
		{
			get {return sourceLSAP;}
			set {sourceLSAP = value;}
		}

		private ushort defaultDestinationLSAP;
		[MessageData()]
		public ushort DefaultDestinationLSAP
		{
			get {return  defaultDestinationLSAP;}
			set {defaultDestinationLSAP = value;}
		}

		private ushort defaultDestinationAddress;
		[MessageData()]
		public ushort DefaultDestinationAddress
		{
			get {return defaultDestinationAddress;}
			set {defaultDestinationAddress = value;}
		}

		#endregion


		public System_Information_PRIME_LLC()
		{
			// Both constructors set the body length to 52 before any read, the second one without
			// chaining to this one.
			MessageBodyLength = 52;
		}

		public System_Information_PRIME_LLC(byte[] data, int offset)
		{	
			this.MessageBodyLength = 52;
			this.ReadMessage(data, offset);
		}

		public override int ReadMessage(byte[] dataArray, int offset)
		{
			try
			{
				offset = base.ReadMessage(dataArray, offset);

				// A message that ends after the base fields leaves the three LLC values unchanged;
				// if only part of them is present, the out-of-range read is rethrown as
				// InvalidMessageException.
				if (offset < dataArray.Length)
				{
					SourceLSAP = BitConverter.ToUInt16(dataArray, offset);
					offset += 2;

					DefaultDestinationLSAP = BitConverter.ToUInt16(dataArray, offset);
					offset += 2;
                
					DefaultDestinationAddress = BitConverter.ToUInt16(dataArray, offset);
					offset += 2;
				}
			}
			catch (Exception exc)
			{				
				throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(this.Id)
					+ " - Len= " + this.MessageBodyLength, exc);
			}

			return offset;
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			sb.Append(base.ToString());
			sb.AppendFormat("     Serial Number Length:\t{0}\r", PLC_SerialNumberLength);
			sb.AppendFormat("     Serial Number:\t\t{0}\r", Print.ByteArray((byte[])PLC_SerialNumber, PLC_SerialNumberLength));
			sb.AppendFormat("     Device Type:\t\t{0}\r", Print.Enum(System_Information.StealthDeviceType));
			sb.AppendFormat("     Device Mode:\t\t{0}\r", Print.Enum(Mode));
			sb.AppendFormat("     Hardware Revision:\t{0}\r", HardwareRevision);
			sb.AppendFormat("     EUI/MAC Address:\t{0}\r", Print.ByteArray(EUI));
			sb.AppendFormat("     Diagnostics Port:\t{0}\r", Print.Enum(DiagPort));
			sb.AppendFormat("     Data Port:\t\t{0}\r", Print.Enum(DataPort));
			sb.AppendFormat("     Apply RPY:\t\t{0}\r", this.ApplyRpy);
			sb.AppendFormat("     IP Type:\t\t{0}\r", Print.Enum(this.IP_Flag));
			sb.AppendFormat("     Auto Mode:\t\t{0}\r", Print.Enum(this.AutoMode));
			sb.AppendFormat("     PRIME PHY Mode:\t{0}\r", Print.Enum(this.PRIME_PHY_Mode));
			sb.AppendFormat("     PRM Mode:\t\t{0}\r", Print.Enum(this.PRM));
			sb.AppendFormat("     MAC ARQ:\t\t{0}\r", Print.Enum(this.MAC_ARQ));
			sb.AppendFormat("     MAC PAC:\t\t{0}\r", Print.Enum(this.MAC_PAC));
			sb.AppendFormat("     Security Profile:\t{0}\r", this.SecurityProfile);
			// ToString("X") adds no zero padding, so a value of 5 prints as 0x5.
			sb.AppendFormat("     Source LSAP:\t\t0x{0}\r", this.SourceLSAP.ToString("X"));
			sb.AppendFormat("     Default Destination LSAP:\t0x{0}\r", this.DefaultDestinationLSAP.ToString("X"));
			sb.AppendFormat("     Default Destination Add:\t0x{0}\r", this.DefaultDestinationAddress.ToString("X"));

			return sb.ToString();
		}


		
		public override int MakeMessage(MemoryStream headerMemoryStream, MemoryStream messageMemoryStream)
		{	
			try
			{
				base.MakeMessage(headerMemoryStream, messageMemoryStream);

				// Only the first two bytes of the converted serial number length are written,
				// ahead of the serial number itself.
				messageMemoryStream.Write(BitConverter.GetBytes(PLC_SerialNumberLength), 0, 2);
				PLC_SerialNumber.MakeMessage(messageMemoryStream);
				messageMemoryStream.WriteByte((byte)Type);
				messageMemoryStream.WriteByte((byte)this.Mode);
				messageMemoryStream.Write(BitConverter.GetBytes(HardwareRevision), 0, 2);
				EUI.MakeMessage(messageMemoryStream);

				// Media Port
				byte value = 0;
				// Bit 0 marks the data port as PLC and bit 2 the diagnostics port; any other port
				// value leaves its bit clear.
				if (DataPort == Port.PLC)
				{
					value |= 0x01;
				}
				if (DiagPort == Port.PLC)
				{
					value |= 0x04;
				}
				messageMemoryStream.WriteByte(value);
				// Reuses value for the global parameter byte: 0x80 for apply RPY, 0x40 for IPv6,
				// 0x20 for auto mode, 0x04 for PRM on and 0x01 for ROBO PHY mode.
				value = 0;

				// Global Parameters
				if (ApplyRpy == true)
				{
					value |= 0x80;
				}
				if (this.IP_Flag == IPFlag.IPV6)
				{
					value |= 0x40;
				}
				if (this.AutoMode == AutoMode.Auto)
				{
					value |= 0x20;
				}
				if (this.PRIME_PHY_Mode == PHYMode.ROBO)
				{
					value |= 0x01;
				}
				if (this.PRM == PRM_Mode.On)
				{
					value |= 0x04;
				}
				messageMemoryStream.WriteByte(value);

				// Reserved
				Reserved.MakeMessage(messageMemoryStream);	
                
				// MAC byte: 0x01 for ARQ on, 0x02 for PAC on and 0x08 for coherent modulation on.
				value = 0;
				if (this.COH == CoherentModulation.On)
				{
					value |= 0x08;
				}
				if (this.MAC_ARQ == MAC_Default_ARQ.ARQ_On)
				{
					value |= 0x01;
				}
				if (this.MAC_PAC == MAC_Default_PAC.PAC_On)
				{
					value |= 0x02;
				}
				messageMemoryStream.WriteByte(value);

				messageMemoryStream.WriteByte(this.SecurityProfile);	
				
				// The three LLC values close the body, each as two bytes in the machine's byte
				// order, in the same order ReadMessage reads them.
				messageMemoryStream.Write(BitConverter.GetBytes(this.SourceLSAP), 0, 2);
				messageMemoryStream.Write(BitConverter.GetBytes(this.DefaultDestinationLSAP), 0, 2);
				messageMemoryStream.Write(BitConverter.GetBytes(this.DefaultDestinationAddress), 0, 2);
			}
			catch
			{
				throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id)
					+ " - Len= " + this.MessageBodyLength);
			}
			// Returns TotalMessageLength from the base class rather than a count of the bytes
			// written here.
			return TotalMessageLength;
		}

	}



}
