/*
 * Turns arrays and enum values into display text. Bytes are written as two-digit hex, decimal
 * numbers are separated by spaces, and words are written as four-digit hex. Long byte dumps start
 * a new row with a carriage return every 20 bytes and insert a tab every 10, and each row or group
 * opens with "0x". Enum names go through FormatCamelCase, which replaces underscores and splits
 * joined words with spaces.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;


namespace ApplicationSuiteLibrary
{
    public static class Print
    {
        public static string ByteArray(byte[] byteArray)
        {
            StringBuilder sb = new StringBuilder();
            // Arrays of up to 16 bytes stay on one line, and only the first byte gets "0x". For
            // example, {0x01, 0xAB} gives "0x01 AB ", with the trailing space kept.
            if(byteArray.Length <= 16 )
            { 
                for(int i = 0; i < byteArray.Length; i++)
                { 
                    if(i == 0)
                    {
                        sb.AppendFormat("0x{0:X2} ", byteArray[i]);
                    }
                    else
                    {
                        sb.AppendFormat("{0:X2} ", byteArray[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < byteArray.Length; i++)
                {
                    if (i == 0)
                    {
                        sb.AppendFormat("0x{0:X2} ", byteArray[i]);
                    }
                    else if(i % 20 == 0)
                    {
                        sb.AppendFormat("\r0x{0:X2} ", byteArray[i]);
                    }
                    else if (i % 10 == 0)
                    {
                        sb.AppendFormat("\t0x{0:X2} ", byteArray[i]);
                    }
                    else
                    {
                        sb.AppendFormat("{0:X2} ", byteArray[i]);
                    }
                }
            }
            return sb.ToString();
        }
        public static string ByteArray(ByteArray array)
        {
            return ByteArray(array.Data);
        }

        public static string ByteArray(byte[] message, int offset, int length)
        {
            StringBuilder sb = new StringBuilder();

            // i counts the bytes written and j indexes the array, so grouping is relative to
            // offset. The loop stops at offset + length or at the end of the array, whichever
            // comes first. Because i starts at 0, the output itself begins with "\r0x".
            for (int i = 0, j = offset; j < (offset + length) && j < message.Length; j++,i++)
            {
                if (i % 20 == 0)
                {
                    sb.AppendFormat("\r0x{0:X2} ", message[j]);
                }
                else if (i % 10 == 0)
                {
                    sb.AppendFormat("\t0x{0:X2} ", message[j]);
                }
                else
                {
                    sb.AppendFormat("{0:X2} ", message[j]);
                }
            }
            return sb.ToString();
        }
        public static string ByteArray(byte[] message, int length)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("0x");
            // length must not exceed message.Length. There is a single "0x" at the front, and Trim
            // drops the final space.
            for (int i = 0; i < length; i++)
            {
                sb.AppendFormat("{0:X2} ", message[i]);
            }
            return sb.ToString().Trim();
        }
        public static string DecimalArray(byte[] message)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < message.Length; i++)
            {
                sb.AppendFormat("{0} ", message[i]);
            }
            return sb.ToString().Trim();
        }

        public static string DecimalArray(UInt16[] message)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < message.Length; i++)
            {
                sb.AppendFormat("{0} ", message[i]);
            }
            return sb.ToString().Trim();
        }
        public static string EnumArray(object objArray)
        {
            StringBuilder sb = new StringBuilder();
            // Anything that is not an IList gives an empty string.
            IList list = objArray as IList;

            if (list != null)
            {
                // Up to 8 items go on one line. Longer lists get a CRLF before items 8, 16 and so
                // on. Items are separated by two spaces, and trailing spaces remain.
                if (list.Count <= 8)
                {
                    foreach (object value in list)
                    {
                        sb.Append(FormatCamelCase(value.ToString()) + "  ");
                    }

                }
                else 
                { 
                    for(int i = 0; i < list.Count;i++)
                    {
                        if(i > 0 && i % 8 == 0)
                        {
                            sb.Append("\r\n");
                        }
                        sb.Append(FormatCamelCase(list[i].ToString()) + "  ");
                    }
                    
                }

            }
            return sb.ToString();
        }

        public static string DecimalArray(uint[] message)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < message.Length; i++)
            {
                sb.AppendFormat("{0} ", message[i]);
            }
            return sb.ToString().Trim();
        }
        public static string Enum(object value)
        {
            return Print.FormatCamelCase(value.ToString());
        }
        /// <summary>
        /// The same text as Enum(object), written as value.Enum().
        /// </summary>
        public static string Enum(this System.Enum value)
        {
            return Print.FormatCamelCase(value.ToString());
        }
        public static string WordArray(byte[] message)
        {
            StringBuilder sb = new StringBuilder();

            // Length should always be even
            for (int i = 0; i < message.Length; i += 2)
            {
                // Each byte pair is printed in array order as one word, so {0x12, 0x34} gives
                // "0x1234". With an odd length, message[i + 1] throws IndexOutOfRangeException.
                sb.AppendFormat("0x{0:X2}{1:X2} ", message[i], message[i + 1]);
            }
            return sb.ToString().Trim();
        }
        public static string WordArray(UInt16[] message)
        {
            StringBuilder sb = new StringBuilder();

            string prefix = "0x";
            for (int i = 0; i < message.Length; i ++)
            {                
                // Only the first word is prefixed. For example, {0x12, 0xABCD} gives "0x0012
                // ABCD".
                sb.AppendFormat("{1}{0:X4} ", message[i], prefix);
                prefix = "";
            }
            return sb.ToString().Trim();
        }
        public static string FormatCamelCase(string text)
        {
            // Underscores become spaces before splitting, so "Data_Rate" gives "Data Rate".
            string s = text.Replace("_", " ").Trim();

            StringBuilder sb = new StringBuilder(s.Length * 2);

            // Starts as an uppercase letter so the first character never gets a space in front of
            // it.
            char p = 'A';

            //----------------------------------------------------------------------
            // Handle ID's d A B Ex BD (Upper Case strings)
            //----------------------------------------------------------------------

            foreach (char c in s)
            {
                // A space goes before an uppercase letter that follows a lowercase one, except
                // after 'd' or before 'B'. So "ReadStatus" gives "Read Status", "FirmwareID" gives
                // "Firmware ID", while "AddTo" and "HasBit" are left as they are.
                if (Char.IsUpper(c) && Char.IsLower(p) && p != 'd' && c != 'B')
                {
                    sb.Append(" ");
                }
                sb.Append(c);

                p = c;
            }

            return sb.ToString();
        }
    }
}
