/*
 * Models the DC's solicited confirmation of a PRIME Bind SAP, reusing the request's TLV layout,
 * SAP property, serialization and registration. Both constructors first run the parent's
 * parameterless constructor, which supplies the PRIME standard, length flag and TLVs. The
 * constructors then change only the message id and the direction and solicitation flags.
 * CreateMessage returns the confirm type.
 */
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    [MessageAttribute("DC", "Device", new string[] { "Prime" }),
        MiddleWareAttribute(MiddlewareDevices.Application_Suite, MessageType.Response, 0x210B)]
    public class PRIME_BindSAP_Confirm : PRIME_BindSAP
    {
        #region Constructors
        public PRIME_BindSAP_Confirm()
        {
            Id = PrimeMessages.PRIME_Bind_SAP_Confirm;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
        }

        public PRIME_BindSAP_Confirm(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }
        #endregion

        #region Overrides
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PRIME_BindSAP_Confirm message = new PRIME_BindSAP_Confirm(serialData, offset);
            return message;
        }
        #endregion
    }
}
