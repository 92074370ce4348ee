/*
 * Serializes a range's data as XML through an XmlTextWriter. WriteNodeWithFlags either writes a
 * formula reference followed by cached entries, or, when there is no formula, writes the entries
 * alone under a suffix chosen from the range's value kind. Cached entries go out flat through
 * WriteEntries or as line-by-line rows through WriteRowGroups. HasNestedEntries and
 * AreAllEntriesValid inspect the range's contents to pick suffixes, and SplitTextIntoRows turns
 * newline-separated texts into a grid. WriteShapeElement wraps a record's data range,
 * WriteShapeProperties writes a format builder's kind, index and value, and HasAnchorData tests a
 * record for border options or anchored items.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Every element opened here is closed before returning, so the caller's writer stays balanced.
    /// When both flags are set, writeRows takes precedence and checkValues is ignored.
    /// </summary>
    private void WriteNodeWithFlags(XmlTextWriter writer, CellRange6 range, bool checkValues, bool writeRows)
    {
        string reference = null;
        bool isNumeric = false;
        string localName;
        // A non-empty formula selects the reference form. A null or empty formula falls through to
        // the literal-entry path further down.
        if ((range.GetFormula() != null) && (range.GetFormula().Length > 0))
        {
            reference = this.FormatReference(range);
            // If the reference can't be formatted, nothing is written at all, not even an empty
            // element.
            if (reference == null)
            {
                return;
            }
            // isNumeric starts true and is recomputed from the range's contents only in the
            // checkValues branch. It later picks the suffix handed to WriteEntries.
            isNumeric = true;
            localName = RecordTableEnumerator.GetString("", 0x13);
            if (writeRows)
            {
                localName = RecordTableEnumerator.GetString("", 0x13);
            }
            else if (checkValues)
            {
                isNumeric = this.HasNestedEntries(range);
                if (isNumeric)
                {
                    localName = RecordTableEnumerator.GetString("", 0x13);
                }
                else
                {
                    localName = RecordTableEnumerator.GetString("", 0x13);
                }
            }
            // The outer element name is a fixed prefix plus localName. The reference goes in its
            // own child element before the cached data.
            writer.WriteStartElement(RecordTableEnumerator.GetString("", 0x13) + localName, null);
            writer.WriteStartElement(RecordTableEnumerator.GetString("", 0x13), null);
            writer.WriteString(reference);
            writer.WriteEndElement();
            // The row path ignores isNumeric; WriteRowGroups chooses its own suffix.
            if (writeRows)
            {
                this.WriteRowGroups(writer, range);
            }
            else
            {
                string str;
                if (isNumeric)
                {
                    str = RecordTableEnumerator.GetString("", 0x13);
                }
                else
                {
                    str = RecordTableEnumerator.GetString("", 0x13);
                }
                this.WriteEntries(writer, range, str);
            }
            writer.WriteEndElement();
            return;
        }
        string suffix;
        // The suffix depends only on whether the value kind is Numeric; every other kind gets the
        // second string.
        if (range.GetValueKind() == PrintOrientation.Numeric)
        {
            suffix = RecordTableEnumerator.GetString("", 0x13);
        }
        else
        {
            suffix = RecordTableEnumerator.GetString("", 0x13);
        }
        // For an Automatic range, when checkValues is false and every non-empty entry passes
        // NameValidator, this overrides the suffix chosen above.
        if ((range.GetValueKind() == PrintOrientation.Automatic) && !checkValues && this.AreAllEntriesValid(range.GetEntries()))
        {
            suffix = RecordTableEnumerator.GetString("", 0x13);
        }
        this.WriteEntries(writer, range, suffix);
    }

    /// <summary>
    /// Empty strings are skipped, so an empty list or a list of only empty entries returns true.
    /// Any exception returns false, for example a null list or a null element whose ToString call
    /// throws.
    /// </summary>
    private bool AreAllEntriesValid(ArrayList entries)
    {
        try
        {
            for (int index = 0; index < entries.Count; index++)
            {
                string str = entries[index].ToString();
                if ((str != "") && !NameValidator.IsValidName(str))
                {
                    return false;
                }
            }
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true for a Numeric-kind range, or when none of the values fetched from its source
    /// has String kind. Returns false when no values come back.
    /// </summary>
    private bool HasNestedEntries(CellRange6 range)
    {
        if (range.GetValueKind() == PrintOrientation.Numeric)
        {
            return true;
        }
        // GetValues fills depth through the ref parameter. Depth 1 means a flat list of
        // CellValue2; any other depth is read as a list of rows.
        int depth = 0;
        ArrayList values = range.GetValues(range.GetSource(), false, ref depth);
        if ((values == null) || (values.Count == 0))
        {
            return false;
        }
        if (depth == 1)
        {
            for (int i = 0; i < values.Count; i++)
            {
                CellValue2 value = (CellValue2) values[i];
                if (value.dataType == CellKind6.String)
                {
                    return false;
                }
            }
            return true;
        }
        // Each element is cast to an ArrayList row. For example, rows [[1,2],[3,"a"]] return false
        // at the "a" cell.
        int count = values.Count;
        for (int i = 0; i < count; i++)
        {
            ArrayList row = (ArrayList) values[i];
            for (int j = 0; j < row.Count; j++)
            {
                CellValue2 value = (CellValue2) row[j];
                if (value.dataType == CellKind6.String)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Walks one line of cells and returns false at the first String-kind cell. When firstRow &lt;
    /// lastRow it goes down firstColumn from firstRow to lastRow and ignores lastColumn. Otherwise
    /// it goes across firstRow from firstColumn to lastColumn and ignores lastRow. For example,
    /// (2,5,3,9) checks rows 2 through 5 in column 3.
    /// </summary>
    private bool IsRangeBlank(RecordTable3 table, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        if (firstRow < lastRow)
        {
            do
            {
                if (!this.HasVisibleContent(table.GetCell(firstRow, firstColumn)))
                {
                    return false;
                }
                firstRow++;
            }
            while (firstRow <= lastRow);
            return true;
        }
        // Because this is a do-while, at least one cell is checked even when firstColumn already
        // exceeds lastColumn.
        do
        {
            if (!this.HasVisibleContent(table.GetCell(firstRow, firstColumn)))
            {
                return false;
            }
            firstColumn++;
        }
        while (firstColumn <= lastColumn);
        return true;
    }

    /// <summary>
    /// A null cell counts as true; only a String-kind cell yields false.
    /// </summary>
    private bool HasVisibleContent(Cell4 cell)
    {
        if (cell == null)
        {
            return true;
        }
        CellKind6 kind = cell.GetKind();
        return kind != CellKind6.String;
    }

    /// <summary>
    /// Transposes the texts. Each text, split at '\n', becomes a column, the row count is the
    /// longest line count, and shorter columns are padded with "". For example, ["a\nb","c"] gives
    /// rows ["a","c"] and ["b",""]. Rows are appended to the list, which is not cleared first, and
    /// each element of texts must be a string or the cast throws.
    /// </summary>
    private void SplitTextIntoRows(ArrayList rows, ArrayList texts)
    {
        int length = 0;
        ArrayList list2 = new ArrayList();
        for (int i = 0; i < texts.Count; i++)
        {
            string str = (string) texts[i];
            char[] separator = new char[] { '\n' };
            string[] source = str.Split(separator);
            if (source.Length > length)
            {
                length = source.Length;
            }
            list2.Add(source);
        }
        for (int num2 = 0; num2 < length; num2++)
        {
            ArrayList item = new ArrayList(texts.Count);
            for (int num3 = 0; num3 < list2.Count; num3++)
            {
                string[] strArray = (string[]) list2[num3];
                if (num2 < strArray.Length)
                {
                    item.Add(strArray[num2]);
                }
                else
                {
                    item.Add("");
                }
            }
            rows.Add(item);
        }
    }

    /// <summary>
    /// Has the same outer element and count structure as WriteEntries, but each split row becomes
    /// its own element. Cells are indexed by column position, and empty cells are skipped, so
    /// indices can have gaps.
    /// </summary>
    private void WriteRowGroups(XmlTextWriter writer, CellRange6 range)
    {
        string str = RecordTableEnumerator.GetString("", 0x10);
        if ((range.GetEntries() != null) && (range.GetEntries().Count > 0))
        {
            ArrayList entries = range.GetEntries();
            int count = entries.Count;
            if (count <= 0)
            {
                return;
            }
            writer.WriteStartElement(RecordTableEnumerator.GetString("", 0x10) + str, null);
            // The count written is the number of source entries, which is the number of columns,
            // not the number of rows.
            this.WriteCodedElement(writer, RecordTableEnumerator.GetString("", 0x10), RecordTableEnumerator.GetString("", 0x10), CodeTranslator.FormatInteger(count));
            ArrayList list = new ArrayList();
            this.SplitTextIntoRows(list, entries);
            for (int num2 = 0; num2 < list.Count; num2++)
            {
                ArrayList list2 = (ArrayList) list[num2];
                writer.WriteStartElement(RecordTableEnumerator.GetString("", 0x10), null);
                for (int num3 = 0; num3 < list2.Count; num3++)
                {
                    string text = (string) list2[num3];
                    if ((text != null) && (text.Length > 0))
                    {
                        writer.WriteStartElement(RecordTableEnumerator.GetString("", 0x10), null);
                        writer.WriteAttributeString(RecordTableEnumerator.GetString("", 0x10), CodeTranslator.FormatInteger(num3));
                        writer.WriteStartElement(RecordTableEnumerator.GetString("", 0x10), null);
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
        // With no entries, an empty element is still written when the entry list exists and the
        // workbook is set, or when a cache with a positive count exists. Otherwise nothing is
        // written.
        if (((range.GetEntries() != null) && (this.workbookContext.GetWorkbook() != null)) || ((range.GetCachedCount() > 0) && range.HasCache()))
        {
            writer.WriteStartElement(RecordTableEnumerator.GetString("", 0x10) + str, null);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The count includes empty entries, but only non-empty entries get an item, each tagged with
    /// its original index. For example, ["x","","y"] writes count 3 and items at indices 0 and 2.
    /// </summary>
    private void WriteEntries(XmlTextWriter writer, CellRange6 range, string suffix)
    {
        if ((range.GetEntries() != null) && (range.GetEntries().Count > 0))
        {
            ArrayList list = range.GetEntries();
            int count = list.Count;
            if (count <= 0)
            {
                return;
            }
            writer.WriteStartElement(RecordTableEnumerator.GetString("", 0x0C) + suffix, null);
            this.WriteCodedElement(writer, RecordTableEnumerator.GetString("", 0x0C), RecordTableEnumerator.GetString("", 0x0C), CodeTranslator.FormatInteger(count));
            for (int num2 = 0; num2 < count; num2++)
            {
                object obj2 = list[num2];
                if ((obj2 != null) && (obj2.ToString().Length > 0))
                {
                    writer.WriteStartElement(RecordTableEnumerator.GetString("", 0x0C), null);
                    writer.WriteAttributeString(RecordTableEnumerator.GetString("", 0x0C), CodeTranslator.FormatInteger(num2));
                    writer.WriteStartElement(RecordTableEnumerator.GetString("", 0x0C), null);
                    writer.WriteString(obj2.ToString());
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
            return;
        }
        if (((range.GetEntries() != null) && (this.workbookContext.GetWorkbook() != null)) || ((range.GetCachedCount() > 0) && range.HasCache()))
        {
            writer.WriteStartElement(RecordTableEnumerator.GetString("", 0x0C) + suffix, null);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes nothing when the record has no data range. Passing false for both flags gives the
    /// plain suffix selection and no row grouping.
    /// </summary>
    private void WriteShapeElement(XmlTextWriter writer, CellRecord3 record)
    {
        if (record.GetDataRange() == null)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.GetString("", 10), null);
        this.WriteNodeWithFlags(writer, record.GetDataRange(), false, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// An Empty kind writes one fixed attribute and stops. The None and Default kinds write no kind
    /// attribute but still write the index and value.
    /// </summary>
    private void WriteShapeProperties(XmlTextWriter writer, AttributeBuilder builder, bool prepare, object owner)
    {
        CellFormatKind kind = builder.GetKind();
        writer.WriteStartElement(RecordTableEnumerator.GetString("", 1), null);
        if (kind == CellFormatKind.Empty)
        {
            this.WriteNamedAttribute(writer, RecordTableEnumerator.GetString("", 1), RecordTableEnumerator.GetString("", 1));
            writer.WriteEndElement();
            return;
        }
        if ((kind != CellFormatKind.None) && (kind != CellFormatKind.Default))
        {
            bool writeKind = true;
            // For a CellRecord7 owner, the kind is left out when the owning CellRecord3's
            // attributes already carry the same kind.
            if (owner is CellRecord7)
            {
                CellRecord3 record = ((CellRecord7) owner).GetOwner();
                AttributeBuilder parent = record.GetAttributes();
                if ((parent != null) && (parent.GetKind() == kind))
                {
                    writeKind = false;
                }
            }
            if (writeKind)
            {
                string str = CodeTranslator.GetDescription(kind);
                this.WriteNamedAttribute(writer, RecordTableEnumerator.GetString("", 1), str);
            }
        }
        // The index attribute is written only for builders that are not marked inherited.
        if (!builder.IsInherited)
        {
            this.WriteNamedAttribute(writer, RecordTableEnumerator.GetString("", 1), CodeTranslator.FormatInteger(builder.GetIndex()));
        }
        // The value is prepared at most once, using the caller's prepare flag, before
        // WriteCellValue reads it.
        if (!builder.GetValue().IsPrepared())
        {
            builder.GetValue().Prepare(prepare);
        }
        this.WriteCellValue(writer, builder.GetValue());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Border options alone are enough to return true. Otherwise, when an item source exists,
    /// returns true if any item in the record's item list has an anchor.
    /// </summary>
    private bool HasAnchorData(CellRecord3 record)
    {
        BorderOptions options = record.GetBorderOptions();
        if (options != null)
        {
            return true;
        }
        if (record.GetItemSource() == null)
        {
            return false;
        }
        ItemList items = record.GetItemList();
        for (int num = 0; num < items.GetCount(); num++)
        {
            CellRecord7 item = items.GetItem(num);
            if (item.GetAnchor() != null)
            {
                return true;
            }
        }
        return false;
    }
}
