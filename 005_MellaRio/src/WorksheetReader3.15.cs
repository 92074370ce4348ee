/*
 * Reads spreadsheet chart and formatting XML with a forward-only XmlTextReader. Each reading
 * method steps inside the current element, dispatches on each child's local name to a helper that
 * consumes that child, and pushes the result into a target object such as a shape, format source
 * or field record. Unrecognised children and non-element nodes are skipped, and ReadEndElement
 * then consumes the closing tag. The fields asej and asek are shared state that several branches
 * pass along when applying styles. ReadNamespaces checks the root element's two attributes against
 * patterns and stores them in the name table before any content is read.
 */
using System.Text.RegularExpressions;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader3
{
    /// <summary>
    /// Expects the reader on a start element that has content, because it steps inside with Read
    /// without checking IsEmptyElement.
    /// </summary>
    private void ReadSheetContext(XmlTextReader reader, ChartShape shape)
    {
        reader.Read();
        // The loop ends at this element's own end tag, so every branch must move the reader past
        // the child it handles, or the loop would never advance.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Text, whitespace and comment nodes are skipped so the loop keeps moving.
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                // A null result means nothing is written to the shape.
                RichTextSerializer colorScheme = this.ReadColorScheme(reader);
                if (colorScheme != null)
                {
                    colorScheme.WriteShape(shape, this.asej);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2))
            {
                RichTextSerializer styleSet = this.ReadStyleSet(reader);
                if (styleSet.apqu != null)
                {
                    // The style is applied with asek before its apqu item is appended with asej,
                    // and the value returned from that append is what the shape receives.
                    styleSet.ApplyStyle(this.asek, false);
                    shape.rle(CodeTranslator.AppendNewItem(styleSet.apqu, this.asej));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2) && !reader.IsEmptyElement)
            {
                // Reached only for a non-empty element; an empty one falls through to the final
                // branch and is skipped.
                AnchorData anchor = this.ReadOptionalBorder(reader);
                if (anchor != null)
                {
                    anchor.ahjx(this.asek, shape);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 2) && !reader.IsEmptyElement)
            {
                this.ReadCellValue(reader, shape.rmd());
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the closing tag, so the caller resumes at the node after this element.
        reader.ReadEndElement();
    }

    private void ReadCellValue(XmlTextReader reader, CellFormatSource source)
    {
        // An empty element carries no children, so it is skipped whole and the source is left
        // unchanged.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string text = this.ReadValueOrElement(reader);
                if (text != null)
                {
                    // The flag is set only when a value was actually read; a null result changes
                    // nothing.
                    source.tym(true);
                    source.tyh(CodeTranslator.anim(text));
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string text2 = this.ReadValueOrElement(reader);
                // Only the two recognised values change tyq; any other text leaves it as it was.
                if (text2 == RecordTableEnumerator.b("", 12))
                {
                    source.tyq(true);
                }
                else if (text2 == RecordTableEnumerator.b("", 12))
                {
                    source.tyq(false);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string value = this.ReadValueOrElement(reader);
                source.tyd(CodeTranslator.anim(value));
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 12))
            {
                string value2 = this.ReadValueOrElement(reader);
                source.tyl(CodeTranslator.anim(value2));
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    /// <summary>
    /// Children are applied in document order, and only the first branch resolves the field, so the
    /// other two branches are ignored when they come before it.
    /// </summary>
    private void ReadFormulaCell(XmlTextReader reader, ChartLayoutInfo layout)
    {
        FieldRecord field = null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                string text = this.ReadValueOrElement(reader);
                if (text != null)
                {
                    // The text is converted to an integer index and used to look the field up in
                    // layout.abcs().
                    int index = CodeTranslator.anin(text);
                    field = layout.abcs().rhn(index);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                string text = this.ReadValueOrElement(reader);
                // Without a resolved field this value is read and discarded.
                if (field != null && text != RecordTableEnumerator.b("", 19))
                {
                    field.tul(true);
                }
            }
            else if (reader.LocalName == RecordTableEnumerator.b("", 19))
            {
                RichTextSerializer styleSet = this.ReadStyleSet(reader);
                if (styleSet.apqu != null && field != null)
                {
                    styleSet.ApplyStyle(this.asek, false);
                    field.tup(CodeTranslator.AppendNewItem(styleSet.apqu, this.asej));
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The check comes after ReadEndElement, so the whole element has already been consumed
        // when the parse error is raised.
        if (field == null)
        {
            this.ThrowParseError(RecordTableEnumerator.b("", 19));
        }
    }

    private void ReadNamespaces(XmlTextReader reader)
    {
        // With Significant handling, insignificant whitespace between elements is not reported as
        // nodes.
        reader.WhitespaceHandling = WhitespaceHandling.Significant;
        // MoveToContent places the reader on the root element so that its attributes can be read.
        reader.MoveToContent();
        string attribute = reader.GetAttribute(RecordTableEnumerator.b("", 18));
        string attribute2 = reader.GetAttribute(RecordTableEnumerator.b("", 18));
        string text = RecordTableEnumerator.b("", 18);
        string pattern = RecordTableEnumerator.b("", 18);
        if (!Regex.IsMatch(attribute, text))
        {
            throw new FormulaException(ErrorCode3.eax, RecordTableEnumerator.b("", 18));
        }
        if (!Regex.IsMatch(attribute2, pattern))
        {
            throw new FormulaException(ErrorCode3.eax, RecordTableEnumerator.b("", 18));
        }
        // Adding both values to the reader's name table yields atomized strings, which later name
        // checks can compare by reference.
        XmlNameTable nameTable = reader.NameTable;
        this.asep = nameTable.Add(attribute);
        this.aseq = nameTable.Add(attribute2);
        // The root element is checked only after both attribute values have been validated and
        // stored.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 18))
        {
            throw new FormulaException(ErrorCode3.eax, RecordTableEnumerator.b("", 18));
        }
    }
}
