/*
 * Reads SpreadsheetML XML, the Office 2003 XML spreadsheet format, into workbook objects.
 * ReadWorkbook handles one worksheet element: it creates a worksheet from the element's name
 * attribute, applies the right-to-left flag, and then walks the child elements. It hands each
 * recognized child (table, names, worksheet options, page breaks) to its own reader. ReadTable
 * applies the default row height and column width, then walks row and column children, feeding the
 * current row and column positions into each call and keeping the value it returns. Static lookup
 * tables translate alignment text into enum values.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.XmlNaming;
using MellaRio.Core.Spreadsheet.DataValidations;

/// <summary>
/// SpreadsheetML deserializer.
/// </summary>
internal partial class WorksheetXmlReader : XlsObject
{
	#region Const

	/// <summary>
	/// Text used to recognize the XML declaration and the mso-application processing instruction
	/// that mark a file as SpreadsheetML.
	/// </summary>
	private const string XmlDeclarationVersion = "version=\"1.0\"";

	private const string XmlPiTarget = "xml";

	// office marks
	private const string ProgIdAttribute = "progid=\"Excel.Sheet\"";
	private const string MsoApplicationTarget = "mso-application";

	// namespaces
	private const string OfficeNamespace = "urn:schemas-microsoft-com:office:office";
	private const string ExcelNamespace = "urn:schemas-microsoft-com:office:excel";
	private const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";
	private const string HtmlNamespace = "http://www.w3.org/TR/REC-html40";

	private const string SubscriptStyle = "Subscript";
	private const string SuperscriptStyle = "Superscript";

	private const string BoldTag = "B";
	private const string ItalicTag = "I";
	private const string UnderlineTag = "U";
	private const string StrikeTag = "S";

	private const string SpanTag = "Span";
	private const string SubTag = "Sub";
	private const string SupTag = "Sup";
	private const string FontTag = "Font";


	private const int DefaultFontSize = 10;
	private const string NoneValue = "None";
	private const string DefaultFontName = "Arial";

	private const string VersionAttribute = "version";
	private const string VersionValue = "1.0";

	#endregion

	#region Fields

	private XlsWorkbook workbook;
	private Dictionary<string, int> nameIndexes = new Dictionary<string, int>();
	private List<string> collectedNames = new List<string>();
	private Dictionary<long, CellRecord> cellRecords = new Dictionary<long, CellRecord>();

	private FormulaUtil formulaUtil;
	#endregion

	/// <summary>
	/// Initializes a new instance of the <see cref="WorksheetXmlReader"/> class.
	/// </summary>
	/// <param name="application">Application object.</param>
	/// <param name="parent">Parent object.</param>
	public WorksheetXmlReader(ApplicationHost application, object parent)
		: base(application, parent)
	{
	}

	#region Static

	/// <summary>
	/// Alignment names dictionary.
	/// </summary>
	private static Dictionary<string, HorizontalAlignType> horizontalAlignMap =
		new Dictionary<string, HorizontalAlignType>(9);


	/// <summary>
	/// Translates SpreadsheetML vertical alignment text into the enum; "None" is read as Bottom.
	/// </summary>
	private static Dictionary<string, VerticalAlignType> verticalAlignMap =
		new Dictionary<string, VerticalAlignType>(7);


	private static Dictionary<string, string> AliasMap = new Dictionary<string, string>(10);


	/// <summary>
	/// Runs once for the type, before its first use, to fill the shared lookup tables.
	/// </summary>
	static WorksheetXmlReader()
	{
		horizontalAlignMap.Add("Left", HorizontalAlignType.General);
		horizontalAlignMap.Add("Left", HorizontalAlignType.Left);
		horizontalAlignMap.Add("Center", HorizontalAlignType.Center);
		horizontalAlignMap.Add("Right", HorizontalAlignType.Right);
		horizontalAlignMap.Add("Fill", HorizontalAlignType.Fill);
		horizontalAlignMap.Add("Justify", HorizontalAlignType.Justify);
		horizontalAlignMap.Add("CenterAcrossSelection",HorizontalAlignType.CenterAcrossSelection);
		horizontalAlignMap.Add("Distributed", HorizontalAlignType.Distributed);
		horizontalAlignMap.Add("None", HorizontalAlignType.General);

		verticalAlignMap.Add("Bottom", VerticalAlignType.Bottom);
		verticalAlignMap.Add("Top", VerticalAlignType.Top);
		verticalAlignMap.Add("Bottom", VerticalAlignType.Bottom);
		verticalAlignMap.Add("Center", VerticalAlignType.Center);
		verticalAlignMap.Add("Justify", VerticalAlignType.Justify);
		verticalAlignMap.Add("Distributed", VerticalAlignType.Distributed);
		verticalAlignMap.Add("None", VerticalAlignType.Bottom);

		AliasMap.Add("None", "Diagonal");
		AliasMap.Add("Around", "DiagonalUp");
		AliasMap.Add("", "DiagonalDown");
		AliasMap.Add("", "Between");
		AliasMap.Add("Top", "EdgeTop");
		AliasMap.Add("Left", "EdgeLeft");
		AliasMap.Add("Right", "EdgeRight");
		AliasMap.Add("Bottom", "EdgeBottom");
		AliasMap.Add("Left", "InsideVertical");
		AliasMap.Add("Top", "InsideHorizontal");
	}
	#endregion

	#region Private methods

	/// <summary>
	/// Expects the reader to be positioned on a worksheet element; the worksheet is created from
	/// its name attribute, so a missing or empty name raises XmlReadException before anything is
	/// added to the book.
	/// </summary>
	private void ReadWorkbook(XmlReader reader, XlsWorkbook book)
	{
		if (reader == null)
			throw new ArgumentNullException(nameof(reader));

		if (book == null)
			throw new ArgumentNullException(nameof(book));

		if (!reader.MoveToAttribute(SSImpl.tagName, SpreadsheetNamespace) || string.IsNullOrEmpty(reader.Value))
			throw new XmlReadException(InternalNames.SS_WORKBOOK,
				InternalNames.SS_WORKBOOK);

		XlsWorksheet worksheet = (XlsWorksheet)book.Worksheets.Create(reader.Value);

		if (reader.MoveToAttribute(SSImpl.tagRightToLeft, SpreadsheetNamespace))
			worksheet.IsRightToLeft = XmlConvert.ToBoolean(reader.Value);

		// MoveToAttribute leaves the reader on an attribute; returning to the element makes
		// IsEmptyElement and Read act on the element itself.
		reader.MoveToElement();

		if (reader.IsEmptyElement)
			return;

		// Steps to the first child; the loop then runs until the reader reaches this element's end
		// tag.
		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == SSImpl.tagTable && reader.NamespaceURI == SpreadsheetNamespace)
				ReadTable(reader, worksheet);

			if (reader.LocalName == SSImpl.tagNames && reader.NamespaceURI == SpreadsheetNamespace)
				ReadNamedRanges(reader, worksheet.Names, worksheet.Index + 1);

			if (reader.LocalName == SSImpl.tagWorksheetOptions && reader.NamespaceURI == ExcelNamespace)
				ReadSheetView(reader, worksheet);

			if (reader.LocalName == SSImpl.tagPageBreaks && reader.NamespaceURI == ExcelNamespace)
				ReadPageBreaks(reader, worksheet);

			// Skip moves past the current node and its whole subtree to the next sibling, so
			// whitespace and unrecognized elements are passed over.
			reader.Skip();
		}
	}

	private void ReadTable(XmlReader reader, XlsWorksheet worksheet)
	{
		if (reader == null)
			throw new ArgumentNullException(nameof(reader));

		if (worksheet == null)
			throw new ArgumentNullException(InternalNames.SS_WORKBOOK);

		// Setting StandardHeightFlag together with the height records that the default row height
		// came from the file.
		if (reader.MoveToAttribute(SSImpl.tagDefaultRowHeight, SSImpl.tagHtmlNameSpace))
		{
			worksheet.DefaultRowHeight = XmlConvert.ToDouble(reader.Value);
			worksheet.StandardHeightFlag = true;
		}

		// The width is given in points and is converted to pixels and then to column-width units.
		// The (int) cast truncates the pixel count, so 48.7 pixels becomes 48 before the final
		// conversion.
		if (reader.MoveToAttribute(SSImpl.tagDefaultColumnWidth, SSImpl.tagHtmlNameSpace))
		{
			double defWidth = XmlConvert.ToDouble(reader.Value);
			defWidth = ReservedHandle.ConvertUnits((float)defWidth, MeasureUnits.Point, MeasureUnits.Pixel);
			defWidth = worksheet.PixelsToColumnWidth((int)defWidth);
			worksheet.DefaultColumnWidth = defWidth;
		}

		reader.MoveToElement();

		if (reader.IsEmptyElement)
			return;

		reader.Read();
		// The positions carry across siblings: each ReadRows or ReadColumns call receives the last
		// position and returns the updated one, which the next matching element then uses.
		int rowIndex = 0;
		int columnIndex = 0;

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.LocalName == SSImpl.tagRow && reader.NamespaceURI == SSImpl.tagNameSpace)
				rowIndex = ReadRows(reader, worksheet, rowIndex);

			if (reader.LocalName == SSImpl.tagColumn && reader.NamespaceURI == SSImpl.tagNameSpace)
				columnIndex = ReadColumns(reader, worksheet, columnIndex);

			// Advances to the next sibling after each child, whether or not it was recognized, so
			// the loop ends at the table's end tag.
			reader.Skip();
		}
	}

	#endregion
}
