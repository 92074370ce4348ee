/*
 * Sizes and places a 3D chart's plot box, then builds its floor, side wall, back wall and
 * gridlines from that box. LayoutItemBounds works out width, height and depth from the category
 * and series counts, gap settings, rotation and elevation, and stores them in the chart's plot
 * metrics. DrawFaces reads those same metrics to place eight projected corners, so layout has to
 * run before drawing. DrawFaces then adds face polygons to the floor and wall fill and border
 * collections and picks six corners per axis to drive DrawGridlines. When the value axis crosses
 * away from its minimum, it also adds a shifted category axis line. Both entry points return at
 * once for the two surface kinds.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Keeps no instance state: every member is static and works only on the chart and context passed
/// in.
/// </summary>
internal struct IsometricRenderer
{
    /// <summary>
    /// Fits the plot box inside bounds and writes width, height, depth, X and Y into the chart's
    /// plot metrics, where Y is the bottom edge of a vertically centred box. The horizontal flag
    /// selects bar-style layout, in which depth follows the box height instead of its width. The
    /// same metrics are later read by DrawFaces.
    /// </summary>
    internal static void LayoutItemBounds(Worksheet3 chart, Rectangle bounds, bool horizontal)
    {
        if (IsSkippedKind(chart))
            return;

        // Percent settings become fractions, so a gap width of 150 gives 1.5 and an overlap of 0
        // gives 0.
        double gapWidth = chart.GetGapWidth() / 100d;
        double overlap = chart.GetOverlap() / 100d;
        double gapDepth = chart.GetGapDepth() / 100d;
        int slots = 0;
        int categoryCount = chart.GetSeries().GetCategoryCount();
        int seriesCount = chart.GetSeries().Count;
        // Stacked kinds draw every series in one slot, so the series count used by the scale drops
        // to 1.
        bool stacked = IsStackedKind(chart.GetKind());
        if (stacked)
            seriesCount = 1;

        AxisScale categoryAxis = chart.GetCategoryAxis();
        // The slot count is the number of category positions the depth has to cover. A
        // centre-aligned category axis counts units between its minimum and maximum through
        // ChartRenderer.CountUnits; otherwise the category count is used.
        if (categoryAxis.GetAlignment() == Alignment3.Center)
        {
            // Column-shaped kinds whose axis neither crosses at maximum nor sits between ticks use
            // one slot fewer, clamped to at least 1.
            if (IsColumnShapeKind(chart.GetKind()) && !categoryAxis.CrossesAtMaximum() && !chart.IsBetweenTicks())
            {
                slots = ChartRenderer.CountUnits(categoryAxis.GetScaleInfo(), (int)categoryAxis.GetMaximum(), (int)categoryAxis.GetMinimum(), chart.GetRenderOptions());
                if (slots == 0)
                    slots = 1;
            }
            else
            {
                // The +1 counts both end positions of the axis range, so a unit count of 4 gives 5
                // slots.
                slots = ChartRenderer.CountUnits(categoryAxis.GetScaleInfo(), (int)categoryAxis.GetMaximum(), (int)categoryAxis.GetMinimum(), chart.GetRenderOptions()) + 1;
            }
        }
        else if (IsColumnShapeKind(chart.GetKind()) && !categoryAxis.CrossesAtMaximum() && !chart.IsBetweenTicks())
        {
            // For example, 5 categories give 4 slots, and a single category gives 0, which is
            // raised to 1 on the next line.
            slots = categoryCount - 1;
            if (slots == 0)
                slots = 1;
        }
        else
        {
            slots = categoryCount;
        }

        // The scale is the ratio of front extent to depth; depth is later set to width (or height)
        // divided by it, so a larger scale gives a shallower box.
        double scale = 0d;
        // Solid kinds: 4 slots, 2 series and gap width 1.5 give 4 / (2 × 1.5) ≈ 1.33. Other kinds:
        // 4 slots, 2 series, gap depth 1.5, gap width 1.5 and overlap 0 give 4 × 3.5 / 1.5 ≈ 9.33.
        if (IsSolidKind(chart))
            scale = slots / (seriesCount * gapWidth);
        else
            scale = slots * (seriesCount + gapDepth) / (gapWidth + overlap * gapWidth);

        // The absolute value makes negative elevations tilt the projected depth by the same amount
        // as positive ones.
        double elevationSin = Math.Abs(Math.Sin(chart.GetElevation() * Math.PI / 180d));
        // Rotation is folded into 0–45 degrees. For example, 70 stays 70 after the modulo and then
        // becomes 20, while 100 becomes 10.
        int angle = chart.GetRotation() % 90;
        if (angle >= 45)
            angle = 90 - angle;
        double rotationSin = Math.Sin(angle * Math.PI / 180d);
        // The octant selects which dimension faces the viewer. Rotation 100 gives octant 2 and
        // rotation 360 gives 8, which is grouped with 0.
        int octant = chart.GetRotation() / 45;
        TokenKind kind = chart.GetKind();
        LayoutMetrics metrics = chart.GetPlotMetrics();

        // With right-angle axes the box is fitted twice, once limited by the horizontal room and
        // once by the vertical room, and the pair with the smaller height is kept so that both
        // limits hold.
        if (chart.IsRightAngleAxes())
        {
            // Single-series bar kinds are shortened to 67 % and the three cone, cylinder and
            // pyramid column kinds to 65 %. The two kind lists do not overlap, so at most one
            // factor applies.
            float heightFactor = 1f;
            if (chart.GetSeries().Count == 1 && (kind == TokenKind.CylinderBar || kind == TokenKind.ConeBar || kind == TokenKind.PyramidBar || kind == TokenKind.Bar3D))
                heightFactor = 0.67f;
            if (kind == TokenKind.Cylinder || kind == TokenKind.Pyramid || kind == TokenKind.Cone)
                heightFactor = 0.65f;

            double width = 0d;
            double height = 0d;
            double altWidth = 0d;
            double altHeight = 0d;
            switch (octant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (horizontal)
                    {
                        // In horizontal layout, depth = height / scale and height = width × H / W.
                        // Solving width + depth × rotationSin = W gives this width. The
                        // alternative solves height + depth × elevationSin = H, which reduces to W
                        // / (1 + elevationSin / scale).
                        width = bounds.Width * bounds.Width / (bounds.Height * rotationSin / scale + bounds.Width);
                        altWidth = bounds.Width / (1d + elevationSin / scale);
                    }
                    else
                    {
                        // In vertical layout, depth = width / scale. Solving width + depth ×
                        // rotationSin = W gives W / (1 + rotationSin / scale). The alternative
                        // solves height + depth × elevationSin = H with height = width × H / W.
                        width = bounds.Width / (1d + rotationSin / scale);
                        altWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSin / scale + bounds.Height);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    // In these octants depth runs across the front and width recedes, matching the
                    // swap in DrawFaces. So depth + width × rotationSin = W and height + width ×
                    // elevationSin = H, the same for both orientations.
                    width = bounds.Width / (1d / scale + rotationSin);
                    altWidth = bounds.Height * bounds.Width / (bounds.Width * elevationSin + bounds.Height);
                    break;
            }

            // Both candidates keep the bounds' aspect ratio; the height is derived from each
            // width.
            height = width * bounds.Height / bounds.Width;
            altHeight = altWidth * bounds.Height / bounds.Width;
            // For example, if the horizontal fit allows a height of 200 but the vertical fit only
            // 180, the 180 pair is used so that the box fits both ways.
            if (height < altHeight)
            {
                metrics.SetWidth((float)width);
                metrics.SetHeight((float)height);
            }
            else
            {
                metrics.SetWidth((float)altWidth);
                metrics.SetHeight((float)altHeight);
            }

            // The shortening factor is applied before depth is derived, so in horizontal layout
            // the depth also shrinks with the height.
            metrics.SetHeight(metrics.GetHeight() * heightFactor);
            if (horizontal)
                metrics.SetDepth((float)(metrics.GetHeight() / scale));
            else
                metrics.SetDepth((float)(metrics.GetWidth() / scale));
            // Centres the box horizontally. Y becomes the bottom edge of the vertically centred
            // box, because DrawFaces raises the top corners from it.
            metrics.SetX(bounds.X + (bounds.Width - metrics.GetWidth()) / 2f);
            metrics.SetY(bounds.Y + bounds.Height - (bounds.Height - metrics.GetHeight()) / 2f);
            return;
        }

        // Without right-angle axes the depth percent also enters the fit; 100 gives a ratio of
        // 1.0, and the kind factors shrink it the same way the height factor does above.
        double depthRatio = chart.GetDepthPercent() / 100d;
        if (chart.GetSeries().Count == 1 && (kind == TokenKind.CylinderBar || kind == TokenKind.ConeBar || kind == TokenKind.PyramidBar || kind == TokenKind.Bar3D))
            depthRatio *= 0.67f;
        if (kind == TokenKind.Cylinder || kind == TokenKind.Pyramid || kind == TokenKind.Cone)
            depthRatio *= 0.65f;

        double faceWidth = 0d;
        double faceHeight = 0d;
        double scaledWidth = 0d;
        double scaledHeight = 0d;
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                if (horizontal)
                {
                    // Each octant group fits a front face against the width and height of bounds
                    // with depthRatio folded into the projected depth terms. Horizontal and
                    // vertical layouts fold depthRatio in at different places.
                    faceWidth = bounds.Width / (1d + rotationSin / scale / depthRatio);
                    faceHeight = bounds.Height * depthRatio / (1d + elevationSin / scale);
                }
                else
                {
                    faceWidth = bounds.Width / (1d + rotationSin / scale);
                    faceHeight = bounds.Height / (depthRatio + elevationSin / scale);
                }
                break;
            case 1:
            case 2:
            case 5:
            case 6:
                faceWidth = bounds.Width / (1d / scale + rotationSin);
                faceHeight = bounds.Height / (elevationSin + depthRatio);
                break;
        }

        // Horizontal layout divides by the depth ratio and vertical layout multiplies by it. With
        // a ratio of 0.5, vertical candidates are halved and horizontal ones doubled.
        if (horizontal)
        {
            scaledWidth = faceWidth / depthRatio;
            scaledHeight = faceHeight / depthRatio;
        }
        else
        {
            scaledWidth = faceWidth * depthRatio;
            scaledHeight = faceHeight * depthRatio;
        }

        // The smaller scaled candidate wins and its unscaled source becomes the width. The height
        // therefore always equals width × depthRatio in vertical layout and width / depthRatio in
        // horizontal layout.
        if (scaledWidth < scaledHeight)
        {
            metrics.SetWidth((float)faceWidth);
            metrics.SetHeight((float)scaledWidth);
        }
        else
        {
            metrics.SetWidth((float)faceHeight);
            metrics.SetHeight((float)scaledHeight);
        }

        // Depth follows the same rule as in the right-angle path: height / scale for horizontal
        // layout and width / scale otherwise.
        if (horizontal)
            metrics.SetDepth((float)(metrics.GetHeight() / scale));
        else
            metrics.SetDepth((float)(metrics.GetWidth() / scale));
        metrics.SetX(bounds.X + (bounds.Width - metrics.GetWidth()) / 2f);
        // bounds.Bottom equals bounds.Y + bounds.Height, so this places Y at the same bottom edge
        // as the right-angle path does.
        metrics.SetY(bounds.Bottom - (bounds.Height - metrics.GetHeight()) / 2f);
    }

    /// <summary>
    /// True only for the stacked and stacked-100 variants listed here; any other kind keeps each
    /// series in its own slot for the scale.
    /// </summary>
    private static bool IsStackedKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.ColumnStacked:
            case TokenKind.ColumnStacked100:
            case TokenKind.BarStacked:
            case TokenKind.BarStacked100:
            case TokenKind.CylinderStacked:
            case TokenKind.CylinderStacked100:
            case TokenKind.ConeStacked:
            case TokenKind.ConeStacked100:
            case TokenKind.PyramidStacked:
            case TokenKind.PyramidStacked100:
            case TokenKind.CylinderBarStacked:
            case TokenKind.CylinderBarStacked100:
            case TokenKind.ConeBarStacked:
            case TokenKind.ConeBarStacked100:
            case TokenKind.PyramidBarStacked:
            case TokenKind.PyramidBarStacked100:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Matches the four upright column kinds that take one slot fewer in LayoutItemBounds.
    /// </summary>
    private static bool IsColumnShapeKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Cylinder:
            case TokenKind.Cone:
            case TokenKind.Pyramid:
            case TokenKind.Column3D:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Reads the plot metrics set by LayoutItemBounds and builds eight corners: 0–3 form the floor
    /// quadrilateral at metrics Y, and 4–7 lie directly above them. It returns early for surface
    /// kinds or empty plot data. Faces and gridlines are not drawn here; they are appended to the
    /// chart's floor, wall and axis collections.
    /// </summary>
    internal static void DrawFaces(RenderContext context, Worksheet3 chart, bool horizontal)
    {
        if (IsSkippedKind(chart))
            return;
        if (chart.GetPlotData().IsEmpty())
            return;

        LayoutMetrics metrics = chart.GetPlotMetrics();
        float x = metrics.GetX();
        float y = metrics.GetY();
        PointF center = new PointF(x, y);
        // Uses the same 0–45 fold and octant as LayoutItemBounds, so the projection matches the
        // fitted size.
        int angle = chart.GetRotation() % 90;
        if (angle >= 45)
            angle = 90 - angle;
        int octant = chart.GetRotation() / 45;

        // Octants 0, 3, 4, 7 and 8 put width across the front and let depth recede. The other
        // octants swap the two, mirroring the swap in the layout formulas.
        float front;
        float side;
        switch (octant)
        {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                front = metrics.GetWidth();
                side = metrics.GetDepth();
                break;
            default:
                front = metrics.GetDepth();
                side = metrics.GetWidth();
                break;
        }

        // Projected offsets of the receding edge. With side 100, a folded angle of 30 and
        // elevation 15, depthX is 50 and depthY is about 25.9.
        float depthX = side * (float)Math.Sin(angle * Math.PI / 180d);
        float depthY = side * (float)Math.Sin(chart.GetElevation() * Math.PI / 180d);
        PointF[] corners = new PointF[8];
        // Each octant orders the floor corners so that the box spans front + depthX horizontally,
        // centred on center.X, and depthY vertically, centred on center.Y. Octants 0–3 build
        // rightward from the left edge; octants 4–7 build leftward from the right edge.
        switch (octant)
        {
            case 0:
            case 8:
                corners[0].X = center.X - (front + depthX) / 2f;
                corners[1].X = corners[0].X + front;
                corners[2].X = corners[1].X + depthX;
                corners[3].X = corners[0].X + depthX;
                corners[0].Y = center.Y + depthY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - depthY;
                corners[3].Y = corners[2].Y;
                break;
            case 1:
                corners[0].X = center.X - (front + depthX) / 2f;
                corners[1].X = corners[0].X + depthX;
                corners[2].X = corners[1].X + front;
                corners[3].X = corners[0].X + front;
                corners[0].Y = center.Y - depthY / 2f;
                corners[1].Y = corners[0].Y + depthY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 2:
                corners[1].X = center.X - (front + depthX) / 2f;
                corners[0].X = corners[1].X + depthX;
                corners[2].X = corners[1].X + front;
                corners[3].X = corners[0].X + front;
                corners[0].Y = center.Y - depthY / 2f;
                corners[1].Y = corners[0].Y + depthY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 3:
                corners[1].X = center.X - (front + depthX) / 2f;
                corners[0].X = corners[1].X + front;
                corners[2].X = corners[1].X + depthX;
                corners[3].X = corners[2].X + front;
                corners[0].Y = center.Y - depthY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + depthY;
                corners[3].Y = corners[2].Y;
                break;
            case 4:
                corners[0].X = center.X + (front + depthX) / 2f;
                corners[1].X = corners[0].X - front;
                corners[2].X = corners[1].X - depthX;
                corners[3].X = corners[2].X + front;
                corners[0].Y = center.Y - depthY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y + depthY;
                corners[3].Y = corners[2].Y;
                break;
            case 5:
                corners[0].X = center.X + (front + depthX) / 2f;
                corners[1].X = corners[0].X - depthX;
                corners[2].X = corners[1].X - front;
                corners[3].X = corners[0].X - front;
                corners[0].Y = center.Y + depthY / 2f;
                corners[1].Y = corners[0].Y - depthY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 6:
                corners[1].X = center.X + (front + depthX) / 2f;
                corners[0].X = corners[1].X - depthX;
                corners[2].X = corners[1].X - front;
                corners[3].X = corners[0].X - front;
                corners[0].Y = center.Y + depthY / 2f;
                corners[1].Y = corners[0].Y - depthY;
                corners[2].Y = corners[1].Y;
                corners[3].Y = corners[0].Y;
                break;
            case 7:
                corners[1].X = center.X + (front + depthX) / 2f;
                corners[0].X = corners[1].X - front;
                corners[2].X = corners[1].X - depthX;
                corners[3].X = corners[2].X - front;
                corners[0].Y = center.Y + depthY / 2f;
                corners[1].Y = corners[0].Y;
                corners[2].Y = corners[1].Y - depthY;
                corners[3].Y = corners[2].Y;
                break;
        }

        // Screen Y grows downward, so subtracting the plot height places corners 4–7 above corners
        // 0–3.
        for (int k = 0; k < 4; k++)
        {
            corners[k + 4].X = corners[k].X;
            corners[k + 4].Y = corners[k].Y - metrics.GetHeight();
        }

        // Reused for every axis. SelectCorners overwrites it before each DrawGridlines call.
        PointF[] edges = new PointF[6];
        // The floor and side wall fills get this factor, while the back wall fill is added without
        // it.
        float shade = 0.7f;

        if (horizontal)
        {
            // In horizontal layout the floor is the face 0-3-7-4, and it is filled when the
            // elevation is zero or more. Vertical layout needs a strictly positive elevation.
            if (chart.GetElevation() >= 0)
            {
                GraphicsPath floorFace = CreateFace(corners, 0, 3, 7, 4);
                chart.GetFloor().GetFill().Add(floorFace, shade);
            }

            GraphicsPath sideFace = CreateFace(corners, 0, 1, 2, 3);
            chart.GetSideWall().GetFill().Add(sideFace, shade);
            GraphicsPath backFace = CreateFace(corners, 2, 3, 7, 6);
            chart.GetBackWall().GetFill().Add(backFace);

            // Edges 0→1 give the direction along which gridlines are stepped, and edges 0, 2 and 4
            // are the three corners each gridline joins. Swapping the pair for a reversed axis
            // makes stepping start from the opposite end.
            if (chart.GetValueAxis().IsReversed())
                SelectCorners(edges, corners, 1, 0, 2, 3, 6, 7);
            else
                SelectCorners(edges, corners, 0, 1, 3, 2, 7, 6);
            DrawGridlines(context, chart.GetValueAxis(), edges);

            if (chart.GetCategoryAxis().IsReversed())
                SelectCorners(edges, corners, 4, 0, 7, 3, 6, 2);
            else
                SelectCorners(edges, corners, 0, 4, 3, 7, 2, 6);
            DrawGridlines(context, chart.GetCategoryAxis(), edges);

            // Outlines and borders are added after the gridlines, reusing the same side and back
            // paths that were filled above.
            FinishWalls(context, chart, corners, horizontal, sideFace, backFace);
        }
        else
        {
            // Both paths start as null and are assigned only by the matching octant case.
            GraphicsPath backFace = null;
            GraphicsPath sideFace = null;
            if (chart.GetElevation() > 0)
            {
                GraphicsPath floorFace = CreateFace(corners, 0, 1, 2, 3);
                chart.GetFloor().GetFill().Add(floorFace, shade);
            }

            // The octant decides which two walls face away from the viewer, and so which corners
            // form the side and back walls and each axis's gridline path.
            switch (octant)
            {
                case 0:
                case 1:
                case 8:
                    sideFace = CreateFace(corners, 0, 3, 7, 4);
                    chart.GetSideWall().GetFill().Add(sideFace, shade);
                    backFace = CreateFace(corners, 2, 3, 7, 6);
                    chart.GetBackWall().GetFill().Add(backFace);

                    // Value gridlines here run 0→3→2 along the floor and side, shifted up toward
                    // corner 4 as the value increases.
                    if (chart.GetValueAxis().IsReversed())
                        SelectCorners(edges, corners, 4, 0, 7, 3, 6, 2);
                    else
                        SelectCorners(edges, corners, 0, 4, 3, 7, 2, 6);
                    DrawGridlines(context, chart.GetValueAxis(), edges);

                    if (chart.GetCategoryAxis().IsReversed())
                        SelectCorners(edges, corners, 1, 0, 2, 3, 6, 7);
                    else
                        SelectCorners(edges, corners, 0, 1, 3, 2, 7, 6);
                    DrawGridlines(context, chart.GetCategoryAxis(), edges);

                    if (chart.GetSeriesAxis().IsReversed())
                        SelectCorners(edges, corners, 2, 1, 3, 0, 7, 4);
                    else
                        SelectCorners(edges, corners, 1, 2, 0, 3, 4, 7);
                    DrawGridlines(context, chart.GetSeriesAxis(), edges);

                    FinishWalls(context, chart, corners, horizontal, sideFace, backFace);
                    break;
                case 2:
                case 3:
                    sideFace = CreateFace(corners, 0, 3, 7, 4);
                    chart.GetSideWall().GetFill().Add(sideFace, shade);
                    backFace = CreateFace(corners, 0, 1, 5, 4);
                    chart.GetBackWall().GetFill().Add(backFace);

                    if (chart.GetValueAxis().IsReversed())
                        SelectCorners(edges, corners, 5, 1, 4, 0, 7, 3);
                    else
                        SelectCorners(edges, corners, 1, 5, 0, 4, 3, 7);
                    DrawGridlines(context, chart.GetValueAxis(), edges);

                    if (chart.GetCategoryAxis().IsReversed())
                        SelectCorners(edges, corners, 2, 3, 1, 0, 5, 4);
                    else
                        SelectCorners(edges, corners, 3, 2, 0, 1, 4, 5);
                    DrawGridlines(context, chart.GetCategoryAxis(), edges);

                    if (chart.GetSeriesAxis().IsReversed())
                        SelectCorners(edges, corners, 2, 1, 3, 0, 7, 4);
                    else
                        SelectCorners(edges, corners, 1, 2, 0, 3, 4, 7);
                    DrawGridlines(context, chart.GetSeriesAxis(), edges);

                    FinishWalls(context, chart, corners, horizontal, sideFace, backFace);
                    break;
                case 4:
                case 5:
                    backFace = CreateFace(corners, 0, 1, 5, 4);
                    chart.GetBackWall().GetFill().Add(backFace);
                    sideFace = CreateFace(corners, 1, 2, 6, 5);
                    chart.GetSideWall().GetFill().Add(sideFace, shade);

                    if (chart.GetValueAxis().IsReversed())
                        SelectCorners(edges, corners, 4, 0, 5, 1, 6, 2);
                    else
                        SelectCorners(edges, corners, 0, 4, 1, 5, 2, 6);
                    DrawGridlines(context, chart.GetValueAxis(), edges);

                    if (chart.GetCategoryAxis().IsReversed())
                        SelectCorners(edges, corners, 2, 3, 1, 0, 5, 4);
                    else
                        SelectCorners(edges, corners, 3, 2, 0, 1, 4, 5);
                    DrawGridlines(context, chart.GetCategoryAxis(), edges);

                    if (chart.GetSeriesAxis().IsReversed())
                        SelectCorners(edges, corners, 0, 3, 1, 2, 5, 6);
                    else
                        SelectCorners(edges, corners, 3, 0, 2, 1, 6, 5);
                    DrawGridlines(context, chart.GetSeriesAxis(), edges);

                    FinishWalls(context, chart, corners, horizontal, sideFace, backFace);
                    break;
                case 6:
                case 7:
                    sideFace = CreateFace(corners, 1, 2, 6, 5);
                    chart.GetSideWall().GetFill().Add(sideFace, shade);
                    backFace = CreateFace(corners, 2, 3, 7, 6);
                    chart.GetBackWall().GetFill().Add(backFace);

                    if (chart.GetValueAxis().IsReversed())
                        SelectCorners(edges, corners, 7, 3, 6, 2, 5, 1);
                    else
                        SelectCorners(edges, corners, 3, 7, 2, 6, 1, 5);
                    DrawGridlines(context, chart.GetValueAxis(), edges);

                    if (chart.GetCategoryAxis().IsReversed())
                        SelectCorners(edges, corners, 1, 0, 2, 3, 6, 7);
                    else
                        SelectCorners(edges, corners, 0, 1, 3, 2, 7, 6);
                    DrawGridlines(context, chart.GetCategoryAxis(), edges);

                    if (chart.GetSeriesAxis().IsReversed())
                        SelectCorners(edges, corners, 0, 3, 1, 2, 5, 6);
                    else
                        SelectCorners(edges, corners, 3, 0, 2, 1, 6, 5);
                    DrawGridlines(context, chart.GetSeriesAxis(), edges);

                    FinishWalls(context, chart, corners, horizontal, sideFace, backFace);
                    break;
            }
        }

        // The offset is zero when the value axis crosses at its minimum end, and then no extra
        // category axis line is needed.
        int offset = GetCrossOffset(chart.GetValueAxis(), horizontal);
        if (offset == 0)
            return;

        // The floor corners come from ProjectionHelper rather than from the local corner array.
        PointF[] floorCorners = ProjectionHelper.GetFloorCorners(chart);
        if (horizontal)
        {
            // In horizontal layout the category axis line is a vertical segment of plot height,
            // shifted right from floor corner 2 by the offset.
            chart.GetCategoryAxis().GetAxisLine().AddLine(floorCorners[2].X + offset, floorCorners[2].Y, floorCorners[2].X + offset, floorCorners[2].Y - chart.GetPlotMetrics().GetHeight());
            return;
        }

        // In vertical layout the line runs from floor corner 2 to floor corner 3, raised by the
        // offset.
        chart.GetCategoryAxis().GetAxisLine().AddLine(floorCorners[2].X, floorCorners[2].Y - offset, floorCorners[3].X, floorCorners[3].Y - offset);
    }

    /// <summary>
    /// Returns a new closed polygon path through the four chosen corners in the given order. The
    /// same path object is later added as a border by FinishWalls.
    /// </summary>
    private static GraphicsPath CreateFace(PointF[] corners, int first, int second, int third, int fourth)
    {
        GraphicsPath face = new GraphicsPath();
        face.AddPolygon(new PointF[4] { corners[first], corners[second], corners[third], corners[fourth] });
        return face;
    }

    /// <summary>
    /// PointF is a struct, so the six corners are copied by value, and changing edges does not move
    /// the corners.
    /// </summary>
    private static void SelectCorners(PointF[] edges, PointF[] corners, int e0, int e1, int e2, int e3, int e4, int e5)
    {
        edges[0] = corners[e0];
        edges[1] = corners[e1];
        edges[2] = corners[e2];
        edges[3] = corners[e3];
        edges[4] = corners[e4];
        edges[5] = corners[e5];
    }

    /// <summary>
    /// Adds the floor outline first and then the back and side wall borders, using the same paths
    /// that were added to the wall fills.
    /// </summary>
    private static void FinishWalls(RenderContext context, Worksheet3 chart, PointF[] corners, bool horizontal, GraphicsPath sideFace, GraphicsPath backFace)
    {
        DrawFloorOutline(context, chart, corners, horizontal);
        chart.GetBackWall().GetBorder().Add(backFace);
        chart.GetSideWall().GetBorder().Add(sideFace);
    }

    /// <summary>
    /// Measures the cross value from the minimum, or from the maximum when reversed, as a fraction
    /// of the range, and scales it to the plot height (vertical) or width (horizontal), truncated
    /// to int. For example, min 0, max 100, cross 25 and height 200 give 50; reversed, 100 − 25 =
    /// 75 gives 150.
    /// </summary>
    private static int GetCrossOffset(AxisScale axis, bool horizontal)
    {
        Worksheet3 chart = axis.GetChart();
        // Logarithmic axes convert the cross value, maximum and minimum through ToLog so that the
        // fraction is taken on the log scale.
        double cross = axis.IsLogarithmic() ? axis.ToLog(axis.GetCrossValue()) : axis.GetCrossValue();
        double maximum = axis.IsLogarithmic() ? axis.ToLog(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? axis.ToLog(axis.GetMinimum()) : axis.GetMinimum();

        if (axis.IsReversed())
            cross = maximum - cross;
        else
            cross -= minimum;

        float length = chart.GetPlotMetrics().GetHeight();
        if (horizontal)
            length = chart.GetPlotMetrics().GetWidth();

        return (int)(cross / (maximum - minimum) * length);
    }

    /// <summary>
    /// Draws nothing when the elevation is zero or negative. Otherwise it outlines the same
    /// quadrilateral that DrawFaces fills as the floor: 0-1-2-3 in vertical layout and 0-3-7-4 in
    /// horizontal layout.
    /// </summary>
    private static void DrawFloorOutline(RenderContext context, Worksheet3 chart, PointF[] corners, bool horizontal)
    {
        if (chart.GetElevation() <= 0)
            return;

        GraphicsPath outline = new GraphicsPath();
        if (!horizontal)
        {
            outline.AddLine(corners[0], corners[1]);
            outline.AddLine(corners[1], corners[2]);
            outline.AddLine(corners[2], corners[3]);
            outline.AddLine(corners[3], corners[0]);
        }
        else
        {
            outline.AddLine(corners[0], corners[3]);
            outline.AddLine(corners[3], corners[7]);
            outline.AddLine(corners[7], corners[4]);
            outline.AddLine(corners[4], corners[0]);
        }

        chart.GetFloor().GetBorder().Add(outline);
    }

    /// <summary>
    /// Draws each gridline as two segments, edges[0]→edges[2]→edges[4], shifted along the
    /// edges[0]→edges[1] direction in proportion to the value's distance from the minimum. Lines
    /// are appended to the axis's major or minor gridline collection.
    /// </summary>
    private static void DrawGridlines(RenderContext context, AxisScale axis, PointF[] edges)
    {
        Worksheet3 chart = axis.GetChart();
        ScaleInfo scale = axis.GetScaleInfo();
        // Logarithmic axes are converted through ToLog, so steps are even on the log scale.
        double maximum = axis.IsLogarithmic() ? axis.ToLog(axis.GetMaximum()) : axis.GetMaximum();
        double minimum = axis.IsLogarithmic() ? axis.ToLog(axis.GetMinimum()) : axis.GetMinimum();
        double majorUnit = axis.IsLogarithmic() ? axis.ToLog(axis.GetMajorUnit()) : axis.GetMajorUnit();
        double minorUnit = axis.IsLogarithmic() ? axis.ToLog(axis.GetMinorUnit()) : axis.GetMinorUnit();
        // Axis type 0 with centre alignment counts positions with ChartRenderer unit helpers
        // instead of subtracting values. The span gets +1, matching the slot count in
        // LayoutItemBounds.
        bool byTimeUnits = axis.GetAxisType() == 0 && axis.GetAlignment() == Alignment3.Center;

        double span;
        if (byTimeUnits)
            span = ChartRenderer.CountUnits(scale, (int)maximum, (int)minimum, chart.GetRenderOptions()) + 1;
        else
            span = maximum - minimum;

        // Per-unit displacement along the axis edge. A 400-pixel edge over a span of 100 moves 4
        // pixels per unit, so a value of 25 above the minimum is drawn 100 pixels along.
        double stepX = (edges[1].X - edges[0].X) / span;
        double stepY = (edges[1].Y - edges[0].Y) / span;

        // The unit must be positive; with a zero unit the numeric loop would never advance past
        // the maximum.
        if (axis.GetMajorGridlines().IsVisible() && majorUnit > 0d)
        {
            double value;
            // The unit-counting path starts one ChartRenderer.AddUnits step past the minimum,
            // while the numeric path starts at the minimum itself.
            if (byTimeUnits)
                value = ChartRenderer.AddUnits(axis.GetScaleInfo(), axis.GetMajorTimeUnit(), (int)majorUnit, (int)minimum, chart.GetRenderOptions());
            else
                value = minimum;

            // These copies are overwritten on every pass, so each AddLine call receives the
            // current positions.
            PointF start = ImageHelper.ClonePoint(edges[0]);
            PointF middle = ImageHelper.ClonePoint(edges[2]);
            PointF end = ImageHelper.ClonePoint(edges[4]);
            // The maximum is included: min 0, max 100 and major unit 20 draw lines at 0, 20, 40,
            // 60, 80 and 100.
            while (value <= maximum)
            {
                double offset;
                if (byTimeUnits)
                    offset = ChartRenderer.CountUnits(scale, (int)value, (int)minimum, chart.GetRenderOptions());
                else
                    offset = value - minimum;

                start.X = edges[0].X + (float)(stepX * offset);
                start.Y = edges[0].Y + (float)(stepY * offset);
                middle.X = edges[2].X + (float)(stepX * offset);
                middle.Y = edges[2].Y + (float)(stepY * offset);
                end.X = edges[4].X + (float)(stepX * offset);
                end.Y = edges[4].Y + (float)(stepY * offset);
                axis.GetMajorGridlines().AddLine(start, middle);
                axis.GetMajorGridlines().AddLine(middle, end);

                if (byTimeUnits)
                    value = ChartRenderer.AddUnits(axis.GetScaleInfo(), axis.GetMajorTimeUnit(), (int)majorUnit, (int)value, chart.GetRenderOptions());
                else
                    value += majorUnit;
            }
        }

        // Minor gridlines start one minor unit above the minimum, so none is drawn at the minimum
        // edge. With 0 to 10 and a minor unit of 2, lines fall at 2, 4, 6, 8 and 10.
        if (axis.GetMinorGridlines().IsVisible() && minorUnit > 0d)
        {
            double value;
            if (byTimeUnits)
                value = ChartRenderer.AddUnits(axis.GetScaleInfo(), axis.GetMinorTimeUnit(), (int)minorUnit, (int)minimum, chart.GetRenderOptions());
            else
                value = minimum + minorUnit;

            // Same placement as the major loop, but added to the minor gridline collection and
            // stepped with the minor time unit.
            PointF start = ImageHelper.ClonePoint(edges[0]);
            PointF middle = ImageHelper.ClonePoint(edges[2]);
            PointF end = ImageHelper.ClonePoint(edges[4]);
            while (value <= maximum)
            {
                double offset;
                if (byTimeUnits)
                    offset = ChartRenderer.CountUnits(scale, (int)value, (int)minimum, chart.GetRenderOptions());
                else
                    offset = value - minimum;

                start.X = edges[0].X + (float)(stepX * offset);
                start.Y = edges[0].Y + (float)(stepY * offset);
                middle.X = edges[2].X + (float)(stepX * offset);
                middle.Y = edges[2].Y + (float)(stepY * offset);
                end.X = edges[4].X + (float)(stepX * offset);
                end.Y = edges[4].Y + (float)(stepY * offset);
                axis.GetMinorGridlines().AddLine(start, middle);
                axis.GetMinorGridlines().AddLine(middle, end);

                if (byTimeUnits)
                    value = ChartRenderer.AddUnits(axis.GetScaleInfo(), axis.GetMinorTimeUnit(), (int)minorUnit, (int)value, axis.GetChart().GetRenderOptions());
                else
                    value += minorUnit;
            }
        }
    }

    /// <summary>
    /// The two surface kinds return true and are left untouched by both layout and face drawing.
    /// </summary>
    private static bool IsSkippedKind(Worksheet3 chart)
    {
        TokenKind kind = chart.GetKind();
        if (kind == TokenKind.Surface3D)
            return true;
        return kind == TokenKind.SurfaceWireframe3D;
    }

    /// <summary>
    /// These solid kinds use the simpler scale formula in LayoutItemBounds, which leaves gap depth
    /// and overlap out.
    /// </summary>
    internal static bool IsSolidKind(Worksheet3 chart)
    {
        switch (chart.GetKind())
        {
            case TokenKind.Cylinder:
            case TokenKind.Cone:
            case TokenKind.Pyramid:
            case TokenKind.Bar3D:
            case TokenKind.CylinderBar:
            case TokenKind.ConeBar:
            case TokenKind.Column3D:
            case TokenKind.PyramidBar:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the integer rectangle enclosing the points. Left and top start high and right and
    /// bottom start at 0, and all four edges are truncated to int.
    /// </summary>
    private static Rectangle GetBounds(PointF[] points)
    {
        float top = int.MaxValue;
        float bottom = 0f;
        float left = int.MaxValue;
        float right = 0f;

        for (int i = 0; i < points.Length; i++)
        {
            PointF point = points[i];
            if (point.X < left)
                left = point.X;
            if (point.X > right)
                right = point.X;
            if (point.Y < top)
                top = point.Y;
            if (point.Y > bottom)
                bottom = point.Y;
        }

        return new Rectangle((int)left, (int)top, (int)(right - left), (int)(bottom - top));
    }
}
