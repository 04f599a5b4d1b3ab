/*
 * Carries the device's reply to a G3 Get_ADP_IB read of one Broadcast_Log_Table entry. ReadBody
 * runs the base parse, unpacks the nested ADP_IB_Response TLV and reads Status, and it takes the
 * entry fields only when Status is zero. MakeBody builds the same reply shape from the properties,
 * with Status first and the PIB id second.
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
    MiddleWareAttribute(MiddlewareDevices.TestCenter, MessageType.Response, 0x2417)]
    public class Broadcast_LogTable_PIB_Read : Base_PIB
    {
        // Presents the inherited numeric _PIB_Id as a G3_ADP_IB_Id, and setting it stores the
        // numeric form back.
        [MessageDataAttribute]
        public G3_ADP_IB_Id PIB_ID
        {
            get { return (G3_ADP_IB_Id)_PIB_Id; }
            set { _PIB_Id = (UInt32)value; }
        }

        [MessageDataAttribute]
        public UInt16 Status { get; set; }

        [MessageDataAttribute]
        public UInt16 Index { get; set; }
        
        [MessageDataAttribute]
        public UInt16 ShortAddress { get; set; }

        [MessageDataAttribute]
        public UInt16 MeshPacketSequenceNumber { get; set; }

        [MessageDataAttribute]
        public UInt32 TimeToLive { get; set; }

        public Broadcast_LogTable_PIB_Read()
            : base((UInt32)G3_ADP_IB_Id.Broadcast_Log_Table, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        {
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // The base parse must run first because it fills the TLV set that GetTLV searches. Its
            // offset is what this method returns, since the nested parse below reads a separate
            // array from 0.
            offset = base.ReadBody(serialData, offset);
            TLV Response = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(Response.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            // On a nonzero status the entry fields are left as they were, so a fresh instance
            // keeps zeros.
            if (Status == 0)
            {
                Index = GetTLV(TLV_Id.Index).UINT16;
                ShortAddress = GetTLV(TLV_Id.Short_Address).UINT16;
                MeshPacketSequenceNumber = GetTLV(TLV_Id.Mesh_Broadcast_Packet_Sequence_Number).UINT16;
                TimeToLive = GetTLV(TLV_Id.Log_Table_Entry_TTL).UINT32;
            }
            return offset;
        }

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            TLV newTLV = new TLV(TLV_Id.Status, (UInt16)2, LengthFlag.Short);
            newTLV.UINT16 = Status;
            _TLV_Dictionary.Add(newTLV.ID, newTLV);
            newTLV = new TLV(TLV_Id.PIB_Id, (UInt16)2, LengthFlag.Short);
            newTLV.UINT16 = (UInt16)G3_ADP_IB_Id.Broadcast_Log_Table;
            _TLV_Dictionary.Add(newTLV.ID, newTLV);
            // Entry TLVs are added only for a zero status, in the same way ReadBody reads them.
            if (Status == 0)
            {
                Add_TLV(TLV_Id.Index, Index);
                Add_TLV(TLV_Id.Short_Address, ShortAddress);
                Add_TLV(TLV_Id.Log_Table_Entry_TTL, TimeToLive);
            }
            return base.MakeBody();
        }
    }
}
