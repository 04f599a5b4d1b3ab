/*
 * Builds and parses a host-sent system configuration message that sets up three PLC Lite addresses
 * of a selectable width. The body is a fixed run of 16-bit fields (config type, length, address
 * width, address offset, enable flag) followed by three addresses whose size follows the width.
 * ReadData and MakeMessage use the same field order. CreateConfigMessage parses that layout from a
 * position already past the header. Setting AddressLength recomputes Length, and each set of
 * AddressLength or AddressOffset is also copied into Data_Transfer_LITE.
 */
using System;
using System.Text;
using System.IO;

namespace PLC_Host_Message_Library
{
	[PLC_Attributes.Message("PLC", "Host")]
	public class Load_PLC_Lite_Address_Mask : HostBaseMessage, iLoad_System_Config
	{
		private ushort _AddressOffset;
		private ushort _AddressLength;

		public Load_PLC_Lite_Address_Mask()
		{
			this.Id = (uint)HostMessageId.Load_System_Config;
			this.MessageBodyLength = 0;
			this.Origin = PLC_Message_Library.Origin.host;

			// Setting AddressLength to 1 also sets Length to 9 (6 + 1 * 3) and copies the width
			// into Data_Transfer_LITE.
			this.ConfigType = LoadSystemConfigType.PLC_Lite_Address;
			this.AddressLength = 1;
			this.Enable = true;
		}

		public Load_PLC_Lite_Address_Mask(byte[] serialData, int offset) : this()
		{
			this.ReadMessage(serialData, offset);
		}

		public override int ReadMessage(byte[] serialData, int offset)
		{
			offset = base.ReadMessage (serialData, offset);
			offset = ReadData(serialData, offset);
			
			return offset;
		}

		public override String ToString()
		{
			StringBuilder str = new StringBuilder();

			str.Append("Load PLC LITE Address Masks.Request\r");
			str.AppendFormat("     Configuration Type:\t{0}\r", ApplicationSuiteLibrary.Print.Enum(ConfigType));
			str.AppendFormat("     Length:\t\t{0}\r", this.Length);
			str.AppendFormat("     Enable:\t\t{0}\r", this.Enable.ToString());
			str.AppendFormat("     Address Length:\t{0}\r", this.AddressLength);
			str.AppendFormat("     Address Offset:\t\t{0}\r", this.AddressOffset);
			// The number of hex digits follows the address width: width 1 gives two digits, width
			// 2 gives four, and any other width gives eight.
			String pattern = "     Address {0}:\t\t{1:X8}\r";
			if (this._AddressLength == 1)
			{
				pattern = "     Address {0}:\t\t{1:X2}\r";
			}
			else if (this._AddressLength == 2)
			{
				pattern = "     Address {0}:\t\t{1:X4}\r";
			}
			str.AppendFormat(pattern, 1, this.Address1);
			str.AppendFormat(pattern, 2, this.Address2);
			str.AppendFormat(pattern, 3, this.Address3);
			
			return str.ToString();
		}

		public override int MakeMessage (MemoryStream headerStream, MemoryStream messageStream)
		{
			messageStream.Write(BitConverter.GetBytes((UInt16)this.ConfigType), 0, 2);
			messageStream.Write(BitConverter.GetBytes(this.Length), 0, 2);
			UInt16 enable = 0;
			if (this.Enable)
			{
				enable = 1;
			}
			messageStream.Write(BitConverter.GetBytes(this.AddressLength), 0, 2);
			messageStream.Write(BitConverter.GetBytes(this.AddressOffset), 0, 2);
			messageStream.Write(BitConverter.GetBytes(enable), 0, 2);
			// Only the first _AddressLength of the four bytes from BitConverter are written. On a
			// little-endian machine, width 2 turns 0x00012345 into the bytes 45 23.
			messageStream.Write(BitConverter.GetBytes(this.Address1), 0, this._AddressLength);
			messageStream.Write(BitConverter.GetBytes(this.Address2), 0, this._AddressLength);
			messageStream.Write(BitConverter.GetBytes(this.Address3), 0, this._AddressLength);

			// Returns the body size, which is Length plus the 2-byte config type and 2-byte length
			// fields.
			return this.ConfigLength;
		}

		/// <summary>
		/// Unlike ReadMessage, this does not let the base class read a header first, so the offset
		/// must already point at the config type.
		/// </summary>
		public int CreateConfigMessage(byte[] serialData, int offset)
		{
			offset = ReadData(serialData, offset);
			
			return offset;
		}

		public int ReadData(byte[] serialData, int offset)
		{
			try
			{
				this.ConfigType = (LoadSystemConfigType)BitConverter.ToUInt16(serialData, offset); offset += 2;
				this.Length = BitConverter.ToUInt16(serialData, offset); offset += 2;
				// Setting AddressLength replaces the Length just read with 6 + 3 * width and
				// updates Data_Transfer_LITE, so the stored Length follows the width rather than
				// the value on the wire.
				this.AddressLength = BitConverter.ToUInt16(serialData, offset); offset += 2;
				this.AddressOffset = BitConverter.ToUInt16(serialData, offset); offset += 2;
				UInt16 enable = BitConverter.ToUInt16(serialData, offset); offset += 2;
				this.Enable = (enable == 1);
				// Width 1 reads single bytes and width 2 reads 16-bit values. Any other width,
				// including 0 or 3, reads 32-bit values, so the offset advances by 3, 6 or 12
				// bytes.
				if (this._AddressLength == 1)
				{
					this.Address1 = serialData[offset++];
					this.Address2 = serialData[offset++];
					this.Address3 = serialData[offset++];
				}
				else if (this._AddressLength == 2)
				{
					this.Address1 = BitConverter.ToUInt16(serialData, offset); offset += 2;
					this.Address2 = BitConverter.ToUInt16(serialData, offset); offset += 2;
					this.Address3 = BitConverter.ToUInt16(serialData, offset); offset += 2;
				}
				else
				{
					this.Address1 = BitConverter.ToUInt32(serialData, offset); offset += 4;
					this.Address2 = BitConverter.ToUInt32(serialData, offset); offset += 4;
					this.Address3 = BitConverter.ToUInt32(serialData, offset); offset += 4;
				}
			}
			catch (Exception e)
			{
				// A buffer too short for the fields that the width calls for fails here and is
				// rethrown with the Id and body length.
				throw new ApplicationSuiteLibrary.InvalidMessageException("ReadMessage: Invalid Message format: "
					+ "Id= " + ApplicationSuiteLibrary.Print.Enum(this.Id)
					+ " - Len= " + this.MessageBodyLength.ToString(), e);
			}

			return offset;
		}

		//----------------------
		//-- iLoad_System_Config
		//----------------------
		[PLC_Attributes.MessageData(ReadOnly=true)]
		public LoadSystemConfigType ConfigType
		{
			get
			{
				return this._ConfigType;
			}
			set
			{
				this._ConfigType = value;
			}
		}
		private LoadSystemConfigType _ConfigType;

		[PLC_Attributes.MessageData(ReadOnly=true)]
		public UInt16 Length
		{
			get
			{
				return this._Length;
			}
			set
			{
				this._Length = value;
			}
		}
		private UInt16 _Length;

		//---------------
		//-- End of Interface
		//---------------


		[PLC_Attributes.MessageData()]
		public bool Enable
		{
			get
			{
				return this._Enable;
			}
			set
			{
				this._Enable = value;
			}
		}
		private bool _Enable;


		[PLC_Attributes.MessageData()]
		public UInt16 AddressLength
		{
			get
			{
				return this._AddressLength;
			}
			set
			{
				this._AddressLength = value;
				// The 6 bytes cover the width, offset and enable fields, plus three addresses of
				// the given width; width 4 gives 18.
				this.Length = (UInt16)(6 + (this._AddressLength * 3));
				Data_Transfer_LITE.AddressLength = this._AddressLength;
			}
		}

		[PLC_Attributes.MessageData()]
		public UInt16 AddressOffset
		{
			get
			{
				return this._AddressOffset;
			}
			set
			{
				this._AddressOffset = value;
				Data_Transfer_LITE.AddressOffset = this._AddressOffset;
			}
		}


		[PLC_Attributes.MessageData()]
		public UInt32 Address1
		{
			get
			{
				return this._Address1;
			}
			set
			{
				this._Address1 = value;
			}
		}
		private UInt32 _Address1;

		[PLC_Attributes.MessageData()]
		public UInt32 Address2
		{
			get
			{
				return this._Address2;
			}
			set
			{
				this._Address2 = value;
			}
		}
		private UInt32 _Address2;

		[PLC_Attributes.MessageData()]
		public UInt32 Address3
		{
			get
			{
				return this._Address3;
			}
			set
			{
				this._Address3 = value;
			}
		}
		private UInt32 _Address3;

		public int ConfigLength
		{
			get
			{
				// Adds the config type and length fields, which Length does not count; width 2
				// gives 12 + 4 = 16.
				return this.Length + 2+ 2;
			}
		}
	}
}
