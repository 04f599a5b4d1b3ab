/*
 * Decodes a G3 device response that reports one neighbor-table entry, read through the ADP
 * information base with PIB id 13. ReadBody lets Base_PIB parse the message, unpacks the nested
 * ADP response TLV and reads the status. Only on success does it copy each neighbor field from its
 * own TLV into a property; on failure those properties keep whatever values they already held.
 */
namespace CalraVan.Messages.G3_Messages
{
    using System;
	using Common;
    using Enums;
    using PLC_Attributes;
    using PLC_Host_Message_Library;

    [Message("DC", "Device", "G3")]
    [MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Response, 9237)]
    public class NeighborTable_PIB_Read : Base_PIB
    {
        public NeighborTable_PIB_Read()
            :base(13, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        { }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);

            TLV tlv = GetTLV(TLV_Id.ADP_IB_Response);
            // Status and the neighbor fields are looked up only after the response TLV's value has
            // been unpacked from position 0. This nested read does not move the offset that
            // ReadBody returns.
            Read_TLV(tlv.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;
            if (Status == (int)G3_Status.Success)
            {
                Index = GetTLV(TLV_Id.Index).UINT16;
                ShortAddress = GetTLV(TLV_Id.Short_Address).UINT16;
                // Casting the 16-bit value to the enum does no range check, so a code outside
                // G3_Modulation is stored as it is; PhaseInfo is cast the same way.
                Modulation = (G3_Modulation)GetTLV(TLV_Id.Modulation).UINT16;
                TX_Gain = GetTLV(TLV_Id.TX_Gain).UINT16;
                TX_Resolution = GetTLV(TLV_Id.TX_Res).UINT16;
                // TX_Coeff and ToneMap are the two fields read as 32-bit values; every other field
                // uses 16 bits.
                TX_Coeff = GetTLV(TLV_Id.TX_Coeff).UINT32;
                LQI = GetTLV(TLV_Id.LQI).UINT16;
                Age = GetTLV(TLV_Id.Table_Entry_Age).UINT16;
                ToneMap = GetTLV(TLV_Id.Tone_Map).UINT32;
                ValidTime = GetTLV(TLV_Id.Neighbor_Valid_Time).UINT16;
                PhaseInfo = (RelativePhase)(GetTLV(TLV_Id.Phase_Info).UINT16);
            }
            return offset;
        }

        [MessageData]
        public G3_ADP_IB_Id PIB_ID
        {
            get { return (G3_ADP_IB_Id)_PIB_Id; }
            set { _PIB_Id = (uint)value; }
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
        public ushort ShortAddress
        {
            get;
            set;
        }

        [MessageData]
        public G3_Modulation Modulation
        {
            get;
            set;
        }

        [MessageData]
        public ushort TX_Gain
        {
            get;
            set;
        }

        [MessageData]
        public ushort TX_Resolution
        {
            get;
            set;
        }

        [MessageData]
        public uint TX_Coeff
        {
            get;
            set;
        }
        [MessageData]
        public ushort LQI
        {
            get;
            set;
        }

        [MessageData]
        public ushort Age
        {
            get;
            set;
        }
        [MessageData]
        public uint ToneMap
        {
            get;
            set;
        }

        [MessageData]
        public ushort ValidTime
        {
            get;
            set;
        }

        [MessageData]
        public RelativePhase PhaseInfo
        {
            get;
            set;
        }
    }
}
