/*
 * Decodes a PRIME status frame with message id 84 that describes a multicast firmware upgrade. It
 * carries the page size, file name, image CRC, image size, page count, pages sent, a state string,
 * a node-list file name and a list of per-node records. Each field lives in a private TLV that the
 * constructor creates with its id and, for fixed-size values, its length, and the public
 * properties read or write those TLVs directly. ReadBody parses one outer TLV, unpacks its value,
 * swaps each private TLV for the matching received entry and decodes the node records. MakeBody
 * yields an empty body.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages
{
    [PLC_Attributes.MiddleWareAttribute(MiddlewareDevices.Prime_Manager, PLC_Attributes.MessageType.Response, 8464)]
    [PLC_Attributes.MessageAttribute("DC", "Device", "Prime")]
    public class PRIME_ReceiveMulticastFirmwareUpgradeStatus : BaseMessage
    {
        /// <summary>
        /// The outer container TLV, whose value holds all the other TLVs of the frame.
        /// </summary>
        private TLV _FirmwareStatus_TLV{get; set;}
        
        #region TLVs
        private TLV _PageSize_TLV { get; set; }

        private TLV _FileName_TLV { get; set; }

        private TLV _ImageCRC_TLV { get; set; }

        private TLV _ImageSize_TLV { get; set; }

        private TLV _ImagePageCount_TLV { get; set; }

        private TLV _PagesSent_TLV { get; set; }

        private TLV _NodeListFilename_TLV { get; set; }

        private TLV _MulticastStateString_TLV { get; set; }

        private TLV _NodeInfoList_TLV{get; set;}
        #endregion

        public PRIME_ReceiveMulticastFirmwareUpgradeStatus()
        {
            Id = 84;

            // The variable-length fields, meaning the strings and the node list, get no size here;
            // the string setters set their length when a value is assigned.
            _FirmwareStatus_TLV = new TLV(TLV_Id.FirmwareUnicastUpgradeStatus, LengthFlag.Short);

            _PageSize_TLV = new TLV(TLV_Id.Page_Size,2, LengthFlag.Short);

            _FileName_TLV = new TLV(TLV_Id.File_Name, LengthFlag.Short);

            _ImageCRC_TLV = new TLV(TLV_Id.Image_CRC, 4, LengthFlag.Short);

            _ImageSize_TLV = new TLV(TLV_Id.Image_Size,4, LengthFlag.Short);

            _ImagePageCount_TLV = new TLV(TLV_Id.Image_Page_Count, 4, LengthFlag.Short);

            _PagesSent_TLV = new TLV(TLV_Id.Pages_Sent, 4, LengthFlag.Short);

            _MulticastStateString_TLV = new TLV(TLV_Id.Multicast_State_String, LengthFlag.Short);

            _NodeListFilename_TLV = new TLV(TLV_Id.Node_List_Filename, LengthFlag.Short);

            _NodeInfoList_TLV = new TLV(TLV_Id.FirmwareMulticastNodeInfoList, LengthFlag.Short);
        }

        /// <summary>
        /// Chains to the default constructor so that every TLV exists before the data is parsed.
        /// </summary>
        public PRIME_ReceiveMulticastFirmwareUpgradeStatus(byte[] serialData, int offset):this()
        {
            ReadMessage(serialData, offset);
        }

        [MessageDataAttribute()]
        public UInt32 PagesSent
        {
            get
            {
                return _PagesSent_TLV.UINT32;
            }

            set
            {
                _PagesSent_TLV.UINT32 = value;
            }
        }

        [MessageDataAttribute()]
        public UInt16 PageSize
        {
            get
            {
                return _PageSize_TLV.UINT16;
            }

            set
            {
                _PageSize_TLV.UINT16 = value;
            }
        }


        [MessageDataAttribute()]
        public UInt32 ImageCRC
        {
            get
            {
                return _ImageCRC_TLV.UINT32;
            }

            set
            {
                _ImageCRC_TLV.UINT32 = value;
            }
        }

        

        [MessageDataAttribute()]
        public UInt32 ImageSize
        {
            get
            {
                return _ImageSize_TLV.UINT32;
            }

            set
            {
                _ImageSize_TLV.UINT32 = value;
            }
        }


        [MessageDataAttribute()]
        public UInt32 ImagePageCount
        {
            get
            {
                return _ImagePageCount_TLV.UINT32;
            }

            set
            {
                _ImagePageCount_TLV.UINT32 = value;
            }
        }

        [MessageDataAttribute()]
        public string MulticastState
        {
            get
            {
                // Converts the raw bytes as ASCII and drops trailing zero bytes, so a value stored
                // by the setter as "Idle" plus a zero byte reads back as "Idle".
                byte[] bytes = _MulticastStateString_TLV.Value;
                string result = System.Text.Encoding.ASCII.GetString(bytes);
                result = result.TrimEnd('\0');
                return result;
            }

            set
            {
                // Allocates one byte more than the ASCII text needs and copies the text into all
                // but the last byte, which leaves a zero terminator. For example, "Idle" gives
                // five bytes and the TLV length is set to 5. A null value fails in GetByteCount
                // with ArgumentNullException.
                byte[] stateData = new byte[System.Text.Encoding.ASCII.GetByteCount(value) + 1];
                System.Buffer.BlockCopy(System.Text.Encoding.ASCII.GetBytes(value), 0, stateData, 0, stateData.Length - 1);
                _MulticastStateString_TLV.Length = (UInt16)stateData.Length;
                _MulticastStateString_TLV.Value = stateData;
            }
        }

        [MessageDataAttribute()]
        public string NodeListFilename
        {
            get
            {
                byte[] bytes = _NodeListFilename_TLV.Value;
                string result = System.Text.Encoding.ASCII.GetString(bytes);
                result = result.TrimEnd('\0');
                return result;
            }

            set
            {
                // Uses the same zero-terminated encoding as MulticastState, so the TLV length is
                // the text length plus one.
                byte[] stateData = new byte[System.Text.Encoding.ASCII.GetByteCount(value) + 1];
                System.Buffer.BlockCopy(System.Text.Encoding.ASCII.GetBytes(value), 0, stateData, 0, stateData.Length - 1);
                _NodeListFilename_TLV.Length = (UInt16)stateData.Length;
                _NodeListFilename_TLV.Value = stateData;
            }
        }

        [MessageDataAttribute()]
        public string Filename
        {
            get
            {
                byte[] bytes = _FileName_TLV.Value;
                string result = System.Text.Encoding.ASCII.GetString(bytes);
                result = result.TrimEnd('\0');
                return result;
            }

            set
            {
                // A name such as "a.bin" becomes six bytes, the last of them zero, and the TLV
                // length becomes 6.
                byte[] fnData = new byte[System.Text.Encoding.ASCII.GetByteCount(value) + 1];
                System.Buffer.BlockCopy(System.Text.Encoding.ASCII.GetBytes(value), 0, fnData, 0, fnData.Length - 1);
                _FileName_TLV.Length = (UInt16)fnData.Length;
                _FileName_TLV.Value = fnData;
            }
        }
        

        /// <summary>
        /// Holds the decoded per-node records. They are rebuilt on each ReadBody call rather than
        /// kept in a TLV.
        /// </summary>
        [MessageDataAttribute()]
        public List<PRIME_MulticastFirmwareUpgradeNodeInfo> _NodeList
        {
            get;

            set;
        }
       
        public override byte[] MakeBody()
        {
            // No outgoing body is produced; only the decoding path fills the fields.
            return new byte[0];
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // The outer TLV starts at offset, and its constructor moves offset past it. That
            // position is what the method returns.
            _FirmwareStatus_TLV = new TLV(serialData, ref offset, LengthFlag.Short);
            // Its value, a run of inner TLVs, is parsed from position 0 by the inherited Read_TLV.
            Read_TLV(_FirmwareStatus_TLV.Value, 0);

            // Each lookup is given the template TLV and its result is stored back, so after these
            // lines the properties read the values from the received frame.
            _PageSize_TLV = GetTLV(_PageSize_TLV);
            _FileName_TLV = GetTLV(_FileName_TLV);
            _ImageCRC_TLV = GetTLV(_ImageCRC_TLV);
            _ImageSize_TLV = GetTLV(_ImageSize_TLV);
            _ImagePageCount_TLV = GetTLV(_ImagePageCount_TLV);
            _MulticastStateString_TLV = GetTLV(_MulticastStateString_TLV);
            _PagesSent_TLV = GetTLV(_PagesSent_TLV);
            _NodeListFilename_TLV = GetTLV(_NodeListFilename_TLV);
            _NodeInfoList_TLV = GetTLV(_NodeInfoList_TLV);

            int node_offset = 0;
            // The list is reused across calls: it is created on the first decode and emptied on
            // later ones, so earlier nodes do not remain beside new ones.
            if (_NodeList == null)
            {
                _NodeList = new List<PRIME_MulticastFirmwareUpgradeNodeInfo>();
            }
            else
            {
                _NodeList.Clear();
            }

            // Each node constructor moves node_offset past its record, so the loop stops when the
            // node-list bytes are used up. An empty node-list value leaves _NodeList empty.
            while (node_offset < _NodeInfoList_TLV.Value.Length)
            {
                PRIME_MulticastFirmwareUpgradeNodeInfo node = new PRIME_MulticastFirmwareUpgradeNodeInfo(_NodeInfoList_TLV.Value, ref node_offset);
                lock (_NodeList)
                {
                    _NodeList.Add(node);
                }
            }
           
            return offset;
        }

        public override KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<UInt64, iMessageFactory>[] { new KeyValuePair<UInt64, iMessageFactory>(this.ExtendedId, this) };
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Each frame passed in produces a new instance, decoded through the byte-array
            // constructor.
            PRIME_ReceiveMulticastFirmwareUpgradeStatus evt = new PRIME_ReceiveMulticastFirmwareUpgradeStatus(serialData, offset);
            return evt;
        }
    }
}
