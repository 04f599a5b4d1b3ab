/*
 * Receives the PRIME DC's list of unicast connections. ReadBody parses one outer TLV and splits
 * its value into connection entries that are collected in a list. After each read, ReadMessage
 * starts a new thread to raise a static event for subscribers. GetConnectionList lets callers take
 * a copy of the entries under a lock on the list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages
{
    [Message("DC", "DEVICE", "PRIME")]
    [MiddleWare(MiddlewareDevices.PRIME_DC, MessageType.Notification, 8462)]
    public class PRIME_ReceiveUnicastConnections : SimpleMessage
    {
        /// <summary>
        /// Outer TLV whose value holds the connection entries back to back.
        /// </summary>
        private Common.TLV _ConnectionList;

        #region Attributes
        [MessageData]
        public List<PRIME_UnicastConnectionInfo> _ConnectionInfoList { get; set; }
        #endregion
        #region Public Methods
        /// <summary>
        /// Gets a safe list from the _ConnectionList
        /// </summary>
        /// <returns></returns>
        public List<PRIME_UnicastConnectionInfo> GetConnectionList()
        {
            // The result is a new list that the caller owns, so later reads do not change it.
            // Count is read before the lock and serves only as the initial capacity.
            List<PRIME_UnicastConnectionInfo> retval = new List<PRIME_UnicastConnectionInfo>(_ConnectionInfoList.Count);
            lock (_ConnectionInfoList)
            {
                retval.AddRange(_ConnectionInfoList);
            }
            return retval;
        }
        #endregion
        #region Event Handling
        /// <summary>
        /// The event is static, so every subscriber hears about every instance that is read.
        /// </summary>
        public static event MessageHanderEvent MessageReadEventHandler;
        #endregion
        #region Constructor
        public PRIME_ReceiveUnicastConnections() 
        {
            MessageFlag.Flag = 0x00;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
            Id = 66;
            _ConnectionList = new Common.TLV((ushort)1041, LengthFlag.Short);
            _ConnectionInfoList = new List<PRIME_UnicastConnectionInfo>();
        }
        public PRIME_ReceiveUnicastConnections(byte[] serialData, int offset)
            : this()
        {
            _ConnectionList = new Common.TLV((ushort)1041, LengthFlag.Short);
            _ConnectionInfoList = new List<PRIME_UnicastConnectionInfo>();
            ReadMessage(serialData, offset);
        }
        #endregion
        #region iMessage Abstracts

        public override byte[] MakeBody()
        {
            return new byte[0];
        }
        /// <summary>
        /// Handlers run on a new thread, so ReadMessage returns without waiting for them. A handler
        /// should not assume it runs on the caller's thread.
        /// </summary>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            int retval = base.ReadMessage(serialData, offset);
            if (MessageReadEventHandler != null)
            {
                Thread thread = new Thread(() => HandleMessage());
                thread.Name = "Execute message handlers thread";
                thread.Start();
            }
            return retval;
        }
        public override int ReadBody(byte[] serialData, int offset)
        {
            // Each read replaces the list with a new one instead of clearing it, so copies already
            // handed out are left unchanged.
            lock(_ConnectionInfoList)
                _ConnectionInfoList = new List<PRIME_UnicastConnectionInfo>();
            if(MessageBodyLength > 0)
            {
                _ConnectionList = new Common.TLV(serialData, ref offset, LengthFlag.Short);
                int localOffset = 0;                

                // Each PRIME_UnicastConnectionInfo constructor advances localOffset by ref, and
                // the loop ends once the entries have used up the TLV value.
                while (localOffset < _ConnectionList.Value.Length)
                {
                    PRIME_UnicastConnectionInfo uci = new PRIME_UnicastConnectionInfo(_ConnectionList.Value, ref localOffset);
                    lock (_ConnectionInfoList)
                        _ConnectionInfoList.Add(uci);
                }
            }
            else
            {
                 // For an empty body the list stays empty and offset does not move.
                 _ConnectionList = new Common.TLV((ushort)1024, LengthFlag.Short);
            }
            return offset;
        }

        #endregion
        #region Handle Message from the DC
        private void HandleMessage()
        {
            // The event is checked again because handlers may unsubscribe between ReadMessage's
            // check and the moment this thread runs.
            if (MessageReadEventHandler != null)
                MessageReadEventHandler(this);
        }
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_ReceiveUnicastConnections(serialData, offset);
        }

        #endregion
    }
}
