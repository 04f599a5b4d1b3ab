/*
 * Carries the G3 PHY receive-test settings returned by a Get Info response: a mode word whose bit
 * 0 selects CORE_STATIC, then a static pattern byte and a data pattern byte. The constructor gives
 * the Get_Info_Response base the body length, TLV length and TLV type. ReadMessage and MakeMessage
 * each let the base handle its part of the stream before handling these 4 bytes in the same order.
 * ToString adds readable names for known data patterns.
 */
using System;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// MAC_62: Get Info - G3 PHY Rx Test Parameters
    /// </summary>
    [MessageAttribute("PLC", "Device", new string[] { "G3", "P1901.2" })]
	public class Get_G3_PHY_RX_Test_Parameters : Get_Info_Response
	{
        /// <summary>
        /// Test mode
        /// </summary>
        TestMode testMode;
        /// <summary>
        /// Test data pattern
        /// </summary>
        byte dataPattern;
        /// <summary>
        /// Static core pattern
        /// </summary>
        byte staticPattern;
        /// <summary>
        /// Test mode (DATA_PATTERN or CORE_STATIC)
        /// </summary>
        [MessageDataAttribute()]
        public TestMode TestMode
        {
            get { return testMode; }
            set { testMode = value; }
        }

        /// <summary>
        /// Pattern data to be received (for DATA_PATTERN mode)
        /// </summary>
        [MessageDataAttribute()]
        public byte DataPattern
        {
            get { return dataPattern; }
            set { dataPattern = value; }
        }

        /// <summary>
        /// Static pattern to be received (for CORE_STATIC mode)
        /// </summary>
        [MessageDataAttribute()]
        public byte StaticPattern
        {
            get { return staticPattern; }
            set { staticPattern = value; }
        }

		public Get_G3_PHY_RX_Test_Parameters()
		{
            // TLV_Length 4 covers the 2-byte mode word plus the two pattern bytes that follow the
            // base part.
            base.MessageBodyLength = 12;
            TLV_Length = 4;
            Type = Get_Info_TLV_Id.G3_PHY_RX_Test;

        }

        public Get_G3_PHY_RX_Test_Parameters(Byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                // The base call consumes the Get Info and TLV headers and returns where the 4
                // payload bytes start.
                offset = base.ReadMessage(serialData, offset);
                UInt32 i = BitConverter.ToUInt16(serialData, offset);
                offset += 2;
                // Only bit 0 is examined: set gives CORE_STATIC, clear leaves the enum's zero
                // value, and all other bits are discarded.
                TestMode = default(TestMode);
                if ((i & 0x01) == 1)
                    TestMode = TestMode.CORE_STATIC;
                // The static pattern comes before the data pattern on the wire, the reverse of the
                // property order.
                StaticPattern = serialData[offset++];
                DataPattern = serialData[offset++];
            }
            catch (InvalidMessageException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                // Errors such as a buffer too short for BitConverter are wrapped with the message
                // id and body length, keeping the original as the inner exception. An
                // InvalidMessageException from the base goes to the first handler instead.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + base.MessageBodyLength, e);
            }
            return offset;
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Header:
            sb.Append(base.ToString());
            sb.AppendFormat("     Test Mode:\t{0}\r", Print.Enum(TestMode));
            String Pattern = string.Format("0x{0:X2}", DataPattern);
            // Data patterns 2 to 7 get a name. Any other value, such as 1, is shown in hex as
            // 0x01.
            if (DataPattern == 2)
                Pattern = "Ramp";
            else if (DataPattern == 3)
                Pattern = "IOT TC1";
            else if (DataPattern == 4)
                Pattern = "IOT TC2";
            else if (DataPattern == 5)
                Pattern = "IOT TC3";
            else if (DataPattern == 6)
                Pattern = "IOT TC4";
            else if (DataPattern == 7)
                Pattern = "IOT TC5";
            sb.AppendFormat("     Data Pattern:\t{0}\r", Pattern);
			sb.AppendFormat("     Static Pattern:\t0x{0:X2}\r", StaticPattern);
			return sb.ToString(); 
        }

        public override int MakeMessage(MemoryStream headerMemoryStream, MemoryStream messageMemoryStream)
		{
            int oldSize = (int)messageMemoryStream.Length;
            // The base part is written first. Because oldSize is taken before it, its bytes are
            // included in the returned count.
            base.MakeMessage(headerMemoryStream, messageMemoryStream);
			UInt32 i = 0;
			if (TestMode == TestMode.CORE_STATIC)
				i |= 0x01;
			// Only bit 0 is ever set. Only the first 2 of the 4 bytes from GetBytes are written,
			// which hold the low half on little-endian machines.
			messageMemoryStream.Write(BitConverter.GetBytes(i), 0, 2);
			messageMemoryStream.WriteByte(StaticPattern);
            messageMemoryStream.WriteByte(DataPattern);
			
            oldSize = (int) messageMemoryStream.Length - oldSize;
            return oldSize;
		}

    }
}
