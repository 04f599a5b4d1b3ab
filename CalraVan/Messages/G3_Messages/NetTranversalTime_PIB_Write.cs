/*
 * Builds the body of a G3_Set_ADP_IB request that writes the 16-bit Time value to PIB 18. MakeBody
 * puts an id TLV and a two-byte value TLV in the inherited dictionary, then passes 0x922 to the
 * base MakeBody overload, which serialises them.
 */
using System;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.G3_CENELEC_A_Manager, (MessageType)MessageType.Unsolicited, 5128)]
    [MessageAttribute("DC", "Host", "G3")]
    public class NetTranversalTime_PIB_Write : Base_PIB
    {
        #region Variables
        #endregion

        #region Properties
        [MessageData()]
        public UInt16 Time
        {
            get;
            set;
        }
        #endregion

        #region Extended Api

        #endregion

        #region Constructors
        public NetTranversalTime_PIB_Write()
            : base(18, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        { }
        #endregion

        #region Abstract Methods

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            TLV pib_id = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            // Repeats the 18 given to the base constructor, so change both together when this
            // message is pointed at a different PIB.
            pib_id.UINT16 = 18;
            _TLV_Dictionary.Add(pib_id.ID, pib_id);
            TLV pib_value = new TLV(TLV_Id.PIB_Value, 2, LengthFlag.Short);
            pib_value.UINT16 = Time;
            _TLV_Dictionary.Add(pib_value.ID, pib_value);
            return MakeBody(0x922);
        }
        #endregion

    }
}
