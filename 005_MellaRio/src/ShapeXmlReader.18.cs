/*
 * Turns attributes of XML elements read with an XmlReader into cell format settings and relation
 * entries, and walks the sheet list of a workbook part. ReadFillAndBorderIndices resolves font,
 * fill and border ids against lists built earlier and hands the chosen borders to WriteBorders.
 * WriteBorders uses IsBorderChanged to decide whether an edge must be copied. ReadCellFlags sets
 * the include flags of a format, and ReadRelations adds one entry per call to a relations
 * collection. ReadSheetContent clears the workbook's objects, worksheets and charts, then passes
 * every accepted child element to ReadWorksheet.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlReader
{
	#region Methods

	#region Private

	/// <summary>
	/// Reads the apply flags of a cell format.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="format">The cell format.</param>
	/// <param name="defaultValue">The value used for flags that are not present.</param>
	private void ReadCellFlags(XmlReader reader, CellFormat4 format, bool? defaultValue)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 8));
		if (format == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 8));

		// The record is fetched once: flags whose attribute is missing are written to it directly,
		// while flags whose attribute is present go through the format's own setters.
		CellFormat3 record = format.GetFormatRecord();
		if (defaultValue != null)
			defaultValue = true;

		// All six attributes follow one pattern. When present, the attribute is parsed by
		// XmlConvert.ToBoolean, which accepts "true", "false", "1" or "0" and throws
		// FormatException otherwise. When absent and defaultValue is not null, the matching record
		// flag is set from defaultValue. When defaultValue is null, missing attributes leave the
		// flags untouched.
		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 8)))
			format.SetIncludeAlignment(XmlConvert.ToBoolean(reader.Value));
		else if (defaultValue != null)
			record.SetAlignmentFlag(defaultValue.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 8)))
			format.SetIncludeBorder(XmlConvert.ToBoolean(reader.Value));
		else if (defaultValue != null)
			record.SetBorderFlag(defaultValue.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 8)))
			format.SetIncludeFont(XmlConvert.ToBoolean(reader.Value));
		else if (defaultValue != null)
			record.SetFontFlag(defaultValue.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 8)))
			format.SetIncludeFill(XmlConvert.ToBoolean(reader.Value));
		else if (defaultValue != null)
			record.SetFillFlag(defaultValue.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 8)))
			format.SetIncludeNumberFormat(XmlConvert.ToBoolean(reader.Value));
		else if (defaultValue != null)
			record.SetNumberFormatFlag(defaultValue.Value);

		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 8)))
			format.SetIncludeProtection(XmlConvert.ToBoolean(reader.Value));
		else if (defaultValue != null)
			record.SetProtectionFlag(defaultValue.Value);
	}

	/// <summary>
	/// Reads the font, fill and border indices of a cell format.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="format">The cell format.</param>
	/// <param name="fontIndexes">The font indexes.</param>
	/// <param name="fills">The fills.</param>
	/// <param name="borders">The borders.</param>
	private void ReadFillAndBorderIndices(XmlReader reader, CellFormat4 format, List<int> fontIndexes, List<XlsFill> fills, List<XlsBordersCollection> borders)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 14));
		if (format == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 14));
		if (fontIndexes == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 14));
		if (fills == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 14));
		if (borders == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 14));

		// MoveToAttribute leaves the reader where it is when an attribute is missing, so each of
		// the three ids below is optional and handled independently.
		CellFormat3 record = format.GetFormatRecord();

		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 14)))
		{
			int fontId = XmlConvert.ToInt32(reader.Value);
			// The raw id is a position in fontIndexes, and the stored index is the entry found
			// there. For example, id 2 with fontIndexes [0, 1, 5] stores 5. An id outside the list
			// throws ArgumentOutOfRangeException.
			record.SetFontIndex((ushort)fontIndexes[fontId]);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 14)))
		{
			int fillId = XmlConvert.ToInt32(reader.Value);
			XlsFill fill = fills[fillId];
			// The fill is looked up by position in fills, and the object found there is passed to
			// ApplyFill.
			ApplyFill(fill, format);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 14)))
		{
			int borderId = XmlConvert.ToInt32(reader.Value);
			// An id equal to the count is clamped to the last border, so with three borders, id 3
			// reads borders[2]. Larger ids still throw, and so does any id when the list is empty,
			// since Count - 1 is then -1.
			if (borderId == borders.Count)
				borderId = borders.Count - 1;
			XlsBordersCollection border = borders[borderId];
			WriteBorders(border, format);
		}
	}

	/// <summary>
	/// Copies the borders into the cell format.
	/// </summary>
	/// <param name="borders">The borders.</param>
	/// <param name="format">The cell format.</param>
	private void WriteBorders(XlsBordersCollection borders, CellFormat4 format)
	{
		if (borders == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 4));
		if (format == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 4));

		// An edge is copied only when the format is new or its stored color or line style differs
		// from the border. Copying also marks the format as including borders.
		IBorder border = borders[BordersLineType.EdgeLeft];
		if (border != null)
		{
			if (format.IsNewFormat() || IsBorderChanged(border, format.GetLeftBorderColor(), format.GetLeftBorderLineStyle()))
			{
				format.SetIncludeBorder(true);
				format.GetLeftBorderColor().CopyFrom(border.OColor, true);
				format.SetLeftBorderLineStyle(border.LineStyle);
			}
		}

		border = borders[BordersLineType.EdgeRight];
		if (border != null)
		{
			if (format.IsNewFormat() || IsBorderChanged(border, format.GetRightBorderColor(), format.GetRightBorderLineStyle()))
			{
				format.SetIncludeBorder(true);
				format.GetRightBorderColor().CopyFrom(border.OColor, true);
				format.SetRightBorderLineStyle(border.LineStyle);
			}
		}

		border = borders[BordersLineType.EdgeTop];
		if (border != null)
		{
			if (format.IsNewFormat() || IsBorderChanged(border, format.GetTopBorderColor(), format.GetTopBorderLineStyle()))
			{
				format.SetIncludeBorder(true);
				format.GetTopBorderColor().CopyFrom(border.OColor, true);
				format.SetTopBorderLineStyle(border.LineStyle);
			}
		}

		border = borders[BordersLineType.EdgeBottom];
		if (border != null)
		{
			if (format.IsNewFormat() || IsBorderChanged(border, format.GetBottomBorderColor(), format.GetBottomBorderLineStyle()))
			{
				format.SetIncludeBorder(true);
				format.GetBottomBorderColor().CopyFrom(border.OColor, true);
				format.SetBottomBorderLineStyle(border.LineStyle);
			}
		}

		border = borders[BordersLineType.DiagonalDown];
		if (border != null)
		{
			// Both diagonals share one color slot. When both have changed, the up diagonal runs
			// later, so its color is the one kept.
			if (format.IsNewFormat() || IsBorderChanged(border, format.GetDiagonalBorderColor(), format.GetDiagonalDownLineStyle()))
			{
				format.SetIncludeBorder(true);
				format.GetDiagonalBorderColor().CopyFrom(border.OColor, true);
				format.SetDiagonalDownLineStyle(border.LineStyle);
			}
			// The show flag is set whenever this border exists, even when its color and style
			// match and nothing else was copied.
			format.SetShowDiagonalDown(border.ShowDiagonalLine);
		}

		border = borders[BordersLineType.DiagonalUp];
		if (border != null)
		{
			if (format.IsNewFormat() || IsBorderChanged(border, format.GetDiagonalBorderColor(), format.GetDiagonalUpLineStyle()))
			{
				format.SetIncludeBorder(true);
				format.GetDiagonalBorderColor().CopyFrom(border.OColor, true);
				format.SetDiagonalUpLineStyle(border.LineStyle);
			}
			format.SetShowDiagonalUp(border.ShowDiagonalLine);
		}
	}

	/// <summary>
	/// Determines whether the border differs from the given color and line style.
	/// </summary>
	/// <param name="border">The border.</param>
	/// <param name="color">The color.</param>
	/// <param name="lineStyle">The line style.</param>
	private static bool IsBorderChanged(IBorder border, OColor color, LineStyleType lineStyle)
	{
		OColor borderColor = border.OColor;
		// Color type is checked before value, so equal raw values of different color types still
		// count as a change. If both match, the result depends only on the line style.
		if (borderColor.ColorType != color.ColorType)
			return true;
		if (borderColor.Value != color.Value)
			return true;
		return border.LineStyle != lineStyle;
	}

	/// <summary>
	/// Reads a relation entry.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="relations">The relations collection.</param>
	private static void ReadRelations(XmlReader reader, RelationsCollection relations)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 1));
		if (relations == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 1));

		// Any attribute that is missing leaves its variable at this initial value: null for id,
		// type or target, and false for isExternal.
		string id = null;
		string type = null;
		string target = null;
		bool isExternal = false;
		string targetReplacement = RecordTableEnumerator.DecodeString("", 1);

		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 1)))
			id = reader.Value;
		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 1)))
			type = reader.Value;
		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 1)))
		{
			target = reader.Value;
			// The target is lowercased before the search. Any target containing the text is
			// replaced by that text alone.
			if (target.ToLower().Contains(targetReplacement))
				target = targetReplacement;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 1)))
			isExternal = reader.Value == RecordTableEnumerator.DecodeString("", 1);

		RelationEntry entry = new RelationEntry(target, type, isExternal);
		relations[id] = entry;
	}

	/// <summary>
	/// Reads the sheets of the workbook.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="relations">The relations collection.</param>
	/// <param name="chartData">The chart data records.</param>
	/// <param name="path">The part path.</param>
	private void ReadSheetContent(XmlReader reader, RelationsCollection relations, ChartDataRecords chartData, string path)
	{
		if (reader == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("B7FF0AEF", 0));
		if (relations == null)
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 0));
		// The reader must be positioned on the list element itself; otherwise an XmlException
		// naming the element is thrown.
		if (reader.LocalName != RecordTableEnumerator.DecodeString("D4B753B20BB68180", 0))
			throw new XmlException(RecordTableEnumerator.DecodeString("0A458B846F1E", 0) + reader.Name);

		// Clearing happens before any child is read, so existing objects, worksheets and charts
		// are dropped even if a later child throws.
		workbook.Objects.Clear();
		workbook.InnerWorksheets.Clear();
		workbook.InnerCharts.Clear();

		// Steps into the list's content. The loop stops at the first end element it reaches, which
		// is the list's closing tag when all children were fully consumed.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				// Only one element name is accepted as a child. Any other element stops the read
				// with an XmlException.
				if (reader.LocalName != RecordTableEnumerator.DecodeString("CE9A9016FFCDA698", 0))
					throw new XmlException(RecordTableEnumerator.DecodeString("0A458B846F1E", 0) + reader.Name);

				// In this branch the reader advances only through ReadWorksheet, so the loop
				// relies on it moving past the element it reads.
				ReadWorksheet(reader, relations, chartData, path);
			}
			else
			{
				// Whitespace, comments and other non-element nodes are skipped one node at a time.
				// If an end element with the given name comes right after, it is stepped over too.
				reader.Read();
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == RecordTableEnumerator.DecodeString("", 0))
					reader.Read();
			}
		}
		// Moves past the closing tag so the caller continues with the following node.
		reader.Read();
	}
	#endregion
	#endregion
}
