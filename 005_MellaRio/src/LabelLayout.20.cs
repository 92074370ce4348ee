/*
 * Draws the labels along the edge of the plot area and then the stroke. It first moves the edge
 * line by the value's share of the area's extent. Then it splits the line into one slot per item
 * in artn and places a text box for every Nth slot. Which side of the line the box goes on and how
 * it is offset depend on the line's slope.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout {
    internal static void DrawLabels(RenderContext drawCtx, Canvas2 shape) {
        // Nothing is drawn, not even the stroke, when this check holds.
        if (shape.arui().aleh().hkn()) {
            return;
        }

        PlotArea2 format = shape.arui();
        format.alem();
        PointF[] points = ChartLabelLayout2.GetLabelEdgePoints(format);
        Canvas2 lm = format.alei();
        double maxV = lm.arup(), minV = lm.aruq();
        double value = lm.aruh();

        // isOddLine is set when the two values read from lm are equal. It blocks the above-line
        // placement below.
        bool isOddLine = false;
        if (lm.__nf5ca38f748a1d6eaf726b8a4() == lm.__n4b227777d4dd1fc61c6f884f()) {
            isOddLine = true;
        }

        // On a reversed scale the offset is measured from the maximum, otherwise from the minimum.
        // For min 0, max 100 and value 25 this gives 75 or 25.
        if (lm.__n73475cb40a568e8da8a045ce()) {
            value = maxV - value;
        }
        else {
            value -= minV;
        }

        // The value's fraction of the range is scaled by aguf(), e.g. 25 / 100 × 200 = 50 pixels,
        // then truncated.
        int offsetY = (int)(value / (maxV - minV) * format.alem().aguf());
        if (offsetY != 0) {
            shape.aruk().__n5feceb66ffc86f38d952786c(points[0].X, points[0].Y - offsetY, points[1].X, points[1].Y - offsetY);
        }

        if (format.__n6208ef0f7750c111548cf90b() >= 0) {
            shape.aruk().__n5feceb66ffc86f38d952786c(points[0].X, points[0].Y, points[1].X, points[1].Y);
        }

        // In Solid mode the label anchors follow the shifted line; in other modes they stay on the
        // original edge.
        if (shape.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Solid) {
            points[0].Y -= offsetY;
            points[1].Y -= offsetY;
        }

        format.aleg();
        LabelStyle fillStroke = shape.arun();
        format.aleg().ovr();
        float height = shape.arun().abjr();

        double rad = 0;

        // rad is the line's angle from horizontal, between 0 and π/2. A vertical line gets π/2
        // directly.
        if (points[1].X != points[0].X) {
            rad = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
        }
        else
            rad = Math.PI / 2;

        // The line is split into one equal step per item. A step can be negative when the line
        // runs right-to-left or upward.
        float width1 = (float)(points[1].X - points[0].X) / shape.artn.Count;
        float height2 = (float)(points[1].Y - points[0].Y) / shape.artn.Count;
        for (int j = 0; j < shape.artn.Count; j++) {
            int index = j;
            // On a reversed scale items are walked from the last, so slot j shows item Count−1−j.
            if (shape.__n73475cb40a568e8da8a045ce()) {
                index = shape.artn.Count - 1 - j;
            }
            String s = "";

            s = FormatCellValue(shape, shape.artn[index]);
            // Automatic mode formats each value but draws none, so only the stroke appears.
            if (shape.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Automatic) {
                continue;
            }
            // Only every Nth item gets a label; with N = 2, items 0, 2, 4… are drawn.
            if (index % shape.__n535fa30d7e25dd8a49f15367() != 0) {
                continue;
            }
            float sx = 0, sy = 0, sw = 0, sh = 0;
            if (format.__n6208ef0f7750c111548cf90b() >= 0) {
                if (points[0].Y == points[1].Y) {
                    // With a negative step, slot j's left edge is at (j+1) steps. For X = 100,
                    // step −20, j = 0 this gives 80, so the box spans 80–100.
                    sx = width1 < 0 ? points[0].X + (j + 1) * width1 : points[0].X + j * width1;
                    sy = points[0].Y + height;
                    sw = Math.Abs(width1);
                    sh = shape.arti;
                } else if (rad <= Math.PI / 4) {
                    sx = width1 < 0 ? points[0].X + (j + 1) * width1 : points[0].X + j * width1;
                    sy = height2 > 0 ? points[0].Y + (j + 1) * height2 : points[0].Y + j * height2;
                    sw = Math.Abs(width1);
                    sh = shape.arti;
                } else {
                    // On steep lines the box sits beside the line. It is pushed right by
                    // height·sin(rad) or left by that plus its width, depending on whether the two
                    // steps have opposite signs.
                    sx = height2 > 0 ? points[0].X + j * width1 : points[0].X + (j + 1) * width1;
                    sx = width1 * height2 <= 0 ? sx + height * (float)Math.Sin(rad) : sx - height *
                                   (float)Math.Sin(rad) - shape.arth;
                    sy = height2 > 0 ? points[0].Y + j * height2 : points[0].Y + (j + 1) * height2;
                    sy = sy + (Math.Abs(height2) - shape.arti) * (float)Math.Sin(rad) / 2;
                    sw = shape.arth;
                    sh = shape.arti;
                }
            }
            else if (!isOddLine && shape.__n6f4b6612125fb3a0daecd279() == LayoutMode2.Solid) {
                if (points[0].Y == points[1].Y) {
                    sx = width1 > 0 ? points[0].X + j * width1 : points[0].X + (j + 1) * width1;
                    sy = points[0].Y - shape.arti - height;
                    sw = Math.Abs(width1);
                    sh = shape.arti;
                } else if (rad <= Math.PI / 4) {
                    sx = width1 < 0 ? points[0].X + (j + 1) * width1 : points[0].X + j * width1;
                    sy = height2 < 0 ? points[0].Y + (j + 1) * height2 : points[0].Y + j * height2;
                    sy = sy - shape.arti;
                    sw = Math.Abs(width1);
                    sh = shape.arti;
                } else {
                    sx = height2 < 0 ? points[0].X + j * width1 : points[0].X + (j + 1) * width1;

                    sx = width1 * height2 >= 0 ? sx + height * (float)Math.Sin(rad) : sx - height *
                                   (float)Math.Sin(rad) - shape.arth;
                    sy = height2 < 0 ? points[0].Y + j * height2 : points[0].Y + (j + 1) * height2;
                    sy = sy - (Math.Abs(height2) - shape.arti) * (float)Math.Sin(rad) / 2;
                    sy = sy - shape.arti;
                    sw = shape.arth;
                    sh = shape.arti;
                }
            }
            // Width and height are always reset to arth and arti, so the branches only decide the
            // position. When neither branch runs, the box stays at 0,0.
            sw = shape.arth;
            sh = shape.arti;

            // The box is rounded to whole pixels, and the text is stretched both ways inside it.
            DrawRotatedText(drawCtx, Rectangle.Round(new RectangleF(sx, sy, sw, sh)), s, fillStroke.__nef2d127de37b942baad06145(),
                fillStroke.__n5feceb66ffc86f38d952786c(), fillStroke.__n6b86b273ff34fce19d6b804e(),
                TextAlignment.Stretch, TextAlignment.Stretch);
        }

        // The stroke is drawn after all labels, using the same offset and item count.
        DrawStroke(drawCtx, shape, offsetY, shape.artn.Count);
    }

}
