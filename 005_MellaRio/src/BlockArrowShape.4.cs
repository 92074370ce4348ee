/*
 * Builds a closed eight-point block-arrow polygon inside the given bounds: a vertically centred
 * shaft band, a triangular head at one end and a notch cut into the tail. Head length and shaft
 * thickness come from adjust values in gfd.avqr.asyt when they are present, and from fixed
 * fractions otherwise. gfd.avqf picks which end holds the head.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class BlockArrowShape : ShapeBase {
    internal BlockArrowShape(RenderContext context, float x, float y, ShapeFormat format): base(context, x, y, format) {
    }
    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        System.Drawing.Drawing2D.GraphicsPath graph = new GraphicsPath();
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float num5 = 0f;
        float num6 = 0f;

        // With two values, the first sets head length as width*(21600-v)/21600 and the second sets
        // shaft thickness as height*(10800-v)/10800. For example, v=16200 gives a head of width/4
        // and v=5400 gives a shaft of height/2.
        if (gfd.avqr.asyt.Count != 2) {
            if (gfd.avqr.asyt.Count != 1) {
                num6 = width * 0.23333333f;
                num5 = height * 0.46666667f;
            }
            else if (((AdjustValue)gfd.avqr.asyt[0]).jus() != 327) {
                num6 = width * 0.23333333f;
                num5 = height * Convert.ToSingle(10800 - ((AdjustValue)gfd.avqr.asyt[0]).jur()) / 10800f;
            }
            else {
                num6 = width * (Convert.ToSingle(21600 - ((AdjustValue)gfd.avqr.asyt[0]).jur()) / 21600f);
                num5 = height * 0.46666667f;
            }
        }
        else {
            num6 = width * (Convert.ToSingle(21600 - ((AdjustValue)gfd.avqr.asyt[0]).jur()) / 21600f);
            num5 = height * Convert.ToSingle(10800 - ((AdjustValue)gfd.avqr.asyt[1]).jur()) / 10800f;
        }

        float num7 = (height - num5) / 2f;
        // Tail notch depth works out to num5/height*num6, which keeps the notch edges parallel to
        // the head edges. In a 100x100 box with defaults, num6=23.33 and num5=46.67, so the depth
        // is about 10.89.
        float num8 = (num5 / 2f) / (num7 + (num5 / 2f)) * num6;
        PointF[] points = new PointF[8];


        // Values 3 and 4 put the tip on the left edge, and 1 and 2 put it on the right. Any other
        // value leaves all eight points at (0,0).
        switch (gfd.avqf) {
            case 3:
            case 4: {
                points[0] = new PointF(x + width, y + num7);
                points[1] = new PointF(x + num6, y + num7);
                points[2] = new PointF(x + num6, y);
                points[3] = new PointF(x, y + (height / 2));
                points[4] = new PointF(x + num6, y + height);
                points[5] = new PointF(x + num6, y + height - num7);
                points[6] = new PointF(x + width, y + height - num7);
                points[7] = new PointF(x + width - num8, (y + num7) + (num5 / 2f));
                break;
            }

            case 1:
            case 2: {
                points[0] = new PointF(x, y + num7);
                points[1] = new PointF((x + width) - num6, y + num7);
                points[2] = new PointF(x + width - num6, y);
                points[3] = new PointF(x + width, y + (height / 2));
                points[4] = new PointF(x + width - num6, y + height);
                points[5] = new PointF(x + width - num6, (y + height) - num7);
                points[6] = new PointF(x, (y + height) - num7);
                points[7] = new PointF((x + num8), (y + num7) + (num5 / 2));
                break;
            }
        }

        graph.AddPolygon(points);
        return graph;
    }
}
