/*
 * Walks an XmlTextReader down a fixed nesting of elements, one method per level, and copies
 * attributes and child text into model objects reached through the worksheet taken from the
 * FileIndex root node. Every level follows the same loop: step into the children, dispatch
 * matching elements to the next-level reader, skip everything else, then consume the closing tag.
 * ReadStyles leads through ReadCellStyles, which is gated by ReadSheetEntry, into ReadCellFormats
 * and ReadFont. ReadFont builds and registers one CellFormat8 per element, filling it from
 * attributes, color children (ReadCellsColor) and nested entries (ReadCellFill, then
 * ReadBorderEdge). Callers must position the reader on an element's start tag, and each method
 * except a true-returning ReadSheetEntry leaves it past that element.
 */
using System;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class StyleSheetReader
{
	private RecordTable6 m_table;
	private Worksheet2 m_worksheet;
	private FileIndex m_fileIndex;

	internal StyleSheetReader(RecordTable6 table, FileIndex fileIndex)
	{
		m_table = table;
		m_fileIndex = fileIndex;
		// The root node is captured once here, so formats and stored objects go to the worksheet
		// that was the root at construction time.
		m_worksheet = fileIndex.RootNode;
	}

	#region methods
	internal void ReadStyles(XmlTextReader xr, SheetReader sheetReader)
	{
		// A self-closing element has no end tag, so running the Read/ReadEndElement loop on it
		// would consume the parent's end tag; Skip steps over it instead.
		if (xr.IsEmptyElement)
		{
			xr.Skip();
			return;
		}

		// Read moves from the start tag to the first child node; the loop then runs until this
		// element's own end tag, which ReadEndElement consumes.
		xr.Read();
		while (xr.NodeType != XmlNodeType.EndElement)
		{
			xr.MoveToContent();
			if (xr.NodeType == XmlNodeType.Element)
			{
				if (xr.LocalName == RecordTableEnumerator.b("", 7) && !xr.IsEmptyElement)
				{
					ReadCellStyles(xr, sheetReader);
				}
				else
				{
					xr.Skip();
				}
			}
			else
			{
				xr.Skip();
			}
		}
		xr.ReadEndElement();
	}

	internal bool ReadSheetEntry(XmlTextReader xr, SheetReader sheetReader)
	{
		// Entries without this attribute, or with no content, are skipped entirely and report
		// false so the caller does no further reading.
		string name = xr.GetAttribute(RecordTableEnumerator.b("", 1));
		xr.GetAttribute(RecordTableEnumerator.b("", 1));
		if (name == null || xr.IsEmptyElement)
		{
			xr.Skip();
			return false;
		}

		// Comparisons below are made on the upper-cased value, so the attribute's letter case does
		// not matter.
		name = name.ToUpper();
		if (name.Equals(RecordTableEnumerator.b("", 1)))
		{
			// Returning true without advancing leaves the reader on this start tag; ReadCellStyles
			// relies on that to read the element's children itself.
			return true;
		}

		ObjectMap objects = m_worksheet.lnd.aypd;
		if (name.Equals(RecordTableEnumerator.b("", 1)))
		{
			ReadSheetDataList(xr, sheetReader);
		}
		else if (name.Equals(RecordTableEnumerator.b("", 1)))
		{
			ReadSectionList(xr, sheetReader);
		}
		else if (name.Equals(RecordTableEnumerator.b("", 1)))
		{
			// ReadOuterXml both captures the whole element as text and moves the reader past it,
			// so these entries are kept verbatim under their ElementKind key rather than parsed.
			objects.Store(ElementKind.CustomData, xr.ReadOuterXml());
		}
		else if (name.Equals(RecordTableEnumerator.b("", 1)))
		{
			objects.Store(ElementKind.Metadata, xr.ReadOuterXml());
		}
		else if (name.Equals(RecordTableEnumerator.b("", 1)))
		{
			objects.Store(ElementKind.ExtensionList, xr.ReadOuterXml());
		}
		else
		{
			xr.Skip();
		}
		// False means the element has already been consumed, either by a sub-reader, by
		// ReadOuterXml or by Skip.
		return false;
	}

	private void ReadSectionList(XmlTextReader xr, SheetReader sheetReader)
	{
		xr.Read();
		while (xr.NodeType != XmlNodeType.EndElement)
		{
			xr.MoveToContent();
			if (xr.NodeType == XmlNodeType.Element)
			{
				if (xr.LocalName == RecordTableEnumerator.b("", 5))
				{
					// Each matching child is handed to the SheetReader with true, and that reader
					// is expected to consume the element.
					sheetReader.ReadSection(xr, true);
				}
				else
				{
					xr.Skip();
				}
			}
			else
			{
				xr.Skip();
			}
		}
		xr.ReadEndElement();
	}

	private void ReadSheetDataList(XmlTextReader xr, SheetReader sheetReader)
	{
		xr.Read();
		while (xr.NodeType != XmlNodeType.EndElement)
		{
			xr.MoveToContent();
			if (xr.NodeType == XmlNodeType.Element)
			{
				if (xr.LocalName == RecordTableEnumerator.b("", 10))
				{
					ReadSheetDataItems(xr, sheetReader, true);
				}
				else
				{
					xr.Skip();
				}
			}
			else
			{
				xr.Skip();
			}
		}
		xr.ReadEndElement();
	}

	/// <summary>
	/// The flag is passed unchanged to every ReadSheetData call; ReadSheetDataList always supplies
	/// true.
	/// </summary>
	private void ReadSheetDataItems(XmlTextReader xr, SheetReader sheetReader, bool flag)
	{
		xr.Read();
		while (xr.NodeType != XmlNodeType.EndElement)
		{
			xr.MoveToContent();
			if (xr.NodeType == XmlNodeType.Element)
			{
				if (xr.LocalName == RecordTableEnumerator.b("", 2))
				{
					sheetReader.ReadSheetData(xr, flag);
				}
				else
				{
					xr.Skip();
				}
			}
			else
			{
				xr.Skip();
			}
		}
		xr.ReadEndElement();
	}

	internal void ReadCellStyles(XmlTextReader xr, SheetReader sheetReader)
	{
		// Only a true result leaves the reader on the start tag with children to read; on false
		// the element is already gone, so returning at once is required.
		if (!ReadSheetEntry(xr, sheetReader))
		{
			return;
		}

		xr.Read();
		while (xr.NodeType != XmlNodeType.EndElement)
		{
			xr.MoveToContent();
			if (xr.NodeType == XmlNodeType.Element)
			{
				if (xr.LocalName == RecordTableEnumerator.b("", 13) && !xr.IsEmptyElement)
				{
					ReadCellFormats(xr);
				}
				else
				{
					xr.Skip();
				}
			}
			else
			{
				xr.Skip();
			}
		}
		xr.ReadEndElement();
	}

	internal void ReadCellFormats(XmlTextReader xr)
	{
		if (xr.IsEmptyElement)
		{
			xr.Skip();
			return;
		}

		xr.Read();
		while (xr.NodeType != XmlNodeType.EndElement)
		{
			xr.MoveToContent();
			if (xr.NodeType == XmlNodeType.Element)
			{
				if (xr.LocalName == RecordTableEnumerator.b("", 10) && !xr.IsEmptyElement)
				{
					ReadFont(xr);
				}
				else
				{
					xr.Skip();
				}
			}
			else
			{
				xr.Skip();
			}
		}
		xr.ReadEndElement();
	}

	internal void ReadFont(XmlTextReader xr)
	{
		// This check runs before attributes are read, so a self-closing element creates no format
		// even if it carries attributes.
		if (xr.IsEmptyElement)
		{
			xr.Skip();
			return;
		}

		// The format is registered with the collection before it is filled, so whatever is parsed
		// afterwards lands on an object that is already in the collection.
		CellFormat8 format = new CellFormat8(m_worksheet.lro());
		m_worksheet.lro().tga(format);
		// Attributes belong to the start tag and become unreachable once Read moves into the
		// children, so they must be read at this point.
		ReadFontAttributes(xr, format);
		xr.Read();
		while (xr.NodeType != XmlNodeType.EndElement)
		{
			xr.MoveToContent();
			if (xr.NodeType != XmlNodeType.Element)
			{
				xr.Skip();
				continue;
			}

			if (xr.LocalName == RecordTableEnumerator.b("", 10))
			{
				// Each color child is turned into a fresh CellsColor by ReadCellsColor, which also
				// consumes the child element.
				format.zun(ReadCellsColor(xr));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 10))
			{
				format.zva(ReadCellsColor(xr));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 10))
			{
				format.zvb(ReadCellsColor(xr));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 10))
			{
				format.zuq(ReadCellsColor(xr));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 10))
			{
				format.zur(ReadCellsColor(xr));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 10))
			{
				format.zup(ReadCellsColor(xr));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 10))
			{
				format.zuv(ReadCellsColor(xr));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 10))
			{
				format.zus(ReadCellsColor(xr));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 10))
			{
				format.zun(xr.ReadElementString());
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 10))
			{
				// This child's nested entries are added to the collection that the format returns,
				// not to the format directly.
				ReadCellFill(xr, format);
			}
			else
			{
				xr.Skip();
			}
		}
		xr.ReadEndElement();
	}

	internal CellsColor ReadCellsColor(XmlTextReader xr)
	{
		// Colors are created through the table's parent, and an element without attributes keeps
		// the default ColorValue built with false.
		CellsColor clr = m_table.Parent.afov();
		ColorValue value = new ColorValue(false);
		if (xr.HasAttributes)
		{
			while (xr.MoveToNextAttribute())
			{
				if (xr.LocalName == RecordTableEnumerator.b("", 9))
				{
					// An index attribute switches the value to the Indexed kind; a hex attribute
					// switches it to Rgb, storing the parsed Color as its ARGB integer.
					int index = CodeTranslator.anin(xr.Value);
					value.SetKind(BorderLineStyle.Indexed, index);
				}
				else if (xr.LocalName == RecordTableEnumerator.b("", 9))
				{
					value.Amount(CodeTranslator.anim(xr.Value));
				}
				else if (xr.LocalName == RecordTableEnumerator.b("", 9))
				{
					Color color = CodeTranslator.ParseHexColor(xr.Value);
					value.SetKind(BorderLineStyle.Rgb, color.ToArgb());
				}
			}
			// MoveToElement returns from the last attribute to the element node, so the Skip below
			// consumes the element together with any children.
			xr.MoveToElement();
		}
		xr.Skip();
		clr.bhk = value;
		return clr;
	}

	internal void ReadFontAttributes(XmlTextReader xr, CellFormat8 format)
	{
		// A default text direction is set first, so formats whose element has no attributes still
		// carry one.
		format.zun(TextDirection.Default);
		if (!xr.HasAttributes)
		{
			return;
		}

		while (xr.MoveToNextAttribute())
		{
			if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zva(CodeTranslator.anim(xr.Value));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zur(CodeTranslator.anim(xr.Value));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zto = CodeTranslator.anld(xr.Value);
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zun(CodeTranslator.anim(xr.Value));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zun(CodeTranslator.anks(xr.Value));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				// Flag attributes are compared with a single literal, and any other text,
				// including an unexpected spelling, sets the flag to true.
				format.zvb(xr.Value != RecordTableEnumerator.b("", 16));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zuv(xr.Value != RecordTableEnumerator.b("", 16));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zus(xr.Value != RecordTableEnumerator.b("", 16));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zuq(xr.Value != RecordTableEnumerator.b("", 16));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zup(xr.Value != RecordTableEnumerator.b("", 16));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zun(xr.Value != RecordTableEnumerator.b("", 16));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zvl(xr.Value != RecordTableEnumerator.b("", 16));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zur(xr.Value != RecordTableEnumerator.b("", 16));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zun(CodeTranslator.anht(xr.Value));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zur(CodeTranslator.anht(xr.Value));
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 16))
			{
				format.zva(xr.Value != RecordTableEnumerator.b("", 16));
			}
		}
		// Leaves the reader on the element node again so ReadFont can continue with Read into the
		// children.
		xr.MoveToElement();
	}

	internal void ReadCellFill(XmlTextReader xr, CellFormat8 format)
	{
		if (xr.IsEmptyElement)
		{
			xr.Skip();
			return;
		}

		RangeCollection3 ranges = format.zuq();
		xr.Read();
		while (xr.NodeType != XmlNodeType.EndElement)
		{
			xr.MoveToContent();
			if (xr.NodeType == XmlNodeType.Element)
			{
				if (xr.LocalName == RecordTableEnumerator.b("", 5))
				{
					ReadBorderEdge(xr, ranges);
				}
				else
				{
					xr.Skip();
				}
			}
			else
			{
				xr.Skip();
			}
		}
		xr.ReadEndElement();
	}

	internal void ReadBorderEdge(XmlTextReader xr, RangeCollection3 ranges)
	{
		if (xr.IsEmptyElement)
		{
			xr.Skip();
			return;
		}

		// The entry is added before its children are read, so a non-empty element always yields an
		// entry, even when none of its children match; a self-closing element yields none.
		CellEntry2 entry = new CellEntry2(ranges);
		ranges.AddCell(entry);
		xr.Read();
		while (xr.NodeType != XmlNodeType.EndElement)
		{
			xr.MoveToContent();
			if (xr.NodeType != XmlNodeType.Element)
			{
				xr.Skip();
				continue;
			}

			if (xr.LocalName == RecordTableEnumerator.b("", 15))
			{
				entry.ajzm(xr.ReadElementString());
			}
			else if (xr.LocalName == RecordTableEnumerator.b("", 15))
			{
				int first = 0;
				int second = 0;
				// The text is split into two integers by DateConverter, and the first and second
				// are stored through separate setters on the entry.
				DateConverter.avgo(xr.ReadElementString(), out first, out second);
				entry.ajzl(first);
				entry.ajzm(second);
			}
			else
			{
				xr.Skip();
			}
		}
		xr.ReadEndElement();
	}
	#endregion methods
}
