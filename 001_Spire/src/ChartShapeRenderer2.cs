/*
 * Computes and then draws the three-dimensional frame of a non-pie 3D chart: the plot-area size,
 * depth and position, followed by the floor, the side and back walls, the gridlines and an axis
 * crossing line. LayoutChartElement runs first. It reads the chart's percentage settings, its
 * category and series counts and its rotation and elevation angles, then writes width, height,
 * depth and origin into the object returned by aghe(). RenderChartShape later reads those aghe()
 * values back and builds an eight-corner box from them. It then hands wall paths and gridline
 * segments to the chart's drawing objects. Both entry points return at once for Pie3D and
 * Pie3DExploded, so those types get no box here.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

/// <summary>
/// Has only static members and keeps no instance state, so each call works purely from the
/// ChartModel and bounds it receives.
/// </summary>
internal struct ChartShapeRenderer2
{
    /// <summary>
    /// Fits a skewed 3D box inside bounds and stores its results through aghe() using ageh,
    /// __nd4735e3a265e16eee03f5971, agem, agei and agek; nothing is returned. The isBar flag
    /// selects a second set of formulas and decides which stored dimension the depth is derived
    /// from.
    /// </summary>
    internal static void LayoutChartElement(ChartModel chart, Rectangle bounds, bool isBar)
    {
        if (IsPie3D(chart))
        {
            return;
        }

        // These three chart settings are held as percentages, so a stored 150 becomes the factor
        // 1.5 used in the ratios below.
        double depthFactor = chart.__n535fa30d7e25dd8a49f15367() / 100d;
        double gapDepthFactor = chart.__nc2356069e9d1e79ca9243781() / 100d;
        double gapWidthFactor = chart.__nb7a56873cd771f2c446d369b() / 100d;
        int categoryCount = 0;
        // pointCount comes from aggy().avlw(), and the series count is the number of entries in
        // aggy().
        int pointCount = chart.aggy().avlw();
        int seriesCount = chart.aggy().Count;
        // The stacked 3D shapes put every series in one row, so they count as a single series when
        // the depth ratio is formed.
        bool stacked = IsStacked3DShape(chart.__n4a44dc15364204a80fe80e90());
        if (stacked)
        {
            seriesCount = 1;
        }

        // When labels are not BetweenTickMarks, the slot count follows the data point count. When
        // they are, it is worked out by ChartLabelLayout.pac from the category axis's index, max
        // and min.
        if (chart.__n6b51d431df5d7f141cbececc().__n4e07408562bedb8b60ce05c1() != LabelPosition.BetweenTickMarks)
        {
            if (!IsAreaOrLine3D(chart.__n4a44dc15364204a80fe80e90()))
            {
                categoryCount = pointCount;
            }
            else if (chart.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
            {
                categoryCount = pointCount;
            }
            else
            {
                categoryCount = pointCount - 1;
                if (categoryCount == 0)
                {
                    categoryCount = 1;
                }
            }
        }
        else if (!IsAreaOrLine3D(chart.__n4a44dc15364204a80fe80e90()))
        {
            // The pac result plus one gives the slot count for charts that are not area or line,
            // and for area or line charts with either flag set.
            categoryCount = ChartLabelLayout.pac(chart.__n6b51d431df5d7f141cbececc().__n4523540f1504cd17100c4835(), (int)chart.__n6b51d431df5d7f141cbececc().__nb17ef6d19c7a5b1ee83b907c(), (int)chart.__n6b51d431df5d7f141cbececc().__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else if (chart.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
        {
            categoryCount = ChartLabelLayout.pac(chart.__n6b51d431df5d7f141cbececc().__n4523540f1504cd17100c4835(), (int)chart.__n6b51d431df5d7f141cbececc().__nb17ef6d19c7a5b1ee83b907c(), (int)chart.__n6b51d431df5d7f141cbececc().__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            // Area and line charts without either flag take the pac count with no extra one, again
            // clamped to at least 1.
            categoryCount = ChartLabelLayout.pac(chart.__n6b51d431df5d7f141cbececc().__n4523540f1504cd17100c4835(), (int)chart.__n6b51d431df5d7f141cbececc().__nb17ef6d19c7a5b1ee83b907c(), (int)chart.__n6b51d431df5d7f141cbececc().__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb());
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }

        double depthRatio;
        // depthRatio sets how small the depth is next to the front face; the final depth is a
        // stored size divided by it. Example: a Column3D with 4 categories, 2 series and depth 150
        // gives 4 / (2 × 1.5) ≈ 1.33. Another type with 4 categories, 2 series, gap width 150,
        // depth 100 and gap depth 150 gives 4 × 3.5 / (1 + 1.5) = 5.6.
        if (IsColumnShapedChart(chart))
        {
            depthRatio = categoryCount / (seriesCount * depthFactor);
        }
        else
        {
            depthRatio = categoryCount * (seriesCount + gapWidthFactor) / (depthFactor + gapDepthFactor * depthFactor);
        }

        // Only the size of the elevation matters for fitting, so a negative angle adds the same
        // vertical skew as its positive counterpart.
        double elevationSin = Math.Abs(Math.Sin(chart.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180d));
        // Rotation is folded into 0 to 45 degrees. For example, 70 stays 70 after % 90 and then
        // becomes 90 − 70 = 20, giving rotationSin ≈ 0.342, while 100 becomes 10; 0 and 90 both
        // fold to 0.
        int rotation = chart.__n785f3ec7eb32f30b90cd0fcf() % 90;
        if (rotation >= 45)
        {
            rotation = 90 - rotation;
        }
        double rotationSin = Math.Sin(rotation * Math.PI / 180d);
        // octant counts whole 45-degree steps of the unfolded angle, so 70 gives 1 and 360 gives
        // 8. Only 0 to 8 have cases below, and any other value leaves the candidate sizes at zero.
        int octant = chart.__n785f3ec7eb32f30b90cd0fcf() / 45;

        // When __n59e19706d51d39f66711c265 is true, the height follows from the bounds' aspect
        // ratio. Otherwise the percentage read in the else branch enters the formulas directly.
        if (chart.__n59e19706d51d39f66711c265())
        {
            float heightFactor = 1f;
            // A single series of an upright column type has its fitted height cut to 67 percent
            // after the choice below.
            if (chart.aggy().Count == 1 && IsUprightColumn3D(chart.__n4a44dc15364204a80fe80e90()))
            {
                heightFactor = 0.67f;
            }

            double firstWidth = 0d;
            double firstHeight = 0d;
            double secondWidth = 0d;
            double secondHeight = 0d;
            // Two candidate widths are computed, one limited by the horizontal skew from rotation
            // and one by the vertical skew from elevation. Octants 1, 2, 5 and 6 use depth-swapped
            // formulas, matching RenderChartShape, which swaps width and depth in those octants.
            switch (octant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (isBar)
                    {
                        firstWidth = bounds.Width * bounds.Width / (bounds.Height * rotationSin / depthRatio + bounds.Width);
                        secondWidth = bounds.Width / (1d + elevationSin / depthRatio);
                    }
                    else
                    {
                        // Example: bounds 400 × 300, rotationSin 0.342, elevation 15 degrees (sin
                        // ≈ 0.259) and depthRatio 2 give firstWidth = 400 / 1.171 ≈ 341.6 and
                        // secondWidth = 120000 / (51.8 + 300) ≈ 341.1.
                        firstWidth = bounds.Width / (1d + rotationSin / depthRatio);
                        secondWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSin / depthRatio + bounds.Height);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    firstWidth = bounds.Width / (1d / depthRatio + rotationSin);
                    secondWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSin + bounds.Height);
                    break;
            }

            // Each width is turned into a height with the bounds' aspect ratio, so both candidates
            // keep the proportions of bounds.
            firstHeight = firstWidth * bounds.Height / bounds.Width;
            secondHeight = secondWidth * bounds.Height / bounds.Width;
            // Continuing the example, the heights are 256.2 and 255.8, so the second pair is kept.
            // Because both heights share one scale, the smaller height always comes with the
            // smaller width.
            if (firstHeight < secondHeight)
            {
                chart.aghe().ageh((float)firstWidth);
                chart.aghe().__nd4735e3a265e16eee03f5971((float)firstHeight);
            }
            else
            {
                chart.aghe().ageh((float)secondWidth);
                chart.aghe().__nd4735e3a265e16eee03f5971((float)secondHeight);
            }
            // Applies heightFactor after the choice, so only the stored height shrinks for the
            // single upright column case while the width stays as fitted.
            chart.aghe().__nd4735e3a265e16eee03f5971(chart.aghe().agen() * heightFactor);
        }
        else
        {
            // The height setting is also a percentage, so 200 becomes 2.0. The single upright
            // column reduction multiplies this factor rather than the final height.
            double heightPercent = chart.__n670671cd97404156226e5079() / 100d;
            if (chart.aggy().Count == 1 && IsUprightColumn3D(chart.__n4a44dc15364204a80fe80e90()))
            {
                heightPercent *= 0.67f;
            }

            double plotWidth = 0d;
            double plotHeight = 0d;
            double scaledWidth;
            double scaledHeight;
            switch (octant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (isBar)
                    {
                        plotWidth = bounds.Width / (1d + rotationSin / depthRatio / heightPercent);
                        plotHeight = bounds.Height * heightPercent / (1d + elevationSin / depthRatio);
                    }
                    else
                    {
                        plotWidth = bounds.Width / (1d + rotationSin / depthRatio);
                        // For non-bar charts in these octants, a larger heightPercent enlarges the
                        // divisor and so shrinks plotHeight.
                        plotHeight = bounds.Height / (heightPercent + elevationSin / depthRatio);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    plotWidth = bounds.Width / (1d / depthRatio + rotationSin);
                    plotHeight = bounds.Height / (elevationSin + heightPercent);
                    break;
            }

            // The two scaled values move in opposite directions for bars and other charts. With
            // heightPercent 2, a plotWidth of 300 gives 600 for non-bars and 150 for bars.
            if (isBar)
            {
                scaledWidth = plotWidth / heightPercent;
                scaledHeight = plotHeight / heightPercent;
            }
            else
            {
                scaledWidth = plotWidth * heightPercent;
                scaledHeight = plotHeight * heightPercent;
            }

            // The smaller scaled value decides what is stored: either width plotWidth with height
            // scaledWidth, or width plotHeight with height scaledHeight.
            if (scaledWidth < scaledHeight)
            {
                chart.aghe().ageh((float)plotWidth);
                chart.aghe().__nd4735e3a265e16eee03f5971((float)scaledWidth);
            }
            else
            {
                chart.aghe().ageh((float)plotHeight);
                chart.aghe().__nd4735e3a265e16eee03f5971((float)scaledHeight);
            }
        }

        ChartLayout4 layout = chart.aghe();
        float depth;
        // Depth is derived from the stored sizes through depthRatio. Bars divide the agen value
        // and other charts the agel value, so agel 340 with depthRatio 2 gives a depth of 170.
        if (isBar)
        {
            depth = (float)(chart.aghe().agen() / depthRatio);
        }
        else
        {
            depth = (float)(chart.aghe().agel() / depthRatio);
        }
        layout.agem(depth);
        // Centres the box horizontally in bounds through agei. agek receives the bottom edge of a
        // vertically centred box: bounds Y 0, height 300 and agen 250 give 300 − 25 = 275.
        chart.aghe().agei(bounds.X + (bounds.Width - chart.aghe().agel()) / 2f);
        chart.aghe().agek(bounds.Y + bounds.Height - (bounds.Height - chart.aghe().agen()) / 2f);
    }

    /// <summary>
    /// Matches only the four upright column shapes; a single-series chart of these types gets the
    /// 0.67 height reduction.
    /// </summary>
    private static bool IsUprightColumn3D(ChartType_Chart chartType)
    {
        return chartType == ChartType_Chart.Column3D
            || chartType == ChartType_Chart.ConicalColumn3D
            || chartType == ChartType_Chart.CylindricalColumn3D
            || chartType == ChartType_Chart.PyramidColumn3D;
    }

    /// <summary>
    /// Matches the sixteen stacked and 100-percent-stacked bar, column, cone, cylinder and pyramid
    /// types, for which the series count is treated as 1.
    /// </summary>
    private static bool IsStacked3DShape(ChartType_Chart chartType)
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

    private static bool IsAreaOrLine3D(ChartType_Chart chartType)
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
    /// Draws the frame using values LayoutChartElement stored in aghe(), so it must run after that
    /// method. It returns early for 3D pies and when chart.aggz().atii() is true. Draw order is
    /// floor fill, first wall pass, gridlines, floor border and then the second wall pass, with
    /// non-bar charts changing this order in some octants.
    /// </summary>
    internal static void RenderChartShape(RenderContext3 context, ChartModel chart, bool isBar)
    {
        if (IsPie3D(chart))
        {
            return;
        }
        if (chart.aggz().atii())
        {
            return;
        }

        float centerX = chart.aghe().agek();
        float centerY = chart.aghe().agej();
        PointF center = new PointF(centerX, centerY);
        // Uses the same rotation fold and octant as LayoutChartElement, so both methods agree on
        // which stored dimension is the front width.
        int rotation = chart.__n785f3ec7eb32f30b90cd0fcf() % 90;
        if (rotation >= 45)
        {
            rotation = 90 - rotation;
        }
        int octant = chart.__n785f3ec7eb32f30b90cd0fcf() / 45;

        float width;
        float depth;
        // Octants 1, 2, 5 and 6 take agem as the front width and agel as depth, the reverse of the
        // other octants.
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                width = chart.aghe().agel();
                depth = chart.aghe().agem();
                break;
            default:
                width = chart.aghe().agem();
                depth = chart.aghe().agel();
                break;
        }

        // skewX and skewY are how far the back edge of the floor sits sideways and vertically from
        // the front edge. Depth 100 at a folded rotation of 20 degrees gives skewX ≈ 34.2, and at
        // 15 degrees of elevation skewY ≈ 25.9.
        float skewX = depth * (float)Math.Sin(rotation * Math.PI / 180d);
        float skewY = depth * (float)Math.Sin(chart.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180d);
        // Indices 0 to 3 form the floor quadrilateral and 4 to 7 the same points raised by the box
        // height. Each octant centres the floor's horizontal span, width + skewX, on center.X and
        // its vertical span skewY on center.Y.
        PointF[] corners = new PointF[8];
        switch (octant)
        {
            // Octants 0 and 8 place corners 0 and 1 on the lower front edge and corners 2 and 3 on
            // the back edge, shifted right by skewX and up by skewY.
            case 0:
            case 8:
                corners[0].X = center.X - (width + skewX) / 2f;
                corners[1].X = corners[0].X + width;
                corners[2].X = corners[1].X + skewX;
                corners[3].X = corners[0].X + skewX;
                corners[0].Y = center.Y + skewY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - skewY;
                corners[3].Y = corners[2].Y;
                break;
            // The remaining octants keep the same centred spans but change which index sits at
            // each position, so the fixed index lists used for walls and gridlines select
            // different faces in each view.
            case 1:
                corners[0].X = center.X - (width + skewX) / 2f;
                corners[1].X = corners[0].X + skewX;
                corners[2].X = corners[1].X + width;
                corners[3].X = corners[0].X + width;
                corners[0].Y = center.Y - skewY / 2f;
                corners[1].Y = corners[0].Y + skewY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 2:
                corners[1].X = center.X - (width + skewX) / 2f;
                corners[0].X = corners[1].X + skewX;
                corners[2].X = corners[1].X + width;
                corners[3].X = corners[0].X + width;
                corners[0].Y = center.Y - skewY / 2f;
                corners[1].Y = corners[0].Y + skewY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 3:
                corners[1].X = center.X - (width + skewX) / 2f;
                corners[0].X = corners[1].X + width;
                corners[2].X = corners[1].X + skewX;
                corners[3].X = corners[2].X + width;
                corners[0].Y = center.Y - skewY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + skewY;
                corners[3].Y = corners[2].Y;
                break;
            // Octants 4 to 7 start from the right end, center.X + (width + skewX) / 2, and step
            // leftwards.
            case 4:
                corners[0].X = center.X + (width + skewX) / 2f;
                corners[1].X = corners[0].X - width;
                corners[2].X = corners[1].X - skewX;
                corners[3].X = corners[2].X + width;
                corners[0].Y = center.Y - skewY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + skewY;
                corners[3].Y = corners[2].Y;
                break;
            case 5:
                corners[0].X = center.X + (width + skewX) / 2f;
                corners[1].X = corners[0].X - skewX;
                corners[2].X = corners[1].X - width;
                corners[3].X = corners[0].X - width;
                corners[0].Y = center.Y + skewY / 2f;
                corners[1].Y = corners[0].Y - skewY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 6:
                corners[1].X = center.X + (width + skewX) / 2f;
                corners[0].X = corners[1].X - skewX;
                corners[2].X = corners[1].X - width;
                corners[3].X = corners[0].X - width;
                corners[0].Y = center.Y + skewY / 2f;
                corners[1].Y = corners[0].Y - skewY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 7:
                corners[1].X = center.X + (width + skewX) / 2f;
                corners[0].X = corners[1].X - width;
                corners[2].X = corners[1].X - skewX;
                corners[3].X = corners[2].X - width;
                corners[0].Y = center.Y + skewY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - skewY;
                corners[3].Y = corners[2].Y;
                break;
        }

        corners[4].X = corners[0].X;
        corners[5].X = corners[1].X;
        corners[6].X = corners[2].X;
        corners[7].X = corners[3].X;
        // The top face copies each floor X and subtracts agen from each Y, placing it above the
        // floor on screen.
        corners[4].Y = corners[0].Y - (float)chart.aghe().agen();
        corners[5].Y = corners[1].Y - (float)chart.aghe().agen();
        corners[6].Y = corners[2].Y - (float)chart.aghe().agen();
        corners[7].Y = corners[3].Y - (float)chart.aghe().agen();

        PointF[] wallPoints;
        // The floor fill and the first side-wall pass receive 0.7 as an extra argument, while the
        // back-wall call takes only the path.
        float wallTransparency = 0.7f;
        if (isBar)
        {
            // For bars the floor is face 0-3-7-4 and is filled even at zero elevation. Non-bar
            // charts fill face 0-1-2-3 only when elevation is above zero.
            if (chart.__n5f9c4ab08cac7457e9111a30() >= 0)
            {
                GraphicsPath floorPath = new GraphicsPath();
                floorPath.AddPolygon(SelectPoints(corners, 0, 3, 7, 4));
                chart.__nef2d127de37b942baad06145().avmi().__n5feceb66ffc86f38d952786c(floorPath, wallTransparency);
            }

            GraphicsPath sideWallPath = new GraphicsPath();
            sideWallPath.AddPolygon(SelectPoints(corners, 0, 1, 2, 3));
            chart.aghf().ageg().__n5feceb66ffc86f38d952786c(sideWallPath, wallTransparency);
            GraphicsPath backWallPath = new GraphicsPath();
            backWallPath.AddPolygon(SelectPoints(corners, 2, 3, 7, 6));
            chart.aghg().ageg().__n5feceb66ffc86f38d952786c(backWallPath);

            // Each wallPoints array holds three pairs. Point 0 and point 1 give the direction and
            // length of the steps, while points 0, 2 and 4 are where the segments of each gridline
            // start. When the axis's __n2c624232cdd221771294dfbb is true, the pair members swap so
            // the steps run from the other end; GetCrossOffset likewise measures from max in that
            // case.
            wallPoints = chart.agha().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 1, 0, 2, 3, 6, 7) : SelectPoints(corners, 0, 1, 3, 2, 7, 6);
            DrawGridLines(context, chart.agha(), wallPoints);
            wallPoints = chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 4, 0, 7, 3, 6, 2) : SelectPoints(corners, 0, 4, 3, 7, 2, 6);
            DrawGridLines(context, chart.__n6b51d431df5d7f141cbececc(), wallPoints);
            // For bars the floor border and the second pass on each wall come after both sets of
            // gridlines.
            DrawFloorBorder(context, chart, corners, isBar);
            chart.aghg().agef().__n5feceb66ffc86f38d952786c(backWallPath);
            chart.aghf().agef().__n5feceb66ffc86f38d952786c(sideWallPath);
        }
        else
        {
            if (chart.__n5f9c4ab08cac7457e9111a30() > 0)
            {
                GraphicsPath floorPath = new GraphicsPath();
                floorPath.AddPolygon(SelectPoints(corners, 0, 1, 2, 3));
                chart.__nef2d127de37b942baad06145().avmi().__n5feceb66ffc86f38d952786c(floorPath, wallTransparency);
            }

            GraphicsPath sideWallPath;
            GraphicsPath backWallPath;
            // Non-bar charts pick the side and back wall faces by octant, and a third axis from
            // aghc() also gets gridlines.
            switch (octant)
            {
                case 0:
                case 1:
                case 8:
                    sideWallPath = new GraphicsPath();
                    sideWallPath.AddPolygon(SelectPoints(corners, 0, 3, 7, 4));
                    chart.aghf().ageg().__n5feceb66ffc86f38d952786c(sideWallPath, wallTransparency);
                    backWallPath = new GraphicsPath();
                    backWallPath.AddPolygon(SelectPoints(corners, 2, 3, 7, 6));
                    chart.aghg().ageg().__n5feceb66ffc86f38d952786c(backWallPath);
                    // In octants 0, 1 and 8 the floor border and the second wall pass come before
                    // the gridlines; the other octants draw gridlines first.
                    DrawFloorBorder(context, chart, corners, isBar);
                    chart.aghg().agef().__n5feceb66ffc86f38d952786c(backWallPath);
                    chart.aghf().agef().__n5feceb66ffc86f38d952786c(sideWallPath);

                    wallPoints = chart.agha().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 4, 0, 7, 3, 6, 2) : SelectPoints(corners, 0, 4, 3, 7, 2, 6);
                    DrawGridLines(context, chart.agha(), wallPoints);
                    wallPoints = chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 1, 0, 2, 3, 6, 7) : SelectPoints(corners, 0, 1, 3, 2, 7, 6);
                    DrawGridLines(context, chart.__n6b51d431df5d7f141cbececc(), wallPoints);
                    wallPoints = chart.aghc().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 2, 1, 3, 0, 7, 4) : SelectPoints(corners, 1, 2, 0, 3, 4, 7);
                    DrawGridLines(context, chart.aghc(), wallPoints);
                    break;
                case 2:
                case 3:
                    sideWallPath = new GraphicsPath();
                    sideWallPath.AddPolygon(SelectPoints(corners, 0, 3, 7, 4));
                    chart.aghf().ageg().__n5feceb66ffc86f38d952786c(sideWallPath, wallTransparency);
                    backWallPath = new GraphicsPath();
                    backWallPath.AddPolygon(SelectPoints(corners, 0, 1, 5, 4));
                    chart.aghg().ageg().__n5feceb66ffc86f38d952786c(backWallPath);

                    // Octants 2 and 3 use face 0-1-5-4 as the back wall, so the aghc() gridlines
                    // share the same point lists as octants 0, 1 and 8 while the other two axes
                    // differ.
                    wallPoints = chart.agha().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 5, 1, 4, 0, 7, 3) : SelectPoints(corners, 1, 5, 0, 4, 3, 7);
                    DrawGridLines(context, chart.agha(), wallPoints);
                    wallPoints = chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 2, 3, 1, 0, 5, 4) : SelectPoints(corners, 3, 2, 0, 1, 4, 5);
                    DrawGridLines(context, chart.__n6b51d431df5d7f141cbececc(), wallPoints);
                    wallPoints = chart.aghc().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 2, 1, 3, 0, 7, 4) : SelectPoints(corners, 1, 2, 0, 3, 4, 7);
                    DrawGridLines(context, chart.aghc(), wallPoints);
                    DrawFloorBorder(context, chart, corners, isBar);
                    chart.aghg().agef().__n5feceb66ffc86f38d952786c(backWallPath);
                    chart.aghf().agef().__n5feceb66ffc86f38d952786c(sideWallPath);
                    break;
                case 4:
                case 5:
                    backWallPath = new GraphicsPath();
                    backWallPath.AddPolygon(SelectPoints(corners, 0, 1, 5, 4));
                    chart.aghg().ageg().__n5feceb66ffc86f38d952786c(backWallPath);
                    sideWallPath = new GraphicsPath();
                    sideWallPath.AddPolygon(SelectPoints(corners, 1, 2, 6, 5));
                    chart.aghf().ageg().__n5feceb66ffc86f38d952786c(sideWallPath, wallTransparency);

                    wallPoints = chart.agha().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 4, 0, 5, 1, 6, 2) : SelectPoints(corners, 0, 4, 1, 5, 2, 6);
                    DrawGridLines(context, chart.agha(), wallPoints);
                    wallPoints = chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 2, 3, 1, 0, 5, 4) : SelectPoints(corners, 3, 2, 0, 1, 4, 5);
                    DrawGridLines(context, chart.__n6b51d431df5d7f141cbececc(), wallPoints);
                    wallPoints = chart.aghc().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 0, 3, 1, 2, 5, 6) : SelectPoints(corners, 3, 0, 2, 1, 6, 5);
                    DrawGridLines(context, chart.aghc(), wallPoints);
                    DrawFloorBorder(context, chart, corners, isBar);
                    chart.aghg().agef().__n5feceb66ffc86f38d952786c(backWallPath);
                    chart.aghf().agef().__n5feceb66ffc86f38d952786c(sideWallPath);
                    break;
                case 6:
                case 7:
                    sideWallPath = new GraphicsPath();
                    sideWallPath.AddPolygon(SelectPoints(corners, 1, 2, 6, 5));
                    chart.aghf().ageg().__n5feceb66ffc86f38d952786c(sideWallPath, wallTransparency);
                    backWallPath = new GraphicsPath();
                    backWallPath.AddPolygon(SelectPoints(corners, 2, 3, 7, 6));
                    chart.aghg().ageg().__n5feceb66ffc86f38d952786c(backWallPath);

                    wallPoints = chart.agha().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 7, 3, 6, 2, 5, 1) : SelectPoints(corners, 3, 7, 2, 6, 1, 5);
                    DrawGridLines(context, chart.agha(), wallPoints);
                    wallPoints = chart.__n6b51d431df5d7f141cbececc().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 1, 0, 2, 3, 6, 7) : SelectPoints(corners, 0, 1, 3, 2, 7, 6);
                    DrawGridLines(context, chart.__n6b51d431df5d7f141cbececc(), wallPoints);
                    wallPoints = chart.aghc().__n2c624232cdd221771294dfbb() ? SelectPoints(corners, 0, 3, 1, 2, 5, 6) : SelectPoints(corners, 3, 0, 2, 1, 6, 5);
                    DrawGridLines(context, chart.aghc(), wallPoints);
                    DrawFloorBorder(context, chart, corners, isBar);
                    chart.aghg().agef().__n5feceb66ffc86f38d952786c(backWallPath);
                    chart.aghf().agef().__n5feceb66ffc86f38d952786c(sideWallPath);
                    break;
            }
        }

        // The crossing line is skipped when the offset is exactly zero, which happens when the
        // crossing value equals the end the axis is measured from.
        float crossOffset = GetCrossOffset(chart.agha(), isBar);
        if (crossOffset == 0f)
        {
            return;
        }
        // Bars get a line at plotCorners[2].X + crossOffset that rises by the box height. Other
        // charts get a line from plotCorners[2] to plotCorners[3], lifted by crossOffset.
        PointF[] plotCorners = GeometryHelper2.avic(chart);
        if (isBar)
        {
            chart.__n6b51d431df5d7f141cbececc().ahxs().__n5feceb66ffc86f38d952786c(plotCorners[2].X + crossOffset, plotCorners[2].Y, plotCorners[2].X + crossOffset, plotCorners[2].Y - chart.aghe().agen());
        }
        else
        {
            chart.__n6b51d431df5d7f141cbececc().ahxs().__n5feceb66ffc86f38d952786c(plotCorners[2].X, plotCorners[2].Y - crossOffset, plotCorners[3].X, plotCorners[3].Y - crossOffset);
        }
    }

    /// <summary>
    /// Copies points in the order given. Indices may repeat, and each must lie within points, which
    /// here means 0 to 7.
    /// </summary>
    private static PointF[] SelectPoints(PointF[] points, params int[] indices)
    {
        PointF[] result = new PointF[indices.Length];
        for (int i = 0; i < indices.Length; i++)
        {
            result[i] = points[indices[i]];
        }
        return result;
    }

    /// <summary>
    /// Turns the axis crossing value into a distance along the box. Example: min 0, max 100, cross
    /// 25 and length 200 give 50; with __n2c624232cdd221771294dfbb set, the result is (100 − 25) /
    /// 100 × 200 = 150. Values first pass through ahxp when __ne7f6c011776e8db7cd330b54 is true,
    /// and the length is agen, or agel for bars.
    /// </summary>
    private static float GetCrossOffset(AxisScale2 axis, bool isBar)
    {
        ChartModel chart = axis.ahxq();
        double cross = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxp(axis.__n4b227777d4dd1fc61c6f884f()) : axis.__n4b227777d4dd1fc61c6f884f();
        double max = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxp(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
        double min = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxp(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
        if (axis.__n2c624232cdd221771294dfbb())
        {
            cross = max - cross;
        }
        else
        {
            cross -= min;
        }
        float length = chart.aghe().agen();
        if (isBar)
        {
            length = chart.aghe().agel();
        }
        return (float)(cross / (max - min) * length);
    }

    /// <summary>
    /// Outlines the same face that was filled as the floor, 0-1-2-3 for non-bar charts and 0-3-7-4
    /// for bars. Nothing is drawn at zero or negative elevation.
    /// </summary>
    private static void DrawFloorBorder(RenderContext3 context, ChartModel chart, PointF[] corners, bool isBar)
    {
        if (chart.__n5f9c4ab08cac7457e9111a30() <= 0)
        {
            return;
        }
        GraphicsPath path = new GraphicsPath();
        if (!isBar)
        {
            path.AddLine(corners[0], corners[1]);
            path.AddLine(corners[1], corners[2]);
            path.AddLine(corners[2], corners[3]);
            path.AddLine(corners[3], corners[0]);
        }
        else
        {
            path.AddLine(corners[0], corners[3]);
            path.AddLine(corners[3], corners[7]);
            path.AddLine(corners[7], corners[4]);
            path.AddLine(corners[4], corners[0]);
        }
        chart.__nef2d127de37b942baad06145().avmh().__n5feceb66ffc86f38d952786c(path);
    }

    /// <summary>
    /// Requires both that ahxr() returns 0 and that the label position is BetweenTickMarks. The
    /// gridline code then counts positions through ChartLabelLayout instead of plain arithmetic.
    /// </summary>
    private static bool IsBetweenTickMarks(AxisScale2 axis)
    {
        return axis.ahxr() == 0 && axis.__n4e07408562bedb8b60ce05c1() == LabelPosition.BetweenTickMarks;
    }

    /// <summary>
    /// Draws the major and then the minor gridlines of one axis. Each line sits offset × step away
    /// from wallPoints 0, 2 and 4, where step spreads the distance from wallPoints[0] to
    /// wallPoints[1] over the division count.
    /// </summary>
    private static void DrawGridLines(RenderContext3 context, AxisScale2 axis, PointF[] wallPoints)
    {
        ChartModel chart = axis.ahxq();
        PairedIndex index = axis.__n4523540f1504cd17100c4835();
        // As in GetCrossOffset, limits and units pass through ahxp when
        // __ne7f6c011776e8db7cd330b54 is true, so positions and offsets share one scale.
        double max = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxp(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
        double min = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxp(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
        double majorUnit = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxp(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
        double minorUnit = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxp(axis.__n4ec9599fc203d176a301536c()) : axis.__n4ec9599fc203d176a301536c();

        double divisions;
        // Between tick marks, divisions is the pac count plus one; otherwise it is the raw span.
        // For example, min 0 and max 50 give 50 divisions, so an offset of 10 lands one fifth of
        // the way.
        if (IsBetweenTickMarks(axis))
        {
            divisions = ChartLabelLayout.pac(index, (int)max, (int)min, chart.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            divisions = max - min;
        }
        // stepX and stepY are the screen distance for one unit of offset along the edge from
        // wallPoints[0] to wallPoints[1].
        double stepX = (wallPoints[1].X - wallPoints[0].X) / divisions;
        double stepY = (wallPoints[1].Y - wallPoints[0].Y) / divisions;

        // Lines are drawn only when ahxt().tcy() is true and the unit is positive. In the
        // arithmetic path a zero unit would never move position past max, so the loop would not
        // end.
        if (axis.ahxt().tcy() && majorUnit > 0d)
        {
            double position;
            if (IsBetweenTickMarks(axis))
            {
                position = ChartLabelLayout.pad(index, axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)min, chart.__n9f14025af0065b30e47e23eb());
            }
            else
            {
                position = min;
            }
            PointF start = PointConverter.axt(wallPoints[0]);
            PointF middle = PointConverter.axt(wallPoints[2]);
            PointF end = PointConverter.axt(wallPoints[4]);
            // The 1e-10 tolerance keeps the line at max when repeated additions of majorUnit leave
            // position a hair above it through rounding.
            while (position <= max + Math.Pow(10d, -10d))
            {
                double offset;
                if (IsBetweenTickMarks(axis))
                {
                    offset = ChartLabelLayout.pac(index, (int)position, (int)min, chart.__n9f14025af0065b30e47e23eb());
                }
                else
                {
                    offset = position - min;
                }
                start.X = wallPoints[0].X + (float)(stepX * offset);
                start.Y = wallPoints[0].Y + (float)(stepY * offset);
                middle.X = wallPoints[2].X + (float)(stepX * offset);
                middle.Y = wallPoints[2].Y + (float)(stepY * offset);
                end.X = wallPoints[4].X + (float)(stepX * offset);
                end.Y = wallPoints[4].Y + (float)(stepY * offset);
                // Each gridline is two segments joined at middle, start to middle and then middle
                // to end.
                axis.ahxt().__n5feceb66ffc86f38d952786c(start, middle);
                axis.ahxt().__n5feceb66ffc86f38d952786c(middle, end);
                if (IsBetweenTickMarks(axis))
                {
                    position = ChartLabelLayout.pad(index, axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)position, chart.__n9f14025af0065b30e47e23eb());
                }
                else
                {
                    position += majorUnit;
                }
            }
        }

        // Minor lines follow the same scheme using ahxu() and minorUnit.
        if (axis.ahxu().tcy() && minorUnit > 0d)
        {
            double position;
            if (IsBetweenTickMarks(axis))
            {
                position = ChartLabelLayout.pad(index, axis.__n9400f1b21cb527d7fa3d3eab(), (int)minorUnit, (int)min, chart.__n9f14025af0065b30e47e23eb());
            }
            else
            {
                // The arithmetic path starts one minorUnit above min, so no minor line is drawn at
                // min. The loop has no tolerance, so a last line pushed just past max by rounding
                // is skipped.
                position = min + minorUnit;
            }
            PointF start = PointConverter.axt(wallPoints[0]);
            PointF middle = PointConverter.axt(wallPoints[2]);
            PointF end = PointConverter.axt(wallPoints[4]);
            while (position <= max)
            {
                double offset;
                if (IsBetweenTickMarks(axis))
                {
                    offset = ChartLabelLayout.pac(index, (int)position, (int)min, chart.__n9f14025af0065b30e47e23eb());
                }
                else
                {
                    offset = position - min;
                }
                start.X = wallPoints[0].X + (float)(stepX * offset);
                start.Y = wallPoints[0].Y + (float)(stepY * offset);
                middle.X = wallPoints[2].X + (float)(stepX * offset);
                middle.Y = wallPoints[2].Y + (float)(stepY * offset);
                end.X = wallPoints[4].X + (float)(stepX * offset);
                end.Y = wallPoints[4].Y + (float)(stepY * offset);
                axis.ahxu().__n5feceb66ffc86f38d952786c(start, middle);
                axis.ahxu().__n5feceb66ffc86f38d952786c(middle, end);
                if (IsBetweenTickMarks(axis))
                {
                    position = ChartLabelLayout.pad(index, axis.__n9400f1b21cb527d7fa3d3eab(), (int)minorUnit, (int)position, axis.ahxq().__n9f14025af0065b30e47e23eb());
                }
                else
                {
                    position += minorUnit;
                }
            }
        }
    }

    /// <summary>
    /// Matches only Pie3D and Pie3DExploded; both entry points return without work for these.
    /// </summary>
    private static bool IsPie3D(ChartModel chart)
    {
        ChartType_Chart chartType = chart.__n4a44dc15364204a80fe80e90();
        return chartType == ChartType_Chart.Pie3D || chartType == ChartType_Chart.Pie3DExploded;
    }

    /// <summary>
    /// Matches Area3D, Line3D and the four upright column types, which use the
    /// categories-over-series-and-depth formula for depthRatio in LayoutChartElement.
    /// </summary>
    internal static bool IsColumnShapedChart(ChartModel chart)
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
    /// Returns the axis-aligned box around points, truncating each coordinate and size to int. For
    /// example, (10.7, 5.2) and (30.1, 20.9) give X 10, Y 5, width 19 and height 15.
    /// </summary>
    private static Rectangle GetBoundingRectangle(PointF[] points)
    {
        float minY = int.MaxValue;
        float maxY = 0f;
        float minX = int.MaxValue;
        float maxX = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            PointF point = points[i];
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
        return new Rectangle((int)minX, (int)minY, (int)(maxX - minX), (int)(maxY - minY));
    }
}
