using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using Common;

namespace CalraVan.Messages
{
    /// <summary>
    /// One record of a node list: a container TLV whose value holds the node's fields as TLVs.
    /// The fields are kept by id; an absent field reads as 0, an empty value or an empty string.
    /// </summary>
    public class NodeInformation
    {
        private Dictionary<ushort, TLV> _Fields = new Dictionary<ushort, TLV>();

        public NodeInformation()
        {
        }

        /// <summary>
        /// Reads the container TLV at offset and leaves offset just past it.
        /// </summary>
        public NodeInformation(byte[] data, ref int offset, LengthFlag lf)
        {
            TLV container = new TLV(data, ref offset, lf);
            int fieldOffset = 0;
            while (fieldOffset < container.Value.Length)
            {
                TLV field = new TLV(container.Value, ref fieldOffset, lf);
                _Fields[field.ID] = field;
            }
        }

        public bool Exists(TLV_Id id)
        {
            return _Fields.ContainsKey((ushort)id);
        }

        public UInt16 Get_UInt16(TLV_Id id)
        {
            return Exists(id) ? _Fields[(ushort)id].UINT16 : (UInt16)0;
        }

        public UInt32 Get_UInt32(TLV_Id id)
        {
            return Exists(id) ? _Fields[(ushort)id].UINT32 : 0;
        }

        public ByteArray GetValue(TLV_Id id)
        {
            return Exists(id) ? new ByteArray(_Fields[(ushort)id].Value) : new ByteArray(0);
        }

        /// <summary>
        /// ASCII text without its trailing NULs.
        /// </summary>
        public string GetString(TLV_Id id)
        {
            return Exists(id) ? Encoding.ASCII.GetString(_Fields[(ushort)id].Value).TrimEnd('\0') : string.Empty;
        }

        /// <summary>
        /// The field in hex, as TLV.ConvertToHexString writes it.
        /// </summary>
        public string this[TLV_Id id]
        {
            get { return Exists(id) ? _Fields[(ushort)id].ConvertToHexString() : string.Empty; }
        }

        /// <summary>
        /// The field in decimal, as TLV.ConvertToString writes it.
        /// </summary>
        public string ConvertToDecimal(TLV_Id id)
        {
            return Exists(id) ? _Fields[(ushort)id].ConvertToString() : string.Empty;
        }

        /// <summary>
        /// Adds or replaces a field. It is kept as it goes on the wire, so a value set through
        /// TLV.UINT16 or UINT32 reads back the same.
        /// </summary>
        public void Add_TLV(TLV tlv)
        {
            MemoryStream ms = new MemoryStream();
            tlv.MakeTLV(ms);
            int offset = 0;
            TLV field = new TLV(ms.ToArray(), ref offset);
            _Fields[field.ID] = field;
        }

        protected int Read(byte[] data, int offset, out ushort value)
        {
            value = (ushort)((data[offset] << 8) | data[offset + 1]);
            return offset + 2;
        }

        public virtual string MakeXmlFormat()
        {
            return string.Empty;
        }

        public virtual string ToXml()
        {
            return string.Empty;
        }
    }
}
