/*
 * Reads page layout values and selections from XML into a worksheet: header or footer margin and
 * text, first page number, orientation and centering, the four page margins, and selection
 * records. Each method expects an XmlReader positioned on the element it handles and writes into
 * worksheet.PageSetup or worksheet.Selections. The attribute readers can leave the reader on an
 * attribute, so the child walkers call MoveToElement before testing for an empty element.
 * ReadSheetPageElements passes each matching child to ReadSelections, which reads up to that
 * child's end tag and leaves the caller's Skip to step past it.
 */
using System;
/// <summary>
/// Imports data from reader.
/// </summary>
internal partial class PageBreakReader : MellaRio.Core.Spreadsheet.XlsObject
{
    /// <summary>
    /// Reads the margin and text of a header or footer element.
    /// </summary>
    /// <param name="reader">Input xml reader.</param>
    /// <param name="worksheet">target worksheet.</param>
    private void ReadHeaderFooter(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        int stringKey = 5;
        if (reader == null)
        {
            // Both arguments are checked before the reader is used, so a null fails with
            // ArgumentNullException before any page setup value changes.
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (worksheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        string localName = reader.LocalName;
        // The cast needs the concrete XlsPageSetup, because the inch margin and full string
        // properties are set on that type; any other IPageSetup implementation throws
        // InvalidCastException here.
        MellaRio.Core.Spreadsheet.XlsPageSetup pageSetup = (MellaRio.Core.Spreadsheet.XlsPageSetup)worksheet.PageSetup;
        // Only the element's local name is compared, not its namespace; an element matching
        // neither branch changes nothing.
        if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
        {
            // MoveToAttribute takes a local name and a namespace URI and returns false without
            // moving when the attribute is absent, so a missing attribute leaves the existing
            // value in place.
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
            {
                pageSetup.FooterMarginInch = System.Xml.XmlConvert.ToDouble(reader.Value);
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
            {
                // The text is stored as read, with no parsing.
                pageSetup.FullFooterString = reader.Value;
            }
        }
        else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
        {
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
            {
                pageSetup.HeaderMarginInch = System.Xml.XmlConvert.ToDouble(reader.Value);
            }
            if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
            {
                pageSetup.FullHeaderString = reader.Value;
            }
        }
    }

    /// <summary>
    /// Reads first page number, orientation and centering options.
    /// </summary>
    /// <param name="reader">Input xml reader.</param>
    /// <param name="worksheet">target worksheet.</param>
    private void ReadPageSetupOptions(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        int stringKey = 17;
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (worksheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        MellaRio.Core.IPageSetup pageSetup = worksheet.PageSetup;
        // Orientation is reset to Portrait before the attributes are read, so an element without
        // the orientation attribute yields portrait rather than keeping the earlier value.
        pageSetup.Orientation = MellaRio.PageOrientationType.Portrait;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
        {
            // Automatic numbering is switched off only when an explicit first page number is
            // present; otherwise both properties keep their earlier values.
            pageSetup.AutoFirstPageNumber = false;
            // ToInt32 throws FormatException for non-numeric text and OverflowException for values
            // outside the Int32 range.
            pageSetup.FirstPageNumber = System.Xml.XmlConvert.ToInt32(reader.Value);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
        {
            // Enum.Parse ignores case here, so "landscape" and "Landscape" both match; an unknown
            // name throws ArgumentException, while a numeric string parses even if it names no
            // defined member.
            pageSetup.Orientation = (MellaRio.PageOrientationType)System.Enum.Parse(typeof(MellaRio.PageOrientationType), reader.Value,
            true);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
        {
            // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws FormatException
            // for anything else, such as "yes".
            pageSetup.CenterHorizontally = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
        {
            pageSetup.CenterVertically = System.Xml.XmlConvert.ToBoolean(reader.Value);
        }
    }

    /// <summary>
    /// Reads page margins from the attributes of the current element.
    /// </summary>
    /// <param name="reader">Target xml reader.</param>
    /// <param name="worksheet">target worksheet.</param>
    private void ReadPageMargins(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        int stringKey = 14;
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (worksheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        // Same cast as in ReadHeaderFooter: the margin properties are set through XlsPageSetup,
        // not the interface.
        MellaRio.Core.Spreadsheet.XlsPageSetup pageSetup = (MellaRio.Core.Spreadsheet.XlsPageSetup)worksheet.PageSetup;
        // Each margin is optional and independent, so the order of these four checks has no effect
        // on the result.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
        {
            pageSetup.RightMargin = System.Xml.XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
        {
            pageSetup.LeftMargin = System.Xml.XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
        {
            pageSetup.BottomMargin = System.Xml.XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
        {
            pageSetup.TopMargin = System.Xml.XmlConvert.ToDouble(reader.Value);
        }
    }

    /// <summary>
    /// Walks the children of the current element and reads the selections it contains.
    /// </summary>
    /// <param name="reader">Input xml reader.</param>
    /// <param name="worksheet">target worksheet.</param>
    private void ReadSheetPageElements(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        int stringKey = 19;
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (worksheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        // MoveToElement returns from any attribute to the owning element; on an attribute node
        // IsEmptyElement would be false and the loop below would run on a self-closing element.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }
        // Steps from the start tag to the first child node; the loop then ends on this element's
        // own end tag, which is left for the caller.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                // ReadSelections returns positioned on the matched child's end tag.
                ReadSelections(reader, worksheet);
            }
            // Skip steps past each child with its whole subtree, including text, whitespace and
            // non-matching elements; after ReadSelections it moves past the child's end tag.
            reader.Skip();
        }
    }

    /// <summary>
    /// Reads a selection and adds it to the worksheet.
    /// </summary>
    /// <param name="reader">Input xml reader.</param>
    /// <param name="worksheet">target worksheet.</param>
    private void ReadSelections(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        int stringKey = 5;
        if (reader == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if (worksheet == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        // The record comes from the factory as a Selection record; the cast throws
        // InvalidCastException if the factory returns another type.
        SelectionInfo selection = (SelectionInfo)BiffRecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.Selection);
        // An empty element returned earlier, so no record is added for it; a non-empty one always
        // adds exactly one record, even when none of its children match.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                // Read moves onto the child's text; a child with no text content would put the
                // reader on a different node, whose value is then converted.
                reader.Read();
                // ToByte accepts 0 to 255; values outside that range throw OverflowException.
                selection.azwx(System.Xml.XmlConvert.ToByte(reader.Value));
                // Skip moves from the text to the child's end tag, and the Skip at the end of the
                // loop then moves past that tag.
                reader.Skip();
            }
            // The three checks are not chained with else, so after one match the next check sees
            // the same child's end tag, whose LocalName equals the child's name.
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                reader.Read();
                // ToUInt16 accepts 0 to 65535; larger or negative values throw OverflowException.
                selection.azxa(System.Xml.XmlConvert.ToUInt16(reader.Value));
                reader.Skip();
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                && reader.NamespaceURI == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            {
                reader.Read();
                selection.azwz(System.Xml.XmlConvert.ToUInt16(reader.Value));
                reader.Skip();
            }
            reader.Skip();
        }
        // Exactly one range is stored, built from the values read above.
        SelectionInfo.SelectionRange[] ranges = new SelectionInfo.SelectionRange[1];
        // The first and second arguments repeat one value and the last two repeat another, so the
        // range starts and ends at the same values. The byte cast keeps only the low 8 bits of the
        // 16-bit value in the default unchecked context.
        ranges[0] = new SelectionInfo.SelectionRange(selection.azwy(), selection.azwy(), (byte)selection.azxa(), (byte)selection.azxa());
        selection.azwx(ranges);
        // The record is added only after every child has been read, so a conversion exception
        // leaves the worksheet's selections unchanged.
        worksheet.Selections.Add(selection);
    }
}
