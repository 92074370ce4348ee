/*
 * Places and draws the data label of each queued chart point. PlaceAllLabels unpacks each entry
 * (series index, point index, bar bounds, axis, flag) and passes it to PlaceLabel. PlaceLabel
 * measures the label, positions it against the bar according to the label's position setting, and
 * clamps column labels. It then stores the rectangle in the label's layout and renders the label
 * from that layout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLayoutEngine
{
    internal static void PlaceAllLabels(RenderContext3 context, ChartModel2 model, ArrayList entries)
    {
        int index = 0;
        while (index<entries.Count) {
            object[] entry = (object[])entries[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            RectangleF bounds = (RectangleF)entry[2];
            ValueAxis axis = (ValueAxis)entry[3];
            // The stored flag is inverted, so isNegative is true when entry[4] holds false.
            bool isNegative = !(bool)entry[4];
            // The scale does not depend on the entry, so every label in one call gets the same
            // value.
            int scale = (int)(model.GetScale()*MathUtil.ScaleFactor);
            PlaceLabel(context, axis, seriesIndex, pointIndex, bounds, isNegative, scale);
            index++;
        }
    }

    private static void PlaceLabel(RenderContext3 context, ValueAxis axis, int seriesIndex, int pointIndex, RectangleF bounds, bool isNegative, int scale)
    {
        ChartBuilder seriesCollection = axis.GetChart().GetSeriesCollection();
        BoundsHolder label = seriesCollection.GetSeries(seriesIndex).GetDataPoints().GetPoint(pointIndex).GetLabel();
        SizeF size = TableCellPainter.MeasureCell(context, axis, seriesCollection, seriesIndex, pointIndex, scale);
        // The label is centred horizontally on the bar; for example, bar X=10, Width=20 and label
        // width 8 give x=16.
        float x = bounds.X+bounds.Width/2f-size.Width/2f;
        float y = 0f;
        int offset = 0;
        LabelPosition2 position = label.GetPosition();
        switch (position) {
            case LabelPosition2.Center:
                y = bounds.Y+bounds.Height/2f-size.Height/2f;
                break;
            case LabelPosition2.InsideEnd:
                // For InsideEnd, a negative bar's end is its bottom edge, so the label sits there
                // and is nudged up by 1. Otherwise it sits at the top edge and is nudged down by
                // 5.
                if (isNegative) {
                    y = bounds.Y+bounds.Height-size.Height;
                    offset = -1;
                } else {
                    y = bounds.Y;
                    offset = 5;
                }
                y += offset;
                break;
            case LabelPosition2.InsideBase:
                if (isNegative) {
                    y = bounds.Y;
                    offset = 5;
                } else {
                    y = bounds.Y+bounds.Height-size.Height;
                    offset = -1;
                }
                y += offset;
                break;
            // Any other position puts the label outside the bar: above a positive bar (offset -1)
            // or below a negative bar (offset 5).
            default:
                if (!isNegative) {
                    y = bounds.Y-size.Height;
                    offset = -1;
                } else {
                    y = bounds.Y+bounds.Height;
                    offset = 5;
                }
                y += offset;
                break;
        }
        // Only column series are kept within their bar. A negative label is pushed down so it
        // never starts above the bar's top. A positive label, plus padding, is pulled up so it
        // never passes the bar's bottom.
        if (seriesCollection.GetSeries(seriesIndex).IsOfType(new ChartType_Chart[] { ChartType_Chart.Column }))
        {
            if (isNegative)
            {
                if (y<bounds.Y)
                {
                    y += bounds.Y-y;
                }
            }
            else if (y+TableCellPainter.LabelPadding+size.Height>bounds.Bottom)
            {
                y -= y+TableCellPainter.LabelPadding+size.Height-bounds.Bottom;
            }
        }
        label.GetLayout().Bounds = new Rectangle(MathUtil.ToCoordinate(x), MathUtil.ToCoordinate(y), MathUtil.ToExtent(size.Width), MathUtil.ToExtent(size.Height));
        // The layout is updated before rendering because RenderCell reads the label's BoundsF from
        // this layout.
        label.GetLayout().Update();
        TableCellPainter.RenderCell(context, axis, seriesCollection, seriesIndex, pointIndex, label.GetLayout().BoundsF);
    }
}
