/*
 * Holds PHY transmit test settings carried in a Get_Info response TLV and converts them to and
 * from a 16-byte layout: a flag word, four 16-bit values, a static pattern byte, a data pattern
 * byte and a 32-bit tone map. ReadMessage lets the base read its part first, then unpacks the flag
 * bits into TestMode and four booleans. MakeMessage packs the fields back into the same bit
 * positions and byte order, so any change to one method must be matched in the other. Read
 * failures other than InvalidMessageException are wrapped in one that carries the Id and body
 * length.
 */
using System;
using System.IO;
using System.Text;
using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Device", new string[] { "G3", "P1901.2" })]
    public class Get_G3_PHY_TX_Test_Parameters : Get_Info_Response
    {
        #region Fields

        // Only PHY_TX is encoded, as bit 0 of the flag word; any other TestMode value is sent as
        // bit 0 clear and read back as Default.
        private TestMode testMode;
        private bool doSweepMCS;
        private bool doSweepPPDU;
        private bool doContinuous;
        private bool zeroCrossingEnabled;
        private ushort zeroCrossingDelay;
        private ushort ppduLength;
        private ushort ppduCount;
        private ushort interPPDUtime;
        private byte dataPattern;
        private byte staticPattern;
        private uint toneMap;

        #endregion Fields

        #region Properties

        [MessageData()]
        public TestMode TestMode
        {
            get { return testMode; }
            set { testMode = value; }
        }

        [MessageData()]
        public bool Sweep_MCS
        {
            get { return doSweepMCS; }
            set { doSweepMCS = value; }
        }

        [MessageData()]
        public bool Sweep_PPDU
        {
            get { return doSweepPPDU; }
            set { doSweepPPDU = value; }
        }

        [MessageData()]
        public bool Continuous
        {
            get { return doContinuous; }
            set { doContinuous = value; }
        }

        [MessageData()]
        public bool ZeroCrossingEnabled
        {
            get { return zeroCrossingEnabled; }
            set { zeroCrossingEnabled = value; }
        }

        [MessageData()]
        public ushort ZeroCrossingDelay
        {
            get { return zeroCrossingDelay; }
            set { zeroCrossingDelay = value; }
        }

        [MessageData()]
        public ushort PPDU_Length
        {
            get { return ppduLength; }
            set { ppduLength = value; }
        }

        [MessageData()]
        public ushort Number_PPDU
        {
            get { return ppduCount; }
            set { ppduCount = value; }
        }

        [MessageData]
        public ushort Inter_PPDU_Time
        {
            get { return interPPDUtime; }
            set { interPPDUtime = value; }
        }

        [MessageData()]
        public byte DataPattern
        {
            get { return dataPattern; }
            set { dataPattern = value; }
        }

        [MessageData()]
        public byte StaticPattern
        {
            get { return staticPattern; }
            set { staticPattern = value; }
        }

        [MessageData()]
        public uint ToneMap
        {
            get { return toneMap; }
            set { toneMap = value; }
        }

        #endregion Properties

        #region Constructors

        public Get_G3_PHY_TX_Test_Parameters()
        {
            // TLV_Length 16 equals the payload this class reads and writes: five 16-bit values (10
            // bytes), two single bytes and a 4-byte tone map.
            MessageBodyLength = 24;
            TLV_Length = 16;

            // The TLV type identifies this payload as the PHY TX test parameters.
            this.Type = Get_Info_TLV_Id.G3_PHY_TX_Test;

        }

        // Chaining to this() sets the lengths and Type before parsing, so the error text in
        // ReadMessage reports MessageBodyLength as 24.
        public Get_G3_PHY_TX_Test_Parameters(byte[] serialData, int offset)
            : this()
        {
            this.ReadMessage(serialData, offset);
        }

        #endregion Constructors

        #region public methods

        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                // The base consumes its own bytes and returns the offset of the flag word.
                offset = base.ReadMessage(serialData, offset);

                // Flag bits: 0x01 PHY_TX mode, 0x02 sweep MCS, 0x04 sweep PPDU, 0x08 continuous,
                // 0x10 zero crossing; higher bits are ignored. For example, 0x0019 gives PHY_TX
                // with continuous and zero crossing enabled and both sweeps off.
                ushort tsData = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                // TestMode is reset first so that a clear bit 0 yields Default rather than a value
                // left over from an earlier read.
                this.TestMode = TestMode.Default;

                if ((tsData & 0x0001) == 0x0001)
                {
                    this.TestMode = TestMode.PHY_TX;
                }

                this.Sweep_MCS = ((tsData & 0x0002) == 0x0002);
                this.Sweep_PPDU = ((tsData & 0x0004) == 0x0004);
                this.Continuous = ((tsData & 0x0008) == 0x0008);
                this.ZeroCrossingEnabled = ((tsData & 0x0010) == 0x0010);

                this.ZeroCrossingDelay = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                this.PPDU_Length = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                this.Number_PPDU = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                this.Inter_PPDU_Time = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                // On the wire the static pattern comes before the data pattern; MakeMessage keeps
                // the same order.
                this.StaticPattern = serialData[offset++];

                this.DataPattern = serialData[offset++];

                this.ToneMap = BitConverter.ToUInt32(serialData, offset);
                offset += 4;
            }
            catch (InvalidMessageException ex)
            {
                // An InvalidMessageException from the base passes through as-is, so it is not
                // wrapped a second time by the general handler below.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a buffer too short for BitConverter or the byte
                // index, becomes an InvalidMessageException that keeps the original as its inner
                // exception.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id)
                    + " - Len= " + MessageBodyLength.ToString(), ex);
            }
            // The offset now points 16 bytes past the flag word, where the caller can continue
            // reading.
            return offset;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // The base's text comes first and each field follows on its own line.
            builder.Append(base.ToString());

            builder.AppendFormat("     Test Mode:\t\t{0}\r", Print.Enum(TestMode));
            builder.AppendFormat("     Sweep MCS:\t\t{0}\r", Sweep_MCS);
            builder.AppendFormat("     Sweep PPDU Length:\t{0}\r", Sweep_PPDU);
            builder.AppendFormat("     Continuous:\t\t{0}\r", Continuous);
            builder.AppendFormat("     Zero Crossing Enabled:\t{0}\r", ZeroCrossingEnabled);
            builder.AppendFormat("     Zero Crossing Delay\t{0}\r", ZeroCrossingDelay);
            builder.AppendFormat("     PPDU Length:\t\t{0}\r", PPDU_Length);
            builder.AppendFormat("     Number of PPDU:\t{0}\r", Number_PPDU);
            builder.AppendFormat("     Inter PPDU Time:\t{0}\r", Inter_PPDU_Time);


            // Codes 0x02 to 0x07 are shown by name; every other value falls back to two hex
            // digits, so 0x01 prints as "0x01".
            string dataPatternText = String.Format("0x{0:X2}", DataPattern);

            if (this.DataPattern == 0x02)
            {
                dataPatternText = "Ramp";
            }
            else if (this.DataPattern == 0x03)
            {
                dataPatternText = "IOT TC1";
            }
            else if (this.DataPattern == 0x04)
            {
                dataPatternText = "IOT TC2";
            }
            else if (this.DataPattern == 0x05)
            {
                dataPatternText = "IOT TC3";
            }
            else if (this.DataPattern == 0x06)
            {
                dataPatternText = "IOT TC4";
            }
            else if (this.DataPattern == 0x07)
            {
                dataPatternText = "IOT TC5";
            }

            builder.AppendFormat("     Data Pattern:\t\t{0}\r", dataPatternText);
            builder.AppendFormat("     Static Pattern:\t\t0x{0:X2}\r", StaticPattern);
            builder.AppendFormat("     Tone Map:\t\t0x{0:X8}\r", ToneMap);

            return builder.ToString();
        }

        public override int MakeMessage(MemoryStream headerMemoryStream, MemoryStream messageMemoryStream)
        {
            // The stream length is taken before the base writes, so the returned size counts the
            // base's bytes as well as the 16 payload bytes.
            int startLength = (int)messageMemoryStream.Length;
            base.MakeMessage(headerMemoryStream, messageMemoryStream);

            ushort tempShort = 0;

            // The flags are rebuilt from zero, so bits 5 to 15 are always sent clear.
            if (TestMode == TestMode.PHY_TX)
            {
                tempShort |= 0x0001;
            }

            if (Sweep_MCS)
            {
                tempShort |= 0x0002;
            }

            if (Sweep_PPDU)
            {
                tempShort |= 0x0004;
            }

            if (Continuous)
            {
                tempShort |= 0x0008;
            }

            if (ZeroCrossingEnabled)
            {
                tempShort |= 0x0010;
            }


            // The fields are written in the order ReadMessage reads them: flags, delay, PPDU
            // length, PPDU count, inter-PPDU time, static pattern, data pattern, tone map.
            messageMemoryStream.Write(BitConverter.GetBytes(tempShort), 0, 2);
            messageMemoryStream.Write(BitConverter.GetBytes(ZeroCrossingDelay), 0, 2);
            messageMemoryStream.Write(BitConverter.GetBytes(PPDU_Length), 0, 2);
            messageMemoryStream.Write(BitConverter.GetBytes(Number_PPDU), 0, 2);
            messageMemoryStream.Write(BitConverter.GetBytes(Inter_PPDU_Time), 0, 2);
            messageMemoryStream.WriteByte(StaticPattern);
            messageMemoryStream.WriteByte(DataPattern);
            messageMemoryStream.Write(BitConverter.GetBytes(ToneMap), 0, 4);

            // This is everything the call appended to messageMemoryStream, including the base
            // part.
            int messageSize = (int)messageMemoryStream.Length - startLength;
            return messageSize;
        }

        #endregion public methods
    }
}
