/*
 * Defines the PRIME request to take a device off the blacklist. It inherits all fields and body
 * handling from PRIME_AddToBlackList, and changes only the message id and the type that
 * CreateMessage returns.
 */
using System.Linq;
using PLC_Attributes;
using IP_Protocols;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    /// <summary>
    /// Message: PRIME_DeviceRemoveFromBlackList
    /// Description: Remove a device from the blacklist
    /// </summary>
    [Message("DC", "Host", "Prime"),
    MiddleWare(MiddlewareDevices.PRIME_DC_Infrastructure, MessageType.Request, 4372)]
    public class PRIME_RemoveFromBlackList : PRIME_AddToBlackList
    {
        public PRIME_RemoveFromBlackList()
            : base()
        {
            // The base constructor runs first, so this assignment replaces the id it set.
            this.Id = (uint)MessageId.PRIME_RemoveFrmBlckLst;
        }

        /// <summary>
        /// This path does not run the id assignment above. The instance holds whatever the base
        /// constructor's parse leaves.
        /// </summary>
        public PRIME_RemoveFromBlackList(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }

        /// <summary>
        /// Overridden so the factory produces this type instead of the base add-to-blacklist
        /// message.
        /// </summary>
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PRIME_RemoveFromBlackList msg = new PRIME_RemoveFromBlackList(serialData, offset);
            return msg;
        }
    }
}
