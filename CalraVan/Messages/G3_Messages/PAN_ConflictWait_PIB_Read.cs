/*
 * Decodes a G3_Get_ADP_IB response that carries a status and a 16-bit delay for PIB 8. ReadBody
 * lets the base class read the common part, unpacks the nested ADP_IB_Response TLV into the TLV
 * set, then reads Status and, only when the status is zero, Delay.
 */
using System;
using PLC_Attributes;
using Common;


namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.G3_CENELEC_A_Manager, (MessageType)MessageType.Response, 9219)]
    [MessageAttribute("DC", "Device", "G3")]
    public class PAN_ConflictWait_PIB_Read : Base_PIB
    {
        #region Variables
        #endregion

        #region Properties

        [MessageData()]
        public G3_ADP_IB_Id PIB_ID
        {
            // Exposes the numeric PIB id held by the base class as the G3_ADP_IB_Id enum, and the
            // setter stores it back as a UInt32.
            get
            {
                return (G3_ADP_IB_Id)_PIB_Id;
            }

            set
            {
                _PIB_Id = ((UInt32)value);
            }
        }


        [MessageData()]
        public UInt16 Status
        {
            get;
            set;
        }

        [MessageData()]
        public UInt16 Delay
        {
            get;
            set;
        }
        #endregion

        #region Extended Api

        #endregion

        #region Constructors
        public PAN_ConflictWait_PIB_Read()
            : base(8, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        { }
        #endregion

        #region Abstract Methods

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            TLV response = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(response.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;
            // A nonzero status leaves Delay untouched, so it keeps its earlier value, which is 0
            // on a new instance.
            if (Status == (ushort)0)
            {
                Delay = GetTLV(TLV_Id.PIB_Value).UINT16;
            }
            return offset;
        }

        #endregion

    }
}
