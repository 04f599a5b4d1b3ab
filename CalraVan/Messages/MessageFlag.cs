namespace CalraVan.Messages
{
    /// <summary>
    /// Packs four header bits into one byte: 0x80 client to DC, 0x40 unsolicited, 0x20 G3, 0x10
    /// long length. The low four bits are never set on read-back, so a byte such as 0x9F reads back
    /// as 0x90.
    /// </summary>
    public class MessageFlag
    {
        /// <summary>
        /// Value of flag
        /// </summary>
        private byte _Flag;
        /// <summary>
        /// Flag in byte form
        /// </summary>
        public byte Flag
        {
            get
            {
                // The getter rebuilds the byte from the four properties each time, so it reflects
                // later property changes rather than the byte last assigned.
                return SetFlag();
            }
            set
            {
                SetValues(value);
            }
        }
        /// <summary>
        /// Direction message us being sent
        /// </summary>
        private MessageDirection _MessageDirection;
        /// <summary>
        /// Direction message us being sent
        /// </summary>
        public MessageDirection MessageDirection
        {
            get { return _MessageDirection; }
            set { _MessageDirection = value; }
        }
        /// <summary>
        /// Flag if message was solicited or unsolicited
        /// </summary>
        private MessageSolication _MessageSolication;
        /// <summary>
        /// Flag if message was solicited or unsolicited
        /// </summary>
        public MessageSolication MessageSolication
        {
            get { return _MessageSolication; }
            set { _MessageSolication = value; }
        }
        /// <summary>
        /// Standard to be used
        /// </summary>
        private DC_Standard _DC_Standard;
        /// <summary>
        /// Standard to be used
        /// </summary>
        public DC_Standard DC_Standard
        {
            get { return _DC_Standard; }
            set { _DC_Standard = value; }
        }
        /// <summary>
        /// Length flag
        /// </summary>
        private LengthFlag _LengthFlag;
        /// <summary>
        /// Length flag
        /// </summary>
        public LengthFlag LengthFlag
        {
            get { return _LengthFlag; }
            set { _LengthFlag = value; }
        }
        /// <summary>
        /// Contructor
        /// Assume defaults for all values
        /// </summary>
        public MessageFlag()
        {
            // Zero clears every bit, giving DC to client, solicited, PRIME and short length.
            Flag = 0;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="flag">Flag to parse</param>
        public MessageFlag(byte flag)
        {
            SetValues(flag);
        }
        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="flag"></param>
        public MessageFlag(MessageFlag flag)
        {
            // The properties are copied as well as the raw byte, since the Flag getter rebuilds
            // from the properties and would ignore the byte.
            _Flag = flag._Flag;
            MessageDirection = flag.MessageDirection;
            MessageSolication = flag.MessageSolication;
            DC_Standard = flag.DC_Standard;
            LengthFlag = flag.LengthFlag;
        }
        /// <summary>
        /// Service routine for break apart flag into _FlagValues
        /// </summary>
        /// <param name="flag"></param>
        private void SetValues(byte flag)
        {
            _Flag = flag;
            // Each field starts at the value meaning a clear bit and is switched only when its bit
            // is set. Example: 0xA0 gives client to DC, solicited, G3, short.
            MessageDirection = MessageDirection.DC_To_Client;
            if ((flag & (byte)0x80) == 0x80)
            {
                MessageDirection = MessageDirection.Client_To_DC;
            }
            MessageSolication = MessageSolication.Solicited;
            if ((flag & (byte)0x40) == 0x40)
            {
                MessageSolication = MessageSolication.Unsolicited;
            }
            DC_Standard = DC_Standard.PRIME;
            if ((flag & (byte)0x20) == 0x20)
            {
                DC_Standard = DC_Standard.G3;
            }
            LengthFlag = LengthFlag.Short;
            if ((flag & (byte)0x10) == 0x10)
            {
                LengthFlag = LengthFlag.Long;
            }
        }
        /// <summary>
        /// Service routine fro breaking _FlagValues to flag
        /// </summary>
        /// <returns></returns>
        private byte SetFlag()
        {
            // This restarts from zero so that stale bits do not survive. The first test assigns
            // rather than ORs because it is the first bit written.
            _Flag = 0;
            if (MessageDirection == MessageDirection.Client_To_DC)
            {
                _Flag = (byte)0x80;
            }
            if (MessageSolication == MessageSolication.Unsolicited)
            {
                _Flag |= (byte)0x40;
            }
            if (DC_Standard == DC_Standard.G3)
            {
                _Flag |= (byte)0x20;
            }
            if (LengthFlag == LengthFlag.Long)
            {
                _Flag |= (byte)0x10;
            }
            return _Flag;
        }
    }
}
