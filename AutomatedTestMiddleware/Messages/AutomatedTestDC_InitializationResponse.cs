/*
 * Defines the device's reply to the DC initialization request: the same address and three port
 * fields as AutomatedTestDC_Initialization, plus a 16-bit Status. It is registered under message
 * number 12291 for the TestDC and ExtendedTestDC devices.
 */
using System;

using System.Xml.Serialization;
using ApplicationSuiteLibrary;

using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages
{
    [PLC_Attributes.MiddleWareAttribute(	PLC_Attributes.MessageType.Response,
                                        12291, 
                                        new MiddlewareDevices[]
	                                        {
                                                MiddlewareDevices.TestDC,
                                                MiddlewareDevices.ExtendedTestDC
                                        })]
    [MessageAttribute("DC", "Device", new string[] { "PRIME", "G3" })]
    public class AutomatedTestDC_InitializationResponse : XmlBaseMessage
    {
        [MessageDataAttribute]
        public string IPv4_Address { get; set; }

        [MessageDataAttribute]
        public UInt16 Data_Port { get; set; }

        [MessageDataAttribute]
        public UInt16 Management_Port { get; set; }

        [MessageDataAttribute]
        public UInt16 Conformance_Port { get; set; }

        // Status is the only field the request lacks, and as a UInt16 it ranges from 0 to 65535.
        [MessageDataAttribute]
        public UInt16 Status { get; set; }

        public AutomatedTestDC_InitializationResponse()
        {
            // Id matches the 12291 in MiddleWareAttribute, one above the request's 12290.
            Id =  12291;
        }
    }
}
