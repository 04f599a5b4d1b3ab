/*
 * Parses the G3 response to a MAC information base get for the route cost. It reads a status and,
 * only on success, a one-byte Route_Cost, both taken from TLVs nested inside the MAC_IB_Response
 * TLV.
 */
using System;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [Message("DC", "Device", "G3")]
    [MiddleWare(MiddlewareDevices.G3, MessageType.Response, 0x242E)]
    public class G3_DC_RC_Coord_Read : Base_PIB
    {
        [MessageData()]
        public G3_MAC_PIB_Id PIB_ID
        {
            get { return (G3_MAC_PIB_Id)_PIB_Id; }
            set { _PIB_Id = (uint)value; }
        }
        [MessageData()]
        public UInt16 Status { get; set; }
        
        [MessageData()]
        public byte Route_Cost { get; set; }

        public G3_DC_RC_Coord_Read(): base(0x2000115, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
	    {
	    }
        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            // The base call parses the outer TLVs. Read_TLV then parses the MAC_IB_Response value
            // from its start, which is why GetTLV can find Status and PIB_Value afterwards.
            Common.TLV MacIbResponseTLV = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(MacIbResponseTLV.Value, 0);
            this.Status = GetTLV(Messages.TLV_Id.Status).UINT16;
            // Route_Cost is only read when Status is 0. On any other status it keeps its earlier
            // value, which is 0 for a new message.
            if (Status == 0)
            {
                Route_Cost = GetTLV(TLV_Id.PIB_Value).BYTE;
            }
            return offset;
        }
    }
}
