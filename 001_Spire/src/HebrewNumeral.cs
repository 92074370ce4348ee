/*
 * Converts an integer to Hebrew letter numerals. FormatNumber splits the value into billions,
 * millions, thousands and a remainder, spells each non-zero group through AppendDigits with the
 * static letter tables, and follows each higher group with a geresh. The finished string then gets
 * a double quote before its last character, or a trailing apostrophe when it is shorter than two
 * characters, so 0 or a negative value yields just an apostrophe.
 */
using System.Text;

internal class HebrewNumeral : IFieldFormatter
{
	public static readonly HebrewNumeral Instance;
	private static char[] hundreds;
	private static char[] tens;
	private static char[] ones;
	/// <summary>
	/// Spells 0 to 999. Each full 400 of the hundreds becomes ת and the leftover hundreds index the
	/// table, so 900 gives תתק. The values 15 and 16 append the b strings instead of tens plus
	/// ones. For example, 123 gives ק, then כ and ג, and FormatNumber turns that into קכ"ג.
	/// </summary>
	private void AppendDigits(StringBuilder builder, int num)
	{
		int a = num / 100;
		while (a > 4)
		{
			builder.Append(hundreds[3]);
			a -= 4;
		}
		if (a > 0)
		{
			builder.Append(hundreds[a - 1]);
		}
		num %= 100;
		if (num == 15 || num == 16)
		{
			string aa;
			if (num == 15)
			{
				aa = Spire.Presentation.Collections.TextLineFormatCollection.b(30297, 5);
			}
			else
			{
				aa = Spire.Presentation.Collections.TextLineFormatCollection.b(30272, 5);
			}
			builder.Append(aa);
			return;
		}
		a = num / 10;
		if (a > 0)
		{
			builder.Append(tens[a - 1]);
		}
		a = num % 10;
		if (a > 0)
		{
			builder.Append(ones[a - 1]);
		}
	}

	/// <summary>
	/// Forwards the interface call straight to FormatNumber.
	/// </summary>
	string FieldFormatter.__n5feceb66ffc86f38d952786c(string format, int value) { return FormatNumber(format, value); }

	public string FormatNumber(string exitingStr, int num)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (num >= 1000000000)
		{
			this.AppendDigits(stringBuilder, num / 1000000000);
			stringBuilder.Append('׳');
		}
		num %= 1000000000;
		if (num >= 1000000)
		{
			this.AppendDigits(stringBuilder, num / 1000000);
			stringBuilder.Append('׳');
		}
		num %= 1000000;
		if (num >= 1000)
		{
			this.AppendDigits(stringBuilder, num / 1000);
			stringBuilder.Append('׳');
		}
		num %= 1000;
		if (num > 0)
		{
			this.AppendDigits(stringBuilder, num);
		}
		if (stringBuilder.Length >= 2)
		{
			stringBuilder.Insert(stringBuilder.Length - 1, '"');
		}
		else
		{
			stringBuilder.Append('\'');
		}
		return stringBuilder.ToString();
	}

	static HebrewNumeral()
	{
		Instance = new HebrewNumeral();
		hundreds = new char[] { 'ק', 'ר', 'ש', 'ת' };
		tens = new char[] { 'י', 'כ', 'ל', 'מ', 'נ', 'ס', 'ע', 'פ', 'צ' };
		ones = new char[] { 'א', 'ב', 'ג', 'ד', 'ה', 'ו', 'ז', 'ח', 'ט' };
	}
}
