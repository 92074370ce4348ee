/*
 * Reads style-related XML into the workbook's style and cell-format records. ReadStyles clears
 * workbook.InnerStyles and walks the children of its element, sending matching ones to
 * ReadStyleRecord. That method fills a factory-made record from optional attributes, translating
 * format positions through formatIndexes. ReadExtendedFormat builds a standalone CellFormat4,
 * picks its parent index and apply mode, and hands attribute work to ReadCellFlags and
 * ReadFillAndBorderIndices. It then remaps the number format through InnerFormats and descends
 * into child elements through ReadAlignment. CreateDefaultFormatIndexes yields a one-entry list
 * holding the index of a format registered with parent workbook.MaxXFCount.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// The reader must sit on the start tag of the containing element. Reading ends at the first
    /// end tag reached at this loop's level.
    /// </summary>
    private void ReadStyles(XmlReader reader, List<int> formatIndexes)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        if (formatIndexes == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + reader.Name);
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
        {
            throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + reader.Name);
        }

        // Moves off the start tag onto the first child. Existing workbook styles are cleared
        // first, so only styles read here remain.
        reader.Read();
        workbook.InnerStyles.Clear();

        // Each pass ends with Skip, so a child's own nested nodes never reach this loop, and the
        // loop stops at the container's end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
                {
                    ReadStyleRecord(reader, formatIndexes);
                }
                else
                {
                    // For any other child name, reads forward one node at a time. It stops when
                    // the current node has the compared name and is not an end tag, or right after
                    // a Read lands on an end tag with that name.
                    while (true)
                    {
                        if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
                        {
                            if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)
                                || reader.NodeType != XmlNodeType.EndElement)
                            {
                                break;
                            }
                        }
                        reader.Read();
                        if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)
                            && reader.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }
                    }
                }
            }
            // Skip moves past the current node and its subtree, so the next pass sees the
            // following sibling.
            reader.Skip();
        }
    }

    /// <summary>
    /// Builds one style record from the current element's attributes and passes it to
    /// workbook.InnerStyles.eex. Every attribute is optional, and an absent one leaves the record
    /// as the factory created it.
    /// </summary>
    private void ReadStyleRecord(XmlReader reader, List<int> formatIndexes)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        }
        if (formatIndexes == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + reader.LocalName);
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
        {
            throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + reader.LocalName);
        }

        // The factory result is cast to StyleRecord2, and the cast throws InvalidCastException if
        // another type comes back.
        StyleRecord2 style = (StyleRecord2)RecordFactory.npe(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Style);

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
        {
            style.npn(reader.Value);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
        {
            // The attribute is a position in formatIndexes, not a workbook index. For example,
            // value 2 with formatIndexes [15, 20, 21] stores 21, and a value past the list's end
            // throws ArgumentOutOfRangeException.
            int formatIndex = XmlConvert.ToInt32(reader.Value);
            style.npn((ushort)formatIndexes[formatIndex]);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
        {
            int builtInId = XmlConvert.ToInt32(reader.Value);
            // The true flag is set only when this attribute is present.
            style.npm((byte)builtInId);
            style.npn(true);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
        {
            // The boolean is stored inverted, so "true" in the XML passes false.
            // XmlConvert.ToBoolean accepts only true, false, 1 or 0 and throws FormatException
            // otherwise.
            style.npn(!XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)))
        {
            // XmlConvert.ToByte throws OverflowException for values above 255.
            style.npn(XmlConvert.ToByte(reader.Value));
        }

        // The record reaches the collection only after every attribute has been applied.
        workbook.InnerStyles.eex(style);
    }

    /// <summary>
    /// Creates a standalone format with parent index workbook.MaxXFCount and apply mode Style,
    /// registers it, and returns a list holding only its index.
    /// </summary>
    private List<int> CreateDefaultFormatIndexes()
    {
        List<int> indexes = new List<int>();
        CellFormat4 format = new CellFormat4((ApplicationHost)workbook.AppImplementation, workbook);
        format.SetStandalone(true);
        CellFormat3 record = format.GetFormatRecord();
        record.afkc((ushort)workbook.MaxXFCount);
        record.afkk(CellFormat3.ApplyMode.Style);
        // The local reference is replaced by what leu returns, so the index comes from that
        // object.
        format = workbook.InnerExtFormats.leu(format);
        indexes.Add(format.GetExtendedFormatIndex());
        return indexes;
    }

    /// <summary>
    /// Parses one format element into a new standalone CellFormat4 and returns it without
    /// registering it. styleIndexes may be null, and context is not read here.
    /// </summary>
    private CellFormat4 ReadExtendedFormat(XmlReader reader, List<int> fontIndexes, List<MellaRio.Core.Spreadsheet.XlsFill> fills, List<MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection> borders, List<int> styleIndexes, bool? applyFlags, string context)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        if (fontIndexes == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        if (fills == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        if (borders == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + reader.LocalName);
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
        {
            throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + reader.LocalName);
        }

        CellFormat4 format = new CellFormat4((ApplicationHost)workbook.AppImplementation, workbook);
        format.SetStandalone(true);
        CellFormat3 record = format.GetFormatRecord();

        // With this attribute present, mode is Cell and the value indexes styleIndexes. For
        // example, 1 with [40, 41] gives parent 41. If styleIndexes is null, the parent is left
        // unset. With no attribute, entry 0 of styleIndexes is used, or, when there is no list,
        // MaxXFCount with mode Style, as in CreateDefaultFormatIndexes.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
        {
            // XmlConvert.ToUInt16 throws for negative values or values above 65535.
            int styleIndex = XmlConvert.ToUInt16(reader.Value);
            if (styleIndexes != null)
            {
                record.afkc((ushort)styleIndexes[styleIndex]);
            }
            record.afkk(CellFormat3.ApplyMode.Cell);
        }
        else if (styleIndexes != null)
        {
            record.afkc((ushort)styleIndexes[0]);
            record.afkk(CellFormat3.ApplyMode.Cell);
        }
        else
        {
            record.afkc((ushort)workbook.MaxXFCount);
            record.afkk(CellFormat3.ApplyMode.Style);
        }

        // Both helpers read further attributes of the same element.
        ReadCellFlags(reader, format, applyFlags);
        ReadFillAndBorderIndices(reader, format, fontIndexes, fills, borders);

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
        {
            if (format.__n6b51d431df5d7f141cbececc())
            {
                format.__n4a44dc15364204a80fe80e90(true);
            }

            short numberFormat = 0;
            // If the text is not a valid short, TryParse leaves 0, so the number format becomes 0.
            // A negative value makes Convert.ToUInt16 throw OverflowException.
            short.TryParse(reader.Value, out numberFormat);
            record.afkd(Convert.ToUInt16(numberFormat));

            // InnerFormats.avra and avqz are scanned in parallel, and the first i where avra[i]
            // equals record.afkf() replaces the value with avqz[i]. For example, with avra [164,
            // 165], avqz [170, 171] and value 165, 171 is stored. Without a match the value is
            // kept.
            for (int i = 0; i < workbook.InnerFormats.avra.Count; i++)
            {
                if ((ushort)workbook.InnerFormats.avra[i] == record.afkf())
                {
                    record.afkd((ushort)workbook.InnerFormats.avqz[i]);
                    break;
                }
            }
        }

        // ReadAlignment returns the reader from attributes to the element, so it has to follow all
        // attribute reads.
        ReadAlignment(reader, record);

        if (format.__n6b51d431df5d7f141cbececc() && !format.__n31489056e0916d59fe3add79())
        {
            format.__n6b51d431df5d7f141cbececc(true);
        }

        return format;
    }

    /// <summary>
    /// Handles the child elements of the current format element. The two known names are
    /// dispatched, and any other child element throws NotImplementedException. An empty element
    /// returns with the reader on it.
    /// </summary>
    private void ReadAlignment(XmlReader reader, CellFormat3 record)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        if (record == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }

        // The earlier MoveToAttribute calls leave the reader on an attribute, where IsEmptyElement
        // is always false. MoveToElement restores the element so the check and the Read apply to
        // it.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }

        // After the loop the reader rests on this element's end tag, which the caller must step
        // past.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
                {
                    ReadAlignmentAttributes(reader, record);
                }
                else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
                {
                    ReadProtection(reader, record);
                }
                else
                {
                    throw new NotImplementedException(reader.LocalName);
                }
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Copies optional alignment attributes onto the record. A wrong node type or name throws
    /// XmlException with no message.
    /// </summary>
    private void ReadAlignmentAttributes(XmlReader reader, CellFormat3 record)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }
        if (record == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException();
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
        {
            throw new XmlException();
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            string horizontal = reader.Value;
            // The name is parsed case-insensitively into XLSXHAlign and unboxed as
            // HorizontalAlignType, so the two enums match by numeric value. An unknown name throws
            // ArgumentException.
            record.afkk((MellaRio.HorizontalAlignType)Enum.Parse(typeof(MellaRio.XLSXHAlign), horizontal, true));
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            // XmlConvert.ToByte rejects values above 255 with OverflowException.
            record.afkk(XmlConvert.ToByte(reader.Value));
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            record.afkk(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            record.afki(XmlConvert.ToUInt16(reader.Value));
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            record.afku(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            record.afky(XmlConvert.ToUInt16(reader.Value));
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            record.afkq(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            string vertical = reader.Value;
            // Parsed the same way as the horizontal value, matching XLSXVAlign to
            // VerticalAlignType by numeric value.
            record.afkk((MellaRio.VerticalAlignType)Enum.Parse(typeof(MellaRio.XLSXVAlign), vertical, true));
        }
    }

    /// <summary>
    /// Reads two optional boolean attributes onto the record through the bool overloads of afki and
    /// afkd, not the ushort overloads called elsewhere in this class.
    /// </summary>
    private void ReadProtection(XmlReader reader, CellFormat3 record)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        if (record == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
        {
            throw new XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        }

        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
        {
            // Any text other than true, false, 1 or 0 makes XmlConvert.ToBoolean throw
            // FormatException.
            record.afki(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
        {
            record.afkd(XmlConvert.ToBoolean(reader.Value));
        }
    }
}
