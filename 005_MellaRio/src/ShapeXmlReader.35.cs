/*
 * Loads workbook-level XML into an XlsWorkbook. The constructor binds the workbook, a formula
 * helper and a table of shape parsers. ReadNameMappings and ConvertWorkbookXml walk the children
 * of a root element and dispatch each one by local name to a reader, and ConvertWorkbookXml copies
 * children it has no reader for into an output XML stream. ProcessWorksheets and ParseObjects walk
 * the workbook's sheets. Every reader shares one XmlReader and must leave it past the element it
 * consumed, or the dispatch loops stop advancing.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
{
	#region Constants

	internal const byte MaxByte = 0xFF;
	private const byte DefaultByteMax = 0xFF;
	private const double DefaultTintLevel = 170d;
	public const int IndexBase = 4;

	private const string CarriageReturnEscape = "_x000d_";
	private const string LineFeedEscape = "_x000a_";
	private const string NullEscape = "_x0000_";
	private const string BackspaceEscape = "_x0008_";
	private const string TabEscape = "_x0009_";

	#endregion

	#region Fields

	private XlsWorkbook workbook;
	private FormulaUtil formulaUtil;
	private List<Color> paletteColors;
	private Dictionary<string, Color> colorsByName;

	private Dictionary<string, XlsFont> fontsByName;
	private Dictionary<string, XlsFont> fontCache;

	/// <summary>
	/// Filled by the constructor with three parsers keyed by integer code.
	/// </summary>
	private Dictionary<int, ShapeParser> shapeParsers = new Dictionary<int, ShapeParser>();
	private bool enableAlternateContent;

	private int? activeIndex = null;
	private XlsWorksheet activeWorksheet;

	private List<DifferentialFormat> dxfStyles;
	#endregion

	#region Properties

	internal FormulaUtil Formulas
	{
		get { return formulaUtil; }
	}

	internal XlsWorksheet ActiveWorksheet
	{
		get { return activeWorksheet; }
	}

	#endregion

	#region Constructors and Destructor
	public ShapeXmlReader(XlsWorkbook book)
	{
		if (book == null)
			throw new ArgumentNullException("book");

		this.workbook = book;
		// Formulas are parsed with invariant number formatting, and the separators ',' and ';' are
		// fixed here rather than taken from the current culture.
		formulaUtil = new FormulaUtil((SpreadsheetApplication)workbook.AppImplementation, workbook, NumberFormatInfo.InvariantInfo, ',', ';');

		shapeParsers.Add(202, new FirstShapeParser());
		shapeParsers.Add(201, new SecondShapeParser());
		shapeParsers.Add(75, new ThirdShapeParser());
	}
	#endregion

	#region Methods

	public Color GetColor(string raw)
	{
		return ResolveColor(raw, colorsByName);
	}

	/// <summary>
	/// Throws ArgumentOutOfRangeException for a null or empty name, before the dictionary is
	/// touched.
	/// </summary>
	public static Color ResolveColor(string raw, Dictionary<string, Color> themeColors)
	{
		Color clr = Color.Empty;

		if (string.IsNullOrEmpty(raw))
			throw new ArgumentOutOfRangeException("raw");

		// For a name the dictionary lacks, TryGetValue leaves clr at default(Color) unless a
		// fallback branch below resolves it again recursively.
		bool found = themeColors.TryGetValue(raw, out clr);
		if (!found)
		{
			if (raw == "")
			{
				raw = "#000";
				clr = ResolveColor(raw, themeColors);
			}
			else if (raw == "")
			{
				raw = "";
				clr = ResolveColor(raw, themeColors);
			}
		}

		return clr;
	}

	public void ReadNameMappings(XmlReader reader, IDictionary<string, string> workSheetRelation, IDictionary<string, string> commentsRelation)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");

		if (workSheetRelation == null)
			throw new ArgumentNullException("workSheetRelation");

		if (commentsRelation == null)
			throw new ArgumentNullException("comments");

		// Skips the XML declaration, whitespace and comments so the root element can be checked;
		// running out of input raises an XmlException.
		while (reader.NodeType != XmlNodeType.Element && !reader.EOF)
			reader.Read();

		if (reader.EOF)
			throw new XmlException("");

		if (reader.LocalName != "" || reader.NamespaceURI != "")
			throw new XmlException("");

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == "Worksheet")
					ReadAttributes(reader, workSheetRelation, "", "");
				else if (name == "")
					ReadAttributes(reader, commentsRelation, "", "");
				else
					throw new NotImplementedException(reader.LocalName);

				// Skip moves past the whole child element, so the loop sees the next sibling
				// whatever ReadAttributes did with the reader.
				reader.Skip();
			}
			else
				reader.Read();
		}
	}

	public void ConvertWorkbookXml(XmlReader reader, RelationsCollection relations, RelationResolver resolver, string path, Stream docPropsStream, Stream appPropsStream, ref List<Dictionary<string, string>> parsedDefinedName, Stream customPropsStream)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (docPropsStream == null)
			throw new ArgumentNullException("");
		if (appPropsStream == null)
			throw new ArgumentNullException("");

		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();

		if (reader.LocalName != "")
			throw new XmlException("" + reader.LocalName);

		// The flag and the writer pair are passed by ref to StartNewWriter, so later pass-through
		// elements go to whichever writer it leaves in place.
		bool autoUpdatesBackup = false;
		StreamWriter workbookStreamWriter = new StreamWriter(docPropsStream);
		XmlWriter workbookWriter = UtilityMethods.bqz(workbookStreamWriter);
		workbookWriter.WriteStartElement("WorkbookView", "WorkbookView");
		reader.Read();

		// Both stay 0 unless the section read by ReadRows supplies values through its out
		// parameters.
		int activeSheet = 0;
		int displayedSheet = 0;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == "DefinedName")
				{
					ReadDefinedNames(reader);
					StartNewWriter(ref autoUpdatesBackup, ref workbookWriter, ref workbookStreamWriter, appPropsStream);
				}
				else if (name == "")
				{
					ReadWorkbookElement(reader, relations, resolver, path);
					StartNewWriter(ref autoUpdatesBackup, ref workbookWriter, ref workbookStreamWriter, appPropsStream);
				}
				else if (name == "")
				{
					parsedDefinedName = ReadRows(reader, out activeSheet, out displayedSheet);
					StartNewWriter(ref autoUpdatesBackup, ref workbookWriter, ref workbookStreamWriter, appPropsStream);
				}
				else if (name == "")
				{
					ReadCalcProperties(reader);
				}
				else if (name == "")
				{
					ReadRecordSection(reader);
				}
				else if (name == "")
				{
					ReadWorkbookProtection(reader);
				}
				else if (name == "")
				{
					ReadFileVersion(reader, workbook.DataHolder.ajvr());
				}
				else if (name == "")
				{
					// This section is copied verbatim into customPropsStream as UTF-8, in its own
					// writer separate from the pass-through writer.
					XmlWriter writer = UtilityMethods.bqz(customPropsStream, Encoding.UTF8);
					writer.WriteNode(reader, false);
				}
				else if (name == "")
				{
					ReadWorkbookProperties(reader);
				}
				else if (name == "")
				{
					ReadChildElements(reader);
				}
				else
				{
					// Elements with no dedicated reader are copied whole, and WriteNode also
					// advances the reader past them.
					workbookWriter.WriteNode(reader, false);
				}
			}
			else
				reader.Read();
		}

		workbook.ActiveSheetIndex = activeSheet;
		workbook.DisplayedTab = displayedSheet;

		// Closes the WorkbookView wrapper that was opened before the loop, and the flush pushes
		// buffered output to the underlying stream.
		workbookWriter.WriteEndElement();
		workbookWriter.Flush();
	}

	public void ProcessWorksheets()
	{
		foreach (IWorksheet sheet in workbook.Worksheets as WorksheetsCollection)
			((XlsWorksheet)sheet).DataHolder.uac(sheet);
	}

	public void ParseObjects(Dictionary<int, int> data)
	{
		ITabSheets worksheets = workbook.Objects;
		FeatureFlags application = workbook.AppImplementation;

		// Progress is reported against the sheet count plus four steps. With 3 sheets, actionCount
		// is 7, the first report is 4, and the loop then reports 5, 6 and 7.
		int actionCount = worksheets.Count + 4;
		application.udq(4L, actionCount);

		for (int i = 0, n = worksheets.Count; i < n; i++)
		{
			XlsWorksheetBase worksheet = (XlsWorksheetBase)worksheets[i];
			worksheet.ParseData(data);
			// Each sheet is marked unsaved after its data is parsed.
			worksheet.IsSaved = false;

			application.udq(i + 4 + 1, actionCount);
		}
	}

	private void ReadChildElements(XmlReader reader)
	{
		if (reader.LocalName != "")
			throw new XmlException();

		// An empty element has no children or end tag, so the final Read alone moves past it.
		// Otherwise that Read consumes the end tag after the loop.
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.LocalName == "")
						ReadAttributePair(reader);
					else
						reader.Skip();
				}
				else
					reader.Skip();
			}
		}

		reader.Read();
	}

	private void ReadAttributePair(XmlReader reader)
	{
		if (reader.LocalName != "")
			throw new XmlException();

		string first = null;
		string second = null;

		// Either attribute may be absent, and a missing one reaches the DataHolder call as null.
		if (reader.MoveToAttribute(""))
			first = reader.Value;

		if (reader.MoveToAttribute("", ""))
			second = reader.Value;

		workbook.DataHolder.ajvd(first, second);
		// MoveToAttribute left the reader on an attribute node, so it returns to the element
		// before Skip can move past the whole element.
		reader.MoveToElement();
		reader.Skip();
	}

	private void ReadFileVersion(XmlReader reader, FileVersion version)
	{
		if (reader.LocalName != "")
			throw new XmlException();

		// Each attribute is looked up on its own, and a missing one sets its property to null,
		// replacing any value the version already held.
		version.ApplicationName = reader.MoveToAttribute("") ? reader.Value : null;
		version.BuildVersion = reader.MoveToAttribute("") ? reader.Value : null;
		version.LowestEdited = reader.MoveToAttribute("") ? reader.Value : null;
		version.LastEdited = reader.MoveToAttribute("") ? reader.Value : null;
		version.CodeName = reader.MoveToAttribute("") ? reader.Value : null;

		reader.MoveToElement();
		reader.Skip();
	}
	#endregion
}
