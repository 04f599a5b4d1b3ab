/*
 * Parses a G3 get-ADP-PIB reply for the ToneMask attribute using the same two-stage TLV parsing as
 * the other PIB reads. The base consumes the outer TLV. The inner Status then decides whether the
 * raw PIB_Value bytes are turned into a ToneMask.
 */
using System;
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;
using PLC_Message_Library;

namespace CalraVan.Messages.G3_Messages
{
    /// <summary>
    /// Read message for ToneMask PIB
    /// </summary>
    [MessageAttribute("DC", "Device", new String[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.Modem, MessageType.Response, 0x2406)]
    public class ToneMask_PIB_Read : Base_PIB
    {
        #region Construction
        public ToneMask_PIB_Read()
            : base((UInt32)G3_ADP_IB_Id.ToneMask, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        { }
        #endregion Construction

        #region Properties
        /// <summary>
        /// PIB ID
        /// </summary>
        [MessageData]
        public G3_ADP_IB_Id PIB_ID
        {
            // Maps onto the base's _PIB_Id field, so setting it changes the id the base holds.
            get { return (G3_ADP_IB_Id)_PIB_Id; }
            set { _PIB_Id = (UInt32)value; }
        }

        /// <summary>
        /// Status
        /// </summary>
        [MessageData]
        public UInt16 Status { get; set; }

        /// <summary>
        /// PIB Value
        /// </summary>
        [MessageData]
        public ToneMask ToneMask { get; set; }
        #endregion Properties

        #region Functions
        public override int ReadBody(byte[] serialData, int offset)
        {
            // The offset returned is the one just past the outer TLV; the inner parsing below does
            // not move it.
            offset = base.ReadBody(serialData, offset);
            // First TLV is ADP_IB_Response
            TLV tlv = this.GetTLV(TLV_Id.ADP_IB_Response);
            // Parses the outer TLV's value from index 0 so that Status and PIB_Value become
            // available through GetTLV.
            this.Read_TLV(tlv.Value, 0);

            this.Status = this.GetTLV(TLV_Id.Status).UINT16;
            // ToneMask is assigned only when Status is zero; otherwise it keeps its default.
            if (this.Status == 0)
            {
                // The raw value bytes are passed to the ToneMask constructor as they are.
                this.ToneMask = new ToneMask(this.GetTLV(TLV_Id.PIB_Value).Value);
            }
            return offset;
        }
        #endregion Functions
    }
}
