/*
 * Builds a G3 ADP information-base write request that sets attribute 25 to Retries. MakeBody fills
 * the inherited TLV dictionary with a PIB id entry and a two-byte PIB value entry, then lets the
 * base overload MakeBody(2338) assemble the body from them.
 */
namespace CalraVan.Messages.G3_Messages
{
	using ApplicationSuiteLibrary;
	using PLC_Attributes;
    using Common;

	[MessageAttribute("DC", "Host", new string[] { "G3" })]
	[MiddleWareAttribute(MiddlewareDevices.TCPIP, MessageType.Request, 0x140F)]
	public class RreqRetries_PIB_Write : Base_PIB
	{	
		#region Properties

		[MessageDataAttribute]
        public ushort Retries { get; set; }

		#endregion

		#region Constructor

		public RreqRetries_PIB_Write()
			: base(25, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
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
			TLV tlv = new TLV(TLV_Id.PIB_Id, sizeof(ushort), LengthFlag.Short);
			// Matches the 25 passed to the base constructor.
			tlv.UINT16 = 25;
			_TLV_Dictionary.Add(tlv.ID, tlv);

            // PIB Value
            tlv = new TLV(TLV_Id.PIB_Value, sizeof(ushort), LengthFlag.Short);
            tlv.UINT16 = Retries;
            _TLV_Dictionary.Add(tlv.ID, tlv);

			return MakeBody(2338);
		}

		#endregion
	}
}
