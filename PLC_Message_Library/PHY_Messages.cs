/*
 * Defines diagnostic PLC messages: a blob write request and its device reply, a PHY receive
 * test-mode command, a PHY parameters request, a log event from the device, and helpers that turn
 * PHY flag words into text. Each message's default constructor sets Id, Origin, Reply and a
 * starting MessageBodyLength. ReadMessage parses the header through the base class, then reads the
 * body fields in a fixed order and returns the offset just past them. MakeMessage sets
 * MessageBodyLength, writes the header, then writes the body in the same order ReadMessage reads
 * it. Body fields use BitConverter, so their byte order follows the host's endianness. Through
 * iMessageFactory, each class hands out key/factory pairs from RegisterMessage and builds parsed
 * instances in CreateMessage.
 */
namespace PLC_Message_Library
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Text;
    using ApplicationSuiteLibrary;
    using PLC_Attributes;
    //-------------------------------------------------------------
    #region Write Blob Messages

    [MessageAttribute("Diagnostic", "Host")]
    public class WriteBlob : BaseMessage, iMessageFactory
    {
        #region Properties
        private BlobId blobId;
        [MessageData]
        public BlobId BlobId
        {
            get { return blobId; }
            set { blobId = value; }
        }
        /// <summary>
        /// MakeMessage overwrites this from the data array's byte count, so a value set here by
        /// hand only survives until serialization.
        /// </summary>
        private UInt16 blobLength;
        [MessageData]
        public UInt16 BlobLength
        {
            get { return blobLength; }
            set { blobLength = value; }
        }
        /// <summary>
        /// The default constructor gives this an empty container; ReadMessage replaces it with one
        /// sized to BlobLength.
        /// </summary>
        private ByteArray blobDataArray;
        [MessageData]
        public ByteArray BlobDataArray
        {
            get { return blobDataArray; }
            set { blobDataArray= value; }
        }
#endregion

        #region Creation and Serialization
        /// <summary>
        /// Builds a host-side request with an empty body; MakeMessage recomputes the body length
        /// from the blob actually attached.
        /// </summary>
        public WriteBlob()
        {
            this.Id = (UInt32)DiagMessageId.WriteBlob;
            this.Origin = Origin.Host;
            this.Reply = Reply.Diag_Message_End_Of_Sequence;
            this.MessageBodyLength = 0;

            // Create a container for the data
            blobDataArray = new ByteArray();
        }

        /// <summary>
        /// Does not chain to the default constructor, so every field, Id and Origin included, comes
        /// from what ReadMessage parses.
        /// </summary>
        public WriteBlob(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Body layout after the header: 2-byte BlobId, 2-byte BlobLength, then BlobLength raw
        /// bytes.
        /// </summary>
        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                // The base class parses the header and returns the offset of the first body byte.
                offset = base.ReadMessage(dataArray, offset);

                this.BlobId = (BlobId)BitConverter.ToUInt16(dataArray, offset); offset += 2; //2
                this.BlobLength = BitConverter.ToUInt16(dataArray, offset); offset += 2; //2

                // Create a container for the data and read the message
                this.blobDataArray = new ByteArray((int)this.BlobLength);
                // The container's own return value is ignored; the offset is advanced by
                // BlobLength on the next line instead.
                this.blobDataArray.ReadMessage(dataArray, offset);
                offset += this.BlobLength;
                // The body length is rebuilt from the parsed blob size: a 10-byte blob gives 4 +
                // 10 = 14.
                this.MessageBodyLength = (UInt16)(4 + this.BlobLength); // 4 + DataLength
            }
            catch (Exception e)
            {
                // Any failure while parsing, such as a buffer shorter than BlobLength, surfaces as
                // InvalidMessageException with the original exception kept as inner.
                throw new InvalidMessageException(
                    "ReadMessage: Invalid Message format: Id= " + Print.Enum(this.Id) +
                    " - Len= " + this.MessageBodyLength.ToString(), e);
            }
            return offset;
        }

        public override int MakeMessage(MemoryStream ms)
        {
            try
            {
                // Resetting first means a null data array serializes as a zero-length blob, with
                // no stale length left over.
                this.blobLength = 0;
                if (this.BlobDataArray != null)
                {
                    // The array's byte count is cast to a 16-bit value to fill the 2-byte length
                    // field.
                    this.blobLength = (ushort)this.BlobDataArray.Length;
                }
                // The length is set before the header is written. Example: a 10-byte blob gives 4
                // + 10 = 14 body bytes.
                this.MessageBodyLength = (UInt16)(4 + this.blobLength);
                int length = base.MakeMessage(ms);

                ms.Write(BitConverter.GetBytes((UInt16)this.BlobId), 0, 2);
                ms.Write(BitConverter.GetBytes(this.BlobLength), 0, 2);

                // Add the blob message data
                if (this.BlobDataArray != null)
                {
                    this.BlobDataArray.MakeMessage(ms);
                }

            }
            catch
            {
                throw new InvalidMessageException
                    ("MakeMessage: Invalid Message format: Id= " + Print.Enum(this.Id) +
                    " - Len= " + this.MessageBodyLength.ToString());

            }
            // Returns the total length from the base class, not the local header length.
            return this.TotalMessageLength;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}.Message:  Status = {1}\r",
                Print.Enum((DiagMessageId)this.Id), Print.Enum((DiagMessageId)this.Id));
            sb.AppendFormat("     Blob Id=\t{0}\r", Print.Enum(this.BlobId));
            sb.AppendFormat("     Length= \t{0}\r", this.BlobLength);
            sb.AppendFormat("     Blob=\t{0}\r", this.BlobDataArray.ToString());

            return sb.ToString();
        }
        /// <summary>
        /// Reads only the header to choose the type: Device-origin bytes become a WriteBlobReply,
        /// anything else a WriteBlob.
        /// </summary>
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PLC_MessageHeader header = new PLC_MessageHeader(serialData, offset);
            iBaseMessage message = null;
            if (header.Origin == Origin.Device)
            {
                message = new WriteBlobReply(serialData, offset);
            }
            else
            {
                message = new WriteBlob(serialData, offset);
            }
            return message;
        }

        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Puts 0x97 in the upper 32 bits of the key with zero below it, the same key
            // WriteBlobReply registers.
            UInt64 key = 0x9700000000;
            KeyValuePair<UInt64, iMessageFactory> item = new KeyValuePair<UInt64, iMessageFactory>(key, this);
            KeyValuePair<UInt64, iMessageFactory>[] items = new KeyValuePair<UInt64, iMessageFactory>[1];
            items[0] = item;
            return items;
        }

#endregion
    }

    /// <summary>
    /// Device-side answer to WriteBlob, sharing its Id; after the header, its body holds a single
    /// 16-bit status word.
    /// </summary>
    [MessageAttribute("Diagnostic", "Device")]
    public class WriteBlobReply : BaseMessage, iMessageFactory
    {
        #region Properties
        private UInt16 status;
        [MessageData]
        public UInt16 Status
        {
            get { return status; }
            set { status = value; }
        }

        #endregion
        #region Serialization
        public WriteBlobReply()
        {
            this.Id = (UInt32)DiagMessageId.WriteBlob;
            this.Origin = Origin.Device;
            this.Reply = Reply.Diag_Message_End_Of_Sequence;
            this.MessageBodyLength = 2 + 2 + 2; // 2 for Status + 2 For BlobID + 2 for Blob Length
        }

        /// <summary>
        /// Like WriteBlob's parse constructor, this skips the default constructor and takes every
        /// field from the parsed bytes.
        /// </summary>
        public WriteBlobReply(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                offset = base.ReadMessage(dataArray, offset);
                // Status is the only body field parsed; any other body bytes are left unread, and
                // the returned offset stops after the status.
                Status = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString(), e);
            }
            return offset;
        }

        public override int MakeMessage(MemoryStream ms)
        {
            try
            {
                // Only the header and the 2-byte status are written.
                int length = base.MakeMessage(ms);
                ms.Write(BitConverter.GetBytes(this.Status), 0, 2);
            }
            catch
            {
                throw new InvalidMessageException
                    ("MakeMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString());

            }
            return this.TotalMessageLength;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0}.Message:  Status = {1}\r", Print.Enum((DiagMessageId)this.Id), Print.Enum((DiagMessageId)this.Id));
            sb.AppendFormat("     Status=\t0x{0:X4}\r", this.Status);
            return sb.ToString();
        }

        /// <summary>
        /// Same header-based dispatch as WriteBlob.CreateMessage, so whichever instance is
        /// registered can build both directions.
        /// </summary>
        public iBaseMessage CreateMessage(Byte[] serialData, int offset)
        {
            PLC_MessageHeader header = new PLC_MessageHeader(serialData, offset);
            iBaseMessage message = null;
            if (header.Origin == Origin.Device)
            {
                message = new WriteBlobReply(serialData, offset);
            }
            else
            {
                message = new WriteBlob(serialData, offset);
            }
            return message;
        }

        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Same key as WriteBlob, so both classes compete for one registry slot.
            UInt64 key = 0x9700000000;
            KeyValuePair<UInt64, iMessageFactory> item = new KeyValuePair<UInt64, iMessageFactory>(key, this);
            KeyValuePair<UInt64, iMessageFactory>[] items = new KeyValuePair<UInt64, iMessageFactory>[1];
            items[0] = item;
            return items;
        }
        #endregion
    }
    #endregion


    #region Set_PHY_RX_Test Mode Messages

    /// <summary>
    /// Host command that configures the PHY receive test mode; the expected reply is a
    /// DiagnositcStatus built by Response.
    /// </summary>
    [MessageAttribute("Diagnostic", "Host")]
    public class Set_PHY_RX_Test_Mode : BaseMessage, iMessageFactory
    {
        #region Properties
        private PHY_RX_Flags flags;
        [MessageData(MultipleSelect = true)]
        public PHY_RX_Flags Flags
        {
            get { return flags; }
            set { flags = value; }
        }

        private RX_GAIN gain;
        [MessageData]
        public RX_GAIN Gain
        {
            get { return gain; }
            set { gain = value; }
        }

        private byte dataPattern;
        [MessageData]
        public byte DataPattern
        {
            get { return dataPattern; }
            set { dataPattern = value; }
        }

        private byte staticPattern;
        [MessageData]
        public byte StaticPattern
        {
            get { return staticPattern; }
            set { staticPattern = value; }
        }

        private ToneMask toneMask;
        [MessageData]
        public ToneMask ToneMask
        {
            get { return toneMask; }
            set { toneMask = value; }
        }


        #endregion

        #region Serialization
        public Set_PHY_RX_Test_Mode()
        {
            Id = (UInt32)DiagMessageId.Set_PHY_RX_Test_Mode;
            this.Origin = Origin.Host;
            this.Reply = Reply.Diag_Message_Reply_Expected;
            // The default tone mask must exist here because the body length on the next line
            // includes its Length.
            this.toneMask = new ToneMask();
            this.MessageBodyLength = (UInt16)(2 + 2 + 1 + 1 + this.ToneMask.Length);
        }

        /// <summary>
        /// Chains to the default constructor so Id, Origin, Reply and a non-null ToneMask are set
        /// before the parse replaces them.
        /// </summary>
        public Set_PHY_RX_Test_Mode(Byte[] dataArray, int offset)
            : this()
        {
            ReadMessage(dataArray, offset);
        }

        /// <summary>
        /// Body layout: 2-byte flags, 2-byte gain, 1-byte static pattern, 1-byte data pattern, then
        /// the tone mask filling the rest of the body.
        /// </summary>
        public override int ReadMessage(Byte[] dataArray, int offset)
        {
            try
            {
                // Header
                offset = ReadHeader(dataArray, offset);

                // Device FLags
                Flags = (PHY_RX_Flags)BitConverter.ToUInt16(dataArray, offset); offset += 2;

                // Gain
                Gain = (RX_GAIN)BitConverter.ToUInt16(dataArray, offset); offset += 2;

                // Single Byte
                StaticPattern = dataArray[offset++];

                // Single Byte
                DataPattern = dataArray[offset++];

                // Tone mask (what is left over)
                this.ToneMask = new ToneMask(this.MessageBodyLength - 6);
                // The tone mask gets all body bytes after the 6 fixed ones. Example: a 14-byte
                // body leaves an 8-byte mask, and the mask's ReadMessage returns the final offset.
                offset = this.ToneMask.ReadMessage(dataArray, offset);
            }
            catch (InvalidMessageException ex)
            {
                // An InvalidMessageException, for example from the tone mask, is passed on as is
                // instead of being wrapped a second time.
                throw ex;
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString(), e);
            }
            return offset;
        }

        public override int MakeMessage(MemoryStream dataStream)
        {
            // Device flags: 2
            // Gain value: 2
            // Static pattern: 1
            // Data pattern: 1
            // Size of tone mask
            try
            {
                // The length is recomputed from the current ToneMask before the header is written,
                // so replacing the mask after construction is reflected.
                MessageBodyLength = (UInt16)(2 + 2 + 1 + 1 + this.ToneMask.Length);
                MakeHeader(dataStream);

                // Device Flags
                dataStream.Write(BitConverter.GetBytes((UInt16)Flags), 0, 2);

                // Gain
                dataStream.Write(BitConverter.GetBytes((UInt16)Gain), 0, 2);

                // Static Pattern
                dataStream.WriteByte(this.StaticPattern);

                // Data Pattern
                dataStream.WriteByte(this.DataPattern);

                // Tone mask
                this.ToneMask.MakeMessage(dataStream);
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString(), e);
            }
            return TotalMessageLength;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Set PHY RX Test Mode.Response:\r");
            // Flags are rendered through PhyRXFlags, so the text depends on the global
            // BaseMessage.PLC_Type.
            sb.AppendFormat("     Flags:\t\t\t{0}\r", PhyRXFlags.ToString((UInt16)Flags));
            sb.AppendFormat("     Gain Value:\t\t{0}\r", Print.Enum(Gain));
            sb.AppendFormat("     Data Pattern RX:\t0x{0:X2}\r", this.DataPattern);
            sb.AppendFormat("     Static Pattern RX:\t0x{0:X2}\r", this.StaticPattern);
            sb.AppendFormat("     RX Tone Mask:\t\t{0}", this.ToneMask.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// The response to the Set PHY RX Test Mode command
        /// </summary>
        public override iBaseMessage[] Response()
        {
            // Builds a canned success status tagged with this command's Id, used when a reply has
            // to be produced locally.
            DiagnositcStatus response = new DiagnositcStatus(this.Id);
            response.Status = StatusCode.Success;

            iBaseMessage[] responses = new iBaseMessage[1];
            responses[0] = response;
            return responses;
        }
        #region iMessageFactory Interface implementation
        public iBaseMessage CreateMessage(Byte[] serialData, int offset)
        {
            return new Set_PHY_RX_Test_Mode(serialData, offset);
        }

        /// <summary>
        /// Registers two entries: this command under its Id shifted into the upper 32 bits, and the
        /// matching DiagnositcStatus under its own ExtendedId.
        /// </summary>
        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            DiagnositcStatus response = new DiagnositcStatus(this.Id);
            // Multiplying by 0x100000000 moves the 32-bit Id into the upper half of the 64-bit key
            // and leaves the lower half zero.
            UInt64 key = (UInt64)this.Id * 0x100000000;
            KeyValuePair<UInt64, iMessageFactory> item = new KeyValuePair<UInt64, iMessageFactory>(key, this);
            KeyValuePair<UInt64, iMessageFactory> response_item = new KeyValuePair<UInt64, iMessageFactory>(response.ExtendedId, response);

            KeyValuePair<UInt64, iMessageFactory>[] items = new KeyValuePair<UInt64, iMessageFactory>[2];
            items[0] = item;
            items[1] = response_item;
            return items;
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Helpers for the 16-bit receive flag word of Set_PHY_RX_Test_Mode.
    /// </summary>
    public static class PhyRXFlags
    {
        /// <summary>
        /// Returns true when the flag word shares any bit with test; if test combines several
        /// flags, one matching bit is enough.
        /// </summary>
        public static bool Test(UInt16 flag, PHY_RX_Flags test)
        {
            bool answer = false;

            if ((flag & (UInt16)test) != 0)
            {
                answer = true;
            }

            return answer;
        }

        /// <summary>
        /// Lists known bits as comma-separated labels; bits without a label are ignored, and a word
        /// with none of them yields an empty string.
        /// </summary>
        public static string ToString(UInt16 flag)
        {
            StringBuilder sb = new StringBuilder();

            if ((flag & 0x0002) != 0)
            {
                sb.Append("AGC ON, ");
            }

            if ((flag & 0x0008) != 0)
            {
                sb.Append("RX TEST MODE ON, ");
            }

            if ((flag & 0x0100) != 0)
            {
                sb.Append("RX ROBO Mode ON, ");
            }

            if ((flag & 0x0800) != 0)
            {
                sb.Append("RX TONE MASK ENABLED, ");
            }


            // The coherent-modulation and band labels are added only when the global device type
            // is G3.
            if (BaseMessage.PLC_Type == DeviceType.G3)
            {
                if ((flag & 0x1000) != 0)
                {
                    sb.Append("COHERENT MODULATION ENABLED, ");
                }

                if ((flag & 0x4000) != 0)
                {
                    sb.Append("Cenelec/FCC, ");
                }
                else
                {
                    // On G3 one band label is always added, because a clear 0x4000 bit still reads
                    // as Cenelec Band.
                    sb.Append("Cenelec Band, ");
                }
            }

            // Strips the trailing separator. Example: 0x0802 on a non-G3 device gives "AGC ON, RX
            // TONE MASK ENABLED".
            return sb.ToString().TrimEnd(' ', ',');
        }
    }
    #endregion

    //-------------------------------------------------------------
    #region Request PHY Params Messages
    [MiddleWare(MessageType.Request, 0x1023, new MiddlewareDevices[] { MiddlewareDevices.All })]
    [MessageAttribute("Diagnostic", "Host")]
    public class Request_PHY_Parameters : BaseMessage, iMessageFactory
    {
        #region Serialization
        // Host request with an empty body; the device answers with a PHY_Parameters message.
        public Request_PHY_Parameters()
        {
            this.Id = (UInt32)DiagMessageId.PHYParameters;
            this.Origin = Origin.Host;
            this.Reply = Reply.Diag_Message_Reply_Expected;
            this.MessageBodyLength = 0;
        }

        // Defaults are set before ReadMessage, so they stand only where the header parse does not
        // replace them.
        public Request_PHY_Parameters(Byte[] dataArray, int offset)
        {
            this.Id = (UInt32)DiagMessageId.PHYParameters;
            this.Origin = Origin.Host;
            this.Reply = Reply.Diag_Message_End_Of_Sequence;
            this.MessageBodyLength = 0;
            ReadMessage(dataArray, offset);
        }

        // The request has no body, so parsing ends after the header.
        public override int ReadMessage(byte[] serialData, int offset)
        {
            return base.ReadMessage(serialData, offset);
        }

        public override int MakeMessage(MemoryStream dataStream)
        {
            return base.MakeMessage(dataStream);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("PHY Parameters.Request:\r");
            return sb.ToString();
        }

        /// <summary>
        /// The response to the PHY parameters request
        /// </summary>
        public override iBaseMessage[] Response()
        {
            // Builds a fixed PHY_Parameters reply with preset AGC, pattern, gain, PPDU and
            // transmit values, for use when no device supplies one.
            PHY_Parameters p = new PHY_Parameters();
            p.AGC_Max = 100;
            p.AGC_Min = 10;
            p.AGC_Step = 10;
            p.DataPatternRX = 2;
            p.DataPatternTX = 2;
            // Through PhyFlags.ToString, 0xC2 reads as bits 0x02, 0x40 and 0x80: "AGC ON,
            // CONTINUOUS, TX ROBO Mode".
            p.Flags = (PHY_Flags)0xC2;
            p.GainValue = RX_GAIN._21_dB;
            p.Inter_PPDU_Time = 100;
            p.Modulation = ModulationType.D8PSK;
            p.Number_Of_PPDU = 1000;
            p.PPDU_Length = 500;
            p.TransmitLevel = TransmitLevelDB._15_dB;
            // The TX tone mask is assigned whatever RX_ToneMask holds on the new object.
            p.TX_ToneMask = p.RX_ToneMask;
            iBaseMessage[] msgs = new iBaseMessage[1];
            msgs[0] = p;
            return msgs;
        }
        #endregion

        #region iMessageFactory Interface implementation
        // Device-origin bytes are parsed as the PHY_Parameters reply, and anything else as this
        // request.
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PLC_MessageHeader header = new PLC_MessageHeader(serialData, offset);
            iBaseMessage message = null;
            if (header.Origin == Origin.Device)
            {
                message = new PHY_Parameters(serialData, offset);
            }
            else
            {
                message = new Request_PHY_Parameters(serialData, offset);
            }
            return message;
        }

        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        { 
            // The Id fills the upper 32 bits and the body length, 0 from the default constructor,
            // fills the lower bits.
            UInt64 key = ((UInt64)this.Id * 0x100000000) + (UInt16)MessageBodyLength;
            KeyValuePair<UInt64, iMessageFactory> item = new KeyValuePair<UInt64, iMessageFactory>(key, this);
            KeyValuePair<UInt64, iMessageFactory>[] items = new KeyValuePair<UInt64, iMessageFactory>[1];
            items[0] = item;

            return items;
        }
        #endregion
    }
    #endregion

    //-------------------------------------------------------------

    #region PHY Configuration Messages
    public static class PhyFlags
    {

        /// <summary>
        /// Same any-bit test as PhyRXFlags.Test, applied to the full PHY flag word.
        /// </summary>
        public static bool Test(UInt16 flag, PHY_Flags test)
        {
            bool answer = false;

            if ((flag & (UInt16)test) != 0)
            {
                answer = true;
            }

            return answer;
        }

        /// <summary>
        /// Renders the PHY configuration flag word, bit 0x0001 through 0x4000, as comma-separated
        /// labels, with some labels depending on the global device type.
        /// </summary>
        public static string ToString(UInt16 flag)
        {
            StringBuilder sb = new StringBuilder();
            if ((flag & 0x0001) != 0)
            {
                sb.Append("FEC ON, ");
            }

            if ((flag & 0x0002) != 0)
            {
                sb.Append("AGC ON, ");
            }

            if ((flag & 0x0004) != 0)
            {
                sb.Append("TX TEST MODE ON, ");
            }

            if ((flag & 0x0008) != 0)
            {
                sb.Append("RX TEST MODE ON, ");
            }

            if ((flag & 0x0010) != 0)
            {
                sb.Append("SWEEP MCS, ");
            }

            if ((flag & 0x0020) != 0)
            {
                sb.Append("SWEEP PPDU LENGTH, ");
            }

            if ((flag & 0x0040) != 0)
            {
                sb.Append("CONTINUOUS, ");
            }

            if ((flag & 0x0080) != 0)
            {
                sb.Append("TX ROBO Mode, ");
            }

            if ((flag & 0x0100) != 0)
            {
                sb.Append("RX ROBO Mode, ");
            }

            // Bit 0x0200 reads as TRM on G3 and P1901_2 devices and as PRM on every other type.
            if ((flag & 0x0200) != 0)
            {
                if (BaseMessage.PLC_Type == DeviceType.G3)
                {
                    sb.Append("TRM, ");
                }
                else if (BaseMessage.PLC_Type == DeviceType.P1901_2)
                {
                    sb.Append("TRM, ");
                }
                else
                {
                    sb.Append("PRM, ");
                }
            }

            if ((flag & 0x0400) != 0)
            {
                sb.Append("TX TONE MASK ENABLED, ");
            }

            if ((flag & 0x0800) != 0)
            {
                sb.Append("RX TONE MASK ENABLED, ");
            }

            // Coherent modulation, zero crossing and the band label apply only to G3 and P1901_2;
            // for those types a band label is always added.
            if ((BaseMessage.PLC_Type == DeviceType.G3) || (BaseMessage.PLC_Type == DeviceType.P1901_2))
            {
                if ((flag & 0x1000) != 0)
                {
                    sb.Append("COHERENT MODULATION ENABLED, ");
                }

                if ((flag & 0x2000) != 0)
                {
                    sb.Append("Zero Crossing Enabled, ");
                }

                if ((flag & 0x4000) != 0)
                {
                    sb.Append("Cenelec/FCC, ");
                }
                else
                {
                    sb.Append("Cenelec Band, ");
                }
            }

            // Example: 0x0003 on a device other than G3 or P1901_2 gives "FEC ON, AGC ON".
            return sb.ToString().TrimEnd(' ', ',');
        }
    }
    #endregion

    //-------------------------------------------------------------
    #region LogEvent
    [MessageAttribute("Diagnostic", "Device")]
    public class LogEvent : BaseMessage, iMessageFactory
    {
        /// <summary>
        /// Kept in the low 4 bits of the packed 16-bit event value.
        /// </summary>
        private UInt16 debugLevel;
        [MessageData]
        public UInt16 DebugLevel
        {
            get { return debugLevel; }
            set { debugLevel = value; }
        }

        /// <summary>
        /// Kept in the upper 12 bits of the packed event value.
        /// </summary>
        private UInt16 eventId;
        [MessageData]
        public UInt16 EventId
        {
            get { return eventId; }
            set { eventId = value; }
        }

        private int timeTag;
        [MessageData]
        public int TimeTag
        {
            get { return timeTag; }
            set { timeTag = value; }
        }

        private UInt32[] logData;
        [MessageData]
        public UInt32[] LogData
        {
            get { return logData; }
            set { logData = value; }
        }

        /// <summary>
        /// The empty LogData array lets MakeMessage and ToString enumerate it without a null check.
        /// </summary>
        public LogEvent()
        {
            this.Id = (UInt32)DiagMessageId.EventLoggerOutput;
            this.Origin = Origin.Device;
            this.Reply = Reply.Diag_Message_End_Of_Sequence;
            this.MessageBodyLength = 4;
            DebugLevel = 0;
            EventId = 0;
            LogData = new UInt32[0]; // empty array
        }

        /// <summary>
        /// All fields come from ReadMessage; the default constructor is not run.
        /// </summary>
        public LogEvent(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Body layout: 2-byte packed event value, 4-byte time tag, then 32-bit log words filling
        /// the rest of the body.
        /// </summary>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);

            ushort eventValue = BitConverter.ToUInt16(serialData, offset);
            // Example: an event value of 0x1235 gives DebugLevel 5 and, after the shift, EventId
            // 0x123.
            DebugLevel = (ushort)((eventValue >> 0) & 0x0F);
            offset += 2;
            EventId = (ushort)((eventValue >> 4));

            TimeTag = BitConverter.ToInt32(serialData, offset);
            offset += 4;

            // Read in the Log Data
            // divide by 4 since each element in the log is a uint32 value
            int logDataLength = (this.MessageBodyLength - 6) / 4;
            // The word count is the body length minus 6 fixed bytes, divided by 4. A 14-byte body
            // gives 2 words, and leftover bytes short of a full word are not read.
            this.LogData = new UInt32[logDataLength];

            try
            {
                // If the buffer ends before all words are read, the loop throws and the handler
                // below takes over.
                for (int ii = 0; ii < logDataLength; ii++)
                {
                    this.LogData[ii] = BitConverter.ToUInt32(serialData, offset);
                    offset += 4;
                }
            }
            catch (Exception)
            {
                // Dumps the whole buffer, the event id and the expected word count into a
                // Debug.Assert message, which only fires in debug builds.
                ByteArray data = new ByteArray(serialData);
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("Invalid Log Data message size");
                sb.AppendLine(string.Format("Data = {0}", data.ToString()));
                sb.AppendLine(string.Format("EventId = {0}  logDataLength = {1}", EventId, logDataLength));
                System.Diagnostics.Debug.Assert(false, sb.ToString());
                // Reports the whole buffer as consumed, so a caller walking the buffer stops there
                // instead of resuming mid-record.
                offset = serialData.Length;
            }
            return offset;
        }

        public override int MakeMessage(MemoryStream ms)
        {
            // Event value, time tag and log data
            MessageBodyLength = (UInt16)(2 + 4 + LogData.Length * 4);
            // The body length must be set before the header is written; two log words, for
            // example, give 2 + 4 + 8 = 14.
            int length = base.MakeMessage(ms);

            // Debug level, Event Id packed into the Event value
            UInt16 value = (UInt16)((EventId << 4) + DebugLevel);
            // DebugLevel is added below EventId shifted up 4 bits, so DebugLevel must fit in 4
            // bits to keep it from running into the id bits.
            ms.Write(BitConverter.GetBytes(value), 0, 2);
            ms.Write(BitConverter.GetBytes(this.TimeTag), 0, 4);

            // Write out the variable number of LogData
            foreach (UInt32 data in LogData)
            {
                ms.Write(BitConverter.GetBytes(data), 0, 4);
            }
            // Unlike the other messages here, the returned count is the header length from the
            // base class plus the body bytes just written.
            length += 2 + 4 + (LogData.Length * 4);

            return length;
        }

        /// <summary>
        /// Prints each log word as 8 hex digits separated by spaces, with nothing printed when
        /// LogData is empty.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Log Data.Response:\r");
            sb.AppendFormat("     Debug Level:\t{0}\r", DebugLevel);
            sb.AppendFormat("     Event Id:\t{0}\r", EventId);
            sb.AppendFormat("     Time:\t{0}\r", TimeTag);
            sb.Append("     Data:\t");
            foreach (UInt32 v in LogData)
            {
                sb.AppendFormat("0x{0:X8} ", v);
            }

            return sb.ToString();
        }

        #region iMessageFactory Interface implementation
        /// <summary>
        /// Every registered bytes pattern becomes a LogEvent, since only the device sends this
        /// message.
        /// </summary>
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new LogEvent(serialData, offset);
        }

        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // The Id fills the upper 32 bits of the key and the lower half is zero.
            UInt64 key = (UInt64)this.Id * 0x100000000;
            KeyValuePair<UInt64, iMessageFactory> item = new KeyValuePair<UInt64, iMessageFactory>(key, this);
            KeyValuePair<UInt64, iMessageFactory>[] items = new KeyValuePair<UInt64, iMessageFactory>[1];
            items[0] = item;

            return items;
        }
        #endregion
    }
    #endregion
}
