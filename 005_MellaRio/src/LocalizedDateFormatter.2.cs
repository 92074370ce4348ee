/*
 * Formats dates through an inner DateFormatter whose culture settings depend on useDefault. When
 * useDefault is false and the locale check with 2052 passes, only the last character of the output
 * is appended.
 */
using System;
using System.Text;

internal class LocalizedDateFormatter : DateFormat
{
	internal LocalizedDateFormatter(FormatContext context, string pattern, string name, bool useDefault) : base(context, pattern, name)
	{
		oun = new DateFormatter(context, useDefault ? CultureSettings.rjv() : CultureSettings.rju(), false);
		if (!useDefault)
		{
			if (LocaleChecker.aubx(2052, (context.acza() == 0) ? context.aczb().mgb() : context.acza()))
			{
				ouo = true;
				return;
			}
		}
		ouo = false;
	}

	protected override void __n5feceb66ffc86f38d952786c(FormatSource context, DateTime date, double value, StringBuilder builder)
	{
		FormatWriter writer = oun.__n5feceb66ffc86f38d952786c(context, date, value, false);
		char[] array = writer.acyn();
		// A null or empty result appends nothing.
		if (array == null || array.Length < 1)
		{
			return;
		}
		if (ouo)
		{
			builder.Append(array[array.Length - 1]);
			return;
		}
		builder.Append(array);
	}
}
