/*
 * Serializes spreadsheet content as nested XML through an XmlTextWriter. WriteRows walks each
 * row's reader and writes its text, formula, value metadata and an optional cell-data block.
 * WriteRow writes per-cell style entries for a grid, and the remaining helpers write plain,
 * itemized, rotated and rich text bodies. Every element and attribute name comes from
 * RecordTableEnumerator.Decode with a key fixed per method. Each method here closes every element
 * it opens, so the caller must already have the writer inside the intended parent; WriteRow also
 * relies on the formatNames and context fields, and WriteItem on styleSheet.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetXmlWriter
{
    #region Private methods
    /// <summary>
    /// Serializes the rows of cells.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="rows">The rows to write.</param>
    private void WriteRows(XmlTextWriter writer, RowCollection rows)
    {
        // The key is fixed for the whole method and passed to every Decode call that names an
        // element or attribute in a row.
        int key = 9;
        for (int index = 0; index < rows.Count; index++)
        {
            // Each row is read through its own CellReader, and one outer element is opened per row
            // and closed at the bottom of the loop body.
            CellReader reader = rows.GetReader(index);
            writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
            // Blank rows get no text element, but the formula and value-type entries below are
            // still written.
            if (!reader.IsBlank())
                writer.WriteElementString(RecordTableEnumerator.Decode("", key), reader.GetText());

            this.WriteCellContent(writer, reader.GetFormulaData());
            // The value type is always written; the entries after it depend on that type.
            string valueType = ValueFormatter.Format(reader.GetValueType());
            WriteTaggedValue(writer, RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key), valueType);

            // A DateTime value also carries its date serial as an integer.
            if (reader.GetValueType() == CellValueType.DateTime)
                WriteTaggedValue(writer, RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key), ValueFormatter.FormatInt32(reader.GetDateSerial()));

            // An Error value carries its error code, and the block below is skipped for it, so
            // error rows never get minimum, maximum, number, locked or hidden entries.
            if (reader.GetValueType() == CellValueType.Error)
                WriteTaggedValue(writer, RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key), ValueFormatter.FormatInt32(reader.GetErrorCode()));

            if (reader.GetValueType() != CellValueType.Error)
            {
                // Minimum and maximum are written only when non-zero, so a value of exactly 0
                // cannot be told apart from an absent one.
                if (reader.GetMinimum() != 0d)
                    WriteTaggedValue(writer, RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key), ValueFormatter.Format(reader.GetMinimum()));

                if (reader.GetMaximum() != 0d)
                    WriteTaggedValue(writer, RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key), ValueFormatter.Format(reader.GetMaximum()));

                // The number is left out for Boolean and Text values and when it is 0; for
                // example, a numeric row holding 3.5 writes it, while one holding 0 writes
                // nothing.
                if (reader.GetValueType() != CellValueType.Boolean && reader.GetValueType() != CellValueType.Text && reader.GetNumber() != 0d)
                    WriteTaggedValue(writer, RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key), ValueFormatter.Format(reader.GetNumber()));

                // Locked and hidden are flags: the entry is present only when the flag is true,
                // with a fixed decoded value.
                if (reader.IsLocked())
                    WriteTaggedValue(writer, RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key));

                if (reader.IsHidden())
                    WriteTaggedValue(writer, RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key));
            }

            // When the reader returns no cell data, the row ends after its value entries, with no
            // nested block.
            CellData4 data = reader.GetCellData();
            if (data != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
                // Timing is written unless the data is inherited without being overridden.
                if (!data.IsInherited() || data.IsOverridden())
                    this.WriteTiming(writer, data, 2);

                // Non-empty text wins over the shape path, so a cell with both text and a format
                // is written only through WriteCell.
                if (data.GetTextValue() != null && data.GetTextValue().Length > 0)
                {
                    this.WriteCell(writer, data);
                }
                else if (data.GetFormat() != null || data.GetShapeIndex() != 0)
                {
                    FontInfo font = data.GetFont();
                    // When a shape is present but the data has no font of its own, the default
                    // font is used; with a format but no shape, a null font is passed on.
                    if (font == null && data.GetShapeIndex() != 0)
                        font = data.GetDefaultFont();
                    this.WriteShape(writer, font, false, data.GetShapeIndex(), data);
                }

                if (data.HasLink())
                {
                    writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
                    // The link element always carries the formatted item value, plus one fixed
                    // attribute when the link has been visited.
                    string itemValue = this.FormatItemValue(data);
                    writer.WriteAttributeString(RecordTableEnumerator.Decode("", key), itemValue);
                    if (data.IsLinkVisited())
                        writer.WriteAttributeString(RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key));
                    writer.WriteEndElement();
                }

                // WriteProperties reports whether it wrote anything; a shape with no properties
                // still gets an empty element in their place.
                bool hasProperties = this.WriteProperties(writer, data.GetProperties());
                if (!hasProperties && data.GetShapeIndex() != 0)
                    writer.WriteElementString(RecordTableEnumerator.Decode("", key), null);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Serializes the cells of a row.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="grid">The cell grid.</param>
    private void WriteRow(XmlTextWriter writer, CellGrid grid)
    {
        // The method returns without writing when the grid has no range or no cells.
        int key = 15;
        if (grid.GetRange() == null)
            return;

        int count = grid.GetCells().Count;
        if (count == 0)
            return;

        for (int index = 0; index < count; index++)
        {
            CellData5 cell = grid.GetCells().GetItem(index);
            // The tracker position is set for every index before the skip test, so it also moves
            // over cells that are not written.
            context.GetTracker().SetPosition(index);
            bool sameFont = AreEquivalent(grid.GetFont(), cell.GetFont());
            // A cell is written only when it is hidden or its font differs from the grid's font;
            // visible cells that match the grid font produce no element.
            if (!cell.IsHidden() && sameFont)
                continue;

            writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
            int styleIndex = cell.GetStyleIndex();
            // When formatNames has an entry for the style index, that mapped integer is written
            // instead; otherwise the cell's own index is kept.
            if (formatNames != null)
            {
                object mappedIndex = formatNames[styleIndex];
                if (mappedIndex != null)
                    styleIndex = (int)mappedIndex;
            }
            WriteNamedValue(writer, RecordTableEnumerator.Decode("", key), ValueFormatter.FormatInt32(styleIndex));

            // A hidden cell writes only the hidden marker and no font, even when its font differs
            // from the grid's.
            if (cell.IsHidden())
                WriteNamedValue(writer, RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key));
            else if (!sameFont)
                this.WriteShape(writer, cell.GetFont(), false, 0, null);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Serializes the formula of a cell.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="data">The formula data.</param>
    private void WriteCellContent(XmlTextWriter writer, CellFormulaData data)
    {
        int key = 12;
        // A null or empty formula writes nothing at all.
        if (data.GetFormula() == null || data.GetFormula().Length == 0)
            return;

        writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
        // A leading '=' marks a formula: it is stripped, so "=A1+B2" is written as "A1+B2". Any
        // other text goes through FormatLiteral as a literal value.
        if (data.GetFormula()[0] == '=')
        {
            writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
            writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
            writer.WriteString(data.GetFormula().Substring(1));
            writer.WriteEndElement();
            // When reference text exists, it is nested inside the formula element under two fixed
            // decoded attributes.
            if (data.ReferenceText != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
                writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
                writer.WriteAttributeString(RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key));
                writer.WriteEndElement();
                writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
                writer.WriteAttributeString(RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key));
                writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
                writer.WriteString(data.ReferenceText);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
            writer.WriteString(ValueFormatter.FormatLiteral(data.GetFormula()));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes escaped text.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="text">The text to write.</param>
    private void WriteEscapedText(XmlTextWriter writer, string text)
    {
        int key = 6;
        // The text is passed through ValueFormatter.Escape before the writer receives it, then
        // placed inside two nested elements.
        text = ValueFormatter.Escape(text);
        writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
        writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
        writer.WriteString(text);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes escaped text followed by an indexed list of items.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="text">The text to write.</param>
    /// <param name="items">The items to write.</param>
    private void WriteStringItems(XmlTextWriter writer, string text, string[] items)
    {
        int key = 14;
        // The text element is written first; the item list follows only when items is neither null
        // nor empty.
        text = ValueFormatter.Escape(text);
        writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
        writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
        writer.WriteString(text);
        writer.WriteEndElement();
        if (items != null && items.Length != 0)
        {
            writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
            writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
            // The count attribute precedes the items, and each item element carries its zero-based
            // position, so ["a", "b"] gives a count of 2 and indices 0 and 1.
            writer.WriteAttributeString(RecordTableEnumerator.Decode("", key), ValueFormatter.FormatInt32(items.Length));
            writer.WriteEndElement();
            for (int index = 0; index < items.Length; index++)
            {
                writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
                writer.WriteAttributeString(RecordTableEnumerator.Decode("", key), ValueFormatter.FormatInt32(index));
                writer.WriteElementString(RecordTableEnumerator.Decode("", key), items[index]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes the rotation and the kind of a text body.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="kind">The element kind.</param>
    /// <param name="ignoreRotation">Whether the rotation is left out.</param>
    /// <param name="rotation">The rotation; 255 stands for stacked text.</param>
    private void WriteAngleAttribute(XmlTextWriter writer, ElementKind kind, bool ignoreRotation, int rotation)
    {
        int key = 4;
        writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
        if (!ignoreRotation)
        {
            // Rotation is negated and scaled by 60000, so 45 becomes -2700000; the value 255 is
            // written as a fixed decoded constant instead.
            if (rotation != 255)
                writer.WriteAttributeString(RecordTableEnumerator.Decode("", key), ValueFormatter.FormatInt32(rotation * -60000));
            else
                writer.WriteAttributeString(RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key));
        }
        // The anchor attribute is left out for ElementKind.Default.
        if (kind != ElementKind.Default)
        {
            string anchor = ValueFormatter.FormatAnchor(kind);
            writer.WriteAttributeString(RecordTableEnumerator.Decode("", key), anchor);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes the kind and the display mode of a value.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="kind">The element kind.</param>
    /// <param name="mode">The display mode.</param>
    private static void WriteValueAttribute(XmlTextWriter writer, ElementKind kind, DisplayMode mode)
    {
        int key = 18;
        writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
        // The kind attribute is left out for ElementKind.Inherited, and Vertical mode adds one
        // fixed attribute; the empty child element is always written.
        if (kind != ElementKind.Inherited)
        {
            string kindText = ValueFormatter.FormatKind(kind);
            writer.WriteAttributeString(RecordTableEnumerator.Decode("", key), kindText);
        }
        if (mode == DisplayMode.Vertical)
            writer.WriteAttributeString(RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key));
        writer.WriteElementString(RecordTableEnumerator.Decode("", key), null);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes the plain or rich text of an item.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="item">The item to write.</param>
    private void WriteItem(XmlTextWriter writer, CellModel item)
    {
        int key = 0;
        string text = item.GetText();
        // An item with neither plain nor rich text produces no element.
        if (text == null && item.GetRichText() == null)
            return;

        writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
        // Plain text is preferred: rich text is used only when the plain text is null.
        if (text != null)
        {
            this.WriteEscapedText(writer, text);
        }
        else
        {
            writer.WriteStartElement(RecordTableEnumerator.Decode("", key), null);
            // Rotation and kind are written with the rotation never ignored, followed by an empty
            // element, before the rich text body.
            this.WriteAngleAttribute(writer, item.GetKind(), false, item.GetRotation());
            writer.WriteElementString(RecordTableEnumerator.Decode("", key), null);
            RichTextValue richText = RichTextValue.Create(item, styleSheet);
            WriteRichText(writer, richText);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
    #endregion

    #region Internal methods
    /// <summary>
    /// Serializes rich text, one element per formatting run.
    /// </summary>
    /// <param name="writer">The XML writer.</param>
    /// <param name="value">The rich text.</param>
    internal static void WriteRichText(XmlTextWriter writer, RichTextValue value)
    {
        int key = 4;
        writer.WriteStartElement(RecordTableEnumerator.Decode("", key), RecordTableEnumerator.Decode("", key), null);
        WriteNamedValue(writer, value.AttributeName, value.AttributeValue);
        FontInfo defaultFont = value.DefaultFont;

        // With no runs, the whole text is written once with the default font.
        if (value.Runs == null || value.Runs.Count == 0)
        {
            WriteIdentifiedElement(writer, defaultFont, value.Text, value.StyleSheet, value.UseIds);
        }
        else
        {
            int count = value.Runs.Count;
            for (int index = 0; index < count; index++)
            {
                TextRun run = (TextRun)value.Runs[index];
                // Text before the first run and after the last run falls back to the default font.
                // For "Hello World" with one run at start 6 with length 5, "Hello " is written
                // with the default font, then "World" with the run's font; 6 + 5 equals the length
                // 11, so no tail is written.
                if (index == 0 && run.GetStart() != 0)
                    WriteIdentifiedElement(writer, defaultFont, value.Text.Substring(0, run.GetStart()), value.StyleSheet, value.UseIds);

                FontInfo font = run.GetFont();
                // A run without its own font uses the default font.
                if (font == null)
                    font = defaultFont;
                string runText = value.Text.Substring(run.GetStart(), run.GetLength());
                WriteIdentifiedElement(writer, font, runText, value.StyleSheet, value.UseIds);

                if (index == count - 1 && run.GetStart() + run.GetLength() < value.Text.Length)
                    WriteIdentifiedElement(writer, defaultFont, value.Text.Substring(run.GetStart() + run.GetLength()), value.StyleSheet, value.UseIds);
            }
        }

        if (value.Extensions != null)
        {
            // Raw XML stored in the extensions is written unescaped, just before the outer element
            // is closed.
            object rawXml = value.Extensions.GetValue(ValueKind.RawXml);
            if (rawXml != null)
                writer.WriteRaw((string)rawXml);
        }
        writer.WriteEndElement();
        // The writer is flushed after each rich text value, so its output is pushed on before the
        // method returns.
        writer.Flush();
    }
    #endregion
}
