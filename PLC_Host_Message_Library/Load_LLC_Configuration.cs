/*
 * Carries the LLC configuration block of a host Load_System_Config request. The block is five
 * 2-byte fields: configuration type, length, source LSAP, default destination LSAP and default
 * destination node address, 10 bytes in all. ReadMessage parses the base header and then the block
 * through ReadData, while CreateConfigMessage parses the block alone. MakeMessage writes the five
 * fields to the message stream and returns ConfigLength. The Length field counts the bytes after
 * ConfigType and Length, which is why it defaults to 6.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Host")]
    [MiddleWareAttribute(PLC_Attributes.MessageType.Set, 0x1022,
              new MiddlewareDevices[] { MiddlewareDevices.MW3000, MiddlewareDevices.MW3003 })]

    public class Load_LLC_Configuration : HostBaseMessage , iLoad_System_Config
    {
        [MessageData( ReadOnly=true)]
        public LoadSystemConfigType ConfigType { get; set; }
        [MessageData(ReadOnly = true)]
        public ushort Length { get; set; }
        [MessageData]
        public ushort SourceLSAP { get; set; }
        [MessageData]
        public ushort DefaultDestinationLSAP { get; set; }
        [MessageData(new string[] {"PRIME","G3","Flex"})]
        public ushort DefaultDestinationNodeAddress { get; set; }

        // MessageBodyLength starts at 0, and Length 6 covers the three 2-byte fields that follow
        // ConfigType and Length.
        public Load_LLC_Configuration()
        {
            Id = (uint)HostMessageId.Load_System_Config;
            MessageBodyLength = 0;
            Origin = PLC_Message_Library.Origin.Host;
            ConfigType = LoadSystemConfigType.PRIME_LLC_Configuration;
            Length = 6;
        }
        public Load_LLC_Configuration(byte[] serialData, int offset) :
            this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            offset = ReadData(serialData, offset);
            return offset;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Load PRIME LLC Configuration.Request\r");
            sb.AppendFormat("     Configuration Type:\t\t{0}\r", Print.Enum(ConfigType));
            sb.AppendFormat("     Length:\t\t\t{0}\r", Length);
            sb.AppendFormat("     LLC Source LSAP:\t\t0x{0:X4}\r", SourceLSAP);
            sb.AppendFormat("     LLC Default Destination LSAP:\t0x{0:X4}\r", DefaultDestinationLSAP);
            // The node address line is left out only for PLT2010US devices, although the field is
            // read and written for every device type.
            if (BaseMessage.PLC_Type != DeviceType.PLT2010US )
            {
                sb.AppendFormat("\r     LLC Default Destination Node Address:\t0x{0:X4}\r", DefaultDestinationNodeAddress);
            }

            return sb.ToString();
        }
        // Nothing is written to headerStream and base.MakeMessage is not called, so only the 10
        // configuration bytes go out. The return value is ConfigLength, which equals 10 only while
        // Length is 6.
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            messageStream.Write(BitConverter.GetBytes((UInt16)ConfigType), 0, 2);
            messageStream.Write(BitConverter.GetBytes(Length), 0, 2);
            messageStream.Write(BitConverter.GetBytes(SourceLSAP), 0, 2);
            messageStream.Write(BitConverter.GetBytes(DefaultDestinationLSAP), 0, 2);
            messageStream.Write(BitConverter.GetBytes(DefaultDestinationNodeAddress), 0, 2);

            return ConfigLength;
        }

        public int CreateConfigMessage(byte[] serialData, int offset)
        {
            offset = ReadData(serialData, offset);
            return offset;
        }
        // Reads the five fields from offset and returns the offset after them. Length is read from
        // the data but not used to size the read, so exactly 10 bytes are consumed. A short buffer
        // surfaces as InvalidMessageException carrying Id and MessageBodyLength.
        public int ReadData(byte[] serialData, int offset)
        {
            int i = offset;
            try
            {
                ConfigType = (LoadSystemConfigType)BitConverter.ToUInt16(serialData, i);
                i += 2;
                Length = BitConverter.ToUInt16(serialData, i);
                i += 2;
                SourceLSAP = BitConverter.ToUInt16(serialData, i);
                i += 2;
                DefaultDestinationLSAP = BitConverter.ToUInt16(serialData, i);
                i += 2;
                DefaultDestinationNodeAddress = BitConverter.ToUInt16(serialData, i);
                i += 2;
            }
            catch (Exception ex)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ex);
            }
            return i;
        }

        // Length plus the 2-byte ConfigType and 2-byte Length fields; for example, Length 6 gives
        // 10.
        public int ConfigLength { get { return (Length + 2 + 2); } }
    }
}
