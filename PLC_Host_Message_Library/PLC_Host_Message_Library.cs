/*
 * Defines PLC host-interface messages that are decoded from received byte buffers and encoded into
 * outgoing streams. Each ReadMessage lets the base class consume its part first, then reads this
 * message's fields in a fixed order and returns the offset just past them. MakeMessage writes only
 * the body fields to messageStream, in the same order that ReadMessage expects, so the two methods
 * must change together. Most byte-array constructors chain to this() for defaults and then decode,
 * and ToString builds a readable dump with \r separators. Several classes rewrap read or write
 * failures as InvalidMessageException, naming the Id and MessageBodyLength.
 */
using System;
using System.IO;
using PLC_Message_Library;
using PLC_Attributes;
using System.Text;
using IP_Protocols;
using ApplicationSuiteLibrary;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Notification carrying a MAC PIB attribute id and a single retries byte. Both values sit in
    /// the MAC_PIB_TLV inherited from G3_MAC_PIB_Reply, and this class copies them in and out of
    /// plain properties.
    /// </summary>
    [MiddleWareAttribute(MessageType.notification, 0x200d,MiddlewareDevices.G3, MiddlewareDevices.P1901_2)]
    [MessageAttribute("PLC", "Device","G3","P1901.2")]
    public class G3_MAC_PIB_RREQ_Retries : G3_MAC_PIB_Reply
    {
        /// <summary>
        /// Filled from MAC_PIB_TLV.PIB on read and copied back into it on write.
        /// </summary>
        uint _pib_id;
        byte _retries;

        /// <summary>
        /// The format shows the id as eight upper-case hex digits.
        /// </summary>
        [MessageDataAttribute(Format = "0x{0:X8}")]
        public uint PIB_Id
        {
            get { return _pib_id; }
            set { _pib_id = value; }
        }
        [MessageDataAttribute]
        public byte Retries
        {
            get { return _retries; }
            set { _retries = value; }
        }
        public G3_MAC_PIB_RREQ_Retries() : base() { }
        /// <summary>
        /// This constructor does not chain to this(), so only the implicit base() runs before
        /// decoding.
        /// </summary>
        public G3_MAC_PIB_RREQ_Retries(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }
        public override int ReadMessage(byte[] serialData, int offset)
        {
            // The base reply decodes the status and the whole TLV and returns the offset after
            // them, so this method adds no reading of its own.
            offset = base.ReadMessage(serialData, offset);
            // Relies on base.ReadMessage having already filled MAC_PIB_TLV. A TLV with an empty
            // Value fails on the index.
            PIB_Id = MAC_PIB_TLV.PIB;
            // Only the first value byte is used, and any further TLV value bytes are ignored.
            Retries = MAC_PIB_TLV.Value[0];
            return offset;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("G3 MAC PIB Routing Table.Reply:\r");
            sb.AppendFormat("     Status:\t\t{0}\r", ApplicationSuiteLibrary.Print.Enum(Status));
            sb.AppendFormat("     PIB Id:\t\t0x{0:X8}\r", PIB_Id);
            sb.AppendFormat("     Retries:\t0x{0}", Retries);
            return sb.ToString();
        }
        /// <summary>
        /// Writes the status as 2 bytes, then a 1-byte TLV holding Retries. It returns only the
        /// bytes added to messageStream, measured from the stream's length on entry.
        /// </summary>
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // The stream's length is captured first so that bytes already in messageStream are not
            // counted in the result.
            int originalSize = (int)messageStream.Length;
            try
            {
                // Status is narrowed to ushort and written as 2 bytes in BitConverter's machine
                // byte order.
                messageStream.Write(BitConverter.GetBytes((ushort)Status), 0, 2);
                // This overwrites the shared TLV object, so any TLV decoded earlier is replaced by
                // these values.
                MAC_PIB_TLV.PIB = PIB_Id;
                // The length is fixed at 1 because the value is always the single Retries byte.
                MAC_PIB_TLV.Length = 1;
                // A fresh one-byte buffer is made on every call, so the TLV never keeps a longer
                // value from a previous read.
                MAC_PIB_TLV.Value = new ByteArray(1);
                MAC_PIB_TLV.Value[0] = Retries;
                MAC_PIB_TLV.MakeMessage(messageStream);
            }
            catch
            {
                // Any failure while writing, such as a null TLV, surfaces as
                // InvalidMessageException, and the original exception is not attached.
                InvalidMessageException e = new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + ApplicationSuiteLibrary.Print.Enum(Id) + " - Len= " + this.MessageBodyLength.ToString());
                throw e;
            }
            // For example, if the stream held 10 bytes on entry and the status plus TLV added 9,
            // the result is 9.
            return (int)messageStream.Length - originalSize;
        }
    }

    /// <summary>
    /// Host request that loads a PRIME MAC configuration block. The block is 2 bytes of type, 2
    /// bytes of length, 6 reserved bytes, a security profile byte and a flag byte. Through
    /// iLoad_System_Config the same decoding in ReadData can also run on a bare block that has no
    /// message header.
    /// </summary>
    [MessageAttribute("PLC","Host","PRIME")]
    public class Load_PRIME_MAC_Configuration : HostBaseMessage, iLoad_System_Config
    {
        byte _default_security_profile;
        MAC_Default_ARQ _default_arq;
        MAC_Default_PAC _default_pac;
        LoadSystemConfigType _type;
        ushort _length;
        /// <summary>
        /// Holds the 6 reserved bytes as they were read, and writes them back unchanged.
        /// </summary>
        ByteArray _reserved;

        [MessageDataAttribute(ReadOnly = true)]
        public LoadSystemConfigType ConfigType
        {
            get { return _type; }
            set { _type = value; }
        }
        [MessageDataAttribute(ReadOnly = true)]
        public ushort Length
        {
            get { return _length; }
            set { _length = value; }
        }
        /// <summary>
        /// This property is private, so only the constructors and ReadData can set the reserved
        /// buffer.
        /// </summary>
        ByteArray Reserved
        {
            get { return _reserved; }
            set { _reserved = value; }
        }
        [MessageDataAttribute]
        public byte Default_Security_Profile
        {
            get { return _default_security_profile; }
            set { _default_security_profile = value; }
        }
        [MessageDataAttribute]
        public MAC_Default_ARQ Default_ARQ
        {
            get { return _default_arq; }
            set { _default_arq = value; }
        }
        [MessageDataAttribute]
        public MAC_Default_PAC Default_PAC
        {
            get { return _default_pac; }
            set { _default_pac = value; }
        }

        public Load_PRIME_MAC_Configuration()
            : base()
        {
            // The id is the generic Load_System_Config id, and ConfigType is what marks this block
            // as a MAC configuration.
            Id = (uint)HostMessageId.Load_System_Config;
            MessageBodyLength = 0;
            Origin = Origin.Host;
            // ReadData and MakeMessage both use Reserved without a null check, so it must exist
            // before either one runs.
            Reserved = new ByteArray(6);
            // Length covers the 6 reserved bytes, the security profile byte and the ARQ/PAC flag
            // byte, so it is 8 bytes.
            Length = 8; // Configuration passed in the data buffer should always start with ConfigType, length (4 bytes) + currentconfig (default is greater than 0x0A)
            ConfigType = LoadSystemConfigType.MAC_Configuration;
        }

        public Load_PRIME_MAC_Configuration(byte[] serialData, int offset)
            : this()
        {
            // Reserved is reset here before decoding, so ReadData fills a 6-byte buffer even if
            // this() is changed.
            Reserved = new ByteArray(6);
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {

            // The message header is read first, and the configuration block starts at the offset
            // the header returns.
            offset = base.ReadMessage(serialData, offset);
            offset = ReadData(serialData, offset);
            return offset;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Load PRIME MAC Configuration.Request\r");
            // Print.Enum formats the enum values for display, while Length and the security
            // profile are printed as numbers.
            sb.AppendFormat("     Configuration Type:\t\t{0}\r", ApplicationSuiteLibrary.Print.Enum(ConfigType));
            sb.AppendFormat("     Length:\t\t\t{0}\r", Length);
              sb.AppendFormat("     Default Security Profile:\t\t{0}\r", Default_Security_Profile);
            sb.AppendFormat("     Default ARQ:\t\t\t{0}\r", ApplicationSuiteLibrary.Print.Enum(Default_ARQ));
            sb.AppendFormat("     Default PAC:\t\t\t{0}\r", ApplicationSuiteLibrary.Print.Enum(Default_PAC));
            return sb.ToString();
        }
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // ConfigType and Length are each written as 2 bytes in BitConverter's machine byte
            // order.
            messageStream.Write(BitConverter.GetBytes((ushort)ConfigType), 0, 2);
            messageStream.Write(BitConverter.GetBytes(Length), 0, 2);
            // The reserved bytes are written exactly as stored, whether they were read earlier or
            // left as the constructor made them.
            Reserved.MakeMessage(messageStream);
            messageStream.WriteByte(Default_Security_Profile);
            // Flag byte layout: bit 0 is ARQ on, bit 1 is PAC on. ReadData decodes it with the
            // same masks, so both must change together.
            byte octet = 0;
            // Only the ON value sets a bit. For example, ARQ ON with PAC OFF gives an octet of 1,
            // and both ON gives 3.
            if (Default_ARQ == MAC_Default_ARQ.ON)
            {
                octet |= 1;
            }
            if (Default_PAC == MAC_Default_PAC.ON)
            {
                octet |= 2;
            }
           
            messageStream.WriteByte(octet);
            // Returns the declared ConfigLength rather than counting the bytes written. If Length
            // is changed without changing the layout, the two stop agreeing.
            return ConfigLength;
        }

        #region iLoad_System_Config Members

        /// <summary>
        /// Unlike ReadMessage, this decodes only the configuration block, with no base header in
        /// front of it, and returns the offset after the flag byte.
        /// </summary>
        public int CreateConfigMessage(byte[] serialData, int offset)
        {
            offset = ReadData(serialData, offset);

            return offset;
        }

        #endregion

        #region iPRIME_Configuration Members

        /// <summary>
        /// Decodes the config layout in order: type (2), length (2), reserved (6), security profile
        /// (1), flags (1). Any read failure is rethrown as InvalidMessageException with the cause
        /// attached.
        /// </summary>
        public int ReadData(byte[] serialData, int offset)
        {
            // The try also covers a buffer that is too short. With a 6-byte Reserved, 12 bytes are
            // needed from offset, and a shorter buffer raises an index or argument exception that
            // is rewrapped below.
            try
            {
                ConfigType = (LoadSystemConfigType)BitConverter.ToUInt16(serialData, offset);
                offset += 2;
                // The decoded Length is stored but does not size any read, so the layout stays
                // fixed whatever value arrives. ConfigLength then follows that received value.
                Length = BitConverter.ToUInt16(serialData, offset);
                offset += 2;
                // The offset moves by the value Reserved.ReadMessage returns, which follows the
                // size of the Reserved buffer.
                offset = Reserved.ReadMessage(serialData, offset);
                Default_Security_Profile = serialData[offset];
                offset++;
                byte octet = serialData[offset];
                offset++;
                // Each flag is cleared before its bit is tested, so an object that is read again
                // never keeps a stale ON value.
                Default_ARQ = 0;
                if ((octet & 0x01) == 0x01)
                {
                    Default_ARQ = MAC_Default_ARQ.ON;
                }
                Default_PAC = 0;
                if ((octet & 0x02) == 0x02)
                {
                    Default_PAC = MAC_Default_PAC.ON;
                }
             }
            catch (Exception e)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + this.MessageBodyLength.ToString(), e);
            }
            // For a 6-byte Reserved, the result is 12 bytes past the offset passed in.
            return offset;
        }
        /// <summary>
        /// MakeMessage returns this value as its result. For example, a received Length of 20 gives
        /// 24.
        /// </summary>
        public int ConfigLength
        {
            get
            {
                // Length counts only the bytes after the ConfigType and Length fields. The default
                // of 8 gives 12 bytes in all, which is the 2+2+6 reserved+1+1 written by
                // MakeMessage.
                return Length+2+2; // These 2 packs of 2 bytes are the ConfigType and Length fields
            }
        }
        #endregion
    }

    /// <summary>
    /// Firmware upgrade message whose body is a 2-byte subtype read after the base header.
    /// Subclasses fix the subtype and decide which replies are expected.
    /// </summary>
    public class Firmware_Upgrade_Request : HostBaseMessage
    {
        FirmwareMessageSubType _messageSubType;

        public FirmwareMessageSubType MessageSubType
        {
            get { return _messageSubType; }
            set { _messageSubType = value; }
        }

        public Firmware_Upgrade_Request()
        {
            Id = (uint)HostMessageId.Firmware_Upgrade;
            // The subtype stays Invalid until a constructor argument, a subclass or ReadMessage
            // sets it.
            MessageSubType = FirmwareMessageSubType.Invalid;
            Origin = Origin.Device;
            // Body length of 6 bytes, made up of three 2-byte fields.
            MessageBodyLength = 2 + 2 + 2;
            // Together with the null Response below, this marks the message as one that expects no
            // reply.
            Reply = Reply.NA;
        }
        public Firmware_Upgrade_Request(FirmwareMessageSubType type)
            : this()
        {
            MessageSubType = type;
        }

        public Firmware_Upgrade_Request(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // The value is cast to the enum without a range check, so unknown subtype numbers are
            // kept as they are.
            MessageSubType = (FirmwareMessageSubType)BitConverter.ToUInt16(serialData, offset);
            offset += 2;
            return offset;
        }
        public override iBaseMessage[] Response()
        {
            // This returns null rather than an empty array, so callers must check for null.
            return null;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The heading uses the enum's own ToString, while the detail line uses Print.Enum.
            sb.AppendFormat("Firmware Upgrade {0}.Request\r",MessageSubType);
            sb.AppendFormat("     Message Subtype:\t{0}\r", Print.Enum(MessageSubType));
            return sb.ToString();
        }
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // The subtype is narrowed to ushort and written as 2 bytes in machine byte order.
            messageStream.Write(BitConverter.GetBytes((ushort)MessageSubType), 0, 2);
            // Only the 2-byte subtype is written here, so the return value is 2 and not
            // MessageBodyLength.
            return 2;
        }

    }
    /// <summary>
    /// Firmware upgrade request whose subtype is CRC and which expects a CRC reply.
    /// </summary>
    [MessageAttribute("PLC","Device")]
    public class Firmware_Upgrade_CRC_Request : Firmware_Upgrade_Request
    {
        public Firmware_Upgrade_CRC_Request()
            : base()
        {
            // This runs after the base constructor, so it replaces the Invalid default.
            MessageSubType = FirmwareMessageSubType.CRC;
        }
        /// <summary>
        /// This constructor does not chain to this(), so the base defaults set in
        /// Firmware_Upgrade_Request() are not applied before reading.
        /// </summary>
        public Firmware_Upgrade_CRC_Request(byte[] serialData, int offset)
        {
            // The returned offset is assigned to the parameter and not used afterwards.
            offset = ReadMessage(serialData, offset);
        }
        /// <summary>
        /// A CRC request expects exactly one reply, while the plain upgrade request expects none.
        /// </summary>
        public override iBaseMessage[] Response()
        {
            iBaseMessage[] result = new iBaseMessage[1];
            // A new reply object is created on each call, with the reply's default constructor
            // values.
            result[0] = new Firmware_Upgrade_CRC_Reply();
            return result;
        }

    }
    /// <summary>
    /// Device notification reporting a detach, carrying an extended address held as a 4-word array.
    /// </summary>
    [MessageAttribute("PLC","Device", "G3", "P1901.2")]
    [MiddleWareAttribute(0x2005, MessageType.notification, MiddlewareDevices.P1901_2)]
    public class G3_Detach_Indication : HostBaseMessage
    {
        WordArray _extendedAddress;

        [MessageDataAttribute]
        public WordArray ExtendedAddress
        {
            get { return _extendedAddress; }
            set { _extendedAddress = value; }
        }
        public G3_Detach_Indication()
            : base()
        {
            Id = (uint)HostMessageId.Detach;
            Origin = Origin.Device;
            // Body length of 12 bytes: the 4-word extended address is 8 bytes, and the other 4 are
            // read by the base.
            MessageBodyLength = 12;
            Reply = Reply.NA;
            // The 4-word buffer is made here so that ReadMessage can fill it in place, and so that
            // MakeMessage and ToString find it non-null.
            ExtendedAddress = new WordArray(4);
        }
        public G3_Detach_Indication(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
         }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // ReadMessasge is the WordArray method as named, and the offset moves by the value it
            // returns.
            offset = ExtendedAddress.ReadMessasge(serialData, offset);
            return offset;
        }
        public override iBaseMessage[] Response()
        {
            // Returns null, so no reply is built for this indication.
            return null;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("G3 Detach.Indication\r");
            // The address text comes from WordArray's ToString.
            sb.AppendFormat("     Extended Adddress:\t{0}\r", ExtendedAddress);
            return sb.ToString();
        }
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
           // The value this call returns is ignored, and the method returns a fixed count instead.
           ExtendedAddress.MakeMessage(messageStream);
            // 2+4+2 = 8, which is the size of the 4-word address written above.
            return 2+4+2;
        }

    }

    /// <summary>
    /// Indication with variable-length fields. Each address is 2 or 8 bytes depending on the
    /// address mode byte before it, then come fixed MAC fields, then a payload that fills the rest
    /// of the body.
    /// </summary>
    [MessageAttribute("PLC","Host","G3")]
    public class Data_Transfer_Indication_Test : HostBaseMessage
    {
        AddressMode _sourceAddressModel;
        ushort _sourcePanId;
        /// <summary>
        /// Its size is chosen from SourceAddressMode when reading, and MakeMessage writes it at
        /// whatever size it currently holds.
        /// </summary>
        ByteArray _sourceAddress;
        AddressMode _destinationAddressMode;
        ushort _destinationPanId;
        /// <summary>
        /// Sized from DestinationAddressMode in the same way as the source address.
        /// </summary>
        ByteArray _destinationAddress;
        /// <summary>
        /// Decoded and printed, but it is not used to size Payload.
        /// </summary>
        ushort _msdu_length;
        byte _msdu;
        byte _qos;
        byte _lqi;
        byte _dsn;
        byte _security_level;
        byte _key_id_mode;
        byte _key_index;
        ByteArray _payload;

        [MessageDataAttribute]
        public AddressMode SourceAddressMode
        {
            get { return _sourceAddressModel; }
            set { _sourceAddressModel = value; }
        }
        [MessageDataAttribute]
        public ushort SourcePanId
        {
            get { return _sourcePanId; }
            set { _sourcePanId = value; }
        }
        [MessageDataAttribute]
        public ByteArray SourceAddress
        {
            get { return _sourceAddress; }
            set { _sourceAddress = value; }
        }
        [MessageDataAttribute]
        public AddressMode DestinationAddressMode
        {
            get { return _destinationAddressMode; }
            set { _destinationAddressMode = value; }
        }
        [MessageDataAttribute]
        public ushort DestinationPanId
        {
            get { return _destinationPanId; }
            set { _destinationPanId = value; }
        }
        [MessageDataAttribute]
        public ByteArray DestinationAddress
        {
            get { return _destinationAddress; }
            set { _destinationAddress = value; }
        }
        [MessageDataAttribute]
        public ushort MSDU_Length
        {
            get { return _msdu_length; }
            set { _msdu_length = value; }
        }
        [MessageDataAttribute]
        public byte MSDU
        {
            get { return _msdu; }
            set { _msdu = value; }
        }
        [MessageDataAttribute]
        public byte QOS
        {
            get { return _qos; }
            set { _qos = value; }
        }
        [MessageDataAttribute]
        public byte LQI
        {
            get { return _lqi; }
            set { _lqi = value; }
        }
        [MessageDataAttribute]
        public byte DSN
        {
            get { return _dsn; }
            set { _dsn = value; }
        }
        [MessageDataAttribute]
        public byte SecurityLevel
        {
            get { return _security_level; }
            set { _security_level = value; }
        }
        [MessageDataAttribute]
        public byte KeyIdMode
        {
            get { return _key_id_mode; }
            set { _key_id_mode = value; }
        }
        [MessageDataAttribute]
        public byte KeyIndex
        {
            get { return _key_index; }
            set { _key_index = value; }
        }
        [MessageDataAttribute]
        public ByteArray Payload
        {
            get { return _payload; }
            set { _payload = value; }
        }

        public Data_Transfer_Indication_Test() : base()
        {
            // The constructor sets no MessageBodyLength, so the payload size comes from whatever
            // the base read leaves in it.
            Id = 0;
            Origin = Origin.Host;
         }

        public Data_Transfer_Indication_Test(byte[] serialData, int offset)
        : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            // The starting offset is kept so that the payload size can be derived from how many
            // bytes have been consumed.
            int initialOffset = offset;
            try
            {
                offset = base.ReadMessage(serialData, offset);
                // The mode byte is cast without a range check, so an unknown mode falls into the
                // 8-byte branch below.
                SourceAddressMode = (AddressMode)serialData[offset++];
                SourcePanId = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                // Only short mode gives a 2-byte address. Every other mode value is read as an
                // 8-byte extended address.
                if (SourceAddressMode == AddressMode.ShortAddressMode)
                {
                    SourceAddress = new ByteArray(2);
                }
                else
                {
                    SourceAddress = new ByteArray(8);
                }
                // The offset moves by the buffer size rather than by the value ReadMessage
                // returns, so it follows the size chosen above.
                SourceAddress.ReadMessage(serialData, offset);
                offset += SourceAddress.Length;
                // The destination mode and address follow the same short-or-extended rule as the
                // source.
                DestinationAddressMode = (AddressMode)serialData[offset++];
                DestinationPanId = BitConverter.ToUInt16(serialData, offset);
                offset += 2;
                if (DestinationAddressMode == AddressMode.ShortAddressMode)
                {
                    DestinationAddress = new ByteArray(2);
                }
                else
                {
                    DestinationAddress = new ByteArray(8);
                }
                DestinationAddress.ReadMessage(serialData, offset);
                offset += DestinationAddress.Length;
                // The MSDU length is read here but does not take part in the payload size below.
                MSDU_Length = BitConverter.ToUInt16(serialData, offset);
                offset += 2;
                MSDU = serialData[offset++];
                QOS = serialData[offset++];
                LQI = serialData[offset++];
                DSN = serialData[offset++];
                SecurityLevel = serialData[offset++];
                KeyIdMode = serialData[offset++];
                KeyIndex = serialData[offset++];
                // The payload takes whatever MessageBodyLength leaves after the fixed fields, so
                // its size depends on the address modes read above. The +4 matches the 4 bytes
                // that Data_Transfer_Request_MAC also subtracts for the base part. Example: with
                // short addresses the fields after base take 1+2+2+1+2+2+2+7 = 19 bytes.
                Payload = new ByteArray(MessageBodyLength-offset+initialOffset+4);
                // Example: a body length of 30 where the base consumed 4 bytes and the
                // short-address fields took 19 gives offset-initialOffset = 23, so the payload is
                // 30-23+4 = 11 bytes. A negative size throws and is rewrapped below.
                Payload.ReadMessage(serialData, offset);
                offset += Payload.Length;
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + this.MessageBodyLength.ToString(), e);
            }
            
                // The result is the offset just past the payload.
                return offset;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Test DataTransfer.Indication:\r");
            sb.AppendFormat("     Source Address Mode:\t\t{0}\r", Print.Enum(SourceAddressMode));
            
            sb.AppendFormat("     Source Pan Id:\t\t\t0x{0:X4}\r", SourcePanId);
            // A short address is shown as one 16-bit number, read with BitConverter in the
            // machine's byte order.
            if (SourceAddressMode == AddressMode.ShortAddressMode)
            {
                UInt16 address = BitConverter.ToUInt16(SourceAddress.Data, 0);
                sb.AppendFormat("     Source Address:\t\t0x{0:X4}\r", address);
            }
            else
            {
                sb.AppendFormat("     Source Address:\t\t{0}\r", SourceAddress.ToString());
            }
            sb.AppendFormat("     Destination Address Mode:\t{0}\r", Print.Enum(DestinationAddressMode));
            sb.AppendFormat("     Destination Pan Id:\t\t0x{0:X4}\r", DestinationPanId);
            if (DestinationAddressMode == AddressMode.ShortAddressMode)
            {
                // This needs the destination buffer to hold at least 2 bytes, which the short mode
                // branch in ReadMessage ensures.
                UInt16 address = BitConverter.ToUInt16(DestinationAddress.Data, 0);
                sb.AppendFormat("     Destination Address:\t\t0x{0:X4}\r", address);
            }
            else
            {
                sb.AppendFormat("     Destination Address:\t\t{0}\r", DestinationAddress.ToString());
            }
            sb.AppendFormat("     MSDU Length:\t\t\t{0}\r",MSDU_Length);
            sb.AppendFormat("     MSDU:\t\t\t{0}\r", MSDU);
            sb.AppendFormat("     QOS:\t\t\t\t{0}\r", QOS);
            sb.AppendFormat("     LQI:\t\t\t\t{0}\r", LQI);
            sb.AppendFormat("     DSN:\t\t\t\t{0}\r", DSN);
            sb.AppendFormat("     Security Level:\t\t\t{0}\r", SecurityLevel);
            sb.AppendFormat("     Key ID Mode:\t\t\t{0}\r", KeyIdMode);
            sb.AppendFormat("     Key Index:\t\t\t{0}\r", KeyIndex);
            // The payload text comes from ByteArray's ToString, so the dump expects a non-null
            // payload, as ReadMessage leaves it.
            sb.AppendFormat("     Payload:\r{0}\r", Payload.ToString());
            return sb.ToString();
        }

        public override iBaseMessage[] Response()
        {
            // The reply is a new Status_Reply built with this message's Id.
            iBaseMessage reply = new Status_Reply(this.Id);
            iBaseMessage[] responses = new iBaseMessage[1];
            responses[0] = reply;
            return responses;

        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            try
            {
                // Fields are written in the same order ReadMessage reads them. No base header is
                // written here, and headerStream is not used.
                messageStream.WriteByte((byte)SourceAddressMode);
                messageStream.Write(BitConverter.GetBytes(SourcePanId), 0, 2);
                SourceAddress.MakeMessage(messageStream);
                messageStream.WriteByte((byte)DestinationAddressMode);
                messageStream.Write(BitConverter.GetBytes(DestinationPanId), 0, 2);
                DestinationAddress.MakeMessage(messageStream);
                messageStream.Write(BitConverter.GetBytes(MSDU_Length), 0, 2);
                messageStream.WriteByte(MSDU);
                messageStream.WriteByte(QOS);
                messageStream.WriteByte(LQI);
                messageStream.WriteByte(DSN);
                messageStream.WriteByte(SecurityLevel);
                messageStream.WriteByte(KeyIdMode);
                messageStream.WriteByte(KeyIndex);
                // A null payload writes nothing, so the message ends after KeyIndex.
                if (Payload != null)
                {
                    Payload.MakeMessage(messageStream);
                }
            }
            catch
            {
                InvalidMessageException e = new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + this.MessageBodyLength.ToString());
                throw e;
            }

            // The result comes from the base's TotalMessageLength rather than from counting the
            // bytes written.
            return this.TotalMessageLength;
        }
    }

    /// <summary>
    /// Host request whose body is a 2-byte connection handle followed by a raw payload. The payload
    /// size on read is derived from MessageBodyLength.
    /// </summary>
    [MessageAttribute("PLC", "Host")]
    public class Data_Transfer_Request_MAC : HostBaseMessage
    {
        ushort _htc_connection_handle;
        byte[] _data_payload;

        [MessageDataAttribute]
        public ushort HTC_Connection_Handle
        {
            get { return _htc_connection_handle; }
            set { _htc_connection_handle = value; }
        }
        [MessageDataAttribute]
        public byte[] DataPayload
        {
            get { return _data_payload; }
            set { _data_payload = value; }
        }

        public Data_Transfer_Request_MAC()
            : base()
        {
            Id = 0;
            // Id is 0 and MessageBodyLength is not set, so the payload size depends on the value
            // the base read fills in.
            Origin = Origin.Host;
        }

        public Data_Transfer_Request_MAC(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                offset = base.ReadMessage(serialData, offset);
                HTC_Connection_Handle = BitConverter.ToUInt16(serialData, offset);
                offset += 2;
                // The 4 bytes counted in MessageBodyLength but read by the base are taken off,
                // then 2 for the handle. The rest is the payload, so a body length of 10 gives 4
                // payload bytes. A body length under 6 makes a negative size, and the exception is
                // rewrapped below.
                int length = MessageBodyLength - 4-2;
                DataPayload = new byte[length];
                // BlockCopy throws if serialData has fewer than length bytes after offset, and
                // that exception is rewrapped below.
                Buffer.BlockCopy(serialData, offset, DataPayload, 0, length);
                offset += (length);
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + this.MessageBodyLength.ToString(), e);
            }

            return offset;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("MAC DataTransfer.Request:\r");
            sb.AppendFormat("     HCT Connection Handle:\t{0}\r", HTC_Connection_Handle);
            // The payload bytes are formatted by Print.ByteArray.
            sb.AppendFormat("     Data:\t\t\t{0}\r", Print.ByteArray(DataPayload));
            return sb.ToString();
        }

        public override iBaseMessage[] Response()
        {
            // Each call builds a new Status_Reply that carries this message's Id.
            iBaseMessage reply = new Status_Reply(this.Id);
            iBaseMessage[] responses = new iBaseMessage[1];
            responses[0] = reply;
            return responses;

        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            try
            {
                // The handle is written as 2 bytes in machine byte order, and headerStream is left
                // untouched.
                messageStream.Write(BitConverter.GetBytes(HTC_Connection_Handle), 0, 2);
                // A null or empty payload sends only the 2-byte handle.
                if (DataPayload != null && DataPayload.Length>0)
                {
                    messageStream.Write(DataPayload, 0, DataPayload.Length);
                }
            }
            catch
            {
                InvalidMessageException e = new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + this.MessageBodyLength.ToString());
                throw e;
            }

            // As in the test indication, the result is the base's total length and not a count of
            // the bytes written.
            return this.TotalMessageLength;
        }
    }

    /// <summary>
    /// Device-originated form of the MAC data transfer. It reuses the parent's read, write and
    /// Response code unchanged, and differs only in its defaults and the ToString heading.
    /// </summary>
    [MessageAttribute("PLC","Device")]
    public class Data_Transfer_Indication_MAC : Data_Transfer_Request_MAC
    {
        public Data_Transfer_Indication_MAC()
            : base()
        {
            Id = 0;
            Origin = Origin.Device;
            // Reply is set to NA here, while Response is still the inherited one that builds a
            // Status_Reply.
            Reply = Reply.NA;
            // MessageBodyLength starts at 0 and is expected to be set by base.ReadMessage before
            // the payload length is worked out.
            MessageBodyLength = 0;
        }
        public Data_Transfer_Indication_MAC(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The format argument is not used, because the string has no placeholder.
            sb.AppendFormat("MAC DataTransfer.Indication:\r", Print.Enum(Id));
            sb.AppendFormat("     HCT Connection Handle:\t{0}\r", HTC_Connection_Handle);
            sb.AppendFormat("     Data:\t\t\t{0}\r", Print.ByteArray(DataPayload));
            return sb.ToString();
        }
    }
}
