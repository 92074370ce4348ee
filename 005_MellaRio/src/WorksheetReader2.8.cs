/*
 * Reads pieces of worksheet XML with an XmlReader and hands the parsed values to the worksheet,
 * its DataHolder or the sheet's protection settings. Each reader method expects the reader on its
 * element's start tag and moves it past what it consumes, so a calling loop can go on from the
 * next node. Two methods copy a whole subtree as it stands into a MemoryStream through a UTF-8
 * XmlWriter instead of parsing it. Protection attributes are folded into one SheetProtectionType
 * value by a per-attribute handler, and which handler is used depends on whether the sheet is a
 * chart.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2
{
	/// <summary>
	/// Builds an OleEmbeddedData from the current element's attributes and, when the first child
	/// has the expected name, a CellGroup filled from that child's attributes and two ReadAnchor
	/// results; an empty element is skipped and gives a result with nothing set.
	/// </summary>
	public OleEmbeddedData ReadSheetData(XmlReader reader, XlsWorksheet worksheet, OleObject oleObject)
	{
		OleEmbeddedData result = new OleEmbeddedData();
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return result;
		}
		if (reader.MoveToAttribute("R"))
		{
			// int.Parse throws FormatException on a non-integer value.
			result.zfe(int.Parse(reader.Value));
		}
		if (reader.MoveToAttribute("t", "http://schemas.openxmlformats.org/spreadsheetml/2006/main"))
		{
			string relationId = reader.Value;
			WorksheetDataHolder dataHolder = worksheet.DataHolder;
			// The relationship id is registered with the DataHolder, together with the worksheet
			// and OLE object, before it is stored on the result.
			dataHolder.uxw(worksheet, relationId, oleObject);
			result.zfe(relationId);
		}
		// MoveToElement leaves the attribute so that Read advances into the element's children.
		reader.MoveToElement();
		reader.Read();
		if (reader.LocalName == RecordTableEnumerator.b("", 16))
		{
			CellGroup group = new CellGroup();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				// A non-element node such as whitespace is skipped and ends the loop rather than
				// being stepped over.
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					break;
				}
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
				{
					group.fae(int.Parse(reader.Value));
				}
				if (reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
				{
					group.fag(int.Parse(reader.Value));
				}
				reader.MoveToElement();
				reader.Read();
				if (reader.LocalName == RecordTableEnumerator.b("", 16))
				{
					group.fag(ReadAnchor(reader));
				}
				if (reader.LocalName == RecordTableEnumerator.b("", 16))
				{
					group.fae(ReadAnchor(reader));
				}
			}
			result.zfe(group);
		}
		return result;
	}

	/// <summary>
	/// Parses a reference shaped like "[n]!Sheet" and returns the URL of external workbook n, which
	/// is one-based. For example "[2]!'Data'" gives bookPart "2" and returns
	/// ExternWorkbooks[1].URL. A missing '!' or missing brackets raise XmlException.
	/// </summary>
	private string ResolveExternalUrl(string reference, OleObject oleObject)
	{
		string bookPart;
		string sheetPart;
		int num = reference.IndexOf('!');
		if (num < 0)
		{
			throw new XmlException();
		}
		bookPart = reference.Substring(0, num);
		sheetPart = reference.Substring(num + 1, reference.Length - num - 1);
		if ((bookPart[0] != '[') || (bookPart[bookPart.Length - 1] != ']'))
		{
			throw new XmlException();
		}
		bookPart = bookPart.Substring(1, bookPart.Length - 2);
		if ((sheetPart[0] == '\'') && (sheetPart[sheetPart.Length - 1] == '\''))
			sheetPart = sheetPart.Substring(1, sheetPart.Length - 2);
		// Int32.Parse throws on a non-numeric index, so "[x]!Sheet" fails here.
		int bookIndex = Int32.Parse(bookPart);
		sheetPart = sheetPart.Replace("\"\"", "\"");
		XlsExternWorkbook xlsExternWorkbook = asmy.ExternWorkbooks[bookIndex - 1];
		return xlsExternWorkbook.URL;
	}

	/// <summary>
	/// Walks the children of the current element, sends each oleObject child to
	/// ReadOleObjectRelation, skips every other node, then reads past the end tag.
	/// </summary>
	private void ReadWorksheetEntry(XmlReader reader, XlsWorksheet worksheet, string partPath)
	{
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		if (reader.IsEmptyElement)
		{
			// An empty element has no end tag, so one Read moves past it.
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			switch (reader.LocalName)
			{
				case "oleObject":
					ReadOleObjectRelation(reader, worksheet, partPath);
					break;
				default:
					reader.Skip();
					break;
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Takes the relationship id from the url attribute in the relationships namespace, registers
	/// it with the DataHolder along with the part path, and returns it. A wrong element name or a
	/// missing attribute raises XmlException.
	/// </summary>
	private string ReadOleObjectRelation(XmlReader reader, XlsWorksheet worksheet, string partPath)
	{
		string text;
		if (reader == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 16));
		}
		if (worksheet == null)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 16));
		}
		if (reader.LocalName != "autoPageBreaks")
		{
			throw new XmlException();
		}
		if (!reader.MoveToAttribute("url", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
		{
			throw new XmlException();
		}
		text = reader.Value;
		worksheet.DataHolder.uxw(worksheet, text, partPath);
		reader.MoveToElement();
		// Skip after MoveToElement passes over the whole element, children included.
		reader.Skip();
		return text;
	}

	/// <summary>
	/// Copies the current element and its subtree, without default attributes, into a new
	/// MemoryStream kept on the worksheet; WriteNode also advances the reader past the element.
	/// </summary>
	private void CaptureExtLst(XmlReader reader, XlsWorksheet worksheet)
	{
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter xmlWriter = UtilityMethods.bur(memoryStream, Encoding.UTF8);
		xmlWriter.WriteNode(reader, false);
		// Flush pushes buffered output into the stream before it is stored; the stream's position
		// is left at its end.
		xmlWriter.Flush();
		worksheet.ExtLstStream = memoryStream;
	}

	/// <summary>
	/// Like CaptureExtLst, but it requires a phoneticPr element and gives the captured stream to
	/// the DataHolder.
	/// </summary>
	private void StoreWorksheetXml(XmlReader reader, XlsWorksheet worksheet)
	{
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.LocalName != "phoneticPr")
		{
			throw new XmlException();
		}
		WorksheetDataHolder dataHolder = worksheet.DataHolder;

		MemoryStream memoryStream = new MemoryStream();
		XmlWriter xmlWriter = UtilityMethods.bur(memoryStream, Encoding.UTF8);
		xmlWriter.WriteNode(reader, false);
		xmlWriter.Flush();
		dataHolder.uxw(memoryStream);
	}

	/// <summary>
	/// Reads the legacy password, the contents flag, per-option flags and optional hash data,
	/// applies them through boy, sets ProtectContents, then steps past the element.
	/// </summary>
	private void ReadSheetProtection(XmlReader reader, XlsWorksheetBase sheet, string contentAttribute)
	{
		SheetProtectionType sheetProtectionType;
		ushort num;
		bool protectContents;
		string[] attributeNames;
		ReadHandler readFlag;
		EncodedName encodedName;
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 3))
		{
			throw new XmlException();
		}
		sheetProtectionType = SheetProtectionType.None;
		num = 0;
		if (reader.MoveToAttribute("password"))
		{
			string text = reader.Value;
			// The password is hexadecimal: "CC1A" parses to 52250. More than four hex digits
			// overflow ushort and throw.
			num = ushort.Parse(text, NumberStyles.AllowHexSpecifier);
		}
		protectContents = false;
		if (reader.MoveToAttribute(contentAttribute))
		{
			protectContents = XmlConvert.ToBoolean(reader.Value);
		}
		// The name list is indexed in step with lby (flag) and lbz (default), so those arrays must
		// be at least as long as either name list.
		attributeNames = ProtectionAttributes.lbx;
		readFlag = new ReadHandler(ReadProtectionFlag);
		if (sheet is XlsChart)
		{
			attributeNames = ProtectionAttributes.lbv;
			readFlag = new ReadHandler(ReadProtectionFlags);
		}
		for (int i = 0; i < attributeNames.Length; i++)
		{
			sheetProtectionType = readFlag(reader, attributeNames[i], ProtectionAttributes.lby[i], ProtectionAttributes.lbz[i], sheetProtectionType);
		}
		encodedName = null;
		// Hash, salt and spin count are read only when algorithmName is present; bad base64 throws
		// FormatException.
		if (reader.MoveToAttribute("algorithmName"))
		{
			encodedName = new EncodedName();
			encodedName.arcr = reader.Value;
			if (reader.MoveToAttribute("hashValue"))
			{
				encodedName.arcs = Convert.FromBase64String(reader.Value);
			}
			if (reader.MoveToAttribute("saltValue"))
			{
				encodedName.arct = Convert.FromBase64String(reader.Value);
			}
			if (reader.MoveToAttribute("spinCount"))
			{
				encodedName.arcu = XmlConvert.ToInt32(reader.Value);
			}
		}
		if (encodedName == null)
		{
			sheet.boy(num, sheetProtectionType);
		}
		else
		{
			sheet.boy(num, sheetProtectionType, encodedName);
		}
		sheet.ProtectContents = protectContents;
		// If the next node is this element's end tag, a second Read steps past it.
		reader.Read();
		if (reader.NodeType == XmlNodeType.EndElement)
		{
			reader.Read();
		}
	}

	/// <summary>
	/// For each protectedRange child, builds one CellRange from its space-separated sqref and adds
	/// an AllowEditRange keyed by evf().
	/// </summary>
	private void ReadAllowEditRanges(XmlReader reader, XlsWorksheet worksheet)
	{
		string text = null;
		string text2 = null;
		string text3 = null;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 0))
		{
			throw new XmlException();
		}
		reader.Read();
		while (reader.LocalName == "protectedRange")
		{
			// Reset on each pass so that an attribute missing from one range does not carry over
			// from the previous one.
			text = null;
			text2 = null;
			text3 = null;
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
			{
				text = reader.Value;
			}
			if (reader.MoveToAttribute("sqref"))
			{
				text2 = reader.Value;
			}
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
			{
				text3 = reader.Value;
			}
			// "A1:B2 D4" gives two addresses; the first becomes the range and D4 is combined into
			// it.
			string[] addresses = text2.Split(' ');
			if (addresses.Length > 0)
			{
				CellRange range = (CellRange)worksheet.Range[addresses[0]];
				for (int i = 1; i < addresses.Length; i++)
				{
					range.AddCombinedRange((CellRange)worksheet.Range[addresses[i]]);
				}
				AllowEditRange allowEditRange = new AllowEditRange(text3, range, text);
				worksheet.AllowEditRanges.Add(allowEditRange.evf(), allowEditRange);
			}
			reader.Read();
		}
		reader.Read();
	}

	/// <summary>
	/// The attribute is inverted: true clears the flag, false sets it, and defaultValue applies
	/// when the attribute is absent. For example a value of "0" is false, so the flag is OR-ed in.
	/// </summary>
	private SheetProtectionType ReadProtectionFlag(XmlReader reader, string attributeName, SheetProtectionType flag, bool defaultValue, SheetProtectionType sheetProtectionType)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		// A null or empty attribute name is rejected before the reader is queried.
		if (attributeName == null || attributeName.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 3));
		}
		bool isSet = defaultValue;
		if (reader.MoveToAttribute(attributeName))
		{
			isSet = XmlConvert.ToBoolean(reader.Value);
		}
		if (isSet)
		{
			sheetProtectionType &= ~flag;
		}
		else
		{
			sheetProtectionType |= flag;
		}
		return sheetProtectionType;
	}
}
