/*
 * Holds an IPv6 address as eight 16-bit words and converts it between three forms: the word array,
 * a 16-byte wire image and colon-separated text. Both non-string constructors build
 * FE80:0000:0000:0000:PanId:00FF:FE00:short address. ReadIPv6Address and GetBytes pass each word
 * through Function.SwapBytes on the way in and on the way out. IPv6Converter connects the text
 * form to the parsing constructor and to ToString.
 */
using System;
using System.Text;
using System.ComponentModel;

using ApplicationSuiteLibrary;

namespace IP_Protocols
{
    [TypeConverter(typeof(IPv6Converter))]
    public class IPv6Address
    {
        public ushort[] IP_Address = new ushort[8];

        public IPv6Address()
        {
            // Words 5 and 6 are fixed at 0x00FF and 0xFE00 here and in the two-argument
            // constructor; only words 4 and 7 differ between addresses built this way.
            IP_Address[0] = 0xFE80;
            IP_Address[1] = 0;
            IP_Address[2] = 0;
            IP_Address[3] = 0;
            IP_Address[4] = 0;
            IP_Address[5] = 0x00FF;
            IP_Address[6] = 0xFE00;
            IP_Address[7] = 0;

            // Goes through the PanId setter, so the stored word is 0x7755 & 0xFCFF = 0x7455.
            PanId = (ushort)0x7755;
        }

        public IPv6Address(string address)
        {
            // Colons become spaces so that WordArray splits the groups on a single separator
            // character.
            String newAdd = address.Replace(':', ' ');
            WordArray IP_Words = new WordArray(newAdd, ' ');
            // The parsed words replace the eight-element array once the text is known to hold
            // exactly eight groups.
            ushort[] words = IP_Words.Data;
            if (words.Length != 8)
            {
                throw new FormatException("An IPv6 address needs exactly eight colon-separated groups.");
            }
            this.IP_Address = words;
        }

        public IPv6Address(ushort panId, ushort shortAddress)
        {
            IP_Address[0] = 0xFE80;
            IP_Address[1] = 0;
            IP_Address[2] = 0;
            IP_Address[3] = 0;
            IP_Address[4] = 0;
            IP_Address[5] = 0x00FF;
            IP_Address[6] = 0xFE00;
            IP_Address[7] = shortAddress;

            PanId = panId;
        }

        public ushort ShortAddress
        {
            get
            {
                return IP_Address[7];
            }

            set
            {
                IP_Address[7] = value;
            }
        }

        public ushort PanId
        {
            get
            {
                return IP_Address[4];
            }

            set
            {
                // The mask clears bits 8 and 9 of the stored word, so reading PanId back can
                // differ from the value set: 0x7755 is stored and returned as 0x7455.
                IP_Address[4] = (ushort)(value & 0xFCFF);
            }
        }

        /// <summary>
        /// Fills the existing array from the 16 bytes starting at offset and returns offset + 16,
        /// so 8 gives 24 and calls can be chained. BitConverter.ToUInt16 throws if fewer than two
        /// bytes remain at some step, and the words already read stay overwritten.
        /// </summary>
        public int ReadIPv6Address(Byte[] inputData, int offset)
        {
            for (int i = 0; i < IP_Address.Length; i++)
            {
                ushort bigEndian = BitConverter.ToUInt16(inputData, offset);
                IP_Address[i] = Function.SwapBytes(bigEndian);
                offset += 2;
            }

            return offset;
        }

        public byte[] GetBytes()
        {
            Byte[] buffer = new Byte[16];
            for (int i = 0, j = 0; i < IP_Address.Length; i++, j += 2)
            {
                ushort bigEndian = Function.SwapBytes(IP_Address[i]);
                Buffer.BlockCopy(BitConverter.GetBytes(bigEndian), 0, buffer, j, 2);
            }

            return buffer;
        }

        public override string ToString()
        {
            // Each group is printed as four uppercase hex digits with no shortening, so a default
            // address prints as FE80:0000:0000:0000:7455:00FF:FE00:0000.
            return String.Format("{0:X4}:{1:X4}:{2:X4}:{3:X4}:{4:X4}:{5:X4}:{6:X4}:{7:X4}", IP_Address[0],
                                                                  IP_Address[1],
                                                                  IP_Address[2],
                                                                  IP_Address[3],
                                                                  IP_Address[4],
                                                                  IP_Address[5],
                                                                  IP_Address[6],
                                                                  IP_Address[7]);
        }
    }

    public class IPv6Converter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Parsing goes through the string constructor, so text without exactly eight
                // groups surfaces here as a FormatException.
                IPv6Address add = new IPv6Address((string)value);
                return add;
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
                                 object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            if (value is string)
            {
                return true;
            }
            return base.IsValid(context, value);
        }
    }
}
