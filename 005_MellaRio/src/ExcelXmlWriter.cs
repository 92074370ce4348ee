using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Serializes the <see cref="T:MellaRio.Core.Spreadsheet.XlsWorkbook" />.
/// </summary>
internal class ExcelXmlWriter
{
	/// <summary>
	/// XML declaration.
	/// </summary>
	public const string XmlDeclaration = "<?xml version=\"1.0\"?>";

	/// <summary>
	/// Processing instruction that marks the file as an Excel sheet.
	/// </summary>
	public const string MsoApplicationProcessingInstruction = "<?mso-application progid=\"Excel.Sheet\"?>";

	/// <summary>
	/// Namespace for prefix o.
	/// </summary>
	internal const string OfficeNamespace = "urn:schemas-microsoft-com:office:office";

	/// <summary>
	/// Namespace for prefix x.
	/// </summary>
	internal const string ExcelNamespace = "urn:schemas-microsoft-com:office:excel";

	/// <summary>
	/// Namespace for prefix ss.
	/// </summary>
	internal const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";

	/// <summary>
	/// Namespace for prefix html.
	/// </summary>
	internal const string HtmlNamespace = "http://www.w3.org/TR/REC-html40";

	/// <summary>
	/// Prefix ss.
	/// </summary>
	internal const string SpreadsheetPrefix = "ss";

	/// <summary>
	/// Prefix html.
	/// </summary>
	internal const string HtmlPrefix = "html";

	/// <summary>
	/// Prefix o.
	/// </summary>
	internal const string OfficePrefix = "o";

	/// <summary>
	/// Prefix x.
	/// </summary>
	internal const string ExcelPrefix = "x";

	/// <summary>
	/// Text for xmlns: namespace.
	/// </summary>
	internal const string XmlnsPrefixText = "xmlns:";

	/// <summary>
	/// Text for xmlns namespace.
	/// </summary>
	internal const string XmlnsAttribute = "xmlns";

	/// <summary>
	/// Name of root element.
	/// </summary>
	internal const string UrlsetElement = "urlset";

	/// <summary>
	/// Element Workbook.
	/// </summary>
	public const string WorkbookElement = "Workbook";

	/// <summary>
	/// Element Worksheet.
	/// </summary>
	public const string WorksheetElement = "Worksheet";

	/// <summary>
	/// Ss:Name attribute.
	/// </summary>
	public const string NameAttribute = "Name";

	/// <summary>
	/// Element Table.
	/// </summary>
	public const string TableElement = "Table";

	/// <summary>
	/// Element Row.
	/// </summary>
	public const string RowElement = "Row";

	/// <summary>
	/// Element Cell.
	/// </summary>
	public const string CellElement = "Cell";

	/// <summary>
	/// Element Data.
	/// </summary>
	public const string DataElement = "Data";

	/// <summary>
	/// Element Names.
	/// </summary>
	public const string NamesElement = "Names";

	/// <summary>
	/// Element NamedRange.
	/// </summary>
	public const string NamedRangeElement = "NamedRange";

	/// <summary>
	/// Element Styles.
	/// </summary>
	public const string StylesElement = "Styles";

	/// <summary>
	/// Element Style.
	/// </summary>
	public const string StyleElement = "Style";

	/// <summary>
	/// Element Font.
	/// </summary>
	public const string FontElement = "Font";

	/// <summary>
	/// Element Protection.
	/// </summary>
	public const string ProtectionElement = "Protection";

	/// <summary>
	/// Element Alignment.
	/// </summary>
	public const string AlignmentElement = "Alignment";

	/// <summary>
	/// Element NumberFormat.
	/// </summary>
	public const string NumberFormatElement = "NumberFormat";

	/// <summary>
	/// Element Interior.
	/// </summary>
	public const string InteriorElement = "Interior";

	/// <summary>
	/// Element Borders.
	/// </summary>
	public const string BordersElement = "Borders";

	/// <summary>
	/// Element Border.
	/// </summary>
	public const string BorderElement = "Border";

	/// <summary>
	/// Element AutoFilter.
	/// </summary>
	internal const string AutoFilterElement = "AutoFilter";

	/// <summary>
	/// Element AutoFilterColumn.
	/// </summary>
	internal const string AutoFilterColumnElement = "AutoFilterColumn";

	/// <summary>
	/// Element AutoFilterAnd.
	/// </summary>
	internal const string AutoFilterAndElement = "AutoFilterAnd";

	/// <summary>
	/// Element AutoFilterCondition.
	/// </summary>
	internal const string AutoFilterConditionElement = "AutoFilterCondition";

	/// <summary>
	/// Element AutoFilterOr.
	/// </summary>
	internal const string AutoFilterOrElement = "AutoFilterOr";

	/// <summary>
	/// Element Comment.
	/// </summary>
	public const string CommentElement = "Comment";

	/// <summary>
	/// String tag <B>.
	/// </summary>
	internal const string BoldStartTag = "<B>";

	/// <summary>
	/// String tag </B>.
	/// </summary>
	internal const string BoldEndTag = "</B>";

	/// <summary>
	/// String tag <I>.
	/// </summary>
	internal const string ItalicStartTag = "<I>";

	/// <summary>
	/// String tag </I>.
	/// </summary>
	internal const string ItalicEndTag = "</I>";

	/// <summary>
	/// String tag <U>.
	/// </summary>
	internal const string UnderlineStartTag = "<U>";

	/// <summary>
	/// String tag </U>.
	/// </summary>
	internal const string UnderlineEndTag = "</U>";

	/// <summary>
	/// String tag <S>.
	/// </summary>
	internal const string StrikeStartTag = "<S>";

	/// <summary>
	/// String tag </S>.
	/// </summary>
	internal const string StrikeEndTag = "</S>";

	/// <summary>
	/// String tag <Sub>.
	/// </summary>
	internal const string SubStartTag = "<Sub>";

	/// <summary>
	/// String tag </Sub>.
	/// </summary>
	internal const string SubEndTag = "</Sub>";

	/// <summary>
	/// String tag <Sup>.
	/// </summary>
	internal const string SupStartTag = "<Sup>";

	/// <summary>
	/// String tag </Sup>.
	/// </summary>
	internal const string SupEndTag = "</Sup>";

	/// <summary>
	/// String tag </Font>.
	/// </summary>
	internal const string FontEndTag = "</Font>";

	/// <summary>
	/// Start of string tag <Font.
	/// </summary>
	internal const string FontStartTag = "<Font";

	/// <summary>
	/// Element Span.
	/// </summary>
	public const string SpanAttribute = "Span";

	/// <summary>
	/// Element Column.
	/// </summary>
	public const string ColumnName = "Column";

	/// <summary>
	/// Element ConditionalFormatting.
	/// </summary>
	internal const string ConditionalFormattingElement = "ConditionalFormatting";

	/// <summary>
	/// Element Condition.
	/// </summary>
	internal const string ConditionElement = "Condition";

	/// <summary>
	/// Element Qualifier.
	/// </summary>
	internal const string QualifierElement = "Qualifier";

	/// <summary>
	/// Element Value1.
	/// </summary>
	internal const string Value1Element = "Value1";

	/// <summary>
	/// Element Value2.
	/// </summary>
	internal const string Value2Element = "Value2";

	/// <summary>
	/// Element WorksheetOptions.
	/// </summary>
	internal const string WorksheetOptionsElement = "WorksheetOptions";

	/// <summary>
	/// Element DisplayPageBreak.
	/// </summary>
	internal const string DisplayPageBreakElement = "DisplayPageBreak";

	/// <summary>
	/// Element ShowPageBreakZoom.
	/// </summary>
	internal const string ShowPageBreakZoomElement = "ShowPageBreakZoom";

	/// <summary>
	///  Element PageBreakZoom.
	/// </summary>
	internal const string PageBreakZoomAttribute = "PageBreakZoom";

	/// <summary>
	/// Element PageBreaks.
	/// </summary>
	internal const string PageBreaksElement = "PageBreaks";

	/// <summary>
	/// Element ColBreaks.
	/// </summary>
	internal const string ColBreaksElement = "ColBreaks";

	/// <summary>
	/// Element ColBreak.
	/// </summary>
	internal const string ColBreakElement = "ColBreak";

	/// <summary>
	/// Element Column.
	/// </summary>
	internal const string ColumnLabel = "Column";

	/// <summary>
	/// Element RowStart.
	/// </summary>
	internal const string RowStartElement = "RowStart";

	/// <summary>
	/// Element RowEnd.
	/// </summary>
	internal const string RowEndElement = "RowEnd";

	/// <summary>
	/// Element RowBreaks.
	/// </summary>
	internal const string RowBreaksElement = "RowBreaks";

	/// <summary>
	/// Element RowBreak.
	/// </summary>
	internal const string RowBreakElement = "RowBreak";

	/// <summary>
	/// Element Row.
	/// </summary>
	internal const string RowLabel = "Row";

	/// <summary>
	/// Element ColStart.
	/// </summary>
	internal const string ColStartElement = "ColStart";

	/// <summary>
	/// Element ColEnd.
	/// </summary>
	internal const string ColEndElement = "ColEnd";

	/// <summary>
	/// Element PageSetup.
	/// </summary>
	internal const string PageSetupElement = "PageSetup";

	/// <summary>
	/// Element Footer.
	/// </summary>
	internal const string FooterElement = "Footer";

	/// <summary>
	/// Element Header.
	/// </summary>
	internal const string HeaderElement = "Header";

	/// <summary>
	/// Element Layout.
	/// </summary>
	internal const string LayoutElement = "Layout";

	/// <summary>
	/// Element PageMargins.
	/// </summary>
	internal const string PageMarginsElement = "PageMargins";

	/// <summary>
	/// Element Print.
	/// </summary>
	internal const string PrintElement = "Print";

	/// <summary>
	/// Element CommentsLayout.
	/// </summary>
	internal const string CommentsLayoutAttribute = "CommentsLayout";

	/// <summary>
	/// Element PrintErrors.
	/// </summary>
	internal const string PrintErrorsAttribute = "PrintErrors";

	/// <summary>
	/// Element FitToPage.
	/// </summary>
	internal const string FitToPageElement = "FitToPage";

	/// <summary>
	/// Element LeftToRight.
	/// </summary>
	internal const string LeftToRightElement = "LeftToRight";

	/// <summary>
	/// Element ActivePane.
	/// </summary>
	internal const string ActivePaneAttribute = "ActivePane";

	/// <summary>
	/// Element TopRowVisible.
	/// </summary>
	public const string TopRowVisibleAttribute = "TopRowVisible";

	/// <summary>
	/// Element SplitHorizontal.
	/// </summary>
	internal const string SplitHorizontalAttribute = "SplitHorizontal";

	/// <summary>
	/// Element SplitVertical.
	/// </summary>
	internal const string SplitVerticalAttribute = "SplitVertical";

	/// <summary>
	/// Element TopRowBottomPane.
	/// </summary>
	internal const string TopRowBottomPaneAttribute = "TopRowBottomPane";

	/// <summary>
	/// Element LeftColumnRightPane.
	/// </summary>
	internal const string LeftColumnRightPaneAttribute = "LeftColumnRightPane";

	/// <summary>
	/// Element FreezePanes.
	/// </summary>
	internal const string FreezePanesElement = "FreezePanes";

	/// <summary>
	/// Element FrozenNoSplit.
	/// </summary>
	internal const string FrozenNoSplitElement = "FrozenNoSplit";

	/// <summary>
	/// Element Panes.
	/// </summary>
	internal const string PanesElement = "Panes";

	/// <summary>
	/// Element Pane.
	/// </summary>
	internal const string PaneElement = "Pane";

	/// <summary>
	/// Element Number.
	/// </summary>
	internal const string NumberAttribute = "Number";

	/// <summary>
	/// Element ActiveCol.
	/// </summary>
	internal const string ActiveColAttribute = "ActiveCol";

	/// <summary>
	/// Element ActiveRow
	/// </summary>
	internal const string ActiveRowAttribute = "ActiveRow";

	/// <summary>
	/// Element TabColorIndex.
	/// </summary>
	internal const string TabColorIndexAttribute = "TabColorIndex";

	/// <summary>
	/// Element Zoom.
	/// </summary>
	internal const string ZoomAttribute = "Zoom";

	/// <summary>
	/// Element DoNotDisplayGridlines.
	/// </summary>
	internal const string DoNotDisplayGridlinesElement = "DoNotDisplayGridlines";

	/// <summary>
	/// Element Visible.
	/// </summary>
	internal const string VisibleAttribute = "Visible";

	/// <summary>
	/// Element DoNotDisplayHeadings.
	/// </summary>
	internal const string DoNotDisplayHeadingsElement = "DoNotDisplayHeadings";

	/// <summary>
	/// Element ExcelWorkbook.
	/// </summary>
	internal const string ExcelWorkbookElement = "ExcelWorkbook";

	/// <summary>
	/// Element ActiveSheet.
	/// </summary>
	internal const string ActiveSheetElement = "ActiveSheet";

	/// <summary>
	/// Element Selected.
	/// </summary>
	internal const string SelectedElement = "Selected";

	/// <summary>
	/// Element SelectedSheets.
	/// </summary>
	internal const string SelectedSheetsElement = "SelectedSheets";

	/// <summary>
	/// Attribute RightToLeft.
	/// </summary>
	public const string RightToLeftAttribute = "RightToLeft";

	/// <summary>
	/// Attribute Index.
	/// </summary>
	public const string IndexAttribute = "Index";

	/// <summary>
	/// Attribute Type.
	/// </summary>
	public const string TypeAttribute = "Type";

	/// <summary>
	/// Attribute Type value.
	/// </summary>
	private const string TickedValue = "Ticked";

	/// <summary>
	/// Atribute Formula.
	/// </summary>
	public const string FormulaAttribute = "Formula";

	/// <summary>
	/// ss:RefersTo attribute.
	/// </summary>
	public const string RefersToAttribute = "RefersTo";

	/// <summary>
	/// ss:ID attribute.
	/// </summary>
	public const string IdAttribute = "ID";

	/// <summary>
	/// ss:Parent attribute.
	/// </summary>
	public const string ParentAttribute = "Parent";

	/// <summary>
	/// Attribute ss:Bold.
	/// </summary>
	public const string BoldAttribute = "Bold";

	/// <summary>
	/// Attribute ss:FontName.
	/// </summary>
	public const string FontNameAttribute = "FontName";

	/// <summary>
	/// Attribute ss:Color.
	/// </summary>
	public const string ColorAttribute = "Color";

	/// <summary>
	/// Attribute ss:Italic.
	/// </summary>
	public const string ItalicAttribute = "Italic";

	/// <summary>
	/// Attribute ss:Outline.
	/// </summary>
	public const string OutlineAttribute = "Outline";

	/// <summary>
	/// Attribute ss:Shadow.
	/// </summary>
	public const string ShadowAttribute = "Shadow";

	/// <summary>
	/// Attribute ss:Size.
	/// </summary>
	public const string SizeAttribute = "Size";

	/// <summary>
	/// Attribute ss:StrikeThrough.
	/// </summary>
	public const string StrikeThroughAttribute = "StrikeThrough";

	/// <summary>
	/// Attribute ss:Underline.
	/// </summary>
	public const string UnderlineAttribute = "Underline";

	/// <summary>
	/// Attribute ss:Protected.
	/// </summary>
	public const string ProtectedAttribute = "Protected";

	/// <summary>
	/// Attribute ss:Hideformula.
	/// </summary>
	public const string HideFormulaAttribute = "HideFormula";

	/// <summary>
	/// Attribute ss:Horizontal.
	/// </summary>
	public const string HorizontalAttribute = "Horizontal";

	/// <summary>
	/// Attribute ss:Indent.
	/// </summary>
	public const string IndentAttribute = "Indent";

	/// <summary>
	/// Attribute ss:ReadingOrder.
	/// </summary>
	public const string ReadingOrderAttribute = "ReadingOrder";

	/// <summary>
	/// Attribute ss:Rotate.
	/// </summary>
	public const string RotateAttribute = "Rotate";

	/// <summary>
	/// Attribute ss:ShrinkToFit.
	/// </summary>
	public const string ShrinkToFitAttribute = "ShrinkToFit";

	/// <summary>
	/// Attribute ss:Vertical.
	/// </summary>
	public const string VerticalAttribute = "Vertical";

	/// <summary>
	/// Attribute ss:VerticalText.
	/// </summary>
	public const string VerticalTextAttribute = "VerticalText";

	/// <summary>
	/// Attribute ss:WrapText.
	/// </summary>
	public const string WrapTextAttribute = "WrapText";

	/// <summary>
	/// Attribute ss:Format.
	/// </summary>
	public const string FormatAttribute = "Format";

	/// <summary>
	/// Attribute ss:PatternColor.
	/// </summary>
	public const string PatternColorAttribute = "PatternColor";

	/// <summary>
	/// Attribute ss:Pattern.
	/// </summary>
	public const string PatternAttribute = "Pattern";

	/// <summary>
	/// Attribute ss:Position.
	/// </summary>
	public const string PositionAttribute = "Position";

	/// <summary>
	/// Attribute x:Range.
	/// </summary>
	private const string RangeAttribute = "Range";

	/// <summary>
	/// Attribute x:Operator.
	/// </summary>
	private const string OperatorAttribute = "Operator";

	/// <summary>
	/// Attribute x:Value.
	/// </summary>
	private const string ValueAttribute = "Value";

	/// <summary>
	/// Attribute ss:Author.
	/// </summary>
	public const string AuthorAttribute = "Author";

	/// <summary>
	/// Attribute ss:ShowAlways.
	/// </summary>
	public const string ShowAlwaysAttribute = "ShowAlways";

	/// <summary>
	/// Attibute ss:DefaultColumnWidth.
	/// </summary>
	public const string DefaultColumnWidthAttribute = "DefaultColumnWidth";

	/// <summary>
	/// Attribute ss:DefaultRowHeight.
	/// </summary>
	public const string DefaultRowHeightAttribute = "DefaultRowHeight";

	/// <summary>
	/// Attribute ss:Width.
	/// </summary>
	public const string WidthAttribute = "Width";

	/// <summary>
	/// Attribute ss:Hidden.
	/// </summary>
	public const string HiddenAttribute = "Hidden";

	/// <summary>
	/// Attribute ss:StyleID.
	/// </summary>
	public const string StyleIdAttribute = "StyleID";

	/// <summary>
	/// Attribute ss:AutoFitWidth.
	/// </summary>
	public const string AutoFitWidthAttribute = "AutoFitWidth";

	/// <summary>
	/// Attribute ss:AutoFitHeight.
	/// </summary>
	public const string AutoFitHeightAttribute = "AutoFitHeight";

	/// <summary>
	/// Attibute ss:Height.
	/// </summary>
	public const string HeightAttribute = "Height";

	/// <summary>
	/// Attribute ss:Face.
	/// </summary>
	public const string FaceAttribute = "Face";

	/// <summary>
	/// Attribute ss:LineStyle.
	/// </summary>
	public const string LineStyleAttribute = "LineStyle";

	/// <summary>
	/// Attribute ss:Weight.
	/// </summary>
	public const string WeightAttribute = "Weight";

	/// <summary>
	/// Attribute ss:VerticalAlign.
	/// </summary>
	public const string VerticalAlignAttribute = "VerticalAlign";

	/// <summary>
	/// Attribute ss:MergeAcross.
	/// </summary>
	public const string MergeAcrossAttribute = "MergeAcross";

	/// <summary>
	/// Attribute ss:MergeDown.
	/// </summary>
	public const string MergeDownAttribute = "MergeDown";

	/// <summary>
	/// Attribute hyperlink attribute ScreenTip.
	/// </summary>
	internal const string HRefScreenTipAttribute = "HRefScreenTip";

	/// <summary>
	/// Attribute hyperlink attribute HRef.
	/// </summary>
	internal const string HRefAttribute = "HRef";

	/// <summary>
	/// Attribute Margin.
	/// </summary>
	internal const string MarginAttribute = "Margin";

	/// <summary>
	/// Attribute Top.
	/// </summary>
	internal const string TopElement = "Top";

	/// <summary>
	/// Attribute Right.
	/// </summary>
	internal const string RightElement = "Right";

	/// <summary>
	/// Attribute Left.
	/// </summary>
	internal const string LeftElement = "Left";

	/// <summary>
	/// Attribute Bottom.
	/// </summary>
	internal const string BottomElement = "Bottom";

	/// <summary>
	/// Element Center horizontally.
	/// </summary>
	internal const string CenterHorizontalAttribute = "CenterHorizontal";

	/// <summary>
	/// Element Center vertically.
	/// </summary>
	internal const string CenterVerticalAttribute = "CenterVertical";

	/// <summary>
	/// Element Orientation.
	/// </summary>
	internal const string OrientationAttribute = "Orientation";

	/// <summary>
	/// Element StartPageNumber.
	/// </summary>
	internal const string StartPageNumberAttribute = "StartPageNumber";

	/// <summary>
	/// Element NumberOfCopies.
	/// </summary>
	internal const string NumberOfCopiesAttribute = "NumberofCopies";

	/// <summary>
	/// First index.
	/// </summary>
	public const int FirstIndex = 1;

	/// <summary>
	/// Element HorizontalResolution.
	/// </summary>
	internal const string HorizontalResolutionAttribute = "HorizontalResolution";

	/// <summary>
	/// Element PaperSizeIndex.
	/// </summary>
	internal const string PaperSizeIndexAttribute = "PaperSizeIndex";

	/// <summary>
	/// Element Scale.
	/// </summary>
	internal const string ScaleAttribute = "Scale";

	/// <summary>
	/// Element FitWidth.
	/// </summary>
	internal const string FitWidthAttribute = "FitWidth";

	/// <summary>
	/// Element FitHeight.
	/// </summary>
	internal const string FitHeightAttribute = "FitHeight";

	/// <summary>
	/// Element Gridlines.
	/// </summary>
	internal const string GridlinesAttribute = "Gridlines";

	/// <summary>
	/// Element BlackAndWhite.
	/// </summary>
	internal const string BlackAndWhiteAttribute = "BlackAndWhite";

	/// <summary>
	/// Element DraftQuality.
	/// </summary>
	internal const string DraftQualityAttribute = "DraftQuality";

	/// <summary>
	/// Element RowColHeadings.
	/// </summary>
	internal const string RowColHeadingsAttribute = "RowColHeadings";

	/// <summary>
	/// Char ":".
	/// </summary>
	private const string ColonText = ":";

	/// <summary>
	/// Char ";".
	/// </summary>
	private const string SemicolonText = ";";

	/// <summary>
	/// Attribute "color:".
	/// </summary>
	private const string ColorStyle = "color";

	/// <summary>
	/// Attribute "font-style:".
	/// </summary>
	private const string FontStyleStyle = "font-style";

	/// <summary>
	/// Attribute "font-weight:".
	/// </summary>
	private const string FontWeightStyle = "font-weight";

	/// <summary>
	/// Style font weight name.
	/// </summary>
	private const string BoldWeight = "700";

	/// <summary>
	/// Style font weight name.
	/// </summary>
	private const string NormalWeight = "400";

	/// <summary>
	/// Style italic.
	/// </summary>
	private const string ItalicStyle = "font-style:italic;";

	/// <summary>
	/// Strike-through style.
	/// </summary>
	private const string StrikeThroughStyle = "text-line-through:single;";

	/// <summary>
	/// "text-underline-style".
	/// </summary>
	private const string UnderlineStyle = "text-underline-style";

	/// <summary>
	/// Attribute "background:".
	/// </summary>
	private const string BackgroundStyle = "background";

	/// <summary>
	/// Attribute "mso-pattern:".
	/// </summary>
	private const string MsoPatternStyle = "mso-pattern";

	/// <summary>
	/// Borders prefix.
	/// </summary>
	private const string BorderStylePrefix = "border-";

	/// <summary>
	/// FillPattern.
	/// </summary>
	private readonly string[] fillPatternStyles;

	/// <summary>
	/// LineStyle string.
	/// </summary>
	private readonly string[] lineStyleStyles;

	/// <summary>
	/// Constant value of Arial.
	/// </summary>
	private const string DefaultFontName = "Arial";

	/// <summary>
	/// None constant.
	/// </summary>
	private const string NoneText = "None";

	/// <summary>
	/// Whether the side of the border is included in the index. 
	/// </summary>
	public const int DefaultFontSize = 8;

	/// <summary>
	/// DoubledSide.
	/// </summary>
	private const int DoubledSideIndex = 5;

	/// <summary>
	/// Left slanting border.
	/// </summary>
	private const int LeftSlantIndex = 6;

	/// <summary>
	/// Automatic color index in the array of colors.
	/// </summary>
	public const int ZeroValue = 0;

	/// <summary>
	/// The default angle value.
	/// </summary>
	public const int MaxRotation = 90;

	/// <summary>
	/// Default font size in points.
	/// </summary>
	private const int StandardFontSize = 10;

	/// <summary>
	/// Vertical text.
	/// </summary>
	public const int MaxColorIndex = 255;

	/// <summary>
	/// Font style.
	/// </summary>
	private const int FontStyleIndex = 5;

	/// <summary>
	/// Text Default.
	/// </summary>
	public const string DefaultStyleName = "Default";

	/// <summary>
	/// Constant "s" char.
	/// </summary>
	private const string StylePrefix = "s";

	/// <summary>
	/// Constant None.
	/// </summary>
	private const string NoVerticalAlign = "None";

	/// <summary>
	/// Constant Subscript.
	/// </summary>
	private const string SubscriptText = "Subscript";

	/// <summary>
	/// Constant Superscript.
	/// </summary>
	private const string SuperscriptText = "Superscript";

	/// <summary>
	/// Names of the input on the collection of borders. Should correspond to <see cref="T:MellaRio.BordersLineType" /> enumerator.
	/// </summary>
	public static readonly string[] BorderPositionNames;

	/// <summary>
	/// Line types.
	/// </summary>
	public static readonly string[] BorderLineStyleNames;

	/// <summary>
	/// Default header and footer margin.
	/// </summary>
	private const double DefaultHeaderFooterMargin = 0.5;

	/// <summary>
	/// Default zoom.
	/// </summary>
	private const int DefaultZoom = 100;

	/// <summary>
	/// Default number of copies.
	/// </summary>
	private const int DefaultCopies = 1;

	/// <summary>
	/// Default scale.
	/// </summary>
	private const int DefaultScale = 100;

	/// <summary>
	/// Comment print layouts.
	/// </summary>
	internal static readonly string[] PrintCommentModes;

	/// <summary>
	/// Error indicators.
	/// </summary>
	internal static readonly string[] PrintErrorModes;

	/// <summary>
	/// Visibility settings.
	/// </summary>
	internal static readonly string[] SheetVisibilityNames;

	/// <summary>
	/// Excel colors.
	/// </summary>
	internal const MellaRio.ExcelColors NoColorIndex = (MellaRio.ExcelColors) (-1);

	/// <summary>
	/// Max row number.
	/// </summary>
	internal const int MaxRowCount = 65536;

	/// <summary>
	/// Max column number.
	/// </summary>
	internal const int MaxColumnCount = 256;

	/// <summary>
	/// True value.
	/// </summary>
	private const string TrueValue = "1";

	/// <summary>
	/// False value.
	/// </summary>
	private const string FalseValue = "0";

	/// <summary>
	/// "All" attribute value.
	/// </summary>
	private const string AllValue = "All";

	/// <summary>
	/// MSO format number.
	/// </summary>
	public const string HashPrefix = "#";

	/// <summary>
	/// Bottom const string.
	/// </summary>
	private const string BottomValue = "Bottom";

	/// <summary>
	/// Top const string.
	/// </summary>
	private const string TopValue = "Top";

	/// <summary>
	/// Percent const string.
	/// </summary>
	private const string PercentValue = "Percent";

	/// <summary>
	/// Blanks const string.
	/// </summary>
	private const string BlanksValue = "Blanks";

	/// <summary>
	/// Custom const string.
	/// </summary>
	private const string CustomValue = "Custom";

	/// <summary>
	/// NonBlanks const string.
	/// </summary>
	private const string NonBlanksValue = "NonBlanks";

	/// <summary>
	/// Default columns width in points.
	/// </summary>
	private const double DefaultColumnWidthPoints = 48d;

	/// <summary>
	/// Default rows height in points.
	/// </summary>
	internal const double DefaultRowHeightPoints = 12.75d;

	/// <summary>
	/// Max size of column defined by user (fixed width of 255 characters).
	/// </summary>
	public const double MaxColumnWidth = 256d;

	/// <summary>
	/// Row units per pixel.
	/// </summary>
	public const double MaxRowHeight = 20d;

	/// <summary>
	/// Date format pattern required by Excel.
	/// </summary>
	private const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss";

	/// <summary>
	/// Maximum number of points per shape allowed in Microsoft Excel.
	/// </summary>
	private const int MaxShapePoints = 5000;

	/// <summary>
	/// Contains the data types supported by MSO.
	/// </summary>
	public static readonly string[] FillPatternNames;

	/// <summary>
	/// Auto filter condition operator names.
	/// </summary>
	private readonly string[] conditionOperatorNames;

	/// <summary>
	/// Symbol for line break.
	/// </summary>
	private const string LineBreakEntity = "&#10;";

	/// <summary>
	/// Bad reference.
	/// </summary>
	public const string RefErrorText = "#REF";

	/// <summary>
	/// Bad reference.
	/// </summary>
	public const string RefErrorBang = "#REF!";

	/// <summary>
	/// Bad reference.
	/// </summary>
	public const string RefErrorFormula = "=#REF!";

	/// <summary>
	/// Number of extended formats.
	/// </summary>
	public const int MaxLegacyColumns = 256;

	/// <summary>
	/// Default XF index.
	/// </summary>
	public const int ZeroIndex = 0;

	/// <summary>
	/// Datetime entry.
	/// </summary>
	public const long MaxFileSizeBytes = 10000000000L;

	/// <summary>
	/// Number of first tab selected.
	/// </summary>
	public const string FirstVisibleSheet = "FirstVisibleSheet";

	/// <summary>
	/// Builder for start part of element's start tag.
	/// </summary>
	private System.Text.StringBuilder startTagBuilder;

	/// <summary>
	/// Builder for end part of element's start tag.
	/// </summary>
	private System.Text.StringBuilder endTagBuilder;

	/// <summary>
	/// The workbook that uses this save process.
	/// </summary>
	private MellaRio.Core.Spreadsheet.XlsWorkbook workbook;

	/// <summary>
	/// Graphics used to measure units.
	/// </summary>
	public static readonly Graphics measurementGraphics;

	/// <summary>
	/// Scale factors of the supported measure units.
	/// </summary>
	public static readonly double[] unitScaleFactors;

	/// <summary>
	/// Key to index map, cleared before each save.
	/// </summary>
	private System.Collections.Generic.Dictionary<long, int> keyIndexMap;

	/// <summary>
	/// Gets XF index.
	/// </summary>
	public static long PackCellKey(int xfIndex, long cellKey)
	{
		// Packs column, row and XF index into one key: column in bits 32 and up, row in bits 16 to
		// 31, XF index in the low 16 bits. Column 3, row 5 and XF 7 give (3 << 32) + (5 << 16) + 7
		// = 12885229575.
		long num = CellAddressHelper.UnpackColumn(cellKey);
		long num2 = CellAddressHelper.UnpackRow(cellKey);
		// Only values below 65536 stay in their own field; a wider row or XF index carries into
		// the next field and corrupts the key.
		return (num << 32) + (num2 << 16) + xfIndex;
	}

	/// <summary>
	/// Extracts XFIndex.
	/// </summary>
	public static int GetColumnIndex(long key)
	{
		// Takes the low 16 bits, which hold the XF index placed there by PackCellKey, not a
		// column.
		return (int)(key & 0xFFFF);
	}

	/// <summary>
	/// Extracts xf key.
	/// </summary>
	public static long UnpackCellKey(long key)
	{
		// Bits 32 to 63 hold the column and bits 16 to 31 hold the row, matching the layout
		// written by PackCellKey; the XF index bits are dropped.
		int first = (int)((key >> 32) & 0xFFFFFFFF);
		return CellAddressHelper.PackCellKey((int)((key >> 16) & 0xFFFF), first);
	}

	/// <summary>
	/// Class constructor.
	/// </summary>
	static ExcelXmlWriter()
	{
		// Indexed by the numeric value of BordersLineType. Slots 0 to 4 are empty because
		// WriteBorders never passes those values, and WriteBorder skips 5 and 6.
		BorderPositionNames = new string[11]
		{
			"",
			"",
			"",
			"",
			"",
			"DiagonalLeft",
			"DiagonalRight",
			"Left",
			"Top",
			"Bottom",
			"Right"
		};
		// Each entry is "weight style", or a style alone. WriteBorder splits on the first space
		// into Weight and LineStyle, so the order must follow LineStyleType.
		BorderLineStyleNames = new string[14]
		{
		"None",
		"1 Continuous",
		"2 Continuous",
		"1 Dash",
		"1 Dot",
		"3 Continuous",
		"3 Double",
		"Continuous",
		"2 Dash",
		"1 DashDot",
		"2 DashDot",
		"1 DashDotDot",
		"2 DashDotDot",
		"2 SlantDashDot"
		};
		// Indexed by the numeric value of PrintCommentType.
		PrintCommentModes = new string[3]
		{
			"InPlace",
			"NoComments",
			"SheetEnd"
		};
		// Indexed by the numeric value of the print errors setting; index 0 is never written
		// because zero is skipped.
		PrintErrorModes = new string[4]
		{
			"none",
			"Blank",
			"Dash",
			"NA"
		};
		// Indexed by sheet visibility; index 0 is never used because visible sheets write no
		// Visible element.
		SheetVisibilityNames = new string[3]
		{
			"error",
			"SheetHidden",
			"SheetVeryHidden"
		};
		// Indexed by the numeric value of ExcelPatternType, so the order must follow that
		// enumeration.
		FillPatternNames = new string[19]
		{
			"None",
			"Solid",
			"Gray50",
			"Gray75",
			"Gray25",
			"HorzStripe",
			"VertStripe",
			"ReverseDiagStripe",
			"DiagStripe",
			"DiagCross",
			"ThickDiagCross",
			"ThinHorzStripe",
			"ThinVertStripe",
			"ThinReverseDiagStripe",
			"ThinDiagStripe",
			"ThinHorzCross",
			"ThinDiagCross",
			"Gray125",
			"Gray0625"
		};
		using Bitmap bitmap = new Bitmap(1, 1);
		// A 1x1 bitmap gives a graphics context whose device resolution is used to build the unit
		// scale factors once per process.
		measurementGraphics = Graphics.FromImage(bitmap);
		System.Drawing.PointF[] array = new System.Drawing.PointF[1]
		{
			new System.Drawing.PointF(1f, 1f)
		};
		// The container maps one pixel to one pixel, so converting the point (1,1) from page
		// inches to device units yields pixels per inch.
		System.Drawing.Drawing2D.GraphicsContainer container = measurementGraphics.BeginContainer(new System.Drawing.Rectangle(0, 0, 1, 1), new System.Drawing.Rectangle(0, 0, 1, 1), GraphicsUnit.Pixel);
		measurementGraphics.PageUnit = GraphicsUnit.Inch;
		measurementGraphics.TransformPoints(System.Drawing.Drawing2D.CoordinateSpace.Device, System.Drawing.Drawing2D.CoordinateSpace.Page, array);
		measurementGraphics.EndContainer(container);
		// num is device pixels per inch, for example 96 on a typical display.
		float num = array[0].X;
		// Each factor is pixels per one of the units, indexed by MeasureUnits; the pixel entry is
		// 1.0. At 96 dpi the point factor is 96 / 72 ≈ 1.333.
		unitScaleFactors = new double[8]
		{ num / 75.0, num / 300.0, num, (double)num / 25.4, (double)num / 2.54, 1.0, (double)num / 72.0, (double)num / 72.0 / 12700.0 };
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:ExcelXmlWriter" /> class.
	/// </summary>
	public ExcelXmlWriter()
	{
		// Indexed by the conditional format fill pattern value; the order must follow
		// FillPatternNames.
		fillPatternStyles = new string[19]
		{
			"none",
			"solid",
			"gray-50",
			"gray-75",
			"gray-25",
			"horz-stripe",
			"vert-stripe",
			"reverse-diag-stripe",
			"diag-stripe",
			"diag-cross",
			"thick-diag-cross",
			"thin-horz-stripe",
			"thin-vert-stripe",
			"thin-reverse-diag-stripe",
			"thin-diag-stripe",
			"thin-horz-cross",
			"thin-diag-cross",
			"gray-125",
			"gray-0625"
		};
		// CSS-like border text indexed by LineStyleType; it pairs with BorderLineStyleNames entry
		// for entry.
		lineStyleStyles = new string[14]
		{
			"none",
			".5pt solid",
			"1.0pt solid",
			".5pt dashed",
			".5pt dotted",
			"1.5pt solid",
			"2.0pt double",
			".5pt hairline",
			"1.0pt dashed",
			".5pt dot-dash",
			"1.0pt dot-dash",
			".5pt dot-dot-dash",
			"1.0pt dot-dot-dash",
			"1.0pt dot-dash-slanted"
		};
		// Index 0 is the fallback for operators that have no mapping; WriteAutoFilterCondition
		// maps each ConditionOperator to one slot.
		conditionOperatorNames = new string[7]
		{
			"",
			"LessThan",
			"Equals",
			"LessThanOrEqual",
			"GreaterThan",
			"DoesNotEqual",
			"GreaterThanOrEqual"
		};
		keyIndexMap = new System.Collections.Generic.Dictionary<long, int>();
	}

	/// <summary>
	/// Writes defined name element.
	/// </summary>
	private void WriteNames(XmlWriter writer, MellaRio.Core.INameRanges names, bool isLocal)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (names == null)
		{
			throw new System.ArgumentNullException("names");
		}
		// With no names at all nothing is written; the Names wrapper itself is not skipped when no
		// name matches isLocal.
		int count = names.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement("ss", "Names", null);
		for (int i = 0; i < count; i++)
		{
			MellaRio.Core.INamedRange namedRange = names[i];
			// The same collection holds sheet-local and global names, so only the scope asked for
			// is written.
			if (namedRange.IsLocal == isLocal)
			{
				WriteNamedRange(writer, namedRange);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Copies defined name to file.
	/// </summary>
	/// <param name="writer">Writer to put data to.</param>
	/// <param name="name">Defined name.</param>
	private void WriteNamedRange(XmlWriter writer, MellaRio.Core.INamedRange name)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (name == null)
		{
			throw new System.ArgumentNullException("name");
		}
		writer.WriteStartElement("ss", "NamedRange", null);
		writer.WriteAttributeString("ss", "Name", null, name.Name);
		string text = name.ValueR1C1;
		// An empty or missing R1C1 value is written as a broken reference rather than an empty
		// RefersTo.
		string text3 = ((text != null && text.Length > 0) ? text : "=#REF!");
		// Any reference containing #REF collapses to the single form "=#REF!".
		if (text3.IndexOf("#REF") != -1)
		{
			text3 = "=#REF!";
		}
		writer.WriteAttributeString("ss", "RefersTo", null, text3);
		if (!name.Visible)
		{
			writer.WriteAttributeString("ss", "Hidden", null, "1");
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes styles section of Spreadsheet ML xml file.
	/// </summary>
	/// <param name="writer">Xml writer to put data to.</param>
	/// <param name="book">Workbook that holds the formats.</param>
	private void WriteStyles(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorkbook book)
	{
		writer.WriteStartElement("ss", "Styles", null);
		int i = 0;
		// The style position doubles as the style ID, so IDs stay equal to XF indexes used by
		// rows, columns and cells.
		for (int count = book.class1580_0.method_20().method_110().Count; i < count; i++)
		{
			WriteStyle(writer, book.class1580_0.method_20().method_110().method_0(i), i);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves a style.
	/// </summary>
	/// <param name="writer">Xml writer to save data to.</param>
	/// <param name="format">Format to save data from.</param>
	/// <param name="index">Index of the format.</param>
	private void WriteStyle(XmlWriter writer, CellFormat5 format, int index)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (format == null)
		{
			throw new System.ArgumentNullException("format");
		}
		writer.WriteStartElement("ss", "Style", null);
		// flag marks a format that has a parent at a nonzero index; it suppresses the Parent
		// attribute below.
		bool flag = format.method_28() != null && format.method_26() != 0;
		// Index 0 is always the "Default" style; every other style is "s" plus its index.
		string text = ((index == 0) ? "Default" : ("s" + index));
		writer.WriteAttributeString("ss", "ID", null, text);
		string text2 = format.method_6();
		if (text2 != null && text2.Length > 0)
		{
			writer.WriteAttributeString("ss", "Name", null, text2);
		}
		// Index 15 is never given a Parent.
		if (format.method_24() && !flag && index != 15)
		{
			if (format.method_26() == 0)
			{
				writer.WriteAttributeString("ss", "Parent", null, "Default");
			}
			else
			{
				writer.WriteAttributeString("ss", "Parent", null, "s" + format.method_26());
			}
		}
		WriteStyleAttributes(writer, format);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Save attributes.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="format">Format to save data from.</param>
	private void WriteStyleAttributes(XmlWriter writer, CellFormat5 format)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (format == null)
		{
			throw new System.ArgumentNullException("format");
		}
		// Each section is written only when the format marks that part as in use, so unset parts
		// are inherited from the parent style.
		if (format.method_37())
		{
			WriteFont(writer, format.method_64());
		}
		if (format.method_45())
		{
			WriteProtection(writer, format);
		}
		if (format.method_39())
		{
			WriteAlignment(writer, format);
		}
		if (format.method_35())
		{
			WriteNumberFormat(writer, format);
		}
		if (format.method_43())
		{
			WriteInterior(writer, format);
		}
		if (format.method_41())
		{
			WriteBorders(writer, format.method_13());
		}
	}

	/// <summary>
	/// Save font.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="font">Font to save data from.</param>
	private void WriteFont(XmlWriter writer, FontRecord font)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (font == null)
		{
			throw new System.ArgumentNullException("font");
		}
		writer.WriteStartElement("ss", "Font", null);
		if (font.method_10())
		{
			writer.WriteAttributeString("ss", "Bold", null, "1");
		}
		// Arial is treated as the default face and omitted.
		if (font.method_34() != "Arial")
		{
			writer.WriteAttributeString("ss", "FontName", null, font.method_34());
		}
		// Color is always written, even for automatic colors.
		writer.WriteAttributeString("ss", "Color", null, ColorToString(font.method_49()));
		if (font.method_8())
		{
			writer.WriteAttributeString("ss", "Italic", null, "1");
		}
		if (font.method_64())
		{
			writer.WriteAttributeString("ss", "Outline", null, "1");
		}
		if (font.method_62())
		{
			writer.WriteAttributeString("ss", "Shadow", null, "1");
		}
		// A size of 10 points is treated as the default and omitted.
		if (font.method_42() != 10)
		{
			writer.WriteAttributeString("ss", "Size", null, System.Xml.XmlConvert.ToString(font.method_42()));
		}
		if (font.method_17())
		{
			writer.WriteAttributeString("ss", "StrikeThrough", null, "1");
		}
		if (font.method_30() != 0)
		{
			writer.WriteAttributeString("ss", "Underline", null, ChartEnumMapper.ToFontUnderlineType(font.method_30()).ToString());
		}
		// Superscript wins over subscript when both are set.
		string text = GetVerticalAlignName(font);
		if (text != "None")
		{
			writer.WriteAttributeString("ss", "VerticalAlign", null, text);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Save protection.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="format">Format to save data from.</param>
	private void WriteProtection(XmlWriter writer, CellFormat5 format)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (format == null)
		{
			throw new System.ArgumentNullException("format");
		}
		writer.WriteStartElement("ss", "Protection", null);
		// Cells are protected by default, so only the unlocked case is written.
		if (!format.method_84())
		{
			writer.WriteAttributeString("ss", "Protected", null, "0");
		}
		if (format.method_91())
		{
			// HideFormula sits in the x namespace even inside the ss Protection element.
			writer.WriteAttributeString("x", "HideFormula", null, "1");
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves Alignment section of style.
	/// </summary>
	/// <param name="writer">Writer to save data.</param>
	/// <param name="format">Format to be considered.</param>
	private void WriteAlignment(XmlWriter writer, CellFormat5 format)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (format == null)
		{
			throw new System.ArgumentNullException("format");
		}
		writer.WriteStartElement("ss", "Alignment", null);
		// The alignment const_5 value is skipped as the default; other values map through the
		// Horizontal names, General becoming Automatic.
		if (format.method_72() != CellAlignment.const_5)
		{
			string value = GetHorizontalAlignName(ChartEnumMapper.ToHorizontalAlignType(format.method_72()));
			writer.WriteAttributeString("ss", "Horizontal", null, value);
		}
		if (format.method_59() != 0)
		{
			writer.WriteAttributeString("ss", "Indent", null, format.method_59().ToString());
		}
		if (ChartEnumMapper.ToReadingOrderType(format.method_95()) != ReadingOrderType.Context)
		{
			writer.WriteAttributeString("ss", "ReadingOrder", null, ChartEnumMapper.ToReadingOrderType(format.method_95()).ToString());
		}
		// Rotation 0 means none and 255 means stacked vertical text.
		int num = format.method_68();
		switch (num)
		{
		default:
			// Values above 90 become negative angles; a stored 135 is written as 90 - 135 = -45.
			num = ((num > 90) ? (90 - num) : num);
			writer.WriteAttributeString("ss", "Rotate", null, num.ToString());
			break;
		case 0:
			break;
		case 255:
			writer.WriteAttributeString("ss", "VerticalText", null, "1");
			break;
		}
		if (format.method_93())
		{
			writer.WriteAttributeString("ss", "ShrinkToFit", null, "1");
		}
		// Vertical alignment is always written, unlike horizontal.
		string value2 = GetVerticalAlignmentName(ChartEnumMapper.ToVerticalAlignType(format.method_70()));
		writer.WriteAttributeString("ss", "Vertical", null, value2);
		if (format.method_74())
		{
			writer.WriteAttributeString("ss", "WrapText", null, "1");
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves number format.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="format">Format to get data from.</param>
	private void WriteNumberFormat(XmlWriter writer, CellFormat5 format)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (format == null)
		{
			throw new System.ArgumentNullException("format");
		}
		string text = null;
		// A custom format string wins; otherwise the built-in format index is looked up, falling
		// back to entry 0 when it is out of range.
		text = ((!string.IsNullOrEmpty(format.method_86())) ? format.method_86() : ((format.method_76() < Workbook3.string_1.Length) ? Workbook3.string_1[format.method_76()] : Workbook3.string_1[0]));
		writer.WriteStartElement("ss", "NumberFormat", null);
		writer.WriteAttributeString("ss", "Format", null, text);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves interior settings.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="format">Format to save data from.</param>
	private void WriteInterior(XmlWriter writer, CellFormat5 format)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (format == null)
		{
			throw new System.ArgumentNullException("format");
		}
		writer.WriteStartElement("ss", "Interior", null);
		OColor oColor = new OColor(format.class2360_1);
		// The fill color is omitted when it resolves to None.
		if (oColor.method_4(workbook) != ExcelColors.None)
		{
			string value = ColorToString(format.method_18());
			writer.WriteAttributeString("ss", "Color", null, value);
		}
		OColor oColor2 = new OColor(format.class2360_0);
		// The pattern color is omitted when it resolves to BlackCustom.
		if (oColor2.method_4(workbook) != ExcelColors.BlackCustom)
		{
			string value2 = ColorToString(format.method_16());
			writer.WriteAttributeString("ss", "PatternColor", null, value2);
		}
		if (ChartEnumMapper.ToExcelPatternType(format.method_10()) != ExcelPatternType.None)
		{
			// The pattern enumeration value indexes FillPatternNames directly.
			string value3 = FillPatternNames[(int)ChartEnumMapper.ToExcelPatternType(format.method_10())];
			writer.WriteAttributeString("ss", "Pattern", null, value3);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves borders.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="borders">Borders to get data from.</param>
	private void WriteBorders(XmlWriter writer, BordersFormat borders)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (borders == null)
		{
			throw new System.ArgumentNullException("borders");
		}
		writer.WriteStartElement("ss", "Borders", null);
		// Diagonals go first; their numeric values are 5 and 6 and WriteBorder drops them, so only
		// the four edges reach the file.
		BordersLineType[] array = new BordersLineType[6]
		{
			BordersLineType.DiagonalDown,
			BordersLineType.DiagonalUp,
			BordersLineType.EdgeBottom,
			BordersLineType.EdgeLeft,
			BordersLineType.EdgeRight,
			BordersLineType.EdgeTop
		};
		int i = 0;
		for (int num = array.Length; i < num; i++)
		{
			BordersLineType bordersLineType = array[i];
			BorderFormat border = borders.method_5(ChartEnumMapper.FromBordersLineType(bordersLineType));
			if (border != null)
			{
				// The enumeration value indexes BorderPositionNames.
				int sideIndex = (int)bordersLineType;
				WriteBorder(writer, border, sideIndex);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves border's.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="border">Border to get data from.</param>
	/// <param name="sideIndex">Side index in borders array.</param>
	private void WriteBorder(XmlWriter writer, BorderFormat border, int sideIndex)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (border == null)
		{
			throw new System.ArgumentNullException("border");
		}
		switch (sideIndex)
		{
		default:
			{
				writer.WriteStartElement("ss", "Border", null);
				string value = BorderPositionNames[sideIndex];
				writer.WriteAttributeString("ss", "Position", null, value);
				string value2 = ColorToString(border.method_2());
				writer.WriteAttributeString("ss", "Color", null, value2);
				if (ChartEnumMapper.ToLineStyleType(border.method_6()) != LineStyleType.None)
				{
					string text = BorderLineStyleNames[(int)ChartEnumMapper.ToLineStyleType(border.method_6())];
					// "2 Dash" becomes LineStyle Dash with Weight 2; an entry without a space such
					// as "Continuous" gives no Weight.
					int num = text.IndexOf(" ");
					string value3 = ((num != -1) ? text.Substring(num + 1) : text);
					writer.WriteAttributeString("ss", "LineStyle", null, value3);
					if (num != -1)
					{
						writer.WriteAttributeString("ss", "Weight", null, text.Substring(0, num));
					}
				}
				writer.WriteEndElement();
				break;
			}
		// Diagonal borders are not written.
		case 5:
		case 6:
			break;
		}
	}

	/// <summary>
	/// Saves autofilters.
	/// </summary>
	private void WriteAutoFilters(XmlWriter writer, AutoFilter2 autoFilters)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (autoFilters == null)
		{
			throw new System.ArgumentNullException("autofilters");
		}
		writer.WriteStartElement("x", "AutoFilter", null);
		writer.WriteAttributeString("x", "Range", null, autoFilters.method_9());
		int i = 0;
		// The loop index is the column offset inside the filter range and becomes the Index
		// attribute.
		for (int count = autoFilters.method_32().Count; i < count; i++)
		{
			// Columns whose filter type is const_6 are skipped, but the other columns keep their
			// offset.
			if (autoFilters.method_32().method_3(i).method_8() != AutoFilterType.const_6)
			{
				WriteAutoFilterColumn(writer, autoFilters.method_32().method_3(i), i);
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves a single autofilter.
	/// </summary>
	private void WriteAutoFilterColumn(XmlWriter writer, AutoFilterItem autoFilter, int index)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (autoFilter == null)
		{
			throw new System.ArgumentNullException("autofilter");
		}
		writer.WriteStartElement("x", "AutoFilterColumn", null);
		writer.WriteAttributeString("x", "Index", null, index.ToString());
		if (autoFilter.method_8() == AutoFilterType.const_5)
		{
			ErrorCellValue topFilter = autoFilter.method_6() as ErrorCellValue;
			// Top or Bottom, plus Percent when the filter counts percent, such as "TopPercent".
			string value = (topFilter.method_1() ? "Top" : "Bottom") + (topFilter.method_3() ? "Percent" : "");
			writer.WriteAttributeString("x", "Value", null, topFilter.method_5().ToString());
			writer.WriteAttributeString("x", "Type", null, value);
		}
		if (autoFilter.method_8() == AutoFilterType.const_3 && (autoFilter.method_6() as FilterList).get_AllowNull())
		{
			writer.WriteAttributeString("x", "Type", null, "Blanks");
		}
		// Several checks can each write Type; they assume only one of them holds for a column.
		if (autoFilter.method_24())
		{
			writer.WriteAttributeString("x", "Type", null, "NonBlanks");
		}
		if (autoFilter.method_8() == AutoFilterType.const_1)
		{
			FilterConditionCollection conditions = autoFilter.method_6() as FilterConditionCollection;
			// The first condition goes directly under the column.
			if (conditions.Count >= 1)
			{
				writer.WriteAttributeString("x", "Type", null, "Custom");
				WriteAutoFilterCondition(writer, conditions.GetConditionAt(0));
			}
		}
		if (autoFilter.method_8() == AutoFilterType.const_1)
		{
			FilterConditionCollection conditions = autoFilter.method_6() as FilterConditionCollection;
			// A second condition is wrapped in an And or Or element depending on whether all
			// conditions must match.
			if (conditions.Count > 1)
			{
				string text = (conditions.MatchAll() ? "AutoFilterAnd" : "AutoFilterOr");
				writer.WriteStartElement("x", text, null);
				WriteAutoFilterCondition(writer, conditions.GetConditionAt(1));
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves a condition.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="condition">Condition to save.</param>
	private void WriteAutoFilterCondition(XmlWriter writer, FilterCondition condition)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (condition == null)
		{
			throw new System.ArgumentNullException("condition");
		}
		writer.WriteStartElement("x", "AutoFilterCondition", null);
		// Operators outside the mapped set write an empty operator name.
		string value = conditionOperatorNames[0];
		switch (condition.Operator())
		{
		default:
			value = conditionOperatorNames[0];
			break;
		case ConditionOperator.const_0:
			value = conditionOperatorNames[3];
			break;
		case ConditionOperator.const_1:
			value = conditionOperatorNames[1];
			break;
		case ConditionOperator.const_2:
			value = conditionOperatorNames[2];
			break;
		case ConditionOperator.const_3:
			value = conditionOperatorNames[4];
			break;
		case ConditionOperator.const_4:
			value = conditionOperatorNames[5];
			break;
		case ConditionOperator.const_5:
			value = conditionOperatorNames[6];
			break;
		}
		// The value is written with ToString, so its text follows the current culture.
		string value2 = condition.Value().ToString();
		writer.WriteAttributeString("x", "Operator", null, value);
		writer.WriteAttributeString("x", "Value", null, value2);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes worksheets.
	/// </summary>
	/// <param name="writer">Writer to put data to.</param>
	/// <param name="sheets">Sheets collection.</param>
	private void WriteWorksheets(XmlWriter writer, IWorksheets sheets)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (sheets == null)
		{
			throw new System.ArgumentNullException("worksheets");
		}
		int i = 0;
		for (int count = sheets.Count; i < count; i++)
		{
			WriteWorksheet(writer, (MellaRio.Core.Spreadsheet.XlsWorksheet)sheets[i]);
		}
	}

	/// <summary>
	/// Copies worksheet.
	/// </summary>
	/// <param name="writer">Writer to put data to.</param>
	/// <param name="sheet">Sheet to save.</param>
	private void WriteWorksheet(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException("sheet");
		}
		writer.WriteStartElement("ss", "Worksheet", null);
		writer.WriteAttributeString("ss", "Name", null, sheet.Name);
		if (sheet.IsRightToLeft)
		{
			writer.WriteAttributeString("ss", "RightToLeft", null, "1");
		}
		// The cast result is used without a null check, so the conditional formats must be this
		// concrete type.
		MellaRio.Core.Spreadsheet.Collections.XlsWorksheetConditionalFormats xlsWorksheetConditionalFormats = sheet.ConditionalFormats as MellaRio.Core.Spreadsheet.Collections.XlsWorksheetConditionalFormats;
		MellaRio.Core.INameRanges names = sheet.Names;
		if (names.Count > 0)
		{
			WriteNames(writer, names, true);
		}
		// Child order is fixed: names, table, auto filter, conditional formats, options, then page
		// breaks.
		WriteTable(writer, sheet);
		if (sheet.class1583_0.method_94() > 0)
		{
			WriteAutoFilters(writer, sheet.class1583_0.method_93());
		}
		if (xlsWorksheetConditionalFormats.Count > 0)
		{
			WriteConditionalFormats(writer, xlsWorksheetConditionalFormats);
		}
		WriteWorksheetOptions(writer, sheet);
		WritePageBreaks(writer, sheet);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Convert units.
	/// </summary>
	public double ConvertMeasure(double value, MeasureUnits fromUnits, MeasureUnits toUnits)
	{
		if (fromUnits != toUnits)
		{
			// Converts through pixels: value times pixels per source unit, divided by pixels per
			// target unit. At 96 dpi, 64 pixels give 64 * 1 / 1.333 = 48 points.
			return value * unitScaleFactors[(int)fromUnits] / unitScaleFactors[(int)toUnits];
		}
		return value;
	}

	/// <summary>
	/// Writes Table element.
	/// </summary>
	/// <param name="writer">The XmlWriter to save data to.</param>
	/// <param name="sheet">The sheet to get data from.</param>
	private void WriteTable(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException("sheet");
		}
		writer.WriteStartElement("ss", "Table", null);
		// 12.75 points is the format's default row height and is omitted.
		if (sheet.DefaultRowHeight != 12.75)
		{
			writer.WriteAttributeString("ss", "DefaultRowHeight", null, System.Xml.XmlConvert.ToString(sheet.DefaultRowHeight));
		}
		// The default column width is converted from sheet units to pixels and then to points.
		float num = (float)ConvertMeasure(sheet.ColumnWidthToPixels(sheet.DefaultColumnWidth), MeasureUnits.Pixel, MeasureUnits.Point);
		// 48 points is treated as the default column width and omitted; the float compare needs an
		// exact match.
		if (num != 48.0)
		{
			writer.WriteAttributeString("ss", "DefaultColumnWidth", null, System.Xml.XmlConvert.ToString(num));
		}
		WriteColumns(writer, sheet);
		WriteRows(writer, sheet);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Save columns.
	/// </summary>
	/// <param name="writer">Writer.</param>
	/// <param name="workSheet">Sheet.</param>
	private void WriteColumns(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet workSheet)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (workSheet == null)
		{
			throw new System.ArgumentNullException("workSheet");
		}
		ColumnCollection columns = workSheet.class1583_0.method_10().method_156();
		// Nothing is written when there are no columns and no default column that applies.
		if (columns.Count == 0 && (columns.class1537_0 == null || !columns.class1537_0.method_33()))
		{
			return;
		}
		ColumnInfo defaultColumn = columns.class1537_0;
		// 16383 is the last zero-based column; num holds the first column covered by the default
		// column.
		int num = 16383;
		if (defaultColumn != null)
		{
			if (defaultColumn.method_33())
			{
				// The shared default is copied so that moving its start column below leaves the
				// sheet's own object untouched.
				num = (defaultColumn = new ColumnInfo(defaultColumn.method_0(), workSheet.class1583_0, columns.method_1(), defaultColumn)).method_0();
			}
			else
			{
				defaultColumn = null;
			}
		}
		int num2 = 0;
		for (int i = 0; i < columns.Count; i++)
		{
			ColumnInfo column = columns.method_8(i);
			// A gap before this column that lies past the default start is filled with a default
			// column span.
			if (column.method_0() - num2 != 0 && defaultColumn != null && column.method_0() > num)
			{
				if (num2 < num)
				{
					num2 = num;
				}
				defaultColumn.method_1(num2);
				// Span counts columns after the first, so the span is the gap length minus one.
				WriteColumn(writer, defaultColumn, column.method_0() - num2 - 1);
			}
			column.method_9();
			int num3 = 0;
			// Adjacent columns that compare equal are merged into one Column element with a Span.
			i++;
			for (; i < columns.Count; i++)
			{
				ColumnInfo nextColumn = columns.method_8(i);
				if (nextColumn.method_0() != column.method_0() + num3 + 1 || !column.method_17(nextColumn))
				{
					// Stepping back lets the outer loop's i++ land on the first column that did
					// not merge.
					i--;
					break;
				}
				num3++;
			}
			WriteColumn(writer, column, num3);
			// num2 becomes the first column after the written run.
			num2 = column.method_0() + num3 + 1;
		}
		// The remaining columns up to 16383 are covered by the default column.
		if (defaultColumn != null && num2 <= 16383)
		{
			if (num2 < num)
			{
				num2 = num;
			}
			defaultColumn.method_1(num2);
			WriteColumn(writer, defaultColumn, 16383 - num2);
		}
	}

	/// <summary>
	/// Save a single column.
	/// </summary>
	/// <param name="writer">Writer.</param>
	/// <param name="info">Information.</param>
	/// <param name="spanCount">Number of following columns with the same settings.</param>
	private void WriteColumn(XmlWriter writer, ColumnInfo info, int spanCount)
	{
		writer.WriteStartElement("ss", "Column", null);
		// Index is one-based, while the stored column is zero-based.
		writer.WriteAttributeString("ss", "Index", null, TextUtil.smethod_87(info.method_0() + 1));
		double num = info.method_4();
		num = workbook.ConvertUnits((float)num, MeasureUnits.Pixel, MeasureUnits.Point);
		int num2 = info.method_9();
		// The workbook default XF and 0 write no StyleID, so the Default style applies.
		if (num2 != workbook.DefaultXFIndex && num2 != 0)
		{
			writer.WriteAttributeString("ss", "StyleID", null, "s" + num2);
		}
		if (info.method_11() || info.method_29())
		{
			writer.WriteAttributeString("ss", "Hidden", null, "1");
		}
		if (spanCount > 0)
		{
			writer.WriteAttributeString("ss", "Span", null, spanCount.ToString());
		}
		// AutoFitWidth is always disabled so the stored width is kept.
		writer.WriteAttributeString("ss", "AutoFitWidth", null, "0");
		// Width is written only when it differs from the sheet's standard width; the compare is an
		// exact double compare.
		if (num != (double)info.class1583_0.method_10().method_37())
		{
			writer.WriteAttributeString("ss", "Width", null, TextUtil.smethod_86(num));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes Row and Cell XML elements.
	/// </summary>
	/// <param name="writer">The XmlWriter to save data to.</param>
	/// <param name="sheet">The sheet to get data from.</param>
	private void WriteRows(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException("sheet");
		}
		IResourceLookup iterator = null;
		iterator = new RowIterator(sheet.class1583_0);
		string value = null;
		Row2 row = null;
		Cell cell = null;
		while ((row = iterator.GetStyleSheet()) != null)
		{
			// Row index is one-based in the file.
			value = TextUtil.smethod_87(row.int_1 + 1);
			writer.WriteStartElement("Row");
			writer.WriteAttributeString("ss", "Index", null, value.ToString());
			row.method_54();
			int num = row.method_25();
			if (num < 0)
			{
				// A negative XF index falls back to 15.
				num = 15;
			}
			// Height is always written with auto-fit disabled, so the stored height is kept.
			writer.WriteAttributeString("ss", "Height", null, TextUtil.smethod_86(row.method_34()));
			writer.WriteAttributeString("ss", "AutoFitHeight", null, "0");
			if (num != workbook.DefaultXFIndex && num != 0)
			{
				writer.WriteAttributeString("ss", "StyleID", null, "s" + num);
			}
			if (row.method_36() || row.method_30())
			{
				writer.WriteAttributeString("ss", "Hidden", null, "1");
			}
			while ((cell = iterator.GetTheme()) != null)
			{
				int num2 = cell.GetCalcIndex();
				// Empty cells with XF 15 carry no data and no style, so they are dropped.
				if (cell.IsEmpty() && num2 == 15)
				{
					continue;
				}
				bool flag = false;
				// Cells covered by a merge range, other than its top-left cell, are left out; the
				// top-left cell carries MergeDown and MergeAcross instead.
				for (int i = 0; i < cell.GetWorksheet().method_130().Count; i++)
				{
					if (cell.GetWorksheet().method_130().method_0(i).int_0 <= cell.GetRow() && cell.GetWorksheet().method_130().method_0(i).int_1 >= cell.GetRow() && cell.GetWorksheet().method_130().method_0(i).int_2 <= cell.GetColumn() && cell.GetWorksheet().method_130().method_0(i).int_3 >= cell.GetColumn() && (cell.GetWorksheet().method_130().method_0(i).int_0 != cell.GetRow() || cell.GetWorksheet().method_130().method_0(i).int_2 != cell.GetColumn()))
					{
						flag = true;
					}
				}
				if (!flag)
				{
					writer.WriteStartElement("Cell");
					writer.WriteAttributeString("ss", "Index", null, TextUtil.smethod_87(cell.GetColumn() + 1));
					if (num2 != workbook.DefaultXFIndex && num2 != 0)
					{
						writer.WriteAttributeString("ss", "StyleID", null, "s" + num2);
					}
					// Hyperlink and merge attributes must come before any child element, since
					// XmlWriter cannot add attributes after content.
					WriteHyperlink(writer, cell);
					WriteMergeRange(writer, cell);
					string text = null;
					string text2 = null;
					if (cell.HasFormula())
					{
						string text3 = cell.GetFormulaA1();
						// A formula ending in #REF is replaced by "=#REF!".
						text3 = ToExcelFormula(text3);
						writer.WriteAttributeString("ss", "Formula", null, text3);
					}
					switch (cell.GetValueKind())
					{
					case CellValueType.const_0:
						text = "Boolean";
						text2 = (cell.GetBoolValue() ? "1" : "0");
						break;
					case CellValueType.const_1:
						text = "DateTime";
						// Dates use a fixed ISO pattern with no time zone.
						text2 = System.Xml.XmlConvert.ToString(cell.GetDateTimeValue(), "yyyy-MM-ddTHH:mm:ss");
						break;
					case CellValueType.const_2:
						text = "Error";
						// A missing value or a recursive-reference marker is written as #VALUE!.
						if (cell.GetEvaluatedValue() != null && "#Recursive Reference!" != cell.GetEvaluatedValue().ToString())
						{
							text2 = cell.GetEvaluatedValue().ToString();
						}
						else
						{
							text2 = "#VALUE!";
						}
						break;
					case CellValueType.const_4:
						text = "Number";
						{
							double num3 = cell.GetDoubleValue();
							// The invariant culture keeps a dot as the decimal separator.
							text2 = num3.ToString(System.Globalization.CultureInfo.InvariantCulture);
							break;
						}
					case CellValueType.const_5:
					{
						object obj = cell.GetRawOrValue();
						if (obj is SharedStringValue)
						{
							text = "String";
							text2 = (obj as SharedStringValue).string_0;
						}
						else
						{
							text = "String";
							text2 = TextUtil.smethod_4((string)obj);
						}
						break;
					}
					}
					// Cells with no value of a known kind write no Data element; an empty string
					// writes an empty Data element.
					if (text2 != null)
					{
						if (text2.Length > 0)
						{
							writer.WriteStartElement("ss", "Data", null);
							if (cell.HasRichText())
							{
								// The HTML default namespace makes the run tags inside Data
								// HTML-namespace elements.
								writer.WriteAttributeString("xmlns", null, null, "http://www.w3.org/TR/REC-html40");
							}
							writer.WriteAttributeString("ss", "Type", null, text.ToString());
							if (cell.HasRichText())
							{
								// Rich text runs are written as raw markup; each run takes its
								// slice of text2 by offset and length.
								System.Collections.ArrayList arrayList = (cell.GetRawOrValue() as FormulaCell).method_11(cell.GetWorkbookSheet().method_7(), cell);
								if (arrayList.Count > 0)
								{
									for (int j = 0; j < arrayList.Count; j++)
									{
										CellRecord run = arrayList[j] as CellRecord;
										WriteRun(writer, run.method_6(), text2.Substring(run.method_2(), run.method_3()));
									}
								}
							}
							else
							{
								writer.WriteString(text2);
							}
							writer.WriteEndElement();
						}
						else
						{
							writer.WriteElementString("Data", null);
						}
					}
					WriteComment(writer, cell);
					writer.WriteEndElement();
				}
				cell.GetColumn();
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Save cell hyperlink.
	/// </summary>
	/// <param name="writer">The XmlWriter to save data to.</param>
	/// <param name="cell">The cell to get data from.</param>
	private void WriteHyperlink(XmlWriter writer, Cell cell)
	{
		ConditionalFormat hyperLink = null;
		for (int i = 0; i < cell.GetWorksheet().method_11().Count; i++)
		{
			hyperLink = cell.GetWorksheet().method_11().method_7(i);
			if (hyperLink.method_10().int_0 != cell.GetRow() || hyperLink.method_10().int_2 != cell.GetColumn())
			{
				hyperLink = null;
			}
			else
			{
				break;
			}
		}
		if (hyperLink != null)
		{
			// Link type 2 is written as a document-internal link with a leading "#".
			string value = ((hyperLink.method_20(cell.GetWorksheet().method_132()) == 2) ? ("#" + hyperLink.method_4()) : hyperLink.method_4());
			writer.WriteAttributeString("ss", "HRef", null, value);
			if (hyperLink.method_12() != null && hyperLink.method_12().Length > 0)
			{
				writer.WriteAttributeString("x", "HRefScreenTip", null, hyperLink.method_12());
			}
		}
	}

	/// <summary>
	/// Save merge range.
	/// </summary>
	/// <param name="writer">The writer to save data.</param>
	/// <param name="cell">The cell to get data from.</param>
	private void WriteMergeRange(XmlWriter writer, Cell cell)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		int i = 0;
		while (true)
		{
			if (i < cell.GetWorksheet().method_130().Count)
			{
				// Only a merge that starts at this cell writes attributes.
				if (cell.GetWorksheet().method_130().method_0(i).int_0 == cell.GetRow() && cell.GetWorksheet().method_130().method_0(i).int_2 == cell.GetColumn())
				{
					break;
				}
				i++;
				continue;
			}
			return;
		}
		// Both spans count extra cells; a range of rows 2 to 4 gives MergeDown 2.
		int value = cell.GetWorksheet().method_130().method_0(i).int_1 - cell.GetWorksheet().method_130().method_0(i).int_0;
		int value2 = cell.GetWorksheet().method_130().method_0(i).int_3 - cell.GetWorksheet().method_130().method_0(i).int_2;
		writer.WriteAttributeString("ss", "MergeDown", null, value.ToString());
		writer.WriteAttributeString("ss", "MergeAcross", null, value2.ToString());
	}

	/// <summary>
	/// Save comment on cell.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="cell">Cell to get data from.</param>
	private void WriteComment(XmlWriter writer, Cell cell)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		WorksheetCell comment = null;
		for (int i = 0; i < cell.GetWorksheet().method_8().method_9().Count; i++)
		{
			if (cell.GetWorksheet().method_8().method_9().method_7(i).get_Row() == cell.GetRow() && cell.GetWorksheet().method_8().method_9().method_7(i).get_Column() == cell.GetColumn())
			{
				comment = cell.GetWorksheet().method_8().method_9().method_7(i);
				break;
			}
		}
		if (comment == null)
		{
			return;
		}
		writer.WriteStartElement("ss", "Comment", null);
		string text = comment.get_Label();
		string text2 = comment.GetFormat().method_21();
		// An empty author writes no Author attribute.
		if (text.Length != 0)
		{
			writer.WriteAttributeString("ss", "Author", null, text);
		}
		if (comment.get_Visible())
		{
			writer.WriteAttributeString("ss", "ShowAlways", null, "1");
		}
		writer.WriteStartElement("ss", "Data", null);
		// Writing the default namespace on Data makes the run tags inside it HTML-namespace
		// elements.
		writer.WriteAttributeString("xmlns", null, null, "http://www.w3.org/TR/REC-html40");
		if (text2.Length != 0)
		{
			System.Collections.ArrayList arrayList = comment.GetRecordList();
			// Without a run list the whole text is written in the comment's single font; an empty
			// list writes nothing.
			if (arrayList == null)
			{
				WriteRun(writer, comment.get_Border(), text2);
			}
			else if (arrayList.Count > 0)
			{
				for (int j = 0; j < arrayList.Count; j++)
				{
					CellRecord run = arrayList[j] as CellRecord;
					WriteRun(writer, run.method_6(), text2.Substring(run.method_2(), run.method_3()));
				}
			}
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes single run
	/// </summary>
	/// <param name="writer">The writer to save data.</param>
	/// <param name="font">Font of the run.</param>
	/// <param name="text">Text.</param>
	private void WriteRun(XmlWriter writer, FontRecord font, string text)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException();
		}
		if (font == null)
		{
			throw new System.ArgumentNullException("rtfString");
		}
		// Empty runs produce no tags at all.
		if (text.Length == 0)
		{
			return;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
		if (font.method_10())
		{
			// Closing tags are prepended, so they come out in reverse order of the opening ones
			// and nest correctly.
			AppendTags("<B>", "</B>", stringBuilder, stringBuilder2);
		}
		if (font.method_8())
		{
			AppendTags("<I>", "</I>", stringBuilder, stringBuilder2);
		}
		// Only the const_1 underline kind is written as <U>; other kinds are dropped.
		if (font.method_30() == UnderlineKind.const_1)
		{
			AppendTags("<U>", "</U>", stringBuilder, stringBuilder2);
		}
		if (font.method_17())
		{
			AppendTags("<S>", "</S>", stringBuilder, stringBuilder2);
		}
		if (font.method_26())
		{
			AppendTags("<Sub>", "</Sub>", stringBuilder, stringBuilder2);
		}
		stringBuilder.Append("<Font");
		stringBuilder2.Insert(0, "</Font>");
		AppendAttribute("x:Color", ColorToString(font.method_49()), stringBuilder, stringBuilder2);
		AppendAttribute("x:Face", font.method_34(), stringBuilder, stringBuilder2);
		string name = "x:Size";
		int num = font.method_42();
		AppendAttribute(name, num.ToString(), stringBuilder, stringBuilder2);
		stringBuilder.Append('>');
		// The run is written raw, so the text must be escaped by hand.
		writer.WriteRaw(stringBuilder.ToString());
		// The ampersand is replaced first so that entities added by later replacements are not
		// escaped again.
		text = text.Replace("&", "&amp;");
		text = text.Replace("<", "&lt;");
		text = text.Replace(">", "&gt;");
		// Line feeds become character references so that they survive as line breaks.
		text = text.Replace("\n", "&#10;");
		writer.WriteRaw(text);
		writer.WriteRaw(stringBuilder2.ToString());
	}

	/// <summary>
	/// Saves conditional formatting.
	/// </summary>
	/// <param name="writer">Writer to save data.</param>
	/// <param name="formats">Formats to save data from.</param>
	private void WriteConditionalFormats(XmlWriter writer, MellaRio.Core.Spreadsheet.Collections.XlsWorksheetConditionalFormats formats)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (formats == null)
		{
			throw new System.ArgumentNullException("conditions");
		}
		int i = 0;
		for (int count = formats.Count; i < count; i++)
		{
			MellaRio.Core.Spreadsheet.Collections.XlsConditionalFormats xlsConditionalFormats = formats[i];
			writer.WriteStartElement("x", "ConditionalFormatting", null);
			writer.WriteStartElement("x", "Range", null);
			// The range is written as R1C1 text.
			writer.WriteString(xlsConditionalFormats.AddressR1C1);
			writer.WriteEndElement();
			MellaRio.Core.IConditionalFormats conditions = xlsConditionalFormats;
			WriteConditions(writer, conditions);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Saves a single conditional formatting.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="formats">Format to save data from.</param>
	private void WriteConditions(XmlWriter writer, MellaRio.Core.IConditionalFormats formats)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (formats == null)
		{
			throw new System.ArgumentNullException("format");
		}
		int i = 0;
		for (int count = formats.Count; i < count; i++)
		{
			MellaRio.Core.IConditionalFormat condition = formats[i];
			WriteCondition(writer, condition);
		}
	}

	/// <summary>
	/// Saves a condition.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="condition">Condition to save.</param>
	private void WriteCondition(XmlWriter writer, MellaRio.Core.IConditionalFormat condition)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (condition == null)
		{
			throw new System.ArgumentNullException("condition");
		}
		writer.WriteStartElement("x", "Condition", null);
		string firstFormulaR1C = ((MellaRio.Core.Spreadsheet.XlsConditionalFormat)condition).FirstFormulaR1C1;
		string secondFormulaR1C = ((MellaRio.Core.Spreadsheet.XlsConditionalFormat)condition).SecondFormulaR1C1;
		// A Qualifier is written only for cell-value conditions; formula conditions rely on Value1
		// alone.
		if (condition.FormatType == ConditionalFormatType.CellValue)
		{
			writer.WriteStartElement("x", "Qualifier", null);
			writer.WriteString(condition.Operator.ToString());
			writer.WriteEndElement();
		}
		if (firstFormulaR1C != null && firstFormulaR1C.Length > 0)
		{
			writer.WriteStartElement("x", "Value1", null);
			writer.WriteString(firstFormulaR1C);
			writer.WriteEndElement();
		}
		if (secondFormulaR1C != null && secondFormulaR1C.Length > 0)
		{
			writer.WriteStartElement("x", "Value2", null);
			writer.WriteString(secondFormulaR1C);
			writer.WriteEndElement();
		}
		writer.WriteStartElement("x", "Format", null);
		// The whole format is written as one CSS-like style string.
		writer.WriteAttributeString("x", "Style", null, GetConditionStyle(condition));
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves the page breaks element.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="sheet">Sheet to get data from.</param>
	private void WritePageBreaks(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException("sheet");
		}
		writer.WriteStartElement("PageBreaks", "urn:schemas-microsoft-com:office:excel");
		if (sheet.VPageBreaks != null && sheet.VPageBreaks.Count > 0)
		{
			writer.WriteStartElement("ColBreaks", "urn:schemas-microsoft-com:office:excel");
			foreach (MellaRio.Core.Spreadsheet.XlsVPageBreak v in sheet.VPageBreaks)
			{
				writer.WriteStartElement("ColBreak", "urn:schemas-microsoft-com:office:excel");
				// Column breaks are written zero-based.
				string value = System.Convert.ToString(v.Column - 1);
				writer.WriteElementString("Column", "urn:schemas-microsoft-com:office:excel", value);
				// Start and end rows are written only inside 2 to 65536; 1 means from the first
				// row and is omitted.
				if (v.StartRow > 1 && v.StartRow <= 65536)
				{
					string value2 = System.Convert.ToString(v.StartRow - 1);
					writer.WriteElementString("RowStart", "urn:schemas-microsoft-com:office:excel", value2);
				}
				if (v.EndRow > 1 && v.EndRow <= 65536)
				{
					string value3 = System.Convert.ToString(v.EndRow - 1);
					writer.WriteElementString("RowEnd", "urn:schemas-microsoft-com:office:excel", value3);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		if (sheet.HPageBreaks != null && sheet.HPageBreaks.Count > 0)
		{
			writer.WriteStartElement("RowBreaks", "urn:schemas-microsoft-com:office:excel");
			foreach (MellaRio.Core.Spreadsheet.XlsHPageBreak xlsHPageBreak in sheet.HPageBreaks)
			{
				writer.WriteStartElement("RowBreak", "urn:schemas-microsoft-com:office:excel");
				// Row breaks use the row value as stored, with no minus one, unlike column breaks.
				int num = xlsHPageBreak.Row;
				string value4 = num.ToString();
				writer.WriteElementString("Row", "urn:schemas-microsoft-com:office:excel", value4);
				// Start and end columns are written only inside 2 to 256.
				if (xlsHPageBreak.StartColumn > 1 && xlsHPageBreak.StartColumn <= 256)
				{
					string value5 = System.Convert.ToString(xlsHPageBreak.StartColumn - 1);
					writer.WriteElementString("ColStart", "urn:schemas-microsoft-com:office:excel", value5);
				}
				if (xlsHPageBreak.EndColumn > 1 && xlsHPageBreak.EndColumn <= 256)
				{
					string value6 = System.Convert.ToString(xlsHPageBreak.EndColumn - 1);
					writer.WriteElementString("ColEnd", "urn:schemas-microsoft-com:office:excel", value6);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves the Excel options element.
	/// </summary>
	private void WriteWorksheetOptions(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException("sheet");
		}
		writer.WriteStartElement("x", "WorksheetOptions", null);
		// Visible sheets write nothing; the visibility value indexes SheetVisibilityNames.
		if (sheet.Visibility != 0)
		{
			int num = (int)sheet.Visibility;
			WriteSimpleElement(writer, "x", "Visible", SheetVisibilityNames[num]);
		}
		WriteSheetFlags(writer, sheet);
		MellaRio.Core.Spreadsheet.XlsPageSetup xlsPageSetup = (MellaRio.Core.Spreadsheet.XlsPageSetup)sheet.PageSetup;
		if (xlsPageSetup.IsFitToPage)
		{
			WriteEmptyElement(writer, "x", "FitToPage");
		}
		int knownColor = (int)sheet.TabKnownColor;
		// -1 means there is no tab color.
		if (knownColor != -1)
		{
			WriteSimpleElement(writer, "x", "TabColorIndex", knownColor.ToString());
		}
		int zoomScaleNormal = sheet.ZoomScaleNormal;
		// Zoom values 100 and 0 are both treated as default.
		if (zoomScaleNormal != 100 && zoomScaleNormal != 0)
		{
			WriteSimpleElement(writer, "x", "Zoom", zoomScaleNormal.ToString());
		}
		int zoomScalePageBreakView = sheet.ZoomScalePageBreakView;
		if (zoomScalePageBreakView != 0)
		{
			WriteSimpleElement(writer, "x", "PageBreakZoom", zoomScalePageBreakView.ToString());
		}
		WritePageSetup(writer, xlsPageSetup);
		if (sheet.DisplayPageBreaks)
		{
			writer.WriteStartElement("DisplayPageBreak", "urn:schemas-microsoft-com:office:excel");
			writer.WriteEndElement();
		}
		if (sheet.ViewMode == ViewMode.Preview)
		{
			writer.WriteStartElement("ShowPageBreakZoom", "urn:schemas-microsoft-com:office:excel");
			writer.WriteEndElement();
		}
		WriteSplitSettings(writer, sheet);
		// Print settings are skipped entirely when the page setup is marked as not valid.
		if (!xlsPageSetup.IsSettingsNotValid)
		{
			WritePrintSettings(writer, xlsPageSetup);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves the page setup element.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="pageSetup">Page setup to get data from.</param>
	private void WritePageSetup(XmlWriter writer, MellaRio.Core.IPageSetup pageSetup)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (pageSetup == null)
		{
			throw new System.ArgumentNullException("pageSetup");
		}
		MellaRio.Core.Spreadsheet.XlsPageSetup xlsPageSetup = (MellaRio.Core.Spreadsheet.XlsPageSetup)pageSetup;
		writer.WriteStartElement("x", "PageSetup", null);
		WriteHeaderFooter(writer, xlsPageSetup, isFooter: true);
		WriteHeaderFooter(writer, xlsPageSetup, isFooter: false);
		WriteLayout(writer, xlsPageSetup);
		WritePageMargins(writer, xlsPageSetup);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves the header and footer second page setup elements.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="pageSetup">Page setup to get data from.</param>
	/// <param name="isFooter">If set to <c>true</c> [footer].</param>
	private void WriteHeaderFooter(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsPageSetup pageSetup, bool isFooter)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (pageSetup == null)
		{
			throw new System.ArgumentNullException("pageSetup");
		}
		double num = (isFooter ? pageSetup.FooterMarginInch : pageSetup.HeaderMarginInch);
		// 0.5 inch is the default header and footer margin; the element is written only when the
		// margin differs or text is present.
		bool flag = !(num == 0.5);
		string text = (isFooter ? pageSetup.FullFooterString : pageSetup.FullHeaderString);
		bool flag2 = text != null && text.Length > 0;
		if (flag | flag2)
		{
			string text2 = (isFooter ? "Footer" : "Header");
			writer.WriteStartElement("x", text2, null);
			// When the element is written the margin is always included, even at the default.
			writer.WriteAttributeString("x", "Margin", null, System.Xml.XmlConvert.ToString(num));
			if (flag2)
			{
				writer.WriteAttributeString("x", "Data", null, text);
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Saves the page layout element.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="pageSetup">Page setup to get data from.</param>
	private void WriteLayout(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsPageSetup pageSetup)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (pageSetup == null)
		{
			throw new System.ArgumentNullException("pageSetup");
		}
		MellaRio.PageOrientationType orientation = pageSetup.Orientation;
		writer.WriteStartElement("x", "Layout", null);
		if (!pageSetup.AutoFirstPageNumber)
		{
			writer.WriteAttributeString("x", "StartPageNumber", null, pageSetup.FirstPageNumber.ToString());
		}
		// Portrait is the default and is omitted.
		if (orientation != MellaRio.PageOrientationType.Portrait)
		{
			writer.WriteAttributeString("x", "Orientation", null, orientation.ToString());
		}
		if (pageSetup.CenterHorizontally)
		{
			writer.WriteAttributeString("x", "CenterHorizontal", null, "1");
		}
		if (pageSetup.CenterVertically)
		{
			writer.WriteAttributeString("x", "CenterVertical", null, "1");
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves the page margins element.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="pageSetup">Page setup to get data from.</param>
	private void WritePageMargins(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsPageSetup pageSetup)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (pageSetup == null)
		{
			throw new System.ArgumentNullException("pageSetup");
		}
		writer.WriteStartElement("x", "PageMargins", null);
		double rightMargin = pageSetup.RightMargin;
		double leftMargin = pageSetup.LeftMargin;
		double topMargin = pageSetup.TopMargin;
		double bottomMargin = pageSetup.BottomMargin;
		// Left and right default to 0.75 inch; top and bottom default to 1.0 inch.
		if (rightMargin != 0.75)
		{
			writer.WriteAttributeString("x", "Right", null, System.Xml.XmlConvert.ToString(rightMargin));
		}
		if (leftMargin != 0.75)
		{
			writer.WriteAttributeString("x", "Left", null, System.Xml.XmlConvert.ToString(leftMargin));
		}
		if (bottomMargin != 1.0)
		{
			writer.WriteAttributeString("x", "Bottom", null, System.Xml.XmlConvert.ToString(bottomMargin));
		}
		if (topMargin != 1.0)
		{
			writer.WriteAttributeString("x", "Top", null, System.Xml.XmlConvert.ToString(topMargin));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves the panes, splits and frozen settings of the sheet.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="sheet">Sheet to get data from.</param>
	private void WriteSplitSettings(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException("sheet");
		}
		ColumnInfoCollection selections = sheet.class1583_0.method_117();
		if (selections != null)
		{
			// ActivePane is written only when there is more than one pane.
			if (selections.Count > 1)
			{
				int activePane = sheet.ActivePane;
				WriteSimpleElement(writer, "x", "ActivePane", activePane.ToString());
			}
			WritePaneList(writer, selections);
		}
		int num = sheet.class1583_0.method_4().method_15();
		int num2 = sheet.class1583_0.method_4().method_17();
		// TopRowVisible is written only when it is not zero.
		if (sheet.class1583_0.method_134() != 0)
		{
			int num3 = sheet.class1583_0.method_134();
			WriteSimpleElement(writer, "x", "TopRowVisible", num3.ToString());
		}
		// Each split writes its position together with the first row or column of the far pane.
		if (num != 0)
		{
			WriteSimpleElement(writer, "x", "SplitHorizontal", num.ToString());
			int num4 = sheet.class1583_0.method_4().method_0();
			WriteSimpleElement(writer, "x", "TopRowBottomPane", num4.ToString());
		}
		if (num2 != 0)
		{
			WriteSimpleElement(writer, "x", "SplitVertical", num2.ToString());
			int num5 = sheet.class1583_0.method_4().method_2();
			WriteSimpleElement(writer, "x", "LeftColumnRightPane", num5.ToString());
		}
		if (sheet.class1583_0.method_31())
		{
			WriteEmptyElement(writer, "x", "FreezePanes");
		}
		if (sheet.class1583_0.method_33())
		{
			WriteEmptyElement(writer, "x", "FrozenNoSplit");
		}
	}

	/// <summary>
	/// Saves the panes.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="selections">Selection\panes to get data from.</param>
	private void WritePaneList(XmlWriter writer, ColumnInfoCollection selections)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (selections == null)
		{
			throw new System.ArgumentNullException("arrSelection");
		}
		int count = selections.Count;
		// More than four panes throws instead of being written.
		if (count > 4)
		{
			throw new System.ArgumentOutOfRangeException("Array cannot contain more than 4 selection records");
		}
		writer.WriteStartElement("x", "Panes", null);
		for (int i = 0; i < count; i++)
		{
			ColumnInfo2 selection = selections[i] as ColumnInfo2;
			writer.WriteStartElement("x", "Pane", null);
			int num = selection.method_11();
			WriteSimpleElement(writer, "x", "Number", num.ToString());
			if (selection.method_8() != 0)
			{
				int num2 = selection.method_8();
				WriteSimpleElement(writer, "x", "ActiveCol", num2.ToString());
			}
			if (selection.method_6() != 0)
			{
				int num3 = selection.method_6();
				WriteSimpleElement(writer, "x", "ActiveRow", num3.ToString());
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves the print settings.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="pageSetup">Page setup to get data from.</param>
	private void WritePrintSettings(XmlWriter writer, MellaRio.Core.IPageSetup pageSetup)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (pageSetup == null)
		{
			throw new System.ArgumentNullException("pageSetup");
		}
		int value = (int)pageSetup.PaperSize;
		writer.WriteStartElement("x", "Print", null);
		if (pageSetup.Copies != 1)
		{
			int copies = pageSetup.Copies;
			WriteSimpleElement(writer, "x", "NumberofCopies", copies.ToString());
		}
		// Values above 32767 write no resolution.
		if (pageSetup.PrintQuality <= 32767)
		{
			int printQuality = pageSetup.PrintQuality;
			WriteSimpleElement(writer, "x", "HorizontalResolution", printQuality.ToString());
		}
		if (pageSetup.PaperSize != MellaRio.PaperSizeType.PaperLetter)
		{
			WriteSimpleElement(writer, "x", "PaperSizeIndex", value.ToString());
		}
		// Fit-to-page and scale are exclusive; Scale is written only when fitting is off.
		if (pageSetup.IsFitToPage)
		{
			if (pageSetup.FitToPagesWide != 1)
			{
				int fitToPagesWide = pageSetup.FitToPagesWide;
				WriteSimpleElement(writer, "x", "FitWidth", fitToPagesWide.ToString());
			}
			if (pageSetup.FitToPagesTall != 1)
			{
				int fitToPagesTall = pageSetup.FitToPagesTall;
				WriteSimpleElement(writer, "x", "FitHeight", fitToPagesTall.ToString());
			}
		}
		else if (pageSetup.Zoom != 100)
		{
			int num = pageSetup.Zoom;
			WriteSimpleElement(writer, "x", "Scale", num.ToString());
		}
		if (pageSetup.IsPrintGridlines)
		{
			WriteEmptyElement(writer, "x", "Gridlines");
		}
		if (pageSetup.BlackAndWhite)
		{
			WriteEmptyElement(writer, "x", "BlackAndWhite");
		}
		if (pageSetup.Draft)
		{
			WriteEmptyElement(writer, "x", "DraftQuality");
		}
		if (pageSetup.IsPrintHeadings)
		{
			WriteEmptyElement(writer, "x", "RowColHeadings");
		}
		// The comment mode indexes PrintCommentModes by its numeric value.
		if (pageSetup.PrintComments != PrintCommentType.NoComments)
		{
			int printComments = (int)pageSetup.PrintComments;
			WriteSimpleElement(writer, "x", "CommentsLayout", PrintCommentModes[printComments]);
		}
		if (pageSetup.PrintErrors != 0)
		{
			int printErrors = (int)pageSetup.PrintErrors;
			WriteSimpleElement(writer, "x", "PrintErrors", PrintErrorModes[printErrors]);
		}
		if (pageSetup.Order == OrderType.OverThenDown)
		{
			WriteEmptyElement(writer, "x", "LeftToRight");
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves the various flags in element WorksheetOptions.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="sheet">Sheet to get data from.</param>
	private void WriteSheetFlags(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (sheet == null)
		{
			throw new System.ArgumentNullException("sheet");
		}
		// These flags are written as negative elements, so they appear only when display is turned
		// off.
		if (!sheet.class1583_0.method_27())
		{
			WriteEmptyElement(writer, "x", "DoNotDisplayGridlines");
		}
		if (!sheet.class1583_0.method_29())
		{
			WriteEmptyElement(writer, "x", "DoNotDisplayHeadings");
		}
		if (sheet.class1583_0.method_41())
		{
			WriteEmptyElement(writer, "x", "Selected");
		}
	}

	/// <summary>
	/// Saves settings.
	/// </summary>
	/// <param name="writer">Writer to save data to.</param>
	/// <param name="book">Workbook to get data from.</param>
	private void WriteWorkbookSettings(XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorkbook book)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (book == null)
		{
			throw new System.ArgumentNullException("book");
		}
		writer.WriteStartElement("x", "ExcelWorkbook", null);
		int activeSheetIndex = book.ActiveSheet.Index;
		int count = book.TabSheets.Count;
		// ActiveSheet and FirstVisibleSheet are written only when the active sheet is not the
		// first one.
		if (activeSheetIndex > 0)
		{
			WriteSimpleElement(writer, "x", "ActiveSheet", activeSheetIndex.ToString());
			int displayedTab = book.DisplayedTab;
			WriteSimpleElement(writer, "x", "FirstVisibleSheet", displayedTab.ToString());
		}
		// The tab sheet count is written as the number of selected sheets.
		if (count > 1)
		{
			WriteSimpleElement(writer, "x", "SelectedSheets", count.ToString());
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Saves the whole workbook.
	/// </summary>
	/// <param name="writer">Writer to save workbook to.</param>
	/// <param name="book">Workbook to save.</param>
	private void WriteWorkbook(XmlWriter writer, MellaRio.Core.IWorkbook book)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (book == null)
		{
			throw new System.ArgumentNullException("book");
		}
		MellaRio.Core.Spreadsheet.XlsWorkbook xlsWorkbook = (MellaRio.Core.Spreadsheet.XlsWorkbook)book;
		workbook = xlsWorkbook;
		// The map is cleared because the same writer can save more than one workbook.
		keyIndexMap.Clear();
		// The root uses the spreadsheet namespace as default, so unprefixed Row, Cell and Data are
		// spreadsheet elements.
		writer.WriteStartElement("Workbook", null);
		writer.WriteAttributeString("xmlns", null, null, "urn:schemas-microsoft-com:office:spreadsheet");
		writer.WriteAttributeString("xmlns", "ss", null, "urn:schemas-microsoft-com:office:spreadsheet");
		writer.WriteAttributeString("xmlns", "x", null, "urn:schemas-microsoft-com:office:excel");
		writer.WriteAttributeString("xmlns", "o", null, "urn:schemas-microsoft-com:office:office");
		writer.WriteAttributeString("xmlns", "html", null, "http://www.w3.org/TR/REC-html40");
		WriteStyles(writer, (MellaRio.Core.Spreadsheet.XlsWorkbook)book);
		WriteWorkbookSettings(writer, (MellaRio.Core.Spreadsheet.XlsWorkbook)book);
		WriteNames(writer, book.Names, isLocal: false);
		WriteWorksheets(writer, book.Worksheets);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the specified workbook to  XML using the specified XmlWriter.
	/// </summary>
	/// <param name="writer">The writer to which you want to save.</param>
	/// <param name="book">The workbook to be serialized.</param>
	public void WriteDocument(XmlWriter writer, MellaRio.Core.IWorkbook book)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		if (book == null)
		{
			throw new System.ArgumentNullException("book");
		}
		// The declaration and the processing instruction are written raw, so the writer must not
		// add its own declaration.
		writer.WriteRaw("<?xml version=\"1.0\"?>");
		writer.WriteRaw("<?mso-application progid=\"Excel.Sheet\"?>");
		WriteWorkbook(writer, book);
	}

	/// <summary>
	/// Saves the simple element with only attributes.
	/// </summary>
	/// <param name="writer">The writer to save data to.</param>
	/// <param name="prefix">The prefix.</param>
	/// <param name="name">The name of the element.</param>
	private void WriteEmptyElement(XmlWriter writer, string prefix, string name)
	{
		WriteSimpleElement(writer, prefix, name, null);
	}

	/// <summary>
	/// Save simple element with value or empty.
	/// </summary>
	/// <param name="writer">Xml writer.</param>
	/// <param name="prefix">Prefix.</param>
	/// <param name="name">Element's name.</param>
	/// <param name="value">Value or null.</param>
	private void WriteSimpleElement(XmlWriter writer, string prefix, string name, string value)
	{
		if (writer == null)
		{
			throw new System.ArgumentNullException("writer");
		}
		// A prefix is required; an empty name or prefix throws before any element is started.
		if (name != null && name.Length != 0)
		{
			if (prefix == null || prefix.Length == 0)
			{
				throw new System.ArgumentNullException("strPrefix");
			}
			writer.WriteStartElement(prefix, name, null);
			if (value != null)
			{
				writer.WriteString(value);
			}
		}
		else
		{
			throw new System.ArgumentNullException("strName");
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Converts <see cref="T:System.Drawing.Color" /> to MSO string presentation.
	/// </summary>
	/// <param name="color">Original color.</param>
	/// <returns>Color as "#RRGGBB".</returns>
	private string ColorToString(System.Drawing.Color color)
	{
		// Alpha is dropped, so opaque red gives "#FF0000".
		return "#" + (color.ToArgb() & 0xFFFFFF).ToString("X6");
	}

	/// <summary>
	/// Gets the vertical alignment name.
	/// </summary>
	/// <param name="font">The font.</param>
	/// <returns>Vertical alignment name.</returns>
	private string GetVerticalAlignName(FontRecord font)
	{
		if (font == null)
		{
			throw new System.ArgumentNullException("font");
		}
		string result = "None";
		if (font.method_26())
		{
			result = "Subscript";
		}
		if (font.method_24())
		{
			result = "Superscript";
		}
		return result;
	}

	/// <summary>
	/// Gets the horizontal alignment name.
	/// </summary>
	/// <param name="alignment">The alignment.</param>
	/// <returns>The alignment name.</returns>
	private string GetHorizontalAlignName(MellaRio.HorizontalAlignType alignment)
	{
		if (alignment == HorizontalAlignType.General)
		{
			return "Automatic";
		}
		return alignment.ToString();
	}

	/// <summary>
	/// Gets the vertical alignment name.
	/// </summary>
	/// <param name="alignment">The alignment.</param>
	/// <returns>The alignment name.</returns>
	private string GetVerticalAlignmentName(MellaRio.VerticalAlignType alignment)
	{
		return alignment.ToString();
	}

	/// <summary>
	/// Get style string.
	/// </summary>
	/// <param name="condition">Condition.</param>
	/// <returns>Style string.</returns>
	private string GetConditionStyle(MellaRio.Core.IConditionalFormat condition)
	{
		if (condition == null)
		{
			throw new System.ArgumentNullException("cond");
		}
		string text = "";
		string text2 = "";
		text2 = ColorToString(condition.FontColor);
		text = text + "color:" + text2 + ";";
		text2 = (condition.IsBold ? "700" : "400");
		text = text + "font-weight:" + text2 + ";";
		if (condition.IsItalic)
		{
			text += "font-style:italic;";
		}
		FontUnderlineType underline = condition.Underline;
		text2 = underline.ToString();
		text = text + "text-underline-style:" + text2 + ";";
		if (condition.IsStrikeThrough)
		{
			text += "text-line-through:single;";
		}
		text2 = ColorToString(condition.BackColor);
		text = text + "background:" + text2 + ";";
		int fillPattern = (int)condition.FillPattern;
		// The fill pattern value indexes fillPatternStyles, followed by the pattern color.
		text2 = fillPatternStyles[fillPattern] + " " + ColorToString(condition.Color);
		text = text + "mso-pattern:" + text2 + ";";
		if (condition.TopBorderStyle != 0)
		{
			text += GetBorderStyle("top", condition.TopBorderColor, condition.TopBorderStyle);
		}
		if (condition.LeftBorderStyle != 0)
		{
			text += GetBorderStyle("left", condition.LeftBorderColor, condition.LeftBorderStyle);
		}
		if (condition.BottomBorderStyle != 0)
		{
			text += GetBorderStyle("bottom", condition.BottomBorderColor, condition.BottomBorderStyle);
		}
		if (condition.RightBorderStyle != 0)
		{
			text += GetBorderStyle("right", condition.RightBorderColor, condition.RightBorderStyle);
		}
		return text;
	}

	/// <summary>
	/// Creates style element string of border.
	/// </summary>
	/// <param name="sideName">Side name.</param>
	/// <param name="color">The <see cref="T:System.Drawing.Color" />.</param>
	/// <param name="lineStyle">Line style.</param>
	/// <returns>Element string.</returns>
	private string GetBorderStyle(string sideName, System.Drawing.Color color, MellaRio.LineStyleType lineStyle)
	{
		// The line style value indexes lineStyleStyles, for example "border-top: .5pt solid
		// #000000;".
		return "border-" + sideName + ":" + " " + lineStyleStyles[(int)lineStyle] + " " + ColorToString(color) + ";";
	}

	/// <summary>
	/// Gets the width in points of the column, including addition.
	/// </summary>
	/// <param name="info">The info.</param>
	/// <returns>Width in points.</returns>
	private int GetColumnWidthInPoints(ColumnInfo info)
	{
		Workbook3 book = workbook.class1580_0.method_20();
		double num = info.method_2();
		// Above one character the padding is added once after rounding; at or below one character
		// it scales with the width.
		if (num > 1.0)
		{
			int num5 = (int)(num * (double)book.method_138() + 0.5);
			int num6 = book.method_140();
			return num5 + num6;
		}
		double num2 = book.method_138();
		double num3 = book.method_140();
		double num4 = num;
		return (int)(num4 * (num2 + num3) + 0.5);
	}

	/// <summary>
	/// Appends a start tag and prepends its end tag.
	/// </summary>
	/// <param name="startTag">Start tag.</param>
	/// <param name="endTag">End tag.</param>
	/// <param name="builderStart">Builder for start part of element's tag.</param>
	/// <param name="builderEnd">Builder for end part of element's tag.</param>
	private void AppendTags(string startTag, string endTag, System.Text.StringBuilder builderStart, System.Text.StringBuilder builderEnd)
	{
		if (builderStart == null)
		{
			throw new System.ArgumentNullException("builderStart");
		}
		if (builderEnd == null)
		{
			throw new System.ArgumentNullException("builderEnd");
		}
		builderStart.Append(startTag);
		builderEnd.Insert(0, endTag);
	}

	/// <summary>
	/// Implements concatenation of two strings.
	/// </summary>
	/// <param name="itemName">String item name.</param>
	/// <param name="value">String value.</param>
	/// <param name="builderStart">Builder for start part of element's tag.</param>
	/// <param name="builderEnd">Builder for end part of element's tag.</param>
	private void AppendAttribute(string itemName, string value, System.Text.StringBuilder builderStart, System.Text.StringBuilder builderEnd)
	{
		if (builderStart == null)
		{
			throw new System.ArgumentNullException("builderStart");
		}
		if (builderEnd == null)
		{
			throw new System.ArgumentNullException("builderEnd");
		}
		builderStart.Append(" ");
		builderStart.Append(itemName);
		builderStart.Append("=\"");
		builderStart.Append(value);
		// Each attribute ends with a trailing space before the closing bracket; the value is not
		// escaped.
		builderStart.Append("\" ");
	}

	/// <summary>
	/// Convert to excel formula.
	/// </summary>
	/// <param name="formula">Built-in formula.</param>
	/// <returns>Excel format.</returns>
	private string ToExcelFormula(string formula)
	{
		if (formula == null || formula.Length == 0)
		{
			throw new System.ArgumentNullException("formula");
		}
		// Only formulas ending in #REF are replaced; a #REF inside the formula is kept.
		if (!formula.EndsWith("#REF"))
		{
			return formula;
		}
		return "=#REF!";
	}
}
