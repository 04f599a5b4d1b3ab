/*
 * Defines PLC messages that move between host and device: a PIB type-length-value record, a PRIME
 * switch-table reply built from such records, a request to clear PHY PIB attributes, an IP
 * configuration block, and the firmware upgrade data and flash reply messages. Each message class
 * sets its header fields in its constructor. Its byte-array constructor then calls ReadMessage,
 * which lets the base class consume the header first and then parses the body from the returned
 * offset. MakeMessage writes the body fields back in the same order ReadMessage reads them, using
 * BitConverter byte order for multi-byte fields.
 */
using System;
using ApplicationSuiteLibrary;
using System.Text;
using System.IO;
using PLC_Attributes;
using PLC_Message_Library;
namespace PLC_Host_Message_Library{
    #region Devices Messages

        #region General Mesages
         
            #region MAC_PIB
		
			/// <summary>
			/// One PIB attribute as a 2-byte id, a 2-byte length and Length bytes of value; Length
			/// and Value are expected to agree, since serialization writes exactly Length bytes of
			/// Value.
			/// </summary>
			public class MAC_PIB_TLV : iDynamicField
			{
				public MAC_PIB PIB {get; set;}
				public ushort Length {get; set;}
				/// <summary>
				/// Total encoded size: the value plus the 2-byte id and 2-byte length, e.g. Length
				/// 2 gives 6.
				/// </summary>
				public ushort Size
				{
					get {
						return (ushort)(this.Length + 2 + 2);
					}
				}
				
				public byte[] Value{ get; set;}
			
				/// <summary>
				/// Reads as 0 unless Value is exactly 2 bytes; setting it replaces the value with 2
				/// bytes and sets Length to match.
				/// </summary>
				public ushort UINT16
				{
					get {
						ushort val = 0;
						if(this.Value.Length == 2)
						{
							val = BitConverter.ToUInt16(this.Value, 0);
						}
						return val;
					}
					set {
						this.Length = 2;
						this.Value = BitConverter.GetBytes(value);
					}
				}
			
				/// <summary>
				/// Defaults to a single zero byte so Value is never null and Length matches it.
				/// </summary>
				public MAC_PIB_TLV()
				{
					this.Length = 1;
					this.Value = new byte[1];
					this.Value[0] = 0;
				}
				public MAC_PIB_TLV(MAC_PIB pib, byte value)
				{
					this.PIB = pib;
					this.Length = 1;
					this.Value = new byte[1];
					this.Value[0] = value;
				}
			
				public MAC_PIB_TLV(MAC_PIB pib, ushort value)
				{
					this.PIB = pib;
					this.Length = 2;
					this.Value = BitConverter.GetBytes(value);
				}
			
				/// <summary>
				/// Parses id, then length, then copies Length value bytes; e.g. a length field of 4
				/// with only 3 bytes left throws InvalidMsgDataException. BitConverter itself
				/// throws if fewer than 4 header bytes remain.
				/// </summary>
				public MAC_PIB_TLV(byte[] data, int offset)
				{
					this.PIB = (MAC_PIB) BitConverter.ToUInt16(data, offset);
					offset += 2;
					this.Length = BitConverter.ToUInt16(data, offset);
					offset += 2;
					if(offset < 0 || this.Length > data.Length - offset)
					{
						throw new InvalidMsgDataException("Invalid PIB length.." + this.Length.ToString());
					}
					this.Value = new byte[this.Length];
					Buffer.BlockCopy(data, offset, this.Value, 0, this.Value.Length);
					offset += this.Value.Length;
				}
			
				#region Override Members
				/// <summary>
				/// Chooses the display by Length: 1, 2 and 4 bytes show as numbers, any other
				/// length as a byte dump.
				/// </summary>
				public override string ToString()
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendFormat("{0}:\tLen= {1}\t", Print.Enum(this.PIB), this.Length);
					if(this.Length == 1)
					{
						sb.AppendFormat("Value={0}", this.Value[0]);
					}
					else if(this.Length == 2)
					{
						ushort v = BitConverter.ToUInt16(this.Value, 0);
						sb.AppendFormat("Value={0}", v);
					}
					else if(this.Length == 4)
					{
						uint v = BitConverter.ToUInt32(this.Value, 0);
						sb.AppendFormat("Value={0}", v);
					}
					else
					{
						sb.AppendFormat("Value={0}", Print.ByteArray(this.Value));					
					}
					return sb.ToString();
				}
				#endregion
            
				/// <summary>
				/// Returns the byte count written, 4 + Length; Value must hold at least Length
				/// bytes or the stream write throws.
				/// </summary>
				public virtual int MakeMessage(MemoryStream ms)
				{
					ms.Write(BitConverter.GetBytes((ushort) this.PIB), 0, 2);
					ms.Write(BitConverter.GetBytes(this.Length), 0, 2);
					ms.Write(this.Value, 0, this.Length);
					return 4 + this.Length;
				}
			
				/// <summary>
				/// Expects an object array of boxed uint PIB id, boxed ushort length and a value;
				/// unboxing throws InvalidCastException if the first two are other numeric types.
				/// </summary>
				public void SetValue(object value, int? index)
				{
					object[] val = (object[]) value;
					this.PIB = (MAC_PIB)(uint)val[0];
					this.Length = (ushort)val[1];
					Type t = val[2].GetType();
					// A length of 1 takes precedence over the value's runtime type, so any
					// convertible value is narrowed to one byte.
					if(this.Length == 1)
					{
						this.Value = new byte[this.Length];
						this.Value[0] = Convert.ToByte(val[2]);
					}
					else if(t == typeof(UInt16))
					{
						this.Value = BitConverter.GetBytes((UInt16)val[2]);
					}
					else if(t == typeof(Int16))
					{
						this.Value = BitConverter.GetBytes((Int16)val[2]);
					}
					else if(t == typeof(UInt32))
					{
						this.Value = BitConverter.GetBytes((UInt32)val[2]);
					}
					else if(t == typeof(Int32))
					{
						this.Value = BitConverter.GetBytes((Int32)val[2]);
					}
					else if(t == typeof(UInt64))
					{
						this.Value = BitConverter.GetBytes((UInt64)val[2]);
					}
					else if(t == typeof(Int64))
					{
						this.Value = BitConverter.GetBytes((Int64)val[2]);
					}
					else if(t == typeof(UInt16[]))
					{
						UInt16[] v = (UInt16[])val[2];
						MemoryStream ms = new MemoryStream();
						foreach(UInt16 s in v)
						{
							ms.Write(BitConverter.GetBytes(s), 0, 2);
						}
						this.Value = ms.ToArray();
					}
					else if(t == typeof(UInt32[]))
					{
						UInt32[] v = (UInt32[])val[2];
						MemoryStream ms = new MemoryStream();
						foreach(UInt32 s in v)
						{
							ms.Write(BitConverter.GetBytes(s), 0, 4);
						}
						this.Value = ms.ToArray();
					}
					else
					{
						throw new InvalidMsgDataException("Invalid message data type.." + t.ToString());
					}
				}
				public Type GetValueType ()
				{
					return typeof(MAC_PIB_TLV);
				}
				
				/// <summary>
				/// Formats Value using the PIB_DataAttribute on the enum member named by PIB; an
				/// undefined PIB value or a member without the attribute falls back to one byte
				/// shown with "{0}".
				/// </summary>
				public string ConvertToString()
				{
					StringBuilder sb = new StringBuilder();
					System.Reflection.FieldInfo fi = this.PIB.GetType().GetField(this.PIB.ToString());
					PIB_DataAttribute[] attributes = fi == null ? new PIB_DataAttribute[0] : (PIB_DataAttribute[]) fi.GetCustomAttributes(typeof(PIB_DataAttribute), false);
					string formatStr = "{0}";
					Type valueType = typeof(byte);
					// Only the first attribute is used.
					foreach(PIB_DataAttribute attrib in attributes)
					{
						valueType = attrib.TLV;
						if(attrib.Format.Length > 0)
						{
							formatStr = attrib.Format;
						}
						break;
					}
                
					// An empty value yields an empty string, which also keeps the indexed reads
					// below from running on an empty array.
					if(this.Value.Length == 0){
						sb.Append( "");
					}
					else if(valueType == typeof(byte))
					{
						sb.AppendFormat(formatStr, this.Value[0]);
					}
					else if(valueType == typeof(byte[]))
					{
						// Bytes are shown as colon-separated hex after one prefix, e.g. {0x0A,
						// 0xFF} gives "0x0A:FF"; the trailing colon is removed.
						sb.Append("0x");
						foreach(byte b in this.Value)
						{
							sb.AppendFormat("{0:X2}:", b);
						}
						sb.Remove(sb.Length -1, 1);
					}
					else if(valueType == typeof(ushort))
					{
						ushort n = BitConverter.ToUInt16(this.Value, 0);
						sb.AppendFormat(formatStr, n);
					}
					else if(valueType == typeof(ushort[]))
					{
					}
					else if(valueType == typeof(short))
					{
						short n = BitConverter.ToInt16(this.Value, 0);
						sb.AppendFormat(formatStr, n);
					}
					else if(valueType == typeof(short[]))
					{
					}
					else if(valueType == typeof(uint))
					{
						uint n = BitConverter.ToUInt32(this.Value, 0);
						sb.AppendFormat(formatStr, n);
					}
					else if(valueType == typeof(uint[]))
					{
					}
					else if(valueType == typeof(int))
					{
						int n = BitConverter.ToInt32(this.Value, 0);
						sb.AppendFormat(formatStr, n);
					}
					else if(valueType == typeof(int[]))
					{
					}
					else
					{
						sb.AppendFormat("{0}", Print.ByteArray(this.Value));
					}
					return sb.ToString();
				}
			}
			
			#endregion

			/// <summary>
			/// Reply carrying the available switch table, decoded from the value of a single PIB
			/// record into fixed-size entries.
			/// </summary>
			[MiddleWareAttribute(MessageType.DiagnosticRequest, 0x201C, MiddlewareDevices.PRIME)]
			[Message("PLC", "Device", "PRIME")]
			public class PRIME_MAC_PIB_AvailableSwitchTable : MAC_PIB_Reply, iConvertXML
			{
				/// <summary>
				/// Filled only by ReadMessage; ToString and ToXML read it.
				/// </summary>
				private System.Collections.Generic.List<PRIME_MAC_PIB_AvailableSwitchTable.DataTable> SwitchTable;

				public PRIME_MAC_PIB_AvailableSwitchTable() :base()
				{
					this.SwitchTable = new System.Collections.Generic.List<PRIME_MAC_PIB_AvailableSwitchTable.DataTable>();
				}
				public PRIME_MAC_PIB_AvailableSwitchTable(byte[] data, int offset) : this()
				{
					this.ReadMessage(data, offset);
				}
				/// <summary>
				/// Entries are decoded only when the base reply held exactly one TLV; otherwise the
				/// table stays empty. The value returned is the incoming offset unchanged.
				/// </summary>
				public override int ReadMessage(byte[] serialData, int offset)
				{
					base.ReadMessage(serialData, offset);
					if(this.TLV_List.Count == 1)
					{
						MAC_PIB_TLV macTLV = this.TLV_List[0];
						// 11 bytes per entry: 6 SNA, 2 LSID, then one byte each for level, RX
						// signal level and RX SNR.
						const int entrySize = 6 + 2 + 1 + 1 + 1;
						int i = 0;
						while(i < macTLV.Value.Length)
						{
							// A trailing partial entry throws; e.g. a 15-byte value parses one
							// entry, then the 4 bytes left are too short.
							if(macTLV.Value.Length - i < entrySize)
							{
								throw new InvalidMsgDataException("Invalid switch table length.." + macTLV.Value.Length.ToString());
							}
							DataTable entry = new DataTable();
							// The SNA read's return value becomes the index for the LSID that
							// follows.
							i = entry.EntrySNA.ReadMessage(macTLV.Value, i);
							entry.EntryLSID = BitConverter.ToUInt16(macTLV.Value, i);
							i += 2;
							entry.EntryLevel = macTLV.Value[i++];
							entry.Entry_RX_SignalLevel = macTLV.Value[i++];
							entry.Entry_RX_SNR = macTLV.Value[i++];
							this.SwitchTable.Add(entry);
						}
					}
					return offset;
				}
				public override string ToString()
				{
					StringBuilder sb = new StringBuilder();
					sb.Append("MAC PIB.Reply:\r");
					sb.AppendFormat("Status:\t{0}\r", this.Status);
					int i = 0;
					foreach(DataTable entry in this.SwitchTable)
					{
						sb.AppendFormat("Index: {0}\r", i++);
						sb.AppendFormat("   Entry SNA:\t{0}", entry.EntrySNA);
						sb.AppendFormat("   Entry LSID:\t{0}", entry.EntryLSID);
						sb.AppendFormat("   Entry Level:\t{0}", entry.EntryLevel);
						sb.AppendFormat("   Entry RX Level:\t{0}", entry.Entry_RX_SignalLevel);
						sb.AppendFormat("   Entry RX SNR:\t{0}", entry.Entry_RX_SNR);
					}
					return sb.ToString();
				}
       
			
				#region iConvertXML Members
			
				/// <summary>
				/// Describes the layout ToXML produces, with type names in place of values; tag
				/// names here and in ToXML must stay the same.
				/// </summary>
				public override string XmlFormat()
				{
					string format = "<{0}>{1}</{0}>\r\n";
					StringBuilder sb = new StringBuilder();
					sb.Append("<list>\r\n");
					sb.AppendFormat(format, "count", "UInt16");
					sb.Append("<row>\r\n");
					sb.AppendFormat(format, "entry_sna", "ByteArray");
					sb.AppendFormat(format, "entry_lsid", "UInt16");
					sb.AppendFormat(format, "entry_level", "Byte");
					sb.AppendFormat(format, "entry_rx_level", "Byte");
					sb.AppendFormat(format, "entry_rx_snr", "Byte");
					sb.Append("</row>\r\n</list>\r\n");
					return sb.ToString();
				}
			
				/// <summary>
				/// Emits the entry count, then one row per entry in table order.
				/// </summary>
				public override string ToXML()
				{
					string format = "<{0}>{1}</{0}>\r\n";
					StringBuilder sb = new StringBuilder();
					sb.AppendFormat("<list>\r\n");
					sb.AppendFormat(format, "count", this.SwitchTable.Count);
					foreach(DataTable entry in this.SwitchTable)
					{
						sb.Append("<row>\r\n");
						sb.AppendFormat(format, "entry_sna", entry.EntrySNA);
						sb.AppendFormat(format, "entry_lsid", entry.EntryLSID);
						sb.AppendFormat(format, "entry_level", entry.EntryLevel);
						sb.AppendFormat(format, "entry_rx_level", entry.Entry_RX_SignalLevel);
						sb.AppendFormat(format, "entry_rx_snr", entry.Entry_RX_SNR);
						sb.Append("</row>\r\n");
					}
					sb.AppendFormat("</list>\r\n");
					return sb.ToString();
				}
			
				/// <summary>
				/// One switch-table entry; the SNA buffer is preallocated at 6 bytes so ReadMessage
				/// can fill it in place.
				/// </summary>
				private class DataTable
				{
					public ByteArray EntrySNA;
					public ushort EntryLSID;
					public byte	EntryLevel;
					public byte Entry_RX_SignalLevel;
					public byte Entry_RX_SNR;
					public DataTable()
					{
						this.EntrySNA = new ByteArray(6);
					}
				}
				#endregion
			}

			/// <summary>
			/// Host request listing PHY PIB attributes to clear; the device answers with a status
			/// reply.
			/// </summary>
			[MiddleWareAttribute(MessageType.HostRequest, 0x1017, MiddlewareDevices.G3_CENELEC, MiddlewareDevices.G3_FCC, MiddlewareDevices.PRIME)]
			[Message("PLC", "Host", ExcludedDeviceType = "FLEX Lite")]
			public class Clear_PHY_PIB : Request_PHY_PIB
			{
				/// <summary>
				/// Storage stays in the base class; the override exists to attach the PIB_Data
				/// attribute marking the list clearable and hidden.
				/// </summary>
				[PIB_Data(Clearable = true, Display = false)]
				public override System.Collections.Generic.List<PHY_PIB> AttributeIds
				{
					get {
						return base.AttributeIds;
					}
					set {
						base.AttributeIds = value;
					}
				}

				public Clear_PHY_PIB()
				{
					// Sets the request id after the base constructor has run, then starts with an
					// empty attribute list.
					base.Id = 14;
					this.AttributeIds = new System.Collections.Generic.List<PHY_PIB>();
				}
				public Clear_PHY_PIB(byte[] serialData, int offset) : this()
				{
					this.ReadMessage(serialData, offset);
				}

				/// <summary>
				/// The single reply is a Status_Reply built with this request's id.
				/// </summary>
				public override iBaseMessage[] Response()
				{
					Status_Reply reply = new Status_Reply(base.Id);
					iBaseMessage[] msgs = new iBaseMessage[1];
					msgs[0] = reply;
					return msgs;
				}

				public override string ToString()
				{
					StringBuilder sb = new StringBuilder();
					sb.Append("Clear PHY PIB.Request:\r");
					foreach(PHY_PIB pib in this.AttributeIds)
					{
						// Each PIB is shown as hex and name, e.g. 5 gives "Clearing: 0x05 - "
						// followed by its name.
						sb.AppendFormat("Clearing: 0x{0:X2} - {1}\r", (int)pib, Print.Enum(pib));
					}
					return sb.ToString();
				}
			}
        #endregion

        #region Host Messages

            #region Load IP Configuration
            /// <summary>
            /// IP configuration block for a load-system-configuration request; the header body
            /// length is 0 and the block itself is written by MakeMessage.
            /// </summary>
            [Message("PLC", "Host", "PRIME")]
            public class Load_IP_Configuration : HostBaseMessage,iLoad_System_Config
		    {
            
			    public Load_IP_Configuration() : base()
			    {
				    base.Id = (uint)HostMessageType.LoadSystemConfig_Request;
				    base.MessageBodyLength = 0;
				    base.Origin = Origin.Host;
				    this.ConfigType = LoadSystemConfigType.CL_IPv_Configuration;
				    // Default length for the block; the config type and length fields are not
				    // included in it (see ConfigLength).
				    this.Length = 28;
				    this.IPv6_Address_Prefix = new WordArray(4);
				    this.Source_Address = new WordArray(4);
				    this.IPv4_NetMask = new WordArray(2);
				    this.IPv4_Gateway = new WordArray(2);
			    }
			    public Load_IP_Configuration(byte[] serialData, int offset) : this()
			    {
				    this.ReadMessage(serialData, offset);
			    }
			
			    #region iConfig Members
			    [MessageData(ReadOnly=true)]
			    public LoadSystemConfigType ConfigType {get; set;}
			    [MessageData(ReadOnly=true)]
			    public ushort Length {get; set;}
			    [MessageData()]
			    public IPFlag IP_Flag {get; set;}
			    /// <summary>
			    /// Kept private but still read and written, so the byte after IP_Flag survives a
			    /// read-then-write round trip.
			    /// </summary>
			    private byte Reserved {get; set;}
			    [MessageData()]
			    public WordArray IPv6_Address_Prefix {get; set;}
			    [MessageData()]
			    public WordArray Source_Address {get; set;}
			    [MessageData()]
			    public WordArray IPv4_NetMask {get; set;}
			    [MessageData()]
			    public WordArray IPv4_Gateway {get; set;}
			    [MessageData()]
			    public UInt16 UDP_ControlPort { get; set; }
	
			    #endregion
            
			    #region Override Members
			
			    /// <summary>
			    /// Header first, then the configuration block from where the header ended.
			    /// </summary>
			    public override int ReadMessage(byte[] serialData, int offset)
			    {
				    offset = base.ReadMessage(serialData, offset);
				    offset = this.ReadData(serialData, offset);
				    return offset;	
			    }
			    public override string ToString()
			    {
				    System.Text.StringBuilder sb = new System.Text.StringBuilder();
				    sb.Append("Load IP Configuration Config.Request\r");
				    sb.AppendFormat("     Configuration Type:\t{0}\r", Print.Enum(this.ConfigType));
				    sb.AppendFormat("     Length:\t\t{0}\r", this.Length);
				    sb.AppendFormat("     IP Flag:\t\t{0}\r", Print.Enum(this.IP_Flag));
				    sb.AppendFormat("     IPv6 Address Prefix:\t{0}\r", this.IPv6_Address_Prefix);
				    sb.AppendFormat("     Source Address:\t{0}\r", this.Source_Address);
				    sb.AppendFormat("     IPv4 Netmask:\t\t{0}\r", this.IPv4_NetMask);
				    sb.AppendFormat("     IPv4 Gateway:\t\t{0}\r", this.IPv4_Gateway);
				    sb.AppendFormat("     UPD Control Port:\t0x{0:X4}\r", this.UDP_ControlPort);
				    return sb.ToString();
			    }
			
			    /// <summary>
			    /// Writes fields in the same order ReadData reads them. The return value is
			    /// ConfigLength, derived from the Length field rather than from the bytes actually
			    /// written.
			    /// </summary>
			    public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
			    {
				    messageStream.Write(BitConverter.GetBytes((ushort)this.ConfigType), 0, 2);
				    messageStream.Write(BitConverter.GetBytes(this.Length), 0, 2);
				    messageStream.WriteByte((byte) this.IP_Flag);
				    messageStream.WriteByte(this.Reserved);
				    this.IPv6_Address_Prefix.MakeMessage(messageStream);
				    this.Source_Address.MakeMessage(messageStream);
				    this.IPv4_NetMask.MakeMessage(messageStream);
				    this.IPv4_Gateway.MakeMessage(messageStream);
				    messageStream.Write(BitConverter.GetBytes(this.UDP_ControlPort), 0, 2);
				    return this.ConfigLength;
			    }
			    #endregion
					
	
			    #region iConfig Members
			    /// <summary>
			    /// Parses a block with no message header in front of it, unlike ReadMessage.
			    /// </summary>
			    public int CreateConfigMessage(byte[] serialData, int offset)
			    {
				    offset = this.ReadData(serialData, offset);
				    return offset;
			    }
			
			    /// <summary>
			    /// Any failure while parsing, such as running past the end of the array, is
			    /// rethrown as InvalidMessageException carrying the id and body length.
			    /// </summary>
			    public int ReadData(byte[] serialData, int offset)
			    {
				    try{
					    this.ConfigType = (LoadSystemConfigType)BitConverter.ToUInt16(serialData, offset);
					    offset += 2;
					    this.Length = BitConverter.ToUInt16(serialData, offset);
					    offset += 2;
					    this.IP_Flag = (IPFlag) serialData[offset];
					    offset ++;
					    this.Reserved = serialData[offset];
					    offset++;
					    offset = this.IPv6_Address_Prefix.ReadMessasge(serialData, offset); 
					    offset = this.Source_Address.ReadMessasge(serialData, offset);
					    offset = this.IPv4_NetMask.ReadMessasge(serialData, offset);
					    offset = this.IPv4_Gateway.ReadMessasge(serialData, offset);
					    this.UDP_ControlPort = BitConverter.ToUInt16(serialData, offset);
					    offset += 2;
				    }catch(Exception ex)
				    {
					    throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString(), ex);
				    }
				    return offset;
			    }
			    /// <summary>
			    /// Adds the 2-byte type and 2-byte length fields to Length, so the default 28 gives
			    /// 32.
			    /// </summary>
			    public int ConfigLength
			    {
				    get{
					    return this.Length + 2 + 2;
				    }
			    }
			    #endregion
				
                
		    }
            #endregion

        #endregion

        #region Firmware Messages

            #region Firmware Upgrade
            /// <summary>
            /// Device message carrying one firmware page: a subtype, a page index and the page
            /// bytes.
            /// </summary>
            [Message("PLC", "Device")]
			public class Firmware_Upgrade_Data_Indicate : HostBaseMessage
			{
			
				public Firmware_Upgrade_Data_Indicate()
				{
					base.Id = (uint)DeviceMessageType.FirmwareUpgrade;
					this.MessageSubType = FirmwareMessageSubType.Data;
					base.Origin = Origin.Device;
					base.MessageBodyLength = 0;
					base.Reply = Reply.Request;
					// Starts with empty page contents so MakeMessage works before any read.
					this.PageContents = new ByteArray(0);
				}
				public Firmware_Upgrade_Data_Indicate(byte[] serialData, int offset) : this()
				{
					this.ReadMessage(serialData, offset);
				}
            
				public FirmwareMessageSubType MessageSubType { get; set; }
				[MessageData]
				public UInt32 PageIndex { get; set; }
				[MessageData]
				public ByteArray PageContents {get; set;}
			
				#region Override Members
				/// <summary>
				/// Page length is the body length less 10 bytes; e.g. a body length of 138 leaves
				/// 128 page bytes. A negative length or one running past the array throws before
				/// any copy.
				/// </summary>
				public override int ReadMessage(byte[] serialData, int offset)
				{
					offset = base.ReadMessage(serialData, offset);
					this.MessageSubType = (FirmwareMessageSubType) BitConverter.ToUInt16(serialData, offset);
					offset += 2;	// PLMS Message Sub Type
					this.PageIndex = BitConverter.ToUInt32(serialData, offset);
					offset += 4;
					int dataLength = base.MessageBodyLength - 4 - 2 - 4;
					if(dataLength < 0 || offset < 0 || dataLength > serialData.Length - offset)
					{
						throw new InvalidMsgDataException("ReadMessage: Invalid Message format: Id= " + Print.Enum(base.Id) + " - Len= " + base.MessageBodyLength.ToString());
					}
					this.PageContents = new ByteArray(dataLength);
					this.PageContents.ReadMessage(serialData, offset);
					offset += dataLength;
					return offset;	
				}
			
				/// <summary>
				/// The reply to a data indication is a Firmware_Upgrade_Abort_Reply.
				/// </summary>
				public override iBaseMessage[] Response()
				{
					iBaseMessage[] msgs = new iBaseMessage[1];
					msgs[0] = new Firmware_Upgrade_Abort_Reply();
					return msgs;
				}

				public override string ToString()
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendFormat("Firmware Upgrade {0}.Request\r", this.MessageSubType);
					sb.AppendFormat("     Message Subtype:\t{0}\r", Print.Enum(this.MessageSubType));
					sb.AppendFormat("     Page Index:\t\t{0}\r", this.PageIndex);
					sb.AppendFormat("     Page Contents:\t{0}\r", this.PageContents);
					return sb.ToString();
				}
				/// <summary>
				/// Writes subtype, index and page bytes and returns 0.
				/// </summary>
				public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
				{
					messageStream.Write(BitConverter.GetBytes((ushort)this.MessageSubType), 0, 2);
					messageStream.Write(BitConverter.GetBytes(this.PageIndex), 0, 4);
					this.PageContents.MakeMessage(messageStream);
					return 0;
				}

				#endregion
			}
		
			/// <summary>
			/// Device reply to a firmware flash packet, carrying the packet number and a status
			/// code.
			/// </summary>
			[Message("Diagnostic", "Host")]
			public class Firmware_Flash_Reply : HostBaseMessage
			{
				/// <summary>
				/// Status codes 0 to 9, plus extra names that map to the same values so several
				/// spellings parse to one code. Formatting an aliased value yields one of its
				/// names, and .NET does not specify which.
				/// </summary>
				public enum FirmwareStatus : int
				{
					Success = 0,
					Abort = 1,
					BadCRC = 2,
					Missing = 3,
					ErasePending = 4,
					EraseComplete = 5,
					UtilityMissing = 6,
					MessageNotSupported = 7,
					EraseError = 8,
					NoFirmware = 9,
					// Other names (the flash dialogs)
					OK = Success, Ok = Success, SUCCESS = Success, ready_to_load = Success,
					SYSTEM_RESET = Abort,
					Bad_CRC = BadCRC, CRCFAILED = BadCRC,
					MISSING_PACKET = Missing, MissingPacket = Missing, Missing_Packet = Missing,
					EraseInProgress = ErasePending, Erase_in_Progess = ErasePending, RECEIVED_AND_ERASING = ErasePending, busy = ErasePending,
					ERASE_COMPLETE = EraseComplete, EraseCompelte = EraseComplete, Erase_Complete = EraseComplete,
					Missing_Firmware_Utility = UtilityMissing, NoFlashUtilityPresent = UtilityMissing, UTIL_MISSING = UtilityMissing,
					MessageNotsupported = MessageNotSupported, Msg_Not_Supported = MessageNotSupported, NOT_SUPPORTED = MessageNotSupported,
					Erase_Error = EraseError, ERASE_ERROR_IN_CMD_FIRMWARE_FLASH_PACKET = EraseError,
				}
			
				/// <summary>
				/// Body length is fixed at 8.
				/// </summary>
				public Firmware_Flash_Reply()
				{
					base.Id = (uint)DeviceMessageType.FirmwareFlash;
					base.Reply = Reply.Reply;
					base.Origin = Origin.Device;
					base.MessageBodyLength = 8;
				}
				public Firmware_Flash_Reply(byte[] dataArray, int offset)
				{
					base.Id = (uint)DeviceMessageType.FirmwareFlash;
					base.Reply = Reply.Reply;
					base.Origin = Origin.Device;
					base.MessageBodyLength = 8;
					this.ReadMessage(dataArray, offset);
				}
				[MessageData]
				public UInt16 PacketNumber {get; set;}
				[MessageData]
				public FirmwareStatus Status {get; set;}
			
				#region Override Members 
				/// <summary>
				/// Reads header, packet number, then status as 2 bytes; an unnamed status value is
				/// kept as a plain number. Parsing errors are rethrown as InvalidMessageException.
				/// </summary>
				public override int ReadMessage(byte[] dataArray, int offset)
				{
					try{
						offset = base.ReadMessage(dataArray, offset);
						this.PacketNumber = BitConverter.ToUInt16(dataArray, offset);
						offset += 2;
						this.Status = (FirmwareStatus)BitConverter.ToUInt16(dataArray, offset);
						offset += 2;
					}catch(Exception ex)
					{
						throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(base.Id) + " - Len= " + base.MessageBodyLength.ToString(), ex);
					}
					return offset;
				}
			
				/// <summary>
				/// Writes 4 body bytes and returns the base class's total message length, not the
				/// count written here.
				/// </summary>
				public override int MakeMessage(System.IO.MemoryStream headerStream, System.IO.MemoryStream dataStream)
				{
					try
					{
						dataStream.Write(BitConverter.GetBytes(this.PacketNumber), 0, 2);
						dataStream.Write(BitConverter.GetBytes((ushort)this.Status), 0, 2);
					}catch(Exception ex)
					{
						throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(base.Id) + " - Len= " + base.MessageBodyLength.ToString(), ex);
					}
					return base.TotalMessageLength;
				}
			
				public override string ToString()
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendFormat("Firmware Flash.Reply:  Status = {0}\r\n", Print.Enum(this.Status));
					sb.AppendFormat("     Packet Number:\t{0}\r\n", this.PacketNumber);
					return sb.ToString();
				}
				#endregion
			}
        #endregion

        #endregion

    #endregion
}
