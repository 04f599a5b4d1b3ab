/*
 * Holds a request that sets G3 and P1901.2 PHY receive-test parameters: a test-mode flag and two
 * pattern bytes that follow the part handled by the Set_Information base. ReadMessage and
 * MakeMessage lay out this class's fields in one order: a 2-byte mode word, then the static
 * pattern byte, then the data pattern byte. Each method deals with the base part first and then
 * its own fields. ToString prints the three values after the base text.
 */
using System;
using System.Text;
using System.IO;

using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;


namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Host", "G3","P1901.2")]
    [MiddleWareAttribute(PLC_Attributes.MessageType.Request, 0x101F, MiddlewareDevices.Device_1004, MiddlewareDevices.Device_1005, MiddlewareDevices.Device_1007, MiddlewareDevices.Device_1008)]
    public class Set_G3_PHY_RX_Test_Parameters : Set_Information
    {
        private TestMode _testMode;
        [MessageData]
        public TestMode TestMode
        {
            get { return _testMode; }
            set { _testMode = value; }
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


        public Set_G3_PHY_RX_Test_Parameters()
        {
            // Body length 12 with a 4-byte information part: a 2-byte mode word, then one
            // static-pattern byte and one data-pattern byte.
            MessageBodyLength = 12;
            InformationLength = 4;
            Type = Set_Info_TLV_Id.G3_PHY_RX_Test;
        }

        /// <summary>
        /// Chaining to the default constructor sets the lengths and Type before ReadMessage decodes
        /// the bytes.
        /// </summary>
        public Set_G3_PHY_RX_Test_Parameters(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                // The base part is consumed first, and its returned offset is where the mode word
                // starts.
                offset = base.ReadMessage(serialData, offset);
                // The mode word is read in host byte order by BitConverter. Only bit 0 is used:
                // set means Active.
                UInt16 buf = BitConverter.ToUInt16(serialData, offset);
                offset += 2;
                // Inactive is set before the bit test so that a reused object does not keep an
                // earlier Active; for example, word 0x0003 gives Active and 0x0002 gives Inactive.
                TestMode = TestMode.Inactive;
                if ((buf & 0x0001)==0x0001)
                {
                    TestMode = TestMode.Active;
                }
                // Wire order is static pattern, then data pattern. MakeMessage writes them in the
                // same order.
                StaticPattern = serialData[offset++];
                DataPattern = serialData[offset++];
            }
            catch (InvalidMessageException ex)
            {
                // Rethrown here so that the general handler below does not wrap it a second time.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, such as a buffer too short for the mode word or a pattern
                // byte, is reported as an InvalidMessageException carrying the id and body length.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + this.MessageBodyLength.ToString(), ex);
            }

            // The offset now lies four bytes past where the base part ended.
            return offset;
        }

        public override string ToString()
        {
            StringBuilder buf = new StringBuilder();
            buf.Append(base.ToString());
            buf.AppendFormat("\r     Test Mode:\t\t{0}\r", Print.Enum(this.TestMode));

            // Data pattern values 2 to 7 are printed by name; any other value is printed in hex.
            string text = string.Format("0x{0:X2}", this.DataPattern);
            if (this.DataPattern == 2)
            {
                text = "Ramp";
            }
            else if (this.DataPattern == 3)
            {
                text = "IOT TC1";
            }
            else if (this.DataPattern == 4)
            {
                text = "IOT TC2";
            }
            else if (this.DataPattern == 5)
            {
                text = "IOT TC3";
            }
            else if (this.DataPattern == 6)
            {
                text = "IOT TC4";
            }
            else if (this.DataPattern == 7)
            {
                text = "IOT TC5";
            }
            buf.AppendFormat("     Data Pattern: \t\t{0}\r", text);

            buf.AppendFormat("     Static Pattern: \t\t0x{0:X2}", this.StaticPattern);

            return buf.ToString();
        }


        /// <summary>
        /// Returns only the bytes this call added to the message stream, measured from its length
        /// on entry.
        /// </summary>
        public override int MakeMessage(System.IO.MemoryStream headerMemoryStream, System.IO.MemoryStream messageMemoryStream)
        {
            int posBegin = (int)messageMemoryStream.Length;
            // The base part is written first; its return value is not needed because the length is
            // taken from the stream.
            base.MakeMessage(headerMemoryStream, messageMemoryStream);

            UInt16 var = 0;
            if (TestMode == TestMode.Active)
            {
                var |= 0x0001;
            }
            // GetBytes uses host byte order, the same as ToUInt16 in ReadMessage; Active gives
            // bytes 01 00 on a little-endian host.
            byte[] buf = BitConverter.GetBytes(var);
            messageMemoryStream.Write(buf, 0, buf.Length);

            messageMemoryStream.WriteByte(StaticPattern);
            messageMemoryStream.WriteByte(DataPattern);

            // For example, if the stream holds 10 bytes on entry and the base adds 6, it ends at
            // 20, so 10 is returned.
            int length = (int)messageMemoryStream.Length - posBegin;

            return length;
        }

    }
}
