/*
 * Writes spreadsheet XML through an XmlTextWriter from ByteStreamWriter elements, header/footer
 * formula data and conditional-format data. WriteElement is the central path: an element with a
 * formula gets a wrapper holding the formatted formula text, followed by either the newline-split
 * grid from WriteChildren or the one-cell-per-line output from WriteNamedElement. An element
 * without a formula gets a name chosen by its kind and goes straight to WriteNamedElement.
 * NeedsWrite, HasValidItems, IsRangeBlank and IsAutoValue inspect cell value kinds and item text
 * to steer those choices. Both element writers read the shared context field when an element has
 * no lines.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SpreadsheetXmlWriter
{
    /// <summary>
    /// Start and end tags always pair up inside each branch, so a caller's open element stays
    /// balanced whether this writes or returns early.
    /// </summary>
    private void WriteElement(System.Xml.XmlTextWriter writer, ByteStreamWriter element, bool checkValues, bool writeChildren)
    {
        string formulaText = null;
        bool needsWrite = false;
        string prefix = "";
        string name = "";
        // The formula branch runs first and returns, so kind-based naming below applies only to
        // elements without a formula.
        if (element.GetFormula() != null && element.GetFormula().Length > 0)
        {
            formulaText = this.FormatFormulaText(element);
            // A null result returns before any start tag is written, leaving the writer untouched.
            if (formulaText == null)
            {
                return;
            }
            needsWrite = true;
            prefix = "";
            if (writeChildren)
            {
                prefix = "";
            }
            else if (checkValues)
            {
                // NeedsWrite is consulted only when checkValues is set and writeChildren is not;
                // otherwise needsWrite stays true.
                needsWrite = this.NeedsWrite(element);
                if (needsWrite)
                {
                    prefix = "";
                }
                else
                {
                    prefix = "";
                }
            }
            // Two elements open here: the inner one closes right after the formula text, and the
            // outer one stays open for the children or named element and closes at the end of this
            // branch.
            writer.WriteStartElement("" + prefix);
            writer.WriteStartElement("");
            writer.WriteString(formulaText);
            writer.WriteEndElement();
            if (writeChildren)
            {
                this.WriteChildren(writer, element);
            }
            else
            {
                if (needsWrite)
                {
                    prefix = "";
                }
                else
                {
                    prefix = "";
                }
                this.WriteNamedElement(writer, element, prefix);
            }
            writer.WriteEndElement();
            return;
        }
        if (element.GetKind() == ElementKind4.Text)
        {
            name = "";
        }
        else
        {
            name = "";
        }
        // A List element overrides the kind-based name only when values are not being checked and
        // every item passes HasValidItems.
        if (element.GetKind() == ElementKind4.List && !checkValues && this.HasValidItems(element.GetLines()))
        {
            name = "";
        }
        this.WriteNamedElement(writer, element, name);
    }

    /// <summary>
    /// Returns true for an empty list and skips empty strings. A null item throws on ToString,
    /// which the catch turns into false, so any null entry fails the whole list.
    /// </summary>
    private bool HasValidItems(System.Collections.ArrayList items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            try
            {
                string text = items[i].ToString();
                if (text != "" && !NameValidator.IsValid(text))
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
    /// Text elements always need writing. For other kinds the element's range is fetched as rows,
    /// and any cell of the Error kind makes the result false.
    /// </summary>
    private bool NeedsWrite(ByteStreamWriter element)
    {
        if (element.GetKind() == ElementKind4.Text)
        {
            return true;
        }
        int rowCount = 0;
        ArrayList rows = element.GetRows(element.GetRange(), false, ref rowCount);
        // No rows means nothing worth writing.
        if (rows == null || rows.Count == 0)
        {
            return false;
        }
        // With a single row, the returned list holds the cells directly rather than a list of row
        // lists, so it is walked as flat CellData3 items.
        if (rowCount == 1)
        {
            for (int i = 0; i < rows.Count; i++)
            {
                CellData3 item = (CellData3)rows[i];
                if (item.ValueKind == CellValueKind2.Error)
                {
                    return false;
                }
            }
            return true;
        }
        // Otherwise each entry is a row list; for example, [[a,b],[c]] checks a, b and c in turn.
        int count = rows.Count;
        for (int row = 0; row < count; row++)
        {
            ArrayList cells = (ArrayList)rows[row];
            for (int column = 0; column < cells.Count; column++)
            {
                CellData3 item = (CellData3)cells[column];
                if (item.ValueKind == CellValueKind2.Error)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// When firstRow &lt; lastRow, this walks down column firstColumn and ignores lastColumn;
    /// otherwise it walks along row firstRow. For example, (1,3,2,5) checks cells (1,2), (2,2) and
    /// (3,2). The do-while checks at least one cell even when the range is inverted.
    /// </summary>
    private bool IsRangeBlank(CellWriter cells, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        if (firstRow < lastRow)
        {
            do
            {
                if (!this.IsAutoValue(cells.GetCell(firstRow, firstColumn)))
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
            if (!this.IsAutoValue(cells.GetCell(firstRow, firstColumn)))
            {
                return false;
            }
            firstColumn++;
        }
        while (firstColumn <= lastColumn);
        return true;
    }

    /// <summary>
    /// A missing cell and any non-error kind both count as acceptable; only Error fails.
    /// </summary>
    private bool IsAutoValue(Cell cell)
    {
        if (cell != null)
        {
            CellValueKind2 kind = cell.GetValueKind();
            if (kind == CellValueKind2.Error)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Transposes newline-separated lines into rows, padding short lines with "". For example,
    /// lines ["a\nb", "c"] give maxParts 2 and rows ["a","c"] and ["b",""]. Rows are appended
    /// without clearing the list, and an empty line list adds none.
    /// </summary>
    private void SplitLinesIntoRows(ArrayList rows, ArrayList lines)
    {
        int maxParts = 0;
        ArrayList splitLines = new ArrayList();
        for (int i = 0; i < lines.Count; i++)
        {
            string line = (string)lines[i];
            // Splitting "" yields one empty part, so a non-empty line list always produces at
            // least one row.
            string[] parts = line.Split(new char[] { '\n' });
            if (parts.Length > maxParts)
            {
                maxParts = parts.Length;
            }
            splitLines.Add(parts);
        }
        for (int index = 0; index < maxParts; index++)
        {
            ArrayList row = new ArrayList(lines.Count);
            for (int i = 0; i < splitLines.Count; i++)
            {
                string[] parts = (string[])splitLines[i];
                if (index < parts.Length)
                {
                    row.Add(parts[index]);
                }
                else
                {
                    row.Add("");
                }
            }
            rows.Add(row);
        }
    }

    private void WriteChildren(System.Xml.XmlTextWriter writer, ByteStreamWriter element)
    {
        string suffix = "";
        if (element.GetLines() != null && element.GetLines().Count > 0)
        {
            ArrayList lines = element.GetLines();
            int count = lines.Count;
            if (count <= 0)
            {
                return;
            }
            writer.WriteStartElement(string.Concat("sheetData", suffix));
            // The count written is the number of original lines, not the number of rows produced
            // by splitting.
            WriteTaggedValue(writer, "row", "c", ValueFormatter.FormatNumber(count));
            ArrayList rows = new ArrayList();
            this.SplitLinesIntoRows(rows, lines);
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                ArrayList row = (ArrayList)rows[rowIndex];
                writer.WriteStartElement("row");
                for (int i = 0; i < row.Count; i++)
                {
                    string text = (string)row[i];
                    // Empty cells are skipped but the column index still advances, so row
                    // ["a","","c"] writes r=0 and r=2.
                    if (text == null || text.Length <= 0)
                    {
                        continue;
                    }
                    writer.WriteStartElement("c");
                    writer.WriteAttributeString("r", ValueFormatter.FormatNumber(i));
                    writer.WriteStartElement("v");
                    writer.WriteString(text);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return;
        }
        // Without lines, output is skipped when lines are null or the context has no source and
        // the element also lacks a positive line count or content. In every other case an empty
        // sheetData element is written.
        if (element.GetLines() == null || this.context.GetSource() == null)
        {
            if (element.GetLineCount() <= 0 || !element.HasContent())
            {
                return;
            }
        }
        writer.WriteStartElement(string.Concat("sheetData", suffix));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Mirrors WriteChildren, but each line becomes one cell keyed by its list index instead of
    /// being split on newlines.
    /// </summary>
    private void WriteNamedElement(System.Xml.XmlTextWriter writer, ByteStreamWriter element, string name)
    {
        if (element.GetLines() != null && element.GetLines().Count > 0)
        {
            ArrayList lines = element.GetLines();
            int count = lines.Count;
            if (count <= 0)
            {
                return;
            }
            writer.WriteStartElement(string.Concat("row", name));
            WriteTaggedValue(writer, "row", "c", ValueFormatter.FormatNumber(count));
            for (int i = 0; i < count; i++)
            {
                object value = lines[i];
                // Null or empty lines are skipped while keeping their index, so the r attributes
                // can have gaps.
                if (value == null || value.ToString().Length <= 0)
                {
                    continue;
                }
                writer.WriteStartElement("");
                writer.WriteAttributeString("r", ValueFormatter.FormatNumber(i));
                writer.WriteStartElement("t");
                writer.WriteString(value.ToString());
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return;
        }
        // Uses the same fallback rule as WriteChildren for elements without lines, writing an
        // empty element under the given name.
        if (element.GetLines() == null || this.context.GetSource() == null)
        {
            if (element.GetLineCount() <= 0 || !element.HasContent())
            {
                return;
            }
        }
        writer.WriteStartElement(string.Concat("", name));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Nothing is written when there is no content. Otherwise the content goes through WriteElement
    /// with both flags false, so a formula takes the named-element path and a List may take the
    /// HasValidItems name.
    /// </summary>
    private void WriteRootElement(System.Xml.XmlTextWriter writer, CellFormulaData data)
    {
        if (data.GetContent() == null)
        {
            return;
        }
        writer.WriteStartElement("headerFooter");
        this.WriteElement(writer, data.GetContent(), false, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// A Pivot type writes only the pivot attribute and closes the element. Empty and Expression
    /// types write no operator.
    /// </summary>
    private void WriteCellStyle(System.Xml.XmlTextWriter writer, ConditionalFormatData cellData, bool prepare, object owner)
    {
        CellType type = cellData.GetCellType();
        writer.WriteStartElement("conditionalFormatting");
        if (type == CellType.Pivot)
        {
            WriteNamedValue(writer, "pivot", "1");
            writer.WriteEndElement();
            return;
        }
        if (type != CellType.Empty && type != CellType.Expression)
        {
            bool writeOperator = true;
            // The operator is omitted when the owning ExtensionItem's formula already carries a
            // style of the same cell type.
            if (owner is ExtensionItem)
            {
                CellFormulaData formula = ((ExtensionItem)owner).GetFormula();
                ConditionalFormatData style = formula.GetStyle();
                if (style != null && style.GetCellType() == type)
                {
                    writeOperator = false;
                }
            }
            if (writeOperator)
            {
                string value = ValueFormatter.GetOperatorName(type);
                WriteNamedValue(writer, "operator", value);
            }
        }
        // The sqref index is written only for a format that is not single.
        if (!cellData.IsSingle)
        {
            WriteNamedValue(writer, "sqref", ValueFormatter.FormatNumber(cellData.GetIndex()));
        }
        // Prepare runs only on a non-empty format, but WriteProperties runs either way before the
        // element closes.
        if (!cellData.GetFormat().IsEmpty())
        {
            cellData.GetFormat().Prepare(prepare);
        }
        this.WriteProperties(writer, cellData.GetFormat());
        writer.WriteEndElement();
    }

    /// <summary>
    /// An attached cell alone counts as data. Otherwise an item source must exist, and at least one
    /// item in the item list must have a non-null value.
    /// </summary>
    private bool HasDataRows(CellFormulaData data)
    {
        CellData4 cell = data.GetCell();
        if (cell != null)
        {
            return true;
        }
        if (data.GetItemSource() == null)
        {
            return false;
        }
        ItemList items = data.GetItemList();
        for (int i = 0; i < items.Count(); i++)
        {
            ExtensionItem item = items.GetItem(i);
            if (item.GetValue() != null)
            {
                return true;
            }
        }
        return false;
    }
}
