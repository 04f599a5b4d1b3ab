/*
 * Defines a host-originated diagnostic message that carries an arbitrary byte payload. On the wire
 * it is the common header, a 2-byte item count and then the payload bytes. The count and the
 * header's body length are kept in step by the property setters and again by MakeMessage, so
 * whenever a message is written its body length is the count plus 2. The class is also its own
 * factory: RegisterMessage gives the registry this instance and a DiagnositcStatus, each keyed by
 * its extended id, and CreateMessage picks between the two by body length.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Message_Library
{
    [MessageAttribute("Diagnostic", "Host", ExcludedDeviceType= "FLEX Lite")]
    public class MAC_Command : BaseMessage, iMessageFactory
    {
        #region properties
        private ushort _numberOfItems = 0;
        public ushort NumberOfItems
        {
            get { return (_numberOfItems); }
            set
            {
                _numberOfItems = value;
                // The 2 covers the count field itself; for example 6 items give a body length of
                // 8.
                MessageBodyLength = (ushort)(_numberOfItems + 2);
            }
        }

        private byte[] _command = new byte[0];
        [MessageDataAttribute()]
        public byte[] Command
        {
            get
            {
                return (_command);
            }
            set
            {
                _command = value;
                // A null payload is treated as empty, which gives a body length of 2.
                if (_command != null)
                {
                    _numberOfItems = (ushort)_command.Length;
                }
                else
                {
                    _numberOfItems = 0;
                }
                MessageBodyLength = (ushort)(_numberOfItems + 2);
            }
        }
        #endregion

        #region Constructors
        public MAC_Command() :
            base()
        {
            Id = (UInt32)DiagMessageId.MAC_Command;
            Origin = PLC_Message_Library.Origin.Host;
            Reply = Reply.Diag_Message_End_Of_Sequence;
            // Starts empty; the body length is only filled in once Command or NumberOfItems is
            // set, or when MakeMessage runs.
            MessageBodyLength = 0;
        }
        public MAC_Command(byte[] dataArray, int offset) :
            base()
        {
            ReadMessage(dataArray, offset);
        }
        #endregion

        #region Read
        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                offset = base.ReadMessage(dataArray, offset);
                // The count is read in host byte order by BitConverter and assigned to the field
                // directly, so MessageBodyLength is not recomputed from it here.
                _numberOfItems = BitConverter.ToUInt16(dataArray, offset); offset += 2;
                _command = new byte[_numberOfItems];
                System.Buffer.BlockCopy(dataArray, offset, _command, 0, _numberOfItems); offset += _numberOfItems;
            }
            catch (Exception e)
            {
                // Any failure, such as a buffer too short for the count or the payload, is wrapped
                // so callers see one exception type; the reported length is whatever
                // MessageBodyLength held when it failed.
                throw new InvalidMsgDataException("ReadMessage: Invalid MAC Command message: Length= " + MessageBodyLength.ToString(), e);
            }
            return (offset);
        }
        #endregion

        #region Make
        public override int MakeMessage(System.IO.MemoryStream dataStream)
        {
            // The body length is recomputed here because MakeHeader writes it into the header, so
            // it must match the payload that follows.
            if (_command == null)
            {
                _numberOfItems = 0;
                MessageBodyLength = 2;
            }
            else
            {
                _numberOfItems = (ushort)_command.Length;
                MessageBodyLength = (ushort)(_numberOfItems + 2);
            }
            MakeHeader(dataStream);
            dataStream.Write(BitConverter.GetBytes(_numberOfItems), 0, 2);
            if (_command != null)
            {
                dataStream.Write(_command, 0, _command.Length);
            }
            return (TotalMessageLength);
        }

        #endregion

        #region methods
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("MAC Command.Request:\r");
            builder.AppendFormat("     Number of Items:\t{0}\r", _numberOfItems);
            builder.AppendFormat("     Command: \t\t{0}", BitConverter.ToString(_command));
            return (builder.ToString());
        }
        #endregion

        #region Status and Reply generation
        public override iBaseMessage[] Response()
        {
            // Every command is answered with a single success status carrying this message's Id,
            // whatever the payload held.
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
            iBaseMessage message;
            iMessageHeader header = new PLC_MessageHeader();
            //Can't use PLC_MessageHeader constructor since that is the host
            //call this constructor
            header.ReadHeader(serialData, offset);
            // Any body of exactly 2 bytes is built as a DiagnositcStatus, and that includes a
            // command whose count is zero; every other length is parsed as MAC_Command.
            if (header.MessageBodyLength == 2)
            {
                message = new DiagnositcStatus(serialData, offset);
            }
            else
            {
                message = new MAC_Command(serialData, offset);
            }
            return message;
        }

        public override ulong ExtendedId
        {
            get
            {
                // The Id fills the upper 32 bits and the lower 32 are zero; an Id of 5 gives
                // 0x0000000500000000.
                ulong constantId = ((ulong)(Id) << 32);
                return (constantId);
            }
        }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            DiagnositcStatus statusMsg = new DiagnositcStatus(Id);
            KeyValuePair<ulong, iMessageFactory>[] messageList = new KeyValuePair<ulong, iMessageFactory>[2];
            // Both entries are needed so the registry can route incoming commands here and status
            // replies to the status factory.
            messageList[0] = new KeyValuePair<ulong, iMessageFactory>(ExtendedId, this);
            messageList[1] = new KeyValuePair<ulong, iMessageFactory>(statusMsg.ExtendedId, statusMsg);
            return (messageList);
        }

        #endregion
    }
}
