using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Message_Library
{
    /// <summary>Returns the current PHY configuration settings of a PRIME device when in PHY mode.</summary>
    [MiddleWare(MessageType.Diagnostic, 0x2023, new MiddlewareDevices[] { MiddlewareDevices.PRIME })]
    [Message("Diagnostic", "Device")]
    public class PHY_Parameters : BaseMessage, iMessageFactory
    {
        #region Private members

        // Field order below follows the wire layout only loosely; ReadMessage and MakeMessage
        // define the actual byte order, and both must change together.
        private PHY_Flags flags;
        private ModulationType modulation;
        private TransmitLevelDB transmitLevel;
        private UInt16 pPDU_Length;
        private UInt32 inter_PPDU_Time;
        private UInt16 number_Of_PPDU;
        private Byte dataPatternTX;
        private Byte staticPatternTX;
        private ToneMask tX_ToneMask;
        private RX_GAIN gainValue;
        private Byte dataPatternRX;
        private Byte staticPatternRX;
        private UInt16 aGC_Min;
        private UInt16 aGC_Max;
        private UInt16 aGC_Step;
        private ToneMask rX_ToneMask;
        private Subbands subbands;
        #endregion

        #region Constructor

        /// <summary>Create a PHY_Parameters sub-class of BaseMessage.  This message is used to return the current PHY configuration settings.</summary>
        public PHY_Parameters()
        {
            Id = (UInt32)MsgId.Diag_PHY_Parameters_Report;
            Origin = PLC_Message_Library.Origin.Device;
            Reply = PLC_Message_Library.Reply.Diag_Message_End_Of_Sequence;

            tX_ToneMask = new ToneMask();
            rX_ToneMask = new ToneMask();
            subbands = new Subbands();

            // Fixed body bytes are 26: six UInt16 fields (12), one UInt32 (4), four pattern bytes
            // (4) and four more UInt16 fields for gain and AGC (8) come to 28, so the default
            // length only matches a received one after ReadMessage resizes the tone masks.
            MessageBodyLength = 26 + tX_ToneMask.Length + rX_ToneMask.Length + subbands.Length;

        }

        /// <summary>Create a PHY_Parameters sub-class of BaseMessage.  This message is used to return the current PHY configuration settings.</summary>
        /// <param name="dataArray">Buffer containing the data stream.</param>
        /// <param name="offset">Offset to the starting position of this message within the buffer.</param>
        public PHY_Parameters(Byte[] dataArray, Int32 offset)
            : this()
        {
            ReadMessage(dataArray, offset);
        }

        #endregion

        #region Public members

        /// <summary>Method to deserialize a PHY Parameters message.</summary>
        /// <param name="dataArray">Byte array containing a serial stream of bytes.</param>
        /// <param name="offset">Offset to the starting position of this message within the byte array.</param>
        /// <returns>Offset to the last byte of the message in the byte array.</returns>
        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                // ReadHeader sets MessageBodyLength from the received header, and the tone mask
                // size is inferred from it, so the header must be read before any body field.
                offset = ReadHeader(dataArray, offset);

                // The body length selects the tone mask width; each mask adds its length twice.
                // For example 50 + subbands means two 12-byte masks, 54 two 14-byte masks and 46
                // two 10-byte masks. Any other length is rejected before a single body byte is
                // read.
                if (MessageBodyLength == (50 + subbands.Length))
                {
                    tX_ToneMask = new ToneMask(12);
                    rX_ToneMask = new ToneMask(12);
                }
                else if (MessageBodyLength == (54 + subbands.Length))
                {
                    tX_ToneMask = new ToneMask(14);
                    rX_ToneMask = new ToneMask(14);
                }
                else if (MessageBodyLength == (46 + subbands.Length))
                {
                    tX_ToneMask = new ToneMask(10);
                    rX_ToneMask = new ToneMask(10);
                }
                else
                    throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength);


                // All multi-byte fields are read with BitConverter, which follows the host byte
                // order; on the usual little-endian host that is least significant byte first.
                Flags = (PHY_Flags)BitConverter.ToUInt16(dataArray, offset);
                offset += 2;

                Modulation = (ModulationType)BitConverter.ToUInt16(dataArray, offset);
                offset += 2;

                TransmitLevel = (TransmitLevelDB)BitConverter.ToUInt16(dataArray, offset);
                offset += 2;

                PPDU_Length = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;

                Inter_PPDU_Time = BitConverter.ToUInt32(dataArray, offset);
                offset += 4;

                Number_Of_PPDU = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;

                // On the wire the static pattern precedes the data pattern, the reverse of how the
                // properties and ToString list them.
                staticPatternTX = dataArray[offset++];
                dataPatternTX = dataArray[offset++];

                // ToneMask.ReadMessage returns the advanced offset, so each mask consumes exactly
                // the length chosen above.
                offset = tX_ToneMask.ReadMessage(dataArray, offset);

                GainValue = (RX_GAIN)BitConverter.ToUInt16(dataArray, offset);
                offset += 2;

                staticPatternRX = dataArray[offset++];
                dataPatternRX = dataArray[offset++];

                AGC_Min = BitConverter.ToUInt16(dataArray, offset);
                offset += sizeof(UInt16);

                AGC_Max = BitConverter.ToUInt16(dataArray, offset);
                offset += sizeof(UInt16);

                AGC_Step = BitConverter.ToUInt16(dataArray, offset);
                offset += sizeof(UInt16);

                offset = rX_ToneMask.ReadMessage(dataArray, offset);
                offset = subbands.ReadMessage(dataArray, offset);
            }
            catch (InvalidMessageException ime)
            {
                // The offset is advanced here only as a local value; it does not reach the caller
                // because the exception is rethrown.
                offset += MessageBodyLength;
                throw ime;
            }
            catch (Exception ex)
            {
                offset += MessageBodyLength;
                // Any lower-level failure, such as reading past the end of the buffer, is reported
                // to callers as InvalidMessageException.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength, ex);
            }
            return offset;
        }

        /// <summary>Serializes a PHY_Parameters message.</summary>
        /// <param name="dataStream">MemoryStream where the message is to be serialized to.</param>
        /// <returns>Length of the serialized message = Header length + Body length.</returns>
        public override Int32 MakeMessage(MemoryStream dataStream)
        {
            // The length is recomputed from the current mask and subband sizes so the header
            // written next matches whatever masks were assigned through the properties.
            MessageBodyLength = 26 + subbands.Length + tX_ToneMask.Length + rX_ToneMask.Length;

            // The header is written outside the try block, so a header failure surfaces as its
            // original exception type.
            MakeHeader(dataStream);

            try
            {
                // Write order must mirror ReadMessage exactly, including static pattern before
                // data pattern.
                dataStream.Write(BitConverter.GetBytes((ushort)flags), 0, 2);
                dataStream.Write(BitConverter.GetBytes((ushort)Modulation), 0, 2);
                dataStream.Write(BitConverter.GetBytes((ushort)TransmitLevel), 0, 2);
                dataStream.Write(BitConverter.GetBytes(PPDU_Length), 0, 2);
                dataStream.Write(BitConverter.GetBytes(Inter_PPDU_Time), 0, 4);
                dataStream.Write(BitConverter.GetBytes(Number_Of_PPDU), 0, 2);

                dataStream.WriteByte(staticPatternTX);
                dataStream.WriteByte(dataPatternTX);

                tX_ToneMask.MakeMessage(dataStream);

                dataStream.Write(BitConverter.GetBytes((ushort)GainValue), 0, 2);

                dataStream.WriteByte(staticPatternRX);
                dataStream.WriteByte(dataPatternRX);

                dataStream.Write(BitConverter.GetBytes(AGC_Min), 0, 2);
                dataStream.Write(BitConverter.GetBytes(AGC_Max), 0, 2);
                dataStream.Write(BitConverter.GetBytes(AGC_Step), 0, 2);

                rX_ToneMask.MakeMessage(dataStream);
                
                subbands.MakeMessage(dataStream);
            }
            catch (Exception ex)
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength, ex);
            }

            // Returns the header-plus-body length implied by MessageBodyLength, not a count of the
            // bytes actually written.
            return TotalMessageLength;
        }

        /// <summary>Override that returns a String with this objects properties.</summary>
        /// <returns>String with this PHY_Parameters objects property values.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("PHY Parameters.Response:\r");
            sb.AppendFormat("     Flags:\t\t\t{0}\r", PhyFlags.ToString((ushort)flags));

            // The same 16-bit modulation value is decoded through a different enum for G3 devices
            // so the printed name matches that protocol.
            if (BaseMessage.PLC_Type == DeviceType.G3)
            {
                int modval=(int)Modulation;
                G3_ModulationType gmt=(G3_ModulationType) modval;
                sb.AppendFormat("     Modulation:\t\t{0}\r", Print.Enum(gmt));
            }
            else
                sb.AppendFormat("     Modulation:\t\t{0}\r", Print.Enum(Modulation));

            sb.AppendFormat("     Transmit Level:\t\t{0}\r", Print.Enum(TransmitLevel));
            sb.AppendFormat("     PPDU Length:\t\t{0}\r", PPDU_Length);
            sb.AppendFormat("     Inter PPDU Time:\t{0}\r", Inter_PPDU_Time);
            sb.AppendFormat("     Number of PPDU:\t{0}\r", Number_Of_PPDU);
            sb.AppendFormat("     Data Pattern TX:\t0x{0:X2}\r", DataPatternTX);
            sb.AppendFormat("     Static Pattern TX:\t0x{0:X2}\r", StaticPatternTX);
            sb.AppendFormat("     TX Tone Mask:\t\t{0}\r", TX_ToneMask.ToString());
            sb.AppendFormat("     Gain Value:\t\t{0}\r", Print.Enum(GainValue));
            sb.AppendFormat("     Data Pattern RX:\t0x{0:X2}\r", DataPatternRX);
            sb.AppendFormat("     Static Pattern RX:\t0x{0:X2}\r", StaticPatternRX);
            sb.AppendFormat("     AGC Min:\t\t{0}\r", AGC_Min);
            sb.AppendFormat("     AGC Max:\t\t{0}\r", AGC_Max);
            sb.AppendFormat("     AGC Steps:\t\t{0}\r", AGC_Step);
            sb.AppendFormat("     RX Tone Mask:\t\t{0}\r", RX_ToneMask.ToString());
            sb.AppendFormat("     Sub-Bands:\t\t{0}", subbands.ToString());

            return sb.ToString();
        }

        #endregion

        #region Message properties

        /// <summary>Enumeration with features as bit flags.</summary>
        [MessageData(MultipleSelect = true)]
        public PHY_Flags Flags
        {
            get { return flags; }
            set { flags = value; }
        }

        /// <summary>TX Modulation Type</summary>
        [MessageData]
        public ModulationType Modulation
        {
            get { return modulation; }
            set { modulation = value; }
        }

        /// <summary>Transmit Level setting.  Close to minimum value is recommended for overhead purposes.</summary>
        [MessageData]
        public TransmitLevelDB TransmitLevel
        {
            get { return transmitLevel; }
            set { transmitLevel = value; }
        }

        /// <summary>Length of the bottom layers PDU (MAC sized packet).</summary>
        [MessageData]
        public UInt16 PPDU_Length
        {
            get { return pPDU_Length; }
            set { pPDU_Length = value; }
        }

        /// <summary>Required inter-PPDU in microseconds between PPDU packets.</summary>
        [MessageData]
        public UInt32 Inter_PPDU_Time
        {
            get { return inter_PPDU_Time; }
            set { inter_PPDU_Time = value; }
        }

        /// <summary>Number of PPDU packets requested to be transmitted.  If zero a null frame (TMRV Frame) with inter-PPDU preamble is sent.</summary>
        [MessageData]
        public UInt16 Number_Of_PPDU
        {
            get { return number_Of_PPDU; }
            set { number_Of_PPDU = value; }
        }

        /// <summary>Data pattern to use when AutoMode is off.</summary>
        [MessageData]
        public Byte DataPatternTX
        {
            get { return dataPatternTX; }
            set { dataPatternTX = value; }
        }

        /// <summary>Static Pattern.</summary>
        [MessageData]
        public Byte StaticPatternTX
        {
            get { return staticPatternTX; }
            set { staticPatternTX = value; }
        }

        /// <summary>Tone mask to include each byte.</summary>
        [MessageData]
        public ToneMask TX_ToneMask
        {
            get { return tX_ToneMask; }
            set { tX_ToneMask = value; }
        }

        /// <summary>The amount of the analog gain for this receiving device reduced from its max, for transmission from this device to a MAX gain device.</summary>
        [MessageData]
        public RX_GAIN GainValue
        {
            get { return gainValue; }
            set { gainValue = value; }
        }

        /// <summary>Data Pattern for RX.</summary>
        [MessageData]
        public Byte DataPatternRX
        {
            get { return dataPatternRX; }
            set { dataPatternRX = value; }
        }


        /// <summary>Static Pattern for RX.</summary>
        [MessageData]
        public Byte StaticPatternRX
        {
            get { return staticPatternRX; }
            set { staticPatternRX = value; }
        }

        /// <summary>AGC Min.</summary>
        [MessageData]
        public UInt16 AGC_Min
        {
            get { return aGC_Min; }
            set { aGC_Min = value; }
        }

        /// <summary>AGC Max.</summary>
        [MessageData]
        public UInt16 AGC_Max
        {
            get { return aGC_Max; }
            set { aGC_Max = value; }
        }

        /// <summary>AGC Step.</summary>
        [MessageData]
        public UInt16 AGC_Step
        {
            get { return aGC_Step; }
            set { aGC_Step = value; }
        }

        /// <summary>Tone mask to include each byte.</summary>
        [MessageData]
        public ToneMask RX_ToneMask
        {
            get { return rX_ToneMask; }
            set { rX_ToneMask = value; }
        }

        /// <summary>Required number of bytes used in the notching filter.</summary>
        [MessageData]
        public Subbands Subbands
        {
            get { return subbands; }
            set { subbands = value; }
        }


        /// <summary>Use FEC when transmitting PPDU data.
        /// <para>Required as an input to FEC messages.</para></summary>
        public bool FEC
        {
            // This and the boolean properties below are views over single bits of Flags; setting
            // one leaves every other bit unchanged.
            get { return (flags & PHY_Flags.FEC_ON) == PHY_Flags.FEC_ON; }
            set
            {
                if (value)
                    Flags = Flags | PHY_Flags.FEC_ON;
                else
                    Flags = Flags & ~PHY_Flags.FEC_ON;
            }
        }

        /// <summary>Enable ROBO Mode on Transmit packets only 
        /// <para>if the PHY Mode is not already in ROBO mode.</para></summary>
        public bool TX_ROBO_Mode
        {
            get { return (flags & PHY_Flags.TX_ROBO_Mode) == PHY_Flags.TX_ROBO_Mode; }
            set
            {
                if (value)
                    Flags = Flags | PHY_Flags.TX_ROBO_Mode;
                else
                    Flags = Flags & ~PHY_Flags.TX_ROBO_Mode;
            }
        }

        /// <summary>Enable ROBO Mode on Receive packets only 
        /// <para>if the PHY Mode is not already in ROBO mode.</para></summary>
        public bool RX_ROBO_Mode
        {
            get { return (flags & PHY_Flags.RX_ROBO_Mode) == PHY_Flags.RX_ROBO_Mode; }
            set
            {
                if (value)
                    Flags = Flags | PHY_Flags.RX_ROBO_Mode;
                else
                    Flags = Flags & ~PHY_Flags.RX_ROBO_Mode;
            }
        }

        /// <summary>Use the TMRV Preamble (switches G3 Preamble).</summary>
        public bool PRM
        {
            get { return (flags & PHY_Flags.PRM_OR_TMR) == PHY_Flags.PRM_OR_TMR; }
            set
            {
                if (value)
                    Flags = Flags | PHY_Flags.PRM_OR_TMR;
                else
                    Flags = Flags & ~PHY_Flags.PRM_OR_TMR;
            }
        }

        /// <summary>Enable AGC.</summary>
        public bool AGC
        {
            get { return (flags & PHY_Flags.AGC_ON) == PHY_Flags.AGC_ON; }
            set
            {
                if (value)
                    Flags = Flags | PHY_Flags.AGC_ON;
                else
                    Flags = Flags & ~PHY_Flags.AGC_ON;
            }
        }
                
        #endregion
    
        #region iMessageFactory Members

        /// <summary>Creates a new instance of PHY_Parameters and loads it with the appropriate data.</summary>
        /// <param name="serialData">Byte array containing a serial stream of bytes.</param>
        /// <param name="offset">Offset to the starting position of this message within the byte array.</param>
        /// <returns>Reference to a new instance of PHY_Parameters.</returns>
        public iBaseMessage CreateMessage(Byte[] serialData, Int32 offset)
        {
            PLC_MessageHeader header = new PLC_MessageHeader(serialData, offset);
            iBaseMessage bm = null;
            // Reports from the device become PHY_Parameters; anything else sharing this id is
            // treated as the host request.
            if (header.Origin == Origin.Device)
            {
                bm = new PHY_Parameters(serialData, offset);
            }
            else
            {
                bm = new Request_PHY_Parameters(serialData, offset);
            }
            return bm;
        }

        /// <summary>Registers PHY_Parameters with the Message Factory.</summary>
        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Register the PHY_Parameters Message
            UInt64 phyParamId = Id * 0x100000000UL;

            return new KeyValuePair<UInt64, iMessageFactory>[] 
                {
                    new KeyValuePair<UInt64, iMessageFactory>(phyParamId, this)                
                };
        }

        #endregion
    }
}
