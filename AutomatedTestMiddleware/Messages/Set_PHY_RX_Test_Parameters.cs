/*
 * Holds the receive-side PHY test settings for request 12298 to the PHY test device. Each property
 * marked with MessageDataAttribute is one field of the message. The constructor sets the Id and
 * the defaults.
 */
using System;

using System.Xml.Serialization;
using ApplicationSuiteLibrary;

using PLC_Attributes;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace AutomatedTestMiddleware.Messages
{
    /// <summary>
    /// The 12298 here must match the Id set in the constructor, or the attribute and the message
    /// will disagree.
    /// </summary>
    [PLC_Attributes.MiddleWareAttribute(PLC_Attributes.MessageType.Request, 12298, new MiddlewareDevices[] { MiddlewareDevices.PHYTest })]
    [MessageAttribute("PHY_TEST", "Host", new string[] { "PHY_TEST" })]
    public class Set_PHY_RX_Test_Parameters : XmlBaseMessage
    {
        [MessageDataAttribute]
        public PLC_Message_Library.DeviceType DeviceType { get; set; }

        [MessageDataAttribute]
        public PLC_Message_Library.TestMode TestMode { get; set; }

        // Two DataPattern names share the value 3, so a value of 3 cannot show whether
        // PRIME_Cert_Data or G3_IOT_TC1 was chosen.
        [MessageDataAttribute]
        public DataPattern DataPattern { get; set; }

        [MessageDataAttribute]
        public byte StaticPattern { get; set; }

        [MessageDataAttribute]
        public PLC_Host_Message_Library.AGC AGC { get; set; }

        [MessageDataAttribute]
        public ROBO ROBO { get; set; }

        [MessageDataAttribute]
        public BlockLevelInterLeaver BLI { get; set; }

        [MessageDataAttribute]
        public CoherentModulation COH { get; set; }

        [MessageDataAttribute]
        public BandSelection BandSelection { get; set; }

        [MessageDataAttribute]
        public RX_GAIN Gain { get; set; }

        [MessageDataAttribute]
        public PLC_Message_Library.ToneMask ToneMask { get; set; }

        // Being a UInt16, it ranges from 0 to 65535 and stays 0 unless the caller sets it.
        [MessageDataAttribute]
        public UInt16 ReportInterval { get; set; }

        public Set_PHY_RX_Test_Parameters()
        {
            // The id of the MiddleWareAttribute
            Id = 12298;

            // The 14 passed to ToneMask is left as it stands.
            ToneMask = new PLC_Message_Library.ToneMask(14);
            // Without these defaults the enum properties would start at their zero values;
            // DeviceType, TestMode, DataPattern and ReportInterval still do.
            AGC = AGC.Enable;
            // Each default is set once here, and a caller may overwrite any of them before the
            // message is sent.
            ROBO = ROBO.Enable;
            BLI = BlockLevelInterLeaver.Enable;
            COH = CoherentModulation.Differential;
            BandSelection = BandSelection.LowTones;
            Gain = RX_GAIN.Normal;
        }
    }
}
