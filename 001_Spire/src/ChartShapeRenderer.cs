/*
 * Sizes a 3D chart's plot box from the available bounds, then paints its floor, walls, gridlines
 * and edges. LayoutPlotArea turns the chart's depth, gap, rotation and elevation settings into a
 * width, height, depth and origin, and writes them through the object returned by cxr(). DrawWalls
 * reads those same values back to project eight box corners, so it needs LayoutPlotArea to have
 * run first for the same chart. Both methods do nothing for 3D pie charts. DrawWalls chooses which
 * faces to fill from the rotation octant and the horizontal flag, passes corner sets to
 * DrawGridLines for each axis, and ends with a crossing line placed by GetCrossingOffset.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Has only static members and keeps no state between calls; every value read or written lives in
/// the chart model passed in.
/// </summary>
internal struct ChartShapeRenderer
{
    /// <summary>
    /// Fits a projected box inside bounds. For each octant it computes one width limited by
    /// horizontal room and one limited by vertical room, derives a height for each, and keeps the
    /// pair with the smaller height so the box fits both ways. The horizontal flag swaps the roles
    /// of bounds width and height in the formulas and in the final depth.
    /// </summary>
    internal static void LayoutPlotArea(ChartModel2 chart, Rectangle bounds, bool horizontal)
    {
        if (IsPie3D(chart))
        {
            return;
        }

        // Leaves the stored layout unchanged when avmu reports true for these bounds.
        if (MathUtil.avmu(bounds))
        {
            return;
        }

        // The chart stores these settings as percentages, so 150 becomes 1.5 here.
        double depthPercent = chart.__n535fa30d7e25dd8a49f15367() / 100d;
        double gapWidth = chart.__nc2356069e9d1e79ca9243781() / 100d;
        double gapDepth = chart.__nb7a56873cd771f2c446d369b() / 100d;
        int pointCount = chart.cxl().atji();
        int seriesCount = chart.cxl().Count;
        // All stacked series share one slot in depth, so the series count drops to 1 for stacked
        // types.
        bool stacked = IsStacked(chart.__n4a44dc15364204a80fe80e90());
        if (stacked)
        {
            seriesCount = 1;
        }

        // The category axis counts as a date axis when its cxf() label position value equals 2.
        bool dateAxis = chart.cxf().__n4e07408562bedb8b60ce05c1() == (LabelPosition)2;
        // Every type except 3D area and line leaves a slot for each category; area and line do so
        // only when one of the two flags is set.
        bool betweenCategories = !IsAreaOrLine(chart.__n4a44dc15364204a80fe80e90())
            || chart.cxf().__n5feceb66ffc86f38d952786c()
            || chart.__n624b60c58c9d8bfb6ff1886c();

        // A date axis counts the date span between the axis limits; any other axis counts the gaps
        // between points, one fewer than the point count.
        int categoryCount;
        if (dateAxis)
        {
            categoryCount = ChartLabelLayout3.CalculateDateDifference(chart.cxf().__n4523540f1504cd17100c4835(), (int)chart.cxf().__nb17ef6d19c7a5b1ee83b907c(), (int)chart.cxf().__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb());
        }
        else
        {
            categoryCount = pointCount - 1;
        }

        // Example: with 5 points and no date axis, a column chart gets 4 + 1 = 5 slots, while a 3D
        // area chart with neither flag keeps 4. A single-point area chart would get 0, which is
        // raised to 1 so depthFactor is not zero, since it is used as a divisor later.
        if (betweenCategories)
        {
            categoryCount++;
        }
        else if (categoryCount == 0)
        {
            categoryCount = 1;
        }

        // depthFactor is the ratio of the category run to the box depth. Example with 5
        // categories, depth 1.0, 3 series, gapDepth 1.5 and gapWidth 1.5: stacked gives 5 / 1 = 5;
        // a series-axis type gives 5 / (3 × 1) ≈ 1.67; any other type gives 5 × (3 + 1.5) / (1 +
        // 1.5) = 9.
        double depthFactor;
        if (stacked)
        {
            depthFactor = categoryCount / depthPercent;
        }
        else if (HasSeriesAxis(chart))
        {
            depthFactor = categoryCount / (seriesCount * depthPercent);
        }
        else
        {
            depthFactor = categoryCount * (seriesCount + gapDepth) / (depthPercent + gapWidth * depthPercent);
        }

        // Elevation is in degrees. The absolute sine makes a negative elevation take the same room
        // as a positive one.
        double elevationSine = Math.Abs(Math.Sin(chart.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180d));
        // Folds the rotation into 0–45 degrees so its sine never exceeds sin 45°. Example: 120 →
        // 30; 70 → 90 − 70 = 20.
        int rotation = chart.__n785f3ec7eb32f30b90cd0fcf() % 90;
        if (rotation >= 45)
        {
            rotation = 90 - rotation;
        }

        double rotationSine = Math.Sin(rotation * Math.PI / 180d);
        // A 0–360 rotation gives octants 0 to 8; 360 gives 8, which every switch treats like 0.
        // Octants 0, 3, 4, 7 and 8 share one set of formulas and 1, 2, 5 and 6 share another.
        int octant = chart.__n785f3ec7eb32f30b90cd0fcf() / 45;

        // When __n59e19706d51d39f66711c265 is set, height follows the bounds' aspect ratio;
        // otherwise it comes from the percentage in __n670671cd97404156226e5079.
        if (chart.__n59e19706d51d39f66711c265())
        {
            float heightScale = 1f;
            // A single-series 3D column chart has its final height scaled by 0.67.
            if (chart.cxl().Count == 1 && IsColumn3D(chart.__n4a44dc15364204a80fe80e90()))
            {
                heightScale = 0.67f;
            }

            double width = 0d;
            double altWidth = 0d;
            switch (octant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (horizontal)
                    {
                        // The rotation term widens the footprint by the receding depth and the
                        // elevation term adds to its height; dividing by depthFactor shrinks both
                        // as depth becomes smaller relative to the categories.
                        width = bounds.Width * bounds.Width / (bounds.Height * rotationSine / depthFactor + bounds.Width);
                        altWidth = bounds.Width / (1d + elevationSine / depthFactor);
                    }
                    else
                    {
                        width = bounds.Width / (1d + rotationSine / depthFactor);
                        altWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSine / depthFactor + bounds.Height);
                    }

                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    width = bounds.Width / (1d / depthFactor + rotationSine);
                    altWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSine + bounds.Height);
                    break;
            }

            // Both candidate heights keep the bounds' aspect ratio, so the box has the same
            // proportions as the space it sits in.
            double height = width * bounds.Height / bounds.Width;
            double altHeight = altWidth * bounds.Height / bounds.Width;
            // The pair with the smaller height is the tighter fit. The width goes to axsm and the
            // height to __nd4735e3a265e16eee03f5971.
            if (height < altHeight)
            {
                chart.cxr().axsm((float)width);
                chart.cxr().__nd4735e3a265e16eee03f5971((float)height);
            }
            else
            {
                chart.cxr().axsm((float)altWidth);
                chart.cxr().__nd4735e3a265e16eee03f5971((float)altHeight);
            }

            // Reads back axss(), multiplies it by heightScale, and writes the result through the
            // same height setter. This only changes anything for the single-series column case.
            chart.cxr().__nd4735e3a265e16eee03f5971(chart.cxr().axss() * heightScale);
        }
        else
        {
            // Example: a stored value of 100 gives 1.0; a single-series 3D column chart gets 0.67.
            double heightRatio = chart.__n670671cd97404156226e5079() / 100d;
            if (chart.cxl().Count == 1 && IsColumn3D(chart.__n4a44dc15364204a80fe80e90()))
            {
                heightRatio *= 0.67f;
            }

            double width = 0d;
            double altWidth = 0d;
            switch (octant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (horizontal)
                    {
                        // In horizontal mode the depth term is also divided by heightRatio,
                        // because the height computed below is width / heightRatio.
                        width = bounds.Width / (1d + rotationSine / depthFactor / heightRatio);
                        altWidth = bounds.Height * heightRatio / (1d + elevationSine / depthFactor);
                    }
                    else
                    {
                        width = bounds.Width / (1d + rotationSine / depthFactor);
                        altWidth = bounds.Height / (heightRatio + elevationSine / depthFactor);
                    }

                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    width = bounds.Width / (1d / depthFactor + rotationSine);
                    altWidth = bounds.Height / (elevationSine + heightRatio);
                    break;
            }

            double height;
            double altHeight;
            // Horizontal charts divide by heightRatio and vertical ones multiply. Example: width
            // 300 with ratio 0.5 gives height 600 horizontally and 150 vertically.
            if (horizontal)
            {
                height = width / heightRatio;
                altHeight = altWidth / heightRatio;
            }
            else
            {
                height = width * heightRatio;
                altHeight = altWidth * heightRatio;
            }

            if (height < altHeight)
            {
                chart.cxr().axsm((float)width);
                chart.cxr().__nd4735e3a265e16eee03f5971((float)height);
            }
            else
            {
                chart.cxr().axsm((float)altWidth);
                chart.cxr().__nd4735e3a265e16eee03f5971((float)altHeight);
            }
        }

        // The depth is axss() or axsq() divided by depthFactor, depending on orientation. Example:
        // axsq() 300 with depthFactor 9 gives 33.3. It goes through axsr and must be set before
        // DrawWalls reads it.
        ChartAxis3 plotArea = chart.cxr();
        float depth;
        if (horizontal)
        {
            depth = (float)(chart.cxr().axss() / depthFactor);
        }
        else
        {
            depth = (float)(chart.cxr().axsq() / depthFactor);
        }

        plotArea.axsr(depth);
        // Centres the box in bounds: X = bounds.X + (W − axsq()) / 2, and the value passed to axsp
        // is bounds.Y + H − (H − axss()) / 2. Example: bounds (0, 0, 400, 300) with axsq() 300 and
        // axss() 200 gives 50 and 250.
        chart.cxr().axsn(bounds.X + (bounds.Width - chart.cxr().axsq()) / 2f);
        chart.cxr().axsp(bounds.Y + bounds.Height - (bounds.Height - chart.cxr().axss()) / 2f);
    }

    /// <summary>
    /// True for the four 3D column shapes. LayoutPlotArea uses it only to apply the 0.67 height
    /// scale.
    /// </summary>
    private static bool IsColumn3D(ChartType_Chart chartType)
    {
        switch (chartType)
        {
            case ChartType_Chart.Column3D:
            case ChartType_Chart.ConicalColumn3D:
            case ChartType_Chart.CylindricalColumn3D:
            case ChartType_Chart.PyramidColumn3D:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// True for the stacked and 100% stacked bar, column, cone, cylinder and pyramid types. 3D area
    /// stacks are not listed, so they keep their full series count in LayoutPlotArea.
    /// </summary>
    private static bool IsStacked(ChartType_Chart chartType)
    {
        switch (chartType)
        {
            case ChartType_Chart.Bar3DStacked:
            case ChartType_Chart.Bar3D100PercentStacked:
            case ChartType_Chart.Column3DStacked:
            case ChartType_Chart.Column3D100PercentStacked:
            case ChartType_Chart.ConeStacked:
            case ChartType_Chart.Cone100PercentStacked:
            case ChartType_Chart.ConicalBarStacked:
            case ChartType_Chart.ConicalBar100PercentStacked:
            case ChartType_Chart.CylinderStacked:
            case ChartType_Chart.Cylinder100PercentStacked:
            case ChartType_Chart.CylindricalBarStacked:
            case ChartType_Chart.CylindricalBar100PercentStacked:
            case ChartType_Chart.PyramidStacked:
            case ChartType_Chart.Pyramid100PercentStacked:
            case ChartType_Chart.PyramidBarStacked:
            case ChartType_Chart.PyramidBar100PercentStacked:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// These types plot points on category lines, so LayoutPlotArea counts one slot fewer for them
    /// unless a flag forces between-category spacing.
    /// </summary>
    private static bool IsAreaOrLine(ChartType_Chart chartType)
    {
        switch (chartType)
        {
            case ChartType_Chart.Area3D:
            case ChartType_Chart.Area3DStacked:
            case ChartType_Chart.Area3D100PercentStacked:
            case ChartType_Chart.Line3D:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Draws the box around a 3D plot. Corners 0–3 form the base quadrilateral, and corners 4–7 are
    /// the same points lifted by axss(). Which faces are filled, which axes get gridlines and which
    /// edges are stroked depend on the horizontal flag and, in vertical mode, on the octant. The
    /// method returns early for pies or when cxm().artk() is true.
    /// </summary>
    internal static void DrawWalls(RenderContext3 context, ChartModel2 chart, bool horizontal)
    {
        if (IsPie3D(chart) || chart.cxm().artk())
        {
            return;
        }

        // The centre point is built from axsp() and axso(), which LayoutPlotArea or other code has
        // filled in beforehand.
        PointF center = new PointF(chart.cxr().axsp(), chart.cxr().axso());
        // Uses the same 0–45 degree fold and octant as LayoutPlotArea, so the drawn box matches
        // the size that was computed.
        int rotation = chart.__n785f3ec7eb32f30b90cd0fcf() % 90;
        if (rotation >= 45)
        {
            rotation = 90 - rotation;
        }

        int octant = chart.__n785f3ec7eb32f30b90cd0fcf() / 45;
        float frontLength;
        float sideLength;
        // Octants 0, 3, 4, 7 and 8 face the box's axsq() side to the viewer; the other octants
        // face the depth side, so the two lengths swap.
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                frontLength = chart.cxr().axsq();
                sideLength = chart.cxr().axsr();
                break;
            default:
                frontLength = chart.cxr().axsr();
                sideLength = chart.cxr().axsq();
                break;
        }

        // sideX and sideY are the screen offsets of the receding edge. Example: side length 40 at
        // rotation 30 gives sideX 20, and elevation 15 gives sideY ≈ 10.35.
        float sideX = sideLength * (float)Math.Sin(rotation * Math.PI / 180d);
        float sideY = sideLength * (float)Math.Sin(chart.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180d);
        PointF[] corners = new PointF[8];
        // Each octant orders the four base corners differently around the centre. In every case
        // the quadrilateral spans frontLength + sideX horizontally and straddles center.Y by sideY
        // / 2.
        switch (octant)
        {
            // Example for octant 0 with centre (200, 250), front 300, sideX 20 and sideY 10: c0 =
            // (40, 255), c1 = (340, 255), c2 = (360, 245), c3 = (60, 245).
            case 0:
            case 8:
                corners[0].X = center.X - (frontLength + sideX) / 2f;
                corners[1].X = corners[0].X + frontLength;
                corners[2].X = corners[1].X + sideX;
                corners[3].X = corners[0].X + sideX;
                corners[0].Y = center.Y + sideY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - sideY;
                corners[3].Y = corners[2].Y;
                break;
            case 1:
                corners[0].X = center.X - (frontLength + sideX) / 2f;
                corners[1].X = corners[0].X + sideX;
                corners[2].X = corners[1].X + frontLength;
                corners[3].X = corners[0].X + frontLength;
                corners[0].Y = center.Y - sideY / 2f;
                corners[1].Y = corners[0].Y + sideY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 2:
                corners[1].X = center.X - (frontLength + sideX) / 2f;
                corners[0].X = corners[1].X + sideX;
                corners[2].X = corners[1].X + frontLength;
                corners[3].X = corners[0].X + frontLength;
                corners[0].Y = center.Y - sideY / 2f;
                corners[1].Y = corners[0].Y + sideY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 3:
                corners[1].X = center.X - (frontLength + sideX) / 2f;
                corners[0].X = corners[1].X + frontLength;
                corners[2].X = corners[1].X + sideX;
                corners[3].X = corners[2].X + frontLength;
                corners[0].Y = center.Y - sideY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + sideY;
                corners[3].Y = corners[2].Y;
                break;
            case 4:
                corners[0].X = center.X + (frontLength + sideX) / 2f;
                corners[1].X = corners[0].X - frontLength;
                corners[2].X = corners[1].X - sideX;
                corners[3].X = corners[2].X + frontLength;
                corners[0].Y = center.Y - sideY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + sideY;
                corners[3].Y = corners[2].Y;
                break;
            case 5:
                corners[0].X = center.X + (frontLength + sideX) / 2f;
                corners[1].X = corners[0].X - sideX;
                corners[2].X = corners[1].X - frontLength;
                corners[3].X = corners[0].X - frontLength;
                corners[0].Y = center.Y + sideY / 2f;
                corners[1].Y = corners[0].Y - sideY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 6:
                corners[1].X = center.X + (frontLength + sideX) / 2f;
                corners[0].X = corners[1].X - sideX;
                corners[2].X = corners[1].X - frontLength;
                corners[3].X = corners[0].X - frontLength;
                corners[0].Y = center.Y + sideY / 2f;
                corners[1].Y = corners[0].Y - sideY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 7:
                corners[1].X = center.X + (frontLength + sideX) / 2f;
                corners[0].X = corners[1].X - frontLength;
                corners[2].X = corners[1].X - sideX;
                corners[3].X = corners[2].X - frontLength;
                corners[0].Y = center.Y + sideY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - sideY;
                corners[3].Y = corners[2].Y;
                break;
        }

        // Screen Y grows downward, so subtracting axss() places corners 4–7 directly above corners
        // 0–3.
        for (int index = 0; index < 4; index++)
        {
            corners[index + 4].X = corners[index].X;
            corners[index + 4].Y = corners[index].Y - (float)chart.cxr().axss();
        }

        // Each guides array holds three pairs of corners. DrawGridLines steps along the first pair
        // and draws through points 0, 2 and 4, each shifted by the same offset. When an axis's
        // __n2c624232cdd221771294dfbb flag is set, each pair is swapped so the stepping starts
        // from the other end.
        PointF[] guides;
        if (horizontal)
        {
            PointF[] baseFace = new PointF[] { corners[0], corners[3], corners[7], corners[4] };
            Brush baseBrush = BrushFactory.ahyg(chart.cxj().vdu(), GetBounds(baseFace));
            // The horizontal base is filled when elevation is zero or above; the vertical branch
            // below fills only when it is strictly positive.
            if (chart.__n5f9c4ab08cac7457e9111a30() >= 0)
            {
                context.__n6b86b273ff34fce19d6b804e(baseBrush, baseFace);
            }

            // The back and side walls both use the fill from cxr().axsl(). Each brush is sized to
            // the bounding box of its own face.
            PointF[] backFace = new PointF[] { corners[0], corners[1], corners[2], corners[3] };
            Brush wallBrush = BrushFactory.ahyg(chart.cxr().axsl(), GetBounds(backFace));
            context.__n6b86b273ff34fce19d6b804e(wallBrush, backFace);
            PointF[] sideFace = new PointF[] { corners[2], corners[3], corners[7], corners[6] };
            wallBrush = BrushFactory.ahyg(chart.cxr().axsl(), GetBounds(sideFace));
            context.__n6b86b273ff34fce19d6b804e(wallBrush, sideFace);

            // Horizontal mode draws gridlines for cxn() and cxf() only; there is no third axis
            // here.
            if (chart.cxn().__n2c624232cdd221771294dfbb())
            {
                guides = new PointF[] { corners[1], corners[0], corners[2], corners[3], corners[6], corners[7] };
            }
            else
            {
                guides = new PointF[] { corners[0], corners[1], corners[3], corners[2], corners[7], corners[6] };
            }

            DrawGridLines(context, chart.cxn(), guides);
            if (chart.cxf().__n2c624232cdd221771294dfbb())
            {
                guides = new PointF[] { corners[4], corners[0], corners[7], corners[3], corners[6], corners[2] };
            }
            else
            {
                guides = new PointF[] { corners[0], corners[4], corners[3], corners[7], corners[2], corners[6] };
            }

            DrawGridLines(context, chart.cxf(), guides);
            // The base outline comes first, then the wall edges in the cxr().axsk() pen, so the
            // edges are drawn on top of the gridlines.
            DrawFaceOutline(context, chart, corners, horizontal);
            Pen edgePen = PenFactory.amig(chart.cxr().axsk());
            context.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[1]);
            context.__n5feceb66ffc86f38d952786c(edgePen, corners[1], corners[2]);
            context.__n5feceb66ffc86f38d952786c(edgePen, corners[2], corners[3]);
            context.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[3]);
            context.__n5feceb66ffc86f38d952786c(edgePen, corners[2], corners[6]);
            context.__n5feceb66ffc86f38d952786c(edgePen, corners[6], corners[7]);
            context.__n5feceb66ffc86f38d952786c(edgePen, corners[7], corners[3]);
        }
        else
        {
            // In vertical mode the floor is the bottom quadrilateral, corners 0–3.
            PointF[] baseFace = new PointF[] { corners[0], corners[1], corners[2], corners[3] };
            Brush baseBrush = BrushFactory.ahyg(chart.cxj().vdu(), GetBounds(baseFace));
            if (chart.__n5f9c4ab08cac7457e9111a30() > 0)
            {
                context.__n6b86b273ff34fce19d6b804e(baseBrush, baseFace);
            }

            Pen edgePen = PenFactory.amig(chart.cxr().axsk());
            Brush wallBrush;
            PointF[] face;
            // Each pair of octants fills the two walls on the far side of the box: 0/1/8 use faces
            // 0-3-7-4 and 2-3-7-6, 2/3 use 0-3-7-4 and 0-1-5-4, 4/5 use 0-1-5-4 and 1-2-6-5, and
            // 6/7 use 1-2-6-5 and 2-3-7-6. In all of them the gridlines for cxn(), cxf() and cxp()
            // are drawn after the walls and before the edges.
            switch (octant)
            {
                case 0:
                case 1:
                case 8:
                    {
                        // This case takes brush bounds from a GraphicsPath through
                        // PathConverter.amfa, while the other cases use GetBounds.
                        GraphicsPath leftPath = new GraphicsPath();
                        leftPath.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
                        wallBrush = BrushFactory.ahyg(chart.cxr().axsl(), PathConverter.amfa(leftPath));
                        context.__n6b86b273ff34fce19d6b804e(wallBrush, new PointF[] { corners[0], corners[3], corners[7], corners[4] });
                        GraphicsPath backPath = new GraphicsPath();
                        backPath.AddPolygon(new PointF[] { corners[2], corners[3], corners[7], corners[6] });
                        wallBrush = BrushFactory.ahyg(chart.cxr().axsl(), PathConverter.amfa(backPath));
                        context.__n6b86b273ff34fce19d6b804e(wallBrush, new PointF[] { corners[2], corners[3], corners[7], corners[6] });

                        if (chart.cxn().__n2c624232cdd221771294dfbb())
                        {
                            guides = new PointF[] { corners[4], corners[0], corners[7], corners[3], corners[6], corners[2] };
                        }
                        else
                        {
                            guides = new PointF[] { corners[0], corners[4], corners[3], corners[7], corners[2], corners[6] };
                        }

                        DrawGridLines(context, chart.cxn(), guides);
                        if (chart.cxf().__n2c624232cdd221771294dfbb())
                        {
                            guides = new PointF[] { corners[1], corners[0], corners[2], corners[3], corners[6], corners[7] };
                        }
                        else
                        {
                            guides = new PointF[] { corners[0], corners[1], corners[3], corners[2], corners[7], corners[6] };
                        }

                        DrawGridLines(context, chart.cxf(), guides);
                        if (chart.cxp().__n2c624232cdd221771294dfbb())
                        {
                            guides = new PointF[] { corners[2], corners[1], corners[3], corners[0], corners[7], corners[4] };
                        }
                        else
                        {
                            guides = new PointF[] { corners[1], corners[2], corners[0], corners[3], corners[4], corners[7] };
                        }

                        DrawGridLines(context, chart.cxp(), guides);
                        DrawFaceOutline(context, chart, corners, horizontal);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[4]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[3], corners[7]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[2], corners[6]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[3]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[3], corners[2]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[7], corners[4]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[7], corners[6]);
                        break;
                    }
                case 2:
                case 3:
                    {
                        face = new PointF[] { corners[0], corners[3], corners[7], corners[4] };
                        wallBrush = BrushFactory.ahyg(chart.cxr().axsl(), GetBounds(face));
                        context.__n6b86b273ff34fce19d6b804e(wallBrush, face);
                        face = new PointF[] { corners[0], corners[1], corners[5], corners[4] };
                        wallBrush = BrushFactory.ahyg(chart.cxr().axsl(), GetBounds(face));
                        context.__n6b86b273ff34fce19d6b804e(wallBrush, face);

                        if (chart.cxn().__n2c624232cdd221771294dfbb())
                        {
                            guides = new PointF[] { corners[5], corners[1], corners[4], corners[0], corners[7], corners[3] };
                        }
                        else
                        {
                            guides = new PointF[] { corners[1], corners[5], corners[0], corners[4], corners[3], corners[7] };
                        }

                        DrawGridLines(context, chart.cxn(), guides);
                        if (chart.cxf().__n2c624232cdd221771294dfbb())
                        {
                            guides = new PointF[] { corners[2], corners[3], corners[1], corners[0], corners[5], corners[4] };
                        }
                        else
                        {
                            guides = new PointF[] { corners[3], corners[2], corners[0], corners[1], corners[4], corners[5] };
                        }

                        DrawGridLines(context, chart.cxf(), guides);
                        if (chart.cxp().__n2c624232cdd221771294dfbb())
                        {
                            guides = new PointF[] { corners[2], corners[1], corners[3], corners[0], corners[7], corners[4] };
                        }
                        else
                        {
                            guides = new PointF[] { corners[1], corners[2], corners[0], corners[3], corners[4], corners[7] };
                        }

                        DrawGridLines(context, chart.cxp(), guides);
                        DrawFaceOutline(context, chart, corners, horizontal);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[4]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[3], corners[7]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[1], corners[5]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[3]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[1]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[7], corners[4]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[4], corners[5]);
                        break;
                    }
                case 4:
                case 5:
                    {
                        face = new PointF[] { corners[0], corners[1], corners[5], corners[4] };
                        wallBrush = BrushFactory.ahyg(chart.cxr().axsl(), GetBounds(face));
                        context.__n6b86b273ff34fce19d6b804e(wallBrush, face);
                        face = new PointF[] { corners[1], corners[2], corners[6], corners[5] };
                        wallBrush = BrushFactory.ahyg(chart.cxr().axsl(), GetBounds(face));
                        context.__n6b86b273ff34fce19d6b804e(wallBrush, face);

                        if (chart.cxn().__n2c624232cdd221771294dfbb())
                        {
                            guides = new PointF[] { corners[4], corners[0], corners[5], corners[1], corners[6], corners[2] };
                        }
                        else
                        {
                            guides = new PointF[] { corners[0], corners[4], corners[1], corners[5], corners[2], corners[6] };
                        }

                        DrawGridLines(context, chart.cxn(), guides);
                        if (chart.cxf().__n2c624232cdd221771294dfbb())
                        {
                            guides = new PointF[] { corners[2], corners[3], corners[1], corners[0], corners[5], corners[4] };
                        }
                        else
                        {
                            guides = new PointF[] { corners[3], corners[2], corners[0], corners[1], corners[4], corners[5] };
                        }

                        DrawGridLines(context, chart.cxf(), guides);
                        if (chart.cxp().__n2c624232cdd221771294dfbb())
                        {
                            guides = new PointF[] { corners[0], corners[3], corners[1], corners[2], corners[5], corners[6] };
                        }
                        else
                        {
                            guides = new PointF[] { corners[3], corners[0], corners[2], corners[1], corners[6], corners[5] };
                        }

                        DrawGridLines(context, chart.cxp(), guides);
                        DrawFaceOutline(context, chart, corners, horizontal);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[4]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[1], corners[5]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[2], corners[6]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[1]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[1], corners[2]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[4], corners[5]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[5], corners[6]);
                        break;
                    }
                case 6:
                case 7:
                    {
                        face = new PointF[] { corners[1], corners[2], corners[6], corners[5] };
                        wallBrush = BrushFactory.ahyg(chart.cxr().axsl(), GetBounds(face));
                        context.__n6b86b273ff34fce19d6b804e(wallBrush, face);
                        face = new PointF[] { corners[2], corners[3], corners[7], corners[6] };
                        wallBrush = BrushFactory.ahyg(chart.cxr().axsl(), GetBounds(face));
                        context.__n6b86b273ff34fce19d6b804e(wallBrush, face);

                        if (chart.cxn().__n2c624232cdd221771294dfbb())
                        {
                            guides = new PointF[] { corners[7], corners[3], corners[6], corners[2], corners[5], corners[1] };
                        }
                        else
                        {
                            guides = new PointF[] { corners[3], corners[7], corners[2], corners[6], corners[1], corners[5] };
                        }

                        DrawGridLines(context, chart.cxn(), guides);
                        if (chart.cxf().__n2c624232cdd221771294dfbb())
                        {
                            guides = new PointF[] { corners[1], corners[0], corners[2], corners[3], corners[6], corners[7] };
                        }
                        else
                        {
                            guides = new PointF[] { corners[0], corners[1], corners[3], corners[2], corners[7], corners[6] };
                        }

                        DrawGridLines(context, chart.cxf(), guides);
                        if (chart.cxp().__n2c624232cdd221771294dfbb())
                        {
                            guides = new PointF[] { corners[0], corners[3], corners[1], corners[2], corners[5], corners[6] };
                        }
                        else
                        {
                            guides = new PointF[] { corners[3], corners[0], corners[2], corners[1], corners[6], corners[5] };
                        }

                        DrawGridLines(context, chart.cxp(), guides);
                        DrawFaceOutline(context, chart, corners, horizontal);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[3], corners[7]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[1], corners[5]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[2], corners[6]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[2], corners[3]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[1], corners[2]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[6], corners[7]);
                        context.__n5feceb66ffc86f38d952786c(edgePen, corners[5], corners[6]);
                        break;
                    }
            }
        }

        // The crossing offset is measured on cxn(). A result of 0 means there is no line to draw,
        // either because the crossing sits at the start or because the axis range is empty.
        int offset = GetCrossingOffset(chart.cxn(), horizontal);
        if (offset == 0)
        {
            return;
        }

        // Positions come from points 2 and 3 of the outline returned by
        // ChartLayout3.GetPieSliceOutline, and the line uses the cxf().pcz() line format.
        PointF[] outline = ChartLayout3.GetPieSliceOutline(chart);
        if (horizontal)
        {
            // A horizontal chart gets a vertical line, shifted right by the offset and axss()
            // tall.
            PenFactory.amif(context, outline[2].X + offset, outline[2].Y, outline[2].X + offset, outline[2].Y - chart.cxr().axss(), chart.cxf().pcz());
            return;
        }

        // A vertical chart gets a line from outline point 2 to point 3, lifted by the offset.
        PenFactory.amif(context, outline[2].X, outline[2].Y - offset, outline[3].X, outline[3].Y - offset, chart.cxf().pcz());
    }

    /// <summary>
    /// Strokes the base outline in the cxj().vdt() pen, tracing the same quadrilateral that
    /// DrawWalls may have filled as the base. Nothing is drawn when elevation is zero or negative.
    /// </summary>
    private static void DrawFaceOutline(RenderContext3 context, ChartModel2 chart, PointF[] corners, bool horizontal)
    {
        Pen pen = PenFactory.amig(chart.cxj().vdt());
        if (chart.__n5f9c4ab08cac7457e9111a30() <= 0)
        {
            return;
        }

        if (horizontal)
        {
            context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[3]);
            context.__n5feceb66ffc86f38d952786c(pen, corners[3], corners[7]);
            context.__n5feceb66ffc86f38d952786c(pen, corners[7], corners[4]);
            context.__n5feceb66ffc86f38d952786c(pen, corners[4], corners[0]);
            return;
        }

        context.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[1]);
        context.__n5feceb66ffc86f38d952786c(pen, corners[1], corners[2]);
        context.__n5feceb66ffc86f38d952786c(pen, corners[2], corners[3]);
        context.__n5feceb66ffc86f38d952786c(pen, corners[3], corners[0]);
    }

    /// <summary>
    /// Draws the major and then the minor gridlines for one axis across two adjacent faces. The
    /// axis range is mapped linearly onto the vector from guides[0] to guides[1]. When
    /// __ne7f6c011776e8db7cd330b54 is set, the limits and units are first passed through
    /// MathUtil.avmt.
    /// </summary>
    private static void DrawGridLines(RenderContext3 context, ValueAxis axis, PointF[] guides)
    {
        ChartModel2 chart = axis.pcx();
        PairedIndex baseIndex = axis.__n4523540f1504cd17100c4835();
        double maximum = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
        double majorUnit = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
        double minorUnit = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__n4ec9599fc203d176a301536c()) : axis.__n4ec9599fc203d176a301536c();
        // Dates are handled only when pcy() is 0 and the label position value equals 2. Date steps
        // count the span between the limits inclusively, hence the + 1.
        bool dateAxis = (int)axis.pcy() == 0 && axis.__n4e07408562bedb8b60ce05c1() == (LabelPosition)2;

        double steps;
        if (dateAxis)
        {
            steps = ChartLabelLayout3.CalculateDateDifference(baseIndex, (int)maximum, (int)minimum, chart.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            steps = maximum - minimum;
        }

        // Example: guides[0] = (40, 255), guides[1] = (340, 255), minimum 0 and maximum 100 give
        // stepX = 3. A major unit of 20 then places lines at X = 100, 160, 220, 280 and 340.
        double stepX = (guides[1].X - guides[0].X) / steps;
        double stepY = (guides[1].Y - guides[0].Y) / steps;

        // Lines are drawn only when pda().avpg() is true and the unit is positive. A positive unit
        // also makes value grow on each pass, so the non-date loop ends.
        if (axis.pda().avpg() && majorUnit > 0d)
        {
            double value;
            if (dateAxis)
            {
                value = ChartLabelLayout3.AddDateUnits(baseIndex, axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)minimum, chart.__n9f14025af0065b30e47e23eb());
            }
            else
            {
                // The first line sits one unit above the minimum, so no gridline is drawn at the
                // minimum itself. The last one is drawn at the maximum when the units divide the
                // range evenly.
                value = minimum + majorUnit;
            }

            PointF first = PointConverter.axt(guides[0]);
            PointF second = PointConverter.axt(guides[2]);
            PointF third = PointConverter.axt(guides[4]);
            while (value <= maximum)
            {
                double offset;
                if (dateAxis)
                {
                    offset = ChartLabelLayout3.CalculateDateDifference(baseIndex, (int)value, (int)minimum, chart.__n9f14025af0065b30e47e23eb());
                }
                else
                {
                    offset = value - minimum;
                }

                first.X = guides[0].X + (float)(stepX * offset);
                first.Y = guides[0].Y + (float)(stepY * offset);
                second.X = guides[2].X + (float)(stepX * offset);
                second.Y = guides[2].Y + (float)(stepY * offset);
                third.X = guides[4].X + (float)(stepX * offset);
                third.Y = guides[4].Y + (float)(stepY * offset);
                // Two segments form a bent line: first to second runs across one face and second
                // to third across the next.
                PenFactory.amig(context, first, second, axis.pda());
                PenFactory.amig(context, second, third, axis.pda());

                if (dateAxis)
                {
                    value = ChartLabelLayout3.AddDateUnits(baseIndex, axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)value, chart.__n9f14025af0065b30e47e23eb());
                }
                else
                {
                    value += majorUnit;
                }
            }
        }

        // Follows the same steps as the major lines, using the pdb() format and the minor unit.
        if (axis.pdb().avpg() && minorUnit > 0d)
        {
            double value;
            if (dateAxis)
            {
                value = ChartLabelLayout3.AddDateUnits(baseIndex, axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)minimum, chart.__n9f14025af0065b30e47e23eb());
            }
            else
            {
                value = minimum + minorUnit;
            }

            PointF first = PointConverter.axt(guides[0]);
            PointF second = PointConverter.axt(guides[2]);
            PointF third = PointConverter.axt(guides[4]);
            while (value <= maximum)
            {
                double offset;
                if (dateAxis)
                {
                    offset = ChartLabelLayout3.CalculateDateDifference(baseIndex, (int)value, (int)minimum, chart.__n9f14025af0065b30e47e23eb());
                }
                else
                {
                    offset = value - minimum;
                }

                first.X = guides[0].X + (float)(stepX * offset);
                first.Y = guides[0].Y + (float)(stepY * offset);
                second.X = guides[2].X + (float)(stepX * offset);
                second.Y = guides[2].Y + (float)(stepY * offset);
                third.X = guides[4].X + (float)(stepX * offset);
                third.Y = guides[4].Y + (float)(stepY * offset);
                PenFactory.amig(context, first, second, axis.pdb());
                PenFactory.amig(context, second, third, axis.pdb());

                if (dateAxis)
                {
                    value = ChartLabelLayout3.AddDateUnits(baseIndex, axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)value, chart.__n9f14025af0065b30e47e23eb());
                }
                else
                {
                    value += minorUnit;
                }
            }
        }
    }

    /// <summary>
    /// Converts the axis crossing value into a pixel distance along the plot box. The distance is
    /// measured from the minimum, or from the maximum when __n2c624232cdd221771294dfbb is set, and
    /// scaled to axss() in vertical mode or axsq() in horizontal mode. Example: range 0–100, cross
    /// 25, length 200 gives 50; from the maximum it gives 75 / 100 × 200 = 150.
    /// </summary>
    private static int GetCrossingOffset(ValueAxis axis, bool horizontal)
    {
        ChartModel2 chart = axis.pcx();
        double crossValue = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__n4b227777d4dd1fc61c6f884f()) : axis.__n4b227777d4dd1fc61c6f884f();
        double maximum = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = axis.__ne7f6c011776e8db7cd330b54() ? MathUtil.avmt(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
        if (axis.__n2c624232cdd221771294dfbb())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }

        float length = chart.cxr().axss();
        if (horizontal)
        {
            length = chart.cxr().axsq();
        }

        // An empty range returns 0 instead of dividing by zero. Any other result is truncated
        // toward zero.
        return maximum == minimum ? 0 : (int)(crossValue / (maximum - minimum) * length);
    }

    /// <summary>
    /// Both 3D pie types skip the layout and the wall drawing, since they have no box.
    /// </summary>
    private static bool IsPie3D(ChartModel2 chart)
    {
        ChartType_Chart chartType = chart.__n4a44dc15364204a80fe80e90();
        return chartType == ChartType_Chart.Pie3D || chartType == ChartType_Chart.Pie3DExploded;
    }

    /// <summary>
    /// Lists the six types for which LayoutPlotArea multiplies the depth divisor by the series
    /// count instead of using the gap formula.
    /// </summary>
    internal static bool HasSeriesAxis(ChartModel2 chart)
    {
        switch (chart.__n4a44dc15364204a80fe80e90())
        {
            case ChartType_Chart.Area3D:
            case ChartType_Chart.Column3D:
            case ChartType_Chart.ConicalColumn3D:
            case ChartType_Chart.CylindricalColumn3D:
            case ChartType_Chart.Line3D:
            case ChartType_Chart.PyramidColumn3D:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Takes the per-axis minimum and maximum of the points and truncates every component to an
    /// integer. Example: (1.7, 2.2) and (10.9, 5.8) give X 1, Y 2, width 9, height 3. The maximums
    /// start at 0, so the right and bottom edges are never below 0.
    /// </summary>
    private static RectangleF GetBounds(PointF[] points)
    {
        float minY = int.MaxValue;
        float maxY = 0f;
        float minX = int.MaxValue;
        float maxX = 0f;
        foreach (PointF point in points)
        {
            if (point.X < minX)
            {
                minX = point.X;
            }

            if (point.X > maxX)
            {
                maxX = point.X;
            }

            if (point.Y < minY)
            {
                minY = point.Y;
            }

            if (point.Y > maxY)
            {
                maxY = point.Y;
            }
        }

        return new RectangleF((int)minX, (int)minY, (int)(maxX - minX), (int)(maxY - minY));
    }
}
