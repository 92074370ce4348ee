/*
 * Serializes a ChartModel to XML through an XmlTextWriter: one root element holds one child per
 * worksheet, followed by one child per entry in the model's Fonts list. Each worksheet child
 * carries page-setup attributes (page size, fit or zoom, orientation, margins, first page number,
 * centering, print options) plus two pattern elements built from margin differences. Each font
 * child wraps the entry in a SeriesView and writes its font attributes. WriteRoot must be the
 * entry point, because it stores the writer that every other method uses. Attribute names and many
 * fixed values come from RecordTableEnumerator.GetText, and each method passes its own second
 * argument.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class SpreadsheetXmlWriter2
{
    #region Fields

    /// <summary>
    /// Stays null until WriteRoot assigns it, so calling any private writer method before WriteRoot
    /// would dereference null.
    /// </summary>
    XmlTextWriter xlsWriter = null;
    /// <summary>
    /// Source model for the output: its Workbook supplies the worksheets and its Fonts list
    /// supplies the font entries.
    /// </summary>
    ChartModel serie;

    #endregion

    #region Constructors

    /// <summary>
    /// Only stores the model; nothing is read or written until WriteRoot is called.
    /// </summary>
    public SpreadsheetXmlWriter2(ChartModel serie)
    {
        this.serie = serie;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Writes worksheets first and fonts second, all inside the one start/end pair opened and
    /// closed here, so the caller's writer is left at the same nesting depth it started at.
    /// </summary>
    internal void WriteRoot(XmlTextWriter writer)
    {
        string tag = "trendline".ToString();
        xlsWriter = writer;
        writer.WriteStartElement(tag);
        // GetWorksheets() is called again on each pass, for both the Count test and the item, so
        // the count is re-read every iteration.
        for (int i = 0; i < this.serie.Workbook.GetWorksheets().Count; i++)
        {
            WorkbookContext trendline = this.serie.Workbook.GetWorksheets().GetItem(i);
            this.WriteTrendline(trendline);
        }

        if (this.serie.Fonts.Count > 0)
        {
            for (int i = 0; i < this.serie.Fonts.Count; i++)
            {
                // Every Fonts entry must be a CellData3; the explicit cast throws
                // InvalidCastException for any other type.
                CellData3 font = (CellData3)this.serie.Fonts[i];
                // Passes a one-based position, so the first font entry is written as 1, not 0.
                WriteSerie(i + 1, font);
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Emits one worksheet element: an identifying attribute, then the formatting element, then the
    /// header-pattern and footer-pattern elements in that fixed order.
    /// </summary>
    private void WriteTrendline(WorkbookContext trendLine)
    {
        string elementName = "trendline".ToString();
        CellFormat11 format = trendLine.GetPageSetup();
        xlsWriter.WriteStartElement(elementName);
        // The four-argument overload takes prefix, local name, namespace (null here) and value;
        // the value is a text followed by the one-based sheet index, so GetIndex() 0 gives that
        // text plus "1".
        xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 15), RecordTableEnumerator.GetText("", 15), null, string.Concat(RecordTableEnumerator.GetText("", 15), trendLine.GetIndex() + 1));

        this.WriteFormatting(format);
        this.WritePatternSeting(format);
        this.WriteOtherConfig(format);

        xlsWriter.WriteEndElement();
    }

    #region Formatting text

    /// <summary>
    /// Writes every page-setup attribute of one sheet onto a single element; several attributes are
    /// conditional, so the attribute set differs from sheet to sheet.
    /// </summary>
    private void WriteFormatting(CellFormat11 format)
    {
        double width, height;
        xlsWriter.WriteStartElement(RecordTableEnumerator.GetText("", 4));

        if (format.GetPaperSize() != 0)
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, RecordTableEnumerator.GetText("", 4));
        else
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, RecordTableEnumerator.GetText("", 4));

        // Width and height come back through out parameters and are rounded to four decimals
        // before formatting, e.g. 8.26771 becomes 8.2677, then a suffix text is appended.
        NameValidator2.GetPageSize(format, out width, out height);
        xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, NumberFormatter.Double2String(Math.Round(width, 4)) + RecordTableEnumerator.GetText("", 4));
        xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, NumberFormatter.Double2String(Math.Round(height, 4)) + RecordTableEnumerator.GetText("", 4));

        // Exactly one scaling form is written: the fit-to-pages wide and tall pair when zoom is
        // off, or the zoom value with a suffix when it is on.
        if (!format.IsZoomed())
        {
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, NumberFormatter.FormatValue(format.GetFitToPagesWide()));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, NumberFormatter.FormatValue(format.GetFitToPagesTall()));
        }
        else
        {
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, NumberFormatter.FormatValue(format.GetZoom()) + RecordTableEnumerator.GetText("", 4));
        }

        // Only Portrait and Landscape produce an attribute; any other orientation value writes
        // nothing.
        if (format.GetOrientation() == SheetState.Portrait)
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, RecordTableEnumerator.GetText("", 4));
        else if (format.GetOrientation() == SheetState.Landscape)
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, RecordTableEnumerator.GetText("", 4));

        // Left, right, footer and header margins are rounded to four places here; top and bottom
        // margins are not written here and are used only inside WritePattern.
        xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, NumberFormatter.Double2String(Math.Round(format.GetLeftMargin(), 4)) + RecordTableEnumerator.GetText("", 4));
        xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, NumberFormatter.Double2String(Math.Round(format.GetRightMargin(), 4)) + RecordTableEnumerator.GetText("", 4));
        xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, NumberFormatter.Double2String(Math.Round(format.GetFooterMargin(), 4)) + RecordTableEnumerator.GetText("", 4));
        xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, NumberFormatter.Double2String(Math.Round(format.GetHeaderMargin(), 4)) + RecordTableEnumerator.GetText("", 4));

        // An explicit first page number is written only when auto-numbering is off; otherwise a
        // fixed text is written.
        if (!format.IsAutoFirstPageNumber())
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, NumberFormatter.FormatValue(format.GetFirstPageNumber()));
        else
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, RecordTableEnumerator.GetText("", 4));

        // The centering flags map to at most one attribute: both set, horizontal only, or vertical
        // only; with neither set no attribute is written.
        if (format.IsCenterHorizontally())
        {
            if (format.IsCenterVertically())
                xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, RecordTableEnumerator.GetText("", 4));
            else
                xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, RecordTableEnumerator.GetText("", 4));
        }
        else if (format.IsCenterVertically())
        {
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, RecordTableEnumerator.GetText("", 4));
        }

        // Starts from a seed text and appends one piece per enabled print flag; the attribute is
        // always written, so with no flag set it holds only the seed.
        StringBuilder printOptions = new StringBuilder(RecordTableEnumerator.GetText("", 4));
        if (format.IsPrintGridlines())
            printOptions.Append(RecordTableEnumerator.GetText("", 4));
        if (format.IsPrintHeadings())
            printOptions.Append(RecordTableEnumerator.GetText("", 4));
        if (format.IsPrintComments())
            printOptions.Append(RecordTableEnumerator.GetText("", 4));
        // Any print type other than NotPrinted appends its piece; the exact type is not recorded.
        if (format.GetPrintType() != CellFormatType2.NotPrinted)
            printOptions.Append(RecordTableEnumerator.GetText("", 4));

        xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 4), RecordTableEnumerator.GetText("", 4), null, printOptions.ToString());
        xlsWriter.WriteEndElement();
    }

    /// <summary>
    /// Passes true so WritePattern takes the bottom-margin branch.
    /// </summary>
    private void WritePatternSeting(CellFormat11 format)
    {
        string elementName = "patternSettings".ToString();
        xlsWriter.WriteStartElement(elementName);
        this.WritePattern(format, true);
        xlsWriter.WriteEndElement();
    }

    /// <summary>
    /// Passes false so WritePattern takes the top-margin branch.
    /// </summary>
    private void WriteOtherConfig(CellFormat11 format)
    {
        string elementName = "otherConfiguration".ToString();
        xlsWriter.WriteStartElement(elementName);
        this.WritePattern(format, false);
        xlsWriter.WriteEndElement();
    }

    /// <summary>
    /// Both branches write four attributes: a computed distance first, then three fixed texts.
    /// </summary>
    private void WritePattern(CellFormat11 format, bool isFooter)
    {
        string elementName = "pattern".ToString();
        xlsWriter.WriteStartElement(elementName);
        if (isFooter)
        {
            // The distance is bottom margin minus footer margin, rounded to four places, e.g. 1.0
            // and 0.3 give 0.7, followed by a suffix text.
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 7), RecordTableEnumerator.GetText("", 7), null, NumberFormatter.Double2String(Math.Round(format.GetBottomMargin() - format.GetFooterMargin(), 4)) + RecordTableEnumerator.GetText("", 7));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 7), RecordTableEnumerator.GetText("", 7), null, RecordTableEnumerator.GetText("", 7));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 7), RecordTableEnumerator.GetText("", 7), null, RecordTableEnumerator.GetText("", 7));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 7), RecordTableEnumerator.GetText("", 7), null, RecordTableEnumerator.GetText("", 7));
        }
        else
        {
            // The distance is top margin minus header margin, e.g. 0.75 and 0.3 give 0.45.
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 7), RecordTableEnumerator.GetText("", 7), null, NumberFormatter.Double2String(Math.Round(format.GetTopMargin() - format.GetHeaderMargin(), 4)) + RecordTableEnumerator.GetText("", 7));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 7), RecordTableEnumerator.GetText("", 7), null, RecordTableEnumerator.GetText("", 7));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 7), RecordTableEnumerator.GetText("", 7), null, RecordTableEnumerator.GetText("", 7));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 7), RecordTableEnumerator.GetText("", 7), null, RecordTableEnumerator.GetText("", 7));
        }
        xlsWriter.WriteEndElement();
    }

    #endregion

    /// <summary>
    /// openSerieValue is the one-based position from WriteRoot and becomes part of the first
    /// attribute's value, e.g. 2 gives that text followed by "2".
    /// </summary>
    private void WriteSerie(int openSerieValue, CellData3 oSerie)
    {
        string tag = "trendline".ToString();
        xlsWriter.WriteStartElement(tag);
        xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 5), RecordTableEnumerator.GetText("", 5), null, string.Concat(RecordTableEnumerator.GetText("", 5), openSerieValue));
        xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 5), RecordTableEnumerator.GetText("", 5), null, RecordTableEnumerator.GetText("", 5));

        // The raw CellData3 is wrapped in a new SeriesView, and all font reads go through that
        // wrapper.
        WriteFontSetting(new SeriesView(oSerie));

        xlsWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the font setting.
    /// </summary>
    private void WriteFontSetting(SeriesView font)
    {
        // The underline kind is read once here and checked near the end, after the other
        // attributes.
        FillType2 underline = font.GetUnderline();
        string elementName = "fontSettings".ToString();
        xlsWriter.WriteStartElement(elementName);

        // A null or empty font name skips both name attributes, so the element carries no name at
        // all.
        if (!NumberFormatter.IsNullOrEmpty(font.GetFontName()))
        {
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, font.GetFontName());
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, font.GetFontName());
        }

        // Bold and italic each emit three attributes when set; nothing is written when they are
        // off.
        if (font.IsBold())
        {
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));
        }

        if (font.IsItalic())
        {
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));
        }

        if (font.IsStrikethrough())
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));

        // A size of exactly zero is treated as unset and omitted.
        if (font.GetSize() != 0d)
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, NumberFormatter.FormatSize(font.GetSize()) + RecordTableEnumerator.GetText("", 12));

        Color color = font.GetForeColor();
        // An empty Color is omitted; a set color is read a second time from the view and formatted
        // by NumberFormatter.FormatValue.
        if (!color.IsEmpty)
        {
            string colorValue = NumberFormatter.FormatValue(font.GetForeColor());
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, colorValue);
        }

        // Double and double-accounting share one pair of attributes, and single and
        // single-accounting share another; any other underline kind writes no underline
        // attributes.
        if (underline == FillType2.Double || underline == FillType2.DoubleAccounting)
        {
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));
        }
        else if (underline == FillType2.Single || underline == FillType2.SingleAccounting)
        {
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));
        }

        // Subscript and superscript are tested independently, so if both report true, both
        // attributes are written.
        if (font.IsSubscript())
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));

        if (font.IsSuperscript())
            xlsWriter.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12), null, RecordTableEnumerator.GetText("", 12));

        xlsWriter.WriteEndElement();
    }

    #endregion
}
