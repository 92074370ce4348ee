/*
 * Fits a GridLayout rectangle into the edge lists of a PictureFill2 table and then answers queries
 * about that rectangle. SplitGrid makes the rectangle's left and right sides exist as vertical
 * edges in TableData.wqz and its top and bottom sides as horizontal edges in TableData.wqy. It
 * splits any edge that runs past a corner so that edge ends fall on the rectangle's bounds. The
 * Get...Cells methods then collect the edges on one side within its span, and the grid-position
 * methods map its corners to indices in wqw and wqv.
 */
using System.Drawing;
using System.Collections;

internal class TableGridBuilder
{
    /// <summary>
    /// The rectangle being fitted; every method reads its bounds again, so changes to it show up in
    /// the next call.
    /// </summary>
    internal GridLayout Layout;

    internal PictureFill2 TableData;

    /// <summary>
    /// Construction changes the given layout: lpk is set to true before any split runs.
    /// </summary>
    internal TableGridBuilder(PictureFill2 tableData, GridLayout layout)
    {
        TableData = tableData;
        Layout = layout;
        layout.lpk = true;
    }

    /// <summary>
    /// Creates a TableCell between the two points through TableData.tho().svj, then edits its
    /// parent group. Entries 324 and 383 are removed from the BorderMap from ika().bxi(), entry 511
    /// is replaced by a new FlagRecord, and tkh(true) is called on ijv(). The callers store the
    /// result in wqz or wqy themselves.
    /// </summary>
    private TableCell CreateEdge(int startX, int startY, int endX, int endY)
    {
        TableCell edge = TableData.tho().svj(new Point(startX, startY), new Point(endX, endY));
        BorderMap borders = edge.GetParentGroup().ika().bxi();
        borders.Remove(324);
        borders.Remove(383);
        borders[511] = new FlagRecord(511, false, 655360u);
        edge.GetParentGroup().ijv().tkh(true);
        return edge;
    }

    /// <summary>
    /// Makes sure a vertical edge at x = column covers top..top+height. The list for that column is
    /// keyed by top; if the list is missing, it is created with one new edge for the whole span. An
    /// exact match ends the method with no change, and otherwise the edges crossing the span are
    /// cut at top and top+height.
    /// </summary>
    private void SplitVerticalEdges(int column)
    {
        int top = Layout.ReadTop();
        int height = Layout.ReadHeight();
        SortedList edgesByColumn = TableData.wqz;
        SortedList edges = (SortedList)edgesByColumn[column];
        if (edges == null)
        {
            edges = new SortedList();
            edgesByColumn[column] = edges;
            edges[top] = CreateEdge(column, top, column, top + height);
            return;
        }

        // Overlaps are gathered in a separate list first, so the second loop can insert into edges
        // without breaking a live enumerator over edges.
        SortedList overlapping = new SortedList();
        IDictionaryEnumerator enumerator = edges.GetEnumerator();
        while (enumerator.MoveNext())
        {
            TableCell edge = (TableCell)enumerator.Value;
            int edgeTop = edge.ReadTop();
            int edgeHeight = edge.ReadHeight();
            if (edgeTop == top && edgeHeight == height)
            {
                return;
            }
            // An edge overlaps if it starts above top and reaches past it, or if it starts within
            // [top, top+height). With a span of 30..70, edges 0..30 and 70..90 only touch the span
            // and are skipped.
            if (edgeTop < top)
            {
                if (edgeTop + edgeHeight > top)
                {
                    overlapping[edgeTop] = edge;
                }
            }
            else if (edgeTop < top + height)
            {
                overlapping[edgeTop] = edge;
            }
        }

        // No edge meets the span, so a new one is created for exactly that span.
        if (overlapping.Count == 0)
        {
            edges[top] = CreateEdge(column, top, column, top + height);
            return;
        }

        enumerator = overlapping.GetEnumerator();
        while (enumerator.MoveNext())
        {
            TableCell edge = (TableCell)enumerator.Value;
            int edgeTop = edge.ReadTop();
            int edgeHeight = edge.ReadHeight();
            // Example, assuming the cell from wre starts with the edge's top and height: an edge
            // 0..100 and a span 30..70 give offset 30. The edge shrinks to 0..30, and the piece
            // 30..100 is stored under key 30 and checked next.
            if (edgeTop < top)
            {
                TableCell lower = TableData.wre(edge);
                int offset = top - edgeTop;
                edge.WriteHeight(offset);
                lower.WriteTop(lower.ReadTop() + offset);
                lower.WriteHeight(lower.ReadHeight() - offset);
                edges[top] = lower;
                edge = lower;
                edgeTop = edge.ReadTop();
                edgeHeight = edge.ReadHeight();
            }
            // Continuing the example, 30+70 exceeds 70, so offset is 40: the piece becomes 30..70
            // and the rest, 70..100, is stored under key 70.
            if (edgeTop + edgeHeight > top + height)
            {
                TableCell rest = TableData.wre(edge);
                int offset = top + height - edgeTop;
                edge.WriteHeight(offset);
                rest.WriteTop(rest.ReadTop() + offset);
                rest.WriteHeight(rest.ReadHeight() - offset);
                edges[top + height] = rest;
            }
        }
    }

    /// <summary>
    /// The non-generic SortedList returns null for a missing key, which triggers creating and
    /// storing an empty inner list, so the result is never null.
    /// </summary>
    private SortedList GetOrCreateLine(SortedList lines, int key)
    {
        SortedList line = (SortedList)lines[key];
        if (line == null)
        {
            line = new SortedList();
            lines[key] = line;
        }
        return line;
    }

    /// <summary>
    /// Horizontal counterpart of SplitVerticalEdges for y = row over left..left+width. The storage
    /// is transposed: wqy is keyed by an edge's left end and each inner list by row. Edges on this
    /// row are therefore found by probing every inner list at key row, and split pieces go into the
    /// inner list for their new left end.
    /// </summary>
    private void SplitHorizontalEdges(int row)
    {
        int left = Layout.ReadLeft();
        int width = Layout.ReadWidth();
        SortedList edgesByLeft = TableData.wqy;
        SortedList overlapping = new SortedList();
        IDictionaryEnumerator enumerator = edgesByLeft.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SortedList line = (SortedList)enumerator.Value;
            TableCell edge = (TableCell)line[row];
            if (edge == null)
            {
                continue;
            }
            int edgeLeft = edge.ReadLeft();
            int edgeWidth = edge.ReadWidth();
            if (edgeLeft == left && edgeWidth == width)
            {
                return;
            }
            // Uses the same overlap rule as the vertical case: edges that only touch left or
            // left+width are skipped.
            if (edgeLeft < left)
            {
                if (edgeLeft + edgeWidth > left)
                {
                    overlapping[edgeLeft] = edge;
                }
            }
            else if (edgeLeft < left + width)
            {
                overlapping[edgeLeft] = edge;
            }
        }

        if (overlapping.Count == 0)
        {
            SortedList line = GetOrCreateLine(edgesByLeft, left);
            line[row] = CreateEdge(left, row, left + width, row);
            return;
        }

        enumerator = overlapping.GetEnumerator();
        while (enumerator.MoveNext())
        {
            TableCell edge = (TableCell)enumerator.Value;
            int edgeLeft = edge.ReadLeft();
            int edgeWidth = edge.ReadWidth();
            // Example: an edge 0..100 and a span 20..50 give pieces 0..20, which stays in list 0,
            // then 20..50 in list 20 and 50..100 in list 50, all at key row.
            if (edgeLeft < left)
            {
                TableCell right = TableData.wre(edge);
                int offset = left - edgeLeft;
                edge.WriteWidth(offset);
                right.WriteLeft(right.ReadLeft() + offset);
                right.WriteWidth(right.ReadWidth() - offset);
                SortedList line = GetOrCreateLine(edgesByLeft, left);
                line[row] = right;
                edge = right;
                edgeLeft = edge.ReadLeft();
                edgeWidth = edge.ReadWidth();
            }
            if (edgeLeft + edgeWidth > left + width)
            {
                TableCell rest = TableData.wre(edge);
                int offset = left + width - edgeLeft;
                edge.WriteWidth(offset);
                rest.WriteLeft(rest.ReadLeft() + offset);
                rest.WriteWidth(rest.ReadWidth() - offset);
                SortedList restLine = GetOrCreateLine(edgesByLeft, left + width);
                restLine[row] = rest;
            }
        }
    }

    /// <summary>
    /// Splits along all four sides: vertical lines at x = left and left+width, then horizontal
    /// lines at y = top and top+height. Afterwards wqz holds lists at left and left+width, which
    /// GetTopEdgeCells and GetBottomEdgeCells need.
    /// </summary>
    internal void SplitGrid()
    {
        int left = Layout.ReadLeft();
        int top = Layout.ReadTop();
        int height = Layout.ReadHeight();
        int width = Layout.ReadWidth();
        SplitVerticalEdges(left);
        SplitVerticalEdges(left + width);
        SplitHorizontalEdges(top);
        SplitHorizontalEdges(top + height);
    }

    /// <summary>
    /// Table, Format and Extent pass on TableData and the layout's GetBody and GetGeometry results.
    /// </summary>
    public PictureFill2 Table()
    {
        return TableData;
    }

    public TextBoxShape Format()
    {
        return Layout.GetBody();
    }

    public FillSource Extent()
    {
        return Layout.GetGeometry();
    }

    /// <summary>
    /// Collects horizontal edges on the top line y = top whose left end lies in [left, left+width),
    /// in ascending left order because wqy is sorted. With left 10 and width 20, edges starting at
    /// 10 through 29 are kept and one starting at 30 is dropped.
    /// </summary>
    public CellList GetRowCells()
    {
        int left = Layout.ReadLeft();
        int top = Layout.ReadTop();
        int width = Layout.ReadWidth();
        ArrayList cells = new ArrayList();
        IDictionaryEnumerator enumerator = TableData.wqy.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SortedList line = (SortedList)enumerator.Value;
            TableCell cell = (TableCell)line[top];
            if (cell == null)
            {
                continue;
            }
            int cellLeft = cell.ReadLeft();
            if (cellLeft >= left && cellLeft < left + width)
            {
                cells.Add(cell);
            }
        }
        return new CellList(cells);
    }

    /// <summary>
    /// Same as GetRowCells, but on the bottom line y = top+height.
    /// </summary>
    public CellList GetColumnCells()
    {
        int left = Layout.ReadLeft();
        int top = Layout.ReadTop();
        int width = Layout.ReadWidth();
        int height = Layout.ReadHeight();
        ArrayList cells = new ArrayList();
        IDictionaryEnumerator enumerator = TableData.wqy.GetEnumerator();
        while (enumerator.MoveNext())
        {
            SortedList line = (SortedList)enumerator.Value;
            TableCell cell = (TableCell)line[top + height];
            if (cell == null)
            {
                continue;
            }
            int cellLeft = cell.ReadLeft();
            if (cellLeft >= left && cellLeft < left + width)
            {
                cells.Add(cell);
            }
        }
        return new CellList(cells);
    }

    /// <summary>
    /// Collects vertical edges on the side x = left whose top lies in [top, top+height), in
    /// ascending top order. wqz[left] must exist, as SplitGrid ensures; otherwise line is null and
    /// GetEnumerator throws NullReferenceException.
    /// </summary>
    public CellList GetTopEdgeCells()
    {
        int left = Layout.ReadLeft();
        int top = Layout.ReadTop();
        int height = Layout.ReadHeight();
        ArrayList cells = new ArrayList();
        SortedList line = (SortedList)TableData.wqz[left];
        IDictionaryEnumerator enumerator = line.GetEnumerator();
        while (enumerator.MoveNext())
        {
            TableCell cell = (TableCell)enumerator.Value;
            int cellTop = cell.ReadTop();
            if (cellTop >= top && cellTop < top + height)
            {
                cells.Add(cell);
            }
        }
        return new CellList(cells);
    }

    /// <summary>
    /// Same as GetTopEdgeCells on the side x = left+width, so it also needs SplitGrid to have run
    /// first.
    /// </summary>
    public CellList GetBottomEdgeCells()
    {
        int left = Layout.ReadLeft();
        int top = Layout.ReadTop();
        int width = Layout.ReadWidth();
        int height = Layout.ReadHeight();
        ArrayList cells = new ArrayList();
        SortedList line = (SortedList)TableData.wqz[left + width];
        IDictionaryEnumerator enumerator = line.GetEnumerator();
        while (enumerator.MoveNext())
        {
            TableCell cell = (TableCell)enumerator.Value;
            int cellTop = cell.ReadTop();
            if (cellTop >= top && cellTop < top + height)
            {
                cells.Add(cell);
            }
        }
        return new CellList(cells);
    }

    public int Width()
    {
        return Layout.ReadWidth();
    }

    public int Height()
    {
        return Layout.ReadHeight();
    }

    /// <summary>
    /// Column is the position of left among the sorted keys of wqw, and row is the position of top
    /// in wqv. An absent key gives -1 from IndexOfKey, and that -1 is returned as is.
    /// </summary>
    public Point GetStartGridPosition()
    {
        int left = Layout.ReadLeft();
        int top = Layout.ReadTop();
        int column = TableData.wqw.IndexOfKey(left);
        int row = TableData.wqv.IndexOfKey(top);
        return new Point(column, row);
    }

    /// <summary>
    /// Gives the last column and row inside the rectangle: the index of the right or bottom key,
    /// minus one. With wqw keys 0, 50 and 100, left 50 and width 50 put right at index 2, so the
    /// column is 1.
    /// </summary>
    public Point GetEndGridPosition()
    {
        int right = Layout.ReadLeft() + Layout.ReadWidth();
        int bottom = Layout.ReadTop() + Layout.ReadHeight();
        int column = TableData.wqw.IndexOfKey(right) - 1;
        int row = TableData.wqv.IndexOfKey(bottom) - 1;
        // A negative value comes from an absent key (-1 - 1 = -2) or a key at index 0, and both
        // fall back to the last index. With keys 0, 50 and 100, a right side of 120 gives -2 and
        // then column 2.
        if (column < 0)
        {
            column = TableData.wqw.Count - 1;
        }
        if (row < 0)
        {
            row = TableData.wqv.Count - 1;
        }
        return new Point(column, row);
    }
}
