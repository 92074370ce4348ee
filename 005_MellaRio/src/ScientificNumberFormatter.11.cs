/// <summary>
/// Formats numbers in scientific notation from a pattern and keeps a second pattern for values
/// whose exponent is small. Parse rewrites the pattern through ParseChar, which records how many
/// pattern characters come before the decimal point or exponent, and builds reducedPattern when
/// that count exceeds one. Format picks between the two patterns and may insert the settings'
/// symbol. ApplySettings, called by the constructor and by Initialize, supplies the provider and
/// the symbol used there.
/// </summary>
internal class ScientificNumberFormatter : NumberFormatterBase
{
	private System.IFormatProvider formatProvider;

	private string pattern;

	private int integerDigits;

	private char symbol;

	private string reducedPattern;

	internal ScientificNumberFormatter(FormatContext A_0, string A_1)
		: base(A_0, A_1)
	{
		ApplySettings(Culture.adbk());
	}

	protected override void Parse(char[] A_0, int A_1, int A_2)
	{
		// -1 means that neither '.' nor 'E' has been seen yet.
		integerDigits = -1;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(A_2 - A_1 + 1);
		ias(A_0, A_1, A_2, stringBuilder);
		pattern = stringBuilder.ToString();
		if (integerDigits <= 1)
		{
			return;
		}
		if (NumberFormatInfo.aarl() <= -1)
		{
			reducedPattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("從幛弞帝轀帜帒層", 4) + pattern.Substring(pattern.IndexOf('E'));
		}
		else
		{
			reducedPattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("從幛弞帝轀帜帒層", 4) + pattern.Substring(pattern.IndexOf('.'));
		}
	}

	protected override int ParseChar(char[] A_0, int A_1, int A_2, System.Text.StringBuilder A_3)
	{
		switch (A_0[A_1])
		{
		case '.':
			if (integerDigits == -1)
			{
				// The dot is stored as minus its position minus 2, so the value stays below -1 and
				// is told apart from the initial -1; a dot after two characters stores -4.
				integerDigits = -A_3.Length - 2;
			}
			A_1 = base.ParseChar(A_0, A_1, A_2, A_3);
			break;
		case 'E':
		case 'e':
			// An exponent has already been seen, so later E characters go to the base parser.
			if (integerDigits >= 0)
			{
				A_1 = base.ParseChar(A_0, A_1, A_2, A_3);
				break;
			}
			if (integerDigits == -1)
			{
				integerDigits = A_3.Length;
			}
			else
			{
				// Decodes the stored dot position, so for 00.0E+0 the -4 becomes 2; without a dot,
				// the count of characters before the E is used. Both spellings of the exponent are
				// written as 'E'.
				integerDigits = -integerDigits - 2;
			}
			A_3.Append('E');
			A_1++;
			break;
		default:
			A_1 = base.ParseChar(A_0, A_1, A_2, A_3);
			break;
		}
		return A_1;
	}

	protected override double AdjustValue(double A_0)
	{
		// Zero skips the adjustment and is returned as is.
		if (A_0 == 0.0)
		{
			return 0.0;
		}
		return NumericHelper.yaa(A_0, NumberFormatInfo.aark());
	}

	internal override void Format(DateFormatInput A_0, double A_1, FormatPart A_2)
	{
		string text = null;
		if (integerDigits > 1 && A_1 != 0.0)
		{
			// The cast truncates, so 56 gives exponent 1 and 1234 gives 3; with integerDigits 2,
			// only 56 uses reducedPattern.
			int exponent = (int)System.Math.Log10(System.Math.Abs(A_1));
			if (System.Math.Abs(exponent) <= integerDigits)
			{
				text = A_1.ToString(reducedPattern, formatProvider);
			}
		}
		if (text == null)
		{
			text = A_1.ToString(pattern, formatProvider);
		}
		if (NumberFormatInfo.aarl() > -1 && text.IndexOf(symbol) < 0)
		{
			// integerDigits at or below -1 means no exponent was recorded, so the symbol is
			// appended; otherwise it goes just before the 'E'.
			if (integerDigits <= -1)
			{
				text += symbol;
			}
			else
			{
				int num = text.IndexOf('E');
				text = text.Substring(0, num) + symbol + text.Substring(num);
			}
		}
		A_2.adat(ValueKind.Number, text);
	}

	private void ApplySettings(FormatSettings A_0)
	{
		formatProvider = A_0.mhw();
		symbol = A_0.mib().ahma();
	}

	public override void Initialize(FormatSettings A_0)
	{
		ApplySettings(A_0);
	}
}
