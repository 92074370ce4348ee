/*
 * Reads workbook-level spreadsheet XML with forward-only XmlReader passes, dispatching each child
 * element by its local name to a reader method and storing what it reads on the workbook passed to
 * the constructor. WriteSheetXml walks the workbook element's children, copying elements it does
 * not handle into a header writer and redirecting `sheets` to a separate stream. ReadSheetElements
 * fills caller dictionaries from a `sheetTypes` root. ParseWorksheetData then has each tab object
 * parse its own data, reporting counts to the application object as it goes. Every reader method
 * expects to be positioned on its element and advances past it.
 */
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

internal partial class ShapeXmlReader
{
	internal const byte MaxComponentValue = byte.MaxValue;

	private const byte MaxByteValue = byte.MaxValue;

	private const double ColorScaleBase = 170.0;

	public const int BaseIndexOffset = 4;

	private const string EscapeMarkerFirst = "_x000d_";

	private const string EscapeMarkerSecond = "_x000a_";

	private const string EscapeMarkerThird = "_x0000_";

	private const string EscapeMarkerFourth = "_x0008_";

	private const string EscapeMarkerFifth = "_x0009_";

	private XlsWorkbook workbook;

	private FormulaUtil formulaUtil;

	/// <summary>
	/// Parsers keyed by integer ids; the constructor registers three of them.
	/// </summary>
	private Dictionary<int, ShapeParser> shapeParsers = new Dictionary<int, ShapeParser>();

	private List<Color> indexedColors;

	private Dictionary<string, Color> namedColors;

	private Dictionary<string, XlsFont> majorFonts;

	private Dictionary<string, XlsFont> minorFonts;

	private bool enableAlternateContent;

	private XlsWorksheet activeSheet;

	private List<ConditionalFormatGroup> differentialFormats;

	private int? cachedFormatIndex = null;

	internal FormulaUtil FormulaUtility()
	{
		return formulaUtil;
	}

	internal XlsWorksheet ActiveWorksheet()
	{
		return activeSheet;
	}

	public ShapeXmlReader(XlsWorkbook book)
	{
		if (book == null)
		{
			throw new ArgumentNullException("book");
		}
		workbook = book;
		// Invariant number format keeps formula parsing independent of the current thread culture.
		formulaUtil = new FormulaUtil((ApplicationHost)workbook.AppImplementation, workbook, NumberFormatInfo.InvariantInfo, ',', ';');
		shapeParsers.Add(202, new DrawingShapeParser());
		shapeParsers.Add(201, new PictureShapeParser());
		shapeParsers.Add(75, new GroupShapeParser());
	}

	public Color GetNamedColor(string name)
	{
		return ParseColor(name, namedColors);
	}

	/// <summary>
	/// Exact dictionary match wins; only `fullColor` and `none` get a second lookup under `black`
	/// and `white`. That retry cannot recurse again, because neither substitute name is special. An
	/// unknown name returns whatever TryGetValue left in the out value, the default Color, not an
	/// exception.
	/// </summary>
	public static Color ParseColor(string name, Dictionary<string, Color> colors)
	{
		if (name == null || name.Length == 0)
		{
			throw new ArgumentOutOfRangeException("index");
		}
		Color value = ColorConverter.EmptyColor;
		bool found = colors.TryGetValue(name, out value);
		if (found)
		{
			return value;
		}
		if (name == "fullColor")
		{
			name = "black";
			return ParseColor(name, colors);
		}
		if (name == "none")
		{
			name = "white";
			return ParseColor(name, colors);
		}
		return value;
	}

	public void ReadSheetElements(XmlReader reader, IDictionary<string, string> relations, IDictionary<string, string> properties)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("relations");
		}
		if (properties == null)
		{
			throw new ArgumentNullException("properties");
		}
		// Skips the XML declaration, whitespace and comments to reach the root element.
		while (reader.NodeType != XmlNodeType.Element && !reader.EOF)
		{
			reader.Read();
		}
		if (reader.EOF)
		{
			throw new XmlException("Unexpected XML end!");
		}
		if (reader.LocalName != "sheetTypes" || reader.NamespaceURI != "urn:sheet-types")
		{
			throw new XmlException("Unexpected root element");
		}
		// Moves inside the root; the loop stops at the root's end element, leaving the reader
		// positioned on it.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
				case "chartsheet":
					ReadAttributeMap(reader, relations, "name", "type");
					break;
				case "dialogsheet":
					ReadAttributeMap(reader, properties, "name", "type");
					break;
				// Any child other than the two sheet kinds aborts the whole read.
				default:
					throw new NotImplementedException(reader.LocalName);
				}
				// Skip moves past the entire child, including its descendants, so the loop resumes
				// at the next sibling.
				reader.Skip();
			}
			else
			{
				reader.Read();
			}
		}
	}

	public void WriteSheetXml(XmlReader wbReader, RelationsCollection relations, ChartDataRecords records, string relationNamespace, Stream headerStream, Stream wbPartStream, ref List<Dictionary<string, string>> sheetEntries, Stream unknownPartsStream)
	{
		if (wbReader == null)
		{
			throw new ArgumentNullException("wbReader");
		}
		if (headerStream == null)
		{
			throw new ArgumentNullException("headerStream");
		}
		if (wbPartStream == null)
		{
			throw new ArgumentNullException("wbPartStream");
		}
		while (wbReader.NodeType != XmlNodeType.Element)
		{
			wbReader.Read();
		}
		if (wbReader.LocalName != "workbook")
		{
			throw new XmlException("Unexpected " + wbReader.LocalName);
		}
		// Passed with both writer variables by reference to SwitchToStreamWriter, so the writer
		// that receives later copied elements can change after fileVersion, fileSharing or
		// workbookPr.
		bool flag = false;
		StreamWriter streamWriter = new StreamWriter(headerStream);
		XmlWriter xmlWriter = UtilityMethods.buq(streamWriter);
		xmlWriter.WriteStartElement("workbook", "workbook");
		wbReader.Read();
		// Both stay 0 unless a workbookPr element supplies values; they are written to the
		// workbook only after the loop ends.
		int activeTab = 0;
		int num = 0;
		while (wbReader.NodeType != XmlNodeType.EndElement)
		{
			if (wbReader.NodeType == XmlNodeType.Element)
			{
				switch (wbReader.LocalName)
				{
				case "fileVersion":
					ReadDefinedNames(wbReader);
					SwitchToStreamWriter(ref flag, ref xmlWriter, ref streamWriter, wbPartStream);
					break;
				case "fileSharing":
					ReadSheetContent(wbReader, relations, records, relationNamespace);
					SwitchToStreamWriter(ref flag, ref xmlWriter, ref streamWriter, wbPartStream);
					break;
				case "workbookPr":
					sheetEntries = ReadWorkbookSheets(wbReader, out activeTab, out num);
					SwitchToStreamWriter(ref flag, ref xmlWriter, ref streamWriter, wbPartStream);
					break;
				case "workbookProtection":
					ReadWorkbookProtection(wbReader);
					break;
				case "bookViews":
					ReadPageBreaks(wbReader);
					break;
				case "calcPr":
					ReadCalculationProperties(wbReader);
					break;
				case "fileRecoveryPr":
					ReadExternalBook(wbReader, workbook.DataHolder.almp());
					break;
				case "sheets":
				{
					// `sheets` bypasses the header writer and is copied whole to its own UTF-8
					// writer over unknownPartsStream.
					XmlWriter writer = UtilityMethods.buq(unknownPartsStream, Encoding.UTF8);
					writer.WriteNode(wbReader, false);
					break;
				}
				case "definedNames":
					ReadDefinedNamesSection(wbReader);
					break;
				case "oleSize":
					ReadOleSize(wbReader);
					break;
				case "externalReferences":
					ReadDataHolderEntries(wbReader);
					break;
				default:
					// WriteNode with defattr false copies the unhandled element and advances past
					// it, so the loop needs no extra Read here.
					xmlWriter.WriteNode(wbReader, false);
					break;
				}
			}
			else
			{
				wbReader.Read();
			}
		}
		workbook.ActiveSheetIndex = activeTab;
		workbook.DisplayedTab = num;
		// Closes the `workbook` element opened before the loop; Flush pushes the buffered XML into
		// the underlying stream.
		xmlWriter.WriteEndElement();
		xmlWriter.Flush();
	}

	public void ReadOleSize(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.LocalName != "pic")
		{
			throw new XmlException("IMG element required");
		}
		// Only an `r:id` attribute changes OleSize; its value is a key whose looked-up object must
		// be a CellRange or the cast throws.
		if (reader.MoveToAttribute("r:id"))
		{
			MellaRio.CellRange cellRange = (MellaRio.CellRange)workbook.AppImplementation.__n6b86b273ff34fce19d6b804e()[reader.Value];
			workbook.OleSize = cellRange;
		}
	}

	public void NotifyWorksheets()
	{
		MellaRio.Collections.WorksheetsCollection worksheetsCollection = workbook.Worksheets as MellaRio.Collections.WorksheetsCollection;
		foreach (MellaRio.Core.IWorksheet item in worksheetsCollection)
		{
			XlsWorksheet xlsWorksheet = (XlsWorksheet)item;
			xlsWorksheet.DataHolder.uwm(xlsWorksheet);
		}
	}

	public void ParseWorksheetData(Dictionary<int, int> dictionary)
	{
		ITabSheets objects = workbook.Objects;
		UnitConverter progress = workbook.AppImplementation;
		// The reported total is the tab count plus four. With 3 tabs the total is 7, and the loop
		// reports 4 first, then 5, 6 and 7, so the last report equals the total.
		int num = objects.Count + 4;
		progress.vab(4L, num);
		int i = 0;
		for (int count = objects.Count; i < count; i++)
		{
			XlsWorksheetBase xlsWorksheetBase = (XlsWorksheetBase)objects[i];
			xlsWorksheetBase.ParseData(dictionary);
			// Each tab is marked unsaved after its data has been parsed.
			xlsWorksheetBase.IsSaved = false;
			progress.vab((long)i + 4L + 1L, num);
		}
	}

	private void ReadDataHolderEntries(XmlReader reader)
	{
		if (reader.LocalName != "definedNames")
		{
			throw new XmlException();
		}
		// An empty element has no children or end tag, so only the final Read is needed to step
		// past it.
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
					case "definedName":
						ReadNamedValue(reader);
						break;
					// Unknown children and non-element nodes are skipped rather than rejected.
					default:
						reader.Skip();
						break;
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}
		// Consumes the end tag, or the empty element itself, leaving the reader on the next
		// sibling.
		reader.Read();
	}

	private void ReadNamedValue(XmlReader reader)
	{
		// An attribute that is absent stays null and is still passed on as null.
		string name = null;
		string value = null;
		if (reader.LocalName != "definedName")
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute("name"))
		{
			name = reader.Value;
		}
		// The comment value is taken only from the attribute in the `urn:defined-names` namespace.
		if (reader.MoveToAttribute("comment", "urn:defined-names"))
		{
			value = reader.Value;
		}
		workbook.DataHolder.almb(name, value);
		// MoveToElement returns from the attribute to the element so Skip advances past the whole
		// definedName.
		reader.MoveToElement();
		reader.Skip();
	}
}
