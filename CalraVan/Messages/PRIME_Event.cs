/*
 * Base for PRIME event messages that the DC sends unsolicited to the client. ReadBody unpacks an
 * outer header TLV into the shared TLV dictionary, takes EventId, Number and Time from it, and
 * splits the optional Event_Specific_Info TLV into _SpecificInfoDictionary. CreateMessage parses a
 * frame this way and then branches on EventId. It passes the parsed instance to the copy
 * constructor of a specific event class, which reads its own fields from _SpecificInfoDictionary.
 * An EventId with no branch raises InvalidMessageException. MakeBody produces an empty body.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PLC_Attributes;
using Common;
using ApplicationSuiteLibrary;
using PLC_Host_Messages;


namespace CalraVan.Messages
{
    /// <summary>
    /// Event message from device to client when specific event occurs(device was registered on subnetwork, etc.)
    /// </summary>
    [MessageAttribute("DC", "Host", new String[] { "Prime" })]
    [MiddleWareAttribute(MiddlewareDevices.Generic_Device, MessageType.Response, 0x211B)]
    public class PRIME_Event : BaseMessage
    {
        #region Construction
        // Defaults describe an unsolicited DC-to-client PRIME event whose id stays Undefined until
        // a frame is parsed.
        public PRIME_Event() 
        {
            this.Id = (uint)MessageId.PRIME_Event;
            base.MessageFlag.DC_Standard = DC_Standard.PRIME;
            base.MessageFlag.LengthFlag = LengthFlag.Short;
            base.MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            base.MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            this.EventId = PRIME_EventId.Undefined;
        }
        // this() sets the flags before ReadMessage parses the frame.
        public PRIME_Event(byte[] serialData,int offset) : this()
        {
            this.ReadMessage(serialData, offset);
        }
        // Copy constructor used by the event subclasses during dispatch. The TLV and specific-info
        // dictionaries are assigned by reference, so the derived event shares them with the parsed
        // source.
        public PRIME_Event(PRIME_Event msg)
        {
            this.EventId = msg.EventId;
            this.Number = msg.Number;
            this.Time = msg.Time;
            this._TLV_Dictionary = msg._TLV_Dictionary;
            this.Id = msg.Id;
            this.MessageTime = msg.MessageTime;
            this.MessageFlag = msg.MessageFlag;
            this.MessageBodyLength = msg.MessageBodyLength;
            this._SpecificInfoDictionary = msg._SpecificInfoDictionary;
        }
        #endregion

        #region Properties
        /// <summary>
        /// PRIME event occurred on DC
        /// </summary>
        [MessageData]
        public PRIME_EventId EventId { get; set; }
        /// <summary>
        /// Event occurrence number - last number occurrence(OPTIONAL)
        /// </summary>
        [MessageData]
        public UInt32 Number { get; set; }
        /// <summary>
        /// DC’s date/time stamp - NTP format of where the first 48 bits identify the Era, the next 16 bits Era Offset and the last 16 bits the Fraction part of seconds. The NTP epoch will be considered the year 1900AD. (OPTIONAL)
        /// </summary>
        [MessageData]
        public string Time { get; set; }
        #endregion

        #region Variables
        // Inner TLVs of Event_Specific_Info, keyed by TLV id. It stays null when the frame has no
        // such TLV, and subclass lookups against it then throw.
        protected Dictionary<UInt16, TLV> _SpecificInfoDictionary { get; set; }
        #endregion

        public override byte[] MakeBody()
        {
            // Returns an empty array; event fields are not encoded here.
            return new byte[0];
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // First TLV is Event Message Header
            TLV tlv = new TLV(serialData, ref offset, LengthFlag.Short);
            // The header's value is itself a run of TLVs, parsed from index 0 into the shared
            // dictionary that GetTLV reads.
            this.Read_TLV(tlv.Value, 0);


            this.EventId = (PRIME_EventId)this.GetTLV(TLV_Id.Event_Id).UINT16;

            this.Number = this.GetTLV(TLV_Id.Event_Number).UINT32;

            byte[] time = this.GetTLV(TLV_Id.Event_Time).Value;
            // new char[1] holds a single '\0', so TrimEnd strips trailing NUL characters. Example:
            // the bytes '1','2',0,0 become "12".
            this.Time = System.Text.Encoding.ASCII.GetString(time).TrimEnd(new char[1]);

            // The specific-info dictionary is created only when this TLV is present; otherwise it
            // keeps whatever value it had.
            if (this.Exists(TLV_Id.Event_Specific_Info))
            {
                TLV specificTLV = _TLV_Dictionary[(UInt16)TLV_Id.Event_Specific_Info];

                this._SpecificInfoDictionary = new Dictionary<UInt16, TLV>();

                int spOffset = 0;
                // Each pass reads one TLV and moves spOffset past it; the loop ends once the whole
                // value has been consumed.
                while (spOffset < specificTLV.Value.Length)
                {
                    TLV tmpTLV = new TLV(specificTLV.Value, ref spOffset, LengthFlag.Short);
                    // Assigning through the indexer lets a repeated id replace the earlier entry
                    // instead of throwing.
                    this._SpecificInfoDictionary[tmpTLV.ID] = tmpTLV;
                }
            }
            // Returns the offset after the header TLV; later bytes in the frame are not read here.
            return offset;
        }

        // Registers this instance as the factory for its ExtendedId; the concrete event class is
        // chosen later in CreateMessage.
        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<ulong, iMessageFactory>[]
            {
                new KeyValuePair<ulong, iMessageFactory>(this.ExtendedId, this)
            };
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // The frame is parsed once as a plain PRIME_Event, and the chosen subclass copies from
            // that instance rather than reading the bytes again.
            PRIME_Event message = new PRIME_Event(serialData, offset);
            iBaseMessage msg = null;
            
            // Example: a frame whose Event_Id TLV decodes to NodeReg yields a NodeRegistration
            // built from the parsed message.
            if (message.EventId == PRIME_EventId.BeaconStarted) // On Beacon started event
            {
                msg = new PRIME_Messages.BeaconStarted(message);
            }
            else if (message.EventId == PRIME_EventId.NodeReg)//NodeRegistered
            {
                msg = new PRIME_Messages.NodeRegistration(message);
            }
            else if (message.EventId == PRIME_EventId.NodeDereg)//NodeDeregistered
            {
                msg = new PRIME_Messages.NodeDeregistration(message);
            }
            else if (message.EventId == PRIME_EventId.DevReg) //Device registerd
            {
                msg = new PRIME_Messages.DeviceRegistration(message);
            }
            else if (message.EventId == PRIME_EventId.DevDereg) //Device Deregistered
            {
                msg = new PRIME_Messages.DeviceDeregistration(message);
            }
            else if (message.EventId == PRIME_EventId.UnicastConnectionEstablished)
            {
                msg = new PRIME_Messages.UnicastConnectionEstablished(message);
            }
            else if (message.EventId == PRIME_EventId.UnicastConnectionReleased)
            {
                msg = new PRIME_Messages.UnicastConnectionReleased(message);
            }
            else if (message.EventId == PRIME_EventId.NodeJoinedMulticastConnection)
            {
                msg = new PRIME_Messages.NodeJoinedMulticastConnection(message);
            }
            else if (message.EventId == PRIME_EventId.NodeLeftMulticastConnection)
            {
                msg = new PRIME_Messages.NodeLeftMulticastConnection(message);
            }
            else if (message.EventId == PRIME_EventId.NodePromoted)
            {
                msg = new PRIME_Messages.NodePromoted(message);
            }
            else if (message.EventId == PRIME_EventId.NodeDemoted)
            {
                msg = new PRIME_Messages.NodeDemoted(message);
            }
            else if (message.EventId == PRIME_EventId.UnicastFirmwareUpgradeStart)
            {
                msg = new PRIME_Messages.UnicastFirmwareUpdateStart(message);
            }
            else if (message.EventId == PRIME_EventId.UnicastFirmwareUpgradeEnd)
            {
                msg = new PRIME_Messages.UnicastFirmwareUpdateEnd(message);
            }
            else if (message.EventId == PRIME_EventId.MulticastFirmwareUpgradeStarted)
            {
                msg = new PRIME_Messages.MulticastFirmwareUpgradeStart(message);
            }
            else if (message.EventId == PRIME_EventId.MulticastFirmwareUpgradeEnd)
            {
                msg = new PRIME_Messages.MulticastFirmwareUpgradeEnd(message);
            }
            else if (message.EventId == PRIME_EventId.KeepAliveTimeoutChanged)
            {
                msg = new PRIME_Messages.KeepAliveTimerChanged(message);
            }
            else if (message.EventId == PRIME_EventId.MAC_FrameChanged)
            {
                msg = new PRIME_Messages.MAC_FrameChanged(message);
            }
            else if (message.EventId == PRIME_EventId.LevelZeroBeaconDetected)
            {
                msg = new PRIME_Messages.LevelZeroBeaconDetected(message);
            }
            else if (message.EventId == PRIME_EventId.BlackListedNodeRegAttempted)
            {
                msg = new PRIME_Messages.BlackListedNodeRegAttempted(message);
            }
            else if (message.EventId == PRIME_EventId.GetPibResponse)
            {
                msg = new PRIME_Messages.Get_PIB_Response(message);
            }
            else
            {
                // Any EventId without a branch, Undefined included, ends here, so each new event
                // type needs its own branch above.
                throw new InvalidMessageException(String.Format("Unknow event message type: {0}", message.EventId));
            }

            return msg;
        }
    }
}
