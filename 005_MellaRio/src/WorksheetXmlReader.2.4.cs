internal partial class WorksheetXmlReader : MellaRio.Core.Spreadsheet.XlsObject
{
	/// <summary>
	/// Reads one row element and returns the last row number it covers, so the caller can number
	/// the next row. Row numbers here are one-based; each is reduced by one before row records are
	/// looked up. Height, style and hidden flag are applied to every row in the span, and child
	/// cell elements are then read for the first row only.
	/// </summary>
	private int ReadRows(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int row)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		bool autoFit = false;
		int span = 0;
		// Sheet and workbook defaults apply whenever the matching attribute is absent.
		double height = sheet.DefaultRowHeight;
		int xfIndex = sheet.ParentWorkbook.DefaultXFIndex;
		int column = 0;
		// An explicit integer attribute sets the row; without it the row follows the previous one,
		// so a caller passing 4 gets row 5.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			row = System.Xml.XmlConvert.ToInt32(reader.Value);
		}
		else
		{
			row++;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			height = System.Xml.XmlConvert.ToDouble(reader.Value);
		}
		bool hidden;
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			hidden = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		else
		{
			hidden = false;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			// The attribute value is used as a key into nameIndexes to get the format index.
			xfIndex = nameIndexes[reader.Value];
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			autoFit = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
		{
			span = System.Xml.XmlConvert.ToInt32(reader.Value);
		}
		// The span counts extra rows after the first: row 3 with span 2 applies the same settings
		// to rows 3, 4 and 5.
		int lastRow = row + span;
		for (int i = row; i <= lastRow; i++)
		{
			CellRecordList rowRecord = WorksheetRangeUtil.GetCellRecords((MellaRio.Core.IInternalWorksheet)sheet, i - 1, true);
			// The cap keeps the scaled value within ushort: 409.5 × 20 = 8190.
			height = System.Math.Min(height, 409.5);
			rowRecord.nnl((ushort)(height * 20d));
			rowRecord.nng(true);
			rowRecord.__n6b86b273ff34fce19d6b804e((ushort)xfIndex);
			rowRecord.nnm(hidden);
			// A negative FirstRow is treated as unset, so the first row read always initialises
			// it; after that both bounds only widen to include i.
			if (sheet.FirstRow < 0 || sheet.FirstRow > i)
			{
				sheet.FirstRow = i;
			}
			if (sheet.LastRow < i)
			{
				sheet.LastRow = i;
			}
		}
		// The reader is moved from the attributes back to the element so that IsEmptyElement and
		// Read act on the row element itself.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			return row + span;
		}
		reader.Read();
		// Child nodes are visited until the row's end tag; only matching cell elements are parsed,
		// and every child is then skipped. The column value carries from one cell to the next, so
		// a cell without an explicit index lands after the previous one.
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				column = ReadCells(reader, sheet, row, column);
			}
			reader.Skip();
		}
		// Auto-fit runs only when the height was left at the sheet default.
		if (autoFit && height == sheet.DefaultRowHeight)
		{
			sheet.AutoFitRow(row);
		}
		return row + span;
	}

	/// <summary>
	/// Reads one column element, builds a column info record for every column in its span, and
	/// returns the last column covered. Records are stored in ColumnInformation under the one-based
	/// column while holding zero-based first and last indexes.
	/// </summary>
	private int ReadColumns(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int column)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		// Widths are kept multiplied by 256 throughout, matching the value stored in the record.
		double width = sheet.DefaultColumnWidth * 256d;
		bool hidden = false;
		bool autoFit = false;
		int span = 0;
		int xfIndex = sheet.ParentWorkbook.DefaultXFIndex;
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
		{
			column = System.Xml.XmlConvert.ToInt32(reader.Value);
		}
		else
		{
			column++;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
		{
			// A width attribute is converted from points to pixels, truncated to whole pixels,
			// then turned into column width units and scaled by 256.
			width = System.Xml.XmlConvert.ToDouble(reader.Value);
			width = ReservedHandle.__n5feceb66ffc86f38d952786c((float)width, MellaRio.MeasureUnits.Point, MellaRio.MeasureUnits.Pixel);
			width = sheet.PixelsToColumnWidth((int)width) * 256d;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
		{
			autoFit = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
		{
			hidden = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
		{
			xfIndex = nameIndexes[reader.Value];
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
		{
			span = System.Xml.XmlConvert.ToInt32(reader.Value);
		}
		int lastColumn = column + span;
		for (int i = column; i <= lastColumn; i++)
		{
			ColumnInfoRecord columnInfo = (ColumnInfoRecord)RecordFactory.npe(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.ColumnInfo);
			columnInfo.zlw((ushort)(i - 1));
			columnInfo.zly((ushort)(i - 1));
			columnInfo.__n4e07408562bedb8b60ce05c1(hidden);
			columnInfo.__n6b86b273ff34fce19d6b804e((ushort)xfIndex);
			// The cast to ushort drops any fractional part of the scaled width.
			columnInfo.zma((ushort)width);
			sheet.ColumnInformation[i] = columnInfo;
		}
		// Auto-fit runs only when the width stayed at the sheet default.
		if (autoFit && width == sheet.DefaultColumnWidth * 256d)
		{
			sheet.AutoFitColumn(column);
		}
		reader.MoveToElement();
		return column + span;
	}

	/// <summary>
	/// Reads one cell element: its column, format, range, formula, properties and child data or
	/// comment, then writes the cell. It returns the column plus the count from ReadCellRange, so
	/// the next cell without an index follows that range.
	/// </summary>
	private int ReadCells(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, int row, int column)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
		{
			column = System.Xml.XmlConvert.ToInt32(reader.Value);
		}
		else
		{
			column++;
		}
		// The workbook default format is the starting point; an explicit style attribute replaces
		// it through GetXfIndex.
		int xfIndex = sheet.ParentWorkbook.DefaultXFIndex;
		MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cells = sheet.CellRecords;
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
		{
			xfIndex = GetXfIndex(sheet, reader.Value);
		}
		else
		{
			// Without a style attribute the row's default format wins if it differs from the
			// workbook default; otherwise the column's format is used when the column has a
			// record, and the workbook default remains when neither applies.
			ColumnInfoRecord columnInfo = sheet.ColumnInformation[column];
			int rowXfIndex = ((object)sheet.GetDefaultRowStyle(row) as MellaRio.Core.Spreadsheet.AddtionalFormatWrapper).ExtendedFormatIndex;
			if (rowXfIndex != xfIndex)
			{
				xfIndex = ((object)sheet.GetDefaultRowStyle(row) as MellaRio.Core.Spreadsheet.AddtionalFormatWrapper).ExtendedFormatIndex;
			}
			else if (columnInfo != null)
			{
				xfIndex = columnInfo.__n4e07408562bedb8b60ce05c1();
			}
		}
		// ReadCellRange receives zero-based coordinates, while the rest of this method keeps
		// one-based ones.
		int count = ReadCellRange(reader, sheet, row - 1, column - 1, xfIndex);
		string formula;
		// The reader is still positioned on attributes here, so the formula attribute can be
		// looked up after the range call.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)))
		{
			formula = reader.Value;
		}
		else
		{
			formula = null;
		}
		ReadCellProperties(reader, sheet, row, column);
		reader.MoveToElement();
		// Number is the type assumed when no data child supplies one.
		MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType cellType = MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType.Number;
		CellOptions options = null;
		string value = null;
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					// A data child sets the value, its type and the font options used for rich
					// text.
					value = ReadCellValue(reader, cells, xfIndex, out cellType, out options);
				}
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					// A comment child creates a comment at this cell and fills it using the cell's
					// format index.
					MellaRio.Core.Spreadsheet.Shapes.XlsComment comment = (MellaRio.Core.Spreadsheet.Shapes.XlsComment)sheet.InnerComments.AddComment(row, column);
					ReadComment(reader, comment, xfIndex);
				}
				reader.Skip();
			}
		}
		// A formula takes precedence over a plain value; with neither, a blank cell is still
		// written so the format is kept.
		if (formula != null)
		{
			StoreCell(sheet, row, column, formula, xfIndex, value, cellType);
		}
		else if (value != null)
		{
			SetCellValue(cellType, value, cells, row, column, xfIndex, options);
		}
		else
		{
			cells.SetBlank(row, column, xfIndex);
		}
		return column + count;
	}

	/// <summary>
	/// Reads a data element and returns its text, or null when the element is empty, in which case
	/// the caller writes a blank cell unless a formula is present. The font index of the cell's
	/// extended format seeds the options passed to ReadRichText.
	/// </summary>
	private string ReadCellValue(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cells, int xfIndex, out MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType cellType, out CellOptions options)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		string text = null;
		int fontIndex = workbook.InnerExtFormats.leu(xfIndex).kxx();
		options = new CellOptions(fontIndex);
		// The type attribute is required; its absence raises XmlReadException.
		if (!reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9)))
		{
			throw new XmlReadException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		string typeName = reader.Value;
		// Enum.Parse matches the type name ignoring case and throws ArgumentException for a name
		// that is not an enum member.
		cellType = (MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType)System.Enum.Parse(typeof(MellaRio.Core.Spreadsheet.XmlSerialization.XmlSerializationCellType), typeName, true);
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			text = ReadRichText(reader, xfIndex, options);
		}
		return text;
	}
}
