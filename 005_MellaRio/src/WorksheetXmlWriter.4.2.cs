/*
 * Turns spreadsheet model objects into XML through an XmlWriter: a cell's style reference and flag
 * attribute, merge extents, cell comments with rich text, and conditional format blocks. Comment
 * text goes from WriteCommentElement to WriteRichTextRuns, which cuts it into runs by font, and
 * then to WriteRichTextRun, which builds each run's opening and closing markup in two
 * StringBuilders and writes it raw. Conditional formats go from WriteConditionalFormatBlocks to
 * WriteConditionalFormats and then to WriteConditionalFormat. Each element a method opens is
 * closed by that same method in reverse order. Element and attribute names all come from
 * RecordTableEnumerator.b.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter : BaseXmlWriter
{
    /// <summary>
    /// Writes the style reference and the flag attribute of a record.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="record">The record.</param>
    /// <param name="index">The index.</param>
    /// <param name="workbook">The workbook.</param>
    private void WriteFormatIndex(System.Xml.XmlWriter writer, CellRecordHandle record, int index, MellaRio.Core.Spreadsheet.XlsWorkbook workbook)
    {
        int xfIndex;

        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        if (record == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

        // The style attribute is written only when the record's index differs both from the
        // workbook default and from zero. Its value is a prefix string followed by the decimal
        // index, so index 17 gives that prefix followed by "17".
        xfIndex = record.GetXFIndex();
        if (xfIndex != workbook.DefaultXFIndex && xfIndex != 0)
        {
            string prefix = RecordTableEnumerator.b("", 11);
            string localName = RecordTableEnumerator.b("", 11);
            string idPrefix = RecordTableEnumerator.b("", 11);
            // The index is read a second time as a ushort, so ToString gives the unsigned decimal
            // form.
            ushort styleIndex = record.GetXFIndex();
            writer.WriteAttributeString(prefix, localName, null, idPrefix + styleIndex.ToString());
        }

        // One attribute covers both hidden and collapsed, and it is written only once even when
        // both are true.
        if (record.IsHidden() || record.IsCollapsed())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11),
                                 RecordTableEnumerator.b("", 11),
                                 null,
                                 RecordTableEnumerator.b("", 11));
        }
    }

    /// <summary>
    /// Writes the merge extent attributes.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="extent">The extent.</param>
    private void WriteExtentAttributes(System.Xml.XmlWriter writer, CellStyleSource.CellStyle extent)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        if (extent == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));

        // Both values count extra columns or rows beyond the first one. Columns 2 to 5 give 3, and
        // a single-cell extent gives 0 for both. The across value is written before the down
        // value.
        int mergeAcross = extent.GetLastColumn() - extent.GetFirstColumn();
        int mergeDown = extent.GetLastRow() - extent.GetFirstRow();
        writer.WriteAttributeString(RecordTableEnumerator.b("", 2),
                             RecordTableEnumerator.b("", 2),
                             null,
                             mergeAcross.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("", 2),
                             RecordTableEnumerator.b("", 2),
                             null,
                             mergeDown.ToString());
    }

    /// <summary>
    /// Writes the comment element.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="element">The element.</param>
    /// <param name="fonts">The fonts.</param>
    /// <param name="defaultFont">The default font.</param>
    private void WriteCommentElement(System.Xml.XmlWriter writer,
        MellaRio.Core.IComment element,
        MellaRio.Core.Spreadsheet.Collections.XlsFontsCollection fonts, MellaRio.Core.IFont defaultFont)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        if (element == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        if (fonts == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));

        // The outer element holds the author and visibility attributes and one nested element for
        // the text; the two WriteEndElement calls at the end close them inner first.
        writer.WriteStartElement(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null);
        string author = element.Author;
        string text = element.Text;
        // An empty author leaves out the author attribute.
        if (author.Length != 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15),
                                 RecordTableEnumerator.b("", 15),
                                 null,
                                 author);
        }
        // The visibility attribute has a fixed value and is written only when the comment is
        // visible; a hidden comment gets no attribute.
        if (element.IsVisible)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15),
                                 RecordTableEnumerator.b("", 15),
                                 null,
                                 RecordTableEnumerator.b("", 15));
        }

        // The inner element's attribute is written before any run content, because XmlWriter needs
        // attributes to come before the element's content.
        writer.WriteStartElement(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15),
                             null,
                             null,
                             RecordTableEnumerator.b("", 15));
        // Runs are written only for non-empty text. The cast requires RichText to be a
        // RichTextString; any other type throws InvalidCastException.
        if (text.Length != 0)
        {
            MellaRio.Core.Spreadsheet.RichTextString richText = (MellaRio.Core.Spreadsheet.RichTextString)element.RichText;
            WriteRichTextRuns(writer, richText.TextObject, text, fonts, defaultFont);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the formatted runs of a rich text.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="element">The element.</param>
    /// <param name="text">The text.</param>
    /// <param name="fonts">The fonts.</param>
    /// <param name="defaultFont">The default font.</param>
    private void WriteRichTextRuns(System.Xml.XmlWriter writer,
    CellFormatRecord element,
    string text,
    MellaRio.Core.Spreadsheet.Collections.XlsFontsCollection fonts, MellaRio.Core.IFont defaultFont)
    {
        System.Collections.Generic.SortedList<int, int> indexArrays;
        System.Collections.Generic.IList<int> keys;
        System.Collections.Generic.IList<int> values;
        int currentIndex;
        bool elementsExist;
        int textLength;

        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (element == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (fonts == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        if (text.Length == 0)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));

        // The sorted list maps a starting character position (key) to a font index (value). The
        // keys come in ascending order and each one marks where a new font run begins.
        indexArrays = element.GetIndexArrays();
        values = indexArrays.Values;
        keys = indexArrays.Keys;

        currentIndex = keys[0];
        elementsExist = indexArrays.Count > 0;
        if (!elementsExist)
            return;

        textLength = text.Length;
        // Text before the first key uses the default font. For "Hello world" with the single entry
        // {6: 3}, "Hello " is written with defaultFont and "world" with fonts[3].
        if (currentIndex != 0)
            WriteRichTextRun(writer, defaultFont, text.Substring(0, currentIndex));

        int currentFontIndex;
        int nextIndex;

        for (int i = 0, len = indexArrays.Count; i < len; ++i)
        {
            currentFontIndex = values[i];
            MellaRio.Core.IFont clFont = fonts[currentFontIndex];

            // The last run reaches to the end of the text, and every other run ends where the next
            // key starts. For text of length 9 with {0: 1, 5: 2}, this gives positions 0 to 5 in
            // fonts[1] and 5 to 9 in fonts[2].
            if (len - i == 1)
                nextIndex = textLength;
            else
                nextIndex = keys[i + 1];

            WriteRichTextRun(writer, clFont, text.Substring(currentIndex, nextIndex - currentIndex));
            // The keys must be ascending and no greater than the text length, or Substring throws
            // ArgumentOutOfRangeException.
            currentIndex = nextIndex;
        }
    }

    /// <summary>
    /// Writes a rich text run.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="font">The font.</param>
    /// <param name="text">The text.</param>
    private void WriteRichTextRun(System.Xml.XmlWriter writer, MellaRio.Core.IFont font, string text)
    {
        System.Text.StringBuilder startTag;
        System.Text.StringBuilder endTag;

        if (writer == null)
            throw new ArgumentNullException();
        if (font == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        // An empty run returns before any markup is built, so it adds nothing to the output.
        if (text.Length == 0)
            return;

        // startTag collects the run's opening markup and endTag its closing markup; both are
        // written around the text at the end.
        startTag = GetFirstBuffer();
        endTag = GetSecondBuffer();

        // Each style set on the font adds one open/close pair through AppendWrapped.
        if (font.IsBold)
            AppendWrapped(RecordTableEnumerator.b("", 1),
                RecordTableEnumerator.b("", 1),
                startTag, endTag);

        if (font.IsItalic)
            AppendWrapped(RecordTableEnumerator.b("", 1),
                RecordTableEnumerator.b("", 1),
                startTag, endTag);

        // Only single underline adds markup here; the other underline types add nothing.
        if (font.Underline == MellaRio.FontUnderlineType.Single)
            AppendWrapped(RecordTableEnumerator.b("", 1),
                RecordTableEnumerator.b("", 1),
                startTag, endTag);

        if (font.IsStrikethrough)
            AppendWrapped(RecordTableEnumerator.b("", 1),
                RecordTableEnumerator.b("", 1),
                startTag, endTag);

        if (font.IsSubscript)
            AppendWrapped(RecordTableEnumerator.b("", 1),
                RecordTableEnumerator.b("", 1),
                startTag, endTag);

        // Inserting at index 0 puts this closing text at the start of endTag, ahead of anything
        // the style checks already put there.
        startTag.Append(RecordTableEnumerator.b("", 1));
        endTag.Insert(0, RecordTableEnumerator.b("", 1));
        // Colour, font name and size are added in that order as quoted values. The size uses
        // ToString without a culture argument, so the current culture shapes its text.
        AppendQuoted(
            RecordTableEnumerator.b("", 1)
            , FormatColor(font.Color)
            , startTag, endTag);
        AppendQuoted(
            RecordTableEnumerator.b("", 1)
            , font.FontName
            , startTag, endTag);
        AppendQuoted(
            RecordTableEnumerator.b("", 1)
            , font.Size.ToString()
            , startTag, endTag);
        // This closes the opening tag after its last attribute, so the run text follows directly.
        startTag.Append('>');

        // WriteRaw does not escape its input, so the run text goes through two replacements before
        // it is written raw between the two tag strings.
        writer.WriteRaw(startTag.ToString());
        text = text.Replace(RecordTableEnumerator.b("", 1),
            RecordTableEnumerator.b("", 1));
        text = text.Replace(RecordTableEnumerator.b("", 1),
            RecordTableEnumerator.b("", 1));
        writer.WriteRaw(text);
        writer.WriteRaw(endTag.ToString());
    }

    /// <summary>
    /// Writes the data validation table.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="validation">The validation.</param>
    private void WriteDataValidations(XmlWriter writer, MellaRio.Core.Spreadsheet.Collections.XlsDataValidationTable validation)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        if (validation == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
    }

    /// <summary>
    /// Writes the data validation.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="validation">The validation.</param>
    private void WriteDataValidation(System.Xml.XmlWriter writer, MellaRio.Core.IDataValidation validation)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        if (validation == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
    }

    /// <summary>
    /// Writes the conditional format blocks of a worksheet.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="worksheet">The worksheet conditional formats.</param>
    private void WriteConditionalFormatBlocks(System.Xml.XmlWriter writer,
        MellaRio.Core.Spreadsheet.Collections.XlsWorksheetConditionalFormats worksheet)
    {
        MellaRio.Core.Spreadsheet.Collections.XlsConditionalFormats cfs;

        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        if (worksheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        // Each block is an outer element holding a child element with the range address in R1C1
        // form, followed by that range's formats.
        int count = worksheet.Count;
        MellaRio.Core.IConditionalFormats cfs2;
        for (int i = 0; i < count; i++)
        {
            cfs = worksheet[i];
            writer.WriteStartElement(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null);
            writer.WriteStartElement(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5), null);
            // WriteString escapes the address text, unlike the raw writes used for rich text.
            writer.WriteString(cfs.AddressR1C1);
            writer.WriteEndElement();
            // The collection is passed on through its IConditionalFormats interface, as
            // WriteConditionalFormats expects.
            cfs2 = cfs;
            WriteConditionalFormats(writer, cfs2);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the conditional formats collection.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="collection">The collection.</param>
    private void WriteConditionalFormats(System.Xml.XmlWriter writer, MellaRio.Core.IConditionalFormats collection)
    {
        MellaRio.Core.IConditionalFormat cf;

        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        if (collection == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        // Formats are written in collection order, one WriteConditionalFormat call each; an empty
        // collection writes nothing inside the block.
        int count = collection.Count;
        for (int i = 0; i < count; ++i)
        {
            cf = collection[i];
            WriteConditionalFormat(writer, cf);
        }
    }

    /// <summary>
    /// Writes the conditional format.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="format">The format.</param>
    private void WriteConditionalFormat(System.Xml.XmlWriter writer, MellaRio.Core.IConditionalFormat format)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        if (format == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));

        // The child elements come in a fixed order: operator, first formula, second formula, then
        // the style element.
        writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null);
        string firstFormula = format.FirstFormulaR1C1;
        string secondFormula = format.SecondFormulaR1C1;

        // Only cell-value formats get an operator element, written as the enum member's name.
        if (format.FormatType == MellaRio.ConditionalFormatType.CellValue)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null);
            writer.WriteString(format.Operator.ToString());
            writer.WriteEndElement();
        }

        // A null or empty formula leaves out its element completely, so a format may have no
        // formula children.
        if (firstFormula != null && firstFormula.Length > 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null);
            writer.WriteString(firstFormula);
            writer.WriteEndElement();
        }

        if (secondFormula != null && secondFormula.Length > 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null);
            writer.WriteString(secondFormula);
            writer.WriteEndElement();
        }

        // The last child has a single attribute, whose value is the text FormatConditionalFormat
        // builds from the format.
        writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 13),
                             RecordTableEnumerator.b("", 13),
                             null,
                             FormatConditionalFormat(format));
        writer.WriteEndElement();
        // This closes the format element after the style element, so each format stays inside the
        // element it opened.
        writer.WriteEndElement();
    }
}
