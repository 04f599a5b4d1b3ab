/*
 * Turns a generic PRIME event into a unicast firmware-update-start event. The value of the TLV
 * with id 1088 holds further TLVs. The constructor parses them in sequence, makes them the new
 * specific-info dictionary, and reads the EUI, the page size and an ASCII file name from it.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ApplicationSuiteLibrary;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages.PRIME_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.Prime_Manager, MessageType.Response, 8715)]
    [MessageAttribute("DC", "Device", "Prime")]
    public class UnicastFirmwareUpdateStart : PRIME_Event
    {
        [MessageDataAttribute()]
        public ByteArray EUI { get; set; }

        [MessageDataAttribute()]
        public UInt16 PageSize { get; set; }

        [MessageDataAttribute()]
        public string Filename { get; set; }

        public UnicastFirmwareUpdateStart():base()
        {
            EventId = PRIME_EventId.UnicastFirmwareUpgradeStart; 
            EUI = new ByteArray(6);
        }

        public UnicastFirmwareUpdateStart(PRIME_Event msg)
            : base(msg)
        {
            try
            {
                // This entry has to be taken before the dictionary is replaced, because the
                // replacement drops every outer entry, including this one.
                TLV VendorSpecificEvent = _SpecificInfoDictionary[(ushort)1088];

                _SpecificInfoDictionary = new Dictionary<ushort, TLV>();

                int offset = 0;
                TLV tlv;
                // Each TLV constructor moves offset past the bytes it reads, so the loop ends once
                // the nested bytes are used up. If an id appears twice, the later entry overwrites
                // the earlier one.
                while (offset < VendorSpecificEvent.Value.Length)
                {
                    tlv = new TLV(VendorSpecificEvent.Value, ref offset, LengthFlag.Short);
                    _SpecificInfoDictionary[tlv.ID] = tlv;
                }
                EUI = (ByteArray)_SpecificInfoDictionary[(ushort)1539].Value;
                PageSize = _SpecificInfoDictionary[(ushort)1544].UINT16;

                byte[] name = _SpecificInfoDictionary[(ushort)1545].Value;

                string n = System.Text.Encoding.ASCII.GetString(name);

                // Trailing zero padding is removed, so the bytes of "fw.bin" followed by two zero
                // bytes give "fw.bin".
                Filename = n.TrimEnd('\0');

            }
            catch (Exception e)
            {
                throw new InvalidMessageException("Invalid Node Registration event message: " + e.Message);
            }

        }
    }
}
