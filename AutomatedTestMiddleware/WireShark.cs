/*
 * Formats messages as pcap capture data. GlobalHeader supplies the file header; each record is a
 * 16-byte time and length header, a 14-byte header of two addresses and a 2-byte Id, then the
 * body. FormatData builds whole records, while MakeHeader and ReadHeader write and parse just the
 * 30 header bytes. _MessageLength is shared state: FormatData, ReadHeader and the
 * MessageBodyLength setter set it, and MakeHeader and TotalMessageLength read it. All integers go
 * through BitConverter in host byte order.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;

namespace AutomatedTestMiddleware
{
    public class WireShark : iMessageHeader
    {
        private int _MessageLength;
        private UInt16 _Id;
        private DateTime _MessageTime;


        public ByteArray SourceMacAddress { get; set; }
        public ByteArray DestMacAddress { get; set; }

        public WireShark()
        {
            SourceMacAddress = new ByteArray(new byte [6]{   0,  34, 100, 125,  13, 237});
            DestMacAddress   = new ByteArray(new byte [6]{   0,  34, 100, 125,  13, 239});

            // The default Id depends on BaseMessage.PLC_Type as read at construction: P2 and G3
            // get 36607, and every other type keeps 36863. A later change of PLC_Type leaves
            // existing instances untouched.
            _Id = 36863;    //PLC Initial Connection ID

            if (PLC_Message_Library.BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.P2)
            {
                _Id = 36607; //Unreliable exchange
            }
             else
             {
                 if (PLC_Message_Library.BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.G3)
                 {
                     _Id = 36607;
                 }
             }
            
        }

        public static Byte[] GlobalHeader()
        {
            MemoryStream ms = new MemoryStream();
            // Builds the 24-byte pcap global header: magic number, format version 2.4, zero time
            // zone offset and accuracy, a 65535-byte snap length and link type 1. Readers detect
            // byte order from the magic number, and that order matches the host order used for
            // every record.
            uint magic_number       = 0xA1B2C3D4;
            UInt16 version_major    = 2;
            UInt16 version_minor    = 4;
            Int32 ts_accuracy       = 0;
            uint sigfigs            = 0;
            uint snaplen            = 0xFFFF;
            uint network            = 1;    //LINKTYPE_ETHERNET: IEEE 802.3 Ethernet

            ms.Write(BitConverter.GetBytes(magic_number), 0, 4);
            ms.Write(BitConverter.GetBytes(version_major), 0, 2);
            ms.Write(BitConverter.GetBytes(version_minor), 0, 2);
            ms.Write(BitConverter.GetBytes(ts_accuracy), 0, 4);
            ms.Write(BitConverter.GetBytes(sigfigs), 0, 4);
            ms.Write(BitConverter.GetBytes(snaplen), 0, 4);
            ms.Write(BitConverter.GetBytes(network), 0, 4);

            return ms.ToArray();
        }

        public static void WriteFrameHeader(int len, MemoryStream ms)
        {
            uint ts_sec;
            uint ts_usec;
            uint incl_len = (uint)len;
            uint orig_len = (uint)len;

            DateTime t = System.DateTime.Now;
            t = t.ToUniversalTime();

            // Seconds since the Unix epoch as a double. The integer part becomes ts_sec and the
            // fraction times a million becomes ts_usec, so 1000.25 gives ts_sec 1000 and ts_usec
            // 250000.
            double wholeTime = (double)(t.Ticks - 621355968000000000L) / (double)10000000;
            ts_sec = (uint)wholeTime;
            ts_usec = (uint)((wholeTime - (double)ts_sec) * 1000000.0);

            ms.Write(BitConverter.GetBytes(ts_sec), 0, 4);
            ms.Write(BitConverter.GetBytes(ts_usec), 0, 4);
            ms.Write(BitConverter.GetBytes(incl_len), 0, 4);
            ms.Write(BitConverter.GetBytes(orig_len), 0, 4);
        }


        public void WriteEthernetHeader(MemoryStream ms)
        {
            ms.Write(SourceMacAddress,0 ,SourceMacAddress.Length); 
            ms.Write(DestMacAddress, 0, DestMacAddress.Length);     
            // This makes 14 bytes in all with the constructor's 6-byte addresses.
            ms.Write(BitConverter.GetBytes(_Id), 0, 2);
        }

        //Only use for initial connection testing
        public byte[] FormatData(byte[] msg)
        {
            // The record length adds the 14-byte Ethernet header: a 20-byte msg gives incl_len 34
            // and a 50-byte result.
            _MessageLength = msg.Length;

            MemoryStream ms = new MemoryStream();

            WriteFrameHeader(msg.Length + 14, ms);
            WriteEthernetHeader(ms);
            ms.Write(msg, 0, msg.Length); 

            return ms.ToArray();
        }


        /// <summary>
        /// The body is built in a second stream first, because the record header needs its length
        /// before it can be written. That length includes the 14-byte Ethernet header; the body
        /// length does not.
        /// </summary>
        public byte[] FormatData(iBaseMessage bm)
        {
            // Only this overload refreshes MessageTime.
            _MessageTime = System.DateTime.Now;

            MemoryStream ms = new MemoryStream();
            MemoryStream ms2 = new MemoryStream();

            //Make the message body
            WriteEthernetHeader(ms2);
            bm.MakeMessage(ms2);
            // Example: 9 body bytes make ms2 23 bytes long, so _MessageLength is 9, incl_len is 23
            // and the result is 39 bytes.
            _MessageLength = (int)ms2.Length - 14;

            WriteFrameHeader((int)ms2.Length, ms);
            ms.Write(ms2.ToArray(), 0, (int)ms2.Length);      //Write the message

            return ms.ToArray();
        }


        #region iMessageHeader Members


        public DateTime MessageTime
        {
            get
            {
                return _MessageTime;
            }
            set
            {
                _MessageTime = value;
            }
        }

        public uint Id
        {
            get
            {
                return (UInt32)_Id;
            }
            set
            {
                // Keeps only the low 16 bits, so 0x12345 becomes 0x2345.
                _Id = (UInt16)value;
            }
        }

        public UInt64 ExtendedId
        {
            // Places the 16-bit Id in the top 16 bits of a 64-bit value, the same as shifting it
            // left by 48.
            get { return ((UInt64)_Id * 0x0001000000000000); }
        }

        public int HeaderLength
        {
            // The 16-byte record header and the 14-byte Ethernet header.
            get { return 30; }
        }

        public int MessageBodyLength
        {
            get
            {
                return _MessageLength;
            }
            set
            {
                _MessageLength = value;
            }
        }

        public int TotalMessageLength
        {
            get { return _MessageLength + HeaderLength; }
        }


        public int MakeHeader(MemoryStream ms)
        {
            // Uses the stored body length, so MessageBodyLength must be set first. The return
            // value is the stream's whole length, which is 30 only if ms started empty.
            WriteFrameHeader(_MessageLength + 14, ms);
            WriteEthernetHeader(ms);
            return (int )ms.Length;
        }


        public int ReadHeader(byte[] serialData, int offset)
        {
            // The timestamps and orig_len are read only to step past them; the record's time is
            // not stored in MessageTime.
            uint ts_sec = BitConverter.ToUInt32(serialData, offset);
            offset += 4;

            uint ts_usec = BitConverter.ToUInt32(serialData, offset);
            offset += 4;

            uint incl_len = BitConverter.ToUInt32(serialData, offset);
            offset += 4;

            uint orig_len = BitConverter.ToUInt32(serialData, offset);
            offset += 4;

            offset = SourceMacAddress.ReadMessage(serialData, offset);
            offset = DestMacAddress.ReadMessage(serialData, offset);

            _Id = BitConverter.ToUInt16(serialData, offset);
            offset += 2;

            // incl_len counts the Ethernet header.
            _MessageLength = (int)incl_len - 14;
            // With incl_len 23, MessageBodyLength becomes 9, and the returned offset points at the
            // first body byte.
            return offset;
        }

        //This message does not need to be padded
        public int AdjustForOddBytes()
        {
            return MessageBodyLength;
        }


        public bool IsVariableLength
        {
            get { return false; }
        }

        public iMessageHeader Reset()
        {
            // Returns the same instance without clearing the length, Id or addresses.
            return this;
        }

        #endregion
    }
}
