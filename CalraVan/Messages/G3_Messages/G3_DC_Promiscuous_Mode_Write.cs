/*
 * Builds a G3 set-MAC-information-base request that switches promiscuous mode using the Enabled
 * byte. MakeBody clears the shared TLV dictionary and adds the attribute id TLV and a one-byte
 * value TLV. The numbered base MakeBody overload then builds the body from them.
 */
using Common;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.G3_Messages
{
    [Message("DC", "Host", "G3"),
    MiddleWare(MiddlewareDevices.DC_Infrastructure, MessageType.Request, 5180)]
    public class G3_DC_Promiscuous_Mode_Write : Base_PIB
    {
        [MessageData] public byte Enabled { get; set; }

        public G3_DC_Promiscuous_Mode_Write() : base((uint)G3_MAC_PIB_Id.PROMISCUOUS_MODE, DC_Standard.G3, MessageId.G3_Set_MAC_IB) { }

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            //PIB ID
            TLV PIB_Id = new TLV(Messages.TLV_Id.PIB_Id, 4, LengthFlag.Short);
            // The ushort cast means only the low 16 bits of _PIB_Id reach the 4-byte id TLV.
            PIB_Id.UINT32 = (ushort)_PIB_Id;
            _TLV_Dictionary.Add(PIB_Id.ID, PIB_Id);
            //Promisuious Mode
            TLV PIB_Value = new TLV(Messages.TLV_Id.PIB_Value, 1, LengthFlag.Short);
            // Enabled is copied as given, so any byte value passes through unchanged.
            PIB_Value.BYTE = Enabled;
            _TLV_Dictionary.Add(PIB_Value.ID, PIB_Value);

            return MakeBody(2342);
        }
    }
}
