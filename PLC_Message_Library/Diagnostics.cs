/*
 * Defines the PLC diagnostic messages Link_Quality_Control, DiagnositcStatus and ReadBlobRequest,
 * plus the Subbands helper, which packs one flag for each subband. Each message derives from
 * BaseMessage. BaseMessage's MakeMessage writes the 4-byte PLC_MessageHeader, and its ReadMessage
 * parses that header and returns the offset of the body. Every override therefore calls the base
 * first and then writes or reads its own body fields in a fixed order, using BitConverter in the
 * machine's byte order. Through iMessageFactory a registered instance supplies a key built from
 * the extended id and builds new instances from raw serial bytes. Subbands sizes itself from the
 * static BaseMessage.PLC_Type, so that type must be set before any Subbands is created.
 */
using System;
using System.Collections.Generic;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Message_Library
{
    /*** These messages represent the PLC-Specific diagnostics messages.
	 * THis excludes the middleware and OUI specific messages**/


    #region Link Quality

    /// <summary>
    /// The Link_Quality_Control message allows a host to enable or 
    /// disable unsolicited Link_Quality_Report messages.
    /// </summary>
    [MiddleWare(MessageType.Middleware_Based, 4128 + 4, MiddlewareDevices.ADM|MiddlewareDevices.G3)]
    [Message("Diagnostic", "Host")]
    public class Link_Quality_Control : BaseMessage, iMessageFactory
    {
        /// <summary>
        /// These hold the two body fields: on the wire the mask takes four bytes and the interval
        /// two, which gives the MessageBodyLength of 6.
        /// </summary>
        private LinkQualityControlMask _Mask;
        private UInt16 _Interval;

        /// <summary>
        /// This masks the specific information to be included in the Link_Quality_Report messages
        /// </summary>
        [MessageData()]
        public LinkQualityControlMask ControlMask
        {
            get { return _Mask; }
            set { _Mask = value; }
        }

        /// <summary>
        /// This indicates how often to send the Link_Quality_Report messages, in seconds.
        /// </summary>
        [MessageData()]
        public UInt16 ReportInterval
        {
            get { return _Interval; }
            set { _Interval = value; }
        }


        /// <summary>
        /// Builds an outgoing host request. Origin.Host makes MakeHeader set the 0x80 direction
        /// bit, and End_Of_Sequence makes it set 0x40, marking that no reply is required.
        /// </summary>
        public Link_Quality_Control()
        {
            Id = (UInt32)DiagMessageId.Link_Quality_Control;
            Reply = Reply.Diag_Message_End_Of_Sequence;
            Origin = Origin.Host;
            MessageBodyLength = 6;
        }

        /// <summary>
        /// The values set before ReadMessage are defaults only: ReadHeader overwrites Id, Origin,
        /// Reply, Sequence and MessageBodyLength from the received header bytes.
        /// </summary>
        public Link_Quality_Control(byte[] dataArray, Int32 offset)
        {

            Id = (UInt32)DiagMessageId.Link_Quality_Control;
            Reply = Reply.Diag_Message_End_Of_Sequence;
            Origin = Origin.Host;
            MessageBodyLength = 6;
            ReadMessage(dataArray, offset);
        }

        public override Int32 ReadMessage(byte[] dataArray, Int32 offset)
        {
            try
            {
                // The base call parses the 4 header bytes and returns offset + 4, so the body
                // fields are read from there.
                offset = base.ReadMessage(dataArray, offset);

                // Only the first byte of the four-byte mask field becomes the mask, but the offset
                // still advances by 4 so that the interval is read from its own position.
                ControlMask = (LinkQualityControlMask)dataArray[offset];
                offset += 4;

                ReportInterval = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;
            }
            catch (Exception e)
            {
                // Any failure, such as an array too short for ToUInt16, is rethrown as
                // InvalidMessageException with the original exception kept as the inner one.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) +
                                                  " - Len= " + MessageBodyLength.ToString(), e);
            }

            return offset;
        }

        public override Int32 MakeMessage(System.IO.MemoryStream dataStream)
        {
            try
            {
                // The header length returned here is not used; the method's result comes from
                // TotalMessageLength instead.
                Int32 i = base.MakeMessage(dataStream);

                // The mask is widened to UInt32 so it fills four bytes: header 4 + mask 4 +
                // interval 2 gives the 10 returned by TotalMessageLength.
                dataStream.Write(BitConverter.GetBytes((UInt32)ControlMask), 0, 4);

                dataStream.Write(BitConverter.GetBytes(ReportInterval), 0, 2);
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) +
                                                  " - Len= " + MessageBodyLength.ToString(), e);
            }
            return TotalMessageLength;
        }

        public override string ToString()
        {
            System.Text.StringBuilder ts = new System.Text.StringBuilder();

            ts.Append("Link Quality Control.Request:\r");
            ts.AppendFormat("     ControlMask:\t\t{0}\r", Print.Enum(ControlMask));
            ts.AppendFormat("     Report Interval (sec):\t{0}\r", ReportInterval);

            return ts.ToString();
        }

        /// <summary>
        /// The response of this is the Link Quality Report
		/// and the Sync status
        /// </summary>
        /// <returns></returns>
        public override iBaseMessage[] Response()
        {
            // Returns new, empty instances of the two message kinds that follow this request: the
            // link quality report and the channel synchronization status. Each call allocates new
            // objects.
            Link_Quality_Report rpt = new Link_Quality_Report();
			Channel_Synchronization_Status stat = new Channel_Synchronization_Status();

            iBaseMessage []bmArray = new iBaseMessage[]{rpt, stat};
            return bmArray;
            
        }

        #region iMessageFactory Members

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // A registered instance acts as a prototype: it parses a new Link_Quality_Control from
            // the given bytes and leaves itself unchanged.
            return new Link_Quality_Control(serialData, offset);
        }

        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // The key is ExtendedId, which is Id times 2^32 plus MessageBodyLength (here 6). A
            // lookup therefore matches only when both the id and the body length agree.
            KeyValuePair<UInt64, iMessageFactory>[] rt = new KeyValuePair<ulong, iMessageFactory>[] {
                                                                                                        new KeyValuePair<ulong, iMessageFactory>(
                                                                                                            this.ExtendedId, this)
                                                                                                    };
            return rt;
        }

        #endregion
    }


    #endregion

    #region Status Message

    /// <summary>
    /// General-purpose message used to respond to unsupported diagnostic messages.
    /// </summary>
    [Message("Diagnostic", "Device")]
    public class DiagnositcStatus : BaseMessage, iMessageFactory
    {
        /// <summary>
        /// The status code is sent as a 16-bit value.
        /// </summary>
        private StatusCode _Status;

        /// <summary>
        /// The status code is a result of the received message.
        /// </summary>
        [MessageData()]
        public StatusCode Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        /// <summary>
        /// The parameterless form uses Id 0xFF, the same as BaseMessage's default. The other
        /// constructors take the id of the message being answered, so the status is reported under
        /// that message's id.
        /// </summary>
        public DiagnositcStatus()
        {
            Id = 0xFF;
            Origin = Origin.Device;
            Reply = Reply.Diag_Message_End_Of_Sequence;
            MessageBodyLength = 2;
        }

        public DiagnositcStatus(iBaseMessage msg)
        {
            Origin = Origin.Device;
            Reply = Reply.Diag_Message_End_Of_Sequence;
            Id = msg.Id;
            MessageBodyLength = 2;
        }

        public DiagnositcStatus(DiagMessageId msgId)
        {
            Origin = Origin.Device;
            Reply = Reply.Diag_Message_End_Of_Sequence;
            Id = (UInt32)msgId;
            MessageBodyLength = 2;
        }

        public DiagnositcStatus(UInt32 msgId)
        {
            Origin = Origin.Device;
            Reply = Reply.Diag_Message_End_Of_Sequence;
            Id = msgId;
            MessageBodyLength = 2;
        }

        /// <summary>
        /// Only the length is preset. Id, Origin and Reply all come from the parsed header, and
        /// ReadHeader replaces the length too.
        /// </summary>
        public DiagnositcStatus(byte[] dataArray, Int32 offset)
        {
            MessageBodyLength = 2;
            this.ReadMessage(dataArray, offset);
        }

        public override Int32 ReadMessage(byte[] dataArray, Int32 offset)
        {
            try
            {
                offset = base.ReadMessage(dataArray, offset);
                // The two body bytes are cast to StatusCode without a range check, so an unknown
                // code is kept as its raw number.
                Status = (StatusCode)BitConverter.ToUInt16(dataArray, offset);
                offset += 2;
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) +
                                                  " - Len= " + MessageBodyLength.ToString(), e);
            }

            return offset;
        }

        public override Int32 MakeMessage(System.IO.MemoryStream ms)
        {
            try
            {
                Int32 i = base.MakeMessage(ms);
                ms.Write(BitConverter.GetBytes((UInt16)Status), 0, 2);
            }
            catch
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) +
                                                  " - Len= " + MessageBodyLength.ToString());
            }
            return TotalMessageLength;
        }

        public override string ToString()
        {
            System.Text.StringBuilder ts = new System.Text.StringBuilder();

            // Id is printed as a DiagMessageId name because the status carries the id of the
            // message it answers.
            ts.AppendFormat("{0}.Status Message:  Status = {1}\r", Print.Enum((DiagMessageId)Id),
                            Print.Enum(Status));

            return ts.ToString();
        }

        #region iMessageFactory Members

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            DiagnositcStatus m = new DiagnositcStatus(serialData, offset);
            return m;
        }

        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Returns null rather than an array of keys, so registration adds no factory entry for
            // this class.
            return null;
        }

        #endregion
    }

    #endregion

    #region Read_Blob messages

    [Message("Diagnostic", "Device")]
    public class ReadBlobRequest : BaseMessage, iMessageFactory
    {
        #region Local variables

        /// <summary>
        /// These are backing fields for the two 16-bit body values, the blob id and the blob
        /// length.
        /// </summary>
        BlobId _blobId;
        UInt16 _blobLength;

        #endregion

        #region Interface variables

        /// <summary>
        ///  Id of memory to retrieve
        /// </summary>
        [MessageData()]
        public BlobId BlobId
        {
            get { return _blobId; }
            set { _blobId = value; }
        }

        /// <summary>
        /// The size of the blob memory space in question.
        /// </summary>
        [MessageData()]
        public UInt16 BlobLength
        {
            get { return _blobLength; }
            set { _blobLength = value; }
        }

        #endregion

        #region Interface routines

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ReadBlobRequest()
        {
            // The default request is marked Origin.Device, so MakeHeader leaves the 0x80 host bit
            // clear. CreateMessage later uses that same origin to tell a request from a
            // ReadBlobReply.
            Id = (UInt32)DiagMessageId.Read_Blob_Request;
            Origin = Origin.Device;
            Reply = Reply.Diag_Message_End_Of_Sequence;
            this.MessageBodyLength = 8;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        public ReadBlobRequest(byte[] serialData, int offset)
        {
            // Nothing is preset here; every header field comes from ReadHeader.
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Creates the message data from the array and puts an Exception if unsuccessful
        /// </summary>
        /// <param name="dataArray">Array of serial data storing data from serial port</param>
        /// <param name="offset">Offset into the Data Array to the beginning of the message</param>
        /// <returns>New offset into the data array at the end of processing</returns>
        public override Int32 ReadMessage(byte[] dataArray, Int32 offset)
        {
            try
            {
                offset = base.ReadMessage(dataArray, offset);

                // The body is a 16-bit blob id followed by a 16-bit length, each read in machine
                // byte order.
                this.BlobId = (BlobId)BitConverter.ToUInt16(dataArray, offset);
                offset += 2;

                this.BlobLength = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) +
                                                  " - Len= " + MessageBodyLength.ToString(), e);
            }

            return offset;
        }

        public override Int32 MakeMessage(System.IO.MemoryStream ms)
        {
            try
            {
                // BlobLength is forced to zero before anything is written, so any value set
                // earlier is discarded and the length field always goes out as 0.
                BlobLength = 0;
                Int32 i = base.MakeMessage(ms);

                ms.Write(BitConverter.GetBytes((UInt16)BlobId), 0, 2);

                ms.Write(BitConverter.GetBytes(BlobLength), 0, 2);
            }
            catch
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) +
                                                  " - Len= " + MessageBodyLength.ToString());
            }
            return TotalMessageLength;
        }

        public override string ToString()
        {
            System.Text.StringBuilder ts = new System.Text.StringBuilder();

            ts.AppendFormat("{0}.Message:  Status = {1}\r", Print.Enum((DiagMessageId)Id),
                            Print.Enum((DiagMessageId)Id));
            ts.AppendFormat("     Blob Id=\t{0}\r", Print.Enum(BlobId));
            ts.AppendFormat("     Length= \t{0}\r", BlobLength);

            return ts.ToString();
        }

        #endregion

        #region iMessageFactory Members

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Only the header is parsed first, to look at the origin bit. If 0x80 is clear
            // (Device), the bytes are parsed as a ReadBlobRequest; otherwise they are parsed as a
            // ReadBlobReply. Both parse from the same offset, so the header is read a second time.
            PLC_MessageHeader m = new PLC_MessageHeader(serialData, offset);
            iBaseMessage req1 = null;

            if (m.Origin == Origin.Device)
            {
                req1 = new ReadBlobRequest(serialData, offset);
            }
            else
            {
                req1 = new ReadBlobReply(serialData, offset);
            }
            return req1;
        }

        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // The key is 150 shifted into the upper 32 bits, 150 << 32 = 644245094400. In the
            // ExtendedId scheme that is a message with id 150 and a body length of 0.
            UInt64 v1 = 150;
            v1 <<= 32;
            KeyValuePair<UInt64, iMessageFactory> kvp =
                new KeyValuePair<UInt64, iMessageFactory>(v1, this);
            return new KeyValuePair<UInt64, iMessageFactory>[] {kvp};
        }

        #endregion
    }

    #endregion Read_Blob message

    #region Subbands Wrapper class

    /// <summary>
    /// This message defines a list of subbands in the frequency band.
    /// </summary>
    /// <remarks>
    /// This is a wrapper class to a list of SubbandIndicators.  It reads/writes a
    /// set number of messages from/to the PLC serial data stream.  It also
    /// provides the mechanic to translate to a Uint32 value (for G3).
    /// </remarks>
    public class Subbands
    {
        #region Local Variables

        /// <summary>
        /// Holds 24 entries, or none when PLC_Type was FLEX_Lite at construction; the methods also
        /// have branches for a 6-entry layout.
        /// </summary>
        private SubbandIndicator[] _Subbands;

        #endregion Local Variables

        #region Constructors and Access method/properties

        public SubbandIndicator[] SubBandArray
        {
            get { return _Subbands; }
            // The getter hands out the internal array, so changes made through it alter this
            // object. The setter copies element by element and rejects an array of any other
            // length, so the size fixed at construction never changes.
            set
            {
                if (value.Length == _Subbands.Length)
                    Array.Copy(value, _Subbands, _Subbands.Length);
                else
                    throw new InvalidMsgDataException("Invalid Subband Length");
            }
        }

        public Subbands()
        {
            // The size is set here from the static PLC_Type as it is at construction; changing
            // PLC_Type later does not resize existing instances.
            if (BaseMessage.PLC_Type == DeviceType.FLEX_Lite)
            {
                _Subbands = new SubbandIndicator[0];
            }
            else
            {
                _Subbands = new SubbandIndicator[24];
            }
        }

        public Subbands(SubbandIndicator[] subbands)
            : this()
        {
            // this() runs first, so the array already has its size before SubBandArray copies into
            // it. An argument of another length throws InvalidMsgDataException.
            SubBandArray = subbands;
        }

        public Subbands(byte[] data, Int32 offset)
            : this()
        {
            ReadMessage(data, offset);
        }

        public Subbands(uint bands)
            : this()
        {
            ToSubbands(bands);
        }

        #endregion Constructors and Access method/properties


        /// <summary>
        /// Serializes the data and updates the offset accordingly
        /// </summary>
        /// <param name="data">byte array</param>
        /// <param name="offset">index to beginning of where to read</param>
        /// <returns>adjusted offset index</returns>
        public int ReadMessage(byte[] data, int offset)
        {
            // In the 6-entry layout each flag is its own 16-bit value, 12 bytes in all.
            if (_Subbands.Length == 6)
            {
                for (int i = 0; i < _Subbands.Length; i++)
                {
                    _Subbands[i] = (SubbandIndicator)BitConverter.ToInt16(data, offset);
                    offset += 2;
                }
            }
            else if (_Subbands.Length == 24)
            {
                // In the 24-entry layout one 32-bit word is read and its low 24 bits are spread
                // most-significant first: bit 0 goes to the last index, bit 23 to index 0, and
                // bits 24 to 31 are ignored. For example, 0x00800001 sets indexes 0 and 23 to
                // (SubbandIndicator)1 and the rest to (SubbandIndicator)0.
                uint tmp = BitConverter.ToUInt32(data, offset);
                offset += 4;
                for (int i = 0; i < _Subbands.Length; i++)
                {
                    uint setOrReset = (tmp & 0x00000001);
                    _Subbands[_Subbands.Length - i - 1] = (SubbandIndicator)setOrReset;
                    tmp >>= 1;
                }
            }
            // With no entries nothing is read, and the offset comes back unchanged.
            return offset;
        }

        /// <summary>
        /// Serializes the data and appends it to the stream.
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        public void MakeMessage(System.IO.MemoryStream ms)
        {
            if (_Subbands.Length == 6)
            {
                foreach (SubbandIndicator ind in _Subbands)
                {
                    ms.Write(BitConverter.GetBytes((UInt16)ind), 0, 2);
                }
            }
            else if (_Subbands.Length == 24)
            {
                // This is the reverse of ReadMessage: index 0 is shifted up 23 times and lands in
                // bit 23, and index 23 lands in bit 0. The raw enum value is ORed in, so the bits
                // stay separate only when each value is 0 or 1.
                uint tmp = 0;
                for (int i = 0; i < _Subbands.Length; i++)
                {
                    tmp <<= 1;
                    tmp |= (uint)_Subbands[i];
                }
                ms.Write(BitConverter.GetBytes(tmp), 0, 4);
            }
        }

        public override string ToString()
        {
            String tmp = "";
            if (_Subbands.Length == 6)
            {
                tmp = Print.EnumArray(_Subbands);
            }
            else if (_Subbands.Length == 24)
            {
                // Builds the same word as ToUInt32 and prints it as eight hex digits; for example,
                // only index 23 On gives 0x00000001.
                uint tmp2 = 0;
                foreach (SubbandIndicator ind in _Subbands)
                {
                    tmp2 <<= 1;
                    if (ind == SubbandIndicator.On)
                        tmp2 |= 0x01;
                }
                tmp = String.Format("0x{0:X8}", tmp2);
            }
            return tmp;
        }

        /// <summary>
        /// Returns 0 unless there are 24 entries. Unlike MakeMessage, it sets a bit only for
        /// SubbandIndicator.On, so any other value counts as off.
        /// </summary>
        public uint ToUInt32()
        {
            uint tmp = 0;
            if (_Subbands.Length == 24)
            {
                foreach (SubbandIndicator ind in _Subbands)
                {
                    tmp <<= 1;
                    if (ind == SubbandIndicator.On)
                        tmp |= 0x01;
                }
            }
            return tmp;
        }

        public int Length
        {
            get
            {
                // Gives the bytes this object takes in a message: 0 when PLC_Type is FLEX_Lite, 12
                // for the 6-entry layout, and 4 otherwise. It checks PLC_Type as it is now, not as
                // it was when the array was sized.
                int retVal = 4;  // This is the length of a 32-bit word
                if (BaseMessage.PLC_Type == DeviceType.FLEX_Lite)
                {
                    retVal = 0;
                }
                else if (_Subbands.Length == 6)
                {
                    retVal = 12;
                }
                return retVal;
            }
        }

        public SubbandIndicator[] ToSubbands(uint value)
        {
            // Rejects the 6-entry layout, and an empty array when the device is not FLEX_Lite. An
            // empty array under FLEX_Lite passes, and the loop below does nothing.
            if ((BaseMessage.PLC_Type != DeviceType.FLEX_Lite && _Subbands.Length == 0) || _Subbands.Length == 6)
                throw new InvalidMsgDataException(
                    "Subbands.ToSubbands: Invalid value for this version of subbands");

            // Uses the same bit order as ReadMessage: the lowest bit of value fills the last
            // index. The internal array itself is returned, not a copy.
            for (int i = 0; i < _Subbands.Length; i++)
            {
                uint setOrReset = (value & 0x00000001);
                _Subbands[_Subbands.Length - i - 1] = (SubbandIndicator)setOrReset;
                value >>= 1;
            }

            return _Subbands;
        }

        public SubbandIndicator this[int index]
        {
            get
            {
                // Reading at or past the end gives Off instead of throwing, and writing there is
                // silently ignored.
                SubbandIndicator _returnItem = SubbandIndicator.Off;

                if (_Subbands != null && index < _Subbands.Length)
                {
                    _returnItem = _Subbands[index];
                }
                return _returnItem;
            }
            set
            {
                if (_Subbands != null && index < _Subbands.Length)
                {
                    _Subbands[index] = value;
                }

            }
        }

    }

    #endregion
}
