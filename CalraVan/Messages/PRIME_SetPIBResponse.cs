/*
 * Carries the status of a PRIME set-PIB reply as one short-length TLV. The parameterless
 * constructor sets Id 90 and marks the flags as DC-to-client, solicited and PRIME. MakeBody writes
 * the Status TLV through a MemoryStream. ReadBody reads exactly one TLV from the buffer and
 * returns the offset just past it. CreateMessage builds an instance from received bytes.
 */
using ApplicationSuiteLibrary;
using PLC;
using PLC_Attributes;
using System.IO;
using Common;

namespace CalraVan.Messages
{
    [MessageAttribute("DC", "Device", new string[] { "PRIME" })]
    [MiddleWareAttribute(
        (byte)MiddlewareDevices.DC, (byte)MessageType.Response, 8472
    )]
    public class PRIME_SetPIBResponse : SimpleMessage
    {
        #region Message Attributes
        /// <summary>
        /// Get and Set The Status of the 
        /// Response of the PIB data request from Client.
        /// 
        /// </summary>
        [MessageDataAttribute]
        public ushort Status { get; set; }
        #endregion

        #region Constructors
        public PRIME_SetPIBResponse()
        {
            this.Id = 90;
            this.MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            this.MessageFlag.MessageSolication = MessageSolication.Solicited;
            this.MessageFlag.DC_Standard = DC_Standard.PRIME;
        }
        public PRIME_SetPIBResponse(byte[] serialData,
                                  int offset)
            : base(serialData, offset)
        {
            ;
        }

        #endregion

        #region Make and read Message Body
        public override byte[] MakeBody()
        {
            // The TLV is two bytes long with the short length flag, and ReadBody must parse it
            // with the same flag.
            TLV tlv = new TLV(TLV_Id.Status,  2, LengthFlag.Short);
            tlv.UINT16 = Status;
            MemoryStream m = new MemoryStream();
            tlv.MakeTLV(m);
            return m.ToArray();
        }
        public override int ReadBody(byte[] serialData, int offset)
        {

            // The TLV constructor advances offset through ref, and Status is taken from whichever
            // TLV comes first, because its id is not checked.
            TLV tlv = new TLV(serialData, ref offset, LengthFlag.Short);
            Status = tlv.UINT16;

            // The returned offset tells the caller where data after this one TLV begins.
            return offset;
        }
        #endregion

        #region overrided methods
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_SetPIBResponse(serialData, offset);
        }

        #endregion
    }
}
