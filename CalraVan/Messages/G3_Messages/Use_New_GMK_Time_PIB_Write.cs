using System;

using Common;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    /// <summary>
    /// Writes ADP PIB attribute 35 with New_GMK_Time as its value. The PIB_Value TLV is
    /// declared one byte long, and setting UINT16 makes it two.
    /// </summary>
    [MessageAttribute("DC", "Host", "G3")]
    [MiddleWareAttribute(MiddlewareDevices.TI_PLC_Host, MessageType.Actuate, 5148)]
    public class Use_New_GMK_Time_PIB_Write : Base_PIB
    {
        #region MessageDataAttribute
        [MessageDataAttribute] public UInt16 New_GMK_Time { get; set; }
        #endregion

        public Use_New_GMK_Time_PIB_Write() : base(35, DC_Standard.G3, MessageId.G3_Set_ADP_IB) { }

        /// <summary>
        /// The dictionary is cleared before use so that MakeBody can be called more than once
        /// without duplicate-key errors.
        /// </summary>
        public override Byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();

            TLV tlv = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            tlv.UINT16 = 35;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            tlv.UINT16 = this.New_GMK_Time;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            return MakeBody(2338);
        }
    }
}
