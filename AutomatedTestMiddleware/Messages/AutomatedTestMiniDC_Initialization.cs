/*
 * Defines the host's initialization request for the TestMinDC device, carrying only a COM port
 * name and registered as message 12288.
 */
using System.Xml.Serialization;
using ApplicationSuiteLibrary;

using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages
{
    [PLC_Attributes.MiddleWareAttribute(MiddlewareDevices.TestMinDC, PLC_Attributes.MessageType.Request, 12288)]
    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    public class AutomatedTestMiniDC_Initialization : XmlBaseMessage
    {
        [MessageDataAttribute]
        public string ComPort { get; set; }

        public AutomatedTestMiniDC_Initialization()
        {
            // Matches the attribute's 12288.
            Id = 12288;
        }

    }
}
