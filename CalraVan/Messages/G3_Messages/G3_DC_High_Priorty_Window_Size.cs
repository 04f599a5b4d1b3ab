/*
 * Builds a G3 set-MAC-information-base request that writes the high-priority window size. The base
 * is constructed with the HP_WINDOW_SIZE attribute id. MakeBody refills the shared TLV dictionary
 * with an id TLV and a one-byte value TLV, then hands off to the numbered base MakeBody overload.
 */
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [Message("DC", "Host", "G3"),
    MiddleWare(MiddlewareDevices.DC_Infrastructure, MessageType.Request, 5153)]
    public class G3_DC_High_Priorty_Window_Size : Base_PIB
    {
        [MessageData]
        public byte High_Priority_Window_Size { get; set; }

        public G3_DC_High_Priorty_Window_Size() : base((uint)G3_MAC_PIB_Id.HP_WINDOW_SIZE, DC_Standard.G3, MessageId.G3_Set_MAC_IB) { }

        public override byte[] MakeBody()
        {
            // Clearing first means each call starts from an empty set of TLVs instead of adding to
            // the previous call's entries.
            _TLV_Dictionary.Clear();
            //PIB ID
            TLV PIB_Id = new TLV(Messages.TLV_Id.PIB_Id, 4, LengthFlag.Short);
            // The id TLV is 4 bytes wide, but the value passes through a ushort cast, so only the
            // low 16 bits of _PIB_Id are stored.
            PIB_Id.UINT32 = (ushort)_PIB_Id;
            _TLV_Dictionary.Add(PIB_Id.ID, PIB_Id);
            //Window Size
            TLV PIB_Value = new TLV(Messages.TLV_Id.PIB_Value, 1, LengthFlag.Short);
            PIB_Value.BYTE = High_Priority_Window_Size;
            _TLV_Dictionary.Add(PIB_Value.ID, PIB_Value);

            return MakeBody(2342);
        }
    }
}
