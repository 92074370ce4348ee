/*
 * Classifies a cell's stored value and turns it into display text, formula text or a number
 * through the workbook's number formats. GetRawValue unwraps record and DoubleValue wrappers, and
 * most methods start from its result. FindFormat picks a Branch by the current format's string
 * when that string is non-empty, otherwise by its numeric index. The Branch then fills a
 * CellWriter, which FormatValue, FormatInteger, BuildFormula and GetDisplayString read in
 * different ways. FormatValueText builds text without a CellWriter, and GetDisplayString uses it
 * as one fallback.
 */
using System;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell3
{
	/// <summary>
	/// Reads CellValue itself, not GetRawValue, so a CellRecord7 holding a number still reports
	/// Reference. Int32 and Double values become DateTime when CurrentCell().anxb() is true.
	/// Strings become Formula when ValueConverter.xlz accepts them. A null value, or any type not
	/// matched below, gives BlankCell.
	/// </summary>
	[SpecialName]
	internal CellKind3 GetValueKind()
	{
		if (CellValue == null)
		{
			return CellKind3.BlankCell;
		}
		// Wrapper types such as DoubleValue get TypeCode.Object, so they miss every branch of the
		// switch and reach the type checks after it.
		TypeCode typeCode = Type.GetTypeCode(CellValue.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return CellKind3.Bool;
		}
		if (typeCode == TypeCode.Int32)
		{
			if (!CurrentCell().anxb())
			{
				return CellKind3.Int;
			}
			return CellKind3.DateTime;
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			if (!CurrentCell().anxb())
			{
				return CellKind3.Double;
			}
			return CellKind3.DateTime;
		case TypeCode.DateTime:
			return CellKind3.DateTime;
		case TypeCode.String:
			if (!ValueConverter.xlz((string)CellValue))
			{
				return CellKind3.String;
			}
			return CellKind3.Formula;
		}
		if (CellValue is DoubleValue)
		{
			return CellKind3.String;
		}
		if (CellValue is CellRecord7)
		{
			return CellKind3.Reference;
		}
		return CellKind3.BlankCell;
	}

	[SpecialName]
	internal int GetErrorCode()
	{
		// Any value that is not a DoubleValue, including null, yields -1.
		int result = ((!(CellValue is DoubleValue)) ? (-1) : ((DoubleValue)CellValue).ajah);
		return result;
	}

	[SpecialName]
	public string GetCellName()
	{
		return DateConverter3.atxt(Row, Column);
	}

	[SpecialName]
	public bool IsFormulaText()
	{
		// The cast below throws InvalidCastException if HasCellRecord passes for a value that is
		// not a CellRecord7.
		if (!HasCellRecord())
		{
			return false;
		}
		object value = ((CellRecord7)CellValue).aezi;
		if (value == null || !(value is string))
		{
			return false;
		}
		return ValueConverter.xlz((string)value);
	}

	[SpecialName]
	public string FormatValue()
	{
		if (CellValue == null)
		{
			return "";
		}
		object value = GetRawValue();
		if (value == null)
		{
			return "";
		}
		if (value is string)
		{
			return (string)value;
		}
		CellFormat7 format = CurrentCell();
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		Branch branch = null;
		// A null or empty format string means the format is looked up by the anwp() index through
		// nyr. Otherwise the string itself is resolved through nyk.
		if (format.anwr() == null || format.anwr() == "")
		{
			branch = tpk().lfk().aemp().yvj().nyr(format.anwp());
		}
		else
		{
			branch = tpk().lfk().aemp().yvj().nyk(format.anwr(), true);
		}
		CellWriter writer = branch.__n5feceb66ffc86f38d952786c(tpk().lfk().aemp().yvj().nyr(), typeCode, value);
		// When the writer reports aeuy(), a fixed string is returned in place of any formatted
		// text.
		if (writer.aeuy())
		{
			return RecordTableEnumerator.b("", 2);
		}
		int count = writer.aevg();
		if (count <= 0)
		{
			return writer.aevc();
		}
		// Scans from the last index down and uses the first index where aeuy(i) holds. For
		// example, chars "12.5" with position 2 and character 'x' give "12x.5". If no index
		// matches, the writer's plain aevc() text is returned.
		for (int i = count - 1; i > -1; i--)
		{
			if (!writer.aeuy(i))
			{
				continue;
			}
			char[] chars = writer.aevb();
			if (chars != null)
			{
				char[] result = new char[chars.Length + 1];
				int position = writer.aeux(i);
				Array.Copy(chars, result, position);
				result[position] = writer.aevf(i);
				Array.Copy(chars, position, result, position + 1, chars.Length - position);
				return new string(result);
			}
			char value2 = writer.aevf(i);
			return value2.ToString();
		}
		return writer.aevc();
	}

	internal Branch FindFormat(CellFormat7 format)
	{
		CellFormat7 cellFormat = format;
		// A null argument falls back to the cell's own format, so GetDefaultFormat is
		// FindFormat(null).
		if (cellFormat == null)
		{
			cellFormat = CurrentCell();
		}
		if (cellFormat.anwr() == null || cellFormat.anwr() == "")
		{
			return tpk().lfk().aemp().yvj()
				.nyr(cellFormat.anwp());
		}
		return tpk().lfk().aemp().yvj()
			.nyk(cellFormat.anwr(), true);
	}

	internal Branch GetDefaultFormat()
	{
		return FindFormat(null);
	}

	internal CellWriter EvaluateIn(CellContext context, CellFormat7 format)
	{
		object obj = GetRawValue();
		// A cell with no raw value gets an empty CellWriter without any format lookup.
		if (obj == null)
		{
			return new CellWriter();
		}
		Branch branch = FindFormat(format);
		return branch.__n5feceb66ffc86f38d952786c(context, obj);
	}

	internal CellWriter EvaluateDefault(CellContext context)
	{
		return EvaluateIn(context, null);
	}

	internal object ToNumericValue()
	{
		object obj = GetRawValue();
		if (obj == null)
		{
			return null;
		}
		// Int32 values are widened to double. DateTime values are converted with the yuc() setting
		// before ApplyFormat. Every other type, such as string or bool, is returned unchanged,
		// while numbers come back boxed as double.
		TypeCode typeCode = Type.GetTypeCode(obj.GetType());
		switch (typeCode)
		{
		case TypeCode.Int32:
			return ApplyFormat((double)(int)obj);
		case TypeCode.Double:
			return ApplyFormat((double)obj);
		case TypeCode.DateTime:
			return ApplyFormat(DateConverter3.atxt((DateTime)obj, tpk().lfk().aemp().yuc()));
		default:
			return obj;
		}
	}

	private double ApplyFormat(double value)
	{
		CellFormat7 format = CurrentCell();
		if (format.anwr() == null || format.anwr() == "")
		{
			// An empty format string with index 0 leaves the value untouched and skips the lookup.
			if (format.anwp() != 0)
			{
				return ApplyNumberFormat(tpk().lfk().aemp().yvj()
					.nyr(format.anwp()), value);
			}
			return value;
		}
		return ApplyNumberFormat(tpk().lfk().aemp().yvj()
			.nyk(format.anwr(), true), value);
	}

	private double ApplyNumberFormat(Branch branch, double value)
	{
		// Only these slot kinds change the number, and any other kind returns it as given.
		switch (branch.__nf5ca38f748a1d6eaf726b8a4())
		{
		case SlotKind2.Regular:
		case SlotKind2.RegularString:
		case SlotKind2.ExternalReferenceValue:
			return ((FormatSection)(object)branch).jqh(value);
		case SlotKind2.Variant:
			return ((RuleSelector)(object)branch).__n5feceb66ffc86f38d952786c(value);
		default:
			return value;
		}
	}

	internal string BuildFormula()
	{
		object obj = GetRawValue();
		if (obj == null)
		{
			return "";
		}
		CellContext context = new CellContext();
		// The cast drops any fraction of the column width, and the width passed on is capped at
		// 11. A width of 8 gives FormulaToken3(8, true), while a width of 15 gives
		// FormulaToken3(11, false).
		int columnWidth = (int)Book.afov(Column);
		if (columnWidth <= 11)
		{
			context.anmd(new FormulaToken3(columnWidth, true));
		}
		else
		{
			context.anmd(new FormulaToken3(11, false));
		}
		CellWriter writer;
		// Doubles and ints go through the nys() helper with an explicit type code. Any other value
		// uses the cell's default format with the nyr() context.
		if (obj is double)
		{
			writer = ((BufferHelper)tpk().lfk().aemp().yvj().nys()).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, obj);
		}
		else if (obj is int)
		{
			writer = ((BufferHelper)tpk().lfk().aemp().yvj().nys()).__n5feceb66ffc86f38d952786c(context, TypeCode.Int32, obj);
		}
		else
		{
			writer = GetDefaultFormat().__n5feceb66ffc86f38d952786c(tpk().lfk().aemp().yvj()
				.nyr(), obj);
		}
		return writer.aeuy(1, false);
	}

	internal string FormatInteger(int digits, bool option)
	{
		object obj = GetRawValue();
		if (obj == null)
		{
			return "";
		}
		IVisitor visitor = tpk().lfk().aemp().yvj();
		CellWriter writer = GetDefaultFormat().__n5feceb66ffc86f38d952786c(visitor.nyr(), obj);
		// When the writer reports aeuy(), only digits above 1 produce aeuy(digits, option), and a
		// fixed string is returned otherwise. Without that flag, digits of 0 or more are accepted
		// and negative digits give aevc(). So digits = 1 gives the fixed string in the first case
		// and aeuy(1, option) in the second.
		if (writer.aeuy())
		{
			if (digits > 1)
			{
				return writer.aeuy(digits, option);
			}
			return RecordTableEnumerator.b("", 5);
		}
		if (digits >= 0)
		{
			return writer.aeuy(digits, option);
		}
		return writer.aevc();
	}

	[SpecialName]
	internal object GetRawValue()
	{
		// Unwraps at most one level of each wrapper, in order: a CellRecord7 becomes its aezi,
		// then a DoubleValue becomes its ajaf. A record holding a DoubleValue therefore yields the
		// ajaf text.
		object obj = CellValue;
		if (obj is CellRecord7)
		{
			obj = ((CellRecord7)obj).aezi;
		}
		if (obj is DoubleValue)
		{
			return ((DoubleValue)obj).ajaf;
		}
		return obj;
	}

	[SpecialName]
	public string GetDisplayString()
	{
		object obj = GetRawValue();
		if (obj == null)
		{
			return "";
		}
		tpk().lfk().aemp().yvj();
		CellContext context = new CellContext();
		// The formatter wraps this cell and measures the results below.
		CellFormatter formatter = new CellFormatter(this);
		context.anmd(formatter);
		CellWriter writer = GetDefaultFormat().__n5feceb66ffc86f38d952786c(context, obj);
		if (writer.aeuy())
		{
			CellFormat7 format = CurrentCell();
			// Format value 90 from anwl() switches to the writer-free FormatValueText path.
			// Otherwise the formatter's count for '#' sets the fill, so a count of 5 returns
			// "#####" and a count below 1 returns "".
			if (format != null && format.anwl() == 90)
			{
				return FormatValueText();
			}
			int count = formatter.__n5feceb66ffc86f38d952786c((string)null, '#');
			if (count >= 1)
			{
				return new string('#', count);
			}
			return "";
		}
		// The first index from the end with a positive measured length decides the output. If none
		// qualifies, aeuy(0, true) is returned.
		for (int i = writer.aevg() - 1; i > -1; i--)
		{
			if (!writer.aeuy(i))
			{
				continue;
			}
			int length = formatter.__n5feceb66ffc86f38d952786c(writer.aevc(), writer.aevf(i));
			if (length > 0)
			{
				return writer.aeuy(length, true);
			}
		}
		return writer.aeuy(0, true);
	}

	[SpecialName]
	private string FormatValueText()
	{
		CellFormat7 format = CurrentCell();
		if (CellValue == null)
		{
			return "";
		}
		object value = CellValue;
		if (value is CellRecord7)
		{
			value = ((CellRecord7)value).aezi;
			if (value == null)
			{
				return "";
			}
		}
		// A DoubleValue returns its ajaf text directly, ahead of any type-code handling.
		if (value is DoubleValue)
		{
			return ((DoubleValue)value).ajaf;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		string text;
		if (typeCode == TypeCode.Boolean)
		{
			if ((bool)value)
			{
				return RecordTableEnumerator.b("", 14);
			}
			return RecordTableEnumerator.b("", 14);
		}
		if (typeCode == TypeCode.Int32)
		{
			// When anxb() is false, the number is formatted as is, and a null from FormatValue
			// falls back to plain ToString. Otherwise a non-negative value is converted to a date
			// with the book's yuc() setting, and a negative one returns a fixed string.
			if (!format.anxb())
			{
				text = FormatValue(format, value);
				if (text != null)
				{
					return text;
				}
				int number = (int)value;
				return number.ToString();
			}
			if ((int)value >= 0)
			{
				value = DateConverter3.atxt((double)(int)value, Book.afpv().srt().aemp()
					.yuc());
				text = FormatValue(format, value);
				if (text != null)
				{
					return text;
				}
				DateTime dateTime = (DateTime)value;
				return dateTime.ToString();
			}
			return RecordTableEnumerator.b("", 14);
		}
		switch (typeCode)
		{
		case TypeCode.Double:
		{
			if (!format.anxb())
			{
				text = FormatValue(format, value);
				if (text != null)
				{
					return text;
				}
				double number = (double)value;
				return number.ToString(RecordTableEnumerator.b("", 14));
			}
			// Only strictly negative doubles are refused as dates, so 0.0 is still converted.
			if ((double)value < 0.0)
			{
				return RecordTableEnumerator.b("", 14);
			}
			value = DateConverter3.atxt((double)value, Book.afpv().srt().aemp()
				.yuc());
			text = FormatValue(format, value);
			if (text != null)
			{
				return text;
			}
			DateTime dateTime = (DateTime)value;
			return dateTime.ToString();
		}
		case TypeCode.DateTime:
		{
			text = FormatValue(format, value);
			if (text != null)
			{
				return text;
			}
			DateTime dateTime = (DateTime)value;
			return dateTime.ToString();
		}
		case TypeCode.String:
		{
			if (format.anwr() == null || format.anwr() == "")
			{
				return (string)value;
			}
			// Only a format with at least four ';'-separated sections changes text, and it uses
			// the fourth section. For example, "0;-0;0;@" uses "@", which ArrayHelper.adct parses;
			// its first result is the template.
			string[] sections = format.anwr().Split(new char[1] { ';' });
			if (sections.Length < 4)
			{
				return (string)value;
			}
			CalculationContext context = format.anvp().srt().aemp();
			object[] results = ArrayHelper.adct(sections[3], context.yvk(), context.ysh);
			string textFormat = (string)results[0];
			if (textFormat == null || textFormat == "")
			{
				return (string)value;
			}
			// The fixed tokens are stripped or replaced, and the cell text is inserted in place of
			// the last one.
			return textFormat.Replace(RecordTableEnumerator.b("", 14), "").Replace(RecordTableEnumerator.b("", 14), "")
				.Replace(RecordTableEnumerator.b("", 14), (string)value);
		}
		default:
			return "";
		}
	}

	[SpecialName]
	public int ToInt32Value()
	{
		double num = NumericValue();
		// The cast truncates toward zero, so 3.9 gives 3 and -3.9 gives -3. NaN fails both
		// comparisons, so it throws FormulaException with ErrorCode3.Num, just as values outside
		// the Int32 range do.
		if (num <= 2147483647.0 && num >= -2147483648.0)
		{
			return (int)num;
		}
		throw new FormulaException(ErrorCode3.Num, RecordTableEnumerator.b("", 1));
	}
}
