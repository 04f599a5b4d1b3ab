/*
 * Builds a G3 set-ADP-PIB request that carries the SpyMode value. MakeBody refills the TLV
 * dictionary with a PIB id entry and a value entry, and the base's MakeBody wraps them in an
 * ADP_IB_Request TLV.
 */
using System;
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    /// <summary>
    /// Write message for SpyMode PIB
    /// </summary>
    [MessageAttribute("DC", "Host", new String[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.Modem, MessageType.Command, 0x1413)]
    public class SpyMode_PIB_Write : Base_PIB
    {
        #region Construction
        public SpyMode_PIB_Write()
            : base((UInt32)G3_ADP_IB_Id.SpyMode, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        { }
        #endregion Construction

        #region Properties
        /// <summary>
        /// SpyMode PIB Value
        /// </summary>
        [MessageData]
        public UInt16 SpyMode { get; set; }
        #endregion Properties

        #region Functions
        public override byte[] MakeBody()
        {
            // Clearing first lets MakeBody run more than once without Dictionary.Add throwing on
            // ids that are already present.
            this._TLV_Dictionary.Clear();

            //Add PIB_Id
            TLV tlv = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            // The id is written as a fixed literal; _PIB_Id from the constructor is not used when
            // building this body.
            tlv.UINT16 = 30;
            this._TLV_Dictionary.Add(tlv.ID, tlv);

            // SpyMode goes into a PIB_Value TLV declared with length 1.
            tlv = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            tlv.UINT16 = this.SpyMode;
            this._TLV_Dictionary.Add(tlv.ID, tlv);
            return this.MakeBody((UInt16)TLV_Id.ADP_IB_Request);
        }
        #endregion Functions
    }
}
