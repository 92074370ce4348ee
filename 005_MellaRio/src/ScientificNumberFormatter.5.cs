/*
 * Formats doubles in scientific notation from a pattern that is parsed one character at a time.
 * The parse records in exponentShift how many characters came before the decimal point or the
 * exponent marker. When that count exceeds one, a second pattern is kept, and values whose decimal
 * exponent fits within the count are formatted with it.
 */
using System;
using System.Text;

/// <summary>
/// Formats numbers in scientific notation.
/// </summary>
internal partial class ScientificNumberFormatter : NumberFormatterBase
{
	internal ScientificNumberFormatter(FormatContext2 context, String format)
		: base(context, format)
	{
		LoadContext(Formats.adhw());
	}

	protected override void __n5feceb66ffc86f38d952786c(Char[] buff, Int32 iStart, Int32 iEnd)
	{
		// Resetting to -1 marks that neither '.' nor 'E' has been seen yet.
		exponentShift = -1;
		StringBuilder builder = new StringBuilder(iEnd - iStart + 1);
		iey(buff, iStart, iEnd, builder);
		shortFormat = builder.ToString();

		if (exponentShift <= 1)
			return;

		if (iew.aaxz() <= -1)
			exponentFormat = String.Concat("", shortFormat.Substring(shortFormat.IndexOf('E')));
		else
			exponentFormat = String.Concat("", shortFormat.Substring(shortFormat.IndexOf('.')));
	}

	protected override Int32 __n5feceb66ffc86f38d952786c(Char[] buff, Int32 pos, Int32 iEnd, StringBuilder builder)
	{
		Char chCurrent = buff[pos];

		if (chCurrent == '.')
		{
			// Only the first '.' before any 'E' is recorded, stored as -(length + 2) so it stays
			// negative; a length of 3 becomes -5.
			if (exponentShift == -1)
				exponentShift = -builder.Length - 2;

			return base.__n5feceb66ffc86f38d952786c(buff, pos, iEnd, builder);
		}

		if ((chCurrent == 'E' || chCurrent == 'e') && exponentShift < 0)
		{
			// With no '.' seen, the current length is stored directly; otherwise -5 decodes back
			// to 3. A non-negative value then stops later 'E's from being handled here.
			if (exponentShift == -1)
				exponentShift = builder.Length;
			else
				exponentShift = -exponentShift - 2;

			builder.Append('E');
			return pos + 1;
		}

		return base.__n5feceb66ffc86f38d952786c(buff, pos, iEnd, builder);
	}

	protected override Double __n5feceb66ffc86f38d952786c(Double value)
	{
		if (value == 0d)
			return 0d;

		return NumberRounding.ygg(value, iew.aaxy());
	}

	internal override void __n5feceb66ffc86f38d952786c(FormatState state, Double value, FormatValue result)
	{
		String text = null;

		if (exponentShift > 1 && value != 0d)
		{
			// The cast truncates, so 12345 gives exponent 4, and it uses the second pattern when
			// exponentShift is 4 or more.
			Int32 exponent = (Int32)Math.Log10(Math.Abs(value));

			if (Math.Abs(exponent) <= exponentShift)
				text = value.ToString(exponentFormat, (IFormatProvider)formatProvider);
		}

		if (text == null)
			text = value.ToString(shortFormat, (IFormatProvider)formatProvider);

		// With no '.' or 'E' in the pattern, the separator is appended; otherwise it goes just
		// before 'E'.
		if (iew.aaxz() > -1 && text.IndexOf(decimalSeparator) < 0)
		{
			if (exponentShift <= -1)
			{
				text = String.Concat(text, decimalSeparator);
			}
			else
			{
				Int32 exponentPos = text.IndexOf('E');
				text = String.Concat(text.Substring(0, exponentPos), decimalSeparator, text.Substring(exponentPos));
			}
		}

		result.adhf(FormatKind.Number, text);
	}

	/// <summary>
	/// Takes the format provider and the decimal separator from the context.
	/// </summary>
	/// <param name="context">Format context.</param>
	private void LoadContext(FormatContext context)
	{
		formatProvider = context.mmi();
		decimalSeparator = context.mmn().ahso();
	}

	public override void Initialize(FormatContext context)
	{
		LoadContext(context);
	}
}
