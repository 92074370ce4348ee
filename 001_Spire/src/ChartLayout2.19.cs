/*
 * Works out how 3D bar shapes are drawn for one data point, and where the corners of a rotated
 * rectangular footprint fall on screen. DrawSymbol reads the series' bar type and stacking mode
 * and turns the point's value, its stacked totals and the given offset into two scale ratios. It
 * then passes them to DrawBarOutline (box and pyramid kinds) or DrawSphereRings (cylinder and cone
 * kinds). GetCornerPoint uses the model's X and Y rotation to place a projected rectangle,
 * centered horizontally in the plot area, and returns one of its four corners.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout2
{
    /// <summary>
    /// Each case sets x and y, then calls one drawer and returns. A zero value takes defaultScale
    /// for both ratios, which avoids dividing by a total the point adds nothing to. A nonzero total
    /// of 0 gives a ratio of 1. defaultScale is read here but never assigned.
    /// </summary>
    private static void DrawSymbol(RenderContext3 context, DataPoint point, ChartModel model, float left
        , float top, float width, float height, float depth, double offset, ref double defaultScale)
    {
        ChartSeries2 k = point.GetCollection().GetSeries();
        // Box and Cylinder draw with these starting ratios of 1 and 1, so their shape does not
        // depend on the value.
        double x = 1.0, y = 1.0;
        switch (k.GetBarType())
        {
        case BarType.Box:
            DrawBarOutline(context, point, model, left, top, width, height, depth, (float)x, (float)y);
            return;
        case BarType.Pyramid:
            if (k.IsStacked())
            {
                // seriesList[0] is compared by reference below, so only the first series has the
                // axis origin taken out of its own value.
                ArrayList seriesList = model.GetBuilder().GetSeriesList();
                ChartSeries2 first = (ChartSeries2)seriesList[0];
                // A mode of 1 measures from the value axis cross value and a mode of 2 from its
                // base value; any other mode keeps the origin at 0.
                int mode = AxisLabelLayout.ResolveMode(seriesList);
                double origin = 0.0;
                if (mode == 1)
                {
                    origin = model.GetValueAxis().GetCrossValue();
                }
                else if (mode == 2)
                {
                    origin = model.GetValueAxis().GetBaseValue();
                }
                // Gets separate positive and negative sums at this point's index; the sign of the
                // point's value chooses which sum scales it.
                SumComponents(k.GetBuilder(), point.GetIndex(), out double positive, out double negative);
                double value = point.GetValue();
                if (value == 0.0)
                {
                    x = defaultScale;
                    y = defaultScale;
                }
                else
                {
                    double total = value > 0.0 ? positive : negative;
                    // For example, value 4 and origin 2 give a shift of 2 for the first series but
                    // 4 for any later series.
                    double shift = ReferenceEquals(k, first) ? value - origin : value;
                    // Both ratios are taken relative to the span from origin to total. With total
                    // 10, origin 2, offset 6 and a shift of 2: x = 4/8 = 0.5 and y = (10 - 4)/8 =
                    // 0.75.
                    x = total != 0.0 ? (total - offset) / (total - origin) : 1.0;
                    y = total != 0.0 ? (total - (offset - shift)) / (total - origin) : 1.0;
                }
            }
            else if (k.IsPercentStacked())
            {
                SumComponents(k.GetBuilder(), point.GetIndex(), out double positive, out double negative);
                double value = point.GetValue();
                if (value == 0.0)
                {
                    x = defaultScale;
                    y = defaultScale;
                }
                else
                {
                    double total = value > 0.0 ? positive : negative;
                    // For example, total 10, offset 4 and value 3 give x = 6/10 = 0.6 and y = 9/10
                    // = 0.9. y always exceeds x by value/total.
                    x = total != 0.0 ? (total - offset) / total : 1.0;
                    y = total != 0.0 ? (total - (offset - value)) / total : 1.0;
                }
            }
            else
            {
                // An unstacked pyramid gets x = 0 and keeps y = 1.
                x = 0.0;
            }
            DrawBarOutline(context, point, model, left, top, width, height, depth, (float)x, (float)y);
            return;
        case BarType.PyramidToMax:
            if (k.IsStacked())
            {
                // Stacked to-max shapes take their totals from ComputeExtents instead of
                // SumComponents, but the ratio math matches the percent-stacked branch.
                ComputeExtents(k.GetBuilder(), point.GetIndex(), out double positive, out double negative);
                double value = point.GetValue();
                if (value == 0.0)
                {
                    x = defaultScale;
                    y = defaultScale;
                }
                else
                {
                    double total = value > 0.0 ? positive : negative;
                    x = total != 0.0 ? (total - offset) / total : 1.0;
                    y = total != 0.0 ? (total - (offset - value)) / total : 1.0;
                }
            }
            else if (k.IsPercentStacked())
            {
                SumComponents(k.GetBuilder(), point.GetIndex(), out double positive, out double negative);
                double value = point.GetValue();
                if (value == 0.0)
                {
                    x = defaultScale;
                    y = defaultScale;
                }
                else
                {
                    double total = value > 0.0 ? positive : negative;
                    x = total != 0.0 ? (total - offset) / total : 1.0;
                    y = total != 0.0 ? (total - (offset - value)) / total : 1.0;
                }
            }
            else
            {
                // The sweep ratio is narrowed to float before being stored, so it keeps only float
                // precision.
                x = (float)GetSweepRatio(point);
                y = 1.0;
            }
            DrawBarOutline(context, point, model, left, top, width, height, depth, (float)x, (float)y);
            return;
        case BarType.Cylinder:
            DrawSphereRings(context, point, model, left, top, width, height, depth, (float)x, (float)y);
            return;
        case BarType.Cone:
            // Stacked and percent-stacked cones share one calculation with no origin term, unlike
            // stacked pyramids.
            if (k.IsStacked() || k.IsPercentStacked())
            {
                SumComponents(k.GetBuilder(), point.GetIndex(), out double positive, out double negative);
                double value = point.GetValue();
                if (value == 0.0)
                {
                    x = defaultScale;
                    y = defaultScale;
                }
                else
                {
                    double total = value > 0.0 ? positive : negative;
                    x = total != 0.0 ? (total - offset) / total : 1.0;
                    y = total != 0.0 ? (total - (offset - value)) / total : 1.0;
                }
            }
            else
            {
                x = 0.0;
            }
            DrawSphereRings(context, point, model, left, top, width, height, depth, (float)x, (float)y);
            return;
        case BarType.ConeToMax:
            if (k.IsStacked())
            {
                ComputeExtents(k.GetBuilder(), point.GetIndex(), out double positive, out double negative);
                double value = point.GetValue();
                if (value == 0.0)
                {
                    x = defaultScale;
                    y = defaultScale;
                }
                else
                {
                    double total = value > 0.0 ? positive : negative;
                    x = total != 0.0 ? (total - offset) / total : 1.0;
                    y = total != 0.0 ? (total - (offset - value)) / total : 1.0;
                }
            }
            else if (k.IsPercentStacked())
            {
                SumComponents(k.GetBuilder(), point.GetIndex(), out double positive, out double negative);
                double value = point.GetValue();
                if (value == 0.0)
                {
                    x = defaultScale;
                    y = defaultScale;
                }
                else
                {
                    double total = value > 0.0 ? positive : negative;
                    x = total != 0.0 ? (total - offset) / total : 1.0;
                    y = total != 0.0 ? (total - (offset - value)) / total : 1.0;
                }
            }
            else
            {
                x = (float)GetSweepRatio(point);
                y = 1.0;
            }
            DrawSphereRings(context, point, model, left, top, width, height, depth, (float)x, (float)y);
            return;
        // Any other bar type returns without drawing.
        default:
            return;
        }
    }

    /// <summary>
    /// Returns corner index of a parallelogram with horizontal span c + i and vertical span w,
    /// centered on the plot area's horizontal middle and centerY. index must be 0 to 3, or the
    /// array access throws IndexOutOfRangeException.
    /// </summary>
    internal static PointF GetCornerPoint(ChartModel model, float centerY, float sizeA
        , float sizeB, int index)
    {
        PointF a = new PointF(model.GetPlotArea().GetLeft() + model.GetPlotArea().GetWidth() / 2f, centerY);
        // Folds the angle within its quarter turn into 0 to 45. For example, a rotation of 60
        // gives 60 % 90 = 60, which becomes 90 - 60 = 30.
        int b = model.GetRotationX() % 90;
        if (b >= 45)
        {
            b = 90 - b;
        }
        // Picks the 45-degree sector, 0 to 8, with 360 landing in 8 alongside 0. A rotation
        // outside 0 to 404 matches no layout case, leaving every corner at (0, 0).
        int h = model.GetRotationX() / 45;
        float c, e;
        // In sectors 1, 2, 5 and 6 the two sizes swap roles. The side drawn flat is c, and e is
        // the side that is foreshortened.
        switch (h)
        {
        case 0:
        case 3:
        case 4:
        case 7:
        case 8:
            c = sizeA;
            e = sizeB;
            break;
        default:
            c = sizeB;
            e = sizeA;
            break;
        }

        // i is the horizontal skew from the folded X angle and w is the vertical drop from the Y
        // rotation, both scaled by e. For example, e = 10 and b = 30 give i = 5.
        float i = e * (float)Math.Sin(b * Math.PI / 180.0);
        float w = e * (float)Math.Sin(model.GetRotationY() * Math.PI / 180.0);
        PointF[] x = new PointF[4];
        // Each sector orders the corners differently around the same centered box. In sectors 0
        // and 8, for instance, corners 0 and 1 lie on the lower edge at centerY + w/2 and corners
        // 2 and 3 on the upper edge, shifted right by i.
        switch (h)
        {
        case 0:
        case 8:
            x[0].X = a.X - (c + i) / 2f;
            x[1].X = x[0].X + c;
            x[2].X = x[1].X + i;
            x[3].X = x[0].X + i;
            x[0].Y = a.Y + w / 2f;
            x[1].Y = x[0].Y;
            x[2].Y = x[1].Y - w;
            x[3].Y = x[2].Y;
            break;
        case 1:
            x[0].X = a.X - (c + i) / 2f;
            x[1].X = x[0].X + i;
            x[2].X = x[1].X + c;
            x[3].X = x[0].X + c;
            x[0].Y = a.Y - w / 2f;
            x[1].Y = x[0].Y + w;
            x[2].Y = x[1].Y;
            x[3].Y = x[0].Y;
            break;
        case 2:
            x[1].X = a.X - (c + i) / 2f;
            x[0].X = x[1].X + i;
            x[2].X = x[1].X + c;
            x[3].X = x[0].X + c;
            x[0].Y = a.Y - w / 2f;
            x[1].Y = x[0].Y + w;
            x[2].Y = x[1].Y;
            x[3].Y = x[0].Y;
            break;
        case 3:
            x[1].X = a.X - (c + i) / 2f;
            x[0].X = x[1].X + c;
            x[2].X = x[1].X + i;
            x[3].X = x[2].X + c;
            x[0].Y = a.Y - w / 2f;
            x[1].Y = x[0].Y;
            x[2].Y = x[1].Y + w;
            x[3].Y = x[2].Y;
            break;
        case 4:
            x[0].X = a.X + (c + i) / 2f;
            x[1].X = x[0].X - c;
            x[2].X = x[1].X - i;
            x[3].X = x[2].X + c;
            x[0].Y = a.Y - w / 2f;
            x[1].Y = x[0].Y;
            x[2].Y = x[1].Y + w;
            x[3].Y = x[2].Y;
            break;
        case 5:
            x[0].X = a.X + (c + i) / 2f;
            x[1].X = x[0].X - i;
            x[2].X = x[1].X - c;
            x[3].X = x[0].X - c;
            x[0].Y = a.Y + w / 2f;
            x[1].Y = x[0].Y - w;
            x[2].Y = x[1].Y;
            x[3].Y = x[0].Y;
            break;
        case 6:
            x[1].X = a.X + (c + i) / 2f;
            x[0].X = x[1].X - i;
            x[2].X = x[1].X - c;
            x[3].X = x[0].X - c;
            x[0].Y = a.Y + w / 2f;
            x[1].Y = x[0].Y - w;
            x[2].Y = x[1].Y;
            x[3].Y = x[0].Y;
            break;
        case 7:
            x[1].X = a.X + (c + i) / 2f;
            x[0].X = x[1].X - c;
            x[2].X = x[1].X - i;
            x[3].X = x[2].X - c;
            x[0].Y = a.Y + w / 2f;
            x[1].Y = x[0].Y;
            x[2].Y = x[1].Y - w;
            x[3].Y = x[2].Y;
            break;
        }

        return x[index];
    }
}
