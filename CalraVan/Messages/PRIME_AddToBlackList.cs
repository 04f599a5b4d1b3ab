using System.Collections.Generic;
using System.IO;
using System.Resources;
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;

namespace CalraVan.Messages
{
    /// <summary>
    /// Requests that a device be added to the black list
    /// </summary>
    [Message("DC", "Host", new string[] { "Prime" })]
    [MiddleWare(MiddlewareDevices.RALMETOR_Base, MessageType.MessageRequest, 0x1113)]
    public class PRIME_AddToBlackList : BaseMessage
    {
        /// <summary>
        /// EUI
        /// </summary>
        [MessageData]
        public ByteArray EUI { get; set; }

        /// <summary>
        /// Constructor 
        /// </summary>
        public PRIME_AddToBlackList()
        {
            this.Id = 0x56;
            
            this.MessageFlag.DC_Standard = DC_Standard.PRIME;
            this.MessageFlag.LengthFlag = LengthFlag.Short;
            this.MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            this.MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            // Six-byte EUI, matching the 0x06 length of the inner TLV built in MakeBody.
            this.EUI = new ByteArray(6);
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        public PRIME_AddToBlackList(byte[] serialData,int offset):this()
        {
            ReadMessage(serialData, offset);
        }
        /// <summary>
        /// Creates a new message from serial data
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PRIME_AddToBlackList Msg = new PRIME_AddToBlackList(serialData, offset);
            return Msg;
        }
        /// <summary>
        /// Creates the Body for Transmission to the DC
        /// </summary>
        /// <returns></returns>
        public override byte[] MakeBody()
        {
            // The EUI goes in its own TLV, which is then wrapped as the value of an EUI_List TLV.
            TLV tlv = new TLV(TLV_Id.EUI, 0x06,LengthFlag.Short);
            tlv.Value = (byte[])EUI;
            MemoryStream ms = new MemoryStream();
            tlv.MakeTLV(ms);
            // The list length is fixed at 10 instead of taken from the inner bytes, so it stays
            // right only while the inner TLV encodes to that size.
            TLV TLV_List = new TLV(TLV_Id.EUI_List, (ushort)10, LengthFlag.Short);
            TLV_List.Value = ms.ToArray();
            ms = new MemoryStream();
            TLV_List.MakeTLV(ms);
         
            return ms.ToArray();
        }
        /// <summary>
        /// Reads the Body from serial comamnd
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public override int ReadBody(byte[] serialData, int offset)
        {
            // Parses the outer list TLV and then the first inner TLV only; further EUIs in the
            // list are not read.
            TLV tlv = new TLV(serialData, ref offset,LengthFlag.Short);
            TLV tlv2 = new TLV(tlv.Value, 0,LengthFlag.Short);
            this.EUI = (ByteArray)tlv2.Value;
            // Returns the offset just past the outer list TLV.
            return offset;
        }
        /// <summary>
        /// Registers the type with the message factory dictionary
        /// </summary>
        /// <returns></returns>
        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<ulong, iMessageFactory>[1] { new KeyValuePair<ulong, iMessageFactory>(this.ExtendedId, (iMessageFactory)this) };
        }
    }
}
