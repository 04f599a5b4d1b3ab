/*
 * Defines PRIME and header-only messages that carry no body fields of their own. The
 * cancel-firmware-upgrade request has an empty body and registers itself as the factory for its
 * ExtendedId. The response derives from it, inherits that body handling and registration, and
 * changes only the flags and the type that CreateMessage builds. The multicast firmware upgrade
 * status request leaves body handling to SimpleMessage, and MessageHeader reads only the message
 * header and returns null from both factory methods.
 */
using System.Collections.Generic;
using PLC_Host_Message_Library;
using PLC_Attributes;
using ApplicationSuiteLibrary;


/***********************************************************************
 * Firmware Upgrade START
 ***********************************************************************/
#region  FirmwareUpgradeTIMAC

namespace CalraVan.Messages
{
    [MessageAttribute("DC", "Host", new string[] { "Prime" })]
    [MiddleWareAttribute(MiddlewareDevices.PRIME_DC, MessageType.Request, 0x110A)]
    public class PRIME_CancelFirmwareUpgrade : SimpleMessage
    {
        #region Constructors
        public PRIME_CancelFirmwareUpgrade()
        {
            // Direction and solicitation flags are not set here, so they keep whatever values the
            // base gives them.
            Id = 0x0051;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
        }

        public PRIME_CancelFirmwareUpgrade(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }
        #endregion

        #region SimpleMessage

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_CancelFirmwareUpgrade(serialData, offset);
        }

        public override byte[] MakeBody()
        {
            return new byte[0];
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // No body bytes are consumed, so the offset is returned unchanged.
            return offset;
        }

        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // Registers this instance under its ExtendedId. The copy inherited by the response
            // class registers the response instance instead, because it uses this.
            return new KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<ulong, iMessageFactory>(this.ExtendedId, this) };
        }

        #endregion
    }

    [MessageAttribute("DC", "Device", new string[] { "Prime" })]
    [MiddleWareAttribute(MiddlewareDevices.PRIME_DC, MessageType.Response, 0x210A)]
    public class PRIME_CancelFirmwareUpgradeResponse : PRIME_CancelFirmwareUpgrade
    {
        #region Constructors
        // The base parameterless constructor runs first and already sets Id 0x0051 and the PRIME
        // standard; the lines here add the DC-to-client direction and the Solicited flag.
        public PRIME_CancelFirmwareUpgradeResponse() 
        {
            Id = 0x0051;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
        }

        // The base parameterless constructor still runs before ReadMessage, so its Id and standard
        // are set first.
        public PRIME_CancelFirmwareUpgradeResponse(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }
        #endregion 

        #region Base_Message

        // Overridden so that the inherited registration produces response objects rather than
        // requests.
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_CancelFirmwareUpgradeResponse(serialData, offset);
        }

        #endregion
    }
}

#endregion //FirmwareUpgradeTIMAC

/***********************************************************************
 * Updated Multicast Status START
 ***********************************************************************/
#region MulticastStatus
namespace CalraVan.Messages
{
    /// <summary>
    /// PRIME_RequestMulticastFirmwareUpgradeStatus message
    /// </summary>
    [MessageAttribute("DC", "HOST", new string[] { "PRIME" })]
    [MiddleWareAttribute(MiddlewareDevices.PRIME_DC, MessageType.Request, 0x1110)]
    public class PRIME_RequestMulticastFirmwareUpgradeStatus : SimpleMessage
    {
        #region Contructors
        public PRIME_RequestMulticastFirmwareUpgradeStatus() 
        {
            Id = 0x54;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
        }

        // Unlike the cancel messages, reading is delegated to the SimpleMessage constructor
        // instead of calling ReadMessage here.
        public PRIME_RequestMulticastFirmwareUpgradeStatus(byte[] serialData, int offset)
            : base(serialData, offset)
        { 
        }
        #endregion

        #region BaseMessage
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_RequestMulticastFirmwareUpgradeStatus(serialData, offset);
        }
        #endregion
    }



}
#endregion //MulticastStatus

/***********************************************************************
 * MessageHeader START
 ***********************************************************************/

#region MessageHeader

namespace CalraVan.Messages
{
    /// <summary>
    /// A message with an empty body that reads just the header through ReadMessage. Both factory
    /// methods return null, so it offers no factory entries.
    /// </summary>
    public class MessageHeader : Common.BaseMessage
    {
        #region Contructors
        public MessageHeader() 
        {
        }

        public MessageHeader(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }
        #endregion

        #region BaseMessage

        public override byte[] MakeBody()
        {
            return new byte[0];
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            return offset;
        }

        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            return null;
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return null;
        }
        #endregion

    }
}
#endregion //MessageHeader
