/*
 * Serializes a table shape into its XML element for saving, reattaches its shared table style
 * after loading, applies master text styles to cells after Ppt2003 loading, and changes the row
 * and column structure. Saving rebuilds the table node in place. It keeps the existing properties
 * and extension children, clears the rest, then writes fill, effects, either the table id or the
 * Document content, the boolean flags, one grid entry per column and one row node per row with its
 * cells. Each Cell object sits in both its row's list and its column's list, so the insert and
 * remove methods update both lists and the offsets before calling NotifyPropertyChanged.
 */
using System;
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class CellGrid : ShapeBase, ITable
{
    internal override void PptxPrepareForSaving(PropertyBag bag)
    {
        int key = 17;

        // A shape without an element gets a fresh one under the template root, with its name
        // element and one child, so the lookups below find the structure they expect.
        if (RawElement == null)
        {
            var slideDocument = Parent.SlideDocument;
            RawElement = Context.Templates.Root.AppendElement(AnimationEffectCollection.DecryptString("", key), AnimationEffectCollection.DecryptString("", key));
            SetProperty(AnimationEffectCollection.DecryptString("", key), null);
            ChildNameElement nameElement = ((ShapeElement2)(object)RawElement).FindChildByName();
            nameElement.SetName(AnimationEffectCollection.DecryptString("", key));
            nameElement.AppendElement(AnimationEffectCollection.DecryptString("", key), nameElement.NamespaceURI);
        }

        ShapeElement2 frame = (ShapeElement2)(object)RawElement;
        string ns = AnimationEffectCollection.DecryptString("", key);
        ChildNameElement graphicData = frame.FindChildByName();
        ElementNode tableNode = graphicData.SelectChild(AnimationEffectCollection.DecryptString("", key), ns);
        // The properties node is captured before RemoveAll clears the table node and is appended
        // back right after, so it survives the rebuild as the first child while the old grid and
        // rows are dropped.
        ElementNode propertiesNode = tableNode.EnsureChild(AnimationEffectCollection.DecryptString("", key), ns);
        tableNode.RemoveAll();
        tableNode.AppendChild(propertiesNode);
        // The extension child is taken out before the properties are cleared and is re-added after
        // fill, effects and style, which places it last.
        ElementNode extensionNode = propertiesNode.SelectChild(AnimationEffectCollection.DecryptString("", key), ns);
        propertiesNode.RemoveAll();
        Fill.SaveTo(propertiesNode);
        Effects.SaveTo(propertiesNode);

        // Only non-autofit tables write the id, as uppercase text between two fixed strings, and
        // record it in bag.Overrides; autofit tables get Document's content instead.
        if (!IsAutoFit())
        {
            if (tableId != Guid.Empty)
            {
                ElementNode styleIdNode = propertiesNode.AppendElement(AnimationEffectCollection.DecryptString("", key), ns);
                styleIdNode.InnerText = string.Concat(AnimationEffectCollection.DecryptString("", key), tableId.ToString().ToUpper(), AnimationEffectCollection.DecryptString("", key));
                bag.Overrides[tableId] = tableId;
            }
        }
        else if (Document != null)
        {
            Document.AppendSlideChildren(propertiesNode);
        }

        if (extensionNode != null)
            propertiesNode.AppendChild(extensionNode);

        // Write Table properties
        propertiesNode.SetBoolAttribute(AnimationEffectCollection.DecryptString("An", key), "", ((ITable)this).RightToLeft, false);
        propertiesNode.SetBoolAttribute(AnimationEffectCollection.DecryptString("Ak", key), "", ((ITable)this).FirstRow, false);
        propertiesNode.SetBoolAttribute(AnimationEffectCollection.DecryptString("Aj", key), "", ((ITable)this).FirstCol, false);
        propertiesNode.SetBoolAttribute(AnimationEffectCollection.DecryptString("As", key), "", ((ITable)this).LastRow, false);
        propertiesNode.SetBoolAttribute(AnimationEffectCollection.DecryptString("Ar", key), "", ((ITable)this).LastCol, false);
        propertiesNode.SetBoolAttribute(AnimationEffectCollection.DecryptString("Am", key), "", ((ITable)this).HorizontalBanding, false);
        propertiesNode.SetBoolAttribute(AnimationEffectCollection.DecryptString("Al", key), "", ((ITable)this).VerticalBanding, false);

        ElementNode gridNode = tableNode.AppendElement(AnimationEffectCollection.DecryptString("", key), ns);
        // This needs at least one row, because every column width is measured on the first row.
        TableRow firstRow = (TableRow)rows.innerList[0];
        for (int j = 0; j < columns.Count; j++)
        {
            ElementNode columnNode = gridNode.AppendElement(AnimationEffectCollection.DecryptString("", key), ns);
            Cell cell = firstRow.GetCell(j);
            // Width is the gap between neighbouring column offsets, raised to at least both
            // margins plus 2. For example, offsets 0 and 100 with margins 7.2 give max(100, 16.4)
            // = 100, and equal offsets give 16.4.
            double width = firstRow.GetColumnOffset(j + 1) - firstRow.GetColumnOffset(j);
            double minWidth = cell.MarginLeft + cell.MarginRight + 2d;
            columnNode.SetDoubleAttribute(AnimationEffectCollection.DecryptString("Ab", key), "", Math.Max(width, minWidth));
            if (columns[j].Extensions != null)
                columns[j].Extensions.WriteTo(columnNode);
        }

        // Write data
        for (int i = 0; i < rows.Count; i++)
        {
            TableRow row = rows[i];
            ElementNode rowNode = tableNode.AppendElement(AnimationEffectCollection.DecryptString("", key), ns);
            rowNode.SetDoubleAttribute(AnimationEffectCollection.DecryptString("Am", key), "", row.MinimalHeight);
            // Every cell of the row is written, merged ones included, and the row's extensions
            // follow the cells.
            for (int j = 0; j < row.Count; j++)
            {
                Cell cell = row.GetCell(j);
                cell.PptxWriteData(rowNode, AnimationEffectCollection.DecryptString("", key), ns);
            }
            if (row.Extensions != null)
                row.Extensions.WriteTo(rowNode);
        }

        base.PptxPrepareForSaving(bag);
    }

    internal override void PresentationLoaded(IDictionary loadedObjects)
    {
        // This mirrors saving: only a non-autofit table with a non-empty id looks up its shared
        // Document by that id.
        if (!IsAutoFit() && tableId != Guid.Empty)
        {
            Document = StyleRegistry.Find(tableId);
        }
        base.PresentationLoaded(loadedObjects);
    }

    /// <summary>
    /// For each column, a cell merged into a region whose first column is this column lowers that
    /// region's row span once. A cell that spans several rows is cut back to one before the cell,
    /// and then the row, is removed.
    /// </summary>
    private void RemoveRow(int index)
    {
        foreach (TableColumn column in columns.innerList)
        {
            Cell cell = column.GetCell(index);
            if (cell.MergedTo != null && cell.MergedTo.FirstTableColumn == column)
            {
                cell.MergedTo.RowSpanCount--;
            }
            if (cell.RowSpan > 1)
            {
                cell.SetRowSpan(1);
            }
            column.innerList.RemoveAt(index);
        }
        rows.innerList.RemoveAt(index);
        NotifyPropertyChanged();
    }

    private void RemoveColumn(int index)
    {
        // This mirrors RemoveRow across the other axis, with rows in place of columns and column
        // spans in place of row spans.
        foreach (TableRow row in rows.innerList)
        {
            Cell cell = row.GetCell(index);
            if (cell.MergedTo != null && cell.MergedTo.FirstTableRow == row)
            {
                cell.MergedTo.ColSpanCount--;
            }
            if (cell.ColSpan > 1)
            {
                cell.SetColSpan(1);
            }
            row.innerList.RemoveAt(index);
        }
        columns.innerList.RemoveAt(index);
        NotifyPropertyChanged();
    }

    internal void InsertRow(int index, double height)
    {
        // The new row takes the offset of the row it displaces. Each later row moves down by the
        // height only when the height is positive, so a zero or negative height leaves the rows
        // below where they were.
        TableRow row = new TableRow(this);
        row.MinimalHeight = height;
        row.Offset = rows.GetItem(index).Offset;
        rows.innerList.Insert(index, row);

        if (height > 0d)
        {
            for (int j = index + 1; j < rows.innerList.Count; j++)
            {
                rows.GetItem(j).Offset += height;
            }
        }

        // One new cell per column is inserted at the same index in that column's list and appended
        // to the row, which keeps both views aligned.
        for (int c = 0; c < columns.innerList.Count; c++)
        {
            TableColumn column = columns.GetItem(c);
            Cell cell = new Cell(row, column);
            column.innerList.Insert(index, cell);
            row.innerList.Add(cell);
        }

        NotifyPropertyChanged();
    }

    internal override void Ppt2003AfterLoad(Spire.Presentation.ActiveSlide.SlideLoadContext context, IDictionary loadedObjects)
    {
        base.Ppt2003AfterLoad(context, loadedObjects);
        TextStyle baseStyle = Presentation.Defaults.DefaultTextStyle;
        MasterSlide master = null;

        // The master comes from the owner's layout master, its master slide, or the owner itself.
        // If none is found, the default text style from Presentation.Defaults stays as the base.
        object owner = OwnerSlide;
        if (owner is LoadedSlide)
            master = ((LoadedSlide)owner).GetLayoutMaster();
        else if (owner is ManagedSlide)
            master = ((ManagedSlide)owner).MasterSlide();
        else if (owner is MasterSlide)
            master = (MasterSlide)owner;

        if (master != null && master.GetTextStyle() != null)
            baseStyle = master.GetTextStyle();

        TextStyle tableStyle = null;
        // The cell style can only come from a load context registered for the master's SlideID.
        // Without one, the cells get TextStyle.EmptyStyles and the second Apply is skipped.
        Spire.Presentation.ActiveSlide.SlideLoadContext masterContext = master != null ? context.Masters.Find(master.SlideID) : null;
        if (masterContext != null)
            tableStyle = (TextStyle)masterContext.TextStyles[7];

        TextStyle[] styles = tableStyle != null ? new TextStyle[] { tableStyle } : TextStyle.EmptyStyles;

        for (int r = 0; r < rows.Count; r++)
        {
            TableRow row = rows[r];
            for (int c = 0; c < row.Count; c++)
            {
                Cell cell = row.GetCell(c);
                // Cells covered by a merge are skipped, so only cells that are not merged into
                // another get the styles.
                if (cell.MergedTo != null)
                    continue;
                TextFrame2 textFrame = cell.TextFrame as TextFrame2;
                textFrame.Style.Apply(styles);
                if (tableStyle != null)
                    textFrame.Style.Apply(tableStyle, baseStyle);
            }
        }
    }

    /// <summary>
    /// This works like InsertRow with the axes swapped, using the column's offset and the given
    /// width.
    /// </summary>
    private void InsertColumn(int index, double width)
    {
        TableColumn column = new TableColumn(this);
        column.Offset = columns.GetItem(index).Offset;
        columns.innerList.Insert(index, column);

        if (width > 0d)
        {
            for (int j = index + 1; j < columns.innerList.Count; j++)
            {
                columns.GetItem(j).Offset += width;
            }
        }

        for (int r = 0; r < rows.innerList.Count; r++)
        {
            TableRow row = rows.GetItem(r);
            Cell cell = new Cell(row, column);
            row.innerList.Insert(index, cell);
            column.innerList.Add(cell);
        }

        NotifyPropertyChanged();
    }

    public void MergeCellPair(Cell first, Cell second)
    {
        // This passes the pair straight to MergeCells with false as the third argument.
        MergeCells(first, second, false);
    }
}
