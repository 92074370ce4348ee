using System;
using System.Globalization;
using System.Text;

/// <summary>
/// The formula functions' conversion of an operand to a number, under the names the versions of the
/// ISODD/ISEVEN functions call it (ToNumber, amjs, amix, smethod_31), and the splitting of a range list
/// text at its commas. The rules are those of the first commit's other converter of this kind
/// (Aggregator.ParseFormattedValue): nothing is 0, an error passes through, a logical value is 1 or 0, a date
/// its serial number; a text is read as a number (a trailing percent sign divides by 100, a leading currency
/// sign is dropped) or as a date, else it is #VALUE!; a one-item array is its item.
/// </summary>
partial class ValueConverter
{
	internal static object ToNumber(object value, bool date1904)
	{
		if (value == null)
		{
			return 0d;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Boolean:
				return (bool)value ? 1d : 0d;
			case TypeCode.Int16:
				return (double)(short)value;
			case TypeCode.Int32:
				return (double)(int)value;
			case TypeCode.Double:
				return value;
			case TypeCode.DateTime:
				return DateConverter.ToSerialDate((DateTime)value, date1904);
			case TypeCode.String:
				return TextToNumber((string)value, date1904);
		}
		Array array = value as Array;
		if (array != null && array.Length == 1)
		{
			foreach (object item in array)
			{
				return ToNumber(item, date1904);
			}
		}
		return ErrorValue.Value;
	}

	private static object TextToNumber(string text, bool date1904)
	{
		double factor = 1d;
		text = text.Trim();
		if (text.Length > 0 && text[text.Length - 1] == '%')
		{
			text = text.Substring(0, text.Length - 1).Trim();
			factor = 0.01;
		}
		if (text.Length > 0 && (text[0] == '$' || text[0] == '\u20AC' || text[0] == '\uFFE1' || text[0] == '\uFFE5'))
		{
			text = text.Substring(1).Trim();
		}
		double number;
		if (text.Length > 0 && double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out number))
		{
			return number * factor;
		}
		DateTime date;
		if (text.Length > 0 && DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
		{
			return DateConverter.ToSerialDate(date, date1904) * factor;
		}
		return ErrorValue.Value;
	}

	internal static object amjs(object value, bool date1904)
	{
		return ToNumber(value, date1904);
	}

	internal static object amix(object value, bool date1904)
	{
		return ToNumber(value, date1904);
	}

	internal static object smethod_31(object value, bool date1904)
	{
		return ToNumber(value, date1904);
	}

	/// <summary>
	/// The ranges of a comma-separated range list, split at the commas that stand outside a quoted sheet
	/// name; null when the text holds no such comma.
	/// </summary>
	internal static string[] SplitRanges(string text)
	{
		System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
		StringBuilder part = new StringBuilder();
		bool quoted = false;
		foreach (char c in text)
		{
			if (c == '\'')
			{
				quoted = !quoted;
			}
			if (c == ',' && !quoted)
			{
				parts.Add(part.ToString().Trim());
				part.Length = 0;
				continue;
			}
			part.Append(c);
		}
		if (parts.Count == 0)
		{
			return null;
		}
		parts.Add(part.ToString().Trim());
		return parts.ToArray();
	}
}
