/*
 * Draws one bar data point as a solid whose bottom and top widths can be scaled down.
 * PaintBevelStates reads the series' bar shape and works out a bottom and a top scale factor, from
 * the point's place in its stack or from ComputeOverlapRatio when unstacked. It passes both
 * factors to a painter: PaintBevelFaces for box and pyramid shapes, DrawArcSegments for cylinder
 * and cone shapes. PaintBevelFaces builds eight corner points from two scaled rows and fills and
 * outlines polygons made from them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct ChartLayout4
{
    /// <summary>
    /// Both scales start at 1.0, so Box, Cylinder and any stacked case whose total is zero are
    /// drawn untapered; a shape not listed in the switch draws nothing.
    /// </summary>
    private static void PaintBevelStates(RenderContext2 context, DataPoint2 point, ChartModel model, float position, float size, float extent, float baseValue, float valueDelta, double cumulative)
    {
        DataSeries series = point.GetOwner().GetSeries();
        double topScale = 1.0;
        double bottomScale = 1.0;
        double positive;
        double negative;
        double total;
        bool useExtremes;

        switch (series.GetBarShape())
        {
        case ZoomMode2.Box:
            PaintBevelFaces(context, point, model, position, size, extent, baseValue, valueDelta, (float)topScale, (float)bottomScale);
            return;
        case ZoomMode2.Pyramid:
            if (series.IsStacked() || series.IsPercentStacked())
            {
                // The sum on the point's side of zero becomes the total, and the formulas treat
                // cumulative as the stack height up to and including this point. Example: total
                // 10, cumulative 6, value 4 gives topScale (10-6)/10 = 0.4 and bottomScale
                // (10-2)/10 = 0.8, so the segment narrows as the stack rises.
                ChartLayout.AccumulateOffsets(series.GetChartGroup(), point.GetIndex(), out positive, out negative);
                total = point.GetValue() > 0.0 ? positive : negative;
                // A zero total leaves both scales at 1.0, which also avoids a division by zero.
                if (total != 0.0)
                {
                    topScale = (total - cumulative) / total;
                    bottomScale = (total - (cumulative - point.GetValue())) / total;
                }
            }
            else
            {
                // An unstacked pyramid keeps a full-width bottom and shrinks its top to zero.
                topScale = 0.0;
            }
            PaintBevelFaces(context, point, model, position, size, extent, baseValue, valueDelta, (float)topScale, (float)bottomScale);
            return;
        case ZoomMode2.PyramidToMax:
            // For the ToMax shapes, plain stacking takes its totals from FindExtremes, while
            // percent stacking uses AccumulateOffsets as the plain Pyramid does.
            useExtremes = series.IsStacked();
            if (useExtremes || series.IsPercentStacked())
            {
                if (useExtremes)
                {
                    ChartLayout.FindExtremes(series.GetChartGroup(), point.GetIndex(), out positive, out negative);
                }
                else
                {
                    ChartLayout.AccumulateOffsets(series.GetChartGroup(), point.GetIndex(), out positive, out negative);
                }
                total = point.GetValue() > 0.0 ? positive : negative;
                if (total != 0.0)
                {
                    topScale = (total - cumulative) / total;
                    bottomScale = (total - (cumulative - point.GetValue())) / total;
                }
            }
            else
            {
                // Unstacked, the top factor comes from ComputeOverlapRatio and is narrowed to
                // float before being stored back in the double.
                topScale = (float)ChartLayout.ComputeOverlapRatio(point);
                bottomScale = 1.0;
            }
            PaintBevelFaces(context, point, model, position, size, extent, baseValue, valueDelta, (float)topScale, (float)bottomScale);
            return;
        case ZoomMode2.Cylinder:
            DrawArcSegments(context, point, model, position, size, extent, baseValue, valueDelta, (float)topScale, (float)bottomScale);
            return;
        // Same scale rules as Pyramid, but the result is drawn by DrawArcSegments.
        case ZoomMode2.Cone:
            if (series.IsStacked() || series.IsPercentStacked())
            {
                ChartLayout.AccumulateOffsets(series.GetChartGroup(), point.GetIndex(), out positive, out negative);
                total = point.GetValue() > 0.0 ? positive : negative;
                if (total != 0.0)
                {
                    topScale = (total - cumulative) / total;
                    bottomScale = (total - (cumulative - point.GetValue())) / total;
                }
            }
            else
            {
                topScale = 0.0;
            }
            DrawArcSegments(context, point, model, position, size, extent, baseValue, valueDelta, (float)topScale, (float)bottomScale);
            return;
        // Same scale rules as PyramidToMax, drawn by DrawArcSegments.
        case ZoomMode2.ConeToMax:
            useExtremes = series.IsStacked();
            if (useExtremes || series.IsPercentStacked())
            {
                if (useExtremes)
                {
                    ChartLayout.FindExtremes(series.GetChartGroup(), point.GetIndex(), out positive, out negative);
                }
                else
                {
                    ChartLayout.AccumulateOffsets(series.GetChartGroup(), point.GetIndex(), out positive, out negative);
                }
                total = point.GetValue() > 0.0 ? positive : negative;
                if (total != 0.0)
                {
                    topScale = (total - cumulative) / total;
                    bottomScale = (total - (cumulative - point.GetValue())) / total;
                }
            }
            else
            {
                topScale = (float)ChartLayout.ComputeOverlapRatio(point);
                bottomScale = 1.0;
            }
            DrawArcSegments(context, point, model, position, size, extent, baseValue, valueDelta, (float)topScale, (float)bottomScale);
            return;
        default:
            return;
        }
    }

    private static void PaintBevelFaces(RenderContext2 context, DataPoint2 point, ChartModel model, float position, float size, float extent, float baseValue, float valueDelta, float topScale, float bottomScale)
    {
        StrokeStyle fill = point.GetFillStyle();
        ArrowLineStyle line = point.GetLineStyle();
        // Corners 0 and 3 sit at the start value and corners 1 and 2 at the end value; corners 4
        // to 7 are copies of 0 to 3 moved up by the scaled size.
        PointF[] corners = new PointF[8];
        float origin = model.GetValueAxis().GetOrigin();
        float value = baseValue;
        // step is 3 on the first pass and 1 on the second, so the start value fills indices 0 and
        // 3 and the end value fills 1 and 2.
        int step = 3;
        float scaledExtent = extent * bottomScale;
        float scaledSize = size * bottomScale;
        // The first pass uses bottomScale; for example, size 20 and scale 0.5 give scaledSize 10
        // and left = position - 5.
        float left = position - size * (1f - bottomScale) / 2f;

        for (int row = 0; row < 2; row++)
        {
            float distance;
            // At or below the origin the anchors use codes 0 and 3, above it codes 1 and 2; either
            // way, distance is twice the gap to the origin.
            if (value <= origin)
            {
                distance = 2f * (origin - value);
                corners[row] = ChartLayout.FindAnchor(model, left, distance, scaledExtent, 0);
                corners[row + 4].X = corners[row].X;
                // Each raised corner keeps the X and subtracts scaledSize from the Y, so the
                // scaled size sets how far the second row sits above the first.
                corners[row + 4].Y = corners[row].Y - scaledSize;
                corners[row + step] = ChartLayout.FindAnchor(model, left, distance, scaledExtent, 3);
                corners[row + step + 4].X = corners[row + step].X;
                corners[row + step + 4].Y = corners[row + step].Y - scaledSize;
            }
            else
            {
                distance = 2f * (value - origin);
                corners[row] = ChartLayout.FindAnchor(model, left, distance, scaledExtent, 1);
                corners[row + 4].X = corners[row].X;
                corners[row + 4].Y = corners[row].Y - scaledSize;
                corners[row + step] = ChartLayout.FindAnchor(model, left, distance, scaledExtent, 2);
                corners[row + step + 4].X = corners[row + step].X;
                corners[row + step + 4].Y = corners[row + step].Y - scaledSize;
            }
            // After the first pass, switch to the end value and to the topScale width and offset.
            step = 1;
            value += valueDelta;
            left = position - size * (1f - topScale) / 2f;
            scaledExtent = extent * topScale;
            scaledSize = size * topScale;
        }

        // With a zero valueDelta the start and end corners coincide, so the side and top polygons
        // are skipped.
        if (valueDelta != 0f)
        {
            GraphicsPath sidePath = new GraphicsPath();
            sidePath.AddPolygon(new PointF[4]
            {
                corners[0],
                corners[1],
                corners[5],
                corners[4]
            });
            fill.Fill(sidePath);
            GraphicsPath topPath = new GraphicsPath();
            topPath.AddPolygon(new PointF[4]
            {
                corners[4],
                corners[5],
                corners[6],
                corners[7]
            });
            // The top polygon is filled with a second argument of 0.6666667, while the side uses
            // the one-argument Fill.
            fill.Fill(topPath, 0.6666667f);
            line.Draw(sidePath);
            line.Draw(topPath);
        }

        GraphicsPath facePath = new GraphicsPath();
        // A positive delta draws the face through end corners 1, 2, 6, 5 with 0.5. Otherwise the
        // face through start corners 0, 3, 7, 4 is drawn, with 0 for a negative delta and 0.5 for
        // zero.
        if (valueDelta > 0f)
        {
            facePath.AddPolygon(new PointF[4]
            {
                corners[1],
                corners[2],
                corners[6],
                corners[5]
            });
            fill.Fill(facePath, 0.5f);
        }
        else
        {
            facePath.AddPolygon(new PointF[4]
            {
                corners[0],
                corners[3],
                corners[7],
                corners[4]
            });
            fill.Fill(facePath, valueDelta < 0f ? 0f : 0.5f);
        }
        // Only the chosen face is outlined here; the side and top were outlined when they were
        // filled.
        line.Draw(facePath);
    }
}
