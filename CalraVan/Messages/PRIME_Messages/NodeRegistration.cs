using System;
using ApplicationSuiteLibrary;
using PLC;
using PLC_Attributes;


namespace CalraVan.Messages.PRIME_Messages
{
    /// <summary>
    /// Define the PLC-J Register Service Request PLC_Message.
    /// This Message  Is used to notify the Application of a Client (New or Re-registration) 
    /// </summary>
    [MessageAttribute("DC", "Device", new string[] { "Prime" })]  //One string for each category: Destination, Source, Standard
    [MiddleWareAttribute((byte)MiddlewareDevices.DC, (byte)MessageType.Solicitation, 8705)]

    public class NodeRegistration : PRIME_Event
    {
        #region Message Attributs

        /// <summary>
        /// EUI of the Node Registring
        /// </summary>
        [MessageDataAttribute]
        public ByteArray EUI { get; set; }
        /// <summary>
        /// Index of the node in the Table of Succesors of the Subnetwork
        /// </summary>
        [MessageDataAttribute]
        public ushort SID { get; set; }
        /// <summary>
        /// SNA of the Node unique in the subnetwork
        /// </summary>
        [MessageDataAttribute]
        public ushort LNID { get; set; }
        /// <summary>
        /// Level in the tree Formed
        /// </summary>
        [MessageDataAttribute]
        public ushort Level { get; set; }
        #endregion
        #region Constructor and decleration
        // Default constructor; EUI starts as a six-byte array so the property is never null before
        // it is filled in.
        public NodeRegistration()
        {
            EventId = PRIME_EventId.NodeReg;
            EUI = new ByteArray(6);
           
        }
        // Builds the typed event from a generic PRIME event by looking up its specific-info
        // entries by numeric key.
        public NodeRegistration(PRIME_Event msg) : base(msg)
        {
            // Any missing key or wrong value type throws here, and it is rethrown as
            // InvalidMessageException, so callers only see one exception type.
            try
            {
                // Key 1539 is also read as the EUI by the other PRIME events, so those decoders
                // must use the same key.
                EUI = (ByteArray)_SpecificInfoDictionary[1539].Value;

                SID = _SpecificInfoDictionary[1537].UINT16;

                LNID = _SpecificInfoDictionary[1536].UINT16;
                Level = _SpecificInfoDictionary[1548].UINT16;
            }
            catch (Exception ex)
            {
                throw new InvalidMessageException("Invalid Node Registration event message: " + ex.Message);
            }
        }
        #endregion
    }
}
