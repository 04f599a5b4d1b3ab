/*
 * Parses the data concentrator's reply to a G3 get-MAC-information-base request for the
 * high-priority window size. ReadBody lets the base parse the body and re-reads the
 * MAC_IB_Response TLV's value into the lookup that GetTLV searches. It reads the status, and takes
 * the one-byte window size only when the status is zero.
 */
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [Message("DC", "Device", "G3"),
    MiddleWare(MiddlewareDevices.DC_Infrastructure, MessageType.Response, 9249)]
    public class High_Priority_Window_Size_Read : Base_PIB
    {
        [MessageData]
        public G3_MAC_PIB_Id PIB_ID {
            // Casts through int so the stored uint id maps onto the enum.
            get { return (G3_MAC_PIB_Id)(int)_PIB_Id; }
            set { _PIB_Id = (uint)(int)value; }
        }
        [MessageData]
        public ushort Status { get; set; }
        [MessageData]
        public byte High_Priority_Window_Size { get; set; }

        public High_Priority_Window_Size_Read() : base((uint)G3_MAC_PIB_Id.HP_WINDOW_SIZE, DC_Standard.G3, MessageId.G3_Get_MAC_IB) { }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            TLV mac_ib = GetTLV(TLV_Id.MAC_IB_Response);
            // The inner TLVs are parsed from the start of the response TLV's value, separately
            // from the outer offset that is returned.
            Read_TLV(mac_ib.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            // On a non-zero status the window size stays as it was, which is 0 on a new instance.
            if (Status == 0)
            {
                High_Priority_Window_Size = GetTLV(TLV_Id.PIB_Value).BYTE;
            }

            return offset;
        }
    }
}
