/*
 * Builds and parses the PRIME request that starts a multicast firmware upgrade. The body is one
 * RemoteUpgrade TLV whose value nests three TLVs: the page size, a NUL-terminated ASCII file name
 * and a NUL-terminated ASCII node-list file name. The default constructor prepares these TLV
 * objects; MakeBody fills them from the public properties and wraps them in the outer TLV.
 * ReadBody walks the nested TLVs and sets the properties for each ID it recognises. The parsing
 * constructor runs the default one first so that the TLV fields exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using PLC_Attributes;
using System.IO;

namespace CalraVan.Messages
{
    [PLC_Attributes.Message("DC", "Host", "PRIME")]
    [PLC_Attributes.MiddleWare(MiddlewareDevices.Prime, MessageType.Request, 0x1102)]    
    public class PRIME_StartMultiCastFirmwareUpgrade : BaseMessage
    {        
        /// <summary>
        /// These are kept as fields between calls, and each MakeBody overwrites their values from
        /// the properties.
        /// </summary>
        private Common.TLV _Upgrade_TLV;
        private Common.TLV _PageSize_TLV;
        private Common.TLV _FileName_TLV;
        private Common.TLV _NodeListFileName_TLV;

        //Serialized Members
        [MessageData()]
        public ushort PageSize { get; set; }
        [MessageData()]
        public string Filename { get; set; }
        [MessageData()]
        public string NodeListFilename { get; set; }

        public PRIME_StartMultiCastFirmwareUpgrade()
        {
            Id = (ushort)MessageId.StartMulticastFirmwareUpgrade;
            MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            //Upgrade TLV
            _Upgrade_TLV = new Common.TLV((ushort)PRIME_TlvId.RemoteUpgrade, LengthFlag.Short);
            //PageSize
            _PageSize_TLV = new Common.TLV((ushort)PRIME_TlvId.PageSize, LengthFlag.Short);
            // MakeBody overwrites this value with PageSize, so the property, not this 128, is what
            // gets sent.
            _PageSize_TLV.Length = 2;
            _PageSize_TLV.UINT16 = 128;
            //Filename            
            _FileName_TLV = new Common.TLV((ushort)PRIME_TlvId.FileName, LengthFlag.Short);
            _FileName_TLV.Length = 0;
            _FileName_TLV.Value = null;
            //Node List Filename
            _NodeListFileName_TLV = new Common.TLV((ushort)PRIME_TlvId.NodeListFile, LengthFlag.Short);
            _NodeListFileName_TLV.Length = 0;
            _NodeListFileName_TLV.Value = null;

        }
        public PRIME_StartMultiCastFirmwareUpgrade(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public override byte[] MakeBody()
        {
            MemoryStream temp = new MemoryStream();

            //PageSize
            this._PageSize_TLV.UINT16 = PageSize;
            //Filename
            byte[] dest = new byte[Encoding.ASCII.GetByteCount(Filename) + 1];//Leave an nul at the end
            Buffer.BlockCopy(Encoding.ASCII.GetBytes(Filename), 0, dest, 0, dest.Length - 1);
            this._FileName_TLV.Value = dest;
            //Node List Filename
            dest = new byte[Encoding.ASCII.GetByteCount(NodeListFilename) + 1];//Leave an nul at the end
            Buffer.BlockCopy(Encoding.ASCII.GetBytes(NodeListFilename), 0, dest, 0, dest.Length - 1);
            this._NodeListFileName_TLV.Value = dest;
            //Make all of the TLVs
            _PageSize_TLV.MakeTLV(temp);
            _FileName_TLV.MakeTLV(temp);
            _NodeListFileName_TLV.MakeTLV(temp);

            // The outer length is the total byte count of the three encoded inner TLVs; the cast
            // keeps only its low 16 bits.
            _Upgrade_TLV.Length = (ushort)temp.Length;
            _Upgrade_TLV.Value = temp.ToArray();
            MemoryStream ret = new MemoryStream();
            _Upgrade_TLV.MakeTLV(ret);
            return ret.ToArray();
        }
        public override int ReadBody(byte[] serialData, int offset)
        {           
            // Only the outer TLV is read from serialData: offset moves past it and is returned,
            // while offs walks inside its value.
            _Upgrade_TLV = new Common.TLV(serialData, ref offset, LengthFlag.Short);
            int offs = 0;
            // Each TLV constructor moves offs past one inner TLV, so IDs that match none of the
            // branches below are consumed and ignored.
            while (offs < _Upgrade_TLV.Length)
            {
                Common.TLV tlv = new Common.TLV(_Upgrade_TLV.Value, ref offs, LengthFlag.Short);
                if (tlv.ID == (ushort)PRIME_TlvId.PageSize)
                {
                    this._PageSize_TLV = tlv;
                    PageSize = tlv.UINT16;
                }
                else if (tlv.ID == (ushort)PRIME_TlvId.FileName)
                {
                    this._FileName_TLV = tlv;
                    // TrimEnd removes the NUL added when encoding, so "fw.bin\0" becomes "fw.bin";
                    // the node-list name is handled the same way.
                    this.Filename = Encoding.ASCII.GetString(tlv.Value).TrimEnd(new char[]{'\0'});
                }
                else if (tlv.ID == (ushort)PRIME_TlvId.NodeListFile)
                {
                    this._NodeListFileName_TLV = tlv;
                    NodeListFilename = Encoding.ASCII.GetString(tlv.Value).TrimEnd(new char[] { '\0' });
                }
            }
            return offset;
        }
        public override KeyValuePair<ulong, ApplicationSuiteLibrary.iMessageFactory>[] RegisterMessage()
        {
            // This one instance is registered as the factory under its ExtendedId; CreateMessage
            // then builds new, parsed instances from it.
            return new KeyValuePair<ulong,
                ApplicationSuiteLibrary.iMessageFactory>[] { new KeyValuePair<ulong,
                ApplicationSuiteLibrary.iMessageFactory>(ExtendedId, this) };
        }
        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_StartMultiCastFirmwareUpgrade(serialData, offset);
        }
    }
}
