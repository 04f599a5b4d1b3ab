/*
 * Lets System.ComponentModel-based code turn text into a ToneMask through the ToneMask constructor
 * that takes a string, and turn a value back into text through its ToString; all other source and
 * target types are left to the base TypeConverter.
 */
using System;
using System.ComponentModel;

namespace PLC_Message_Library
{
    public class ToneMaskConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return (true);
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                ToneMask mask = new ToneMask((string)value);
                return (mask);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Any value is rendered through its own ToString, not only a ToneMask.
                return (value.ToString());
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool IsValid(ITypeDescriptorContext context, object value)
        {
            if (value is string)
            {
                // Every string counts as valid here without being parsed, so whether it forms a
                // mask is only found out when ConvertFrom builds one.
                return (true);
            }
            return base.IsValid(context, value);

        }
    } //end class ToneMaskConverter
}// end namespace
