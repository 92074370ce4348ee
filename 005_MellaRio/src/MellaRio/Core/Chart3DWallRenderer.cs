/*
 * Sizes a 3D chart's plot box from the chart's depth, gap, height, rotation and elevation
 * settings, then draws its shaded walls, gridlines and floor border from that geometry.
 * LayoutPlotArea stores width, height, depth and an origin through the setters of the object
 * returned by chart.rbw(). DrawWalls reads its box geometry back from that same object and builds
 * an eight-corner box from it. Both methods return at once for the two chart types that
 * IsWithoutWalls matches. DrawWalls uses the octant of the rotation angle to choose which faces to
 * fill and which corner sequences to pass to DrawGridLines. DrawGridLines steps major and minor
 * positions along one wall edge and draws each line across two adjacent faces.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace MellaRio.Core
{
    /// <summary>
    /// Has no fields, so every call takes all of its input from the chart, bounds and axis
    /// arguments.
    /// </summary>
    internal struct Chart3DWallRenderer
    {
        /// <summary>
        /// Finds the largest box whose front face plus projected depth fits inside bounds. It
        /// builds two candidate sizes, one limited by the bounds width and one by the bounds
        /// height, and keeps the one with the smaller height so that both limits hold. It then
        /// centers the box in bounds. The true branch of chart.__n7e6de8310002e8a3b1672ab1()
        /// derives height from the bounds aspect ratio, while the other branch derives it from the
        /// chart's height percentage.
        /// </summary>
        internal static void LayoutPlotArea(ayk chart, Rectangle bounds, bool horizontal)
        {
            if (IsWithoutWalls(chart))
            {
                return;
            }
            // These three settings are percentages, so a value of 150 becomes 1.5.
            double depthRatio = chart.__n72e339a6c48df2d7f70e5ceb() / 100d;
            double gapWidthRatio = chart.__nf49f21b85715087a7275ff65() / 100d;
            double gapDepthRatio = chart.__n31947bfb9e0da96472aaac41() / 100d;
            int categoryCount;
            int pointCount = chart.ᜪ().ᜐ();
            int seriesCount = chart.ᜪ().Count;
            // For these chart types the depth is sized as a single series row, whatever the real
            // series count is.
            bool singleRow = IsSingleRowType(chart.__n8b3ded6986c981496ff2e029());
            if (singleRow)
            {
                seriesCount = 1;
            }
            // When rbs().ᜉ() equals sprᡒ.ᜂ, categories are counted by acj.ᜁ over the axis's
            // maximum and minimum; otherwise the point count is used.
            if (chart.rbs().ᜉ() == sprᡒ.ᜂ)
            {
                // Non-edge-aligned types, or either flag, get one more slot than the acj.ᜁ count.
                // Edge-aligned types keep the bare count.
                if (!IsEdgeAlignedType(chart.__n8b3ded6986c981496ff2e029()) || chart.rbs().ᜎ() || chart.ᜠ())
                {
                    categoryCount = acj.ᜁ(chart.rbs().ᜢ(), (int)chart.rbs().__n353581f5e56762bc03effb33(), (int)chart.rbs().__n9ba8e90e2376b82eff7294a5(), chart.__n7d47d6f177ecfcc035affa0d()) + 1;
                }
                else
                {
                    categoryCount = acj.ᜁ(chart.rbs().ᜢ(), (int)chart.rbs().__n353581f5e56762bc03effb33(), (int)chart.rbs().__n9ba8e90e2376b82eff7294a5(), chart.__n7d47d6f177ecfcc035affa0d());
                    // Raising zero to one keeps depthScale from being zero, which would make the
                    // later divisions by it infinite.
                    if (categoryCount == 0)
                    {
                        categoryCount = 1;
                    }
                }
            }
            else
            {
                if (!IsEdgeAlignedType(chart.__n8b3ded6986c981496ff2e029()) || chart.rbs().ᜎ() || chart.ᜠ())
                {
                    categoryCount = pointCount;
                }
                else
                {
                    // Edge-aligned types span one interval fewer than their points, so 5 points
                    // give 4. A single point would give 0, which the next check raises to 1.
                    categoryCount = pointCount - 1;
                    if (categoryCount == 0)
                    {
                        categoryCount = 1;
                    }
                }
            }
            double depthScale;
            // depthScale is the ratio of the box's front extent to its depth; the depth is later
            // set to extent / depthScale. Plain example: 10 categories, 1 series and 100% depth
            // give 10. Otherwise, with 10 categories, 3 series, gap depth 150%, depth 100% and gap
            // width 150%, the result is 10*(3+1.5)/(1+1.5) = 18.
            if (IsPlainDepthType(chart))
            {
                depthScale = categoryCount / (seriesCount * depthRatio);
            }
            else
            {
                depthScale = categoryCount * (seriesCount + gapDepthRatio) / (depthRatio + gapWidthRatio * depthRatio);
            }
            // The absolute value lets a negative elevation project the same vertical depth as a
            // positive one.
            double elevationSin = Math.Abs(Math.Sin(chart.__n844e20388dd97f9e974f1348() * Math.PI / 180d));
            // Folds the rotation into 0 to 45 degrees: 70 gives 20, and 100 gives 10 after the
            // modulo.
            int rotation = chart.__nb90eea43b1018d208bd0d121() % 90;
            if (rotation >= 45)
            {
                rotation = 90 - rotation;
            }
            double rotationSin = Math.Sin(rotation * Math.PI / 180d);
            // 100 degrees gives octant 2. A rotation of 360 gives 8, which is why 8 shares a case
            // with 0.
            int octant = chart.__nb90eea43b1018d208bd0d121() / 45;
            if (chart.__n7e6de8310002e8a3b1672ab1())
            {
                float heightFactor = 1f;
                // The two type lists share no type, so at most one height factor applies. It is
                // used after the fit is chosen.
                if (chart.ᜪ().Count == 1 && (chart.__n8b3ded6986c981496ff2e029() == aha.ᜑ || chart.__n8b3ded6986c981496ff2e029() == (aha)27 || chart.__n8b3ded6986c981496ff2e029() == aha.ᜢ || chart.__n8b3ded6986c981496ff2e029() == (aha)56))
                {
                    heightFactor = 0.67f;
                }
                if (chart.__n8b3ded6986c981496ff2e029() == aha.ᜃ || chart.__n8b3ded6986c981496ff2e029() == aha.ᜅ || chart.__n8b3ded6986c981496ff2e029() == aha.ᜄ)
                {
                    heightFactor = 0.65f;
                }
                double widthByWidth = 0d;
                double widthByHeight = 0d;
                // Each candidate is the front width at which the front face plus the projected
                // depth offset (sine times extent divided by depthScale) exactly fills one bound
                // dimension. Example, vertical: W=400, rotationSin=0.5 and depthScale=10 give
                // 400/1.05, about 381.
                switch (octant)
                {
                    case 0:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                        if (horizontal)
                        {
                            widthByWidth = bounds.Width * bounds.Width / (bounds.Height * rotationSin / depthScale + bounds.Width);
                            widthByHeight = bounds.Width / (1d + elevationSin / depthScale);
                        }
                        else
                        {
                            widthByWidth = bounds.Width / (1d + rotationSin / depthScale);
                            widthByHeight = bounds.Height * bounds.Width / (bounds.Width * elevationSin / depthScale + bounds.Height);
                        }
                        break;
                    case 1:
                    case 2:
                    case 5:
                    case 6:
                        // In these octants the width and depth roles swap. The depth term becomes
                        // 1/depthScale and the rotation sine is no longer divided.
                        widthByWidth = bounds.Width / (1d / depthScale + rotationSin);
                        widthByHeight = bounds.Height * bounds.Width / (bounds.Width * elevationSin + bounds.Height);
                        break;
                }
                // Both candidates keep the bounds aspect ratio. The one with the smaller height is
                // the tighter fit, so it is stored.
                double heightByWidth = widthByWidth * bounds.Height / bounds.Width;
                double heightByHeight = widthByHeight * bounds.Height / bounds.Width;
                if (heightByWidth < heightByHeight)
                {
                    chart.rbw().ᜂ((float)widthByWidth);
                    chart.rbw().ᜄ((float)heightByWidth);
                }
                else
                {
                    chart.rbw().ᜂ((float)widthByHeight);
                    chart.rbw().ᜄ((float)heightByHeight);
                }
                // Only the height is scaled by heightFactor, after the fit has been chosen, so the
                // width keeps its fitted value.
                chart.rbw().ᜄ(chart.rbw().ᜌ() * heightFactor);
                aug plotArea = chart.rbw();
                float depthSize;
                // A horizontal box takes its depth from the height; otherwise the depth comes from
                // the width.
                if (horizontal)
                {
                    depthSize = (float)(chart.rbw().ᜌ() / depthScale);
                }
                else
                {
                    depthSize = (float)(chart.rbw().ᜀ() / depthScale);
                }
                plotArea.ᜃ(depthSize);
                // Centers the box horizontally and stores its bottom edge. With bounds Y=0 and
                // H=300 and a box height of 200, the stored value is 300-50=250.
                chart.rbw().ᜁ(bounds.X + (bounds.Width - chart.rbw().ᜀ()) / 2f);
                chart.rbw().ᜀ(bounds.Y + bounds.Height - (bounds.Height - chart.rbw().ᜌ()) / 2f);
                return;
            }
            // A percentage such as 50 becomes 0.5. The type multipliers below reduce this ratio
            // rather than replace it.
            double heightRatio = chart.__n956e6de7a9f35b6174829277() / 100d;
            if (chart.ᜪ().Count == 1 && (chart.__n8b3ded6986c981496ff2e029() == aha.ᜑ || chart.__n8b3ded6986c981496ff2e029() == (aha)27 || chart.__n8b3ded6986c981496ff2e029() == aha.ᜢ || chart.__n8b3ded6986c981496ff2e029() == (aha)56))
            {
                heightRatio *= 0.67f;
            }
            if (chart.__n8b3ded6986c981496ff2e029() == aha.ᜃ || chart.__n8b3ded6986c981496ff2e029() == aha.ᜅ || chart.__n8b3ded6986c981496ff2e029() == aha.ᜄ)
            {
                heightRatio *= 0.65f;
            }
            double fitWidth = 0d;
            double fitWidthHeight;
            double fitHeight = 0d;
            double fitHeightHeight;
            switch (octant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (horizontal)
                    {
                        // For a horizontal box the rotation term is also divided by heightRatio,
                        // because the extent that projects depth is the height, which is
                        // width/heightRatio here.
                        fitWidth = bounds.Width / (1d + rotationSin / depthScale / heightRatio);
                        fitHeight = bounds.Height * heightRatio / (1d + elevationSin / depthScale);
                    }
                    else
                    {
                        fitWidth = bounds.Width / (1d + rotationSin / depthScale);
                        fitHeight = bounds.Height / (heightRatio + elevationSin / depthScale);
                    }
                    break;
                case 1:
                case 2:
                case 5:
                case 6:
                    fitWidth = bounds.Width / (1d / depthScale + rotationSin);
                    fitHeight = bounds.Height / (elevationSin + heightRatio);
                    break;
            }
            // Derives height from each candidate width. With fitWidth 300 and heightRatio 0.5, a
            // vertical box gets 150 and a horizontal box gets 600.
            if (horizontal)
            {
                fitWidthHeight = fitWidth / heightRatio;
                fitHeightHeight = fitHeight / heightRatio;
            }
            else
            {
                fitWidthHeight = fitWidth * heightRatio;
                fitHeightHeight = fitHeight * heightRatio;
            }
            // As in the other branch, the smaller resulting height marks the candidate that fits
            // both bound dimensions.
            if (fitWidthHeight < fitHeightHeight)
            {
                chart.rbw().ᜂ((float)fitWidth);
                chart.rbw().ᜄ((float)fitWidthHeight);
            }
            else
            {
                chart.rbw().ᜂ((float)fitHeight);
                chart.rbw().ᜄ((float)fitHeightHeight);
            }
            aug area = chart.rbw();
            float depth;
            if (horizontal)
            {
                depth = (float)(chart.rbw().ᜌ() / depthScale);
            }
            else
            {
                depth = (float)(chart.rbw().ᜀ() / depthScale);
            }
            area.ᜃ(depth);
            chart.rbw().ᜁ(bounds.X + (bounds.Width - chart.rbw().ᜀ()) / 2f);
            // Uses bounds.Bottom, the same value as bounds.Y + bounds.Height in the other branch.
            chart.rbw().ᜀ(bounds.Bottom - (bounds.Height - chart.rbw().ᜌ()) / 2f);
        }
        /// <summary>
        /// Returns true for the sixteen listed types and false for all others.
        /// </summary>
        private static bool IsSingleRowType(aha chartType)
        {
            switch (chartType)
            {
                case aha.ᜊ:
                case aha.ᜋ:
                case (aha)19:
                case (aha)20:
                case (aha)22:
                case (aha)23:
                case (aha)25:
                case (aha)26:
                case (aha)29:
                case (aha)30:
                case aha.ᜠ:
                case aha.ᜡ:
                case (aha)51:
                case (aha)52:
                case (aha)54:
                case (aha)55:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// These four types are the ones whose category count drops by one in LayoutPlotArea.
        /// </summary>
        private static bool IsEdgeAlignedType(aha chartType)
        {
            return chartType == aha.ᜃ || chartType == aha.ᜄ || chartType == aha.ᜅ || chartType == aha.ᜫ;
        }
        /// <summary>
        /// Returns early for chart types without walls and when chart.ᝄ().fiw() is true. The order
        /// is: fill the faces, draw the gridlines over them, draw the floor border, then outline
        /// the faces through the ᜂ() objects so the outlines lie on top. A final line is drawn only
        /// when GetCrossOffset is nonzero.
        /// </summary>
        internal static void DrawWalls(hh graphics, ayk chart, bool horizontal)
        {
            if (IsWithoutWalls(chart))
            {
                return;
            }
            if (chart.ᝄ().fiw())
            {
                return;
            }
            float centerX = chart.rbw().ᜍ();
            float centerY = chart.rbw().ᜅ();
            PointF center = new PointF(centerX, centerY);
            int rotation = chart.__nb90eea43b1018d208bd0d121() % 90;
            if (rotation >= 45)
            {
                rotation = 90 - rotation;
            }
            int octant = chart.__nb90eea43b1018d208bd0d121() / 45;
            float width;
            float depth;
            // In these octants the front width comes from ᜀ() and the depth from ᜊ(). The default
            // case swaps them, and it also covers any octant outside 0 to 8.
            switch (octant)
            {
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    width = chart.rbw().ᜀ();
                    depth = chart.rbw().ᜊ();
                    break;
                default:
                    width = chart.rbw().ᜊ();
                    depth = chart.rbw().ᜀ();
                    break;
            }
            // Unlike the layout, the elevation sine keeps its sign here, so a negative elevation
            // gives a negative depthY and flips the vertical direction of the depth offsets.
            float depthX = depth * (float)Math.Sin(rotation * Math.PI / 180d);
            float depthY = depth * (float)Math.Sin(chart.__n844e20388dd97f9e974f1348() * Math.PI / 180d);
            // Indexes 0 to 3 form the base parallelogram, and 4 to 7 are filled in below as the
            // same points raised by the box height.
            PointF[] corners = new PointF[8];
            switch (octant)
            {
                case 0:
                case 8:
                    // Example: with center (200,150), width 100, depthX 20 and depthY 10, the X
                    // values are 140, 240, 260 and 160, and the Y values are 155, 155, 145 and
                    // 145.
                    corners[0].X = center.X - (width + depthX) / 2f;
                    corners[1].X = corners[0].X + width;
                    corners[2].X = corners[1].X + depthX;
                    corners[3].X = corners[0].X + depthX;
                    corners[0].Y = center.Y + depthY / 2f;
                    corners[1].Y = corners[0].Y;
                    corners[2].Y = corners[1].Y - depthY;
                    corners[3].Y = corners[2].Y;
                    break;
                case 1:
                    corners[0].X = center.X - (width + depthX) / 2f;
                    corners[1].X = corners[0].X + depthX;
                    corners[2].X = corners[1].X + width;
                    corners[3].X = corners[0].X + width;
                    corners[0].Y = center.Y - depthY / 2f;
                    corners[1].Y = corners[0].Y + depthY;
                    corners[2].Y = corners[1].Y;
                    corners[3].Y = corners[0].Y;
                    break;
                case 2:
                    // Here the anchor is corners[1] rather than corners[0]. This changes which
                    // index lies at the left edge, and the later face and gridline indexes depend
                    // on it.
                    corners[1].X = center.X - (width + depthX) / 2f;
                    corners[0].X = corners[1].X + depthX;
                    corners[2].X = corners[1].X + width;
                    corners[3].X = corners[0].X + width;
                    corners[0].Y = center.Y - depthY / 2f;
                    corners[1].Y = corners[0].Y + depthY;
                    corners[2].Y = corners[1].Y;
                    corners[3].Y = corners[0].Y;
                    break;
                case 3:
                    corners[1].X = center.X - (width + depthX) / 2f;
                    corners[0].X = corners[1].X + width;
                    corners[2].X = corners[1].X + depthX;
                    corners[3].X = corners[2].X + width;
                    corners[0].Y = center.Y - depthY / 2f;
                    corners[1].Y = corners[0].Y;
                    corners[2].Y = corners[1].Y + depthY;
                    corners[3].Y = corners[2].Y;
                    break;
                case 4:
                    // Octants 4 to 7 start from the right edge (center plus half the span) and
                    // subtract, mirroring octants 0 to 3.
                    corners[0].X = center.X + (width + depthX) / 2f;
                    corners[1].X = corners[0].X - width;
                    corners[2].X = corners[1].X - depthX;
                    corners[3].X = corners[2].X + width;
                    corners[0].Y = center.Y - depthY / 2f;
                    corners[1].Y = corners[0].Y;
                    corners[2].Y = corners[1].Y + depthY;
                    corners[3].Y = corners[2].Y;
                    break;
                case 5:
                    corners[0].X = center.X + (width + depthX) / 2f;
                    corners[1].X = corners[0].X - depthX;
                    corners[2].X = corners[1].X - width;
                    corners[3].X = corners[0].X - width;
                    corners[0].Y = center.Y + depthY / 2f;
                    corners[1].Y = corners[0].Y - depthY;
                    corners[2].Y = corners[1].Y;
                    corners[3].Y = corners[0].Y;
                    break;
                case 6:
                    corners[1].X = center.X + (width + depthX) / 2f;
                    corners[0].X = corners[1].X - depthX;
                    corners[2].X = corners[1].X - width;
                    corners[3].X = corners[0].X - width;
                    corners[0].Y = center.Y + depthY / 2f;
                    corners[1].Y = corners[0].Y - depthY;
                    corners[2].Y = corners[1].Y;
                    corners[3].Y = corners[0].Y;
                    break;
                case 7:
                    corners[1].X = center.X + (width + depthX) / 2f;
                    corners[0].X = corners[1].X - width;
                    corners[2].X = corners[1].X - depthX;
                    corners[3].X = corners[2].X - width;
                    corners[0].Y = center.Y + depthY / 2f;
                    corners[1].Y = corners[0].Y;
                    corners[2].Y = corners[1].Y - depthY;
                    corners[3].Y = corners[2].Y;
                    break;
            }
            // Each top corner k+4 is directly above base corner k. Screen Y grows downward, so the
            // height is subtracted.
            for (int k = 0; k < 4; k++)
            {
                corners[k + 4].X = corners[k].X;
                corners[k + 4].Y = corners[k].Y - chart.rbw().ᜌ();
            }
            // Passed only to the fills of the shaded faces; the plain wall is filled without it.
            float shade = 0.7f;
            if (horizontal)
            {
                // The face 0-3-7-4 is filled through ᜤ() only when the elevation is not negative.
                if (chart.__n844e20388dd97f9e974f1348() >= 0)
                {
                    GraphicsPath topPath = CreatePolygonPath(corners[0], corners[3], corners[7], corners[4]);
                    chart.ᜤ().ᜄ().ᜀ(topPath, shade);
                }
                GraphicsPath floorPath = CreatePolygonPath(corners[0], corners[1], corners[2], corners[3]);
                chart.ᜥ().ᜋ().ᜀ(floorPath, shade);
                GraphicsPath sidePath = CreatePolygonPath(corners[2], corners[3], corners[7], corners[6]);
                chart.ᜋ().ᜋ().ᜀ(sidePath);
                // In each six-point sequence, the first pair sets the edge along which positions
                // step, and the points at 2 and 4 start the two segments of each line. When the
                // axis's ᜐ() is true each pair is listed in reverse, so stepping starts from the
                // other end.
                DrawGridLines(graphics, chart.rbv(), chart.rbv().ᜐ() ? Pick(corners, 1, 0, 2, 3, 6, 7) : Pick(corners, 0, 1, 3, 2, 7, 6));
                DrawGridLines(graphics, chart.rbs(), chart.rbs().ᜐ() ? Pick(corners, 4, 0, 7, 3, 6, 2) : Pick(corners, 0, 4, 3, 7, 2, 6));
                DrawFloorBorder(graphics, chart, corners, horizontal);
                // Outlines are drawn after the gridlines and border so that the face edges overlay
                // them.
                chart.ᜋ().ᜂ().ᜀ(sidePath);
                chart.ᜥ().ᜂ().ᜀ(floorPath);
            }
            else
            {
                // The vertical branch fills the floor only for elevation strictly above zero,
                // whereas the horizontal branch also fills at zero.
                if (chart.__n844e20388dd97f9e974f1348() > 0)
                {
                    GraphicsPath floorPath = CreatePolygonPath(corners[0], corners[1], corners[2], corners[3]);
                    chart.ᜤ().ᜄ().ᜀ(floorPath, shade);
                }
                GraphicsPath shadedWall;
                GraphicsPath plainWall;
                // Each octant pair picks its two visible walls. Unlike the horizontal branch, this
                // branch also draws gridlines for the ᜯ() axis.
                switch (octant)
                {
                    case 0:
                    case 1:
                    case 8:
                        shadedWall = CreatePolygonPath(corners[0], corners[3], corners[7], corners[4]);
                        chart.ᜥ().ᜋ().ᜀ(shadedWall, shade);
                        plainWall = CreatePolygonPath(corners[2], corners[3], corners[7], corners[6]);
                        chart.ᜋ().ᜋ().ᜀ(plainWall);
                        DrawGridLines(graphics, chart.rbv(), chart.rbv().ᜐ() ? Pick(corners, 4, 0, 7, 3, 6, 2) : Pick(corners, 0, 4, 3, 7, 2, 6));
                        DrawGridLines(graphics, chart.rbs(), chart.rbs().ᜐ() ? Pick(corners, 1, 0, 2, 3, 6, 7) : Pick(corners, 0, 1, 3, 2, 7, 6));
                        DrawGridLines(graphics, chart.ᜯ(), chart.ᜯ().ᜐ() ? Pick(corners, 2, 1, 3, 0, 7, 4) : Pick(corners, 1, 2, 0, 3, 4, 7));
                        DrawFloorBorder(graphics, chart, corners, horizontal);
                        chart.ᜋ().ᜂ().ᜀ(plainWall);
                        chart.ᜥ().ᜂ().ᜀ(shadedWall);
                        break;
                    case 2:
                    case 3:
                        shadedWall = CreatePolygonPath(corners[0], corners[3], corners[7], corners[4]);
                        chart.ᜥ().ᜋ().ᜀ(shadedWall, shade);
                        plainWall = CreatePolygonPath(corners[0], corners[1], corners[5], corners[4]);
                        chart.ᜋ().ᜋ().ᜀ(plainWall);
                        DrawGridLines(graphics, chart.rbv(), chart.rbv().ᜐ() ? Pick(corners, 5, 1, 4, 0, 7, 3) : Pick(corners, 1, 5, 0, 4, 3, 7));
                        DrawGridLines(graphics, chart.rbs(), chart.rbs().ᜐ() ? Pick(corners, 2, 3, 1, 0, 5, 4) : Pick(corners, 3, 2, 0, 1, 4, 5));
                        DrawGridLines(graphics, chart.ᜯ(), chart.ᜯ().ᜐ() ? Pick(corners, 2, 1, 3, 0, 7, 4) : Pick(corners, 1, 2, 0, 3, 4, 7));
                        DrawFloorBorder(graphics, chart, corners, horizontal);
                        chart.ᜋ().ᜂ().ᜀ(plainWall);
                        chart.ᜥ().ᜂ().ᜀ(shadedWall);
                        break;
                    case 4:
                    case 5:
                        plainWall = CreatePolygonPath(corners[0], corners[1], corners[5], corners[4]);
                        chart.ᜋ().ᜋ().ᜀ(plainWall);
                        shadedWall = CreatePolygonPath(corners[1], corners[2], corners[6], corners[5]);
                        chart.ᜥ().ᜋ().ᜀ(shadedWall, shade);
                        DrawGridLines(graphics, chart.rbv(), chart.rbv().ᜐ() ? Pick(corners, 4, 0, 5, 1, 6, 2) : Pick(corners, 0, 4, 1, 5, 2, 6));
                        DrawGridLines(graphics, chart.rbs(), chart.rbs().ᜐ() ? Pick(corners, 2, 3, 1, 0, 5, 4) : Pick(corners, 3, 2, 0, 1, 4, 5));
                        DrawGridLines(graphics, chart.ᜯ(), chart.ᜯ().ᜐ() ? Pick(corners, 0, 3, 1, 2, 5, 6) : Pick(corners, 3, 0, 2, 1, 6, 5));
                        DrawFloorBorder(graphics, chart, corners, horizontal);
                        chart.ᜋ().ᜂ().ᜀ(plainWall);
                        chart.ᜥ().ᜂ().ᜀ(shadedWall);
                        break;
                    case 6:
                    case 7:
                        shadedWall = CreatePolygonPath(corners[1], corners[2], corners[6], corners[5]);
                        chart.ᜥ().ᜋ().ᜀ(shadedWall, shade);
                        plainWall = CreatePolygonPath(corners[2], corners[3], corners[7], corners[6]);
                        chart.ᜋ().ᜋ().ᜀ(plainWall);
                        DrawGridLines(graphics, chart.rbv(), chart.rbv().ᜐ() ? Pick(corners, 7, 3, 6, 2, 5, 1) : Pick(corners, 3, 7, 2, 6, 1, 5));
                        DrawGridLines(graphics, chart.rbs(), chart.rbs().ᜐ() ? Pick(corners, 1, 0, 2, 3, 6, 7) : Pick(corners, 0, 1, 3, 2, 7, 6));
                        DrawGridLines(graphics, chart.ᜯ(), chart.ᜯ().ᜐ() ? Pick(corners, 0, 3, 1, 2, 5, 6) : Pick(corners, 3, 0, 2, 1, 6, 5));
                        DrawFloorBorder(graphics, chart, corners, horizontal);
                        chart.ᜋ().ᜂ().ᜀ(plainWall);
                        chart.ᜥ().ᜂ().ᜀ(shadedWall);
                        break;
                }
            }
            // The cross offset is measured on rbv(). The line is drawn through rbs().tsi() and
            // skipped when the offset truncates to zero.
            int crossOffset = GetCrossOffset(chart.rbv(), horizontal);
            if (crossOffset == 0)
            {
                return;
            }
            PointF[] plotCorners = ayi.ᜄ(chart);
            if (horizontal)
            {
                // A horizontal box gets a vertical line spanning the box height at the offset X.
                // Otherwise a line between plot corners 2 and 3 is raised by the offset.
                chart.rbs().tsi().ᜀ(plotCorners[2].X + crossOffset, plotCorners[2].Y, plotCorners[2].X + crossOffset, plotCorners[2].Y - chart.rbw().ᜌ());
                return;
            }
            chart.rbs().tsi().ᜀ(plotCorners[2].X, plotCorners[2].Y - crossOffset, plotCorners[3].X, plotCorners[3].Y - crossOffset);
        }
        /// <summary>
        /// Builds a new closed polygon path on each call.
        /// </summary>
        private static GraphicsPath CreatePolygonPath(params PointF[] points)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(points);
            return path;
        }
        /// <summary>
        /// Copies the PointF values into a new array in the requested order; an index may repeat.
        /// </summary>
        private static PointF[] Pick(PointF[] corners, params int[] indices)
        {
            PointF[] picked = new PointF[indices.Length];
            for (int k = 0; k < indices.Length; k++)
            {
                picked[k] = corners[indices[k]];
            }
            return picked;
        }
        /// <summary>
        /// Converts the axis cross value into a pixel distance from the axis start. When ᜍ() is
        /// true every value first passes through ᜅ(). Example: min 0, max 100, cross 25 and length
        /// 200 give 50; a reversed axis (ᜐ() true) gives (100-25)/100*200 = 150. The int cast
        /// truncates toward zero.
        /// </summary>
        private static int GetCrossOffset(sprᤵ axis, bool horizontal)
        {
            ayk chart = axis.tsh();
            double crossValue = axis.ᜍ() ? axis.ᜅ(axis.__nf49f21b85715087a7275ff65()) : axis.__nf49f21b85715087a7275ff65();
            double maxValue = axis.ᜍ() ? axis.ᜅ(axis.__n353581f5e56762bc03effb33()) : axis.__n353581f5e56762bc03effb33();
            double minValue = axis.ᜍ() ? axis.ᜅ(axis.__n9ba8e90e2376b82eff7294a5()) : axis.__n9ba8e90e2376b82eff7294a5();
            if (axis.ᜐ())
            {
                crossValue = maxValue - crossValue;
            }
            else
            {
                crossValue -= minValue;
            }
            // Uses the box height, or the width when the box is horizontal.
            float length = chart.rbw().ᜌ();
            if (horizontal)
            {
                length = chart.rbw().ᜀ();
            }
            return (int)(crossValue / (maxValue - minValue) * length);
        }
        /// <summary>
        /// Does nothing when the elevation is zero or below. A vertical box outlines the floor
        /// 0-1-2-3, and a horizontal one outlines the face 0-3-7-4.
        /// </summary>
        private static void DrawFloorBorder(hh graphics, ayk chart, PointF[] corners, bool horizontal)
        {
            if (chart.__n844e20388dd97f9e974f1348() <= 0)
            {
                return;
            }
            GraphicsPath border = new GraphicsPath();
            if (!horizontal)
            {
                border.AddLine(corners[0], corners[1]);
                border.AddLine(corners[1], corners[2]);
                border.AddLine(corners[2], corners[3]);
                border.AddLine(corners[3], corners[0]);
            }
            else
            {
                border.AddLine(corners[0], corners[3]);
                border.AddLine(corners[3], corners[7]);
                border.AddLine(corners[7], corners[4]);
                border.AddLine(corners[4], corners[0]);
            }
            chart.ᜤ().ᜀ().ᜀ(border);
        }
        /// <summary>
        /// Divides the edge from wallCorners[0] to wallCorners[1] into steps units and draws each
        /// line from the point at that offset near corner 2 to the matching point near corner 4, as
        /// two segments. Example: min 0, max 100 and major unit 20 give 100 steps and positions 0,
        /// 20, ..., 100, which is six lines, each at position/100 of the edge.
        /// </summary>
        private static void DrawGridLines(hh graphics, sprᤵ axis, PointF[] wallCorners)
        {
            ayk chart = axis.tsh();
            sprᬲ axisKind = axis.ᜢ();
            double maxValue = axis.ᜍ() ? axis.ᜅ(axis.__n353581f5e56762bc03effb33()) : axis.__n353581f5e56762bc03effb33();
            double minValue = axis.ᜍ() ? axis.ᜅ(axis.__n9ba8e90e2376b82eff7294a5()) : axis.__n9ba8e90e2376b82eff7294a5();
            double majorUnit = axis.ᜍ() ? axis.ᜅ(axis.ᜈ()) : axis.ᜈ();
            double minorUnit = axis.ᜍ() ? axis.ᜅ(axis.__n01485efd6a05ab365aec7ee8()) : axis.__n01485efd6a05ab365aec7ee8();
            double steps;
            // When ᑑ() is 0 and ᜉ() is sprᡒ.ᜂ, positions and offsets are counted through acj
            // rather than by plain subtraction, here with one added slot.
            if ((int)axis.ᜑ() == 0 && axis.ᜉ() == sprᡒ.ᜂ)
            {
                steps = acj.ᜁ(axisKind, (int)maxValue, (int)minValue, chart.__n7d47d6f177ecfcc035affa0d()) + 1;
            }
            else
            {
                steps = maxValue - minValue;
            }
            double stepX = (wallCorners[1].X - wallCorners[0].X) / steps;
            double stepY = (wallCorners[1].Y - wallCorners[0].Y) / steps;
            // Requiring majorUnit above zero matters for the plain branch: a step of zero would
            // never pass maxValue and the loop would not end.
            if (axis.ᜀ().ᜂ() && majorUnit > 0d)
            {
                double position;
                if ((int)axis.ᜑ() == 0 && axis.ᜉ() == sprᡒ.ᜂ)
                {
                    position = acj.ᜀ(axis.ᜢ(), axis.ᜡ(), (int)majorUnit, (int)minValue, chart.__n7d47d6f177ecfcc035affa0d());
                }
                else
                {
                    position = minValue;
                }
                // These three points are reassigned on every pass before use.
                PointF first = sprᥠ.ᜀ(wallCorners[0]);
                PointF second = sprᥠ.ᜀ(wallCorners[2]);
                PointF third = sprᥠ.ᜀ(wallCorners[4]);
                while (position <= maxValue)
                {
                    double offset;
                    if ((int)axis.ᜑ() == 0 && axis.ᜉ() == sprᡒ.ᜂ)
                    {
                        offset = acj.ᜁ(axisKind, (int)position, (int)minValue, chart.__n7d47d6f177ecfcc035affa0d());
                    }
                    else
                    {
                        offset = position - minValue;
                    }
                    first.X = wallCorners[0].X + (float)(stepX * offset);
                    first.Y = wallCorners[0].Y + (float)(stepY * offset);
                    second.X = wallCorners[2].X + (float)(stepX * offset);
                    second.Y = wallCorners[2].Y + (float)(stepY * offset);
                    third.X = wallCorners[4].X + (float)(stepX * offset);
                    third.Y = wallCorners[4].Y + (float)(stepY * offset);
                    // The two segments share the middle point, so each line bends where the two
                    // faces meet.
                    axis.ᜀ().ᜀ(first, second);
                    axis.ᜀ().ᜀ(second, third);
                    if ((int)axis.ᜑ() == 0 && axis.ᜉ() == sprᡒ.ᜂ)
                    {
                        position = acj.ᜀ(axis.ᜢ(), axis.ᜡ(), (int)majorUnit, (int)position, chart.__n7d47d6f177ecfcc035affa0d());
                    }
                    else
                    {
                        position += majorUnit;
                    }
                }
            }
            // The same unit guard applies to the minor lines, which use ᜊ() in place of ᜀ().
            if (!axis.ᜊ().ᜂ() || !(minorUnit > 0d))
            {
                return;
            }
            double minorPosition;
            if ((int)axis.ᜑ() == 0 && axis.ᜉ() == sprᡒ.ᜂ)
            {
                minorPosition = acj.ᜀ(axis.ᜢ(), axis.__ndaa8f60f065c43639695d66b(), (int)minorUnit, (int)minValue, chart.__n7d47d6f177ecfcc035affa0d());
            }
            else
            {
                // Minor lines start one unit above the minimum, so min 0 with minor unit 5 puts
                // the first one at 5.
                minorPosition = minValue + minorUnit;
            }
            PointF minorFirst = sprᥠ.ᜀ(wallCorners[0]);
            PointF minorSecond = sprᥠ.ᜀ(wallCorners[2]);
            PointF minorThird = sprᥠ.ᜀ(wallCorners[4]);
            while (minorPosition <= maxValue)
            {
                double minorOffset;
                if ((int)axis.ᜑ() == 0 && axis.ᜉ() == sprᡒ.ᜂ)
                {
                    minorOffset = acj.ᜁ(axisKind, (int)minorPosition, (int)minValue, chart.__n7d47d6f177ecfcc035affa0d());
                }
                else
                {
                    minorOffset = minorPosition - minValue;
                }
                minorFirst.X = wallCorners[0].X + (float)(stepX * minorOffset);
                minorFirst.Y = wallCorners[0].Y + (float)(stepY * minorOffset);
                minorSecond.X = wallCorners[2].X + (float)(stepX * minorOffset);
                minorSecond.Y = wallCorners[2].Y + (float)(stepY * minorOffset);
                minorThird.X = wallCorners[4].X + (float)(stepX * minorOffset);
                minorThird.Y = wallCorners[4].Y + (float)(stepY * minorOffset);
                axis.ᜊ().ᜀ(minorFirst, minorSecond);
                axis.ᜊ().ᜀ(minorSecond, minorThird);
                if ((int)axis.ᜑ() == 0 && axis.ᜉ() == sprᡒ.ᜂ)
                {
                    minorPosition = acj.ᜀ(axis.ᜢ(), axis.__ndaa8f60f065c43639695d66b(), (int)minorUnit, (int)minorPosition, axis.tsh().__n7d47d6f177ecfcc035affa0d());
                }
                else
                {
                    minorPosition += minorUnit;
                }
            }
        }
        /// <summary>
        /// Only these two chart types are laid out and drawn without walls.
        /// </summary>
        private static bool IsWithoutWalls(ayk chart)
        {
            aha chartType = chart.__n8b3ded6986c981496ff2e029();
            return chartType == aha.ᜭ || chartType == aha.ᜰ;
        }
        /// <summary>
        /// Selects the simpler depthScale formula in LayoutPlotArea. Because the test is strictly
        /// greater than 27, type 27 falls into the second list.
        /// </summary>
        internal static bool IsPlainDepthType(ayk chart)
        {
            aha chartType = chart.__n8b3ded6986c981496ff2e029();
            if ((int)chartType > 27)
            {
                return chartType == aha.ᜢ || chartType == aha.ᜫ || chartType == (aha)56;
            }
            return chartType == aha.ᜃ || chartType == aha.ᜑ || chartType == (aha)27;
        }
        /// <summary>
        /// Returns the truncated integer rectangle covering all points. Right and bottom start at
        /// 0, so the rectangle always reaches at least 0 on both axes. An empty array leaves left
        /// and top at int.MaxValue and gives a negative width and height.
        /// </summary>
        private static Rectangle GetBounds(PointF[] points)
        {
            float top = int.MaxValue;
            float bottom = 0f;
            float left = int.MaxValue;
            float right = 0f;
            for (int k = 0; k < points.Length; k++)
            {
                PointF point = points[k];
                if (point.X < left)
                {
                    left = point.X;
                }
                if (point.X > right)
                {
                    right = point.X;
                }
                if (point.Y < top)
                {
                    top = point.Y;
                }
                if (point.Y > bottom)
                {
                    bottom = point.Y;
                }
            }
            return new Rectangle((int)left, (int)top, (int)(right - left), (int)(bottom - top));
        }
    }
}
