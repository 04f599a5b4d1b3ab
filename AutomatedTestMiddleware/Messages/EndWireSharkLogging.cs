/*
 * Defines the host's request to end Wireshark capture logging on the TestG3 and TestPrime devices.
 * It has no data fields, so its message number alone carries its meaning.
 */
using System;

using ApplicationSuiteLibrary;

using System.Xml.Serialization;

using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages
{
    [MessageAttribute(Type = "SNIFFER", Source = "Host")]
    [PLC_Attributes.MiddleWareAttribute(	PLC_Attributes.MessageType.Request, 
                                            12295,
                                            new MiddlewareDevices[]
	                                        {
                                                MiddlewareDevices.TestG3,
                                                MiddlewareDevices.TestPrime
                                        })]
    public class EndWireSharkLogging : XmlBaseMessage
    {
        public EndWireSharkLogging()
        {
            // Id matches the 12295 in MiddleWareAttribute.
            Id = 12295;
        }
    }
}
