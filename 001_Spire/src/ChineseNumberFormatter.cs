/*
 * Converts an int to Chinese numeral text in one of two forms. If the format contains 'e', each
 * decimal digit becomes its own character. Otherwise the counted form is used, which covers 0 to
 * 99 with the tens unit character. Callers reach it through the shared Instance via the
 * FieldFormatter interface.
 */
using System;
using System.Text;

internal class ChineseNumberFormatter : FieldFormatter
{
	public static readonly ChineseNumberFormatter Instance = new ChineseNumberFormatter();

	private static readonly char[] Digits = new char[] { '○', '一', '二', '三', '四', '五', '六', '七', '八', '九' };

	private static char[] Units = new char[] { '十', '百', '千' };

	string FieldFormatter.__n5feceb66ffc86f38d952786c(string format, int value) { return Format(format, value); }

	public string Format(string format, int value)
	{
		StringBuilder builder = new StringBuilder();

		if (format != null && format.IndexOf('e') >= 0)
		{
			// Digits are appended least significant first and reversed below. For example, 205
			// appends 五○二, which becomes 二○五.
			while (value > 0)
			{
				builder.Append(Digits[value % 10]);
				value /= 10;
			}

			// Zero or a negative value leaves the loop unrun and yields a single ○.
			if (builder.Length <= 0)
			{
				builder.Append(Digits[0]);
				return builder.ToString();
			}

			int half = builder.Length / 2;
			for (int i = 0; i < half; i++)
			{
				char c = builder[i];
				builder[i] = builder[builder.Length - 1 - i];
				builder[builder.Length - 1 - i] = c;
			}

			return builder.ToString();
		}

		if (value >= 100)
		{
			throw new FormatException("");
		}

		// Below 20 the tens digit is left out, so 12 gives 十二 and 35 gives 三十五. Zero or a negative
		// value gives an empty string.
		if (value >= 20)
		{
			builder.Append(Digits[value / 10]);
		}

		if (value >= 10)
		{
			builder.Append(Units[0]);
		}

		value %= 10;
		if (value > 0)
		{
			builder.Append(Digits[value]);
		}

		return builder.ToString();
	}
}
