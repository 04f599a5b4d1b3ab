/*
 * Builds the body of a G3 ADP PIB set message for the path discovery time. MakeBody clears the TLV
 * dictionary, adds a PIB_Id TLV and a PIB_Value TLV carrying Discovery_Time, and lets Base_PIB
 * serialize them with its message argument. The class only encodes and does not override ReadBody.
 */
using ApplicationSuiteLibrary;
using PLC;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(
        (byte)MiddlewareDevices.G3,
        (byte)MessageType.Event,
        5147)]
    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    public class Path_Discovery_Time_PIB_Write : Base_PIB
    {
        [MessageDataAttribute]
        public ushort Discovery_Time { get; set; }

        #region Constructor and decleration
        public Path_Discovery_Time_PIB_Write()
            : base(34, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        {
        }
        #endregion

        #region Overrided methods
        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            // The PIB id is written as two bytes and matches the id passed to the
            // constructor.
            TLV tlv = new TLV(TLV_Id.PIB_Id, (byte)2, LengthFlag.Short);
            // The id is hard-coded rather than taken from _PIB_Id, so changing the constructor's
            // id means changing this line too.
            tlv.UINT16 = 34;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new TLV(TLV_Id.PIB_Value, (byte)1, LengthFlag.Short);
            tlv.UINT16 = (ushort)Discovery_Time;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            return base.MakeBody(2338);
        }
        #endregion
    }
}
