/*
 * Writes record data as nested XML elements through an XmlTextWriter. WriteRecord picks one of two
 * forms: a reference form, made of a reference element followed by the cached items, or a literal
 * form that holds only the items. The outer element name depends on the multiLevel and validate
 * flags and, when validating, on whether any cell holds a string. Multi-level items are split on
 * newlines into levels by SplitLines and written by WriteItems, while flat items go through
 * WriteNamedItems. The remaining methods write format elements or test cells for string content.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// The reference form is used only when the source's format string is non-empty; otherwise the
    /// method falls through to the literal form below.
    /// </summary>
    private void WriteRecord(XmlTextWriter writer, Archive source, bool validate, bool multiLevel)
    {
        string format = source.__n4b227777d4dd1fc61c6f884f();
        if (format != null && format.Length > 0)
        {
            // A null reference ends the method before any element is opened, so nothing is written
            // for this record.
            string reference = this.FormatReference(source);
            if (reference == null)
            {
                return;
            }
            // This stays true unless ValidateCells runs and finds a string, so without validation
            // the first cache name is chosen.
            bool numeric = true;
            string suffix = RecordTableEnumerator.b("", 13);
            // multiLevel takes precedence over validate, so ValidateCells is never called for
            // multi-level records.
            if (multiLevel)
            {
                suffix = RecordTableEnumerator.b("", 13);
            }
            else if (validate)
            {
                numeric = this.ValidateCells(source);
                if (numeric)
                {
                    suffix = RecordTableEnumerator.b("", 13);
                }
                else
                {
                    suffix = RecordTableEnumerator.b("", 13);
                }
            }
            // The outer element is named by a fixed prefix plus the chosen suffix, and it is
            // closed only after the reference child and all items are written.
            writer.WriteStartElement(RecordTableEnumerator.b("", 13) + suffix, null);
            writer.WriteStartElement(RecordTableEnumerator.b("", 13), null);
            writer.WriteString(reference);
            writer.WriteEndElement();
            if (multiLevel)
            {
                this.WriteItems(writer, source);
            }
            else
            {
                string cacheName;
                if (numeric)
                {
                    cacheName = RecordTableEnumerator.b("", 13);
                }
                else
                {
                    cacheName = RecordTableEnumerator.b("", 13);
                }
                this.WriteNamedItems(writer, source, cacheName);
            }
            writer.WriteEndElement();
            return;
        }

        // In the literal form, Number records get the first name and every other kind gets the
        // second.
        RecordKind2 kind = source.__ne629fa6598d732768f7c726b();
        string literalName;
        if (kind == RecordKind2.Number)
        {
            literalName = RecordTableEnumerator.b("", 13);
        }
        else
        {
            literalName = RecordTableEnumerator.b("", 13);
        }
        // MultiLevel records switch names only when not validating and when HasOnlyContent accepts
        // every item.
        if (kind == RecordKind2.MultiLevel && !validate && this.HasOnlyContent(source.__n4e07408562bedb8b60ce05c1()))
        {
            literalName = RecordTableEnumerator.b("", 13);
        }
        this.WriteNamedItems(writer, source, literalName);
    }

    /// <summary>
    /// An empty list returns true, and text that is empty counts as acceptable. Any other text must
    /// pass AddressValidator.azzq. An exception, such as ToString on a null element, counts as a
    /// failure instead of propagating.
    /// </summary>
    private bool HasOnlyContent(ArrayList values)
    {
        for (int i = 0; i < values.Count; i++)
        {
            try
            {
                string text = values[i].ToString();
                if (text != "" && !AddressValidator.azzq(text))
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        return true;
    }

    private bool ValidateCells(Archive source)
    {
        // Number records count as valid without fetching their values.
        if (source.__ne629fa6598d732768f7c726b() == RecordKind2.Number)
        {
            return true;
        }
        int dimension = 0;
        // The ref argument receives the shape of the returned data. A value of 1 means a flat list
        // of CellValue2, and any other value is read as a list of rows, each an ArrayList of
        // CellValue2.
        ArrayList values = source.__n5feceb66ffc86f38d952786c(source.__nd4735e3a265e16eee03f5971(), false, ref dimension);
        // Missing or empty data is reported as not valid, which makes WriteRecord use the string
        // variant.
        if (values == null || values.Count == 0)
        {
            return false;
        }
        if (dimension == 1)
        {
            for (int i = 0; i < values.Count; i++)
            {
                CellValue2 value = (CellValue2)values[i];
                if (value.hbo == ValueKind6.String)
                {
                    return false;
                }
            }
            return true;
        }
        int rowCount = values.Count;
        for (int row = 0; row < rowCount; row++)
        {
            ArrayList cells = (ArrayList)values[row];
            for (int column = 0; column < cells.Count; column++)
            {
                CellValue2 value = (CellValue2)cells[column];
                if (value.hbo == ValueKind6.String)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// When firstRow is less than lastRow, the method walks down column firstColumn only; otherwise
    /// it walks across row firstRow. For example, rows 2..4 check (2,firstColumn), (3,firstColumn)
    /// and (4,firstColumn). Because do-while is used, the first cell is checked even when the range
    /// is empty.
    /// </summary>
    private bool CanMergeRange(Worksheet2 sheet, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        if (firstRow < lastRow)
        {
            do
            {
                if (!this.IsNotEmptyReference(sheet.afol(firstRow, firstColumn)))
                {
                    return false;
                }
                firstRow++;
            }
            while (firstRow <= lastRow);
            return true;
        }
        do
        {
            if (!this.IsNotEmptyReference(sheet.afol(firstRow, firstColumn)))
            {
                return false;
            }
            firstColumn++;
        }
        while (firstColumn <= lastColumn);
        return true;
    }

    /// <summary>
    /// A missing cell passes; only a cell whose kind is String fails.
    /// </summary>
    private bool IsNotEmptyReference(CellRecord3 cell)
    {
        if (cell == null)
        {
            return true;
        }
        ValueKind6 kind = cell.tpz();
        return kind != ValueKind6.String;
    }

    /// <summary>
    /// Each string becomes one column, and each newline-separated line becomes one level. For
    /// example, ["a\nb", "c"] gives levelCount 2, so the levels are ["a","c"] and ["b",""]. A null
    /// entry is treated as "". Only '\n' splits, so "\r\n" leaves '\r' on the line. An empty source
    /// adds no levels.
    /// </summary>
    private void SplitLines(ArrayList target, ArrayList source)
    {
        int levelCount = 0;
        ArrayList parts = new ArrayList();
        for (int i = 0; i < source.Count; i++)
        {
            string text = (string)source[i] ?? "";
            string[] lines = text.Split(new char[] { '\n' });
            if (lines.Length > levelCount)
            {
                levelCount = lines.Length;
            }
            parts.Add(lines);
        }
        for (int level = 0; level < levelCount; level++)
        {
            ArrayList levelItems = new ArrayList(source.Count);
            for (int i = 0; i < parts.Count; i++)
            {
                string[] lines = (string[])parts[i];
                if (level < lines.Length)
                {
                    levelItems.Add(lines[level]);
                }
                else
                {
                    levelItems.Add("");
                }
            }
            target.Add(levelItems);
        }
    }

    /// <summary>
    /// The count element holds the number of original items, not the number of levels. Within a
    /// level, each written entry carries the item's original index, so empty lines leave gaps
    /// instead of renumbering.
    /// </summary>
    private void WriteItems(XmlTextWriter writer, Archive source)
    {
        string suffix = RecordTableEnumerator.b("", 6);
        ArrayList items = source.__n4e07408562bedb8b60ce05c1();
        if (items != null && items.Count > 0)
        {
            int count = items.Count;
            writer.WriteStartElement(RecordTableEnumerator.b("", 6) + suffix, null);
            WriteElementWithValue(writer, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), NumberFormatter3.ameb(count));
            ArrayList levels = new ArrayList();
            this.SplitLines(levels, items);
            for (int levelIndex = 0; levelIndex < levels.Count; levelIndex++)
            {
                ArrayList level = (ArrayList)levels[levelIndex];
                writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
                for (int i = 0; i < level.Count; i++)
                {
                    string text = (string)level[i];
                    if (text != null && text.Length > 0)
                    {
                        writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
                        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), NumberFormatter3.ameb(i));
                        writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
                        writer.WriteString(text);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return;
        }
        // For a missing or empty item list, an empty element is still written if the list exists
        // and Records.PageName is set, or if both source conditions hold; otherwise nothing is
        // written.
        if ((items != null && Records.PageName != null) || (source.__n19581e27de7ced00ff1ce50b() > 0 && source.__n6b86b273ff34fce19d6b804e()))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 6) + suffix, null);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the item count, then one indexed entry per value whose text is non-empty. For
    /// example, ["x", "", "y"] writes count 3 with entries for indices 0 and 2 only.
    /// </summary>
    private void WriteNamedItems(XmlTextWriter writer, Archive source, string name)
    {
        ArrayList items = source.__n4e07408562bedb8b60ce05c1();
        if (items != null && items.Count > 0)
        {
            int count = items.Count;
            writer.WriteStartElement(RecordTableEnumerator.b("", 12) + name, null);
            WriteElementWithValue(writer, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), NumberFormatter3.ameb(count));
            for (int i = 0; i < count; i++)
            {
                object value = items[i];
                if (value != null && value.ToString().Length > 0)
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 12), NumberFormatter3.ameb(i));
                    writer.WriteStartElement(RecordTableEnumerator.b("", 12), null);
                    writer.WriteString(value.ToString());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            return;
        }
        if ((items != null && Records.PageName != null) || (source.__n19581e27de7ced00ff1ce50b() > 0 && source.__n6b86b273ff34fce19d6b804e()))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 12) + name, null);
            writer.WriteEndElement();
        }
    }

    private void WriteFormula(XmlTextWriter writer, RecordSource source)
    {
        // Without a nested record, not even the wrapper element is written.
        if (source.atbt() == null)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
        // Both flags are false, so a reference record uses the default suffix and the first cache
        // name without validating cells.
        this.WriteRecord(writer, source.atbt(), false, false);
        writer.WriteEndElement();
    }

    private void WriteCell(XmlTextWriter writer, ShapeFormat format, bool flag, object parent)
    {
        CellKind kind = format.Kind();
        writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
        // A deleted kind writes a single marker element and closes, skipping the kind, the size
        // and the text body.
        if (kind == CellKind.Deleted)
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
            writer.WriteEndElement();
            return;
        }
        if (kind != CellKind.None && kind != CellKind.Default)
        {
            // The kind is written only when the parent is a CellElement whose format has a
            // different kind, or when there is no such parent format to compare with.
            bool differs = true;
            if (parent is CellElement)
            {
                RecordSource parentSource = ((CellElement)parent).aahc();
                ShapeFormat parentFormat = parentSource.atcq();
                if (parentFormat != null && parentFormat.Kind() == kind)
                {
                    differs = false;
                }
            }
            if (differs)
            {
                string text = NumberFormatter3.amcm(kind);
                WriteNamedElement(writer, RecordTableEnumerator.b("", 16), text);
            }
        }
        // The font size is emitted only while NeedsRefresh is false.
        if (!format.NeedsRefresh)
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 16), NumberFormatter3.ameb(format.FontSize()));
        }
        // fjx(flag) must run before WriteTextBody so that the body reflects it, and it runs only
        // when fke() reports false.
        if (!format.Text().fke())
        {
            format.Text().fjx(flag);
        }
        this.WriteTextBody(writer, format.Text());
        writer.WriteEndElement();
    }

    private bool HasTextRuns(RecordSource source)
    {
        // A non-null atci result alone is enough to return true.
        CellRecord2 record = source.atci();
        if (record != null)
        {
            return true;
        }
        // Without ataz there is nothing to scan, so the method returns false. Otherwise it returns
        // true as soon as an element in atav has a non-null aahy.
        if (source.ataz() == null)
        {
            return false;
        }
        ElementList elements = source.atav();
        for (int i = 0; i < elements.jyk(); i++)
        {
            CellElement element = elements.jyg(i);
            if (element.aahy() != null)
            {
                return true;
            }
        }
        return false;
    }
}
