/*
 * Sizes a 3-D plot box to fit a rectangle, then draws its walls, floor, gridlines and an
 * axis-crossing line. ArrangeItem derives a unit count from category and series counts, folds the
 * rotation into a sub-45-degree angle plus an octant, and fits width, height and depth against the
 * rotation and elevation sines. It writes the results and a centred origin into the object
 * returned by model.alfh(). ArrangeOutline reads box sizes back through model.alfh(), builds eight
 * corners, and fills and outlines faces chosen by octant, with DrawAxisLines spacing major and
 * minor gridlines along each axis edge. Both public methods do nothing for the two kinds
 * IsSkippedKind rejects.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LayoutHelper
{
    /// <summary>
    /// Fits the box into bounds in three stages: count categories, turn that into unitCount (box
    /// length in category-slot units), then pick the sizes that satisfy both the rotation and
    /// elevation limits. Nothing is returned; every result goes into model.alfh().
    /// </summary>
    internal static void ArrangeItem(ChartModel model, Rectangle bounds, bool horizontal)
    {
        // For kinds 45 and 48 nothing is written, so whatever model.alfh() already held stays in
        // place.
        if (IsSkippedKind(model))
        {
            return;
        }
        // Each of these settings is divided by 100 to get a fraction, so a stored 150 becomes 1.5.
        double widthRatio = model.__nb7a56873cd771f2c446d369b() / 100.0;
        double overlapRatio = model.__n5f9c4ab08cac7457e9111a30() / 100.0;
        double depthGapRatio = model.__n670671cd97404156226e5079() / 100.0;
        int categoryCount;
        // Both counts come from the same model.alfb() collection: ows() for points, Count for
        // series.
        int pointCount = model.alfb().ows();
        int seriesCount = model.alfb().Count;
        TokenKind kind = model.__n6b51d431df5d7f141cbececc();
        // For the kinds listed in UsesSingleSeriesWidth the series count is taken as 1, so adding
        // series does not shrink the per-category width.
        if (UsesSingleSeriesWidth(kind))
        {
            seriesCount = 1;
        }

        var categoryAxis = model.__n3fdba35f04dc8c462986c992();
        // Value 2 here is the same test DrawAxisLines uses to mark a date axis; the category count
        // then comes from the date span, otherwise from the point count.
        if (categoryAxis.__n4e07408562bedb8b60ce05c1() == (LabelPosition2)2)
        {
            // The axis maximum and minimum are cast to int, so any fractional part is dropped
            // before the date difference is taken.
            categoryCount = LabelLayout2.DateDifference(categoryAxis.__nd4735e3a265e16eee03f5971(), (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c(), (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n7a61b53701befdae0eeeffae());
            // Non-bar kinds, or either flag set, count both ends of the span: a difference of 6
            // gives 7 categories. Otherwise the difference is used as is, but 0 is raised to 1 so
            // unitCount, later a divisor, is not zero.
            if (!IsBarKind(kind) || categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
            {
                categoryCount++;
            }
            else if (categoryCount == 0)
            {
                categoryCount = 1;
            }
        }
        else
        {
            // Same rule without dates: 5 points give 5 categories when the condition holds,
            // otherwise 4; a single point gives 0, which is raised to 1.
            if (!IsBarKind(kind) || categoryAxis.__n5feceb66ffc86f38d952786c() || model.__ne29c9c180c6279b0b02abd6a())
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

        // Example with 4 categories and 2 series: for a wide kind with widthRatio 1.5 this is 4 /
        // (2 * 1.5) = 1.33; otherwise, with depthGapRatio 1.5 and overlapRatio 0, it is 4 * 3.5 /
        // 1.5 = 9.33.
        double unitCount = IsWideKind(model)
            ? categoryCount / (seriesCount * widthRatio)
            : categoryCount * (seriesCount + depthGapRatio) / (widthRatio + overlapRatio * widthRatio);

        // The absolute value means a negative elevation sizes the box the same as its positive
        // counterpart.
        double elevationSin = Math.Abs(Math.Sin(model.__n6208ef0f7750c111548cf90b() * Math.PI / 180.0));
        // Rotation is reduced to 0–44 degrees: 70 becomes 90 - 70 = 20, and 130 gives 40 after the
        // modulo and is kept.
        int rotation = model.__nc2356069e9d1e79ca9243781() % 90;
        if (rotation >= 45)
        {
            rotation = 90 - rotation;
        }
        double rotationSin = Math.Sin(rotation * Math.PI / 180.0);
        // Integer division gives 0–7 for 0–359 degrees; exactly 360 gives 8, which every switch
        // here treats like 0.
        int octant = model.__nc2356069e9d1e79ca9243781() / 45;

        // The two kind sets are disjoint, so at most one depth factor, 0.67 or 0.65, applies
        // below.
        bool smallSingleSeries = model.alfb().Count == 1
            && (kind == (TokenKind)17 || kind == (TokenKind)27 || kind == (TokenKind)34 || kind == (TokenKind)56);
        bool barKind = kind == (TokenKind)3 || kind == (TokenKind)5 || kind == (TokenKind)4;

        // When this flag is set, width and height are fitted to the bounds and depth is scaled
        // afterwards; otherwise the depth ratio setting shapes the fit directly.
        if (model.__n624b60c58c9d8bfb6ff1886c())
        {
            float depthScale = 1f;
            if (smallSingleSeries)
            {
                depthScale = 0.67f;
            }
            if (barKind)
            {
                depthScale = 0.65f;
            }

            double widthByRotation = 0.0;
            double widthByElevation = 0.0;
            // Octants 0, 3, 4, 7 and 8 cover rotations within 45 degrees of 0 or 180; the rest
            // have the box turned the other way and use the simpler formulas.
            switch (octant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (horizontal)
                    {
                        // Two candidate widths: one leaves room for the sideways spread caused by
                        // rotation, the other for the vertical spread caused by elevation.
                        // Vertical example: Width 400, rotationSin 0.5, unitCount 4 gives 400 /
                        // 1.125 = 355.6.
                        widthByRotation = bounds.Width * bounds.Width / (bounds.Height * rotationSin / unitCount + bounds.Width);
                        widthByElevation = bounds.Width / (1.0 + elevationSin / unitCount);
                    }
                    else
                    {
                        widthByRotation = bounds.Width / (1.0 + rotationSin / unitCount);
                        widthByElevation = bounds.Height * bounds.Width / (bounds.Width * elevationSin / unitCount + bounds.Height);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    widthByRotation = bounds.Width / (1.0 / unitCount + rotationSin);
                    widthByElevation = bounds.Height * bounds.Width / (bounds.Width * elevationSin + bounds.Height);
                    break;
            }
            // Each candidate width is turned into a height using the bounds' aspect ratio; the
            // pair with the smaller height is stored, because only that one satisfies both limits.
            double heightByRotation = widthByRotation * bounds.Height / bounds.Width;
            double heightByElevation = widthByElevation * bounds.Height / bounds.Width;
            if (heightByRotation < heightByElevation)
            {
                model.alfh().aguw((float)widthByRotation);
                model.alfh().agux((float)heightByRotation);
            }
            else
            {
                model.alfh().aguw((float)widthByElevation);
                model.alfh().agux((float)heightByElevation);
            }
            // The depth factor is applied after the fit, to the value read back through agva(), so
            // it does not affect the chosen width.
            model.alfh().agux(model.alfh().agva() * depthScale);
        }
        else
        {
            // A setting of 100 gives depthRatio 1.0, reduced to 0.67 or 0.65 for the same kinds as
            // above.
            double depthRatio = model.__n35135aaa6cc23891b40cb3f3() / 100.0;
            if (smallSingleSeries)
            {
                depthRatio *= 0.67f;
            }
            if (barKind)
            {
                depthRatio *= 0.65f;
            }

            double plotWidth = 0.0;
            double plotHeight = 0.0;
            switch (octant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (horizontal)
                    {
                        // In the horizontal layout the rotation term is also divided by
                        // depthRatio, so a shallower box leaves more room for width.
                        plotWidth = bounds.Width / (1.0 + rotationSin / unitCount / depthRatio);
                        plotHeight = bounds.Height * depthRatio / (1.0 + elevationSin / unitCount);
                    }
                    else
                    {
                        plotWidth = bounds.Width / (1.0 + rotationSin / unitCount);
                        plotHeight = bounds.Height / (depthRatio + elevationSin / unitCount);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    plotWidth = bounds.Width / (1.0 / unitCount + rotationSin);
                    plotHeight = bounds.Height / (elevationSin + depthRatio);
                    break;
            }
            // Horizontal divides by depthRatio, vertical multiplies. Vertical example: plotWidth
            // 300, plotHeight 200, depthRatio 0.5 gives 150 and 100, so plotHeight 200 and depth
            // 100 are stored.
            double depthFromWidth = horizontal ? plotWidth / depthRatio : plotWidth * depthRatio;
            double depthFromHeight = horizontal ? plotHeight / depthRatio : plotHeight * depthRatio;
            if (depthFromWidth < depthFromHeight)
            {
                model.alfh().aguw((float)plotWidth);
                model.alfh().agux((float)depthFromWidth);
            }
            else
            {
                model.alfh().aguw((float)plotHeight);
                model.alfh().agux((float)depthFromHeight);
            }
        }

        Metrics metrics = model.alfh();
        // Depth per category slot: the stored extent divided by unitCount, for example 360 / 9 =
        // 40.
        float depth = horizontal
            ? (float)(model.alfh().agva() / unitCount)
            : (float)(model.alfh().aguy() / unitCount);
        metrics.__n6b86b273ff34fce19d6b804e(depth);
        // Centres the box in bounds: X 10, Width 400, box width 300 gives origin X 60. Y is
        // measured up from the bottom edge, so the origin is the box's lower-left corner.
        model.alfh().agut(bounds.X + (bounds.Width - model.alfh().aguy()) / 2f);
        model.alfh().aguu(bounds.Bottom - (bounds.Height - model.alfh().agva()) / 2f);
    }

    /// <summary>
    /// True for eight pairs of adjacent kind codes; ArrangeItem then counts only one series.
    /// </summary>
    private static bool UsesSingleSeriesWidth(TokenKind kind)
    {
        switch ((int)kind)
        {
            case 10:
            case 11:
            case 19:
            case 20:
            case 22:
            case 23:
            case 25:
            case 26:
            case 29:
            case 30:
            case 32:
            case 33:
            case 51:
            case 52:
            case 54:
            case 55:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Includes kind 43, unlike the barKind local in ArrangeItem, which checks only 3, 4 and 5.
    /// </summary>
    private static bool IsBarKind(TokenKind kind)
    {
        return kind == (TokenKind)3 || kind == (TokenKind)4 || kind == (TokenKind)5 || kind == (TokenKind)43;
    }

    /// <summary>
    /// Builds the box's eight corners from the stored sizes, then draws in a fixed order: floor,
    /// back and side fills, gridlines for each axis, the wall outline, and finally the same side
    /// and back paths again through aguu(). Returns early for skipped kinds or when
    /// model.alfc().hli() is true.
    /// </summary>
    internal static void ArrangeOutline(RenderContext2 context, ChartModel model, bool horizontal)
    {
        if (IsSkippedKind(model) || model.alfc().hli())
        {
            return;
        }
        float centerX = model.alfh().agvb();
        float centerY = model.alfh().agux();
        PointF center = new PointF(centerX, centerY);
        int rotation = model.__nc2356069e9d1e79ca9243781() % 90;
        if (rotation >= 45)
        {
            rotation = 90 - rotation;
        }
        int octant = model.__nc2356069e9d1e79ca9243781() / 45;

        float faceWidth;
        float depth;
        // Octants within 45 degrees of 0 or 180 keep aguy() as the front face and aguz() as depth;
        // all others swap them.
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                faceWidth = model.alfh().aguy();
                depth = model.alfh().aguz();
                break;
            default:
                faceWidth = model.alfh().aguz();
                depth = model.alfh().aguy();
                break;
        }
        // depthX uses the folded rotation, while depthY uses the raw elevation sine, so a negative
        // elevation flips the vertical offset. Depth 100 at rotation 30 gives depthX 50.
        float depthX = depth * (float)Math.Sin(rotation * Math.PI / 180.0);
        float depthY = depth * (float)Math.Sin(model.__n6208ef0f7750c111548cf90b() * Math.PI / 180.0);

        // Corners 0–3 form the base quad and 4–7 the same quad raised. Each octant places the base
        // so its span faceWidth + depthX is centred on center.X. Case 0 example: center.X 200,
        // faceWidth 300, depthX 50 gives corner X values 25, 325, 375 and 75.
        PointF[] corners = new PointF[8];
        switch (octant)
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
        // Screen Y grows downward, so subtracting agva() puts each top corner above its base
        // corner.
        for (int k = 0; k < 4; k++)
        {
            corners[k + 4].X = corners[k].X;
            corners[k + 4].Y = corners[k].Y - (float)model.alfh().agva();
        }
        // The 0.7 ratio is passed with the floor and back wall fills but not with the side wall.
        float shadeRatio = 0.7f;

        var categoryAxis = model.__n3fdba35f04dc8c462986c992();
        PointF[] axisPoints;
        if (horizontal)
        {
            // The horizontal layout draws the floor at zero elevation too; the vertical branch
            // below needs elevation above zero.
            if (model.__n6208ef0f7750c111548cf90b() >= 0)
            {
                GraphicsPath floorPath = CreatePolygonPath(corners, 0, 3, 7, 4);
                model.__nef2d127de37b942baad06145().bbiw().__n5feceb66ffc86f38d952786c(floorPath, shadeRatio);
            }
            GraphicsPath backPath = CreatePolygonPath(corners, 0, 1, 2, 3);
            model.alfi().aguv().__n5feceb66ffc86f38d952786c(backPath, shadeRatio);
            GraphicsPath sidePath = CreatePolygonPath(corners, 2, 3, 7, 6);
            model.alfj().aguv().__n5feceb66ffc86f38d952786c(sidePath);

            // Each six-point set gives the axis direction in its first pair and two further edge
            // starts. The axis flag swaps every pair, so gridlines are counted from the opposite
            // edge.
            axisPoints = model.alfd().__n73475cb40a568e8da8a045ce()
                ? SelectCorners(corners, 1, 0, 2, 3, 6, 7)
                : SelectCorners(corners, 0, 1, 3, 2, 7, 6);
            DrawAxisLines(context, model.alfd(), axisPoints);
            axisPoints = categoryAxis.__n73475cb40a568e8da8a045ce()
                ? SelectCorners(corners, 4, 0, 7, 3, 6, 2)
                : SelectCorners(corners, 0, 4, 3, 7, 2, 6);
            DrawAxisLines(context, categoryAxis, axisPoints);
            DrawWallOutline(context, model, corners, horizontal);
            model.alfj().aguu().__n5feceb66ffc86f38d952786c(sidePath);
            model.alfi().aguu().__n5feceb66ffc86f38d952786c(backPath);
        }
        else
        {
            if (model.__n6208ef0f7750c111548cf90b() > 0)
            {
                GraphicsPath floorPath = CreatePolygonPath(corners, 0, 1, 2, 3);
                model.__nef2d127de37b942baad06145().bbiw().__n5feceb66ffc86f38d952786c(floorPath, shadeRatio);
            }
            GraphicsPath sidePath = null;
            GraphicsPath backPath = null;
            PointF[] depthAxisPoints = null;
            // The octant decides which faces are back and side walls and which corners carry each
            // axis. depthAxisPoints stays null only for an octant outside 0–8; the depth
            // gridlines, outline and second pass are then all skipped.
            switch (octant)
            {
                case 0:
                case 1:
                case 8:
                    backPath = CreatePolygonPath(corners, 0, 3, 7, 4);
                    model.alfi().aguv().__n5feceb66ffc86f38d952786c(backPath, shadeRatio);
                    sidePath = CreatePolygonPath(corners, 2, 3, 7, 6);
                    model.alfj().aguv().__n5feceb66ffc86f38d952786c(sidePath);
                    axisPoints = model.alfd().__n73475cb40a568e8da8a045ce()
                        ? SelectCorners(corners, 4, 0, 7, 3, 6, 2)
                        : SelectCorners(corners, 0, 4, 3, 7, 2, 6);
                    DrawAxisLines(context, model.alfd(), axisPoints);
                    axisPoints = categoryAxis.__n73475cb40a568e8da8a045ce()
                        ? SelectCorners(corners, 1, 0, 2, 3, 6, 7)
                        : SelectCorners(corners, 0, 1, 3, 2, 7, 6);
                    DrawAxisLines(context, categoryAxis, axisPoints);
                    depthAxisPoints = model.alff().__n73475cb40a568e8da8a045ce()
                        ? SelectCorners(corners, 2, 1, 3, 0, 7, 4)
                        : SelectCorners(corners, 1, 2, 0, 3, 4, 7);
                    break;
                case 2:
                case 3:
                    backPath = CreatePolygonPath(corners, 0, 3, 7, 4);
                    model.alfi().aguv().__n5feceb66ffc86f38d952786c(backPath, shadeRatio);
                    sidePath = CreatePolygonPath(corners, 0, 1, 5, 4);
                    model.alfj().aguv().__n5feceb66ffc86f38d952786c(sidePath);
                    axisPoints = model.alfd().__n73475cb40a568e8da8a045ce()
                        ? SelectCorners(corners, 5, 1, 4, 0, 7, 3)
                        : SelectCorners(corners, 1, 5, 0, 4, 3, 7);
                    DrawAxisLines(context, model.alfd(), axisPoints);
                    axisPoints = categoryAxis.__n73475cb40a568e8da8a045ce()
                        ? SelectCorners(corners, 2, 3, 1, 0, 5, 4)
                        : SelectCorners(corners, 3, 2, 0, 1, 4, 5);
                    DrawAxisLines(context, categoryAxis, axisPoints);
                    depthAxisPoints = model.alff().__n73475cb40a568e8da8a045ce()
                        ? SelectCorners(corners, 2, 1, 3, 0, 7, 4)
                        : SelectCorners(corners, 1, 2, 0, 3, 4, 7);
                    break;
                case 4:
                case 5:
                    sidePath = CreatePolygonPath(corners, 0, 1, 5, 4);
                    model.alfj().aguv().__n5feceb66ffc86f38d952786c(sidePath);
                    backPath = CreatePolygonPath(corners, 1, 2, 6, 5);
                    model.alfi().aguv().__n5feceb66ffc86f38d952786c(backPath, shadeRatio);
                    axisPoints = model.alfd().__n73475cb40a568e8da8a045ce()
                        ? SelectCorners(corners, 4, 0, 5, 1, 6, 2)
                        : SelectCorners(corners, 0, 4, 1, 5, 2, 6);
                    DrawAxisLines(context, model.alfd(), axisPoints);
                    axisPoints = categoryAxis.__n73475cb40a568e8da8a045ce()
                        ? SelectCorners(corners, 2, 3, 1, 0, 5, 4)
                        : SelectCorners(corners, 3, 2, 0, 1, 4, 5);
                    DrawAxisLines(context, categoryAxis, axisPoints);
                    depthAxisPoints = model.alff().__n73475cb40a568e8da8a045ce()
                        ? SelectCorners(corners, 0, 3, 1, 2, 5, 6)
                        : SelectCorners(corners, 3, 0, 2, 1, 6, 5);
                    break;
                case 6:
                case 7:
                    backPath = CreatePolygonPath(corners, 1, 2, 6, 5);
                    model.alfi().aguv().__n5feceb66ffc86f38d952786c(backPath, shadeRatio);
                    sidePath = CreatePolygonPath(corners, 2, 3, 7, 6);
                    model.alfj().aguv().__n5feceb66ffc86f38d952786c(sidePath);
                    axisPoints = model.alfd().__n73475cb40a568e8da8a045ce()
                        ? SelectCorners(corners, 7, 3, 6, 2, 5, 1)
                        : SelectCorners(corners, 3, 7, 2, 6, 1, 5);
                    DrawAxisLines(context, model.alfd(), axisPoints);
                    axisPoints = categoryAxis.__n73475cb40a568e8da8a045ce()
                        ? SelectCorners(corners, 1, 0, 2, 3, 6, 7)
                        : SelectCorners(corners, 0, 1, 3, 2, 7, 6);
                    DrawAxisLines(context, categoryAxis, axisPoints);
                    depthAxisPoints = model.alff().__n73475cb40a568e8da8a045ce()
                        ? SelectCorners(corners, 0, 3, 1, 2, 5, 6)
                        : SelectCorners(corners, 3, 0, 2, 1, 6, 5);
                    break;
            }
            if (depthAxisPoints != null)
            {
                DrawAxisLines(context, model.alff(), depthAxisPoints);
                DrawWallOutline(context, model, corners, horizontal);
                model.alfj().aguu().__n5feceb66ffc86f38d952786c(sidePath);
                model.alfi().aguu().__n5feceb66ffc86f38d952786c(backPath);
            }
        }

        // An offset of 0 means the value axis crosses at its starting edge, so no extra line is
        // drawn.
        int crossOffset = GetCrossingOffset(model.alfd(), horizontal);
        if (crossOffset == 0)
        {
            return;
        }
        // Corner 2 of Geometry.albd's result anchors the line; it moves right by the offset when
        // horizontal and up when vertical.
        PointF[] plotCorners = Geometry.albd(model);
        if (horizontal)
        {
            categoryAxis.arvf().__n5feceb66ffc86f38d952786c(plotCorners[2].X + crossOffset, plotCorners[2].Y, plotCorners[2].X + crossOffset, plotCorners[2].Y - model.alfh().agva());
        }
        else
        {
            categoryAxis.arvf().__n5feceb66ffc86f38d952786c(plotCorners[2].X, plotCorners[2].Y - crossOffset, plotCorners[3].X, plotCorners[3].Y - crossOffset);
        }
    }

    /// <summary>
    /// Copies the listed corners, in the given order, into a new array; an index outside 0–7 throws
    /// IndexOutOfRangeException.
    /// </summary>
    private static PointF[] SelectCorners(PointF[] corners, params int[] indices)
    {
        PointF[] selected = new PointF[indices.Length];
        for (int k = 0; k < indices.Length; k++)
        {
            selected[k] = corners[indices[k]];
        }
        return selected;
    }

    /// <summary>
    /// Builds a closed polygon path from the listed corners in the given order.
    /// </summary>
    private static GraphicsPath CreatePolygonPath(PointF[] corners, params int[] indices)
    {
        GraphicsPath path = new GraphicsPath();
        path.AddPolygon(SelectCorners(corners, indices));
        return path;
    }

    /// <summary>
    /// Turns the axis crossing value into a pixel distance along the box. Example: min 0, max 100,
    /// crossing 25, length 400 gives 100; on a reversed axis it gives (100 - 25) / 100 * 400 = 300.
    /// The int cast truncates toward zero.
    /// </summary>
    private static int GetCrossingOffset(AxisScale axis, bool horizontal)
    {
        ChartModel chart = axis.arvd();
        bool logScale = axis.__ne7f6c011776e8db7cd330b54();
        // For a log scale, crossing, maximum and minimum all go through arvc() first, so the ratio
        // is taken in that converted space.
        double crossAt = logScale ? axis.arvc(axis.__n4b227777d4dd1fc61c6f884f()) : axis.__n4b227777d4dd1fc61c6f884f();
        double maximum = logScale ? axis.arvc(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = logScale ? axis.arvc(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
        if (axis.__n73475cb40a568e8da8a045ce())
        {
            crossAt = maximum - crossAt;
        }
        else
        {
            crossAt -= minimum;
        }
        float length = horizontal ? chart.alfh().aguy() : chart.alfh().agva();
        return (int)(crossAt / (maximum - minimum) * length);
    }

    /// <summary>
    /// Draws nothing unless elevation is above zero. It traces the same quad used as the floor in
    /// each layout: 0-3-7-4 when horizontal, 0-1-2-3 otherwise.
    /// </summary>
    private static void DrawWallOutline(RenderContext2 context, ChartModel model, PointF[] corners, bool horizontal)
    {
        if (model.__n6208ef0f7750c111548cf90b() <= 0)
        {
            return;
        }
        GraphicsPath outline = new GraphicsPath();
        if (horizontal)
        {
            outline.AddLine(corners[0], corners[3]);
            outline.AddLine(corners[3], corners[7]);
            outline.AddLine(corners[7], corners[4]);
            outline.AddLine(corners[4], corners[0]);
        }
        else
        {
            outline.AddLine(corners[0], corners[1]);
            outline.AddLine(corners[1], corners[2]);
            outline.AddLine(corners[2], corners[3]);
            outline.AddLine(corners[3], corners[0]);
        }
        model.__nef2d127de37b942baad06145().bbiv().__n5feceb66ffc86f38d952786c(outline);
    }

    /// <summary>
    /// Draws gridlines along one axis. points[0] to points[1] sets the pixel step per axis unit;
    /// each line is two segments, from points[0] to points[2] and on to points[4], all moved by the
    /// same step offset.
    /// </summary>
    private static void DrawAxisLines(RenderContext2 context, AxisScale axis, PointF[] points)
    {
        ChartModel chart = axis.arvd();
        AxisScale2 dateScale = axis.__nd4735e3a265e16eee03f5971();
        bool logScale = axis.__ne7f6c011776e8db7cd330b54();
        double maximum = logScale ? axis.arvc(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
        double minimum = logScale ? axis.arvc(axis.__nf5ca38f748a1d6eaf726b8a4()) : axis.__nf5ca38f748a1d6eaf726b8a4();
        double majorUnit = logScale ? axis.arvc(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
        double minorUnit = logScale ? axis.arvc(axis.__n4ec9599fc203d176a301536c()) : axis.__n4ec9599fc203d176a301536c();
        // Date spacing applies only when arve() is 0 and the position test matches the one in
        // ArrangeItem.
        bool dateAxis = (int)axis.arve() == 0 && axis.__n4e07408562bedb8b60ce05c1() == (LabelPosition2)2;

        // A date axis counts its span as the date difference plus one; otherwise the span is
        // maximum minus minimum.
        double steps = dateAxis
            ? LabelLayout2.DateDifference(dateScale, (int)maximum, (int)minimum, chart.__n7a61b53701befdae0eeeffae()) + 1
            : maximum - minimum;
        // Example: min 0, max 10, points[0].X 0, points[1].X 200 gives stepX 20.
        double stepX = (points[1].X - points[0].X) / steps;
        double stepY = (points[1].Y - points[0].Y) / steps;

        // The majorUnit > 0 check matters: with a unit of 0 the value would never grow and the
        // loop would not end.
        if (axis.arvg().agyw() && majorUnit > 0.0)
        {
            double value = dateAxis
                ? LabelLayout2.AddDateInterval(dateScale, axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)minimum, chart.__n7a61b53701befdae0eeeffae())
                : minimum;
            PointF first = ImageFormatResolver.ClonePoint(points[0]);
            PointF second = ImageFormatResolver.ClonePoint(points[2]);
            PointF third = ImageFormatResolver.ClonePoint(points[4]);
            // Continuing the example with majorUnit 2: lines fall at offsets 0, 2, …, 10, which is
            // x 0, 40, …, 200, six lines in all.
            while (value <= maximum)
            {
                double offset = dateAxis
                    ? LabelLayout2.DateDifference(dateScale, (int)value, (int)minimum, chart.__n7a61b53701befdae0eeeffae())
                    : value - minimum;
                first.X = points[0].X + (float)(stepX * offset);
                first.Y = points[0].Y + (float)(stepY * offset);
                second.X = points[2].X + (float)(stepX * offset);
                second.Y = points[2].Y + (float)(stepY * offset);
                third.X = points[4].X + (float)(stepX * offset);
                third.Y = points[4].Y + (float)(stepY * offset);
                axis.arvg().__n5feceb66ffc86f38d952786c(first, second);
                axis.arvg().__n5feceb66ffc86f38d952786c(second, third);
                value = dateAxis
                    ? LabelLayout2.AddDateInterval(dateScale, axis.__ne629fa6598d732768f7c726b(), (int)majorUnit, (int)value, chart.__n7a61b53701befdae0eeeffae())
                    : value + majorUnit;
            }
        }

        // Stops unless arvh().agyw() is true and minorUnit is positive; the negated test also
        // stops on NaN.
        if (!axis.arvh().agyw() || !(minorUnit > 0.0))
        {
            return;
        }
        // Minor lines start one minor unit past the minimum, not at the minimum itself.
        double minorValue = dateAxis
            ? LabelLayout2.AddDateInterval(dateScale, axis.__n9400f1b21cb527d7fa3d3eab(), (int)minorUnit, (int)minimum, chart.__n7a61b53701befdae0eeeffae())
            : minimum + minorUnit;
        PointF minorFirst = ImageFormatResolver.ClonePoint(points[0]);
        PointF minorSecond = ImageFormatResolver.ClonePoint(points[2]);
        PointF minorThird = ImageFormatResolver.ClonePoint(points[4]);
        while (minorValue <= maximum)
        {
            double offset = dateAxis
                ? LabelLayout2.DateDifference(dateScale, (int)minorValue, (int)minimum, chart.__n7a61b53701befdae0eeeffae())
                : minorValue - minimum;
            minorFirst.X = points[0].X + (float)(stepX * offset);
            minorFirst.Y = points[0].Y + (float)(stepY * offset);
            minorSecond.X = points[2].X + (float)(stepX * offset);
            minorSecond.Y = points[2].Y + (float)(stepY * offset);
            minorThird.X = points[4].X + (float)(stepX * offset);
            minorThird.Y = points[4].Y + (float)(stepY * offset);
            axis.arvh().__n5feceb66ffc86f38d952786c(minorFirst, minorSecond);
            axis.arvh().__n5feceb66ffc86f38d952786c(minorSecond, minorThird);
            minorValue = dateAxis
                ? LabelLayout2.AddDateInterval(dateScale, axis.__n9400f1b21cb527d7fa3d3eab(), (int)minorUnit, (int)minorValue, chart.__n7a61b53701befdae0eeeffae())
                : minorValue + minorUnit;
        }
    }

    /// <summary>
    /// Kinds 45 and 48 make both ArrangeItem and ArrangeOutline return without doing anything.
    /// </summary>
    private static bool IsSkippedKind(ChartModel model)
    {
        TokenKind kind = model.__n6b51d431df5d7f141cbececc();
        return kind == (TokenKind)45 || kind == (TokenKind)48;
    }

    /// <summary>
    /// True for exactly six kinds: 3, 17 and 27 at or below 27, and 34, 43 and 56 above it.
    /// </summary>
    internal static bool IsWideKind(ChartModel model)
    {
        TokenKind kind = model.__n6b51d431df5d7f141cbececc();
        if ((int)kind > 27)
        {
            return kind == (TokenKind)34 || kind == (TokenKind)43 || kind == (TokenKind)56;
        }
        return kind == (TokenKind)3 || kind == (TokenKind)17 || kind == (TokenKind)27;
    }
}
