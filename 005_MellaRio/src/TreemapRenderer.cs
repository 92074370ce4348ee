/*
 * Draws a treemap for one chart series. Points with positive weight are grouped by category value
 * into a tree of ArrayList nodes: [0] is the category value, [1] a data point, [2] a child list
 * and [3] the summed weight. DrawTreemap builds the tree with BuildGroupTree and sorts it largest
 * first. It lays the top level out inside the bounds, and for multi-level categories it flattens
 * each group to its leaves and lays those out inside the group's rectangle. LayoutSquarified and
 * SquarifyRow fill an array in which rectangle j belongs to node j. Those rectangles go to each
 * point's fill and border objects, and DrawLabels writes the text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TreemapRenderer
{
    /// <summary>
    /// Sets the fill and border rectangles of every positive-weight point and draws the labels,
    /// plus group headers when the series is ThemeVariant.Value1 and the categories have more than
    /// one level.
    /// </summary>
    internal static void DrawTreemap(IGraphicsCanvas canvas, ChartSeries series, Rectangle bounds)
    {
        ChartArea chartArea = series.method_2();
        DataPointCollection points = series.method_11();
        IObjectList2 categories;
        // The series' AccessLevel picks which of the chart area's two category lists is used, and
        // that list is indexed in step with the points.
        if (series.method_22() == AccessLevel.Value0)
        {
            categories = chartArea.method_7().imethod_0();
        }
        else
        {
            categories = chartArea.method_7().imethod_1();
        }
        // Depth is the longest first-child chain among the points' categories, counting the
        // category itself. For example, a category with a child that has a child of its own gives
        // level 3, and a category with no children gives 1.
        int depth = 1;
        int i;
        for (i = 0; i < points.Count; i++)
        {
            IListItem category = categories.imethod_0(i);
            int level = 1;
            while (category.Children.Count != 0)
            {
                level++;
                category = category.Children.imethod_0(0);
            }
            if (depth < level)
            {
                depth = level;
            }
        }
        // Level 0 groups are keyed by the top category value, and each group's children are built
        // recursively down to depth.
        ArrayList groups = TreemapRenderer.BuildGroupTree(0, points.Count - 1, 0, depth, points, categories);
        // Sorting largest first lets the squarified layout place the biggest group first, at the
        // origin of the bounds.
        TreemapRenderer.SortByValueDescending(groups);
        // Only positive weights count, because BuildGroupTree skips the other points, so the
        // top-level rectangles fill the bounds exactly.
        double total = 0.0;
        for (i = 0; i < points.Count; i++)
        {
            if (!(points.imethod_0(i).Weight <= 0.0))
            {
                total += points.imethod_0(i).Weight;
            }
        }
        RectangleF[] groupRects = TreemapRenderer.LayoutSquarified(total, groups, new RectangleF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height));
        for (i = 0; i < groups.Count; i++)
        {
            ArrayList group = (ArrayList)groups[i];
            // With several levels each group is subdivided by its leaves; with one level the group
            // rectangle is the point's own rectangle.
            if (depth > 1)
            {
                ArrayList leaves = new ArrayList();
                // Every group yields at least one leaf, either the group itself or its deepest
                // descendants, so the leaf layout below never gets an empty list.
                TreemapRenderer.FlattenLeaves(group, leaves);
                TreemapRenderer.SortByValueDescending(leaves);
                RectangleF[] leafRects;
                if (series.__n14e9504884fbcdf673bd245f() == ThemeVariant.Value1)
                {
                    RectangleF area = groupRects[i];
                    // A fixed 20-unit header is cut from the group only when the group is taller
                    // than 40. For example, a group 100 high gets a 20-high header and an 80-high
                    // leaf area, while a group 30 high keeps its full height for leaves.
                    float headerHeight = 20f;
                    if (headerHeight < area.Height / 2f)
                    {
                        RectangleF header = new RectangleF(area.X, area.Y, area.Width, headerHeight);
                        area = new RectangleF(area.X, area.Y + headerHeight, area.Width, area.Height - headerHeight);
                        // The point stored at group[1] supplies the header's fill, border and
                        // label style.
                        DataPoint groupPoint = group[1] as DataPoint;
                        // When the fill is FontWeight2.Value1 the header is painted solid gray;
                        // otherwise the point's own fill is given the header rectangle.
                        if (groupPoint.method_4().__nc87ddbf6c11dd6a6d5049953() == FontWeight2.Value1)
                        {
                            canvas.FillRectangleFSpan(new SolidBrush(Color.FromArgb(255, 146, 146, 146)), header, -1f);
                        }
                        else
                        {
                            groupPoint.method_4().method_10(header);
                        }
                        groupPoint.method_5().method_16(header);
                        DataLabel dataLabel = groupPoint.method_7();
                        string separator = LabelFormatter.smethod_5(dataLabel, chartArea);
                        string text = "";
                        // The header text is the group's category value, optionally prefixed by
                        // the series name and the label separator, and it is drawn left-aligned
                        // and vertically centered.
                        if (group[0] != null)
                        {
                            text = group[0].ToString();
                        }
                        if (dataLabel.__n2d30296b3c4906c8434e9783())
                        {
                            text = series.__n0009b288f2f9d148c5230d5a() + separator + text;
                        }
                        Font font = dataLabel.method_0().__n97a2ccfeb16caa06dc319504();
                        Color color = dataLabel.method_0().__n7b0c988c1f0347b8acaddab4();
                        StringFormat stringFormat = new StringFormat();
                        stringFormat.Alignment = StringAlignment.Near;
                        stringFormat.LineAlignment = StringAlignment.Center;
                        Brush brush = new SolidBrush(color);
                        canvas.DrawStringFormattedRectF(text, font, brush, header, stringFormat);
                    }
                    // The group's summed weight group[3] is the total, so the leaves' shares of
                    // the group area add up to the whole area below the header.
                    leafRects = TreemapRenderer.LayoutSquarified((double)group[3], leaves, area);
                }
                else
                {
                    leafRects = TreemapRenderer.LayoutSquarified((double)group[3], leaves, groupRects[i]);
                }
                // leafRects[j] is the rectangle of leaves[j], so each leaf's data point gets its
                // own cell for fill and border.
                for (int j = 0; j < leafRects.Length; j++)
                {
                    DataPoint leafPoint = ((ArrayList)leaves[j])[1] as DataPoint;
                    leafPoint.method_4().method_10(leafRects[j]);
                    leafPoint.method_5().method_16(leafRects[j]);
                }
                // Passing the group as parent lets DrawLabels add the group label for
                // ThemeVariant.Value2.
                TreemapRenderer.DrawLabels(leafRects, leaves, canvas, series, group);
            }
            else
            {
                DataPoint point = group[1] as DataPoint;
                point.method_4().method_10(groupRects[i]);
                point.method_5().method_16(groupRects[i]);
                // The whole top-level arrays are passed with no parent, so every group gets a
                // label and no group header text is added.
                TreemapRenderer.DrawLabels(groupRects, groups, canvas, series, null);
            }
        }
    }

    /// <summary>
    /// Labels rectangle i with node i's text, drawn at the bottom-left of the rectangle. For
    /// ThemeVariant.Value2 it also draws the parent's label at the top-left of the first rectangle,
    /// which is the largest because callers sort nodes largest first.
    /// </summary>
    private static void DrawLabels(RectangleF[] rects, ArrayList nodes, IGraphicsCanvas canvas, ChartSeries series, ArrayList parent)
    {
        for (int i = 0; i < rects.Length; i++)
        {
            ArrayList node = (ArrayList)nodes[i];
            RectangleF rect = rects[i];
            DataPoint point = node[1] as DataPoint;
            DataLabel dataLabel = point.method_7();
            string separator = LabelFormatter.smethod_5(dataLabel, series.method_2());
            // The value shown is the node's summed weight, not a single point's value.
            double value = (double)node[3];
            string format = dataLabel.__nd10bf05c0ccd864bb1e079cd();
            bool linked = dataLabel.__nc3a29c5a9d0d723c759d85a3();
            bool usePointFormat = dataLabel.__na91fb38ba5fbf775d2248c69();
            string valueText = LabelFormatter.smethod_6(series.method_2().__ne5a335c614c1c91ed88ba0e0(), value, format, linked);
            // The point's own number format replaces the label's format when the label asks for
            // it.
            if (usePointFormat)
            {
                valueText = LabelFormatter.smethod_6(series.method_2().__ne5a335c614c1c91ed88ba0e0(), value, point.__n401920c8c822fae55bc260e2(), point.__n9e4d320ebf9272a22e175eda());
            }
            string text = "";
            // The category name is included only when the series' flag object reports true from
            // imethod_1.
            if (node[0] != null && series.__n7ca52fd2278ef867ba68fd56().imethod_1())
            {
                text = node[0].ToString();
            }
            // The parts join with the label separator in the order series name, category, value.
            // For example, series "S", category "A", value "5" and separator ", " give "S, A, 5",
            // and an empty category gives "S, 5".
            if (dataLabel.__n2d30296b3c4906c8434e9783() && text != "")
            {
                text = series.__n0009b288f2f9d148c5230d5a() + separator + text;
            }
            else if (dataLabel.__n2d30296b3c4906c8434e9783() && text == "")
            {
                text = series.__n0009b288f2f9d148c5230d5a();
            }
            if (dataLabel.__n810a10aea774d29792efdd0f() && text != "")
            {
                text = text + separator + valueText;
            }
            else if (dataLabel.__n810a10aea774d29792efdd0f() && text == "")
            {
                text = valueText;
            }
            Font font = dataLabel.method_0().__n97a2ccfeb16caa06dc319504();
            Color color = dataLabel.method_0().__n7b0c988c1f0347b8acaddab4();
            StringFormat stringFormat = new StringFormat();
            stringFormat.Alignment = StringAlignment.Near;
            // Near/Far puts the leaf text in the bottom-left corner, leaving the top edge free for
            // the parent label drawn below.
            stringFormat.LineAlignment = StringAlignment.Far;
            Brush brush = new SolidBrush(color);
            canvas.DrawStringFormattedRectF(text, font, brush, rect, stringFormat);
            // The parent label is drawn once per group, inside its largest leaf, anchored
            // top-left.
            if (series.__n14e9504884fbcdf673bd245f() == ThemeVariant.Value2 && i == 0 && parent != null)
            {
                point = (parent[1] as DataPoint);
                dataLabel = point.method_7();
                separator = LabelFormatter.smethod_5(dataLabel, series.method_2());
                text = "";
                if (parent[0] != null)
                {
                    text = parent[0].ToString();
                }
                if (dataLabel.__n2d30296b3c4906c8434e9783())
                {
                    text = series.__n0009b288f2f9d148c5230d5a() + separator + text;
                }
                font = dataLabel.method_0().__n97a2ccfeb16caa06dc319504();
                color = dataLabel.method_0().__n7b0c988c1f0347b8acaddab4();
                stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Near;
                stringFormat.LineAlignment = StringAlignment.Near;
                brush = new SolidBrush(color);
                canvas.DrawStringFormattedRectF(text, font, brush, rect, stringFormat);
            }
        }
    }

    /// <summary>
    /// Places the first node as a strip across the shorter side of the bounds, then lets
    /// SquarifyRow place the rest. Each node's area is bounds area × value ÷ total. An empty list
    /// returns null.
    /// </summary>
    private static RectangleF[] LayoutSquarified(double total, ArrayList nodes, RectangleF bounds)
    {
        if (nodes.Count <= 0)
        {
            return null;
        }
        RectangleF[] rects = new RectangleF[nodes.Count];
        double firstValue = (double)((ArrayList)nodes[0])[3];
        double area = bounds.Width * bounds.Height;
        float side;
        float width;
        float height;
        RectangleF remaining;
        // On a wide area the first cell spans the full height. For example, bounds 200×100, total
        // 10 and first value 5 give width 20000×5÷10÷100 = 100, so the cell is (0,0,100,100) and
        // (100,0,100,100) remains.
        if (bounds.Width > bounds.Height)
        {
            height = side = bounds.Height;
            width = (float)(area * firstValue / total / (double)height);
            remaining = new RectangleF(bounds.X + width, bounds.Y, bounds.Width - width, bounds.Height);
        }
        else
        {
            width = side = bounds.Width;
            height = (float)(area * firstValue / total / (double)width);
            remaining = new RectangleF(bounds.X, bounds.Y + height, bounds.Width, bounds.Height - height);
        }
        rects[0] = new RectangleF(bounds.X, bounds.Y, width, height);
        // The first row holds only node 0; its side is the bounds dimension the cell spans.
        TreemapRenderer.SquarifyRow(side, total, bounds, nodes, remaining, rects, 0, 0);
        return rects;
    }

    /// <summary>
    /// Recursively places node rowEnd+1. It either starts a new row in the remaining space or joins
    /// the current row rowStart..rowEnd, and it picks whichever gives the new cell the smaller
    /// aspect ratio. Cells already in rects are rewritten when the row grows. The call returns once
    /// every node has a rectangle.
    /// </summary>
    private static void SquarifyRow(float rowSide, double total, RectangleF bounds, ArrayList nodes, RectangleF remaining, RectangleF[] rects, int rowStart, int rowEnd)
    {
        if (rowEnd + 1 >= nodes.Count)
        {
            return;
        }
        double area = bounds.Width * bounds.Height;
        double nextValue = (double)((ArrayList)nodes[rowEnd + 1])[3];
        // Areas are always taken from the full bounds and the overall total, not from the
        // remaining rectangle.
        float nextArea = (float)(area * nextValue / total);
        float nextSide;
        RectangleF nextRemaining;
        float nextWidth;
        float nextHeight;
        // As a new row, the next cell spans the shorter side of the remaining space, and what is
        // left lies beyond it.
        if (remaining.Width > remaining.Height)
        {
            nextHeight = nextSide = remaining.Height;
            nextWidth = nextArea / nextSide;
            nextRemaining = new RectangleF(remaining.X + nextWidth, remaining.Y, remaining.Width - nextWidth, remaining.Height);
        }
        else
        {
            nextWidth = nextSide = remaining.Width;
            nextHeight = nextArea / nextSide;
            nextRemaining = new RectangleF(remaining.X, remaining.Y + nextHeight, remaining.Width, remaining.Height - nextHeight);
        }
        // The current row's area is needed to find how much thicker the row gets when the next
        // cell joins it.
        float rowArea = 0f;
        for (int i = rowStart; i <= rowEnd; i++)
        {
            double value = (double)((ArrayList)nodes[i])[3];
            rowArea += (float)(area * value / total);
        }
        float savedSide = rowSide;
        float rowWidth;
        RectangleF grownRemaining;
        float rowHeight;
        float grownRatio;
        // rowSide is copied from the remaining height or width when a row starts, so this exact
        // comparison tells whether the row is a vertical column spanning the remaining height or a
        // horizontal band spanning its width.
        if (rowSide == remaining.Height)
        {
            float oldWidth = rowArea / rowSide;
            rowWidth = (rowArea + nextArea) / rowSide;
            rowHeight = nextArea / rowWidth;
            grownRemaining = new RectangleF(remaining.X + (rowWidth - oldWidth), remaining.Y, remaining.Width - (rowWidth - oldWidth), remaining.Height);
        }
        else
        {
            float oldHeight = rowArea / rowSide;
            rowHeight = (rowArea + nextArea) / rowSide;
            rowWidth = nextArea / rowHeight;
            grownRemaining = new RectangleF(remaining.X, remaining.Y + (rowHeight - oldHeight), remaining.Width, remaining.Height - (rowHeight - oldHeight));
        }
        // Continuing the 200×100 example with next value 3: as a new row the cell is 100×60, ratio
        // 1.67. Joining the column makes it 160 wide and the new cell 37.5 high, ratio 4.27. The
        // new row wins, and the cell becomes (100,0,100,60).
        float newRatio = Math.Max(nextWidth / nextHeight, nextHeight / nextWidth);
        grownRatio = Math.Max(rowWidth / rowHeight, rowHeight / rowWidth);
        if (newRatio <= grownRatio)
        {
            rects[rowEnd + 1] = new RectangleF(remaining.X, remaining.Y, nextWidth, nextHeight);
            TreemapRenderer.SquarifyRow(nextSide, total, bounds, nodes, nextRemaining, rects, rowEnd + 1, rowEnd + 1);
            return;
        }
        // The row is rebuilt at its new thickness. Each existing cell keeps its area, so its
        // length along the row is area ÷ thickness, and the cells are stacked from the remaining
        // rectangle's origin, with the new cell appended last.
        if (rowSide == remaining.Height)
        {
            float y = remaining.Y;
            for (int j = rowStart; j <= rowEnd; j++)
            {
                RectangleF rect = rects[j];
                float cellHeight = rect.Width * rect.Height / rowWidth;
                rects[j] = new RectangleF(rect.X, y, rowWidth, cellHeight);
                y += cellHeight;
                if (j == rowEnd)
                {
                    rects[j + 1] = new RectangleF(rect.X, y, rowWidth, rowHeight);
                }
            }
        }
        else
        {
            float x = remaining.X;
            for (int k = rowStart; k <= rowEnd; k++)
            {
                RectangleF rect = rects[k];
                float cellWidth = rect.Width * rect.Height / rowHeight;
                rects[k] = new RectangleF(x, rect.Y, cellWidth, rowHeight);
                x += cellWidth;
                if (k == rowEnd)
                {
                    rects[k + 1] = new RectangleF(x, rect.Y, rowWidth, rowHeight);
                }
            }
        }
        // The row keeps its original side and now ends at the new node, and the remaining space
        // shrinks by the extra thickness.
        TreemapRenderer.SquarifyRow(savedSide, total, bounds, nodes, grownRemaining, rects, rowStart, rowEnd + 1);
    }

    /// <summary>
    /// Sorts nodes in place by weight [3], largest first, by exchange: each later larger node is
    /// swapped into slot i. Equal weights are not swapped.
    /// </summary>
    internal static void SortByValueDescending(ArrayList nodes)
    {
        for (int i = 0; i < nodes.Count; i++)
        {
            ArrayList current = (ArrayList)nodes[i];
            for (int j = i + 1; j < nodes.Count; j++)
            {
                ArrayList other = (ArrayList)nodes[j];
                if ((double)current[3] < (double)other[3])
                {
                    nodes[j] = current;
                    nodes[i] = other;
                    current = other;
                }
            }
        }
    }

    /// <summary>
    /// Collects the nodes with no children, depth first in child order. A child with a null or
    /// empty category value takes its parent's value, and that value is written into the child node
    /// itself.
    /// </summary>
    private static void FlattenLeaves(ArrayList node, ArrayList leaves)
    {
        ArrayList children = (ArrayList)node[2];
        if (children.Count == 0)
        {
            leaves.Add(node);
            return;
        }
        for (int i = 0; i < children.Count; i++)
        {
            ArrayList child = (ArrayList)children[i];
            if (child[0] == null || "".Equals((string)child[0]))
            {
                child[0] = node[0];
            }
            TreemapRenderer.FlattenLeaves(child, leaves);
        }
    }

    /// <summary>
    /// Groups the positive-weight points in startIndex..endIndex by their category value at this
    /// level, recursing for deeper levels. Each open group holds [value, point, weight]. Closing a
    /// group inserts its child list at [2], which moves the weight to [3].
    /// </summary>
    internal static ArrayList BuildGroupTree(int startIndex, int endIndex, int level, int depth, DataPointCollection points, IObjectList2 categories)
    {
        int groupStart = 0;
        int groupEnd = 0;
        ArrayList groups = new ArrayList();
        ArrayList current = null;
        IListItem lastCategory = null;
        for (int i = startIndex; i <= endIndex; i++)
        {
            ISeriesPoint point = points.imethod_0(i);
            if (!(point.Weight <= 0.0))
            {
                IListItem category = categories.imethod_0(i);
                int currentLevel = 0;
                // Follows first children at most level times, so level 0 uses the point's own
                // category and level 1 uses its first child.
                while (category.Children.Count > 0)
                {
                    if (currentLevel == level)
                    {
                        break;
                    }
                    currentLevel++;
                    category = category.Children.imethod_0(0);
                }
                lastCategory = category;
                // Only the first positive-weight point of the range opens a group here; later
                // points join or replace the open group below.
                if (current == null)
                {
                    groups.Add(new ArrayList());
                    groupStart = i;
                    current = (ArrayList)groups[groups.Count - 1];
                    current.Add(category.Value);
                    ISeriesPoint[] holder = new ISeriesPoint[]
                    {
                        point
                    };
                    // The stored point is reached by following Next up to depth-level-1 times.
                    // With depth 3 at level 0 it is two links along; at the deepest level it is
                    // the point itself.
                    int steps = 1;
                    while (holder[0].Next != null)
                    {
                        if (steps == depth - level)
                        {
                            break;
                        }
                        steps++;
                        holder[0] = holder[0].Next;
                    }
                    current.Add(holder[0]);
                    current.Add(point.Weight);
                }
                else if (current.Contains(category.Value) && depth > 1)
                {
                    current[2] = (double)current[2] + point.Weight;
                }
                else
                {
                    // A different value closes the open group over groupStart..i-1 and opens a new
                    // group at i.
                    groupEnd = i - 1;
                    if (category.Children.Count > 0)
                    {
                        current.Insert(2, TreemapRenderer.BuildGroupTree(groupStart, groupEnd, level + 1, depth, points, categories));
                    }
                    else
                    {
                        current.Insert(2, new ArrayList());
                    }
                    groups.Add(new ArrayList());
                    current = (ArrayList)groups[groups.Count - 1];
                    current.Add(category.Value);
                    ISeriesPoint[] holder2 = new ISeriesPoint[]
                    {
                        point
                    };
                    int steps2 = 1;
                    while (holder2[0].Next != null)
                    {
                        if (steps2 == depth - level)
                        {
                            break;
                        }
                        steps2++;
                        holder2[0] = holder2[0].Next;
                    }
                    current.Add(holder2[0]);
                    current.Add(point.Weight);
                    groupStart = i;
                }
                // The last index closes the open group. If endIndex itself has non-positive
                // weight, this block never runs, and the last group is closed after the loop.
                if (i == endIndex)
                {
                    groupEnd = i;
                    if (category.Children.Count > 0)
                    {
                        current.Insert(2, TreemapRenderer.BuildGroupTree(groupStart, groupEnd, level + 1, depth, points, categories));
                    }
                    else
                    {
                        current.Insert(2, new ArrayList());
                    }
                }
            }
        }
        // A count of 3 marks a group still open because the last index was skipped. It is closed
        // over the rest of the range, using the last seen category to decide whether to recurse.
        if (current != null && current.Count == 3)
        {
            groupEnd = endIndex;
            if (lastCategory.Children.Count > 0)
            {
                current.Insert(2, TreemapRenderer.BuildGroupTree(groupStart, groupEnd, level + 1, depth, points, categories));
            }
            else
            {
                current.Insert(2, new ArrayList());
            }
        }
        return groups;
    }
}
