using System;
using System.Text;

using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Host.Network_Notification.Indication - Network EUI48 Notification allows the host to impliocitly register with the PLC.
    /// </summary>
    [MessageAttribute("PLC", "Host")]
    public class Network_EUI48_Registration : HostBaseMessage
    {
        /// <summary>
        /// Determines how registration is to set, Default, forced or cancelled registration.
        /// </summary>
        [MessageDataAttribute]
        public NetworkRegistrationType RegistrationType { get; set; }
        
        /// <summary>
        /// Length of the EUI48 value.  This must be a set to six for EUI48 address
        /// </summary>
        [MessageDataAttribute]
        public UInt16 DataLength { get; set; }
        
        /// <summary>
        /// EUI48 address to be registered for notifications.
        /// </summary>
        [MessageDataAttribute]
        public WordArray EUI48 { get; set; }

        /// <summary>
        /// Default Constructor for this message.
        /// </summary>
        public Network_EUI48_Registration()
        {
            Id = (uint)HostMessageId.Network_Register;
            Origin = Origin.Host;
            // DataLength must be 6 for an EUI48; ReadMessage rejects any other value.
            DataLength = 6;
            // Body length is 8 plus the address length, giving 14 here.
            MessageBodyLength = (ushort)(8 + DataLength);

            // Three 16-bit words hold the 6 address bytes.
            EUI48 = new WordArray(3);
        }

        /// <summary>
        /// Parameterized Constructor for this message.  Parses the fiven buffer for the messages field values.
        /// </summary>
        /// <param name="serialData">Buffer containing serialized data.</param>
        /// <param name="offset">Offset into buffer where this serialized data starts.</param>
        public Network_EUI48_Registration(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Reads the serialized data form a buffer and populates this class with its contents.
        /// </summary>
        /// <param name="serialData">Buffer containing serialized data.</param>
        /// <param name="offset">Offset into buffer where this serialized data starts.</param>
        /// <returns>Offset to the next field iin the buffer, after the message has been parsed.</returns>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                offset = base.ReadMessage(serialData, offset);
                RegistrationType = (NetworkRegistrationType)BitConverter.ToUInt16(serialData, offset);
                offset += 2;
                DataLength = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                // Checked before reading the address, so a frame with a different length is
                // rejected and no words are consumed from the buffer.
                if (DataLength != 6)
                    throw new InvalidMessageException("Data Length not equal to six");

                // The address array is read by the WordArray instance created in the constructor,
                // so its size of 3 words comes from there, not from DataLength.
                offset = EUI48.ReadMessasge(serialData, offset);
            }
            catch (Exception ex)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ex);
            }

            return offset;
        }

        /// <summary>
        /// ToString() method for this message.
        /// </summary>
        /// <returns>A string representation of this message.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("EUI48 Network Registration:\r");
            sb.AppendFormat("     Regstration Type:\t{0}\r", Print.Enum(RegistrationType));
            sb.AppendFormat("     Data Length:\t\t{0}\r", DataLength);
            sb.AppendFormat("     EUI48:\t\t{0}\r", Print.WordArray((UInt16[])EUI48));

            return sb.ToString();
        }

        /// <summary>
        /// General purpose routine that returns the very first response to this message.
        /// </summary>
        /// <returns>First response to this message.  Used for Test/Diagnostic purposes.</returns>
        public override iBaseMessage[] Response()
        {
            iBaseMessage response = new Network_Register_Reply();
            iBaseMessage[] responses = new iBaseMessage[1];
            responses[0] = response;
            return responses;
        }

        /// <summary>
        /// Makes a serialized buffer of this message form the class members.
        /// </summary>
        /// <param name="headerStream">Buffer containing serialized data.</param>
        /// <param name="messageStream">Offset into buffer where this serialized data starts.</param>
        /// <returns>Number of bytes in buffer</returns>
        public override int MakeMessage(System.IO.MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            try
            {
                messageStream.Write(BitConverter.GetBytes((UInt16)RegistrationType), 0, 2);
                messageStream.Write(BitConverter.GetBytes(DataLength), 0, 2);
                // The fields are written in the same order ReadMessage reads them: type, length,
                // then the address words.
                EUI48.MakeMessage(messageStream);
            }
            catch
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
            }

            return TotalMessageLength;
        }
    }
}
