/*
 * Represents the reply to an ADP IB set. Unlike the PIB read replies, its TLVs sit flat in the
 * body, so ReadBody takes PIB_Id, Status and an optional Index straight from the base-parsed
 * table. MakeBody encodes the same three fields with the base MakeBody(0x0626). CreateMessage
 * builds instances from bytes, though RegisterMessage offers no entries.
 */
using System;
using System.Collections.Generic;
using PLC_Host_Message_Library;
using PLC_Attributes;
using Common;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.G3_DC, MessageType.Response, 0x2350)]
    public class G3_Set_ADP_IB_Response : Base_PIB
    {
        private G3_ADP_IB_Id adpPIBId;
        private ushort mStatus;
        private ushort mIndex;

        #region Properties

        /// <summary>
        /// ADP_IB
        /// </summary>
        [MessageDataAttribute]
        public G3_ADP_IB_Id ADP_Id
        {
            get { return adpPIBId; }
            set { adpPIBId = value; }
        }

        /// <summary>
        /// Status
        /// </summary>
        [MessageDataAttribute]
        public ushort Status
        {
            get { return mStatus; }
            set { mStatus = value; }
        }
        /// <summary>
        /// Index
        /// </summary>
        [MessageDataAttribute]
        public ushort Index
        {
            get { return mIndex; }
            set { mIndex = value; }
        }
        #endregion
        #region Constructors

        public G3_Set_ADP_IB_Response()
            : base(0x00000922, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        {
            MessageBodyLength = 0x00;
        }

        public G3_Set_ADP_IB_Response(byte[] data, int offset)
        {
            // This constructor calls ReadMessage but not the base constructor that takes the fixed
            // ids, so those values are not applied on this path.
            ReadMessage(data, offset);
        }
        #endregion

        #region BaseMessage

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            ADP_Id = (G3_ADP_IB_Id)GetTLV(TLV_Id.PIB_Id).UINT16;
            Status = GetTLV(TLV_Id.Status).UINT16;
            // Index is reset before the optional lookup so that a reply without an Index TLV
            // reports 0 instead of an older value.
            Index = 0x00;
            if (Exists(TLV_Id.Index))
                Index = GetTLV(TLV_Id.Index).UINT16;
            return offset;
        }

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            TLV tlv;
            tlv = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            tlv.UINT16 = (ushort)ADP_Id;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new TLV(TLV_Id.Status, 2, LengthFlag.Short);
            tlv.UINT16 = Status;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // Index is always written, even when it is 0, while ReadBody treats it as optional.
            tlv = new TLV(TLV_Id.Index, 2, LengthFlag.Short);
            tlv.UINT16 = Index;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            return MakeBody(0x0626);
        }

        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // Returns no entries, so this class is not registered as a factory through this
            // method.
            return null;
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new G3_Set_ADP_IB_Response(serialData, offset);
        }

        #endregion
    }
}
