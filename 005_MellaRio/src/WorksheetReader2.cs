/*
 * Reads workbook and worksheet XML into an XlsWorkbook, with a FormulaUtil built from the
 * workbook's application, invariant number formatting and the separators ',' and ';'.
 * WriteSheetXml walks the children of the root element, hands recognised elements to reader
 * methods and copies the rest through an XmlWriter into an output stream; after some elements the
 * writer is passed by reference to SwitchToStreamWriter along with a second stream. The active
 * sheet index and displayed tab gathered during that walk are stored on the workbook once the loop
 * ends. ParseWorksheetData later parses every sheet's data while reporting progress, and
 * DetachWorksheets unhooks each worksheet from its data holder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class WorksheetReader2
{
    #region Constants
    internal const byte WhiteColor = 255;
    private const byte ByteMaskValue = 255;
    private const double ChartColorTint = 170.0;
    /// <summary>
    /// Progress steps counted before sheet parsing begins; with 3 sheets the total is 7 and
    /// ParseWorksheetData reports 4, then 5, 6 and 7.
    /// </summary>
    public const int LastSheetOffset = 4;
    /// <summary>
    /// OOXML writes control characters in text as _xHHHH_ escapes; these are the forms for CR, LF,
    /// NUL, backspace and tab.
    /// </summary>
    private const string CarriageReturnEscape = "_x000d_";
    private const string LineFeedEscape = "_x000a_";
    private const string NullEscape = "_x0000_";
    private const string BackspaceEscape = "_x0008_";
    private const string TabEscape = "_x0009_";
    #endregion
    #region Fields
    private XlsWorkbook xlsWorkbook;
    private FormulaUtil formulaUtil;
    private List<System.Drawing.Color> ThemeColors;
    private Dictionary<string, System.Drawing.Color> defColors;
    private Dictionary<string, XlsFont> dxfFonts;
    private Dictionary<string, XlsFont> cellFonts;
    private bool isFonsReaded;
    private XlsWorksheet Worksheet;
    private List<ConditionalFormatEntry> conditionalFormatEntries;
    private static Dictionary<string, object> ValueRegistry;
    /// <summary>
    /// Shape parsers keyed by the integers registered in the constructor.
    /// </summary>
    private Dictionary<int, ShapeParser> m_hidecParsers = new Dictionary<int, ShapeParser>();
    private int? m_codeNamesBookIndex = null;
    #endregion
    #region Properties
    internal FormulaUtil Formulas
    {
        get { return formulaUtil; }
    }

    internal XlsWorksheet ActiveWorksheet
    {
        get { return Worksheet; }
    }
    #endregion
    #region Constructors
    /// <summary>
    /// Throws on a null workbook before anything else, so every other member can rely on
    /// xlsWorkbook and formulaUtil being set.
    /// </summary>
    public WorksheetReader2(XlsWorkbook book)
    {
        if (book == null)
            throw new ArgumentNullException("book");

        xlsWorkbook = book;
        formulaUtil = new FormulaUtil(xlsWorkbook.AppImplementation,
             xlsWorkbook, System.Globalization.NumberFormatInfo.InvariantInfo, ',', ';');

        // Dictionary.Add throws ArgumentException on a repeated key, so each key may be registered
        // only once.
        m_hidecParsers.Add(202, new CommentShapeParser());
        m_hidecParsers.Add(201, new DispatchingShapeParser());
        m_hidecParsers.Add(75, new PictureShapeParser());
    }
    #endregion
    #region Methods
    public System.Drawing.Color GetNamedColor(string strIndex)
    {
        return ResolveColor(strIndex, defColors);
    }
    /// <summary>
    /// Null or empty keys throw; a key missing from the dictionary returns the default Color that
    /// TryGetValue leaves in result.
    /// </summary>
    public static System.Drawing.Color ResolveColor(string strIndex, Dictionary<string, System.Drawing.Color> colors)
    {
        if (strIndex == null || strIndex.Length == 0) throw new System.ArgumentOutOfRangeException("index");
        System.Drawing.Color result;
        if (!colors.TryGetValue(strIndex, out result))
        {
            if (strIndex == "")
                result = ResolveColor("", colors);
            else if (strIndex == "")
                result = ResolveColor("", colors);
        }
        return result;
    }
    /// <summary>
    /// Expects the reader at or before the root element, checks its name and namespace, then copies
    /// the attributes of each child element into keys or attributes by element name; any other
    /// child element throws NotImplementedException.
    /// </summary>
    public void ParseSheetProperties(XmlReader reader, IDictionary<string, string> keys, IDictionary<string, string> attributes)
    {
        if (reader == null) throw new ArgumentNullException("reader");
        if (keys == null) throw new ArgumentNullException("keys");
        if (attributes == null) throw new ArgumentNullException("");

        // Skips declarations, comments and whitespace before the root; reaching EOF first throws
        // XmlException.
        while (reader.NodeType != XmlNodeType.Element && !reader.EOF)
            reader.Read();

        if (reader.EOF)
            throw new XmlException("");
        if (reader.LocalName != "" || reader.NamespaceURI != "")
            throw new XmlException("");

        // Moves onto the first child; the loop stops at the root's end tag without consuming it.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string keyName = reader.LocalName;
            if (keyName == "")
            {
                ReadAttributes(reader, keys, "", "");
                // Skip moves past the whole child so the loop sees the next sibling; without it
                // the same element would be read again forever.
                reader.Skip();
            }
            else if (keyName == "")
            {
                ReadAttributes(reader, attributes, "", "");
                reader.Skip();
            }
            else
            {
                throw new NotImplementedException(reader.LocalName);
            }
        }
    }

    /// <summary>
    /// The XML output starts on streamData, and SwitchToStreamWriter is also given emptyStreamData;
    /// sheetRelations is replaced only if the matching element is found.
    /// </summary>
    public void WriteSheetXml(XmlReader xmlReader, RelationsCollection relations,
    ChartContext chartContext, string collectionNode, Stream streamData, Stream emptyStreamData, ref List<Dictionary<string, string>> sheetRelations, Stream emptyStreamVml)
    {
        if (xmlReader == null) throw new ArgumentNullException("");
        if (streamData == null) throw new ArgumentNullException("");
        if (emptyStreamData == null) throw new ArgumentNullException("");

        bool isSwitched;
        StreamWriter textWriter;
        XmlWriter xmlWriter;
        int start, end;

        while (xmlReader.NodeType != XmlNodeType.Element)
            xmlReader.Read();

        if (xmlReader.LocalName != "")
            throw new XmlException("" + xmlReader.LocalName);

        isSwitched = false;
        // The output root element is opened here and closed after the loop, so copied nodes end up
        // nested inside it.
        textWriter = new StreamWriter(streamData);
        xmlWriter = UtilityMethods.CreateXmlWriter(textWriter);
        xmlWriter.WriteStartElement("", "");
        xmlReader.Read();
        start = 0;
        end = 0;

        while (xmlReader.NodeType != XmlNodeType.EndElement)
        {
            if (xmlReader.NodeType != XmlNodeType.Element)
            {
                xmlReader.Read();
                continue;
            }

            string tagName = xmlReader.LocalName;
            if (tagName == "")
            {
                ReadDefinedNames(xmlReader);
                // Passed by ref so the call can replace both writers and set the flag; copied
                // elements after this go to whatever writer it leaves in place.
                SwitchToStreamWriter(ref isSwitched, ref xmlWriter, ref textWriter, emptyStreamData);
            }
            else if (tagName == "")
            {
                ReadWorkbookPart(xmlReader, relations, chartContext, collectionNode);
                SwitchToStreamWriter(ref isSwitched, ref xmlWriter, ref textWriter, emptyStreamData);
            }
            else if (tagName == "")
            {
                // start and end come back from this element; if it never appears, both stay 0 and
                // the workbook gets sheet 0 as active and displayed.
                sheetRelations = ReadRowDictionaries(xmlReader, out start, out end);
                SwitchToStreamWriter(ref isSwitched, ref xmlWriter, ref textWriter, emptyStreamData);
            }
            else if (tagName == "")
            {
                ReadCalculationProperties(xmlReader);
            }
            else if (tagName == "")
            {
                ReadWorkbookElement(xmlReader);
            }
            else if (tagName == "")
            {
                ReadProtection(xmlReader);
            }
            else if (tagName == "")
            {
                ReadFileVersion(xmlReader, xlsWorkbook.DataHolder.GetFileVersion());
            }
            else if (tagName == "")
            {
                // WriteNode with false copies the element without default attributes and moves the
                // reader past it, which keeps the loop advancing.
                XmlWriter vmlWriter = UtilityMethods.CreateXmlWriter(emptyStreamVml, Encoding.UTF8);
                vmlWriter.WriteNode(xmlReader, false);
            }
            else if (tagName == "")
            {
                ReadWorkbookProperties(xmlReader);
            }
            else if (tagName == "")
            {
                ReadOleSize(xmlReader);
            }
            else if (tagName == "")
            {
                ReadSheetNode(xmlReader);
            }
            else
            {
                // Unknown elements are copied verbatim; WriteNode also advances the reader, so the
                // loop cannot stall on them.
                xmlWriter.WriteNode(xmlReader, false);
            }
        }

        xlsWorkbook.ActiveSheetIndex = start;
        xlsWorkbook.DisplayedTab = end;
        // Closes the root opened before the loop and flushes the XmlWriter.
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
    }

    /// <summary>
    /// When the attribute is present, its text is used as a key into the application's ranges and
    /// the result is cast to CellRange before it is stored as the workbook's OLE size.
    /// </summary>
    public void ReadOleSize(XmlReader reader)
    {
        if (reader == null) throw new ArgumentNullException("reader");
        if (reader.LocalName != "")
            throw new XmlException("");

        if (reader.MoveToAttribute(""))
        {
            CellRange oleSize = (CellRange)xlsWorkbook.AppImplementation.GetRanges()[reader.Value];
            xlsWorkbook.OleSize = oleSize;
        }
    }

    /// <summary>
    /// Each collection entry is cast to XlsWorksheet, so an entry of any other type throws
    /// InvalidCastException.
    /// </summary>
    public void DetachWorksheets()
    {
        WorksheetsCollection worksheets = xlsWorkbook.Worksheets as WorksheetsCollection;
        foreach (IWorksheet item in worksheets)
        {
            XlsWorksheet sheet = (XlsWorksheet)item;
            sheet.DataHolder.Detach(sheet);
        }
    }

    /// <summary>
    /// Parses sheets in collection order; each sheet is marked unsaved after parsing and reports
    /// its position plus LastSheetOffset plus one, so the last report equals the total.
    /// </summary>
    public void ParseWorksheetData(Dictionary<int, int> indexes)
    {
        ITabSheets sheets = xlsWorkbook.Objects;
        UnitConverter application = xlsWorkbook.AppImplementation;
        int total = sheets.Count + LastSheetOffset;
        application.ReportProgress(LastSheetOffset, total);

        for (int i = 0, count = sheets.Count; i < count; i++)
        {
            XlsWorksheetBase sheet = (XlsWorksheetBase)sheets[i];
            sheet.ParseData(indexes);
            sheet.IsSaved = false;
            application.ReportProgress(i + LastSheetOffset + 1, total);
        }
    }

    /// <summary>
    /// For a non-empty element, each matching child goes to ReadDataHolderEntry, which must advance
    /// the reader or the loop repeats; other children are skipped.
    /// </summary>
    private void ReadSheetNode(XmlReader reader)
    {
        if (reader.LocalName != "")
            throw new XmlException();

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "")
                    ReadDataHolderEntry(reader);
                else
                    reader.Skip();
            }
        }

        // Consumes the end tag, or the empty element itself, so the caller's loop moves to the
        // next sibling.
        reader.Read();
    }
    #endregion
}
