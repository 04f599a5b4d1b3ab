/*
 * Decodes a G3 ADP information-base read response for attribute 9 into a status and a 16-bit
 * count. After the base parse, ReadBody re-indexes the TLVs nested in the ADP_IB_Response TLV and
 * reads the value only on success.
 */
namespace CalraVan.Messages.G3_Messages
{
	using ApplicationSuiteLibrary;
	using PLC_Attributes;

	[MessageAttribute("DC", "Device", new string[] { "G3" })]
	[MiddleWareAttribute(MiddlewareDevices.TCPIP, MessageType.Response, 0x2404)]
	public class Max_PAN_ConflictCount_PIB_Read : Base_PIB
	{	
		#region Properties

		[MessageDataAttribute]
		public G3_ADP_IB_Id PIB_ID
		{
			// The cast to the ADP enum does not check that the stored id is a defined member.
			get { return (G3_ADP_IB_Id)_PIB_Id; }
			set { _PIB_Id = (uint)value; }
		}

		[MessageDataAttribute]
		public ushort Status { get; set; }

		[MessageDataAttribute]
		public ushort Count { get; set; }

		#endregion

		#region Constructor

		public Max_PAN_ConflictCount_PIB_Read()
			: base(9, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
		{
		}

		#endregion

		#region BaseMessage Members

		public override int ReadBody(byte[] serialData, int offset)
		{
			offset = base.ReadBody(serialData, offset);

			// Read the ADP IB Response TLV
			Common.TLV tlv = GetTLV(TLV_Id.ADP_IB_Response);
			// Re-indexes the TLV dictionary from the nested value, so the Status and PIB_Value
			// lookups below search inside the response TLV.
			this.Read_TLV(tlv.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;
            // Only status zero reads the value; any other status leaves Count as it was, which is
            // zero on a new instance.
            if (Status == 0)
            {
                Count = GetTLV(TLV_Id.PIB_Value).UINT16;
            }

			return offset;
		}

		#endregion
	}
}
