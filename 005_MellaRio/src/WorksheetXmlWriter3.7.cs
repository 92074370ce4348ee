/*
 * Serializes a workbook as XML through an XmlWriter. WriteTo emits two raw leading strings, then
 * WriteWorkbook opens the root element, adds attributes, and writes styles, book views, names and
 * worksheets in that order before closing it. The helper writers check their arguments before
 * writing anything, and most of them emit an optional child only when a value differs from its
 * default, so default settings add no markup. Every element and namespace name is the result of
 * RecordTableEnumerator.b with that method's own key. WriteWorkbook clears the shared
 * ExtendedFormatIndexes on entry and on exit, and two reusable StringBuilder fields are handed out
 * emptied.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter3
    : BaseRecordWriter
{
    #region Helpers

    /// <summary>
    /// Writes one outer element holding one child per list entry, with the children in list order.
    /// </summary>
    void WriteMergeCells(XmlWriter writer, List<SelectionInfo> pageBreaks)
    {
        const int key = 4;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (pageBreaks == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        // The list may hold at most four entries. The count check, like the null checks, throws
        // before any output is written, so a rejected call leaves the writer untouched.
        int count = pageBreaks.Count;
        if (count > 4)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", key));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
        for (int i = 0; i < count; i++)
        {
            SelectionInfo pageBreak = pageBreaks[i];
            writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
            // The azww value is always written for each entry.
            WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), pageBreak.azww().ToString());
            // The azxa and azwy values are optional: a zero is treated as absent and produces no
            // element.
            if (pageBreak.azxa() != 0)
            {
                WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), pageBreak.azxa().ToString());
            }
            if (pageBreak.azwy() != 0)
            {
                WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), pageBreak.azwy().ToString());
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    void WritePageSetup(XmlWriter writer, IPageSetup pageSetup)
    {
        const int key = 12;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (pageSetup == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        // This is the enum's underlying integer, and it is written only when the paper size is not
        // PaperLetter.
        int paperSizeIndex = (int)pageSetup.PaperSize;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
        // Each value is compared with its default (1 copy, Letter paper, 1 page wide or tall, 100
        // zoom), and a value equal to its default writes nothing.
        if (pageSetup.Copies != 1)
        {
            WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), pageSetup.Copies.ToString());
        }
        // Only print qualities of 32767 or less are written. Larger values are left out.
        if (pageSetup.PrintQuality <= 32767)
        {
            WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), pageSetup.PrintQuality.ToString());
        }
        if (pageSetup.PaperSize != PaperSizeType.PaperLetter)
        {
            WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), paperSizeIndex.ToString());
        }
        // Fit-to-page and zoom exclude each other. When IsFitToPage is set, Zoom is never written,
        // even if it is not 100.
        if (pageSetup.IsFitToPage)
        {
            if (pageSetup.FitToPagesWide != 1)
            {
                WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), pageSetup.FitToPagesWide.ToString());
            }
            if (pageSetup.FitToPagesTall != 1)
            {
                WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), pageSetup.FitToPagesTall.ToString());
            }
        }
        else if (pageSetup.Zoom != 100)
        {
            WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), pageSetup.Zoom.ToString());
        }
        // Each of these flags writes an empty marker element only when it is true.
        if (pageSetup.IsPrintGridlines)
        {
            WriteElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (pageSetup.BlackAndWhite)
        {
            WriteElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (pageSetup.Draft)
        {
            WriteElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (pageSetup.IsPrintHeadings)
        {
            WriteElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (pageSetup.PrintComments != PrintCommentType.NoComments)
        {
            // The enum's integer value indexes PrintCommentNames, so every non-NoComments value
            // needs a matching entry, or the array access throws.
            WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), PrintCommentNames[(int)pageSetup.PrintComments]);
        }
        if (pageSetup.PrintErrors != 0)
        {
            // The same indexing rule applies here: any non-zero PrintErrors value must be a valid
            // index into PrintErrorNames.
            WriteElementWithValue(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), PrintErrorNames[(int)pageSetup.PrintErrors]);
        }
        if (pageSetup.Order == OrderType.OverThenDown)
        {
            WriteElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens no element of its own, so the markers it writes land inside whatever element the
    /// caller has open.
    /// </summary>
    void WriteWorksheet(XmlWriter writer, XlsWorksheet sheet)
    {
        const int key = 7;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        SettingsFlags views = sheet.WindowTwo;
        // A sheet without WindowTwo settings writes nothing and does not throw.
        if (views == null)
        {
            return;
        }
        // The first two markers are written when their flags are false. The third is written when
        // its flag is true.
        if (!views.aobw())
        {
            this.WriteElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (!views.aobp())
        {
            this.WriteElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        if (views.aocf())
        {
            this.WriteElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
    }

    /// <summary>
    /// Both arguments are checked before the element is opened.
    /// </summary>
    void WriteBookViews(XmlWriter writer2, XlsWorkbook book)
    {
        const int key = 13;
        int tabIndex;
        int tabSelected;
        int groupCount;
        if (writer2 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (book == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        writer2.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
        // The tab index and DisplayedTab are written only when the active sheet's index is above
        // 0. An active first sheet at index 0 leaves out both values.
        tabIndex = book.ActiveSheet.Index;
        groupCount = book.WorksheetGroup.Count;
        if (tabIndex > 0)
        {
            this.WriteElementWithValue(writer2, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), tabIndex.ToString());
            tabSelected = book.DisplayedTab;
            this.WriteElementWithValue(writer2, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), tabSelected.ToString());
        }
        // The group count is written only when more than one sheet is grouped. For example, a
        // count of 3 writes "3", while 0 or 1 writes nothing.
        if (groupCount > 1)
        {
            this.WriteElementWithValue(writer2, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), groupCount.ToString());
        }
        writer2.WriteEndElement();
    }

    /// <summary>
    /// Casts book to XlsWorkbook in two places, so an IWorkbook of any other runtime type raises
    /// InvalidCastException.
    /// </summary>
    private void WriteWorkbook(XmlWriter writer, IWorkbook book)
    {
        const int key = 8;
        List<CellFormat3> cellProtections;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (book == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        // ExtendedFormatIndexes is shared across calls. Clearing it here, and again before
        // closing, keeps each workbook from seeing entries left by an earlier one.
        ExtendedFormatIndexes.Clear();
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), null, null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        // The ranges are collected from all worksheets before the styles are written, because the
        // style writer takes them as input. They are still gathered when the workbook has no
        // styles.
        cellProtections = GetMergeRanges(book.Worksheets);
        if (book.Styles.Count > 0)
        {
            this.WriteStyleElement(writer, ((XlsWorkbook)book).InnerExtFormats, cellProtections);
        }
        // The order of these sections fixes their order in the output, so reordering the calls
        // changes the document layout.
        this.WriteBookViews(writer, (XlsWorkbook)book);
        this.azni(writer, book.Names, false);
        this.azni(writer, book.Worksheets);
        ExtendedFormatIndexes.Clear();
        writer.WriteEndElement();
    }

    #endregion

    /// <summary>
    /// Public entry point that checks both arguments before writing anything.
    /// </summary>
    public void WriteTo(XmlWriter writer, IWorkbook book)
    {
        const int key = 16;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (book == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        // WriteRaw does not escape its text. These two strings go out verbatim, ahead of the root
        // element that WriteWorkbook opens.
        writer.WriteRaw(RecordTableEnumerator.b("", key));
        writer.WriteRaw(RecordTableEnumerator.b("", key));
        this.WriteWorkbook(writer, book);
    }

    #region Other members

    /// <summary>
    /// Each call empties and returns the same instance, so text from an earlier call is lost. A
    /// builder obtained here must not be kept across another call to the same getter.
    /// </summary>
    StringBuilder GetPrimaryBuilder()
    {
        return ResetBuilder(ref azng);
    }

    StringBuilder GetSecondaryBuilder()
    {
        return ResetBuilder(ref secondaryBuilder);
    }

    /// <summary>
    /// Creates the builder on first use. After that it reuses the instance and sets its Length to 0
    /// instead of allocating a new one.
    /// </summary>
    private StringBuilder ResetBuilder(ref StringBuilder builder)
    {
        if (builder == null)
        {
            builder = new StringBuilder();
        }
        else
        {
            builder.Length = 0;
        }
        return builder;
    }

    string FormatColor(
        Color color)
    {
        const int key = 9;
        int rgb;
        string result = RecordTableEnumerator.b("", key);
        // The mask drops the alpha byte and keeps the 24-bit RGB value. For example, opaque ARGB
        // 0xFF336699, which ToArgb returns as a negative int, becomes 0x336699, or 3368601, before
        // formatting and prefixing.
        rgb = color.ToArgb() & 0xFFFFFF;
        result += rgb.ToString(RecordTableEnumerator.b("", key));
        return result;
    }

    /// <summary>
    /// Appends text to the end of builder but inserts cellRange at the front of cellRanges.
    /// Repeated calls therefore leave the ranges in reverse call order: "A1" then "B2" gives
    /// "B2A1".
    /// </summary>
    void AppendAndPrepend(string text, string cellRange, StringBuilder builder, StringBuilder cellRanges)
    {
        const int key = 19;
        if (builder == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        if (cellRanges == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", key));
        }
        builder.Append(text);
        cellRanges.Insert(0, cellRange);
    }

    #endregion
}
