/*
 * Builds a G3 ADP information-base write request that sets attribute 16 to MaxHops. MakeBody fills
 * the inherited TLV dictionary with a PIB id entry and a PIB value entry, then lets the base
 * overload MakeBody(2338) assemble the body from them.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
	[MessageAttribute("DC", "Host", new string[] { "G3" })]
	[MiddleWareAttribute(MiddlewareDevices.TCPIP, MessageType.Request, 0x1407)]
	public class MaxHops_PIB_Write : Base_PIB
	{	
		#region Properties

		[MessageDataAttribute]
        public ushort MaxHops { get; set; }
	
		#endregion

		#region Constructor

		public MaxHops_PIB_Write()
			: base(16, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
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
			// Matches the 16 passed to the base constructor.
			tlv.UINT16 = 16;
			_TLV_Dictionary.Add(tlv.ID, tlv);

            // PIB Value
            tlv = new Common.TLV(TLV_Id.PIB_Value, sizeof(byte), LengthFlag.Short);			
            tlv.UINT16 = MaxHops;
            _TLV_Dictionary.Add(tlv.ID, tlv);

			return MakeBody(2338);
		}

		#endregion
	}
}
