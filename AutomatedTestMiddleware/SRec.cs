/*
 * Parses one Motorola S-record line, given as ASCII bytes, into its type, address, data and
 * checksum. parse first reads the type digit and the byte count. It then looks up how many address
 * bytes that type uses and checks that the line is long enough. Next it decodes the address and
 * data hex pairs with axtoui, summing every byte after the type as it goes. The line is accepted
 * only when the ones' complement of that sum's low byte equals the final checksum pair, and the
 * results land in the public address, data_len and data members.
 */
using System;

namespace AutomatedTestMiddleware
{
    public class SRec
    {
        private const int MAX_SREC_BYTE_COUNT = 256;

        //parsed data from Srecord Line
        private UInt32 record_type;
        private UInt32 byte_count;
        public UInt32 address;
        private Int32 check_sum;
        public int data_len;
        public Byte[] data { get; set; }

        public SRec()
        {
            data = null;
        }

        /// <summary>
        /// Reads len hex characters from offset as a big-endian number, accepting 0-9, A-F and a-f.
        /// On any other character it stops, and because the shift has already run, the result is
        /// the digits read so far times 16; for example, "1G" gives 0x10. It does no bounds
        /// checking and leaves that to the caller.
        /// </summary>
        private UInt32 axtoui(byte[] pc, int offset, int len)
        {
            byte c;
            UInt32 n = 0;
            int i = 0;

            for (; len > 0; len--, i++)
            {
                n = (n << 4);
                c = pc[offset + i];

                if (c >= 0x30 && c <= 0x39)
                {
                    //范围在0-9
                    n += (UInt32)(c - 0x30);
                }
                else if (c >= 0x41 && c <= 0x46)
                {
                    //范围在A-F
                    n += (UInt32)(c - 0x41 + 0x0a);
                }
                else if (c >= 0x61 && c <= 0x66)
                {
                    //范围在a-f
                    n += (UInt32)(c - 0x61 + 0x0a);
                }
                else
                {
                    c = 0;
                    break;
                }
            }

            return (n);
        }

        /// <summary>
        /// Returns false for any of these: a line under 4 bytes, no leading 'S', a type missing
        /// from SREC_types, a byte count too small for the address plus checksum, a line shorter
        /// than the count demands, or a bad checksum. Worked example: "S1030000FC" has type 1 (2
        /// address bytes), count 3, address 0 and data_len 3 - 3 = 0. Its sum is 3, and ~3 = 0xFC,
        /// so parse returns true with empty data.
        /// </summary>
        public bool parse(byte[] SRecArray, out UInt32 srecType)
        {
            byte c = 0;
            int len = SRecArray.Length;
            bool Flag = true;
            srecType = 0;

            // Lines shorter than 4 bytes fail without touching the fields; later reads are
            // checked against the line length once the byte count is known.
            if (len < 4)
            {
                Flag = false;
            }

            if (Flag)
            {
                if (SRecArray[0] != 'S')
                {
                    return false;
                }
            }

            if (Flag)
            {
                // srecType is set here, before the remaining checks, so the caller gets the type
                // even when parse later returns false.
                record_type =  srecType = axtoui(SRecArray, 1, 1);
                byte_count = axtoui(SRecArray, 2, 2);
                // The checksum covers the byte count itself, so the running sum starts from it.
                c = (byte)(byte_count);

                //得到地址字节数目，如address_bytes=4，(0)00000000-FFFFFFFF
                UInt16 addr_len = (UInt16)GetAddressBytes(record_type);
                if (addr_len == 0)
                {
                    Flag = false;
                }

                //确保副本不能为空，
                if (byte_count < (addr_len + 1))
                {
                    Flag = false;
                }

                // Every byte after the first four characters is two hex digits, so the line needs
                // 4 + 2 * byte_count characters. This check also keeps the later checksum read,
                // which ends at exactly that position, inside the array.
                if (len < 4 + ((int)byte_count * 2))
                {
                    Flag = false;
                }

                //得到传送的地址
                if (Flag)
                {
                    int i = 0;

                    // address and the later fields are written before the checksum is compared, so
                    // a line that fails only the checksum still leaves its address and data in
                    // this object.
                    address = axtoui(SRecArray, 4, addr_len * 2);

                    //存放地址
                    for (; i < addr_len; i++)
                    {
                        c += (byte)(axtoui(SRecArray, 4 + (i * 2), 2));
                    }

                    //计算（数据字节数=总的字节数-（地址字节数+未知数））
                    data_len = ((int)byte_count - (addr_len + 1));

                    int temp = (4 + (addr_len * 2));

                    data = new byte[data_len];

                    //存放数据
                    for (i = 0; i < data_len; i++)
                    {
                        data[i] = (byte)(axtoui(SRecArray, temp + (i * 2), 2));
                        c += data[i];
                    }

                    check_sum = (int)(axtoui(SRecArray, temp + (data_len * 2), 2));

                    //做反码进行文件校验
                    c = (byte)(~c);

                    if ((check_sum & 0xff) != (c & 0xff))
                    {
                        Flag = false;
                    }
                }
            }
             
            return (Flag);
        }

        //得到地址字节数目
        private int GetAddressBytes(UInt32 record_type)
        {
            int size = 0;

            foreach (SREC_TYPES SrecLine in SREC_types)
            {
                if (record_type == SrecLine.record_type)
                {
                    size = SrecLine.address_bytes;
                    break;
                }
            }

            return (size);
        }

        //Srecord文件的每一行类型（address_bytes地址字节数目）
        private struct SREC_TYPES
        {
            public UInt16 record_type;
            public UInt16 address_bytes;
            public bool data_sequence;
        }

        /// <summary>
        /// Maps each accepted record type to its address width in bytes; GetAddressBytes is the
        /// only reader.
        /// </summary>
        private static readonly SREC_TYPES[] SREC_types =
        new SREC_TYPES[] {
			new SREC_TYPES {record_type = 0, address_bytes = 2, data_sequence = true},
			new SREC_TYPES {record_type = 1, address_bytes = 2, data_sequence = true},
			new SREC_TYPES {record_type = 2, address_bytes = 3, data_sequence = true},
			new SREC_TYPES {record_type = 3, address_bytes = 4, data_sequence = true},
			new SREC_TYPES {record_type = 5, address_bytes = 2, data_sequence = true},
			new SREC_TYPES {record_type = 7, address_bytes = 4, data_sequence = true},
			new SREC_TYPES {record_type = 8, address_bytes = 3, data_sequence = true},
			new SREC_TYPES {record_type = 9, address_bytes = 2, data_sequence = true}
	};
    }
}
