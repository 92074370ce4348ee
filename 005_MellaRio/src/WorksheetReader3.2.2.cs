/*
 * Parses spreadsheet XML with an XmlReader into workbook objects. It reads cell values along with
 * their type and font attributes. It applies merged ranges, filling the covered cells with blank
 * styled records, and turns style elements into XF format records. ReadWorkbookPart walks an
 * element's children and hands matching ones to ReadSheetData, which resolves an XfRecord and lets
 * the child handlers fill it in. Each method expects the reader to be on its element, and uses
 * Skip or MoveToElement to keep the caller's loop in step.
 */
#pragma warning disable 0436, 0109, 1591, 108

using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetReader3 : XlsObject
{
	/// <summary>
	/// Cell方式解析
	/// </summary>
	private string ReadCellValue(XmlReader reader, XlsCellRecordCollection parent, int xfIndex, out XmlSerializationCellType cell, out CellAttributes document)
	{
		string Item = null;
		string cellTypeName;
		int fontIndex;
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		Item = null;
		var innerFonts = this.workbook.InnerFonts;
		// The font index comes from the XF record at xfIndex, so the cell attributes start from
		// that style's font.
		fontIndex = this.workbook.InnerExtFormats.GetByIndex(xfIndex).GetFontIndex();
		document = new CellAttributes(fontIndex);
		if (!reader.MoveToAttribute("Type", ""))
		{
			throw new StyleDataException("", "");
		}
		cellTypeName = reader.Value;
		// Parsing ignores case, and an unknown type name makes Enum.Parse throw.
		cell = (XmlSerializationCellType)Enum.Parse(typeof(XmlSerializationCellType), cellTypeName, true);
		// Moves back from the attribute to the element so IsEmptyElement and the rich-text read
		// see the element itself.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			// An empty element has no text, so the value is null while cell and document are still
			// assigned.
			return Item;
		}
		Item = this.ReadRichTextRun(reader, xfIndex, document);
		return Item;
	}

	private int ReadMergedRange(XmlReader reader, XlsWorksheet sheet, int rowIndex, int columIndex, int styleIndex)
	{
		int mergeAcross;
		int mergeDown;
		XlsCellRecordCollection cellRecords = null;
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		mergeAcross = 0;
		mergeDown = 0;
		if (reader.MoveToAttribute("", ""))
		{
			mergeAcross = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("", ""))
		{
			mergeDown = XmlConvert.ToInt32(reader.Value);
		}
		// Both spans count extra cells, so row 2, column 3, mergeAcross 1 and mergeDown 2 give a
		// merge over rows 2..4 and columns 3..4.
		if (mergeAcross != 0 || mergeDown != 0)
		{
			cellRecords = sheet.CellRecords;
			sheet.MergeCells.Add(rowIndex, rowIndex + mergeDown, columIndex, columIndex + mergeAcross, MergeOperationType.Leave);
			for (int row = rowIndex; row <= rowIndex + mergeDown; row++)
			{
				for (int column = columIndex; column <= columIndex + mergeAcross; column++)
				{
					// Records are one-based, so that example sets styled blanks at rows 3..5,
					// columns 4..5.
					cellRecords.SetBlank(row + 1, column + 1, styleIndex);
				}
			}
			// The top-left record is removed again after the loop blanked it.
			cellRecords.Remove(rowIndex + 1, columIndex + 1);
		}
		// Returned so the caller can advance its column past the covered cells.
		return mergeAcross;
	}

	private void ReadWorkbookPart(XmlReader reader, XlsWorkbook book)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (book == null)
		{
			throw new ArgumentNullException("");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		// Skip moves past each child, handled or not, until the parent's end tag stops the loop.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == "Styles" && reader.NamespaceURI == "")
			{
				this.ReadSheetData(reader, book);
			}
			reader.Skip();
		}
	}

	private void ReadSheetData(XmlReader reader, XlsWorkbook book)
	{
		XfCollection formats;
		string styleId;
		string styleName;
		string parentId;
		XfRecord format;
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (book == null)
		{
			throw new ArgumentNullException("");
		}
		formats = book.InnerExtFormats;
		styleId = null;
		styleName = null;
		parentId = null;
		if (reader.MoveToAttribute("", ""))
		{
			styleId = reader.Value;
		}
		if (reader.MoveToAttribute("", ""))
		{
			parentId = reader.Value;
		}
		if (reader.MoveToAttribute("", ""))
		{
			styleName = reader.Value;
		}
		// The id, parent id and name go to ResolveStyleXf, and any that were not read stay null.
		format = this.ResolveStyleXf(formats, styleId, styleName, parentId);
		if (styleId == "")
		{
			format.SetApplyMode(CellFormat3.ApplyMode.Default);
		}
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			this.ReadStyle(book, formats, format, styleId, styleName);
			return;
		}
		reader.Read();
		// With a name present, every NotParent flag is set before the child elements fill the
		// format.
		if (styleName != null)
		{
			format.SetNotParentFormat(true);
			format.SetNotParentFont(true);
			format.SetNotParentAlignment(true);
			format.SetNotParentBorder(true);
			format.SetNotParentPattern(true);
			format.SetNotParentCellOptions(true);
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == "" && reader.NamespaceURI == "")
			{
				this.ReadAlignment(reader, format);
			}
			if (reader.LocalName == "" && reader.NamespaceURI == "")
			{
				this.ReadBorders(reader, format);
			}
			if (reader.LocalName == "" && reader.NamespaceURI == "")
			{
				this.ReadFont(reader, format);
			}
			if (reader.LocalName == "" && reader.NamespaceURI == "")
			{
				this.ReadInterior(reader, format);
			}
			if (reader.LocalName == "" && reader.NamespaceURI == "")
			{
				this.ReadBorderAttributes(reader, format);
			}
			if (reader.LocalName == "" && reader.NamespaceURI == "")
			{
				this.ReadBorderElement(reader, format);
			}
			reader.Skip();
		}
		// When styleId matched the earlier test that set Default mode, the mode switches to Normal
		// after the children are read. Otherwise the format goes to ReadStyle, as in the
		// empty-element path.
		if (styleId != "")
		{
			this.ReadStyle(book, formats, format, styleId, styleName);
			return;
		}
		format.SetApplyMode(CellFormat3.ApplyMode.Normal);
	}
}
