/*
 * Represents the PRIME event reporting the end of a unicast firmware update for one device,
 * carrying its EUI, two text states and a page count. The parameterless constructor builds an
 * empty outgoing event. The other constructor reads a received generic PRIME_Event and fills every
 * field from its _SpecificInfoDictionary, keyed by ushort codes.
 */
using System;
using System.Text;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.PRIME_Messages
{
    [MessageAttribute("DC", "Device", "Prime")]
    [MiddleWareAttribute(MiddlewareDevices.PLC, MessageType.Event, 8716)]
    public class UnicastFirmwareUpdateEnd : PRIME_Event
    {
        private ByteArray m_EUI;
        private string m_state;
        private string m_fsm_state;
        private uint m_pagesSent;

        [MessageDataAttribute]
        public ByteArray EUI
        {
            get { return m_EUI; }
            set { m_EUI = value; }
        }

        [MessageDataAttribute]
        public string State
        {
            get { return m_state; }
            set { m_state = value; }
        }

        [MessageDataAttribute]
        public string FSM_State
        {
            get { return m_fsm_state; }
            set { m_fsm_state = value; }
        }

        [MessageDataAttribute]
        public uint Pages_Sent
        {
            get { return m_pagesSent; }
            set { m_pagesSent = value; }
        }

        /// <summary>
        /// Only EventId and a six-byte EUI are set, so State and FSM_State stay null and Pages_Sent
        /// stays zero.
        /// </summary>
        public UnicastFirmwareUpdateEnd() : base()
        {
            this.EventId = PRIME_EventId.UnicastFirmwareUpgradeEnd;
            EUI = new ByteArray(6);
        }


        public UnicastFirmwareUpdateEnd(PRIME_Event msg)  : base(msg)
        {

            try
            {

                // The cast expects this entry's Value to already be a ByteArray.
                this.EUI = (ApplicationSuiteLibrary.ByteArray)this._SpecificInfoDictionary[(ushort)0x0603].Value;
                var sByte = _SpecificInfoDictionary[(ushort)0x616].Value;
                var txt = Encoding.ASCII.GetString(sByte);
                // Trailing NUL padding is removed, so "IDLE\0\0" becomes "IDLE".
                this.m_state = txt.TrimEnd(new[] { '\0' });
                sByte = _SpecificInfoDictionary[(ushort)0x617].Value;
                txt = Encoding.ASCII.GetString(sByte);
                this.m_fsm_state = txt.TrimEnd(new[] { '\0' });
                this.m_pagesSent = this._SpecificInfoDictionary[(ushort)0x623].UINT32;

            }
            catch (Exception e)
            {
                // A missing key, a failed cast or a decode error all surface as
                // InvalidMessageException.
                throw new InvalidMessageException("Invalid Node Registration event message: " + e.Message);
            }
        }

    }
}
