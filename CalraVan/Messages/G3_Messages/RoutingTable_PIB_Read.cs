/*
 * Parses the device's reply to a G3 Get_ADP_IB read of one Routing_Table entry. ReadBody runs the
 * base body parse, unpacks the nested ADP_IB_Response TLV into the TLV set and reads Status. Only
 * when Status is zero does it fill the index, next-hop and destination short addresses and the
 * 32-bit entry age.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Device", new string[] { "G3" }),
    MiddleWareAttribute(MiddlewareDevices.TestCenter, MessageType.Response, 0x2418)]
    public class RoutingTable_PIB_Read : Base_PIB
    {
        [MessageDataAttribute]
        public G3_ADP_IB_Id PIB_ID
        {
            // Presents the inherited numeric _PIB_Id as a G3_ADP_IB_Id. The setter stores it back
            // as a UInt32.
            get { return (G3_ADP_IB_Id)_PIB_Id; }
            set { _PIB_Id = (UInt32)value; }
        }

        [MessageDataAttribute]
        public UInt16 Status { get; set; }

        [MessageDataAttribute]
        public UInt16 Index { get; set; }
        
        [MessageDataAttribute]
        public UInt16 NextHopShortAddress { get; set; }
                
        [MessageDataAttribute]
        public UInt16 DestinationShortAddress { get; set; }
                
        [MessageDataAttribute]
        public UInt32 EntryAge { get; set; }

        public RoutingTable_PIB_Read()
            : base((UInt32)G3_ADP_IB_Id.Routing_Table, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        {
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            TLV Response = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(Response.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            // Each GetTLV below needs its TLV in the reply, so the fields are read only on
            // success, and a failed read leaves them unchanged.
            if (Status == 0)
            {
                Index = GetTLV(TLV_Id.Index).UINT16;
                NextHopShortAddress = GetTLV(TLV_Id.Next_Hop_Short_Address).UINT16;
                DestinationShortAddress = GetTLV(TLV_Id.Destination_Short_Address).UINT16;
                EntryAge = GetTLV(TLV_Id.Routing_Table_Entry_Age).UINT32;
            }
            return offset;
        }
    }
}
