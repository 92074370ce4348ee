/*
 * Formats a date segment through a culture date format. For a matching locale without a number
 * suffix, it appends only the final character of the formatted output.
 */
using System.Text;
using System;
partial class LocalizedDateWriter : FormatSegment
{
	internal LocalizedDateWriter(FormatContext container, string name, string transformName, bool numberSuffix) : base(container, name, transformName)
	{
		renderer = new CultureDateFormat(container, numberSuffix ? CultureProvider.GetSuffixedProvider() : CultureProvider.GetDefaultProvider(), false);
		if (!numberSuffix)
		{
			// The context's locale id is used unless it is 0, in which case the culture's LCID is
			// checked.
			if (CultureHelper.IsLocale(2052, container.GetLocaleId() == 0 ? container.GetCulture().GetLcid() : container.GetLocaleId()))
			{
				isChinese = true;
				return;
			}
		}
		isChinese = false;
	}
	protected override void WriteValue(ConvertContext number, DateTime date, double dValue, StringBuilder builder)
	{
		FormatOutput result = renderer.Format(number, date, dValue, false);
		char[] c = result.GetChars();
		if (c != null)
		{
			if (c.Length >= 1)
			{
				if (isChinese)
				{
					// For example, formatted output of three characters appends only the third.
					// Null or empty output appends nothing.
					builder.Append(c[(c.Length - 1)]);
				}
				else
				{
					builder.Append(c);
				}
			}
		}
	}
}
