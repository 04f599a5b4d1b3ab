/*
 * Parses the concentrator's PRIME switch-list response into a list of PRIME_SwitchInfo entries and
 * notifies subscribers. ReadMessage runs the base parse, which reaches ReadBody. ReadBody replaces
 * the list and fills it by reading switch records back to back from one TLV's value. When a
 * handler is attached to the static event, ReadMessage then starts a new thread that raises it
 * with this instance. Readers should take the list through GetNodeList, which copies it under the
 * list's lock.
 */
namespace CalraVan.Messages {
	using System;
	using System.Collections.Generic;

	using ApplicationSuiteLibrary;
	using PLC_Attributes;

	[MessageAttribute("DC", "Device", new string[] { "PRIME" })]
	[MiddleWareAttribute(MiddlewareDevices.Serial, MessageType.Response, 0x2106)]
	public class PRIME_ReceiveSwitchList : PRIME_RequestSwitchList {
		// This is the raw TLV whose value holds the concatenated switch records; ReadBody rebuilds
		// it on each parse.
		private Common.TLV _ActiveSwitchList;


		// The event is static, so one attached handler receives every parsed switch list from
		// every instance.
		public static event MessageHanderEvent MessageReadEventHandler;
		#region Properties
		[MessageDataAttribute]
        public List<PRIME_SwitchInfo> _NodeList { get; set; }
		#endregion

        #region Methods
        // Returns a snapshot, so callers can iterate it without holding the lock while ReadBody
        // adds entries.
        public List<PRIME_SwitchInfo> GetNodeList() 
        {
            // Make a copy of the node list
            List<PRIME_SwitchInfo> nodeList = new List<PRIME_SwitchInfo>(_NodeList.Count);
            lock (_NodeList)
            {
                nodeList.AddRange(_NodeList);
            }

            return nodeList;
        }

		#endregion
		#region Constructors
        // Flag is zeroed before the individual fields are set, giving a solicited PRIME
        // concentrator-to-client message with no entries.
        public PRIME_ReceiveSwitchList() {
			MessageFlag.Flag = 0;
            this.MessageFlag.DC_Standard = DC_Standard.PRIME;
            this.MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
			this.MessageFlag.MessageSolication = MessageSolication.Solicited;

			_ActiveSwitchList = new Common.TLV((ushort)0x0421, LengthFlag.Short);
			_NodeList = new List<PRIME_SwitchInfo>();
		}

        // The list has to exist before ReadMessage runs, because ReadBody locks on it.
        public PRIME_ReceiveSwitchList(byte[] data, int offset) {
			_NodeList = new List<PRIME_SwitchInfo>();
			ReadMessage(data, offset);
		}
		#endregion
		
		public override byte[] MakeBody()
		{
			// The body is always empty when sending; only the parse path carries switch data.
			return new byte[0];
		}

        public override int ReadMessage(byte[] data, int offset)
        {
            int ret = base.ReadMessage(data, offset);

            // No thread is started when nobody is subscribed.
            if(PRIME_ReceiveSwitchList.MessageReadEventHandler != null) {
                new System.Threading.Thread(() => HandleMessage()) { Name = "Execute message handlers thread for Switch List" }.Start();
            }

            return ret;
        }

        private void HandleMessage() {
            // Checked again because handlers may be removed between starting the thread and this
            // call.
            if(PRIME_ReceiveSwitchList.MessageReadEventHandler != null) {
                PRIME_ReceiveSwitchList.MessageReadEventHandler(this);
            }
        }
		
		public override int ReadBody(byte[] serialData, int offset)
		{
            // Lock the node list to prevent the read of the nodes while populating
            lock (_NodeList)
            {
                _NodeList = new List<PRIME_SwitchInfo>();
            }

            // With a zero body length, nothing is read from the buffer and the offset comes back
            // unchanged.
            if (MessageBodyLength > 0)
            {
                _ActiveSwitchList = new Common.TLV(serialData, ref offset, LengthFlag.Short);
			
			    int tlvOffset = 0;
			    // Each PRIME_SwitchInfo constructor advances tlvOffset past one record, so the
			    // loop ends at the end of the value; a value holding three records yields three
			    // entries.
			    while(tlvOffset < _ActiveSwitchList.Value.Length)
			    {
				    PRIME_SwitchInfo nodeInfo = new PRIME_SwitchInfo( _ActiveSwitchList.Value, ref tlvOffset);

                    // Lock the node list to prevent the node list from being read while data is added
                    lock (_NodeList)
                    {
                        _NodeList.Add(nodeInfo);
                    }
			    }

            }
            else // Make an empty switch list TLV
            {
                // Keeps _ActiveSwitchList non-null when the body is empty.
                _ActiveSwitchList = new Common.TLV((ushort)0x0400, LengthFlag.Short);
            }
			return offset;
		}
		

		public override iBaseMessage CreateMessage(byte[] serialData, int offset)
		{
			return new PRIME_ReceiveSwitchList(serialData, offset);
		}
	}

}
