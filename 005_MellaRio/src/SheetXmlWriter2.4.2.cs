/*
 * Private helpers that write a node's reference and value list as nested XML elements through an
 * XmlTextWriter. Element and attribute names all come from RecordTableEnumerator.b, and the
 * value-list elements get a suffix appended that the helpers pick from the node's CellType, a
 * content check or a blank-list check. WriteSection and WriteNode choose the layout; WriteItems
 * and WriteTree emit the value entries, with SplitLines turning multi-line values into columns for
 * WriteTree. WriteProperty writes a style record, leaving out the style when it matches the owning
 * cell's inherited record. HasAnyChild reports whether a cell has a validation rule or any note
 * with data.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    #region Methods:Private

    /// <summary>
    /// A node whose __n4b227777d4dd1fc61c6f884f result has elements is written as a wrapper holding
    /// a reference child and then its values; any other node gets only its value list, with a
    /// suffix picked from its CellType.
    /// </summary>
    private void WriteNode(XmlTextWriter writer, BinaryStream node, bool checkContent, bool writeLines)
    {
        if (node.__n4b227777d4dd1fc61c6f884f() != null && node.__n4b227777d4dd1fc61c6f884f().Length > 0)
        {
            string reference = this.QualifyReference(node);
            // A null reference means nothing at all is written for this node, not even the
            // wrapper.
            if (reference == null)
                return;

            bool hasContent = true;
            // The wrapper's suffix depends on the mode: writeLines takes priority over
            // checkContent, and with neither set the default is kept and hasContent stays true.
            string elementSuffix = RecordTableEnumerator.b("", 3);
            if (writeLines)
            {
                elementSuffix = RecordTableEnumerator.b("", 3);
            }
            else if (checkContent)
            {
                hasContent = this.HasContent(node);
                if (hasContent)
                    elementSuffix = RecordTableEnumerator.b("", 3);
                else
                    elementSuffix = RecordTableEnumerator.b("", 3);
            }

            writer.WriteStartElement(RecordTableEnumerator.b("", 3) + elementSuffix, null);
            writer.WriteStartElement(RecordTableEnumerator.b("", 3), null);
            writer.WriteString(reference);
            writer.WriteEndElement();

            // In line mode the values are written as split columns; otherwise the item suffix
            // follows the content check made above.
            if (writeLines)
            {
                this.WriteTree(writer, node);
            }
            else
            {
                string itemSuffix;
                if (hasContent)
                    itemSuffix = RecordTableEnumerator.b("", 3);
                else
                    itemSuffix = RecordTableEnumerator.b("", 3);
                this.WriteItems(writer, node, itemSuffix);
            }
            writer.WriteEndElement();
            return;
        }

        string itemsSuffix;
        if (node.__ne629fa6598d732768f7c726b() == CellType.Constant)
            itemsSuffix = RecordTableEnumerator.b("", 3);
        else
            itemsSuffix = RecordTableEnumerator.b("", 3);

        // A List node whose values are all blank or pass NameValidator2.bbjk gets its own suffix,
        // but only when checkContent is false.
        if (node.__ne629fa6598d732768f7c726b() == CellType.List
            && !checkContent
            && this.IsBlankList(node.__n4e07408562bedb8b60ce05c1()))
        {
            itemsSuffix = RecordTableEnumerator.b("", 3);
        }

        this.WriteItems(writer, node, itemsSuffix);
    }

    /// <summary>
    /// An empty list counts as blank. Any element whose ToString throws, for example a null entry,
    /// makes the whole list count as not blank.
    /// </summary>
    private bool IsBlankList(ArrayList values)
    {
        for (int index = 0; index < values.Count; index++)
        {
            try
            {
                string text = values[index].ToString();
                if (text != "" && !NameValidator2.bbjk(text))
                    return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Constant nodes always count as filled. For other nodes the cells come back either as one
    /// flat list (dimension 1) or as a list of row lists, and a single Empty cell anywhere returns
    /// false.
    /// </summary>
    private bool HasContent(BinaryStream node)
    {
        if (node.__ne629fa6598d732768f7c726b() == CellType.Constant)
            return true;

        int dimension = 0;
        ArrayList cells = node.__n5feceb66ffc86f38d952786c(node.__nd4735e3a265e16eee03f5971(), false, ref dimension);
        // No cells at all also counts as having no content.
        if (cells == null || cells.Count == 0)
            return false;

        if (dimension == 1)
        {
            for (int index = 0; index < cells.Count; index++)
            {
                CellRecord2 cell = (CellRecord2) cells[index];
                if (cell.hdj == CellKind5.Empty)
                    return false;
            }
            return true;
        }

        int rowCount = cells.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            ArrayList row = (ArrayList) cells[rowIndex];
            for (int columnIndex = 0; columnIndex < row.Count; columnIndex++)
            {
                CellRecord2 cell = (CellRecord2) row[columnIndex];
                if (cell.hdj == CellKind5.Empty)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// When firstRow is below lastRow, the method walks down the rows of firstColumn; otherwise it
    /// walks across the columns of firstRow. Both loops are do-while, so the first cell is always
    /// checked, even when the range is reversed.
    /// </summary>
    private bool ScanRange(CellGrid grid, int firstRow, int lastRow, int firstColumn, int lastColumn)
    {
        if (firstRow < lastRow)
        {
            do
            {
                if (!this.IsVisibleStyle(grid.agpy(firstRow, firstColumn)))
                    return false;
                firstRow++;
            }
            while (firstRow <= lastRow);
            return true;
        }

        do
        {
            if (!this.IsVisibleStyle(grid.agpy(firstRow, firstColumn)))
                return false;
            firstColumn++;
        }
        while (firstColumn <= lastColumn);
        return true;
    }

    /// <summary>
    /// A missing value counts as visible; only a value whose kind is Empty returns false.
    /// </summary>
    private bool IsVisibleStyle(CellValue8 value)
    {
        if (value == null)
            return true;

        return value.ValueKind() != CellKind5.Empty;
    }

    /// <summary>
    /// Splits each string on '\n' and transposes the result, so column k holds line k of every
    /// value, with "" padding shorter values. Example: ["a\nb", "c"] gives columns ["a","c"] and
    /// ["b",""]. Each entry must be a non-null string, because of the cast and the Split call.
    /// </summary>
    private void SplitLines(ArrayList columns, ArrayList values)
    {
        int maxLines = 0;
        ArrayList splitValues = new ArrayList();
        for (int index = 0; index < values.Count; index++)
        {
            string value = (string) values[index];
            string[] lines = value.Split(new char[] { '\n' });
            if (lines.Length > maxLines)
                maxLines = lines.Length;
            splitValues.Add(lines);
        }

        for (int lineIndex = 0; lineIndex < maxLines; lineIndex++)
        {
            ArrayList column = new ArrayList(values.Count);
            for (int index = 0; index < splitValues.Count; index++)
            {
                string[] lines = (string[]) splitValues[index];
                if (lineIndex < lines.Length)
                    column.Add(lines[lineIndex]);
                else
                    column.Add("");
            }
            columns.Add(column);
        }
    }

    /// <summary>
    /// Writes the value count, then one element per line column. Inside each column, the index
    /// attribute is the value's position in the original list, so values with no text on that line
    /// leave gaps in the numbering.
    /// </summary>
    private void WriteTree(XmlTextWriter writer, BinaryStream node)
    {
        string suffix = RecordTableEnumerator.b("", 9);

        if (node.__n4e07408562bedb8b60ce05c1() != null && node.__n4e07408562bedb8b60ce05c1().Count > 0)
        {
            ArrayList values = node.__n4e07408562bedb8b60ce05c1();
            int count = values.Count;

            writer.WriteStartElement(RecordTableEnumerator.b("", 9) + suffix, null);
            this.WriteListElement(writer, RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9), ValueFormatter.anhq(count));

            ArrayList columns = new ArrayList();
            this.SplitLines(columns, values);
            for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
            {
                ArrayList column = (ArrayList) columns[columnIndex];
                writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
                for (int index = 0; index < column.Count; index++)
                {
                    string text = (string) column[index];
                    if (text == null || text.Length <= 0)
                        continue;

                    writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ValueFormatter.anhq(index));
                    writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
                    writer.WriteString(text);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return;
        }

        // With no values, an empty element is still written when values exist and
        // sheetContext.rog() is non-null, or when __n19581e27de7ced00ff1ce50b is positive and
        // __n6b86b273ff34fce19d6b804e is true.
        if ((node.__n4e07408562bedb8b60ce05c1() != null && this.sheetContext.rog() != null)
            || (node.__n19581e27de7ced00ff1ce50b() > 0 && node.__n6b86b273ff34fce19d6b804e()))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 9) + suffix, null);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The flat version of WriteTree: the count written is the full list size, but entries that are
    /// null or have empty text are skipped. Indices keep their original positions, so ["x", "",
    /// "y"] gives count 3 and items with index 0 and 2.
    /// </summary>
    private void WriteItems(XmlTextWriter writer, BinaryStream node, string suffix)
    {
        if (node.__n4e07408562bedb8b60ce05c1() != null && node.__n4e07408562bedb8b60ce05c1().Count > 0)
        {
            ArrayList values = node.__n4e07408562bedb8b60ce05c1();
            int count = values.Count;

            writer.WriteStartElement(RecordTableEnumerator.b("", 6) + suffix, null);
            this.WriteListElement(writer, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), ValueFormatter.anhq(count));
            for (int index = 0; index < count; index++)
            {
                object value = values[index];
                if (value == null || value.ToString().Length <= 0)
                    continue;

                writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 6), ValueFormatter.anhq(index));
                writer.WriteStartElement(RecordTableEnumerator.b("", 6), null);
                writer.WriteString(value.ToString());
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            return;
        }

        if ((node.__n4e07408562bedb8b60ce05c1() != null && this.sheetContext.rog() != null)
            || (node.__n19581e27de7ced00ff1ce50b() > 0 && node.__n6b86b273ff34fce19d6b804e()))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 6) + suffix, null);
            writer.WriteEndElement();
        }
    }

    private void WriteSection(XmlTextWriter writer, RangeCell cell)
    {
        // A cell without a formula produces no section element. Otherwise its formula node is
        // written with content checking and line mode both turned off.
        if (cell.GetFormula() == null)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 9), null);
        this.WriteNode(writer, cell.GetFormula(), false, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one style record. A Custom style writes a single fixed entry and closes the element
    /// at once, skipping the style, value and text body.
    /// </summary>
    private void WriteProperty(XmlTextWriter writer, AttributeRecord record, bool flag, object owner)
    {
        BorderLineStyle style = record.agif();
        writer.WriteStartElement(RecordTableEnumerator.b("", 0), null);

        if (style == BorderLineStyle.Custom)
        {
            this.WriteListElement(writer, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
            writer.WriteEndElement();
            return;
        }

        // None and Automatic styles are never written. For a BoundsSource owner, a style equal to
        // that cell's aukj record is left out too, so only styles that differ from it are written.
        if (style != BorderLineStyle.None && style != BorderLineStyle.Automatic)
        {
            bool writeStyle = true;
            if (owner is BoundsSource)
            {
                RangeCell cell = ((BoundsSource) owner).abdb();
                AttributeRecord inherited = cell.aukj();
                if (inherited != null && inherited.agif() == style)
                    writeStyle = false;
            }

            if (writeStyle)
            {
                string styleText = ValueFormatter.angb(style);
                this.WriteListElement(writer, RecordTableEnumerator.b("", 0), styleText);
            }
        }

        if (!record.aghy)
            this.WriteListElement(writer, RecordTableEnumerator.b("", 0), ValueFormatter.anhq(record.agii()));

        // flq(flag) is applied only when flz reports false, and it happens before WriteTextBody so
        // that the body is written after the change.
        if (!record.agiq().flz())
            record.agiq().flq(flag);

        this.WriteTextBody(writer, record.agiq());
        writer.WriteEndElement();
    }

    /// <summary>
    /// A validation rule alone is enough to return true. The PeekNotes check returns false before
    /// Notes() is called, so Notes() is reached only when PeekNotes has returned something. After
    /// that, the first note whose abds() is non-null returns true.
    /// </summary>
    private bool HasAnyChild(RangeCell cell)
    {
        BorderRecord2 rule = cell.PeekValidationRule();
        if (rule != null)
            return true;

        if (cell.PeekNotes() == null)
            return false;

        NodeCollection notes = cell.Notes();
        for (int index = 0; index < notes.Count(); index++)
        {
            BoundsSource item = notes.GetAt(index);
            if (item.abds() != null)
                return true;
        }

        return false;
    }

    #endregion
}
