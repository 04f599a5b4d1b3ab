/*
 * Shared base for G3 PIB get and set messages whose fields sit inside one outer TLV. Subclass
 * constructors pass a PIB id and a message id, and the message id chooses the direction flag: set
 * requests go client-to-DC and get replies go DC-to-client. ReadBody reads one outer short-length
 * TLV and hands it to Read_TLV, and subclasses then look up inner TLVs. For sending, entries are
 * put in _TLV_Dictionary, through Add_TLV or directly, and MakeBody(tlvId) encodes them inside an
 * outer TLV with the given id.
 */
using System;
using System.IO;
using System.Collections.Generic;

using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;


namespace CalraVan.Messages.G3_Messages
{
    /// <summary>
    /// Base message from hier for all simple G3 messages
    /// </summary>
    public class Base_PIB : SimpleMessage
    {
        /// <summary>
        /// PIB id supplied by the subclass constructor; subclasses expose it through typed
        /// properties.
        /// </summary>
        protected UInt32 _PIB_Id;

        #region Construction
        protected Base_PIB(UInt32 pibId, DC_Standard standard, MessageId msgId)
            : base(standard, msgId)
        {
            this._PIB_Id = pibId;
            // Any other message id leaves the direction as the base constructor set it.
            if (msgId == MessageId.G3_Set_ADP_IB)
            {
                this.MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            }
            else if (msgId == MessageId.G3_Set_MAC_IB)
            {
                this.MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            }
            else if (msgId == MessageId.G3_Get_ADP_IB)
            {
                this.MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            }
            else if (msgId == MessageId.G3_Get_MAC_IB)
            {
                this.MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            }
        }

        public Base_PIB() : base()
        {
        }

        /// <summary>
        /// The header is read first so that offset points at the body; the offset returned by
        /// ReadBody is discarded.
        /// </summary>
        public Base_PIB(byte[] serialData, int offset)
        {
            offset = this.ReadHeader(serialData, offset);
            this.ReadBody(serialData, offset);
        }
        #endregion

        #region Base Message Functions
        /// <summary>
        /// Reads exactly one short-length TLV and returns the offset just past it; any bytes after
        /// it are not consumed here.
        /// </summary>
        public override int ReadBody(byte[] serialData, int offset)
        {
            // First TLV is ADP_IB_Response
            TLV tlv = new TLV(serialData, ref offset, LengthFlag.Short);
            this.Read_TLV(tlv);

            return offset;
        }

        /// <summary>
        /// Returns null, so the base contributes no factory registrations of its own.
        /// </summary>
        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            return null;
        }

        /// <summary>
        /// Each dictionary entry is encoded in enumeration order, and the bytes are joined to form
        /// the Value of a new TLV with tlvId. The outer TLV's full encoding is returned. Example:
        /// PIB_Id and PIB_Value entries become two inner TLVs inside one ADP_IB_Request TLV.
        /// </summary>
        public byte[] MakeBody(UInt16 tlvId)
        {
            TLV res = new TLV(tlvId, LengthFlag.Short);
            MemoryStream ms = new MemoryStream();
            foreach (KeyValuePair<UInt16, TLV> pair in this._TLV_Dictionary)
            {
                TLV dat = pair.Value;
                dat.MakeTLV(ms);
            }
            res.Value = ms.ToArray();
            // Length must be set by hand to the size of the joined inner bytes before the outer
            // TLV is encoded.
            res.Length = res.Value.Length;
            ms.Dispose();
            ms = null;

            ms = new MemoryStream();
            res.MakeTLV(ms);
            byte[] r= ms.ToArray();
            ms.Dispose();
            ms = null;
            return r;
        }

        public void Add_TLV(TLV_Id id, UInt16 value)
        {
            // Length 2 fits the UInt16 value. Dictionary.Add throws if a TLV with the same id is
            // already present.
            TLV tlv = new TLV(id,2, LengthFlag.Short);
            tlv.UINT16 = value;
            this._TLV_Dictionary.Add(tlv.ID, tlv);
        }

        public void Add_TLV(TLV_Id id, UInt32 value)
        {
            TLV tlv = new TLV(id, 4, LengthFlag.Short);
            tlv.UINT32 = value;
            this._TLV_Dictionary.Add(tlv.ID, tlv);
        }

        public void Add_TLV(TLV_Id id, ByteArray ba)
        {
            // The array length is cast to UInt16, so a length above 65535 wraps in the length
            // field.
            TLV tlv = new TLV(id, (UInt16)ba.Length, LengthFlag.Short);
            tlv.Value = (byte[])ba;
            this._TLV_Dictionary.Add(tlv.ID, tlv);
        }

        /// <summary>
        /// Parses the frame, header and body, into a new message of this type.
        /// </summary>
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Creates an instance of the runtime subclass, so derived PIB messages get a factory
            // without overriding this. The subclass needs a public parameterless constructor for
            // Activator.CreateInstance to succeed.
            Base_PIB message = (Base_PIB)Activator.CreateInstance(GetType());
            message.ReadMessage(serialData, offset);
            return message;
        }
        #endregion
    }
}
