/*
 * Reads one G3 ADP PIB value rather than a MAC one. The constructor uses G3_Get_ADP_IB, and PIB_ID
 * casts the stored id to G3_ADP_IB_Id. ReadBody lets Base_PIB parse the body, unwraps the
 * ADP_IB_Response TLV, parses its nested TLVs, reads Status, and takes the 16-bit Max_Attempts
 * only when Status is zero.
 */
using ApplicationSuiteLibrary;
using PLC;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(
        (byte)MiddlewareDevices.G3,
        (byte)MessageType.Solicitation,
        9242)]
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    public class Max_LBA_Attempts_PIB_Read : Base_PIB
    {
        [MessageDataAttribute]
        public G3_ADP_IB_Id PIB_ID
        {
            get
            {
                return (G3_ADP_IB_Id)_PIB_Id;
            }
            set
            {
                _PIB_Id = (uint)value;
            }
        }

        [MessageDataAttribute]
        public ushort Status { get; set; }
        [MessageDataAttribute]
        public ushort Max_Attempts { get; set; }

        #region Constructor and decleration
        public Max_LBA_Attempts_PIB_Read()
            : base(64, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        {
        }
        #endregion

        #region Overrided methods
        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            // The lookup is for ADP_IB_Response, not MAC_IB_Response, which ties this reader to
            // the ADP get reply.
            TLV tlv = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(tlv.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            if (Status == 0)
            {
                // Max_Attempts is 16 bits wide, and it is left unchanged when Status is nonzero.
                Max_Attempts = GetTLV(TLV_Id.PIB_Value).UINT16;
            }
            return offset;
        }
        #endregion
    }
}
