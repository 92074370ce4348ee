/*
 * Holds the names and namespace URIs used to write SpreadsheetML package parts, plus a serializer
 * that wires shape and record writers to a workbook and writes several workbook-level XML parts.
 * The constructor binds one XlsWorkbook and fills three writer tables: two keyed by integer and
 * one keyed by shape Type, all exposed or used by the other partial parts. WriteWorkbookPart
 * drives a fixed sequence of helper writers into one XmlWriter, so the order of its calls is the
 * order of the output elements. WriteCalcProperties and WriteWorkbookPr each emit one element
 * whose attributes come from workbook settings. Every method writes to a caller-supplied writer
 * and never flushes or closes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class Excel2007Serializer
{
	/// <summary>
	/// The workbook being serialized, set once by the constructor and never null after it succeeds.
	/// </summary>
	private XlsWorkbook workbook;

	/// <summary>
	/// Formula helper built in the constructor with invariant number formatting and fixed ',' and
	/// ';' separators, so formula text does not depend on the culture of the machine running the
	/// export.
	/// </summary>
	private FormulaUtil formulaUtil;

	private RecordExtractor recordExtractor;

	private const int BufferSize = 8192;

	/// <summary>
	/// Writers looked up by an integer key, filled in the constructor and handed out live through
	/// RecordWriters.
	/// </summary>
	private Dictionary<int, ShapeWriter> recordWriters = new Dictionary<int, ShapeWriter>();

	/// <summary>
	/// Separate integer-keyed table for chart content; key 75 appears here and in recordWriters,
	/// each mapped to a different writer, so the two tables must not be merged.
	/// </summary>
	private Dictionary<int, ShapeWriter> chartRecordWriters = new Dictionary<int, ShapeWriter>();

	/// <summary>
	/// Keys are concrete Type objects; a plain dictionary lookup with a subclass's type will not
	/// find an entry registered for its base type.
	/// </summary>
	private Dictionary<Type, ShapeWriter> ShapeWriters = new Dictionary<Type, ShapeWriter>();

	private List<Stream> WorksheetStreams;

	/// <summary>
	/// Sheet reported by CurrentWorksheet; only the read side is in this file.
	/// </summary>
	private XlsWorksheet currentSheet;

	/// <summary>
	/// The declaration text states UTF-8 and standalone="yes".
	/// </summary>
	public const string XmlDeclaration = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>";

	public const string ContentTypesNamespace = "http://schemas.openxmlformats.org/package/2006/content-types";

	public const string HyperlinkRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";

	public const string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

	public const string XdrPrefix = "xdr";

	public const string SpreadsheetDrawingNamespace = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";

	public const string MainNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

	public const string WorksheetRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";

	public const string ChartsheetRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet";

	public const string ExtendedPropertiesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";

	public const string CorePropertiesNamespace = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";

	public const string X14SpreadsheetNamespace = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";

	public const string ExtensionUri1 = "{E15A36E0-9728-4e99-A89B-3F7291B0FE68}";

	public const string ExcelMainNamespace = "http://schemas.microsoft.com/office/excel/2006/main";

	public const string ExtensionUri2 = "{05C60535-1F16-4fd2-B633-F4F36F0B64E0}";

	public const string MarkupCompatibilityPrefix = "mc";

	public const string MarkupCompatibilityNamespace = "http://schemas.openxmlformats.org/markup-compatibility/2006";

	public const string CorePropertiesPrefix = "cp";

	public const string DublinCoreElementsNamespace = "http://purl.org/dc/elements/1.1/";

	public const string DublinCorePrefix = "dc";

	public const string DublinCoreTermsNamespace = "http://purl.org/dc/terms/";

	public const string DublinCoreTermsPrefix = "dcterms";

	public const string DublinCoreTypeNamespace = "http://purl.org/dc/dcmitype/";

	public const string DublinCoreTypePrefix = "dcmitype";

	public const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";

	public const string XsiPrefix = "xsi";

	public const string CustomPropertiesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/custom-properties";

	public const string DocPropsVTypesNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes";

	public const string OleObjectContentType = "application/vnd.openxmlformats-officedocument.oleObject";

	public const string BinaryExtension = "bin";

	public const string VTypesPrefix = "vt";

	public const string RelationPrefix = "r";

	public const string X14Prefix = "x14";

	public const string XmPrefix = "xm";

	/// <summary>
	/// Element and attribute names for the content-types, workbook and relationship parts. Several
	/// names share the same text (three constants hold "name", two hold "extLst"), so changing one
	/// of them leaves the others unchanged.
	/// </summary>
	public const string TypesElement = "Types";

	public const string ExtensionName = "Extension";

	public const string DefaultTag = "Default";

	public const string ContentTypeName = "ContentType";

	public const string OverrideElement = "Override";

	public const string PartNameAttribute = "PartName";

	public const string WorkbookTag = "workbook";

	public const string SheetsElementName = "sheets";

	public const string SheetTag = "sheet";

	public const string NameAttribute2 = "name";

	public const string SheetIdAttribute = "sheetId";

	public const string IdAttribute = "id";

	public const string IdName = "Id";

	public const string StateAttribute = "state";

	public const string CalcPrElement = "calcPr";

	public const string CalcIdAttribute = "calcId";

	public const string TabSelectedAttribute = "tabSelected";

	public const string CalcModeAttribute = "calcMode";

	public const string HiddenValue = "hidden";

	public const string VeryHiddenValue = "veryHidden";

	public const string VisibleValue = "visible";

	public const string RelationshipsElement = "Relationships";

	public const string RelationshipElement = "Relationship";

	public const string TypeAttribute = "Type";

	public const string TargetAttribute = "Target";

	public const string TargetModeAttribute = "TargetMode";

	public const string ExternalValue = "External";

	public const string MergeCellsElement = "mergeCells";

	public const string CountAttribute = "count";

	public const string MergeCellElement = "mergeCell";

	public const string RefAttribute = "ref";

	public const string DefinedNamesElement = "definedNames";

	public const string DefinedNameElement = "definedName";

	public const string DefinedNameAttribute = "name";

	public const string LocalSheetIdAttribute = "localSheetId";

	/// <summary>
	/// Names used when writing the style sheet: fonts, colors, number formats, fills and borders.
	/// </summary>
	public const string StyleSheetElement = "styleSheet";

	public const string FontsElement = "fonts";

	public const string FontElement = "font";

	public const string BoldElement = "b";

	public const string ItemElement = "i";

	public const string UnderlineElement = "u";

	public const string ValAttribute = "val";

	public const string SizeElement = "sz";

	public const string StrikeElement = "strike";

	public const string NameAttribute = "name";

	public const string ColorElement = "color";

	public const string IndexedAttribute = "indexed";

	public const string ThemeAttribute = "theme";

	public const string TintAttribute = "tint";

	public const string RgbAttribute = "rgb";

	public const string AutoAttribute = "auto";

	public const string IndexedColorsElement = "indexedColors";

	public const string ColorsElement = "colors";

	public const string RgbColorElement = "rgbColor";

	public const string ShadowElement = "shadow";

	public const string VertAlignElement = "vertAlign";

	public const string FamilyElement = "family";

	public const string CharsetElement = "charset";

	public const string SchemeElement = "scheme";

	public const string NumFmtsElement = "numFmts";

	public const string NumFmtElement = "numFmt";

	public const string NumFmtIdAttribute = "numFmtId";

	public const string FormatCodeAttribute = "formatCode";

	public const string FillsTag = "fills";

	public const string FillElement = "fill";

	public const string PatternFillElement = "patternFill";

	public const string GradientFillElement = "gradientFill";

	public const string TypeLowerAttribute = "type";

	public const string LinearValue = "linear";

	public const string PathValue = "path";

	public const string DegreeAttribute = "degree";

	public const string BottomElement = "bottom";

	public const string LeftElement = "left";

	public const string RightElement = "right";

	public const string TopElement = "top";

	public const string StopElement = "stop";

	public const string PositionAttribute = "position";

	public const string PatternTypeAttribute = "patternType";

	public const string BgColorElement = "bgColor";

	public const string FgColorElement = "fgColor";

	public const string BordersElement = "borders";

	public const string BorderElement = "border";

	public const string StyleAttribute = "style";

	public const string BorderColorElement = "color";

	/// <summary>
	/// Worksheet, row, column and cell element and attribute names; several one-letter names such
	/// as "r", "s" and "t" are reused by different constants for different parents.
	/// </summary>
	public const string WorksheetElement = "worksheet";

	public const string DimensionElement = "dimension";

	public const string SheetDataElement = "sheetData";

	public const string CellElement = "c";

	public const string CellMetadataAttribute = "cm";

	public const string PhAttribute = "ph";

	public const string CellRefAttribute = "r";

	public const string StyleIndexAttribute = "s";

	public const string CellTypeAttribute = "t";

	public const string ValueMetadataAttribute = "vm";

	public const string FormulaElement = "f";

	public const string ValueElement = "v";

	public const string InlineStringElement = "is";

	public const string RunPropertiesElement = "rPr";

	public const string RunFontElement = "rFont";

	public const string ColsElement = "cols";

	public const string ColElement = "col";

	public const string MinAttribute = "min";

	public const string MaxAttribute = "max";

	public const string WidthAttribute = "width";

	public const string ColumnStyleAttribute = "style";

	public const string CustomWidthAttribute = "customWidth";

	public const string BestFitAttribute = "bestFit";

	public const string RowElement = "row";

	public const string RowIndexAttribute = "r";

	public const string HeightAttribute = "ht";

	public const string HiddenAttribute = "hidden";

	public const string CustomFormatAttribute = "customFormat";

	public const string CustomHeightAttribute = "customHeight";

	public const string CollapsedAttribute = "collapsed";

	public const string OutlineLevelAttribute = "outlineLevel";

	public const string ThickBotAttribute = "thickBot";

	public const string ThickTopAttribute = "thickTop";

	public const string InlineTypeAttribute = "t";

	public const string AcaAttribute = "aca";

	public const string SharedIndexAttribute = "si";

	public const string SharedRefAttribute = "ref";

	public const string AuthorsElement = "authors";

	public const string AuthorElement = "author";

	public const string CommentListElement = "commentList";

	public const string CommentElement = "comment";

	public const string TextElement = "text";

	public const string CommentsElement = "comments";

	public const string AuthorIdAttribute = "authorId";

	public const string NAttribute = "n";

	public const string CellStyleXfsElement = "cellStyleXfs";

	public const string CellXfsElement = "cellXfs";

	public const string DxfsElement = "dxfs";

	public const string TableStylesElement = "tableStyles";

	public const string TableStyleElement = "tableStyle";

	public const string TableStyleItemElement = "tableStyleElement";

	public const string DefaultTableStyleAttribute = "defaultTableStyle";

	public const string DefaultPivotStyleAttribute = "defaultPivotStyle";

	public const string XfElement = "xf";

	public const string FontIdAttribute = "fontId";

	public const string FillIdAttribute = "fillId";

	public const string BorderIdAttribute = "borderId";

	public const string XfIdAttribute = "xfId";

	public const string CellStylesElement = "cellStyles";

	public const string CellStyleElement = "cellStyle";

	public const string BuiltinIdAttribute = "builtinId";

	public const string ILevelAttribute = "iLevel";

	public const string ApplyAlignmentAttribute = "applyAlignment";

	public const string ApplyBorderAttribute = "applyBorder";

	public const string ApplyFontAttribute = "applyFont";

	public const string ApplyNumberFormatAttribute = "applyNumberFormat";

	public const string ApplyFillAttribute = "applyFill";

	public const string ApplyProtectionAttribute = "applyProtection";

	public const string AlignmentElement = "alignment";

	public const string ProtectionElement = "protection";

	public const string IndentAttribute = "indent";

	public const string HorizontalAttribute = "horizontal";

	public const string JustifyLastLineAttribute = "justifyLastLine";

	public const string ReadingOrderAttribute = "readingOrder";

	public const string ShrinkToFitAttribute = "shrinkToFit";

	public const string TextRotationAttribute = "textRotation";

	public const string WrapTextAttribute = "wrapText";

	public const string VerticalAttribute = "vertical";

	public const string HiddenProtectionAttribute = "hidden";

	public const string LockedAttribute = "locked";

	/// <summary>
	/// Boolean constants kept next to the name constants for use as attribute values or defaults.
	/// </summary>
	public const bool FalseValue = false;

	public const bool TrueValue = true;

	public const string QuotePrefixAttribute = "quotePrefix";

	public const string DiagonalDownAttribute = "diagonalDown";

	public const string DiagonalUpAttribute = "diagonalUp";

	public const string SharedStringTableElement = "sst";

	public const string UniqueCountAttribute = "uniqueCount";

	public const string SharedStringItemElement = "si";

	public const string SharedStringTextElement = "t";

	public const string SharedStringRunElement = "r";

	public const string RootAttribute = "root";

	public const string SpaceAttribute = "space";

	public const string XmlPrefix = "xml";

	public const string PreserveValue = "preserve";

	/// <summary>
	/// Cell type values written in the "t" attribute of a cell; private, so only this class picks
	/// among them.
	/// </summary>
	private const string cellTypeNumber = "n";

	private const string cellTypeString = "s";

	private const string cellTypeBool = "b";

	private const string cellTypeError = "e";

	private const string cellTypeFormulaString = "str";

	private const string cellTypeInlineString = "inlineStr";

	/// <summary>
	/// Theme, differential-format, hyperlink and sheet-property names.
	/// </summary>
	public const string ThemeElement = "theme";

	public const string ThemeElementsElement = "themeElements";

	public const string ClrSchemeElement = "clrScheme";

	public const string ColorValAttribute = "val";

	public const string SysClrElement = "sysClr";

	public const string SysClrValAttribute = "val";

	public const string LastClrAttribute = "lastClr";

	public const string DxfElement = "dxf";

	public const string PhoneticPrElement = "phoneticPr";

	public const string PhoneticAttribute = "phonetic";

	public const string HyperlinksElement = "hyperlinks";

	public const string HyperlinkElement = "hyperlink";

	public const string DisplayAttribute = "display";

	public const string HyperlinkIdAttribute = "id";

	public const string LocationAttribute = "location";

	public const string HyperlinkRefAttribute = "ref";

	public const string TooltipAttribute = "tooltip";

	public const string SheetPrElement = "sheetPr";

	public const string PageSetUpPrElement = "pageSetUpPr";

	public const string FitToPageAttribute = "fitToPage";

	public const string TabColorElement = "tabColor";

	public const string OutlinePrElement = "outlinePr";

	public const string SummaryBelowAttribute = "summaryBelow";

	public const string SummaryRightAttribute = "summaryRight";

	public const string PictureValue = "picture";

	public const string FileUriPrefix = "file:///";

	public const string HttpUriPrefix = "http://";

	public const string SheetFormatPrElement = "sheetFormatPr";

	public const string ZeroHeightAttribute = "zeroHeight";

	public const string DefaultRowHeightAttribute = "defaultRowHeight";

	public const string DefaultColWidthAttribute = "defaultColWidth";

	public const string BaseColWidthAttribute = "baseColWidth";

	public const string ThickBottomAttribute = "thickBottom";

	public const string ThickTopFormatAttribute = "thickTop";

	public const string OutlineLevelColAttribute = "outlineLevelCol";

	public const string OutlineLevelRowAttribute = "outlineLevelRow";

	/// <summary>
	/// Workbook view, page break and sheet view names; the value constants below are the allowed
	/// strings for several enumerated attributes.
	/// </summary>
	public const string BookViewsElement = "bookViews";

	public const string WorkbookViewElement = "workbookView";

	public const string ActiveTabAttribute = "activeTab";

	public const string AutoFilterDateGroupingAttribute = "autoFilterDateGrouping";

	public const string FirstSheetAttribute = "firstSheet";

	public const string MinimizedAttribute = "minimized";

	public const string ShowHorizontalScrollAttribute = "showHorizontalScroll";

	public const string ShowSheetTabsAttribute = "showSheetTabs";

	public const string ShowVerticalScrollAttribute = "showVerticalScroll";

	public const string TabRatioAttribute = "tabRatio";

	public const string VisibilityAttribute = "visibility";

	public const string WindowHeightAttribute = "windowHeight";

	public const string WindowWidthAttribute = "windowWidth";

	public const string XWindowAttribute = "xWindow";

	public const string YWindowAttribute = "yWindow";

	public const string RowBreaksElement = "rowBreaks";

	public const string ColBreaksElement = "colBreaks";

	public const string BreakCountAttribute = "count";

	public const string ManualBreakCountAttribute = "manualBreakCount";

	public const string BreakElement = "brk";

	public const string BreakIdAttribute = "id";

	public const string ManAttribute = "man";

	public const string MaxBreakAttribute = "max";

	public const string MinBreakAttribute = "min";

	public const string SheetViewsElement = "sheetViews";

	public const string SheetViewElement = "sheetView";

	public const string ShowZerosAttribute = "showZeros";

	public const string WorkbookViewIdAttribute = "workbookViewId";

	public const string ZoomScaleAttribute = "zoomScale";

	public const string ZoomScaleNormalAttribute = "zoomScaleNormal";

	public const string ZoomScaleSheetLayoutViewAttribute = "zoomScaleSheetLayoutView";

	public const string ZoomScalePageLayoutViewAttribute = "zoomScalePageLayoutView";

	public const string ViewAttribute = "view";

	public const string PageLayoutValue = "pageLayout";

	public const string PageBreakPreviewValue = "pageBreakPreview";

	public const string NormalValue = "normal";

	public const string OneValue = "1";

	public const string ZeroValue = "0";

	public const string ColumnValue = "column";

	public const string StackedValue = "stacked";

	public const string GapValue = "gap";

	public const string ZeroDisplayValue = "zero";

	public const string SpanValue = "span";

	public const string CustomValue = "custom";

	public const string GroupValue = "group";

	public const string ShowGridLinesAttribute = "showGridLines";

	public const string RightToLeftAttribute = "rightToLeft";

	public const string DefaultGridColorAttribute = "defaultGridColor";

	public const string ColorIdAttribute = "colorId";

	public const string CustomPropertiesElement = "customProperties";

	public const string CustomPrElement = "customPr";

	public const string IgnoredErrorsElement = "ignoredErrors";

	public const string IgnoredErrorElement = "ignoredError";

	public const string OleUpdateOnCallValue = "OLEUPDATE_ONCALL";

	public const string OleUpdateAlwaysValue = "OLEUPDATE_ALWAYS";

	public const string ExtLstElement = "extLst";

	public const string SqrefAttribute = "sqref";

	public const string FileVersionAttribute = "fileVersion";

	public const string RupBuildAttribute = "rupBuild";

	public const string LastEditedAttribute = "lastEdited";

	public const string LowestEditedAttribute = "lowestEdited";

	public const string WorkbookPrElement = "workbookPr";

	public const string Date1904Attribute = "date1904";

	public const string FullPrecisionAttribute = "fullPrecision";

	public const string AppNameAttribute = "appName";

	public const string XlPrefix = "xl";

	private const string windowProtection = "windowProtection";

	public const string FunctionGroupsAttribute = "functionGroups";

	public const string CodeNameAttribute = "codeName";

	private const string spans = "spans";

	public const string ExtensionListElement = "extLst";

	public const string ExtElement = "ext";

	public const string CaAttribute = "ca";

	private const int ContinueState = 32;

	public const string TransitionEvaluationAttribute = "transitionEvaluation";

	public const string ShowRowColHeadersAttribute = "showRowColHeaders";

	private const string excelVersionString = "12.0000";

	/// <summary>
	/// Public, static and not readonly, so this array is shared by every serializer instance and
	/// any code can replace it.
	/// </summary>
	public static IgnoreErrorType[] IgnoreErrorTypes;

	private static string[] LookupNames;

	private static string DefaultText;

	public static string[] ElementNames;

	/// <summary>
	/// Being static readonly, this array can only be assigned during type initialization, although
	/// its elements can still be changed.
	/// </summary>
	private static readonly char[] InvalidXmlChars;

	/// <summary>
	/// Returns the live dictionary, not a copy, so entries a caller adds or removes change what
	/// this serializer uses.
	/// </summary>
	public Dictionary<int, ShapeWriter> ChartRecordWriters
	{
		get
		{
			return chartRecordWriters;
		}
	}

	/// <summary>
	/// Same live-reference behavior as ChartRecordWriters, for the main integer-keyed table.
	/// </summary>
	public Dictionary<int, ShapeWriter> RecordWriters
	{
		get
		{
			return recordWriters;
		}
	}

	/// <summary>
	/// Virtual so a derived serializer can report a different format version.
	/// </summary>
	public virtual ExcelVersion Version
	{
		get
		{
			return ExcelVersion.Version2007;
		}
	}

	/// <summary>
	/// Read-only access to the sheet currently held in currentSheet.
	/// </summary>
	internal XlsWorksheet CurrentWorksheet
	{
		get
		{
			return currentSheet;
		}
	}

	/// <summary>
	/// Rejects a null workbook before any table is filled, so a constructed serializer always has a
	/// workbook. Dictionary.Add throws on a repeated key, so each key is registered exactly once
	/// here; the tables belong to this instance and are rebuilt for every serializer.
	/// </summary>
	public Excel2007Serializer(XlsWorkbook book)
	{
		if (book == null)
		{
			throw new ArgumentNullException("book");
		}
		workbook = book;
		formulaUtil = new FormulaUtil(book.AppImplementation, book, NumberFormatInfo.InvariantInfo, ',', ';');
		recordExtractor = new RecordExtractor();
		recordWriters.Add(202, new WorkbookRecordHandler());
		recordWriters.Add(201, new NameRecordHandler());
		recordWriters.Add(75, new ShapeAttributeCollector());
		chartRecordWriters.Add(75, new PictureShapeSerializer());
		// Bitmap shapes and pictures get separate PictureShapeHandler instances, and chart shapes
		// and charts get separate ChartWriter instances, because the lookup is by exact Type.
		ShapeWriters.Add(typeof(XlsBitmapShape), new PictureShapeHandler());
		ShapeWriters.Add(typeof(ExcelPicture), new PictureShapeHandler());
		ShapeWriters.Add(typeof(XlsChartShape), new ChartWriter());
		ShapeWriters.Add(typeof(Chart), new ChartWriter());
		ShapeWriters.Add(typeof(XlsTextBoxShape), new TextBoxShapeWriter());
	}

	/// <summary>
	/// Writes a standalone document with one root element that holds two groups of entries from the
	/// supplied maps. Each argument is null-checked first, so nothing is written when any is null.
	/// </summary>
	public void WriteAttributeMaps(XmlWriter writer, IDictionary<string, string> entries, IDictionary<string, string> extendedEntries)
	{
		// This method passes the same key to every RecordTableEnumerator.b call it makes; other
		// methods use other keys, so a call moved between methods gets a different key.
		int key = 16;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (entries == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		if (extendedEntries == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		// The true argument makes the declaration carry standalone="yes". It must come before the
		// root element, since an XmlWriter allows the declaration only at the start.
		writer.WriteStartDocument(true);
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		// The first map is written with a null final argument.
		WriteEntries(writer, entries, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
		// The second map goes into the same root after the first, with a DefaultExtensionContext
		// as the final argument where the first passed null.
		WriteEntries(writer, extendedEntries, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), new DefaultExtensionContext());
		// Only the root element is closed here; flushing and disposing the writer are left to the
		// caller.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one root element and fills it by calling the helpers in a fixed order, because the
	/// order of the calls is the order of the child elements in the output. Only the writer is
	/// null-checked; the other arguments are passed on unchanged to the helpers that use them.
	/// </summary>
	public void WriteWorkbookPart(XmlWriter writer, Stream sourceStream, Stream trailingStream, List<Dictionary<string, string>> itemsList, RelationsCollection relations, Dictionary<XlsPivotCache, string> pivotCaches, Stream innerStream)
	{
		// Key 9 is shared by every RecordTableEnumerator.b call in this method.
		int key = 9;
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		// The two-argument form gives the root a local name and a namespace.
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		// The four-argument form writes an attribute from a prefix, a local name, a null namespace
		// and a value.
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
		// The value handed to WriteFileVersion comes from the workbook's data holder.
		WriteFileVersion(writer, workbook.DataHolder.rhk());
		WriteWorkbookPr(writer);
		WriteSheetProtection(writer);
		// itemsList is used only by this call.
		WriteConditionalFormats(writer, itemsList);
		WriteTabSheets(writer);
		// The caller's innerStream is copied in between the sheet list and the external
		// references. The trailing stream is copied the same way near the end, so two raw blocks
		// can be placed at different points of the element.
		WriteRawSheet(writer, innerStream);
		// The same relations collection is also passed to WritePivotCaches below, so both helpers
		// work on one shared set of relationships.
		WriteExternalReferences(writer, relations);
		WriteDefinedNames(writer);
		WriteCalcProperties(writer);
		WritePivotCaches(writer, pivotCaches, relations);
		// The trailing raw block is written after the pivot caches and just before the root
		// closes, so it ends up as the last content of the element.
		WriteRawSheet(writer, trailingStream);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one element with three attributes: a precision flag, the calculation mode and a value
	/// from the workbook's data holder.
	/// </summary>
	private void WriteCalcProperties(XmlWriter writer)
	{
		int key = 7;
		writer.WriteStartElement(RecordTableEnumerator.b("", key));
		// The flag is the inverse of IsDisplayPrecision. For example, IsDisplayPrecision true
		// gives flag false.
		bool flag = !workbook.IsDisplayPrecision;
		// The flag is passed with its own negation as the default argument, so the value and the
		// default always differ. With IsDisplayPrecision true, the value is false and the default
		// is true.
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", key), flag, !flag);
		ExcelCalculationMode calculationMode = workbook.CalculationOptions.CalculationMode;
		// The calculation mode is passed with Auto as the default value.
		WriteEnumAttribute(writer, RecordTableEnumerator.b("", key), calculationMode, ExcelCalculationMode.Auto);
		// This attribute is written unconditionally with the data holder's value. It comes after
		// the helper-written attributes, and all attributes must be written before WriteEndElement
		// closes the element.
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), workbook.DataHolder.rhj());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one element carrying the 1904 date flag and, when present, the workbook code name.
	/// </summary>
	private void WriteWorkbookPr(XmlWriter writer)
	{
		bool date = workbook.Date1904;
		writer.WriteStartElement(RecordTableEnumerator.b("", 15));
		// Date1904 is passed with false as the default value.
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", 15), date, false);
		// A null CodeName leaves the attribute out, while an empty string is still written as an
		// empty attribute.
		if (workbook.CodeName != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 15), workbook.CodeName);
		}
		writer.WriteEndElement();
	}
}
