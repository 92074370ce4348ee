/*
 * Builds the shaded face outlines of one 3D bar-like data point and adds them to the point's plot
 * area. ResolveSegments uses the series element kind and stacking mode to choose how much the near
 * and far ends of the shape shrink, with ComputeScales doing the math for stacked cases. It then
 * passes those factors to BuildFacePaths for the Box and Pyramid kinds, or to BuildRoundFacePaths
 * for the Cylinder and Cone kinds. BuildFacePaths computes eight corners for two rings, one at the
 * start position and one at start plus length, and joins them into front, top and side polygons.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct SeriesLayout
{
    #region Private Methods

    private static void ResolveSegments(RenderContext context, DataPoint2 point, ChartArea area, float x, float width, float depth, float start, float length, double level)
    {
        DataSeries2 series = point.GetParent().GetSeries();
        double endScale = 1d;
        double startScale = 1d;
        ElementKind kind = series.GetElementKind();
        double positiveTotal;
        double negativeTotal;

        switch (kind)
        {
            case ElementKind.Box:
            case ElementKind.Cylinder:
                // Box and cylinder keep both scales at 1, so both ends are drawn at full width.
                break;
            case ElementKind.Pyramid:
            case ElementKind.Cone:
                if (series.IsStacked() || series.IsPercentStacked())
                {
                    BarChartLayout.SumSeriesValues(series.GetValues(), point.GetIndex(), out positiveTotal, out negativeTotal);
                    ComputeScales(point, positiveTotal, negativeTotal, level, out endScale, out startScale);
                }
                else
                {
                    // Unstacked pyramids and cones narrow to zero width at the far end, while the
                    // near end stays at full width.
                    endScale = 0d;
                }
                break;
            case ElementKind.PyramidToMax:
            case ElementKind.ConeToMax:
                if (series.IsStacked())
                {
                    // Stacked ToMax shapes take their totals from the value range at this index,
                    // not from the plain sums used for percent stacking.
                    BarChartLayout.ComputeValueRange(series.GetValues(), point.GetIndex(), out positiveTotal, out negativeTotal);
                    ComputeScales(point, positiveTotal, negativeTotal, level, out endScale, out startScale);
                }
                else if (series.IsPercentStacked())
                {
                    BarChartLayout.SumSeriesValues(series.GetValues(), point.GetIndex(), out positiveTotal, out negativeTotal);
                    ComputeScales(point, positiveTotal, negativeTotal, level, out endScale, out startScale);
                }
                else
                {
                    endScale = (float)BarChartLayout.ComputeOffsetRatio(point);
                    startScale = 1d;
                }
                break;
            default:
                // Any other element kind draws nothing.
                return;
        }

        if (kind == ElementKind.Box || kind == ElementKind.Pyramid || kind == ElementKind.PyramidToMax)
        {
            BuildFacePaths(context, point, area, x, width, depth, start, length, (float)endScale, (float)startScale);
        }
        else
        {
            BuildRoundFacePaths(context, point, area, x, width, depth, start, length, (float)endScale, (float)startScale);
        }
    }

    private static void ComputeScales(DataPoint2 point, double positiveTotal, double negativeTotal, double level, out double endScale, out double startScale)
    {
        // A zero value counts as negative and uses the negative total. For example, total 10,
        // level 6 and value 4 give an end scale of (10-6)/10 = 0.4 and a start scale of (10-2)/10
        // = 0.8. A zero total leaves both scales at 1 instead of dividing by zero.
        double total = point.GetValue() > 0d ? positiveTotal : negativeTotal;
        endScale = total == 0d ? 1d : (total - level) / total;
        startScale = total == 0d ? 1d : (total - (level - point.GetValue())) / total;
    }

    private static void BuildFacePaths(RenderContext context, DataPoint2 point, ChartArea area, float x, float width, float depth, float start, float length, float endScale, float startScale)
    {
        CellBackground background = point.GetBackground();
        PlotArea plotArea = point.GetPlotArea();
        PointF[] corners = new PointF[8];
        float origin = area.GetValueAxis().GetOrigin();
        float position = start;
        int step = 3;
        float scaledDepth = depth * startScale;
        float scaledWidth = width * startScale;
        // Shifts the left edge so the narrowed face stays centered; for example, width 20 at scale
        // 0.5 moves it right by 5.
        float left = x - width * (1f - startScale) / 2f;

        // Pass 0 fills the start ring, slots 0 and 3 plus their raised copies 4 and 7, using the
        // start scale. Pass 1 switches to the end scale and fills slots 1 and 2 plus copies 5 and
        // 6.
        for (int ring = 0; ring < 2; ring++)
        {
            float extent;
            int firstCorner;
            int secondCorner;
            // The extent is twice the ring's distance from the value-axis origin, and which corner
            // pair is used depends on the side of the origin the ring lies on.
            if (position <= origin)
            {
                extent = 2f * (origin - position);
                firstCorner = 0;
                secondCorner = 3;
            }
            else
            {
                extent = 2f * (position - origin);
                firstCorner = 1;
                secondCorner = 2;
            }

            corners[ring] = BarChartLayout.GetLabelCorner(area, left, extent, scaledDepth, firstCorner);
            corners[ring + 4].X = corners[ring].X;
            corners[ring + 4].Y = corners[ring].Y - scaledWidth;
            corners[ring + step] = BarChartLayout.GetLabelCorner(area, left, extent, scaledDepth, secondCorner);
            corners[ring + step + 4].X = corners[ring + step].X;
            corners[ring + step + 4].Y = corners[ring + step].Y - scaledWidth;

            step = 1;
            position += length;
            left = x - width * (1f - endScale) / 2f;
            scaledDepth = depth * endScale;
            scaledWidth = width * endScale;
        }

        // A zero-length bar gets no front or top face, only the side.
        if (length != 0f)
        {
            GraphicsPath front = new GraphicsPath();
            front.AddPolygon(new PointF[] { corners[0], corners[1], corners[5], corners[4] });
            background.Shade(front);

            GraphicsPath top = new GraphicsPath();
            top.AddPolygon(new PointF[] { corners[4], corners[5], corners[6], corners[7] });
            background.Shade(top, 0.6666667f);

            plotArea.AddPath(front);
            plotArea.AddPath(top);
        }

        GraphicsPath side = new GraphicsPath();
        // A positive length shades the end ring's face. Otherwise the start ring's face is used,
        // shaded at 0 for a negative length and 0.5 for zero.
        if (length > 0f)
        {
            side.AddPolygon(new PointF[] { corners[1], corners[2], corners[6], corners[5] });
            background.Shade(side, 0.5f);
        }
        else
        {
            side.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
            background.Shade(side, length < 0f ? 0f : 0.5f);
        }
        plotArea.AddPath(side);
    }

    #endregion
}
