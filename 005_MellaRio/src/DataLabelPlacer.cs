/*
 * Sizes and draws a three-dimensional box for a chart area, projected by the area's rotation and
 * elevation angles. PlaceLabel derives a depth factor from a category count, a series count and
 * the area's depth and gap percentages. It then fits the box into the given bounds and writes its
 * sizes and offsets into chartArea.method_13(). DrawThreeDimensionalBar reads values from that
 * same method_13() object and builds the eight corners of the box. It then fills and outlines the
 * box faces and draws major and minor grid lines for up to three axes through DrawGridLines. In
 * both methods the rotation angle is split into 45-degree octants, and each octant picks its own
 * formulas or corner layout.
 */
using System;
using LanvoDex.Parsing;
using System.Drawing;
using LanvoDex.Lists;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Texts;
using LanvoDex.General;
using System.Drawing.Drawing2D;
using MellaRio.Core;
using Spire.License;
using System.CodeDom.Compiler;
using MellaRio;
using MellaRio.Data;
using System.Windows;
using Color=System.Drawing.Color;

/// <summary>
/// Holds only static members, so no instance state is shared between calls; everything is read from
/// and written back to the ChartArea passed in.
/// </summary>
internal struct DataLabelPlacer {
    /// <summary>
    /// Fits the box into bounds: projected width grows with the folded rotation angle and projected
    /// height with the elevation angle, both weighted by depthFactor. The smaller candidate is
    /// chosen so the result keeps the bounds' height-to-width ratio. The horizontal flag swaps
    /// which extent the depth runs along.
    /// </summary>
    internal static void PlaceLabel(ChartArea chartArea, Rectangle bounds, bool horizontal) {
        if (IsSkippedType(chartArea)) {
            return;
        }
        // The three chart-area values are percentages, so 100 becomes 1.0 and 150 becomes 1.5.
        double depthRatio = chartArea.__n74f1204fa429e55c305749d9() / 100.0;
        double gapWidthRatio = chartArea.__nd8c56203ee83804a082cb51e() / 100.0;
        double gapDepthRatio = chartArea.__n64b46ac44c4e9af752c1600f() / 100.0;
        // index becomes the number of category slots along the depth direction. pointCount and
        // count come from the same method_7() collection.
        int index = 0;
        int pointCount = chartArea.method_7().method_11();
        int count = chartArea.method_7().Count;
        // Stacked kinds put every series in one slot, so the series count used in the depth factor
        // is forced to 1.
        if (IsStackedType(chartArea.__n991d20d00bd0d38a1b51956d()))
            count = 1;
        // When the method_1() axis is in SelectionMode2.Value2, the slot count comes from
        // AxisIntervalMath.smethod_32 over that axis's maximum and minimum (both truncated to
        // int), not from the point count.
        if (chartArea.method_1().__n1f39eded36cd314c88345af8() == SelectionMode2.Value2) {
            if (IsCategoryShiftedType(chartArea.__n991d20d00bd0d38a1b51956d())) {
                // For category-shifted kinds with both flags false, the slot count is one less
                // than in the other paths: no +1 here, and pointCount - 1 below.
                if (!chartArea.method_1().__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81()) {
                    index = AxisIntervalMath.smethod_32(chartArea.method_1().__n02c48cb5daf7fcc504965c5f(), (int)chartArea.method_1().__nd3d27c4a5258b3c1648283f7(), (int)chartArea.method_1().__n56e1a10eef361a7de3ba7295(), chartArea.__nc9921ec50396ad7d9aecf10f());
                    // A result of zero is raised to 1, so this branch never yields zero slots.
                    if (index == 0)
                        index = 1;
                } else {
                    index = AxisIntervalMath.smethod_32(chartArea.method_1().__n02c48cb5daf7fcc504965c5f(), (int)chartArea.method_1().__nd3d27c4a5258b3c1648283f7(), (int)chartArea.method_1().__n56e1a10eef361a7de3ba7295(), chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
                }
            } else
                index = AxisIntervalMath.smethod_32(chartArea.method_1().__n02c48cb5daf7fcc504965c5f(), (int)chartArea.method_1().__nd3d27c4a5258b3c1648283f7(), (int)chartArea.method_1().__n56e1a10eef361a7de3ba7295(), chartArea.__nc9921ec50396ad7d9aecf10f()) + 1;
        } else if (IsCategoryShiftedType(chartArea.__n991d20d00bd0d38a1b51956d())) {
            if (!chartArea.method_1().__n3f0903e7038c3d6a89ebfffa() && !chartArea.__n0af72d3f56f39a01b652fd81()) {
                // Same rule as the Value2 branch: one fewer slot, with zero raised to 1.
                index = pointCount - 1;
                if (index == 0)
                    index = 1;
            } else
                index = pointCount;
        } else
            index = pointCount;
        // Example for a non-circular kind: index 4, count 2, gap depth 1.5, depth 1.0 and gap
        // width 1.5 give 4 * 3.5 / (1.0 + 1.5) = 5.6. For a circular kind, index 4, count 1 and
        // depth 1.0 give 4.
        double depthFactor = 0.0;
        if (!IsCircularType(chartArea))
            depthFactor = index * (count + gapDepthRatio) / (depthRatio + gapWidthRatio * depthRatio);
        else
            depthFactor = index / (count * depthRatio);
        // The absolute value keeps negative elevations from shrinking the projected height the
        // other way.
        double elevationSin = Math.Abs(Math.Sin((double)chartArea.__n5668df047f31638b7bcb1bb2() * Math.PI / 180.0));
        // Folds the rotation into 0..45 degrees: 120 becomes 30, and 70 becomes 20. This is the
        // angle whose sine measures how far the depth leans sideways.
        int rotation = chartArea.__n9ddb966ab2d989ea7044e527() % 90;
        if (rotation >= 45)
            rotation = 90 - rotation;
        double rotationSin = Math.Sin((double)rotation * Math.PI / 180.0);
        // The octant is 0..8 for rotations 0..360. 360 gives 8, which the switches treat like 0. A
        // value outside that range matches no case and leaves width and height at zero.
        int octant = chartArea.__n9ddb966ab2d989ea7044e527() / 45;
        // The two branches differ in how height is found. This one derives it from the bounds'
        // aspect ratio and applies heightScale at the end. The other uses the area's own height
        // percentage, with the same scaling folded in.
        if (chartArea.__n95341b34d27d0dedc35cccb9()) {
            float heightScale = 1f;
            // A single series of the listed kinds is drawn at 67% height. The kinds below get 65%.
            // The two kind lists do not overlap, so at most one factor applies.
            if (chartArea.method_7().Count == 1 && (chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_17 || chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_27 || (chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_34 || chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_56)))
                heightScale = 0.67f;
            if (chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_3 || chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_5 || chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_4)
                heightScale = 0.65f;
            double width = 0.0;
            double height = 0.0;
            switch (octant) {
                case 1:
                case 2:
                case 5:
                case 6:
                    // In octants 1, 2, 5 and 6 the depth runs across the view. Example with bounds
                    // 400x200, depthFactor 4, rotation sine 0.5 and elevation sine 0.5: width =
                    // 400 / (0.25 + 0.5) = 533.3, and height = 200 * 400 / (400 * 0.5 + 200) =
                    // 200.
                    width = (double)bounds.Width / (1.0 / depthFactor + rotationSin);
                    height = (double)bounds.Height * (double)bounds.Width / ((double)bounds.Width * elevationSin + (double)bounds.Height);
                    break;
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (!horizontal) {
                        // In the other octants the front face runs across the view, so the depth
                        // only adds rotationSin / depthFactor of extra width per unit of width.
                        width = (double)bounds.Width / (1.0 + rotationSin / depthFactor);
                        height = (double)bounds.Height * (double)bounds.Width / ((double)bounds.Width * elevationSin / depthFactor + (double)bounds.Height);
                        break;
                    }
                    // In the horizontal layout the roles of width and height swap: the width uses
                    // the rotation term scaled by the bounds' aspect ratio, and the height uses
                    // the elevation term.
                    width = (double)bounds.Width * (double)bounds.Width / ((double)bounds.Height * rotationSin / depthFactor + (double)bounds.Width);
                    height = (double)bounds.Width / (1.0 + elevationSin / depthFactor);
                    break;
            }
            // Each candidate is turned into the height it implies at the bounds' aspect ratio.
            // Continuing the example with 400x200 bounds: 533.3 gives 266.7 and 200 gives 100. The
            // smaller one wins, so method_8 receives 200 and method_12 receives 100.
            double heightForWidth = width * (double)bounds.Height / (double)bounds.Width;
            double heightForHeight = height * (double)bounds.Height / (double)bounds.Width;
            if (heightForWidth < heightForHeight) {
                chartArea.method_13().method_8((float)width);
                chartArea.method_13().method_12((float)heightForWidth);
            } else {
                chartArea.method_13().method_8((float)height);
                chartArea.method_13().method_12((float)heightForHeight);
            }
            // heightScale is applied only after the choice, so the 0.67 and 0.65 reductions shrink
            // the height without changing which candidate was picked.
            chartArea.method_13().method_12(chartArea.method_13().method_11() * heightScale);
            // The third extent is the chosen front size divided by depthFactor. Not horizontal
            // uses method_7, horizontal uses method_11. A larger slot count therefore gives a
            // deeper box.
            chartArea.method_13().method_10(!horizontal ? (float)(chartArea.method_13().method_7() / depthFactor) : (float)(chartArea.method_13().method_11() / depthFactor));
            // Centres the box horizontally in bounds, using half the leftover width.
            chartArea.method_13().method_4((float)bounds.X + (float)(bounds.Width - chartArea.method_13().method_7()) / 2f);
            // The vertical offset is measured up from the bottom of bounds: the bottom edge minus
            // half the leftover height.
            chartArea.method_13().method_6((float)bounds.Y + (float)bounds.Height - (float)(bounds.Height - chartArea.method_13().method_11()) / 2f);
        } else {
            // heightRatio is a percentage, so 100 means a height equal to the base size. The 0.67
            // and 0.65 reductions below apply to it directly.
            double heightRatio = (double)chartArea.__n5fb4de7c202ce5e024d7f2d0() / 100.0;
            if (chartArea.method_7().Count == 1 && (chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_17 || chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_27 || (chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_34 || chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_56)))
                heightRatio *= 0.67f;
            if (chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_3 || chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_5 || chartArea.__n991d20d00bd0d38a1b51956d() == ChartKind.const_4)
                heightRatio *= 0.65f;
            double width = 0.0;
            double scaledWidth = 0.0;
            double height = 0.0;
            double scaledHeight = 0.0;
            switch (octant) {
                case 1:
                case 2:
                case 5:
                case 6:
                    width = (double)bounds.Width / (1.0 / depthFactor + rotationSin);
                    // Example for octant 0, not horizontal, with bounds 400x200, heightRatio 1.0,
                    // depthFactor 4 and both sines 0.5: width = 400 / 1.125 = 355.6 and height =
                    // 200 / 1.125 = 177.8.
                    height = (double)bounds.Height / (elevationSin + heightRatio);
                    break;
                case 0:
                case 3:
                case 4:
                case 7:
                case 8:
                    if (!horizontal) {
                        width = (double)bounds.Width / (1.0 + rotationSin / depthFactor);
                        height = (double)bounds.Height / (heightRatio + elevationSin / depthFactor);
                        break;
                    }
                    width = (double)bounds.Width / (1.0 + rotationSin / depthFactor / heightRatio);
                    height = (double)bounds.Height * heightRatio / (1.0 + elevationSin / depthFactor);
                    break;
            }
            // The candidates are scaled by heightRatio for the vertical layout and divided by it
            // for the horizontal one. The smaller scaled value then decides which base size is
            // kept.
            if (!horizontal) {
                scaledWidth = width * heightRatio;
                scaledHeight = height * heightRatio;
            } else {
                scaledWidth = width / heightRatio;
                scaledHeight = height / heightRatio;
            }
            // In the example above, 355.6 is not below 177.8, so method_8 and method_12 both
            // receive 177.8.
            if (scaledWidth < scaledHeight) {
                chartArea.method_13().method_8((float)width);
                chartArea.method_13().method_12((float)scaledWidth);
            } else {
                chartArea.method_13().method_8((float)height);
                chartArea.method_13().method_12((float)scaledHeight);
            }
            chartArea.method_13().method_10(!horizontal ? (float)(chartArea.method_13().method_7() / depthFactor) : (float)(chartArea.method_13().method_11() / depthFactor));
            chartArea.method_13().method_4((float)bounds.X + (float)(bounds.Width - chartArea.method_13().method_7()) / 2f);
            // bounds.Bottom equals Y + Height, so this matches the vertical offset in the first
            // branch.
            chartArea.method_13().method_6((float)bounds.Bottom - (float)(bounds.Height - chartArea.method_13().method_11()) / 2f);
        }
    }

    /// <summary>
    /// Kinds in this list collapse all series into one depth slot in PlaceLabel.
    /// </summary>
    private static bool IsStackedType(ChartKind kind) {
        switch (kind) {
            case ChartKind.const_10:
            case ChartKind.const_11:
            case ChartKind.const_19:
            case ChartKind.const_20:
            case ChartKind.const_22:
            case ChartKind.const_23:
            case ChartKind.const_25:
            case ChartKind.const_26:
            case ChartKind.const_29:
            case ChartKind.const_30:
            case ChartKind.const_32:
            case ChartKind.const_33:
            case ChartKind.const_51:
            case ChartKind.const_52:
            case ChartKind.const_54:
            case ChartKind.const_55:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Relies on the enum's numeric order: const_3 through const_5 inclusive, plus const_43.
    /// Inserting an enum member between const_3 and const_5 would change the result.
    /// </summary>
    private static bool IsCategoryShiftedType(ChartKind kind) {
        if ((kind < ChartKind.const_3 || kind > ChartKind.const_5) && kind != ChartKind.const_43)
            return false;
        return true;
    }

    /// <summary>
    /// Draws in a fixed order: the base face fill when elevation allows it, then the other two face
    /// fills, then grid lines, then the base border and the face outlines. Because of this order
    /// the outlines sit on top of the grid lines. Returns without drawing for skipped kinds or when
    /// chartArea.method_8().method_21() is true.
    /// </summary>
    internal static void DrawThreeDimensionalBar(IGraphicsCanvas canvas, ChartArea chartArea, bool horizontal) {
        if (IsSkippedType(chartArea) || chartArea.method_8().method_21())
            return;
        // The box is centred on this point. The base quad spans frontWidth plus the sideways depth
        // offset in X, and the vertical depth offset in Y.
        float centerX = chartArea.method_13().method_13();
        float centerY = chartArea.method_13().method_5();
        PointF center = new PointF(centerX, centerY);
        int rotation = chartArea.__n9ddb966ab2d989ea7044e527() % 90;
        if (rotation >= 45)
            rotation = 90 - rotation;
        // Octants 0, 3, 4, 7 and 8 take the front width from method_7 and the depth from method_9;
        // the others swap the two, matching PlaceLabel's octant grouping.
        float frontWidth;
        float depth;
        switch (chartArea.__n9ddb966ab2d989ea7044e527() / 45 ) {
            case 0:
            case 3:
            case 4:
            case 7:
            case 8:
                frontWidth = chartArea.method_13().method_7();
                depth = chartArea.method_13().method_9();
                break;
            default:
                frontWidth = chartArea.method_13().method_9();
                depth = chartArea.method_13().method_7();
                break;
        }
        // The depth is projected into a sideways shift from the folded rotation angle and a
        // vertical shift from the elevation angle.
        float depthOffsetX = depth * (float)Math.Sin((double)rotation * Math.PI / 180.0);
        float depthOffsetY = depth * (float)Math.Sin((double)chartArea.__n5668df047f31638b7bcb1bb2() * Math.PI / 180.0);
        // Indices 0 to 3 are the base quad and 4 to 7 the same corners raised by the box height.
        // Each octant orders the base corners differently, so the face polygons and grid-line
        // corner sets that follow depend on this numbering.
        PointF[] points = new PointF[8];
        switch (chartArea.__n9ddb966ab2d989ea7044e527() / 45 ) {
            case 1:
                points[0].X = center.X - (frontWidth + depthOffsetX) / 2f;
                points[1].X = points[0].X + depthOffsetX;
                points[2].X = points[1].X + frontWidth;
                points[3].X = points[0].X + frontWidth;
                points[0].Y = center.Y - depthOffsetY / 2f;
                points[1].Y = points[0].Y + depthOffsetY;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 2:
                points[1].X = center.X - (frontWidth + depthOffsetX) / 2f;
                points[0].X = points[1].X + depthOffsetX;
                points[2].X = points[1].X + frontWidth;
                points[3].X = points[0].X + frontWidth;
                points[0].Y = center.Y - depthOffsetY / 2f;
                points[1].Y = points[0].Y + depthOffsetY;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 3:
                points[1].X = center.X - (frontWidth + depthOffsetX) / 2f;
                points[0].X = points[1].X + frontWidth;
                points[2].X = points[1].X + depthOffsetX;
                points[3].X = points[2].X + frontWidth;
                points[0].Y = center.Y - depthOffsetY / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y + depthOffsetY;
                points[3].Y = points[2].Y;
                break;
            case 4:
                points[0].X = center.X + (frontWidth + depthOffsetX) / 2f;
                points[1].X = points[0].X - frontWidth;
                points[2].X = points[1].X - depthOffsetX;
                points[3].X = points[2].X + frontWidth;
                points[0].Y = center.Y - depthOffsetY / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y + depthOffsetY;
                points[3].Y = points[2].Y;
                break;
            case 5:
                points[0].X = center.X + (frontWidth + depthOffsetX) / 2f;
                points[1].X = points[0].X - depthOffsetX;
                points[2].X = points[1].X - frontWidth;
                points[3].X = points[0].X - frontWidth;
                points[0].Y = center.Y + depthOffsetY / 2f;
                points[1].Y = points[0].Y - depthOffsetY;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 6:
                points[1].X = center.X + (frontWidth + depthOffsetX) / 2f;
                points[0].X = points[1].X - depthOffsetX;
                points[2].X = points[1].X - frontWidth;
                points[3].X = points[0].X - frontWidth;
                points[0].Y = center.Y + depthOffsetY / 2f;
                points[1].Y = points[0].Y - depthOffsetY;
                points[2].Y = points[1].Y;
                points[3].Y = points[0].Y;
                break;
            case 7:
                points[1].X = center.X + (frontWidth + depthOffsetX) / 2f;
                points[0].X = points[1].X - frontWidth;
                points[2].X = points[1].X - depthOffsetX;
                points[3].X = points[2].X - frontWidth;
                points[0].Y = center.Y + depthOffsetY / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y - depthOffsetY;
                points[3].Y = points[2].Y;
                break;
            // Example with centre (200,150), frontWidth 100, depthOffsetX 20 and depthOffsetY 10:
            // p0 = (140,155), p1 = (240,155), p2 = (260,145), p3 = (160,145).
            case 0:
            case 8:
                points[0].X = center.X - (frontWidth + depthOffsetX) / 2f;
                points[1].X = points[0].X + frontWidth;
                points[2].X = points[1].X + depthOffsetX;
                points[3].X = points[0].X + depthOffsetX;
                points[0].Y = center.Y + depthOffsetY / 2f;
                points[1].Y = points[0].Y;
                points[2].Y = points[1].Y - depthOffsetY;
                points[3].Y = points[2].Y;
                break;
        }
        // The upper corners keep their X and move up by method_11, since a smaller Y is higher on
        // screen. With a height of 80, p4 = (140,75).
        points[4].X = points[0].X;
        points[5].X = points[1].X;
        points[6].X = points[2].X;
        points[7].X = points[3].X;
        points[4].Y = points[0].Y - (float)chartArea.method_13().method_11();
        points[5].Y = points[1].Y - (float)chartArea.method_13().method_11();
        points[6].Y = points[2].Y - (float)chartArea.method_13().method_11();
        points[7].Y = points[3].Y - (float)chartArea.method_13().method_11();
        // Six corners are passed to DrawGridLines. Entries 0 and 1 give the axis direction and
        // length. The grid line at each tick runs from entry 0 to entry 2 to entry 4, each shifted
        // along that direction.
        PointF[] shadows = new PointF[6];
        // This is 0.7 as stored in a float, passed as the shading factor to each face fill that
        // takes one.
        double shadeFactor = 0.699999988079071;
        if (horizontal) {
            // In the horizontal layout the face 0-3-7-4 is filled only when the elevation is zero
            // or more. The vertical layout below requires it to be strictly positive.
            if (chartArea.__n5668df047f31638b7bcb1bb2() >= 0) {
                GraphicsPath floorPath = new GraphicsPath();
                floorPath.AddPolygon(new PointF[4] {
          points[0],
          points[3],
          points[7],
          points[4]
        });
                chartArea.method_5().method_1().method_12(floorPath, (float)shadeFactor);
            }
            // The base quad 0-1-2-3 is filled through method_14, and the face 2-3-7-6 through
            // method_15. Both paths are kept and outlined after the grid lines.
            GraphicsPath path = new GraphicsPath();
            path.AddPolygon(new PointF[4] {
        points[0],
        points[1],
        points[2],
        points[3]
      });
            chartArea.method_14().method_2().method_12(path, (float)shadeFactor);
            GraphicsPath backWallPath = new GraphicsPath();
            backWallPath.AddPolygon(new PointF[4] {
        points[2],
        points[3],
        points[7],
        points[6]
      });
            chartArea.method_15().method_2().method_11(backWallPath);
            // When the axis flag __n7031245003a5041e8b66955c is true, each pair of corners is
            // swapped. Ticks then count from the opposite end of the axis, and the same lines are
            // drawn in reverse value order.
            if (!chartArea.method_9().__n7031245003a5041e8b66955c()) {
                shadows[0] = points[0];
                shadows[1] = points[1];
                shadows[2] = points[3];
                shadows[3] = points[2];
                shadows[4] = points[7];
                shadows[5] = points[6];
            } else {
                shadows[0] = points[1];
                shadows[1] = points[0];
                shadows[2] = points[2];
                shadows[3] = points[3];
                shadows[4] = points[6];
                shadows[5] = points[7];
            }
            DrawGridLines(canvas, chartArea.method_9(), shadows);
            if (!chartArea.method_1().__n7031245003a5041e8b66955c()) {
                shadows[0] = points[0];
                shadows[1] = points[4];
                shadows[2] = points[3];
                shadows[3] = points[7];
                shadows[4] = points[2];
                shadows[5] = points[6];
            } else {
                shadows[0] = points[4];
                shadows[1] = points[0];
                shadows[2] = points[7];
                shadows[3] = points[3];
                shadows[4] = points[6];
                shadows[5] = points[2];
            }
            DrawGridLines(canvas, chartArea.method_1(), shadows);
            // DrawFloorBorder outlines the face that was filled first, so that outline also lands
            // on top of the grid lines.
            DrawFloorBorder(canvas, chartArea, points, horizontal);
            chartArea.method_15().method_1().method_17(backWallPath);
            chartArea.method_14().method_1().method_17(path);
        } else {
            GraphicsPath backWallPath = (GraphicsPath)null;
            GraphicsPath sideWallPath = (GraphicsPath)null;
            // Here the base quad 0-1-2-3 is filled as the lower face, and only for positive
            // elevation. The two upright faces depend on the octant.
            if (chartArea.__n5668df047f31638b7bcb1bb2() > 0) {
                GraphicsPath floorPath = new GraphicsPath();
                floorPath.AddPolygon(new PointF[4] {
          points[0],
          points[1],
          points[2],
          points[3]
        });
                chartArea.method_5().method_1().method_12(floorPath, (float)shadeFactor);
            }
            // Each octant pair fills a different pair of upright faces and sets up the corner
            // order for three axes: method_9, method_1 and method_11. Octants 0, 1 and 8 share one
            // layout.
            switch (chartArea.__n9ddb966ab2d989ea7044e527() / 45 ) {
                case 2:
                case 3:
                    sideWallPath = new GraphicsPath();
                    sideWallPath.AddPolygon(new PointF[4] {
            points[0],
            points[3],
            points[7],
            points[4]
          });
                    chartArea.method_14().method_2().method_12(sideWallPath, (float)shadeFactor);
                    backWallPath = new GraphicsPath();
                    backWallPath.AddPolygon(new PointF[4] {
            points[0],
            points[1],
            points[5],
            points[4]
          });
                    chartArea.method_15().method_2().method_11(backWallPath);
                    if (!chartArea.method_9().__n7031245003a5041e8b66955c()) {
                        shadows[0] = points[1];
                        shadows[1] = points[5];
                        shadows[2] = points[0];
                        shadows[3] = points[4];
                        shadows[4] = points[3];
                        shadows[5] = points[7];
                    } else {
                        shadows[0] = points[5];
                        shadows[1] = points[1];
                        shadows[2] = points[4];
                        shadows[3] = points[0];
                        shadows[4] = points[7];
                        shadows[5] = points[3];
                    }
                    DrawGridLines(canvas, chartArea.method_9(), shadows);
                    if (!chartArea.method_1().__n7031245003a5041e8b66955c()) {
                        shadows[0] = points[3];
                        shadows[1] = points[2];
                        shadows[2] = points[0];
                        shadows[3] = points[1];
                        shadows[4] = points[4];
                        shadows[5] = points[5];
                    } else {
                        shadows[0] = points[2];
                        shadows[1] = points[3];
                        shadows[2] = points[1];
                        shadows[3] = points[0];
                        shadows[4] = points[5];
                        shadows[5] = points[4];
                    }
                    DrawGridLines(canvas, chartArea.method_1(), shadows);
                    // The third axis, method_11, runs along the depth edge. Its lines cross the
                    // base and one upright face.
                    if (!chartArea.method_11().__n7031245003a5041e8b66955c()) {
                        shadows[0] = points[1];
                        shadows[1] = points[2];
                        shadows[2] = points[0];
                        shadows[3] = points[3];
                        shadows[4] = points[4];
                        shadows[5] = points[7];
                    } else {
                        shadows[0] = points[2];
                        shadows[1] = points[1];
                        shadows[2] = points[3];
                        shadows[3] = points[0];
                        shadows[4] = points[7];
                        shadows[5] = points[4];
                    }
                    DrawGridLines(canvas, chartArea.method_11(), shadows);
                    DrawFloorBorder(canvas, chartArea, points, horizontal);
                    chartArea.method_15().method_1().method_17(backWallPath);
                    chartArea.method_14().method_1().method_17(sideWallPath);
                    break;
                case 4:
                case 5:
                    backWallPath = new GraphicsPath();
                    backWallPath.AddPolygon(new PointF[4] {
            points[0],
            points[1],
            points[5],
            points[4]
          });
                    chartArea.method_15().method_2().method_11(backWallPath);
                    sideWallPath = new GraphicsPath();
                    sideWallPath.AddPolygon(new PointF[4] {
            points[1],
            points[2],
            points[6],
            points[5]
          });
                    chartArea.method_14().method_2().method_12(sideWallPath, (float)shadeFactor);
                    if (!chartArea.method_9().__n7031245003a5041e8b66955c()) {
                        shadows[0] = points[0];
                        shadows[1] = points[4];
                        shadows[2] = points[1];
                        shadows[3] = points[5];
                        shadows[4] = points[2];
                        shadows[5] = points[6];
                    } else {
                        shadows[0] = points[4];
                        shadows[1] = points[0];
                        shadows[2] = points[5];
                        shadows[3] = points[1];
                        shadows[4] = points[6];
                        shadows[5] = points[2];
                    }
                    DrawGridLines(canvas, chartArea.method_9(), shadows);
                    if (!chartArea.method_1().__n7031245003a5041e8b66955c()) {
                        shadows[0] = points[3];
                        shadows[1] = points[2];
                        shadows[2] = points[0];
                        shadows[3] = points[1];
                        shadows[4] = points[4];
                        shadows[5] = points[5];
                    } else {
                        shadows[0] = points[2];
                        shadows[1] = points[3];
                        shadows[2] = points[1];
                        shadows[3] = points[0];
                        shadows[4] = points[5];
                        shadows[5] = points[4];
                    }
                    DrawGridLines(canvas, chartArea.method_1(), shadows);
                    if (!chartArea.method_11().__n7031245003a5041e8b66955c()) {
                        shadows[0] = points[3];
                        shadows[1] = points[0];
                        shadows[2] = points[2];
                        shadows[3] = points[1];
                        shadows[4] = points[6];
                        shadows[5] = points[5];
                    } else {
                        shadows[0] = points[0];
                        shadows[1] = points[3];
                        shadows[2] = points[1];
                        shadows[3] = points[2];
                        shadows[4] = points[5];
                        shadows[5] = points[6];
                    }
                    DrawGridLines(canvas, chartArea.method_11(), shadows);
                    DrawFloorBorder(canvas, chartArea, points, horizontal);
                    chartArea.method_15().method_1().method_17(backWallPath);
                    chartArea.method_14().method_1().method_17(sideWallPath);
                    break;
                case 6:
                case 7:
                    sideWallPath = new GraphicsPath();
                    sideWallPath.AddPolygon(new PointF[4] {
            points[1],
            points[2],
            points[6],
            points[5]
          });
                    chartArea.method_14().method_2().method_12(sideWallPath, (float)shadeFactor);
                    backWallPath = new GraphicsPath();
                    backWallPath.AddPolygon(new PointF[4] {
            points[2],
            points[3],
            points[7],
            points[6]
          });
                    chartArea.method_15().method_2().method_11(backWallPath);
                    if (!chartArea.method_9().__n7031245003a5041e8b66955c()) {
                        shadows[0] = points[3];
                        shadows[1] = points[7];
                        shadows[2] = points[2];
                        shadows[3] = points[6];
                        shadows[4] = points[1];
                        shadows[5] = points[5];
                    } else {
                        shadows[0] = points[7];
                        shadows[1] = points[3];
                        shadows[2] = points[6];
                        shadows[3] = points[2];
                        shadows[4] = points[5];
                        shadows[5] = points[1];
                    }
                    DrawGridLines(canvas, chartArea.method_9(), shadows);
                    if (!chartArea.method_1().__n7031245003a5041e8b66955c()) {
                        shadows[0] = points[0];
                        shadows[1] = points[1];
                        shadows[2] = points[3];
                        shadows[3] = points[2];
                        shadows[4] = points[7];
                        shadows[5] = points[6];
                    } else {
                        shadows[0] = points[1];
                        shadows[1] = points[0];
                        shadows[2] = points[2];
                        shadows[3] = points[3];
                        shadows[4] = points[6];
                        shadows[5] = points[7];
                    }
                    DrawGridLines(canvas, chartArea.method_1(), shadows);
                    if (!chartArea.method_11().__n7031245003a5041e8b66955c()) {
                        shadows[0] = points[3];
                        shadows[1] = points[0];
                        shadows[2] = points[2];
                        shadows[3] = points[1];
                        shadows[4] = points[6];
                        shadows[5] = points[5];
                    } else {
                        shadows[0] = points[0];
                        shadows[1] = points[3];
                        shadows[2] = points[1];
                        shadows[3] = points[2];
                        shadows[4] = points[5];
                        shadows[5] = points[6];
                    }
                    DrawGridLines(canvas, chartArea.method_11(), shadows);
                    DrawFloorBorder(canvas, chartArea, points, horizontal);
                    chartArea.method_15().method_1().method_17(backWallPath);
                    chartArea.method_14().method_1().method_17(sideWallPath);
                    break;
                case 0:
                case 1:
                case 8:
                    sideWallPath = new GraphicsPath();
                    sideWallPath.AddPolygon(new PointF[4] {
            points[0],
            points[3],
            points[7],
            points[4]
          });
                    chartArea.method_14().method_2().method_12(sideWallPath, (float)shadeFactor);
                    backWallPath = new GraphicsPath();
                    backWallPath.AddPolygon(new PointF[4] {
            points[2],
            points[3],
            points[7],
            points[6]
          });
                    chartArea.method_15().method_2().method_11(backWallPath);
                    if (!chartArea.method_9().__n7031245003a5041e8b66955c()) {
                        shadows[0] = points[0];
                        shadows[1] = points[4];
                        shadows[2] = points[3];
                        shadows[3] = points[7];
                        shadows[4] = points[2];
                        shadows[5] = points[6];
                    } else {
                        shadows[0] = points[4];
                        shadows[1] = points[0];
                        shadows[2] = points[7];
                        shadows[3] = points[3];
                        shadows[4] = points[6];
                        shadows[5] = points[2];
                    }
                    DrawGridLines(canvas, chartArea.method_9(), shadows);
                    if (!chartArea.method_1().__n7031245003a5041e8b66955c()) {
                        shadows[0] = points[0];
                        shadows[1] = points[1];
                        shadows[2] = points[3];
                        shadows[3] = points[2];
                        shadows[4] = points[7];
                        shadows[5] = points[6];
                    } else {
                        shadows[0] = points[1];
                        shadows[1] = points[0];
                        shadows[2] = points[2];
                        shadows[3] = points[3];
                        shadows[4] = points[6];
                        shadows[5] = points[7];
                    }
                    DrawGridLines(canvas, chartArea.method_1(), shadows);
                    if (!chartArea.method_11().__n7031245003a5041e8b66955c()) {
                        shadows[0] = points[1];
                        shadows[1] = points[2];
                        shadows[2] = points[0];
                        shadows[3] = points[3];
                        shadows[4] = points[4];
                        shadows[5] = points[7];
                    } else {
                        shadows[0] = points[2];
                        shadows[1] = points[1];
                        shadows[2] = points[3];
                        shadows[3] = points[0];
                        shadows[4] = points[7];
                        shadows[5] = points[4];
                    }
                    DrawGridLines(canvas, chartArea.method_11(), shadows);
                    DrawFloorBorder(canvas, chartArea, points, horizontal);
                    chartArea.method_15().method_1().method_17(backWallPath);
                    chartArea.method_14().method_1().method_17(sideWallPath);
                    break;
            }
        }
        // The truncated offset of the method_9 axis crossing value. When it is zero, no extra
        // crossing line is drawn.
        int crossingOffset = ComputeCrossingOffset(chartArea.method_9(), horizontal);
        if (crossingOffset == 0)
            return;
        // The horizontal layout draws an upright line shifted right by the offset, with the box
        // height as its length. The vertical layout draws the corner 2 to corner 3 edge raised by
        // the offset.
        PointF[] corners = ChartLayoutArranger.ComputeOuterCorners(chartArea);
        if (horizontal)
            chartArea.method_1().method_10().method_12(corners[2].X + (float)crossingOffset, corners[2].Y, corners[2].X + (float)crossingOffset, corners[2].Y - chartArea.method_13().method_11());
        else
            chartArea.method_1().method_10().method_12(corners[2].X, corners[2].Y - (float)crossingOffset, corners[3].X, corners[3].Y - (float)crossingOffset);
    }

    /// <summary>
    /// Returns how far, in pixels, the axis value __n34036adb21b951d433af1965 lies along the box.
    /// Example: minimum 0, maximum 100, value 25 and length 200 give 50. When the axis flag
    /// __n7031245003a5041e8b66955c is set, the value is measured from the maximum instead. The cast
    /// to int truncates toward zero.
    /// </summary>
    private static int ComputeCrossingOffset(ChartAxis axis, bool horizontal) {
        ChartArea chartArea = axis.method_8();
        // When __n18dc4d5e261718c95125c1b2 is true, the value, maximum and minimum all pass
        // through axis.method_11 before the arithmetic, so the ratio is taken in that transformed
        // space.
        double position = axis.__n18dc4d5e261718c95125c1b2() ? axis.method_11(axis.__n34036adb21b951d433af1965()) : axis.__n34036adb21b951d433af1965();
        double maximum = axis.__n18dc4d5e261718c95125c1b2() ? axis.method_11(axis.__nd3d27c4a5258b3c1648283f7()) : axis.__nd3d27c4a5258b3c1648283f7();
        double minimum = axis.__n18dc4d5e261718c95125c1b2() ? axis.method_11(axis.__n56e1a10eef361a7de3ba7295()) : axis.__n56e1a10eef361a7de3ba7295();
        if (axis.__n7031245003a5041e8b66955c())
            position = maximum - position;
        else
            position -= minimum;
        // The length is the box extent along the axis: method_11 for the vertical layout, method_7
        // for the horizontal one.
        float length = chartArea.method_13().method_11();
        if (horizontal)
            length = chartArea.method_13().method_7();
        return (int)(position / (maximum - minimum) * (double)length);
    }

    /// <summary>
    /// Outlines the same face that DrawThreeDimensionalBar fills first for each layout, and only
    /// when the elevation is positive.
    /// </summary>
    private static void DrawFloorBorder(
      IGraphicsCanvas canvas,
      ChartArea chartArea,
      PointF[] points,
      bool horizontal) {
        if (chartArea.__n5668df047f31638b7bcb1bb2() <= 0)
            return;
        GraphicsPath path = new GraphicsPath();
        if (horizontal) {
            path.AddLine(points[0], points[3]);
            path.AddLine(points[3], points[7]);
            path.AddLine(points[7], points[4]);
            path.AddLine(points[4], points[0]);
        } else {
            path.AddLine(points[0], points[1]);
            path.AddLine(points[1], points[2]);
            path.AddLine(points[2], points[3]);
            path.AddLine(points[3], points[0]);
        }
        chartArea.method_5().method_0().method_17(path);
    }

    /// <summary>
    /// Draws one polyline per tick from points[0] through points[2] to points[4], each shifted by
    /// the tick's offset along the points[0]-to-points[1] direction. Major lines use method_13 and
    /// minor lines use method_14.
    /// </summary>
    private static void DrawGridLines(
      IGraphicsCanvas canvas,
      ChartAxis axis,
      PointF[] points) {
        ChartArea chartArea = axis.method_8();
        RankTier callType = axis.__n02c48cb5daf7fcc504965c5f();
        double maximum = axis.__n18dc4d5e261718c95125c1b2() ? axis.method_11(axis.__nd3d27c4a5258b3c1648283f7()) : axis.__nd3d27c4a5258b3c1648283f7();
        double minimum = axis.__n18dc4d5e261718c95125c1b2() ? axis.method_11(axis.__n56e1a10eef361a7de3ba7295()) : axis.__n56e1a10eef361a7de3ba7295();
        double majorUnit = axis.__n18dc4d5e261718c95125c1b2() ? axis.method_11(axis.__nfa75e3257135c036ce5b58f8()) : axis.__nfa75e3257135c036ce5b58f8();
        double minorUnit = axis.__n18dc4d5e261718c95125c1b2() ? axis.method_11(axis.__n48405227fd926e92ba4ae79d()) : axis.__n48405227fd926e92ba4ae79d();
        double range;
        // In the Value2 mode with method_9 at its default, the axis length is counted in
        // AxisIntervalMath.smethod_32 steps plus one. Otherwise it is the plain value span.
        if (axis.method_9() == default && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
            range = (double)(AxisIntervalMath.smethod_32(callType, (int)maximum, (int)minimum, chartArea.__nc9921ec50396ad7d9aecf10f()) + 1);
        else
            range = maximum - minimum;
        // The per-unit step along the axis edge. Example: points[0].X = 100, points[1].X = 300 and
        // a range of 100 give a step of 2 pixels per unit.
        double stepX = (double)(points[1].X - points[0].X) / range;
        double stepY = (double)(points[1].Y - points[0].Y) / range;
        // The majorUnit > 0 check keeps the numeric loop from running forever. With minimum 0,
        // maximum 100 and a major unit of 25, lines are drawn at offsets 0, 25, 50, 75 and 100,
        // that is at X = 100, 150, 200, 250 and 300.
        if (axis.method_13().method_3() && majorUnit > 0.0) {
            double start;
            // In the Value2 mode the first tick and each next tick come from
            // AxisIntervalMath.smethod_34, and offsets come from smethod_32. Values are truncated
            // to int for both calls.
            if (axis.method_9() == default && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
                start = (double)AxisIntervalMath.smethod_34(axis.__n02c48cb5daf7fcc504965c5f(), axis.__n6d79f1fd468e9230b0b429e7(), (int)majorUnit, (int)minimum, chartArea.__nc9921ec50396ad7d9aecf10f());
            else
                start = minimum;
            // These points start from PointFHelper.smethod_2, but every coordinate is overwritten
            // before each draw.
            PointF pointA = PointFHelper.smethod_2(points[0]);
            PointF pointB = PointFHelper.smethod_2(points[2]);
            PointF pointC = PointFHelper.smethod_2(points[4]);
            // The loop includes the maximum, so a tick that lands exactly on it is drawn.
            while (start <= maximum) {
                double offset;
                if (axis.method_9() == default && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
                    offset = (double)AxisIntervalMath.smethod_32(callType, (int)start, (int)minimum, chartArea.__nc9921ec50396ad7d9aecf10f());
                else
                    offset = start - minimum;
                pointA.X = points[0].X + (float)(stepX * offset);
                pointA.Y = points[0].Y + (float)(stepY * offset);
                pointB.X = points[2].X + (float)(stepX * offset);
                pointB.Y = points[2].Y + (float)(stepY * offset);
                pointC.X = points[4].X + (float)(stepX * offset);
                pointC.Y = points[4].Y + (float)(stepY * offset);
                // Two segments are drawn per tick, so one grid line crosses two adjacent faces and
                // meets at the shared corner points[2].
                axis.method_13().method_14(pointA, pointB);
                axis.method_13().method_14(pointB, pointC);
                if (axis.method_9() == default && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
                    start = (double)AxisIntervalMath.smethod_34(axis.__n02c48cb5daf7fcc504965c5f(), axis.__n6d79f1fd468e9230b0b429e7(), (int)majorUnit, (int)start, chartArea.__nc9921ec50396ad7d9aecf10f());
                else
                    start += majorUnit;
            }
        }
        // Minor lines need both the method_14 check and a positive minor unit.
        if (!axis.method_14().method_3() || !(minorUnit > 0.0))
            return;
        double minorStart;
        // In numeric mode the minor lines start one unit above the minimum, so none is drawn at
        // the minimum itself. With a unit of 5 and a range of 0..100 that gives 20 lines, at 5
        // through 100.
        if (axis.method_9() == default && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
            minorStart = (double)AxisIntervalMath.smethod_34(axis.__n02c48cb5daf7fcc504965c5f(), axis.__naec1f74298ed4e3850a43927(), (int)minorUnit, (int)minimum, chartArea.__nc9921ec50396ad7d9aecf10f());
        else
            minorStart = minimum + minorUnit;
        PointF minorPointA = PointFHelper.smethod_2(points[0]);
        PointF minorPointB = PointFHelper.smethod_2(points[2]);
        PointF minorPointC = PointFHelper.smethod_2(points[4]);
        while (minorStart <= maximum) {
            double minorOffset;
            if (axis.method_9() == default && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
                minorOffset = (double)AxisIntervalMath.smethod_32(callType, (int)minorStart, (int)minimum, chartArea.__nc9921ec50396ad7d9aecf10f());
            else
                minorOffset = minorStart - minimum;
            minorPointA.X = points[0].X + (float)(stepX * minorOffset);
            minorPointA.Y = points[0].Y + (float)(stepY * minorOffset);
            minorPointB.X = points[2].X + (float)(stepX * minorOffset);
            minorPointB.Y = points[2].Y + (float)(stepY * minorOffset);
            minorPointC.X = points[4].X + (float)(stepX * minorOffset);
            minorPointC.Y = points[4].Y + (float)(stepY * minorOffset);
            // Minor lines follow the same two-segment path as the major ones, but are drawn
            // through method_14.
            axis.method_14().method_14(minorPointA, minorPointB);
            axis.method_14().method_14(minorPointB, minorPointC);
            if (axis.method_9() == default && axis.__n1f39eded36cd314c88345af8() == SelectionMode2.Value2)
                minorStart = (double)AxisIntervalMath.smethod_34(axis.__n02c48cb5daf7fcc504965c5f(), axis.__naec1f74298ed4e3850a43927(), (int)minorUnit, (int)minorStart, axis.method_8().__nc9921ec50396ad7d9aecf10f());
            else
                minorStart += minorUnit;
        }
    }

    /// <summary>
    /// Kinds const_45 and const_48 are skipped by both PlaceLabel and DrawThreeDimensionalBar.
    /// </summary>
    private static bool IsSkippedType(ChartArea chartArea) {
        ChartKind kind = chartArea.__n991d20d00bd0d38a1b51956d();
        if (kind != ChartKind.const_45 && kind != ChartKind.const_48)
            return false;
        return true;
    }

    /// <summary>
    /// For the listed kinds, PlaceLabel uses index / (count * depthRatio) as the depth factor and
    /// ignores the gap ratios.
    /// </summary>
    internal static bool IsCircularType(ChartArea chartArea) {
        switch (chartArea.__n991d20d00bd0d38a1b51956d()) {
            case ChartKind.const_56:
            case ChartKind.const_3:
            case ChartKind.const_17:
            case ChartKind.const_27:
            case ChartKind.const_34:
            case ChartKind.const_43:
                return true;
            default:
                return false;
        }
    }
}
