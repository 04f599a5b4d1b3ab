/*
 * Builds the body of a G3_Set_ADP_IB request that writes the 16-bit Count to PIB 9. MakeBody fills
 * the inherited TLV dictionary with an id entry and a value entry, then passes 0x922 to the base
 * MakeBody overload, which turns them into bytes.
 */
using System;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.G3_CENELEC_A_Manager, (MessageType)MessageType.Unsolicited, 5124)]
    [MessageAttribute("DC", "Host", "G3")]
    public class Max_PAN_ConflictCount_PIB_Write : Base_PIB
    {
        #region Variables
        #endregion

        #region Properties

        [MessageData()]
        public UInt16 Count
        {
            get;
            set;
        }
        #endregion

        #region Extended Api

        #endregion

        #region Constructors
        public Max_PAN_ConflictCount_PIB_Write()
            : base(9, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        { }
        #endregion

        #region Abstract Methods

        public override byte[] MakeBody()
        {
            // Clearing first means a second MakeBody call starts from an empty set instead of
            // adding the same two keys again.
            _TLV_Dictionary.Clear();
            TLV pib_id = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            pib_id.UINT16 = 0x0009;
            _TLV_Dictionary.Add(pib_id.ID, pib_id);
            TLV tlv = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            tlv.UINT16 = Count;
            _TLV_Dictionary.Add(tlv.ID, tlv);
            return MakeBody(0x922);
        }

        #endregion
    }
}
