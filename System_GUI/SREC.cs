namespace System_GUI
{
    /// <summary>
    /// Parse a typical Freescal .srec file
    /// </summary>
    public class SREC
    {
        /// <summary>
        /// Upper bound on the two-digit byte count field (0xFF plus one); parse never checks
        /// against it.
        /// </summary>
        private const int MAX_SREC_BYTE_COUNT = 256;
        private uint record_type;
        private uint byte_count;

        public uint address;
        private int check_sum;
        public int data_len;
        private byte[] _data;

        private struct SREC_TYPES
        {
            public ushort record_type;
            public ushort address_bytes;
            public bool data_sequence;
        }

        /// <summary>
        /// Maps record type to address field width in bytes. A type not listed (S4, S6) gets 0 from
        /// GetAddressBytes, which parse treats as invalid.
        /// </summary>
        private static readonly SREC_TYPES[] SREC_types = new SREC_TYPES[]
            { 
                new SREC_TYPES(){ record_type = 0, address_bytes = 2, data_sequence = true},
                new SREC_TYPES(){ record_type = 1, address_bytes = 2, data_sequence = true},
                new SREC_TYPES(){ record_type = 2, address_bytes = 3, data_sequence = true},
                new SREC_TYPES(){ record_type = 3, address_bytes = 4, data_sequence = true},
                new SREC_TYPES(){ record_type = 5, address_bytes = 2, data_sequence = true},
                new SREC_TYPES(){ record_type = 7, address_bytes = 4, data_sequence = true},
                new SREC_TYPES(){ record_type = 8, address_bytes = 3, data_sequence = true},
                new SREC_TYPES(){ record_type = 9, address_bytes = 2, data_sequence = true}
            };

        public byte[] data
        {
            get { return _data; }
            set { _data = value; }
        }

        
        /// <summary>
        /// Constructor
        /// </summary>
        public SREC()
        {
            data = null;
        }

        /// <summary>
        /// Convert a string of ascii characters in to an unsigned integer.
        /// </summary>
        /// <param name="pc">ascii char array</param>
        /// <param name="offset">offset to the first char to enverty</param>
        /// <param name="len">number of chars to convert</param>
        /// <returns>uint</returns>
        private uint axtoui(byte[] pc, int offset, int len)
        {
            uint result = 0;
            int i = 0;

            // Big-endian hex: each char shifts the result left one nibble, so "1A2B" gives 0x1A2B.
            // More than 8 chars overflows the uint and keeps only the last 8.
            while (len > 0)
            {
                result <<= 4;
                byte c = pc[offset + i];
                if ((c >= 0x30) && (c <= 0x39))
                {
                    result += (uint)(c - 0x30);
                }
                else if ((c >= 0x41) && (c <= 0x46))
                {
                    result += (uint)(c - 0x41 + 0x0a);
                }
                else if ((c >= 0x61) && (c <= 0x66))
                {
                    result += (uint)(c - 0x61 + 0x0a);
                }
                else
                {
                    // On a non-hex char the loop stops and returns the digits read so far; the
                    // caller gets no error signal, so a bad digit surfaces only as a checksum
                    // mismatch.
                    c = 0;      // indicate an error has occurred
                    break;
                }
                
                len--;
                i++;
            }
            return result;
        } // axtoui()


        /// <summary>
        /// Return the number of address bytes to use for a given record type.
        /// </summary>
        /// <param name="record_type"></param>
        /// <returns></returns>
        private int GetAddressBytes(uint record_type)
        {
            int address_bytes = 0;

            // Linear search over eight entries; the first match wins.
            foreach (SREC_TYPES st in SREC_types)
            {
                if (record_type == st.record_type)
                {
                    address_bytes = st.address_bytes;
                    break;
                }
            }
            return address_bytes;
        }

        /// <summary>
        /// parse a string of ascii characters representing one line of a SREC file.
        /// The supported record types are:
        ///     S0 - Header
        ///     S1 - Data
        ///     S2 - Data
        ///     S3 - Data
        ///     S4 - Reserved
        ///     S5 - Count of records
        ///     S7 - termination record
        ///     S8 - termination record
        ///     S9 - termination record
        /// </summary>
        /// <param name="SRecArray">String of data that represents one line of a .srec file</param>
        /// <param name="srecType">Output the .srec record type</param>
        /// <returns>false is invalid</returns>
        public bool parse(byte[] SRecArray, out uint srecType)
        {
            int i;
            byte local_check_sum = 0;
            int array_size = SRecArray.Length;
            ushort address_bytes;
            bool valid_data = true;

            srecType = 0;

            // Four chars is the minimum for 'S', the type digit and the two-digit byte count.
            // Later reads are bounded by a check of the line length against the byte count.
            if (array_size < 4)
            {
                valid_data = false;
            }

            if (valid_data)
            {
                if (SRecArray[0] != 'S')
                {
                    valid_data = false;
                    // error no SREC sync char
                }
            }

            if (valid_data)
            {
                // Record type is one hex char, so values range from 0 to 15; srecType is set even
                // if the line later proves invalid.
                record_type = srecType = axtoui(SRecArray, 1, 1);      // convert ascii to hexidecimal
                byte_count = axtoui(SRecArray, 2, 2);
                // The checksum covers the byte count, address and data bytes, but not the 'S' or
                // the type char.
                local_check_sum = (byte)byte_count;

                address_bytes = (ushort)(GetAddressBytes(record_type));
                if (address_bytes == 0)
                {
                    valid_data = false;
                    //error, invalid SREC type
                }
                else if (byte_count < address_bytes + 1)
                {
                    valid_data = false;
                    // error incompatiable byte count and address bytes
                }
                else if (array_size < 4 + (int)byte_count * 2)
                {
                    valid_data = false;
                    // error line shorter than its byte count
                }
                else
                {
                    // Address chars start at offset 4, two chars per byte; an S2 address reads 6
                    // chars.
                    address = axtoui(SRecArray, 4, address_bytes * 2);
                    for (i = 0; i < address_bytes; i++)
                    {
                        // Each address byte is added separately because the checksum is a
                        // byte-wise sum, not a sum of the whole address.
                        local_check_sum += (byte)axtoui(SRecArray, 4 + i * 2, 2);
                    }

                    // Data bytes are whatever remains after the address and checksum; for example,
                    // byte count 0x13 with S1 gives 19 - 3 = 16 data bytes.
                    data_len = (int)byte_count - (address_bytes + 1);
                            int array_ptr = 4 + address_bytes * 2;
                            // A new buffer is made on every valid header, so data from an earlier
                            // line is replaced even if this one fails its checksum.
                            data = new byte[data_len];
                            for (i = 0; i < data_len; i++)
                            {
                                data[i] = (byte)axtoui(SRecArray, array_ptr + i * 2, 2);
                                local_check_sum += data[i];
                            }
                    // The checksum byte follows the last data byte at offset 4 + 2*(address_bytes
                    // + data_len).
                    check_sum = (int)axtoui(SRecArray, array_ptr + data_len * 2, 2);
                    // One's complement of the low byte of the sum; for example, a sum of 0x8C
                    // gives 0x73.
                    local_check_sum = (byte)~local_check_sum;
                    if ((check_sum & 0xff) != (local_check_sum & 0xff))
                    {
                        valid_data = false;
                    }                
                }
            }
            return valid_data;
        }
    }
}
