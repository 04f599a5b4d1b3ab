using System;

using ApplicationSuiteLibrary;

using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages
{
    /// <summary>
    /// Request 12296 flashes the firmware file on every checked modem; each modem's outcome comes
    /// back as a FirmwareUpgradeStatus (12297).
    /// </summary>
    [MessageAttribute(Type = "PLC", Source = "Host")]
    [PLC_Attributes.MiddleWareAttribute(    PLC_Attributes.MessageType.Request,
                                            12296,
                                            new MiddlewareDevices[]
                                            {
                                                MiddlewareDevices.TestG3,
                                                MiddlewareDevices.TestPrime
                                        })]
    public class FirmwareUpgradeRequest : XmlBaseMessage
    {
        /// <summary>
        /// The .sbin or .srec file, as the middleware's machine sees it.
        /// </summary>
        [MessageDataAttribute]
        public string Filename { get; set; }

        public FirmwareUpgradeRequest()
        {
            Id = 12296;
        }
    }
}
