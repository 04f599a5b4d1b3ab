using System;

namespace User_Scripts
{
    /// <summary>
    /// SREC Structure to pull apart S0, S1, S2, S3 and S7, S8, S9 records. 
    /// </summary>
    public class SREC
    {
        #region Members

        #region Private Members

        const int MAX_SREC_BYTE_COUNT = 256;
        /// <summary>
        /// SREC Class to Record/Parse S0, S1, S2, S3, S7, S8 and S9 SREC record byte sequences.
        /// </summary>
        private struct SREC_TYPES
        {
            public UInt16 record_type;
            public UInt16 address_bytes;
            public bool data_sequence;
        }
	
        /// <summary>
        /// Array of SREC Type Bytes to compare against to find the particular SREC Type. 
        /// </summary>
        private static readonly SREC.SREC_TYPES[] SREC_types = 
            {new SREC_TYPES {record_type = 0, address_bytes = 2, data_sequence = true},
            new SREC_TYPES {record_type = 1, address_bytes = 2, data_sequence = true},
            new SREC_TYPES {record_type = 2, address_bytes = 3, data_sequence = true},
            new SREC_TYPES {record_type = 3, address_bytes = 4, data_sequence = true},
            new SREC_TYPES {record_type = 5, address_bytes = 2, data_sequence = true},
            new SREC_TYPES {record_type = 7, address_bytes = 4, data_sequence = true},
            new SREC_TYPES {record_type = 8, address_bytes = 3, data_sequence = true},
            new SREC_TYPES {record_type = 9, address_bytes = 2, data_sequence = true}};
        private UInt32 record_type;
        private UInt32 byte_count;
        public UInt32 address;
        private Int32 check_sum;
        public int data_len;
        #endregion

        #region Public Members
        /// <summary>
        /// SREC Data Block
        /// </summary>
        public byte[] data { get; set; }

		#endregion

        #endregion

        #region Methods

        #region Public Methods
        /// <summary>
	    /// SREC Class Constructor, no data block is held until a record has been parsed.  
	    /// </summary>
	    public SREC()
	    {
		    data = null;
	    }

        #region Private Methods
        /// <summary>
        /// SREC Hex Byte Handling Algorithm, handles the request based upon the combination length of the bytes being utilized. 
        /// </summary>
        /// <param name="pc">Pointer to a structure containing the array of S-record Type Values being parsed.</param>
        /// <param name="offset">Integer Value offset from the beginning in which the values are used.</param>
        /// <param name="len">Length of the Address Value Bytes.</param>
        /// <returns>uint</returns>
	    private UInt32 axtoui(byte[] pc , int offset, int len)
	    {
		    // Reads len ASCII hex characters, most significant first. For example "1F" gives 31. A
		    // non-hex character stops the scan after the shift for that position, so "1G" gives
		    // 0x10.
		    UInt32 retVal = 0;
		    int offsetCnt = 0;

		    for ( ; len > 0; len--, offsetCnt++)
		    {
                    retVal <<= 4;
                    // There is no bounds check, so a length field that points past the end of the
                    // line throws IndexOutOfRangeException rather than returning.
                    byte currentVal = pc[offset + offsetCnt];
                    if ((currentVal >= '0') && (currentVal <= '9'))
                    {
                        retVal += (uint)(currentVal - '0');
                    }

                    else if ((currentVal >= 'A') && (currentVal <= 'F'))
                    {
                        retVal += (uint)(currentVal - 'A' + 10);
                    }

                    else if ((currentVal >= 'a') && (currentVal <= 'f'))
                    {
                        retVal += (uint)(currentVal - 'a' + 10);
                    }
                    else
                    {
                        currentVal = 0;
                        break;
                    }
		    }

		    return retVal;
	    }

        /// <summary>
        /// Get the Address Bytes for the SREC Record. 
        /// </summary>
        /// <param name="record_type">HEX Byte which contains the type of data within the SREC. Such as S0, S3 etc..</param>
        /// <returns>Int32</returns>
        private int GetAddressBytes(uint record_type)
        {
            // Returns 0 for record types that are not in SREC_types, such as S4 or S6. parse
            // treats 0 as a rejected line.
            int retVal = 0;
            foreach (SREC_TYPES type in SREC_types)
            {
                if (record_type == type.record_type)
                {
                    retVal = type.address_bytes;
                    break;
                }
            }
            return retVal;
        }
#endregion

        #region Public Methods
        /// <summary>
	    /// Parse byte array containing a srec string.
	    /// </summary>
        /// <param name="SRecArray">The S-Record.</param>
        /// <param name="srecType">Byte variable which will hold the s-record type after parsing.</param>
	    /// <returns>Bool</returns>
	    public bool parse(byte[] SRecArray, out UInt32 srecType)
	    {
            byte calcCheckSum = 0;
            int srec_length = SRecArray.Length;
            // Each stage runs only if every earlier check passed, so the first failure skips the
            // rest.
            bool retVal = true;
            srecType = 0;

            // Min of 4 characters in S-record.
            if (srec_length < 4)
            {
                retVal = false;
            }

            // S-Record must start with S!
            if (retVal)
            {
                if(!(SRecArray[0] == 0x53))
                {
                    retVal = false;
                }
            }
		    
            // Grab the Record Type, and the data which we are worried about.
            if (retVal)
            {
                // The type is the single hex character after 'S', and the byte count is the next
                // two characters.
                record_type = srecType = axtoui(SRecArray, 1, 1);
                byte_count = axtoui(SRecArray, 2, 2);
                // The checksum is the low byte of the sum of the count, address and data bytes,
                // then complemented. For "S1030000FC" the sum is 03+00+00=03 and ~03=FC.
                calcCheckSum = (byte)byte_count;
                int addr_bytes = GetAddressBytes(record_type);

                // No Address Bytes, Problematic Srec File.
                if (addr_bytes == 0)
                {
                    retVal = false;
                }
                // if length less than 4+x, bad record
                else if (byte_count < addr_bytes + 1)
                {
                    retVal = false;
                }
                // The line must hold every character the byte count claims.
                else if (srec_length < 4 + (byte_count * 2))
                {
                    retVal = false;
                }

                else
                {

                    // parse address
                    address = axtoui(SRecArray, 4, addr_bytes * 2);

                    // Compute The New Chksum Value. 
                    for (int index = 0; index < addr_bytes; index++)
                    {
                        calcCheckSum += (byte)axtoui(SRecArray, 4 + (index * 2), 2);
                    }


                    // For an S1 line with count 0x13 (19), the data is 19 - 2 - 1 = 16 bytes.
                    data_len = (int)(byte_count - (addr_bytes + 1));
                    // Every byte takes two characters after the 'S', the type and the count, so
                    // data starts at 4 + 2 × addr_bytes. For S1 that is offset 8.
                    int datastart_offset = 4 + (addr_bytes * 2);

                    // parse data
                    data = new byte[data_len];
                    for (int index = 0; index < data_len; index++)
                    {
                        data[index] = (byte)axtoui(SRecArray, datastart_offset + (index * 2), 2);
                        calcCheckSum += data[index];
                    }

                    //calc chksum
                    check_sum = (int)axtoui(SRecArray, datastart_offset + (data_len * 2), 2);
                    // Complementing the byte drops any carry above 8 bits, which matches the
                    // record's one-byte checksum.
                    calcCheckSum = (byte)~calcCheckSum;
                    if (((int)check_sum & 0xFF) != (((int)calcCheckSum)  & 0xFF))
                    {
                        retVal = false;
                    }
                }
            }
            return retVal;
	    }
        #endregion
        #endregion
        #endregion
    }
}
