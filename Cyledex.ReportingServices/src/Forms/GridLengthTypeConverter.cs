using System;
using System.ComponentModel;
using System.Globalization;

namespace Cyledex.ReportingServices.Forms
{
	/// <summary>
	/// Reads and writes a <see cref="GridLength"/> as text: "Auto", "*", "2*" or a number of pixels.
	/// </summary>
	public class GridLengthTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = ((string)value).Trim();
			if (string.Equals(text, "Auto", StringComparison.OrdinalIgnoreCase))
				return GridLength.Auto;
			if (text.EndsWith("*"))
				return new GridLength(text == "*" ? 1 : double.Parse(text.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
			return new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			var length = (GridLength)value;
			if (length.GridUnitType == GridUnitType.Auto)
				return "Auto";
			var number = length.Value.ToString(CultureInfo.InvariantCulture);
			return length.GridUnitType == GridUnitType.Star ? (length.Value == 1 ? "*" : number + "*") : number;
		}
	}
}
