/// <summary>
/// Formats a date section by asking a DateFormatProvider, built once in the constructor, for the
/// characters of the value. It then appends either the whole result or only its last character,
/// depending on a flag the constructor sets once from the options and the context's culture.
/// </summary>
internal class DateFormatter : DateFormatterBase
{
	internal DateFormatter(FormatContext context, string format, string section, bool useAlternateNames)
		: base(context, format, section)
	{
		pct = new DateFormatProvider(context, (!useAlternateNames) ? DateFormatNames.rsq() : DateFormatNames.rsr(), false);
		// The flag is true only when alternate names are off and the culture check passes on the
		// context's id, or on the fallback from adjm when that id is zero.
		pcu = ((!useAlternateNames && CultureHelper.auoj(2052, (context.adjl() != 0) ? context.adjl() : context.adjm().mnw())) ? true : false);
	}

	protected override void __n5feceb66ffc86f38d952786c(FormatContext2 context, System.DateTime date, double value, System.Text.StringBuilder builder)
	{
		FormatResult3 formatted = pct.__n5feceb66ffc86f38d952786c(context, date, value, false);
		char[] array = formatted.adiy();
		// A null or empty result appends nothing.
		if (array != null && array.Length >= 1)
		{
			if (pcu)
			{
				builder.Append(array[array.Length - 1]);
			}
			else
			{
				builder.Append(array);
			}
		}
	}
}
