/*
 * A request that starts a firmware upgrade of one PRIME node, keeping the EUI, page size and file
 * name each in its own TLV. MakeBody fills those TLVs from the public properties and nests them
 * inside one outer Upgrade TLV. ReadBody walks the outer TLV's value and copies each recognised
 * inner TLV back into both its field and its property. The serial constructor chains to the
 * parameterless one, so defaults stay in place for any inner TLV that is absent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;

namespace CalraVan.Messages
{
    [MessageAttribute("DC", "HOST", "PRIME")]
    [MiddleWareAttribute(MiddlewareDevices.LinkPro, MessageType.Request, 0x1101)]
    public class PRIME_StartUnicastFirmwareUpgrade : Common.BaseMessage
    {
        /// <summary>
        /// Outer TLV; its length and value are recomputed on each MakeBody call.
        /// </summary>
        private Common.TLV _Upgrade_TLV;
        private Common.TLV _EUI_TLV;
        private Common.TLV _PageSize_TLV;
        private Common.TLV _FileName_TLV;

        [MessageDataAttribute]
        public ByteArray EUI { get; set; }

        [MessageDataAttribute]
        public UInt16 PageSize { get; set; }

        [MessageDataAttribute]
        public string Filename { get; set; }

        public PRIME_StartUnicastFirmwareUpgrade()
        {
            Id = (UInt16)DC_MessageId.Upgrade;

            this.MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            this.MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            this.MessageFlag.DC_Standard = DC_Standard.PRIME;

            _Upgrade_TLV = new Common.TLV((UInt16)TLV_ID.Upgrade, LengthFlag.Short);
            EUI = new ByteArray(6);


            _EUI_TLV = new Common.TLV((UInt16)TLV_ID.EUI, LengthFlag.Short);
            _EUI_TLV.Length = 6;
            _EUI_TLV.Value = new byte[6];

            _PageSize_TLV = new Common.TLV((UInt16)TLV_ID.PAGESIZE, LengthFlag.Short);
            _PageSize_TLV.Length = 2;
            // MakeBody overwrites this with the PageSize property, which starts at zero.
            _PageSize_TLV.UINT16 = 128;

            _FileName_TLV = new Common.TLV((UInt16)TLV_ID.FILENAME, LengthFlag.Short);
            _FileName_TLV.Length = 0;
            _FileName_TLV.Value = null;
        }

        public PRIME_StartUnicastFirmwareUpgrade(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public override byte[] MakeBody()
        {
            System.IO.MemoryStream buff = new System.IO.MemoryStream();

            _EUI_TLV.Value = (byte[])EUI;
            _PageSize_TLV.UINT16 = PageSize;

            // The one extra byte leaves a zero terminator after the ASCII name; for example,
            // "fw.bin" gives 6 bytes plus the terminator, a 7-byte value. A null Filename makes
            // GetByteCount throw.
            byte[] filenameBuffer = new byte[System.Text.UnicodeEncoding.ASCII.GetByteCount(Filename) + 1];
            System.Buffer.BlockCopy(System.Text.UnicodeEncoding.ASCII.GetBytes(Filename), 0, filenameBuffer, 0, filenameBuffer.Length - 1);

            _FileName_TLV.Length = (UInt16)filenameBuffer.Length;
            _FileName_TLV.Value = filenameBuffer;


            // Inner TLVs are written in the order EUI, page size, file name; ReadBody matches them
            // by id, so it does not rely on this order.
            _EUI_TLV.MakeTLV(buff);
            _PageSize_TLV.MakeTLV(buff);
            _FileName_TLV.MakeTLV(buff);

            // The outer length equals the total size of the three inner TLVs just written.
            _Upgrade_TLV.Length = (UInt16)buff.Length;
            _Upgrade_TLV.Value = buff.ToArray();

            System.IO.MemoryStream serialMessage = new System.IO.MemoryStream();
            _Upgrade_TLV.MakeTLV(serialMessage);

            return serialMessage.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            _Upgrade_TLV = new Common.TLV(serialData, ref offset, LengthFlag.Short);

            int subOffset = 0;
            // Each TLV constructor advances subOffset past one inner TLV, and ids other than the
            // three known ones are skipped.
            while (subOffset < _Upgrade_TLV.Length)
            {
                Common.TLV subTLV = new Common.TLV(_Upgrade_TLV.Value, ref subOffset, LengthFlag.Short);
                if (subTLV.ID == (UInt16)TLV_ID.PAGESIZE)
                {
                    _PageSize_TLV = subTLV;
                    PageSize = subTLV.UINT16;
                }
                else if (subTLV.ID == (UInt16)TLV_ID.FILENAME)
                {
                    _FileName_TLV = subTLV;
                    string filename = System.Text.UnicodeEncoding.ASCII.GetString(subTLV.Value);
                    // Removes the terminator that MakeBody appends, along with any other trailing
                    // zero bytes.
                    Filename = filename.TrimEnd(new char[] { '\0' });
                }
                else if (subTLV.ID == (UInt16)TLV_ID.EUI)
                {
                    _EUI_TLV = subTLV;
                    EUI = (ByteArray)subTLV.Value;
                }
            }
            // The returned offset lies past the outer TLV only, because the inner walk uses its
            // own subOffset.
            return offset;
        }

        public override KeyValuePair<UInt64, ApplicationSuiteLibrary.iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<UInt64, ApplicationSuiteLibrary.iMessageFactory>[1] { new KeyValuePair<ulong, ApplicationSuiteLibrary.iMessageFactory>(this.ExtendedId, this) };
        }

        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_StartUnicastFirmwareUpgrade(serialData, offset);
        }
    }
}
