using System;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using System.IO;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// The set vendor product id message is used to set the vendorID and the
    /// product ID of the device. This message is sent prior to store system
    /// configuration message. I.E It is sent before a
    /// Set System Configuration Message is sent.
    /// </summary>
    /// <code>
    /// class Sample
    /// {
    ///     void Test()
    ///     {
    ///         Set_Vendor_Product_Id msg = new Set_Vendor_Product_Id();
    ///
    ///         msg.VendorId = 0x1234;
    ///         msg.ProductId = new ByteArray(16);
    ///     }
    /// }
    /// </code>
    [MessageAttribute("PLC", "Host", new string[] { "All" })]
    public class Set_Vendor_Product_Id : Set_Information
    {
        private UInt16 vendorId;
        private ByteArray productId;

        /// <summary>
        /// Vendor Id
        /// </summary>
        [MessageData()]
        public UInt16 VendorId
        {
            get { return this.vendorId; }
            set { this.vendorId = value; }
        }

        /// <summary>
        /// Product Id
        /// </summary>
        [MessageData()]
        public ByteArray ProductId
        {
            get { return this.productId; }
            set { this.productId = value; }
        }

        /// <summary>
        /// Set Vendor Product Id Message Constructor
        /// </summary>
        public Set_Vendor_Product_Id()
        {
            // InformationLength 18 is the 2-byte VendorId plus the 16-byte ProductId.
            this.MessageBodyLength = 26;
            ProductId = new ByteArray(16);
            this.InformationLength = 18;
            this.Type = Set_Info_TLV_Id.Vendor_Product_Id;
        }

        /// <summary>
        /// Wrapper constructor to parse the serialized bytestream.
        /// </summary>
        /// <param name="serialData">well formed Set_Vendor_Product_Id bytestream</param>
        /// <param name="offset">start location in bytestream</param>
        public Set_Vendor_Product_Id(byte[] serialData, int offset)
            : this()
        {
            // ProductId is set to a fresh 16-byte array before parsing, so the read always uses
            // that size.
            ProductId = new ByteArray(16);
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Parses the serialized data and pulls it out into a Set_Vendor_Product_Id object.
        /// </summary>
        /// <param name="serialData">well formed Set_Vendor_Product_Id bytestream</param>
        /// <param name="offset">start location in bytestream</param>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                // The base parse runs first and returns the offset where VendorId starts.
                offset = base.ReadMessage(serialData, offset);
                VendorId = BitConverter.ToUInt16(serialData, offset);
                offset += 2;
                // ProductId reads into its existing 16-byte array and returns the offset after it.
                offset = ProductId.ReadMessage(serialData, offset);
            }
            catch (InvalidMessageException er)
            {
                // Already an InvalidMessageException, so it is passed on rather than wrapped a
                // second time by the catch below.
                throw er;
            }
            catch (Exception er)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: " +
                                                        "Id= " + Print.Enum(Id) +
                                                        " - Len= " + MessageBodyLength, er);
            }
            return offset;
        }

        /// <summary>
        /// Creates a human readable string of the message properties.
        /// </summary>
        public override String ToString()
        {
            StringBuilder ret = new StringBuilder();
            ret.Append(base.ToString());
            ret.AppendFormat("\r     Vendor Id:\t{0}\r", VendorId);

            String ProductIdString = "Not Set";

            // A zero first byte is treated as unset, so an all-zero id prints "Not Set" instead of
            // nothing.
            if (ProductId[0] != 0)
            {
                // ASCII decoding turns bytes above 0x7F into '?'. Trailing NULs are trimmed, so
                // "ABC" followed by 13 zero bytes prints as ABC.
                ProductIdString = (Encoding.ASCII.GetString (ProductId.Data)).TrimEnd(new char[]{'\0'});
            }

            ret.AppendFormat("     Product Id:\t{0}\r", ProductIdString);
            return ret.ToString();
        }


        /// <summary>
        /// Serializes the Set_Vendor_Product_Id message object to an bytestream 
        /// and copies it the output MemoryStream object.
        /// </summary>
        /// <param name="headerMemoryStream">Stream for the serialized message header</param>
        /// <param name="messageMemoryStream">Passed in stream that will have the Set_Vendor_Product_Id object serialized information appended to it</param>
        public override int MakeMessage(MemoryStream headerMemoryStream, MemoryStream messageMemoryStream)
        {
            // The base fields go into the stream first, matching the order ReadMessage reads them.
            base.MakeMessage(headerMemoryStream, messageMemoryStream);
            messageMemoryStream.Write(BitConverter.GetBytes(VendorId), 0, 2);
            ProductId.MakeMessage(messageMemoryStream);
            // This is the total stream length, so it also counts anything that was already in the
            // stream before this call.
            return (int) messageMemoryStream.Length;

        }
    }
}
