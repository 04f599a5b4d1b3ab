/*
 * Converts a PRIME sniffer data indication between its serial byte form and typed properties, and
 * renders it as text. ReadMessage lets the base class consume the generic header and then reads a
 * fixed 16-byte block of four 16-bit and two 32-bit fields followed by a variable MPDU.
 * MakeMessage writes the same fields in the same order, so the two methods must change together.
 * BitConverter uses the host machine's byte order for every numeric field.
 */
using System;
using System.Text;
using System.IO;
using PLC_Message_Library;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Serial message to exchange PRIME Sniffer Data for Host
    /// ID = HOST_MSG_DATA_INDICATION_PRIME_SNIFFER (0xC1)
    /// </summary>
    [MessageAttribute( "PLC", "Device", new[] { "PRIME" } )]
    public class Data_Transfer_Indication_PRIME_Sniffer : HostBaseMessage
    {
        // ComPort has no MessageDataAttribute and is neither read nor written by this class, so it
        // is not part of the serialized body.
        private string comPort;
        public string ComPort
        {
            get { return comPort; }
            set { comPort = value; }
        }




        // Mode travels as a 16-bit value and is cast to and from PRIME_PushMode, so any ushort is
        // accepted even if it matches no named member.
        private PRIME_PushMode mode;
        /// <summary>
        /// Mode
        /// </summary>
        [MessageDataAttribute]
        public PRIME_PushMode Mode
        {
            get { return mode; }
            set { mode = value; }
        }

        private ushort powerLevel;
        /// <summary>
        /// Power Level
        /// </summary>
        [MessageDataAttribute]
        public ushort PowerLevel
        {
            get { return powerLevel; }
            set { powerLevel = value; }
        }

        private ushort modulation;
        /// <summary>
        /// Modulation
        /// </summary>
        [MessageDataAttribute]
        public ushort Modulation
        {
            get { return modulation; }
            set { modulation = value; }
        }

        private ushort snrLqi;
        /// <summary>
        /// SNR/LQI
        /// </summary>
        [MessageDataAttribute]
        public ushort SNR_LQI
        {
            get { return snrLqi; }
            set { snrLqi = value; }
        }

        private uint osTimeStamp;
        /// <summary>
        /// OS Time Stamp
        /// </summary>
        [MessageDataAttribute]
        public uint OS_TimeStamp
        {
            get { return osTimeStamp; }
            set { osTimeStamp = value; }
        }

        private uint phyTimeStamp;
        /// <summary>
        /// PHY Time Stamp
        /// </summary>
        [MessageDataAttribute]
        public uint PHY_TimeStamp
        {
            get { return phyTimeStamp; }
            set { phyTimeStamp = value; }
        }

        // The MPDU length is not carried in the body; ReadMessage derives it from
        // MessageBodyLength.
        private ByteArray mpdu;
        /// <summary>
        /// MPDU
        /// </summary>
        [MessageDataAttribute]
        public ByteArray MPDU
        {
            get { return mpdu; }
            set { mpdu = value; }
        }

        // Sets the message Id and Origin.PC, and starts with an empty body length.
        public Data_Transfer_Indication_PRIME_Sniffer()
        {
            // Fill Generic Header with specific Message Id value
            Id = (uint)HostMessageId.PRIME_Sniffer_Data;
            Origin = Origin.PC;
            MessageBodyLength = 0;
        }

        // Runs the default constructor first so the Id and Origin are set, then parses serialData
        // starting at offset.
        public Data_Transfer_Indication_PRIME_Sniffer( byte[] serialData, int offset )
            : this()
        {
            ReadMessage( serialData, offset );
        }

        // Returns the offset just past the MPDU so a caller can continue reading from the same
        // buffer.
        public override int ReadMessage( byte[] serialData, int offset )
        {
            try
            {
                // Read Generic Message Header
                offset = base.ReadMessage( serialData, offset );

                //Mode
                Mode = (PRIME_PushMode) BitConverter.ToUInt16( serialData, offset );
                offset += 2;

                //Power Level
                PowerLevel = BitConverter.ToUInt16( serialData, offset );
                offset += 2;

                //Modulation
                Modulation = BitConverter.ToUInt16( serialData, offset );
                offset += 2;

                //SNR/LQI
                SNR_LQI = BitConverter.ToUInt16( serialData, offset );
                offset += 2;

                //OS Time Stamp
                OS_TimeStamp = BitConverter.ToUInt32( serialData, offset );
                offset += 4;

                //PHY Time Stamp
                PHY_TimeStamp = BitConverter.ToUInt32( serialData, offset );
                offset += 4;

                // Read the MPDU
                int length = (int) ( MessageBodyLength - 16 - 4 );
                MPDU = new ByteArray( length );
                // If the buffer holds fewer than length bytes after offset, BlockCopy throws, and
                // the catch below turns that into an InvalidMessageException.
                Buffer.BlockCopy( serialData, offset, MPDU.Data, 0, length );
                offset += length;
            }
            catch ( Exception ex )
            {
                // Any parsing failure, including a short buffer, is wrapped with the message Id
                // and body length, and the original exception is kept as the inner exception.
                throw new InvalidMessageException( "ReadMessage: Invalid Message format: Id= " + Print.Enum( Id ) + " - Len= " + MessageBodyLength, ex );
            }

            return offset;
        }

        // Lines are separated by a bare carriage return, and MPDU is formatted through its own
        // ToString.
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Message Type
            sb.Append( "PRIME Sniffer Indication\r" );
            // Data
            sb.AppendFormat( "     Mode:\t\t{0}\r", Print.Enum( Mode ) );
            sb.AppendFormat( "     Power Level:\t{0}\r", PowerLevel);
            sb.AppendFormat( "     Modulation:\t{0}\r", Modulation );
            sb.AppendFormat( "     SNR/LQI:\t{0}\r", SNR_LQI);
            sb.AppendFormat( "     OS Time Stamp:\t{0}\r", OS_TimeStamp );
            sb.AppendFormat( "     PHY Time Stamp:\t{0}\r", PHY_TimeStamp );
            sb.AppendFormat( "     MPDU:\r{0}\r", MPDU );
            return sb.ToString();
        }


        // Only the body goes to messageStream, in the same order ReadMessage expects: four 2-byte
        // fields, two 4-byte fields, then the MPDU.
        public override int MakeMessage( MemoryStream headerStream, MemoryStream messageStream )
        {

            // Write into the MemoryStreams

            try
            {
                // Mode
                messageStream.Write( BitConverter.GetBytes( (ushort)Mode ), 0, 2 );


                // Power Level
                messageStream.Write( BitConverter.GetBytes( PowerLevel ), 0, 2 );

                // Modulation
                messageStream.Write( BitConverter.GetBytes( Modulation ), 0, 2 );

                // SNR/LQI
                messageStream.Write( BitConverter.GetBytes( SNR_LQI ), 0, 2 );

                // OS Time Stamp
                messageStream.Write( BitConverter.GetBytes( OS_TimeStamp ), 0, 4 );

                // PHY Time Stamp
                messageStream.Write( BitConverter.GetBytes( PHY_TimeStamp ), 0, 4 );


                // Write MPDU Field
                if ( MPDU != null && MPDU.Length > 0 )
                {
                    // A null or empty MPDU writes nothing, leaving only the 16 fixed bytes.
                    messageStream.Write( MPDU.Data, 0, MPDU.Data.Length );
                }
            }
            catch
            {
                // The caught exception is not attached as the inner exception here, unlike in
                // ReadMessage.
                throw new InvalidMessageException( "MakeMessage: Invalid Message format: Id= " + Print.Enum( Id ) + " - Len= " + MessageBodyLength );
            }

            // The result comes from the base class's TotalMessageLength rather than from the bytes
            // written here.
            return TotalMessageLength;
        }
    }
}
