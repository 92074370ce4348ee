/*
 * Reads workbook-level spreadsheet XML into an XlsWorkbook. The constructor builds a FormulaUtil
 * with invariant number formatting and registers three shape parsers keyed by integer.
 * ReadWorkbook walks the root element's children: it sends recognized ones to dedicated reader
 * methods and copies the rest through an XmlWriter, first onto relationsStream and then onto
 * whichever writer SwitchWriter leaves in place. ParseWorksheets and SaveWorksheets then go
 * through the workbook's sheets, while ReadAttributeMaps and ReadSheetElement read style sheet
 * children into dictionaries or the workbook's name/value store.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookXmlReader
{
	internal const byte OpaqueAlpha = 255;
	private const byte FullByte = 255;
	private const double SampleHeightFactor = 170.0;
	public const int BaseRowOffset = 4;
	/// <summary>
	/// Escape sequences in the OOXML _xHHHH_ form for control characters that cannot appear
	/// literally in XML text.
	/// </summary>
	private const string EscapeMarkerCarriageReturn = "_x000d_";
	private const string EscapeMarkerLineFeed = "_x000a_";
	private const string EscapeMarkerNull = "_x0000_";
	private const string EscapeMarkerBackspace = "_x0008_";
	private const string EscapeMarkerTab = "_x0009_";

	private XlsWorkbook workbook;
	private FormulaUtil formulaUtil;
	private List<Color> colors;
	private Dictionary<string, Color> colorsByName;
	private Dictionary<string, XlsFont> fontsByName;
	private Dictionary<string, XlsFont> fontsByKey;
	private bool alternateContentEnabled;
	private XlsWorksheet activeSheet;

	internal FormulaUtil FormulaUtility
	{
		get { return formulaUtil; }
	}

	internal XlsWorksheet ActiveSheet
	{
		get { return activeSheet; }
	}

	/// <summary>
	/// Maps an integer key to the parser for that kind of shape; it is filled in the constructor.
	/// </summary>
	private Dictionary<int, ShapeParser> shapeParsers = new Dictionary<int, ShapeParser>();
	private int? ThemeIndex = null;

	public WorkbookXmlReader(XlsWorkbook workbook)
	{
		if (workbook == null)
			throw new ArgumentNullException("workbook");

		this.workbook = workbook;
		formulaUtil = new FormulaUtil(
			(ApplicationImplementation)this.workbook.AppImplementation, this.workbook,
			NumberFormatInfo.InvariantInfo, ',', ';');

		shapeParsers.Add(202, new LegacyShapeParser());
		shapeParsers.Add(201, new ControlShapeParser());
		shapeParsers.Add(75, new TextShapeParser());
	}

	public Color ResolveColor(string name)
	{
		return ParseColor(name, colorsByName);
	}

	/// <summary>
	/// Throws for a null or empty name; otherwise the result comes from a lookup in the given map.
	/// </summary>
	public static Color ParseColor(string name, Dictionary<string, Color> colors)
	{
		if (name == null || name.Length == 0)
			throw new ArgumentOutOfRangeException("name");

		Color result = ApplicationConstants.EmptyColor;
		if (colors.TryGetValue(name, out result))
			return result;

		if (name == "")
		{
			name = "transparent";
			return ParseColor(name, colors);
		}

		if (name == "")
		{
			name = "";
			return ParseColor(name, colors);
		}

		return result;
	}

	/// <summary>
	/// Requires the first element to be a styleSheet root. Each child element is read as one
	/// attribute pair into one of the two maps, and any unexpected child name throws
	/// NotImplementedException.
	/// </summary>
	public void ReadAttributeMaps(XmlReader reader, IDictionary<string, string> inlineData,
		IDictionary<string, string> cellStyleToCSS)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (inlineData == null)
			throw new ArgumentNullException("inlineData");
		if (cellStyleToCSS == null)
			throw new ArgumentNullException("cellStyleToCSS");

		// Passes over declarations, whitespace and comments before the root; reaching end of input
		// here means there is no root, which is reported as XmlException.
		while (reader.NodeType != XmlNodeType.Element && !reader.EOF)
			reader.Read();

		if (reader.EOF)
			throw new XmlException("");

		if (reader.LocalName != "styleSheet" || reader.NamespaceURI != "")
			throw new XmlException("");

		reader.Read();

		string name;

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}

			name = reader.LocalName;
			if (name == "style")
				ReadAttributePair(reader, inlineData, "", "");
			else if (name == "")
				ReadAttributePair(reader, cellStyleToCSS, "", "");
			else
				throw new NotImplementedException(reader.LocalName);

			// Moves past the current child so the loop sees the next sibling; the loop stops at
			// the styleSheet end tag.
			reader.Skip();
		}
	}

	/// <summary>
	/// Reads the workbook root element. The comments list is replaced only if its section is
	/// present.
	/// </summary>
	public void ReadWorkbook(XmlReader reader, RelationsCollection relations, ChartContext chartContext,
		string parentRId, Stream relationsStream, Stream trailingStream,
		ref List<Dictionary<string, string>> comments, Stream drawingRelationsStream)
	{
		bool empty = false;

		StreamWriter sw = null;

		XmlWriter xw = null;

		string name;

		int firstVisibleWorksheet = 0;
		int displayedTab = 0;
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (relationsStream == null)
			throw new ArgumentNullException("relationsStream");
		if (trailingStream == null)
			throw new ArgumentNullException("");

		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();

		if (reader.LocalName != "")
			throw new XmlException("" + reader.LocalName);

		empty = false;
		// Copied elements go inside one wrapper element on relationsStream until SwitchWriter
		// replaces the writer.
		sw = new StreamWriter(relationsStream);
		xw = UtilityMethods.CreateXmlWriter(sw);
		xw.WriteStartElement("", "");
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}

			name = reader.LocalName;
			if (name == null)
			{
				xw.WriteNode(reader, false);
			}
			else if (name == "")
			{
				ReadWorkbookHeader(reader);
				// The writer and its state are passed by ref, so SwitchWriter can redirect the
				// copy output for the elements that follow.
				SwitchWriter(ref empty, ref xw, ref sw, trailingStream);
			}
			else if (name == "")
			{
				ReadWorkbookElements(reader, relations, chartContext, parentRId);
				SwitchWriter(ref empty, ref xw, ref sw, trailingStream);
			}
			else if (name == "")
			{
				// Also yields the active sheet and displayed tab indexes, which are applied only
				// after the loop finishes.
				comments = ReadRowAttributeMaps(reader, out firstVisibleWorksheet, out displayedTab);
				SwitchWriter(ref empty, ref xw, ref sw, trailingStream);
			}
			else if (name == "")
			{
				ReadCalcProperties(reader);
			}
			else if (name == "")
			{
				ReadCellElement(reader);
			}
			else if (name == "")
			{
				ReadWorkbookProtection(reader);
			}
			else if (name == "")
			{
				ReadFileVersion(reader, workbook.DataHolder.GetFileVersion());
			}
			else if (name == "")
			{
				XmlWriter extensionWriter = UtilityMethods.CreateXmlWriter(drawingRelationsStream, Encoding.UTF8);
				extensionWriter.WriteNode(reader, false);
			}
			else if (name == "")
			{
				ReadWorkbookProperties(reader);
			}
			else if (name == "")
			{
				ReadSheetElement(reader);
			}
			else
			{
				// WriteNode copies the whole element and advances the reader past it, so the loop
				// keeps moving.
				xw.WriteNode(reader, false);
			}
		}

		// Both indexes stay 0 when their section is absent.
		workbook.ActiveSheetIndex = firstVisibleWorksheet;

		workbook.DisplayedTab = displayedTab;
		// Closes the wrapper element on whichever writer is current at this point.
		xw.WriteEndElement();
		xw.Flush();
	}

	public void SaveWorksheets()
	{
		foreach (XlsWorksheet sheet in workbook.Worksheets)
			sheet.DataHolder.SaveWorksheet(sheet);
	}

	/// <summary>
	/// Progress runs from 4 up to the sheet count plus 4, one step per sheet; with 3 sheets the
	/// total is 7 and the reports are 4, 5, 6 and 7.
	/// </summary>
	public void ParseWorksheets(Dictionary<int, int> defaultXFIndexes)
	{
		ITabSheets sheets = workbook.Objects;
		SheetStore progress = workbook.AppImplementation;
		int countTotal = sheets.Count + 4;
		progress.ReportProgress(4, countTotal);
		int i = 0;
		int count = sheets.Count;
		while (i < count)
		{
			XlsWorksheetBase sheet = (XlsWorksheetBase)sheets[i];
			sheet.ParseData(defaultXFIndexes);
			// The sheet is marked unsaved after its data is parsed.
			sheet.IsSaved = false;
			progress.ReportProgress(i + 4 + 1, countTotal);
			i++;
		}
	}

	/// <summary>
	/// Reads a styleSheet element and passes each cellStyle child to ReadAttributePair while
	/// skipping every other child. The final Read steps past the end tag, or past the element
	/// itself when it is empty.
	/// </summary>
	private void ReadSheetElement(XmlReader reader)
	{
		if (reader.LocalName != "styleSheet")
			throw new XmlException();

		if (!reader.IsEmptyElement)
		{
			reader.Read();

			string name;

			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}

				name = reader.LocalName;
				if (name == "cellStyle")
					ReadAttributePair(reader);
				else
					reader.Skip();
			}
		}

		reader.Read();
	}

	/// <summary>
	/// Either value stays null when its attribute is missing, and it is stored that way.
	/// </summary>
	private void ReadAttributePair(XmlReader reader)
	{
		if (reader.LocalName != "cellStyle")
			throw new XmlException();

		string name = null;
		string value = null;

		if (reader.MoveToAttribute("name"))
			name = reader.Value;

		if (reader.MoveToAttribute("builtinId", ""))
			value = reader.Value;

		workbook.DataHolder.AddNameValue(name, value);
		// The reader sits on an attribute, so it returns to the element before Skip moves past the
		// whole cellStyle.
		reader.MoveToElement();
		reader.Skip();
	}
}
