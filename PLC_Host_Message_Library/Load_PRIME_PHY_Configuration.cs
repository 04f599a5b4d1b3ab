/*
 * Builds and parses a load-system-config request that carries a PHY configuration block: a 16-bit
 * config type, a 16-bit length and one byte packing the PHY mode with a PRM flag. ReadMessage
 * reads the base header and then hands the block to ReadData. CreateConfigMessage calls ReadData
 * on a block that has no header. MakeMessage writes only the block and returns ConfigLength, which
 * depends on the Length field.
 */
using System;
using System.IO;
using System.Text;
using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Host", new string[] { "PRIME" })]
    public class Load_PRIME_PHY_Configuration : HostBaseMessage, iLoad_System_Config
    {
        #region Fields

        private LoadSystemConfigType configType;
        private ushort configLength;
        private PHYMode phyMode;
        private PRM_Mode prm;

        #endregion Fields

        #region Properties
        [MessageData(ReadOnly = true)]
        public LoadSystemConfigType ConfigType
        {
            get { return configType; }
            set { configType = value; }
        }

        [MessageData(ReadOnly = true)]
        public ushort Length
        {
            get { return configLength; }
            set { configLength = value; }
        }

        [MessageData()]
        public PHYMode PHY_Mode
        {
            get { return phyMode; }
            set { phyMode = value; }
        }

        [MessageData()]
        public PRM_Mode PRM
        {
            get { return prm; }
            set { prm = value; }
        }
        #endregion Properties

        #region Constructors

        public Load_PRIME_PHY_Configuration()
        {

            Id = (uint)HostMessageId.Load_System_Config;
            MessageBodyLength = 0;
            // One data byte follows the type and length fields, so ConfigLength is 1 + 4 = 5 by
            // default.
            configLength = (ushort)(1);
            Origin = Origin.Host;

            this.ConfigType = LoadSystemConfigType.PHY_Configuration;

        }

        public Load_PRIME_PHY_Configuration(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        #endregion Constructors

        #region Methods
        public override int ReadMessage(byte[] serialData, int offset)
        {

            // The header is read first, and ReadData starts at the offset the base returns.
            offset = base.ReadMessage(serialData, offset);

            offset = this.ReadData(serialData, offset);

            return offset;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("Load PRIME PHY Configuration.Request\r");
            builder.AppendFormat("     Configuration Type:\t{0}\r", Print.Enum(ConfigType));
            builder.AppendFormat("     Length:\t\t{0}\r", Length);
            builder.AppendFormat("     PHY Mode:\t\t{0}\r", Print.Enum(PHY_Mode));
            builder.AppendFormat("     PRM Mode:\t\t{0}\r", Print.Enum(PRM));

            return builder.ToString();
        }

        public override int MakeMessage(MemoryStream headerstream, MemoryStream messageStream)
        {
            messageStream.Write(System.BitConverter.GetBytes((ushort)ConfigType), 0, 2);
            messageStream.Write(BitConverter.GetBytes(Length), 0, 2);

            // The byte holds PHY_Mode's numeric value, with bit 0x04 added when PRM is enabled;
            // ReadData decodes bit 0x01 and bit 0x04 from it.
            byte value = (byte)PHY_Mode;

            if (PRM == PRM_Mode.Enable)
            {
                value |= 0x04;
            }

            messageStream.WriteByte(value);
            // The return value comes from the Length field rather than from the bytes written.
            // With the default Length of 1 it is 5, which matches the 2 + 2 + 1 bytes written
            // above.
            return ConfigLength;
        }

        // Parses a configuration block that starts directly at offset, with no base header in
        // front of it.
        public int CreateConfigMessage(byte[] serialData, int offset)
        {
            offset = ReadData(serialData, offset);
            return offset;
        }

        public int ReadData(byte[] serialData, int offset)
        {
            try
            {
                // Length is overwritten from the data, so ConfigLength afterwards follows the
                // received value.
                ConfigType = (LoadSystemConfigType)BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                Length = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                // Bit 0x01 selects PRIME and otherwise G3; bit 0x04 enables PRM. For example, 0x05
                // gives PRIME with PRM enabled and 0x04 gives G3 with PRM enabled. Exactly one
                // data byte is consumed, whatever Length says.
                PHY_Mode = PHYMode.G3;
                if ((serialData[offset] & 0x01) == 0x01)
                {
                    PHY_Mode = PHYMode.PRIME;
                }

                PRM = PRM_Mode.Disable;
                if ((serialData[offset] & 0x04) == 0x04)
                {
                    PRM = PRM_Mode.Enable;
                }

                offset++;
            }
            catch (Exception ex)
            {
                // Any read failure, such as a buffer that is too short, is wrapped with the Id and
                // body length and keeps the original as its inner exception.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id)
                    + " - Len= " + MessageBodyLength.ToString(), ex);
            }
            return offset;
        }
        #endregion Methods

        #region Properties
        public int ConfigLength
        {
            get
            {
                // The data byte count plus the 2-byte type field and the 2-byte length field.
                return configLength + 2 + 2;
            }
        }
        #endregion Properties
    }
}
