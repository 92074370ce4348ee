internal partial class ShapeXmlReader
{
    /// <summary>
    /// Builds a BorderWriter for the xf element under the reader. It first picks the parent index
    /// and xf type, then reads the apply flags, then the font, fill and border ids, then the number
    /// format id with remapping, and last the child elements. The reader must be on the element
    /// start. styleIndexes may be null: that is what chooses a cell xf over a style xf. The other
    /// three lists are required.
    /// </summary>
    private BorderWriter ReadXf(System.Xml.XmlReader reader, System.Collections.Generic.List<int> fontIndexes, System.Collections.Generic.List<MellaRio.Core.Spreadsheet.XlsFill> fills, System.Collections.Generic.List<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection> borders, System.Collections.Generic.List<int> styleIndexes, System.Nullable<bool> applyDefault, string name)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        if (fontIndexes == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        if (fills == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        if (borders == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        // Anything other than the expected element start is rejected, with the actual local name
        // appended to the exception message.
        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + reader.LocalName);
        }

        BorderWriter writer = new BorderWriter((SpreadsheetApplication)workbook.AppImplementation, workbook);
        writer.SetInitialized(true);
        FormatProperties format = writer.GetFormatProperties();

        // There are three cases. With the attribute present, the type is style and the parent
        // comes from styleIndexes at that position if the list exists. With no attribute but a
        // list, the parent is styleIndexes[0], also style. With neither, it is a cell xf parented
        // at workbook.MaxXFCount.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
        {
            // XmlConvert.ToUInt16 throws for negative or above-65535 text, and a position past the
            // end of styleIndexes throws ArgumentOutOfRangeException.
            int styleIndex = System.Xml.XmlConvert.ToUInt16(reader.Value);
            if (styleIndexes != null)
            {
                format.SetParentIndex((ushort)styleIndexes[styleIndex]);
            }

            format.SetXfType(FormatProperties.TXFType.XF_STYLE);
        }
        else if (styleIndexes != null)
        {
            format.SetParentIndex((ushort)styleIndexes[0]);
            format.SetXfType(FormatProperties.TXFType.XF_STYLE);
        }
        else
        {
            format.SetParentIndex((ushort)workbook.MaxXFCount);
            format.SetXfType(FormatProperties.TXFType.XF_CELL);
        }

        // The apply flags must be read before the number format branch below, which tests the
        // number format flag they may set.
        this.ReadXfApplyFlags(reader, writer, applyDefault);
        this.ReadFillsAndBorders(reader, writer, fontIndexes, fills, borders);

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
        {
            if (writer.GetIncludeNumberFormat())
            {
                writer.SetIncludeBorder(true);
            }

            short numberFormat = 0;
            // If parsing fails, numberFormat stays 0, so text above 32767 or non-numeric text
            // yields format 0. A negative value parses, but Convert.ToUInt16 then throws
            // OverflowException.
            short.TryParse(reader.Value, out numberFormat);
            format.SetNumberFormatIndex(System.Convert.ToUInt16(numberFormat));

            // This is a linear search where the first match wins and is replaced by the mapped id
            // at the same position. For example, original [164, 170] with mapped [200, 201] turns
            // 170 into 201. A value with no match is kept as parsed.
            for (int index = 0; index < workbook.InnerFormats.OriginalFormatIds.Count; index++)
            {
                if ((ushort)workbook.InnerFormats.OriginalFormatIds[index] == format.GetNumberFormatIndex())
                {
                    format.SetNumberFormatIndex((ushort)workbook.InnerFormats.MappedFormatIds[index]);
                    break;
                }
            }
        }

        // Children are read last because the attribute reads leave the reader on an attribute.
        // ReadXfChildren moves back to the element before stepping inside.
        this.ReadXfChildren(reader, format);

        if (writer.GetIncludeNumberFormat() && !writer.IsNumberFormatDefault())
        {
            writer.SetIncludeNumberFormat(true);
        }

        return writer;
    }

    /// <summary>
    /// Visits each direct child of the current element and returns at once for an empty element. On
    /// a normal exit the reader sits on the parent's end element.
    /// </summary>
    private void ReadXfChildren(System.Xml.XmlReader reader, FormatProperties format)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        }

        if (format == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        }

        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Steps from the parent start tag onto its first child node.
        reader.Read();
        // Skip moves past a whole child subtree, so nested end elements never end this loop, only
        // the parent's. Text and whitespace nodes are skipped the same way.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    this.ReadAlignment(reader, format);
                }
                else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
                {
                    this.ReadFormatFlags(reader, format);
                }
                else
                {
                    // Any child element other than the two handled names stops reading with
                    // NotImplementedException.
                    throw new System.NotImplementedException(reader.LocalName);
                }
            }

            reader.Skip();
        }
    }

    private void ReadAlignment(System.Xml.XmlReader reader, FormatProperties format)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }

        if (format == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }

        // Each attribute below is optional, and an absent one leaves that property of format as it
        // was.
        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
        {
            throw new System.Xml.XmlException();
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
        {
            string horizontal = reader.Value;
            // The name is parsed ignoring case into XLSXHAlign, then cast by numeric value to
            // HorizontalAlignType. An unknown name throws ArgumentException.
            format.SetHorizontalAlignment((MellaRio.HorizontalAlignType)System.Enum.Parse(typeof(MellaRio.XLSXHAlign), horizontal, true));
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
        {
            // XmlConvert.ToByte accepts only 0 to 255, so larger rotation text throws
            // OverflowException.
            format.SetRotation(System.Xml.XmlConvert.ToByte(reader.Value));
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
        {
            // XmlConvert.ToBoolean accepts "true", "false", "1" or "0" and throws FormatException
            // for other text; the same holds for each boolean attribute in this file.
            format.SetWrapText(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
        {
            format.SetIndent(System.Xml.XmlConvert.ToUInt16(reader.Value));
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
        {
            format.SetJustifyLastLine(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
        {
            format.SetReadingOrder(System.Xml.XmlConvert.ToUInt16(reader.Value));
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
        {
            format.SetShrinkToFit(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
        {
            string vertical = reader.Value;
            // Parsed the same way as the horizontal value, through XLSXVAlign cast to
            // VerticalAlignType.
            format.SetVerticalAlignment((MellaRio.VerticalAlignType)System.Enum.Parse(typeof(MellaRio.XLSXVAlign), vertical, true));
        }
    }

    private void ReadFormatFlags(System.Xml.XmlReader reader, FormatProperties format)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }

        if (format == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }

        if (reader.NodeType != System.Xml.XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }

        // Both protection attributes are optional; an absent one leaves the matching property
        // unchanged.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
        {
            format.SetLocked(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)))
        {
            format.SetHidden(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }
    }

    /// <summary>
    /// Handles six include flags. A present attribute sets the flag through the writer. An absent
    /// attribute falls back to the default, set on the format properties. With a null default,
    /// absent attributes change nothing.
    /// </summary>
    private void ReadXfApplyFlags(System.Xml.XmlReader reader, BorderWriter writer, System.Nullable<bool> defaultValue)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }

        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }

        FormatProperties format = writer.GetFormatProperties();
        if (defaultValue.HasValue)
        {
            // Any non-null default is replaced by true, so both a true and a false default make
            // absent flags true.
            defaultValue = new System.Nullable<bool>(true);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            writer.SetIncludeNumberFormat(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }
        else if (defaultValue.HasValue)
        {
            format.SetIncludeNumberFormat(defaultValue.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            writer.SetIncludeFont(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }
        else if (defaultValue.HasValue)
        {
            format.SetIncludeFont(defaultValue.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            writer.SetIncludeFill(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }
        else if (defaultValue.HasValue)
        {
            format.SetIncludeFill(defaultValue.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            writer.SetIncludeBorder(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }
        else if (defaultValue.HasValue)
        {
            format.SetIncludeBorder(defaultValue.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            writer.SetIncludeAlignment(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }
        else if (defaultValue.HasValue)
        {
            format.SetIncludeAlignment(defaultValue.Value);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            writer.SetIncludeProtection(System.Xml.XmlConvert.ToBoolean(reader.Value));
        }
        else if (defaultValue.HasValue)
        {
            format.SetIncludeProtection(defaultValue.Value);
        }
    }

    /// <summary>
    /// Each id attribute is a position into the matching list. The font id is translated through
    /// fontIndexes, while the fill and border entries are handed to ApplyFill and ApplyBorders with
    /// the writer. An id past the list end throws ArgumentOutOfRangeException.
    /// </summary>
    private void ReadFillsAndBorders(System.Xml.XmlReader reader, BorderWriter writer, System.Collections.Generic.List<int> fontIndexes, System.Collections.Generic.List<MellaRio.Core.Spreadsheet.XlsFill> fills, System.Collections.Generic.List<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection> borders)
    {
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        if (writer == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        if (fontIndexes == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        if (fills == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        if (borders == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        FormatProperties format = writer.GetFormatProperties();

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
        {
            int fontId = System.Xml.XmlConvert.ToInt32(reader.Value);
            format.SetFontIndex((ushort)fontIndexes[fontId]);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
        {
            int fillId = System.Xml.XmlConvert.ToInt32(reader.Value);
            MellaRio.Core.Spreadsheet.XlsFill fill = fills[fillId];
            this.ApplyFill(fill, writer);
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
        {
            int borderId = System.Xml.XmlConvert.ToInt32(reader.Value);
            // An id exactly equal to the count is pulled back to the last entry; with 3 borders,
            // id 3 reads index 2. An empty list gives -1 and still throws, as does any id above
            // the count.
            if (borderId == borders.Count)
            {
                borderId = borders.Count - 1;
            }

            MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection border = borders[borderId];
            this.ApplyBorders(border, writer);
        }
    }
}
