/*
 * Builds and parses a PRIME request with Id 0x53 that carries no body, so on the wire it is only
 * the header. The default constructor prepares an outgoing request, while the serial constructor,
 * CreateMessage and RegisterMessage let the factory rebuild incoming copies keyed by ExtendedId.
 */
using System.Collections.Generic;
using Common;
using PLC_Attributes;
using System.Resources;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    [Message("DC", "Host", new string[] { "PRIME" })]
    [MiddleWare(MiddlewareDevices.RALMETOR_Base, MessageType.MessageRequest, 0x1116)]
    public class PRIME_Request_DC_SNA: BaseMessage 
    {
        public PRIME_Request_DC_SNA()
        {
            this.Id = 0x53;
            this.MessageFlag.MessageDirection = MessageDirection.Client_To_DC; 
            this.MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            this.MessageFlag.DC_Standard = DC_Standard.PRIME;
            this.MessageBodyLength = 0;
        }
        // Does not chain to the default constructor, so direction, standard and length flag all
        // come from the received header's flag byte.
        public PRIME_Request_DC_SNA(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_Request_DC_SNA(serialData, offset);
        }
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
            return new KeyValuePair<ulong,iMessageFactory>[1]{new KeyValuePair<ulong,iMessageFactory>(this.ExtendedId,(iMessageFactory)this) };
        }
            
    }
 }
