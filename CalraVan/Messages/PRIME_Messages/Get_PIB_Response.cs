/*
 * Turns a generic PRIME event into a get-PIB response by pulling the PIB id, the raw PIB value
 * and, when present, an EUI out of the event's specific-info dictionary. Any failure while reading
 * these becomes an InvalidMessageException.
 */
using System;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Host_Message_Library;

namespace CalraVan.Messages.PRIME_Messages
{
    [MessageAttribute("DC", "Device", "Prime")]
    [MiddleWareAttribute(MiddlewareDevices.LinkPro, MessageType.Response, 0x2213)]
    public class Get_PIB_Response : PRIME_Event
    {
        [MessageDataAttribute]
        public MAC_PIB PIB_Id
        {
            get;
            set;
        }

        [MessageDataAttribute]
        public ByteArray PIB_Value
        {
            get;
            set;
        }

        [MessageDataAttribute]
        public ByteArray EUI
        {
            get;
            set;
        }
        public Get_PIB_Response()
        {
            // The parameterless form only tags the event id and sets empty arrays, ready for a
            // message built in code.
            EventId = PRIME_EventId.GetPibResponse;
            EUI = new ByteArray(0);

            PIB_Value = new ByteArray(0);
        }

        public Get_PIB_Response(PRIME_Event msg)
            : base(msg)
        {
            // Both arrays start empty, so an absent optional EUI leaves a zero-length value
            // instead of null.
            EUI = new ByteArray(0);
            PIB_Value = new ByteArray(0);
            try
            {
                // Keys 0x0626 and 0x0621 are required; a missing key throws, and the catch below
                // rewraps it with the original exception text.
                PIB_Id = (MAC_PIB)_SpecificInfoDictionary[(UInt16)0x0626].UINT16;
                PIB_Value = (ByteArray)_SpecificInfoDictionary[(UInt16)0x0621].Value;
                // The EUI entry is optional and is read only when its key is present.
                if (_SpecificInfoDictionary.ContainsKey((UInt16)0x603))
                    EUI = (ByteArray)_SpecificInfoDictionary[(UInt16)0x603].Value;
            }
            catch (Exception ex)
            {
                throw new InvalidMessageException("Invalid Node Registration event message: " + ex.Message);
            }

        }
    }
}
