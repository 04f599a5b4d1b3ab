using PLC_Attributes;
using ApplicationSuiteLibrary;
using System.Collections.Generic;

namespace CalraVan.Messages
{
    /// <summary>
    /// Get the Standard for the DC
    /// </summary>
    public class DC_STD : Common.BaseMessage
    {
        /// <summary>
        /// Static, so the last DC_STD read sets the standard for the whole process, not just this
        /// instance.
        /// </summary>
        public static DC_Standard NetworkType { get; set; } 
        public DC_STD()
        {
            Id = 64;
            MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;            
            MessageBodyLength = 0;
        }

        /// <summary>
        /// This constructor skips the default one, so Id and flags come only from the parsed frame.
        /// </summary>
        public DC_STD(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }

        #region iMessage Abstracts

        public override byte[] MakeBody()
        {
            return new byte[0];
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // The standard comes from the header flag, not the body, which is empty for this
            // message.
            if (Is_G3)
            {
                NetworkType = DC_Standard.G3;
            }
            else
            {
                NetworkType = DC_Standard.PRIME;
            }

            return offset;
        }
        #endregion
        #region Message Factory members
        public override ulong ExtendedId
        {
            get
            {
                // The Id sits from bit 36 up with the lower half zero, the key the decoder falls
                // back to for a G3 or a PRIME reply: Id 64 gives 64 << 36 = 0x400_0000_0000.
                ulong retVal = Id;
                retVal = (retVal << 36);
                return retVal;
            }
        }

        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // Registration uses that key, so the factory matches on Id alone with no sub-id.
            return new KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<ulong, iMessageFactory>(ExtendedId, this) };
        }

        /// <summary>
        /// Creates a DC_STD message.
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)    
        {
            return new DC_STD(serialData,offset);
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Use to quickly check whether this message is G3.
        /// </summary>
        public bool Is_G3
        {
            get
            {
                return (MessageFlag.DC_Standard == DC_Standard.G3);
            }
        }
        /// <summary>
        /// Use to quickly check whether this message is PRIME
        /// </summary>
        public bool Is_PRIME
        {
            get
            {
                return (MessageFlag.DC_Standard == DC_Standard.PRIME);
            }
        }
        #endregion
    }
}
