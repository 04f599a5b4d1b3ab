/*
 * Holds G3 MAC PIB messages that work through Base_PIB's shared TLV dictionary. The read classes
 * unwrap the MAC_IB_Response TLV, parse its nested TLVs, and keep the value only when Status is
 * zero. The extended-address write builds a PIB_Id TLV and a PIB_Value TLV from its byte array.
 * The set response both decodes and encodes a PIB id, a status and an optional index. Each
 * MakeBody clears the dictionary first, so only the entries it adds are serialized.
 */
using System;
using System.Collections.Generic;
using ApplicationSuiteLibrary;
using PLC;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(
        (byte)MiddlewareDevices.G3,
        (byte)MessageType.Response,
        9248)]
    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    public class G3_DC_Set_MAC_PIB_Response : Base_PIB
    {
        [MessageDataAttribute]
        public G3_MAC_PIB_Id MAC_Id { get; set; }

        [MessageDataAttribute]
        public ushort Status { get; set; }
        [MessageDataAttribute]
        public ushort Index { get; set; }
        // MessageBodyLength starts at 0 because no body has been built or read yet.
        public G3_DC_Set_MAC_PIB_Response()
            : base(2342, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        {
            MessageBodyLength = 0;
        }

        // The parameterless Base_PIB constructor runs implicitly here, so no PIB id is set up;
        // ReadMessage fills the fields from the buffer instead.
        public G3_DC_Set_MAC_PIB_Response(byte[] data, int offset)
        {
            this.ReadMessage(data, offset);
        }
        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            // The PIB id is read from the top-level TLVs, not from a nested response TLV as in the
            // read classes, and only its UINT16 view is taken.
            MAC_Id = (G3_MAC_PIB_Id)GetTLV(TLV_Id.PIB_Id).UINT16;
            Status = GetTLV(TLV_Id.Status).UINT16;
            // Index is reset to 0 so a reply without an Index TLV does not keep a stale value; a
            // body holding only PIB_Id and Status yields Index 0.
            Index = 0;
            if (Exists(TLV_Id.Index))
            {
                Index = GetTLV(TLV_Id.Index).UINT16;
            }
            return offset;
        }
        public override byte[] MakeBody()
        {
            // Clearing first makes the three TLVs added below the only ones in the dictionary,
            // whatever an earlier read or build left there.
            _TLV_Dictionary.Clear();
            TLV tlv = new TLV(TLV_Id.PIB_Id, (byte)2, LengthFlag.Short);
            tlv.UINT16 = (ushort)MAC_Id;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new TLV(TLV_Id.Status, (byte)2, LengthFlag.Short);
            tlv.UINT16 = (ushort)Status;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // Index is written on every build, even when it is 0, although ReadBody treats it as
            // optional.
            tlv = new TLV(TLV_Id.Index, (byte)2, LengthFlag.Short);
            tlv.UINT16 = (ushort)Index;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            return base.MakeBody(1574);
        }
        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            return null;
        }
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new G3_DC_Set_MAC_PIB_Response(serialData, offset);
        }
    }
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    [MiddleWareAttribute((byte)MiddlewareDevices.G3, (byte)MessageType.Solicitation, 9265)]
    public class G3_DC_Coord_Extended_Address_Read : Base_PIB
    {
        [MessageDataAttribute]
        public G3_MAC_PIB_Id PIB_ID
        {
            get
            {
                return (G3_MAC_PIB_Id)_PIB_Id;
            }
            set
            {
                _PIB_Id = (uint)value;
            }
        }
        /// <summary>
        /// 错误码
        /// </summary>
        [MessageDataAttribute]
        public ushort Status { get; set; }
        /// <summary>
        /// 扩展地址
        /// </summary>
        [MessageDataAttribute]
        public ByteArray ExtendedAddress { get; set; }

        #region Constructor and decleration
        public G3_DC_Coord_Extended_Address_Read()
            : base(16777478, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        {
        }
        #endregion

        #region Overrided methods
        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(tlv.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            if (Status == 0)
            {
                // The PIB_Value bytes are wrapped as they arrive, so the address length follows
                // the TLV length rather than a fixed size.
                ExtendedAddress = new ByteArray(GetTLV(TLV_Id.PIB_Value).Value);
            }
            return offset;
        }
        #endregion
    }
    [MiddleWareAttribute(
        (byte)MiddlewareDevices.G3,
        (byte)MessageType.Event,
        5169)]
    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    public class G3_DC_Coord_Extended_Address_Write : Base_PIB
    {
        [MessageDataAttribute]
        public ByteArray ExtendedAddress { get; set; }
        #region Constructor and decleration
        public G3_DC_Coord_Extended_Address_Write()
            : base(16777478, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        {
        }
        #endregion

        #region Overrided methods
        public override byte[] MakeBody()
        {
            // The dictionary is cleared so that the serialized body holds only the PIB_Id and
            // PIB_Value entries built here.
            _TLV_Dictionary.Clear();

            TLV tlv = new TLV(TLV_Id.PIB_Id, 4, LengthFlag.Short);
            tlv.UINT32 = (ushort)_PIB_Id;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // ExtendedAddress must be set before MakeBody is called, because its Length is read
            // here to size the value TLV.
            tlv = new TLV(TLV_Id.PIB_Value, (byte)ExtendedAddress.Length, LengthFlag.Short);
            tlv.Value = new byte[ExtendedAddress.Length];
            // Only the first Length bytes of Data are copied into a new array, so later changes to
            // ExtendedAddress do not alter the built TLV.
            Buffer.BlockCopy(ExtendedAddress.Data, 0, tlv.Value, 0, tlv.Value.Length);
            _TLV_Dictionary.Add(tlv.ID, tlv);

            return base.MakeBody(2342);
        }
        #endregion
    }
    [MiddleWareAttribute(
         (byte)MiddlewareDevices.G3,
         (byte)MessageType.Solicitation,
         9267)]
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    public class G3_DC_DSN_Read : Base_PIB
    {
        [MessageDataAttribute]
        public G3_MAC_PIB_Id PIB_ID
        {
            get
            {
                return (G3_MAC_PIB_Id)_PIB_Id;
            }
            set
            {
                _PIB_Id = (uint)value;
            }
        }
        /// <summary>
        /// 错误码
        /// </summary>
        [MessageDataAttribute]
        public ushort Status { get; set; }
        /// <summary>
        /// 数据序列号
        /// </summary>
        [MessageDataAttribute]
        public byte DSN { get; set; }
        #region Constructor and decleration
        public G3_DC_DSN_Read()
            : base(16777480, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        {
        }
        #endregion

        #region Overrided methods
        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(tlv.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            if (Status == 0)
            {
                // DSN is taken from the single-byte BYTE view of PIB_Value, and it stays unchanged
                // when Status is nonzero.
                DSN = GetTLV(TLV_Id.PIB_Value).BYTE;
            }
            return offset;
        }
        #endregion
    }
}
