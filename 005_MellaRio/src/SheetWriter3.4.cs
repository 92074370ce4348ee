/*
 * Writes one worksheet element to an XmlTextWriter, and skips the sheet entirely when it has no
 * extension data, no session groups and no row or table content. WriteWorksheet first asks
 * HasContent, which prunes the sheet's sessions and then checks each kind of content. It then
 * writes the sheet's own parts through the WorksheetXmlWriter and splices in stored raw XML around
 * the session groups. Each session is written with its attributes, its eight color elements, an
 * optional date range and its list of entries. Colors and tints go through WriteColor and
 * FormatTint. Stored linked XML has its relationship ids remapped through the extension data's
 * part entries before it is written.
 */
using System;
using System.Xml;
using System.Drawing;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SheetWriter3
{
    /// <summary>
    /// Both context fields are read from the part writer once, in the constructor, and every later
    /// method reads the sheet state through _sheetContext.
    /// </summary>
    private Workbook2 _workbook;
    private SheetContext3 _sheetContext;
    private SheetPartWriter _partWriter;

    internal SheetWriter3(SheetPartWriter partWriter)
    {
        _partWriter = partWriter;
        _workbook = partWriter.Context;
        _sheetContext = partWriter.Workbook;
    }

    internal void WriteWorksheet(XmlTextWriter writer, WorksheetXmlWriter sheetWriter)
    {
        // HasContent has a side effect: it prunes the session list. The session count that
        // WriteSessions checks later is therefore the count after pruning.
        if (!HasContent())
            return;

        // Extension data only counts when its edge style has at least one item. An empty item list
        // is treated the same as having no extension at all.
        EdgeStyle extension = null;
        if (_sheetContext.ExtensionData != null && _sheetContext.ExtensionData.EdgeStyle.Items.Count > 0)
            extension = _sheetContext.ExtensionData.EdgeStyle;

        // Every piece of the sheet is nested inside this element. The order of writes below
        // decides the order of children in the output: sheet parts, header, sessions, linked XML,
        // body, footer.
        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
        sheetWriter.WriteSheet(writer);
        sheetWriter.WriteWorksheet(writer);

        // stored leading xml
        if (extension != null)
        {
            object header = extension.GetValue(AttributeKeys.Header);
            // WriteRaw emits the stored text unescaped, so it must already be well-formed XML to
            // keep the document valid.
            if (header != null)
                writer.WriteRaw((string)header);
        }

        // session groups
        WriteSessions(writer);

        // stored trailing xml
        if (extension != null)
        {
            object value = extension.GetValue(AttributeKeys.LinkedXml);
            // Reaching here means extension is non-null, which required ExtensionData to be
            // non-null. WriteLinkedXml relies on this when it walks PartEntries.
            if (value != null)
                WriteLinkedXml(writer, (string)value);

            value = extension.GetValue(AttributeKeys.Body);
            if (value != null)
                writer.WriteRaw((string)value);

            value = extension.GetValue(AttributeKeys.Footer);
            if (value != null)
                writer.WriteRaw((string)value);
        }

        writer.WriteEndElement();
    }

    private void WriteLinkedXml(XmlTextWriter writer, string xml)
    {
        XmlDocument document = XmlHelper.Load(xml);
        // GetElementsByTagName returns only element nodes, so the cast to XmlElement in the loop
        // cannot fail.
        XmlNodeList nodes = document.GetElementsByTagName(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
        foreach (XmlNode node in nodes)
        {
            XmlElement element = (XmlElement)node;
            XmlAttribute attribute = XmlHelper.GetAttribute(element, RecordTableEnumerator.b("", 3), ValueConverter2.RelationshipNamespace);
            // Only the attribute in the relationship namespace is remapped. Elements without it
            // are left as loaded.
            if (attribute == null)
                continue;

            // remap the part reference to its new id
            foreach (PartEntry entry in _sheetContext.ExtensionData.PartEntries)
            {
                // The loop has no early exit. Every entry is compared with the attribute's current
                // value, and a match overwrites it in place.
                if (entry.OldId == attribute.Value)
                    attribute.Value = entry.NewId;
            }
        }
        // The modified document's root element is serialized and written raw in place of the
        // original string.
        writer.WriteRaw(XmlHelper.GetRoot(document).OuterXml);
    }

    private bool HasContent()
    {
        // Pruning happens before any check, so it runs even when the sheet later turns out to be
        // empty and nothing is written.
        _sheetContext.GetSessions().Prune();

        if (_sheetContext.ExtensionData != null && _sheetContext.ExtensionData.EdgeStyle.Items.Count > 0)
            return true;

        if (_sheetContext.GetSessions().Count > 0)
            return true;

        return HasRowData();
    }

    private bool HasRowData()
    {
        // Rows are checked first. The first row whose HasData(true) is true ends the search
        // without looking at tables.
        for (int rowIndex = 0; rowIndex < _sheetContext.GetRows().Count; rowIndex++)
        {
            Row2 row = _sheetContext.GetRows().GetAt(rowIndex);
            if (row.HasData(true))
                return true;
        }

        if (_sheetContext.GetTables().Count <= 0)
            return false;

        for (int tableIndex = 0; tableIndex < _sheetContext.GetTables().Count; tableIndex++)
        {
            SheetTable table = _sheetContext.GetTables().GetAt(tableIndex);
            CellList cells = table.Cells;
            // A table with a null or empty cell list contributes nothing and is skipped.
            // Otherwise, either cell values or cell formats alone are enough to count as content.
            if (cells == null || cells.Count == 0)
                continue;

            if (cells.HasValues())
                return true;

            if (cells.HasFormats())
                return true;
        }
        return false;
    }

    private void WriteSessions(XmlTextWriter writer)
    {
        // With no sessions, neither wrapper element is written, so no empty container appears in
        // the output.
        if (_sheetContext.GetSessions().Count == 0)
            return;

        // Two wrapper elements are opened, each with its fixed attributes. The two WriteEndElement
        // calls after the loop close them innermost first.
        writer.WriteStartElement(RecordTableEnumerator.b("", 17));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        writer.WriteStartElement(RecordTableEnumerator.b("", 17));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));

        foreach (ExportSession session in _sheetContext.GetSessions())
        {
            WriteSession(writer, session);
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteSession(XmlTextWriter writer, ExportSession session)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 14));
        // Attributes must be written before any child element. XmlTextWriter cannot add attributes
        // to an element once content has started, so this call has to come first.
        WriteSessionAttributes(writer, session);

        // colors
        WriteColor(writer, RecordTableEnumerator.b("", 14), session.GetSeriesColor());
        WriteColor(writer, RecordTableEnumerator.b("", 14), session.GetNegativeColor());
        WriteColor(writer, RecordTableEnumerator.b("", 14), session.GetAxisColor());
        WriteColor(writer, RecordTableEnumerator.b("", 14), session.GetMarkersColor());
        WriteColor(writer, RecordTableEnumerator.b("", 14), session.GetFirstColor());
        WriteColor(writer, RecordTableEnumerator.b("", 14), session.GetLastColor());
        WriteColor(writer, RecordTableEnumerator.b("", 14), session.GetHighColor());
        WriteColor(writer, RecordTableEnumerator.b("", 14), session.GetLowColor());

        // The date range is written as a child element only when it is non-null.
        // WriteSessionAttributes adds a matching flag attribute under the same condition.
        string dateRange = session.GetDateRange();
        if (dateRange != null)
            writer.WriteElementString(RecordTableEnumerator.b("", 14), dateRange);

        // entries
        writer.WriteStartElement(RecordTableEnumerator.b("", 14));
        foreach (BorderEntry entry in session.GetEntries())
        {
            WriteEntry(writer, entry);
        }
        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    private void WriteEntry(XmlTextWriter writer, BorderEntry entry)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
        writer.WriteElementString(RecordTableEnumerator.b("", 9), entry.GetFormula());
        // The reference text is built from the entry's target together with its owner by
        // DateConverter.ToReference.
        writer.WriteElementString(RecordTableEnumerator.b("", 9), DateConverter.ToReference(entry.GetTarget(), entry.GetOwner()));
        writer.WriteEndElement();
    }

    private void WriteColor(XmlTextWriter writer, string name, CellsColor color)
    {
        ColorRecord record = color.Record;
        // The element name is a fixed prefix joined to the caller-supplied name. The same prefix
        // starts the literal color values below.
        writer.WriteStartElement(RecordTableEnumerator.b("", 6) + name);

        // Theme and RGB colors carry their value and an optional tint, and a tint of exactly zero
        // is omitted. Any other kind writes the resolved color.Color and never writes a tint.
        if (record.GetKind() == ColorChannel.Theme)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), ValueConverter2.ToThemeText(record.GetValue()));
            if (record.GetTint() != 0d)
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), FormatTint(record.GetTint()));
        }
        else if (record.GetKind() == ColorChannel.Rgb)
        {
            // The record's value is used as a packed 32-bit ARGB integer for Color.FromArgb.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6) + ValueConverter2.ToText(Color.FromArgb(record.GetValue())));
            if (record.GetTint() != 0d)
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), FormatTint(record.GetTint()));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6) + ValueConverter2.ToText(color.Color));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Callers only pass nonzero tints. A tint within 0.0001 of one of the fixed values below is
    /// returned as a fixed string, and anything else is formatted as a number.
    /// </summary>
    private string FormatTint(double tint)
    {
        double tolerance = 0.0001;

        if (tint < 0d)
        {
            // For example, with tint -0.49998, shifted is near zero and the first fixed string is
            // returned. With tint -0.25, shifted is about 0.25, which is positive, and tint +
            // 0.249977 is within tolerance, so the second fixed string is returned.
            double shifted = tint + 0.499984740745262;
            if (Math.Abs(shifted) < tolerance)
                return RecordTableEnumerator.b("", 9);

            if (shifted > 0d && Math.Abs(tint + 0.249977111117893) < tolerance)
                return RecordTableEnumerator.b("", 9);
        }
        else
        {
            // Positive tints are first compared with 0.39998. Larger tints are then checked
            // against 0.49998 and 0.79998, and smaller ones against 0.34999 and 0.24998.
            double difference = tint - 0.3999755851924192;
            if (Math.Abs(difference) < tolerance)
                return RecordTableEnumerator.b("", 9);

            if (difference > 0d)
            {
                difference = tint - 0.499984740745262;
                if (Math.Abs(difference) < tolerance)
                    return RecordTableEnumerator.b("", 9);

                if (difference > 0d && Math.Abs(tint - 0.7999816888943144) < tolerance)
                    return RecordTableEnumerator.b("", 9);
            }
            else
            {
                difference = tint - 0.3499862666707358;
                if (Math.Abs(difference) < tolerance)
                    return RecordTableEnumerator.b("", 9);

                if (difference < 0d && Math.Abs(tint - 0.249977111117893) < tolerance)
                    return RecordTableEnumerator.b("", 9);
            }
        }

        // For example, tint 0.6 is above 0.39998, is 0.1 away from 0.49998 and is not near
        // 0.79998, so it falls through and is formatted with ValueConverter2.ToText.
        return ValueConverter2.ToText(tint);
    }

    private void WriteSessionAttributes(XmlTextWriter writer, ExportSession session)
    {
        // The explicit maximum and minimum values are written only when their axis mode is Custom.
        // Otherwise the values are left out.
        if (session.GetMaxAxisMode() == SortOrder2.Custom)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueConverter2.ToText(session.GetMaxValue()));

        if (session.GetMinAxisMode() == SortOrder2.Custom)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueConverter2.ToText(session.GetMinValue()));

        // The line weight is written only for Line sessions, and only when it differs from 0.75 by
        // exact double comparison.
        if (session.GetKind() == SessionKind.Line && session.GetLineWeight() != 0.75)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueConverter2.ToText(session.GetLineWeight()));

        // The kind attribute is omitted for Line, so Line is what an absent attribute means.
        if (session.GetKind() != SessionKind.Line)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueConverter2.ToText(session.GetKind()));

        if (session.GetDateRange() != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));

        // Each remaining attribute is written only when it differs from its default state: an
        // empty-cell mode other than Gap, a true flag, or an axis mode other than Individual. The
        // markers flag is additionally limited to Line sessions.
        if (session.GetEmptyCellMode() != FillKind2.Gap)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueConverter2.ToText(session.GetEmptyCellMode()));

        if (session.GetKind() == SessionKind.Line && session.ShowMarkers())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));

        if (session.ShowHigh())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));

        if (session.ShowLow())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));

        if (session.ShowFirst())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));

        if (session.ShowLast())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));

        if (session.ShowNegative())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));

        if (session.ShowAxis())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));

        if (session.ShowHidden())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));

        if (session.GetMinAxisMode() != SortOrder2.Individual)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueConverter2.ToText(session.GetMinAxisMode()));

        if (session.GetMaxAxisMode() != SortOrder2.Individual)
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), ValueConverter2.ToText(session.GetMaxAxisMode()));

        if (session.IsRightToLeft())
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
    }
}
