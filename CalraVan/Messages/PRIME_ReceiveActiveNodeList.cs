/*
 * Receives the data concentrator's active node list. ReadMessage lets the base parse the frame,
 * and ReadBody rebuilds the list from one TLV whose value is a run of PRIME_NodeInfo records. If
 * anyone has subscribed to the static MessageReadEventHandler, the handlers then run on a new
 * thread with this message. GetNodeList hands out a copy taken under a lock on the list.
 */
using System;
using System.Collections.Generic;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using System.Threading;
using PLC_Host_Message_Library;

namespace CalraVan.Messages
{
    [MessageAttribute("DC", "Device", "PRIME")]
    [MiddleWareAttribute(MiddlewareDevices.LinkPro, MessageType.Response, 0x2100)]
    public class PRIME_ReceiveActiveNodeList : PRIME_RequestActiveNodeList
    {
        [MessageDataAttribute]
        public List<PRIME_NodeInfo> _NodeList
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a snapshot, so the caller can enumerate it while a later read rebuilds
        /// _NodeList.
        /// </summary>
        public List<PRIME_NodeInfo> GetNodeList()
        {
            List<PRIME_NodeInfo> result = new List<PRIME_NodeInfo>(_NodeList.Count);
            lock (_NodeList)
            {
                result.AddRange(_NodeList);
            }
            return result;
        }

        public static event MessageHanderEvent MessageReadEventHandler;

        public PRIME_ReceiveActiveNodeList()
        {
            // Marks the message as a solicited PRIME reply travelling from the DC to the client.
            MessageFlag.Flag = 0;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
            _NodeList = new List<PRIME_NodeInfo>();
        }

        public PRIME_ReceiveActiveNodeList(byte[] serialData, int offset)
        {
            // This form does not chain to the parameterless constructor, so the flags above are
            // not set here. The list must be created before ReadMessage because ReadBody locks on
            // it, and locking on null throws.
            _NodeList = new List<PRIME_NodeInfo>();
            ReadMessage(serialData, offset);
        }

        public override byte[] MakeBody()
        {
            return new byte[0];
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            int result = base.ReadMessage(serialData, offset);
            if (MessageReadEventHandler != null)
            {
                // Handlers run on their own thread, so ReadMessage returns without waiting for
                // them.
                new Thread(delegate() { HandleMessage(); }) { Name = "Execute message handlers thread" }.Start();
            }
            return result;
        }


        public override int ReadBody(byte[] serialData, int offset)
        {
            lock (_NodeList)
            {
                //clear node list
                _NodeList = new List<PRIME_NodeInfo>();
            }

            // With an empty body, no TLV is read and the list stays empty.
            if (MessageBodyLength > 0)
            {
                Common.TLV tlv = new Common.TLV(serialData, ref offset, LengthFlag.Short);

                //Build node list
                int nodeOffset = 0;
                // Each PRIME_NodeInfo constructor advances nodeOffset past one record, and the
                // loop stops once the TLV value is used up; for example, a value holding three
                // records yields three entries.
                while (nodeOffset < tlv.Value.Length)
                {
                    PRIME_NodeInfo node = new PRIME_NodeInfo(tlv.Value, ref nodeOffset);
                    lock (_NodeList)
                    {
                        _NodeList.Add(node);
                    }
                }
            }
            return offset;
        }

        private void HandleMessage()
        {
            // The event is checked again because subscribers can be removed between the start of
            // the thread and this call.
            if (MessageReadEventHandler != null)
            {
                MessageReadEventHandler(this);
            }
        }

        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_ReceiveActiveNodeList(serialData, offset);
        }
    }
}
