/*
 * Builds and parses the load system config request as a list of typed configuration blocks, and
 * registers itself as the factory for id 12. ReadMessage walks the payload block by block,
 * creating an empty iLoad_System_Config for each type and letting it read its own bytes from the
 * current offset. MakeMessage writes the blocks in list order. Load_Port_Configuration is one such
 * block, and it can also read or write a whole frame by itself under the same id and origin as the
 * full request.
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
    /// Load System Config.Request (id 12): a run of configuration blocks, each
    /// [type u16][length u16][data]. A single block sent alone is the same frame. As a factory it
    /// decodes the requests (origin host) and their status replies.
    /// </summary>
    [MessageAttribute("PLC", "Host")]
    public class Load_System_Config : HostBaseMessage, iMessageFactory
    {
        public List<iLoad_System_Config> ConfigurationList { get; set; }

        public Load_System_Config()
        {
            Id = (uint)HostMessageId.Load_System_Config;
            Origin = Origin.Host;
            ConfigurationList = new List<iLoad_System_Config>();
        }

        public Load_System_Config(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // MessageBodyLength counts the 4 CRC bytes already skipped, so subtracting 4 gives the
            // end of the payload. Example: offset is 8 after header and CRCs, there is one 6-byte
            // port block, and MessageBodyLength is 10, so end = 8 - 4 + 10 = 14.
            int end = offset - 4 + MessageBodyLength;
            // A block needs at least its 4-byte type and length inside the payload. In the example
            // the port block returns 8 + 4 + 2 = 14, and 18 <= 14 fails, ending the loop; fewer
            // than 4 trailing bytes are left unread.
            while (offset + 4 <= end)
            {
                iLoad_System_Config config = NewConfiguration((LoadSystemConfigType)BitConverter.ToUInt16(serialData, offset));
                if (config == null)
                {
                    // A type outside LoadSystemConfigType stops the whole parse, and no partial
                    // list is returned.
                    throw new InvalidMessageException("Invalid configuration type: " + BitConverter.ToUInt16(serialData, offset));
                }
                // The block reads from the offset at its type field, and the offset it returns is
                // where the next block starts.
                offset = config.CreateConfigMessage(serialData, offset);
                // Blocks are appended in the order received to the list the constructor created
                // empty.
                ConfigurationList.Add(config);
            }
            return offset;
        }

        static iLoad_System_Config NewConfiguration(LoadSystemConfigType type)
        {
            switch (type)
            {
                case LoadSystemConfigType.Port_Designation: return new Load_Port_Configuration();
                case LoadSystemConfigType.System_Configuration: return new Load_Configuration();
                case LoadSystemConfigType.G3_Configuration: return new Load_G3_Configuration();
                case LoadSystemConfigType.PHY_Configuration: return new Load_PRIME_PHY_Configuration();
                case LoadSystemConfigType.MAC_Configuration: return new Load_PRIME_MAC_Configuration();
                case LoadSystemConfigType.PRIME_LLC_Configuration: return new Load_LLC_Configuration();
                case LoadSystemConfigType.CL_IPv_Configuration: return new Load_IP_Configuration();
                case LoadSystemConfigType.PLC_Lite_Address: return new Load_PLC_Lite_Address_Mask();
            }
            return null;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            int length = 0;
            foreach (iLoad_System_Config config in ConfigurationList)
            {
                // Each block writes its own type, length and data into the body stream.
                config.MakeMessage(headerStream, messageStream);
                length += config.ConfigLength;
            }
            // The sum of the blocks' ConfigLength; the framing in HostBaseMessage sets
            // MessageBodyLength from the bytes actually written, not from this sum.
            return length;
        }

        public override iBaseMessage[] Response()
        {
            // The request is answered by a Status_Reply carrying this message's id.
            return new iBaseMessage[] { new Status_Reply(Id) };
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("Load System Config.Request:\r");
            foreach (iLoad_System_Config config in ConfigurationList)
            {
                sb.Append(config.ToString());
            }
            return sb.ToString();
        }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<ulong, iMessageFactory>((ulong)HostMessageId.Load_System_Config << 32, this) };
        }

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Bit 0x80 of byte 1 marks a frame sent by the host: if it is clear, the frame is the
            // device's status reply; if it is set, it is a request to parse into blocks.
            if ((serialData[offset + 1] & 0x80) == 0)
            {
                return new Status_Reply(serialData, offset);
            }
            return new Load_System_Config(serialData, offset);
        }
    }

    /// <summary>
    /// The port block of a load system config: which serial port carries the data and which the
    /// diagnostics, [type u16][length u16 = 2][data port u8][diag port u8].
    /// </summary>
    [MessageAttribute("PLC", "Host")]
    public class Load_Port_Configuration : HostBaseMessage, iLoad_System_Config
    {
        [MessageData(ReadOnly = true)]
        public LoadSystemConfigType ConfigType { get; set; }
        [MessageData(ReadOnly = true)]
        public ushort Length { get; set; }
        [MessageData]
        public Port DataPort { get; set; }
        [MessageData]
        public Port DiagPort { get; set; }

        public Load_Port_Configuration()
        {
            Id = (uint)HostMessageId.Load_System_Config;
            Origin = Origin.Host;
            ConfigType = LoadSystemConfigType.Port_Designation;
            Length = 2;
        }

        public Load_Port_Configuration(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            // Read as a frame on its own: the header and CRCs first, then the block at the
            // returned offset.
            return ReadData(serialData, base.ReadMessage(serialData, offset));
        }

        public int CreateConfigMessage(byte[] serialData, int offset)
        {
            // Inside a Load_System_Config the offset already points at the block's type field, so
            // no header is read.
            return ReadData(serialData, offset);
        }

        public int ReadData(byte[] serialData, int offset)
        {
            // Type and length come from the bytes and replace the constructor's values.
            ConfigType = (LoadSystemConfigType)BitConverter.ToUInt16(serialData, offset);
            Length = BitConverter.ToUInt16(serialData, offset + 2);
            DataPort = (Port)serialData[offset + 4];
            DiagPort = (Port)serialData[offset + 5];
            // Advances by the received length rather than by the two port bytes read, so a longer
            // block is skipped to its end.
            return offset + 4 + Length;
        }

        public int ConfigLength
        {
            // Block size including its type and length fields: 2 + 2 + 2 = 6 for the default
            // length.
            get { return Length + 2 + 2; }
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            messageStream.Write(BitConverter.GetBytes((ushort)ConfigType), 0, 2);
            messageStream.Write(BitConverter.GetBytes(Length), 0, 2);
            messageStream.WriteByte((byte)DataPort);
            messageStream.WriteByte((byte)DiagPort);
            return ConfigLength;
        }

        public override iBaseMessage[] Response()
        {
            return new iBaseMessage[] { new Status_Reply(Id) };
        }

        public override string ToString()
        {
            return string.Format("Load Port Configuration.Request\r     Data Port:\t{0}\r     Diag Port:\t{1}\r", Print.Enum(DataPort), Print.Enum(DiagPort));
        }
    }
}
