/*
 * Writes a document's sheet print settings and its numbered marks as nested XML through an
 * XmlTextWriter supplied by the caller. Write keeps the writer in a field, opens a root element,
 * emits one sheet element per workbook sheet, then one element per entry in the document's Marks
 * list, and closes the root. Each sheet element holds a page-setup element with attributes only,
 * followed by two offset elements built by the same helper. Each mark is wrapped in a
 * CellStyleRecord, and WriteStyle turns the record's flags into attributes.
 */
using System;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using System.Drawing;

/// <summary>
/// Holds the source document from construction and borrows the XML writer for the length of one
/// Write call.
/// </summary>
internal class FormatXmlWriter
{
    /// <summary>
    /// Set only by Write, so every private writer method depends on Write having been called first.
    /// </summary>
    private XmlTextWriter swriter;
    private SheetDocument doc;
    public FormatXmlWriter(SheetDocument doc)
    {
        this.doc = doc;
    }
    /// <summary>
    /// Everything written goes inside the root element opened here, so the caller's writer must be
    /// positioned where an element is allowed.
    /// </summary>
    internal void Write(XmlTextWriter swriter)
    {
        this.swriter = swriter;
        swriter.WriteStartElement(RecordTableEnumerator.b("푞윖劋┭∟䟲Ag", 19));
        for (int i = 0; i < doc.Book.GetSheets().Count; i++)
        {
            // Sheets are taken in collection order, so the output order follows GetAt order rather
            // than any sheet number.
            Workbook4 sheet = doc.Book.GetSheets().GetAt(i);
            WriteSheet(sheet);
        }
        // When Marks is empty, only the sheet elements appear inside the root.
        if (doc.Marks.Count > 0)
        {
            for (int i = 0; i < doc.Marks.Count; i++)
            {
                // The explicit cast throws InvalidCastException if any Marks entry is not a
                // CellRecord3.
                CellRecord3 format = (CellRecord3)doc.Marks[i];
                // Mark numbers start at 1, so the entry at position 0 is written as mark 1.
                WriteMark(i + 1, format);
            }
        }
        swriter.WriteEndElement();
    }

    private void WriteSheet(Workbook4 sheet)
    {
        FormatRecord sheet1 = sheet.GetFormat();
        swriter.WriteStartElement(RecordTableEnumerator.b("", 6));
        // The sheet number is the zero-based index plus one, joined as text to a fixed prefix, so
        // index 0 gives the suffix 1. The attribute must be written before WritePageSetup opens a
        // child element, because XmlTextWriter rejects attributes once element content has
        // started.
        swriter.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6) + (sheet.GetIndex() + 1));
        // The page-setup element comes first, followed by the header-side offset and then the
        // footer-side offset.
        WritePageSetup(sheet1);
        WriteFirstOffset(sheet1);
        WriteSecondOffset(sheet1);
        swriter.WriteEndElement();
    }

    private void WritePageSetup(FormatRecord sheet1)
    {
        swriter.WriteStartElement(RecordTableEnumerator.b("攞䌜䌞䌠ഢ", 19));
        // Any nonzero orientation value takes the first branch, and only zero takes the second.
        if (sheet1.GetOrientation() != 0)
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        }
        else
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        }
        double width, height;
        // Width and height come back through out parameters and are rounded to four decimals, so a
        // width of 8.2677165 becomes 8.2677 before the unit suffix is added.
        TextHelper.GetPageSize(sheet1, out width, out height);
        swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, NameUtil.ToNumberText(Math.Round(width, 4)) + RecordTableEnumerator.b("", 19));
        swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, NameUtil.ToNumberText(Math.Round(height, 4)) + RecordTableEnumerator.b("", 19));
        // A scale percentage and a fit width and height are mutually exclusive here, so exactly
        // one of the two forms is written.
        if (sheet1.UsesScale())
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, NameUtil.ToText(sheet1.GetScale()) + RecordTableEnumerator.b("", 19));
        }
        else
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, NameUtil.ToText(sheet1.GetFitWidth()));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, NameUtil.ToText(sheet1.GetFitHeight()));
        }
        // Only the Custom and None kinds produce an attribute; every other kind leaves it out.
        if (sheet1.GetKind() == FormatKind.Custom)
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        }
        else if (sheet1.GetKind() == FormatKind.None)
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        }
        // All four margins are rounded to four decimals in the same way as the page size.
        swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, NameUtil.ToNumberText(Math.Round(sheet1.GetLeftMargin(), 4)) + RecordTableEnumerator.b("", 19));
        swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, NameUtil.ToNumberText(Math.Round(sheet1.GetRightMargin(), 4)) + RecordTableEnumerator.b("", 19));
        swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, NameUtil.ToNumberText(Math.Round(sheet1.GetTopMargin(), 4)) + RecordTableEnumerator.b("", 19));
        swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, NameUtil.ToNumberText(Math.Round(sheet1.GetBottomMargin(), 4)) + RecordTableEnumerator.b("", 19));
        // An automatic first page writes a fixed value, and otherwise the stored first page number
        // is written.
        if (sheet1.IsAutoFirstPage())
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        }
        else
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, NameUtil.ToText(sheet1.GetFirstPageNumber()));
        }
        // There are three outcomes: fit to page with a print area, fit to page without one, or a
        // print area alone. When neither fit to page nor a print area is set, no attribute is
        // written.
        if (sheet1.IsFitToPage())
        {
            if (sheet1.HasPrintArea())
            {
                swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
            }
            else
            {
                swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
            }
        }
        else if (sheet1.HasPrintArea())
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), null, RecordTableEnumerator.b("", 19));
        }
        // The builder starts with a fixed lead text, and each active flag is appended in a fixed
        // order (gridlines, headings, draft, then any border style other than Thin), so the single
        // attribute always lists options in that order.
        StringBuilder sb = new StringBuilder(RecordTableEnumerator.b("따뤞䨠䜢䰤否夨來屪媬", 19));
        if (sheet1.HasGridlines())
        {
            sb.Append(RecordTableEnumerator.b("휮퀰史朴摶摸捺猼頾⁀", 19));
        }
        if (sheet1.HasHeadings())
        {
            sb.Append(RecordTableEnumerator.b("", 19));
        }
        if (sheet1.IsDraft())
        {
            sb.Append(RecordTableEnumerator.b("", 19));
        }
        if (sheet1.GetStyle() != BorderStyle3.Thin)
        {
            sb.Append(RecordTableEnumerator.b("", 19));
        }
        swriter.WriteAttributeString(RecordTableEnumerator.b("爧犩", 19), RecordTableEnumerator.b("爧犩", 19), null, sb.ToString());
        // The element closes with attributes only, so WriteFirstOffset can open a sibling element
        // next.
        swriter.WriteEndElement();
    }

    private void WriteFirstOffset(FormatRecord sheet1)
    {
        swriter.WriteStartElement(RecordTableEnumerator.b("", 3));
        WriteOffset(sheet1, true);
        swriter.WriteEndElement();
    }

    private void WriteSecondOffset(FormatRecord sheet1)
    {
        swriter.WriteStartElement(RecordTableEnumerator.b("", 11));
        WriteOffset(sheet1, false);
        swriter.WriteEndElement();
    }

    /// <summary>
    /// Both offset elements share this inner element; the flag decides whether the first value
    /// measures the header or the footer gap.
    /// </summary>
    private void WriteOffset(FormatRecord sheet1, bool first)
    {
        swriter.WriteStartElement(RecordTableEnumerator.b("", 3));
        if (first)
        {
            // The value is the header margin minus the top margin, so a header margin of 0.3 with
            // a top margin of 0.75 gives -0.45 before the unit suffix.
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, NameUtil.ToNumberText(Math.Round(sheet1.GetHeaderMargin() - sheet1.GetTopMargin(), 4)) + RecordTableEnumerator.b("", 3));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, RecordTableEnumerator.b("", 3));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, RecordTableEnumerator.b("", 3));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, RecordTableEnumerator.b("", 3));
        }
        else
        {
            // The value is the footer margin minus the bottom margin, rounded the same way, for
            // example 0.3 - 0.75 = -0.45.
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, NameUtil.ToNumberText(Math.Round(sheet1.GetFooterMargin() - sheet1.GetBottomMargin(), 4)) + RecordTableEnumerator.b("", 3));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, RecordTableEnumerator.b("", 3));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, RecordTableEnumerator.b("", 3));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3), null, RecordTableEnumerator.b("", 3));
        }
        swriter.WriteEndElement();
    }

    private void WriteMark(int num, CellRecord3 format)
    {
        swriter.WriteStartElement(RecordTableEnumerator.b("따뤞匠䠢夤崦", 12));
        // The attribute value joins a fixed text with the one-based mark number passed in by
        // Write.
        swriter.WriteAttributeString(RecordTableEnumerator.b("屩居席嶯帱", 12), RecordTableEnumerator.b("屩居席嶯帱", 12), null, RecordTableEnumerator.b("屩居席嶯帱", 12) + num);
        swriter.WriteAttributeString(RecordTableEnumerator.b("嶳崵崷崹", 12), RecordTableEnumerator.b("嶳崵崷崹", 12), null, RecordTableEnumerator.b("嶳崵崷崹", 12));
        // The raw record is wrapped in a CellStyleRecord so that WriteStyle can read the name, the
        // flags, the font size, the color and the fill kind from it.
        WriteStyle(new CellStyleRecord(format));
        swriter.WriteEndElement();
    }


    private void WriteStyle(CellStyleRecord format)
    {
        // The fill kind is read once up front and is used only by the fill branches further down.
        FillKind type = format.GetFillKind();

        swriter.WriteStartElement(RecordTableEnumerator.b("", 8));
        // A blank name writes no name attributes at all; otherwise the same name value goes into
        // two attributes.
        if (!NameUtil.IsBlank(format.GetName()))
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, format.GetName());
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, format.GetName());
        }
        // The font, border and alignment flags each add only constant-valued attributes; none of
        // their details are written here.
        if (format.HasFont())
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
        }
        if (format.HasBorder())
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
        }
        if (format.HasAlignment())
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
        }
        // A font size of exactly zero means no size attribute is written, and any other value is
        // formatted in points with a unit suffix.
        if (format.GetFontSize() != 0d)
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, NameUtil.ToPointText(format.GetFontSize()) + RecordTableEnumerator.b("", 8));
        }
        Color color = format.GetColor();
        // An empty Color writes no color attribute; otherwise the color is converted to text by
        // NameUtil.ToText.
        if (!color.IsEmpty)
        {
            string hexString = NameUtil.ToText(format.GetColor());
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, hexString);
        }
        // Gradient and texture fills share one pair of attributes, solid and pattern fills share
        // another, and any other fill kind writes neither pair.
        if (type == FillKind.Gradient || type == FillKind.Texture)
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
        }
        else if (type == FillKind.Solid || type == FillKind.Pattern)
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
        }
        if (format.IsWrapped())
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
        }
        // The wrapped and locked flags are independent, so either one, both or neither may appear.
        if (format.IsLocked())
        {
            swriter.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), null, RecordTableEnumerator.b("", 8));
        }
        swriter.WriteEndElement();
    }
}
