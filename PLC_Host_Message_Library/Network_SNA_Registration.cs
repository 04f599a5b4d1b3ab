/*
 * Encodes and decodes a PRIME network registration message from the host that carries a six-byte
 * SNA. After the base header, the body is a two-byte registration type, a two-byte data length
 * that must be 6, and the SNA bytes. ReadMessage enforces that length, and MakeMessage writes the
 * same three fields in the same order. Response supplies a single Network_Register_Reply as the
 * expected answer.
 */
using System;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Host", new string[] { "PRIME" })]
    public class Network_SNA_Registration : HostBaseMessage
    {
        #region Host Data Fields

        private NetworkRegistrationType _registrationType;

        [MessageDataAttribute]
        public PLC_Message_Library.NetworkRegistrationType RegistrationType
        {
            get { return _registrationType; }
            set { _registrationType = value; }
        }

        private ushort _dataLength;

        public ushort DataLength
        {
            get { return _dataLength; }
            set { _dataLength = value; }
        }


        // Starts as six zero bytes so that MakeMessage can run before any SNA is assigned. The
        // setter refuses any array that is not exactly six bytes long.
        private byte[] _SNA = new byte[6];

        [MessageDataAttribute]
        public byte[] SNA
        {
            get { return _SNA; }
            set
            {
                if (value.Length != 6)
                    throw new InvalidMsgDataException("Invalid SNA length, must be 6 bytes");
                _SNA = value;
            }
        }
        #endregion

        public Network_SNA_Registration()
            : base()
        {
            Id = (uint)HostMessageId.Network_Register;
            Origin = Origin.Host;
            DataLength = 6;
            // 4 + 2 + 2 + 6 = 14. The registration type, data length and SNA make up ten of these
            // bytes, and four more are counted ahead of them.
            MessageBodyLength = 4 + 2 + 2 + 6;
        }

        // Does not chain to the default constructor, so Id, Origin and the lengths come only from
        // what ReadMessage reads.
        public Network_SNA_Registration(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }

        #region iBaseMessage Members

        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                offset = base.ReadMessage(serialData, offset);

                RegistrationType = (NetworkRegistrationType)BitConverter.ToUInt16(serialData, offset);
                offset += sizeof(ushort);
                DataLength = BitConverter.ToUInt16(serialData, offset);
                offset += sizeof(ushort);
                // Any other length is refused before copying, which keeps a six-byte SNA. The
                // throw is then wrapped again by the catch below.
                if (DataLength != 6)
                    throw new InvalidMessageException("Data Length not equal to six");
                // Because the length is 6 here, the new array and the copy cover exactly six
                // bytes. If fewer bytes remain in serialData, BlockCopy throws and the error is
                // wrapped.
                _SNA = new byte[DataLength];
                Buffer.BlockCopy(serialData, offset, _SNA, 0, _SNA.Length);
                offset += DataLength;

            }
            catch (Exception ie)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ie);
            }

            return offset;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("SNA Network Registration:\r");
            sb.AppendFormat("     Regstration Type:\t{0}\r", Print.Enum(RegistrationType));
            sb.AppendFormat("     Data Length:\t\t{0}\r", DataLength);
            sb.AppendFormat("     SNA:\t\t{0}\r", Print.ByteArray(_SNA));
            return sb.ToString();
        }

        public override iBaseMessage[] Response()
        {
            iBaseMessage regReply=new Network_Register_Reply();

            return new iBaseMessage[]{regReply};

        }

        public override int MakeMessage(System.IO.MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            try
            {

                messageStream.Write(BitConverter.GetBytes((ushort)RegistrationType), 0, sizeof(ushort));
                messageStream.Write(BitConverter.GetBytes(DataLength), 0, sizeof(ushort));
                // Writes _SNA.Length bytes, which the setter and ReadMessage keep at six, whatever
                // DataLength holds.
                messageStream.Write(_SNA, 0, _SNA.Length);

            }
            catch
            {
                // The original exception is dropped, so the new one carries only the Id and
                // MessageBodyLength.
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
            }

            // Returns the base TotalMessageLength rather than the ten bytes written here.
            return TotalMessageLength;
        }

        #endregion
    }
}
