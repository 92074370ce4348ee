/*
 * Writes worksheet sort conditions, auto-filters and conditional-format blocks as XML through an
 * XmlWriter. WriteAutoFilter picks one of three shapes for a filter: a top-10 element, a plain
 * list of values (WriteFilters and WriteValueElement), or custom conditions (WriteCustomFilters
 * and WriteCustomFilter, which turn operators and values into text with GetOperatorName and
 * GetConditionValue). WriteConditionalFormats groups formats under wrapper elements and passes
 * formatIndex and priority by reference to WriteConditionalFormat, so both counters carry over
 * from one format to the next and from one call to the next. Each writer method pairs its
 * WriteStartElement with a WriteEndElement, so a caller gets one closed element per call unless an
 * exception is thrown midway. Optional attributes go through the *IfChanged helpers, which take a
 * default value as their last argument.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Sorting;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core;

internal partial class WorksheetXmlWriter
{
	private static void WriteSortCondition(XmlWriter writer, SortCriteria criteria, CellRange range)
	{
		int key = 19;
		writer.WriteStartElement(RecordTableEnumerator.b("蟊葷媛閫", key));
		// The order attribute is written only for descending sorts, so an ascending criterion adds
		// nothing here.
		if (criteria.Order() == SortOrder.Descending)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("蟊葷媛閫", key), RecordTableEnumerator.b("蟊葷", key));
		}
		switch (criteria.SortOnType())
		{
			case SortOnType.Value:
				// A value sort writes the criteria value when it is non-null and non-empty, and
				// otherwise falls back to a fixed string from RecordTableEnumerator.b.
				if (criteria.CriteriaValue() != null && criteria.CriteriaValue() != "")
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("蟊葷媛閫", key), criteria.CriteriaValue());
				}
				else
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("蟊葷媛閫", key), RecordTableEnumerator.b("蟊跠誐衰齳の蠝悴齾覤蠕", key));
				}
				break;
			// Cell-color and font-color sorts each write a type marker and then the criteria's
			// FormatIndex, converted with IntToString.
			case SortOnType.CellColor:
				writer.WriteAttributeString(RecordTableEnumerator.b("蟊葷媛閫", key), RecordTableEnumerator.b("蟊託媜", key));
				writer.WriteAttributeString(RecordTableEnumerator.b("蟊葷媛閫", key), SpreadsheetValueConverter.IntToString(criteria.FormatIndex()));
				break;
			case SortOnType.FontColor:
				writer.WriteAttributeString(RecordTableEnumerator.b("蟊葷媛閫", key), RecordTableEnumerator.b("蟊較", key));
				writer.WriteAttributeString(RecordTableEnumerator.b("蟊葷媛閫", key), SpreadsheetValueConverter.IntToString(criteria.FormatIndex()));
				break;
			case SortOnType.Icon:
				writer.WriteAttributeString(RecordTableEnumerator.b("蟊葷媛閫", key), RecordTableEnumerator.b("蟋輈婁閛", key));
				writer.WriteAttributeString(RecordTableEnumerator.b("蟊葷媛閫", key), SpreadsheetValueConverter.IconSetTypeToString(criteria.IconSet()));
				// An IconIndex of -1 means no index is set, so that attribute is left out and only
				// the icon set is written.
				if (criteria.IconIndex() != -1)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("蟊葷媛閫", key), SpreadsheetValueConverter.IntToString(criteria.IconIndex()));
				}
				break;
		}
		// Every sort type ends with the range's local address, written after the type-specific
		// attributes and before the element closes.
		writer.WriteAttributeString(RecordTableEnumerator.b("蟊葷媛閫", key), range.RangeAddressLocal);
		writer.WriteEndElement();
	}

	private void WriteAutoFilter(XmlWriter writer, XlsAutoFilter filter)
	{
		int key = 5;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟋耸蛧蜙跒蟼", key));
		}
		if (filter == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟋耸蛧蜙跒蟼", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("蟋耸蛧蜙跒蟼", key));
		// The stored Index is shifted down by one before writing, so Index 1 is written as 0,
		// while Index 0 gives -1, which is the value passed as the default.
		WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("蟋耸蛧蜙跒蟼", key), filter.Index - 1, -1);
		// The checks run in order: the top-10 flag wins even when the simple flags are also set,
		// and anything that is neither falls through to custom filters.
		if (filter.IsTop10Items)
		{
			WriteTop10Filter(writer, filter);
		}
		else if (filter.IsSimple1 || filter.IsSimple2)
		{
			string text = null;
			string text2 = null;
			// A simple filter takes at most two condition strings, and a condition that is absent
			// stays null so that WriteFilters leaves it out.
			if (filter.HasFirstCondition)
			{
				text = filter.FirstCondition.String;
			}
			if (filter.HasSecondCondition)
			{
				text2 = filter.SecondCondition.String;
			}
			WriteFilters(writer, text, text2);
		}
		else
		{
			WriteCustomFilters(writer, filter);
		}
		writer.WriteEndElement();
	}

	private void WriteFilters(XmlWriter writer, string firstValue, string secondValue)
	{
		int key = 2;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟛螫蛛蛶螴詞挝", key));
		}
		// Returning before WriteStartElement means no empty element is written when there are no
		// values.
		if (firstValue == null && secondValue == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("蟛螫蛛蛶螴詞挝", key));
		if (firstValue != null)
		{
			WriteValueElement(writer, firstValue);
		}
		if (secondValue != null)
		{
			WriteValueElement(writer, secondValue);
		}
		writer.WriteEndElement();
	}

	private void WriteValueElement(XmlWriter writer, string value)
	{
		int key = 10;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟋让礷螡螶虮虷螠蚅蛸", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("蟋让礷螡螶虮虷螠蚅蛸", key));
		// The value string is passed to the XmlWriter exactly as the caller supplied it.
		writer.WriteAttributeString(RecordTableEnumerator.b("蟋让礷螡螶虮虷螠蚅蛸", key), value);
		writer.WriteEndElement();
	}

	private void WriteTop10Filter(XmlWriter writer, XlsAutoFilter filter)
	{
		int key = 12;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟜螌蛪葾", key));
		}
		if (filter == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟜螌蛪葾", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("蟜螌蛪葾", key));
		// The defaults are true for ShowTopItem, false for IsTop10Percent and -1 for both
		// Top10Items and the value, which is taken from the first condition's Double.
		WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.b("蟜螌蛪葾", key), filter.ShowTopItem, true);
		WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.b("蟜螌蛪葾", key), filter.IsTop10Percent, false);
		WriteIntAttributeIfChanged(writer, RecordTableEnumerator.b("蟜螌蛪葾", key), filter.Top10Items, -1);
		WriteDoubleAttributeIfChanged(writer, RecordTableEnumerator.b("蟜螌蛪葾", key), filter.FirstCondition.Double, -1.0);
		writer.WriteEndElement();
	}

	private void WriteCustomFilters(XmlWriter writer, XlsAutoFilter filter)
	{
		int key = 14;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟜融蛈蚜", key));
		}
		if (filter == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟜融蛈蚜", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("蟜融蛈蚜", key));
		// IsAnd is checked against a default of false, and the two conditions below are written in
		// order, first then second.
		WriteBoolAttributeIfChanged(writer, RecordTableEnumerator.b("蟜融蛈蚜", key), filter.IsAnd, false);
		if (filter.HasFirstCondition)
		{
			WriteCustomFilter(writer, filter.FirstCondition);
		}
		if (filter.HasSecondCondition)
		{
			WriteCustomFilter(writer, filter.SecondCondition);
		}
		writer.WriteEndElement();
	}

	private void WriteCustomFilter(XmlWriter writer, IAutoFilterCondition condition)
	{
		int key = 7;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟌蜒蝑蛾蛼螞", key));
		}
		if (condition == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟌蜒蝑蛾蛼螞", key));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("蟌蜒蝑蛾蛼螞", key));
		// GetOperatorName throws for any operator outside its six comparisons, which leaves this
		// element open on the writer.
		string text2 = GetOperatorName(condition.ConditionOperator);
		WriteStringAttributeIfChanged(writer, RecordTableEnumerator.b("蟌蜒蝑蛾蛼螞", key), text2, RecordTableEnumerator.b("蟌蜒蝑蛾蛼螞", key));
		string text = GetConditionValue(condition);
		// The condition value is checked against a default of an empty string.
		WriteStringAttributeIfChanged(writer, RecordTableEnumerator.b("蟌蜒蝑蛾蛼螞", key), text, string.Empty);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Maps the six comparison types to fixed names, and any other FilterConditionType throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private string GetOperatorName(FilterConditionType conditionType)
	{
		int key = 2;
		switch (conditionType)
		{
			case FilterConditionType.Less:
				return RecordTableEnumerator.b("罭耳蜎", key);
			case FilterConditionType.LessOrEqual:
				return RecordTableEnumerator.b("罭耳艁钳蚂蝇", key);
			case FilterConditionType.Greater:
				return RecordTableEnumerator.b("罭耳螉蜺蚂聠", key);
			case FilterConditionType.GreaterOrEqual:
				return RecordTableEnumerator.b("罭耳艑貌蚌蚔蠓", key);
			case FilterConditionType.Equal:
				return RecordTableEnumerator.b("罭耳蚀蜑", key);
			case FilterConditionType.NotEqual:
				return RecordTableEnumerator.b("罭耳葽蛧蜴", key);
			default:
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("罭耳蚀蜑", key));
		}
	}

	private string GetConditionValue(IAutoFilterCondition condition)
	{
		int key = 8;
		// Floating-point values are written with double.ToString(), strings pass through as they
		// are, and error codes are looked up in FormulaUtil.ErrorCodeToName by their integer
		// value.
		switch (condition.DataType)
		{
			case FilterDataType.FloatingPoint:
				double value = condition.Double;
				return value.ToString();
			case FilterDataType.String:
				return condition.String;
			case FilterDataType.Boolean:
				if (condition.Boolean)
				{
					return RecordTableEnumerator.b("蟳蛵", key);
				}
				return RecordTableEnumerator.b("蟳蛵", key);
			case FilterDataType.ErrorCode:
				return FormulaUtil.ErrorCodeToName[(int)condition.ErrorCode];
			default:
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("蟚輆蜰蛢螪蛲蜻蛘螕", key));
		}
	}

	/// <summary>
	/// Derives the active pane from the split values and stores it back into the pane before
	/// reading it: no split gives 3, a vertical split only (XSplit 0, YSplit 5) gives 2, and a
	/// horizontal split only gives 1.
	/// </summary>
	private ushort GetActivePane(PaneRecord2 pane)
	{
		if (pane != null)
		{
			if (pane.XSplit() == 0 && pane.YSplit() == 0)
			{
				pane.ActivePane(3);
			}
			else if (pane.XSplit() == 0)
			{
				pane.ActivePane(2);
			}
			else if (pane.YSplit() == 0)
			{
				pane.ActivePane(1);
			}
		}
		// When both splits are non-zero, none of the branches runs, so the value already stored in
		// the pane is returned.
		return pane.ActivePane();
	}

	private void WriteConditionalFormats(XmlWriter writer, XmlWriter extWriter, XlsConditionalFormats formats, ref int formatIndex, ref int priority)
	{
		int key = 7;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟵誽蛳", key));
		}
		if (extWriter == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟵誽蛳", key));
		}
		if (formats == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("蟵誽蛳", key));
		}
		int count = formats.Count;
		// With no formats, nothing is written and neither counter moves.
		if (count == 0)
		{
			return;
		}
		// Pivot formats each get their own wrapper, and every wrapper repeats the full joined cell
		// list together with a fixed attribute pair.
		if (formats.IsPivot)
		{
			for (int i = 0; i < count; i++)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("蟵誽蛳", key));
				writer.WriteAttributeString(RecordTableEnumerator.b("蟵誽蛳", key), RecordTableEnumerator.b("蟵誽蛳", key));
				string text2 = string.Join(RecordTableEnumerator.b("蟵誽蛳", key), formats.CellsList);
				WriteStringAttributeIfChanged(writer, RecordTableEnumerator.b("蟵誽蛳", key), text2, (string)null);
				ConditionalFormatBase format = formats[i] as ConditionalFormatBase;
				WriteConditionalFormat(writer, extWriter, format, ref formatIndex, ref priority);
				writer.WriteEndElement();
			}
			return;
		}
		// A lone CellValue format with operator None would be skipped by the loop below, so this
		// check returns early and writes no wrapper that would be empty.
		if (count == 1)
		{
			ConditionalFormatBase first = formats[0] as ConditionalFormatBase;
			if (first.Operator == ExcelComparisonOperator.None && first.FormatType == ConditionalFormatType.CellValue)
			{
				return;
			}
		}
		writer.WriteStartElement(RecordTableEnumerator.b("蟵誽蛳", key));
		string text = string.Join(RecordTableEnumerator.b("蟵誽蛳", key), formats.CellsList);
		WriteStringAttributeIfChanged(writer, RecordTableEnumerator.b("蟵誽蛳", key), text, (string)null);
		for (int i = 0; i < count; i++)
		{
			ConditionalFormatBase format = formats[i] as ConditionalFormatBase;
			// CellValue formats with operator None are skipped, so they do not advance formatIndex
			// or priority.
			if (format.Operator == ExcelComparisonOperator.None && format.FormatType == ConditionalFormatType.CellValue)
			{
				continue;
			}
			WriteConditionalFormat(writer, extWriter, format, ref formatIndex, ref priority);
		}
		writer.WriteEndElement();
	}
}
