/*
 * Builds and parses a host command that sets receive-side physical-layer options. After the common
 * header come a 2-byte flags word, a 2-byte gain value and a variable-length tone mask. The tone
 * mask is the only variable part, so on write the body length is 4 plus its length, and on read
 * the mask's size is taken from the header's body length. The class registers itself and a
 * DiagnositcStatus under their extended ids, marks the command as expecting a reply and answers it
 * with a success status.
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
    public class Set_PHY_RX_Parameters : BaseMessage, iMessageFactory
    {
        #region Properties
        private PHY_RX_Flags flags;
        private RX_GAIN gain;
        private ToneMask toneMask;


        /// <summary>
        /// MultipleSelect marks the flags as combinable bits, and ToString prints them through
        /// PhyRXFlags.
        /// </summary>
        [MessageDataAttribute(MultipleSelect = true)]
        public PHY_RX_Flags Flags
        {
            get { return flags; }
            set { flags = value; }
        }

        [MessageDataAttribute()]
        public RX_GAIN Gain
        {
            get { return gain; }
            set { gain = value; }
        }
        [MessageDataAttribute()]
        public ToneMask ToneMask
        {
            get { return toneMask; }
            set { toneMask = value; }
        }
        #endregion

        #region Constructors
        public Set_PHY_RX_Parameters() :
            base()
        {
            Id = (UInt32)DiagMessageId.Set_RX_PHY_Parameters;
            Origin = PLC_Message_Library.Origin.Host;
            Reply = PLC_Message_Library.Reply.Diag_Message_Reply_Expected;
            ToneMask = new ToneMask();
            // The default tone mask's length sets the starting body length, plus 4 for the flags
            // and gain.
            MessageBodyLength = (ushort)(4 + ToneMask.Length);
        }
        public Set_PHY_RX_Parameters(byte[] dataArray, int offset) :
            this()
        {
            ReadMessage(dataArray, offset);
        }
        #endregion

        #region Methods
        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                offset = base.ReadMessage(dataArray, offset);

                this.Flags = (PHY_RX_Flags)BitConverter.ToUInt16(dataArray, offset); offset += 2;
                this.Gain = (RX_GAIN)BitConverter.ToUInt16(dataArray, offset); offset += 2;
                // The mask is sized from the header rather than from what it held before; a body
                // of 12 bytes leaves 8 for the mask.
                ToneMask = new ToneMask(MessageBodyLength - 4);
                // The mask returns where it stopped, so the offset returned below points just past
                // this message.
                offset = ToneMask.ReadMessage(dataArray, offset);
            }
            catch (InvalidMessageException e)
            {
                // Errors already of the library's own type pass through unchanged; anything else
                // is wrapped with the Id and the body length.
                throw (e);
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), e);
            }
            return (offset);
        }

        public override int MakeMessage(MemoryStream dataStream)
        {
            try
            {
                // Recomputed before the header is written so that it matches the mask being sent.
                MessageBodyLength = (ushort)(4 + ToneMask.Length);
                MakeHeader(dataStream);
                dataStream.Write(BitConverter.GetBytes((ushort)Flags), 0, 2);
                dataStream.Write(BitConverter.GetBytes((ushort)Gain), 0, 2);
                ToneMask.MakeMessage(dataStream);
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
            builder.AppendFormat("Set RX PHY Parameters.Command:\r");
            builder.AppendFormat("     Flags:\t\t{0}\r", PhyRXFlags.ToString((ushort)Flags));
            builder.AppendFormat("     Gain Value:\t{0}\r", Print.Enum(Gain));
            builder.AppendFormat("     RX Tone Mask:\t{0}", ToneMask.ToString());
            return (builder.ToString());
        }
        #endregion

        #region Status and Reply generation
        public override iBaseMessage[] Response()
        {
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
            return new Set_PHY_RX_Parameters(serialData, offset);
        }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            DiagnositcStatus statusMsg = new DiagnositcStatus(Id);
            ulong messageConstantId = ((ulong)(Id)) << 32;
            KeyValuePair<ulong, iMessageFactory>[] returnMessages = new KeyValuePair<ulong, iMessageFactory>[2];
            returnMessages[0] = new KeyValuePair<ulong, iMessageFactory>(messageConstantId, this);
            returnMessages[1] = new KeyValuePair<ulong, iMessageFactory>(statusMsg.ExtendedId, statusMsg);
            return (returnMessages);
        }
        #endregion
    }
}
