/*
 * Builds the body of a G3_Set_ADP_IB request that writes the Wait value to PIB 26. MakeBody resets
 * the inherited TLV dictionary, adds a two-byte id TLV and a value TLV declared one byte long, and
 * passes 0x922 to the base MakeBody overload, which serialises them.
 */
using System;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Host", "G3")]
    [MiddleWareAttribute(MiddlewareDevices.G3_CENELEC_A_Manager, (MessageType)MessageType.Unsolicited, 5136)]
    public class RreqRerrWait_PIB_Write : Base_PIB
    {
        #region Variables
        #endregion

        #region Properties

        [MessageData()]
        public UInt16 Wait
        {
            get;
            set;
        }
        #endregion

        #region Extended Api

        #endregion

        #region Constructors
        public RreqRerrWait_PIB_Write() :
            base(26, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        {
        }
        #endregion

        #region Abstract Methods

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            TLV pib_id = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            // Repeats the 26 given to the base constructor, so the two must change together.
            pib_id.UINT16 = 26;
            _TLV_Dictionary.Add(pib_id.ID, pib_id);
            TLV pib_value = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            pib_value.UINT16 = Wait;
            _TLV_Dictionary.Add(pib_value.ID, pib_value);
            return MakeBody(0x922);
        }
        #endregion
    }
}
