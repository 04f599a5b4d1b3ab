/*
 * Follows the same Base_PIB pattern as the other PIB writes: MakeBody clears the shared TLV
 * dictionary, adds a PIB_Id TLV and a PIB_Value TLV, and hands off to the base MakeBody overload.
 */
using System;

using Common;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    /// <summary>
    /// Writes ADP PIB attribute 64 with Max_Attempts as its value. The PIB_Value TLV is one byte
    /// long.
    /// </summary>
    [MiddleWareAttribute(MiddlewareDevices.TI_PLC_Host, MessageType.Actuate, 5146)]
    [MessageAttribute("DC", "Host", "G3")]
    public class Max_LBA_Attempts_PIB_Write : Base_PIB
    {
        #region MessageDataAttrbute
        [MessageDataAttribute] public UInt16 Max_Attempts { get; set; }
        #endregion

        /// <summary>
        /// The id given to the base constructor matches the 64 written into the PIB_Id TLV in
        /// MakeBody.
        /// </summary>
        public Max_LBA_Attempts_PIB_Write() : base(64, DC_Standard.G3, MessageId.G3_Set_ADP_IB) { }

        public override Byte[] MakeBody()
        {
            // Clearing first lets MakeBody be called more than once without Dictionary.Add
            // throwing on the existing keys.
            _TLV_Dictionary.Clear();

            TLV tlv = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            tlv.UINT16 = 64;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            tlv.UINT16 = this.Max_Attempts;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            return MakeBody(2338);
        }
    }
}
