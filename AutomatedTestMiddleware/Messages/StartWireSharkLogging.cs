/*
 * Defines the data-less host request that starts Wireshark capture logging on the TestG3 and
 * TestPrime devices, registered as message 12294.
 */
using System;

using System.Xml.Serialization;
using ApplicationSuiteLibrary;

using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages
{
    [PLC_Attributes.MiddleWareAttribute(	PLC_Attributes.MessageType.Request, 
                                            12294,
                                            new MiddlewareDevices[]
	                                        {
                                                MiddlewareDevices.TestG3,
                                                MiddlewareDevices.TestPrime
                                        })]
    [MessageAttribute(Type = "SNIFFER", Source = "Host")]
    public class StartWireSharkLogging: XmlBaseMessage
    {
        public StartWireSharkLogging()
        {
            // Id matches MiddleWareAttribute's 12294; XmlBaseMessage already stamps MessageTime,
            // so only Id is set here.
            Id = 12294;
        }
    }
}
