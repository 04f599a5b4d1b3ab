using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Message_Library
{
    /// <summary>Test Message used to setup Estimation Period.</summary>
    public class SetupEstimatiomPeriod : BaseMessage, iMessageFactory
    {
        #region Constructors

        /// <summary>Create an empty Setup_Estimation_Period sub-class of BaseMessage.</summary>
        public SetupEstimatiomPeriod()
        {
            Id = (UInt32)MsgId.Diag_Estimation_Period_Report;
            // Body is 11 bytes: one status byte plus five UInt16 fields (1 + 5 x 2).
            MessageBodyLength = 11;
        }

        /// <summary>Create a Setup_Estimation_Period sub-class of BaseMessage.
        /// <para>Setup Estimation Period message.</para></summary>
        /// <param name="dataArray">Buffer containing the data stream.</param>
        /// <param name="offset">Offset to the starting position of this message within the buffer.</param>
        public SetupEstimatiomPeriod(Byte[] dataArray, Int32 offset)
        {
            // Not chained to the default constructor, so Id and length come only from the parsed
            // header.
            ReadMessage(dataArray, offset);
        }
        #endregion

        /// <summary>Method to parse a Setup Estimation Period message from a serial data stream</summary>
        /// <param name="dataArray">Byte array containing a serial stream of bytes.</param>
        /// <param name="offset">Offset to the starting position of this message within the byte array.</param>
        /// <returns>Offset to the last byte of the message in the byte array.</returns>
        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                offset = base.ReadMessage(dataArray, offset);
                // Status leads the body; the five 16-bit fields follow in the fixed order PER,
                // BER, VER, OutputPeriod, DataPattern.
                Status = (Byte)dataArray[offset++];
                PER = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;
                BER = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;
                VER = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;
                OutputPeriod = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;
                DataPattern = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;
            }
            catch (Exception ex)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength, ex);
            }
            return offset;
        }

        /// <summary>Serializes a Setup Estimation Period message.</summary>
        /// <param name="ms">MemoryStream where the message is to be serialized to.</param>
        /// <returns>Length of the serialized message = Header length + Body length.</returns>
        public override Int32 MakeMessage(MemoryStream ms)
        {
            try
            {
                Int32 size = base.MakeMessage(ms);

                // Order must match ReadMessage field for field.
                ms.WriteByte(status);
                ms.Write(BitConverter.GetBytes(PER), 0, 2);
                ms.Write(BitConverter.GetBytes(BER), 0, 2);
                ms.Write(BitConverter.GetBytes(VER), 0, 2);
                ms.Write(BitConverter.GetBytes(OutputPeriod), 0, 2);
                ms.Write(BitConverter.GetBytes(DataPattern), 0, 2);
            }
            catch (Exception ex)
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength, ex);
            }

            // The size returned by the base call is not used; the result is the header plus the
            // declared 11-byte body.
            return TotalMessageLength;
        }

        /// <summary>Override that returns a String with this objects properties.</summary>
        /// <returns>String with this Setup Estimation Period objects property values.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Status is parsed and serialized but does not appear in this printout.
            sb.AppendFormat("{0}.Report:\r\n", Print.Enum(DiagMessageId.SetupEstimationPeriod));
            sb.AppendFormat("     PER:\t\t{0}\r\n", PER);
            sb.AppendFormat("     BER:\t\t{0}\r\n", BER);
            sb.AppendFormat("     VER:\t\t{0}\r\n", VER);
            sb.AppendFormat("     Output Period:\t{0}\r\n", OutputPeriod);
            sb.AppendFormat("     Data Pattern:\t{0}\r\n", DataPattern);

            return sb.ToString();
        }

        #region Message Body properties

        /// <summary>Setup Status.</summary>
        [MessageData]
        public byte Status
        {
            get { return status; }
            set { status = value; }
        }

        Byte status;

        /// <summary>Packet Error Test setup.</summary>
        [MessageData]
        public UInt16 PER
        {
            get { return per; }
            set { per = value; }
        }

        UInt16 per;

        /// <summary>Bit Error Test setup.</summary>
        [MessageData]
        public UInt16 BER
        {
            get { return ber; }
            set { ber = value; }
        }

        UInt16 ber;

        /// <summary>Error Vector Rate test setup.</summary>
        [MessageData]
        public UInt16 VER
        {
            get { return ver; }
            set { ver = value; }
        }

        UInt16 ver;

        /// <summary>Sets the report rate for the transmitter.</summary>
        [MessageData]
        public UInt16 OutputPeriod
        {
            get { return outputPeriod; }
            set { outputPeriod = value; }
        }

        UInt16 outputPeriod;

        /// <summary>Sets the output data pattern for the transmitter.</summary>
        [MessageData]
        public UInt16 DataPattern
        {
            get { return dataPattern; }
            set { dataPattern = value; }
        }

        UInt16 dataPattern;
        #endregion

        #region iMessageFactory Members

        /// <summary>Creates a new instance of Setup_Estimation_Period and loads it with the appropriate data.</summary>
        /// <param name="serialData">Byte array containing a serial stream of bytes.</param>
        /// <param name="offset">Offset to the starting position of this message within the byte array.</param>
        /// <returns>Reference to a new instance of Setup_Estimation_Period.</returns>
        public iBaseMessage CreateMessage(Byte[] serialData, Int32 offset)
        {
            // Incoming bytes under this id are built as this class.
            iBaseMessage ibm = new SetupEstimatiomPeriod(serialData, offset);

            return ibm;
        }

        /// <summary>Registers Setup_Estimation_Period with the Message Factory.</summary>
        /// <returns>A KeyValuePair that contains a ulong, iMessageFactory pair that can be used to create this message type.</returns>
        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Register the Setup_Estimation_Period Message
            KeyValuePair<UInt64, iMessageFactory>[] kvpArray =
                new KeyValuePair<UInt64, iMessageFactory>[] { 
                    new KeyValuePair<UInt64,iMessageFactory>(ExtendedId, this) };

            return kvpArray;
        }

        #endregion
    }
}
