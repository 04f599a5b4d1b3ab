/*
 * An internal contract for a message header's reply type, origin and sequence byte.
 */
namespace PLC_Message_Library
{
    internal interface iPLC_MessageHeader
    {
        Reply Reply { get; set; }
        Origin Origin { get; set; }
        byte Sequence { get; set; }
    }
}
