/*
 * Builds and parses a host command that puts the physical-layer transmitter into a test mode.
 * After the common header come 16 fixed bytes: flags, modulation, transmit level, PPDU length, a
 * 4-byte inter-PPDU time and a PPDU count, then one byte each for the static and data patterns. A
 * tone mask and a sub-band list follow those bytes. MakeMessage sets the body length to 16 plus
 * both variable parts, and ReadMessage works back from the header's body length to size the tone
 * mask, so the two methods must keep the same field order. Like the other diagnostic commands it
 * registers itself and a DiagnositcStatus and answers with one success status.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Message_Library
{
    [MessageAttribute("Diagnostic", "Host")]
    public class Set_PHY_TX_Test_Mode : BaseMessage, iMessageFactory
    {
        #region Properties
        private PHY_Flags _flags;
        private ModulationType _modulationType;
        private TransmitLevelDB _transmitLevel;
        private ushort _PPDU_Length;
        /// <summary>
        /// The only 4-byte field in the fixed part; every other numeric field there is 2 bytes.
        /// </summary>
        private uint _interPPDU_Time;
        private ushort _numberOfPPDU;
        /// <summary>
        /// Declared and printed before StaticPattern, but on the wire it comes after it.
        /// </summary>
        private byte _dataPattern;
        private byte _staticPattern;
        private ToneMask _toneMask;
        private Subbands _subBands;

        /// <summary>
        /// MultipleSelect marks the flags as combinable bits; ToString prints them through
        /// PhyFlags.
        /// </summary>
        [MessageDataAttribute(MultipleSelect=true)]
        public PHY_Flags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }
        [MessageDataAttribute()]
        public ModulationType Modulation
        {
            get { return _modulationType; }
            set { _modulationType = value; }
        }
        [MessageDataAttribute()]
        public TransmitLevelDB TransmitLevel
        {
            get { return _transmitLevel; }
            set { _transmitLevel = value; }
        }
        [MessageDataAttribute()]
        public ushort PPDU_Length
        {
            get { return _PPDU_Length; }
            set { _PPDU_Length = value; }
        }
        [MessageDataAttribute()]
        public uint Inter_PPDU_Time
        {
            get { return _interPPDU_Time; }
            set { _interPPDU_Time = value; }
        }
        [MessageDataAttribute()]
        public ushort Number_Of_PPDU
        {
            get { return _numberOfPPDU; }
            set { _numberOfPPDU = value; }
        }
        [MessageDataAttribute()]
        public byte DataPattern
        {
            get { return _dataPattern; }
            set { _dataPattern = value; }
        }
        [MessageDataAttribute()]
        public byte StaticPattern
        {
            get { return _staticPattern; }
            set { _staticPattern = value; }
        }
        [MessageDataAttribute()]
        public ToneMask ToneMask
        {
            get { return _toneMask; }
            set { _toneMask = value; }
        }
        [MessageDataAttribute()]
        public Subbands Subbands
        {
            get { return _subBands; }
            set { _subBands = value; }
        }
        #endregion

        #region Constructors
        public Set_PHY_TX_Test_Mode() :
            base()
        {
            Id = (UInt32)DiagMessageId.Set_PHY_TX_Test_Mode;
            Origin = PLC_Message_Library.Origin.Host;
            Reply = PLC_Message_Library.Reply.Diag_Message_Reply_Expected;
            ToneMask = new ToneMask();
            Subbands = new Subbands();
            // The fixed part is 2+2+2+2+4+2+1+1 = 16 bytes, and the lengths of the default tone
            // mask and sub-band list are added to it.
            MessageBodyLength = (ushort)(16 + ToneMask.Length + Subbands.Length);
        }
        public Set_PHY_TX_Test_Mode(byte[] dataArray, int offset) :
            this()
        {
            // The default constructor has already made the Subbands instance, and ReadMessage uses
            // that instance's length to size the tone mask.
            ReadMessage(dataArray, offset);
        }
        #endregion

        #region Methods
        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                offset = base.ReadMessage(dataArray, offset);
                // The tone mask gets what the header's body length leaves after the 16 fixed bytes
                // and the current sub-band length; a body of 40 with 8 bytes of sub-bands gives a
                // 16-byte mask. Only the header is needed for this, so the mask can be created
                // before the fields are read.
                ToneMask = new ToneMask(MessageBodyLength - 16 - Subbands.Length);
                this.Flags = (PHY_Flags)BitConverter.ToUInt16(dataArray, offset); offset += 2;
                this.Modulation = (ModulationType)BitConverter.ToUInt16(dataArray, offset); offset += 2;
                this.TransmitLevel = (TransmitLevelDB)BitConverter.ToUInt16(dataArray, offset); offset += 2;
                this.PPDU_Length = BitConverter.ToUInt16(dataArray, offset); offset += 2;
                this.Inter_PPDU_Time = BitConverter.ToUInt32(dataArray, offset); offset += 4;
                this.Number_Of_PPDU = BitConverter.ToUInt16(dataArray, offset); offset += 2;
                // The static pattern comes before the data pattern, the same order MakeMessage
                // writes them.
                this.StaticPattern = dataArray[offset++];
                this.DataPattern = dataArray[offset++];

                offset = ToneMask.ReadMessage(dataArray, offset);
                // Sub-bands are read last, into the instance the constructor made; each part
                // returns the offset after itself, so the final value points past this message.
                offset = Subbands.ReadMessage(dataArray, offset);
            }
            catch (InvalidMessageException e)
            {
                //Since we are receiving this message, move the pointer up the the force the parser 
                //to go to the correct point in the data.
                offset = offset + MessageBodyLength;
                throw (e);
            }
            catch (Exception e)
            {
                // Any other failure, such as running off the end of the buffer, is wrapped with
                // the Id and the body length.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), e);
            }
            return (offset);
        }

        public override int MakeMessage(MemoryStream dataStream)
        {
            try
            {
                // Recomputed from the current parts before the header is written; a 10-byte mask
                // and a 3-byte sub-band list give 29.
                MessageBodyLength = (ushort)(16 + ToneMask.Length + Subbands.Length);
                // The base writes the header with this body length, and the fields must follow in
                // exactly the order ReadMessage reads them.
                base.MakeMessage(dataStream);
                dataStream.Write(BitConverter.GetBytes((ushort)Flags), 0, 2);
                dataStream.Write(BitConverter.GetBytes((ushort)Modulation), 0, 2);
                dataStream.Write(BitConverter.GetBytes((ushort)TransmitLevel), 0, 2);
                dataStream.Write(BitConverter.GetBytes(PPDU_Length), 0, 2);
                dataStream.Write(BitConverter.GetBytes(Inter_PPDU_Time), 0, 4);
                dataStream.Write(BitConverter.GetBytes(Number_Of_PPDU), 0, 2);
                dataStream.WriteByte(StaticPattern);
                dataStream.WriteByte(DataPattern);
                ToneMask.MakeMessage(dataStream);
                Subbands.MakeMessage(dataStream);
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), e);
            }
            return (TotalMessageLength);
        }
        #endregion

        #region Virtuals

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("Set PHY TX Test Mode.Command:\r");
            builder.AppendFormat("     PHY Flags:\t\t{0}\r", PhyFlags.ToString((ushort)Flags));
            builder.AppendFormat("     Modulation:\t\t{0}\r", Print.Enum(Modulation));
            builder.AppendFormat("     Transmit Level:\t\t{0}\r", Print.Enum(TransmitLevel));
            builder.AppendFormat("     PPDU Length:\t\t{0}\r", PPDU_Length);
            builder.AppendFormat("     Inter PPDU Time:\t{0}\r", Inter_PPDU_Time);
            builder.AppendFormat("     Number of PPDU:\t{0}\r", Number_Of_PPDU);
            builder.AppendFormat("     Data Pattern TX:\t0x{0:X2}\r", DataPattern);
            builder.AppendFormat("     Static Pattern TX:\t0x{0:X2}\r", StaticPattern);
            builder.AppendFormat("     TX Tone Mask:\t\t{0}", ToneMask.ToString());
            // Sub-bands are listed only when present and non-empty, while the tone mask line is
            // always printed.
            if ((Subbands != null) && (Subbands.Length > 0))
            {
                builder.AppendFormat("\r     Sub-Bands:\t\t{0}", Subbands.ToString());
            }
            return (builder.ToString());
        }
        #endregion

        #region Status and Reply generation
        public override iBaseMessage[] Response()
        {
            // The reply is a single success status keyed by this message's Id, whatever the
            // settings were.
            DiagnositcStatus status = new DiagnositcStatus(Id);
            status.Status = StatusCode.Success;
            iBaseMessage[] list = new iBaseMessage[1];
            list[0] = status;
            return list;
        }
        #endregion

        #region iMessageFactory Members
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new Set_PHY_TX_Test_Mode(serialData, offset);
        }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            DiagnositcStatus statusMsg = new DiagnositcStatus(Id);
            // The Id goes in the upper 32 bits and the lower 32 are zero.
            ulong messageConstantId = ((ulong)(Id)) << 32;
            KeyValuePair<ulong, iMessageFactory>[] returnMessages = new KeyValuePair<ulong, iMessageFactory>[2];
            returnMessages[0] = new KeyValuePair<ulong, iMessageFactory>(messageConstantId, this);
            returnMessages[1] = new KeyValuePair<ulong, iMessageFactory>(statusMsg.ExtendedId, statusMsg);
            return (returnMessages);
        }
        #endregion
    }
}
