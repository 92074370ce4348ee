/*
 * Writes cell value content as XML through an XmlTextWriter, with every element and attribute name
 * taken from RecordTableEnumerator.b. WriteSection calls WriteElement. When the value has
 * non-empty text from __n4b227777d4dd1fc61c6f884f, WriteElement wraps the quoted text together
 * with either newline-split rows (WriteRows, fed by SplitRows) or a flat indexed list
 * (WriteNamedElement); otherwise it writes only the flat list. HasValidNodes and HasNonBlankItems
 * choose the element-name suffix by scanning for error values or items that fail validation.
 * WriteCell writes a record's weight, index and nested element, and HasData, IsRangeBlank and
 * HasValidType are predicates over containers and cells.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// multiLevel takes precedence over checkNodes, and checkNodes is read only when multiLevel is
    /// false; if QuoteFormulaText returns null, nothing at all is written for this value.
    /// </summary>
    private void WriteElement(XmlTextWriter writer, CellValue3 value, bool checkNodes, bool multiLevel)
    {
        string formula;
        bool hasNodes;
        string suffix;
        string name;
        if (value.__n4b227777d4dd1fc61c6f884f() != null && value.__n4b227777d4dd1fc61c6f884f().Length > 0)
        {
            formula = QuoteFormulaText(value);
            if (formula == null)
            {
                return;
            }
            // hasNodes starts as true so that, with both flags false, the flat branch below picks
            // the first name.
            hasNodes = true;
            suffix = RecordTableEnumerator.b("", 19);
            if (multiLevel)
            {
                suffix = RecordTableEnumerator.b("", 19);
            }
            else if (checkNodes)
            {
                hasNodes = HasValidNodes(value);
                if (hasNodes)
                {
                    suffix = RecordTableEnumerator.b("", 19);
                }
                else
                {
                    suffix = RecordTableEnumerator.b("", 19);
                }
            }
            // The outer element stays open until the final WriteEndElement of this branch, so the
            // quoted text and the item list both become its children.
            writer.WriteStartElement(RecordTableEnumerator.b("", 19) + suffix, null);
            writer.WriteStartElement(RecordTableEnumerator.b("", 19), null);
            writer.WriteString(formula);
            writer.WriteEndElement();
            if (multiLevel)
            {
                WriteRows(writer, value);
            }
            else
            {
                if (hasNodes)
                {
                    name = RecordTableEnumerator.b("", 19);
                }
                else
                {
                    name = RecordTableEnumerator.b("", 19);
                }
                WriteNamedElement(writer, value, name);
            }
            writer.WriteEndElement();
            return;
        }

        // Without text the name follows the cell type, and an Auto cell switches name only when
        // checkNodes is false and every non-empty item passes HasNonBlankItems.
        if (value.__ne629fa6598d732768f7c726b() == CellType4.Text)
        {
            name = RecordTableEnumerator.b("", 19);
        }
        else
        {
            name = RecordTableEnumerator.b("", 19);
        }
        if (value.__ne629fa6598d732768f7c726b() == CellType4.Auto && !checkNodes
            && HasNonBlankItems(value.__n4e07408562bedb8b60ce05c1()))
        {
            name = RecordTableEnumerator.b("", 19);
        }
        WriteNamedElement(writer, value, name);
    }

    /// <summary>
    /// Empty strings are skipped, so an empty list or one holding only empty strings gives true;
    /// the first item that fails BoundsValidator.azjv, or whose ToString throws (a null item does),
    /// gives false; for example ["", "x"] returns whatever azjv("x") returns.
    /// </summary>
    private bool HasNonBlankItems(ArrayList items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            try
            {
                string text = items[i].ToString();
                if (text == "")
                {
                    continue;
                }
                if (!BoundsValidator.azjv(text))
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

    /// <summary>
    /// Text cells pass at once; for other types __n5feceb66ffc86f38d952786c sets levels, and a null
    /// or empty result gives false.
    /// </summary>
    private bool HasValidNodes(CellValue3 value)
    {
        if (value.__ne629fa6598d732768f7c726b() == CellType4.Text)
        {
            return true;
        }
        int levels = 0;
        ArrayList rows = value.__n5feceb66ffc86f38d952786c(value.__nd4735e3a265e16eee03f5971(), false, ref levels);
        if (rows == null || rows.Count == 0)
        {
            return false;
        }
        // With one level the list holds CellValue2 items directly; any other level count means a
        // list of ArrayList rows, and a single Error item anywhere rejects the whole value.
        if (levels == 1)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                CellValue2 item = (CellValue2)rows[i];
                if (item.kind == ValueKind6.Error)
                {
                    return false;
                }
            }
            return true;
        }
        int count = rows.Count;
        for (int i = 0; i < count; i++)
        {
            ArrayList row = (ArrayList)rows[i];
            for (int j = 0; j < row.Count; j++)
            {
                CellValue2 item = (CellValue2)row[j];
                if (item.kind == ValueKind6.Error)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Only one direction is walked: when firstRow &lt; lastRow it steps down the rows in
    /// firstColumn, otherwise it steps across the columns in firstRow; the do-while checks at least
    /// one cell, so a single-cell range still has its cell examined.
    /// </summary>
    private bool IsRangeBlank(BlobResolver resolver, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        if (firstRow < lastRow)
        {
            do
            {
                if (!HasValidType(resolver.afbi(firstRow, firstColumn)))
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
            if (!HasValidType(resolver.afbi(firstRow, firstColumn)))
            {
                return false;
            }
            firstColumn++;
        }
        while (firstColumn <= lastColumn);
        return true;
    }

    /// <summary>
    /// A missing cell counts as acceptable, and only the Error kind is rejected.
    /// </summary>
    private bool HasValidType(Cell2 cell)
    {
        if (cell == null)
        {
            return true;
        }
        ValueKind6 kind = cell.tdn();
        if (kind == ValueKind6.Error)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Transposes newline-split strings: output row k holds the k-th piece of every input, padded
    /// with "" where an input has fewer pieces, so every row has lines.Count entries; for example
    /// ["a\nb", "c"] gives ["a","c"] and ["b",""]; every entry of lines must be a string.
    /// </summary>
    private void SplitRows(ArrayList result, ArrayList lines)
    {
        int maxCount = 0;
        ArrayList parts = new ArrayList();
        for (int i = 0; i < lines.Count; i++)
        {
            string line = (string)lines[i];
            string[] split = line.Split(new char[] { '\n' });
            if (split.Length > maxCount)
            {
                maxCount = split.Length;
            }
            parts.Add(split);
        }
        for (int level = 0; level < maxCount; level++)
        {
            ArrayList row = new ArrayList(lines.Count);
            for (int j = 0; j < parts.Count; j++)
            {
                string[] split = (string[])parts[j];
                if (level < split.Length)
                {
                    row.Add(split[level]);
                }
                else
                {
                    row.Add("");
                }
            }
            result.Add(row);
        }
    }

    private void WriteRows(XmlTextWriter writer, CellValue3 value)
    {
        string suffix = RecordTableEnumerator.b("", 15);
        ArrayList items = value.__n4e07408562bedb8b60ce05c1();
        if (items != null && items.Count > 0)
        {
            int count = items.Count;
            writer.WriteStartElement(RecordTableEnumerator.b("", 15) + suffix, null);
            // The count attribute records the number of original items (columns), not the number
            // of rows produced by SplitRows.
            WriteWrappedAttribute(writer, RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15), XmlHelper.alpk(count));
            ArrayList rows = new ArrayList();
            SplitRows(rows, items);
            for (int r = 0; r < rows.Count; r++)
            {
                ArrayList row = (ArrayList)rows[r];
                writer.WriteStartElement(RecordTableEnumerator.b("", 15), null);
                for (int i = 0; i < row.Count; i++)
                {
                    string text = (string)row[i];
                    // Empty pieces are skipped, but the index attribute still uses the column
                    // position i, so written entries keep their alignment with the original items.
                    if (text == null || text.Length <= 0)
                    {
                        continue;
                    }
                    writer.WriteStartElement(RecordTableEnumerator.b("", 15), null);
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 15), XmlHelper.alpk(i));
                    writer.WriteStartElement(RecordTableEnumerator.b("", 15), null);
                    writer.WriteString(text);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return;
        }
        // With no items, an empty element is still written when the list exists and workbook.qsn()
        // is non-null, or when __n19581e27de7ced00ff1ce50b() is positive and
        // __n6b86b273ff34fce19d6b804e() is true.
        if ((items != null && workbook.qsn() != null)
            || (value.__n19581e27de7ced00ff1ce50b() > 0 && value.__n6b86b273ff34fce19d6b804e()))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 15) + suffix, null);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The flat counterpart of WriteRows: each non-null, non-empty item is written with its
    /// original position as the index, and the same empty-list rule decides whether an empty
    /// element is emitted.
    /// </summary>
    private void WriteNamedElement(XmlTextWriter writer, CellValue3 value, string name)
    {
        ArrayList items = value.__n4e07408562bedb8b60ce05c1();
        if (items != null && items.Count > 0)
        {
            int count = items.Count;
            writer.WriteStartElement(RecordTableEnumerator.b("", 19) + name, null);
            WriteWrappedAttribute(writer, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19), XmlHelper.alpk(count));
            for (int i = 0; i < count; i++)
            {
                object item = items[i];
                if (item == null || item.ToString().Length <= 0)
                {
                    continue;
                }
                writer.WriteStartElement(RecordTableEnumerator.b("", 19), null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), XmlHelper.alpk(i));
                writer.WriteStartElement(RecordTableEnumerator.b("", 19), null);
                writer.WriteString(item.ToString());
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return;
        }
        if ((items != null && workbook.qsn() != null)
            || (value.__n19581e27de7ced00ff1ce50b() > 0 && value.__n6b86b273ff34fce19d6b804e()))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 19) + name, null);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Nothing is written when asmh() is null; both flags are false here, so only the text branch's
    /// default name, or the cell type and the Auto rule, choose the element name.
    /// </summary>
    private void WriteSection(XmlTextWriter writer, CellContainer container)
    {
        if (container.asmh() == null)
        {
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", 4), null);
        WriteElement(writer, container.asmh(), false, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// A None weight writes one marker attribute and closes the element, skipping the index and the
    /// nested element; an Auto weight writes no weight attribute but continues.
    /// </summary>
    private void WriteCell(XmlTextWriter writer, CellRecord4 record, bool flag, object owner)
    {
        BorderWeight weight = record.aetp();
        writer.WriteStartElement(RecordTableEnumerator.b("", 16), null);
        if (weight == BorderWeight.None)
        {
            WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
            writer.WriteEndElement();
            return;
        }
        if (weight != BorderWeight.Auto)
        {
            bool writeWeight = true;
            // The weight is left out when the owner is a FormulaCell whose container's default
            // record carries the same weight.
            if (owner is FormulaCell)
            {
                CellContainer container = ((FormulaCell)owner).zud();
                CellRecord4 defaultRecord = container.asne();
                if (defaultRecord != null && defaultRecord.aetp() == weight)
                {
                    writeWeight = false;
                }
            }
            if (writeWeight)
            {
                string text = XmlHelper.alnv(weight);
                WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 16), text);
            }
        }
        if (!record.aeti)
        {
            WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 16), XmlHelper.alpk(record.aets()));
        }
        // fcd receives flag only when fcm() is false, and this happens before the nested element
        // is written.
        if (!record.aeua().fcm())
        {
            record.aeua().fcd(flag);
        }
        WriteCellElement(writer, record.aeua());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns true when attributes are present; otherwise it returns false when asln() is null,
    /// and true only if some cell in aslm() has a non-null zuu().
    /// </summary>
    private bool HasData(CellContainer container)
    {
        AttributeSet attributes = container.asmw();
        if (attributes != null)
        {
            return true;
        }
        if (container.asln() == null)
        {
            return false;
        }
        ItemCollection items = container.aslm();
        for (int i = 0; i < items.jnt(); i++)
        {
            FormulaCell cell = items.jnr(i);
            if (cell.zuu() != null)
            {
                return true;
            }
        }
        return false;
    }
}
