/*
 * Builds and parses a G3 route request sent from client to DC, whose body is a single
 * Short_Address TLV. The default constructor fills in the header for an outgoing request. The
 * byte-array constructor hands the buffer to the inherited ReadMessage, and the ReadBody override
 * decodes the TLV into ShortAddress. MakeBody encodes ShortAddress back into a TLV.
 * RegisterMessage offers this instance as the factory for its ExtendedId, and CreateMessage is the
 * factory method that returns a parsed instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Common;
using PLC_Attributes;

namespace CalraVan.Messages
{
    [PLC_Attributes.Message("DC", "Device", "G3")]
    [PLC_Attributes.MiddleWare(MiddlewareDevices.G3, MessageType.Request, 0x1303)]
    public class G3_DC_RouteRequest : BaseMessage
    {
        [MessageData()]
        public ushort ShortAddress { get; set; }

        public G3_DC_RouteRequest()
        {
            Id = (ushort)MessageId.G3_Route_Request;
            MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            MessageFlag.DC_Standard = DC_Standard.G3;
            MessageFlag.LengthFlag = LengthFlag.Short;

            // This is a constant rather than the length of what MakeBody produces, so it must be
            // kept in step if the body layout changes.
            MessageBodyLength = 6;
        }
        public G3_DC_RouteRequest(byte[] data, int offset)
        {
            ReadMessage(data, offset);
        }
        public override int ReadBody(byte[] serialData, int offset)
        {
            // The header's length flag decides how the TLV length field is sized, so ReadBody and
            // MakeBody both take it from MessageFlag instead of fixing it.
            LengthFlag lengthFlag = this.MessageFlag.LengthFlag;

            //Read the Short_Address TLV
            Common.TLV shortAddressTLV = new Common.TLV(serialData, ref offset, lengthFlag);
            this.ShortAddress = shortAddressTLV.UINT16;

            // The TLV constructor advanced offset by reference past the Short_Address TLV, so the
            // returned value is where the next data starts.
            return offset;
        }
        public override byte[] MakeBody()
        {
            LengthFlag lengthFlag = this.MessageFlag.LengthFlag;
            MemoryStream returnStream = new MemoryStream();

            //Short_Address TLV
            Common.TLV shortAddressTLV = new Common.TLV(TLV_Id.Short_Address, (ushort)2, lengthFlag);
            shortAddressTLV.UINT16 = (ushort)this.ShortAddress;
            shortAddressTLV.MakeTLV(returnStream);

            return returnStream.ToArray();
        }

        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new G3_DC_RouteRequest(serialData, offset);
        }

        public override KeyValuePair<ulong, ApplicationSuiteLibrary.iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<ulong, ApplicationSuiteLibrary.iMessageFactory>[]{new KeyValuePair<ulong,
			    ApplicationSuiteLibrary.iMessageFactory>(ExtendedId, this)};
        }

        public override string ToString()
        {

            StringBuilder retString = new StringBuilder();
            retString.Append("G3 DC Route Request:\r");
            // X4 prints the address as four hex digits, so address 1 shows as 0x0001; each line
            // ends with a bare carriage return.
            retString.AppendFormat("   Short Address:\t0x{0:X4}\r", ShortAddress);
            return retString.ToString();
        }
    }
}
