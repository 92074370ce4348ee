/*
 * Reads the cell-format and named-style sections of a styles XML part into the workbook this
 * parser holds. The two list readers walk the children of a container element. For each child they
 * build a format through ReadCellFormatXf, register it with the workbook's extended-format
 * collection, and return the assigned indexes in document order. ReadCellFormatXf sets the parent
 * link and record type, hands attribute groups to helpers, and then ReadStyleElement passes child
 * elements to the alignment and flag readers. ReadStyles clears the workbook's styles and adds one
 * style record per matching child, mapping each format reference through the index list it is
 * given.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlParser
{
	/// <summary>
	/// Returns null, not an empty list, when the container is self-closing, so callers must handle
	/// both. Position i in the result is the i-th child element, and its value is the index read
	/// from the object AddFormat returns rather than from the one built.
	/// </summary>
	private List<int> ReadExtFormatList(XmlReader reader, List<int> fontIndexes, List<XlsFill> fills, List<XlsBordersCollection> borders, string partName)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 17));
		}
		if (fontIndexes == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 17));
		}
		if (fills == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 17));
		}
		if (borders == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 17));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(FilePassRecord.b("\u0055\u006E\u0065\u0078\u0070\u0065\u0063\u0074\u0065\u0064\u0020\u0096\uB2B7\u97B3\u99C6\uEB20", 17) + reader.LocalName);
		}
		if (reader.LocalName != FilePassRecord.b("\u0063\u0078\u0066\u0073", 17))
		{
			throw new XmlException(FilePassRecord.b("\u0055\u006E\u0065\u0078\u0070\u0065\u0063\u0074\u0065\u0064\u0020\u0096\uB2B7\u97B3\u99C6\uEB20", 17) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return null;
		}
		// Steps past the start tag so the loop begins on the first child. Skip then moves past
		// each whole child with its subtree, which also passes over whitespace and text nodes
		// until the container's end tag.
		reader.Read();
		List<int> result = new List<int>();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				// With null style indexes, a format whose element lacks the parent attribute
				// becomes XF_CELL parented at MaxXFCount. If the attribute is present, it is typed
				// XF_STYLE and its parent is left unset.
				CellFormat5 format = ReadCellFormatXf(reader, fontIndexes, fills, borders, null, null, partName);
				format = workbook.InnerExtFormats.AddFormat(format);
				result.Add(format.GetIndex());
			}
			reader.Skip();
		}
		return result;
	}

	/// <summary>
	/// Same walk as ReadExtFormatList, but parent references are mapped through styleIndexes and
	/// each format is registered with AddStyleFormat.
	/// </summary>
	private List<int> ReadIndexedFormatList(XmlReader reader, List<int> fontIndexes, List<XlsFill> fills, List<XlsBordersCollection> borders, List<int> styleIndexes, string partName)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 12));
		}
		if (styleIndexes == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 12));
		}
		if (fontIndexes == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 12));
		}
		if (fills == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 12));
		}
		if (borders == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 12));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(FilePassRecord.b("\u0064\u0058", 12) + reader.LocalName);
		}
		if (reader.LocalName != FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 12))
		{
			throw new XmlException(FilePassRecord.b("\u0064\u0058", 12) + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return null;
		}
		reader.Read();
		List<int> result = new List<int>();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				// When the element has no parent attribute, its parent becomes styleIndexes[0], so
				// an empty styleIndexes list throws ArgumentOutOfRangeException here.
				CellFormat5 format = ReadCellFormatXf(reader, fontIndexes, fills, borders, styleIndexes, false, partName);
				format = workbook.InnerExtFormats.AddStyleFormat(format);
				result.Add(format.GetIndex());
			}
			reader.Skip();
		}
		return result;
	}

	private void ReadStyles(XmlReader reader, List<int> formatIndexes)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 1));
		}
		if (formatIndexes == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 1));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1) + reader.Name);
		}
		if (reader.LocalName != FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1))
		{
			throw new XmlException(FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1) + reader.Name);
		}
		reader.Read();
		// Clearing happens before any entry is read. If an entry throws partway through, the
		// styles added before it remain.
		workbook.InnerStyles.Clear();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1))
				{
					this.ReadStyleEntry(reader, formatIndexes);
				}
				else
				{
					// For any other child, reads forward one node at a time until a node with the
					// expected local name is reached, whether start or end tag. The outer Skip
					// then moves past that node.
					while (true)
					{
						if (reader.LocalName == FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1))
						{
							if (reader.LocalName != FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1) || reader.NodeType != XmlNodeType.EndElement)
							{
								break;
							}
						}
						reader.Read();
						if (reader.LocalName == FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1) && reader.NodeType == XmlNodeType.EndElement)
						{
							break;
						}
					}
				}
			}
			reader.Skip();
		}
	}

	/// <summary>
	/// Builds one style record from the current element's attributes. Absent attributes leave the
	/// values the record was created with.
	/// </summary>
	private void ReadStyleEntry(XmlReader reader, List<int> formatIndexes)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0078\u0066\u0049\u0064", 1));
		}
		if (formatIndexes == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0078\u0066\u0049\u0064", 1));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(FilePassRecord.b("\u0073\u0074\u0079\u006C\u0065", 1) + reader.LocalName);
		}
		if (reader.LocalName != FilePassRecord.b("", 1))
		{
			throw new XmlException(FilePassRecord.b("\u0073\u0074\u0079\u006C\u0065", 1) + reader.LocalName);
		}
		// The cast requires RecordFactory to return a PivotTableItem for TBIFFRecord.Style; any
		// other type throws InvalidCastException.
		PivotTableItem style = (PivotTableItem)RecordFactory.CreateRecord(TBIFFRecord.Style);
		if (reader.MoveToAttribute(FilePassRecord.b("\u0078\u0066\u0049\u0064", 1)))
		{
			style.SetName(reader.Value);
		}
		if (reader.MoveToAttribute(FilePassRecord.b("\u0078\u0066\u0049\u0064", 1)))
		{
			// The attribute is a position in formatIndexes, and the workbook index found there is
			// what gets stored. For example, value 2 with formatIndexes [15, 16, 17] stores 17. An
			// out-of-range position throws, and the ushort cast keeps only the low 16 bits.
			int formatIndex = XmlConvert.ToInt32(reader.Value);
			style.SetExtendedFormatIndex((ushort)formatIndexes[formatIndex]);
		}
		if (reader.MoveToAttribute(FilePassRecord.b("\u0078\u0066\u0049\u0064", 1)))
		{
			// The byte cast keeps only the low 8 bits, so 300 becomes 44. Any value, including 0,
			// also marks the style as built-in.
			int builtInId = XmlConvert.ToInt32(reader.Value);
			style.SetBuiltInStyleId((byte)builtInId);
			style.SetIsBuiltIn(true);
		}
		if (reader.MoveToAttribute(FilePassRecord.b("\u0078\u0066\u0049\u0064", 1)))
		{
			style.SetOutlineLevel(XmlConvert.ToByte(reader.Value));
		}
		workbook.InnerStyles.AddStyle(style);
	}

	/// <summary>
	/// Builds a format in loading mode and fills its underlying record from the element's
	/// attributes and then its child elements. The caller decides where the result is registered.
	/// </summary>
	private CellFormat5 ReadCellFormatXf(XmlReader reader, List<int> fontIndexes, List<XlsFill> fills, List<XlsBordersCollection> borders, List<int> styleIndexes, Nullable<bool> defaultFlag, string partName)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0073\u0074\u0079\u006C\u0065", 14));
		}
		if (fontIndexes == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0073\u0074\u0079\u006C\u0065", 14));
		}
		if (fills == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0073\u0074\u0079\u006C\u0065", 14));
		}
		if (borders == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0073\u0074\u0079\u006C\u0065", 14));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(FilePassRecord.b("\u0073\u0074\u0079\u006C\u0065", 14) + reader.LocalName);
		}
		if (reader.LocalName != FilePassRecord.b("\u0073\u0074\u0079\u006C\u0065", 14))
		{
			throw new XmlException(FilePassRecord.b("\u0073\u0074\u0079\u006C\u0065", 14) + reader.LocalName);
		}
		CellFormat5 format = new CellFormat5(workbook.AppImplementation, workbook);
		format.SetLoading(true);
		CellFormat4 record = format.GetRecord();
		if (reader.MoveToAttribute(FilePassRecord.b("\u0073\u0074\u0079\u006C\u0065", 14)))
		{
			// ToUInt16 throws OverflowException for negative or over-65535 text before the list
			// lookup. An index past the end of styleIndexes throws ArgumentOutOfRangeException.
			int parentIndex = XmlConvert.ToUInt16(reader.Value);
			if (styleIndexes != null)
			{
				record.SetParentIndex((ushort)styleIndexes[parentIndex]);
			}
			record.SetXFType(CellFormat4.TXFType.XF_STYLE);
		}
		else if (styleIndexes == null)
		{
			record.SetParentIndex((ushort)workbook.MaxXFCount);
			record.SetXFType(CellFormat4.TXFType.XF_CELL);
		}
		else
		{
			// A format read with a style list but no parent attribute inherits the style at
			// position 0 of that list.
			record.SetParentIndex((ushort)styleIndexes[0]);
			record.SetXFType(CellFormat4.TXFType.XF_STYLE);
		}
		this.ReadPrintOptions(reader, format, defaultFlag);
		this.ReadBorderIndexes(reader, format, fontIndexes, fills, borders);
		if (reader.MoveToAttribute(FilePassRecord.b("\u0073\u0074\u0079\u006C\u0065", 14)))
		{
			// The number-format id is stored exactly as written, with no mapping through any list.
			record.SetFormatIndex(XmlConvert.ToUInt16(reader.Value));
		}
		this.ReadStyleElement(reader, record);
		return format;
	}

	/// <summary>
	/// Passes each child element to a reader. An unrecognised child throws NotSupportedException
	/// with its name, which aborts the whole read.
	/// </summary>
	private void ReadStyleElement(XmlReader reader, CellFormat4 record)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 8));
		}
		if (record == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 8));
		}
		// The earlier MoveToAttribute calls may leave the reader on an attribute. Moving back to
		// the element makes IsEmptyElement and Read act on the element itself.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 8))
				{
					this.ReadAlignmentAttributes(reader, record);
				}
				else if (name == FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 8))
				{
					this.ReadSheetFlags(reader, record);
				}
				else
				{
					throw new NotSupportedException(reader.LocalName);
				}
			}
			reader.Skip();
		}
	}

	/// <summary>
	/// Each alignment attribute is optional, and an absent one leaves the record's value unchanged.
	/// The reader is left on the last attribute found.
	/// </summary>
	private void ReadAlignmentAttributes(XmlReader reader, CellFormat4 record)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 1));
		}
		if (record == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("\u0043\u0065\u006C\u006C\u0073", 1));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException();
		}
		if (reader.LocalName != FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1))
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute(FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1)))
		{
			string horizontal = reader.Value;
			// Parses the text case-insensitively as an XLSXHAlign member name, then casts by
			// numeric value to HorizontalAlignType. Unknown text throws ArgumentException.
			record.SetHorizontalAlignment((HorizontalAlignType)Enum.Parse(typeof(XLSXHAlign), horizontal, true));
		}
		if (reader.MoveToAttribute(FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1)))
		{
			// XmlConvert.ToByte accepts 0 to 255 and throws OverflowException outside that range.
			record.SetRotation(XmlConvert.ToByte(reader.Value));
		}
		if (reader.MoveToAttribute(FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1)))
		{
			// XmlConvert.ToBoolean accepts true, false, 1 and 0, so a value of 1 turns wrapping
			// on. Any other text throws FormatException.
			record.SetWrapText(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1)))
		{
			// ToUInt16 throws for negative values, so an indent of -1 fails rather than wrapping.
			record.SetIndent(XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute(FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1)))
		{
			record.SetJustifyLastLine(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1)))
		{
			record.SetRelativeIndent(XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute(FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1)))
		{
			record.SetShrinkToFit(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(FilePassRecord.b("\u0063\u0065\u006C\u006C\u0073", 1)))
		{
			string vertical = reader.Value;
			// Same conversion as the horizontal case: a case-insensitive XLSXVAlign name, cast by
			// numeric value to VerticalAlignType.
			record.SetVerticalAlignment((VerticalAlignType)Enum.Parse(typeof(XLSXVAlign), vertical, true));
		}
	}
}
