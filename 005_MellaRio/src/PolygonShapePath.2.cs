/*
 * Builds the outline of a full-height central block with an arrow pointing out from its left and
 * right sides, as one 18-point polygon symmetric about both center lines of the bounds. Up to four
 * adjustment parameters set how far the block sides, arrowhead corners, arrowhead bases and shaft
 * edges lie in from the bounds, each read as a fraction of 21600 of the width or height. The
 * mapping of parameters to offsets is chosen first, then four derived sizes place every point.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PolygonShapePath : ShapeBase
{
    internal PolygonShapePath(RenderContext shapes, float x, float y, ShapeStyle model)
        : base(shapes, x, y, model)
    {
        
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath item = new GraphicsPath();
        float bottomHeight = 0, topHeight = 0, topWidth = 0, bottomWidth = 0;
        float offset1 = 0, offset2 = 0, offset3 = 0, offset4 = 0;
        PointF[] pts = new PointF[18];

        // index of the adjust value that feeds each offset, -1 for the default
        int[] sources = new int[] { -1, -1, -1, -1 };
        // Cleared only when two or three parameters have ids that do not rise strictly within
        // 327..330; the offsets then all stay 0, so the outline shrinks to the corners and edge
        // midpoints of the bounds.
        bool matched = true;

        int count = ShapeHost.Adjustments.Items.Count;
        // Counts of 0 or above 4 leave every source at -1, so all four offsets use their defaults.
        switch (count)
        {
            case 1:
                {
                    // A lone parameter is placed by its id: 327, 328 and 329 feed the first three
                    // offsets, and any other id feeds the fourth; e.g. id 328 gives slot 1, so
                    // only offset2 takes the value.
                    int slot = GetAdjustId(0) - 327;
                    sources[slot >= 0 && slot < 3 ? slot : 3] = 0;
                    break;
                }
            case 2:
            case 3:
                {
                    // ids must rise strictly within 327..330
                    int previous = 326;
                    for (int index = 0; index < count; index++)
                    {
                        int id = GetAdjustId(index);
                        // Example: ids 327 then 329 fill sources 0 and 2; ids 328 then 328 fail
                        // the strict rise, and so does any id below 327, because previous starts
                        // at 326.
                        if (id <= previous || id > 330)
                        {
                            matched = false;
                            break;
                        }
                        sources[id - 327] = index;
                        previous = id;
                    }
                    break;
                }
            case 4:
                {
                    // With four parameters the ids are not read; each offset takes the parameter
                    // at its own position.
                    for (int index = 0; index < 4; index++)
                        sources[index] = index;
                    break;
                }
            default:
                break;
        }

        if (matched)
        {
            // Values are in 1/21600 of the side, so a value of 10800 puts the offset at half the
            // width; a default fraction applies when no parameter maps here.
            offset1 = sources[0] >= 0
                ? bounds.Width * (GetAdjustValue(sources[0]) / 21600f)
                : bounds.Width * 0.25462964f;
            offset2 = sources[1] >= 0
                ? bounds.Height * GetAdjustValue(sources[1]) / 21600f
                : bounds.Height * 5200f / 21600f;
            offset3 = sources[2] >= 0
                ? bounds.Width * GetAdjustValue(sources[2]) / 21600f
                : bounds.Width * 2630f / 21600f;
            offset4 = sources[3] >= 0
                ? bounds.Height * GetAdjustValue(sources[3]) / 21600f
                : bounds.Height * 8193f / 21600f;
        }

        // With the defaults on a 21600 square, the offsets are about 5500, 5200, 2630 and 8193,
        // giving shaft height 5214, arrowhead half-height 5600 and block width 10600;
        // (bounds.Width - topWidth) / 2 below gives back offset1.
        bottomHeight = bounds.Height - offset4 * 2;
        topHeight = bounds.Height / 2 - offset2;
        bottomWidth = offset3;
        topWidth = bounds.Width - offset1 * 2;
        //point1         
        pts[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2);
        //point2
        pts[1] = new PointF(bounds.X + bottomWidth, bounds.Y + bounds.Height / 2 - topHeight);
        //point3
        pts[2] = new PointF(bounds.X + bottomWidth, bounds.Y + bounds.Height / 2 - bottomHeight / 2);
        //point4
        pts[3] = new PointF(bounds.X + (bounds.Width - topWidth) / 2, bounds.Y + bounds.Height / 2 - bottomHeight / 2);
        //point5
        pts[4] = new PointF(bounds.X + (bounds.Width - topWidth) / 2, bounds.Y);
        //point6
        pts[5] = new PointF(bounds.X + (bounds.Width - topWidth) / 2 + topWidth, bounds.Y);
        //point7
        pts[6] = new PointF(bounds.X + (bounds.Width - topWidth) / 2 + topWidth, bounds.Y + bounds.Height / 2 - bottomHeight / 2);
        //point8
        pts[7] = new PointF(bounds.X + bounds.Width - bottomWidth, bounds.Y + bounds.Height / 2 - bottomHeight / 2);
        //point9
        pts[8] = new PointF(bounds.X + bounds.Width - bottomWidth, bounds.Y + bounds.Height / 2 - topHeight);
        //point10
        pts[9] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2);
        //point11
        pts[10] = new PointF(bounds.X + bounds.Width - bottomWidth, bounds.Y + bounds.Height / 2 + topHeight);
        //point12
        pts[11] = new PointF(bounds.X + bounds.Width - bottomWidth, bounds.Y + bounds.Height / 2 - bottomHeight / 2 + bottomHeight);
        //point13
        pts[12] = new PointF(bounds.X + (bounds.Width - topWidth) / 2 + topWidth, bounds.Y + bounds.Height / 2 - bottomHeight / 2 + bottomHeight);
        //point14
        pts[13] = new PointF(bounds.X + (bounds.Width - topWidth) / 2 + topWidth, bounds.Y + bounds.Height);
        //point15
        pts[14] = new PointF(bounds.X + (bounds.Width - topWidth) / 2, bounds.Y + bounds.Height);
        //point16
        pts[15] = new PointF(bounds.X + (bounds.Width - topWidth) / 2, bounds.Y + bounds.Height / 2 - bottomHeight / 2 + bottomHeight);
        //point17
        pts[16] = new PointF(bounds.X + bottomWidth, bounds.Y + bounds.Height / 2 - bottomHeight / 2 + bottomHeight);
        //point18
        pts[17] = new PointF(bounds.X + bottomWidth, bounds.Y + bounds.Height / 2 + topHeight);
        // AddPolygon closes the figure from the last point back to the left tip at pts[0].
        item.AddPolygon(pts);
        return item;
    }

    private int GetAdjustId(int index)
    {
        // Each adjustment item is cast to ShapeParameter; any other item makes the cast throw
        // InvalidCastException.
        return ((ShapeParameter)ShapeHost.Adjustments.Items[index]).GetId();
    }

    private float GetAdjustValue(int index)
    {
        return Convert.ToSingle(((ShapeParameter)ShapeHost.Adjustments.Items[index]).GetValue());
    }
}
