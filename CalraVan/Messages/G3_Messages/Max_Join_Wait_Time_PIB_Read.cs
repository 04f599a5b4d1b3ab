/*
 * Parses the data concentrator's reply to a G3 get-ADP-information-base request for the maximum
 * join wait time. After the base parses the body, ReadBody unwraps the ADP_IB_Response TLV into
 * the lookup that GetTLV reads and records the status. It reads the 16-bit wait time from the
 * PIB_Value TLV only when that status is zero.
 */
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.G3_Messages
{
    [Message("DC", "Device", "G3"),
    MiddleWare(MiddlewareDevices.DC_Infrastructure, MessageType.Response, 9241)]
    public class Max_Join_Wait_Time_PIB_Read : Base_PIB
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
        public ushort WaitTime
        {
            get;
            set;
        }

        public Max_Join_Wait_Time_PIB_Read()
            : base((uint)G3_ADP_IB_Id.MAX_JOIN_WAIT_TIME, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        {
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            Common.TLV adp_ib = GetTLV(TLV_Id.ADP_IB_Response);
            // Inner TLVs sit inside the response TLV's value and are parsed from position 0 of it.
            // The method still returns the offset produced by the base read.
            Read_TLV(adp_ib.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            // A non-zero status skips the value, so WaitTime keeps its earlier value, 0 on a new
            // instance.
            if (Status == 0)
            {
                WaitTime = GetTLV(TLV_Id.PIB_Value).UINT16;
            }

            return offset;
        }
    }
}
