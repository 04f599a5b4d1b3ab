/*
 * Status reply for setting PHY RX test parameters. It adds a serialized text detail to
 * Status_Reply and fixes its Id.
 */
namespace AutomatedTestMiddleware.Messages
{
    using PLC_Attributes;
    using PLC_Host_Message_Library;

    [Message("PHY_TEST", "Host", "PHY_TEST")]
    [MiddleWare(MessageType.Response, 12299, MiddlewareDevices.PRIME_LLC_CP_601_DEVICE)]
    public class Set_PHY_RX_Test_Parameters_Status : Status_Reply
    {
        string statusDetails;

        [MessageData()]
        public string StatusDetails
        {
            get { return statusDetails; }
            set { statusDetails = value; }
        }

        public Set_PHY_RX_Test_Parameters_Status()
        {
            // Uses the same number given to this type's MiddleWare attribute.
            Id = 12299;
        }
    }
}
