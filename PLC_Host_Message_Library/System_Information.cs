/*
 * Decodes and encodes the device's system-information reply, a 42-byte common block followed by
 * fields of each family. The base ReadMessage parses the common block and returns the offset where
 * a subclass continues. Writing is split: the base MakeMessage writes the firmware version, then
 * MakeCommonMessage writes the rest of the common block, and each subclass calls both in that
 * order before its own fields. Every read stores the reported type in a static field shared by all
 * instances. As a factory, an instance registers itself and builds new messages of its own
 * concrete type from bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// System_Information.Reply (id 1): the 42 bytes every family sends (firmware version u32, serial
    /// number length 2, serial number 16, type, mode, hardware revision 2, EUI 6, port flags,
    /// global flags, reserved 6, MAC flags, security profile), then the family's own fields. The
    /// body length tells the families apart, so each subclass registers (1, its length).
    /// </summary>
    public abstract class System_Information : HostBaseMessage, iMessageFactory
    {
        /// <summary>
        /// One value for the whole process, shared by all subclasses and overwritten at the end of
        /// every ReadMessage; it is Invalid_Type until the first read.
        /// </summary>
        static DeviceType _deviceType = DeviceType.Invalid_Type;

        /// <summary>
        /// The device type of the last system information read.
        /// </summary>
        public static DeviceType DeviceType
        {
            get { return _deviceType; }
            set { _deviceType = value; }
        }

        /// <summary>
        /// Uses the same field as DeviceType, so setting either one changes both.
        /// </summary>
        public static DeviceType StealthDeviceType
        {
            get { return _deviceType; }
            set { _deviceType = value; }
        }

        /// <summary>
        /// The firmware version as it is on the wire: build, revision, minor, major.
        /// </summary>
        public byte[] Firmware_Version { get; set; }
        [MessageData(ReadOnly = true)]
        public byte Major { get { return Firmware_Version[3]; } set { Firmware_Version[3] = value; } }
        [MessageData(ReadOnly = true)]
        public byte Minor { get { return Firmware_Version[2]; } set { Firmware_Version[2] = value; } }
        [MessageData(ReadOnly = true)]
        public byte Revision { get { return Firmware_Version[1]; } set { Firmware_Version[1] = value; } }
        [MessageData(ReadOnly = true)]
        public byte Build { get { return Firmware_Version[0]; } set { Firmware_Version[0] = value; } }
        [MessageData]
        public ushort PLC_SerialNumberLength { get; set; }
        [MessageData]
        public ByteArray PLC_SerialNumber { get; set; }
        [MessageData]
        public DeviceType Type { get; set; }
        [MessageData]
        public DeviceMode Mode { get; set; }
        [MessageData]
        public ushort HardwareRevision { get; set; }
        [MessageData]
        public ByteArray EUI { get; set; }
        [MessageData]
        public Port DataPort { get; set; }
        [MessageData]
        public Port DiagPort { get; set; }
        [MessageData]
        public bool ApplyRpy { get; set; }
        [MessageData]
        public IPFlag IP_Flag { get; set; }
        [MessageData]
        public AutoMode AutoMode { get; set; }
        [MessageData]
        public PHYMode PRIME_PHY_Mode { get; set; }
        [MessageData]
        public PRM_Mode PRM { get; set; }
        /// <summary>
        /// Has no MessageData attribute, but it is still read and written so the fields after it
        /// stay in place.
        /// </summary>
        public ByteArray Reserved { get; set; }
        [MessageData]
        public CoherentModulation COH { get; set; }
        [MessageData]
        public ToneMapRequestMode TMR { get; set; }
        [MessageData]
        public MAC_Default_ARQ MAC_ARQ { get; set; }
        [MessageData]
        public MAC_Default_PAC MAC_PAC { get; set; }
        [MessageData]
        public byte SecurityProfile { get; set; }

        protected System_Information()
        {
            Id = (uint)HostMessageId.System_Information;
            Origin = Origin.Device;
            Firmware_Version = new byte[4];
            // Sized 16, 6 and 6 for the common layout. ReadMessage and MakeCommonMessage reuse
            // these instances rather than allocating new ones.
            PLC_SerialNumber = new ByteArray(16);
            EUI = new ByteArray(6);
            Reserved = new ByteArray(6);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // A fresh array on each read, so an array handed out earlier is not overwritten.
            Firmware_Version = new byte[4];
            Buffer.BlockCopy(serialData, offset, Firmware_Version, 0, 4);
            offset += 4;
            PLC_SerialNumberLength = BitConverter.ToUInt16(serialData, offset);
            offset += 2;
            offset = PLC_SerialNumber.ReadMessage(serialData, offset);
            Type = (DeviceType)serialData[offset++];
            Mode = (DeviceMode)serialData[offset++];
            HardwareRevision = BitConverter.ToUInt16(serialData, offset);
            offset += 2;
            offset = EUI.ReadMessage(serialData, offset);
            // Port byte: bit 0 is DataPort and bit 2 is DiagPort; other bits are dropped and
            // written back as 0.
            byte flags = serialData[offset++];
            DataPort = (Port)(flags & 0x01);
            DiagPort = (Port)((flags >> 2) & 0x01);
            flags = serialData[offset++];
            // Global flags: 0x80 ApplyRpy, 0x40 IPv6, 0x20 Automatic, 0x04 PRM On, 0x01 ROBO. 0xC1
            // gives ApplyRpy true, IPv6, Manual, PRM Off and ROBO. Bits 0x10, 0x08 and 0x02 are
            // not kept.
            ApplyRpy = (flags & 0x80) != 0;
            IP_Flag = ((flags & 0x40) != 0) ? IPFlag.IPv6 : IPFlag.IPv4;
            AutoMode = ((flags & 0x20) != 0) ? AutoMode.Automatic : AutoMode.Manual;
            PRM = ((flags & 0x04) != 0) ? PRM_Mode.On : PRM_Mode.Off;
            PRIME_PHY_Mode = ((flags & 0x01) != 0) ? PHYMode.ROBO : PHYMode.Prime;
            offset = Reserved.ReadMessage(serialData, offset);
            flags = serialData[offset++];
            // MAC flags: 0x08 COH, 0x20 TMR, 0x02 PAC, 0x01 ARQ; the other bits are not kept.
            COH = ((flags & 0x08) != 0) ? CoherentModulation.On : CoherentModulation.Off;
            TMR = ((flags & 0x20) != 0) ? ToneMapRequestMode.ToneMapRequestMode : ToneMapRequestMode.NonDesignated;
            MAC_PAC = ((flags & 0x02) != 0) ? MAC_Default_PAC.Enabled : MAC_Default_PAC.Disabled;
            MAC_ARQ = ((flags & 0x01) != 0) ? MAC_Default_ARQ.Enabled : MAC_Default_ARQ.Disabled;
            SecurityProfile = serialData[offset++];
            // Updates the shared static only after every field is parsed, so any instance
            // afterwards reports this type.
            DeviceType = Type;
            // The offset just past the 42 common bytes, where the subclass reads its own fields.
            return offset;
        }

        /// <summary>
        /// Writes the firmware version; the subclasses write the rest.
        /// </summary>
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // Subclasses call this first and then MakeCommonMessage, which is the order
            // ReadMessage parses.
            messageStream.Write(Firmware_Version, 0, 4);
            return 4;
        }

        /// <summary>
        /// Writes the common fields that follow the firmware version.
        /// </summary>
        protected void MakeCommonMessage(MemoryStream ms)
        {
            // Encodes the same bits ReadMessage decodes, so a read followed by a write returns the
            // fields it understands, with unknown flag bits cleared to 0.
            ms.Write(BitConverter.GetBytes(PLC_SerialNumberLength), 0, 2);
            PLC_SerialNumber.MakeMessage(ms);
            ms.WriteByte((byte)Type);
            ms.WriteByte((byte)Mode);
            ms.Write(BitConverter.GetBytes(HardwareRevision), 0, 2);
            EUI.MakeMessage(ms);
            ms.WriteByte((byte)(((byte)DataPort & 0x01) | (((byte)DiagPort & 0x01) << 2)));
            byte flags = 0;
            if (ApplyRpy) flags |= 0x80;
            if (IP_Flag == IPFlag.IPv6) flags |= 0x40;
            if (AutoMode == AutoMode.Automatic) flags |= 0x20;
            if (PRM == PRM_Mode.On) flags |= 0x04;
            if (PRIME_PHY_Mode == PHYMode.ROBO) flags |= 0x01;
            ms.WriteByte(flags);
            Reserved.MakeMessage(ms);
            flags = 0;
            if (COH == CoherentModulation.On) flags |= 0x08;
            if (TMR == ToneMapRequestMode.ToneMapRequestMode) flags |= 0x20;
            if (MAC_PAC == MAC_Default_PAC.Enabled) flags |= 0x02;
            if (MAC_ARQ == MAC_Default_ARQ.Enabled) flags |= 0x01;
            ms.WriteByte(flags);
            ms.WriteByte(SecurityProfile);
        }

        public override string ToString()
        {
            return string.Format("System Information.Reply:\r     Firmware Version:\t{0}.{1}.{2}.{3}\r", Major, Minor, Revision, Build);
        }

        #region iMessageFactory Members

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // Keys the registration by ExtendedId, with this instance as its own factory.
            return new KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<ulong, iMessageFactory>(ExtendedId, this) };
        }

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Activator calls the (byte[], int) constructor of the concrete subclass, so every
            // subclass needs one; System_Information_LITE and System_Information_PRIME_IPv6 both
            // define it.
            return (iBaseMessage)Activator.CreateInstance(GetType(), serialData, offset);
        }

        #endregion
    }

    /// <summary>
    /// FLEX LITE system information: the common part, then start tone (2), band, reserved,
    /// address size (2), address offset (2), enable (2) and three 4-byte addresses.
    /// </summary>
    [Message("PLC", "Device", "FLEX Lite")]
    public class System_Information_LITE : System_Information
    {
        [MessageData]
        public ushort StartTone { get; set; }
        [MessageData]
        public BandSelection Band { get; set; }
        [MessageData]
        public ushort AddressSize { get; set; }
        [MessageData]
        public ushort AddressOffset { get; set; }
        [MessageData]
        public bool Enable { get; set; }
        [MessageData]
        public uint Address1 { get; set; }
        [MessageData]
        public uint Address2 { get; set; }
        [MessageData]
        public uint Address3 { get; set; }

        public System_Information_LITE()
        {
            // 68 = 4 + 42 common bytes + 22 FLEX LITE bytes.
            MessageBodyLength = 68;
        }

        public System_Information_LITE(byte[] data, int offset) : this()
        {
            ReadMessage(data, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            StartTone = BitConverter.ToUInt16(serialData, offset);
            // The byte at offset + 3 is reserved: it is skipped on read and written as 0.
            Band = (BandSelection)serialData[offset + 2];
            AddressSize = BitConverter.ToUInt16(serialData, offset + 4);
            AddressOffset = BitConverter.ToUInt16(serialData, offset + 6);
            // Only a u16 of exactly 1 counts as enabled; 0, 2 or 0xFFFF read as false and are
            // written back as 0.
            Enable = BitConverter.ToUInt16(serialData, offset + 8) == 1;
            Address1 = BitConverter.ToUInt32(serialData, offset + 10);
            Address2 = BitConverter.ToUInt32(serialData, offset + 14);
            Address3 = BitConverter.ToUInt32(serialData, offset + 18);
            // 22 = 2 + 1 + 1 + 2 + 2 + 2 + 3 × 4.
            return offset + 22;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            base.MakeMessage(headerStream, messageStream);
            MakeCommonMessage(messageStream);
            messageStream.Write(BitConverter.GetBytes(StartTone), 0, 2);
            messageStream.WriteByte((byte)Band);
            messageStream.WriteByte(0);
            messageStream.Write(BitConverter.GetBytes(AddressSize), 0, 2);
            messageStream.Write(BitConverter.GetBytes(AddressOffset), 0, 2);
            messageStream.Write(BitConverter.GetBytes((ushort)(Enable ? 1 : 0)), 0, 2);
            messageStream.Write(BitConverter.GetBytes(Address1), 0, 4);
            messageStream.Write(BitConverter.GetBytes(Address2), 0, 4);
            messageStream.Write(BitConverter.GetBytes(Address3), 0, 4);
            // Returns TotalMessageLength, not a count of the bytes written here.
            return TotalMessageLength;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.AppendFormat("     Device Type:\t\t{0}\r", Print.Enum(Type));
            sb.AppendFormat("     Device Mode:\t\t{0}\r", Print.Enum(Mode));
            sb.AppendFormat("     Start Tone:\t\t{0}\r", StartTone);
            sb.AppendFormat("     Band:\t\t{0}\r", Print.Enum(Band));
            sb.AppendFormat("     Address Size:\t{0}\r     Address Offset:\t{1}\r", AddressSize, AddressOffset);
            sb.AppendFormat("     Addresses:\t\t0x{0:X} 0x{1:X} 0x{2:X}\r", Address1, Address2, Address3);
            return sb.ToString();
        }
    }

    /// <summary>
    /// PRIME IPv6 system information: the common part, then the 4-word address prefix, the 4-word
    /// source address and the UDP port.
    /// </summary>
    [Message("PLC", "Device", "PRIME")]
    public class System_Information_PRIME_IPv6 : System_Information
    {
        [MessageData]
        public ushort[] AddressPrefix { get; set; }
        [MessageData]
        public ushort[] SourceAddress { get; set; }
        [MessageData]
        public ushort UPD_Port { get; set; }

        public System_Information_PRIME_IPv6()
        {
            // 64 = 4 + 42 common bytes + 8-byte prefix + 8-byte address + 2-byte port.
            MessageBodyLength = 64;
            AddressPrefix = new ushort[4];
            SourceAddress = new ushort[4];
        }

        public System_Information_PRIME_IPv6(byte[] data, int offset) : this()
        {
            ReadMessage(data, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            WordArray words = new WordArray(4);
            // A separate WordArray for each field, read at the offset the previous one returned.
            offset = words.ReadMessasge(serialData, offset);
            AddressPrefix = words.Data;
            words = new WordArray(4);
            offset = words.ReadMessasge(serialData, offset);
            SourceAddress = words.Data;
            UPD_Port = BitConverter.ToUInt16(serialData, offset);
            return offset + 2;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            base.MakeMessage(headerStream, messageStream);
            MakeCommonMessage(messageStream);
            // Writes the arrays in the order ReadMessage reads them, after the common block.
            new WordArray(AddressPrefix).MakeMessage(messageStream);
            new WordArray(SourceAddress).MakeMessage(messageStream);
            messageStream.Write(BitConverter.GetBytes(UPD_Port), 0, 2);
            return TotalMessageLength;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder(base.ToString());
            sb.AppendFormat("     Device Type:\t\t{0}\r", Print.Enum(Type));
            sb.AppendFormat("     Address Prefix:\t{0}\r", new WordArray(AddressPrefix));
            sb.AppendFormat("     Source Address:\t{0}\r", new WordArray(SourceAddress));
            sb.AppendFormat("     UDP Port:\t\t0x{0:X4}\r", UPD_Port);
            return sb.ToString();
        }
    }

    /// <summary>
    /// System_Information.Request (id 1, no payload).
    /// </summary>
    [Message("PLC", "Host")]
    public class Request_System_Information : HostBaseMessage, iMessageFactory
    {
        public Request_System_Information()
        {
            Id = (uint)HostMessageId.System_Information;
            Origin = Origin.Host;
            // 4 is the empty body; without ReadMessage or MakeMessage overrides, only the base
            // header is handled.
            MessageBodyLength = 4;
        }

        public Request_System_Information(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override string ToString()
        {
            return "System Information.Request\r";
        }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<ulong, iMessageFactory>(ExtendedId, this) };
        }

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Builds the request directly rather than by reflection as System_Information does.
            return new Request_System_Information(serialData, offset);
        }
    }
}
