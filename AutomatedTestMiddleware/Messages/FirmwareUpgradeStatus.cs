namespace AutomatedTestMiddleware.Messages
{
    using PLC_Attributes;
    using PLC_Host_Message_Library;

    /// <summary>
    /// Outcome of a firmware upgrade on one modem, sent by FirmwareFlash to the test system.
    /// </summary>
    [Message("PLC", "Device")]
    [MiddleWare(MessageType.Response, 12297, MiddlewareDevices.TestG3, MiddlewareDevices.TestPrime)]
    public class FirmwareUpgradeStatus : Status_Reply
    {
        string statusDetails;

        [MessageData()]
        public string StatusDetails
        {
            get { return statusDetails; }
            set { statusDetails = value; }
        }

        public FirmwareUpgradeStatus()
        {
            Id = 12297;
        }
    }
}
