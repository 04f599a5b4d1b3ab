/*
 * Pairs a PRIME command with its response. Both are payload-free SimpleMessages that share
 * MessageId.PRIME_Disable_Keep_Alive_AutoAdjust. The parameterless constructors build outgoing
 * instances, and the byte-array constructors leave parsing to SimpleMessage. Each CreateMessage
 * lets a factory build the matching type from a received buffer at an offset. The response also
 * marks its flags as DC-to-client, solicited and PRIME.
 */
using ApplicationSuiteLibrary;
using PLC;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages
{
    /// <summary>
    /// Defines the PRIME disable keep alive auto adjust command
    /// </summary>
    [MiddleWareAttribute(
        (byte)MiddlewareDevices.DC,
        (byte)MessageType.Event,
        4370)]
    [MessageAttribute("DC", "Host", new string[] { "PRIME" })]
    public class PRIME_DisableKeepAliveAutoAdjust : SimpleMessage
    {

        public PRIME_DisableKeepAliveAutoAdjust()
            : base(DC_Standard.PRIME, MessageId.PRIME_Disable_Keep_Alive_AutoAdjust)
        { ; }


        public PRIME_DisableKeepAliveAutoAdjust(byte[] serialData,
          int offset)
            : base(serialData, offset)
        { ; }
        // The command is rebuilt from received bytes through the byte-array constructor, so it
        // carries no fields of its own.
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_DisableKeepAliveAutoAdjust(serialData, offset);
        }
    }
    /// <summary>
    /// Implement a PLC_Message for the response to PRIME disable keep alive auto adjust
    /// </summary>
    [MiddleWareAttribute((byte)MiddlewareDevices.DC, (byte)MessageType.Response, 8466)]
    [MessageAttribute("DC", "Device", new string[] { "PRIME" })]
    public class PRIME_DisableKeepAliveAutoAdjustResponse : SimpleMessage
    {
        public PRIME_DisableKeepAliveAutoAdjustResponse()
            : base(DC_Standard.PRIME, MessageId.PRIME_Disable_Keep_Alive_AutoAdjust)
        {
            // These flags are set only on locally built responses; parsed ones get their flags
            // from the base read.
            this.MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            this.MessageFlag.MessageSolication = MessageSolication.Solicited;
            this.MessageFlag.DC_Standard = DC_Standard.PRIME;
        }
        public PRIME_DisableKeepAliveAutoAdjustResponse(byte[] serialData,
                                  int offset)
            : base(serialData, offset)
        { ; }
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Parsing goes through SimpleMessage, so the flag settings above do not apply to
            // instances created here.
            return new PRIME_DisableKeepAliveAutoAdjustResponse(serialData, offset);
        }
    }
}
