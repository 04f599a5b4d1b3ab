/*
 * Models the G3 data concentrator's reply to a detach request. It is a body-less SimpleMessage
 * that reuses the detach message id and is flagged as flowing from the DC to the client. Received
 * frames are parsed through ReadMessage, and CreateMessage builds one instance per frame.
 */
using System;
using System.Text;
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;
using PLC_Message_Library;

namespace CalraVan.Messages
{
    /// <summary>
    /// Response to the DC_Detach message.
    /// </summary>
    [MessageAttribute("DC", "Device", new String[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.Modem, MessageType.Response, 0x2302)]
    public class G3_DC_DetachResponse : SimpleMessage
    {
        #region Construction
        public G3_DC_DetachResponse()
            : base()
        {
            // The response uses the same id as the G3_DC_Detach request itself.
            this.Id = (uint)MessageId.G3_DC_Detach;
            this.MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
        }

        // Does not chain to the parameterless constructor, so the Id and direction assignments
        // above are skipped for parsed instances.
        public G3_DC_DetachResponse(byte[] data, int offset)
        {
            this.ReadMessage(data, offset);
        }
        #endregion Construction

        #region Functions
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new G3_DC_DetachResponse(serialData, offset);
        }

        // Returns a fixed label with no field values in it.
        public override string ToString()
        {
            StringBuilder str = new StringBuilder();
            str.Append("G3 DC Detach Response..\r");
            return str.ToString();
        }
        #endregion Functions
    }
}
