/*
 * Parses a solicited PRIME reply from the DC that lists active terminals as one ActiveTerminalList
 * TLV, whose value is a run of PRIME_TerminalInfo records. ReadBody replaces the list and decodes
 * records one after another through a shared index. ReadMessage then starts a new thread to raise
 * the static MessageReadEventHandler with this message. GetNodeList gives callers a copy taken
 * under a lock, so they never hold the live list. An outgoing instance has no body.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalraVan.Messages
{
    [PLC_Attributes.Message("DC", "Device", "PRIME")]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.Prime, PLC_Attributes.MessageType.Response, 0x2107)]
    public class PRIME_ReceiveSwitchTerminalList : SimpleMessage
    {
        /// <summary>
        /// Holds the last raw terminal-list TLV, or an empty placeholder when the received body was
        /// empty.
        /// </summary>
        private Common.TLV _ActiveTerminalList;

        [PLC_Attributes.MessageData()]
        public List<PRIME_TerminalInfo> _TerminalList { get; set; }
        
        /// <summary>
        /// The copy is taken under the list's lock and returned, so callers can enumerate it while
        /// ReadBody replaces or fills the live list.
        /// </summary>
        public List<CalraVan.Messages.PRIME_TerminalInfo> GetNodeList()
        {
            List<PRIME_TerminalInfo> ret = new List<PRIME_TerminalInfo>(_TerminalList.Count);
            lock (_TerminalList)
            {
                ret.AddRange(_TerminalList);
            }
            return ret;
        }
        /// <summary>
        /// Because the event is static, every subscriber is told about every instance of this
        /// message that is parsed in the process.
        /// </summary>
        public static event MessageHanderEvent MessageReadEventHandler;
        
        
        
        public PRIME_ReceiveSwitchTerminalList()
        {
            MessageFlag.Flag = 0;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
            Id = (ushort)MessageId.ReceiveSwitchTerminalList;

            //Make the TLV
            _ActiveTerminalList = new Common.TLV((ushort)PRIME_TlvId.ActiveTerminalList, LengthFlag.Short);
            _TerminalList = new List<PRIME_TerminalInfo>();
        }
        public PRIME_ReceiveSwitchTerminalList(byte[] serialData, int offset)
        {
            // The list must exist before ReadMessage runs, because ReadBody locks on it.
            _TerminalList = new List<PRIME_TerminalInfo>();
            ReadMessage(serialData, offset);
        }
        public override byte[] MakeBody()
        {
            // The empty body means that sending this message never carries a terminal list.
            return new byte[0];
        }
      
        public override int ReadMessage(byte[] serialData, int offset)
        {
            // The handlers run on a new thread so that parsing returns without waiting for them.
            // No thread is started when there are no subscribers, and HandleMessage checks again
            // in case subscribers leave in between.
            int ret = base.ReadMessage(serialData, offset);
            //Execute the Event handler in a new thread
            if (MessageReadEventHandler != null)
                new System.Threading.Thread(new System.Threading.ThreadStart(() => HandleMessage())) { Name = "Execute message handlers thread" }.Start();
            return ret;
        }
        public override int ReadBody(byte[] serialData, int offset)
        {
            //Clear the terminal list out
            lock (_TerminalList)
            {
                // A fresh list is used so that entries from an earlier read never mix with this
                // one.
                _TerminalList = new List<PRIME_TerminalInfo>();
            }
            if (MessageBodyLength > 0)
            {
                // The short length form is used here whatever the header's length flag says.
                _ActiveTerminalList = new Common.TLV(serialData, ref offset, LengthFlag.Short);

                int i = 0;
                // i is passed by reference, so each PRIME_TerminalInfo advances it past its own
                // record, and the loop ends once the whole TLV value has been consumed.
                while (i < _ActiveTerminalList.Value.Length)
                {
                    PRIME_TerminalInfo terminalInfo = new PRIME_TerminalInfo(_ActiveTerminalList.Value, ref i);
                    lock (_TerminalList)
                    {
                        _TerminalList.Add(terminalInfo);
                    }
                }
            }
            else
            {
                // An empty body leaves the list empty and stores a placeholder TLV instead of
                // parsing anything.
                _ActiveTerminalList = new Common.TLV((ushort)0x400, LengthFlag.Short);
            }
            return offset;
        }

        private void HandleMessage()
        {
            if (MessageReadEventHandler != null)
            {                
                MessageReadEventHandler(this);
            }
        }

        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // This factory parses the bytes straight away, so a subscribed handler thread may
            // start before the new message is returned.
            PRIME_ReceiveSwitchTerminalList msg = new PRIME_ReceiveSwitchTerminalList(serialData, offset);
            return msg;
        }
    }
}
