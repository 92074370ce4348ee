/*
 * Reads the style part of a spreadsheet XML document with an XmlReader into the workbook held in
 * asmy. ReadStyleSection clears asmy.InnerStyles. For each matching child element it has
 * ReadStyleAttributes turn that element's attributes into a StyleRecord3, which is added with efx.
 * ReadExtendedFormat builds one CellFormat3 from an element: it picks the parent index and kind,
 * maps the number format id through asmy.InnerFormats, then lets ReadFormatBody pass child
 * elements to ReadAlignmentAttributes and ReadFormatFlags, which write into the format's
 * BooleanOption. Index lists passed in turn positions in the XML into workbook indexes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2
{
    private void ReadStyleSection(XmlReader reader, List<int> formatIndexes)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (formatIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 19))
        {
            throw new XmlException(RecordTableEnumerator.b("", 19) + reader.Name);
        }
        // Read moves past the section's start element so the loop sees its children; the loop
        // stops at the first EndElement at that depth and leaves the closing tag for the caller.
        reader.Read();
        // Existing styles are dropped first, so after the call InnerStyles holds the records built
        // from this section, in document order.
        asmy.InnerStyles.Clear();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 19))
                {
                    this.ReadStyleAttributes(reader, formatIndexes);
                }
                else
                {
                    // Other elements are walked node by node with Read until the reader stands on
                    // the end tag of the named element; the Skip below then steps past it.
                    while (true)
                    {
                        if (reader.LocalName != RecordTableEnumerator.b("", 19))
                        {
                            reader.Read();
                        }
                        else if (reader.LocalName == RecordTableEnumerator.b("", 19) && reader.NodeType == XmlNodeType.EndElement)
                        {
                            reader.Read();
                        }
                        else
                        {
                            break;
                        }
                        if (reader.LocalName == RecordTableEnumerator.b("", 19) && reader.NodeType == XmlNodeType.EndElement)
                        {
                            break;
                        }
                    }
                }
            }
            // Skip moves past the current node and its subtree, so each child is handled once.
            reader.Skip();
        }
    }

    private void ReadStyleAttributes(XmlReader reader, List<int> formatIndexes)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (formatIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 0))
        {
            throw new XmlException(RecordTableEnumerator.b("", 0) + reader.LocalName);
        }
        StyleRecord3 record = (StyleRecord3)BiffRecordFactory.CreateRecord(TBIFFRecord.Style);
        // Every attribute is optional; each one present sets one field of the record, and absent
        // ones leave the record as BiffRecordFactory created it.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            record.nqx(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            // The value is a position in formatIndexes, not a workbook index: value 2 stores
            // formatIndexes[2], and a position past the end of the list throws
            // ArgumentOutOfRangeException.
            int formatIndex = XmlConvert.ToInt32(reader.Value);
            record.nqx((ushort)formatIndexes[formatIndex]);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            int builtInId = XmlConvert.ToInt32(reader.Value);
            // The id is narrowed to a byte, and any style carrying this attribute also gets
            // nqx(true).
            record.nqw((byte)builtInId);
            record.nqx(true);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            // The stored flag is the inverse of the XML value, so "true" or "1" passes false.
            record.nqx(!XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 0)))
        {
            // XmlConvert.ToByte throws OverflowException for values outside 0–255.
            record.nqx(XmlConvert.ToByte(reader.Value));
        }
        asmy.InnerStyles.efx(record);
    }

    /// <summary>
    /// Builds a style-kind format whose parent index is asmy.MaxXFCount, registers it and returns a
    /// one-element list holding its index.
    /// </summary>
    private List<int> CreateDefaultFormat()
    {
        List<int> indexes = new List<int>();
        CellFormat3 format = new CellFormat3((IWorkbookApplication)asmy.AppImplementation, asmy);
        format.kzg(true);
        BooleanOption option = format.kzt();
        option.afln((ushort)asmy.MaxXFCount);
        option.aflv(BooleanOption.FormatFlag.Style);
        // Only the instance returned by lge is used afterwards, so the recorded index is the one
        // that object reports through kzs.
        format = asmy.InnerExtFormats.lge(format);
        indexes.Add(format.kzs());
        return indexes;
    }

    private CellFormat3 ReadExtendedFormat(XmlReader reader, List<int> fontIndexes, List<XlsFill> fills, List<XlsBordersCollection> borders, List<int> styleIndexes, Nullable<bool> applyFlags, string name)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (fontIndexes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (fills == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (borders == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 10))
        {
            throw new XmlException(RecordTableEnumerator.b("", 10) + reader.LocalName);
        }
        CellFormat3 format = new CellFormat3((IWorkbookApplication)asmy.AppImplementation, asmy);
        format.kzg(true);
        BooleanOption option = format.kzt();
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            // The value is parsed as unsigned 16-bit, so negative or larger numbers throw. With a
            // list, value 1 makes the parent styleIndexes[1]; without one, only the Cell kind is
            // set.
            int styleIndex = XmlConvert.ToUInt16(reader.Value);
            if (styleIndexes != null)
            {
                option.afln((ushort)styleIndexes[styleIndex]);
            }
            option.aflv(BooleanOption.FormatFlag.Cell);
        }
        else if (styleIndexes == null)
        {
            // With no attribute and no style list, the format becomes style-kind with parent
            // asmy.MaxXFCount, the same setup as CreateDefaultFormat.
            option.afln((ushort)asmy.MaxXFCount);
            option.aflv(BooleanOption.FormatFlag.Style);
        }
        else
        {
            // Without the attribute but with a list, the first style index becomes the parent, so
            // styleIndexes must not be empty here.
            option.afln((ushort)styleIndexes[0]);
            option.aflv(BooleanOption.FormatFlag.Cell);
        }
        // All attributes are read before ReadFormatBody, because that method moves the reader back
        // to the element and on into its children.
        this.ReadFlagAttributes(reader, format, applyFlags);
        this.ReadCellFormats(reader, format, fontIndexes, fills, borders);
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            if (format.__n6b51d431df5d7f141cbececc())
            {
                format.__n4a44dc15364204a80fe80e90(true);
            }
            short numberFormat = 0;
            // TryParse leaves 0 for non-numeric text, so "abc" gives id 0; a negative value such
            // as "-1" makes Convert.ToUInt16 throw OverflowException.
            short.TryParse(reader.Value, out numberFormat);
            option.aflo(Convert.ToUInt16(numberFormat));
            // The id is looked up in avsm and, at the first equal entry, replaced by the avsl
            // value at the same position: if avsm[3] matches, avsl[3] is stored. Ids with no match
            // stay as parsed.
            for (int i = 0; i < asmy.InnerFormats.avsm.Count; i++)
            {
                if ((ushort)asmy.InnerFormats.avsm[i] == option.aflq())
                {
                    option.aflo((ushort)asmy.InnerFormats.avsl[i]);
                    break;
                }
            }
        }
        this.ReadFormatBody(reader, option);
        if (format.__n6b51d431df5d7f141cbececc() && !format.__n31489056e0916d59fe3add79())
        {
            format.__n6b51d431df5d7f141cbececc(true);
        }
        return format;
    }

    private void ReadFormatBody(XmlReader reader, BooleanOption option)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (option == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        // The attribute reads above leave the reader on an attribute node; MoveToElement returns
        // it to the element so IsEmptyElement and Read refer to the element itself.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName == RecordTableEnumerator.b("", 3))
                {
                    this.ReadAlignmentAttributes(reader, option);
                }
                else if (localName == RecordTableEnumerator.b("", 3))
                {
                    this.ReadFormatFlags(reader, option);
                }
                else
                {
                    // A child element with any other name stops the read with
                    // NotImplementedException carrying that name.
                    throw new NotImplementedException(reader.LocalName);
                }
            }
            reader.Skip();
        }
    }

    private void ReadAlignmentAttributes(XmlReader reader, BooleanOption option)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (option == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 8))
        {
            throw new XmlException();
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            string horizontal = reader.Value;
            // The text is parsed case-insensitively as XLSXHAlign and cast to HorizontalAlignType
            // by numeric value, so the two enums must line up; an unknown name makes Enum.Parse
            // throw ArgumentException.
            option.aflv((HorizontalAlignType)Enum.Parse(typeof(XLSXHAlign), horizontal, true));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            // XmlConvert.ToByte accepts only 0–255 and throws OverflowException otherwise.
            option.aflv(XmlConvert.ToByte(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            option.aflv(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            option.aflt(XmlConvert.ToUInt16(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            option.afmf(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            option.afmj(XmlConvert.ToUInt16(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            option.afmb(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 8)))
        {
            string vertical = reader.Value;
            // Parsed the same way as the horizontal value: XLSXVAlign is cast by number to
            // VerticalAlignType.
            option.aflv((VerticalAlignType)Enum.Parse(typeof(XLSXVAlign), vertical, true));
        }
    }

    private void ReadFormatFlags(XmlReader reader, BooleanOption option)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (option == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 3))
        {
            throw new XmlException(RecordTableEnumerator.b("", 3));
        }
        // Each of the two attributes is optional and sets one boolean on the option; absent
        // attributes leave the option unchanged.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
        {
            option.aflt(XmlConvert.ToBoolean(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
        {
            option.aflo(XmlConvert.ToBoolean(reader.Value));
        }
    }
}
