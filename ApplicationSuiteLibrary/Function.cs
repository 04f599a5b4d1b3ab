/*
 * Static helpers that treat enum values as 64-bit flag masks and reverse the byte order of 16- and
 * 32-bit integers.
 */
using System;
using System.Linq;


namespace ApplicationSuiteLibrary
{
    public static class Function
    {
        public static bool TestEnum(ulong flag, object enumValue)
        {
            bool retVal = false;
            // True only when every bit of the mask is set in flag. For example, flag 0x5 with mask
            // 0x4 gives true, and with mask 0x6 gives false. A mask of 0 always passes. The cast
            // unboxes, so enumValue must hold a ulong or an enum whose underlying type is ulong,
            // or it throws InvalidCastException.
            if ((flag & (ulong)enumValue) == (ulong)enumValue)
            {
                retVal = true;
            }
            return retVal;
        }
        public static ulong SetEnum(bool value, object enumValue)
        {            
            ulong retVal = 0x0000;
            if (value)
            { 
                retVal = (ulong)enumValue;
            }
            return retVal;
        }
        public static UInt16 SwapBytes(UInt16 value)
        {
            // BitConverter bytes are reversed and read back, so 0x1234 becomes 0x3412.
            byte[] a_value = BitConverter.GetBytes(value).Reverse().ToArray();
            UInt16 swapped = BitConverter.ToUInt16(a_value, 0);
            return swapped;            
        }
        public static Int32 SwapBytes(Int32 value)
        {
            byte[] a_value = BitConverter.GetBytes(value).Reverse().ToArray();
            Int32 swapped = BitConverter.ToInt32(a_value, 0);
            return swapped;
        }
        public static UInt32 SwapBytes(UInt32 value)
        {
            byte[] a_value = BitConverter.GetBytes(value).Reverse().ToArray();
            UInt32 swapped = BitConverter.ToUInt32(a_value, 0);
            return swapped;
        }
    }
}
