using System;
using System.Linq;
using System.ComponentModel;
using System.Globalization;


namespace ApplicationSuiteLibrary
{
	/// <summary>
	/// Lets property grids edit a ByteArray as hex text, using the ByteArray string constructor and
	/// its ToString.
	/// </summary>
	public class ByteArrayConverter : TypeConverter
	{
		// Overrides the CanConvertFrom method of TypeConverter.
		// The ITypeDescriptorContext interface provides the context for the
		// designer. The Type parameter specifies the type you want to convert from. 
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		// Overrides the ConvertFrom method of TypeConverter.
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				ByteArray array = new ByteArray((string)value);
				return array;
			}
			return base.ConvertFrom(context, culture, value);
		}

		// Overrides the ConvertTo method of TypeConverter.
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return value.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool IsValid(ITypeDescriptorContext context, object value)
		{
			// Any string counts as valid because unparsable tokens become 0 rather than failing.
			if (value is string)
			{
				return true;
			}
			return base.IsValid(context, value);
		}
	}
}
