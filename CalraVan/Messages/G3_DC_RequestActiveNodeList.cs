/*
 * Defines a G3 event message that has no payload fields. The parameterless constructor sets Id to
 * 112 for an outgoing instance. The byte-array constructor leaves parsing to SimpleMessage, and
 * CreateMessage lets a factory build an instance from a received buffer at a given offset.
 * ToString returns a fixed label.
 */
using System.Collections.Generic;
using System.Text;
using ApplicationSuiteLibrary;
using PLC;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages
{
    [MiddleWareAttribute(
        (byte)MiddlewareDevices.G3,
        (byte)MessageType.Event,
        4865)]
    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    public class G3_DC_RequestActiveNodeList : SimpleMessage
    {
        #region Constructor and decleration

        public G3_DC_RequestActiveNodeList()
        {
            // Only this constructor sets Id; the parsing constructor relies on whatever the base
            // read produces.
            this.Id = 112;
        }
        #endregion

        #region Overrided methods

        public G3_DC_RequestActiveNodeList(byte[] serialData,
          int offset)
            : base(serialData, offset)
        {
            ;
        }

        /// <summary>
        /// create message
        /// </summary>
        /// <param name="serialData">data buffer</param>
        /// <param name="offset">offset</param>
        /// <returns></returns>
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new G3_DC_RequestActiveNodeList(serialData, offset);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The label ends with a lone carriage return, not a CR-LF pair.
            sb.Append("G3 DC Request Active Node List..\r");
            return sb.ToString();
        }
        #endregion
    }
}
