/*
 * Reads spreadsheet package XML parts through a forward-only XmlReader and applies what it finds
 * to the XlsWorkbook given to the constructor. The workbook reader sends each recognised child
 * element to a dedicated reader and copies every other element verbatim into a header writer, and
 * later a trailer writer, so that markup it does not model can be written back out. Chartsheet
 * parts yield drawing and control relationships, pivot cache entries are added to the workbook's
 * data holder, and file version attributes fill a FileVersion object. After reading,
 * ParseSheetData parses every tab sheet's data while reporting progress, and FlushWorksheets hands
 * each worksheet to its data holder.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Text;

using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Collections;

internal partial class WorksheetXmlParser
{
    internal const byte MaxColorValue = 255;
    private const byte MaxAlphaValue = 255;
    private const double HueDegreeLimit = 170d;
    /// <summary>
    /// Number of progress steps counted before sheet parsing starts; ParseSheetData reports this
    /// value first and adds it to every later step.
    /// </summary>
    public const int ProgressStepOffset = 4;
    /// <summary>
    /// These are the _xHHHH_ escaped forms of control characters as they appear in stored text,
    /// with the character's hex code between the underscores.
    /// </summary>
    private const string CarriageReturnToken = "_x000d_";
    private const string LineFeedToken = "_x000a_";
    private const string NullCharToken = "_x0000_";
    private const string BackspaceToken = "_x0008_";
    private const string TabToken = "_x0009_";

    #region Constructor

    /// <summary>
    /// Throws when workbook is null, builds one FormulaUtil bound to the workbook with invariant
    /// number formatting, and registers three shape parsers keyed by integer codes.
    /// </summary>
    public WorksheetXmlParser(XlsWorkbook workbook)
    {
        if (workbook == null)
            throw new ArgumentNullException("workbook");

        m_book = workbook;
        m_formulaUtil = new FormulaUtil(m_book.AppImplementation, m_book, NumberFormatInfo.InvariantInfo, ',', ';');

        // Dictionary.Add throws on a repeated key, so each code can be registered only once per
        // parser instance.
        m_dictShapeParsers.Add(202, new ShapeParserTypeA());
        m_dictShapeParsers.Add(201, new ShapeParserTypeB());
        m_dictShapeParsers.Add(75, new ShapeParserTypeC());
    }

    #endregion

    /// <summary>
    /// Resolves the code against this parser's own colour table, m_dictColors.
    /// </summary>
    public Color LookupColor(string paletteColorCode)
    {
        return ResolveColor(paletteColorCode, m_dictColors);
    }

    public static Color ResolveColor(string paletteColorCode, Dictionary<string, Color> colors)
    {
        // A null or empty code is rejected before any lookup.
        if (paletteColorCode == null || paletteColorCode.Length == 0)
            throw new ArgumentOutOfRangeException("paletteColorCode");

        Color value;
        // On a miss, TryGetValue leaves value at default(Color), which is Color.Empty.
        if (colors.TryGetValue(paletteColorCode, out value))
            return value;

        if (paletteColorCode == "")
            return ResolveColor("", colors);

        if (paletteColorCode == "")
            return ResolveColor("", colors);

        return value;
    }

    /// <summary>
    /// Formula utils.
    /// </summary>
    internal FormulaUtil GetFormulaUtil()
    {
        return m_formulaUtil;
    }

    /// <summary>
    /// Work sheet.
    /// </summary>
    internal XlsWorksheet GetActiveSheet()
    {
        return m_sheet;
    }

    /// <summary>
    /// Despite its name, this reads a chartsheet root element and passes the attributes of its
    /// drawing and control children to ReadAttributes.
    /// </summary>
    public void ReadDocumentProperties(XmlReader reader, IDictionary<string, string> relationships, IDictionary<string, string> refRels)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (relationships == null)
            throw new ArgumentNullException("relationships");
        if (refRels == null)
            throw new ArgumentNullException("refRels");

        // Advances past the XML declaration, whitespace and comments to the first element, and
        // stops at end of input so the EOF check can fail cleanly.
        while (reader.NodeType != XmlNodeType.Element && !reader.EOF)
        {
            reader.Read();
        }

        if (reader.EOF)
            throw new XmlException("");

        if (reader.LocalName != "chartsheet" || reader.NamespaceURI != "")
            throw new XmlException("");

        // Moves inside the root; the loop then ends at the root's closing tag.
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == "drawing")
            {
                // Drawing attributes are resolved against relationships, while control attributes
                // use refRels.
                this.ReadAttributes(reader, relationships, "", "");
            }
            else if (localName == "control")
            {
                this.ReadAttributes(reader, refRels, "", "");
            }
            else
            {
                // Any child other than drawing or control stops parsing with
                // NotImplementedException.
                throw new NotImplementedException(reader.LocalName);
            }

            // Skip moves past the whole child element, including its content, so the loop always
            // makes progress.
            reader.Skip();
        }
    }

    /// <summary>
    /// Walks the workbook root's children in order. Recognised elements go to their own readers,
    /// and all others are copied into the current XmlWriter. Book view indexes end up on m_book
    /// once the loop finishes.
    /// </summary>
    public void ReadWorkbook(XmlReader reader, RelationsCollection relations, ChartDataCache chartCache, string parentPath, Stream headerStream, Stream trailerStream, ref List<Dictionary<string, string>> bookViews, Stream extensionStream)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (headerStream == null)
            throw new ArgumentNullException("headerStream");
        if (trailerStream == null)
            throw new ArgumentNullException("trailerStream");

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != "")
            throw new XmlException("" + reader.LocalName);

        bool writerRestarted = false;
        // The header writer wraps headerStream. RestartWriter receives the trailer stream and the
        // restart flag by reference, so the writer used for later unhandled elements can change.
        StreamWriter streamWriter = new StreamWriter(headerStream);
        XmlWriter writer = UtilityMethods.CreateXmlWriter(streamWriter);
        writer.WriteStartElement("", "");
        reader.Read();
        // Both values stay 0 unless the book views reader sets them, and they are assigned to the
        // workbook in either case.
        int activeSheet = 0;
        int displayedTab = 0;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            bool handled = false;
            string localName = reader.LocalName;
            if (localName != null)
            {
                // The element-to-index table is stored in the shared static
                // LookupTables.WorkbookElements. It is built on first use and then reused by every
                // parser instance.
                if (LookupTables.WorkbookElements == null)
                {
                    Dictionary<string, int> elements = new Dictionary<string, int>(10);
                    elements.Add("", 0);
                    elements.Add("", 1);
                    elements.Add("", 2);
                    elements.Add("", 3);
                    elements.Add("", 4);
                    elements.Add("", 5);
                    elements.Add("", 6);
                    elements.Add("", 7);
                    elements.Add("", 8);
                    elements.Add("", 9);
                    LookupTables.WorkbookElements = elements;
                }

                int index;
                if (LookupTables.WorkbookElements.TryGetValue(localName, out index))
                {
                    handled = true;
                    switch (index)
                    {
                        case 0:
                            ReadDefinedNames(reader);
                            this.RestartWriter(ref writerRestarted, ref writer, ref streamWriter, trailerStream);
                            break;
                        case 1:
                            this.ReadWorkbook(reader, relations, chartCache, parentPath);
                            this.RestartWriter(ref writerRestarted, ref writer, ref streamWriter, trailerStream);
                            break;
                        case 2:
                            // Replaces the caller's bookViews list and fills the active sheet and
                            // displayed tab indexes.
                            bookViews = this.ReadBookViews(reader, out activeSheet, out displayedTab);
                            this.RestartWriter(ref writerRestarted, ref writer, ref streamWriter, trailerStream);
                            break;
                        case 3:
                            ReadWorkbookProperties(reader);
                            break;
                        case 4:
                            ReadSheetElement(reader);
                            break;
                        case 5:
                            ReadCalculationSettings(reader);
                            break;
                        case 6:
                            this.ParseFileVersion(reader, m_book.DataHolder.GetFileVersion());
                            break;
                        case 7:
                            // Extension markup is copied unchanged into extensionStream as UTF-8,
                            // separately from the header and trailer output.
                            XmlWriter extensionWriter = UtilityMethods.CreateXmlWriter(extensionStream, Encoding.UTF8);
                            extensionWriter.WriteNode(reader, false);
                            break;
                        case 8:
                            ReadWorkbookProtection(reader);
                            break;
                        case 9:
                            ReadPivotCaches(reader);
                            break;
                        default:
                            handled = false;
                            break;
                    }
                }
            }

            if (!handled)
            {
                // WriteNode copies the current element with all its content and leaves the reader
                // after it, which advances the loop.
                writer.WriteNode(reader, false);
            }
        }

        m_book.ActiveSheetIndex = activeSheet;
        m_book.DisplayedTab = displayedTab;
        // Closes the wrapper element opened before the loop and flushes, so the buffered output
        // reaches the stream.
        writer.WriteEndElement();
        writer.Flush();
    }

    public void FlushWorksheets()
    {
        // Each worksheet's own data holder flushes it, one sheet at a time in collection order.
        WorksheetsCollection worksheets = m_book.Worksheets as WorksheetsCollection;
        foreach (IWorksheet worksheet in worksheets)
        {
            XlsWorksheet sheet = (XlsWorksheet)worksheet;
            sheet.DataHolder.FlushWorksheet(sheet);
        }
    }

    /// <summary>
    /// Parses every tab sheet's data and marks each one unsaved. Progress is reported on a scale of
    /// sheet count plus ProgressStepOffset; with 3 sheets the total is 7, and the reported steps
    /// are 4 before the loop, then 5, 6 and 7.
    /// </summary>
    public void ParseSheetData(Dictionary<int, int> dictUpdatedIndexes)
    {
        ITabSheets sheets = m_book.Objects;
        UnitConverter application = m_book.AppImplementation;
        int total = sheets.Count + ProgressStepOffset;
        application.ReportProgress(ProgressStepOffset, total);

        int count = sheets.Count;
        for (int i = 0; i < count; i++)
        {
            XlsWorksheetBase sheet = (XlsWorksheetBase)sheets[i];
            sheet.ParseData(dictUpdatedIndexes);
            // Marks the sheet unsaved after its data has been parsed.
            sheet.IsSaved = false;
            application.ReportProgress(i + ProgressStepOffset + 1, total);

            if (this.GetActiveSheet().Workbook.Version < ExcelVersion.Version2007 && sheet.LastRow > 200)
            {
                ((Worksheet)sheet).DeleteRow(200, sheet.LastRow - 200);
                this.GetActiveSheet().AppImplementation.Logger.Warn(string.Format(((Worksheet)sheet).ParentWorkbook.RowLimitMessageFormat, ""));
            }
        }
    }

    private void ReadPivotCaches(XmlReader reader)
    {
        if (reader.LocalName != "")
            throw new XmlException();

        // An empty element has no children or end tag, so a single Read moves past it.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Non-element nodes such as whitespace are skipped so that only child elements
                // reach the name check.
                reader.Skip();
                continue;
            }

            if (reader.LocalName == "")
            {
                ReadPivotCache(reader);
            }
            else
            {
                reader.Skip();
            }
        }

        // Consumes the closing tag so the caller's reader is positioned after this element.
        reader.Read();
    }

    private void ReadPivotCache(XmlReader reader)
    {
        if (reader.LocalName != "")
            throw new XmlException();

        // Either value stays null when its attribute is missing, and the pair is still added to
        // the data holder.
        string cacheId = null;
        string relationId = null;

        if (reader.MoveToAttribute(""))
            cacheId = reader.Value;

        if (reader.MoveToAttribute("", ""))
            relationId = reader.Value;

        m_book.DataHolder.AddPivotCache(cacheId, relationId);
        // Returns from the attribute to its element so that Skip moves past the whole element.
        reader.MoveToElement();
        reader.Skip();
    }

    // Parse file version
    private void ParseFileVersion(XmlReader reader, FileVersion version)
    {
        if (reader.LocalName != "fileVersion")
            throw new XmlException();

        // Each attribute is read independently; an absent one sets its property to null and
        // overwrites any earlier value.
        version.ApplicationName = reader.MoveToAttribute("appName") ? reader.Value : null;
        version.BuildVersion = reader.MoveToAttribute("buildVersion") ? reader.Value : null;
        version.LowestEdited = reader.MoveToAttribute("lowestEdited") ? reader.Value : null;
        version.LastEdited = reader.MoveToAttribute("lastEdited") ? reader.Value : null;
        version.CodeName = reader.MoveToAttribute("codeName") ? reader.Value : null;

        // Returns to the element after the attribute reads; Skip then moves the reader past
        // fileVersion.
        reader.MoveToElement();
        reader.Skip();
    }

    #region Fields

    XlsWorkbook m_book;
    private FormulaUtil m_formulaUtil;
    private List<Color> m_listTheme;
    private Dictionary<string, Color> m_dictColors;
    private Dictionary<string, XlsFont> m_dictFonts;
    private Dictionary<string, XlsFont> m_dictDxfFonts;
    private bool m_bIsPicturePlaced;
    /// <summary>
    /// Returned by GetActiveSheet and used by ParseSheetData to reach the workbook version and the
    /// logger.
    /// </summary>
    private XlsWorksheet m_sheet;
    private List<ConditionalFormatRule> m_listConditionalFormats;
    /// <summary>
    /// Created with the field so the constructor can register parsers into it straight away.
    /// </summary>
    private Dictionary<int, ShapeParser> m_dictShapeParsers = new Dictionary<int, ShapeParser>();
    /// <summary>
    /// Null until a slicer index has been assigned.
    /// </summary>
    private int? m_iSlicerIndex = null;
    #endregion
}
