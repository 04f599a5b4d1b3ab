/*
 * Builds a G3 ADP information-base write request that sets attribute 28 to KRT. MakeBody fills the
 * inherited TLV dictionary with a PIB id entry and a PIB value entry, then lets the base overload
 * MakeBody(2338) assemble the body from them.
 */
namespace CalraVan.Messages.G3_Messages
{
	using ApplicationSuiteLibrary;
	using PLC_Attributes;

	[MessageAttribute("DC", "Host", new string[] { "G3" })]
	[MiddleWareAttribute(MiddlewareDevices.TCPIP, MessageType.Request, 0x1412)]
	public class KRT_PIB_Write : Base_PIB
	{	
		#region Properties

		[MessageDataAttribute]
        public ushort KRT { get; set; }

		#endregion

		#region Constructor

		public KRT_PIB_Write()
			: base(28, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
		{
		}

		#endregion

		#region BaseMessage Members

		public override byte[] MakeBody()
		{
			// Clearing first is required: Add throws on a duplicate key if MakeBody runs more than
			// once on the same instance.
			_TLV_Dictionary.Clear();
			
            // PIB ID
			Common.TLV tlv = new Common.TLV(TLV_Id.PIB_Id, sizeof(ushort), LengthFlag.Short);
			// Matches the 28 passed to the base constructor.
			tlv.UINT16 = 28;
			_TLV_Dictionary.Add(tlv.ID, tlv);

            // PIB Value
            tlv = new Common.TLV(TLV_Id.PIB_Value, sizeof(byte), LengthFlag.Short);
            tlv.UINT16 = KRT;
            _TLV_Dictionary.Add(tlv.ID, tlv);

			return MakeBody(2338);
		}

		#endregion
	}
}
