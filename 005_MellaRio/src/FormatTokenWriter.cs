/*
 * Appends a date or number value to a builder as token text, with the prefix and suffix passed to
 * the base class. The constructor builds a NamedToken from blank column or row text. In short
 * form, only the last character of the token is appended.
 */
using System;
using System.Text;

internal partial class FormatTokenWriter : AffixedFormatBase
{

	internal FormatTokenWriter(FormatContext context, string prefix, string suffix, bool useColumnText)
		: base(context, prefix, suffix)
	{
		formatter = new NamedToken(context, useColumnText ? SpreadsheetDateHelper.BlankColumnText() : SpreadsheetDateHelper.BlankRowText(), false);
		if (!useColumnText)
		{
			// Uses context.afwa(), or context.afvy().ohf() when that is 0, and compares its low
			// byte with 2052.
			if (CodeTables.LowByteEquals((short)2052, context.afwa() == 0 ? context.afvy().ohf() : context.afwa()))
			{
				useShortForm = true;
				return;
			}
		}
		useShortForm = false;
	}

	protected override void __n5feceb66ffc86f38d952786c(ValueContext valueContext, DateTime date, double value, StringBuilder builder)
	{
		FormatResult2 result = formatter.__n5feceb66ffc86f38d952786c(valueContext, date, value, false);
		char[] chars = result.afvi();
		// A null or empty result appends nothing.
		if (chars == null || chars.Length < 1)
			return;

		if (useShortForm)
		{
			builder.Append(chars[chars.Length - 1]);
			return;
		}
		builder.Append(chars);
	}
}
