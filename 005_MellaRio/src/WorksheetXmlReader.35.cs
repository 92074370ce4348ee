/*
 * Reads the workbook part of a spreadsheet package from XML and loads what it finds into an
 * XlsWorkbook: sheet lists, defined names, protection, calculation and file-version settings, OLE
 * size and relationship maps. ReadWorkbookXml is the driver; it walks the root's child elements,
 * hands each known one to a dedicated reader, and copies every other element unchanged into an XML
 * writer over the workbook stream. BeginXmlStream runs after some sections and can swap that
 * writer. After the XML is read, RefreshWorksheets and ParseSheetData update and parse each sheet,
 * and ParseSheetData reports progress as it goes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
	internal const Byte defaultPasswordHash = 255;
	private const Byte MaxAlphaChannel = 255;
	private const Double DefaultColumnWidthUnits = 170d;
	public const Int32 HeaderRowOffset = 4;
	/// <summary>
	/// Strings of the form _xHHHH_ are the Office Open XML escape for the character with hex code
	/// HHHH; this one stands for a carriage return.
	/// </summary>
	private const String x000d_ = "_x000d_";

	private const String LineFeedEscape = "_x000a_";

	private const String x0000_ = "_x0000_";

	private const String x0008_ = "_x0008_";

	private const String TabEscape = "_x0009_";
	private XlsWorkbook book;

	private FormulaUtil m_formulaUtil;

	private List<Color> palette;

	private Dictionary<String, Color> NamedColors;

	private Dictionary<String, XlsFont> MajorFonts;

	private Dictionary<String, XlsFont> MinorFonts;

	private Boolean enableUserToExcludePalettes;

	private XlsWorksheet m_sheet;

	private List<ConditionalFormatBlock> conditionalFormatBlocks;

	/// <summary>
	/// Static, so one cache is shared by every reader instance in the process.
	/// </summary>
	private static Dictionary<String, Object> sharedCache;

	internal FormulaUtil Formulas
	{
		get
		{
			return m_formulaUtil;
		}
	}

	internal XlsWorksheet ActiveSheet
	{
		get
		{
			return m_sheet;
		}
	}

	private Dictionary<Int32, ShapeParser> shapeParsers = new Dictionary<Int32, ShapeParser>();
	private Int32? _shType = null;

	/// <summary>
	/// The formula helper uses the invariant number format, so how formula numbers are read does
	/// not depend on the current culture. Three shape parsers are registered in shapeParsers, each
	/// keyed by an integer.
	/// </summary>
	public WorksheetXmlReader(XlsWorkbook book)
	{
		if (book == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("\xc8\xb8\x9a\xb9\x8e\xa3\x8b\xa9\x8d\x91\xd3\xc7", 16));
		}
		this.book = book;
		m_formulaUtil = new FormulaUtil((CollectionOwner)this.book.AppImplementation, this.book, NumberFormatInfo.InvariantInfo, ',', ';');
		shapeParsers.Add(202, new TextShapeParser());
		shapeParsers.Add(201, new PictureShapeParser2());
		shapeParsers.Add(75, new PictureShapeParser());
	}

	public Color GetNamedColor(String colorString)
	{
		return ResolveColor(colorString, NamedColors);
	}

	/// <summary>
	/// Looks the name up in the given dictionary. On a miss, TryGetValue leaves default(Color), and
	/// that is returned unless the name matches one of the fallback names tested below. In that
	/// case the name is swapped for another and resolved again through a recursive call. Null or
	/// empty names throw ArgumentOutOfRangeException before any lookup.
	/// </summary>
	public static Color ResolveColor(String colorString, Dictionary<String, Color> dict)
	{
		if (colorString == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("\x80\xab\xa7\xb0\x95\x8c\x93\xff\x80\x8f\x92\x89\xe1\x9c\x97\x9d\x81\x9c\xd2\xe7\x86\xb3\x91\x95\x91\xe2\xd1\xcc\xc3\xd0\x1e\x80\x91\x8e\x90\x87\x3c\xf0\xd9\xd5\x98\xde\xd0\xdb\x84\x91\xca\xd6\xca\xdf\x8e\x92\xdf\x18\x0b\x16\xda\xb2\x91\x7f\x8a\x95\x85\x80", 15));
		}
		if (colorString.Length == 0)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("\x80\xab\xa7\xb0\x95\x8c\x93\xff\x80\x8f\x92\x89\xe1\x9c\x97\x9d\x81\x9c\xd2\xe7\x86\xb3\x91\x95\x91\xe2\xd1\xcc\xc3\xd0\x1e\x80\x91\x8e\x90\x87\x3c\xf0\xd9\xd5\x98\xde\xd0\xdb\x84\x91\xca\xd6\xca\xdf\x8e\x92\xdf\x18\x0b\x16\xda\xb2\x91\x7f\x8a\x95\x85\x80", 15));
		}
		Color retValue = DefaultColors.Empty;
		Boolean gotValue = dict.TryGetValue(colorString, out retValue);
		if (!gotValue)
		{
			if (colorString == RecordTableEnumerator.GetString("\x37\x0a\x16\x69\x20\x0f\x11\x6f\x31\x0f\x03", 15))
			{
				colorString = RecordTableEnumerator.GetString("", 15);
				retValue = ResolveColor(colorString, dict);
			}
			else if (colorString == RecordTableEnumerator.GetString("", 15))
			{
				colorString = RecordTableEnumerator.GetString("", 15);
				retValue = ResolveColor(colorString, dict);
			}
		}
		return retValue;
	}

	/// <summary>
	/// Expects the first element to be a root with a given local name and namespace; it throws
	/// XmlException if the document ends first or the root does not match. Each child element fills
	/// relations or relations2 through ReadAttributePairs, and an unrecognised child throws
	/// NotImplementedException.
	/// </summary>
	public void ReadNamedElements(XmlReader reader, IDictionary<String, String> relations, IDictionary<String, String> relations2)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("\xc8\xb8\x9a\xb9\x8e\xa3\x8b\xa9\x8d\x91\xd3\xc7", 7));
		}
		if (relations == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 7));
		}
		if (relations2 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 7));
		}
		// Skips the declaration, whitespace and comments so that the check below sees the real
		// root.
		while (reader.NodeType != XmlNodeType.Element && !reader.EOF)
		{
			reader.Read();
		}
		if (reader.EOF)
		{
			throw new XmlException(RecordTableEnumerator.GetString("", 7));
		}
		if (reader.LocalName != RecordTableEnumerator.GetString("", 7) || reader.NamespaceURI != RecordTableEnumerator.GetString("\x87\xbe\x9e\x8a\x95\x89\x99\x11\x93\xd9\xb6\x96\x80\x84\x95\x8b\x87\x93\x8b\x95\x95\xb1\x8f\x94\x90", 7))
		{
			throw new XmlException(RecordTableEnumerator.GetString("", 7));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			String name = reader.LocalName;
			if (name == RecordTableEnumerator.GetString("\x9e\xdf\xc1\x91\x8c\x86\x9d\x97\x8b\x85\xbd\x8c\x96\x9a\x88\x97", 7))
			{
				ReadAttributePairs(reader, relations, RecordTableEnumerator.GetString("\x88\xc1\xb5\x9b\x98\x9b\x99\xcb\x90\xee\x84\x8c\x8c\x91\x8b\x85\x9a\x9a\xc3\x8b\x86\x9e\x95\x8e\x8c\x9c", 7), RecordTableEnumerator.GetString("\x86\xd0\xb5\x94\x93\x9d\x90\xee\x8c\x8b\x9d\x91\x89\x8f\x8f", 7));
			}
			else if (name == RecordTableEnumerator.GetString("", 7))
			{
				ReadAttributePairs(reader, relations2, RecordTableEnumerator.GetString("", 7), RecordTableEnumerator.GetString("", 7));
			}
			else
			{
				throw new NotImplementedException(reader.LocalName);
			}
			// Skip moves past the whole child, whatever ReadAttributePairs left the reader on, so
			// the loop always moves forward.
			reader.Skip();
		}
	}

	/// <summary>
	/// Runs until the first EndElement at the loop's level, which is the root's closing tag. Each
	/// handler must leave the reader past its element, or the loop never moves forward. Elements
	/// with no handler are copied through WriteNode, which also advances the reader.
	/// </summary>
	public void ReadWorkbookXml(XmlReader reader, RelationsCollection relations, WorkbookSerializer chartData, String path, Stream workbookStream, Stream outputStream, ref List<Dictionary<String, String>> sheetEntries, Stream externalStream)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("\xc8\xb8\x9a\xb9\x8e\xa3\x8b\xa9\x8d\x91\xd3\xc7", 18));
		}
		if (workbookStream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 18));
		}
		if (outputStream == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 18));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != RecordTableEnumerator.GetString("", 18))
		{
			throw new XmlException(String.Concat(RecordTableEnumerator.GetString("", 18), reader.LocalName));
		}
		Boolean saved = false;
		StreamWriter sw = new StreamWriter(workbookStream);
		XmlWriter writer = UtilityMethods.CreateWriter((TextWriter)sw);
		writer.WriteStartElement(RecordTableEnumerator.GetString("\x94\xc7\x89\x8c\x9d\x90\x97\x11\xc3\xd5", 18), RecordTableEnumerator.GetString("\x8f\xd0\x8f\x9a\xb3\x96\x83\x99\x95\x9c\xcd\xc5\xc7\x97", 18));
		reader.Read();
		Int32 activeSheet = 0;
		Int32 firstVisibleTab = 0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			String name = reader.LocalName;
			if (name == null)
			{
				writer.WriteNode(reader, false);
				continue;
			}
			// The name-to-index table is built once, on the first call, and stored in a static
			// field on LookupTables2. Later calls, from any reader, reuse it.
			if (LookupTables2.WorkbookElementIndexes == null)
			{
				Dictionary<String, Int32> elementIndexes = new Dictionary<String, Int32>(11);
				elementIndexes.Add(RecordTableEnumerator.GetString("", 18), 0);
				elementIndexes.Add(RecordTableEnumerator.GetString("", 18), 1);
				elementIndexes.Add(RecordTableEnumerator.GetString("", 18), 2);
				elementIndexes.Add(RecordTableEnumerator.GetString("", 18), 3);
				elementIndexes.Add(RecordTableEnumerator.GetString("", 18), 4);
				elementIndexes.Add(RecordTableEnumerator.GetString("", 18), 5);
				elementIndexes.Add(RecordTableEnumerator.GetString("", 18), 6);
				elementIndexes.Add(RecordTableEnumerator.GetString("", 18), 7);
				elementIndexes.Add(RecordTableEnumerator.GetString("", 18), 8);
				elementIndexes.Add(RecordTableEnumerator.GetString("", 18), 9);
				elementIndexes.Add(RecordTableEnumerator.GetString("", 18), 10);
				LookupTables2.WorkbookElementIndexes = elementIndexes;
			}
			Int32 index;
			if (!LookupTables2.WorkbookElementIndexes.TryGetValue(name, out index))
			{
				writer.WriteNode(reader, false);
				continue;
			}
			switch (index)
			{
			case 0:
				ReadDefinedNames(reader);
				// saved, writer and sw are passed by reference, so BeginXmlStream can replace the
				// writer that later unknown elements are copied to.
				BeginXmlStream(ref saved, ref writer, ref sw, outputStream);
				break;
			case 1:
				ReadWorksheets(reader, relations, chartData, path);
				BeginXmlStream(ref saved, ref writer, ref sw, outputStream);
				break;
			case 2:
				// Also sets the active sheet and first visible tab. If this element is missing,
				// both stay 0 and the first sheet is used.
				sheetEntries = ReadRecordRows(reader, out activeSheet, out firstVisibleTab);
				BeginXmlStream(ref saved, ref writer, ref sw, outputStream);
				break;
			case 3:
				ReadCalculationProperties(reader);
				break;
			case 4:
				ReadWorksheetSection(reader);
				break;
			case 5:
				ReadWorkbookProtection(reader);
				break;
			case 6:
				ReadFileVersion(reader, book.DataHolder.GetFileVersion());
				break;
			case 7:
				// This element goes to its own stream, apart from the workbook copy.
				XmlWriter externalWriter = UtilityMethods.CreateWriter(externalStream, Encoding.UTF8);
				externalWriter.WriteNode(reader, false);
				break;
			case 8:
				ReadWorkbookProperties(reader);
				break;
			case 9:
				ReadOleSize(reader);
				break;
			case 10:
				ReadSheetElement(reader);
				break;
			default:
				writer.WriteNode(reader, false);
				break;
			}
		}
		// These are set only after the whole root has been read, because the element that supplies
		// them can come at any point.
		book.ActiveSheetIndex = activeSheet;
		book.DisplayedTab = firstVisibleTab;
		writer.WriteEndElement();
		writer.Flush();
	}

	/// <summary>
	/// Only when the named attribute is present is its value used as a key into the application's
	/// ranges, and the result is cast to CellRange. The reader is left on that attribute, not moved
	/// past the element.
	/// </summary>
	public void ReadOleSize(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("\xc8\xb8\x9a\xb9\x8e\xa3\x8b\xa9\x8d\x91\xd3\xc7", 9));
		}
		if (reader.LocalName != RecordTableEnumerator.GetString("", 9))
		{
			throw new XmlException(RecordTableEnumerator.GetString("", 9));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.GetString("\x93\xbd\x9f\x8b", 9)))
		{
			CellRange rng = (CellRange)book.AppImplementation.GetRanges()[reader.Value];
			book.OleSize = rng;
		}
	}

	/// <summary>
	/// Enumerates every worksheet and asks its own data holder to update it. Book.Worksheets must
	/// be a WorksheetsCollection, because the cast result is used without a check.
	/// </summary>
	public void RefreshWorksheets()
	{
		WorksheetsCollection sheets = book.Worksheets as WorksheetsCollection;
		using (IEnumerator<IWorksheet> enumerator = sheets.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				XlsWorksheet sheet = (XlsWorksheet)enumerator.Current;
				sheet.DataHolder.UpdateWorksheet(sheet);
			}
		}
	}

	/// <summary>
	/// Progress counts four fixed steps plus one for each sheet. With three sheets, total is 7 and
	/// the reports are 4, 5, 6 and 7, so the last report equals the total.
	/// </summary>
	public void ParseSheetData(Dictionary<Int32, Int32> sheetIndexes)
	{
		ITabSheets objects = book.Objects;
		UnitConverter app = book.AppImplementation;
		Int32 total = objects.Count + 4;
		app.ReportProgress(4L, (Int64)total);
		Int32 count = objects.Count;
		for (Int32 I = 0; I < count; I++)
		{
			XlsWorksheetBase sheet = (XlsWorksheetBase)objects[I];
			sheet.ParseData(sheetIndexes);
			// Clearing IsSaved marks the freshly parsed sheet as changed.
			sheet.IsSaved = false;
			app.ReportProgress((Int64)(I + 4 + 1), (Int64)total);
		}
	}

	/// <summary>
	/// Child elements with the matching name go to ReadDataHolderEntry2, which must advance the
	/// reader. Any other node is skipped.
	/// </summary>
	private void ReadSheetElement(XmlReader reader)
	{
		if (reader.LocalName != RecordTableEnumerator.GetString("", 0))
		{
			throw new XmlException();
		}
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.GetString("", 0))
				{
					ReadDataHolderEntry2(reader);
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// Steps past the end tag, or past the element itself when it was empty, so the caller's
		// loop moves on to the next sibling.
		reader.Read();
	}
}
