/*
 * Decodes and builds the Get_Info reply, and as its registered factory turns each incoming reply
 * into the class for its TLV type. CreateMessage first reads the frame as a plain
 * Get_Info_Response only to learn Type. It then parses the same bytes again from the same offset
 * with the chosen subclass, whose ReadMessage runs this class's ReadMessage and continues from the
 * TLV value. Get_VendorProductId adds its value after the TLV header. Get_P19012_PHY_TX_Parameters
 * reuses the G3 TX layout and is chosen only when the global PLC_Type is P1901_2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Get_Info.Reply (id 0x14): one TLV, [type u16][length u16][value]. As a factory it takes the
    /// replies of every length (the 6-byte request has its own key) and picks the class from the
    /// TLV type.
    /// </summary>
    public class Get_Info_Response : HostBaseMessage, iMessageFactory
    {
        [MessageData(ReadOnly = true)]
        public Get_Info_TLV_Id Type { get; set; }

        [MessageData(ReadOnly = true)]
        public ushort TLV_Length { get; set; }

        public Get_Info_Response()
        {
            Id = (uint)HostMessageId.Get_Info;
            Origin = Origin.Device;
            // 8 counts the two CRCs (4 bytes) plus the TLV type and length (4 bytes), which is a
            // reply with an empty value; HostBaseMessage.MakeMessage(MemoryStream) recomputes it
            // from the bytes actually written.
            MessageBodyLength = 8;
        }

        public Get_Info_Response(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // The cast keeps any number, whether or not Get_Info_TLV_Id defines it; an unknown
            // type makes CreateMessage fall back to this generic reply.
            Type = (Get_Info_TLV_Id)BitConverter.ToUInt16(serialData, offset);
            TLV_Length = BitConverter.ToUInt16(serialData, offset + 2);
            // Returns the offset of the TLV value, where subclasses such as Get_VendorProductId
            // continue reading.
            return offset + 4;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            messageStream.Write(BitConverter.GetBytes((ushort)Type), 0, 2);
            messageStream.Write(BitConverter.GetBytes(TLV_Length), 0, 2);
            // Returns the four TLV header bytes written; subclasses call this first and then
            // append their value.
            return 4;
        }

        public override string ToString()
        {
            // Lines end in \r, and subclasses append their own lines to this text.
            return string.Format("Get Info.Reply: Type= {0}\r     Length:\t\t{1}\r", Print.Enum(Type), TLV_Length);
        }

        #region iMessageFactory Members

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // The message id sits in the upper 32 bits of the key and the lower half is zero; the
            // fresh instance registered here serves only as the factory.
            return new KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<ulong, iMessageFactory>((ulong)HostMessageId.Get_Info << 32, new Get_Info_Response()) };
        }

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Parsed only to read Type; when a case below matches, this object is dropped and the
            // subclass reads the bytes again.
            Get_Info_Response tlv = new Get_Info_Response(serialData, offset);
            switch (tlv.Type)
            {
                case Get_Info_TLV_Id.G3_PHY_TX:
                    // The same TLV type serves both families: with PLC_Type P1901_2 the TX
                    // parameters decode with the P1901.2 modulation names, otherwise (for example
                    // G3) as Get_G3_PHY_TX_Parameters.
                    if (BaseMessage.PLC_Type == DeviceType.P1901_2)
                    {
                        return new Get_P19012_PHY_TX_Parameters(serialData, offset);
                    }
                    return new Get_G3_PHY_TX_Parameters(serialData, offset);
                case Get_Info_TLV_Id.G3_PHY_RX:
                    return new Get_G3_PHY_RX_Parameters(serialData, offset);
                case Get_Info_TLV_Id.G3_PHY_TX_Test:
                    return new Get_G3_PHY_TX_Test_Parameters(serialData, offset);
                case Get_Info_TLV_Id.G3_PHY_RX_Test:
                    return new Get_G3_PHY_RX_Test_Parameters(serialData, offset);
                case Get_Info_TLV_Id.Analyzer_TX_Parameters:
                    return new Get_Analyzer_TX_Parameters(serialData, offset);
                case Get_Info_TLV_Id.Vendor_Product_Id:
                    return new Get_VendorProductId(serialData, offset);
                case Get_Info_TLV_Id.Firmware_CRC32:
                    return new Get_Firmware_CRC32(serialData, offset);
            }
            // Types with no case here, such as PRIME_PHY_TX or Analyzer_RX_Parameters, stay the
            // generic reply holding just type and length.
            return tlv;
        }

        #endregion
    }

    /// <summary>
    /// The P1901.2 PHY TX parameters: the G3 layout with the P1901.2 modulation numbers.
    /// </summary>
    [MessageAttribute("PLC", "Device", new string[] { "P1901.2" })]
    public class Get_P19012_PHY_TX_Parameters : Get_G3_PHY_TX_Parameters
    {
        [MessageDataAttribute]
        public new P19012_Modulation Modulation
        {
            // Hides the base property: the value stays in the base G3_Modulation and is only cast,
            // so the number passes unchanged and the two enums are matched by their numbers.
            get { return (P19012_Modulation)base.Modulation; }
            set { base.Modulation = (G3_Modulation)value; }
        }

        public Get_P19012_PHY_TX_Parameters() { }

        public Get_P19012_PHY_TX_Parameters(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }
    }

    /// <summary>
    /// The vendor and product ids: [vendor id u16][product id 16 bytes].
    /// </summary>
    [MessageAttribute("PLC", "Device", new string[] { "All" })]
    public class Get_VendorProductId : Get_Info_Response
    {
        [MessageData]
        public ushort VendorId { get; set; }

        [MessageData]
        public ByteArray ProductId { get; set; }

        public Get_VendorProductId()
        {
            Type = Get_Info_TLV_Id.Vendor_Product_Id;
            TLV_Length = 18;
            // 4 CRC bytes, plus 4 TLV header bytes, plus the 18-byte value (2 vendor id bytes and
            // the 16 product id bytes).
            MessageBodyLength = 4 + 4 + 18;
            ProductId = new ByteArray(16);
        }

        public Get_VendorProductId(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            VendorId = BitConverter.ToUInt16(serialData, offset);
            // The vendor id is the first two value bytes; the product id follows at offset + 2,
            // and the offset its reader returns becomes this method's result.
            return ProductId.ReadMessage(serialData, offset + 2);
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            base.MakeMessage(headerStream, messageStream);
            messageStream.Write(BitConverter.GetBytes(VendorId), 0, 2);
            ProductId.MakeMessage(messageStream);
            // 22 is the 4 TLV header bytes written by the base call plus the 18-byte value.
            return 4 + 18;
        }

        public override string ToString()
        {
            // The product id is shown as ASCII with trailing zero bytes trimmed, so a padded
            // 16-byte name prints at its real length.
            return base.ToString() + string.Format("     Vendor Id:\t{0}\r     Product Id:\t{1}\r", VendorId, Encoding.ASCII.GetString(ProductId.Data).TrimEnd('\0'));
        }
    }
}
