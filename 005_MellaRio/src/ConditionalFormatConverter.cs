/*
 * Picks the style for a range from its conditional formats, trying them in order and keeping the
 * first one that yields a style, or else returning the base style. A cell-value format resolves
 * its first and second values against the worksheet and compares them with the cell's value,
 * chosen by the cell's type. A formula format matches when the range's formula text equals the
 * format's first formula. A match produces a StyleClone of the base style, with fill, font and
 * border settings applied only where the format marks them present. Throughout the comparisons,
 * int.MinValue means the values could not be compared.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

class ConditionalFormatConverter
{
	/// <summary>
	/// Resolves a format's FirstValue and SecondValue against the worksheet; the type of the
	/// resolved object decides which CompareValue overload can match.
	/// </summary>
	private ValueResolver2 m_valueResolver = new ValueResolver2();

	private StringComparer m_stringComparer = new StringComparer();

	/// <summary>
	/// With formats [A, B], where A's condition is false and B's is true, B's style is returned and
	/// nothing after B is checked.
	/// </summary>
	public BorderWriter ConvertConditionalFormats(IXLSRange range, BorderWriter baseStyle)
	{
		BorderWriter result = null;
		XlsRange xlsRange = range as XlsRange;
		if (xlsRange.HasConditionFormats)
		{
			IConditionalFormats conditionalFormats = xlsRange.ConditionalFormats;
			int num = 0;
			int count = conditionalFormats.Count;
			// The loop stops as soon as one format returns a non-null style.
			while (num < count && result == null)
			{
				result = ApplyConditionalFormat(conditionalFormats[num], range, baseStyle);
				num++;
			}
		}
		if (result != null)
		{
			return result;
		}
		return baseStyle;
	}

	/// <summary>
	/// Only Formula and CellValue formats can produce a style; any other type returns null, so the
	/// caller moves on to the next format.
	/// </summary>
	private BorderWriter ApplyConditionalFormat(IConditionalFormat format, IXLSRange range, BorderWriter baseStyle)
	{
		switch (format.FormatType)
		{
		case ConditionalFormatType.Formula:
			return ApplyFormulaFormat(format, range, baseStyle);
		case ConditionalFormatType.CellValue:
			return ApplyCellValueFormat(format, range, baseStyle);
		default:
			return null;
		}
	}

	private BorderWriter ApplyCellValueFormat(IConditionalFormat format, IXLSRange range, BorderWriter baseStyle)
	{
		CellFormat val = format as CellFormat;
		MellaRio.Core.IWorksheet worksheet = range.Worksheet;
		// Both values are resolved for every operator, though only Between and NotBetween read the
		// second.
		object first = m_valueResolver.Resolve(val.FirstValue, worksheet);
		object second = m_valueResolver.Resolve(val.SecondValue, worksheet);
		BorderWriter result = null;
		bool flag = false;
		switch (format.Operator)
		{
		case ComparisonOperatorType.Between:
			flag = IsBetween(range, first, second);
			break;
		case ComparisonOperatorType.NotBetween:
			flag = IsNotBetween(range, first, second);
			break;
		case ComparisonOperatorType.Equal:
			flag = IsEqual(range, first);
			break;
		case ComparisonOperatorType.NotEqual:
			flag = IsNotEqual(range, first);
			break;
		case ComparisonOperatorType.Greater:
			flag = IsGreater(range, first);
			break;
		case ComparisonOperatorType.Less:
			flag = IsLess(range, first);
			break;
		case ComparisonOperatorType.GreaterOrEqual:
			flag = IsGreaterOrEqual(range, first);
			break;
		case ComparisonOperatorType.LessOrEqual:
			flag = IsLessOrEqual(range, first);
			break;
		}
		if (flag)
		{
			result = CreateStyle(format, baseStyle);
		}
		return result;
	}

	/// <summary>
	/// Both bounds are inclusive: a cell value of 5 with bounds 1 and 5 passes, because 5 &gt;= 1
	/// and 5 &lt;= 5.
	/// </summary>
	private bool IsBetween(IXLSRange range, object first, object second)
	{
		if (first == null)
		{
			return false;
		}
		if (second == null)
		{
			return false;
		}
		if (!IsGreaterOrEqual(range, first))
		{
			return false;
		}
		return IsLessOrEqual(range, second);
	}

	private bool IsEqual(IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		return CompareCellValue(range, value) == 0;
	}

	private bool IsGreater(IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		return CompareCellValue(range, value) > 0;
	}

	private bool IsGreaterOrEqual(IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		return CompareCellValue(range, value) >= 0;
	}

	private bool IsLess(IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		int num = CompareCellValue(range, value);
		// The sentinel must be caught here, because int.MinValue < 0 would otherwise count as a
		// match. IsEqual, IsGreater and IsGreaterOrEqual reject it naturally.
		if (num == int.MinValue)
		{
			return false;
		}
		return num < 0;
	}

	private bool IsLessOrEqual(IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		int num = CompareCellValue(range, value);
		if (num == int.MinValue)
		{
			return false;
		}
		return num <= 0;
	}

	/// <summary>
	/// Matches only values strictly outside the bounds: with bounds 1 and 5, a cell value of 0 is
	/// less than 1 and matches, but 5 does not.
	/// </summary>
	private bool IsNotBetween(IXLSRange range, object first, object second)
	{
		if (first == null)
		{
			return false;
		}
		if (second == null)
		{
			return false;
		}
		if (IsLess(range, first))
		{
			return true;
		}
		return IsGreater(range, second);
	}

	private bool IsNotEqual(IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		int num = CompareCellValue(range, value);
		if (num == int.MinValue)
		{
			return false;
		}
		return num != 0;
	}

	/// <summary>
	/// Checks the cell type in the order number, string, boolean, formula. For a formula it uses
	/// the cached boolean, then the string, then the number if it is not NaN. An empty cell or a
	/// type mismatch leaves int.MinValue.
	/// </summary>
	private int CompareCellValue(IXLSRange range, object value)
	{
		if (value == null)
		{
			return int.MinValue;
		}
		int result = int.MinValue;
		if (range.HasNumber)
		{
			result = CompareValue(range.NumberValue, value);
		}
		else if (range.HasString)
		{
			result = CompareValue(range.Text, value);
		}
		else if (range.HasBoolean)
		{
			result = CompareValue(range.BooleanValue, value);
		}
		else if (range.HasFormula)
		{
			if (range.HasFormulaBoolValue)
			{
				result = CompareValue(range.FormulaBoolValue, value);
			}
			else if (range.FormulaStringValue != null)
			{
				result = CompareValue(range.FormulaStringValue, value);
			}
			else if (!double.IsNaN(range.FormulaNumberValue))
			{
				result = CompareValue(range.FormulaNumberValue, value);
			}
		}
		return result;
	}

	private int CompareValue(double cellValue, object value)
	{
		// The operand must be a boxed double; a boxed int fails this test and yields the sentinel.
		if (!(value is double))
		{
			return int.MinValue;
		}
		return cellValue.CompareTo((double)value);
	}

	private int CompareValue(string cellValue, object value)
	{
		string text = value as string;
		if (text == null)
		{
			return int.MinValue;
		}
		// Text is compared through the shared m_stringComparer rather than string's default
		// ordering.
		return m_stringComparer.Compare(cellValue, text);
	}

	private int CompareValue(bool cellValue, object value)
	{
		if (!(value is bool))
		{
			return int.MinValue;
		}
		// Boolean ordering puts false before true, so false compared with true gives a negative
		// result.
		return cellValue.CompareTo((bool)value);
	}

	private BorderWriter ApplyFormulaFormat(IConditionalFormat format, IXLSRange range, BorderWriter baseStyle)
	{
		// Only the formula text is compared, with string equality; the formula is not evaluated
		// here.
		if (!(range.Formula == format.FirstFormula))
		{
			return null;
		}
		return CreateStyle(format, baseStyle);
	}

	private BorderWriter CreateStyle(IConditionalFormat format, BorderWriter baseStyle)
	{
		// The changes go to a new StyleClone built from baseStyle, applied in the order fill,
		// font, borders.
		BorderWriter style = new StyleClone(baseStyle);
		ApplyFill(format, style);
		ApplyFont(format, style);
		ApplyBorders(format, style);
		return style;
	}

	private void ApplyFont(IConditionalFormat format, BorderWriter style)
	{
		// All font edits are grouped between BeginUpdate and EndUpdate.
		style.Font.BeginUpdate();
		ApplyFontStyle(format, style);
		ApplyFontColor(format, style);
		style.Font.EndUpdate();
	}

	private void ApplyFill(IConditionalFormat format, BorderWriter style)
	{
		ApplyFillPattern(format, style);
		// The pattern-colour flag and colour are read through XlsConditionalFormat, not through
		// the interface.
		ApplyPatternColor(format as XlsConditionalFormat, style);
		ApplyBackColor(format, style);
	}

	private void ApplyPatternColor(XlsConditionalFormat format, BorderWriter style)
	{
		if (format.IsPatternColorPresent)
		{
			style.SetPatternColor(format.Color);
		}
	}

	private void ApplyBackColor(IConditionalFormat format, BorderWriter style)
	{
		if (format.IsBackgroundColorPresent)
		{
			style.SetBackgroundColor(format.BackColor);
		}
	}

	private void ApplyFontColor(IConditionalFormat format, BorderWriter style)
	{
		if (format.IsFontColorPresent)
		{
			style.Font.Color = format.FontColor;
		}
	}

	private void ApplyFillPattern(IConditionalFormat format, BorderWriter style)
	{
		if (format.IsPatternFormatPresent)
		{
			style.FillPattern = format.FillPattern;
		}
	}

	private void ApplyFontStyle(IConditionalFormat format, BorderWriter style)
	{
		if (format.IsFontFormatPresent)
		{
			MellaRio.Core.IFont font = style.Font;
			font.IsBold = format.IsBold;
			font.IsItalic = format.IsItalic;
			font.IsStrikethrough = format.IsStrikeThrough;
			font.IsSubscript = format.IsSubScript;
			font.IsSuperscript = format.IsSuperScript;
			// Once font format is present, all six font flags are copied together, including ones
			// the format leaves unset.
			font.Underline = format.Underline;
		}
	}

	private void ApplyBorders(IConditionalFormat format, BorderWriter style)
	{
		// Each side changes only when its own modified flag is set. Right and top use setter
		// methods, while left and bottom assign properties.
		if (!format.IsBorderFormatPresent)
		{
			return;
		}
		if (format.IsLeftBorderModified)
		{
			style.LeftBorderColor.SetColor(format.LeftBorderColor);
			style.LeftBorderStyle = format.LeftBorderStyle;
		}
		if (format.IsRightBorderModified)
		{
			style.RightBorderColor.SetColor(format.RightBorderColor);
			style.SetRightBorderStyle(format.RightBorderStyle);
		}
		if (format.IsTopBorderModified)
		{
			style.TopBorderColor.SetColor(format.TopBorderColor);
			style.SetTopBorderStyle(format.TopBorderStyle);
		}
		if (format.IsBottomBorderModified)
		{
			style.BottomBorderColor.SetColor(format.BottomBorderColor);
			style.BottomBorderStyle = format.BottomBorderStyle;
		}
	}
}
