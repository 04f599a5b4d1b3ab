/*
 * Defines the host's request to initialize a test DC. It carries an IPv4 address and data,
 * management and conformance port numbers, each marked with MessageDataAttribute.
 * MiddleWareAttribute ties message number 12290 to the TestDC and ExtendedTestDC devices.
 * AutomatedTestDC_InitializationResponse carries the matching reply under 12291.
 */
using System;

using System.Xml.Serialization;
using ApplicationSuiteLibrary;

using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages
{
    [MessageAttribute("DC", "Host", new string[] { "PRIME", "G3" })]
    [PLC_Attributes.MiddleWareAttribute(	PLC_Attributes.MessageType.Request, 
                                            12290,
                                            new MiddlewareDevices[]
	                                        {
                                                MiddlewareDevices.TestDC,
                                                MiddlewareDevices.ExtendedTestDC
                                        })]
    public class AutomatedTestDC_Initialization : XmlBaseMessage
    {
        [MessageDataAttribute]
        public string IPv4_Address
        {
            get { return _IPv4_Address; }
            set { _IPv4_Address = value; }
        } private string _IPv4_Address;

        [MessageDataAttribute]
        public UInt16 Data_Port { get; set; }

        [MessageDataAttribute]
        public UInt16 Management_Port { get; set; }

        [MessageDataAttribute]
        public UInt16 Conformance_Port { get; set; }

        public AutomatedTestDC_Initialization()
        {
            // Id repeats the 12290 given to MiddleWareAttribute, so the two literals need to
            // change together.
            Id = 12290;
        }

    }
}
