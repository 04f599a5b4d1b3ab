using System;
using ApplicationSuiteLibrary;
using PLC;
using PLC_Attributes;


namespace CalraVan.Messages.PRIME_Messages
{
    /// <summary>
    /// Define the PLC-J L0Notify Service Request PLC_Message.
    /// This Message  Is used to notify the Application of a Device EUI Sends L0 beacon. 
    /// </summary>
    [MessageAttribute("DC", "Device", new string[] { "Prime" })]  //One string for each category: Destination, Source, Standard
    [MiddleWareAttribute((byte)MiddlewareDevices.DC, (byte)MessageType.Solicitation, 8721)]

    public class LevelZeroBeaconDetected : PRIME_Event
    {
        #region Message Attributs

        /// <summary>
        /// EUI of the Node sending the beacon
        /// </summary>
        [MessageDataAttribute]
        public ByteArray EUI { get; set; }
        #endregion
        #region Constructor and decleration
        // EUI starts as a six-byte array so it is not null before a decode.
        public LevelZeroBeaconDetected()
        {
            EventId = PRIME_EventId.LevelZeroBeaconDetected;
            EUI = new ByteArray(6);
           
        }
        // Only key 1539, the EUI, is read; a missing key throws and is rethrown as
        // InvalidMessageException.
        public LevelZeroBeaconDetected(PRIME_Event msg) : base(msg)
        {
            try
            {
                EUI = (ByteArray)_SpecificInfoDictionary[1539].Value;

            }
            catch (Exception ex)
            {
                // The message text mentions Node Registration, so the log text alone does not show
                // which event failed.
                throw new InvalidMessageException("Invalid Node Registration event message: " + ex.Message);
            }
        }
        #endregion
    }
}
