/*
 * Turns attribute strings from worksheet XML into typed settings: cell data types, alert styles,
 * validation and comparison operators, filter conditions, conditional format types and cell or
 * range addresses. Most parsers build a string-to-index dictionary in a static LookupTables field
 * the first time they run and reuse it on later calls, then switch on the index to choose an enum
 * member. Strict parsers throw on null, empty or unknown input, while the two with an isKnown out
 * flag return a fallback value instead. The rest are helpers for moving an XmlReader, scaling
 * colors, rewriting text and copying fill settings onto a cell format.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

internal partial class WorksheetXmlParser
{
	private MellaRio.CellDataType ParseCellDataType(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 19));
		}
		if (value == string.Empty)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 19));
		}
		string key = value;
		// Built only while the shared field is null and then kept, so each later call does just
		// one dictionary lookup.
		if (LookupTables.baiy == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(FilePassRecord.b("", 19), 0);
			dictionary.Add(FilePassRecord.b("", 19), 1);
			dictionary.Add(FilePassRecord.b("", 19), 2);
			dictionary.Add(FilePassRecord.b("", 19), 3);
			dictionary.Add(FilePassRecord.b("", 19), 4);
			dictionary.Add(FilePassRecord.b("", 19), 5);
			dictionary.Add(FilePassRecord.b("", 19), 6);
			dictionary.Add(FilePassRecord.b("", 19), 7);
			LookupTables.baiy = dictionary;
		}
		int index;
		// Unknown keys throw here, so the switch below always receives an index that is in the
		// table.
		if (!LookupTables.baiy.TryGetValue(key, out index))
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("", 19));
		}
		switch (index)
		{
		case 0:
			return CellDataType.Formula;
		case 1:
			return CellDataType.Date;
		case 2:
			return CellDataType.Decimal;
		case 3:
			return CellDataType.User;
		case 4:
			return CellDataType.Any;
		case 5:
			return CellDataType.TextLength;
		case 6:
			return CellDataType.Time;
		case 7:
			return CellDataType.Integer;
		// Reached only if the table held an index outside 0–7.
		default:
			throw new ArgumentOutOfRangeException(FilePassRecord.b("", 19));
		}
	}

	private AlertStyleType ParseAlertStyle(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 0));
		}
		if (value == string.Empty)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 0));
		}
		string key = value;
		// Compared in order with == (ordinal and case-sensitive), so the first matching branch
		// decides the result.
		if (key == FilePassRecord.b("", 0))
		{
			return AlertStyleType.Info;
		}
		if (key == FilePassRecord.b("", 0))
		{
			return AlertStyleType.Stop;
		}
		if (key == FilePassRecord.b("", 0))
		{
			return AlertStyleType.Warning;
		}
		throw new ArgumentOutOfRangeException(FilePassRecord.b("", 0));
	}

	private ValidationComparisonOperator ParseValidationOperator(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 8));
		}
		if (value == string.Empty)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 8));
		}
		string key = value;
		// Same one-time table setup as for cell data types, in a separate shared field.
		if (LookupTables.baiz == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
			dictionary.Add(FilePassRecord.b("", 8), 0);
			dictionary.Add(FilePassRecord.b("", 8), 1);
			dictionary.Add(FilePassRecord.b("", 8), 2);
			dictionary.Add(FilePassRecord.b("", 8), 3);
			dictionary.Add(FilePassRecord.b("", 8), 4);
			dictionary.Add(FilePassRecord.b("", 8), 5);
			dictionary.Add(FilePassRecord.b("", 8), 6);
			dictionary.Add(FilePassRecord.b("", 8), 7);
			LookupTables.baiz = dictionary;
		}
		int index;
		if (!LookupTables.baiz.TryGetValue(key, out index))
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("", 8));
		}
		switch (index)
		{
		case 0:
			return ValidationComparisonOperator.Between;
		case 1:
			return ValidationComparisonOperator.Equal;
		case 2:
			return ValidationComparisonOperator.Greater;
		case 3:
			return ValidationComparisonOperator.GreaterOrEqual;
		case 4:
			return ValidationComparisonOperator.Less;
		case 5:
			return ValidationComparisonOperator.LessOrEqual;
		case 6:
			return ValidationComparisonOperator.NotBetween;
		case 7:
			return ValidationComparisonOperator.NotEqual;
		default:
			throw new ArgumentOutOfRangeException(FilePassRecord.b("", 8));
		}
	}

	private TAddr[] ParseAddressList(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 17));
		}
		if (value == string.Empty)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 17));
		}
		// Splitting on a single space means two spaces in a row yield an empty part, which
		// ParseAddress rejects with ArgumentNullException.
		string[] parts = value.Split(' ');
		List<TAddr> list = new List<TAddr>();
		for (int i = 0; i < parts.Length; i++)
		{
			string part = parts[i];
			list.Add(this.ParseAddress(part));
		}
		return list.ToArray();
	}

	private TAddr ParseAddress(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 13));
		}
		if (value == string.Empty)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 13));
		}
		string firstRow = string.Empty;
		string firstColumn = string.Empty;
		string lastRow = string.Empty;
		string lastColumn = string.Empty;
		// Stays default when the value matches neither a single cell nor a range, so unparsed text
		// yields a default address rather than an exception.
		TAddr result = default(TAddr);
		if (FormulaUtil.IsCell(value, false, out firstRow, out firstColumn))
		{
			// One-based text becomes a zero-based index: row "3" becomes 2. Convert.ToInt32 throws
			// FormatException on non-numeric text.
			int row = Convert.ToInt32(firstRow) - 1;
			int column = CellIndexHelper.kkw(firstColumn) - 1;
			// A single cell is stored as a range whose first and last positions are the same.
			result = new TAddr(row, column, row, column);
		}
		else if (adui.cij(value, false, out firstRow, out firstColumn, out lastRow, out lastColumn))
		{
			int rowStart = Convert.ToInt32(firstRow) - 1;
			int columnStart = CellIndexHelper.kkw(firstColumn) - 1;
			int rowEnd = Convert.ToInt32(lastRow) - 1;
			int columnEnd = CellIndexHelper.kkw(lastColumn) - 1;
			result = new TAddr(rowStart, columnStart, rowEnd, columnEnd);
		}
		return result;
	}

	private FilterConditionType ParseFilterCondition(string value)
	{
		string key = value;
		// Null throws ArgumentOutOfRangeException here rather than ArgumentNullException. An empty
		// string is not checked first and fails at the lookup instead.
		if (key == null)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("", 8));
		}
		if (LookupTables.baja == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add(FilePassRecord.b("", 8), 0);
			dictionary.Add(FilePassRecord.b("", 8), 1);
			dictionary.Add(FilePassRecord.b("", 8), 2);
			dictionary.Add(FilePassRecord.b("", 8), 3);
			dictionary.Add(FilePassRecord.b("", 8), 4);
			dictionary.Add(FilePassRecord.b("", 8), 5);
			LookupTables.baja = dictionary;
		}
		int index;
		if (!LookupTables.baja.TryGetValue(key, out index))
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("", 8));
		}
		switch (index)
		{
		case 0:
			return FilterConditionType.Equal;
		case 1:
			return FilterConditionType.Greater;
		case 2:
			return FilterConditionType.GreaterOrEqual;
		case 3:
			return FilterConditionType.Less;
		case 4:
			return FilterConditionType.LessOrEqual;
		case 5:
			return FilterConditionType.NotEqual;
		default:
			throw new ArgumentOutOfRangeException(FilePassRecord.b("", 8));
		}
	}

	private ConditionalFormatType ParseConditionalFormatType(string value, out bool isKnown)
	{
		// Null and unrecognised input both fall back to CellValue with isKnown false, and neither
		// throws.
		isKnown = true;
		string key = value;
		if (key == null)
		{
			isKnown = false;
			return ConditionalFormatType.CellValue;
		}
		if (key == FilePassRecord.b("", 13))
		{
			return ConditionalFormatType.CellValue;
		}
		if (key == FilePassRecord.b("", 13))
		{
			return ConditionalFormatType.Formula;
		}
		if (key == FilePassRecord.b("", 13))
		{
			return ConditionalFormatType.DataBar;
		}
		if (key == FilePassRecord.b("", 13))
		{
			return ConditionalFormatType.IconSet;
		}
		if (key == FilePassRecord.b("", 13))
		{
			return ConditionalFormatType.ColorScale;
		}
		isKnown = false;
		return ConditionalFormatType.CellValue;
	}

	private ComparisonOperatorType ParseComparisonOperator(string value, out bool isKnown)
	{
		isKnown = true;
		string key = value;
		if (key == null)
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("", 1));
		}
		if (LookupTables.bajb == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
			dictionary.Add(FilePassRecord.b("", 1), 0);
			dictionary.Add(FilePassRecord.b("", 1), 1);
			dictionary.Add(FilePassRecord.b("", 1), 2);
			dictionary.Add(FilePassRecord.b("", 1), 3);
			dictionary.Add(FilePassRecord.b("", 1), 4);
			dictionary.Add(FilePassRecord.b("", 1), 5);
			dictionary.Add(FilePassRecord.b("", 1), 6);
			dictionary.Add(FilePassRecord.b("", 1), 7);
			dictionary.Add(FilePassRecord.b("", 1), 8);
			dictionary.Add(FilePassRecord.b("", 1), 9);
			dictionary.Add(FilePassRecord.b("", 1), 10);
			dictionary.Add(FilePassRecord.b("", 1), 11);
			LookupTables.bajb = dictionary;
		}
		int index;
		if (!LookupTables.bajb.TryGetValue(key, out index))
		{
			throw new ArgumentOutOfRangeException(FilePassRecord.b("", 1));
		}
		// Indices 9–11 are keys that exist in the table but have no matching member. They return
		// Between with isKnown false, so the caller can tell them apart from a real Between.
		switch (index)
		{
		case 0:
			return ComparisonOperatorType.Between;
		case 1:
			return ComparisonOperatorType.Equal;
		case 2:
			return ComparisonOperatorType.Greater;
		case 3:
			return ComparisonOperatorType.GreaterOrEqual;
		case 4:
			return ComparisonOperatorType.Less;
		case 5:
			return ComparisonOperatorType.LessOrEqual;
		case 6:
			return ComparisonOperatorType.None;
		case 7:
			return ComparisonOperatorType.NotBetween;
		case 8:
			return ComparisonOperatorType.NotEqual;
		case 9:
		case 10:
		case 11:
			isKnown = false;
			return ComparisonOperatorType.Between;
		default:
			throw new ArgumentOutOfRangeException(FilePassRecord.b("", 1));
		}
	}

	private string ReadElementValue(XmlReader reader)
	{
		// A self-closing element has no content, so one Read moves past it and the method returns
		// empty.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return string.Empty;
		}
		reader.Read();
		string value;
		// An element with an immediate end tag, such as <a></a>, also gives an empty string.
		if (reader.NodeType == XmlNodeType.EndElement)
		{
			value = string.Empty;
		}
		else
		{
			// Only the first child node's Value is taken. Skip then moves past that node.
			value = reader.Value;
			reader.Skip();
		}
		// Moves past the element's end tag, leaving the reader on the node that follows it.
		reader.Skip();
		return value;
	}

	internal Color ScaleColor(Color color, double factor)
	{
		// Alpha is scaled together with the colour channels. With a factor from 0 to 1 each result
		// stays within 0–255, and the byte cast truncates: 255 × 0.3 = 76.5 becomes 76, and 200 ×
		// 0.5 becomes 100.
		byte alpha = (byte)(color.A * factor);
		byte red = (byte)(color.R * factor);
		byte green = (byte)(color.G * factor);
		byte blue = (byte)(color.B * factor);
		return Color.FromArgb(alpha, red, green, blue);
	}

	private string ReplaceTokens(string text)
	{
		// The replacements run in sequence, each on the output of the one before, so their order
		// decides the result. Null text throws NullReferenceException.
		text = text.Replace(FilePassRecord.b("", 1), FilePassRecord.b("", 1));
		text = text.Replace(FilePassRecord.b("", 1), FilePassRecord.b("", 1));
		text = text.Replace(FilePassRecord.b("", 1), FilePassRecord.b("", 1));
		text = text.Replace(FilePassRecord.b("", 1), FilePassRecord.b("", 1));
		text = text.Replace(FilePassRecord.b("", 1), FilePassRecord.b("", 1));
		return text;
	}

	public static void MoveToContent(XmlReader reader)
	{
		// Returns the reader from an attribute to its owning element before the Read below
		// advances it.
		if (reader.NodeType == XmlNodeType.Attribute)
		{
			reader.MoveToElement();
		}
		reader.Read();
		if (reader.NodeType == XmlNodeType.Element)
		{
			return;
		}
		// Only Whitespace nodes are skipped, so the reader can stop on a comment, text or end tag.
		while (reader.NodeType == XmlNodeType.Whitespace)
		{
			reader.Read();
		}
	}

	public static void CopyFill(XlsFill fill, CellFormat5 format)
	{
		// The gradient branch installs a new gradient shape fill on the format and copies style
		// and variant into it. The fill's pattern colour becomes the gradient's back colour and
		// OColor its fore colour.
		if (fill.FillType == ShapeFillType.Gradient)
		{
			format.__n5feceb66ffc86f38d952786c(new XlsShapeFill((ParentContainer)format.AppImplementation, format, ShapeFillType.Gradient));
			IGradient gradient = format.eli();
			gradient.GradientStyle = fill.GradientStyle;
			gradient.GradientVariant = fill.GradientVariant;
			gradient.BackColorObject.xe(fill.PatternColorObject, bool_2: true);
			gradient.ForeColorObject.xe(fill.OColor, bool_2: true);
			format.elk().ezn(4000);
		}
		else
		{
			// Any other fill type copies OColor and the pattern colour into the format's two
			// colour objects, then applies the fill's pattern.
			format.eld(true);
			format.elg().xe(fill.OColor, bool_2: true);
			format.elf().xe(fill.PatternColorObject, bool_2: true);
			format.__n5feceb66ffc86f38d952786c(fill.Pattern);
		}
	}

	private delegate SheetProtectionType ProtectionFlagReader(XmlReader reader, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType protection);
}
