/*
 * Parses shared-string and style parts of a spreadsheet's XML into the workbook's string table,
 * extended-format list and style list. Rich-text runs and plain t elements feed workbook.InnerSST
 * or a RichTextItem. Each xf element is turned into a CellFormat3 by ReadCellFormat, then passed
 * through workbook.InnerExtFormats, and the resulting indexes are collected in document order.
 * ReadStyleRecord uses those collected indexes to resolve each style's xfId, so a cell-format
 * index list must be built before ReadStyles is called.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorkbookXmlReader
{
	/// <summary>
	/// Reads one r run up to its closing tag, appending each non-empty t element's text to the item
	/// and, once the run ends, applying the index taken from rPr to the appended text.
	/// </summary>
	private void ReadStringItem(XmlReader reader, RichTextItem item)
	{
		int inLink;
		int col;

        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (item == null)
        {
            throw new ArgumentNullException("item");
        }

        inLink = -1;
        col = -1;

		reader.Read();
		// The loop advances only through Read or Skip in its branches, so each branch must move
		// the reader forward.
		while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "r")
		{
			if (reader.LocalName == "rPr")
			{
				inLink = ReadFontIndex(reader, null);
				reader.Skip();
			}
			else if (reader.LocalName == "t")
			{
				if (reader.IsEmptyElement)
				{
					reader.Skip();
				}
				else
				{
					// col holds the length of ᜏ() before this run's text is appended; if that
					// length is 5 and 8 afterwards, ᜀ receives 5 and 7 as the range.
					col = item.ᜏ().Length;
					reader.Read();

					string text = reader.Value;
					text = text.Replace("_x000d_", string.Empty);

					item.ᜁ(item.ᜏ() + text);

					reader.Skip();

					// A second Skip is made only when the first leaves the reader on the closing t
					// tag.
					if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "t")
					{
						reader.Skip();
					}
				}
			}
			else
			{
				reader.Skip();
			}
		}

		reader.Skip();

		// No range is applied unless the run had both an rPr and a non-empty t element.
		if (inLink >= 0 && col >= 0)
		{
			item.ᜀ(col, item.ᜏ().Length - 1, inLink);
		}
	}
	/// <summary>
	/// Adds the text of the current t element to the shared string table and returns the index that
	/// AddIncrease gives it.
	/// </summary>
	private int ReadSharedStringIndex(XmlReader reader, bool increase)
	{
		string text;
		int cellIndex;

		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}

		if (reader.LocalName != "t")
		{
			throw new XmlException("Invalid stream");
		}

        SSTDictionary sst = workbook.InnerSST;

		reader.Read();
        // DecodeName turns _xHHHH_ escapes in the value into their characters before the
        // carriage-return marker is removed.
        text = XmlConvert.DecodeName(reader.Value);

		text = text.Replace("_x000d_", string.Empty);

        cellIndex = sst.AddIncrease(text, increase);

		reader.Skip();

		// The second Skip runs only for non-empty text, whereas ReadSharedString always skips
		// twice.
		if (!string.IsNullOrEmpty(text))
		{
			reader.Skip();
		}

		return cellIndex;
	}
	/// <summary>
	/// Works like ReadSharedStringIndex, but also hands back through value the decoded text as it
	/// was before the carriage-return marker was removed.
	/// </summary>
	private int ReadSharedString(XmlReader reader, bool increase, out string value)
	{
		SSTDictionary sst;
		string text;
		int cellIndex;

		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}

		if (reader.LocalName != "t")
		{
			throw new XmlException("Invalid stream");
		}
		sst = workbook.InnerSST;

		reader.Read();

		value = XmlConvert.DecodeName(reader.Value);
		text = value;
		text = text.Replace("_x000d_", string.Empty);

		cellIndex = sst.AddIncrease(text, increase);

		reader.Skip();
		reader.Skip();
		return cellIndex;
	}
	/// <summary>
	/// Returns null for an empty xf element; otherwise each child element becomes a format, and its
	/// index from ᜠ() is added in the same order as the XML.
	/// </summary>
	private List<int> ReadCellFormats(XmlReader reader, List<int> fonts, List<XlsFill> fills, List<XlsBordersCollection> borders)
	{
		List<int> styleXfs;
		CellFormat3 format;

        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (fonts == null)
        {
            throw new ArgumentNullException("fonts");
        }

        if (fills == null)
        {
            throw new ArgumentNullException("fills");
        }

        if (borders == null)
        {
            throw new ArgumentNullException("borders");
        }

		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "xf")
		{
			throw new XmlException("Invalid stream" + reader.LocalName);
		}

		if (reader.IsEmptyElement)
		{
			return null;
		}

		reader.Read();

		styleXfs = new List<int>();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
                // No parent list and no applyDefault value are given here, so ReadCellFormat does
                // not map xfId to a parent.
                format = ReadCellFormat(reader, fonts, fills, borders, null, null);
                format = workbook.InnerExtFormats.ᜀ(format);

				styleXfs.Add(format.ᜠ());
			}

			reader.Read();
		}

		return styleXfs;
	}
	/// <summary>
	/// Does the same as ReadCellFormats but registers each format through ᜁ, passes applyDefault as
	/// false, and uses numFormats as the list that maps each xfId to a parent.
	/// </summary>
	private List<int> ReadCellFormatList(XmlReader reader, List<int> fonts, List<XlsFill> fills, List<XlsBordersCollection> borders, List<int> numFormats)
	{
		List<int> cellXfs;
		CellFormat3 format;

        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (numFormats == null)
        {
            throw new ArgumentNullException("numFormats");
        }

        if (fonts == null)
        {
            throw new ArgumentNullException("fonts");
        }

        if (fills == null)
        {
            throw new ArgumentNullException("fills");
        }

        if (borders == null)
        {
            throw new ArgumentNullException("borders");
        }

		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "xf")
		{
			throw new XmlException("Invalid stream" + reader.LocalName);
		}

		if (reader.IsEmptyElement)
		{
			return null;
		}

		reader.Read();

		cellXfs = new List<int>();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				format = ReadCellFormat(reader, fonts, fills, borders, numFormats, false);
				format = workbook.InnerExtFormats.ᜁ(format);

				cellXfs.Add(format.ᜠ());
			}

			reader.Read();
		}

		return cellXfs;
	}
	private void ReadStyles(XmlReader reader, List<int> cellXfs)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}

		if (cellXfs == null)
		{
			throw new ArgumentNullException("cellXfs");
		}

		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "cellXfs")
		{
			throw new XmlException("Invalid stream" + reader.Name);
		}

		reader.Read();

		// Existing styles are cleared first, so the list afterwards holds only the styles read
		// here.
		workbook.InnerStyles.Clear();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				// Any child element other than xf aborts the whole read.
				if (reader.LocalName != "xf")
				{
					throw new XmlException("Invalid stream" + reader.LocalName);
				}

				ReadStyleRecord(reader, cellXfs);
			}

			reader.Read();
		}
	}
	private void ReadStyleRecord(XmlReader reader, List<int> cellXfs)
	{
		StyleBuilder style;
		int cellXfsIndex;
		int builtinId;

        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (cellXfs == null)
        {
            throw new ArgumentNullException("cellXfs");
        }

		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "xf")
		{
			throw new XmlException("Invalid stream" + reader.LocalName);
		}

        // Attributes are applied in a fixed order, and each one that is absent leaves its setting
        // unchanged.
        style = (StyleBuilder)spr᩷.ᜀ(TBIFFRecord.Style);

		if (reader.MoveToAttribute("xr:uid"))
		{
			style.ᜀ(reader.Value);
		}

		if (reader.MoveToAttribute("xfId"))
		{
			cellXfsIndex = XmlConvert.ToInt32(reader.Value);
			// An xfId outside cellXfs throws ArgumentOutOfRangeException; a stored index above
			// 65535 is truncated by the ushort cast.
			style.ᜀ((ushort)(cellXfs[cellXfsIndex]));
		}

		if (reader.MoveToAttribute("builtinId"))
		{
			builtinId = XmlConvert.ToInt32(reader.Value);
			// The byte cast keeps only the low eight bits, so a builtinId of 300 becomes 44.
			style.ᜁ((byte)builtinId);
			style.ᜀ(true);
		}

		if (reader.MoveToAttribute("numFmtId"))
		{
			// ToByte throws OverflowException for a numFmtId above 255.
			style.ᜀ(XmlConvert.ToByte(reader.Value));
		}

		workbook.InnerStyles.ᜀ(style);
	}
	/// <summary>
	/// Builds a new format and sets its parent and type from xfId, then applies the font, fill and
	/// border indexes, the number format, the border flags and the alignment, in that order.
	/// </summary>
	private CellFormat3 ReadCellFormat(XmlReader reader, List<int> fonts, List<XlsFill> fills, List<XlsBordersCollection> borders, List<int> styleXfs, bool? applyDefault)
	{
		CellFormat3 format;
		CellFormat2 record;
		int parentIndex;

		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}

		if (fonts == null)
		{
			throw new ArgumentNullException("fonts");
		}

		if (fills == null)
		{
			throw new ArgumentNullException("fills");
		}

		if (borders == null)
		{
			throw new ArgumentNullException("borders");
		}

		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "xf")
		{
			throw new XmlException("Invalid stream" + reader.LocalName);
		}

		format = new CellFormat3((ApplicationImplementation)workbook.AppImplementation, workbook);
		format.ᜏ(true);
		record = format.ᜑ();

		if (reader.MoveToAttribute("xfId"))
		{
			// ToUInt16 throws for values below 0 or above 65535; an index beyond styleXfs throws
			// when the list is given.
			parentIndex = XmlConvert.ToUInt16(reader.Value);

			if (styleXfs != null)
			{
				record.ᜇ((ushort)styleXfs[parentIndex]);
			}

			record.ᜀ(CellFormat2.TXFType.XF_STYLE);
		}
		else
		{
			// Without xfId, the parent is set to workbook.MaxXFCount and the type to XF_CELL.
			record.ᜇ((ushort)workbook.MaxXFCount);
			record.ᜀ(CellFormat2.TXFType.XF_CELL);
		}

		ReadStyleIndexes(reader, format, fonts, fills, borders);

		if (reader.MoveToAttribute("numFmtId"))
		{
			record.ᜈ(XmlConvert.ToUInt16(reader.Value));
		}

		ReadBorderFlags(reader, format, applyDefault);
		ReadAlignment(reader, record);
		return format;
	}
}
