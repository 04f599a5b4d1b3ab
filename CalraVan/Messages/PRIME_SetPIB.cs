/*
 * A request that sets a PRIME PIB attribute, with an optional EUI. MakeBody writes PIB_Id,
 * PIB_Value and, if the EUI has exactly six bytes, an EUI TLV, then wraps all of them in one outer
 * Set_PIB TLV. ReadBody reverses this by reading the outer TLV and expanding its value into the
 * TLV set that GetTLV and Exists search.
 */
using System;
using System.Collections.Generic;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    [MessageAttribute("DC", "Host", "PRIME")]
    [MiddleWareAttribute(MiddlewareDevices.LinkPro, MessageType.Request, 0x1118)]
    public class PRIME_SetPIB : Common.BaseMessage
    {
        [MessageDataAttribute]
        public ByteArray EUI { get; set; }

        [MessageDataAttribute]
        public UInt16 PIB_Id { get; set; }

        [MessageDataAttribute]
        public ByteArray Value { get; set; }

        public PRIME_SetPIB()
        { 
           Id = (UInt16)DC_MessageId.PRIME_SetPib;
           this.MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
           this.MessageFlag.MessageSolication = MessageSolication.Unsolicited;
           this.MessageFlag.DC_Standard = DC_Standard.PRIME;
           // An empty EUI means MakeBody writes no EUI TLV.
           EUI = new ByteArray(0);
        }

        /// <summary>
        /// Skips the default constructor, so EUI stays empty unless the received message carries an
        /// EUI TLV.
        /// </summary>
        public PRIME_SetPIB(byte[] serialData, int offset)
        {
            EUI = new ByteArray(0);
            ReadMessage(serialData, offset);
        }

        public override byte[] MakeBody()
        {
            Common.TLV tlv = new Common.TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            tlv.UINT16 = PIB_Id;

            System.IO.MemoryStream buff = new System.IO.MemoryStream();
            tlv.MakeTLV(buff);

            tlv = new Common.TLV(TLV_Id.PIB_Value, LengthFlag.Short);
            
            tlv.Value = Value;
            tlv.MakeTLV(buff);

            // Any other length, such as the empty default or a 4-byte array, leaves the EUI out of
            // the message.
            if (EUI.Length == 6)
            {
                tlv = new Common.TLV(TLV_Id.EUI, 6, LengthFlag.Short);
                tlv.Value = EUI.Data;
                tlv.MakeTLV(buff);
            }

            // The outer length is the byte count of the inner TLVs written so far; for example,
            // inner TLVs totalling 14 bytes give a Set_PIB length of 14.
            tlv = new Common.TLV(TLV_Id.Set_PIB, (UInt16)buff.Length, LengthFlag.Short);
            tlv.Value = buff.ToArray();

            // A fresh stream is used so that the output holds only the outer TLV, with the inner
            // bytes as its value.
            buff = new System.IO.MemoryStream();
            tlv.MakeTLV(buff);
            
            return buff.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            Common.TLV setPib = new Common.TLV(serialData, ref offset, LengthFlag.Short);
            
            // Expands the outer value so that the inner PIB_Id, PIB_Value and EUI TLVs can be
            // found by id.
            Read_TLV(setPib.Value, 0);

            // EUI is optional; when it is absent, the empty array set in the constructor stays.
            if (Exists(TLV_Id.EUI))
            {
                Common.TLV eui = GetTLV(TLV_Id.EUI);
                EUI = (ByteArray)eui.Value;
            }

            // PIB_Id and PIB_Value are treated as required; there is no Exists check for them.
            Common.TLV pibId = GetTLV(TLV_Id.PIB_Id);
            PIB_Id = pibId.UINT16;

            Common.TLV pibValue = GetTLV(TLV_Id.PIB_Value);
            Value = (ByteArray)pibValue.Value;
            
            // Only the outer TLV advanced offset, so the returned offset lies just past the whole
            // Set_PIB TLV.
            return offset;
        }

        public override KeyValuePair<UInt64, ApplicationSuiteLibrary.iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<UInt64, ApplicationSuiteLibrary.iMessageFactory>[1] { new KeyValuePair<ulong, ApplicationSuiteLibrary.iMessageFactory>(this.ExtendedId, this) };
        }

        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_SetPIB(serialData, offset);
        }
    }
}
