/*
 * Decodes and encodes the G3 variant of the system information reply. ReadMessage defers to
 * base.ReadMessage, then reads only the trailing blocks: two reserved bytes, the 8-byte long
 * address and six more reserved bytes. MakeMessage writes its layout after base.MakeMessage,
 * filling unmodelled bytes with new ByteArray blocks and packing port and modulation settings into
 * flag bytes. ToString prints the inherited fields together with the long address.
 */
using System;
using System.IO;
using PLC_Attributes;
using PLC_Message_Library;
using ApplicationSuiteLibrary;

namespace PLC_Host_Message_Library
{
	[MessageAttribute(Processor = "PLC", Destination = "Device", Tags = new string[] { "G3", "P1901.2" })]
	[MiddleWareAttribute(MessageType= MessageType.Reply, Destination=8192, Connectivity = new MiddlewareDevices[] {
		 MiddlewareDevices.Host_Processor, MiddlewareDevices.ipExpressUsb,
		MiddlewareDevices.iLON100, MiddlewareDevices.i_LON100_Commissioning})]
	public class System_Information_G3 : System_Information
	{
		ByteArray Reserved_0;
		ByteArray longAddress;
		ByteArray Reserved_1;

		public System_Information_G3()
		{
			// These are the fixed sizes of the three trailing blocks, 2 + 8 + 6 = 16 bytes, which
			// ReadMessage and MakeMessage rely on.
			Reserved_0 = new ByteArray(2);
			Reserved_1 = new ByteArray(6);
			longAddress = new ByteArray(8);

			// The body length is 62 on every path, including the firmware and ATPL230 check.
			MessageBodyLength = 62;

			if (BaseMessage.FirmwareVersion >= 33554432 ||  // 2.00.00 or newer
				PLC_Type == DeviceType.ATPL230) // atpl230 device
			{
				MessageBodyLength = 62;
			}
		}

		public System_Information_G3(byte[] data, int offset)
			: this()
		{
			// The buffers exist at their fixed sizes before ReadMessage fills them.
			Reserved_0 = new ByteArray(2);
			Reserved_1 = new ByteArray(6);
			longAddress = new ByteArray(8);

			MessageBodyLength = 62;

			if (BaseMessage.FirmwareVersion >= 33554432 ||  // 2.00.00 or newer
				PLC_Type == DeviceType.ATPL230) // atpl230 device
			{
				MessageBodyLength = 62;
			}

			ReadMessage(data, offset);
		}

		// This private accessor lets ReadMessage handle a reserved block the same way as
		// LongAddress without exposing it as message data.
		private ByteArray Reserved_0_Value
		{
			get { return Reserved_0; }
			set { Reserved_0 = value; }
		}

		[MessageData()]
		public ByteArray LongAddress
		{
			get { return longAddress; }
			set { longAddress = value; }
		}

		private ByteArray Reserved_1_Value
		{
			get { return Reserved_1; }
			set { Reserved_1 = value; }
		}

		public override int ReadMessage(byte[] dataArray, int offset)
		{
			try
			{
				offset = base.ReadMessage(dataArray, offset);

				// The order is fixed: reserved 2 bytes, long address 8, reserved 6. Each call
				// returns the advanced offset.
				offset = Reserved_0_Value.ReadMessage(dataArray, offset);

				offset = LongAddress.ReadMessage(dataArray, offset);

				offset = Reserved_1_Value.ReadMessage(dataArray, offset);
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

			sb.AppendFormat("     Device Type:\t\t{0}\r", Print.Enum(Type));
			sb.AppendFormat("     Device Mode:\t\t{0}\r", Print.Enum(Mode));
			
			sb.AppendFormat("     Hardware Revision:\t{0}\r", HardwareRevision);

			sb.AppendFormat("     Diagnostics Port:\t{0}\r", Print.Enum(DiagPort));
			sb.AppendFormat("     Data Port:\t\t{0}\r", Print.Enum(DataPort));
			sb.AppendFormat("     Coherent Modulation:\t{0}\r", Print.Enum(COH));
			sb.AppendFormat("     Tonemask Req Mode:\t{0}\r", Print.Enum(TMR));
			sb.AppendFormat("     Long Address\t\t{0}\r", Print.ByteArray(LongAddress));

			return sb.ToString();

		}


		public override int MakeMessage(
				System.IO.MemoryStream headerMemoryStream,
				MemoryStream ms)
		{
			try
			{
				base.MakeMessage(headerMemoryStream, ms);
				// After the base call the sequence is 18 filler bytes, type, mode, a 2-byte
				// hardware revision, 6 filler bytes, port flags, 7 filler bytes, modulation flags,
				// a zero byte, then the 16 trailing bytes: 54 bytes in all.
				ByteArray byteArray = new ByteArray(18);
				byteArray.MakeMessage(ms);


				ms.WriteByte((byte)Type);
				ms.WriteByte((byte)Mode);

				ms.Write(BitConverter.GetBytes(HardwareRevision), 0, 2);

				byteArray = new ByteArray(6);
				byteArray.MakeMessage(ms);

				byte mode = 0;

				// In the port flag byte, 0x01 means the data port is enabled and 0x04 the
				// diagnostics port, so both enabled gives 0x05.
				if (DataPort == Port.Enable)
					mode |= 0x01;

				if (DiagPort == Port.Enable)
					mode |= 0x04;

				ms.WriteByte(mode);
				byteArray = new ByteArray(7);
				byteArray.MakeMessage(ms);

				mode = 0;
				// In the modulation flag byte, 0x08 means coherent modulation is on and 0x20 tone
				// map request mode, so both gives 0x28.
				if (COH == CoherentModulation.On)
					mode |= 0x08;

				if (TMR == ToneMapRequestMode.ToneMapRequestMode)
					mode |= 0x20;

				ms.WriteByte(mode);

				mode = 0;
				ms.WriteByte(mode);

				Reserved_0.MakeMessage(ms);
				LongAddress.MakeMessage(ms);
				Reserved_1.MakeMessage(ms);
			}
			catch
			{
				throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
			}
			// Returns TotalMessageLength from the base, not a count of the bytes written here.
			return TotalMessageLength;
		}

	}
}
