using System ;
using System.Text ;
using System.IO;

using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Data_Transfer, Push data to a BPL
    /// </summary>
    [PLC_Attributes.Message("PLC", "Host", new string[] { "FLEX LITE" })]
    public class Data_Transfer_LITE : HostBaseMessage
    {
        // class constructors, field intializations
        //#### Parameters
        [PLC_Attributes.MessageData]
        public PRIME_PushMode Mode
        {
            set { this.mode = value; }
            get { return this.mode; }
        }
        public static ushort AddressLength = 0;
        public static ushort AddressOffset = 0 ;
        [PLC_Attributes.MessageData]
        public ByteArray Data
        {
            set { this.data = value; }
            get { return this.data; }
        }
        //#### Constructors
        /// <summary>
        /// Constructor: initializes header
        /// </summary>
        public Data_Transfer_LITE()
            : base()
        {
            // Overides base constructor
            this.Id = 0u;
            this.Origin = Origin.BPL;
            this.Reply = Reply.Request;
            this.MessageBodyLength = 0;
            // AddressLength and AddressOffset are static and shared by every instance. Only the
            // first construction that finds them at 0 sets them to 1 and 24, so nonzero values set
            // elsewhere are kept.
            if (AddressLength == 0)
            {
                AddressLength = 1;
                AddressOffset = 24;
            }
        }

        /// <summary>
        /// Constructor: initializes header; reads a data stream to the message fields as appropriate
        /// (throws tranmission exception otherwise)
        /// <param name="serialData">
        /// byte[] : pointer to buffer where the serial data resides
        /// </param>
        /// <param name="offset">
        /// int : offset of buffer to start reading data from
        /// </param>
        /// </summary>
        public Data_Transfer_LITE( byte[] serialData, int offset )
            : this()
        {
            // Overides base constructor

            // read body of message
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Read a data stream to the message fields as appropriate
        /// </summary>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                // read message header (static fields and body length) first
                offset = base.ReadMessage(serialData, offset);

                //#### read message variables here!
                Mode = (PRIME_PushMode)BitConverter.ToUInt16(serialData, offset); offset += sizeof(UInt16);
                // Payload length is what the body length leaves after the 2-byte mode and a
                // further 4 bytes it also counts, so a body of 10 gives 10 - 4 - 2 = 4 data bytes.
                // A body under 6 bytes gives a negative length.
                int dataTypeLength = this.MessageBodyLength - sizeof(int) - sizeof(UInt16);
                Data = new ByteArray(dataTypeLength);
                offset = Data.ReadMessage(serialData, offset);
            }
            catch (Exception e)
            {
                // Any failure, such as reading past the end of the buffer, comes out as
                // InvalidMessageException with the Id and body length, keeping the cause as the
                // inner exception.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString(), e);
            }

            // return offset
            return offset;
        } // ReadMessage( byte[] serialData, int offset )

        public override String ToString()
        {
            //Create StringBuilder 
            StringBuilder text = new StringBuilder();
            // Lines end with "\r" only.
            text.Append("PLC Lite DataTransfer.Request\r");
            text.AppendFormat("     Mode:\t\t\t{0}\r", Print.Enum(this.Mode));
		    text.AppendFormat("     Data:\r{0}\r", Print.ByteArray(this.Data));
            return text.ToString();
        }// ToString()

        //##### Response virtual methods
        /// <summary>
        /// returns the Response list
        ///  (0) Data_Transfer.Confirm
        ///  call after ReadMessage of a Request
        /// </summary>
        /// <returns>PLC_Message_Library.BaseMessage[] : 1 response</returns>
        public override iBaseMessage[] Response()
        {
            // declare array
            iBaseMessage[] responseSet = new iBaseMessage[1];

            // The single reply is a confirm. Call this after ReadMessage has filled in a request.
            responseSet[0] = new Data_Transfer_Confirm_PRIME();

            return responseSet;
        }// Response()

        //#### Parameters
        private PRIME_PushMode mode; //The operating mode
        private ByteArray data; //Binary Data
          
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            try
            {
                //#### Build message variables here!
                messageStream.Write(BitConverter.GetBytes((UInt16)this.Mode), 0, sizeof(UInt16));
                // The mode goes out as 2 bytes ahead of the data, the same order ReadMessage reads
                // them back.
                this.Data.MakeMessage(messageStream);
            }
            catch
            {
                // Any failure here, including a null Data, is also reported as
                // InvalidMessageException.
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString() ) ;
            }

            // return full message length
            return this.TotalMessageLength;
        }

    }
}
