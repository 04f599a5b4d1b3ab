/*
 * Decodes a G3 ADP information-base reply whose value is an IPv6 address. ReadBody lets the base
 * parse the frame, reads the ADP_IB_Response TLV's value from index 0 and takes Status. When
 * Status is 0, it hands the PIB_Value bytes to IPv6_Address to parse from index 0.
 */
using PLC_Attributes;
using IP_Protocols;
using ApplicationSuiteLibrary;


namespace CalraVan.Messages.G3_Messages
{
    [MiddleWare(MiddlewareDevices.G3_DC, MessageType.Notification, 9217)]
    [Message("DC", "Device", "G3")]
    public class IPv6_PIB : Base_PIB
    {

        #region Attributes
        [MessageData]
        public G3_ADP_IB_Id PIB_ID
        {
            get
            {
                return (G3_ADP_IB_Id)_PIB_Id;
            }
            set
            {
                _PIB_Id = (uint)value;
            }
        }

        /// <summary>
        /// Get the status of response
        /// </summary>
        [MessageData]
        public ushort Status { get; set; }

        /// <summary>
        /// ADP address of G3 Modem
        /// </summary>
        [MessageData]
        public IPv6Address IPv6_Address { get; set; }
        #endregion
        public IPv6_PIB()
            : base(1u, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        {
            // The address object is created here because ReadBody fills it in place rather than
            // assigning a new one. If IPv6_Address were set to null, a Status 0 reply could not be
            // read into it.
            IPv6_Address = new IPv6Address();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            Common.TLV tlv = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(tlv.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;

            if (Status == 0)
            {
                IPv6_Address.ReadIPv6Address(GetTLV(TLV_Id.PIB_Value).Value,0);
            }

            return offset;
        }

    }
}
