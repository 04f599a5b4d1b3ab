/*
 * Builds and parses the G3 block of a load system configuration request sent by an external host.
 * The block is a two-byte config type, a two-byte length, an option byte (bit 0 tone-map request
 * mode, bit 1 coherent modulation), a reserved byte, an eight-byte long address and six reserved
 * bytes. ReadMessage reads the host header through the base class and then hands off to ReadData.
 * CreateConfigMessage also uses ReadData directly, on a bare block with no header. MakeMessage
 * writes only this block, never the header, and returns the fixed ConfigLength.
 */
using System;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
    #region Load_G3_Configuration
    [MessageAttribute("PLC", "Host", new string[] { "G3","P1901.2" })]
    [MiddleWareAttribute(MessageType.Set,(ushort)Load_System_Configuration_Bit.G3_Config,
        new MiddlewareDevices[] { MiddlewareDevices.G3_Cenelec_Band, MiddlewareDevices.G3_FCC_Band, MiddlewareDevices.G3_ARIB_Band, MiddlewareDevices.P1901_2_FCC_Band }
        )]
    public class Load_G3_Configuration : HostBaseMessage, iLoad_System_Config
    {
        #region Host Data Fields

        private LoadSystemConfigType _configType;

        [MessageDataAttribute(ReadOnly=true)]
        public LoadSystemConfigType ConfigType
        {
            get { return _configType; }
            set { _configType = value; }
        }

        private ushort _length;

        [MessageDataAttribute(ReadOnly = true)]
        public ushort Length
        {
            get { return _length; }
            set { _length = value; }
        }

        private CoherentModulation _COH;

        [MessageDataAttribute]
        public CoherentModulation COH
        {
            get { return _COH; }
            set { _COH = value; }
        }

        private ToneMapRequestMode _TMR;

        [MessageDataAttribute]
        public ToneMapRequestMode TMR
        {
            get { return _TMR; }
            set { _TMR = value; }
        }


        private byte _reserved1;
        private byte Reserved_1
        {
          get { return _reserved1; }
          set { _reserved1 = value; }
        }

        private ByteArray _longAddress;

        [MessageDataAttribute]
        public ByteArray LongAddress
        {
            get { return _longAddress; }
            set { _longAddress = value; }
        }


        private ByteArray _reserved2;
        public ByteArray Reserved_2
        {
            get { return _reserved2; }
            set { _reserved2 = value; }
        }

        #endregion

        public Load_G3_Configuration ()
        {
            Id = (uint)iBaseHeader_Id.LOAD_SYSTEM_CONFIGURATION;
            MessageBodyLength = 0;
            Origin = Origin.External_Host;
            ConfigType = LoadSystemConfigType.G3_Configuration;
            LongAddress = new ByteArray(8);   //= MAC address
            Reserved_2 = new ByteArray(6);
            
            // Length declares 14 only for a FLEX_190 device whose FirmwareVersion is below
            // 0x02000000, and 16 otherwise. This is just the value sent in the length field, since
            // MakeMessage writes the same bytes in both cases.
            if (FirmwareVersion < 0x02000000u && PLC_Type == DeviceType.FLEX_190)
                Length = 14;
            else
                Length = 16;

        }

        // Recreates the address and reserved buffers that the default constructor already made,
        // and clears Reserved_1, before ReadData fills them in. The Length chosen by the
        // constructor is overwritten by the value read.
        public Load_G3_Configuration(byte[] serialData, int offset)
            : this()
        {
            LongAddress = new ByteArray(8);
            Reserved_1 = 0;
            Reserved_2 = new ByteArray(6);
            ReadMessage(serialData, offset);
        }

        #region iBaseMessage Members

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // ReadData starts at the offset just past the base header, so the config type is the
            // first field read after it.
            offset = ReadData(serialData, offset);
            return offset;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Load G3 Configuration.Request\r");
            sb.AppendFormat("     Configuration Type:\t{0}\r", Print.Enum(ConfigType));
            sb.AppendFormat("     Length:\t\t{0}\r", Length);
            sb.AppendFormat("     Coherent Modulation:\t{0}\r", Print.Enum(COH));
            sb.AppendFormat("     Tonemask Req Mode:\t{0}\r", Print.Enum(TMR));
            sb.AppendFormat("     G3 Long Address:\t{0}\r", LongAddress);
            return sb.ToString();
        }

        public override int MakeMessage(System.IO.MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            // No header bytes are written here, so the block starts directly with the config type
            // and Length, both in BitConverter's byte order.
            messageStream.Write(BitConverter.GetBytes((ushort)ConfigType), 0, sizeof(ushort));
            messageStream.Write(BitConverter.GetBytes(Length), 0, sizeof(ushort));
            // Here coherent modulation is bit 1, matching ReadData; in Get_G3_PHY_TX_Parameters
            // the same flag is bit 3.
            byte optionBits = 0;
            if (COH == CoherentModulation.On)
                optionBits |= 0x02; // 2 maps to bit 1
            if (TMR == ToneMapRequestMode.ToneMapRequestMode)
                optionBits |= 0x01; //1 maps to tone map request mode
            messageStream.WriteByte(optionBits);
            // The reserved byte read by ReadData is written back as it was.
            messageStream.WriteByte(_reserved1);
            LongAddress.MakeMessage(messageStream);
            // Byte 4 of the six reserved bytes is set to 0xef on every build, overwriting whatever
            // ReadData stored there.
            Reserved_2[4] = 0xef;
            Reserved_2.MakeMessage(messageStream);
            // The result is the same whatever Length holds, and headerStream is never touched by
            // this method.
            return ConfigLength;
        }

        #endregion

        #region iLoad_System_Config Members

        // Parses a config block that starts exactly at offset, with no host header, unlike
        // ReadMessage. The returned offset points just past the six reserved bytes.
        public int CreateConfigMessage(byte[] ms, int offset)
        {
            offset = ReadData(ms, offset);
            return offset;

        }

        // Reads the fields in wire order. The fixed fields take six bytes before LongAddress, so
        // starting at offset 10 the address read begins at 16.
        public int ReadData (byte[] serialData, int offset)
        {
            try
            {
                ConfigType = (LoadSystemConfigType)BitConverter.ToUInt16(serialData, offset);
                offset += sizeof(ushort);
                Length = BitConverter.ToUInt16(serialData, offset);
                offset += sizeof(ushort);
                byte optionBits;
                optionBits = serialData[offset++];
                // Each flag defaults to its off value and is set only if its bit is present, so
                // the other bits of the option byte are ignored.
                TMR = ToneMapRequestMode.NonDesignated;
                if ((optionBits & 0x01) != 0)              //if bit 0 is set
                    TMR = ToneMapRequestMode.ToneMapRequestMode;
                COH = CoherentModulation.Off;
                if ((optionBits & 0x02) != 0)              //if bit 1 is set
                    COH = CoherentModulation.On;
                Reserved_1 = serialData[offset++];

                offset = LongAddress.ReadMessage(serialData, offset);

                offset = Reserved_2.ReadMessage(serialData, offset);
            }
            catch (Exception ie)
            {
                // Any failure, such as data that is too short, is wrapped with the message Id and
                // MessageBodyLength, and the cause is kept as the inner exception.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ie);
            }

            return offset;

        }


        // Always 16 + 2 + 2 = 20: the body MakeMessage writes plus the config type and length
        // fields, whether Length declares 16 or the older firmware's 14.
        public int ConfigLength
        {
            get 
            {
                return 16 + 2 + 2; 
            }
        }

        #endregion
    }
    #endregion
}
