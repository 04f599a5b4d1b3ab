/*
 * Parses the data concentrator's reply to a G3 get-MAC-information-base request for promiscuous
 * mode. ReadBody lets the base parse the body and takes the MAC_IB_Response TLV. It re-reads that
 * TLV's value into the lookup that GetTLV searches, then picks out the status and, on success, the
 * enabled byte.
 */
using Common;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.G3_Messages
{
    [Message("DC", "Device", "G3"),
    MiddleWare(MiddlewareDevices.DC_Infrastructure, MessageType.Response, 9276)]
    public class G3_DC_Promiscuous_Mode_Read : Base_PIB
    {
        [MessageData]
        public G3_MAC_PIB_Id PIB_ID {
            // Casts through int so the stored uint id maps directly onto the enum value.
            get { return (G3_MAC_PIB_Id)(int)_PIB_Id; }
            set { _PIB_Id = (uint)(int)value; }
        }
        [MessageData]
        public ushort Status{get;set;}
        [MessageData]
        public byte Enabled{get;set;}

        public G3_DC_Promiscuous_Mode_Read() : base((uint)G3_MAC_PIB_Id.PROMISCUOUS_MODE, DC_Standard.G3, MessageId.G3_Get_MAC_IB) { }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            TLV mac_ib = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(mac_ib.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            // On a non-zero status Enabled keeps its earlier value, which is 0 on a new instance,
            // because the value TLV is read only on success.
            if (Status == 0)
            {
                Enabled = GetTLV(TLV_Id.PIB_Value).BYTE;
            }

            return offset;
        }
    }
}
