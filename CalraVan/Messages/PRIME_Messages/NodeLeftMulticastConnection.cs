using System;
using ApplicationSuiteLibrary;
using PLC;
using PLC_Attributes;


namespace CalraVan.Messages.PRIME_Messages
{
    /// <summary>
    /// This Message  Is used to notify the Application that a Node left a multicast connection. 
    /// </summary>
    [MessageAttribute("DC", "Device", new string[] { "Prime" })]  //One string for each category: Destination, Source, Standard
    [MiddleWareAttribute((byte)MiddlewareDevices.DC, (byte)MessageType.Solicitation, 8712)]

    public class NodeLeftMulticastConnection : PRIME_Event
    {
        #region Message Attributs

        /// <summary>
        /// EUI of the Node leaving the connection
        /// </summary>
        [MessageDataAttribute]
        public ByteArray EUI { get; set; }

        [MessageDataAttribute]
        public uint ConnectionHandle { get; set; }

        #endregion
        #region Constructor and decleration
        public NodeLeftMulticastConnection()
        {
            EventId = PRIME_EventId.NodeLeftMulticastConnection;
            EUI = new ByteArray(6);
           
        }
        // Reads the EUI from key 1539 and the connection handle from key 1552 as a UINT32; either
        // one missing makes the event invalid.
        public NodeLeftMulticastConnection(PRIME_Event msg) : base(msg)
        {
            try
            {
                EUI = (ByteArray)_SpecificInfoDictionary[1539].Value;
                ConnectionHandle = _SpecificInfoDictionary[1552].UINT32;
            }
            catch (Exception ex)
            {
                // The error text says Node Registration even though this event is a multicast
                // leave.
                throw new InvalidMessageException("Invalid Node Registration event message: " + ex.Message);
            }
        }
        #endregion
    }
}
