/*
 * Sizes and draws the 3D plot box (floor, two walls, gridlines and edge lines) for every 3D chart
 * type except the two pie types. DrawChartShape fits the box into a rectangle from the chart's
 * depth and gap percentages, elevation and rotation angles, and stores its sizes and origin
 * through setters on the object returned by chart.cxv(). DrawChartSeries reads sizes from that
 * same object, builds eight corner points whose layout depends on which 45-degree sector the
 * rotation falls in, fills faces, then calls DrawGridLines per axis and DrawFloorOutline before
 * stroking the box edges. The only state shared between the two entry points is what lives on the
 * chart model; the struct itself has no fields.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

/// <summary>
/// Holds only static members, so callers never need an instance.
/// </summary>
internal struct ChartDrawer
{
    /// <summary>
    /// Fits the box into bounds in three stages: derive a category slot count, turn it into
    /// depthUnits (how many depth lengths the front extent holds), then compute a front-limited and
    /// a side-limited width/height pair and store the pair with the smaller height. Depth and a
    /// centred origin are stored last, using the width and height just written.
    /// </summary>
    internal static void DrawChartShape(ChartModel2 chart, Rectangle bounds, bool horizontal)
    {
        // Pie 3D charts are sized elsewhere, so nothing on cxv() is written for them.
        if (IsPie3D(chart))
        {
            return;
        }
        // When MathUtil.avmz reports true for bounds, the method returns before any value on cxv()
        // is written.
        if (MathUtil.avmz(bounds))
        {
            return;
        }
        // Each of the three settings is a percentage scaled to a ratio, so 150 becomes 1.5; the
        // ratios feed the depthUnits formulas below, where a zero depthRatio makes the double
        // division give infinity rather than throw.
        double depthRatio = chart.__n535fa30d7e25dd8a49f15367() / 100d;
        double gapDepthRatio = chart.__nc2356069e9d1e79ca9243781() / 100d;
        double gapWidthRatio = chart.__nb7a56873cd771f2c446d369b() / 100d;
        int categoryCount = 0;
        // pointCount comes from cxp().atjn() and seriesCount from the collection size of cxp();
        // both are inputs to the slot count and depthUnits.
        int pointCount = chart.cxp().atjn();
        int seriesCount = chart.cxp().Count;
        // Every type in IsStacked3DType takes the stacked depth formula below, which uses only the
        // category count and depthRatio.
        bool stacked = IsStacked3DType(chart.__n4a44dc15364204a80fe80e90());
        if (stacked)
        {
            seriesCount = 1;
        }

        if (chart.cxj().__n4e07408562bedb8b60ce05c1() == AxisPosition.TimeScale)
        {
            if (IsAreaOrLine3D(chart.__n4a44dc15364204a80fe80e90()))
            {
                if (chart.cxj().__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
                {
                    categoryCount = LabelLayout3.ffw(chart.cxj().__n4523540f1504cd17100c4835(), (int)chart.cxj().__nb17ef6d19c7a5b1ee83b907c(), (int)chart.cxj().__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb()) + 1;
                }
                else
                {
                    categoryCount = LabelLayout3.ffw(chart.cxj().__n4523540f1504cd17100c4835(), (int)chart.cxj().__nb17ef6d19c7a5b1ee83b907c(), (int)chart.cxj().__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb());
                    // Floors the count at 1 so a single-slot axis still yields a positive
                    // depthUnits.
                    if (categoryCount == 0)
                    {
                        categoryCount = 1;
                    }
                }
            }
            else
            {
                categoryCount = LabelLayout3.ffw(chart.cxj().__n4523540f1504cd17100c4835(), (int)chart.cxj().__nb17ef6d19c7a5b1ee83b907c(), (int)chart.cxj().__nf5ca38f748a1d6eaf726b8a4(), chart.__n9f14025af0065b30e47e23eb()) + 1;
            }
        }
        else if (IsAreaOrLine3D(chart.__n4a44dc15364204a80fe80e90()))
        {
            if (chart.cxj().__n5feceb66ffc86f38d952786c() || chart.__n624b60c58c9d8bfb6ff1886c())
            {
                categoryCount = pointCount;
            }
            else
            {
                categoryCount = pointCount - 1;
                // Only an exact 0 is replaced, which keeps a lone data point from producing zero
                // slots.
                if (categoryCount == 0)
                {
                    categoryCount = 1;
                }
            }
        }
        else
        {
            categoryCount = pointCount;
        }

        // depthUnits is front extent divided by depth. With 5 slots, 2 series, depthRatio 1.0 and
        // both gap ratios 1.5: stacked gives 5, column-like gives 5/(2*1.0)=2.5, and the general
        // formula gives 5*(2+1.5)/(1.0+1.5*1.0)=17.5/2.5=7.
        double depthUnits;
        if (stacked)
        {
            depthUnits = categoryCount / depthRatio;
        }
        else if (IsColumnLikeChart(chart))
        {
            depthUnits = categoryCount / (seriesCount * depthRatio);
        }
        else
        {
            depthUnits = categoryCount * (seriesCount + gapWidthRatio) / (depthRatio + gapDepthRatio * depthRatio);
        }

        // Takes the absolute sine of __n5f9c4ab08cac7457e9111a30 in degrees, so 15 and -15 both
        // give about 0.2588 of vertical foreshortening.
        double elevationSin = Math.Abs(Math.Sin(chart.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180d));
        // Folds the rotation into 0..44 by taking it modulo 90 and mirroring values from 45 up, so
        // 70 becomes 20 and 120 becomes 30. The C# remainder keeps the sign of the dividend, so a
        // negative angle stays negative.
        int rotation = chart.__n785f3ec7eb32f30b90cd0fcf() % 90;
        if (rotation >= 45)
        {
            rotation = 90 - rotation;
        }
        double rotationSin = Math.Sin(rotation * Math.PI / 180d);
        // Integer division assigns a 45-degree sector: 0..359 give 0..7 and exactly 360 gives 8,
        // which every switch in this struct groups with sector 0; for example 100 gives 2.
        int quadrant = chart.__n785f3ec7eb32f30b90cd0fcf() / 45;

        // When this flag is true, heights follow the aspect ratio of bounds; otherwise they follow
        // the __n670671cd97404156226e5079 percentage.
        if (chart.__n59e19706d51d39f66711c265())
        {
            float heightScale = 1f;
            // A single-series chart of one of the four plain column 3D types ends up at 67 percent
            // of the fitted height.
            if (chart.cxp().Count == 1
                && (chart.__n4a44dc15364204a80fe80e90() == ChartType_Chart.Column3D
                    || chart.__n4a44dc15364204a80fe80e90() == ChartType_Chart.ConicalColumn3D
                    || chart.__n4a44dc15364204a80fe80e90() == ChartType_Chart.CylindricalColumn3D
                    || chart.__n4a44dc15364204a80fe80e90() == ChartType_Chart.PyramidColumn3D))
            {
                heightScale = 0.67f;
            }
            double widthFromFront = 0d;
            double heightFromFront = 0d;
            double widthFromSide = 0d;
            double heightFromSide = 0d;
            // Sectors 0, 3, 4, 7 and 8 keep the front face across the width with depth running
            // sideways; sectors 1, 2, 5 and 6 apply rotationSin directly and depth only as
            // 1/depthUnits.
            switch (quadrant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (horizontal)
                    {
                        widthFromFront = bounds.Width * bounds.Width / (bounds.Height * rotationSin / depthUnits + bounds.Width);
                        widthFromSide = bounds.Width / (1d + elevationSin / depthUnits);
                    }
                    else
                    {
                        // Front limit: width plus its projected depth must fit bounds.Width. With
                        // width 400, rotation 20 (sine 0.342) and depthUnits 7 this gives
                        // 400/(1+0.0489), about 381.4.
                        widthFromFront = bounds.Width / (1d + rotationSin / depthUnits);
                        widthFromSide = bounds.Height * bounds.Width / (bounds.Width * elevationSin / depthUnits + bounds.Height);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    widthFromFront = bounds.Width / (1d / depthUnits + rotationSin);
                    widthFromSide = bounds.Height * bounds.Width / (bounds.Width * elevationSin + bounds.Height);
                    break;
            }
            // Both candidate heights keep the aspect ratio of bounds, so the comparison below only
            // decides which constraint is tighter.
            heightFromFront = widthFromFront * bounds.Height / bounds.Width;
            heightFromSide = widthFromSide * bounds.Height / bounds.Width;
            // Storing the pair with the smaller height lets the box satisfy both limits; on a tie
            // the side-limited pair is stored.
            if (heightFromFront < heightFromSide)
            {
                chart.cxv().axsr((float)widthFromFront);
                chart.cxv().__nd4735e3a265e16eee03f5971((float)heightFromFront);
            }
            else
            {
                chart.cxv().axsr((float)widthFromSide);
                chart.cxv().__nd4735e3a265e16eee03f5971((float)heightFromSide);
            }
            // Multiplies the value read from axsx() by heightScale and writes it back through
            // __nd4735e3a265e16eee03f5971; heightScale is 1 unless the single-column case above
            // applied.
            chart.cxv().__nd4735e3a265e16eee03f5971(chart.cxv().axsx() * heightScale);
        }
        else
        {
            // Here the 67 percent shrink is applied to the percentage before fitting, so it also
            // affects which candidate pair wins.
            double heightPercent = chart.__n670671cd97404156226e5079() / 100d;
            if (chart.cxp().Count == 1
                && (chart.__n4a44dc15364204a80fe80e90() == ChartType_Chart.Column3D
                    || chart.__n4a44dc15364204a80fe80e90() == ChartType_Chart.ConicalColumn3D
                    || chart.__n4a44dc15364204a80fe80e90() == ChartType_Chart.CylindricalColumn3D
                    || chart.__n4a44dc15364204a80fe80e90() == ChartType_Chart.PyramidColumn3D))
            {
                float shrink = 0.67f;
                heightPercent *= shrink;
            }
            double widthFromFront = 0d;
            double heightFromFront = 0d;
            double widthFromSide = 0d;
            double heightFromSide = 0d;
            switch (quadrant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (horizontal)
                    {
                        widthFromFront = bounds.Width / (1d + rotationSin / depthUnits / heightPercent);
                        widthFromSide = bounds.Height * heightPercent / (1d + elevationSin / depthUnits);
                    }
                    else
                    {
                        widthFromFront = bounds.Width / (1d + rotationSin / depthUnits);
                        widthFromSide = bounds.Height / (heightPercent + elevationSin / depthUnits);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    widthFromFront = bounds.Width / (1d / depthUnits + rotationSin);
                    widthFromSide = bounds.Height / (elevationSin + heightPercent);
                    break;
            }
            // Horizontal charts divide width by heightPercent and vertical charts multiply: a
            // width of 380 with heightPercent 0.5 gives 760 horizontally and 190 vertically.
            if (horizontal)
            {
                heightFromFront = widthFromFront / heightPercent;
                heightFromSide = widthFromSide / heightPercent;
            }
            else
            {
                heightFromFront = widthFromFront * heightPercent;
                heightFromSide = widthFromSide * heightPercent;
            }
            if (heightFromFront < heightFromSide)
            {
                chart.cxv().axsr((float)widthFromFront);
                chart.cxv().__nd4735e3a265e16eee03f5971((float)heightFromFront);
            }
            else
            {
                chart.cxv().axsr((float)widthFromSide);
                chart.cxv().__nd4735e3a265e16eee03f5971((float)heightFromSide);
            }
        }

        // Depth is the stored extent divided by depthUnits, read from axsx() for horizontal charts
        // and axsv() otherwise; an extent of 380 with depthUnits 7 gives about 54.3.
        AxisScale2 scale = chart.cxv();
        float depthSize;
        if (horizontal)
        {
            depthSize = (float)(chart.cxv().axsx() / depthUnits);
        }
        else
        {
            depthSize = (float)(chart.cxv().axsv() / depthUnits);
        }
        scale.axsw(depthSize);
        // Centres the box horizontally in bounds: X 10, width 400 and a stored 380 give
        // 10+(400-380)/2=20.
        chart.cxv().axss(bounds.X + (bounds.Width - chart.cxv().axsv()) / 2f);
        // Measures from the bottom edge of bounds and leaves half the vertical slack below: Y 0,
        // height 300 and a stored 200 give 300-50=250.
        chart.cxv().axsu(bounds.Y + bounds.Height - (bounds.Height - chart.cxv().axsx()) / 2f);
    }

    /// <summary>
    /// Lists the sixteen stacked and 100-percent-stacked bar, column, cone, cylinder and pyramid
    /// types; every other type returns false.
    /// </summary>
    private static bool IsStacked3DType(ChartType_Chart chartType)
    {
        switch (chartType)
        {
            case ChartType_Chart.Bar3DStacked:
            case ChartType_Chart.Bar3D100PercentStacked:
            case ChartType_Chart.PyramidStacked:
            case ChartType_Chart.Pyramid100PercentStacked:
            case ChartType_Chart.PyramidBarStacked:
            case ChartType_Chart.PyramidBar100PercentStacked:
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
                return true;
        }
        return false;
    }

    /// <summary>
    /// The three area 3D types and Line3D get the category slot rules that depend on the two flags.
    /// </summary>
    private static bool IsAreaOrLine3D(ChartType_Chart chartType)
    {
        switch (chartType)
        {
            case ChartType_Chart.Area3D:
            case ChartType_Chart.Area3DStacked:
            case ChartType_Chart.Area3D100PercentStacked:
            case ChartType_Chart.Line3D:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Draws the box in painter's order so later strokes sit on top of fills: floor and wall fills
    /// first, then gridlines, then the floor outline and edge lines, then an optional crossing
    /// line. Nothing is drawn for pie 3D or when cxq().artp() is true.
    /// </summary>
    internal static void DrawChartSeries(RenderContext2 graphics, ChartModel2 chart, bool horizontal)
    {
        if (IsPie3D(chart))
        {
            return;
        }
        if (chart.cxq().artp())
        {
            return;
        }
        // The box is laid out around this point, taken from axsu() and axst() on cxv().
        float centerX = chart.cxv().axsu();
        float centerY = chart.cxv().axst();
        PointF center = new PointF(centerX, centerY);
        int rotation = chart.__n785f3ec7eb32f30b90cd0fcf() % 90;
        if (rotation >= 45)
        {
            rotation = 90 - rotation;
        }
        int quadrant = chart.__n785f3ec7eb32f30b90cd0fcf() / 45;
        float faceWidth;
        float depthLength;
        // Side-on sectors swap the roles of the two stored extents, so the sideways face is drawn
        // with the depth extent and vice versa.
        switch (quadrant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                faceWidth = chart.cxv().axsv();
                depthLength = chart.cxv().axsw();
                break;
            default:
                faceWidth = chart.cxv().axsw();
                depthLength = chart.cxv().axsv();
                break;
        }
        // Projects depth into screen offsets. With depthLength 54, folded rotation 20 and
        // elevation 15: depthX is about 18.5 and depthY about 14.0. Elevation is not made absolute
        // here, so a negative angle makes depthY negative.
        float depthX = depthLength * (float)Math.Sin(rotation * Math.PI / 180d);
        float depthY = depthLength * (float)Math.Sin(chart.__n5f9c4ab08cac7457e9111a30() * Math.PI / 180d);
        // Corners 0..3 form the floor quad and 4..7 the same points raised by the box height. Each
        // sector case centres the footprint, faceWidth+depthX wide and depthY tall, on center.
        // Sector 0 with center (200,150), faceWidth 380 and the offsets above gives X 0.75,
        // 380.75, 399.25, 19.25 and Y 157, 157, 143, 143.
        PointF[] corners = new PointF[8];
        switch (quadrant)
        {
            case 0:
            case 8:
                corners[0].X = center.X - (faceWidth + depthX) / 2f;
                corners[1].X = corners[0].X + faceWidth;
                corners[2].X = corners[1].X + depthX;
                corners[3].X = corners[0].X + depthX;
                corners[0].Y = center.Y + depthY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - depthY;
                corners[3].Y = corners[2].Y;
                break;
            case 1:
                corners[0].X = center.X - (faceWidth + depthX) / 2f;
                corners[1].X = corners[0].X + depthX;
                corners[2].X = corners[1].X + faceWidth;
                corners[3].X = corners[0].X + faceWidth;
                corners[0].Y = center.Y - depthY / 2f;
                corners[1].Y = corners[0].Y + depthY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 2:
                // In sectors 2, 3, 6 and 7 corner 1 is placed first and corner 0 derived from it,
                // so which floor corner is leftmost or rightmost differs from sectors 0, 1, 4 and
                // 5.
                corners[1].X = center.X - (faceWidth + depthX) / 2f;
                corners[0].X = corners[1].X + depthX;
                corners[2].X = corners[1].X + faceWidth;
                corners[3].X = corners[0].X + faceWidth;
                corners[0].Y = center.Y - depthY / 2f;
                corners[1].Y = corners[0].Y + depthY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 3:
                corners[1].X = center.X - (faceWidth + depthX) / 2f;
                corners[0].X = corners[1].X + faceWidth;
                corners[2].X = corners[1].X + depthX;
                corners[3].X = corners[2].X + faceWidth;
                corners[0].Y = center.Y - depthY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + depthY;
                corners[3].Y = corners[2].Y;
                break;
            case 4:
                // Sectors 4 to 7 start from the right half-width and step leftwards, mirroring
                // sectors 0 to 3.
                corners[0].X = center.X + (faceWidth + depthX) / 2f;
                corners[1].X = corners[0].X - faceWidth;
                corners[2].X = corners[1].X - depthX;
                corners[3].X = corners[2].X + faceWidth;
                corners[0].Y = center.Y - depthY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + depthY;
                corners[3].Y = corners[2].Y;
                break;
            case 5:
                corners[0].X = center.X + (faceWidth + depthX) / 2f;
                corners[1].X = corners[0].X - depthX;
                corners[2].X = corners[1].X - faceWidth;
                corners[3].X = corners[0].X - faceWidth;
                corners[0].Y = center.Y + depthY / 2f;
                corners[1].Y = corners[0].Y - depthY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 6:
                corners[1].X = center.X + (faceWidth + depthX) / 2f;
                corners[0].X = corners[1].X - depthX;
                corners[2].X = corners[1].X - faceWidth;
                corners[3].X = corners[0].X - faceWidth;
                corners[0].Y = center.Y + depthY / 2f;
                corners[1].Y = corners[0].Y - depthY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 7:
                corners[1].X = center.X + (faceWidth + depthX) / 2f;
                corners[0].X = corners[1].X - faceWidth;
                corners[2].X = corners[1].X - depthX;
                corners[3].X = corners[2].X - faceWidth;
                corners[0].Y = center.Y + depthY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - depthY;
                corners[3].Y = corners[2].Y;
                break;
        }
        // Screen Y grows downward, so the top corners subtract the height read from axsx() while
        // keeping each X.
        corners[4].X = corners[0].X;
        corners[5].X = corners[1].X;
        corners[6].X = corners[2].X;
        corners[7].X = corners[3].X;
        corners[4].Y = corners[0].Y - (float)chart.cxv().axsx();
        corners[5].Y = corners[1].Y - (float)chart.cxv().axsx();
        corners[6].Y = corners[2].Y - (float)chart.cxv().axsx();
        corners[7].Y = corners[3].Y - (float)chart.cxv().axsx();

        // Each gridEdges array holds three parallel edges as pairs (0,1), (2,3), (4,5).
        // DrawGridLines steps along edge 0 to 1 and joins matching points on edges 0, 2 and 4.
        // When an axis's __n2c624232cdd221771294dfbb() is true each pair is listed in reverse, so
        // values run the other way.
        PointF[] gridEdges;
        if (horizontal)
        {
            // The brush from cxn().vea() is sized to the bounding rectangle of the quad it fills,
            // here the upright face 0,3,7,4.
            Brush brush = BrushFactory.ahym(chart.cxn().vea(), GetBounds(new PointF[] { corners[0], corners[3], corners[7], corners[4] }));
            // At elevation 0 this face is still filled in the horizontal layout, while the
            // vertical layout below requires a positive elevation.
            if (chart.__n5f9c4ab08cac7457e9111a30() >= 0)
            {
                graphics.__n6b86b273ff34fce19d6b804e(brush, new PointF[] { corners[0], corners[3], corners[7], corners[4] });
            }
            brush = BrushFactory.ahym(chart.cxv().axsq(), GetBounds(new PointF[] { corners[0], corners[1], corners[2], corners[3] }));
            graphics.__n6b86b273ff34fce19d6b804e(brush, new PointF[] { corners[0], corners[1], corners[2], corners[3] });
            brush = BrushFactory.ahym(chart.cxv().axsq(), GetBounds(new PointF[] { corners[2], corners[3], corners[7], corners[6] }));
            graphics.__n6b86b273ff34fce19d6b804e(brush, new PointF[] { corners[2], corners[3], corners[7], corners[6] });

            // Only two axes get gridlines in the horizontal layout: cxr() across the floor quad
            // and cxj() across the raised faces.
            if (chart.cxr().__n2c624232cdd221771294dfbb())
            {
                gridEdges = new PointF[] { corners[1], corners[0], corners[2], corners[3], corners[6], corners[7] };
            }
            else
            {
                gridEdges = new PointF[] { corners[0], corners[1], corners[3], corners[2], corners[7], corners[6] };
            }
            DrawGridLines(graphics, chart.cxr(), gridEdges);
            if (chart.cxj().__n2c624232cdd221771294dfbb())
            {
                gridEdges = new PointF[] { corners[4], corners[0], corners[7], corners[3], corners[6], corners[2] };
            }
            else
            {
                gridEdges = new PointF[] { corners[0], corners[4], corners[3], corners[7], corners[2], corners[6] };
            }
            DrawGridLines(graphics, chart.cxj(), gridEdges);
            DrawFloorOutline(graphics, chart, corners, horizontal);
            // The edge pen comes from cxv().axsp(); the seven segments outline the floor quad and
            // the face 2,3,7,6.
            Pen edgePen = LineDrawer.amim(chart.cxv().axsp());
            graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[1]);
            graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[1], corners[2]);
            graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[2], corners[3]);
            graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[3]);
            graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[2], corners[6]);
            graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[6], corners[7]);
            graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[7], corners[3]);
        }
        else
        {
            // At elevation 0 depthY is 0 and quad 0..3 collapses to a strip, so the fill below is
            // skipped unless elevation is positive.
            Brush floorBrush = BrushFactory.ahym(chart.cxn().vea(), GetBounds(new PointF[] { corners[0], corners[1], corners[2], corners[3] }));
            if (chart.__n5f9c4ab08cac7457e9111a30() > 0)
            {
                graphics.__n6b86b273ff34fce19d6b804e(floorBrush, new PointF[] { corners[0], corners[1], corners[2], corners[3] });
            }
            Pen edgePen = LineDrawer.amim(chart.cxv().axsp());
            Brush wallBrush;
            // Each sector group fills two walls that share one upright edge: 3-7 for sectors 0, 1
            // and 8; 0-4 for 2 and 3; 1-5 for 4 and 5; 2-6 for 6 and 7. Gridlines for cxr(), cxj()
            // and cxt() are then laid over those walls and the floor.
            switch (quadrant)
            {
                case 0:
                case 1:
                case 8:
                {
                    GraphicsPath sideWall = new GraphicsPath();
                    sideWall.AddPolygon(new PointF[] { corners[0], corners[3], corners[7], corners[4] });
                    // In this group the brush area comes from PathConverter.amfg on a path of the
                    // same polygon rather than from GetBounds.
                    wallBrush = BrushFactory.ahym(chart.cxv().axsq(), PathConverter.amfg(sideWall));
                    graphics.__n6b86b273ff34fce19d6b804e(wallBrush, new PointF[] { corners[0], corners[3], corners[7], corners[4] });
                    GraphicsPath backWall = new GraphicsPath();
                    backWall.AddPolygon(new PointF[] { corners[2], corners[3], corners[7], corners[6] });
                    wallBrush = BrushFactory.ahym(chart.cxv().axsq(), PathConverter.amfg(backWall));
                    graphics.__n6b86b273ff34fce19d6b804e(wallBrush, new PointF[] { corners[2], corners[3], corners[7], corners[6] });

                    if (chart.cxr().__n2c624232cdd221771294dfbb())
                    {
                        gridEdges = new PointF[] { corners[4], corners[0], corners[7], corners[3], corners[6], corners[2] };
                    }
                    else
                    {
                        gridEdges = new PointF[] { corners[0], corners[4], corners[3], corners[7], corners[2], corners[6] };
                    }
                    DrawGridLines(graphics, chart.cxr(), gridEdges);
                    if (chart.cxj().__n2c624232cdd221771294dfbb())
                    {
                        gridEdges = new PointF[] { corners[1], corners[0], corners[2], corners[3], corners[6], corners[7] };
                    }
                    else
                    {
                        gridEdges = new PointF[] { corners[0], corners[1], corners[3], corners[2], corners[7], corners[6] };
                    }
                    DrawGridLines(graphics, chart.cxj(), gridEdges);
                    // Vertical layouts also draw the third axis, cxt(), which the horizontal
                    // layout does not.
                    if (chart.cxt().__n2c624232cdd221771294dfbb())
                    {
                        gridEdges = new PointF[] { corners[2], corners[1], corners[3], corners[0], corners[7], corners[4] };
                    }
                    else
                    {
                        gridEdges = new PointF[] { corners[1], corners[2], corners[0], corners[3], corners[4], corners[7] };
                    }
                    DrawGridLines(graphics, chart.cxt(), gridEdges);
                    DrawFloorOutline(graphics, chart, corners, horizontal);
                    // Edges are stroked last so the fills and gridlines drawn earlier cannot cover
                    // them.
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[4]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[3], corners[7]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[2], corners[6]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[3]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[3], corners[2]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[7], corners[4]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[7], corners[6]);
                    break;
                }
                case 2:
                case 3:
                    wallBrush = BrushFactory.ahym(chart.cxv().axsq(), GetBounds(new PointF[] { corners[0], corners[3], corners[7], corners[4] }));
                    graphics.__n6b86b273ff34fce19d6b804e(wallBrush, new PointF[] { corners[0], corners[3], corners[7], corners[4] });
                    wallBrush = BrushFactory.ahym(chart.cxv().axsq(), GetBounds(new PointF[] { corners[0], corners[1], corners[5], corners[4] }));
                    graphics.__n6b86b273ff34fce19d6b804e(wallBrush, new PointF[] { corners[0], corners[1], corners[5], corners[4] });

                    if (chart.cxr().__n2c624232cdd221771294dfbb())
                    {
                        gridEdges = new PointF[] { corners[5], corners[1], corners[4], corners[0], corners[7], corners[3] };
                    }
                    else
                    {
                        gridEdges = new PointF[] { corners[1], corners[5], corners[0], corners[4], corners[3], corners[7] };
                    }
                    DrawGridLines(graphics, chart.cxr(), gridEdges);
                    if (chart.cxj().__n2c624232cdd221771294dfbb())
                    {
                        gridEdges = new PointF[] { corners[2], corners[3], corners[1], corners[0], corners[5], corners[4] };
                    }
                    else
                    {
                        gridEdges = new PointF[] { corners[3], corners[2], corners[0], corners[1], corners[4], corners[5] };
                    }
                    DrawGridLines(graphics, chart.cxj(), gridEdges);
                    if (chart.cxt().__n2c624232cdd221771294dfbb())
                    {
                        gridEdges = new PointF[] { corners[2], corners[1], corners[3], corners[0], corners[7], corners[4] };
                    }
                    else
                    {
                        gridEdges = new PointF[] { corners[1], corners[2], corners[0], corners[3], corners[4], corners[7] };
                    }
                    DrawGridLines(graphics, chart.cxt(), gridEdges);
                    DrawFloorOutline(graphics, chart, corners, horizontal);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[4]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[3], corners[7]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[1], corners[5]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[3]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[1]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[7], corners[4]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[4], corners[5]);
                    break;
                case 4:
                case 5:
                    wallBrush = BrushFactory.ahym(chart.cxv().axsq(), GetBounds(new PointF[] { corners[0], corners[1], corners[5], corners[4] }));
                    graphics.__n6b86b273ff34fce19d6b804e(wallBrush, new PointF[] { corners[0], corners[1], corners[5], corners[4] });
                    wallBrush = BrushFactory.ahym(chart.cxv().axsq(), GetBounds(new PointF[] { corners[1], corners[2], corners[6], corners[5] }));
                    graphics.__n6b86b273ff34fce19d6b804e(wallBrush, new PointF[] { corners[1], corners[2], corners[6], corners[5] });

                    if (chart.cxr().__n2c624232cdd221771294dfbb())
                    {
                        gridEdges = new PointF[] { corners[4], corners[0], corners[5], corners[1], corners[6], corners[2] };
                    }
                    else
                    {
                        gridEdges = new PointF[] { corners[0], corners[4], corners[1], corners[5], corners[2], corners[6] };
                    }
                    DrawGridLines(graphics, chart.cxr(), gridEdges);
                    if (chart.cxj().__n2c624232cdd221771294dfbb())
                    {
                        gridEdges = new PointF[] { corners[2], corners[3], corners[1], corners[0], corners[5], corners[4] };
                    }
                    else
                    {
                        gridEdges = new PointF[] { corners[3], corners[2], corners[0], corners[1], corners[4], corners[5] };
                    }
                    DrawGridLines(graphics, chart.cxj(), gridEdges);
                    if (chart.cxt().__n2c624232cdd221771294dfbb())
                    {
                        gridEdges = new PointF[] { corners[0], corners[3], corners[1], corners[2], corners[5], corners[6] };
                    }
                    else
                    {
                        gridEdges = new PointF[] { corners[3], corners[0], corners[2], corners[1], corners[6], corners[5] };
                    }
                    DrawGridLines(graphics, chart.cxt(), gridEdges);
                    DrawFloorOutline(graphics, chart, corners, horizontal);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[4]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[1], corners[5]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[2], corners[6]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[0], corners[1]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[1], corners[2]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[4], corners[5]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[5], corners[6]);
                    break;
                case 6:
                case 7:
                    wallBrush = BrushFactory.ahym(chart.cxv().axsq(), GetBounds(new PointF[] { corners[1], corners[2], corners[6], corners[5] }));
                    graphics.__n6b86b273ff34fce19d6b804e(wallBrush, new PointF[] { corners[1], corners[2], corners[6], corners[5] });
                    wallBrush = BrushFactory.ahym(chart.cxv().axsq(), GetBounds(new PointF[] { corners[2], corners[3], corners[7], corners[6] }));
                    graphics.__n6b86b273ff34fce19d6b804e(wallBrush, new PointF[] { corners[2], corners[3], corners[7], corners[6] });

                    if (chart.cxr().__n2c624232cdd221771294dfbb())
                    {
                        gridEdges = new PointF[] { corners[7], corners[3], corners[6], corners[2], corners[5], corners[1] };
                    }
                    else
                    {
                        gridEdges = new PointF[] { corners[3], corners[7], corners[2], corners[6], corners[1], corners[5] };
                    }
                    DrawGridLines(graphics, chart.cxr(), gridEdges);
                    if (chart.cxj().__n2c624232cdd221771294dfbb())
                    {
                        gridEdges = new PointF[] { corners[1], corners[0], corners[2], corners[3], corners[6], corners[7] };
                    }
                    else
                    {
                        gridEdges = new PointF[] { corners[0], corners[1], corners[3], corners[2], corners[7], corners[6] };
                    }
                    DrawGridLines(graphics, chart.cxj(), gridEdges);
                    if (chart.cxt().__n2c624232cdd221771294dfbb())
                    {
                        gridEdges = new PointF[] { corners[0], corners[3], corners[1], corners[2], corners[5], corners[6] };
                    }
                    else
                    {
                        gridEdges = new PointF[] { corners[3], corners[0], corners[2], corners[1], corners[6], corners[5] };
                    }
                    DrawGridLines(graphics, chart.cxt(), gridEdges);
                    DrawFloorOutline(graphics, chart, corners, horizontal);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[3], corners[7]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[1], corners[5]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[2], corners[6]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[2], corners[3]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[1], corners[2]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[6], corners[7]);
                    graphics.__n5feceb66ffc86f38d952786c(edgePen, corners[5], corners[6]);
                    break;
            }
        }

        // A zero offset ends drawing with no crossing line; GetCrossOffset returns 0 when the axis
        // has max equal to min, or when the scaled crossing truncates to 0.
        int crossOffset = GetCrossOffset(chart.cxr(), horizontal);
        if (crossOffset == 0)
        {
            return;
        }
        PointF[] plotCorners = GeometryHelper2.ffp(chart);
        if (horizontal)
        {
            // Horizontal charts get an upright line shifted right from plotCorners[2] by the
            // offset and spanning the height read from axsx(), styled by cxj().pdc().
            LineDrawer.amil(graphics, plotCorners[2].X + crossOffset, plotCorners[2].Y, plotCorners[2].X + crossOffset, plotCorners[2].Y - chart.cxv().axsx(), chart.cxj().pdc());
            return;
        }
        // Vertical charts get a line between plotCorners[2] and plotCorners[3], raised by the
        // offset.
        LineDrawer.amil(graphics, plotCorners[2].X, plotCorners[2].Y - crossOffset, plotCorners[3].X, plotCorners[3].Y - crossOffset, chart.cxj().pdc());
    }

    /// <summary>
    /// Strokes the floor outline with the pen from cxn().vdz(), and only when elevation is
    /// positive. Vertical layouts outline quad 0..3; horizontal layouts outline face 0,3,7,4, the
    /// same quad the horizontal branch fills with the floor brush.
    /// </summary>
    private static void DrawFloorOutline(RenderContext2 graphics, ChartModel2 chart, PointF[] corners, bool horizontal)
    {
        Pen pen = LineDrawer.amim(chart.cxn().vdz());
        if (chart.__n5f9c4ab08cac7457e9111a30() > 0)
        {
            if (!horizontal)
            {
                graphics.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[1]);
                graphics.__n5feceb66ffc86f38d952786c(pen, corners[1], corners[2]);
                graphics.__n5feceb66ffc86f38d952786c(pen, corners[2], corners[3]);
                graphics.__n5feceb66ffc86f38d952786c(pen, corners[3], corners[0]);
                return;
            }
            graphics.__n5feceb66ffc86f38d952786c(pen, corners[0], corners[3]);
            graphics.__n5feceb66ffc86f38d952786c(pen, corners[3], corners[7]);
            graphics.__n5feceb66ffc86f38d952786c(pen, corners[7], corners[4]);
            graphics.__n5feceb66ffc86f38d952786c(pen, corners[4], corners[0]);
        }
    }

    /// <summary>
    /// Draws major then minor gridlines for one axis across three parallel edges. Max, min and both
    /// units pass through MathUtil.avmy when __ne7f6c011776e8db7cd330b54() is true, so all four
    /// stay in one space. A value's offset from min, times the per-unit step, gives a point on each
    /// edge, and two segments join the three points.
    /// </summary>
    private static void DrawGridLines(RenderContext2 graphics, ValueAxis axis, PointF[] edges)
    {
        ChartModel2 chart = axis.pda();
        SeriesRange range = axis.__n4523540f1504cd17100c4835();
        double max;
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            max = MathUtil.avmy(axis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            max = axis.__nb17ef6d19c7a5b1ee83b907c();
        }
        double min;
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            min = MathUtil.avmy(axis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            min = axis.__nf5ca38f748a1d6eaf726b8a4();
        }
        double majorUnit;
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            majorUnit = MathUtil.avmy(axis.__n8527a891e224136950ff32ca());
        }
        else
        {
            majorUnit = axis.__n8527a891e224136950ff32ca();
        }
        double minorUnit;
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            minorUnit = MathUtil.avmy(axis.__n4ec9599fc203d176a301536c());
        }
        else
        {
            minorUnit = axis.__n4ec9599fc203d176a301536c();
        }
        // Time-scale stepping applies only when pdb() casts to 0 and the axis position is
        // TimeScale; otherwise steps are plain value differences.
        bool timeScale = (int)axis.pdb() == 0 && axis.__n4e07408562bedb8b60ce05c1() == AxisPosition.TimeScale;
        double steps;
        if (timeScale)
        {
            steps = LabelLayout3.ffw(range, (int)max, (int)min, chart.__n9f14025af0065b30e47e23eb()) + 1;
        }
        else
        {
            steps = max - min;
        }
        // Per-unit screen step along edge 0 to 1. If max equals min on a value axis these are
        // infinite or NaN, but the loops then start above max and draw nothing.
        double stepX = (edges[1].X - edges[0].X) / steps;
        double stepY = (edges[1].Y - edges[0].Y) / steps;

        // The positive-unit guard keeps the loop from never advancing. The first line is at min
        // plus one unit, so no line is drawn at min: with min 0, max 100 and major 20, lines fall
        // at 20, 40, 60, 80 and 100, the last on edge end edges[1].
        if (axis.pdd().avpl() && majorUnit > 0d)
        {
            double value;
            if (timeScale)
            {
                value = LabelLayout3.ffx(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)min, chart.__n9f14025af0065b30e47e23eb());
            }
            else
            {
                value = min + majorUnit;
            }
            // These copies only seed the three points; every iteration overwrites their
            // coordinates before drawing.
            PointF start = ChartPointConverter.axt(edges[0]);
            PointF middle = ChartPointConverter.axt(edges[2]);
            PointF end = ChartPointConverter.axt(edges[4]);
            while (value <= max)
            {
                double offset;
                if (timeScale)
                {
                    offset = LabelLayout3.ffw(range, (int)value, (int)min, chart.__n9f14025af0065b30e47e23eb());
                }
                else
                {
                    offset = value - min;
                }
                start.X = edges[0].X + (float)(stepX * offset);
                start.Y = edges[0].Y + (float)(stepY * offset);
                middle.X = edges[2].X + (float)(stepX * offset);
                middle.Y = edges[2].Y + (float)(stepY * offset);
                end.X = edges[4].X + (float)(stepX * offset);
                end.Y = edges[4].Y + (float)(stepY * offset);
                LineDrawer.amim(graphics, start, middle, axis.pdd());
                LineDrawer.amim(graphics, middle, end, axis.pdd());
                if (timeScale)
                {
                    // On a time scale the next value comes from LabelLayout3.ffx starting at the
                    // current value instead of adding the unit.
                    value = LabelLayout3.ffx(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)value, chart.__n9f14025af0065b30e47e23eb());
                }
                else
                {
                    value += majorUnit;
                }
            }
        }

        // Minor lines use the pde() style and step by the minor unit without skipping major
        // positions, so minor 5 under major 20 also draws at 20.
        if (axis.pde().avpl() && minorUnit > 0d)
        {
            double value;
            if (timeScale)
            {
                value = LabelLayout3.ffx(axis.__n4523540f1504cd17100c4835(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)min, chart.__n9f14025af0065b30e47e23eb());
            }
            else
            {
                value = min + minorUnit;
            }
            PointF start = ChartPointConverter.axt(edges[0]);
            PointF middle = ChartPointConverter.axt(edges[2]);
            PointF end = ChartPointConverter.axt(edges[4]);
            while (value <= max)
            {
                double offset;
                if (timeScale)
                {
                    offset = LabelLayout3.ffw(range, (int)value, (int)min, chart.__n9f14025af0065b30e47e23eb());
                }
                else
                {
                    offset = value - min;
                }
                start.X = edges[0].X + (float)(stepX * offset);
                start.Y = edges[0].Y + (float)(stepY * offset);
                middle.X = edges[2].X + (float)(stepX * offset);
                middle.Y = edges[2].Y + (float)(stepY * offset);
                end.X = edges[4].X + (float)(stepX * offset);
                end.Y = edges[4].Y + (float)(stepY * offset);
                LineDrawer.amim(graphics, start, middle, axis.pde());
                LineDrawer.amim(graphics, middle, end, axis.pde());
                if (timeScale)
                {
                    value = LabelLayout3.ffx(axis.__n4523540f1504cd17100c4835(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)value, axis.pda().__n9f14025af0065b30e47e23eb());
                }
                else
                {
                    value += minorUnit;
                }
            }
        }
    }

    /// <summary>
    /// Converts the axis crossing value into a pixel offset along the box. The crossing is measured
    /// from max when __n2c624232cdd221771294dfbb() is true and from min otherwise, then scaled by
    /// the extent. With min 0, max 100, crossing 25 and extent 200 the result is 50, or 150
    /// measured from max.
    /// </summary>
    private static int GetCrossOffset(ValueAxis axis, bool horizontal)
    {
        ChartModel2 chart = axis.pda();
        double cross;
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            cross = MathUtil.avmy(axis.__n4b227777d4dd1fc61c6f884f());
        }
        else
        {
            cross = axis.__n4b227777d4dd1fc61c6f884f();
        }
        double max;
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            max = MathUtil.avmy(axis.__nb17ef6d19c7a5b1ee83b907c());
        }
        else
        {
            max = axis.__nb17ef6d19c7a5b1ee83b907c();
        }
        double min;
        if (axis.__ne7f6c011776e8db7cd330b54())
        {
            min = MathUtil.avmy(axis.__nf5ca38f748a1d6eaf726b8a4());
        }
        else
        {
            min = axis.__nf5ca38f748a1d6eaf726b8a4();
        }
        if (axis.__n2c624232cdd221771294dfbb())
        {
            cross = max - cross;
        }
        else
        {
            cross -= min;
        }
        // The extent is read from axsx() by default and from axsv() for horizontal charts.
        float size = chart.cxv().axsx();
        if (horizontal)
        {
            size = chart.cxv().axsv();
        }
        // Equal max and min return 0 instead of dividing by zero; the int cast truncates toward
        // zero, so 49.9 becomes 49.
        return max == min ? 0 : (int)(cross / (max - min) * size);
    }

    /// <summary>
    /// Both public drawing methods return at once for these two types.
    /// </summary>
    private static bool IsPie3D(ChartModel2 chart)
    {
        ChartType_Chart chartType = chart.__n4a44dc15364204a80fe80e90();
        return chartType == ChartType_Chart.Pie3D || chartType == ChartType_Chart.Pie3DExploded;
    }

    /// <summary>
    /// Covers Area3D and Line3D as well as the four column types; DrawChartShape uses it to pick
    /// the per-series depth formula.
    /// </summary>
    internal static bool IsColumnLikeChart(ChartModel2 chart)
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
        }
        return false;
    }

    /// <summary>
    /// Scans the points for their extremes and returns an int-truncated rectangle used as brush
    /// bounds. Minimums start near int.MaxValue as a float and maximums at 0. Points (10.7,5.2) and
    /// (30.9,40.1) give the rectangle (10, 5, 20, 34).
    /// </summary>
    private static RectangleF GetBounds(PointF[] points)
    {
        float minY = 2.1474836E+09f;
        float maxY = 0f;
        float minX = 2.1474836E+09f;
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
        return new RectangleF((int)minX, (int)minY, (int)(maxX - minX), (int)(maxY - minY));
    }
}
