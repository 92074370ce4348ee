/*
 * Writes worksheet records as nested XML elements through an XmlTextWriter. Every element and
 * attribute name comes from RecordTableEnumerator.b, and numbers and text are formatted by
 * CodeTranslator. WriteRecordCollection emits one element per Trendline2 and nests a BorderOptions
 * block inside it. WritePictureRecord hands off to WriteTextItem, or else builds alignment and
 * rich text with WriteAlignmentAttributes and WriteRichText. Each method closes every element it
 * opens, so the writer must already be positioned inside the intended parent; WriteRowContent also
 * reads the shared idTable and workbookContext fields.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes one element per rule in collection order, and an empty collection writes nothing.
    /// Inside each element the children keep a fixed order: optional auhf text, row groups, the
    /// type name, type-specific values, and then the optional BorderOptions block.
    /// </summary>
    private void WriteRecordCollection(XmlTextWriter writer, RecordCollection8 rules)
    {
        int key = 11;
        for (int index = 0; index < rules.Count; index++)
        {
            Trendline2 rule = rules.hcv(index);
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            // The auhf text element is written only when auhd() returns false.
            if (!rule.auhd())
            {
                writer.WriteElementString(RecordTableEnumerator.b("", key), rule.auhf());
            }
            WriteRowGroups(writer, rule.auht());
            string typeName = CodeTranslator.GetTokenCategoryName(rule.auhe());
            WriteCodedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), typeName);
            // TOP_TEN adds the integer from auhg(), and CONTAINS_ERRORS adds the integer from
            // auhh(). CONTAINS_ERRORS also skips the whole numeric and flag block below.
            if (rule.auhe() == CellInfo2.TOP_TEN)
            {
                WriteCodedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), CodeTranslator.anil(rule.auhg()));
            }
            if (rule.auhe() == CellInfo2.CONTAINS_ERRORS)
            {
                WriteCodedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), CodeTranslator.anil(rule.auhh()));
            }
            if (rule.auhe() != CellInfo2.CONTAINS_ERRORS)
            {
                // A value of zero counts as absent and writes nothing. For example, auhc() of 0.0
                // writes no element, while 2.5 is formatted by angw and written.
                if (rule.auhc() != 0d)
                {
                    WriteCodedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), CodeTranslator.angw(rule.auhc()));
                }
                if (rule.auhk() != 0d)
                {
                    WriteCodedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), CodeTranslator.angw(rule.auhk()));
                }
                // Besides being skipped at zero, auho() is skipped for the UNKNOWN and
                // ABOVE_AVERAGE types.
                if (rule.auhe() != CellInfo2.UNKNOWN && rule.auhe() != CellInfo2.ABOVE_AVERAGE && rule.auho() != 0d)
                {
                    WriteCodedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), CodeTranslator.angw(rule.auho()));
                }
                if (rule.auhb())
                {
                    WriteCodedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                }
                if (rule.auhl())
                {
                    WriteCodedElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                }
            }

            // When present, the format gets its own element, which wraps bounds, then run or cell
            // properties, then the text element, then the protection flags, in that order.
            BorderOptions format = rule.auhj();
            if (format != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
                if (!format.rli() || format.rme())
                {
                    WriteBoundsElement(writer, format, 2);
                }
                // Run properties win whenever aebw() has entries. The cell element is written only
                // when aebw() is null or empty and aeca() is non-null or aebr() is nonzero.
                if (format.aebw() != null && format.aebw().Length > 0)
                {
                    WriteRunProperties(writer, format);
                }
                else if (format.aeca() != null || format.aebr() != 0)
                {
                    FontInfo4 font = format.rlc();
                    // The fallback font is used only when rlc() gives null and aebr() is nonzero.
                    // If aeca() alone caused this branch, font can stay null when it is passed on.
                    if (font == null && format.aebr() != 0)
                    {
                        font = format.__n2c624232cdd221771294dfbb();
                    }
                    WriteCellElement(writer, font, false, format.aebr(), format);
                }
                if (format.aebi())
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
                    string value = ReadTextValue(format);
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), value);
                    if (format.aecg())
                    {
                        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                    }
                    writer.WriteEndElement();
                }
                bool written = WriteProtectionFlags(writer, format.rmd());
                // If WriteProtectionFlags reports that nothing was written but aebr() is nonzero,
                // an empty element is written in its place. With aebr() equal to 0, nothing is
                // added.
                if (!written && format.aebr() != 0)
                {
                    writer.WriteElementString(RecordTableEnumerator.b("", key), null);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one element per FieldRecord whose tuk() is true or whose font differs from the
    /// layout's font. It returns early when abcu() is null or abcs() is empty.
    /// </summary>
    private void WriteRowContent(XmlTextWriter writer, ChartLayoutInfo layout)
    {
        int key = 11;
        if (layout.abcu() == null)
        {
            return;
        }
        int count = layout.abcs().Count;
        if (count == 0)
        {
            return;
        }
        for (int index = 0; index < count; index++)
        {
            FieldRecord field = layout.abcs().rhp(index);
            // This call comes before the skip check, so aksv runs for every index, including
            // fields that produce no output.
            workbookContext.rpz().aksv(index);
            bool sameFont = IsSameOrEqual(layout.rlc(), field.tun());
            if (!field.tuk() && sameFont)
            {
                continue;
            }
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            int id = field.tuq();
            // The id is remapped through idTable when that table exists and holds an entry;
            // otherwise the field's own id is written. For example, id 5 mapped to 9 writes 9, and
            // an unmapped 5 writes 5.
            if (idTable != null)
            {
                object mapped = idTable[id];
                if (mapped != null)
                {
                    id = (int)mapped;
                }
            }
            WriteNamedAttribute(writer, RecordTableEnumerator.b("", key), CodeTranslator.anil(id));
            // A field with tuk() set gets a fixed attribute instead of a cell element, so its font
            // is not written.
            if (field.tuk())
            {
                WriteNamedAttribute(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
            else
            {
                WriteCellElement(writer, field.tun(), false, 0, null);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes nothing for a null or empty value. A leading '=' takes the formula branch, which
    /// writes the text after the '=': "=A1+B1" writes "A1+B1". Any other value goes through angy.
    /// </summary>
    private void WriteCellValue(XmlTextWriter writer, CellRecord3 record)
    {
        int key = 17;
        if (record.aujz() == null || record.aujz().Length == 0)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        if (record.aujz()[0] == '=')
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            writer.WriteString(record.aujz().Substring(1));
            writer.WriteEndElement();
            // The nested block carrying auim is added only when auim is non-null, and it stays
            // inside the formula element.
            if (record.auim != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
                writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                writer.WriteEndElement();
                writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
                writer.WriteString(record.auim);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            writer.WriteString(CodeTranslator.angy(record.aujz()));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteTextItem(XmlTextWriter writer, string text)
    {
        int key = 17;
        // The text passes through StripFormulaPrefix before it is wrapped in two nested elements.
        text = CodeTranslator.StripFormulaPrefix(text);
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteString(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the text element, then, only when items is non-empty, a count attribute followed by
    /// one element per item with its zero-based index. For example, {"a","b"} writes a count of 2
    /// and entries indexed 0 and 1.
    /// </summary>
    private void WriteStringArray(XmlTextWriter writer, string text, string[] items)
    {
        int key = 0;
        text = CodeTranslator.StripFormulaPrefix(text);
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteString(text);
        writer.WriteEndElement();
        if (items != null && items.Length != 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), CodeTranslator.anil(items.Length));
            writer.WriteEndElement();
            for (int index = 0; index < items.Length; index++)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), CodeTranslator.anil(index));
                writer.WriteElementString(RecordTableEnumerator.b("", key), items[index]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteAlignmentAttributes(XmlTextWriter writer, LineStyle3 lineStyle, bool omitRotation, int rotation)
    {
        int key = 0;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        // When rotation is kept, 255 writes a fixed attribute value; any other value is multiplied
        // by -60000. For example, rotation 45 writes -2700000.
        if (!omitRotation)
        {
            if (rotation != 255)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), CodeTranslator.anil(rotation * -60000));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            }
        }
        // The line style attribute is written only when the style differs from LINE_STYLE_NORMAL.
        if (lineStyle != LineStyle3.LINE_STYLE_NORMAL)
        {
            string name = CodeTranslator.ToDisplayName(lineStyle);
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), name);
        }
        writer.WriteEndElement();
    }

    private static void WriteTypeAttribute(XmlTextWriter writer, LineStyle3 lineStyle, ProtectionKind kind)
    {
        int key = 9;
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        // The name attribute is omitted for LINE_WIDE. HEAD_ARROW_TYPE_NONE adds a fixed
        // attribute, and an empty child element is written in every case.
        if (lineStyle != LineStyle3.LINE_WIDE)
        {
            string name = CodeTranslator.GetValueKindName(lineStyle);
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), name);
        }
        if (kind == ProtectionKind.HEAD_ARROW_TYPE_NONE)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        }
        writer.WriteElementString(RecordTableEnumerator.b("", key), null);
        writer.WriteEndElement();
    }

    private void WritePictureRecord(XmlTextWriter writer, CellInfo3 picture)
    {
        int key = 18;
        string text = picture.adym();
        // Returns without writing when both adym() and adyd() are null. When both are present, the
        // adym() text takes priority and adyd() is not consulted.
        if (text == null && picture.adyd() == null)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        if (text != null)
        {
            WriteTextItem(writer, text);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
            // Rotation is never omitted here, so adxy() always produces a rotation attribute, and
            // 255 follows its special case.
            WriteAlignmentAttributes(writer, picture.adxw(), false, picture.adxy());
            writer.WriteElementString(RecordTableEnumerator.b("", key), null);
            ChartFormatter formatter = ChartFormatter.ayrg(picture, styleSheet);
            WriteRichText(writer, formatter);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
}
