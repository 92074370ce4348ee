/*
 * Serializes workbook data through an XmlTextWriter into one "Worksheets" element, writing a
 * "Table" for each worksheet and then a "Style" for each entry of the workbook's abcy list. Each
 * table reads all of its values from the CapabilitySource of its sheet. It writes a "Columns"
 * element of attributes, then "Header" and "Footer" elements that share one margin writer chosen
 * by a flag. The writer given to WriteDocument is kept in a field, so the private writers only
 * work while that call runs. Styles are numbered from 1, and each holds a nested "Color" element
 * built from a FontFormat wrapper.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;

internal partial class StyleSheetWriter
{
    /// <summary>
    /// Assigned only in WriteDocument, and every private method writes through it, so none of them
    /// can run before WriteDocument has set it.
    /// </summary>
    private XmlTextWriter writer;
    /// <summary>
    /// Supplies both the worksheets and the style fonts, and is fixed at construction.
    /// </summary>
    private WorkbookData workbook;

    public StyleSheetWriter(WorkbookData workbook)
    {
        this.workbook = workbook;
    }

    /// <summary>
    /// Every worksheet is written before any style, so tables always come before styles inside
    /// "Worksheets". The caller owns the writer and the document around it, and this method opens
    /// and closes only its own element.
    /// </summary>
    internal void WriteDocument(XmlTextWriter xmlWriter)
    {
        WorksheetRecord sheet;
        FontInfo2 item;
        int i;
        this.writer = xmlWriter;
        xmlWriter.WriteStartElement("Worksheets");
        // The aemy() collection is fetched again for the bound check and for each item, and with
        // zero sheets no Table is written.
        for (i = 0; i < this.workbook.abcn.aemy().Count; i++)
        {
            sheet = this.workbook.abcn.aemy().sru(i);
            this.WriteWorksheet(sheet);
        }
        // Style IDs start at 1, so entry 0 becomes "s1" and entry 2 becomes "s3".
        for (i = 0; i < this.workbook.abcy.Count; i++)
        {
            item = (FontInfo2) this.workbook.abcy[i];
            this.WriteStyle(i + 1, item);
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteWorksheet(WorksheetRecord sheet)
    {
        CapabilitySource item = sheet.GetRenderPlanSource();
        this.writer.WriteStartElement("Table");
        // The name comes from the sheet's item count rather than the loop index, so a count of 4
        // gives "Table5".
        this.writer.WriteAttributeString("Name", null, "Table" + (sheet.GetItemCountValue() + 1));
        // All three children read the same source and are written in this fixed order: Columns,
        // Header, Footer.
        this.WriteColumns(item);
        this.WriteHeader(item);
        this.WriteFooter(item);
        this.writer.WriteEndElement();
    }

    private void WriteColumns(CapabilitySource source)
    {
        double left;
        double right;
        StringBuilder builder;
        this.writer.WriteStartElement("Columns");
        // Any nonzero vly() gives "1", and only zero gives "0".
        if (source.vly() != 0)
        {
            this.writer.WriteAttributeString("MultiSheet", null, "1");
        }
        else
        {
            this.writer.WriteAttributeString("MultiSheet", null, "0");
        }
        // Both values come back through out parameters. Each is rounded to four places and then
        // followed by a space, so 0.123456 is formatted as 0.1235.
        SpreadsheetMetrics.ReadPageMargins(source, out left, out right);
        this.writer.WriteAttributeString("Width", null, NumberParser.abbk(Math.Round(left, 4)) + " ");
        this.writer.WriteAttributeString("ColumnIndex", null, NumberParser.abbk(Math.Round(right, 4)) + " ");
        // Only one of the two forms is written: either the Min and Max pair, or a single
        // DisplayName.
        if (!source.vkn())
        {
            this.writer.WriteAttributeString("Min", null, NumberParser.abbf(source.vlt()));
            this.writer.WriteAttributeString("Max", null, NumberParser.abbf(source.vls()));
        }
        else
        {
            this.writer.WriteAttributeString("DisplayName", null, NumberParser.abbf(source.vma()) + " ");
        }
        // Only Center and the zero value of AlignmentMode write AxisCrossingType, and any other
        // mode leaves the attribute out.
        if (source.vlu() == AlignmentMode.Center)
        {
            this.writer.WriteAttributeString("AxisCrossingType", null, "1");
        }
        else if (source.vlu() == 0)
        {
            this.writer.WriteAttributeString("AxisCrossingType", null, "0");
        }
        this.writer.WriteAttributeString("Size", null, NumberParser.abbk(Math.Round(source.vlk(), 4)) + " ");
        this.writer.WriteAttributeString("Collapsed", null, NumberParser.abbk(Math.Round(source.vln(), 4)) + " ");
        this.writer.WriteAttributeString("Hidden", null, NumberParser.abbk(Math.Round(source.vlg(), 4)) + " ");
        this.writer.WriteAttributeString("AutoFitWidth", null, NumberParser.abbk(Math.Round(source.vle(), 4)) + " ");
        // Either "value" or Type="1" is written, never both.
        if (!source.vmc())
        {
            this.writer.WriteAttributeString("value", null, NumberParser.abbf(source.vlr()));
        }
        else
        {
            this.writer.WriteAttributeString("Type", null, "1");
        }
        // When vkx() is true, CondFormatting is always written and carries vky() as 1 or 0.
        // Otherwise vky() can only add ArrayRange="1", and false writes nothing.
        if (source.vkx())
        {
            if (source.vky())
            {
                this.writer.WriteAttributeString("CondFormatting", null, "1");
            }
            else
            {
                this.writer.WriteAttributeString("CondFormatting", null, "0");
            }
        }
        else if (source.vky())
        {
            this.writer.WriteAttributeString("ArrayRange", null, "1");
        }
        // The formula starts as "R" and gains pieces in this fixed order. For example, vlm and vla
        // true, the others false, and vlz Automatic give "RCR".
        builder = new StringBuilder("R");
        if (source.vlm())
        {
            builder.Append("C");
        }
        if (source.vlb())
        {
            builder.Append("RC");
        }
        if (source.vla())
        {
            builder.Append("R");
        }
        if (source.vlz() != ColorMode3.Automatic)
        {
            builder.Append("C");
        }
        this.writer.WriteAttributeString("Formula", null, builder.ToString());
        this.writer.WriteEndElement();
    }

    private void WriteHeader(CapabilitySource source)
    {
        this.writer.WriteStartElement("Header");
        this.WriteMargins(source, true);
        this.writer.WriteEndElement();
    }

    private void WriteFooter(CapabilitySource source)
    {
        this.writer.WriteStartElement("Footer");
        this.WriteMargins(source, false);
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Header and footer differ only in which pair of values is subtracted. The difference is
    /// rounded to four places and followed by three literal zero fields, while Position, Bold and
    /// Italic are always "0".
    /// </summary>
    private void WriteMargins(CapabilitySource source, bool isHeader)
    {
        this.writer.WriteStartElement("Margins");
        if (!isHeader)
        {
            // The footer uses vlq() minus vle(), so 1.0 and 0.3 give 0.7 before formatting.
            this.writer.WriteAttributeString("Margin", null, NumberParser.abbk(Math.Round(source.vlq() - source.vle(), 4)) + " " + "0" + " " + "0" + " " + "0");
            this.writer.WriteAttributeString("Position", null, "0");
            this.writer.WriteAttributeString("Bold", null, "0");
            this.writer.WriteAttributeString("Italic", null, "0");
        }
        else
        {
            // The header uses vlf() minus vlg().
            this.writer.WriteAttributeString("Margin", null, NumberParser.abbk(Math.Round(source.vlf() - source.vlg(), 4)) + " " + "0" + " " + "0" + " " + "0");
            this.writer.WriteAttributeString("Position", null, "0");
            this.writer.WriteAttributeString("Bold", null, "0");
            this.writer.WriteAttributeString("Italic", null, "0");
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Every style is named "Normal", so only the ID tells styles apart, and each call wraps the
    /// font in a new FontFormat.
    /// </summary>
    private void WriteStyle(int index, FontInfo2 font)
    {
        this.writer.WriteStartElement("Style");
        this.writer.WriteAttributeString("ID", null, "s" + index);
        this.writer.WriteAttributeString("Name", null, "Normal");
        this.WriteFont(new FontFormat(font));
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Attributes come from independent checks on the font, run in this order. The kind is read
    /// once at the start and is used only by the Double and Single branch.
    /// </summary>
    private void WriteFont(FontFormat font)
    {
        Color color;
        TokenKind kind;
        string text;
        kind = font.abch();
        this.writer.WriteStartElement("Color");
        // The abcm() text is written under both "1" and "2" only when NumberParser.abbd returns
        // false for it.
        if (!NumberParser.abbd(font.abcm()))
        {
            this.writer.WriteAttributeString("1", null, font.abcm());
            this.writer.WriteAttributeString("2", null, font.abcm());
        }
        if (font.abcg())
        {
            this.writer.WriteAttributeString("1", null, "");
            this.writer.WriteAttributeString("2", null, "");
            this.writer.WriteAttributeString("1", null, "1");
        }
        if (font.abcf())
        {
            this.writer.WriteAttributeString("1", null, "1");
            this.writer.WriteAttributeString("1", null, "0");
            this.writer.WriteAttributeString("1", null, "0");
        }
        if (font.abcj())
        {
            this.writer.WriteAttributeString("1", null, "1");
        }
        // A nonzero abci() is written with a percent suffix, and zero writes nothing.
        if (font.abci() != 0.0)
        {
            this.writer.WriteAttributeString("1", null, NumberParser.abbj(font.abci()) + "%");
        }
        color = font.abce();
        // An empty Color writes nothing, and otherwise abce() is read again to build the text.
        if (!color.IsEmpty)
        {
            text = NumberParser.abbf(font.abce());
            this.writer.WriteAttributeString("1", null, text);
        }
        // Double and DoubleAccounting share one branch and Single and SingleAccounting share
        // another, while any other kind writes nothing here.
        if (kind == TokenKind.Double || kind == TokenKind.DoubleAccounting)
        {
            this.writer.WriteAttributeString("Type", null, "1");
            this.writer.WriteAttributeString("2", null, "0");
        }
        else if (kind == TokenKind.Single || kind == TokenKind.SingleAccounting)
        {
            this.writer.WriteAttributeString("1", null, "0");
            this.writer.WriteAttributeString("2", null, "0");
        }
        if (font.abck())
        {
            this.writer.WriteAttributeString("1", null, "1");
        }
        if (font.abcl())
        {
            this.writer.WriteAttributeString("1", null, "0");
        }
        this.writer.WriteEndElement();
    }
}
