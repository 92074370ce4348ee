internal partial class ShapeXmlReader
{
	private int ReadRowElement(System.Xml.XmlReader reader, MellaRio.Core.IInternalWorksheet sheet, System.Collections.Generic.List<int> styleIndexes, string cellTagName, int rowIndex)
	{
		// The reader, the sheet and the element the reader sits on are checked first, so a null
		// argument throws ArgumentNullException and an element with an unexpected local name
		// throws XmlException before any row state is touched.
		if (reader == null)
		{
			throw new System.ArgumentNullException("xmlReader");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
		}
		// Style and height start from the workbook's default style index and the sheet's default
		// row height; they are only replaced when the matching attributes are present, and both
		// are written to the row format after all attributes are read.
		int row = 0;
		int styleIndex = workbook.DefaultXFIndex;
		int height = sheet.DefaultPrintRowHeight;
		bool flag = false;
		// An explicit row number wins and also becomes the returned rowIndex; a value of 0 is
		// treated as 1, and without the attribute the caller's rowIndex is used and returned
		// unchanged.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2F2A2E2D", 10)))
		{
			row = System.Xml.XmlConvert.ToInt32(reader.Value);
			if (row == 0)
			{
				row = 1;
			}
			rowIndex = row;
		}
		else
		{
			row = rowIndex;
		}
		// The row format is fetched with a zero-based index, so row 1 in the XML maps to index 0.
		RowFormat rowFormat = RowHelper.mqn(sheet, row - 1, true);
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("29353629345C4A403E3C0D13040B0802151A1D1B1A0A07000F05", 10)))
		{
			rowFormat.mue(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		// This boolean is held in a local and applied only after the row's cells have been read.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2830302C29070B302827280E180D0F0C0205", 10)))
		{
			flag = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("303436322424181E1E", 10)))
		{
			rowFormat.mts(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("303436322428181613130D050A0B", 10)))
		{
			rowFormat.__n5feceb66ffc86f38d952786c(System.Xml.XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2F2F2F333929212D3C220D0903030212000001070B05", 10)))
		{
			// The height is capped at 409.5 and then scaled by 20 and truncated to an integer, so
			// 15.75 gives 315 and any larger value such as 500 gives 8190, which still fits the
			// ushort cast below.
			double rowHeight = System.Xml.XmlConvert.ToDouble(reader.Value);
			if (rowHeight > 409.5)
			{
				rowHeight = 409.5;
			}
			height = (int)(rowHeight * 20.0);
			rowFormat.__nef2d127de37b942baad06145(true);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2A2C282A282C7929283C2C0E0302", 10)))
		{
			// The attribute is an index into styleIndexes; a value at or above the list's count is
			// ignored and the workbook default stays.
			if (styleIndexes.Count > System.Xml.XmlConvert.ToInt32(reader.Value))
			{
				styleIndex = styleIndexes[System.Xml.XmlConvert.ToInt32(reader.Value)];
			}
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2F2F2F333928232F3C220D0903030212000001070B050011011A090F", 10)))
		{
			rowFormat.mty(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("292E3A2A130001", 10)))
		{
			rowFormat.muh(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2A2F2830292F41372C140801", 10)))
		{
			rowFormat.mub(System.Xml.XmlConvert.ToBoolean(reader.Value));
		}
		rowFormat.__n6b86b273ff34fce19d6b804e((ushort)styleIndex);
		rowFormat.mtx((ushort)height);
		// FirstRow below zero means no row has been recorded yet; otherwise the bounds only widen,
		// so with FirstRow 5 and LastRow 8, reading row 3 sets FirstRow to 3 and leaves LastRow at
		// 8.
		if (sheet.FirstRow < 0 || sheet.FirstRow > row)
		{
			sheet.FirstRow = row;
		}
		if (sheet.LastRow < row)
		{
			sheet.LastRow = row;
		}
		// MoveToAttribute left the reader on an attribute node, and IsEmptyElement and Read need
		// the element node again.
		reader.MoveToElement();
		// Each cell returns the column it actually used and the loop adds one, so a cell without
		// its own reference lands right after the previous one; a cell at column 4 makes the next
		// unreferenced cell column 5.
		int column = 1;
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (reader.LocalName == cellTagName)
				{
					column = this.ReadCellElement(reader, sheet, styleIndexes, row, column);
					column++;
				}
				// Skip runs for every child, cell or not, moving past its subtree so the loop ends
				// on the row's end element.
				reader.Skip();
			}
		}
		rowFormat.mug(flag);
		return rowIndex;
	}

	private int ReadCellElement(System.Xml.XmlReader reader, MellaRio.Core.IInternalWorksheet sheet, System.Collections.Generic.List<int> styleIndexes, int row, int column)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("xmlReader");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		// hasValue records whether any recognised child stored something; if none did, the cell
		// still gets a record after the loop.
		bool hasValue = false;
		int cellRow = row;
		int cellColumn = column;
		int xfIndex = workbook.DefaultXFIndex;
		CellType3.CellType cellType = CellType3.CellType.n;
		MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection cellRecords = sheet.CellRecords;
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("20282E2C2829134D1402100223130335140A1400", 0)))
		{
			// When the reference attribute is present, the out parameters replace the row and
			// column passed in by the caller.
			CellRangeParser.ix(reader.Value, out cellRow, out cellColumn);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("28283232390D0F0D1100", 0)) && styleIndexes.Count > System.Xml.XmlConvert.ToInt32(reader.Value))
		{
			xfIndex = styleIndexes[System.Xml.XmlConvert.ToInt32(reader.Value)];
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2A2C282F292871402A081400", 0)))
		{
			cellType = ParseCellType(reader.Value);
		}
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("28283232390D0F0D1100", 0))
				{
					string text = string.Empty;
					// The child is read into a string-table index plus optional text; the cell is
					// set to that index before the index is passed to RemoveDecrease, and any
					// returned text is also stored against the cell's name on the active
					// worksheet.
					int value = this.ReadNamedSharedString(reader, out text);
					MellaRio.Core.Spreadsheet.SSTDictionary innerSST = workbook.InnerSST;
					cellRecords.SetSingleStringValue(cellRow, cellColumn, xfIndex, value);
					if (text != null)
					{
						string name = CellRangeParser.iv(cellColumn, cellRow);
						this.get_ActiveWorksheet().InlineStrings.Add(name, text);
						workbook.HasInlineStrings = true;
					}
					innerSST.RemoveDecrease(value);
					hasValue = true;
				}
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2C2C2733", 0))
				{
					this.ReadFormulaCell(reader, sheet, cellRow, cellColumn, xfIndex);
					hasValue = true;
				}
				if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2A2222090204010A2208", 0))
				{
					// IsEmptyElement must be captured before Read, because after Read the reader
					// sits on the text node; for an empty element reader.Value is the element's
					// empty value.
					bool isEmpty = reader.IsEmptyElement;
					if (!isEmpty)
					{
						reader.Read();
					}
					// When this check is true for the cell, the text goes to SetFormulaValue
					// instead of being stored as a plain value of the parsed cell type.
					if (!RowHelper.mqn(sheet, cellRow, cellColumn))
					{
						this.SetCellValue(cellType, reader.Value, cellRecords, cellRow, cellColumn, xfIndex);
					}
					else
					{
						this.SetFormulaValue(sheet, cellType, reader.Value, cellRow, cellColumn);
					}
					hasValue = true;
					// After reading an element with no text the reader is already on its end
					// element and one Skip moves past it; otherwise one Skip leaves the text node
					// and a second leaves the element.
					if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2A2222090204010A2208", 0) && reader.NodeType == System.Xml.XmlNodeType.EndElement)
					{
						reader.Skip();
					}
					else
					{
						if (!isEmpty)
						{
							reader.Skip();
						}
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}
		if (!hasValue)
		{
			// A cell with no stored value becomes a numeric cell with a fixed value on an extern
			// worksheet, and a blank record carrying the style on any other sheet.
			if (cellRecords.sheet is MellaRio.Core.Spreadsheet.XlsExternWorksheet)
			{
				this.SetCellValue(CellType3.CellType.n, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("2F3C131E003E032E5A50", 0), cellRecords, cellRow, cellColumn, xfIndex);
			}
			else
			{
				cellRecords.SetBlank(cellRow, cellColumn, xfIndex);
			}
		}
		return cellColumn;
	}

	/// <summary>
	/// Maps the cell-type attribute text to a CellType through a six-entry table that is built on
	/// the first call and cached in a static field; null or unrecognised text throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private static CellType3.CellType ParseCellType(string typeName)
	{
		string text = typeName;
		if (text != null)
		{
			if (ElementIndexTable.baxb == null)
			{
				System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(6);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 0);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 1);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 2);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 3);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 4);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 5);
				ElementIndexTable.baxb = table;
			}
			if (ElementIndexTable.baxb.TryGetValue(text, out var value))
			{
				switch (value)
				{
				case 0:
					return CellType3.CellType.b;
				case 1:
					return CellType3.CellType.e;
				case 2:
					return CellType3.CellType.inlineStr;
				case 3:
					return CellType3.CellType.n;
				case 4:
					return CellType3.CellType.s;
				case 5:
					return CellType3.CellType.str;
				}
			}
		}
		throw new System.ArgumentOutOfRangeException();
	}

	private void ReadFormulaCell(System.Xml.XmlReader reader, MellaRio.Core.IInternalWorksheet sheet, int row, int column, int xfIndex)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("xmlReader");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("21252D2436212C2B280E2B3818201C1931", 14));
		}
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
		{
			throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("362A0E0C233F1A172B22352D2A0E2A2F", 14));
		}
		string reference = null;
		string text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
		uint sharedIndex = 0u;
		MellaRio.XLSXFormulaType formulaType = MellaRio.XLSXFormulaType.normal;
		MellaRio.Core.Spreadsheet.Collections.XlsCellRecordCollection xlsCellRecords = sheet.CellRecords;
		bool flag = false;
		// Enum.Parse is case-sensitive and throws ArgumentException for a name that isn't an
		// XLSXFormulaType member; without the attribute the formula stays normal.
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("362A0E0C233F1A172B22", 14)))
		{
			formulaType = (MellaRio.XLSXFormulaType)System.Enum.Parse(typeof(MellaRio.XLSXFormulaType), reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("21252D24", 14)))
		{
			sharedIndex = System.Xml.XmlConvert.ToUInt32(reader.Value);
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
		{
			reference = reader.Value;
		}
		if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("352F3C2C383965453F2821070C0A02090B", 14)))
		{
			flag = System.Xml.XmlConvert.ToBoolean(reader.Value);
		}
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			// Only the first child node's value is appended to the formula text; when its first
			// two characters match a fixed prefix, just the first character is removed.
			reader.Read();
			if (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				text += reader.Value;
				if (text.Length > 1 && text.Substring(0, 2) == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("9C", 14))
				{
					text = text.Substring(1, text.Length - 1);
				}
			}
		}
		// Array formulas are applied over the reference range, shared formulas go to
		// ApplyCellFormula with the shared index and reference, and data-table formulas are read
		// but nothing is stored for them.
		switch (formulaType)
		{
		case MellaRio.XLSXFormulaType.array:
			this.ApplyRangeFormula(sheet as MellaRio.Core.Spreadsheet.XlsWorksheet, text, reference, xfIndex);
			break;
		case MellaRio.XLSXFormulaType.dataTable:
			break;
		case MellaRio.XLSXFormulaType.normal:
			text = MellaRio.Core.Spreadsheet.UtilityMethods.bqz(text);
			if (text.Length > 0)
			{
				// The record takes zero-based coordinates while the collection call uses the
				// one-based ones, so a formula at row 3, column 2 is stored with 2 and 1 inside
				// the record; an empty formula text creates no record.
				FormulaRecord record = (FormulaRecord)RecordFactory.mvl(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Formula);
				record.umh(formulaUtil.cjk(text, sheet, null));
				record.__n4e07408562bedb8b60ce05c1(row - 1);
				record.__n4b227777d4dd1fc61c6f884f(column - 1);
				record.__n6b86b273ff34fce19d6b804e((ushort)xfIndex);
				record.umm(flag);
				xlsCellRecords.eiq(row, column, record);
			}
			break;
		case MellaRio.XLSXFormulaType.shared:
			this.ApplyCellFormula(sheet as MellaRio.Core.Spreadsheet.XlsWorksheet, text, reference, sharedIndex, row, column, xfIndex, flag);
			break;
		}
		// The reader is advanced with Skip unless its current local name matches this name.
		if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
		{
			reader.Skip();
		}
	}
}
