/*
 * Builds a G3 Set ADP IB request that writes PIB attribute 22 with KC as its value, rebuilding the
 * TLV dictionary on each MakeBody call.
 */
using System;

using Common;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.TI_PLC_Host, MessageType.Actuate, 5132)]
    [MessageAttribute("DC", "Host", "G3")]
    public class KC_PIB_Write : Base_PIB
    {
        #region MessageDataAttribute
        [MessageDataAttribute] public UInt16 KC { get; set; }
        #endregion


        /// <summary>
        /// The attribute id passed to the base constructor is the same 22 that MakeBody writes into
        /// the PIB_Id TLV.
        /// </summary>
        public KC_PIB_Write() : base(22, DC_Standard.G3, MessageId.G3_Set_ADP_IB) { }

        public override Byte[] MakeBody()
        {
            // Without this clear, a second call would add the same keys again, and Dictionary.Add
            // throws on a duplicate key.
            _TLV_Dictionary.Clear();

            TLV tlv = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            tlv.UINT16 = 22;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            tlv.UINT16 = this.KC;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            return MakeBody(2338);
        }
    }
}
