/*
 * Holds the data concentrator's reply to a G3 get-ADP-information-base request for the group
 * table: a status, a table index and a group address. ReadBody unwraps the ADP_IB_Response TLV
 * into the lookup that GetTLV reads. It fills Index and GroupAddress only when the status is zero.
 * MakeBody works the other way: it clears the TLV dictionary, adds the status and attribute id,
 * adds the entry fields only on zero status, and leaves building the body to the base.
 */
using System;
using System.Linq;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.G3_Messages
{
    [Message("DC", "Device", "G3"),
    MiddleWare(MiddlewareDevices.DC_Infrastructure, MessageType.Response, 9238)]
    public class GroupTable_PIB_Read : Base_PIB
    {
        [MessageData] public G3_ADP_IB_Id PIB_ID {
            get
            {
                // Casting through int maps the stored uint id onto the enum.
                return (G3_ADP_IB_Id)(int)_PIB_Id;
            }
            set
            {
                _PIB_Id = (uint)(int)value;
            }
        }

        [MessageData]
        public ushort Status
        {
            get;
            set;
        }

        [MessageData]
        public ushort Index
        {
            get;
            set;
        }

        [MessageData]
        public ushort GroupAddress
        {
            get;
            set;
        }

        public GroupTable_PIB_Read()
            : base((uint)G3_ADP_IB_Id.GROUP_TABLE, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        {
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            Common.TLV adp_ib = GetTLV(TLV_Id.ADP_IB_Response);
            // The inner TLVs sit inside the response TLV's value, so they are parsed from position
            // 0 of that value. The returned offset still comes from the base read.
            Read_TLV(adp_ib.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            // On a non-zero status, Index and GroupAddress are not read and keep their earlier
            // values.
            if (Status == 0)
            {
                Index = GetTLV(TLV_Id.Index).UINT16;
                GroupAddress = GetTLV(TLV_Id.Group_Table).UINT16;
            }

            return offset;
        }

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            // Status goes in first, and its value decides whether the entry TLVs follow. For
            // example, Status 0x0001 gives a body with only the status and attribute id.
            Add_TLV(TLV_Id.Status, Status);
            Common.TLV PIB_Id = new Common.TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            PIB_Id.UINT16 = (ushort)G3_ADP_IB_Id.GROUP_TABLE;
            _TLV_Dictionary.Add(PIB_Id.ID, PIB_Id);
            if (Status == 0)
            {
                Add_TLV(TLV_Id.Index, Index);
                Add_TLV(TLV_Id.Group_Table, GroupAddress);
            }

            // Calls the parameterless base MakeBody, not the numbered overload that the set
            // requests in this namespace use.
            return base.MakeBody();
        }
    }
}
