/*
 * Reads one G3 MAC PIB value. The constructor fixes the PIB id and the G3_Get_MAC_IB message id.
 * ReadBody lets Base_PIB parse the body, unwraps the MAC_IB_Response TLV into nested TLVs, reads
 * Status, and takes the one-byte Max_Time only when Status is zero.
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
        9261)]
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    public class G3_DC_Max_Neighbor_Valid_Time_Read : Base_PIB
    {
        [MessageDataAttribute]
        public G3_MAC_PIB_Id PIB_ID
        {
            get
            {
                return (G3_MAC_PIB_Id)_PIB_Id;
            }
            set
            {
                _PIB_Id = (uint)value;
            }
        }

        [MessageDataAttribute]
        public ushort Status { get; set; }

        [MessageDataAttribute]
        public byte Max_Time { get; set; }

        #region Constructor and decleration
        public G3_DC_Max_Neighbor_Valid_Time_Read()
            : base(33554708, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        {
        }
        #endregion

        #region Overrided methods
        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
            // Status and PIB_Value are looked up only after this nested parse of the response
            // payload, so the parse must come first.
            Read_TLV(tlv.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            if (Status == 0)
            {
                // When Status is nonzero, Max_Time keeps its previous value.
                Max_Time = GetTLV(TLV_Id.PIB_Value).BYTE;
            }
            return offset;
        }
        #endregion
    }
}
