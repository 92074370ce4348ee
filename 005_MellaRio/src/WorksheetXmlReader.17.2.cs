/*
 * Reads style and cell-format elements from an XML stylesheet into workbook records.
 * ReadStyleRecord builds a style record from an element's attributes and adds it to the workbook's
 * style collection. ReadCellFormats creates a format, picks its parent index and type, and applies
 * attributes through two ReadCellFormat calls. It then remaps the number-format id against the
 * workbook's format table and walks child elements through ReadStyleChildren into ReadAlignment or
 * ReadFormatAttributes. CreateDefaultFormats seeds an index list with one registered cell format.
 * Each element reader checks the node type and local name first and throws XmlException on a
 * mismatch.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	/// <summary>
	/// Expects the reader positioned on the style element. Attributes that are absent leave the
	/// factory's defaults in place. One attribute is an index into formatIndexes rather than a
	/// format id, and an index outside that list throws ArgumentOutOfRangeException.
	/// </summary>
	private void ReadStyleRecord(XmlReader reader, List<int> formatIndexes)
	{
		int stringKey = 7;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (formatIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", stringKey) + reader.LocalName);
		}
		if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
		{
			throw new XmlException(RecordTableEnumerator.b("", stringKey) + reader.LocalName);
		}

		// The factory result is cast, so any record of another type throws InvalidCastException
		// here.
		FormatStyleEntry style = (FormatStyleEntry)RecordFactory.ngw(TBIFFRecord.Style);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			style.nhf(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			int formatIndex = XmlConvert.ToInt32(reader.Value);
			// For example, attribute "2" with formatIndexes [15, 16, 17] stores 17.
			style.nhf((ushort)formatIndexes[formatIndex]);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			int builtInId = XmlConvert.ToInt32(reader.Value);
			// The byte cast wraps in an unchecked context, so 256 becomes 0. Reading this
			// attribute also sets a boolean to true.
			style.nhh((byte)builtInId);
			style.nhf(true);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			// The parsed boolean is stored negated, so "1" stores false.
			style.nhf(!XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			style.nhf(XmlConvert.ToByte(reader.Value));
		}
		workbook.InnerStyles.mh(style);
	}

	/// <summary>
	/// Returns a one-element list holding the index of a cell-type format whose parent is set to
	/// workbook.MaxXFCount.
	/// </summary>
	private List<int> CreateDefaultFormats()
	{
		List<int> list = new List<int>();
		BorderWriter format = new BorderWriter(workbook.AppImplementation, workbook);
		format.kql(true);
		CellFormatList record = format.kqz();
		record.aeki((ushort)workbook.MaxXFCount);
		record.aekg(CellFormatList.TXFType.XF_CELL);
		// The index is read from the object returned by the collection, not from the one built
		// locally.
		format = workbook.InnerExtFormats.kxk(format);
		list.Add(format.kqy());
		return list;
	}

	private BorderWriter ReadCellFormats(XmlReader reader, List<int> fontIndexes, List<XlsFill> fills, List<XlsBordersCollection> borders, List<int> styleIndexes, bool? defaultFlag, string elementName)
	{
		int stringKey = 16;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (fontIndexes == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (fills == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (borders == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", stringKey) + reader.LocalName);
		}
		if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
		{
			throw new XmlException(RecordTableEnumerator.b("", stringKey) + reader.LocalName);
		}

		BorderWriter format = new BorderWriter(workbook.AppImplementation, workbook);
		format.kql(true);
		CellFormatList record = format.kqz();

		// With the attribute present, the type is XF_STYLE even when styleIndexes is null, but
		// then the parent is left unset. The value is a position in styleIndexes, not a raw index.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			// ToUInt16 throws OverflowException for negative values or values above 65535.
			int parentIndex = XmlConvert.ToUInt16(reader.Value);
			if (styleIndexes != null)
			{
				record.aeki((ushort)styleIndexes[parentIndex]);
			}
			record.aekg(CellFormatList.TXFType.XF_STYLE);
		}
		else if (styleIndexes == null)
		{
			record.aeki((ushort)workbook.MaxXFCount);
			record.aekg(CellFormatList.TXFType.XF_CELL);
		}
		else
		{
			record.aeki((ushort)styleIndexes[0]);
			record.aekg(CellFormatList.TXFType.XF_STYLE);
		}

		// Runs before the number-format step, so state set here can make krd() true below.
		ReadCellFormat(reader, format, defaultFlag);
		ReadCellFormat(reader, format, fontIndexes, fills, borders);

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			if (format.krd())
			{
				format.kqr(true);
			}
			// A value that fails to parse leaves 0. A negative short makes Convert.ToUInt16 throw
			// OverflowException. For example, "164" gives 164, "abc" gives 0, and "-1" throws.
			short numberFormat = 0;
			short.TryParse(reader.Value, out numberFormat);
			record.aekc(Convert.ToUInt16(numberFormat));
			// The first position where aujt equals the stored id replaces it with aujs at the same
			// position. For example, aujt[3] == 164 and aujs[3] == 5 stores 5. With no match, the
			// parsed id is kept.
			for (int i = 0; i < workbook.InnerFormats.aujt.Count; i++)
			{
				if ((ushort)workbook.InnerFormats.aujt[i] == record.aekb())
				{
					record.aekc((ushort)workbook.InnerFormats.aujs[i]);
					break;
				}
			}
		}

		// Children are read only after all attributes, because ReadStyleChildren moves the reader
		// off the attribute nodes.
		ReadStyleChildren(reader, record);

		// Checked after children are read, so attributes applied by the child readers count here
		// as well.
		if (format.krd() && !format.__naea92132c4cbeb263e6ac2bf())
		{
			format.__n2c624232cdd221771294dfbb(true);
		}
		return format;
	}

	/// <summary>
	/// Dispatches each child element to its reader, leaving the reader on the parent's end element.
	/// An unrecognised child name throws NotImplementedException.
	/// </summary>
	private void ReadStyleChildren(XmlReader reader, CellFormatList record)
	{
		int stringKey = 7;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}

		// Earlier MoveToAttribute calls may leave the reader on an attribute. IsEmptyElement would
		// be false there, so the reader first returns to the element.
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
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("", stringKey))
				{
					ReadAlignment(reader, record);
				}
				else if (localName == RecordTableEnumerator.b("", stringKey))
				{
					ReadFormatAttributes(reader, record);
				}
				else
				{
					throw new NotImplementedException(reader.LocalName);
				}
			}
			// Skip moves past the whole current subtree, including any nodes the child reader did
			// not consume, so each loop step lands on the next sibling or on the end element.
			reader.Skip();
		}
	}

	/// <summary>
	/// Each present attribute overrides one alignment field on the record, and absent ones are left
	/// alone.
	/// </summary>
	private void ReadAlignment(XmlReader reader, CellFormatList record)
	{
		int stringKey = 5;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException();
		}
		if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
		{
			throw new XmlException();
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			string horizontal = reader.Value;
			// Parsing is case-insensitive, so "Center" and "center" both match. An unknown name
			// throws ArgumentException. The XLSX value is then cast to the record's enum.
			record.aekg((HorizontalAlignType)(XLSXHAlign)Enum.Parse(typeof(XLSXHAlign), horizontal, true));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			// XmlConvert.ToByte throws OverflowException above 255, and ToBoolean accepts only
			// "true", "false", "1" or "0".
			record.aekg(XmlConvert.ToByte(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			record.aekf(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			record.aeks(XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			record.aekp(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			record.aekj(XmlConvert.ToUInt16(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			record.aekc(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			string vertical = reader.Value;
			record.aekg((VerticalAlignType)(XLSXVAlign)Enum.Parse(typeof(XLSXVAlign), vertical, true));
		}
	}

	/// <summary>
	/// Sets two boolean fields on the record from attributes, and an absent attribute leaves its
	/// field unchanged.
	/// </summary>
	private void ReadFormatAttributes(XmlReader reader, CellFormatList record)
	{
		int stringKey = 13;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (record == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException(RecordTableEnumerator.b("", stringKey));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
		{
			throw new XmlException(RecordTableEnumerator.b("", stringKey));
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			record.aekb(XmlConvert.ToBoolean(reader.Value));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			record.aeke(XmlConvert.ToBoolean(reader.Value));
		}
	}

	/// <summary>
	/// Six attributes are handled the same way. When an attribute is present, its value goes to a
	/// setter on format. When it is absent and a default was given, the default goes to a setter on
	/// the record instead.
	/// </summary>
	private void ReadCellFormat(XmlReader reader, BorderWriter format, bool? defaultValue)
	{
		int stringKey = 12;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
		}

		CellFormatList record = format.kqz();
		// Any supplied default becomes true, so passing false behaves like passing true. Passing
		// null leaves absent fields untouched.
		if (defaultValue.HasValue)
		{
			defaultValue = true;
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			format.__n2c624232cdd221771294dfbb(XmlConvert.ToBoolean(reader.Value));
		}
		else if (defaultValue.HasValue)
		{
			record.aekq(defaultValue.Value);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			format.__n4a44dc15364204a80fe80e90(XmlConvert.ToBoolean(reader.Value));
		}
		else if (defaultValue.HasValue)
		{
			record.aekw(defaultValue.Value);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			format.__n19581e27de7ced00ff1ce50b(XmlConvert.ToBoolean(reader.Value));
		}
		else if (defaultValue.HasValue)
		{
			record.aekv(defaultValue.Value);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			format.kqr(XmlConvert.ToBoolean(reader.Value));
		}
		else if (defaultValue.HasValue)
		{
			record.aekj(defaultValue.Value);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			format.__n3fdba35f04dc8c462986c992(XmlConvert.ToBoolean(reader.Value));
		}
		else if (defaultValue.HasValue)
		{
			record.aeks(defaultValue.Value);
		}

		if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
		{
			format.__n4fc82b26aecb47d2868c4efb(XmlConvert.ToBoolean(reader.Value));
		}
		else if (defaultValue.HasValue)
		{
			record.aekz(defaultValue.Value);
		}
	}
}
