/*
 * Holds a PRIME data-transfer indication from the device, parsed from and written to a byte
 * buffer. ReadMessage lets the base class consume the common header, then reads mode, two LSAP
 * bytes, destination address, a reserved word, source address, another reserved word and the
 * trailing payload. MakeMessage writes the same fields in the same order. The payload has no
 * length field of its own: its size comes from MessageBodyLength, which the base read must already
 * have set.
 */
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Attributes;
using System;
using System.Text;

namespace PLC_Host_Message_Library
{
		[MessageAttribute("PLC", "Device","PRIME")]
		public class Data_Transfer_Indication_PRIME : HostBaseMessage
		{
				#region Message Data Members

				private PRIME_PushMode mode;
				private byte destination_lsap;
				private byte source_lsap;
				private UInt16 destinationAddress;
				private UInt32 reserved1;
				private UInt16 sourceAddress;
				private UInt32 reserved2;
				private byte[] data;

				#endregion

				#region Accessible Members

				[MessageDataAttribute]
				public PRIME_PushMode Mode
				{
						get { return mode; }
						set { mode = value; }
				}
				[MessageDataAttribute]
				public byte Destination_LSAP
				{
						get { return destination_lsap; }
						set { destination_lsap = value; }
				}
				[MessageDataAttribute]
				public byte Source_LSAP
				{
						get { return source_lsap; }
						set { source_lsap = value; }
				}
				[MessageDataAttribute]
				public UInt16 DestinationAddress
				{
						get { return destinationAddress; }
						set { destinationAddress = value; }
				}
				/// <summary>
				/// Private and without MessageDataAttribute, so it is hidden from callers but still
				/// read and written back, keeping the 4-byte slot in place.
				/// </summary>
				UInt32 Reserved1
				{
						get { return reserved1; }
						set { reserved1 = value; }
				}
				[MessageDataAttribute]
				public UInt16 SourceAddress
				{
						get { return sourceAddress; }
						set { sourceAddress = value; }
				}
				UInt32 Reserved2
				{
						get { return reserved2; }
						set { reserved2 = value; }
				}
				[MessageDataAttribute]
				public byte[] Data
				{
						get { return data; }
						set { data = value; }
				}

				#endregion

				/// <summary>
				/// Defaults used before any parse: Id 0, device origin and an empty body length.
				/// </summary>
				public Data_Transfer_Indication_PRIME()
				{
						this.Id = 0x0000;
						this.Origin = Origin.Device;
						this.MessageBodyLength = 0;
				}

				/// <summary>
				/// Applies the defaults first, then overwrites them from the buffer starting at
				/// offset.
				/// </summary>
				public Data_Transfer_Indication_PRIME(byte[] serialData, int offset)
						: this()
				{
						ReadMessage(serialData, offset);
				}

				public override int ReadMessage(byte[] serialData, int offset)
				{
						try
						{
								// Read base data common to all messages
								offset = base.ReadMessage(serialData, offset);

								// The mode is stored on the wire as a 16-bit value in the
								// machine's byte order, as are the other multi-byte fields.
								Mode = (PRIME_PushMode)BitConverter.ToUInt16(serialData, offset);
								offset += sizeof(UInt16);
								Destination_LSAP = serialData[offset];
								offset += sizeof(byte);
								Source_LSAP = serialData[offset];
								offset += sizeof(byte);
								DestinationAddress = BitConverter.ToUInt16(serialData, offset);
								offset += sizeof(UInt16);
								Reserved1 = BitConverter.ToUInt32(serialData, offset);
								offset += sizeof(UInt32);
								SourceAddress = BitConverter.ToUInt16(serialData, offset);
								offset += sizeof(UInt16);
								Reserved2 = BitConverter.ToUInt32(serialData, offset);
								offset += sizeof(UInt32);

								// The fixed fields above take 16 bytes, and a further 4 are
								// subtracted. For example, MessageBodyLength 30 gives 30 - 4 - 16
								// = 10 payload bytes. A body length below 20 gives a negative
								// size, so the array allocation throws and the catch below reports
								// it.
								int dataSize = MessageBodyLength - sizeof(UInt32) - 16;
								Data = new byte[dataSize];
								Buffer.BlockCopy(serialData, offset, Data, 0, dataSize);
								offset += dataSize;
						}
						catch (Exception e)
						{
								// Wraps any parse failure, including a buffer that is too short,
								// keeping the original exception as the inner one.
								throw new InvalidMessageException("ReadMessage: Invalid Message format: " +
										"Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), e);
						}
						return offset;
				}

				public override string ToString()
				{
						StringBuilder sb = new StringBuilder();

						// Lines end with a bare carriage return, and the reserved words are not
						// shown.
						sb.Append("Prime Push Indication\r");
						sb.AppendFormat("     Mode:\t\t\t{0}\r", Print.Enum(Mode));
						sb.AppendFormat("     Destination LSAP:\t{0}\r", Destination_LSAP);
						sb.AppendFormat("     Source LSAP:\t\t{0}\r", Source_LSAP);
						sb.AppendFormat("     Destination Address:\t{0}\r", DestinationAddress);
						sb.AppendFormat("     Source Address:\t{0}\r", SourceAddress);
						sb.AppendFormat("     Data:\r{0}\r", Print.ByteArray(Data));

						return sb.ToString();
				}

				public override int MakeMessage(System.IO.MemoryStream headerStream,
						System.IO.MemoryStream messageStream)
				{
						try
						{
								// Field order and widths must match ReadMessage exactly, or a
								// round trip will misalign.
								messageStream.Write(BitConverter.GetBytes((UInt16)Mode), 0, 2);
								messageStream.WriteByte(Destination_LSAP);
								messageStream.WriteByte(Source_LSAP);
								messageStream.Write(BitConverter.GetBytes(DestinationAddress), 0, 2);
								messageStream.Write(BitConverter.GetBytes(Reserved1), 0, 4);
								messageStream.Write(BitConverter.GetBytes(SourceAddress), 0, 2);
								messageStream.Write(BitConverter.GetBytes(Reserved2), 0, 4);

								// A null or empty payload writes only the 16 fixed bytes.
								if ( Data != null && Data.Length > 0 )
								{
										messageStream.Write(Data, 0, Data.Length);
								}
						}
						catch
						{
								throw new InvalidMessageException("MakeMessage: Invalid Message format: " +
										"Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
						}
						return TotalMessageLength;
				}
		}
}
