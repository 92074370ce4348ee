/*
 * Sizes and draws the box-shaped 3D plot area of a chart. DrawShape works out a width, height and
 * depth from the bounds, the category and series counts, the width, gap and overlap settings and
 * two view angles. It stores them on the object returned by chart.ahcy() and centres the shape in
 * the bounds. FillPolygons reads its sizes from that same object and builds the eight corners of
 * the box around a centre point. It fills the base and two faces, draws gridlines for each axis
 * along them, outlines the edges and may add a cross line. Both methods return early for kinds 45
 * and 48; the private helpers only index corner arrays, fill polygons or step through axis values.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Holds only static members, so no instance is needed; all state lives on the ChartModel4 passed
/// in and on the object its ahcy() returns.
/// </summary>
internal struct ShapeRenderer2
{
    /// <summary>
    /// Returns true for the sixteen kind values listed. DrawShape then sets seriesCount to 1 and
    /// divides categoryCount only by widthRatio, so all series share one depth slot per category.
    /// </summary>
    private static bool IsStackedKind(TokenKind kind)
    {
        switch (kind)
        {
            case (TokenKind)10: 
            case (TokenKind)11: 
            case (TokenKind)19: 
            case (TokenKind)20: 
            case (TokenKind)22: 
            case (TokenKind)23: 
            case (TokenKind)25: 
            case (TokenKind)26: 
            case (TokenKind)29: 
            case (TokenKind)30: 
            case (TokenKind)32: 
            case (TokenKind)33: 
            case (TokenKind)51: 
            case (TokenKind)52: 
            case (TokenKind)54: 
            case (TokenKind)55: 
            {
                return true;
            }
        
        }
        return false;
    }

    /// <summary>
    /// Returns true for kinds 3, 4, 5 and 43. For these DrawShape counts one fewer category than
    /// there are points or date units, unless axis flag __n5feceb66ffc86f38d952786c or chart flag
    /// __ne29c9c180c6279b0b02abd6a is set.
    /// </summary>
    private static bool UsesPointCount(TokenKind kind)
    {
        switch (kind)
        {
            case (TokenKind)3: 
            case (TokenKind)4: 
            case (TokenKind)5: 
            case (TokenKind)43: 
            {
                return true;
            }
        
        }
        return false;
    }

    /// <summary>
    /// Computes the plot size for the given bounds and stores it on chart.ahcy(). It stores a width
    /// and height that keep the shape inside the bounds after the depth projection, a depth derived
    /// from depthRatio, and an origin that centres the shape. horizontal swaps which dimension the
    /// depth and size factors apply to.
    /// </summary>
    internal static void DrawShape(ChartModel4 chart, Rectangle bounds, bool horizontal)
    {
        if (IsSkippedKind(chart))
        {
            return;
        }
        // Stops without storing any size when MathHelper.ayjr reports true for the bounds.
        if (MathHelper.ayjr(bounds))
        {
            return;
        }
        // The three settings are percentages; dividing by 100 turns 150 into 1.5, which is how
        // they enter the depthRatio formulas below.
        double widthRatio = chart.__nb7a56873cd771f2c446d369b() / 100d;
        double gapRatio = chart.__n5f9c4ab08cac7457e9111a30() / 100d;
        double overlapRatio = chart.__n670671cd97404156226e5079() / 100d;
        int categoryCount = 0;
        int pointCount = chart.ahcs().aryq();
        int seriesCount = chart.ahcs().Count;
        bool stacked = IsStackedKind(chart.__n6b51d431df5d7f141cbececc());
        if (stacked)
        {
            seriesCount = 1;
        }
        // When the category axis has label position 2, categories are counted as date units
        // between its two limits via GetDateDifference instead of from the point count.
        if (chart.__n4a44dc15364204a80fe80e90().__n4e07408562bedb8b60ce05c1() == (LabelPosition2)2)
        {
            if (!UsesPointCount(chart.__n6b51d431df5d7f141cbececc()) || chart.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
            {
                // Adds one so both end units count, e.g. a difference of 4 gives 5 categories.
                categoryCount = ChartRenderer4.GetDateDifference(chart.__n4a44dc15364204a80fe80e90().__nd4735e3a265e16eee03f5971(), (int)chart.__n4a44dc15364204a80fe80e90().__nb17ef6d19c7a5b1ee83b907c(), (int)chart.__n4a44dc15364204a80fe80e90().__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae()) + 1;
            }
            else
            {
                // Point-count kinds use the raw difference, raised from 0 to 1 so depthRatio never
                // starts from zero categories.
                categoryCount = ChartRenderer4.GetDateDifference(chart.__n4a44dc15364204a80fe80e90().__nd4735e3a265e16eee03f5971(), (int)chart.__n4a44dc15364204a80fe80e90().__nb17ef6d19c7a5b1ee83b907c(), (int)chart.__n4a44dc15364204a80fe80e90().__nf5ca38f748a1d6eaf726b8a4(), chart.__n7a61b53701befdae0eeeffae());
                if (categoryCount == 0)
                {
                    categoryCount = 1;
                }
            }
        }
        else if (!UsesPointCount(chart.__n6b51d431df5d7f141cbececc()) || chart.__n4a44dc15364204a80fe80e90().__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a())
        {
            categoryCount = pointCount;
        }
        else
        {
            // Example: 6 points give 5 categories; 1 point gives 0, which the next check raises to
            // 1.
            categoryCount = pointCount - 1;
            if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }
        // depthRatio sets how shallow the box is, since depth is later a size divided by it.
        // Stacked: 4 categories at widthRatio 1.5 give 2.67. Simple kinds use seriesCount *
        // widthRatio. Otherwise, e.g. 4 categories, 3 series, overlap 0, width 1.5, gap 1 give
        // 4*3/(1.5+1.5) = 4.
        double depthRatio = 0d;
        if (stacked)
        {
            depthRatio = categoryCount / widthRatio;
        }
        else if (IsSimpleKind(chart))
        {
            depthRatio = categoryCount / (seriesCount * widthRatio);
        }
        else
        {
            depthRatio = categoryCount * (seriesCount + overlapRatio) / (widthRatio + gapRatio * widthRatio);
        }
        // Absolute sine of the angle in degrees from __n59e19706d51d39f66711c265(), so a negative
        // angle takes the same room as a positive one.
        double elevationSine = Math.Abs(Math.Sin(chart.__n59e19706d51d39f66711c265() * Math.PI / 180d));
        // Folds the rotation into 0..45 degrees: 30 stays 30, 60 becomes 30, 120 becomes 30, so
        // rotationSine never exceeds sin 45.
        int rotation = chart.__nd029fa3a95e174a19934857f() % 90;
        if (rotation >= 45)
        {
            rotation = 90 - rotation;
        }
        double rotationSine = Math.Sin(rotation * Math.PI / 180d);
        // quadrant is the 45-degree sector of the unfolded rotation, 0 to 8 for angles 0 to 360.
        // Sectors 0, 3, 4, 7, 8 lie within 45 degrees of 0 or 180 and 1, 2, 5, 6 within 45 of 90
        // or 270; the groups use different formulas here and swap width and depth in FillPolygons.
        int quadrant = chart.__nd029fa3a95e174a19934857f() / 45;
        // This mode computes two candidate widths and converts each to a height with the bounds'
        // aspect ratio. It keeps the pair with the smaller height, so the shape fits under both
        // constraints.
        if (chart.__n624b60c58c9d8bfb6ff1886c())
        {
            // Single-series charts of kinds 17, 27, 34 or 56 get 0.67 of the height, applied at
            // the end of this branch.
            float heightFactor = 1f;
            if (chart.ahcs().Count == 1 && (chart.__n6b51d431df5d7f141cbececc() == (TokenKind)17 || chart.__n6b51d431df5d7f141cbececc() == (TokenKind)27 || chart.__n6b51d431df5d7f141cbececc() == (TokenKind)34 || chart.__n6b51d431df5d7f141cbececc() == (TokenKind)56))
            {
                heightFactor = 0.67f;
            }
            double width = 0d;
            double alternateWidth = 0d;
            switch (quadrant)
            {
                case 0: 
                case 3: 
                case 4: 
                case 7: 
                case 8: 
                {
                    // Example, vertical, sector 0: bounds 400x300, both sines 0.5, depthRatio 8
                    // give width 400/1.0625 = 376.5 and alternateWidth 120000/325 = 369.2. The
                    // heights are 282.4 and 276.9, so the alternate pair is stored.
                    if (horizontal)
                    {
                        width = bounds.Width * bounds.Width / (bounds.Height * rotationSine / depthRatio + bounds.Width);
                        alternateWidth = bounds.Width / (1d + elevationSine / depthRatio);
                    }
                    else
                    {
                        width = bounds.Width / (1d + rotationSine / depthRatio);
                        alternateWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSine / depthRatio + bounds.Height);
                    }
                    break;
                }
                // In sectors 1, 2, 5 and 6 the rotation and elevation terms are not divided by
                // depthRatio, and horizontal makes no difference.
                case 1: 
                case 2: 
                case 5: 
                case 6: 
                {
                    width = bounds.Width / (1d / depthRatio + rotationSine);
                    alternateWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSine + bounds.Height);
                    break;
                }
            }
            double height = width * bounds.Height / bounds.Width;
            double alternateHeight = alternateWidth * bounds.Height / bounds.Width;
            // hmp receives the width and hmq the height of the chosen pair.
            if (height < alternateHeight)
            {
                chart.ahcy().hmp((float)width);
                chart.ahcy().hmq((float)height);
            }
            else
            {
                chart.ahcy().hmp((float)alternateWidth);
                chart.ahcy().hmq((float)alternateHeight);
            }
            // Multiplies the value from hmt() by heightFactor and writes it back through hmq;
            // heightFactor is 1 except in the single-series case above.
            chart.ahcy().hmq(chart.ahcy().hmt() * heightFactor);
        }
        else
        {
            // Second sizing mode: a percentage setting, divided by 100, scales one dimension;
            // single-series charts of kinds 17, 27, 34 and 56 multiply it by 0.67.
            double sizeRatio = chart.__n35135aaa6cc23891b40cb3f3() / 100d;
            if (chart.ahcs().Count == 1 && (chart.__n6b51d431df5d7f141cbececc() == (TokenKind)17 || chart.__n6b51d431df5d7f141cbececc() == (TokenKind)27 || chart.__n6b51d431df5d7f141cbececc() == (TokenKind)34 || chart.__n6b51d431df5d7f141cbececc() == (TokenKind)56))
            {
                float shrink = 0.67f;
                sizeRatio *= shrink;
            }
            double width = 0d;
            double scaledWidth = 0d;
            double height = 0d;
            double scaledHeight = 0d;
            switch (quadrant)
            {
                case 0: 
                case 3: 
                case 4: 
                case 7: 
                case 8: 
                {
                    if (horizontal)
                    {
                        width = bounds.Width / (1d + rotationSine / depthRatio / sizeRatio);
                        height = bounds.Height * sizeRatio / (1d + elevationSine / depthRatio);
                    }
                    else
                    {
                        width = bounds.Width / (1d + rotationSine / depthRatio);
                        height = bounds.Height / (sizeRatio + elevationSine / depthRatio);
                    }
                    break;
                }
                case 1: 
                case 2: 
                case 5: 
                case 6: 
                {
                    width = bounds.Width / (1d / depthRatio + rotationSine);
                    height = bounds.Height / (elevationSine + sizeRatio);
                    break;
                }
            }
            // horizontal divides by sizeRatio and vertical multiplies. Example, vertical: width
            // 200, height 300, sizeRatio 0.5 give 100 and 150; since 100 < 150, hmp gets 200 and
            // hmq gets 100.
            if (horizontal)
            {
                scaledWidth = width / sizeRatio;
                scaledHeight = height / sizeRatio;
            }
            else
            {
                scaledWidth = width * sizeRatio;
                scaledHeight = height * sizeRatio;
            }
            if (scaledWidth < scaledHeight)
            {
                chart.ahcy().hmp((float)width);
                chart.ahcy().hmq((float)scaledWidth);
            }
            else
            {
                chart.ahcy().hmp((float)height);
                chart.ahcy().hmq((float)scaledHeight);
            }
        }
        PlotBounds plot = chart.ahcy();
        // Depth is hmt() for horizontal or hmr() for vertical, divided by depthRatio, e.g. 400 / 8
        // = 50, and is stored through __n6b86b273ff34fce19d6b804e.
        float depth = horizontal ? (float)(chart.ahcy().hmt() / depthRatio) : (float)(chart.ahcy().hmr() / depthRatio);
        plot.__n6b86b273ff34fce19d6b804e(depth);
        // Centres the width in the bounds: X 10, Width 400 and hmr() 360 give an origin X of 30.
        chart.ahcy().hmm(bounds.X + (bounds.Width - chart.ahcy().hmr()) / 2f);
        // The vertical origin is the lower edge of the centred height: Y 0, Height 300 and hmt()
        // 280 give 290, since the box is built upward from there.
        chart.ahcy().hmn(bounds.Y + bounds.Height - (bounds.Height - chart.ahcy().hmt()) / 2f);
    }

    /// <summary>
    /// Draws the 3D plot box from the sizes on chart.ahcy(). It builds eight corners and fills the
    /// base and two faces. It draws gridlines for each axis along those faces, then the base
    /// outline and edges, and last a cross line when the crossing offset is non-zero.
    /// </summary>
    internal static void FillPolygons(RenderContext2 context, ChartModel4 chart, bool horizontal)
    {
        if (IsSkippedKind(chart))
        {
            return;
        }
        // Also returns before drawing anything when chart.ahct().aham() is true.
        if (chart.ahct().aham())
        {
            return;
        }
        // The box is centred on (hmu(), hmq()) of chart.ahcy().
        float centerX = chart.ahcy().hmu();
        float centerY = chart.ahcy().hmq();
        PointF center = new PointF(centerX, centerY);
        // Same fold and sector as in DrawShape, so both methods agree on which group of formulas
        // applies.
        int rotation = chart.__nd029fa3a95e174a19934857f() % 90;
        if (rotation >= 45)
        {
            rotation = 90 - rotation;
        }
        int quadrant = chart.__nd029fa3a95e174a19934857f() / 45;
        float frontWidth;
        float sideDepth;
        // In sectors near 90 or 270 degrees the front width and side depth trade places, taken
        // from hms() and hmr() instead.
        switch (quadrant)
        {
            case 0: 
            case 3: 
            case 4: 
            case 7: 
            case 8: 
            {
                frontWidth = chart.ahcy().hmr();
                sideDepth = chart.ahcy().hms();
                break;
            }
            default: 
            {
                frontWidth = chart.ahcy().hms();
                sideDepth = chart.ahcy().hmr();
                break;
            }
        }
        // shiftX and shiftY offset the back of the box from its front on screen; unlike DrawShape
        // the elevation sine is not made absolute, so a negative angle gives a negative shiftY.
        float shiftX = sideDepth * (float)Math.Sin(rotation * Math.PI / 180d);
        float shiftY = sideDepth * (float)Math.Sin(chart.__n59e19706d51d39f66711c265() * Math.PI / 180d);
        // Corners 0..3 form the base parallelogram and 4..7 the same points raised by the height.
        // Each sector places the base so it spans frontWidth + shiftX across and shiftY up,
        // centred on center.
        PointF[] corners = new PointF[8];
        switch (quadrant)
        {
            case 0: 
            case 8: 
            {
                // Example: center (100,100), frontWidth 80, shiftX 20, shiftY 10 give (50,105),
                // (130,105), (150,95) and (70,95).
                corners[0].X = center.X - (frontWidth + shiftX) / 2f;
                corners[1].X = corners[0].X + frontWidth;
                corners[2].X = corners[1].X + shiftX;
                corners[3].X = corners[0].X + shiftX;
                corners[0].Y = center.Y + shiftY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - shiftY;
                corners[3].Y = corners[2].Y;
                break;
            }
            case 1: 
            {
                corners[0].X = center.X - (frontWidth + shiftX) / 2f;
                corners[1].X = corners[0].X + shiftX;
                corners[2].X = corners[1].X + frontWidth;
                corners[3].X = corners[0].X + frontWidth;
                corners[0].Y = center.Y - shiftY / 2f;
                corners[1].Y = corners[0].Y + shiftY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            }
            case 2: 
            {
                corners[1].X = center.X - (frontWidth + shiftX) / 2f;
                corners[0].X = corners[1].X + shiftX;
                corners[2].X = corners[1].X + frontWidth;
                corners[3].X = corners[0].X + frontWidth;
                corners[0].Y = center.Y - shiftY / 2f;
                corners[1].Y = corners[0].Y + shiftY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            }
            case 3: 
            {
                corners[1].X = center.X - (frontWidth + shiftX) / 2f;
                corners[0].X = corners[1].X + frontWidth;
                corners[2].X = corners[1].X + shiftX;
                corners[3].X = corners[2].X + frontWidth;
                corners[0].Y = center.Y - shiftY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + shiftY;
                corners[3].Y = corners[2].Y;
                break;
            }
            case 4: 
            {
                corners[0].X = center.X + (frontWidth + shiftX) / 2f;
                corners[1].X = corners[0].X - frontWidth;
                corners[2].X = corners[1].X - shiftX;
                corners[3].X = corners[2].X + frontWidth;
                corners[0].Y = center.Y - shiftY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + shiftY;
                corners[3].Y = corners[2].Y;
                break;
            }
            case 5: 
            {
                corners[0].X = center.X + (frontWidth + shiftX) / 2f;
                corners[1].X = corners[0].X - shiftX;
                corners[2].X = corners[1].X - frontWidth;
                corners[3].X = corners[0].X - frontWidth;
                corners[0].Y = center.Y + shiftY / 2f;
                corners[1].Y = corners[0].Y - shiftY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            }
            case 6: 
            {
                corners[1].X = center.X + (frontWidth + shiftX) / 2f;
                corners[0].X = corners[1].X - shiftX;
                corners[2].X = corners[1].X - frontWidth;
                corners[3].X = corners[0].X - frontWidth;
                corners[0].Y = center.Y + shiftY / 2f;
                corners[1].Y = corners[0].Y - shiftY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            }
            case 7: 
            {
                corners[1].X = center.X + (frontWidth + shiftX) / 2f;
                corners[0].X = corners[1].X - frontWidth;
                corners[2].X = corners[1].X - shiftX;
                corners[3].X = corners[2].X - frontWidth;
                corners[0].Y = center.Y + shiftY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - shiftY;
                corners[3].Y = corners[2].Y;
                break;
            }
        }
        // Top corners copy the base X and sit hmt() higher; subtracting moves up because screen Y
        // grows downward.
        for (int index = 0; index < 4; index++)
        {
            corners[index + 4].X = corners[index].X;
        }
        for (int index = 0; index < 4; index++)
        {
            corners[index + 4].Y = corners[index].Y - (float)chart.ahcy().hmt();
        }
        // Reused by every SelectCorners call. DrawGridLines reads entries 0, 1, 2 and 4: 0 to 1 is
        // the axis direction, and each line runs from 0 via 2 to 4, shifted along the axis.
        PointF[] faces = new PointF[6];
        // Horizontal layout: base 0-3-7-4, filled only when the angle is not negative, then quads
        // 0-1-2-3 and 2-3-7-6 with the fill from hmo().
        if (horizontal)
        {
            if (chart.__n59e19706d51d39f66711c265() >= 0)
            {
                PointF[] baseQuad = Quad(corners, 0, 3, 7, 4);
                FillQuad(context, BrushFactory.uoh(chart.__n4e07408562bedb8b60ce05c1().aexg(), GetBounds(baseQuad)), baseQuad);
            }
            PointF[] frontQuad = Quad(corners, 0, 1, 2, 3);
            FillQuad(context, BrushFactory.uoh(chart.ahcy().hmo(), GetBounds(frontQuad)), frontQuad);
            PointF[] sideQuad = Quad(corners, 2, 3, 7, 6);
            FillQuad(context, BrushFactory.uoh(chart.ahcy().hmo(), GetBounds(sideQuad)), sideQuad);
            // When the axis flag __n44cb730c420480a0477b505a is set the mirrored corner set is
            // chosen, so gridline offsets are measured from the other end of the axis.
            if (chart.ahcu().__n44cb730c420480a0477b505a())
            {
                SelectCorners(faces, corners, 1, 0, 2, 3, 6, 7);
            }
            else
            {
                SelectCorners(faces, corners, 0, 1, 3, 2, 7, 6);
            }
            DrawGridLines(context, chart.ahcu(), faces);
            if (chart.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a())
            {
                SelectCorners(faces, corners, 4, 0, 7, 3, 6, 2);
            }
            else
            {
                SelectCorners(faces, corners, 0, 4, 3, 7, 2, 6);
            }
            DrawGridLines(context, chart.__n4a44dc15364204a80fe80e90(), faces);
            // Outline and edges come after the fills and gridlines so they are painted on top of
            // them.
            DrawBaseOutline(context, chart, corners, horizontal);
            using (Pen edgePen = LineRenderer.CreatePen(chart.ahcy().hmn()))
            {
                // Seven edges, one per consecutive index pair.
                DrawEdges(context, edgePen, corners, 0, 1, 1, 2, 2, 3, 0, 3, 2, 6, 6, 7, 7, 3);
            }
        }
        else
        {
            // Vertical layout: base 0-1-2-3 is filled only for a strictly positive angle, unlike
            // the >= 0 test of the horizontal layout.
            if (chart.__n59e19706d51d39f66711c265() > 0)
            {
                PointF[] baseQuad = Quad(corners, 0, 1, 2, 3);
                FillQuad(context, BrushFactory.uoh(chart.__n4e07408562bedb8b60ce05c1().aexg(), GetBounds(baseQuad)), baseQuad);
            }
            using (Pen edgePen = LineRenderer.CreatePen(chart.ahcy().hmn()))
            {
                // The sector picks the two walls to fill; in every case they share one vertical
                // edge (3-7, 0-4, 1-5 or 2-6), and gridlines for all three axes are laid along
                // them.
                switch (quadrant)
                {
                    case 0: 
                    case 1: 
                    case 8: 
                    {
                        // Sectors 0, 1 and 8 build a GraphicsPath per wall and pass
                        // PathConverter.adtb of it to BrushFactory.uoh, where the other sectors
                        // pass GetBounds of the quad.
                        PointF[] firstQuad = Quad(corners, 0, 3, 7, 4);
                        GraphicsPath firstPath = new GraphicsPath();
                        firstPath.AddPolygon(firstQuad);
                        FillQuad(context, BrushFactory.uoh(chart.ahcy().hmo(), PathConverter.adtb(firstPath)), firstQuad);
                        PointF[] secondQuad = Quad(corners, 2, 3, 7, 6);
                        GraphicsPath secondPath = new GraphicsPath();
                        secondPath.AddPolygon(secondQuad);
                        FillQuad(context, BrushFactory.uoh(chart.ahcy().hmo(), PathConverter.adtb(secondPath)), secondQuad);
                        if (chart.ahcu().__n44cb730c420480a0477b505a())
                        {
                            SelectCorners(faces, corners, 4, 0, 7, 3, 6, 2);
                        }
                        else
                        {
                            SelectCorners(faces, corners, 0, 4, 3, 7, 2, 6);
                        }
                        DrawGridLines(context, chart.ahcu(), faces);
                        if (chart.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a())
                        {
                            SelectCorners(faces, corners, 1, 0, 2, 3, 6, 7);
                        }
                        else
                        {
                            SelectCorners(faces, corners, 0, 1, 3, 2, 7, 6);
                        }
                        DrawGridLines(context, chart.__n4a44dc15364204a80fe80e90(), faces);
                        if (chart.ahcw().__n44cb730c420480a0477b505a())
                        {
                            SelectCorners(faces, corners, 2, 1, 3, 0, 7, 4);
                        }
                        else
                        {
                            SelectCorners(faces, corners, 1, 2, 0, 3, 4, 7);
                        }
                        DrawGridLines(context, chart.ahcw(), faces);
                        DrawBaseOutline(context, chart, corners, horizontal);
                        DrawEdges(context, edgePen, corners, 0, 4, 3, 7, 2, 6, 0, 3, 3, 2, 7, 4, 7, 6);
                        break;
                    }
                    case 2: 
                    case 3: 
                    {
                        PointF[] firstQuad = Quad(corners, 0, 3, 7, 4);
                        FillQuad(context, BrushFactory.uoh(chart.ahcy().hmo(), GetBounds(firstQuad)), firstQuad);
                        PointF[] secondQuad = Quad(corners, 0, 1, 5, 4);
                        FillQuad(context, BrushFactory.uoh(chart.ahcy().hmo(), GetBounds(secondQuad)), secondQuad);
                        if (chart.ahcu().__n44cb730c420480a0477b505a())
                        {
                            SelectCorners(faces, corners, 5, 1, 4, 0, 7, 3);
                        }
                        else
                        {
                            SelectCorners(faces, corners, 1, 5, 0, 4, 3, 7);
                        }
                        DrawGridLines(context, chart.ahcu(), faces);
                        if (chart.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a())
                        {
                            SelectCorners(faces, corners, 2, 3, 1, 0, 5, 4);
                        }
                        else
                        {
                            SelectCorners(faces, corners, 3, 2, 0, 1, 4, 5);
                        }
                        DrawGridLines(context, chart.__n4a44dc15364204a80fe80e90(), faces);
                        if (chart.ahcw().__n44cb730c420480a0477b505a())
                        {
                            SelectCorners(faces, corners, 2, 1, 3, 0, 7, 4);
                        }
                        else
                        {
                            SelectCorners(faces, corners, 1, 2, 0, 3, 4, 7);
                        }
                        DrawGridLines(context, chart.ahcw(), faces);
                        DrawBaseOutline(context, chart, corners, horizontal);
                        DrawEdges(context, edgePen, corners, 0, 4, 3, 7, 1, 5, 0, 3, 0, 1, 7, 4, 4, 5);
                        break;
                    }
                    case 4: 
                    case 5: 
                    {
                        PointF[] firstQuad = Quad(corners, 0, 1, 5, 4);
                        FillQuad(context, BrushFactory.uoh(chart.ahcy().hmo(), GetBounds(firstQuad)), firstQuad);
                        PointF[] secondQuad = Quad(corners, 1, 2, 6, 5);
                        FillQuad(context, BrushFactory.uoh(chart.ahcy().hmo(), GetBounds(secondQuad)), secondQuad);
                        if (chart.ahcu().__n44cb730c420480a0477b505a())
                        {
                            SelectCorners(faces, corners, 4, 0, 5, 1, 6, 2);
                        }
                        else
                        {
                            SelectCorners(faces, corners, 0, 4, 1, 5, 2, 6);
                        }
                        DrawGridLines(context, chart.ahcu(), faces);
                        if (chart.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a())
                        {
                            SelectCorners(faces, corners, 2, 3, 1, 0, 5, 4);
                        }
                        else
                        {
                            SelectCorners(faces, corners, 3, 2, 0, 1, 4, 5);
                        }
                        DrawGridLines(context, chart.__n4a44dc15364204a80fe80e90(), faces);
                        if (chart.ahcw().__n44cb730c420480a0477b505a())
                        {
                            SelectCorners(faces, corners, 0, 3, 1, 2, 5, 6);
                        }
                        else
                        {
                            SelectCorners(faces, corners, 3, 0, 2, 1, 6, 5);
                        }
                        DrawGridLines(context, chart.ahcw(), faces);
                        DrawBaseOutline(context, chart, corners, horizontal);
                        DrawEdges(context, edgePen, corners, 0, 4, 1, 5, 2, 6, 0, 1, 1, 2, 4, 5, 5, 6);
                        break;
                    }
                    case 6: 
                    case 7: 
                    {
                        PointF[] firstQuad = Quad(corners, 1, 2, 6, 5);
                        FillQuad(context, BrushFactory.uoh(chart.ahcy().hmo(), GetBounds(firstQuad)), firstQuad);
                        PointF[] secondQuad = Quad(corners, 2, 3, 7, 6);
                        FillQuad(context, BrushFactory.uoh(chart.ahcy().hmo(), GetBounds(secondQuad)), secondQuad);
                        if (chart.ahcu().__n44cb730c420480a0477b505a())
                        {
                            SelectCorners(faces, corners, 7, 3, 6, 2, 5, 1);
                        }
                        else
                        {
                            SelectCorners(faces, corners, 3, 7, 2, 6, 1, 5);
                        }
                        DrawGridLines(context, chart.ahcu(), faces);
                        if (chart.__n4a44dc15364204a80fe80e90().__n44cb730c420480a0477b505a())
                        {
                            SelectCorners(faces, corners, 1, 0, 2, 3, 6, 7);
                        }
                        else
                        {
                            SelectCorners(faces, corners, 0, 1, 3, 2, 7, 6);
                        }
                        DrawGridLines(context, chart.__n4a44dc15364204a80fe80e90(), faces);
                        if (chart.ahcw().__n44cb730c420480a0477b505a())
                        {
                            SelectCorners(faces, corners, 0, 3, 1, 2, 5, 6);
                        }
                        else
                        {
                            SelectCorners(faces, corners, 3, 0, 2, 1, 6, 5);
                        }
                        DrawGridLines(context, chart.ahcw(), faces);
                        DrawBaseOutline(context, chart, corners, horizontal);
                        DrawEdges(context, edgePen, corners, 3, 7, 1, 5, 2, 6, 2, 3, 1, 2, 6, 7, 5, 6);
                        break;
                    }
                }
            }
        }
        // The cross line for the ahcu() axis is drawn only when its offset, truncated to whole
        // pixels, is non-zero.
        int crossOffset = GetCrossOffset(chart.ahcu(), horizontal);
        if (crossOffset == 0)
        {
            return;
        }
        // Horizontal: a vertical segment of height hmt() at plotCorners[2], moved right by the
        // offset. Vertical: the segment from plotCorners[2] to plotCorners[3], raised by the
        // offset. Both use the pae() setting of the __n4a44dc15364204a80fe80e90 axis.
        PointF[] plotCorners = GeometryHelper.arxv(chart);
        if (horizontal)
        {
            LineRenderer.DrawLine(context, plotCorners[2].X + crossOffset, plotCorners[2].Y, plotCorners[2].X + crossOffset, plotCorners[2].Y - chart.ahcy().hmt(), chart.__n4a44dc15364204a80fe80e90().pae());
        }
        else
        {
            LineRenderer.DrawLine(context, plotCorners[2].X, plotCorners[2].Y - crossOffset, plotCorners[3].X, plotCorners[3].Y - crossOffset, chart.__n4a44dc15364204a80fe80e90().pae());
        }
    }

    /// <summary>
    /// Copies four corners by index into a new array in the given order, which becomes the
    /// polygon's drawing order.
    /// </summary>
    private static PointF[] Quad(PointF[] corners, int first, int second, int third, int fourth)
    {
        return new PointF[] { corners[first], corners[second], corners[third], corners[fourth] };
    }

    /// <summary>
    /// Fills the polygon and then disposes the brush, so each call needs a newly made brush, as
    /// every caller here gets from BrushFactory.uoh.
    /// </summary>
    private static void FillQuad(RenderContext2 context, Brush brush, PointF[] quad)
    {
        using (brush)
        {
            context.__n6b86b273ff34fce19d6b804e(brush, quad);
        }
    }

    /// <summary>
    /// Copies corners into target by index, in order; target must have as many slots as indices,
    /// which the six-entry faces array has for every call here.
    /// </summary>
    private static void SelectCorners(PointF[] target, PointF[] corners, params int[] indices)
    {
        for (int index = 0; index < indices.Length; index++)
        {
            target[index] = corners[indices[index]];
        }
    }

    /// <summary>
    /// Draws one line per consecutive pair of indices; an unpaired last index is ignored.
    /// </summary>
    private static void DrawEdges(RenderContext2 context, Pen pen, PointF[] corners, params int[] pairs)
    {
        for (int index = 0; index + 1 < pairs.Length; index += 2)
        {
            context.__n5feceb66ffc86f38d952786c(pen, corners[pairs[index]], corners[pairs[index + 1]]);
        }
    }

    /// <summary>
    /// Outlines the base with a pen from aexe(); the using disposes the pen even on the early
    /// return for a zero or negative angle.
    /// </summary>
    private static void DrawBaseOutline(RenderContext2 context, ChartModel4 chart, PointF[] corners, bool horizontal)
    {
        using (Pen pen = LineRenderer.CreatePen(chart.__n4e07408562bedb8b60ce05c1().aexe()))
        {
            if (chart.__n59e19706d51d39f66711c265() <= 0)
            {
                return;
            }
            if (!horizontal)
            {
                DrawEdges(context, pen, corners, 0, 1, 1, 2, 2, 3, 3, 0);
            }
            else
            {
                DrawEdges(context, pen, corners, 0, 3, 3, 7, 7, 4, 4, 0);
            }
        }
    }

    /// <summary>
    /// Treated as a date axis when pac() is 0 and the label position is 2.
    /// </summary>
    private static bool IsDateAxis(ChartSeries2 axis)
    {
        return (int)axis.pac() == 0 && axis.__n4e07408562bedb8b60ce05c1() == (LabelPosition2)2;
    }

    /// <summary>
    /// Draws major and then minor gridlines for one axis. Each value maps linearly from minimum at
    /// faces[0] to minimum plus span at faces[1]. Every line is two segments, faces[0] to faces[2]
    /// and faces[2] to faces[4], shifted by that amount.
    /// </summary>
    private static void DrawGridLines(RenderContext2 context, ChartSeries2 axis, PointF[] faces)
    {
        ChartModel4 chart = axis.pab();
        AxisScale2 scale = axis.__nd4735e3a265e16eee03f5971();
        // When __ne7f6c011776e8db7cd330b54() is true all four values pass through MathHelper.ayjq,
        // so steps are taken in that transformed space.
        double maximum = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
        double majorUnit = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
        double minorUnit = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(axis.__n4ec9599fc203d176a301536c()) : axis.__n4ec9599fc203d176a301536c();
        double span;
        // Date axes add one to the GetDateDifference result, so the length is split into one more
        // unit than the difference between the limits.
        if (IsDateAxis(axis))
        {
            span = ChartRenderer4.GetDateDifference(scale, (int)maximum, (int)minimum, chart.__n7a61b53701befdae0eeeffae()) + 1;
        }
        else
        {
            span = maximum - minimum;
        }
        // Screen movement per axis unit. Example: faces[0].X 0, faces[1].X 200, minimum 0, maximum
        // 100 give stepX 2.
        double stepX = (faces[1].X - faces[0].X) / span;
        double stepY = (faces[1].Y - faces[0].Y) / span;
        // Needs paf().aykw() true and a positive unit; with a unit of 0 position would never
        // advance and the loop would not end.
        if (axis.paf().aykw() && majorUnit > 0d)
        {
            double position;
            if (IsDateAxis(axis))
            {
                position = ChartRenderer4.AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)minimum, chart.__n7a61b53701befdae0eeeffae());
            }
            else
            {
                // The first line is one unit above minimum, none at minimum itself. Example:
                // minimum 0, maximum 100, unit 20 draw at 20, 40, 60, 80 and 100, i.e. x 40 to 200
                // with the step above.
                position = minimum + majorUnit;
            }
            PointF first = ImageFormatResolver.ClonePoint(faces[0]);
            PointF second = ImageFormatResolver.ClonePoint(faces[2]);
            PointF third = ImageFormatResolver.ClonePoint(faces[4]);
            while (position <= maximum)
            {
                double offset;
                if (IsDateAxis(axis))
                {
                    offset = ChartRenderer4.GetDateDifference(scale, (int)position, (int)minimum, chart.__n7a61b53701befdae0eeeffae());
                }
                else
                {
                    offset = position - minimum;
                }
                first.X = faces[0].X + (float)(stepX * offset);
                first.Y = faces[0].Y + (float)(stepY * offset);
                second.X = faces[2].X + (float)(stepX * offset);
                second.Y = faces[2].Y + (float)(stepY * offset);
                third.X = faces[4].X + (float)(stepX * offset);
                third.Y = faces[4].Y + (float)(stepY * offset);
                LineRenderer.DrawLine(context, first, second, axis.paf());
                LineRenderer.DrawLine(context, second, third, axis.paf());
                if (IsDateAxis(axis))
                {
                    position = ChartRenderer4.AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)position, chart.__n7a61b53701befdae0eeeffae());
                }
                else
                {
                    position += majorUnit;
                }
            }
        }
        // Minor lines use pag() and the minor unit the same way; they are drawn at every minor
        // step, including values where a major line already lies.
        if (axis.pag().aykw() && minorUnit > 0d)
        {
            double position;
            if (IsDateAxis(axis))
            {
                position = ChartRenderer4.AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)minimum, chart.__n7a61b53701befdae0eeeffae());
            }
            else
            {
                position = minimum + minorUnit;
            }
            PointF first = ImageFormatResolver.ClonePoint(faces[0]);
            PointF second = ImageFormatResolver.ClonePoint(faces[2]);
            PointF third = ImageFormatResolver.ClonePoint(faces[4]);
            while (position <= maximum)
            {
                double offset;
                if (IsDateAxis(axis))
                {
                    offset = ChartRenderer4.GetDateDifference(scale, (int)position, (int)minimum, chart.__n7a61b53701befdae0eeeffae());
                }
                else
                {
                    offset = position - minimum;
                }
                first.X = faces[0].X + (float)(stepX * offset);
                first.Y = faces[0].Y + (float)(stepY * offset);
                second.X = faces[2].X + (float)(stepX * offset);
                second.Y = faces[2].Y + (float)(stepY * offset);
                third.X = faces[4].X + (float)(stepX * offset);
                third.Y = faces[4].Y + (float)(stepY * offset);
                LineRenderer.DrawLine(context, first, second, axis.pag());
                LineRenderer.DrawLine(context, second, third, axis.pag());
                if (IsDateAxis(axis))
                {
                    position = ChartRenderer4.AddDateInterval(axis.__nd4735e3a265e16eee03f5971(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)position, axis.pab().__n7a61b53701befdae0eeeffae());
                }
                else
                {
                    position += minorUnit;
                }
            }
        }
    }

    /// <summary>
    /// Returns how far, in pixels, the axis crossing value lies from the start of the axis,
    /// truncated toward zero. Example: minimum 0, maximum 100, crossing 25, length 200 give 50.
    /// With flag __n44cb730c420480a0477b505a set it is measured from maximum, giving 150.
    /// </summary>
    private static int GetCrossOffset(ChartSeries2 axis, bool horizontal)
    {
        ChartModel4 chart = axis.pab();
        double crossValue = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(axis.__n4b227777d4dd1fc61c6f884f()) : axis.__n4b227777d4dd1fc61c6f884f();
        double maximum = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = axis.__ne7f6c011776e8db7cd330b54() ? MathHelper.ayjq(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
        if (axis.__n44cb730c420480a0477b505a())
        {
            crossValue = maximum - crossValue;
        }
        else
        {
            crossValue -= minimum;
        }
        // The length is hmt() in the vertical layout and hmr() in the horizontal one.
        float length = chart.ahcy().hmt();
        if (horizontal)
        {
            length = chart.ahcy().hmr();
        }
        return (int)(crossValue / (maximum - minimum) * length);
    }

    /// <summary>
    /// Kinds 45 and 48 are neither sized nor drawn by this struct.
    /// </summary>
    private static bool IsSkippedKind(ChartModel4 chart)
    {
        TokenKind kind = chart.__n6b51d431df5d7f141cbececc();
        return kind == (TokenKind)45 || kind == (TokenKind)48;
    }

    /// <summary>
    /// Returns true for kinds 3, 17, 27, 34, 43 and 56; DrawShape computes depthRatio for these as
    /// categoryCount / (seriesCount * widthRatio).
    /// </summary>
    internal static bool IsSimpleKind(ChartModel4 chart)
    {
        TokenKind kind = chart.__n6b51d431df5d7f141cbececc();
        switch (kind)
        {
            case (TokenKind)3: 
            case (TokenKind)17: 
            case (TokenKind)27: 
            case (TokenKind)34: 
            case (TokenKind)43: 
            case (TokenKind)56: 
            {
                return true;
            }
        
        }
        return false;
    }

    /// <summary>
    /// Axis-aligned box around the points, used as the brush area for a fill. Minima start at a
    /// very large value and maxima at 0. The result is truncated to whole numbers, e.g. X from 10.7
    /// to 50.2 gives X 10 and width 39.
    /// </summary>
    private static RectangleF GetBounds(PointF[] points)
    {
        float minY = 2.1474836E+09f;
        float maxY = 0f;
        float minX = 2.1474836E+09f;
        float maxX = 0f;
        for (int index = 0; index < points.Length; index++)
        {
            PointF point = points[index];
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
