/*
 * Writes parts of a worksheet as XML through a caller-supplied XmlWriter: border sets and their
 * lines, auto-filter ranges with their conditions, and the cells of one row. Each writer opens an
 * element, adds attributes, calls a narrower helper for child content and closes the element
 * before returning, so the caller's element nesting is left as it found it. Row writing visits
 * every column between the sheet's first and last column, combining cell records, merged regions,
 * hyperlinks, format indexes and comments for each position. It also turns indentation off for
 * each cell element and restores it afterwards.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter : BaseXmlWriter
{
	/// <summary>
	/// Throws when the writer or the border set is null; otherwise writes one wrapper element
	/// holding a child for each listed line type that has a border.
	/// </summary>
	private void WriteBorders(XmlWriter writer, IBorders borders)
	{
		BordersLineType[] lineTypes;
		int index;
		int count;
		BordersLineType bordersLineType;
		IBorder border;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("굅郇鹉孋緍糏箑蹓聕傗叙鑛ƚ兜醞悠繢卤愶梨妊ꍮ딠ꅢ錤", 18));
		}
		if (borders != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeString("굅郇鹉孋緍糏箑蹓聕傗叙鑛Ɯ兠醢悦繤夤愦梂妄", 18), RecordTableEnumerator.DecodeString("굅郇鹉孋緍糏箑蹓聕傗叙鑛Ɯ兠醢悦繤夤愦梂妄", 18), (string)null);
			// Line types are visited in this fixed order, so child elements always come out in
			// this order whatever order the collection holds them in.
			BordersLineType[] obj = new BordersLineType[6]
			{
				BordersLineType.DiagonalDown,
				BordersLineType.DiagonalUp,
				BordersLineType.EdgeBottom,
				BordersLineType.EdgeLeft,
				BordersLineType.EdgeRight,
				BordersLineType.EdgeTop
			};
			lineTypes = obj;
			index = 0;
			count = lineTypes.Length;
			while (index < count)
			{
				bordersLineType = lineTypes[index];
				border = borders[bordersLineType];
				if (border != null)
				{
					// The enum value is passed as an integer because WriteBorderLine uses it both
					// to index BorderElementNames and to pick out indexes 5 and 6.
					int borderIndex = (int)bordersLineType;
					this.WriteBorderLine(writer, border, borderIndex);
				}
				index++;
			}
			writer.WriteEndElement();
			return;
		}
		throw new ArgumentNullException(RecordTableEnumerator.DecodeString("굅郇鹉孋緍糏箑蹓聕傗叙鑛Ɯ兠醢悦繤夤愦梂妄", 18));
	}

	private void WriteBorderLine(XmlWriter writer, IBorder border, int borderIndex)
	{
		string text;
		int num;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("榼孰沰慲", 11));
		}
		if (border == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("榼孰沰慲", 11));
		}
		// Indexes 5 and 6 produce an element only when ShowDiagonalLine is set; every other index
		// is written unconditionally.
		if ((borderIndex != 5 && borderIndex != 6) || border.ShowDiagonalLine)
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeString("榼孰沰慲", 11), RecordTableEnumerator.DecodeString("榼孰沰慲", 11), (string)null);
			string text2 = BorderElementNames[borderIndex];
			writer.WriteAttributeString(RecordTableEnumerator.DecodeString("榼孰沰慲", 11), RecordTableEnumerator.DecodeString("榼孰沰慲", 11), (string)null, text2);
			string text3 = FormatColor(border.Color);
			writer.WriteAttributeString(RecordTableEnumerator.DecodeString("榼孰沰慲", 11), RecordTableEnumerator.DecodeString("榼孰沰慲", 11), (string)null, text3);
			if (border.LineStyle != LineStyleType.None)
			{
				// LineStyleNames is indexed by the enum's integer value. When the name contains
				// the separator, the part after it becomes one attribute and the part before it
				// becomes a second. For example, "A<sep>B" gives "B" first and then "A". Without a
				// separator the whole name is written and the second attribute is skipped.
				text = LineStyleNames[(int)border.LineStyle];
				num = text.IndexOf(RecordTableEnumerator.DecodeString("榼孰沰慲", 11));
				// num + 1 skips one character past the separator's start position.
				string value = ((num != -1) ? text.Substring(num + 1) : text);
				writer.WriteAttributeString(RecordTableEnumerator.DecodeString("榼孰沰慲", 11), RecordTableEnumerator.DecodeString("榼孰沰慲", 11), (string)null, value);
				if (num != -1)
				{
					string weight = text.Substring(0, num);
					writer.WriteAttributeString(RecordTableEnumerator.DecodeString("榼孰沰慲", 11), RecordTableEnumerator.DecodeString("榼孰沰慲", 11), (string)null, weight);
				}
			}
			// A LineStyle of None still produces the element with its position and color, just
			// without style attributes.
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes the filter range's R1C1 address and then only the columns whose IsFiltered flag is
	/// set. An empty or unfiltered collection still produces the outer element.
	/// </summary>
	private void WriteAutoFilters(XmlWriter writer, IAutoFilters autoFilters)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("熠王焥旦썤犩暫愭", 17));
		}
		if (autoFilters != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.DecodeString("熠王焥旦썤犩暫愭", 17), RecordTableEnumerator.DecodeString("熠王焥旦썤犩暫愭", 17), (string)null);
			// The interface is cast to the concrete collection because AddressR1C1 is read from
			// that type; a different implementation would throw InvalidCastException here.
			writer.WriteAttributeString(RecordTableEnumerator.DecodeString("熠王焥旦썤犩暫愭", 17), RecordTableEnumerator.DecodeString("熠王焥旦썤犩暫愭", 17), (string)null, ((XlsAutoFiltersCollection)autoFilters).AddressR1C1);
			int index = 0;
			int count = autoFilters.Count;
			while (index < count)
			{
				if (autoFilters[index].IsFiltered)
				{
					this.WriteAutoFilter(writer, autoFilters[index]);
				}
				index++;
			}
			writer.WriteEndElement();
			return;
		}
		throw new ArgumentNullException(RecordTableEnumerator.DecodeString("熠王焥旦썤犩暫愭", 17));
	}

	/// <summary>
	/// Writes one filtered column. Top-N settings, blank and non-blank flags and up to two
	/// conditions each add their own attributes or children, and all of them are checked
	/// independently.
	/// </summary>
	private void WriteAutoFilter(XmlWriter writer, IAutoFilter autoFilter)
	{
		XlsAutoFilter xlsAutoFilter;
		string topText;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2));
		}
		if (autoFilter == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2));
		}
		writer.WriteStartElement(RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), (string)null);
		xlsAutoFilter = (XlsAutoFilter)autoFilter;
		writer.WriteAttributeString(RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), (string)null, xlsAutoFilter.Index.ToString());
		if (xlsAutoFilter.IsTop10Items)
		{
			// The text is picked by ShowTopItem and gets a suffix when IsTop10Percent is set, so
			// four combinations are possible. The item count is written as a separate attribute.
			topText = (xlsAutoFilter.ShowTopItem ? RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2) : RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2));
			if (xlsAutoFilter.IsTop10Percent)
			{
				topText += RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2);
			}
			writer.WriteAttributeString(RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), (string)null, xlsAutoFilter.Top10Items.ToString());
			writer.WriteAttributeString(RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), (string)null, topText);
		}
		if (xlsAutoFilter.IsBlanks)
		{
			writer.WriteAttributeString(RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), (string)null, RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2));
		}
		if (xlsAutoFilter.IsNonBlanks)
		{
			writer.WriteAttributeString(RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), (string)null, RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2));
		}
		if (xlsAutoFilter.HasFirstCondition)
		{
			// The first condition gets a marker attribute and is written directly inside this
			// column's element.
			writer.WriteAttributeString(RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), (string)null, RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2));
			this.WriteFilterCondition(writer, xlsAutoFilter.FirstCondition);
		}
		if (xlsAutoFilter.HasSecondCondition)
		{
			// The second condition is wrapped in an extra element whose name depends on IsAnd, so
			// the join between the two conditions is carried by that element's name.
			string text = (xlsAutoFilter.IsAnd ? RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2) : RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2));
			writer.WriteStartElement(RecordTableEnumerator.DecodeString("煠爢焨暦썪煬煰犮昰敲更", 2), text, (string)null);
			this.WriteFilterCondition(writer, xlsAutoFilter.SecondCondition);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteFilterCondition(XmlWriter writer, IAutoFilterCondition condition)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("毞涘豐", 3));
		}
		if (condition == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("毞涘豐", 3));
		}
		writer.WriteStartElement(RecordTableEnumerator.DecodeString("毞涘豐", 3), RecordTableEnumerator.DecodeString("毞涘豐", 3), (string)null);
		// OperatorNames is indexed by the operator's integer value; the condition value text comes
		// from FormatFilterCondition.
		string value = OperatorNames[(int)condition.ConditionOperator];
		string value2 = FormatFilterCondition(condition);
		writer.WriteAttributeString(RecordTableEnumerator.DecodeString("毞涘豐", 3), RecordTableEnumerator.DecodeString("毞涘豐", 3), (string)null, value);
		writer.WriteAttributeString(RecordTableEnumerator.DecodeString("毞涘豐", 3), RecordTableEnumerator.DecodeString("毞涘豐", 3), (string)null, value2);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Throws on a null writer or sheet. Cell records use one-based column and row numbers, while
	/// the merge collection takes zero-based rectangles, hence the -1 and +1 shifts between them.
	/// </summary>
	private void WriteRow(XmlWriter writer, XlsWorksheet sheet, int row)
	{
		XlsCellRecordCollection xlsCellRecordCollection;
		XlsHyperLinksCollection hyperlinks;
		MergeCellCollection mergeCellCollection;
		int previousColumn;
		int column;
		int lastColumn;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("甉畋", 4));
		}
		if (sheet != null)
		{
			xlsCellRecordCollection = sheet.CellRecords;
			hyperlinks = (XlsHyperLinksCollection)sheet.HyperLinks;
			mergeCellCollection = sheet.MergeCells;
			previousColumn = 0;
			column = sheet.FirstColumn;
			lastColumn = sheet.LastColumn;
			while (column <= lastColumn)
			{
				long cellIndex = CellKeyFactory.GetCellIndex(column, row);
				// For column 3 in row 2 the probe is Rectangle(2, 1, 0, 0). The region found is
				// shifted back by +1 and turned into a cell index, so isMergeStart is true only
				// when this cell is the region's top-left corner.
				Rectangle mergedRegion = mergeCellCollection.GetMergedRegion(new Rectangle(column - 1, row - 1, 0, 0));
				long mergeStartIndex = CellKeyFactory.GetCellIndex(mergedRegion.X + 1, mergedRegion.Y + 1);
				bool isMergeStart = mergeStartIndex == cellIndex;
				CellStyleSource.CellStyle mergedItem = mergeCellCollection.GetRangeItemFromFirstCell(new Rectangle(column - 1, row - 1, 0, 0));
				// A record inside a merged region counts only at the region's start. Other covered
				// cells are skipped unless they hold a comment.
				bool hasCell = xlsCellRecordCollection.Contains(cellIndex) && (mergedItem == null || isMergeStart);
				bool hasComment = sheet.Comments[row, column] != null;
				if (hasCell || hasComment || isMergeStart)
				{
					writer.WriteStartElement(RecordTableEnumerator.DecodeString("甉畋", 4), (string)null);
					// The column number is written only after a gap. With cells in columns 1, 2
					// and 5, only column 5 gets the attribute, because previousColumn starts at 0.
					if (previousColumn + 1 != column)
					{
						writer.WriteAttributeString(RecordTableEnumerator.DecodeString("甉畋", 4), RecordTableEnumerator.DecodeString("甉畋", 4), (string)null, column.ToString());
					}
					previousColumn = column;
					// DisableIndenting returns the previous state, which WriteIndentedFormat uses
					// after the element closes, so each cell's children are written without
					// indentation.
					bool wasIndented = this.DisableIndenting(writer);
					this.WriteHyperlink(writer, cellIndex, hyperlinks);
					this.WriteCellFormat(writer, cellIndex, isMergeStart, xlsCellRecordCollection, sheet);
					this.WriteMergeCell(writer, row, column, mergeCellCollection, isMergeStart);
					// Blank records still get format and merge attributes but no value child.
					if (hasCell && xlsCellRecordCollection.GetCellRecord(cellIndex).TypeCode != MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Blank)
					{
						this.WriteCell(writer, xlsCellRecordCollection, cellIndex);
					}
					if (hasComment)
					{
						// The comment is passed the workbook fonts and this cell's font.
						this.WriteCommentElement(writer, (IComment)sheet.Comments[row, column], sheet.ParentWorkbook.InnerFonts, xlsCellRecordCollection.GetCellFont(cellIndex));
					}
					writer.WriteEndElement();
					this.WriteIndentedFormat(writer, wasIndented);
				}
				column++;
			}
			return;
		}
		throw new ArgumentNullException(RecordTableEnumerator.DecodeString("甉畋", 4));
	}

	private void WriteMergeCell(XmlWriter writer, int row, int column, MergeCellCollection mergeCells, bool isMergeStart)
	{
		Rectangle range;
		if (isMergeStart)
		{
			// A zero-size rectangle at the cell's zero-based position looks up the merged range
			// whose extent attributes are written; non-start cells write nothing.
			range = Rectangle.FromLTRB(column - 1, row - 1, column - 1, row - 1);
			this.WriteExtentAttributes(writer, mergeCells.GetRangeItem(range));
		}
	}

	private void WriteHyperlink(XmlWriter writer, long cellIndex, XlsHyperLinksCollection hyperlinks)
	{
		IHyperLink hyperlinkByCellIndex = hyperlinks.GetHyperlinkByCellIndex(cellIndex);
		if (hyperlinkByCellIndex != null)
		{
			// Links of type Workbook get a prefix in front of their address; other types use the
			// address as it is. The screen tip is skipped when null or empty.
			string text = ((hyperlinkByCellIndex.Type != MellaRio.HyperLinkType.Workbook) ? hyperlinkByCellIndex.Address : (RecordTableEnumerator.DecodeString("煺淍焉冑煆漏煔決焧", 8) + hyperlinkByCellIndex.Address));
			writer.WriteAttributeString(RecordTableEnumerator.DecodeString("煺淍焉冑煆漏煔決焧", 8), RecordTableEnumerator.DecodeString("煺淍焉冑煆漏煔決焧", 8), (string)null, text);
			if (hyperlinkByCellIndex.ScreenTip != null && hyperlinkByCellIndex.ScreenTip.Length != 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.DecodeString("煺淍焉冑煆漏煔決焧", 8), RecordTableEnumerator.DecodeString("煺淍焉冑煆漏煔決焧", 8), (string)null, hyperlinkByCellIndex.ScreenTip);
			}
		}
	}

	private void WriteCellFormat(XmlWriter writer, long cellIndex, bool isMergeStart, XlsCellRecordCollection cellRecords, XlsWorksheet sheet)
	{
		XlsWorkbook parentWorkbook;
		int xfIndex;
		long key;
		// A merge start takes its format index from XfIndexByCell, keyed by sheet index and cell
		// index, instead of from its own record.
		xfIndex = cellRecords.GetExtendedFormatIndex(cellIndex);
		if (isMergeStart)
		{
			key = GetSheetCellKey(sheet.Index, cellIndex);
			xfIndex = XfIndexByCell[key];
		}
		parentWorkbook = sheet.ParentWorkbook;
		// No style attribute is written for the workbook default, for 0, or for int.MinValue; any
		// other index is written as a prefix followed by the number.
		if (xfIndex != parentWorkbook.DefaultXFIndex && xfIndex != 0 && xfIndex != int.MinValue)
		{
			writer.WriteAttributeString(RecordTableEnumerator.DecodeString("泉灜沍减", 19), RecordTableEnumerator.DecodeString("泉灜沍减", 19), (string)null, RecordTableEnumerator.DecodeString("泉灜沍减", 19) + xfIndex.ToString());
		}
	}

	/// <summary>
	/// Only an XmlTextWriter has its Formatting set back to Indented, and only when the flag is
	/// true; other writers are left unchanged.
	/// </summary>
	private void WriteIndentedFormat(XmlWriter writer, bool indent)
	{
		XmlTextWriter xmlTextWriter = writer as XmlTextWriter;
		if (xmlTextWriter != null && indent)
		{
			xmlTextWriter.Formatting = Formatting.Indented;
		}
	}
}
