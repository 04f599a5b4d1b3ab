namespace PLC_Message_Library
{
    /// <summary>
    /// CRC-32 (IEEE 802.3: polynomial 0x04C11DB7 reflected, initial value and final xor
    /// 0xFFFFFFFF), the checksum of the regions of a firmware image.
    /// </summary>
    public static class CRC32
    {
        static readonly uint[] Table = MakeTable();

        static uint[] MakeTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint crc = i;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = ((crc & 1) != 0) ? ((crc >> 1) ^ 0xEDB88320u) : (crc >> 1);
                }
                table[i] = crc;
            }
            return table;
        }

        public static uint CalculateChecksum(byte[] data, int length)
        {
            uint crc = 0xFFFFFFFFu;
            for (int i = 0; i < length; i++)
            {
                crc = (crc >> 8) ^ Table[(crc ^ data[i]) & 0xFF];
            }
            return ~crc;
        }
    }
}
