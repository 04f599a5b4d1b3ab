/*
 * Decodes and encodes the PRIME system information message with IPv4 settings: after the common
 * system information fields it carries source address, netmask and gateway as two-word arrays,
 * then a UDP port. ReadMessage lets the base class parse the common fields and then reads the four
 * IPv4 fields in order. MakeMessage writes the common fields itself, packing several settings into
 * flag bytes, then appends the IPv4 fields in the same order. Either direction reports a failure
 * as InvalidMessageException carrying the id and body length. The body length is fixed at 60.
 */
using System;
using System.Text;
using PLC_Message_Library;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using System.IO;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Device", new string[] { "PRIME" })]
    public class System_Information_PRIME_IPv4 : System_Information
    {
        [MessageDataAttribute]
        public WordArray SourceAddress {get; set;}

        [MessageDataAttribute]
        public WordArray Netmask { get; set; }

        [MessageDataAttribute]
        public WordArray Gateway { get; set; }

        [MessageDataAttribute]
        public ushort UDP_Port{get; set;}

        public System_Information_PRIME_IPv4()
        {
            // Two words per address, matching the two-word reads in ReadMessage.
            SourceAddress = new WordArray(2);
            Netmask = new WordArray(2);
            Gateway = new WordArray(2);
            this.MessageBodyLength = 60;     
        }

        public System_Information_PRIME_IPv4(byte[] data, int offset)
            : this()
        {
            SourceAddress = new WordArray(2);
            Netmask = new WordArray(2);
            Gateway = new WordArray(2);
            this.MessageBodyLength = 60;           
            // Runs after the defaults are in place, so parsed values replace them.
            ReadMessage(data, offset);
        }

        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                // The base class parses the header and common fields and returns the offset where
                // the IPv4 part starts.
                offset = base.ReadMessage(dataArray, offset);
                // A new array for each field means a repeated read does not keep values from an
                // earlier one.
                SourceAddress = new WordArray(2);
                offset = SourceAddress.ReadMessasge(dataArray, offset);               
                Netmask = new WordArray(2);
                offset = Netmask.ReadMessasge(dataArray, offset); 
                Gateway = new WordArray(2);
                offset = Gateway.ReadMessasge(dataArray, offset);
                // Read in machine byte order, the same order MakeMessage writes with GetBytes.
                UDP_Port = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString(), ex);
            }
            return offset;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.ToString());
            sb.AppendFormat("     Serial Number Length:\t{0}\r", PLC_SerialNumberLength);
            // Only the first PLC_SerialNumberLength bytes of the serial number are printed.
            sb.AppendFormat("     Serial Number:\t\t{0}\r", Print.ByteArray(PLC_SerialNumber, PLC_SerialNumberLength));
            sb.AppendFormat("     Device Type:\t\t{0}\r", Print.Enum(Type));
            sb.AppendFormat("     Device Mode:\t\t{0}\r", Print.Enum(Mode));
            sb.AppendFormat("     Hardware Revision:\t{0}\r", HardwareRevision);
            sb.AppendFormat("     EUI/MAC Address:\t{0}\r", Print.ByteArray(EUI));
            sb.AppendFormat("     Diagnostics Port:\t{0}\r", Print.Enum(DiagPort));
            sb.AppendFormat("     Data Port:\t\t{0}\r", Print.Enum(DataPort));
            sb.AppendFormat("     Apply RPY:\t\t{0}\r", ApplyRpy.ToString());
            sb.AppendFormat("     IP Type:\t\t{0}\r", Print.Enum(IP_Flag));
            sb.AppendFormat("     Auto Mode:\t\t{0}\r", Print.Enum(AutoMode));
            sb.AppendFormat("     PRIME PHY Mode:\t{0}\r", Print.Enum(PRIME_PHY_Mode));
            sb.AppendFormat("     PRM Mode:\t\t{0}\r", Print.Enum(PRM));
            sb.AppendFormat("     MAC ARQ:\t\t{0}\r", Print.Enum(MAC_ARQ));
            sb.AppendFormat("     MAC PAC:\t\t{0}\r", Print.Enum(MAC_PAC));
            sb.AppendFormat("     Security Profile:\t{0}\r", SecurityProfile);
            sb.AppendFormat("     Source Address:\t\t{0}\r", SourceAddress);
            sb.AppendFormat("     Netmask:\t\t\t{0}\r", Netmask);
            sb.AppendFormat("     Gateway:\t\t\t{0}\r", Gateway);
            sb.AppendFormat("     UPD Control Port:\t{0}", UDP_Port);
      
            return sb.ToString();
        }

        public override int MakeMessage(System.IO.MemoryStream headerMemoryStream, System.IO.MemoryStream messageMemoryStream)
        {
            try
            {
                // The value base.MakeMessage returns is not used; the common fields follow,
                // written here field by field.
                base.MakeMessage(headerMemoryStream, messageMemoryStream);
                messageMemoryStream.Write(BitConverter.GetBytes(this.PLC_SerialNumberLength), 0, 2);
                this.PLC_SerialNumber.MakeMessage(messageMemoryStream);
                messageMemoryStream.WriteByte((byte)this.Type);
                messageMemoryStream.WriteByte((byte)this.Mode);
                messageMemoryStream.Write(BitConverter.GetBytes(HardwareRevision), 0, 2);
                EUI.MakeMessage(messageMemoryStream);
                // First flag byte: 0x01 when the data port is UDP, 0x04 when the diagnostics port
                // is UDP; both UDP gives 0x05.
                Byte b = 0;
                if (this.DataPort == Port.UDP)
                    b |= 0x01;
                if (this.DiagPort == Port.UDP)
                    b |= 0x04;
                messageMemoryStream.WriteByte(b);
                // Second flag byte: 0x80 apply reply, 0x40 static IPv6, 0x20 auto mode, 0x01
                // high-rate PHY, 0x04 PRM; for example, apply reply with high-rate PHY gives 0x81.
                b = 0;
                if (this.ApplyRpy)
                    b |= 0x80;
                if (this.IP_Flag == IPFlag.IPv6Static)
                    b |= 0x40;
                if (this.AutoMode == AutoMode.On)
                    b |= 0x20;
                if (this.PRIME_PHY_Mode == PHYMode.HighRate)
                    b |= 1;
                if (this.PRM == PRM_Mode.On)
                    b |= 4;
                messageMemoryStream.WriteByte(b);
                // Reserved bytes sit between the second and third flag bytes.
                Reserved.MakeMessage(messageMemoryStream);
                // Third flag byte: 0x08 coherent modulation, 0x01 MAC ARQ, 0x02 MAC PAC; all three
                // on gives 0x0B.
                b = 0;
                if (this.COH == CoherentModulation.On)
                    b |= 0x08;
                if (this.MAC_ARQ == MAC_Default_ARQ.On)
                    b |= 1;
                if (this.MAC_PAC == MAC_Default_PAC.On)
                    b |= 0x02;
                messageMemoryStream.WriteByte(b);
                messageMemoryStream.WriteByte((byte)this.SecurityProfile);
                // The IPv4 fields follow in the same order ReadMessage reads them.
                SourceAddress.MakeMessage(messageMemoryStream);
                Netmask.MakeMessage(messageMemoryStream);
                Gateway.MakeMessage(messageMemoryStream);
                messageMemoryStream.Write(BitConverter.GetBytes(UDP_Port), 0, 2);
            }

            catch
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + this.MessageBodyLength.ToString());

            }
            // Returns the TotalMessageLength property, not a count of the bytes written above.
            return this.TotalMessageLength;
        }
    }
}
