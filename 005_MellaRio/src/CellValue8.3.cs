/*
 * Classifies a cell's stored value and turns it into display text or plain numbers. DataSource
 * holds the raw value, which may be wrapped in a CellBinding (its agaj holds the formula result)
 * or a BinaryRecord3 (its akdo is returned as text). GetCellValue unwraps these first, and most
 * formatting methods then pick a FormulaResolver from the cell's first style. A non-empty custom
 * format string from apcu wins; otherwise the numeric format id from apcr is used. Results come
 * back as FormatResult2, where afwa() being true makes callers return empty or hash-filled text.
 */
using System.Runtime.CompilerServices;

internal partial class CellValue8
{
	[SpecialName]
	internal CellKind4 GetValueKind2()
	{
		CellKind4 result;
		// A missing value reports as Blank, never as an error.
		if (DataSource == null)
		{
			result = CellKind4.Blank;
		}
		else
		{
			System.TypeCode typeCode = System.Type.GetTypeCode(DataSource.GetType());
			switch (typeCode)
			{
			case System.TypeCode.Boolean:
				result = CellKind4.Boolean;
				break;
			case System.TypeCode.DateTime:
				result = CellKind4.DateTime;
				break;
			case System.TypeCode.Int32:
				// Integers and doubles count as dates when the first style's apcx() is true, so a
				// serial number under a date format reports DateTime.
				if (LoadFirstCell().apcx())
				{
					result = CellKind4.DateTime;
				}
				else
				{
					result = CellKind4.Integer;
				}
				break;
			case System.TypeCode.Double:
				if (LoadFirstCell().apcx())
				{
					result = CellKind4.DateTime;
				}
				else
				{
					result = CellKind4.Number;
				}
				break;
			case System.TypeCode.String:
				// A string that matches a known record name counts as an Error value, not as text.
				if (!RecordCodeLookup.IsKnownRecordName(((string)DataSource)))
				{
					result = CellKind4.String;
				}
				else
				{
					result = CellKind4.Error;
				}
				break;
			default:
				// Anything with another type code, such as Int64 or decimal, and not one of these
				// two wrappers, falls through to Blank.
				if (DataSource is BinaryRecord3)
				{
					result = CellKind4.String;
				}
				else if (DataSource is CellBinding)
				{
					result = CellKind4.Formula;
				}
				else
				{
					result = CellKind4.Blank;
				}
				break;
			}
		}
		return result;
	}

	[SpecialName]
	internal int GetErrorCode()
	{
		if (DataSource is BinaryRecord3)
		{
			return ((BinaryRecord3)DataSource).akdq;
		}
		// -1 means the value is not a BinaryRecord3.
		return -1;
	}

	[SpecialName]
	public string ToAddress()
	{
		return DateConverter.avft(row, column);
	}

	[SpecialName]
	public bool IsStringReference()
	{
		if (HasFormula())
		{
			// This cast relies on HasFormula having confirmed that DataSource is a CellBinding.
			CellBinding binding = (CellBinding)DataSource;
			object agaj = binding.agaj;
			if (agaj != null)
			{
				if (agaj is string)
				{
					// This is the same name test that makes GetValueKind2 report Error, applied to
					// the formula's result.
					return RecordCodeLookup.IsKnownRecordName((string)agaj);
				}
			}
			return false;
		}
		return false;
	}

	[SpecialName]
	public string FormatText()
	{
		if (DataSource == null)
		{
			return "";
		}
		object obj = GetCellValue();
		if (obj == null)
		{
			return "";
		}
		// Strings skip number formatting entirely.
		if (obj is string)
		{
			return (string)obj;
		}
		CellStyle5 style = LoadFirstCell();
		System.TypeCode typeCode = System.Type.GetTypeCode(obj.GetType());
		FormulaResolver resolver = null;
		if (style.apcu() != null && style.apcu() != "")
		{
			resolver = Workbook2().lnk().afnp().zrk()
				.ohp(style.apcu(), true);
		}
		else
		{
			resolver = Workbook2().lnk().afnp().zrk()
				.ohq(style.apcr());
		}
		FormatResult2 result = resolver.__n5feceb66ffc86f38d952786c(Workbook2().lnk().afnp().zrk()
			.ohz(), typeCode, obj);
		if (result.afwa())
		{
			return "";
		}
		int count = result.afwd();
		if (count > 0)
		{
			// Scans from the last index down. The first flagged index inserts its character
			// afwg(i) into afvy() at afvy(i). For example, "123" with position 1 and 'x' becomes
			// "1x23".
			for (int i = count - 1; i > -1; i--)
			{
				if (result.afwd(i))
				{
					char[] chars = result.afvy();
					if (chars == null)
					{
						return result.afwg(i).ToString();
					}
					char[] expanded = new char[chars.Length + 1];
					int position = result.afvy(i);
					System.Array.Copy(chars, expanded, position);
					expanded[position] = result.afwg(i);
					System.Array.Copy(chars, position, expanded, position + 1, chars.Length - position);
					return new string(expanded);
				}
			}
		}
		// No flagged index, so the plain formatted text is returned.
		return result.afwc();
	}

	internal FormulaResolver ResolveFormula(CellStyle5 style)
	{
		// A null style falls back to the first cell style. The selection rule matches FormatText.
		CellStyle5 current = style;
		if (current == null)
		{
			current = LoadFirstCell();
		}
		if (current.apcu() != null)
		{
			if (current.apcu() != "")
			{
				return Workbook2().lnk().afnp().zrk()
					.ohp(current.apcu(), true);
			}
		}
		return Workbook2().lnk().afnp().zrk()
			.ohq(current.apcr());
	}

	internal FormulaResolver ResolveDefaultFormula()
	{
		return ResolveFormula((CellStyle5)null);
	}

	internal FormatResult2 Evaluate(FormatContext2 context, CellStyle5 style)
	{
		object obj = GetCellValue();
		if (obj == null)
		{
			// A missing value yields an empty result without resolving any format.
			return new FormatResult2();
		}
		FormulaResolver resolver = ResolveFormula(style);
		return resolver.__n5feceb66ffc86f38d952786c(context, obj);
	}

	internal FormatResult2 Evaluate(FormatContext2 context)
	{
		return Evaluate(context, (CellStyle5)null);
	}

	internal object GetEvaluatedValue()
	{
		object obj = GetCellValue();
		if (obj == null)
		{
			return null;
		}
		// Int32 is widened to double and DateTime becomes a serial number using the workbook's zqe
		// setting. Both then pass through the cell's numeric format. All other types are returned
		// unchanged.
		System.TypeCode typeCode = System.Type.GetTypeCode(obj.GetType());
		switch (typeCode)
		{
		case System.TypeCode.Int32:
			return ApplyNumericFormat((double)(int)obj);
		default:
			return obj;
		case System.TypeCode.DateTime:
			return ApplyNumericFormat(DateConverter.avft((System.DateTime)obj, Workbook2().lnk().afnp().zqe()));
		case System.TypeCode.Double:
			return ApplyNumericFormat((double)obj);
		}
	}

	private double ApplyNumericFormat(double value)
	{
		CellStyle5 style = LoadFirstCell();
		// With no custom format and format id 0, the value is returned untouched.
		if (style.apcu() == null || style.apcu() == "")
		{
			if (style.apcr() == 0)
			{
				return value;
			}
		}
		if (style.apcu() != null)
		{
			if (style.apcu() != "")
			{
				return ApplyFunctionResult(Workbook2().lnk().afnp().zrk()
					.ohp(style.apcu(), true), value);
			}
		}
		return ApplyFunctionResult(Workbook2().lnk().afnp().zrk()
			.ohq(style.apcr()), value);
	}

	private double ApplyFunctionResult(FormulaResolver resolver, double value)
	{
		// Only Number, Percent, Currency and Fraction kinds alter the value. Text and any other
		// kind return it unchanged.
		switch (resolver.__n81b8a03f97e8787c53fe1a86())
		{
		case ValueKind3.Number:
		case ValueKind3.Percent:
		case ValueKind3.Currency:
			return ((Comparable)(object)resolver).jyj(value);
		case ValueKind3.Fraction:
			return ((NumericOperand)(object)resolver).__n5feceb66ffc86f38d952786c(value);
		case ValueKind3.Text:
			break;
		}
		return value;
	}

	internal string FormatCellText()
	{
		object obj = GetCellValue();
		if (obj == null)
		{
			return "";
		}
		FormatContext2 context = new FormatContext2();
		// Column width is capped at 11. A width of 8 gives CellRangeToken(8, true), and a width of
		// 15 gives CellRangeToken(11, false).
		int width = (int)Workbook.agqt(column);
		if (width <= 11)
		{
			context.aose(new CellRangeToken(width, true));
		}
		else
		{
			context.aose(new CellRangeToken(11, false));
		}
		FormatResult2 result = null;
		// Integers and doubles bypass the cell's style and use the scanner from oia with an
		// explicit type code.
		if (obj is int)
		{
			result = ((CharScanner)Workbook2().lnk().afnp().zrk()
				.oia()).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Int32, obj);
		}
		else if (obj is double)
		{
			result = ((CharScanner)Workbook2().lnk().afnp().zrk()
				.oia()).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Double, obj);
		}
		else
		{
			result = ResolveDefaultFormula().__n5feceb66ffc86f38d952786c(Workbook2().lnk().afnp().zrk()
				.ohz(), obj);
		}
		return result.afwd(1, false);
	}

	internal string FormatInteger(int index, bool flag)
	{
		object obj = GetCellValue();
		if (obj == null)
		{
			return "";
		}
		FormatSettings settings = Workbook2().lnk().afnp().zrk();
		FormatResult2 result = ResolveDefaultFormula().__n5feceb66ffc86f38d952786c(settings.ohz(), obj);
		if (result.afwa())
		{
			// Even when afwa() is set, an index above 1 still asks for formatted text.
			if (index > 1)
			{
				return result.afwd(index, flag);
			}
			return "";
		}
		// A negative index requests the whole formatted text instead of one part.
		if (index < 0)
		{
			return result.afwc();
		}
		return result.afwd(index, flag);
	}

	[SpecialName]
	internal object GetCellValue()
	{
		object obj = DataSource;
		if (obj is CellBinding)
		{
			obj = ((CellBinding)obj).agaj;
		}
		if (obj is BinaryRecord3)
		{
			return ((BinaryRecord3)obj).akdo;
		}
		return obj;
	}

	[SpecialName]
	public string GetDisplayValue()
	{
		object obj = GetCellValue();
		if (obj == null)
		{
			return "";
		}
		Workbook2().lnk().afnp().zrk();
		FormatContext2 context = new FormatContext2();
		// The ValueSource wraps this cell. It later measures how many characters fit.
		ValueSource source = new ValueSource(this);
		context.aose(source);
		FormatResult2 result = ResolveDefaultFormula().__n5feceb66ffc86f38d952786c(context, obj);
		if (result.afwa())
		{
			CellStyle5 style = LoadFirstCell();
			// When apcn() is 90, the raw rendering from FormatValue replaces the hash fill.
			if (style != null && style.apcn() == 90)
			{
				return FormatValue();
			}
			// The returned count sets the fill length. A count of 5 gives "#####", and anything
			// below 1 gives empty text.
			int width = source.__n5feceb66ffc86f38d952786c((string)null, '#');
			if (width >= 1)
			{
				return new string('#', width);
			}
			return "";
		}
		// Tries flagged indexes from the last down. The first that yields a positive length picks
		// the output. Otherwise afwd(0, true) is used.
		for (int i = result.afwd() - 1; i > -1; i--)
		{
			if (result.afwd(i))
			{
				int length = source.__n5feceb66ffc86f38d952786c(result.afwc(), result.afwg(i));
				if (length > 0)
				{
					return result.afwd(length, true);
				}
			}
		}
		return result.afwd(0, true);
	}

	[SpecialName]
	private string FormatValue()
	{
		CellStyle5 style = LoadFirstCell();
		if (DataSource == null)
		{
			return "";
		}
		// Unwraps like GetCellValue, but a CellBinding with no result gives empty text.
		object obj = DataSource;
		if (obj is CellBinding)
		{
			obj = ((CellBinding)obj).agaj;
			if (obj == null)
			{
				return "";
			}
		}
		if (obj is BinaryRecord3)
		{
			return ((BinaryRecord3)obj).akdo;
		}
		System.TypeCode typeCode = System.Type.GetTypeCode(obj.GetType());
		string text;
		switch (typeCode)
		{
		case System.TypeCode.Boolean:
			if ((bool)obj)
			{
				return "";
			}
			return "";
		case System.TypeCode.Int32:
			// Date-styled integers below zero give empty text. Others become a DateTime using the
			// workbook's zqe setting. uab is tried first, then DateTime.ToString.
			if (style.apcx())
			{
				if ((int)obj >= 0)
				{
					obj = DateConverter.avft((double)(int)obj, Workbook.agqu().tcn().afnp().zqe());
					text = uab(style, obj);
					if (text != null)
					{
						return text;
					}
					return ((System.DateTime)obj).ToString();
				}
				return "";
			}
			text = uab(style, obj);
			if (text != null)
			{
				return text;
			}
			return ((int)obj).ToString();
		case System.TypeCode.Double:
			// Mirrors the integer branch: negative date serials give empty text.
			if (style.apcx())
			{
				if ((double)obj < 0.0)
				{
					return "";
				}
				obj = DateConverter.avft((double)obj, Workbook.agqu().tcn().afnp().zqe());
				text = uab(style, obj);
				if (text != null)
				{
					return text;
				}
				return ((System.DateTime)obj).ToString();
			}
			text = uab(style, obj);
			if (text != null)
			{
				return text;
			}
			return ((double)obj).ToString("");
		case System.TypeCode.DateTime:
			text = uab(style, obj);
			if (text != null)
			{
				return text;
			}
			return ((System.DateTime)obj).ToString();
		case System.TypeCode.String:
			// With at least four ';'-separated sections, the fourth section is parsed. In its
			// pattern, '+' and '(' are removed and each ')' is replaced by the cell text.
			// Otherwise the string is returned as is.
			if (style.apcu() != null && style.apcu() != "")
			{
				string apcu = style.apcu();
				char[] array = new char[1] { ';' };
				string[] array2 = apcu.Split(array);
				if (array2.Length >= 4)
				{
					CalendarContext calendar = style.apbr().tcn().afnp();
					object[] array3 = FormatCodeRenderer.ParseFormatSection(array2[3], calendar.zrl(), calendar.zoj);
					string pattern = (string)array3[0];
					if (pattern != null && pattern != "")
					{
						return pattern.Replace("+", "").Replace("(", "").Replace(")", (string)obj);
					}
				}
			}
			return (string)obj;
		default:
			return "";
		}
	}

	[SpecialName]
	public int ToInt32Checked()
	{
		double num = uba();
		// Values outside the Int32 range throw. Values inside are truncated toward zero by the
		// cast, so 3.9 gives 3 and -3.9 gives -3.
		if (num <= 2.147483647E+09 && num >= -2.147483648E+09)
		{
			return (int)num;
		}
		throw new RecordException(ErrorCode.ValueOutOfRange, "The input number is out of range.");
	}
}
