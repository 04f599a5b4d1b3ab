/*
 * Defines the host's request to set up Wireshark capture for the TestG3 and TestPrime devices,
 * registered as message 12292. It names a COM port, an SCI port, a sniffer name and the capture
 * file path. StartWireSharkLogging and EndWireSharkLogging carry no data and share its device
 * list.
 */
using System;

using System.Xml.Serialization;
using ApplicationSuiteLibrary;

using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages
{
    [MessageAttribute(Type = "SNIFFER", Source = "Host", DeviceTypeArray = new string[] { "G3", "PRIME" })]
    [PLC_Attributes.MiddleWareAttribute(	PLC_Attributes.MessageType.Request, 
                                            12292,
                                            new MiddlewareDevices[]
	                                        {
                                                MiddlewareDevices.TestG3,
                                                MiddlewareDevices.TestPrime
                                        })]
    public class InitializeWireShark : XmlBaseMessage
    {
        [MessageDataAttribute]
        public string ComPort   { get; set; }

        [MessageDataAttribute]
        public PLC_Message_Library.Port SCI_Port   { get; set; }

        [MessageDataAttribute]
        public string Sniffer_Name { get; set; }

        [MessageDataAttribute]
        public string Path_Name { get; set; }

        public InitializeWireShark()
        {
            Id = 12292;
            
            // Fields start at placeholder values, so any the caller leaves unset are serialized as
            // "Invalid", Port.Invalid, "Unnamed" and "Sniffer.pcap".
            ComPort = "Invalid";
            SCI_Port = PLC_Message_Library.Port.Invalid;
            Sniffer_Name = "Unnamed";
            Path_Name = "Sniffer.pcap";
        }

    }
}
