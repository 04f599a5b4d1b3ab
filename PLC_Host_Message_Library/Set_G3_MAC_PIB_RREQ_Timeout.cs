/*
 * Sets one G3 MAC PIB attribute, chosen by G3_MAC_PIB.ADP_RREQ_Retries_Wait.ID, through a TLV that
 * holds a 2-byte value. On read, the base class parses the TLV and this class converts its value
 * bytes into Timeout. MakeMessage rebuilds the TLV from Timeout and lets the TLV write itself to
 * the stream.
 */
using System;
using System.IO;
using System.Text;
using PLC_Attributes;
using ApplicationSuiteLibrary;


namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Device", new string[] { "G3", "P1901.2" })]
    [MiddleWareAttribute(
        MessageType.Set,
        4111,
        new MiddlewareDevices[] { 
            MiddlewareDevices.EVLKSerialDevice, 
            MiddlewareDevices.SerialDevice }
    )]
    public class Set_G3_MAC_PIB_RREQ_Timeout : Set_G3_MAC_PIB
    {
        #region Fields

        // The field is a uint, but only 16 bits travel in the TLV, so 70000 would be sent as 4464.
        private uint timeOut;

        #endregion Fields

        #region Properties

        [MessageData()]
        public uint Timeout
        {
            get { return timeOut; }
            set { timeOut = value; }
        }

        #endregion Properties

        #region Constructors

        public Set_G3_MAC_PIB_RREQ_Timeout()
        {

            G3_MAC_TLV = new G3_MAC_PIB_TLV();
            G3_MAC_TLV.PIB = G3_MAC_PIB.ADP_RREQ_Retries_Wait.ID;
            G3_MAC_TLV.Length = 2;
            G3_MAC_TLV.Value = new byte[2];

        }

        // Unlike the default constructor, this one does not preset the TLV; ReadMessage uses
        // whatever G3_MAC_TLV holds after the base parse.
        public Set_G3_MAC_PIB_RREQ_Timeout(byte[] serialData, int offset)
        {
            this.ReadMessage(serialData, offset);
        }

        #endregion Constructors

        #region public methods

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);

            // Requires Value to be a byte array of at least two bytes; only the first two are
            // decoded, in host byte order.
            Timeout = BitConverter.ToUInt16((byte[])G3_MAC_TLV.Value, 0);

            return offset;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append("Set G3 MAC PIB RREQ Retry Timeout.Reply:\r");
            builder.AppendFormat("     PIB Id:\t\t0x{0:X8}\r", this.G3_MAC_TLV.PIB);
            builder.AppendFormat("     Time Out:\t{0}", Timeout);

            return builder.ToString();
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // The stream length is recorded before writing, so the return value is the number of
            // bytes the TLV appended.
            int length = (int)messageStream.Length;

            try
            {
                // The PIB id and length are reset on each call, so even an instance filled from
                // other received data still sends this attribute with a 2-byte value.
                this.G3_MAC_TLV.PIB = G3_MAC_PIB.ADP_RREQ_Retries_Wait.ID;
                this.G3_MAC_TLV.Length = 2;
                this.G3_MAC_TLV.Value = new byte[2];

                // Only the low 16 bits are written, matching the declared Length of 2.
                G3_MAC_TLV.Value = BitConverter.GetBytes((ushort)Timeout);
                this.G3_MAC_TLV.MakeMessage(messageStream);
            }
            catch
            {
                // Any failure is replaced by an InvalidMessageException carrying the Id and body
                // length, with no inner exception.
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
            }

            return (int)messageStream.Length - length;
        }

        #endregion public methods

    }
}
