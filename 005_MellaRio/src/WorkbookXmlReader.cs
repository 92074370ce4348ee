/*
 * Reads a workbook saved in the Excel XML spreadsheet format from an XmlReader into an
 * XlsWorkbook. ReadWorkbook checks the XML declaration and the first element or processing
 * instruction, then ReadWorkbookContent walks the top-level children and hands Styles, Worksheet,
 * Names and ExcelWorkbook to their readers, which descend to rows, columns, cells, rich text,
 * comments, page setup and panes. Styles must come before the worksheets that use them, because
 * each Style ID is stored in styleIndexes and rows, columns and cells look their StyleID up there.
 * Formulas that contain '!' are held in pendingFormulas and set only after every worksheet has
 * been read. Every nested reader uses the same cursor contract: it starts on its element and
 * returns on that element or its end tag, so the caller's Skip moves to the next sibling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;

internal partial class WorkbookXmlReader : XlsObject
{
    /// <summary>
    /// Compared with the Name of the first node, which for an XML declaration is "xml".
    /// </summary>
    private const string XmlDeclarationName = "xml";

    /// <summary>
    /// Accepted processing-instruction data, compared after XmlConvert.DecodeName; the
    /// single-quoted form below is accepted too, and the text must match exactly, spaces included.
    /// </summary>
    private const string ProgIdDoubleQuoted = "progid=\"Excel.Sheet\"";

    private const string ProgIdSingleQuoted = "progid='Excel.Sheet'";

    /// <summary>
    /// Target of the processing instruction that may stand in front of the Workbook element instead
    /// of the element itself.
    /// </summary>
    private const string MsoApplicationName = "mso-application";

    /// <summary>
    /// Namespace for the few attributes read with it: HideFormula, HRefScreenTip and the header,
    /// footer, layout and margin attributes of PageSetup.
    /// </summary>
    private const string ExcelNamespace = "urn:schemas-microsoft-com:office:excel";

    /// <summary>
    /// Namespace for most attributes. MoveToAttribute with a namespace matches only attributes in
    /// that namespace, so an attribute in another namespace is treated as absent.
    /// </summary>
    private const string SpreadsheetNamespace = "urn:schemas-microsoft-com:office:spreadsheet";

    /// <summary>
    /// Matched against LocalName inside rich-text Data and comment Data, where the start element
    /// switches on subscript; SupTagName does the same for superscript.
    /// </summary>
    private const string SubTagName = "Sub";

    private const string SupTagName = "Sup";

    private const string VersionAttribute = "version";

    /// <summary>
    /// The declaration's version pseudo-attribute must equal this text after DecodeName, or the
    /// whole file is rejected.
    /// </summary>
    private const string VersionNumber = "1.0";

    /// <summary>
    /// Set by ReadWorkbook and again by ReadWorkbookContent. CreateStyleFormat, ReadColumn,
    /// ReadNumberFormat, ReadNames and ReadNamedRange read it, so none of them can run before one
    /// of those two entry points.
    /// </summary>
    private XlsWorkbook workbook;

    /// <summary>
    /// Filled once by the static constructor. ReadAlignment looks values up with the indexer, so an
    /// alignment name missing from the table throws KeyNotFoundException.
    /// </summary>
    private static Dictionary<string, HorizontalAlignType> horizontalAlignments;

    private static Dictionary<string, VerticalAlignType> verticalAlignments;

    /// <summary>
    /// Maps named number formats such as "Fixed" to format strings before ReadNumberFormat searches
    /// the built-in table.
    /// </summary>
    private static Dictionary<string, string> numberFormatAliases;

    /// <summary>
    /// Element and attribute names below are compared with LocalName, so a prefix on an element
    /// does not stop a match, except in ReadPageBreaks, which builds its tree from Name.
    /// </summary>
    public const string WorkbookElement = "Workbook";

    public const string WorksheetElement = "Worksheet";

    public const string NameAttribute = "Name";

    public const string TableElement = "Table";

    public const string RowElement = "Row";

    public const string CellElement = "Cell";

    public const string DataElement = "Data";

    public const string NamesElement = "Names";

    public const string NamedRangeElement = "NamedRange";

    public const string StylesElement = "Styles";

    public const string StyleElement = "Style";

    public const string FontElement = "Font";

    public const string ProtectionElement = "Protection";

    public const string AlignmentElement = "Alignment";

    public const string NumberFormatElement = "NumberFormat";

    public const string InteriorElement = "Interior";

    public const string BordersElement = "Borders";

    public const string BorderElement = "Border";

    internal const string AutoFilterElement = "AutoFilter";

    internal const string AutoFilterColumnElement = "AutoFilterColumn";

    internal const string AutoFilterAndElement = "AutoFilterAnd";

    internal const string AutoFilterConditionElement = "AutoFilterCondition";

    internal const string AutoFilterOrElement = "AutoFilterOr";

    public const string CommentElement = "Comment";

    /// <summary>
    /// Markup forms of the rich-text tags; the readers here match the bare names B, I, U, S, Sub,
    /// Sup and Font on start elements instead.
    /// </summary>
    internal const string BoldOpenTag = "<B>";

    internal const string BoldCloseTag = "</B>";

    internal const string ItalicOpenTag = "<I>";

    internal const string ItalicCloseTag = "</I>";

    internal const string UnderlineOpenTag = "<U>";

    internal const string UnderlineCloseTag = "</U>";

    internal const string StrikeOpenTag = "<S>";

    internal const string StrikeCloseTag = "</S>";

    internal const string SubOpenTag = "<Sub>";

    internal const string SubCloseTag = "</Sub>";

    internal const string SupOpenTag = "<Sup>";

    internal const string SupCloseTag = "</Sup>";

    internal const string FontCloseTag = "</Font>";

    internal const string FontOpenTagPrefix = "<Font";

    public const string SpanElement = "Span";

    public const string ColumnElement = "Column";

    internal const string ConditionalFormattingElement = "ConditionalFormatting";

    internal const string ConditionElement = "Condition";

    internal const string QualifierAttribute = "Qualifier";

    internal const string Value1Element = "Value1";

    internal const string Value2Element = "Value2";

    internal const string WorksheetOptionsElement = "WorksheetOptions";

    internal const string DisplayPageBreakElement = "DisplayPageBreak";

    internal const string ShowPageBreakZoomElement = "ShowPageBreakZoom";

    internal const string PageBreakZoomElement = "PageBreakZoom";

    internal const string PageBreaksElement = "PageBreaks";

    internal const string ColBreaksElement = "ColBreaks";

    internal const string ColBreakElement = "ColBreak";

    /// <summary>
    /// Same text as ColumnElement; ReadPageBreaks tells them apart only by looking for it inside a
    /// ColBreak.
    /// </summary>
    internal const string ColumnBreakColumnElement = "Column";

    internal const string RowStartElement = "RowStart";

    internal const string RowEndElement = "RowEnd";

    internal const string RowBreaksElement = "RowBreaks";

    internal const string RowBreakElement = "RowBreak";

    /// <summary>
    /// Same text as RowElement; it is matched only among the children of a RowBreak.
    /// </summary>
    internal const string RowBreakRowElement = "Row";

    internal const string ColStartElement = "ColStart";

    internal const string ColEndElement = "ColEnd";

    internal const string PageSetupElement = "PageSetup";

    internal const string FooterElement = "Footer";

    internal const string HeaderElement = "Header";

    internal const string LayoutElement = "Layout";

    internal const string PageMarginsElement = "PageMargins";

    internal const string PrintElement = "Print";

    internal const string CommentsLayoutElement = "CommentsLayout";

    internal const string PrintErrorsElement = "PrintErrors";

    internal const string FitToPageElement = "FitToPage";

    internal const string LeftToRightElement = "LeftToRight";

    internal const string ActivePaneElement = "ActivePane";

    /// <summary>
    /// Despite the name, ReadWorksheetOptions matches it as a child element whose text is parsed as
    /// an unsigned 16-bit value.
    /// </summary>
    public const string TopRowVisibleAttribute = "TopRowVisible";

    internal const string SplitHorizontalElement = "SplitHorizontal";

    internal const string SplitVerticalElement = "SplitVertical";

    internal const string TopRowBottomPaneElement = "TopRowBottomPane";

    internal const string LeftColumnRightPaneElement = "LeftColumnRightPane";

    internal const string FreezePanesElement = "FreezePanes";

    internal const string FrozenNoSplitElement = "FrozenNoSplit";

    internal const string PanesElement = "Panes";

    internal const string PaneElement = "Pane";

    internal const string NumberElement = "Number";

    internal const string ActiveColElement = "ActiveCol";

    internal const string ActiveRowElement = "ActiveRow";

    internal const string TabColorIndexElement = "TabColorIndex";

    internal const string ZoomElement = "Zoom";

    internal const string DoNotDisplayGridlinesElement = "DoNotDisplayGridlines";

    internal const string VisibleElement = "Visible";

    internal const string DoNotDisplayHeadingsElement = "DoNotDisplayHeadings";

    internal const string ExcelWorkbookElement = "ExcelWorkbook";

    internal const string ActiveSheetElement = "ActiveSheet";

    internal const string SelectedElement = "Selected";

    internal const string SelectedSheetsElement = "SelectedSheets";

    public const string RightToLeftAttribute = "RightToLeft";

    public const string IndexAttribute = "Index";

    public const string TypeAttribute = "Type";

    public const string FormulaAttribute = "Formula";

    public const string RefersToAttribute = "RefersTo";

    public const string IdAttribute = "ID";

    public const string ParentAttribute = "Parent";

    public const string BoldAttribute = "Bold";

    public const string FontNameAttribute = "FontName";

    public const string ColorAttribute = "Color";

    public const string ItalicAttribute = "Italic";

    public const string OutlineAttribute = "Outline";

    public const string ShadowAttribute = "Shadow";

    public const string SizeAttribute = "Size";

    public const string StrikeThroughAttribute = "StrikeThrough";

    public const string UnderlineAttribute = "Underline";

    public const string ProtectedAttribute = "Protected";

    public const string HideFormulaAttribute = "HideFormula";

    public const string HorizontalAttribute = "Horizontal";

    public const string IndentAttribute = "Indent";

    public const string ReadingOrderAttribute = "ReadingOrder";

    public const string RotateAttribute = "Rotate";

    public const string ShrinkToFitAttribute = "ShrinkToFit";

    public const string VerticalAttribute = "Vertical";

    public const string VerticalTextAttribute = "VerticalText";

    public const string WrapTextAttribute = "WrapText";

    public const string FormatAttribute = "Format";

    public const string PatternColorAttribute = "PatternColor";

    public const string PatternAttribute = "Pattern";

    public const string PositionAttribute = "Position";

    public const string AuthorAttribute = "Author";

    public const string ShowAlwaysAttribute = "ShowAlways";

    public const string DefaultColumnWidthAttribute = "DefaultColumnWidth";

    public const string DefaultRowHeightAttribute = "DefaultRowHeight";

    public const string WidthAttribute = "Width";

    public const string HiddenAttribute = "Hidden";

    public const string StyleIdAttribute = "StyleID";

    public const string AutoFitWidthAttribute = "AutoFitWidth";

    public const string AutoFitHeightAttribute = "AutoFitHeight";

    public const string HeightAttribute = "Height";

    public const string FaceAttribute = "Face";

    public const string LineStyleAttribute = "LineStyle";

    public const string WeightAttribute = "Weight";

    public const string VerticalAlignAttribute = "VerticalAlign";

    public const string MergeAcrossAttribute = "MergeAcross";

    public const string MergeDownAttribute = "MergeDown";

    internal const string HRefScreenTipAttribute = "HRefScreenTip";

    internal const string HRefAttribute = "HRef";

    internal const string MarginAttribute = "Margin";

    internal const string TopAttribute = "Top";

    internal const string RightAttribute = "Right";

    internal const string LeftAttribute = "Left";

    internal const string BottomAttribute = "Bottom";

    internal const string CenterHorizontalAttribute = "CenterHorizontal";

    internal const string CenterVerticalAttribute = "CenterVertical";

    internal const string OrientationAttribute = "Orientation";

    internal const string StartPageNumberAttribute = "StartPageNumber";

    /// <summary>
    /// The lower-case "of" is part of the element name; the comparison is case-sensitive.
    /// </summary>
    internal const string NumberOfCopiesElement = "NumberofCopies";

    public const int DefaultCopiesCount = 1;

    internal const string HorizontalResolutionElement = "HorizontalResolution";

    internal const string PaperSizeIndexElement = "PaperSizeIndex";

    internal const string ScaleElement = "Scale";

    internal const string FitWidthElement = "FitWidth";

    internal const string FitHeightElement = "FitHeight";

    internal const string GridlinesElement = "Gridlines";

    internal const string BlackAndWhiteElement = "BlackAndWhite";

    internal const string DraftQualityElement = "DraftQuality";

    internal const string RowColHeadingsElement = "RowColHeadings";

    /// <summary>
    /// The numeric constants below are public values; within this reader only VerticalTextRotation
    /// is applied, by ReadAlignment.
    /// </summary>
    public const int DefaultBorderWeight = 8;

    public const int ZeroValue = 0;

    public const int MaxRotationDegrees = 90;

    /// <summary>
    /// Written as the rotation when VerticalText is true; ReadAlignment applies it after Rotate, so
    /// it replaces any Rotate value on the same Alignment element.
    /// </summary>
    public const int VerticalTextRotation = 255;

    public const string DefaultStyleName = "Default";

    /// <summary>
    /// Positions 5 to 10 hold the border side names and positions 0 to 4 are empty strings.
    /// </summary>
    public static readonly string[] BorderSideNames = new string[]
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

    /// <summary>
    /// GetLineStyle looks up the combined "weight style" text here and casts the position to
    /// LineStyleType. For example Weight 2 with LineStyle Continuous gives "2 Continuous" at
    /// position 2; Weight 0 with Continuous stays "Continuous" at position 7.
    /// </summary>
    public static readonly string[] LineStyleNames = new string[14]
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

    /// <summary>
    /// ReadVisibility casts the position of the Visible text to WorksheetVisibility, so
    /// "SheetHidden" gives 1 and "SheetVeryHidden" gives 2; text not in the array throws
    /// XmlException.
    /// </summary>
    internal static readonly string[] SheetVisibilityNames = new string[3] { "error", "SheetHidden", "SheetVeryHidden" };

    /// <summary>
    /// ReadPrint casts the position of the CommentsLayout text to PrintCommentType; text not found
    /// leaves the setting alone.
    /// </summary>
    internal static readonly string[] PrintCommentNames = new string[3] { "InPlace", "NoComments", "SheetEnd" };

    /// <summary>
    /// Same lookup for PrintErrors, cast to PrintErrorsType; unmatched text is ignored.
    /// </summary>
    internal static readonly string[] PrintErrorNames = new string[4] { "none", "Blank", "Dash", "NA" };

    /// <summary>
    /// ReadInterior casts the position of the Pattern attribute's text to ExcelPatternType, so
    /// "Solid" gives 1 and "Gray125" gives 17.
    /// </summary>
    public static readonly string[] PatternNames = new string[19]
    {
        "None", "Solid", "Gray50", "Gray75", "Gray25", "HorzStripe", "VertStripe", "ReverseDiagStripe", "DiagStripe",
        "DiagCross",
        "ThickDiagCross", "ThinHorzStripe", "ThinVertStripe", "ThinReverseDiagStripe", "ThinDiagStripe", "ThinHorzCross",
        "ThinDiagCross",
        "Gray125", "Gray0625"
    };

    /// <summary>
    /// Upper bound for 1-based row numbers in CheckRange and the last row of a column break that
    /// has no RowEnd.
    /// </summary>
    internal const int MaxRowCount = 65536;

    /// <summary>
    /// Upper bound for 1-based column numbers in CheckRange and the last column of a row break that
    /// has no ColEnd.
    /// </summary>
    internal const int MaxColumnCount = 256;

    public const double PixelsPerUnit = 256.0;

    public const double DefaultRowHeightPoints = 20.0;

    public const string FirstVisibleSheetElement = "FirstVisibleSheet";

    public const string HashSymbol = "#";

    internal const string GeneralFormat = "General";

    /// <summary>
    /// Maps each Style ID to the index returned when its format was registered; "Default" is mapped
    /// to 15. Filled by CreateStyleFormat and RegisterStyle, read by ReadRow, ReadColumn, ReadCell
    /// and by CreateStyleFormat for Parent lookups. A repeated ID makes Dictionary.Add throw
    /// ArgumentException.
    /// </summary>
    private Dictionary<string, int> styleIndexes = new Dictionary<string, int>();

    /// <summary>
    /// Receives every RefersTo text in reading order, null included when the attribute is absent;
    /// cleared at the start of each workbook.
    /// </summary>
    private List<string> namedRangeReferences = new List<string>();

    /// <summary>
    /// Cells whose formula mentions another sheet with '!'. They are set only in
    /// ApplyPendingFormulas, after every Worksheet element has been read. Keyed by cell, so reading
    /// the same cell twice with such a formula throws ArgumentException from Add.
    /// </summary>
    private Dictionary<Cell, string> pendingFormulas = new Dictionary<Cell, string>();

    /// <summary>
    /// Passes the owner straight to the XlsObject base; all reading state is set later by
    /// ReadWorkbook.
    /// </summary>
    public WorkbookXmlReader(object parent)
        : base(parent)
    {
    }

    /// <summary>
    /// Builds one sheet from a Worksheet element. A missing or empty Name attribute throws
    /// ApplicationException before anything is created. The new sheet gets the name through two
    /// setters, an optional right-to-left flag, and then its Table, Names, WorksheetOptions and
    /// PageBreaks children; other children are skipped.
    /// </summary>
    private void ReadWorksheet(XmlReader reader, XlsWorkbook book)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (book == null)
        {
            throw new ArgumentNullException("book");
        }

        // The Name check runs first, so a nameless Worksheet adds no sheet to the workbook.
        if (reader.MoveToAttribute(NameAttribute, SpreadsheetNamespace) && reader.Value != null &&
            reader.Value.Length > 0)
        {
            Worksheet4 sheet = book.class1580_0.method_20().method_35(book.class1580_0.method_20().method_55());
            sheet.method_159(reader.Value);
            sheet.method_22(reader.Value);
            if (reader.MoveToAttribute(RightToLeftAttribute, SpreadsheetNamespace))
            {
                sheet.method_38(XmlConvert.ToBoolean(reader.Value));
            }

            // MoveToAttribute left the cursor on an attribute; IsEmptyElement is meaningful only
            // on the element node, so a self-closing Worksheet would be misread without this step.
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return;
            }

            // Read steps to the first child; each pass dispatches on LocalName and then Skip moves
            // to the next sibling, passing over whitespace and unknown elements. The loop ends on
            // the Worksheet end tag, which the caller's Skip then steps past.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == TableElement)
                {
                    // The font cache from the workbook is passed through ReadRow for row auto-fit.
                    ReadTable(reader, sheet, book.class1580_0.method_1());
                }

                if (reader.LocalName == NamesElement)
                {
                    // Sheet-level names use the sheet's own index from method_127 rather than 0,
                    // which ReadNames and ReadNamedRange treat as workbook scope.
                    ReadNames(reader, sheet.method_127());
                }

                if (reader.LocalName == WorksheetOptionsElement)
                {
                    ReadWorksheetOptions(reader, sheet);
                }

                if (reader.LocalName == PageBreaksElement)
                {
                    ReadPageBreaks(reader, sheet);
                }

                reader.Skip();
            }
        }
        else
        {
            throw new ApplicationException("Worksheet. Detailed: Worksheet name attribute can not be found.");
        }
    }

    /// <summary>
    /// Applies the table's default row height and column width, then reads Row and Column children
    /// in document order. The row and column counters carry the last 1-based index used, so an
    /// element without Index follows the one before it.
    /// </summary>
    private void ReadTable(XmlReader reader, Worksheet4 sheet, FontCache fontCache)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        if (reader.MoveToAttribute(DefaultRowHeightAttribute, SpreadsheetNamespace))
        {
            // The default row height is set together with method_147(0) on the same object.
            sheet.method_10().method_44(XmlConvert.ToDouble(reader.Value));
            sheet.method_10().method_147(0);
        }

        if (reader.MoveToAttribute(DefaultColumnWidthAttribute, SpreadsheetNamespace))
        {
            double width = XmlConvert.ToDouble(reader.Value);
            // The cast truncates, so a DefaultColumnWidth of 48.75 is stored as 48.
            sheet.method_10().method_38((int)width);
        }

        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // Both counters start at 0 so that the first Row or Column without an Index becomes
            // number 1.
            int rowIndex = 0;
            int columnIndex = 0;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == RowElement)
                {
                    rowIndex = ReadRow(reader, sheet, rowIndex, fontCache);
                }

                if (reader.LocalName == ColumnElement)
                {
                    columnIndex = ReadColumn(reader, sheet, columnIndex);
                }

                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Applies height, hidden flag and style to the row named by Index, or to the one after the
    /// previous row, plus Span further rows, then reads its cells. Returns the last row number
    /// covered so the next unindexed Row follows it: Index 5 with Span 2 sets rows 5, 6 and 7 and
    /// returns 7, and the next Row without Index becomes 8.
    /// </summary>
    private int ReadRow(XmlReader reader, Worksheet4 sheet, int rowIndex, FontCache fontCache)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        bool autoFitHeight = false;
        int span = 0;
        // Height starts from the sheet's default, so a Row without Height keeps the default and
        // stays eligible for auto-fit below.
        double height = sheet.method_10().method_43();
        // 15 is the same index CreateStyleFormat registers for the "Default" style and serves as
        // the fallback when no StyleID is given.
        int styleIndex = 15;
        int columnIndex = 0;
        if (reader.MoveToAttribute(IndexAttribute, SpreadsheetNamespace))
        {
            rowIndex = XmlConvert.ToInt32(reader.Value);
        }
        else
        {
            rowIndex++;
        }

        if (reader.MoveToAttribute(HeightAttribute, SpreadsheetNamespace))
        {
            height = XmlConvert.ToDouble(reader.Value);
        }

        bool hidden = reader.MoveToAttribute(HiddenAttribute, SpreadsheetNamespace)
            ? XmlConvert.ToBoolean(reader.Value)
            : false;
        if (reader.MoveToAttribute(StyleIdAttribute, SpreadsheetNamespace))
        {
            // The indexer throws KeyNotFoundException for an ID that was not registered, so a
            // row's style must be defined in a Styles element read earlier.
            styleIndex = styleIndexes[reader.Value];
        }

        if (reader.MoveToAttribute(AutoFitHeightAttribute, SpreadsheetNamespace))
        {
            autoFitHeight = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(SpanElement, SpreadsheetNamespace))
        {
            span = XmlConvert.ToInt32(reader.Value);
        }

        // Rejects a row number outside 1 to 65536 or a span that would run past row 65536.
        CheckRange(rowIndex, span, MaxRowCount);
        for (int i = rowIndex; i <= rowIndex + span; i++)
        {
            // XML row numbers are 1-based; the sheet's row collection is 0-based.
            Row2 row = sheet.method_10().method_7().method_2(i - 1);
            row.method_35(height);
            row.method_37(hidden);
            row.method_26(styleIndex);
        }

        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return rowIndex + span;
        }

        // Cells of this row are read with columnIndex restarting at 0, so the first Cell without
        // Index lands in column 1.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == CellElement)
            {
                // ReadCell returns the last column the cell covers, merge included, which becomes
                // the base for the next unindexed Cell.
                columnIndex = ReadCell(reader, sheet, rowIndex, columnIndex);
            }

            reader.Skip();
        }

        // Auto-fit runs only when the height still equals the sheet default, either because Height
        // was absent or because it was given as exactly that value, and only for the first row of
        // the span.
        if (autoFitHeight && height == sheet.method_10().method_43())
        {
            sheet.method_90(rowIndex - 1, fontCache);
        }

        // Returned for the empty-element case too, so a self-closing Row with Span still advances
        // the counter past all spanned rows.
        return rowIndex + span;
    }

    /// <summary>
    /// Column counterpart of ReadRow: applies hidden flag, style and width to the column at Index,
    /// or the next one, and to Span further columns, then returns the last column number covered.
    /// Index 3 with Span 1 sets columns 3 and 4 and returns 4.
    /// </summary>
    private int ReadColumn(XmlReader reader, Worksheet4 sheet, int index)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        // Width starts from the sheet's default, which is also the value the auto-fit test below
        // compares against.
        double width = sheet.method_10().method_39();
        bool hidden = false;
        bool autoFit = false;
        int span = 0;
        int styleId = 15;
        if (reader.MoveToAttribute(IndexAttribute, SpreadsheetNamespace))
        {
            index = XmlConvert.ToInt32(reader.Value);
        }
        else
        {
            index++;
        }

        if (reader.MoveToAttribute(WidthAttribute, SpreadsheetNamespace))
        {
            width = XmlConvert.ToDouble(reader.Value);
            // Width in the file is in points; it is converted to pixels and then into the sheet's
            // column-width units through the workbook's converters.
            width = workbook.ConvertUnits((float)width, MeasureUnits.Point, MeasureUnits.Pixel);
            width = workbook.PixelsToWidth(width);
        }

        if (reader.MoveToAttribute(AutoFitWidthAttribute, SpreadsheetNamespace))
        {
            autoFit = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(HiddenAttribute, SpreadsheetNamespace))
        {
            hidden = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(StyleIdAttribute, SpreadsheetNamespace))
        {
            // Unknown IDs throw KeyNotFoundException here, as in ReadRow, so column styles must be
            // read first too.
            styleId = styleIndexes[reader.Value];
        }

        if (reader.MoveToAttribute(SpanElement, SpreadsheetNamespace))
        {
            span = XmlConvert.ToInt32(reader.Value);
        }

        // Column numbers must lie in 1 to 256 and the span must not reach past column 256.
        CheckRange(index, span, MaxColumnCount);
        for (int i = index; i <= index + span; i++)
        {
            ColumnInfo columnInfo = sheet.method_10().method_156().method_11(i - 1);
            columnInfo.method_12(hidden);
            columnInfo.method_10(styleId);
            columnInfo.method_3(width);
        }

        // Auto-fit is applied to the first column of the span only, and only when the resulting
        // width equals the sheet default.
        if (autoFit && width == sheet.method_10().method_39())
        {
            sheet.method_77(index - 1);
        }

        // Returns the cursor from the last attribute to the element so the caller's Skip passes
        // over the whole Column element.
        reader.MoveToElement();
        return index + span;
    }

    /// <summary>
    /// Reads one Cell: its position, style, merge, formula, hyperlink, Data and Comment. Returns
    /// the last column the cell occupies, so Index 2 with MergeAcross 3 returns 5 and the next
    /// unindexed Cell lands in column 6.
    /// </summary>
    private int ReadCell(XmlReader reader, Worksheet4 sheet, int rowIndex, int columnIndex)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        // An explicit Index replaces the running column; without it the cell goes to the column
        // after the previous one.
        if (reader.MoveToAttribute(IndexAttribute, SpreadsheetNamespace))
        {
            columnIndex = XmlConvert.ToInt32(reader.Value);
        }
        else
        {
            columnIndex++;
        }

        // Both 1-based coordinates are checked before any 0-based access to the sheet.
        CheckRange(rowIndex, 0, MaxRowCount);
        CheckRange(columnIndex, 0, MaxColumnCount);
        // Style resolution: a StyleID found in styleIndexes wins; an unknown StyleID leaves 15
        // without throwing, unlike rows and columns. Without StyleID the row style is used if it
        // differs from 15, else the column style if it differs from 15, else 15. For example row
        // style 22 and column style 30 give 22; row 15 and column 30 give 30.
        int styleID = 15;
        if (reader.MoveToAttribute(StyleIdAttribute, SpreadsheetNamespace))
        {
            if (styleIndexes.ContainsKey(reader.Value))
            {
                styleID = styleIndexes[reader.Value];
            }
        }
        else
        {
            int columnStyleId = sheet.method_10().method_156().method_3(columnIndex - 1);
            int rowStyleId = sheet.method_10().method_7().method_2(rowIndex - 1).method_25();
            if (rowStyleId != styleID)
            {
                styleID = rowStyleId;
            }
            else if (columnStyleId != styleID)
            {
                styleID = columnStyleId;
            }
        }

        // Gets the cell at the 0-based position and gives it the resolved style through
        // SetCalcIndex before merge, formula and value are applied.
        Cell cell = sheet.method_10().method_28(rowIndex - 1, columnIndex - 1);
        cell.SetCalcIndex(styleID);
        // The merge is read before the Data child, so ReadMerge's clearing of every cell in the
        // area, this one included, happens before this cell's own value is stored below.
        int mergeAcross = ReadMerge(reader, sheet, rowIndex - 1, columnIndex - 1);
        string formula = reader.MoveToAttribute(FormulaAttribute, SpreadsheetNamespace)
            ? reader.Value
            : null;
        // A formula with '!' is deferred until all sheets exist; any other formula is set in R1C1
        // form straight away.
        if (formula != null)
        {
            if (formula.IndexOf('!') != -1)
            {
                pendingFormulas.Add(cell, formula);
            }
            else
            {
                cell.SetFormulaR1C1(formula);
            }
        }

        ReadHyperlink(reader, sheet, rowIndex - 1, columnIndex - 1);
        // The formula and hyperlink reads moved the cursor onto attributes; IsEmptyElement needs
        // the element node.
        reader.MoveToElement();
        string data = null;
        // Defaults to Number; ReadCellData replaces it with the Data element's Type through its
        // out parameter.
        string dataType = NumberElement;
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == DataElement)
                {
                    data = ReadCellData(reader, out dataType, cell);
                }

                if (reader.LocalName == CommentElement)
                {
                    // The comment object is fetched from the sheet's comment collection at the
                    // cell's 0-based position and filled by ReadComment.
                    WorksheetCell comment = sheet.method_9()
                        .method_7(sheet.method_9().method_4(rowIndex - 1, columnIndex - 1));
                    ReadComment(reader, comment, cell);
                }

                reader.Skip();
            }
        }

        // Stores the value by Data type: Number through TextUtil.smethod_92, DateTime through
        // XmlConvert with unspecified kind, Error as its raw text and Boolean as true only for
        // "1". String is not stored here, because ReadCellData already stored the text with its
        // formatting runs; any other type stores nothing.
        if (data != null)
        {
            if (!(dataType == NumberElement))
            {
                if (!(dataType == "DateTime"))
                {
                    if (!(dataType == "Error"))
                    {
                        if (dataType == "Boolean")
                        {
                            // Only the exact text "1" is true; "0", "true" or anything else gives
                            // false.
                            bool value = data == "1";
                            cell.SetValueInHolder(value);
                        }
                    }
                    else
                    {
                        cell.SetValueInHolder(data);
                    }
                }
                else
                {
                    DateTime dateValue = XmlConvert.ToDateTime(data, XmlDateTimeSerializationMode.Unspecified);
                    cell.SetValueInHolder(dateValue);
                }
            }
            else
            {
                double number = TextUtil.smethod_92(data);
                // An infinite result from the number parser is stored as the text "#N/A" instead
                // of a number.
                if (double.IsInfinity(number))
                {
                    cell.SetValueInHolder("#N/A");
                }
                else
                {
                    cell.SetValueInHolder(number);
                }
            }
        }
        else if (!cell.HasFormula())
        {
            cell.cellValue = null;
        }

        // mergeAcross is 0 for an unmerged cell, so the return is then just this cell's column.
        return columnIndex + mergeAcross;
    }

    /// <summary>
    /// Collects the text of a Data element, which may contain nested B, I, U, S, Sub, Sup and Font
    /// tags, and returns it, or null when there is no text. A Data element without Type throws
    /// ApplicationException. For type String the text and its formatting runs are also stored in
    /// the workbook's shared-text structure and tied to the cell.
    /// </summary>
    private string ReadCellData(XmlReader reader, out string dataType, Cell cell)
    {
        string result = null;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (reader.MoveToAttribute(TypeAttribute, SpreadsheetNamespace))
        {
            dataType = reader.Value;
            reader.MoveToElement();
            if (!reader.IsEmptyElement)
            {
                // The starting font comes from the cell's format; each formatting tag changes this
                // font, and each text node registers it as the font of its run.
                FontRecord font = cell.vmethod_2().method_64();
                reader.Read();
                ArrayList runOffsets = new ArrayList();
                ArrayList runFonts = new ArrayList();
                StringBuilder stringBuilder = new StringBuilder();
                int position = 0;
                // The loop ends only on the end tag named Data, because nested formatting tags
                // produce end tags of their own that must be passed over.
                while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != DataElement)
                {
                    // Each text node is one run: its start offset in the joined text and the font
                    // index method_116 returns for the current font. For "<B>Hi</B> there" the
                    // runs are offset 0 with the bold font and offset 2 with the font read back
                    // after it.
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        string value = reader.Value;
                        int length = value.Length;
                        int fontIndex = cell.GetWorkbookSheet().method_7().method_116(font);
                        stringBuilder.Append(value);
                        runOffsets.Add(position);
                        position += length;
                        runFonts.Add(fontIndex);
                        // After each run the font is taken again from the cell's format, so
                        // formatting tags apply to the text that follows them.
                        font = cell.vmethod_2().method_64();
                    }

                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // enable stays false, so each tag below passes true: every start tag turns
                        // its effect on, and end tags are never handled.
                        bool enable = false;
                        switch (reader.LocalName)
                        {
                            case SubTagName:
                                font.method_27(!enable);
                                break;
                            case SupTagName:
                                font.method_25(!enable);
                                break;
                            case FontElement:
                                // A Font tag first resets color to black and size to 10, then
                                // applies its Color, Size and Face attributes; Size is parsed with
                                // ToInt32, so a fractional size such as "10.5" throws
                                // FormatException.
                                font.method_50(DefaultColors.Black);
                                font.method_43(10);
                                int attributeCount = reader.AttributeCount;
                                for (int i = 0; i < attributeCount; i++)
                                {
                                    reader.MoveToAttribute(i);
                                    if (reader.LocalName == ColorAttribute)
                                    {
                                        font.method_50(ParseColor(reader.Value));
                                    }

                                    if (reader.LocalName == SizeAttribute)
                                    {
                                        font.method_43(XmlConvert.ToInt32(reader.Value));
                                    }

                                    if (reader.LocalName == FaceAttribute)
                                    {
                                        font.method_35(reader.Value);
                                    }
                                }

                                // Returns from the last attribute to the Font element so the Read
                                // at the bottom of the loop steps into its content.
                                reader.MoveToElement();
                                break;
                            case "I":
                                font.method_9(!enable);
                                break;
                            case "B":
                                font.method_11(!enable);
                                break;
                            case "S":
                                font.method_18(!enable);
                                break;
                            case "U":
                                font.method_31(enable ? UnderlineKind.None : UnderlineKind.Single);
                                break;
                        }
                    }

                    reader.Read();
                }

                if (stringBuilder.Length > 0)
                {
                    result = stringBuilder.ToString();
                }

                // Only String data gets runs. Each run takes four bytes: the text offset at byte
                // j*4 and the font index at j*4+2, both written as shorts by TextUtil.smethod_14.
                if (dataType == "String")
                {
                    byte[] runs = new byte[runOffsets.Count * 4];
                    for (int j = 0; j < runOffsets.Count; j++)
                    {
                        // short.Parse throws OverflowException for values above 32767, so an
                        // offset past that many characters cannot be encoded.
                        short offset = short.Parse(runOffsets[j].ToString());
                        short fontIndex = short.Parse(runFonts[j].ToString());
                        TextUtil.smethod_14(runs, j * 4, offset);
                        TextUtil.smethod_14(runs, j * 4 + 2, fontIndex);
                    }

                    // Gets a key from the workbook's class1577_0 object, passes it the text, key
                    // and run bytes, then passes the cell and the same key.
                    int key = cell.GetWorkbookSheet().method_7().class1577_0.method_4();
                    cell.GetWorkbookSheet().method_7().class1577_0.method_11(result, key, runs);
                    cell.GetWorkbookSheet().method_7().class1577_0.method_8(cell, key);
                }
            }
        }
        else
        {
            throw new ApplicationException(
                "Error occured when parse : table. Detailed: Cell type can not be found.");
        }

        return result;
    }

    /// <summary>
    /// Adds a one-cell hyperlink at the 0-based position when HRef is present. The screen tip is
    /// read from the Excel namespace, unlike HRef, and is passed on even when it is null.
    /// </summary>
    private void ReadHyperlink(XmlReader reader, Worksheet4 sheet, int row, int column)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        string address = reader.MoveToAttribute(HRefAttribute, SpreadsheetNamespace)
            ? reader.Value
            : null;
        string screenTip = reader.MoveToAttribute(HRefScreenTipAttribute, ExcelNamespace)
            ? reader.Value
            : null;
        if (address != null)
        {
            sheet.method_64().method_7(sheet.method_64()
                .method_1(row, column, 1, 1, address))
                .method_13(screenTip);
        }
    }

    /// <summary>
    /// Reads MergeAcross and MergeDown, registers the merged area and gives every cell in it the
    /// top-left cell's style. Returns MergeAcross so ReadCell can advance past the merged columns.
    /// Row 0, column 0 with MergeDown 1 and MergeAcross 2 covers rows 0 to 1 and columns 0 to 2,
    /// six cells.
    /// </summary>
    private int ReadMerge(XmlReader reader, Worksheet4 sheet, int row, int column)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        int mergeAcross = 0;
        int mergeDown = 0;
        if (reader.MoveToAttribute(MergeAcrossAttribute, SpreadsheetNamespace))
        {
            mergeAcross = XmlConvert.ToInt32(reader.Value);
        }

        if (reader.MoveToAttribute(MergeDownAttribute, SpreadsheetNamespace))
        {
            mergeDown = XmlConvert.ToInt32(reader.Value);
        }

        // Nothing is registered for an unmerged cell.
        if (mergeAcross == 0 && mergeDown == 0)
        {
            return mergeAcross;
        }

        // CheckRange works with 1-based numbers, hence the +1 on the 0-based coordinates received
        // here.
        CheckRange(row + 1, mergeDown, MaxRowCount);
        CheckRange(column + 1, mergeAcross, MaxColumnCount);
        // The area is inclusive at both ends: EndRow is row plus MergeDown, not one past it.
        CellArea2 area = default(CellArea2);
        area.StartRow = row;
        area.EndRow = row + mergeDown;
        area.StartColumn = column;
        area.EndColumn = column + mergeAcross;
        sheet.method_10().method_130().method_1(area);
        for (int i = row; i <= row + mergeDown; i++)
        {
            for (int j = column; j <= column + mergeAcross; j++)
            {
                // Every cell in the area is cleared, the top-left one included; ReadCell stores
                // the top-left value after this call returns.
                sheet.method_10().method_28(i, j).ClearContent();
                sheet.method_10().method_28(i, j)
                    .SetCalcIndex(sheet.method_10().method_28(row, column).GetCalcIndexRaw());
            }
        }

        return mergeAcross;
    }

    /// <summary>
    /// Throws ApplicationException unless start is a 1-based number in 1 to limit and the span is
    /// non-negative and keeps start plus span within limit. The test is written as span &gt; limit
    /// - start so the sum is never computed and cannot overflow. With limit 256, start 250 and span
    /// 6 pass; span 7 fails.
    /// </summary>
    private static void CheckRange(int start, int span, int limit)
    {
        if (start < 1 || start > limit || span < 0 || span > limit - start)
        {
            throw new ApplicationException(
                "Error occured when parse : table. Detailed: Invalid file format.");
        }
    }

    private void ReadStyles(XmlReader reader, XlsWorkbook book)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (book == null)
        {
            throw new ArgumentNullException("book");
        }

        // Same child loop as the worksheet reader: dispatch each Style and Skip to the next
        // sibling until the Styles end tag.
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == StyleElement)
                {
                    ReadStyle(reader, book);
                }

                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds one cell format from a Style element: ID, Parent and Name pick the starting format,
    /// then Alignment, Font, Interior, NumberFormat, Protection and Borders children adjust it. The
    /// "Default" style edits the workbook's default format in place and is not registered again;
    /// every other style is registered under its ID.
    /// </summary>
    private void ReadStyle(XmlReader reader, XlsWorkbook book)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (book == null)
        {
            throw new ArgumentNullException("book");
        }

        string id = null;
        string name = null;
        string parent = null;
        if (reader.MoveToAttribute(IdAttribute, SpreadsheetNamespace))
        {
            id = reader.Value;
        }

        if (reader.MoveToAttribute(ParentAttribute, SpreadsheetNamespace))
        {
            parent = reader.Value;
        }

        if (reader.MoveToAttribute(NameAttribute, SpreadsheetNamespace))
        {
            name = reader.Value;
        }

        // The format is created before the children are read, so Parent lookups see only styles
        // registered earlier in the file.
        CellFormat5 format = CreateStyleFormat(id, name, parent);
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            // A self-closing Style registers its inherited format unchanged; RegisterStyle ignores
            // "Default" itself.
            RegisterStyle(book, format, id, name);
            return;
        }

        reader.Read();
        // A named style turns on six flags on the format before its children are read.
        if (name != null)
        {
            format.method_40(true);
            format.method_38(true);
            format.method_44(true);
            format.method_36(true);
            format.method_46(true);
            format.method_42(true);
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == AlignmentElement)
            {
                ReadAlignment(reader, format);
            }

            if (reader.LocalName == FontElement)
            {
                ReadFont(reader, format);
                // After the Font child is read, the format's font is handed to the workbook's
                // internal object through method_115.
                book.class1580_0.method_20().method_115(format.method_64());
            }

            if (reader.LocalName == InteriorElement)
            {
                ReadInterior(reader, format);
            }

            if (reader.LocalName == NumberFormatElement)
            {
                ReadNumberFormat(reader, format);
            }

            if (reader.LocalName == ProtectionElement)
            {
                ReadProtection(reader, format);
            }

            if (reader.LocalName == BordersElement)
            {
                ReadBorders(reader, format);
            }

            reader.Skip();
        }

        if (id != DefaultStyleName)
        {
            RegisterStyle(book, format, id, name);
        }
    }

    /// <summary>
    /// Adds the format to the workbook's format collection and stores the returned index under the
    /// Style ID. "Default" is never added here; its index 15 is set by CreateStyleFormat. A
    /// repeated ID throws ArgumentException, and a missing ID reaches Add with a null key, which
    /// throws ArgumentNullException.
    /// </summary>
    private void RegisterStyle(XlsWorkbook book, CellFormat5 format, string id, string name)
    {
        if (book == null)
        {
            throw new ArgumentNullException("book");
        }

        if (format == null)
        {
            throw new ArgumentNullException("format");
        }

        if (id != DefaultStyleName)
        {
            int key = book.class1580_0.method_20().method_110().method_6(format);
            styleIndexes.Add(id, key);
        }
    }

    /// <summary>
    /// Picks the format object a Style starts from. An empty ID throws ApplicationException.
    /// "Default" returns the workbook's default format object itself and maps "Default" to 15 once.
    /// Any other ID gets a new format filled from the default, then, when Parent names a style
    /// already in styleIndexes, filled again from that style with the parent index recorded through
    /// method_27. A Parent that is not registered yet is ignored.
    /// </summary>
    private CellFormat5 CreateStyleFormat(string id, string name, string parent)
    {
        if (!(id == ""))
        {
            if (id == DefaultStyleName)
            {
                if (!styleIndexes.ContainsKey(DefaultStyleName))
                {
                    styleIndexes.Add(DefaultStyleName, 15);
                }

                // This returns the default format object itself, so ReadStyle's child readers
                // change it directly.
                return workbook.class1580_0.method_32();
            }

            CellFormat5 format = new CellFormat5();
            format.method_22(workbook.class1580_0.method_32());
            if (parent != null && styleIndexes.ContainsKey(parent))
            {
                int parentIndex = styleIndexes[parent];
                CellFormat5 style = workbook.class1580_0.method_20().method_110().method_0(parentIndex);
                format.method_22(style);
                format.method_27(parentIndex);
            }

            return format;
        }

        throw new ApplicationException(
            "Error occured when parse : style. Detailed: Invalid file format.");
    }

    private void ReadAlignment(XmlReader reader, CellFormat5 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (format == null)
        {
            throw new ArgumentNullException("format");
        }

        // An Alignment element without attributes changes nothing.
        if (reader.AttributeCount != 0)
        {
            if (reader.MoveToAttribute(RotateAttribute, SpreadsheetNamespace))
            {
                double result = 0.0;
                // TryParse leaves 0 for unparsable text, so a bad Rotate sets rotation 0 instead
                // of throwing.
                double.TryParse(reader.Value, out result);
                // Negative angles are stored as 90 minus the angle, positive ones truncated: -45
                // becomes 135 and 30.7 becomes 30.
                format.method_69(result < 0.0 ? (int)(90.0 - result) : ((int)result));
            }

            if (reader.MoveToAttribute(WrapTextAttribute, SpreadsheetNamespace))
            {
                format.method_75(XmlConvert.ToBoolean(reader.Value));
            }

            if (reader.MoveToAttribute(IndentAttribute, SpreadsheetNamespace))
            {
                format.method_60(XmlConvert.ToInt32(reader.Value));
            }

            if (reader.MoveToAttribute(ReadingOrderAttribute, SpreadsheetNamespace))
            {
                // Enum.Parse with ignoreCase true, so "lefttoright" and "LeftToRight" both match;
                // an unknown name throws ArgumentException.
                format.method_96(ChartEnumMapper.FromReadingOrderType((ReadingOrderType)Enum.Parse(
                    typeof(ReadingOrderType), reader.Value, true)));
            }

            if (reader.MoveToAttribute(ShrinkToFitAttribute, SpreadsheetNamespace))
            {
                format.method_94(XmlConvert.ToBoolean(reader.Value));
            }

            if (reader.MoveToAttribute(VerticalTextAttribute, SpreadsheetNamespace) &&
                XmlConvert.ToBoolean(reader.Value))
            {
                format.method_69(VerticalTextRotation);
            }

            // Horizontal and Vertical are looked up in the static tables with the indexer, so a
            // value outside them throws KeyNotFoundException.
            if (reader.MoveToAttribute(HorizontalAttribute, SpreadsheetNamespace))
            {
                format.method_73(ChartEnumMapper.FromHorizontalAlignType(horizontalAlignments[reader.Value]));
            }

            if (reader.MoveToAttribute(VerticalAttribute, SpreadsheetNamespace))
            {
                format.method_71(ChartEnumMapper.FromVerticalAlignType(verticalAlignments[reader.Value]));
            }

            reader.MoveToElement();
        }
    }

    /// <summary>
    /// Applies the Font attributes of a Style to the format's own font object from method_64;
    /// attributes that are absent leave the inherited values.
    /// </summary>
    private void ReadFont(XmlReader reader, CellFormat5 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (format == null)
        {
            throw new ArgumentNullException("format");
        }

        if (reader.AttributeCount != 0)
        {
            FontRecord font = format.method_64();
            if (reader.MoveToAttribute(BoldAttribute, SpreadsheetNamespace))
            {
                font.method_11(XmlConvert.ToBoolean(reader.Value));
            }

            if (reader.MoveToAttribute(ColorAttribute, SpreadsheetNamespace))
            {
                font.method_50(ParseColor(reader.Value));
            }

            if (reader.MoveToAttribute(FontNameAttribute, SpreadsheetNamespace))
            {
                font.method_35(reader.Value);
            }

            if (reader.MoveToAttribute(ItalicAttribute, SpreadsheetNamespace))
            {
                font.method_9(XmlConvert.ToBoolean(reader.Value));
            }

            if (reader.MoveToAttribute(OutlineAttribute, SpreadsheetNamespace))
            {
                font.method_65(XmlConvert.ToBoolean(reader.Value));
            }

            if (reader.MoveToAttribute(ShadowAttribute, SpreadsheetNamespace))
            {
                font.method_63(XmlConvert.ToBoolean(reader.Value));
            }

            if (reader.MoveToAttribute(SizeAttribute, SpreadsheetNamespace))
            {
                // Size is parsed as a double and truncated, so 11.5 becomes 11; the rich-text
                // readers parse Size as an integer instead.
                font.method_43((int)XmlConvert.ToDouble(reader.Value));
            }

            if (reader.MoveToAttribute(StrikeThroughAttribute, SpreadsheetNamespace))
            {
                font.method_18(XmlConvert.ToBoolean(reader.Value));
            }

            // Underline is parsed case-insensitively into FontUnderlineType and mapped through
            // ChartEnumMapper; an unknown name throws ArgumentException.
            if (reader.MoveToAttribute(UnderlineAttribute, SpreadsheetNamespace))
            {
                font.method_31(ChartEnumMapper.FromFontUnderlineType((FontUnderlineType)Enum.Parse(
                    typeof(FontUnderlineType), reader.Value, true)));
            }

            // Only the exact values "Subscript" and "Superscript" have an effect; anything else
            // leaves both flags as they were.
            if (reader.MoveToAttribute(VerticalAlignAttribute, SpreadsheetNamespace))
            {
                if (reader.Value == "Subscript")
                {
                    font.method_27(true);
                }

                if (reader.Value == "Superscript")
                {
                    font.method_25(true);
                }
            }

            reader.MoveToElement();
        }
    }

    /// <summary>
    /// Reads the fill color, pattern color and pattern of a Style; ParseColor handles both
    /// "#RRGGBB" and named colors.
    /// </summary>
    private void ReadInterior(XmlReader reader, CellFormat5 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (format == null)
        {
            throw new ArgumentNullException("format");
        }

        if (reader.AttributeCount != 0)
        {
            if (reader.MoveToAttribute(ColorAttribute, SpreadsheetNamespace))
            {
                format.method_19(ParseColor(reader.Value));
            }

            if (reader.MoveToAttribute(PatternColorAttribute, SpreadsheetNamespace))
            {
                format.method_17(ParseColor(reader.Value));
            }

            if (reader.MoveToAttribute(PatternAttribute, SpreadsheetNamespace))
            {
                // The pattern is the position of the name in PatternNames, cast to
                // ExcelPatternType and mapped through ChartEnumMapper.
                format.method_11(ChartEnumMapper.FromExcelPatternType((ExcelPatternType)Array.IndexOf(PatternNames, reader.Value)));
            }

            reader.MoveToElement();
        }
    }

    /// <summary>
    /// Resolves a NumberFormat Format string to a format index on the style. "Short Date" maps
    /// straight to 14. Otherwise the text is first swapped for its alias, then searched in the
    /// built-in table Workbook3.string_1, then in the workbook's custom format records, and finally
    /// added as a new custom record.
    /// </summary>
    private void ReadNumberFormat(XmlReader reader, CellFormat5 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (format == null)
        {
            throw new ArgumentNullException("format");
        }

        // The index is reset to 0 first, so an empty NumberFormat element yields index 0, and the
        // check for 0 further down can tell that no custom record matched.
        format.method_77(0);
        if (reader.AttributeCount == 0)
        {
            return;
        }

        if (reader.MoveToAttribute(FormatAttribute, SpreadsheetNamespace))
        {
            string formatString = reader.Value;
            int formatIndex = -1;
            if ("Short Date".Equals(formatString))
            {
                formatIndex = 14;
            }
            else
            {
                // Aliases turn a name into a format string before the table search: "Percent"
                // becomes "0.00%" and is then looked for among the built-in strings.
                if (numberFormatAliases.ContainsKey(formatString))
                {
                    formatString = numberFormatAliases[formatString];
                }

                // The first built-in string equal to the text gives the index, so its position in
                // string_1 is the stored value.
                for (int i = 0; i < Workbook3.string_1.Length; i++)
                {
                    if (Workbook3.string_1[i] == formatString)
                    {
                        formatIndex = i;
                        break;
                    }
                }
            }

            if (formatIndex > -1)
            {
                format.method_77(formatIndex);
            }
            else
            {
                // Custom records are compared by their string through method_12; the first match
                // supplies its index from method_13.
                if (workbook.class1580_0.method_20().method_107() != null)
                {
                    for (int i = 0; i < workbook.class1580_0.method_20().method_107().Count; i++)
                    {
                        NameRecord2 record = (NameRecord2)workbook.class1580_0.method_20().method_107()[i];
                        if (record.method_12().Equals(formatString))
                        {
                            format.method_77(record.method_13());
                            break;
                        }
                    }
                }

                // A result of 0 means no custom record matched, because the index was reset to 0
                // at the start of this method.
                if (format.method_76() == 0)
                {
                    NameRecord2 record = new NameRecord2();
                    // The new record's index comes after the built-in table and the existing
                    // custom records: with 50 built-in strings and 3 custom records, the new index
                    // is 53.
                    record.method_10(formatString,
                        (ushort)(Workbook3.string_1.Length + workbook.class1580_0.method_20()
                            .method_107().Count));
                    record.bool_0 = FormatService.smethod_1(formatString);
                    // The record is added only when method_3 returns non-null, but the format
                    // takes the record's index either way.
                    if (record.method_3() != null)
                    {
                        workbook.class1580_0.method_20().method_107().Add(record);
                    }

                    format.method_77(record.method_13());
                }
            }
        }

        reader.MoveToElement();
    }

    /// <summary>
    /// Any attribute on Protection turns on the format's protection flag through method_46.
    /// Protected is read from the spreadsheet namespace and HideFormula from the Excel namespace.
    /// </summary>
    private void ReadProtection(XmlReader reader, CellFormat5 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (format == null)
        {
            throw new ArgumentNullException("format");
        }

        if (reader.AttributeCount == 0)
        {
            return;
        }

        format.method_46(true);
        if (reader.MoveToAttribute(ProtectedAttribute, SpreadsheetNamespace))
        {
            format.method_85(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute(HideFormulaAttribute, ExcelNamespace))
        {
            format.method_92(XmlConvert.ToBoolean(reader.Value));
        }

        reader.MoveToElement();
    }

    /// <summary>
    /// Reads each Border child of a Borders element with the usual dispatch-and-Skip loop.
    /// </summary>
    private void ReadBorders(XmlReader reader, CellFormat5 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (format == null)
        {
            throw new ArgumentNullException("format");
        }

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == BorderElement)
                {
                    ReadBorder(reader, format);
                }

                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Sets one border side from a Border element. Position chooses the side, Color is parsed by
    /// ParseColor, and LineStyle with Weight is combined by GetLineStyle. A Position outside the
    /// six names leaves that border untouched.
    /// </summary>
    private void ReadBorder(XmlReader reader, CellFormat5 format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (format == null)
        {
            throw new ArgumentNullException("format");
        }

        if (reader.AttributeCount == 0)
        {
            return;
        }

        // The flag is set as soon as the element has attributes, before the Position is known.
        format.method_42(true);
        // If Position is missing, the cursor stays on the element, whose Value is empty, so no
        // case below matches and no border is set.
        reader.MoveToAttribute(PositionAttribute, SpreadsheetNamespace);
        // Defaults used when LineStyle or Weight is missing: "None" maps to no line style in
        // GetLineStyle.
        string lineStyle = "None";
        string weight = "0";
        BorderFormat border = null;
        switch (reader.Value)
        {
            case "Left":
                border = format.method_13().method_5(PermissionFlags2.Code1);
                break;
            case "Top":
                border = format.method_13().method_5(PermissionFlags2.Code4);
                break;
            case "Bottom":
                border = format.method_13().method_5(PermissionFlags2.Code8);
                break;
            case "Right":
                border = format.method_13().method_5(PermissionFlags2.Code2);
                break;
            case "DiagonalLeft":
                border = format.method_13().method_5(PermissionFlags2.Code16);
                break;
            case "DiagonalRight":
                border = format.method_13().method_5(PermissionFlags2.Code32);
                break;
        }

        if (border != null)
        {
            if (reader.MoveToAttribute(ColorAttribute, SpreadsheetNamespace))
            {
                border.method_3(ParseColor(reader.Value));
            }

            if (reader.MoveToAttribute(LineStyleAttribute, SpreadsheetNamespace))
            {
                lineStyle = reader.Value;
            }

            if (reader.MoveToAttribute(WeightAttribute, SpreadsheetNamespace))
            {
                weight = reader.Value;
            }

            border.method_7(GetLineStyle(lineStyle, weight));
        }

        reader.MoveToElement();
    }

    /// <summary>
    /// Turns LineStyle and Weight into a line-style value by joining them and looking the result up
    /// in LineStyleNames. Weight "0" leaves the style alone, any other weight is put in front:
    /// ("Continuous", "1") gives "1 Continuous" at position 1, ("Double", "3") gives "3 Double" at
    /// 6. A null or empty style or weight throws ArgumentNullException.
    /// </summary>
    private ModifierKey GetLineStyle(string style, string weight)
    {
        if (style != null && style.Length != 0)
        {
            if (weight is { Length: > 0 })
            {
                if (weight != "0")
                {
                    style = weight + " " + style;
                }

                int index = Array.IndexOf(LineStyleNames, style);
                // Position 0 ("None") and names not in the table (-1) both fall through to Code0.
                if (index > 0)
                {
                    return ChartEnumMapper.FromLineStyleType((LineStyleType)index);
                }
            }
            else
            {
                throw new ArgumentNullException("weight");
            }
        }
        else
        {
            throw new ArgumentNullException("style");
        }

        return ModifierKey.Code0;
    }

    /// <summary>
    /// Reads ColBreaks and RowBreaks from PageBreaks. The subtree is first turned into a small tree
    /// in which each element is a pair of its name and its list of children and each text node is a
    /// pair of its trimmed text and null. That tree is then searched for break entries and each
    /// valid one is added to the sheet.
    /// </summary>
    private void ReadPageBreaks(XmlReader reader, Worksheet4 sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        // From here reader is a subtree reader; closing it at the end leaves the original reader
        // on the PageBreaks end tag, ready for the caller's Skip.
        reader = reader.ReadSubtree();
        // The stack holds the chain of open elements; the root pair is a fixed container whose
        // only child becomes the PageBreaks element itself.
        Stack<KeyValuePair<string, List<object>>> stack = new Stack<KeyValuePair<string, List<object>>>();
        KeyValuePair<string, List<object>> root = new KeyValuePair<string, List<object>>(string.Empty,
            new List<object>());
        stack.Push(root);
        while (reader.Read())
        {
            // Whitespace, comments and other node types are ignored; each end tag closes the
            // innermost open element.
            if (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.Text)
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    stack.Pop();
                }

                continue;
            }

            // Elements are keyed by Name, which includes any prefix, so only unprefixed names
            // match the constants below.
            KeyValuePair<string, List<object>> node = ((reader.NodeType == XmlNodeType.Element)
                ? new KeyValuePair<string, List<object>>(reader.Name, new List<object>())
                : new KeyValuePair<string, List<object>>(reader.Value.Trim(), null));
            KeyValuePair<string, List<object>> parent = stack.Peek();
            parent.Value.Add(node);
            if (reader.NodeType == XmlNodeType.Element)
            {
                stack.Push(node);
            }
        }

        foreach (KeyValuePair<string, List<object>> pageBreaks in root.Value)
        {
            foreach (KeyValuePair<string, List<object>> group in pageBreaks.Value)
            {
                if (group.Key == ColBreaksElement)
                {
                    foreach (KeyValuePair<string, List<object>> colBreak in group.Value)
                    {
                        if (!(colBreak.Key != ColBreakElement))
                        {
                            int? column = null;
                            int? rowStart = null;
                            int? rowEnd = null;
                            foreach (KeyValuePair<string, List<object>> property in colBreak.Value)
                            {
                                switch (property.Key)
                                {
                                    case ColumnBreakColumnElement:
                                    {
                                        foreach (KeyValuePair<string, List<object>> text in property.Value)
                                        {
                                            // When several text nodes are present the last one
                                            // wins; non-numeric text makes int.Parse throw
                                            // FormatException.
                                            column = int.Parse(text.Key);
                                        }

                                        break;
                                    }
                                    case RowStartElement:
                                    {
                                        foreach (KeyValuePair<string, List<object>> text in property.Value)
                                        {
                                            rowStart = int.Parse(text.Key);
                                        }

                                        break;
                                    }
                                    case RowEndElement:
                                    {
                                        foreach (KeyValuePair<string, List<object>> text in property.Value)
                                        {
                                            rowEnd = int.Parse(text.Key);
                                        }

                                        break;
                                    }
                                }
                            }

                            // A column of 0 is not recorded. The numbers in the file are used as
                            // 0-based: the +1 here and the -1 in the call cancel out. Column 3
                            // with RowEnd 9 and no RowStart calls method_2(0, 9, 3).
                            if (column.HasValue && column.Value > 0)
                            {
                                int columnNumber = column.Value + 1;
                                int firstRow = !rowStart.HasValue ? 1 : rowStart.Value + 1;
                                // A missing RowEnd extends the break to the last row, passed as
                                // 65535.
                                int lastRow = !rowEnd.HasValue ? MaxRowCount : rowEnd.Value + 1;
                                sheet.method_61().method_2(firstRow - 1, lastRow - 1, columnNumber - 1);
                            }
                        }
                    }

                    continue;
                }

                if (group.Key == RowBreaksElement)
                {
                    foreach (KeyValuePair<string, List<object>> rowBreak in group.Value)
                    {
                        if (!(rowBreak.Key != RowBreakElement))
                        {
                            int? row = null;
                            int? colStart = null;
                            int? colEnd = null;
                            foreach (KeyValuePair<string, List<object>> property in rowBreak.Value)
                            {
                                switch (property.Key)
                                {
                                    case RowBreakRowElement:
                                    {
                                        foreach (KeyValuePair<string, List<object>> text in property.Value)
                                        {
                                            row = int.Parse(text.Key);
                                        }

                                        break;
                                    }
                                    case ColStartElement:
                                    {
                                        foreach (KeyValuePair<string, List<object>> text in property.Value)
                                        {
                                            colStart = int.Parse(text.Key);
                                        }

                                        break;
                                    }
                                    case ColEndElement:
                                    {
                                        foreach (KeyValuePair<string, List<object>> text in property.Value)
                                        {
                                            colEnd = int.Parse(text.Key);
                                        }

                                        break;
                                    }
                                }
                            }

                            // Row breaks follow the same rule: Row 5 with ColStart 2 and no ColEnd
                            // calls method_2(5, 2, 255).
                            if (row.HasValue && row.Value > 0)
                            {
                                int rowNumber = row.Value + 1;
                                int firstColumn = !colStart.HasValue ? 1 : colStart.Value + 1;
                                int lastColumn = !colEnd.HasValue ? MaxColumnCount : colEnd.Value + 1;
                                sheet.method_59().method_2(rowNumber - 1, firstColumn - 1, lastColumn - 1);
                            }
                        }
                    }
                }
            }
        }

        reader.Close();
    }

    /// <summary>
    /// Turns the text of TabColorIndex into a tab color. The reader must already be on the text
    /// node. Values 0 to 63 are stored as an index through method_16 with ThicknessLevel.Code3; any
    /// other value calls method_3(true) on the result.
    /// </summary>
    private ColorChoice ReadTabColor(XmlReader reader, Worksheet4 sheet)
    {
        sheet.method_7().method_32();
        ColorChoice result = new ColorChoice(false);
        string value = reader.Value;
        if (value != null)
        {
            // ToUInt16 throws for negative or non-numeric text, so the >= 0 test below holds for
            // every value that gets there.
            int colorIndex = XmlConvert.ToUInt16(value);
            if (colorIndex >= 0 && colorIndex < 64)
            {
                result.method_16(ThicknessLevel.Code3, colorIndex);
            }
            else if (colorIndex == 65 || colorIndex == 64)
            {
                result.method_3(true);
            }
            else
            {
                result.method_3(true);
            }
        }

        return result;
    }

    /// <summary>
    /// Reads view and print options of a sheet. Elements carrying a value are read by stepping into
    /// their text, parsing it and skipping to the element's end tag, which the Skip at the bottom
    /// of the loop then passes. Flag elements such as FreezePanes act by their presence alone.
    /// </summary>
    private void ReadWorksheetOptions(XmlReader reader, Worksheet4 sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        // Slot 1 of method_138 is set to 60 before reading, so that value stays when no
        // PageBreakZoom element follows.
        sheet.method_138()[1] = 60;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == TabColorIndexElement)
            {
                reader.Read();
                sheet.class2360_0 = ReadTabColor(reader, sheet);
                reader.Skip();
            }

            if (reader.LocalName == PageSetupElement)
            {
                ReadPageSetup(reader, sheet);
            }

            // ActivePane is stored on the pane object; ReadPane compares pane numbers with it, so
            // ActivePane must come before Panes in the file for a selection to be kept.
            if (reader.LocalName == ActivePaneElement)
            {
                reader.Read();
                sheet.method_4().method_7((byte)XmlConvert.ToUInt16(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == PanesElement)
            {
                ReadPanes(reader, sheet);
            }

            if (reader.LocalName == SplitHorizontalElement)
            {
                reader.Read();
                sheet.method_4().method_16(XmlConvert.ToUInt16(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == TopRowBottomPaneElement)
            {
                reader.Read();
                sheet.method_4().method_1(XmlConvert.ToUInt16(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == TopRowVisibleAttribute)
            {
                reader.Read();
                sheet.method_135(XmlConvert.ToUInt16(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == SplitVerticalElement)
            {
                reader.Read();
                sheet.method_4().method_18(XmlConvert.ToUInt16(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == LeftColumnRightPaneElement)
            {
                reader.Read();
                sheet.method_4().method_3(XmlConvert.ToUInt16(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == FreezePanesElement)
            {
                sheet.method_32(true);
            }

            if (reader.LocalName == FrozenNoSplitElement)
            {
                sheet.method_34(true);
            }

            if (reader.LocalName == DisplayPageBreakElement)
            {
                sheet.method_145(true);
            }

            if (reader.LocalName == PageBreakZoomElement)
            {
                reader.Read();
                sheet.method_138()[1] = XmlConvert.ToInt32(reader.Value);
                reader.Skip();
            }

            if (reader.LocalName == ShowPageBreakZoomElement)
            {
                sheet.method_143(ChartEnumMapper.FromViewMode(ViewMode.Preview));
            }

            if (reader.LocalName == ZoomElement)
            {
                reader.Read();
                sheet.method_141(XmlConvert.ToInt32(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == PrintElement)
            {
                ReadPrint(reader, sheet);
            }

            // Visible is read by ReadElementContentAsString, which already moves past the element,
            // so it must not be skipped a second time.
            if (!(reader.LocalName == VisibleElement))
            {
                reader.Skip();
            }
            else
            {
                ReadVisibility(reader, sheet);
            }
        }
    }

    /// <summary>
    /// Sets the sheet's visibility from the text of Visible by its position in
    /// SheetVisibilityNames; text not in the list throws XmlException.
    /// </summary>
    private void ReadVisibility(XmlReader reader, Worksheet4 sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        string value = reader.ReadElementContentAsString();
        int visibility = Array.IndexOf(SheetVisibilityNames, value);
        if (visibility < 0)
        {
            throw new XmlException();
        }

        sheet.method_105(ChartEnumMapper.FromWorksheetVisibility((WorksheetVisibility)visibility));
    }

    /// <summary>
    /// Dispatches Header, Footer, Layout and PageMargins children of PageSetup to their readers.
    /// </summary>
    private void ReadPageSetup(XmlReader reader, Worksheet4 sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == FooterElement || reader.LocalName == HeaderElement)
            {
                ReadHeaderFooter(reader, sheet);
            }

            if (reader.LocalName == LayoutElement)
            {
                ReadLayout(reader, sheet);
            }

            if (reader.LocalName == PageMarginsElement)
            {
                ReadPageMargins(reader, sheet);
            }

            reader.Skip();
        }
    }

    /// <summary>
    /// Reads the Margin and Data attributes of Header or Footer, both from the Excel namespace. The
    /// Data text goes into slot 1 of FooterSections or HeaderSections, and Margin is parsed as a
    /// double and passed to a page setup margin setter.
    /// </summary>
    private void ReadHeaderFooter(XmlReader reader, Worksheet4 sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        string localName = reader.LocalName;
        PageSetup2 pageSetup = sheet.method_92();
        if (localName == FooterElement)
        {
            if (reader.MoveToAttribute(MarginAttribute, ExcelNamespace))
            {
                pageSetup.SetLeftMarginInches(XmlConvert.ToDouble(reader.Value));
            }

            if (reader.MoveToAttribute(DataElement, ExcelNamespace))
            {
                pageSetup.FooterSections[1] = reader.Value;
            }
        }
        else if (localName == HeaderElement)
        {
            if (reader.MoveToAttribute(MarginAttribute, ExcelNamespace))
            {
                pageSetup.SetRightMarginInches(XmlConvert.ToDouble(reader.Value));
            }

            if (reader.MoveToAttribute(DataElement, ExcelNamespace))
            {
                pageSetup.HeaderSections[1] = reader.Value;
            }
        }
    }

    /// <summary>
    /// Reads the Excel-namespace attributes of Layout and passes each to a page setup setter;
    /// Orientation text is converted by TextUtil.smethod_22 and the Center flags are parsed as
    /// booleans.
    /// </summary>
    private void ReadLayout(XmlReader reader, Worksheet4 sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        PageSetup2 pageSetup = sheet.method_92();
        if (reader.MoveToAttribute(StartPageNumberAttribute, ExcelNamespace))
        {
            pageSetup.SetZoomAuto(false);
            pageSetup.SetCopies(XmlConvert.ToInt32(reader.Value));
        }

        if (reader.MoveToAttribute(OrientationAttribute, ExcelNamespace))
        {
            pageSetup.SetPrintOrder(TextUtil.smethod_22(reader.Value));
        }

        if (reader.MoveToAttribute(CenterHorizontalAttribute, ExcelNamespace))
        {
            pageSetup.SetPrintGridlines(XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute(CenterVerticalAttribute, ExcelNamespace))
        {
            pageSetup.SetDraftQuality(XmlConvert.ToBoolean(reader.Value));
        }
    }

    /// <summary>
    /// Reads the four PageMargins attributes from the Excel namespace, parses each as a double and
    /// passes each to a page setup margin setter.
    /// </summary>
    private void ReadPageMargins(XmlReader reader, Worksheet4 sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        PageSetup2 pageSetup = sheet.method_92();
        if (reader.MoveToAttribute(RightAttribute, ExcelNamespace))
        {
            pageSetup.SetBottomMarginInches(XmlConvert.ToDouble(reader.Value));
        }

        if (reader.MoveToAttribute(LeftAttribute, ExcelNamespace))
        {
            pageSetup.SetTopMarginInches(XmlConvert.ToDouble(reader.Value));
        }

        if (reader.MoveToAttribute(BottomAttribute, ExcelNamespace))
        {
            pageSetup.SetFooterMarginInches(XmlConvert.ToDouble(reader.Value));
        }

        if (reader.MoveToAttribute(TopAttribute, ExcelNamespace))
        {
            pageSetup.SetHeaderMarginInches(XmlConvert.ToDouble(reader.Value));
        }
    }

    /// <summary>
    /// Hands each Pane child to ReadPane with the usual dispatch-and-Skip loop.
    /// </summary>
    private void ReadPanes(XmlReader reader, Worksheet4 sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == PaneElement)
            {
                ReadPane(reader, sheet);
            }

            reader.Skip();
        }
    }

    /// <summary>
    /// Reads Number, ActiveCol and ActiveRow of a pane, each defaulting to 0, and adds a selection
    /// for it only when the number equals the sheet's active pane. With ActivePane 3, a Pane with
    /// Number 3, ActiveRow 4 and ActiveCol 2 adds a selection at row 4, column 2; a Pane numbered 2
    /// adds nothing.
    /// </summary>
    private void ReadPane(XmlReader reader, Worksheet4 sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        byte paneNumber = 0;
        ushort activeColumn = 0;
        ushort activeRow = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == NumberElement)
            {
                reader.Read();
                paneNumber = XmlConvert.ToByte(reader.Value);
                reader.Skip();
            }

            if (reader.LocalName == ActiveColElement)
            {
                reader.Read();
                activeColumn = XmlConvert.ToUInt16(reader.Value);
                reader.Skip();
            }

            if (reader.LocalName == ActiveRowElement)
            {
                reader.Read();
                activeRow = XmlConvert.ToUInt16(reader.Value);
                reader.Skip();
            }

            // After a value element the cursor is on its end tag; this Skip moves past that tag,
            // or past an unknown child.
            reader.Skip();
        }

        if (sheet.method_4().method_6() == paneNumber)
        {
            ColumnInfo2 selection = new ColumnInfo2(paneNumber);
            selection.method_1(activeRow, activeColumn, false);
            sheet.method_117().Add(selection);
        }
    }

    /// <summary>
    /// Reads the Print options of a sheet into its page setup. Value elements are parsed from their
    /// text; Gridlines, BlackAndWhite, DraftQuality, RowColHeadings and LeftToRight act by presence
    /// alone.
    /// </summary>
    private void ReadPrint(XmlReader reader, Worksheet4 sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheet == null)
        {
            throw new ArgumentNullException("sheet");
        }

        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        PageSetup2 pageSetup = sheet.method_92();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // This value is followed by Read rather than Skip; the second Read still lands on the
            // element's end tag, as Skip does for the others.
            if (reader.LocalName == NumberOfCopiesElement)
            {
                reader.Read();
                pageSetup.SetSheetIndex(XmlConvert.ToInt32(reader.Value));
                reader.Read();
            }

            if (reader.LocalName == HorizontalResolutionElement)
            {
                reader.Read();
                pageSetup.SetDpi(XmlConvert.ToInt32(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == PaperSizeIndexElement)
            {
                reader.Read();
                pageSetup.SetPaperKind(ChartEnumMapper.FromPaperSizeType((PaperSizeType)XmlConvert.ToInt16(reader.Value)));
                reader.Skip();
            }

            if (reader.LocalName == FitWidthElement)
            {
                reader.Read();
                pageSetup.SetLastPage(XmlConvert.ToInt32(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == FitHeightElement)
            {
                reader.Read();
                pageSetup.SetFirstPage(XmlConvert.ToInt32(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == ScaleElement)
            {
                reader.Read();
                pageSetup.SetZoom(XmlConvert.ToInt32(reader.Value));
                reader.Skip();
            }

            if (reader.LocalName == GridlinesElement)
            {
                pageSetup.SetPrintNotes(true);
            }

            if (reader.LocalName == BlackAndWhiteElement)
            {
                pageSetup.SetPrintHeadings(true);
            }

            if (reader.LocalName == DraftQualityElement)
            {
                pageSetup.SetCenterOnPage(true);
            }

            if (reader.LocalName == RowColHeadingsElement)
            {
                pageSetup.SetPrintNotes(true);
            }

            if (reader.LocalName == CommentsLayoutElement)
            {
                reader.Read();
                // Unknown CommentsLayout text gives -1 and leaves the print mode unchanged;
                // PrintErrors below works the same way.
                int commentType = Array.IndexOf(PrintCommentNames, reader.Value);
                if (commentType != -1)
                {
                    pageSetup.SetPrintMode(ChartEnumMapper.FromPrintCommentType((PrintCommentType)commentType));
                }

                reader.Skip();
            }

            if (reader.LocalName == PrintErrorsElement)
            {
                reader.Read();
                int errorsType = Array.IndexOf(PrintErrorNames, reader.Value);
                if (errorsType != -1)
                {
                    pageSetup.SetPrintErrors(ChartEnumMapper.FromPrintErrorsType((PrintErrorsType)errorsType));
                }

                reader.Skip();
            }

            if (reader.LocalName == LeftToRightElement)
            {
                sheet.method_92().SetOrientation(ChartEnumMapper.FromOrderType(OrderType.OverThenDown));
            }

            reader.Skip();
        }
    }

    /// <summary>
    /// Reads NamedRange children for one scope (0 means workbook, otherwise the sheet index), then
    /// looks through all workbook names for "_FILTERDATABASE" (case-insensitive) and gives each
    /// matching sheet that has no filter range yet the range part of the name. This final pass runs
    /// after every Names element, at workbook and at sheet level.
    /// </summary>
    private void ReadNames(XmlReader reader, int sheetIndex)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        // Checked without MoveToElement, which is enough because callers pass the reader while it
        // is still on the Names element.
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == NamedRangeElement)
            {
                ReadNamedRange(reader, sheetIndex);
            }

            reader.Skip();
        }

        foreach (CellFormula2 name in workbook.class1580_0.method_20().method_13())
        {
            if (!"_FILTERDATABASE".Equals(name.method_19().ToUpper()))
            {
                continue;
            }

            // The name's sheet number is taken as 1-based and turned into a 0-based index, with
            // values of 1 or less going to 0.
            int index = ((name.method_45() - 1 <= 0) ? 0 : (name.method_45() - 1));
            Worksheet4 sheet = workbook.class1580_0.method_20().method_13().method_0().method_35(index);
            // Sheets that are missing or already have a filter range are left alone, so the first
            // matching name wins.
            if (sheet == null || sheet.method_93().method_7() != null)
            {
                continue;
            }

            // A leading "=" is dropped and the rest split on '!': "=Sheet1!R1C1:R10C3" gives
            // "Sheet1" and "R1C1:R10C3". The sheet part must equal the sheet's name exactly.
            string reference = name.method_24().StartsWith("=") ? name.method_24().Substring(1) : name.method_24();
            string[] parts = reference.Split('!');
            if (parts.Length != 2 || !(sheet.method_19() == parts[0]))
            {
                continue;
            }

            string range = parts[1];
            // Ranges containing '$' are passed through as they are; others are converted by
            // ReferenceTextParser.smethod_13 with both offsets 0.
            if (range.Contains("$"))
            {
                sheet.method_93().method_8(range);
            }
            else
            {
                sheet.method_93().method_8(ReferenceTextParser.smethod_13(range, 0, 0));
            }
        }
    }

    /// <summary>
    /// Reads Hidden, Name and RefersTo of a NamedRange and creates or fetches the name in the
    /// workbook's name collection. A sheetIndex of 0 selects workbook scope, passed on as -1; any
    /// other index creates a sheet-scoped name. A negative sheetIndex throws ArgumentNullException.
    /// </summary>
    private void ReadNamedRange(XmlReader reader, int sheetIndex)
    {
        bool hidden = false;
        string name = null;
        string refersTo = null;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (sheetIndex < 0)
        {
            throw new ArgumentNullException("sheetIndex");
        }

        if (reader.MoveToAttribute(HiddenAttribute, SpreadsheetNamespace))
        {
            hidden = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(NameAttribute, SpreadsheetNamespace))
        {
            name = reader.Value;
        }

        if (reader.MoveToAttribute(RefersToAttribute, SpreadsheetNamespace))
        {
            refersTo = reader.Value;
        }

        // RefersTo is recorded before the scope is decided, even when it is null.
        namedRangeReferences.Add(refersTo);
        if (sheetIndex == 0)
        {
            int item = workbook.class1580_0.method_20().method_13().method_4(-1, name);
            CellFormula2 namedRange = workbook.class1580_0.method_20().method_13()
                .method_9(item);
            // For workbook names, '=' is added only when missing, and a missing RefersTo becomes
            // "=". Sheet-scoped names follow the same rule.
            namedRange.string_6 = ((refersTo == null || !refersTo.StartsWith("=")) ? ("=" + refersTo) : refersTo);
            namedRange.method_34(hidden);
        }
        else
        {
            int item = workbook.class1580_0.method_20().method_13().method_4(sheetIndex, name);
            CellFormula2 namedRange = workbook.class1580_0.method_20().method_13().method_9(item);
            namedRange.string_6 = ((refersTo == null || !refersTo.StartsWith("=")) ? ("=" + refersTo) : refersTo);
            namedRange.method_34(hidden);
        }

        // Leaves the cursor on the element so the Skip in ReadNames steps over the whole
        // NamedRange.
        reader.MoveToElement();
    }

    /// <summary>
    /// Fills a cell comment from a Comment element: Author goes to the label, ShowAlways to the
    /// visibility, and each Data child is read as rich text by ReadCommentData.
    /// </summary>
    private void ReadComment(XmlReader reader, WorksheetCell comment, Cell cell)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (comment == null)
        {
            throw new ArgumentNullException("comment");
        }

        if (reader.MoveToAttribute(AuthorAttribute, SpreadsheetNamespace))
        {
            comment.set_Label(reader.Value);
        }

        if (reader.MoveToAttribute(ShowAlwaysAttribute, SpreadsheetNamespace))
        {
            comment.set_Visible(XmlConvert.ToBoolean(reader.Value));
        }

        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == DataElement)
            {
                ReadCommentData(reader, comment, cell);
            }

            reader.Skip();
        }
    }

    /// <summary>
    /// Reads a comment's Data content, which may contain the same nested formatting tags as cell
    /// data, into a list of runs and the joined text. The run list is replaced before reading, so
    /// earlier runs of this comment are discarded.
    /// </summary>
    private void ReadCommentData(XmlReader reader, WorksheetCell comment, Cell cell)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The starting font comes from the cell's format, as in ReadCellData.
        FontRecord font = cell.vmethod_2().method_64();
        reader.Read();
        comment.GetFormat().method_39(new ArrayList());
        StringBuilder stringBuilder = new StringBuilder();
        int position = 0;
        // Like ReadCellData, the loop ends only on the end tag named Data and passes over the end
        // tags of nested formatting elements.
        while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != DataElement)
        {
            if (reader.NodeType == XmlNodeType.Text)
            {
                string value = reader.Value;
                int length = value.Length;
                // Each text node becomes a run with its start offset and length in the joined
                // text, and gets its own new FontRecord set from the current font through
                // method_55.
                CellRecord run = new CellRecord(position, length, cell.GetWorkbookSheet().method_7(), true);
                FontRecord runFont = new FontRecord(cell.GetWorkbookSheet().method_7(), null, true);
                runFont.method_55(font);
                run.method_8(runFont);
                position += length;
                stringBuilder.Append(value);
                comment.GetFormat().method_38().Add(run);
            }

            if (reader.NodeType == XmlNodeType.Element)
            {
                // enable stays false, so each start tag below passes true and turns its effect on;
                // end tags are not handled.
                bool enable = false;
                switch (reader.LocalName)
                {
                    case SubTagName:
                        font.method_27(!enable);
                        break;
                    case SupTagName:
                        font.method_25(!enable);
                        break;
                    // Font resets color to black and size to 10 before its attributes, and Size is
                    // parsed with ToInt32, as in ReadCellData.
                    case FontElement:
                        font.method_50(DefaultColors.Black);
                        font.method_43(10);
                        int attributeCount = reader.AttributeCount;
                        for (int i = 0; i < attributeCount; i++)
                        {
                            reader.MoveToAttribute(i);
                            if (reader.LocalName == ColorAttribute)
                            {
                                font.method_50(ParseColor(reader.Value));
                            }

                            if (reader.LocalName == SizeAttribute)
                            {
                                font.method_43(XmlConvert.ToInt32(reader.Value));
                            }

                            if (reader.LocalName == FaceAttribute)
                            {
                                font.method_35(reader.Value);
                            }
                        }

                        reader.MoveToElement();
                        break;
                    case "I":
                        font.method_9(!enable);
                        break;
                    case "B":
                        font.method_11(!enable);
                        break;
                    case "S":
                        font.method_18(!enable);
                        break;
                    case "U":
                        font.method_31(enable ? UnderlineKind.None : UnderlineKind.Single);
                        break;
                }
            }

            reader.Read();
        }

        // The joined text of all text nodes is set on the comment after the runs have been
        // collected.
        comment.GetFormat().method_25(stringBuilder.ToString());
    }

    /// <summary>
    /// Turns a color attribute into a Color. Text containing '#' has everything after the first '#'
    /// parsed as hexadecimal: "#FF0000" gives 16711680, passed to DefaultColors.ColorFromArgb. Text
    /// without '#' goes to Color.FromName. Null or empty text throws ArgumentNullException.
    /// </summary>
    private Color ParseColor(string color)
    {
        if (color != null && color.Length != 0)
        {
            int index = color.IndexOf("#");
            if (index != -1)
            {
                color = color.Substring(index + 1);
                // Non-hex characters after '#' make int.Parse throw FormatException.
                int argb = int.Parse(color, NumberStyles.HexNumber);
                return DefaultColors.ColorFromArgb(argb);
            }
        }
        else
        {
            throw new ArgumentNullException("strColor");
        }

        return Color.FromName(color);
    }

    /// <summary>
    /// Entry point. Checks that the first node is an XML declaration with version 1.0 and that the
    /// next node, after at most one whitespace node, is either the Workbook element or the
    /// "mso-application" processing instruction with progid Excel.Sheet. Any failure throws a
    /// single ApplicationException; otherwise the content is read by ReadWorkbookContent.
    /// </summary>
    public void ReadWorkbook(XmlReader reader, XlsWorkbook book)
    {
        bool invalid = false;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (book == null)
        {
            throw new ArgumentNullException("book");
        }

        // The workbook is stored before validation so that every reader called later uses the same
        // target.
        workbook = book;
        if (!reader.EOF)
        {
            reader.Read();
            invalid = reader.NodeType != XmlNodeType.XmlDeclaration || reader.Name != XmlDeclarationName;
            // An XmlReader exposes the declaration's version as an attribute; a declaration
            // without version passes this check.
            if (reader.MoveToAttribute(VersionAttribute))
            {
                invalid |= XmlConvert.DecodeName(reader.Value) != VersionNumber;
            }
        }
        else
        {
            invalid = true;
        }

        if (!reader.EOF)
        {
            reader.Read();
            // Only one whitespace node is skipped, which covers the usual line break after the
            // declaration.
            if (reader.NodeType == XmlNodeType.Whitespace)
            {
                reader.Read();
            }

            // If the Workbook element follows the declaration directly, no processing instruction
            // is required.
            if (reader.NodeType == XmlNodeType.Element)
            {
                invalid = invalid || reader.LocalName != WorkbookElement;
            }
            else
            {
                // Each test keeps an earlier failure; the data must match one of the two progid
                // forms exactly after DecodeName.
                invalid = invalid || reader.NodeType != XmlNodeType.ProcessingInstruction;
                invalid = invalid || reader.Name != MsoApplicationName;
                invalid = invalid || (XmlConvert.DecodeName(reader.Value) != ProgIdDoubleQuoted &&
                                      XmlConvert.DecodeName(reader.Value) != ProgIdSingleQuoted);
            }
        }
        else
        {
            invalid = true;
        }

        if (invalid)
        {
            throw new ApplicationException("strict. Detailed: Invalid file format.");
        }

        // Validation leaves the cursor on the Workbook element or on the processing instruction;
        // ReadWorkbookContent moves on from either.
        ReadWorkbookContent(reader, book);
    }

    /// <summary>
    /// Reads the Workbook element's children into the workbook. Per-file state is cleared first;
    /// then ExcelWorkbook gives the active sheet and first visible sheet, Worksheet, Styles and
    /// Names elements go to their readers, and unknown children are skipped. At the end at least
    /// one Worksheet must have been read, deferred formulas are set, and the two sheet indices are
    /// stored.
    /// </summary>
    private void ReadWorkbookContent(XmlReader reader, XlsWorkbook book)
    {
        bool hasWorksheet = false;
        int activeSheetIndex = 0;
        int displayedTab = 0;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (book == null)
        {
            throw new ArgumentNullException("book");
        }

        workbook = book;
        // MoveToContent skips the processing instruction and any whitespace so the cursor lands on
        // the Workbook element.
        reader.MoveToContent();
        if (reader.LocalName != WorkbookElement || reader.IsEmptyElement)
        {
            throw new ApplicationException("book. Detailed: Workbook node can not be found.");
        }

        reader.Read();
        hasWorksheet = false;
        // Clearing the shared collections lets the same reader instance load another file without
        // keeping IDs, names or formulas from the previous one.
        namedRangeReferences.Clear();
        styleIndexes.Clear();
        pendingFormulas.Clear();
        activeSheetIndex = 0;
        displayedTab = 0;
        // Two calls on the workbook's internal object run before any sheet or style is read.
        workbook.class1580_0.method_20().method_97();
        workbook.class1580_0.method_20().method_11();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // ActiveSheet and FirstVisibleSheet are read the same way as value elements in
            // ReadWorksheetOptions: into the text, parse it, Skip to the end tag.
            if (reader.LocalName == ExcelWorkbookElement)
            {
                reader.MoveToElement();
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        if (reader.LocalName == ActiveSheetElement)
                        {
                            reader.Read();
                            activeSheetIndex = XmlConvert.ToInt32(reader.Value);
                            reader.Skip();
                        }

                        if (reader.LocalName == FirstVisibleSheetElement)
                        {
                            reader.Read();
                            displayedTab = XmlConvert.ToInt32(reader.Value);
                            reader.Skip();
                        }

                        reader.Skip();
                    }
                }
            }

            // Elements are handled in document order, so a Worksheet that uses a StyleID needs the
            // Styles element earlier in the file.
            if (reader.LocalName == WorksheetElement)
            {
                ReadWorksheet(reader, book);
                hasWorksheet = true;
            }

            if (reader.LocalName == StylesElement)
            {
                ReadStyles(reader, book);
            }

            if (reader.LocalName == NamesElement)
            {
                ReadNames(reader, 0);
            }

            reader.Skip();
        }

        // Called once after all children are read and before the worksheet check below.
        workbook.class1580_0.method_20().method_13().method_8(false);
        if (!hasWorksheet)
        {
            throw new ApplicationException("book. Detailed: Worksheet node can not be found.");
        }

        // Runs only after every worksheet exists, so formulas that name other sheets can be set.
        ApplyPendingFormulas(book);
        // Defaults of 0 are stored when ExcelWorkbook is absent or lacks these elements.
        book.ActiveSheetIndex = activeSheetIndex;
        book.DisplayedTab = displayedTab;
    }

    /// <summary>
    /// Sets each deferred formula in R1C1 form, in the dictionary's enumeration order; the
    /// dictionary is not cleared here but at the start of the next ReadWorkbookContent.
    /// </summary>
    private void ApplyPendingFormulas(XlsWorkbook book)
    {
        foreach (KeyValuePair<Cell, string> item in pendingFormulas)
        {
            item.Key.SetFormulaR1C1(item.Value);
        }
    }

    /// <summary>
    /// Fills the three lookup tables once per process; their capacities 9, 7 and 10 equal the
    /// number of entries added. Keys are compared case-sensitively.
    /// </summary>
    static WorkbookXmlReader()
    {
        horizontalAlignments = new Dictionary<string, HorizontalAlignType>(9);
        verticalAlignments = new Dictionary<string, VerticalAlignType>(7);
        numberFormatAliases = new Dictionary<string, string>(10);
        // "Automatic" and "JustifyDistributed" both map to General, so nine names lead to eight
        // alignment values.
        horizontalAlignments.Add("Automatic", HorizontalAlignType.General);
        horizontalAlignments.Add(LeftAttribute, HorizontalAlignType.Left);
        horizontalAlignments.Add("Center", HorizontalAlignType.Center);
        horizontalAlignments.Add(RightAttribute, HorizontalAlignType.Right);
        horizontalAlignments.Add("Fill", HorizontalAlignType.Fill);
        horizontalAlignments.Add("Justify", HorizontalAlignType.Justify);
        horizontalAlignments.Add("CenterAcrossSelection", HorizontalAlignType.CenterAcrossSelection);
        horizontalAlignments.Add("Distributed", HorizontalAlignType.Distributed);
        horizontalAlignments.Add("JustifyDistributed", HorizontalAlignType.General);
        // For vertical alignment "Automatic" and "JustifyDistributed" both map to Bottom.
        verticalAlignments.Add("Automatic", VerticalAlignType.Bottom);
        verticalAlignments.Add(TopAttribute, VerticalAlignType.Top);
        verticalAlignments.Add(BottomAttribute, VerticalAlignType.Bottom);
        verticalAlignments.Add("Center", VerticalAlignType.Center);
        verticalAlignments.Add("Justify", VerticalAlignType.Justify);
        verticalAlignments.Add("Distributed", VerticalAlignType.Distributed);
        verticalAlignments.Add("JustifyDistributed", VerticalAlignType.Bottom);
        // Aliases take ReadNumberFormat from a named format to the exact text searched in the
        // built-in table; "Short Date" is matched before this table is consulted.
        numberFormatAliases.Add("Fixed", "0.00");
        numberFormatAliases.Add("Standard", "#,##0.00");
        numberFormatAliases.Add("Percent", "0.00%");
        numberFormatAliases.Add("Scientific", "0.00E+0");
        numberFormatAliases.Add("Short Date", "m/d/yyyy");
        numberFormatAliases.Add("Medium Date", "d\\-mmm\\-yy");
        numberFormatAliases.Add("Medium Time", "h:mm AM/PM");
        numberFormatAliases.Add("Long Time", "h:mm:ss AM/PM");
        numberFormatAliases.Add("Short Time", "h:mm");
        numberFormatAliases.Add("General Date", "m/d/yy h:mm");
    }
}
