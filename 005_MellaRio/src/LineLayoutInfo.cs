/*
 * Carries layout values for one line as plain fields with no logic of its own. The empty
 * constructor leaves the array, dictionary and list fields null and the numeric fields zero, so
 * whoever fills it must create ScaleFactors, StyleCache and Items before reading them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class LineLayoutInfo
{
    public int Order;

    public LineMetrics Metrics;

    internal double[] ScaleFactors;

    internal int Columns;

    internal int Rows;

    internal int StartIndex;

    internal int EndIndex;

    internal double LeftEdge;

    internal double TopEdge;

    internal double RightEdge;

    internal double BottomEdge;

    internal double GapSize;

    internal double PaddingSize;

    internal Dictionary<int, LineMetrics> StyleCache;

    internal int FirstIndex;

    internal int LastIndex;

    internal int MinWidth;

    internal int MaxWidth;

    internal ArrayList Items;

    internal RectangleF Frame;

    internal double Spacing;

    internal double Weight;

    internal double OffsetValue;

    internal double Ratio;

    public LineLayoutInfo()
    {
    }
}
