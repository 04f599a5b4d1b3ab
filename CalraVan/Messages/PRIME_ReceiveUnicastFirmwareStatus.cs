/*
 * Carries the status of a PRIME unicast firmware upgrade for one device: page size, file name,
 * image CRC, size and page count, two state strings, pages sent and the device EUI. Each field is
 * held in its own private TLV. The public properties read and write those TLVs directly, so the
 * TLVs are the only store of the message's data. MakeBody writes the nine field TLVs in a fixed
 * order into the value of an outer firmware-status TLV and returns only that outer TLV. ReadBody
 * reverses this: it reads the outer TLV, parses its value into the inherited lookup, and replaces
 * each field TLV with the matching one found there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using IP_Protocols;
using Common;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    [Message("DC", "Device", "Prime"),
    MiddleWare(MiddlewareDevices.PRIME_DC_Infrastructure, MessageType.Response, 8463)]
    public class PRIME_ReceiveUnicastFirmwareStatus : BaseMessage
    {
        /// <summary>
        /// Outer container TLV. MakeBody rebuilds its value, and ReadBody overwrites it with the
        /// TLV read from the buffer.
        /// </summary>
        private TLV _FirmwareStatus_TLV { get; set; }
        private TLV _PageSize_TLV { get; set; }
        private TLV _FileName_TLV { get; set; }
        private TLV _ImageCRC_TLV { get; set; }
        private TLV _ImageSize_TLV { get; set; }
        private TLV _ImagePageCount_TLV { get; set; }
        private TLV _State_TLV { get; set; }
        private TLV _CommState_TLV { get; set; }
        private TLV _PagesSent_TLV { get; set; }
        private TLV _EUI_TLV { get; set; }

        /// <summary>
        /// Creates each field TLV with its id and, for fixed-width fields, its byte width. The
        /// string and container TLVs get no width here because their length is set when a value is
        /// assigned.
        /// </summary>
        public PRIME_ReceiveUnicastFirmwareStatus()
        {
            Id = (uint)MessageId.PRIME_UnicastUpgradeStatus;
            _FirmwareStatus_TLV = new TLV(TLV_Id.FirmwareUnicastUpgradeStatus, LengthFlag.Short);
            _PageSize_TLV = new TLV(TLV_Id.Page_Size, 2, LengthFlag.Short);
            _FileName_TLV = new TLV(TLV_Id.File_Name, LengthFlag.Short);
            _ImageCRC_TLV = new TLV(TLV_Id.Image_CRC, 4, LengthFlag.Short);
            _ImageSize_TLV = new TLV(TLV_Id.Image_Size, 4, LengthFlag.Short);
            _ImagePageCount_TLV = new TLV(TLV_Id.Image_Page_Count, 4, LengthFlag.Short);
            _State_TLV = new TLV(TLV_Id.UnicastFirmwareStateString, LengthFlag.Short);
            _CommState_TLV = new TLV(TLV_Id.UnicastFirmwareCommStateString, LengthFlag.Short);
            _PagesSent_TLV = new TLV(TLV_Id.Pages_Sent, 4, LengthFlag.Short);
            _EUI_TLV = new TLV(TLV_Id.EUI, 6, LengthFlag.Short);

            // MessageBodyLength starts at 4 here, while the number of bytes MakeBody returns
            // changes with the lengths of the three strings.
            MessageBodyLength = 4;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so every field TLV exists before
        /// ReadMessage runs. ReadBody later passes those existing TLVs to GetTLV.
        /// </summary>
        public PRIME_ReceiveUnicastFirmwareStatus(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        [MessageData]
        public ByteArray EUI
        {
            // The casts convert between the TLV's raw byte[] value and the ByteArray property
            // type. The EUI TLV is created with a width of 6.
            get { return (ByteArray)_EUI_TLV.Value; }
            set { _EUI_TLV.Value = (byte[])value; }
        }

        [MessageData]
        public uint PagesSent
        {
            get { return _PagesSent_TLV.UINT32; }
            set { _PagesSent_TLV.UINT32 = value; }
        }

        [MessageData]
        public UInt16 PageSize
        {
            get { return _PageSize_TLV.UINT16; }
            set { _PageSize_TLV.UINT16 = value; }
        }

        [MessageData]
        public UInt32 ImageCRC
        {
            get { return _ImageCRC_TLV.UINT32; }
            set { _ImageCRC_TLV.UINT32 = value; }
        }

        [MessageData]
        public UInt32 ImageSize
        {
            get { return _ImageSize_TLV.UINT32; }
            set { _ImageSize_TLV.UINT32 = value; }
        }

        [MessageData]
        public UInt32 ImagePageCount
        {
            get { return _ImagePageCount_TLV.UINT32; }
            set { _ImagePageCount_TLV.UINT32 = value; }
        }

        [MessageData]
        public string State
        {
            get
            {
                // Decodes the value as ASCII and drops trailing NUL characters, so the terminator
                // the setter adds is not returned. For example, the bytes I, D, L, E, 0 read back
                // as IDLE.
                string msg = System.Text.Encoding.ASCII.GetString(_State_TLV.Value);
                msg = msg.TrimEnd(new char[] { (char)0 });
                return msg;
            }
            set
            {
                // Allocates one byte more than the ASCII length, so the last byte stays 0 as a
                // terminator. For IDLE, data is 5 bytes and the TLV length becomes 5. A null value
                // throws from Encoding.GetByteCount.
                byte[] data = new byte[System.Text.Encoding.ASCII.GetByteCount(value) + 1];

                System.Buffer.BlockCopy(System.Text.Encoding.ASCII.GetBytes(value), 0, data, 0, data.Length - 1);
                // Length is updated together with Value so the serialized TLV header matches the
                // new string size. The length is stored as a ushort.
                _State_TLV.Length = (ushort)data.Length;
                _State_TLV.Value = data;
            }
        }

        [MessageData]
        public string CommState
        {
            get
            {
                // Uses the same ASCII decoding and trailing-NUL trimming as State.
                string msg = System.Text.Encoding.ASCII.GetString(_CommState_TLV.Value);
                msg = msg.TrimEnd(new char[] { (char)0 });
                return msg;
            }
            set
            {
                // Same terminator handling as the State setter: the ASCII byte count plus one,
                // with the last byte left at 0.
                byte[] data = new byte[System.Text.Encoding.ASCII.GetByteCount(value) + 1];

                System.Buffer.BlockCopy(System.Text.Encoding.ASCII.GetBytes(value), 0, data, 0, data.Length - 1);
                _CommState_TLV.Length = (ushort)data.Length;
                _CommState_TLV.Value = data;
            }
        }

        [MessageData]
        public string Filename
        {
            get
            {
                // Uses the same ASCII decoding and trailing-NUL trimming as State.
                string msg = System.Text.Encoding.ASCII.GetString(_FileName_TLV.Value);
                msg = msg.TrimEnd(new char[] { (char)0 });
                return msg;
            }
            set
            {
                // Same terminator handling as the State setter: the ASCII byte count plus one.
                byte[] data = new byte[System.Text.Encoding.ASCII.GetByteCount(value) + 1];

                System.Buffer.BlockCopy(System.Text.Encoding.ASCII.GetBytes(value), 0, data, 0, data.Length - 1);
                _FileName_TLV.Length = (ushort)data.Length;
                _FileName_TLV.Value = data;
            }
        }

        public override byte[] MakeBody()
        {
            MemoryStream serial = new MemoryStream();

            // This order sets the layout of the outer value. ReadBody fetches each field through
            // GetTLV rather than reading them in sequence.
            _PageSize_TLV.MakeTLV(serial);
            _FileName_TLV.MakeTLV(serial);
            _ImageCRC_TLV.MakeTLV(serial);
            _ImageSize_TLV.MakeTLV(serial);
            _ImagePageCount_TLV.MakeTLV(serial);
            _State_TLV.MakeTLV(serial);
            _CommState_TLV.MakeTLV(serial);
            _PagesSent_TLV.MakeTLV(serial);
            _EUI_TLV.MakeTLV(serial);

            // The outer length is set to the inner byte count. For example, nine inner TLVs
            // totalling 80 bytes give a length of 80.
            _FirmwareStatus_TLV.Value = serial.ToArray();
            _FirmwareStatus_TLV.Length = _FirmwareStatus_TLV.Value.Length;

            // A new stream is used so the returned body holds only the outer TLV and not the inner
            // bytes a second time.
            serial = new MemoryStream();
            _FirmwareStatus_TLV.MakeTLV(serial);

            return serial.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // Replaces the outer TLV with the one read from the buffer and moves offset past it.
            // That offset is the return value.
            _FirmwareStatus_TLV = new TLV(serialData, ref offset, LengthFlag.Short);

            // Parses the inner TLVs from the start of the outer value into the lookup that GetTLV
            // searches.
            Read_TLV(_FirmwareStatus_TLV.Value, 0);

            // Each field TLV is replaced by what GetTLV returns when given the current one. After
            // this, the properties read from the received data.
            _PageSize_TLV = GetTLV(_PageSize_TLV);
            _FileName_TLV = GetTLV(_FileName_TLV);
            _ImageCRC_TLV = GetTLV(_ImageCRC_TLV);
            _ImageSize_TLV = GetTLV(_ImageSize_TLV);
            _ImagePageCount_TLV = GetTLV(_ImagePageCount_TLV);
            _State_TLV = GetTLV(_State_TLV);
            _PagesSent_TLV = GetTLV(_PagesSent_TLV);
            _CommState_TLV = GetTLV(_CommState_TLV);
            _EUI_TLV = GetTLV(_EUI_TLV);

            return offset;
        }

        public override KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Registers this instance as the factory under its ExtendedId.
            return new KeyValuePair<UInt64, iMessageFactory>[] { new KeyValuePair<UInt64, iMessageFactory>(ExtendedId, this) };
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Each call builds a new instance, which runs the full constructor chain before
            // parsing.
            PRIME_ReceiveUnicastFirmwareStatus msg = new PRIME_ReceiveUnicastFirmwareStatus(serialData, offset);
            return msg;
        }
    }
}
