/*
 * Defines the TestMinDC reply to its initialization request, the COM port name plus a 16-bit
 * Status, registered as message 12289.
 */
using System;

using System.Xml.Serialization;
using ApplicationSuiteLibrary;

using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages
{
    [PLC_Attributes.MiddleWareAttribute(MiddlewareDevices.TestMinDC, PLC_Attributes.MessageType.Response, 12289)]
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    public class AutomatedTestMiniDC_InitializationResponse : XmlBaseMessage
    {
        [MessageDataAttribute]
        public string ComPort { get; set; }

        [MessageDataAttribute]
        public UInt16 Status { get; set; }

        public AutomatedTestMiniDC_InitializationResponse()
        {
            // Matches the attribute's 12289, one above the request's 12288.
            Id = 12289;
        }

    }
}
